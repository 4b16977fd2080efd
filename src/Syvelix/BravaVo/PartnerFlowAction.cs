/*
 * Stores partner details from the URL parameters at construction. When allowed, Execute starts a
 * partner subscription check that shows partner feedback once it completes. CanExecute requires an
 * unsubscribed user, at least four parameters, no pending window and no scenario conflict.
 */
using System.Collections;

namespace Syvelix.BravaVo
{
    public class PartnerFlowAction : UrlSchemeAction
    {
        public PartnerFlowAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
        {
            _type = ActionType.PartnerFlow;

			// Any failure while reading the parameters, such as fewer than four entries, is caught
			// and logged as a warning, so construction still succeeds and CanExecute later rejects
			// the short parameter list.
			try
			{
                string sku = _parameters[1] as string;
                if (!string.IsNullOrEmpty(sku))
                {
                    // Removes every '/', so "abc/" becomes "abc".
                    sku = sku.Replace("/", string.Empty);
                }

                string msisdn = _parameters[3] as string;

				PartnerManager.Instance.SetPartnerInfo(sku, msisdn);
				UnityEngine.Debug.Log("[PartnerFlowAction] SKU: " + sku + " Msisdn: " + msisdn);
			} 
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogWarning("[PartnerFlowAction] " + e.ToString());
			}
        }

        private bool HasValidParameters()
        {
            return (_parameters != null && _parameters.Length > 3);
        }

        public override bool CanExecute()
        {
            return
                !SubscriptionManager.Instance.Subscribed
                && HasValidParameters()
                && HasNoPendingWindow()
                && HasNoScenarioConflict();
        }

        public override IEnumerator Execute()
        {
            if (CanExecute())
            {
                PartnerManager.Instance.ValidatePartnerSubscriptions(
                    () =>
                    {
                        PartnerManager.Instance.ShowPartnerFeedback();
                    });
            }
            yield return null;
        }

        protected override void AppIndexing()
        {
        }
    }
}
