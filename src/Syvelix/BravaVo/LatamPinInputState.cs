/*
 * Runs the pin-code step of LatamSubscriptionFlow. OnEnter opens the pin popup and wires its
 * buttons to this state's helpers. A submitted pin goes to the flow's Subscriber as an auth check,
 * whose callbacks report success, pending or failure back to the flow. Resending re-authenticates
 * with the number rebuilt from the popup's values, while correcting the phone restarts the flow.
 * OnExit closes the popup that OnEnter created, so OnEnter must have run first.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class LatamPinInputState : IPartnerSubscriptionState<LatamSubscriptionFlow>
    {
        /// <summary>
        /// Kept from the constructor only to prefill the popup; the helper callbacks receive their
        /// own ddd and phone from the popup.
        /// </summary>
        private string _ddd;
        private string _phoneNumber;

        public LatamPinInputState(string ddd, string phoneNumber)
        {
            _ddd = ddd;
            _phoneNumber = phoneNumber;
        }

        #region IPartnerSubscriptionState implementation
        public void OnEnter(LatamSubscriptionFlow manager)
        {
            // The third argument is an empty string here, where the partner pin state passes its
            // carrier id.
            manager.PinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(_ddd, _phoneNumber, 
                string.Empty,
                manager.PinCodeInputSubmit, 
                (ddd, phone) => PinCodeNotReceived(manager, ddd, phone),
                (ddd, phone) => CorrectPhone(manager, ddd, phone),
                (ddd, phone) => ResendPincode(manager, ddd, phone),
                manager.ClosePinCodeInputPopup, 
                false, 
                manager.Template);

            if (manager.PhoneStepSkip)
            {
                manager.PinInputPopup.ShowBodyMessage(manager.FootNote);
            }
        }

        public void OnSubmit(LatamSubscriptionFlow manager, string pinCode)
        {
            // On this path only the last AuthRequest slot carries data; ResendPincode fills the
            // second and third slots instead.
            Billing.AuthRequest request = 
                new Billing.AuthRequest(string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    pinCode);
            CheckAuth(request, manager);
        }

        private void CheckAuth(Billing.AuthRequest request, LatamSubscriptionFlow manager)
        {
            // The callbacks, in order: success goes to the flow; the next unlocks the subscription
            // as pending, shows a one-button alert and closes the popup; the third forwards the
            // error string; the last reports failure with an empty error.
            manager.Subscriber.CheckAuth(request, 
                manager.PinCodeInputPopupSuccess, 
                () =>
                {
                    SubscriptionManager.Instance.UnlockAsPending();
                    WindowsManager.Instance.ShowAlertPopupOneButton(SubscriptionAction.SubscriptionPopupFlowTemplate.Blue);
                    manager.ClosePinCodeInputPopup();
                }, 
                manager.PinCodeInputPopupFail, 
                () => manager.PinCodeInputPopupFail(string.Empty));
            // Logged as soon as the check is sent, before any callback has answered.
            AnalyticsManager.Instance.LogCarrierClickToSubscribe(LatamCarrierBillingInputState.GetGenericSku(), true, true, false);
        }

        public void OnExit(LatamSubscriptionFlow manager)
        {
            manager.PinInputPopup.Close();
        }
        #endregion

        private void PinCodeNotReceived(LatamSubscriptionFlow manager, string ddd, string phone)
        {
            manager.PinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(ddd, phone,
                (dddCallBack, phoneCallBack) => ResendPincode(manager, dddCallBack, phoneCallBack),
                (dddCallBack, phoneCallBack) => CorrectPhone(manager, dddCallBack, phoneCallBack),
                manager.ClosePinCodeNotReceivedPopup,
                true);
        }

        private void CorrectPhone(LatamSubscriptionFlow manager, string ddd, string phone)
        {
            if (manager.PinNotReceivedOrangePopup != null)
            {
                manager.PinNotReceivedOrangePopup.Close();
            }
            // The flag is cleared before restarting. In the partner flow the same flag gates
            // automatic phone retrieval, and ClosePinCodeInputPopup sets it back to true.
            SubscriptionManager.Instance.AllowPhoneNumberRetrieval = false;
            manager.Restart();
        }

        private void ResendPincode(LatamSubscriptionFlow manager, string ddd, string phone)
        {
            if (manager.PinNotReceivedOrangePopup != null)
            {
                manager.PinNotReceivedOrangePopup.Close();
            }
            // Example: CountryCode 7, ddd "12", phone "3456" gives "7123456".
            string phoneNumber = string.Format("{0}{1}{2}", manager.CountryCode, ddd, phone);
            Billing.AuthRequest request = new Billing.AuthRequest(string.Empty, phoneNumber, manager.DetectedSku, string.Empty);
            manager.Subscriber.Reauth(request);
        }
    }
}
