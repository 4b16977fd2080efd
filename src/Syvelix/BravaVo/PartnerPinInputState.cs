/*
 * Pin-code step of the partner flow. OnEnter opens the pin popup with the carrier id and wires its
 * not-received, correct-phone and resend buttons to this state's helpers. A submitted pin goes
 * through CarrierIAB as a restore or a subscribe, after the matching CarrierIABManager slots are
 * pointed at the flow's pin success and failure handlers. Correcting the phone leaves the state
 * machine for the carrier hub, while resending asks CarrierIAB for a new pin for the same number.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class PartnerPinInputState : IPartnerSubscriptionState<PartnerSubscriptionPopupFlow>
    {
        private string _ddd;
        private string _phoneNumber;

        public PartnerPinInputState(string ddd, string phoneNumber)
        {
            _ddd = ddd;
            _phoneNumber = phoneNumber;
        }

        #region IPartnerSubscriptionState implementation
        public void OnEnter(PartnerSubscriptionPopupFlow manager)
        {
            manager.PinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(_ddd, _phoneNumber, manager.CarrierId,
                manager.PinCodeInputSubmit, 
                (ddd, phone) => PinCodeNotReceived(manager, ddd, phone),
                (ddd, phone) => CorrectPhone(manager, ddd, phone),
                (ddd, phone) => ResendPincode(manager, ddd, phone),
                manager.ClosePinCodeInputPopup, 
                false, 
                manager.Template);

            // The foot note is shown in the popup body only when the number was taken from the
            // device.
            if (manager.PhoneStepSkip)
            {
                manager.PinInputPopup.ShowBodyMessage(manager.FootNote);
            }
        }

        public void OnSubmit(PartnerSubscriptionPopupFlow manager, string pinCode)
        {
            // The restore branch sets only the restore and network slots and leaves the pending
            // and timeout slots as they were.
            if (manager.IsRestore)
            {
                CarrierIABManager.restoreSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.restoreFailedEvent = manager.PinCodeInputPopupFail;
                CarrierIABManager.networkUnavailableEvent = () => 
                {
                    manager.PinCodeInputPopupFail(string.Empty);
                };
                CarrierIAB.RestoreSubmitPinCode(pinCode);
            }
            else
            {
                // The pending handler unlocks the subscription as pending, shows a one-button
                // alert and clears the slots. It then closes the popup through
                // ClosePinCodeInputPopup, which also fires finishEvent.
                CarrierIABManager.subscribePendingEvent = () =>
                {
                    SubscriptionManager.Instance.UnlockAsPending();
                    WindowsManager.Instance.ShowAlertPopupOneButton(SubscriptionAction.SubscriptionPopupFlowTemplate.Blue);
                    manager.RemovePinCodeInputPopupActions();
                    manager.ClosePinCodeInputPopup();
                };
                CarrierIABManager.purchaseSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.purchaseFailedEvent = manager.PinCodeInputPopupFail;
                // Restore slots get the same handlers here, so a result reported through either
                // the purchase pair or the restore pair reaches the flow.
                CarrierIABManager.restoreSucceededEvent = manager.PinCodeInputPopupSuccess;
                CarrierIABManager.restoreFailedEvent = manager.PinCodeInputPopupFail;
                CarrierIABManager.networkUnavailableEvent = () => 
                {
                    manager.PinCodeInputPopupFail(string.Empty);
                };
                CarrierIAB.SubscribeSubmitPinCode(pinCode);
                // Logged right after the pin is sent, with the flag set (true, true, false); a
                // successful result later logs all three as true.
                AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, true, true, false);
            }
        }

        public void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            manager.PinInputPopup.Close();
        }
        #endregion

        private void PinCodeNotReceived(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            // The not-received popup offers resend and correct-phone again. It is stored on the
            // flow so that CorrectPhone, ResendPincode and ClosePinCodeNotReceivedPopup can close
            // it.
            manager.PinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(ddd, phone,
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
            // Cleared so the next pass through PartnerCarrierBillingInputState does not read the
            // device number again; ClosePinCodeInputPopup turns it back on.
            SubscriptionManager.Instance.AllowPhoneNumberRetrieval = false;
            manager.ShowCarrierHub();
        }

        private void ResendPincode(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            if (manager.PinNotReceivedOrangePopup != null)
            {
                manager.PinNotReceivedOrangePopup.Close();
            }
            string phoneNumber = string.Format("{0}{1}{2}", manager.CountryCode, ddd, phone);
            // Unlike the Latam state, the resend goes straight to CarrierIAB with the flow's sku
            // and installs no handlers.
            CarrierIAB.SendPincode(phoneNumber, manager.Sku);
        }
    }
}
