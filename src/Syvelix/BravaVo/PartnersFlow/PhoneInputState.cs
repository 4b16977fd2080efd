/*
 * Sends the phone number to the carrier billing API, either as a restore or as a new subscription,
 * and turns the carrier's answers into the next step. A pin code timeout moves to PinInputState, a
 * failure shows an error on the phone popup, and success goes to the flow's
 * PhoneInputPopupSuccess.
 */
using Syvelix.BravaVo;

namespace Syvelix.BravaVo.PartnersFlow
{
    public class PhoneInputState : APartnerSubscriptionState
    {
        /// <summary>
        /// Nothing is created here. The phone popup must already be on manager, as
        /// EntryPartnerState leaves it.
        /// </summary>
        public override void OnEnter(PartnerSubscriptionPopupFlow manager){}

        public override void OnPhoneSubmit(PartnerSubscriptionPopupFlow manager, string phoneNumber)
        {
            if (manager.PhoneInputPopup != null)
            {
                manager.PhoneInputPopup.StartCountdown();
            }

            // Handlers are assigned, not added, so each submit replaces any earlier ones. Restore
            // failures show the carrier's error text, while subscribe failures show a localized
            // message.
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
                CarrierIABManager.purchaseFailedEvent = (error) => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("ErrorOcurred"));
                CarrierIABManager.networkUnavailableEvent = () => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("InternetNotFoundKey"));
                CarrierIAB.SubscribeSubmit(phoneNumber, manager.CarrierId, manager.Sku);

                if (manager.PhoneStepSkip)
                {
                    AnalyticsManager.Instance.LogCarrierClickToSubscribe(manager.Sku, true, false, false);
                }
            }
        }

        public override void OnExit(PartnerSubscriptionPopupFlow manager)
        {
            manager.RemovePhoneInputPopupActions();

            if (manager.PhoneInputPopup != null)
            {
                manager.PhoneInputPopup.Close();
            }
        }

        /// <summary>
        /// The carrier's timeout passes the DDD and number on to the pin code step.
        /// </summary>
        private void OnPhoneInputTimeOut(PartnerSubscriptionPopupFlow manager, string ddd, string phone)
        {
            manager.ChangeState(new PinInputState(ddd, phone));
        }

        private void OnPhoneInputFail(PartnerSubscriptionPopupFlow manager, string error)
        {
            manager.RemovePhoneInputPopupActions();
            manager.PhoneInputPopup.OnError(error);
        }
    }
}
