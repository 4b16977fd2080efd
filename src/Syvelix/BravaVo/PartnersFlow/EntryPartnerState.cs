/*
 * Starts the partner subscription popup flow. It opens a phone input popup in the Blue or orange
 * style, logs the click to subscribe, and then takes one of three paths. In the CO location on a
 * 3G connection it asks the carrier for the number through KiwiPurchaseManager. When a number read
 * from the device passes the popup's MSISDN check, it submits that number itself after a short
 * delay. Otherwise it hands over to a plain PhoneInputState. Because it inherits from
 * PhoneInputState, this state can do the submit itself on the skip path without changing state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo.PartnersFlow
{
    public class EntryPartnerState : PhoneInputState
    {
        public override void OnEnter(PartnerSubscriptionPopupFlow manager)
        {
            // Blue uses the carrier billing popup with empty number fields and
            // PhoneInputBluePopupSubmit. Any other template gets the orange popup, which also
            // takes the DDD and phone lengths, the link and the restore flag.
            if (manager.Template == SubscriptionAction.SubscriptionPopupFlowTemplate.Blue)
            {
                manager.PhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(
                                                                    string.Empty,
                                                                    string.Empty,
                                                                    manager.DddNineDigits,
                                                                    false,
                                                                    manager.PhoneInputBluePopupSubmit,
                                                                    manager.ClosePhoneInputPopup,
                                                                    SubscriptionAction.SubscriptionPopupFlowTemplate.Blue,
                                                                    manager.FootNote);

                // The cast relies on the Blue popup that this branch has just created, and the CO
                // setup applies only there.
                if (LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("CO"))
                {
                    ((CarrierBillingPhoneInputBluePopup)manager.PhoneInputPopup).SetupCOFlowInput();
                }
            }
            else
            {
                manager.PhoneInputPopup = WindowsManager.Instance.CreatePartnerRestorePhoneInputOrangePopup(
                                                                        manager.DddLength,
                                                                        string.Empty,
                                                                        manager.PhoneLength,
                                                                        string.Empty,
                                                                        manager.DddNineDigits,
                                                                        manager.LinkText,
                                                                        manager.LinkUrl,
                                                                        manager.PhoneInputPopupSubmit,
                                                                        manager.ClosePhoneInputPopup,
                                                                        manager.IsRestore,
                                                                        manager.FootNote);
            }

            Dictionary<string, string> customAttributes = new Dictionary<string, string>();
            customAttributes.Add("Popup Type", AnalyticsManager.Instance.SubscriptionPopupType);
            customAttributes.Add("SKU", manager.Sku);
            AnalyticsManager.Instance.LogEvent("Click to Subscribe", customAttributes, 5, true);

            // phone stays null unless the device lookup below runs. PhoneStepSkip is reset so that
            // a value left from an earlier run cannot skip the step.
            string phone = null;
            manager.PhoneStepSkip = false;

            // The device lookup is skipped for restores and after PinInputState's CorrectPhone has
            // turned AllowPhoneNumberRetrieval off.
            if (!manager.IsRestore && SubscriptionManager.Instance.AllowPhoneNumberRetrieval)
            {
                AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, false, false, false);
                phone = RetrievePhoneNumberAndroidAPI(manager);
            }

            // The CO and 3G path takes priority even when a device number was already validated,
            // so PhoneStepSkip is cleared there.
            if (LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("CO") && PlatformUtils.IsConnectedVia3G())
            {
                manager.PhoneStepSkip = false;
                RetrievePhoneNumberSMT(manager);
            }
            else if (manager.PhoneStepSkip)
            {
                //Wait for the Animation
                manager.PhoneInputPopup.StartCoroutine(DelayedPhoneInputSubmit(manager, phone));
            }
            else
            {
                // PhoneStepSkip is false here, so OnExit below leaves the popup open and the new
                // state keeps using manager.PhoneInputPopup.
                manager.ChangeState(new PhoneInputState());
            }
        }

        /// <summary>
        /// PhoneInputState.OnExit clears the popup's actions and closes it only on the skip path.
        /// On the other paths the popup stays with the PhoneInputState that follows.
        /// </summary>
        public override void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            if (manager.PhoneStepSkip)
            {
                base.OnExit(manager);
            }
        }

        /// <summary>
        /// Runs on the popup's MonoBehaviour. It shows the countdown, waits one second for the
        /// animation, then submits through PhoneInputState.OnPhoneSubmit, which hooks the carrier
        /// events.
        /// </summary>
        public IEnumerator DelayedPhoneInputSubmit(PartnerSubscriptionPopupFlow manager, string phone)
        {
            manager.PhoneInputPopup.StartCountdown();
            yield return new WaitForSeconds(1.0f);
            base.OnPhoneSubmit(manager, phone);
        }


        private void RetrievePhoneNumberSMT(PartnerSubscriptionPopupFlow manager)
        {
            // Both handlers clear both events before they act, so whichever answer comes first is
            // handled once and the other is dropped.
            System.Action clearRetrieveSMTPhoneNumberEvents = () =>
            {
                KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberSuccessEvent = null;
                KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberErrorEvent = null;
            };

            KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberSuccessEvent = (phone) =>
            {
                clearRetrieveSMTPhoneNumberEvents.Fire();

                // Only a number longer than two characters is shown, minus its first two: "AB1234"
                // fills and locks "1234". Either way the flow moves on to PhoneInputState.
                if (!string.IsNullOrEmpty(phone) && phone.Length > 2)
                {
                    manager.PhoneInputPopup.SetPhone(phone.Substring(2));
                    manager.PhoneInputPopup.BlockPhoneInput();
                }

                manager.ChangeState(new PhoneInputState());
            };

            KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberErrorEvent = () =>
            {
                clearRetrieveSMTPhoneNumberEvents.Fire();
                manager.ChangeState(new PhoneInputState());
            };

            KiwiPurchaseManager.Instance.RetrieveSmtPhoneNumber(LocationProvider.Instance.CurrentCarrierBillingLocation.SmtCarrierId);
        }

        private string RetrievePhoneNumberAndroidAPI(PartnerSubscriptionPopupFlow manager)
        {
            // A leading '+' is removed ("+12345" becomes "12345") before the MSISDN check sets
            // PhoneStepSkip. A null or empty result leaves PhoneStepSkip false.
            var phone = CarrierIAB.GetPhoneNumber();
            if (!string.IsNullOrEmpty(phone))
            {
                if (phone[0].Equals('+'))
                {
                    phone = phone.Substring(1);
                }

                manager.PhoneStepSkip = manager.PhoneInputPopup.IsValidMsisdn(phone);
            }
            return phone;
        }
    }
}
