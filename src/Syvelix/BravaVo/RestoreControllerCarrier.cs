/*
 * Restores a carrier subscription through a PIN-code popup flow. Restore attaches this object's
 * handlers to the flow and starts it. A success marks the user subscribed with the carrier SKU and
 * then notifies the flow. A failure leaves the handlers in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class RestoreControllerCarrier : RestoreController
    {
        private RestoreByPinCodeFlow _restoreByPinCode;

        private string _sku;

        public RestoreControllerCarrier(string carrierSku, List<string> dddNineDigits,
            SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            _sku = carrierSku;
            _restoreByPinCode = new RestoreCarrierPopupFlow(carrierSku, dddNineDigits, flowTemplate);
        }

        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Handlers are attached before Start, so callbacks fired during Start are already caught.
        /// </summary>
        public override void Restore()
        {
            AddPopupActions();
            _restoreByPinCode.Start();
        }

        /// <summary>
        /// The handlers are detached first, so a repeated success callback cannot mark the
        /// subscription twice.
        /// </summary>
        private void PopupSuccess()
        {
            RemovePopupActions();
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
            _restoreByPinCode.OnSubscribeSuccess();
        }

        /// <summary>
        /// The handlers stay attached, so later results from the same popup still reach this
        /// controller.
        /// </summary>
        private void PopupFail(string error)
        {
            _restoreByPinCode.OnSubscribeError();
        }

        private void PopupSuccessByPincode(string sku)
        {
            RemovePopupActions();
            // The SKU the flow detected is used only when none was given at construction. For
            // example, "" plus "abc" records "abc".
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
            // finishEvent clears every handler when the flow ends without success.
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
