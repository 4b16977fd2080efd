/*
 * Chooses the partner from a subscription SKU kept in player preferences. Init falls back to the
 * saved SKU when the caller passes none, and returns whether partner data was found. On success it
 * saves a SKU back to preferences, while ClearSubscriptionPartner overwrites the saved value with
 * an empty string.
 */
using UnityEngine;

public class PartnerSubscription
{
	private const string CurrentSubscriptionPartnerKey = "CurrentSubscriptionPartnerKey";

	/// <summary>
	/// Each write is flushed with PlayerPrefs.Save, and reading a key that was never set gives an
	/// empty string.
	/// </summary>
	private static string CurrentSubscriptionPartner
	{
		set
		{
			PlayerPrefs.SetString(CurrentSubscriptionPartnerKey, value);
			PlayerPrefs.Save();
		}
		get
		{
			return PlayerPrefs.GetString(CurrentSubscriptionPartnerKey);
		}
	}

	public static bool Init(PartnerManager.PartnerInfo partnerInfo, ref string sku, ref PartnerManager.Partner currentPartner, ref PartnerManager.Partner lastPartner)
	{
		if (string.IsNullOrEmpty(sku))
		{
			sku = CurrentSubscriptionPartner;
		}

		var partner = PartnerManager.Instance.GetPartnerDataFromSku(sku);
		// After the lookup, sku is replaced by the partner-info SKU, and that value is the one
		// saved below.
		sku = partnerInfo.partnerSku;

		if (partner != null)
		{
			currentPartner = partner.partner;
			lastPartner = PartnerUtils.PlayerPrefsLastPartner;
			CurrentSubscriptionPartner = sku;
			UnityEngine.Debug.Log("[PartnerManager] InitBySubscription - partner: " + partner.name);

			PartnerAnalytics.LogPartnerOpen(partnerInfo.partnerSku, partner.name, partner.carrierId);

			return true;
		}
		return false;
	}

	public static bool ShouldUseThisFlow(string sku = "")
	{
		sku = CurrentSubscriptionPartner;
		var partner = PartnerManager.Instance.GetPartnerDataFromSku(sku);
		return partner != null;
	}

	public static void ClearSubscriptionPartner()
	{
		CurrentSubscriptionPartner = string.Empty;
	}
}
