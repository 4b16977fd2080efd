/*
 * First state of the partner flow. It opens the phone popup in the blue or the default template
 * and logs the click. When not restoring, and when retrieval is allowed, it reads the device
 * number through CarrierIAB, and a number accepted by IsValidMsisdn sets PhoneStepSkip. It then
 * either hands over to PartnerPhoneInputState with the popup still open, or submits the retrieved
 * number after a one-second countdown. OnExit closes the popup only when PhoneStepSkip is set,
 * which is what lets the next state reuse it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class PartnerCarrierBillingInputState : PartnerPhoneInputState
    {
        public PartnerCarrierBillingInputState() : base()
        {
        }

        #region IPartnerSubscriptionState implementation
        public override void OnEnter(PartnerSubscriptionPopupFlow manager)
        {
            if (manager.Template == SubscriptionAction.SubscriptionPopupFlowTemplate.Blue)
            {
                manager.PhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(string.Empty, string.Empty,
                    manager.DddNineDigits,
                    false,
                    manager.PhoneInputBluePopupSubmit,
                    manager.ClosePhoneInputPopup,
                    SubscriptionAction.SubscriptionPopupFlowTemplate.Blue,
                    manager.FootNote);
            }
            else
            {
                manager.PhoneInputPopup = WindowsManager.Instance.CreatePartnerRestorePhoneInputOrangePopup(manager.DddLength, string.Empty, manager.PhoneLength, string.Empty,
                    manager.DddNineDigits,
                    manager.LinkText,
                    manager.LinkUrl,
                    manager.PhoneInputPopupSubmit,
                    manager.ClosePhoneInputPopup,
                    manager.IsRestore,
                    manager.FootNote);
            }

            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            eventProperties.Add("Popup Type", AnalyticsManager.Instance.SubscriptionPopupType);
            eventProperties.Add("SKU", manager.Sku);
            AnalyticsManager.Instance.LogEvent("Click to Subscribe", 
                    eventProperties,
                    AnalyticsManager.TYPE_FLURRY, 
                    true);

            string phone = null;
            // Reset so that a value left from an earlier pass cannot skip the phone step;
            // RetrievePhoneNumberAndroidAPI is the only place here that sets it back to true.
            manager.PhoneStepSkip = false;
            if (!manager.IsRestore && 
                SubscriptionManager.Instance.AllowPhoneNumberRetrieval)
            {
                AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, false, false, false);
                phone = RetrievePhoneNumberAndroidAPI(manager);
            }
            if (manager.PhoneStepSkip)
            {
                // A valid number longer than two characters is shown in the popup with its first
                // two characters dropped. PhoneStepSkip is cleared first, so the following
                // ChangeState leaves the popup open. Example: "+12345678" is retrieved as
                // "12345678", and the popup gets "345678".
                if (phone != null &&
                    phone.Length > 2)
                {
                    manager.PhoneStepSkip = false;
                    manager.PhoneInputPopup.SetPhone(phone.Substring(2));
                    manager.ChangeState(new PartnerPhoneInputState());
                }
                else
                {
                    // Here PhoneStepSkip is still true, so this state stays current and
                    // base.OnSubmit sends the number as the phone step.
                    manager.PhoneInputPopup.StartCoroutine(DelayedPhoneInputSubmit(manager, phone));
                }
            }
            else
            {
                manager.ChangeState(new PartnerPhoneInputState());
            }
        }

        public override void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            // When PhoneStepSkip is false the popup is left open for PartnerPhoneInputState, which
            // works on it as its own.
            if (manager.PhoneStepSkip)
            {
                base.OnExit(manager);
            }
        }
        #endregion

        public IEnumerator DelayedPhoneInputSubmit(PartnerSubscriptionPopupFlow manager, string phone)
        {
            // The countdown starts before the wait. One second later the number goes through
            // PartnerPhoneInputState.OnSubmit, which starts the countdown again.
            manager.PhoneInputPopup.StartCountdown();
            yield return new WaitForSeconds(1f);
            base.OnSubmit(manager, phone);
        }

        private string RetrievePhoneNumberAndroidAPI(PartnerSubscriptionPopupFlow manager)
        {
            // A leading plus sign is stripped, both for validation and in the returned value. A
            // null or empty result leaves PhoneStepSkip false and is returned unchanged.
            string phoneNumber = CarrierIAB.GetPhoneNumber();
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                if (phoneNumber[0].Equals('+'))
                {
                    phoneNumber = phoneNumber.Substring(1);
                }
                manager.PhoneStepSkip = manager.PhoneInputPopup.IsValidMsisdn(phoneNumber);
            }
            return phoneNumber;
        }
    }
}
