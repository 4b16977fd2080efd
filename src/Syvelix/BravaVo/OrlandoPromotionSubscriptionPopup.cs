/*
 * Subscription popup variant for the promotion. The subscribe button plays a billing-choice
 * animation. The Google Play and carrier buttons close the popup, pass choice "0" or "1" to the
 * action, and log the purchase type; restore opens the partner restore popup. _action is the base
 * class's action cast in Start, and the cast yields null when that action is of another type.
 */
using SyvelixInApps;
using UnityEngine;

namespace Syvelix.BravaVo {
	public class OrlandoPromotionSubscriptionPopup : SubscriptionPopupUGUI {
		private ShowOrlandoPromotionSubscriptionPopupAction _action;

		public void Start() {
			_action = _showSubscriptionPopupAction as ShowOrlandoPromotionSubscriptionPopupAction;
		}

		public void OnSubscriptionClicked() {
			PlayBillingSelectionEnableAnimation();
		}

		/// <summary>
		/// Closes first, then forwards the choice, then logs the tap with its purchase type.
		/// </summary>
		public void OnGooglePlayButtonClicked() {
			Close();
			Button01Callback();

			OrlandoPromotionAnalytics.PurchaseTappedEvent.PurchaseType purchaseType = OrlandoPromotionAnalytics.PurchaseTappedEvent.PurchaseType.google;
			OrlandoPromotionAnalytics.PurchaseTappedEvent @event = new OrlandoPromotionAnalytics.PurchaseTappedEvent(purchaseType);
			@event.Log();
		}
		
		public void OnCarrierButtonClicked() {
			Close();
			Button02Callback();

			OrlandoPromotionAnalytics.PurchaseTappedEvent.PurchaseType purchaseType = OrlandoPromotionAnalytics.PurchaseTappedEvent.PurchaseType.carrier;
			OrlandoPromotionAnalytics.PurchaseTappedEvent @event = new OrlandoPromotionAnalytics.PurchaseTappedEvent(purchaseType);
			@event.Log();
		}
		
		public void OnRestoreButtonClicked() {
			Close();
			Button03Callback();
		}
		
		public void OnCloseClicked() {
			OrlandoPromotionAnalytics.UserClosedPopupEvent @event = new OrlandoPromotionAnalytics.UserClosedPopupEvent();
			@event.Log();

			Close();
		}
		
		public void OnFooterButtonClicked() {
			Close();
			// The parental gate must be passed before the external page opens.
			WindowsManager.Instance.ShowParentalGateOrangePopup(() => Application.OpenURL("http://promotion-site.example"));
		}

		public override void Button01Callback() {
			_action.ButtonPressed("0");
		}

		public override void Button02Callback() {
			_action.ButtonPressed("1");
		}

		public override void Button03Callback() {
			WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();
		}

		/// <summary>
		/// Skipped while any clip is playing, so taps during an enable or disable animation are
		/// ignored rather than cutting it off.
		/// </summary>
		private void PlayBillingSelectionEnableAnimation() {
			Animation animation = gameObject.GetComponent<Animation> ();
			if (!animation.isPlaying) {
				animation.Play("BillingSelectionEnable");
			}
		}

		private void PlayBillingSelectionDisableAnimation() {
			Animation animation = gameObject.GetComponent<Animation> ();
			if (!animation.isPlaying) {
				animation.Play("BillingSelectionDisable");
			}
		}

		public void OnCloseBillingSelectionClicked() {
			PlayBillingSelectionDisableAnimation();
		}
	}
}
