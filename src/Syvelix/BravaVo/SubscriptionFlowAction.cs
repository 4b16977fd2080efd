/*
 * Starts the subscription purchase flow for a user who is not subscribed, after waiting for every
 * open window to close.
 */
using System.Collections;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class SubscriptionFlowAction : UrlSchemeAction
	{
		private const string URL_SCHEME_BASE = "playkids://subscription/";

		public SubscriptionFlowAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
		{
			_type = ActionType.Subscription;
		}

		public override bool CanExecute()
		{
            return !SubscriptionManager.Instance.Subscribed;
        }

		public override IEnumerator Execute()
		{
			if (CanExecute())
			{
                bool hasOtherWindowOpened = false;
                while (WindowsManager.Instance.GetStackSize() >= 1)
				{
					hasOtherWindowOpened = true;
                    yield return null;
                }
                // The half-second pause happens only if a window was open when Execute started.
                if (hasOtherWindowOpened)
				{
					hasOtherWindowOpened = false;
                    yield return new WaitForSeconds(0.5f);
                }

                // The origin is set to UrlScheme before the shop action is triggered.
                SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.UrlScheme);
                ScenarioManager.Instance.HandleOnClickShopCartButton();
			}
			yield return null;
		}

        protected override void AppIndexing()
        {
        }
	}
}
