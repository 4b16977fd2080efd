/// <summary>
/// Chooses the partner from the saved content country. ShouldUseThisFlow accepts only countries
/// whose code equals the name of an entry in the valid-location list. Init sets the partner and
/// last partner, and logs the open event, only when exactly one partner entry exists for that
/// country.
/// </summary>
public class PartnerCountryCode
{
	private static LocationGroup[] _validLocations = { LocationGroup.SouthAfrica };

	public static void Init(ref PartnerManager.Partner partner, ref PartnerManager.Partner lastPartner)
	{
		var countryCode = LocationProvider.Instance.GetContentCountryFromPlayerPrefs().LocationCode;
		var partnerDataList = PartnerManager.Instance.GetPartnerDataFromCountryCode(countryCode);
		if (partnerDataList != null && partnerDataList.Length == 1)
		{
			partner = partnerDataList[0].partner;
			lastPartner = PartnerUtils.PlayerPrefsLastPartner;
			UnityEngine.Debug.Log("[PartnerManager] InitByCountryCode - partner: " + PartnerManager.Partner.Media24);

			PartnerAnalytics.LogPartnerOpen(partnerDataList[0].sku, partnerDataList[0].name, partnerDataList[0].carrierId);
		}
	}

	public static bool ShouldUseThisFlow(IPartnerPlugin partnerPlugin)
	{
        var countryCode = LocationProvider.Instance.GetContentCountryFromPlayerPrefs().LocationCode;
        foreach (var location in _validLocations)
		{
			if (countryCode.Equals(location.ToString()))
			{
				return true;
			}
		}
		return false;
	}
}
