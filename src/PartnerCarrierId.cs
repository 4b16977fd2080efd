/*
 * Chooses the current partner from the carrier code in the plugin's partner info.
 * ShouldUseThisFlow tells the caller whether the code maps to any partner. Init looks up that
 * partner's data, and only if data exists does it write the current and last partner through the
 * ref arguments and log the partner-open event.
 */
using System.Collections.Generic;

public class PartnerCarrierId
{
	public static void Init(PartnerManager.PartnerInfo partnerInfo, ref PartnerManager.Partner currentPartner, ref PartnerManager.Partner lastPartner)
	{
		var otherPartner = GetPartnerFromKiwiCarrier(partnerInfo.partnerCarrier);
		var partner = PartnerManager.Instance.GetPartnerData(otherPartner);
		if (partner != null)
		{
			currentPartner = otherPartner;
			// The last partner is read from saved preferences, not from the previous value of
			// currentPartner.
			lastPartner = PartnerUtils.PlayerPrefsLastPartner;
			UnityEngine.Debug.Log("[PartnerManager] InitByCarrier - partner: " + partnerInfo.partnerCarrier);

			PartnerAnalytics.LogPartnerOpen(partnerInfo.partnerSku, partner.name, partner.carrierId);
		}
	}

	public static bool ShouldUseThisFlow(IPartnerPlugin partnerPlugin)
	{
		var partnerInfo = partnerPlugin.GetPartnerInfo();
		return GetPartnerFromKiwiCarrier(partnerInfo.partnerCarrier) != PartnerManager.Partner.None;
	}

	private static PartnerManager.Partner GetPartnerFromKiwiCarrier(string carrier)
	{
		// The table is rebuilt on every call, and keys are compared as exact strings, so a code
		// with leading zeros or spaces finds no match.
		var carrierStringToEnum = new Dictionary<string, PartnerManager.Partner>(20)
		{
			{ "1", PartnerManager.Partner.VivoBR },
			{ "2", PartnerManager.Partner.ClaroBR },
			{ "4", PartnerManager.Partner.OiBR },
			{ "5", PartnerManager.Partner.TimBR },
			{ "10", PartnerManager.Partner.NextelBR },
			{ "14", PartnerManager.Partner.ClaroAR },
			{ "15", PartnerManager.Partner.NextelAR },
			{ "22", PartnerManager.Partner.ClaroCL },
			{ "23", PartnerManager.Partner.ClaroCO },
			{ "29", PartnerManager.Partner.ClaroDO },
			{ "30", PartnerManager.Partner.ClaroEC },
			{ "35", PartnerManager.Partner.NextelMX },
			{ "38", PartnerManager.Partner.ClaroPA },
			{ "41", PartnerManager.Partner.ClaroPE },
			{ "61", PartnerManager.Partner.ClaroCR },
			{ "65", PartnerManager.Partner.ClaroSV },
			{ "69", PartnerManager.Partner.ClaroGT },
			{ "77", PartnerManager.Partner.ClaroNI },
			{ "73", PartnerManager.Partner.ClaroHN },
			{ "81", PartnerManager.Partner.NextelPE },
		};

		// The null check must come first because Dictionary.ContainsKey throws on a null key.
		if (carrier != null && carrierStringToEnum.ContainsKey(carrier))
		{
			return carrierStringToEnum[carrier];
		}
		return PartnerManager.Partner.None;
	}
}
