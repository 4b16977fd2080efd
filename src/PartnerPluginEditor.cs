/*
 * Editor implementation of IPartnerPlugin. It never reports pending validation, ignores
 * SetPartnerInfo, and parses the fixed JSON constant for partner info.
 */
using UnityEngine;

public class PartnerPluginEditor : IPartnerPlugin
{
    private const string TEST_JSON_PARTNER_INFO = "{\"partner_sku\":\"\",\"partner_msisdn\":\"\", \"partner_carrier\":\"\"}";

    public bool IsValidationPending()
    {
        return false;
    }

    public void SetPartnerInfo(string sku, string msisdn)
    {
    }

    public PartnerManager.PartnerInfo GetPartnerInfo()
    {
        return PartnerManager.PartnerInfo.FromJson(TEST_JSON_PARTNER_INFO);
    }
}
