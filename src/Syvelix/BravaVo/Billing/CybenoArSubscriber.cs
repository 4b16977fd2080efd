using System;

namespace Syvelix.BravaVo.Billing
{
	/// <summary>
	/// Carrier sign-up and cancellation for the Argentinian carrier, through
	/// KiwiPurchaseCybenoArManager. Its handlers are set per call and cleared on the first answer.
	/// </summary>
	public class CybenoArSubscriber : SubscriberInterface
	{
		/// <summary>
		/// Seconds the plugin waits to read the PIN text before asking for manual entry.
		/// </summary>
		private const int PinCodeTimeout = 20;

		public void Auth(AuthRequest request, Action<KiwiSubscription> success, Action<string, string> pinCodeTimeOut,
			Action<string> fail, Action networkUnavailable)
		{
			KiwiPurchaseCybenoArManager manager = KiwiPurchaseCybenoArManager.Instance;
			// This plugin reports no subscription data, so success gets null; the timeout hands on
			// the whole number, which the PIN step splits itself.
			manager.subscriptionCreatedEvent = () => { ClearEvents(); success.Fire(null); };
			manager.subscriptionRestoredEvent = () => { ClearEvents(); success.Fire(null); };
			manager.subscriptionPinCodeTimeOutEvent = () => { ClearEvents(); pinCodeTimeOut.Fire(string.Empty, request.Msisdn); };
			manager.subscriptionErrorEvent = error => { ClearEvents(); fail.Fire(error); };
			manager.SubscribeWithAuthentication(request.Sku, request.Msisdn, PinCodeTimeout);
		}

		public void CheckAuth(AuthRequest request, Action<KiwiSubscription> success, Action pending,
			Action<string> fail, Action networkUnavailable)
		{
			KiwiPurchaseCybenoArManager manager = KiwiPurchaseCybenoArManager.Instance;
			manager.subscriptionCreatedEvent = () => { ClearEvents(); success.Fire(null); };
			manager.subscriptionRestoredEvent = () => { ClearEvents(); success.Fire(null); };
			manager.subscriptionPendingEvent = () => { ClearEvents(); pending.Fire(); };
			manager.subscriptionErrorEvent = error => { ClearEvents(); fail.Fire(error); };
			manager.SubscribeWithPincode(request.Pin);
		}

		/// <summary>
		/// Asks for a new PIN by starting the sign-up of the number again; the PIN step's handlers
		/// stay in place.
		/// </summary>
		public void Reauth(AuthRequest request)
		{
			KiwiPurchaseCybenoArManager.Instance.SubscribeWithAuthentication(request.Sku, request.Msisdn, PinCodeTimeout);
		}

		/// <summary>
		/// Ends in success, in fail with an error text, or in pending when the carrier confirms
		/// later.
		/// </summary>
		public void Cancel(Action success, Action<string> fail, Action pending)
		{
			KiwiPurchaseCybenoArManager manager = KiwiPurchaseCybenoArManager.Instance;
			manager.cancellationSuccessEvent = () => { ClearEvents(); success.Fire(); };
			manager.cancellationErrorEvent = error => { ClearEvents(); fail.Fire(error); };
			manager.cancellationPendingEvent = () => { ClearEvents(); pending.Fire(); };
			manager.CancelSubscription();
		}

		private void ClearEvents()
		{
			KiwiPurchaseCybenoArManager manager = KiwiPurchaseCybenoArManager.Instance;
			manager.subscriptionCreatedEvent = null;
			manager.subscriptionRestoredEvent = null;
			manager.subscriptionPinCodeTimeOutEvent = null;
			manager.subscriptionPendingEvent = null;
			manager.subscriptionErrorEvent = null;
			manager.cancellationSuccessEvent = null;
			manager.cancellationErrorEvent = null;
			manager.cancellationPendingEvent = null;
		}
	}
}
