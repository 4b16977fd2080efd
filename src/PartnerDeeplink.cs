/// <summary>
/// Chooses the partner from the SKU carried in the plugin's partner info, and applies whenever that
/// SKU is non-empty. Init always copies the SKU out to the caller, but sets the partners and logs
/// the open event only when the SKU matches known partner data.
/// </summary>
public class PartnerDeeplink
{
	public static void Init(PartnerManager.PartnerInfo partnerInfo, ref string sku, ref PartnerManager.Partner currentPartner, ref PartnerManager.Partner lastPartner)
	{
		var partner = PartnerManager.Instance.GetPartnerDataFromSku(partnerInfo.partnerSku);
		sku = partnerInfo.partnerSku;

		if (partner != null)
		{
			currentPartner = partner.partner;
			lastPartner = PartnerUtils.PlayerPrefsLastPartner;
			UnityEngine.Debug.Log("[PartnerManager] InitByDeepLink - partner: " + partner.name);

			PartnerAnalytics.LogPartnerOpen(partnerInfo.partnerSku, partner.name, partner.carrierId);
		}
	}

	public static bool ShouldUseThisFlow(IPartnerPlugin partnerPlugin)
	{
		var partnerInfo = partnerPlugin.GetPartnerInfo();
		return !string.IsNullOrEmpty(partnerInfo.partnerSku);
	}
}
