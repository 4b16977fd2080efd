/*
 * Receives carrier-billing results as single string arguments and turns them into calls on static
 * Action fields that other code subscribes to. Each payload is error text, JSON parsed by
 * JsonToKiwiSubscription or PhoneData.FromJson, or an argument that is ignored. Successful
 * subscribe and restore also run StartOrlandoPromotionFlow after the event. A successful cancel
 * syncs subscriptions through KiwiManager and marks SubscriptionManager unsubscribed before its
 * event. Several handlers do their parsing and side effects inside the listener check, so with no
 * subscriber those steps are skipped as well.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;
using Prime31;

public class CarrierIABManager : MonoBehaviour
{
		/// <summary>
		/// Subscribe outcomes; the timeout event passes the ddd and number read from the payload,
		/// both empty when it does not parse.
		/// </summary>
		public static Action<KiwiSubscription> purchaseSucceededEvent;
		public static Action<string, string> subscribePinCodeCaptureTimedOutEvent;
		public static Action<string> purchaseFailedEvent;

		/// <summary>
		/// Restore outcomes, shaped like the subscribe group; the timeout's two strings are split
		/// differently, see RestorePinCodeCaptureTimedOut.
		/// </summary>
		public static Action<KiwiSubscription> restoreSucceededEvent;
		public static Action<string, string> restorePinCodeCaptureTimedOutEvent;
		public static Action<string> restoreFailedEvent;

		public static Action cancelSucceededEvent;
		public static Action<string> cancelFailedEvent;
		public static Action smsSucceededEvent;
		public static Action smsFailedEvent;
		public static Action<string> getCarrierSuccess;
		public static Action<string> getCarrierFailed;
		public static Action sendPincodeSucceessEvent;
		public static Action sendPincodeErrorEvent;
		public static Action networkUnavailableEvent;
		public static Action subscribeInOneClickSuccessEvent;
		public static Action subscribeInOneClickPendingEvent;
		public static Action subscribeInOneClickFailEvent;
		public static Action subscribePendingEvent;
		public static Action<KiwiSubscription> validPinCodeEvent;
		public static Action invalidPinCodeEvent;

        void Awake ()
        {
                // set this here so that it will exist across scene loads
                DontDestroyOnLoad (this);
        }

        void Start ()
        {


        }

        /// <summary>
        /// The argument is ignored. Sync and SetUnsubscribed sit inside the listener check, so if
        /// nothing subscribes to cancelSucceededEvent the local subscription state is left as it
        /// was.
        /// </summary>
        public void CancelSucceeded (string empty)
        {
        if (cancelSucceededEvent != null) {
            KiwiManager.Instance.SyncSubscriptions ();
            SubscriptionManager.Instance.SetUnsubscribed ();
            cancelSucceededEvent.fire ();
        }
        }

        public void CancelFailed (string error)
        {
        if (cancelFailedEvent != null) {
            cancelFailedEvent.fire (error);
        }
        }

        public void SendPincodeSuccess (string empty)
        {
        if (sendPincodeSucceessEvent != null) {
                        sendPincodeSucceessEvent ();
                }
        }

        public void SendPincodeError(string empty)
        {

        if (sendPincodeErrorEvent != null) {
                sendPincodeErrorEvent();
        }
        }

        /// <summary>
        /// The JSON is parsed and the promotion flow started only when purchaseSucceededEvent has a
        /// listener, and listeners run before the promotion flow.
        /// </summary>
        public void SubscribeSucceeded (string json)
        {
                Debug.Log ("[CarrierIABManager] SUBSCRIBE_SUCCESS");
        if (purchaseSucceededEvent != null) {
            KiwiSubscription kiwiSub = JsonToKiwiSubscription (json);
            purchaseSucceededEvent.Fire (kiwiSub);
            StartOrlandoPromotionFlow ();
        }
        }

        public void SubscribePinCodeCaptureTimedOut (string json)
        {
		Debug.Log ("[CarrierIABManager] SUBSCRIBE_PIN_TIME_OUT");
		if (subscribePinCodeCaptureTimedOutEvent != null) {
			var ddd = string.Empty;
			var number = string.Empty;

			// A null result leaves ddd and number as empty strings, which are still passed to the
			// event.
			PhoneData data = PhoneData.FromJson (json);
			if (data != null) {
				ddd = data.ddd;
				number = data.number;
			}

			subscribePinCodeCaptureTimedOutEvent (ddd, number);


		}
        }

        public void SubscribeFailed (string error)
        {
                Debug.Log ("[CarrierIABManager] SUBSCRIBE_FAILED: " + error);
        if (purchaseFailedEvent != null) {
            purchaseFailedEvent.fire (error);
        }
        }

        public void RestoreSucceeded (string json)
        {
                Debug.Log ("[CarrierIABManager] - RestoreSucceded | json: " + json);
				
		if (restoreSucceededEvent != null) {
			KiwiSubscription kiwiSub = JsonToKiwiSubscription (json);
			restoreSucceededEvent.Fire (kiwiSub);

			// Analytics parameters are the carrier id from CarrierIAB and the location code of the
			// content country stored in PlayerPrefs.
			Dictionary<string, string> logParams = new Dictionary<string, string> ();
			LocationData location = LocationProvider.Instance.GetContentCountryFromPlayerPrefs();
			logParams.Add ("Carrier ID", CarrierIAB.GetCarrierId());
			logParams.Add ("Country Code", location.LocationCode);

			AnalyticsManager.Instance.LogEvent ("Subscription SMS Restored", logParams);
			StartOrlandoPromotionFlow ();
		}
        }

        /// <summary>
        /// Does nothing outside the Orlando promotion scenario. Inside it, a logged-out user starts
        /// the account flow and two analytics events are logged, while a logged-in user gets the
        /// hotsite popup.
        /// </summary>
        private void StartOrlandoPromotionFlow()
        {
            if (ScenarioManager.Instance.IsOrlandoPromotion ()) 
			{
				if(!LoginManager.Instance.IsUserLogged()) 
				{
					LoginManager.Instance.StartAccountFlow (false);
                    new OrlandoPromotionAnalytics.AccountOpenedEvent ().Log ();
                    new OrlandoPromotionAnalytics.PurchaseSuccessEvent ().Log ();
                } else 
				{
					WindowsManager.Instance.ShowOrlandoHotsitePromotionPopup (false);
				}
			} 
        }

        public void RestorePinCodeCaptureTimedOut (string json)
        {
				Debug.Log ("[CarrierIABManager] RESTORE_TIME_OUT");
				if (restorePinCodeCaptureTimedOutEvent != null) {
					var ddd = string.Empty;
					var number = string.Empty;

					PhoneData data = PhoneData.FromJson (json);
					if (data != null) {
						// When the current billing location is known and has a DddLength of 0, the
						// two parts are joined into number and ddd stays empty; for example ddd
						// "11" and number "98765" give ddd "" and number "1198765". Otherwise they
						// pass through split.
						if((LocationProvider.Instance.CurrentCarrierBillingLocation != null) && (LocationProvider.Instance.CurrentCarrierBillingLocation.DddLength == 0)){
							number = data.ddd+data.number;
						}else{
							ddd = data.ddd;
							number = data.number;
						}
					}

					restorePinCodeCaptureTimedOutEvent (ddd, number);
				}
        }

        public void RestoreFailed (string error)
        {
                Debug.Log ("[CarrierIABManager] RESTORE_FAILED: " + error);
                restoreFailedEvent.Fire (error);
        }

        public void SubscribeInOneClickSuccess (string empty)
        {
		subscribeInOneClickSuccessEvent.Fire ();
        }

        public void SubscribeInOneClickPending (string empty)
        {
		subscribeInOneClickPendingEvent.Fire ();
        }

        public void SubscribeInOneClickFail (string empty)
        {
		subscribeInOneClickFailEvent.Fire ();
        }

        /// <summary>
        /// Coroutine: run through StartCoroutine, it waits 5 seconds of scaled game time and then
        /// fires the action.
        /// </summary>
        public IEnumerator WaitAndRun (Action action)
        {
                yield return new WaitForSeconds (5f);

		action.Fire ();
        }

        /// <summary>
        /// Unlike the other handlers, takes no argument.
        /// </summary>
        public void SubscribePending ()
        {
		subscribePendingEvent.Fire ();
        }

        public void SmsSucceededEvent (string empty)
        {
                smsSucceededEvent.Fire ();
        }

        public void SmsFailedEvent (string empty)
        {
                smsFailedEvent.Fire ();
        }

        /// <summary>
        /// Raises no event; marks the user unsubscribed unless SubscriptionManager reports a
        /// free-time period, in which case nothing changes.
        /// </summary>
        public void SyncCancelSucceeded (string empty)
        {

                if (!SubscriptionManager.IsWithinFreeTime ()) {
                        SubscriptionManager.Instance.SetUnsubscribed ();
                }
        }

        public void NetworkUnavailable (string message)
        {
                Debug.Log ("[CarrierIABManager] CARRIER_IAB_MANAGER::NETWORK_UNAVAILABLE");
        
                networkUnavailableEvent.fire ();
        }

        /// <summary>
        /// Parses the JSON into a dictionary with the Prime31 extension and lets the
        /// KiwiSubscription constructor pick out each field.
        /// </summary>
        public static KiwiSubscription JsonToKiwiSubscription (string json)
        {
                var dict = json.dictionaryFromJson ();
                KiwiSubscription subscription = new KiwiSubscription (dict);
                return subscription;
        }
}
