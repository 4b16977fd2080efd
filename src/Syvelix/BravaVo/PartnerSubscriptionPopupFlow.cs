/*
 * Runs the partner carrier-billing popups as a state machine. Start enters
 * PartnerCarrierBillingInputState, and ChangeState moves between the phone and pin states by
 * exiting the current one before entering the next. The states share this object: they store their
 * popups in its properties, read its configuration, and call back into its submit, success, fail
 * and close methods. Those methods forward to the current state or fire the base class events.
 * Handlers the states put into CarrierIABManager's static slots are cleared here once a result
 * arrives.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class PartnerSubscriptionPopupFlow : RestoreByPinCodeFlow
    {
        /// <summary>
        /// Invoked by ShowCarrierHub after the current state has exited.
        /// </summary>
        private System.Action _showCarrierHubAction;

        /// <summary>
        /// The current step; it is null before Start and after ShowCarrierHub.
        /// </summary>
        private IPartnerSubscriptionState<PartnerSubscriptionPopupFlow> _state;
        #region Popups
        public CarrierBillingPhoneInputPopup PhoneInputPopup
        {
            get; set;
        }
        public CarrierBillingPinInputPopup PinInputPopup
        {
            get; set;
        }
        public CarrierBillingPinNotReceivedOrangePopup PinNotReceivedOrangePopup
        {
            get; set;
        }
        #endregion
        public bool IsRestore
        {
            get; 
            private set;
        }
        public string Sku
        {
            get; 
            private set;
        }
        public List<string> DddNineDigits
        {
            get;
            private set;
        }
        public string CarrierId
        {
            get;
            private set;
        }
        public string LinkText
        {
            get;
            private set;
        }
        public string LinkUrl
        {
            get;
            private set;
        }
        public int DddLength
        {
            get;
            private set;
        }
        public int PhoneLength
        {
            get;
            private set;
        }
        public string FootNote
        {
            get;
            private set;
        }
        public int CountryCode
        {
            get;
            private set;
        }
        public SubscriptionAction.SubscriptionPopupFlowTemplate Template
        {
            get;
            private set;
        }
        /// <summary>
        /// Set by PartnerCarrierBillingInputState when the device number is valid. Later steps read
        /// it to decide whether to close the phone popup, log the click and show the foot note.
        /// </summary>
        public bool PhoneStepSkip
        {
            get;
            set;
        }

        public PartnerSubscriptionPopupFlow(bool isRestore, 
            int dddLength, 
            int phoneLength, 
            string sku,
            List<string> dddNineDigits,
            string linkText,
            string linkUrl,
            string carrierId,
            string footNote,
            int countryCode,
            SubscriptionAction.SubscriptionPopupFlowTemplate template,
            System.Action action)
        {
            IsRestore = isRestore;
            Sku = sku;
            DddNineDigits = dddNineDigits;
            CarrierId = carrierId;
            DddLength = dddLength;
            PhoneLength = phoneLength;
            LinkText = linkText;
            LinkUrl = linkUrl;
            FootNote = footNote;
            CountryCode = countryCode;
            Template = template;
            _showCarrierHubAction = action;
            PhoneStepSkip = false;
        }

        public override void Start()
        {
            _state = new PartnerCarrierBillingInputState();
            _state.OnEnter(this);
        }

        /// <summary>
        /// A null state is ignored and the current one stays. OnExit runs before the new state is
        /// stored, so it still works on the old popups.
        /// </summary>
        public void ChangeState(IPartnerSubscriptionState<PartnerSubscriptionPopupFlow> newState)
        {
            if (newState != null)
            {
                _state.OnExit(this);
                _state = newState;
                _state.OnEnter(this);
            }
        }

        #region Phone Step
        /// <summary>
        /// The blue-template popup submits here and takes the same path as the default one.
        /// </summary>
        public void PhoneInputBluePopupSubmit(string ddd, string phone)
        {
            PhoneInputPopupSubmit(ddd, phone);
        }

        public void PhoneInputPopupSubmit(string ddd, string phone)
        {
            // Example: CountryCode 7, ddd "12", phone "3456" gives "7123456"; no separators are
            // added.
            string phoneNumber = string.Format("{0}{1}{2}", CountryCode, ddd, phone);
            PhoneInputPopupSubmit(phoneNumber);
        }

        private void PhoneInputPopupSubmit(string phoneNumber)
        {
            // Goes to whichever state is current, which in the phone states treats the value as a
            // phone number.
            _state.OnSubmit(this, phoneNumber);
        }

        public void PhoneInputPopupSuccess(KiwiSubscription subscription)
        {
            Debug.Log("[PartnerSubscriptionPopupFlow] PhoneInputPopupSuccess");
            // A null subscription skips the analytics but still clears the handlers and fires
            // successEvent.
            if (subscription != null)
            {
                if (!IsRestore)
                {
                    // Only a subscribe logs the click with all flags true; a restore logs only the
                    // subscription.
                    AnalyticsManager.Instance.LogCarrierClickToSubscribe(Sku, true, true, true);
                }
                AnalyticsManager.Instance.LogSubscribed(subscription);
            }
            RemovePhoneInputPopupActions();
            successEvent.Fire();
        }

        public override void OnSubscribeSuccess()
        {
            if (PhoneInputPopup != null)
            {
                PhoneInputPopup.Close();
            }
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(Template, IsRestore, null);
        }

        public override void OnSubscribeError()
        {
            if (PhoneInputPopup != null)
            {
                PhoneInputPopup.OnError(LocationProvider.Instance.GetString("ErrorOcurred"));
            }
        }

        public void RemovePhoneInputPopupActions()
        {
            CarrierIABManager.restoreSucceededEvent = null;
            CarrierIABManager.restorePinCodeCaptureTimedOutEvent = null;
            CarrierIABManager.restoreFailedEvent = null;

            CarrierIABManager.purchaseSucceededEvent = null;
            CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = null;
            CarrierIABManager.purchaseFailedEvent = null;
            CarrierIABManager.networkUnavailableEvent = null;
        }

        public void ClosePhoneInputPopup()
        {
            if (PhoneInputPopup != null)
            {
                PhoneInputPopup.Close();
            }
            finishEvent.Fire();
        }
        #endregion

        #region Pin Code
        public void PinCodeInputSubmit(string pinCode)
        {
            _state.OnSubmit(this, pinCode);
        }

        public void PinCodeInputPopupSuccess(KiwiSubscription subscription)
        {
            Debug.Log("[PartnerSubscriptionPopupFlow] PinCodeInputPopupSuccess");
            RemovePinCodeInputPopupActions();
            // Handlers are cleared before the event fires. A null subscription passes an empty
            // sku.
            successPinCodeEvent.Fire(subscription == null? string.Empty : subscription.sku);
            if (subscription != null)
            {
                if (!IsRestore)
                {
                    AnalyticsManager.Instance.LogCarrierClickToSubscribe(Sku, true, true, true);
                }
                AnalyticsManager.Instance.LogSubscribed(subscription);
            }
        }

        public void PinCodeInputPopupFail(string error)
        {
            Debug.Log("[PartnerSubscriptionPopupFlow] PinCodeInputPopupFail");
            // Slots are cleared first, so a later CarrierIAB result cannot reach the flow a second
            // time.
            RemovePinCodeInputPopupActions();
            failPinCodeEvent.Fire(error);
        }

        public override void OnSubscribeByPinCodeSuccess()
        {
            PinInputPopup.Close();
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(Template, IsRestore, null);
        }

        public override void OnSubscribeByPinCodeError(string error)
        {
            // The raw error string is turned into the displayed message by
            // CarrierBillingErrorMessageHandler.
            CarrierBillingErrorMessageHandler errorResponse = new CarrierBillingErrorMessageHandler(error);
            PinInputPopup.OnError(errorResponse.GetMessage());
        }

        public void RemovePinCodeInputPopupActions()
        {
            // Unlike RemovePhoneInputPopupActions, this clears the pending slot and leaves both
            // timeout slots untouched.
            CarrierIABManager.subscribePendingEvent = null;
            CarrierIABManager.restoreSucceededEvent = null;
            CarrierIABManager.restoreFailedEvent = null;
            CarrierIABManager.purchaseSucceededEvent = null;
            CarrierIABManager.purchaseFailedEvent = null;
            CarrierIABManager.networkUnavailableEvent = null;
        }

        public void ClosePinCodeInputPopup()
        {
            // Re-enables phone number retrieval, which CorrectPhone may have turned off, before
            // the flow finishes.
            SubscriptionManager.Instance.AllowPhoneNumberRetrieval = true;
            PinInputPopup.Close();
            finishEvent.Fire();
        }

        public void ClosePinCodeNotReceivedPopup()
        {
            PinNotReceivedOrangePopup.Close();
        }

        public void ShowCarrierHub()
        {
            // Leaves the state machine: the current state's OnExit closes its popup, the flow then
            // holds no state, and the hub action fires.
            _state.OnExit(this);
            _state = null;
            _showCarrierHubAction.Fire();
        }
        #endregion
    }
}
