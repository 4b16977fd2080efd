/*
 * Logs a referral-screen analytics event with origin "WebPopup", then opens the referral free-days
 * popup. Execute always returns true.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ReferralAction : ScenarioAction
    {
        public ReferralAction()
            : base()
        {
        }

        public override bool Execute()
        {
            // Set first because the event property on the next lines reads the origin back from
            // AnalyticsManager.
            AnalyticsManager.Instance.ReferralOrigin = "WebPopup";
            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            eventProperties["Origin"] = AnalyticsManager.Instance.ReferralOrigin;
            AnalyticsManager.Instance.LogEvent("Show Referral Screen", eventProperties, 1, true);
            WindowsManager.Instance.ShowReferralFreeDaysPopup();
            return true;
        }

        public override bool IsValid()
        {
            return true;
        }
    }
}
