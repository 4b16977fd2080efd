/*
 * Deep-link action that starts the carrier subscription flow for an unsubscribed user whose
 * location is South Cone, North Latam or the content location "BR", but only once no window is
 * left open.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class CarrierSubscriptionFlowAction : UrlSchemeAction
	{
		private const string URL_SCHEME_BASE = "playkids://carrier_subscription/";

		public CarrierSubscriptionFlowAction(Uri uriAddress, bool launch)
			: base(uriAddress, launch)
		{
			_type = UrlSchemeAction.ActionType.Subscription;
		}

		public override bool CanExecute()
		{
			return !SubscriptionManager.Instance.Subscribed && (LocationProvider.Instance.IsSouthCone() ||
				(LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("BR")));
		}

		public override IEnumerator Execute()
		{
			if (CanExecute()) {
				bool hasOtherWindowOpened = false;
				// Yields one frame at a time while any window is stacked. The half-second pause
				// runs only if a window was seen, and after it the URL-scheme origin is set and
				// the flow starts.
				while (WindowsManager.Instance.GetStackSize() >= 1) {
					hasOtherWindowOpened = true;
					yield return null;
				}

				if (hasOtherWindowOpened) {
					hasOtherWindowOpened = false;
					yield return new WaitForSeconds(0.5f);
				}

				SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.UrlScheme, string.Empty);
				ScenarioManager.Instance.HandleOnUrlSchemeStartCarrierFlow();
			}

			yield return null;
		}

		protected override void AppIndexing()
		{

		}
	}
}
