/// <summary>
/// Native side of the partner (carrier deal) information.
/// </summary>
public interface IPartnerPlugin
{
	bool IsValidationPending();

	void SetPartnerInfo(string sku, string msisdn);

	PartnerManager.PartnerInfo GetPartnerInfo();
}
