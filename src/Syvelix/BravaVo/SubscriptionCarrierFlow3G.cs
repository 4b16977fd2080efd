/*
 * Subscribes to a SKU in one click through CarrierIAB. Start registers three handlers on the
 * static CarrierIABManager delegates before the call. The outcome clears all three, then fires
 * successEvent, the caller-set pendingEvent, or failEvent with an empty error.
 */
namespace Syvelix.BravaVo
{
    public class SubscriptionCarrierFlow3G : SubscriptionFlow
    {
        public System.Action pendingEvent;
        private string _sku;

        public SubscriptionCarrierFlow3G(string sku)
        {
            _sku = sku;
        }

        public override void Start()
        {
            CarrierIABManager.subscribeInOneClickSuccessEvent = subscribeInOneClickSuccessEvent;
            CarrierIABManager.subscribeInOneClickPendingEvent = subscribeInOneClickPendingEvent;
            CarrierIABManager.subscribeInOneClickFailEvent = subscribeInOneClickFailEvent;
            CarrierIAB.SubscribeInOneClick(_sku);
        }

        void subscribeInOneClickSuccessEvent()
        {
            RemoveSubscribeInOneClickActions();
            successEvent.Fire();
        }

        void subscribeInOneClickPendingEvent()
        {
            RemoveSubscribeInOneClickActions();
            pendingEvent.Fire();
        }

        void subscribeInOneClickFailEvent()
        {
            RemoveSubscribeInOneClickActions();
            failEvent.Fire(string.Empty);
        }

        /// <summary>
        /// Clearing all three keeps any later carrier callback from reaching this flow after it has
        /// already reported.
        /// </summary>
        void RemoveSubscribeInOneClickActions()
        {
            CarrierIABManager.subscribeInOneClickSuccessEvent = null;
            CarrierIABManager.subscribeInOneClickPendingEvent = null;
            CarrierIABManager.subscribeInOneClickFailEvent = null;
        }
    }
}
