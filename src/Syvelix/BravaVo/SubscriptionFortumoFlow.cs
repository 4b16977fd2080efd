/*
 * Drives a subscription through FortumoManager for one SKU. Start either registers success and
 * failure callbacks and subscribes, or reports not-supported. Success marks the user subscribed as
 * carrier, shows a success popup and registers the subscription with KiwiManager, whose invalid
 * callback can later undo it through the fail path.
 */
using System;

namespace Syvelix.BravaVo
{
	public class SubscriptionFortumoFlow : SubscriptionFlow
	{
		public Action<string> notSupportedEvent;

		private string _sku;

		private AbstractPopup _successPopup;

		public SubscriptionFortumoFlow(string sku)
		{
			_sku = sku;
		}

		public override void Start()
		{
			if (FortumoManager.Instance.IsSupported(_sku) == true) {
				FortumoManager.Instance.SubscriptionSuccess = FortumoSubscriptionSuccess;
				FortumoManager.Instance.SubscriptionFail = FortumoSubscriptionFail;
				FortumoManager.Instance.Subscribe(_sku);
			} else {
				FortumoSubscriptionNotSupported();
			}
		}

		public void RemoveFortumoCallbacks()
		{
			FortumoManager.Instance.SubscriptionSuccess = null;
			FortumoManager.Instance.SubscriptionFail = null;
		}

		public void FortumoSubscriptionSuccess()
		{
			// Clearing the callbacks first means the handlers do not stay attached once a result
			// has arrived.
			RemoveFortumoCallbacks();

			SubscriptionManager.Instance.SetSubscribed(
				SubscriptionType.Carrier,
				string.Empty
			);

			_successPopup = WindowsManager.Instance.ShowFortumoFRSuccessPopup(OnSuccessPopupClose);

            KiwiManager.Instance.SubscriptionInvalid = FortumoSubscriptionFail;
			KiwiManager.Instance.RegisterSubscription(_sku, KiwiManager.EPlatformType.MOZCA_FORTUMO);

			successEvent.Fire();
		}

		public void FortumoSubscriptionFail()
		{
			RemoveFortumoCallbacks();
			KiwiManager.Instance.SubscriptionInvalid = null;

			// The success popup may still be open when KiwiManager reports an invalid subscription
			// after success, so it is closed before the failure message is shown.
			if (_successPopup != null) {
				_successPopup.Close();
				_successPopup = null;
			}

			SubscriptionManager.Instance.SetUnsubscribed(
				SubscriptionType.Carrier,
				string.Empty
			);

			WindowsManager.Instance.ShowMessagePopup(
				LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"),
				LocationProvider.Instance.GetString("KiwiSubscriptionFailedMessage"),
				null
			);

			failEvent.Fire(string.Empty);
		}

		public void FortumoSubscriptionNotSupported()
		{
			RemoveFortumoCallbacks();
			KiwiManager.Instance.SubscriptionInvalid = null;

			if (_successPopup != null) {
				_successPopup.Close();
				_successPopup = null;
			}

			notSupportedEvent.Fire(string.Empty);
		}

		/// <summary>
		/// Clearing the reference on close stops the fail and not-supported paths from closing a
		/// popup that is already gone.
		/// </summary>
		private void OnSuccessPopupClose()
		{
			_successPopup = null;
		}
	}
}
