/*
 * Restores a subscription through a flow given a list of SKUs. Only success and fail are wired.
 * Success marks a carrier subscription with an empty SKU.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class RestoreControllerKiwi : RestoreController
    {
        private RestoreFlow _restoreFlow;

        public RestoreControllerKiwi(string[] skusToRestore, 
            SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate) 
        {
            _restoreFlow = new RestoreKiwiFlow(skusToRestore, flowTemplate);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Restore()
        {
            AddPopupActions();
            _restoreFlow.Start();
        }

        private void PopupSuccess()
        {
            RemovePopupActions();
            // An empty SKU is recorded because this flow does not report which SKU was restored.
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, string.Empty);
            _restoreFlow.OnSubscribeSuccess();
        }

        /// <summary>
        /// The handlers stay attached after a failure, so the flow can still report a later outcome
        /// here.
        /// </summary>
        private void PopupFail(string error)
        {
            _restoreFlow.OnSubscribeError();
        }

        private void PopupSuccessByPincode()
        {
            RemovePopupActions();
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, string.Empty);
        }

        /// <summary>
        /// Only these two events are set, and RemovePopupActions clears the same two.
        /// </summary>
        private void AddPopupActions()
        {
            _restoreFlow.successEvent = PopupSuccess;
            _restoreFlow.failEvent = PopupFail;
        }

        private void RemovePopupActions()
        {
            _restoreFlow.successEvent = null;
            _restoreFlow.failEvent = null;
        }
    }
}
