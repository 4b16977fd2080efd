/*
 * Runs a LatamSubscriptionFlow and records a carrier subscription on success. The flow decides the
 * SKU, and this controller reads it from DetectedSku rather than from callback arguments. Handlers
 * are attached on Execute, removed on success or finish, and kept on failure.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionControllerLatam : SubscriptionController
    {
        private LatamSubscriptionFlow _subscribeByPinCode;

        public SubscriptionControllerLatam(bool isRestore, ShowCarrierHubAction showCarrierHubAction, 
            SubscriptionAction.SubscriptionPopupFlowTemplate template, bool singleCarrier)
        {
            // The restore flag, hub action, template and single-carrier flag are only passed on to
            // the flow.
            _subscribeByPinCode = new LatamSubscriptionFlow(isRestore, showCarrierHubAction, template, singleCarrier);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Execute()
        {
            AddPopupActions();
            // Handlers must be set before Start because results come back through the flow's
            // delegate fields.
            _subscribeByPinCode.Start();
        }

        private void PopupSuccess()
        {
            RemovePopupActions();
            // The SKU is taken from the flow after detection, since this success event carries no
            // SKU.
            var sku = _subscribeByPinCode.DetectedSku;
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, sku);
            _subscribeByPinCode.OnSubscribeSuccess();
        }

        private void PopupFail(string error)
        {
            // Handlers stay attached after a failure, so the user can try again on the same popup.
            _subscribeByPinCode.OnSubscribeError();
        }

        private void PopupSuccessByPincode(string sku)
        {
            RemovePopupActions();
            // The sku argument is replaced by DetectedSku, so the value passed by the flow is not
            // used.
            sku = _subscribeByPinCode.DetectedSku;
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, sku);
            _subscribeByPinCode.OnSubscribeByPinCodeSuccess();
        }

        private void PopupFailByPincode(string error)
        {
            _subscribeByPinCode.OnSubscribeByPinCodeError(error);
        }

        private void AddPopupActions()
        {
            _subscribeByPinCode.successEvent = PopupSuccess;
            _subscribeByPinCode.failEvent = PopupFail;
            _subscribeByPinCode.successPinCodeEvent = PopupSuccessByPincode;
            _subscribeByPinCode.failPinCodeEvent = PopupFailByPincode;
            _subscribeByPinCode.finishEvent = RemovePopupActions;
        }

        private void RemovePopupActions()
        {
            _subscribeByPinCode.successEvent = null;
            _subscribeByPinCode.failEvent = null;
            _subscribeByPinCode.successPinCodeEvent = null;
            _subscribeByPinCode.failPinCodeEvent = null;
            _subscribeByPinCode.finishEvent = null;
        }
    }
}
