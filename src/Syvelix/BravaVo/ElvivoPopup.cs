/*
 * Popup that offers an outbound link and logs each user choice, with origin, connectivity and
 * subscriber parameters, to both the Adobe and Flurry providers. Init marks the popup as due to
 * show in PlayerPrefs and starts a sound. Redeem opens the configured URL behind a parental gate;
 * stop-notification writes "false" under the same key and disables the premium button; close only
 * logs. Every button path ends by closing the popup with a fade.
 */
using System.Collections.Generic;
using SyvelixInApps;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class ElvivoPopup : AbstractPopup
	{
		[SerializeField] private string _url;
		
		/// <summary>
		/// Set by the caller through SetOrigin and logged as-is in every event; it stays null if
		/// SetOrigin is never called.
		/// </summary>
		private string _origin;
		
		public override System.Collections.IEnumerator Init()
		{
			PlayerPrefs.SetString("ShouldShowElvivoPopup", "true");
			AudioManager.Instance.PlayIfDifferent("ElvivoWagon");
			yield return null;
		}

		public void SetOrigin(string origin)
		{
			_origin = origin;
		}

		public void OnRedeemButtonClicked()
		{
			var analyticsParameters = new Dictionary<string, string>();
			analyticsParameters.Add("origin", _origin); 
			analyticsParameters.Add("online", PlatformUtils.IsConnected() ? "yes" : "no"); 
			analyticsParameters.Add("subscriber", SubscriptionManager.Instance.Subscribed ? "yes" : "no"); 
			AnalyticsManager.Instance.LogEvent("Elvivo Popup - Open URL", analyticsParameters, AnalyticsManager.Provider.Adobe | AnalyticsManager.Provider.Flurry, true);
			
			// The gate callback clears and refills the same dictionary at the moment the gate is
			// passed, so connectivity and subscription reflect that moment. The popup closes right
			// after showing the gate, without waiting for the result.
			WindowsManager.Instance.ShowParentalGateOrangePopup(() =>
			{
				analyticsParameters.Clear();
				analyticsParameters.Add("origin", _origin); 
				analyticsParameters.Add("online", PlatformUtils.IsConnected() ? "yes" : "no"); 
				analyticsParameters.Add("subscriber", SubscriptionManager.Instance.Subscribed ? "yes" : "no"); 
				AnalyticsManager.Instance.LogEvent("Elvivo Popup - Parental Gate Success", analyticsParameters, AnalyticsManager.Provider.Adobe | AnalyticsManager.Provider.Flurry, true);
				
				Application.OpenURL(_url);
			});
		
			CloseWithFade();
		}

		public void OnStopNotificationButtonClicked()
		{
			var analyticsParameters = new Dictionary<string, string>();
			analyticsParameters.Add("origin", _origin); 
			analyticsParameters.Add("online", PlatformUtils.IsConnected() ? "yes" : "no"); 
			analyticsParameters.Add("subscriber", SubscriptionManager.Instance.Subscribed ? "yes" : "no"); 
			AnalyticsManager.Instance.LogEvent("Elvivo Popup - Dismiss No More", analyticsParameters, AnalyticsManager.Provider.Adobe | AnalyticsManager.Provider.Flurry, true);
			
			// Same key that Init sets to "true" each time the popup is shown.
			PlayerPrefs.SetString("ShouldShowElvivoPopup", "false");
			GoPremiumButton.Instance.Disable ();

			// WagonVideosManager.Instance can be null, in which case the refresh is skipped.
			if (WagonVideosManager.Instance != null) {
				WagonVideosManager.Instance.RefreshSpacialOfferButtonEnableStatus ();   
			}

			CloseWithFade();	
		}

		public void OnCloseButtonClicked()
		{
			var analyticsParameters = new Dictionary<string, string>();
			analyticsParameters.Add("origin", _origin); 
			analyticsParameters.Add("online", PlatformUtils.IsConnected() ? "yes" : "no"); 
			analyticsParameters.Add("subscriber", SubscriptionManager.Instance.Subscribed ? "yes" : "no"); 
			AnalyticsManager.Instance.LogEvent("Elvivo Popup - Dismiss Close", analyticsParameters, AnalyticsManager.Provider.Adobe | AnalyticsManager.Provider.Flurry, true);

			if (WagonVideosManager.Instance != null) {
				WagonVideosManager.Instance.RefreshSpacialOfferButtonEnableStatus ();   
			}

			CloseWithFade();	
		}

		public override System.Collections.IEnumerator Exit()
		{
			yield return null;
		}
    }
}
