/*
 * Runs one of three purchase paths, chosen by flags the Setup methods set: carrier billing, direct
 * billing or Google. Execute logs analytics, may show an opt-in confirmation, then starts the
 * chosen flow. Carrier billing branches by country (Fortumo for FR, Boku for GB), then by SIM
 * presence. With a SIM it tries the native Android flow, then SMS, then a PIN-code popup, removing
 * each stage's handlers before moving on. Carrier successes call SubscriptionManager.SetSubscribed
 * with the SKU saved at setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Syvelix.BravaVo
{
    public class SubscriptionControllerBravaVo : SubscriptionController
    {
        /// <summary>
        /// PlayerPrefs keys under which SetupCarrierBilling saves its inputs. The list is stored as
        /// JSON and the template as an int.
        /// </summary>
        public static string DDD_NINE_DIGITS_KEY = "DDD_NINE_DIGITS_KEY";
        public static string CARRIER_SKU_KEY = "CARRIER_SKU_KEY";
        public static string WAITING_TITLE_KEY = "WAITING_TITLE_KEY";
        public static string WAITING_MESSAGE_KEY = "WAITING_MESSAGE_KEY";
        public static string FLOW_TEMPLATE_KEY = "FLOW_TEMPLATE_KEY";

        private SubscriptionCarrierFlowAndroid _subscriptionCarrierFlowAndroid;
        private SubscriptionCarrierFlowSMS _subscriptionCarrierFlowSMS;
        private SubscriptionCarrierFlowPopup _subscriptionCarrierFlowPopup;
        private SubscriptionGoogleFlow _subscriptionGoogleFlow;
        private SubscriptionFortumoFlow _subscriptionFortumoFlow;
        private SubscriptionBokuFlow _subscriptionBokuFlow;
        private SubscriptionDirectFlow _subscriptionDirectFlow;

        /// <summary>
        /// Stays false until a Setup method succeeds; Execute does not check it.
        /// </summary>
        private bool _isValid;

        private WaitingPopup _waitingPopup;

        private string _waitingTitle, _waitingMessage;
        /// <summary>
        /// Execute tests these in order: carrier first, then direct billing, otherwise Google.
        /// </summary>
        private bool _isCarrierFlow;
        private bool _isDirectBilling;

        private bool _hasOptin;
        private string _optinTitle, _optinMessage;

        private SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;

        private string _carrierSku;

        /// <summary>
        /// Both flags and the carrier SKU are cleared so Execute takes the Google branch. Carrier
        /// flow objects from an earlier setup are kept.
        /// </summary>
        public override void SetupGoogleSubscriptionController(string sku)
        {
            _isValid = true;
            _isCarrierFlow = false;
            _isDirectBilling = false;
            _subscriptionGoogleFlow = new SubscriptionGoogleFlow(sku);
            _carrierSku = string.Empty;
        }

        /// <summary>
        /// Only _isDirectBilling is set, and _isCarrierFlow keeps its value. Because Execute checks
        /// the carrier flag first, an earlier successful carrier setup still takes priority.
        /// </summary>
        public override void SetupDirectBillingSubscriptionController(string sku, string productTitle, string price, 
            string period, SubscriptionController fallbackSubscriptionController)
        {
            _isValid = true;
            _isDirectBilling = true;
            _subscriptionDirectFlow = new SubscriptionDirectFlow(sku, productTitle, price, period, fallbackSubscriptionController);
        }

        public override void SetupCarrierBilling(string sku, List<string> dddNineDigits, string waitingTitle,
            string waitingMessage, bool hasOptin, string optinTitle, string optinMessage,
            SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            // When validation fails nothing changes: flags, flows and _isValid keep their earlier
            // values.
            if (IsValidCarrierFlow(sku, dddNineDigits, waitingTitle, waitingMessage, hasOptin, optinTitle, optinMessage))
            {
                _isValid = true;
                _isCarrierFlow = true;
                _isDirectBilling = false;
                _carrierSku = sku;
                _subscriptionCarrierFlowAndroid = new SubscriptionCarrierFlowAndroid(sku, dddNineDigits);
                _subscriptionCarrierFlowSMS = new SubscriptionCarrierFlowSMS(sku);
                _subscriptionCarrierFlowPopup = new SubscriptionCarrierFlowPopup(sku, dddNineDigits, flowTemplate);
                _subscriptionFortumoFlow = new SubscriptionFortumoFlow(sku);
                _subscriptionBokuFlow = new SubscriptionBokuFlow(sku);
                _waitingTitle = waitingTitle;
                _waitingMessage = waitingMessage;
                _hasOptin = hasOptin;
                _optinTitle = optinTitle;
                _optinMessage = optinMessage;
                _flowTemplate = flowTemplate;

                // Only the SKU, list, waiting texts and template are saved; the opt-in settings
                // live only in memory.
                string dddNineDigitsJson = Json.Serialize(dddNineDigits);
                PlayerPrefs.SetString(DDD_NINE_DIGITS_KEY, dddNineDigitsJson);
                PlayerPrefs.SetString(CARRIER_SKU_KEY, sku);
                PlayerPrefs.SetString(WAITING_TITLE_KEY, waitingTitle);
                PlayerPrefs.SetString(WAITING_MESSAGE_KEY, waitingMessage);
                PlayerPrefs.SetInt(FLOW_TEMPLATE_KEY, (int)flowTemplate);
            }
        }

        /// <summary>
        /// A Fortumo or Boku SKU passes on its own without checking the other arguments; for
        /// example, a Boku SKU with a null list is valid. Otherwise a non-empty list and complete
        /// waiting texts are needed, plus opt-in texts when hasOptin is true. The SKU itself is not
        /// checked on that path.
        /// </summary>
        public bool IsValidCarrierFlow(string sku, List<string> dddNineDigits, string waitingTitle, 
            string waitingMessage, bool hasOptin, string optinTitle, string optinMessage)
        {
            if (IsValidCarrierSku(sku))
            {
                return true;
            }

            if (IsValidDDDNineDigits(dddNineDigits, sku) &&
                IsValidParameters(waitingTitle, waitingMessage, hasOptin, optinTitle, optinMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null or empty SKUs are rejected before the Fortumo and Boku checks run.
        /// </summary>
        public bool IsValidCarrierSku(string sku)
        {
            if (string.IsNullOrEmpty(sku))
            {
                return false;
            }

            if (FortumoManager.IsFortumoSKU(sku) || BokuManager.IsBokuSKU(sku))
            {
                return true;
            }

            return false;
        }

        public bool IsValidParameters(string waitingTitle, string waitingMessage, bool hasOptin,
            string optinTitle, string optinMessage)
        {
            return ValidateWaitingPopupParameters(waitingTitle, waitingMessage) &&
                ValidateOptinPopupParameters(hasOptin, optinTitle, optinMessage);
        }

        private bool IsValidDDDNineDigits(List<String> dddNineDigits, string carrierSku)
        {
            // Only presence and count are checked; the entries and carrierSku are not inspected.
            return dddNineDigits != null && dddNineDigits.Count > 0;
        }

        private bool ValidateWaitingPopupParameters(string title, string message)
        {
            return !string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message);                      
        }

        private bool ValidateOptinPopupParameters(bool hasOptin, string title, string message)
        {
            // Opt-in texts matter only when hasOptin is true. For example, false with null texts
            // gives true, and true with an empty title gives false.
            return !hasOptin || (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(message));     
        }

        public override bool IsValid()
        {
            return _isValid;
        }

        public override void Execute()
        {
            AnalyticsManager.Instance.LogEvent("Subscribe button clicked");
            Dictionary<string, string> analyticsProperties = new Dictionary<string, string>();
            // _flowTemplate is set only by carrier setup. On the Google and direct paths it logs
            // whatever value was left from before, or the enum default.
            analyticsProperties.Add("name", _flowTemplate.ToString());
            AnalyticsManager.Instance.LogEvent("Scenario - Flow Template", analyticsProperties);

            if (_isCarrierFlow)
            {
                if (_hasOptin)
                {
                    // StartCarrierFlow is passed as the confirmation callback, so the carrier flow
                    // starts from that dialog instead of right away.
                    WindowsManager.Instance.ShowSubscriptionConfirmation(
                        _optinTitle, _optinMessage, StartCarrierFlow, _flowTemplate);
                }
                else
                {
                    StartCarrierFlow();
                }
            }
            else if (_isDirectBilling)
            {
                _subscriptionDirectFlow.Start();
            }
            else
            {
                _subscriptionGoogleFlow.Start();
            }
        }

        private void StartCarrierFlow()
        {
            // The SIM state is read once and used for both the analytics name and the branch
            // below.
            bool hasSimCard = PlatformUtils.HasSimcard();

            string chipText = hasSimCard ? "_HAS_CHIP" : "_NO_CHIP";
            string internetText = PlatformUtils.IsConnected() ? "_HAS_INTERNET" : "_NO_INTERNET";
            // The event name is built from device state. For example, a SIM with no connection
            // gives "CF2_HAS_CHIP_NO_INTERNET_CHECK_GOOGLE_API".
            AnalyticsManager.Instance.LogEvent("CF2" + chipText + internetText + "_CHECK_GOOGLE_API");

            // Country is checked before SIM, so in FR or GB the SIM state does not change the
            // path.
            if (LocationProvider.Instance.IsCountry("FR"))
            {
                AnalyticsManager.Instance.LogEvent("Fortumo Flow - Started");
                _subscriptionFortumoFlow.successEvent = FortumoFlowSuccess;
                _subscriptionFortumoFlow.failEvent = FortumoFlowFail;
                _subscriptionFortumoFlow.notSupportedEvent = FortumoNotSupported;
                _subscriptionFortumoFlow.Start();
            }
            else if (LocationProvider.Instance.IsCountry("GB"))
            {
                AnalyticsManager.Instance.LogEvent("Boku Flow - Started");
                // No handlers are attached to the Boku flow, so its outcome never reaches this
                // class.
                _subscriptionBokuFlow.Start();
            }
            else if (hasSimCard)
            {
                // The waiting popup exists only on the SIM path. The Android success and both SMS
                // outcomes close it.
                _waitingPopup = WindowsManager.Instance.CreateWaitingPopup(_waitingTitle, _waitingMessage, _flowTemplate);
                _subscriptionCarrierFlowAndroid.successEvent = AndroidFlowSuccess;
                _subscriptionCarrierFlowAndroid.failEvent = AndroidFlowFail;
                _subscriptionCarrierFlowAndroid.Start();
            }
            else
            {
                AddPopupActions();
                _subscriptionCarrierFlowPopup.Start();
            }
        }

        /// <summary>
        /// Handlers are detached before any UI work, so a second callback from the Android flow is
        /// ignored.
        /// </summary>
        private void AndroidFlowSuccess()
        {
            RemoveAndroidFlowActions();
            _waitingPopup.Close();
            WindowsManager.Instance.ShowAlertPopupOneButton(_flowTemplate);
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _carrierSku);
        }

        private void AndroidFlowFail(string error)
        {
            // The waiting popup is left open while the SMS flow runs as the next fallback.
            RemoveAndroidFlowActions();
            AnalyticsManager.Instance.LogEvent("CF2_AUTH_SEND_SMS_ERROR");
            _subscriptionCarrierFlowSMS.successEvent = SMSFlowSuccess;
            _subscriptionCarrierFlowSMS.failEvent = SMSFlowFail;
            _subscriptionCarrierFlowSMS.Start();
        }

        private void SMSFlowSuccess()
        {
            // Detaching first keeps a late SMS callback from closing the popup or setting the
            // subscription twice.
            RemoveSMSFlowActions();
            AnalyticsManager.Instance.LogEvent("CF2_SEND_SMS_PROCESSING_SMS_SENT");
            _waitingPopup.Close();
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _carrierSku);
            WindowsManager.Instance.ShowAlertPopupOneButton(_flowTemplate);
        }

        private void SMSFlowFail(string error)
        {
            RemoveSMSFlowActions();
            AnalyticsManager.Instance.LogEvent("CF2_SEND_SMS_PHONE_SMS_ERROR");
            // The waiting popup is closed before the PIN-code popup flow opens as the last
            // fallback.
            _waitingPopup.Close();
            AddPopupActions();
            _subscriptionCarrierFlowPopup.Start();
        }

        private void PopupSuccess()
        {
            // Handlers are removed before marking the subscription, so repeated success events
            // have no effect.
            RemovePopupActions();
            AnalyticsManager.Instance.LogEvent("CF2_WAITING_CHECK_AUTH_MANUAL_PIN_RECEIVED");
            AnalyticsManager.Instance.LogEvent("CF2_CHECK_AUTH_MANUAL_SUCCESS");
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _carrierSku);
            _subscriptionCarrierFlowPopup.OnSubscribeSuccess();
        }

        /// <summary>
        /// The handlers stay attached, so later results from the same popup still arrive here.
        /// </summary>
        private void PopupFail(string error)
        {
            AnalyticsManager.Instance.LogEvent("CF2_CHECK_AUTH_MANUAL_PIN_ERROR");
            _subscriptionCarrierFlowPopup.OnSubscribeError();
        }

        /// <summary>
        /// Fortumo success only logs and detaches; this method does not call SetSubscribed.
        /// </summary>
        private void FortumoFlowSuccess()
        {
            RemoveFortumoFlowActions();
            AnalyticsManager.Instance.LogEvent("Fortumo Flow - Success");
        }

        private void FortumoFlowFail(string error)
        {
            RemoveFortumoFlowActions();
            AnalyticsManager.Instance.LogEvent("Fortumo Flow - Fail");
        }

        private void FortumoNotSupported(string error)
        {
            RemoveFortumoFlowActions();
            // The Google flow is used only if SetupGoogleSubscriptionController ran on this
            // instance earlier; otherwise a failure message is shown.
            if (_subscriptionGoogleFlow != null)
            {
                _subscriptionGoogleFlow.Start();
            }
            else
            {
                WindowsManager.Instance.ShowMessagePopup(
                    LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"),
                    LocationProvider.Instance.GetString("KiwiSubscriptionFailedMessage"),
                    null);
            }
            Debug.Log("Fortumo Subscription not supported");
            AnalyticsManager.Instance.LogEvent("Fortumo Flow - NotSupported");
        }

        private void PopupSuccessByPincode()
        {
            RemovePopupActions();
            AnalyticsManager.Instance.LogEvent("CF2_CHECK_AUTH_MANUAL_SUCCESS");
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _carrierSku);
            _subscriptionCarrierFlowPopup.OnSubscribeByPinCodeSuccess();
        }

        /// <summary>
        /// Unlike the other popup handlers, this takes no error argument and keeps the handlers
        /// attached.
        /// </summary>
        private void PopupFailByPincode()
        {
            _subscriptionCarrierFlowPopup.OnSubscribeByPinCodeError();
        }

        private void AddPopupActions()
        {
            _subscriptionCarrierFlowPopup.successEvent = PopupSuccess;
            _subscriptionCarrierFlowPopup.failEvent = PopupFail;
            _subscriptionCarrierFlowPopup.successPinCodeEvent = PopupSuccessByPincode;
            _subscriptionCarrierFlowPopup.failPinCodeEvent = PopupFailByPincode;
            // finishEvent clears all five handlers when the popup flow ends.
            _subscriptionCarrierFlowPopup.finishEvent = RemovePopupActions;
        }

        private void RemovePopupActions()
        {
            _subscriptionCarrierFlowPopup.successEvent = null;
            _subscriptionCarrierFlowPopup.failEvent = null;
            _subscriptionCarrierFlowPopup.successPinCodeEvent = null;
            _subscriptionCarrierFlowPopup.failPinCodeEvent = null;
            _subscriptionCarrierFlowPopup.finishEvent = null;
        }

        private void RemoveSMSFlowActions()
        {
            _subscriptionCarrierFlowSMS.successEvent = null;
            _subscriptionCarrierFlowSMS.failEvent = null;
        }

        /// <summary>
        /// Called on both Android outcomes, so the SMS stage never shares handlers with the Android
        /// stage.
        /// </summary>
        private void RemoveAndroidFlowActions()
        {
            _subscriptionCarrierFlowAndroid.successEvent = null;
            _subscriptionCarrierFlowAndroid.failEvent = null;
        }

        private void RemoveFortumoFlowActions()
        {
            _subscriptionFortumoFlow.successEvent = null;
            _subscriptionFortumoFlow.failEvent = null;
            _subscriptionFortumoFlow.notSupportedEvent = null;
        }
    }
}
