/*
 * Sends partner-related analytics, each event twice: once under a readable name tagged Event and
 * once under a snake_case name tagged Partner, with identical parameters. The open event is sent
 * only when the partner manager reports that the current partner changed, while the restore events
 * are always sent. The overload that takes an error string reports a failed restore under a
 * separate event name.
 */
using System.Collections.Generic;

public class PartnerAnalytics
{
	public static void LogPartnerOpen(string sku, string carrierName, long carrierId)
	{
		if (PartnerManager.Instance.IsCurrentPartnerChanged())
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("SKU", sku);
			parameters.Add("Carrier Name", carrierName);
			parameters.Add("Carrier Id", carrierId.ToString());

            AnalyticsManager.Instance.LogEvent("Partner App First Open", parameters, AnalyticsManager.TagType.Event);
            AnalyticsManager.Instance.LogEvent("partner_app_first_open", parameters, AnalyticsManager.TagType.Partner);
		}
	}

	public static void LogSubscriptionRestore(string sku, string carrierName, long carrierId)
	{
		var parameters = new Dictionary<string, string>();
		parameters.Add("SKU", sku);
		parameters.Add("Carrier Name", carrierName);
		parameters.Add("Carrier Id", carrierId.ToString());

		AnalyticsManager.Instance.LogEvent("Partner Subscription Restored", parameters, AnalyticsManager.TagType.Event);
		AnalyticsManager.Instance.LogEvent("partner_subscription_restored", parameters, AnalyticsManager.TagType.Partner);
	}

	public static void LogSubscriptionRestore(string sku, string carrierName, long carrierId, string error)
	{
		var parameters = new Dictionary<string, string>();
		parameters.Add("SKU", sku);
		parameters.Add("Carrier Name", carrierName);
		parameters.Add("Carrier Id", carrierId.ToString());
		// Error is the only key beyond the three shared with the success overload.
		parameters.Add("Error", error);

		AnalyticsManager.Instance.LogEvent("Partner Subscription Error", parameters, AnalyticsManager.TagType.Event);
		AnalyticsManager.Instance.LogEvent("partner_subscription_error", parameters, AnalyticsManager.TagType.Partner);
	}
}
