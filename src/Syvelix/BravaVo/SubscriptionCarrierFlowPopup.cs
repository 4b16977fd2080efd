/*
 * Subscribes to a carrier-billed SKU through popups, using a phone number and, when needed, a PIN
 * code. Start opens the phone-input popup. Its submit registers purchase handlers on the static
 * CarrierIABManager delegates and sends area code plus number with the SKU. Success fires
 * successEvent and failure fires failEvent. A PIN-capture timeout swaps in a PIN-input popup whose
 * submit, not-received, correct-phone, resend and close actions either finish the flow or reopen
 * the phone popup. The caller reports results back through the OnSubscribe methods, which update
 * whichever popup is open.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionCarrierFlowPopup : SubscriptionFlow
    {
        /// <summary>
        /// Set by the caller. These fire after a PIN-code purchase succeeds or fails.
        /// </summary>
        public System.Action successPinCodeEvent;
        public System.Action failPinCodeEvent;
        /// <summary>
        /// Set by the caller and fired when the user closes the phone or PIN popup.
        /// </summary>
        public System.Action finishEvent;
        public System.Action nextWindow;

        private CarrierBillingPhoneInputPopup _carrierBillingPhoneInputPopup;
        private CarrierBillingPinInputPopup _carrierBillingPinInputPopup;
        private CarrierBillingPinNotReceivedOrangePopup _carrierBillingPinNotReceivedOrangePopup;

        private string _sku;
        private string _parentalGate;
        private List<string> _dddNineDigits;
        private SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;

        public SubscriptionCarrierFlowPopup(string sku, List<string> dddNineDigits, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            Debug.Log("SubscriptionCarrierFlowPopup normal");
            _sku = sku;
            _dddNineDigits = dddNineDigits;
            _flowTemplate = flowTemplate;
        }

        public SubscriptionCarrierFlowPopup(string sku, string parentalGate, List<string> dddNineDigits, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate):this(sku, dddNineDigits, flowTemplate)
        {
           // Only a non-null gate is stored. Start checks for the exact text "true", and in either
           // case ends up opening the phone-input popup.
           if(parentalGate != null)
           {
               _parentalGate = parentalGate;
           }
        }

        public void NextWindow()
        {
            _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(string.Empty, string.Empty, _dddNineDigits, false, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
        }

        public override void Start()
        {
            Debug.Log("SubscriptionCarrierFlowPopup _parentalGate: " + _parentalGate);
            if (!string.IsNullOrEmpty(_parentalGate) &&_parentalGate.Equals("true"))
            {
                NextWindow();
            }
            else
            {
                _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(string.Empty, string.Empty, _dddNineDigits, false, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
            }   
        }

        void ParentalGatePopupSubmit(string number)
        {
        }

		public void OnParentalGateSuccess()
		{
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, false);
		}

        void PhoneInputPopupSubmit(string ddd, string phone)
        {
			AnalyticsManager.Instance.LogEvent("CF2_PHONE_AUTH_MANUAL");

            _carrierBillingPhoneInputPopup.StartCountdown();
			AnalyticsManager.Instance.LogEvent("CF2_AUTH_MANUAL_WAITING_VALID_MSISDN");

            // The handlers are assigned before SubscribeSubmit so a result reported during the
            // call reaches this flow. Assignment replaces any handler already on these static
            // delegates.
            CarrierIABManager.purchaseSucceededEvent = PhoneInputPopupSuccess;
            CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = PhoneInputPopupTimeOut;
            CarrierIABManager.purchaseFailedEvent = PhoneInputPopupFail;
            // The number sent has no country prefix. For example, "11" and "912345678" become
            // "11912345678".
            CarrierIAB.SubscribeSubmit(ddd + phone, "### CARRIER ID ###", _sku);
        }

        void PhoneInputPopupSuccess(KiwiSubscription subscription)
        {
            RemovePhoneInputPopupActions();
            successEvent.Fire();
        }

        void PhoneInputPopupTimeOut(string ddd, string phone)
        {
            RemovePhoneInputPopupActions();
            _carrierBillingPhoneInputPopup.Close();
            // PIN entry opens with the number from the timeout callback and an empty carrier id.
            _carrierBillingPinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(ddd, phone, string.Empty, PinCodeInputSubmit, PinCodeNotReceived, CorrectPhone, ResendPincode, ClosePinCodeInputPopup, false, _flowTemplate);
			AnalyticsManager.Instance.LogEvent("CF2_WAITING_PIN_TIMEOUT");
        }

        void PhoneInputPopupFail(string error)
        {
            RemovePhoneInputPopupActions();
            failEvent.Fire(error);
        }

        public void OnSubscribeSuccess()
        {
            _carrierBillingPhoneInputPopup.Close();
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, false);
        }

        public void OnSubscribeError()
        {
            OnSubscribeError(null);
        }
        
        public void OnSubscribeError(string errorMessage)
        {
            // A null or empty message falls back to the localized "ErrorOcurred" text. The phone
            // popup stays open and shows it.
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = LocationProvider.Instance.GetString("ErrorOcurred");
            }

            _carrierBillingPhoneInputPopup.OnError(errorMessage);
        }

        void RemovePhoneInputPopupActions()
        {
            CarrierIABManager.purchaseSucceededEvent = null;
            CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = null;
            CarrierIABManager.purchaseFailedEvent = null;
        }

        private void ClosePhoneInputPopup()
        {
			AnalyticsManager.Instance.LogEvent("CF2_PHONE_EXIT");

            RemovePhoneInputPopupActions();
            _carrierBillingPhoneInputPopup.Close();
            finishEvent.Fire();
        }

        void PinCodeInputSubmit(string pinCode)
        {
            // Only success and failure are registered for the PIN step, so the timeout delegate
            // stays cleared.
            CarrierIABManager.purchaseSucceededEvent = PinCodeInputPopupSuccess;
            CarrierIABManager.purchaseFailedEvent = PinCodeInputPopupFail;
            CarrierIAB.SubscribeSubmitPinCode(pinCode);
        }

        void PinCodeInputPopupSuccess(KiwiSubscription subscription)
        {
            RemovePinCodeInputPopupActions();
            successPinCodeEvent.Fire();
        }

        void PinCodeInputPopupFail(string error)
        {
            RemovePinCodeInputPopupActions();
            // The carrier error text is dropped, because failPinCodeEvent takes no argument.
            failPinCodeEvent.Fire();
        }

        public void OnSubscribeByPinCodeSuccess()
        {
            _carrierBillingPinInputPopup.Close();
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, false);
        }

        public void OnSubscribeByPinCodeError()
        {
            // Shows the localized "CarrierSubscriptionFailed" text and keeps the PIN popup open
            // for another try.
            _carrierBillingPinInputPopup.OnError(LocationProvider.Instance.GetString("CarrierSubscriptionFailed"));
        }
        
        void PinCodeNotReceived(string ddd, string phone) 
        {
			_carrierBillingPinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(ddd, phone, ResendPincode, CorrectPhone, ClosePinCodeNotReceivedPopup, false);
        }
        
        void CorrectPhone(string ddd, string phone)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_PHONE_CORRECT_PHONE");

            // The not-received popup exists only if PinCodeNotReceived ran, hence the null check.
            if (_carrierBillingPinNotReceivedOrangePopup != null)
            {
                _carrierBillingPinNotReceivedOrangePopup.Close();
            }
            _carrierBillingPinInputPopup.Close();
           
            _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(ddd, phone, _dddNineDigits, false, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
        }
        
        void ResendPincode(string ddd, string phone)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_WAITING_RESEND_PINCODE");

            if (_carrierBillingPinNotReceivedOrangePopup != null)
            {
                _carrierBillingPinNotReceivedOrangePopup.Close();
            }
            _carrierBillingPinInputPopup.Close();
            
            // Resending goes back through the phone popup, prefilled with the same number and with
            // the fourth argument true instead of false. A new SubscribeSubmit happens only
            // through PhoneInputPopupSubmit.
            _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(ddd, phone, _dddNineDigits, true, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
        }

        void RemovePinCodeInputPopupActions()
        {
            CarrierIABManager.purchaseSucceededEvent = null;
            CarrierIABManager.purchaseFailedEvent = null;
        }
        
        void ClosePinCodeInputPopup()
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_EXIT");

            // Closing the PIN popup ends the flow through finishEvent.
            _carrierBillingPinInputPopup.Close();
            finishEvent.Fire();
        }
        
        void ClosePinCodeNotReceivedPopup()
        {
			AnalyticsManager.Instance.LogEvent("CF2_PIN_NOT_RECEIVED_EXIT");

            // Closes only the not-received popup, so the PIN popup underneath stays open.
            _carrierBillingPinNotReceivedOrangePopup.Close();
        }
    }
}
