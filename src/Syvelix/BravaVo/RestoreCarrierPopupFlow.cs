/*
 * Restores a carrier-billed subscription from a phone number the user enters in popups. Start
 * opens the phone-input popup. Its submit stores the area code and number, registers restore
 * handlers on the static CarrierIABManager delegates and calls ExecuteRestore, which restores by
 * partner carrier id, by phone alone, or by a carrier the user picks. When the carrier layer
 * reports that PIN capture timed out, the flow switches to a PIN-input popup. That popup's submit,
 * resend, correct-phone and close actions all work from the stored _ddd, _phone, _carrierId and
 * _phoneCountryCode, and handlers are cleared when their outcome ends a step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class RestoreCarrierPopupFlow : RestoreByPinCodeFlow
    {
        private CarrierBillingPhoneInputPopup _carrierBillingPhoneInputPopup;
        private CarrierBillingPinInputPopup _carrierBillingPinInputPopup;
        private CarrierBillingPinNotReceivedOrangePopup _carrierBillingPinNotReceivedOrangePopup;

        /// <summary>
        /// Area code and number from the last submit. Timeout, resend and correct-phone reuse them,
        /// so every PIN step acts on the same number.
        /// </summary>
        private string _ddd;
        private string _phone;
        /// <summary>
        /// A value of 0 means no carrier was chosen. It is reset on each submit, set only from the
        /// carrier-selection popup, and read by ResendPincode to pick which restore call to repeat.
        /// </summary>
        private long _carrierId;
        /// <summary>
        /// Country prefix put in front of area code and number. Only the non-partner branches fill
        /// it, from the location's PhoneCode.
        /// </summary>
        private string _phoneCountryCode;

        private string _sku;
        private List<string> _dddNineDigits;
        private SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;
		
		/// <summary>
		/// Counts ExecuteRestore calls over this flow's lifetime and is not reset on a new submit.
		/// PhoneInputPopupFail retries only while it is below two.
		/// </summary>
		private int callSku;

        public RestoreCarrierPopupFlow(string sku, List<string> dddNineDigits, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            _sku = sku;
            _dddNineDigits = dddNineDigits;
            _flowTemplate = flowTemplate;
        }

        public override void Start()
        {
            Debug.Log("[RestoreCarrierFlowPopup] Start");
            _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(string.Empty, string.Empty, _dddNineDigits, false, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
        }

        void PhoneInputPopupSubmit(string ddd, string phone)
        {
            _ddd = ddd;
            _phone = phone;
            // Clearing the previous carrier makes a later resend after a phone-only restore use
            // RestoreSubscriptionByPhone rather than an old id.
            _carrierId = 0;

            // Drops any get-carrier handlers, so only the restore delegates set below react to
            // this attempt.
            RemoveGetCarrierActions();

            _carrierBillingPhoneInputPopup.StartCountdown();
            // Plain assignment replaces whatever handler is already on these static delegates.
            // They are set before ExecuteRestore so a result reported during that call still
            // reaches this flow.
            CarrierIABManager.restoreSucceededEvent = PhoneInputPopupSuccess;
            CarrierIABManager.restorePinCodeCaptureTimedOutEvent = PhoneInputPopupTimeOut;
            CarrierIABManager.restoreFailedEvent = PhoneInputPopupFail;

            ExecuteRestore();
        }

        void ExecuteRestore()
        {
			callSku++;
			
            // With no carrier-billing location, this step only clears the restore handlers and
            // fires no event.
            LocationCarrierData carrierData = LocationProvider.Instance.CurrentCarrierBillingLocation;
            if(carrierData != null)
            {
                PartnerManager.PartnerData currentPartnerData = PartnerManager.Instance.GetCurrentPartnerData();
                // The partner route needs partner data and a SKU that PartnerUtils accepts. It
                // restores with the partner's carrier id and leaves _carrierId at 0.
                if (currentPartnerData != null && PartnerUtils.IsClaroKidsSKU(_sku))
                {
                    Debug.Log("RestoreCarrierFlowPopup] Trying to restore using partner flow. Sku: " + _sku + " CarrierId: " + currentPartnerData.carrierId);
                    CarrierIAB.RestoreSubscriptionByPhoneAndCarrierId(_phoneCountryCode + _ddd + _phone, currentPartnerData.carrierId);
                }
                else
                {
                    // North-LATAM locations restore by phone alone. For example, PhoneCode 52, ddd
                    // "55" and phone "12345678" give "525512345678".
                    if (LocationProvider.Instance.IsNorthLatam())
                    {
                        _phoneCountryCode = carrierData.PhoneCode.ToString();
                        CarrierIAB.RestoreSubscriptionByPhone(_phoneCountryCode + _ddd + _phone);
                    }
                    else
                    {
                        CarrierSubscriptionData[] supportedCarrierData = LocationProvider.Instance.CurrentCarrierBillingLocation.SupportedCarrierData;
                        if (supportedCarrierData != null && supportedCarrierData.Length > 0)
                        {
                            // Deduplicates by CarrierId so each carrier appears once in the
                            // selection popup.
                            supportedCarrierData = ArrayUtils.DistinctBy<CarrierSubscriptionData, string>(supportedCarrierData, p => p.CarrierId);

                            WindowsManager.Instance.ShowCarrierSelectBluePopup((selectedCarrierId, selectedSku) =>
                            {
                                _phoneCountryCode = carrierData.PhoneCode.ToString();
                                // If the id does not parse, TryParse leaves _carrierId at 0, and a
                                // later ResendPincode falls back to the phone-only restore.
                                long.TryParse(selectedCarrierId, out _carrierId);
                                CarrierIAB.RestoreSubscriptionByPhoneAndCarrierId(_phoneCountryCode + _ddd + _phone, _carrierId);
                            }, () =>
                            {
                                RemovePhoneInputPopupActions();
                                failEvent.Fire(string.Empty);
                            }, supportedCarrierData);
                        }
                        else
                        {
                            RemovePhoneInputPopupActions();
                            failEvent.Fire(string.Empty);
                        }
                    }
                }
            }
            else
            {
                RemovePhoneInputPopupActions();
            }
        }

        void RemoveGetCarrierActions()
        {
            CarrierIABManager.getCarrierSuccess = null;
            CarrierIABManager.getCarrierFailed = null;
        }

        void PhoneInputPopupSuccess(KiwiSubscription subscription)
        {
            RemovePhoneInputPopupActions();
            successEvent.Fire();
        }

        void PhoneInputPopupTimeOut(string ddd, string phone)
        {
            RemovePhoneInputPopupActions();
            // A capture timeout moves to manual PIN entry. The PIN popup gets the stored number
            // and _carrierId as text, which is "0" when no carrier was picked.
            _carrierBillingPhoneInputPopup.Close();
            _carrierBillingPinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(_ddd, _phone, _carrierId.ToString(), PinCodeInputSubmit, PinCodeNotReceived, CorrectPhone, ResendPincode, ClosePinCodeInputPopup, true, _flowTemplate);
        }

        void PhoneInputPopupFail(string error)
        {
            // Only the carrier-detection error offers a carrier list. The restore handlers stay
            // registered, so the restore started from that list still reports back here.
            if (string.Equals(error, "ERROR_COULD_NOT_DETECT_CARRIER"))
            {
                CarrierSubscriptionData[] supportedCarrierData = LocationProvider.Instance.CurrentCarrierBillingLocation.SupportedCarrierData;
                LocationCarrierData carrierData = LocationProvider.Instance.CurrentCarrierBillingLocation;
                if (carrierData != null && supportedCarrierData != null && supportedCarrierData.Length > 0)
                {
                    supportedCarrierData = ArrayUtils.DistinctBy<CarrierSubscriptionData, string>(supportedCarrierData, p => p.CarrierId);

                    WindowsManager.Instance.ShowCarrierSelectBluePopup((selectedCarrierId, selectedSku) =>
                    {
                        _phoneCountryCode = carrierData.PhoneCode.ToString();
                        long.TryParse(selectedCarrierId, out _carrierId);
                        CarrierIAB.RestoreSubscriptionByPhoneAndCarrierId(_phoneCountryCode + _ddd + _phone, _carrierId);
                    }, () =>
                    {
                        RemovePhoneInputPopupActions();
                        failEvent.Fire(error);
                    }, supportedCarrierData);
                }
                else
                {
                    RemovePhoneInputPopupActions();
                    failEvent.Fire(error);
                }
            }
			else if (callSku < 2)
			{
                ExecuteRestore();
			}
            else
            {
                RemovePhoneInputPopupActions();
                failEvent.Fire(error);
            }
        }

        public override void OnSubscribeSuccess()
        {
            _carrierBillingPhoneInputPopup.Close();
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, true);
        }

        public override void OnSubscribeError()
        {
            // Shows the localized generic error on the phone popup and leaves it open for another
            // submit.
            _carrierBillingPhoneInputPopup.OnError(LocationProvider.Instance.GetString("ErrorOcurred"));
        }

        void RemovePhoneInputPopupActions()
        {
            CarrierIABManager.restoreSucceededEvent = null;
            CarrierIABManager.restorePinCodeCaptureTimedOutEvent = null;
            CarrierIABManager.restoreFailedEvent = null;
        }

        private void ClosePhoneInputPopup()
        {
            RemovePhoneInputPopupActions();
            _carrierBillingPhoneInputPopup.Close();
            finishEvent.Fire();
        }

        void PinCodeInputSubmit(string pinCode)
        {
            Debug.Log("[RestoreCarrierPopup] PinCodeInptSubmit: " + pinCode);
            CarrierIABManager.restoreSucceededEvent = PinCodeInputPopupSuccess;
            // A network loss during PIN submission is reported as a failure with an empty error.
            CarrierIABManager.networkUnavailableEvent = () =>
            {
                PinCodeInputPopupFail(string.Empty);
            };
            CarrierIABManager.restoreFailedEvent = PinCodeInputPopupFail;
            CarrierIAB.RestoreSubmitPinCode(pinCode);
        }

        void PinCodeInputPopupSuccess(KiwiSubscription subscription)
        {
            Debug.Log("[RestoreCarrierPopup] PinCodeInputPopupSuccess");
            RemovePinCodeInputPopupActions();
            // Passes on the restored SKU, or an empty string when the callback carries no
            // subscription.
            successPinCodeEvent.Fire(subscription == null ? string.Empty : subscription.sku);
        }

        void PinCodeInputPopupFail(string error)
        {
            Debug.Log("[RestoreCarrierPopup] PinCodeInputPopupFail");
            RemovePinCodeInputPopupActions();
            failPinCodeEvent.Fire(error);
        }

        public override void OnSubscribeByPinCodeSuccess()
        {
            _carrierBillingPinInputPopup.Close();
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, true);
        }

        public override void OnSubscribeByPinCodeError(string error)
        {
            // Maps the raw carrier error to a user-facing message before showing it on the PIN
            // popup.
            CarrierBillingErrorMessageHandler carrierBillingErrorMessageHandler = new CarrierBillingErrorMessageHandler(error);
            _carrierBillingPinInputPopup.OnError(carrierBillingErrorMessageHandler.GetMessage());
        }

        void PinCodeNotReceived(string ddd, string phone)
        {
            // Opens the popup with the stored _ddd and _phone, not the arguments passed in.
            _carrierBillingPinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(_ddd, _phone, ResendPincode, CorrectPhone, ClosePinCodeNotReceivedPopup, false);
        }

        void CorrectPhone(string ddd, string phone)
        {
            // The not-received popup is only created through PinCodeNotReceived, so it can still
            // be null here.
            if (_carrierBillingPinNotReceivedOrangePopup != null)
            {
                _carrierBillingPinNotReceivedOrangePopup.Close();
            }
            _carrierBillingPinInputPopup.Close();
            // For Ecuador a "0" is put in front of the stored number before it prefills the phone
            // popup. The next submit overwrites _phone with whatever the user sends.
            if (LocationProvider.Instance.IsCountry("EC"))
            {
                _phone = "0" + _phone;
            }

            _carrierBillingPhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(_ddd, _phone, _dddNineDigits, false, PhoneInputPopupSubmit, ClosePhoneInputPopup, _flowTemplate, string.Empty);
        }

        void ResendPincode(string ddd, string phone)
        {
            // Repeats the restore call that led to the PIN step: with the parsed carrier when
            // there is one, otherwise by phone only.
            if (_carrierId > 0)
            {
                CarrierIAB.RestoreSubscriptionByPhoneAndCarrierId(_phoneCountryCode + _ddd + _phone, _carrierId);
            }
            else
            {
                CarrierIAB.RestoreSubscriptionByPhone(_phoneCountryCode + _ddd + _phone);
            }
        }

        void RemovePinCodeInputPopupActions()
        {
            CarrierIABManager.restoreSucceededEvent = null;
            CarrierIABManager.networkUnavailableEvent = null;
            CarrierIABManager.restoreFailedEvent = null;
        }

        void ClosePinCodeInputPopup()
        {
            // Closing the PIN popup ends the whole flow through finishEvent.
            _carrierBillingPinInputPopup.Close();
            finishEvent.Fire();
        }

        void ClosePinCodeNotReceivedPopup()
        {
            _carrierBillingPinNotReceivedOrangePopup.Close();
        }
    }
}
