/*
 * Starts a carrier subscription on Android using the device's own phone number. Start normalizes
 * the number from PlatformUtils. When it is valid, Start registers send-pincode handlers on
 * CarrierIABManager and asks the carrier to send a PIN for the SKU. Otherwise it fires failEvent
 * with an empty error. Both send outcomes clear the handlers before reporting, and success here
 * means the PIN was sent.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Syvelix.BravaVo
{
    public class SubscriptionCarrierFlowAndroid : SubscriptionFlow
    {
        private string _msisdn;

        private string _sku;
        private List<string> _dddNineDigits;

        private string _carrierId;

        public SubscriptionCarrierFlowAndroid(string sku, List<string> dddNineDigits)
        {
            _sku = sku;
            _dddNineDigits = dddNineDigits;
        }

        public override void Start()
        {
            // A null result from GetMsisdn, meaning an unusable number, takes the failure branch.
            string msisdn = GetMsisdn();

            if (!string.IsNullOrEmpty(msisdn))
            {
				AnalyticsManager.Instance.LogEvent ("CF2_CHECK_GOOGLE_API_AUTH_HAS_MSISDN");

                this._msisdn = msisdn;
				AnalyticsManager.Instance.LogEvent ("CF2_AUTH_VALID_MSISDN");
                
                CarrierIABManager.sendPincodeSucceessEvent = SendPinCodeSuccess;
                CarrierIABManager.sendPincodeErrorEvent = SendPinCodeError;
                CarrierIAB.SendPincode(this._msisdn, this._sku);
            }
            else
            {
				AnalyticsManager.Instance.LogEvent ("CF2_CHECK_GOOGLE_API_SEND_SMS_NO_MSISDN");

                failEvent.Fire(string.Empty);
            }
        }

        private void SendPinCodeSuccess()
        {
            RemoveSendPinCodeActions();
            AnalyticsManager.Instance.LogEvent("CF2_AUTH_SEND_PINCODE_SUCCESS");
            successEvent.Fire();
        }

        private void SendPinCodeError()
        {
            RemoveSendPinCodeActions();
            AnalyticsManager.Instance.LogEvent("CF2_AUTH_SEND_SMS_SEND_PINCODE_ERROR");
            failEvent.Fire(string.Empty);
        }

        private void RemoveSendPinCodeActions()
        {
            CarrierIABManager.sendPincodeSucceessEvent = null;
            CarrierIABManager.sendPincodeErrorEvent = null;
        }

        private string GetMsisdn()
        {
            string msisdn = PlatformUtils.GetMsisdn();
            string validMsisdn = null;

            if (!string.IsNullOrEmpty(msisdn))
            {
                // Keeps digits only, then requires 12 or 13 digits. The first two are dropped, the
                // next two become the area code, and the rest the phone: 8 digits from a 12-digit
                // input, 9 from a 13-digit one.
                msisdn = Regex.Replace(msisdn, "[^0-9]", string.Empty);

                if (msisdn.Length == 12 || msisdn.Length == 13)
                {
                    string ddd = msisdn.Substring(2, 2);
                    string phone = msisdn.Substring(4, msisdn.Length-4);

                    // For example, "551112345678" gives ddd "11" and phone "12345678". If "11" is
                    // in _dddNineDigits the result is "11912345678", otherwise "1112345678".
                    if (phone.Length == 8 && _dddNineDigits.Contains(ddd))
                    {
                        validMsisdn = ddd + "9" + phone;
                    }
                    else
                    {
                        // A 9-digit phone is kept only for a listed area code, so "5521912345678"
                        // with "21" unlisted returns null.
                        if (phone.Length == 8 || (phone.Length == 9 && _dddNineDigits.Contains(ddd)))
                        {
                            validMsisdn = ddd + phone;
                        }
                    }
                }
            }

            return validMsisdn;
        }
    }
}
