/*
 * Subscribes through KiwiPurchaseManager's SMT path. Start wires the manager's created, restored
 * and error events, then calls SubscribeBySmt. Any outcome clears all three events before firing
 * successEvent, or failEvent with the manager's error text.
 */
namespace Syvelix.BravaVo
{
    public class SubscriptionCarrierFlowSMT3G : SubscriptionFlow
    {
        public override void Start()
        {
            KiwiPurchaseManager.Instance.subscriptionCreatedEvent = () =>
            {
                subscribeInOneClickSuccessEvent();
            };
            // A restored subscription counts as success, just like a newly created one.
            KiwiPurchaseManager.Instance.subscriptionRestoredEvent = () =>
            {
                subscribeInOneClickSuccessEvent();
            };
            KiwiPurchaseManager.Instance.subscriptionErrorEvent = (error) =>
            {
                subscribeInOneClickFailEvent(error);
            };
            KiwiPurchaseManager.Instance.SubscribeBySmt();
        }

        void subscribeInOneClickSuccessEvent()
        {
            RemoveSubscribeInOneClickActions();
            successEvent.Fire();
        }

        void subscribeInOneClickFailEvent(string error)
        {
            RemoveSubscribeInOneClickActions();
            failEvent.Fire(error);
        }

        void RemoveSubscribeInOneClickActions()
        {
            KiwiPurchaseManager.Instance.subscriptionCreatedEvent = null;
            KiwiPurchaseManager.Instance.subscriptionRestoredEvent = null;
            KiwiPurchaseManager.Instance.subscriptionErrorEvent = null;
        }
    }
}
