/*
 * Subscribes through a partner PIN-code popup. The constructor builds the popup from phone-format
 * limits, link and footnote texts, country code and template. Execute attaches handlers and starts
 * the popup. Either success path records a carrier subscription with the constructor SKU, or with
 * the SKU from the PIN callback when none was given. Handlers are removed on success or when the
 * flow finishes, and kept on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionControllerPartner : SubscriptionController
    {
        private RestoreByPinCodeFlow _restoreByPinCode;

        private string _sku;

        public SubscriptionControllerPartner(bool isRestore, int dddLength, int phoneLength, string carrierId, 
            string carrierSku,
            List<string> dddNineDigits,
            string linkText,
            string linkUrl,
            string footNote,
            int countryCode,
            SubscriptionAction.SubscriptionPopupFlowTemplate template,
            Action showCarrierHubAction)
        {
            _sku = carrierSku;
            // All constructor arguments except the stored SKU go only to the popup flow; this
            // class keeps no other copy.
            _restoreByPinCode = new PartnerSubscriptionPopupFlow(
                isRestore, dddLength, phoneLength, 
                carrierSku, dddNineDigits, 
                linkText, linkUrl, carrierId, 
                footNote, countryCode, template, showCarrierHubAction);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Execute()
        {
            // Handlers are attached before Start, so results raised during Start are not missed.
            AddPopupActions();
            _restoreByPinCode.Start();
        }

        private void PopupSuccess()
        {
            // Removing handlers first stops a repeated success from recording the subscription
            // twice.
            RemovePopupActions();
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
            _restoreByPinCode.OnSubscribeSuccess();
        }

        private void PopupFail(string error)
        {
            
            // The error text is ignored; only the flow is told about the failure, and the handlers
            // remain for another attempt.
            _restoreByPinCode.OnSubscribeError();
        }

        private void PopupSuccessByPincode(string sku)
        {
            RemovePopupActions();
            // A SKU given at construction always wins. The callback's SKU is used only when that
            // was empty, for example "" plus "p1" records "p1".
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
            // finishEvent clears all handlers, so closing the popup without success leaves no
            // callbacks bound to this controller.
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
