/*
 * Runs a Google Play in-app subscription purchase for one SKU and records analytics at each step.
 * Start checks subscription support, then registers static purchase callbacks on GoogleIABManager,
 * sets the scene manager's pause reason and starts the purchase. Without support it shows a
 * message popup whose action opens the store page. Success and failure both clear the callbacks
 * and reset the subscription origin, but only success sets the subscribed state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class SubscriptionGoogleFlow : SubscriptionFlow
	{
		const string GooglePlayURL = "https://play.google.com/store/apps/details?id=com.syvelix.playkids";

		private string _sku;

		public SubscriptionGoogleFlow(string sku)
		{
			_sku = sku;
		}

		public override void Start()
		{
			Debug.Log("[SubscriptionGoogleFlow] Start");

			Dictionary<string, string> userData = new Dictionary<string, string>();
			// The origin is read here and again in the result handlers before ResetOrigin clears
			// it.
			userData.Add("tela", SubscriptionUtils.GetStringOrigin());

			AnalyticsManager.Instance.LogEvent("NativePopup", userData, 1, true);

			if (GoogleIABManager.Instance.AreSubscriptionsSupported() == true) {
				Debug.Log("[SubscriptionGoogleFlow] Subscribing with SKU: " + _sku);

				// The scene flags and result callbacks are set before PurchaseProduct, so they are
				// already in place when the result is delivered.
				SceneManager.Instance.DontReturnToWorld = true;
				GoogleIABManager.purchaseSucceededEvent = PurchaseSuccess;
				GoogleIABManager.purchaseFailedEvent = PurchaseFail;
				SceneManager.Instance.PauseReason = SceneManager.PauseStatus.GooglePlaySubscription;

				Dictionary<string, string> subscribeData = new Dictionary<string, string>();
				subscribeData.Add("Popup Type", AnalyticsManager.Instance.SubscriptionPopupType);
				subscribeData.Add("SKU", _sku);
			
				AnalyticsManager.Instance.LogEvent("Click to Subscribe", subscribeData, 5, true);

				GoogleIABManager.Instance.PurchaseProduct(_sku);
			} else {
				Debug.Log("[SubscriptionGoogleFlow] Subscription not supported");
				AnalyticsManager.Instance.LogEvent("Google Play account not set", 1);

				WindowsManager.Instance.ShowMessagePopup(
					LocationProvider.Instance.GetString("GooglePlayNotSupportedTitleKey"),
					LocationProvider.Instance.GetString("GooglePlayNotSupportedMessageKey"),
					() => {
						Application.OpenURL(GooglePlayURL);
					});
			}
		}

		private void PurchaseSuccess(KiwiSubscription purchase)
		{
			RemovePurchaseActions();

			Debug.Log("googlePurchaseSucceededEvent: " + purchase);
			AnalyticsManager.Instance.LogEvent("Google Flow - Success", 1);

			Dictionary<string, string> userData = new Dictionary<string, string>();
			userData.Add("produto", purchase.sku);
			userData.Add("tela", SubscriptionUtils.GetStringOrigin());

			AnalyticsManager.Instance.LogEvent("Subscription - Sucesso Asinatura", userData, 1, true);

			AnalyticsManager.Instance.LogSubscribed(purchase);

			// The origin is reset only after both analytics events have read it; resetting earlier
			// would log the reset origin instead.
			SubscriptionUtils.ResetOrigin();

			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.GooglePlay, purchase.sku);
		}

		private void PurchaseFail(string error)
		{
			RemovePurchaseActions();

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("tipo_erro", error);
			dict.Add("tela", SubscriptionUtils.GetStringOrigin());

			AnalyticsManager.Instance.LogEvent("Subscription - Falha asinatura", dict, 1, true);

			SubscriptionUtils.ResetOrigin();
		}

		private void RemovePurchaseActions()
		{
			// The callbacks are static fields, so they must be cleared explicitly.
			GoogleIABManager.purchaseSucceededEvent = null;
			GoogleIABManager.purchaseFailedEvent = null;
		}
	}
}
