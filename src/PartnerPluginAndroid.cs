/*
 * Android implementation of IPartnerPlugin. Each call goes to a static method of the Java class
 * named by the two constants, through the PluginAndroid base. Partner info arrives as a JSON
 * string and is parsed into PartnerInfo.
 */
using UnityEngine;

public class PartnerPluginAndroid : PluginAndroid, IPartnerPlugin
{
    private const string javaPackageName = "com.syvelix.playkids.unityInterfaces";
    private const string javaClassName = "PartnerPluginInterface";

    public PartnerPluginAndroid() : base(javaPackageName, javaClassName)
    {
    }

    public bool IsValidationPending()
    {
        return CallStaticMethod<bool>("isPendingValidation");
    }

    public void SetPartnerInfo(string sku, string msisdn)
    {
        CallStaticMethod("setPartner", sku, msisdn);
    }

    public PartnerManager.PartnerInfo GetPartnerInfo()
    {
        // FromJson still returns an object when this string cannot be parsed, so callers get a
        // PartnerInfo with null fields rather than null.
        string partnerInfoJson = CallStaticMethod<string>("getPartnerInfoJson");
        PartnerManager.PartnerInfo partnerInfo = PartnerManager.PartnerInfo.FromJson(partnerInfoJson);
        return partnerInfo;
    }
}
