/*
 * Starts a Boku subscription for the SKU given at construction by passing it to
 * BokuManager.Instance.Subscribe.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionBokuFlow : SubscriptionFlow
    {
        public System.Action<string> notSupportedEvent;
        private string _sku;

        public SubscriptionBokuFlow(string sku)
        {
            _sku = sku;
        }

        public override void Start()
        {
            BokuManager.Instance.Subscribe(_sku);
        }
    }
}
