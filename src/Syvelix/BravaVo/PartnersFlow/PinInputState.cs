/*
 * Handles the pin code step for the DDD and number captured when the phone step timed out. It
 * opens the pin popup and sends the code to the carrier billing API as a restore or a
 * subscription. It also offers a pin-not-received popup, from which the user can resend the code
 * or go back and correct the number.
 */
namespace Syvelix.BravaVo.PartnersFlow
{
    public class PinInputState : APartnerSubscriptionState
    {
        /// <summary>
        /// Both fields are set once by the constructor from PhoneInputState's timeout callback and
        /// then passed to the pin popup.
        /// </summary>
        private string _ddd;
        private string _phoneNumber;

        public PinInputState(string ddd, string phoneNumber)
        {
            _ddd = ddd;
            _phoneNumber = phoneNumber;
        }

        public override void OnEnter(PartnerSubscriptionPopupFlow manager)
        {
            manager.PinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(
                                                            _ddd,
                                                            _phoneNumber,
                                                            manager.CarrierId,
                                                            manager.PinCodeInputSubmit,
                                                            (ddd, phone) => PinCodeNotReceived(manager, ddd, phone),
                                                            (ddd, phone) => CorrectPhone(manager, ddd, phone),
                                                            (ddd, phone) => ResendPincode(manager,ddd, phone),
                                                            manager.ClosePinCodeInputPopup,
                                                            false,
                                                            manager.Template);
            // When the number was submitted without the phone step, the foot note is shown in the
            // pin popup's body instead.
            if (manager.PhoneStepSkip)
            {
                manager.PinInputPopup.ShowBodyMessage(manager.FootNote);
            }
        }

        public override void OnPinCodeSubmit(PartnerSubscriptionPopupFlow manager, string pinCode)
        {
            // The static carrier handlers are assigned again on each submit. A valid pin code
            // counts as success, and an invalid one or a missing network fails with an empty
            // message.
            if (manager.IsRestore)
            {
                CarrierIABManager.restoreSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.restoreFailedEvent = manager.PinCodeInputPopupFail;
                CarrierIABManager.validPinCodeEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.invalidPinCodeEvent = () => manager.PinCodeInputPopupFail(string.Empty);
                CarrierIABManager.networkUnavailableEvent = () => manager.PinCodeInputPopupFail(string.Empty);
                CarrierIAB.RestoreSubmitPinCode(pinCode);
            }
            else
            {
                // A pending subscription unlocks as pending, shows a Blue one-button alert,
                // removes the pin popup's actions and closes it.
                CarrierIABManager.subscribePendingEvent = () =>
                {
                    SubscriptionManager.Instance.UnlockAsPending();
                    WindowsManager.Instance.ShowAlertPopupOneButton(SubscriptionAction.SubscriptionPopupFlowTemplate.Blue);
                    manager.RemovePinCodeInputPopupActions();
                    manager.ClosePinCodeInputPopup();
                };
                CarrierIABManager.purchaseSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.purchaseFailedEvent = manager.PinCodeInputPopupFail;
                // The subscribe path also hooks the restore events, so a restore answer to this
                // submit ends the step the same way.
                CarrierIABManager.restoreSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.restoreFailedEvent = manager.PinCodeInputPopupFail;
                CarrierIABManager.validPinCodeEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.invalidPinCodeEvent = () => manager.PinCodeInputPopupFail(string.Empty);
                CarrierIABManager.networkUnavailableEvent = () => manager.PinCodeInputPopupFail(string.Empty);
                CarrierIAB.SubscribeSubmitPinCode(pinCode);

                AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, true, true, false);
            }
        }

        public override void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            manager.PinInputPopup.Close();
        }

        /// <summary>
        /// The new popup's resend and correct callbacks are the same ones the pin popup uses.
        /// </summary>
        private void PinCodeNotReceived(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            manager.PinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(
                                                                        ddd, phone,
                                                                        (dddCallBack, phoneCallBack) => ResendPincode(manager, dddCallBack, phoneCallBack),
                                                                        (dddCallBack, phoneCallBack) => CorrectPhone(manager, dddCallBack, phoneCallBack),
                                                                        manager.ClosePinCodeNotReceivedPopup,
                                                                        true);
        }

        private void CorrectPhone(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            if (manager.PinNotReceivedOrangePopup != null)
            {
                manager.PinNotReceivedOrangePopup.Close();
            }
            // With retrieval off, EntryPartnerState no longer reads and auto-submits the device
            // number when the flow starts again.
            SubscriptionManager.Instance.AllowPhoneNumberRetrieval = false;
            manager.ShowCarrierHub();
        }

        private void ResendPincode(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            // As in CorrectPhone, the pin-not-received popup is closed first when one is open.
            if (manager.PinNotReceivedOrangePopup != null)
            {
                manager.PinNotReceivedOrangePopup.Close();
            }

            // The flow's country code, the DDD and the number are joined with no separator: "1",
            // "23" and "4567" give "1234567".
            string msisdn = string.Format("{0}{1}{2}", manager.CountryCode, ddd, phone);
            CarrierIAB.SendPincode(msisdn, manager.Sku);
        }
    }
}
