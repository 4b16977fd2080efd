/*
 * Carrier-popup restore that works the same way as the carrier restore controller. A constructor
 * SKU, or failing that the SKU the PIN flow reports, is passed to SubscriptionManager on success.
 * Handlers are attached on Restore and removed on success or finish.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class RestoreControllerKiwiSBS : RestoreController
    {
        private RestoreByPinCodeFlow _restoreByPinCode;

        private string _sku;

        public RestoreControllerKiwiSBS(string carrierSku, List<string> dddNineDigits, 
            SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            _sku = carrierSku;
            _restoreByPinCode = new RestoreCarrierPopupFlow(carrierSku, dddNineDigits, flowTemplate);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Restore()
        {
            AddPopupActions();
            _restoreByPinCode.Start();
        }

        private void PopupSuccess()
        {
            // Detaching before SetSubscribed stops duplicate callbacks from running this path
            // again.
            RemovePopupActions();
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
            _restoreByPinCode.OnSubscribeSuccess();
        }

        private void PopupFail(string error)
        {
            // Failure keeps all handlers, so the user's next attempt on the same popup is still
            // handled.
            _restoreByPinCode.OnSubscribeError();
        }

        private void PopupSuccessByPincode(string sku)
        {
            RemovePopupActions();
            // The flow's SKU fills in only an empty constructor SKU. A non-empty one wins, for
            // example "x" stays "x".
            if (string.IsNullOrEmpty(_sku))
            {
                _sku = sku;
            }

            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
            _restoreByPinCode.OnSubscribeByPinCodeSuccess();
        }

        private void PopupFailByPincode(string error)
        {
            _restoreByPinCode.OnSubscribeByPinCodeError(error);
        }

        private void AddPopupActions()
        {
            _restoreByPinCode.successEvent = PopupSuccess;
            _restoreByPinCode.failEvent = PopupFail;
            _restoreByPinCode.successPinCodeEvent = PopupSuccessByPincode;
            _restoreByPinCode.failPinCodeEvent = PopupFailByPincode;
            // On finish the handlers are cleared, so no later callback reaches this controller.
            _restoreByPinCode.finishEvent = RemovePopupActions;
        }

        private void RemovePopupActions()
        {
            _restoreByPinCode.successEvent = null;
            _restoreByPinCode.failEvent = null;
            _restoreByPinCode.successPinCodeEvent = null;
            _restoreByPinCode.failPinCodeEvent = null;
            _restoreByPinCode.finishEvent = null;
        }
    }
}
