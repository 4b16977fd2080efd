/*
 * Serializable record of a carrier subscription: SKU, carrier id and name, and billing period.
 * Unity fills the private fields through SerializeField, and the public properties expose them
 * read-only.
 */
using System;
using UnityEngine;

namespace Syvelix.BravaVo
{
    [Serializable]
    public class CarrierSubscriptionData
    {
        public string Sku { get { return _sku; } }
        public string CarrierId { get { return _carrierId; } }
        public string CarrierName { get { return _carrierName; } }
        public SubscriptionPeriod Period { get { return _period; } }
        [SerializeField]
        private string _sku, _carrierId, _carrierName;

        [SerializeField]
        private SubscriptionPeriod _period;

        /// <summary>
        /// _period is not assigned here, so it keeps its default value unless deserialized data
        /// sets it.
        /// </summary>
        public CarrierSubscriptionData(string sku, string carrierId, string carrierName)
        {
            _sku = sku;
            _carrierId = carrierId;
            _carrierName = carrierName;
        }
    }
}
