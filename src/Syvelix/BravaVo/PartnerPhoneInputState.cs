/*
 * Handles the phone step of the partner flow. A submitted number starts the countdown and goes to
 * CarrierIAB as either a restore or a subscribe, after this state has put its handlers into
 * CarrierIABManager's slots. A pin-capture timeout moves the flow to PartnerPinInputState with the
 * ddd and phone it reports. A failure clears the handlers and shows the error on the popup.
 * OnEnter opens nothing; it relies on the popup that PartnerCarrierBillingInputState left open.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class PartnerPhoneInputState : IPartnerSubscriptionState<PartnerSubscriptionPopupFlow>
    {
        #region IPartnerSubscriptionState implementation
        public PartnerPhoneInputState()
        {
        }

        public virtual void OnEnter(PartnerSubscriptionPopupFlow manager)
        {
        }

        public virtual void OnSubmit(PartnerSubscriptionPopupFlow manager, string phoneNumber)
        {
            if (manager.PhoneInputPopup != null)
            {
                manager.PhoneInputPopup.StartCountdown();
            }
            // Handlers are set before the submit call so that a result coming from it finds them
            // in place; each assignment replaces whatever handler the slot held.
            if (manager.IsRestore)
            {
                CarrierIABManager.restoreSucceededEvent = manager.PhoneInputPopupSuccess;
                CarrierIABManager.restorePinCodeCaptureTimedOutEvent = (ddd, phone) => OnPhoneInputTimeOut(manager, ddd, phone);
                CarrierIABManager.restoreFailedEvent = (error) => OnPhoneInputFail(manager, error);
                CarrierIABManager.networkUnavailableEvent = () => OnPhoneInputFail(manager, string.Empty);
                CarrierIAB.RestoreSubscriptionSubmit(phoneNumber, manager.CarrierId, manager.Sku);
            }
            else
            {
                CarrierIABManager.purchaseSucceededEvent = manager.PhoneInputPopupSuccess;
                CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = (ddd, phone) => OnPhoneInputTimeOut(manager, ddd, phone);
                // Unlike the restore branch, the error text from CarrierIAB is dropped and a
                // localized message is shown instead.
                CarrierIABManager.purchaseFailedEvent = (error) => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("ErrorOcurred"));
                CarrierIABManager.networkUnavailableEvent = () => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("InternetNotFoundKey"));
                CarrierIAB.SubscribeSubmit(phoneNumber, manager.CarrierId, manager.Sku);

                // The skipped-phone submit logs with the flag set (true, false, false), whereas
                // the earlier retrieval logged all three flags as false.
                if (manager.PhoneStepSkip)
                {
                    AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, true, false, false);
                }
            }            
        }

        public virtual void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            // Clearing the handlers before closing keeps late CarrierIAB results away from a popup
            // this state no longer owns.
            manager.RemovePhoneInputPopupActions();
            if (manager.PhoneInputPopup != null)
            {
                manager.PhoneInputPopup.Close();
            }
        }
        #endregion

        private void OnPhoneInputTimeOut(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            // ChangeState runs OnExit first, so the phone popup is closed before the pin popup
            // opens.
            manager.ChangeState(new PartnerPinInputState(ddd, phone));
        }

        private void OnPhoneInputFail(PartnerSubscriptionPopupFlow manager, string error)
        {
            manager.RemovePhoneInputPopupActions();
            manager.PhoneInputPopup.OnError(error);
        }
    }
}
