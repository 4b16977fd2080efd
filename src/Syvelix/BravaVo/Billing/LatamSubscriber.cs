using System;

namespace Syvelix.BravaVo.Billing
{
	/// <summary>
	/// Carrier sign-up through the carrier billing plugin (CarrierIAB), whose answers arrive as
	/// CarrierIABManager events. Each call replaces the handlers; the flow clears them when done.
	/// </summary>
	public class LatamSubscriber : SubscriberInterface
	{
		public void Auth(AuthRequest request, Action<KiwiSubscription> success, Action<string, string> pinCodeTimeOut,
			Action<string> fail, Action networkUnavailable)
		{
			CarrierIABManager.purchaseSucceededEvent = success;
			CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = pinCodeTimeOut;
			CarrierIABManager.purchaseFailedEvent = fail;
			CarrierIABManager.networkUnavailableEvent = networkUnavailable;
			CarrierIAB.SubscribeSubmit(request.Msisdn, request.CarrierId, request.Sku);
		}

		/// <summary>
		/// The restore answers are taken too, since the carrier may answer a known number as a
		/// restore.
		/// </summary>
		public void CheckAuth(AuthRequest request, Action<KiwiSubscription> success, Action pending,
			Action<string> fail, Action networkUnavailable)
		{
			CarrierIABManager.subscribePendingEvent = pending;
			CarrierIABManager.purchaseSucceededEvent = success;
			CarrierIABManager.purchaseFailedEvent = fail;
			CarrierIABManager.restoreSucceededEvent = success;
			CarrierIABManager.restoreFailedEvent = fail;
			CarrierIABManager.networkUnavailableEvent = networkUnavailable;
			CarrierIAB.SubscribeSubmitPinCode(request.Pin);
		}

		public void Reauth(AuthRequest request)
		{
			CarrierIAB.SendPincode(request.Msisdn, request.Sku);
		}
	}
}
