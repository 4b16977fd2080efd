/*
 * Bridges Unity code to a Java carrier-billing plugin through JNI, so phone-number subscriptions
 * can be started, restored and confirmed with a PIN. A static constructor fetches the plugin's
 * singleton once, and each public method forwards its arguments to a named Java method on that
 * object. The submit methods and SendPincode first store the phone number, and the carrier id
 * where given, in PlayerPrefs. Apart from the three getters, every method returns void.
 */
using UnityEngine;
using MiniJSON;

public class CarrierIAB
{
    private const string PHONE_PLAYER_PREFS_KEY = "carrier.phone";
    private const string CARRIER_PLAYER_PREFS_KEY = "carrier.id";

    //IMPORTANT TO EDIT THIS JSONS FOR PURCHASE TEST
    private const string TEST_JSON_SUBSCRIPTION = 
        "{\"createdAsTrial\":true,\"sku\":\"com.syvelix.bravavo.sbs.vivo.1\"}";

    private const string TEST_JSON_PHONE = 
        "{\"ddd\":\"\",\"number\":\"0123456789\",\"carrierId\":\"1\"}";

    /// <summary>
    /// Java singleton shared by every method. It is set once in the static constructor and never
    /// reassigned.
    /// </summary>
    private static AndroidJavaObject _plugin;

    /// <summary>
    /// Runs once, on the first use of the class. If it throws, every later access to CarrierIAB
    /// throws TypeInitializationException.
    /// </summary>
    static CarrierIAB()
    {
        // The using block releases only the class handle; _plugin keeps its own reference to the
        // instance.
        using (AndroidJavaClass P31carrier = new AndroidJavaClass("com.syvelix.bravavo.CarrierIABPlugin"))
        {
            _plugin = P31carrier.CallStatic<AndroidJavaObject>("instance");
        }
    }

    public static void SubscribeSubmit(string phoneNumber, string carrierId, string sku)
    {
        PlayerPrefs.SetString(PHONE_PLAYER_PREFS_KEY, phoneNumber);
        PlayerPrefs.SetString(CARRIER_PLAYER_PREFS_KEY, carrierId);
        // Save flushes the prefs to disk before the plugin call, so the values stay stored even if
        // the call throws.
        PlayerPrefs.Save();

        // Java receives phone, sku and carrier in that order, which differs from this method's
        // parameter order.
        _plugin.Call("subscribe", phoneNumber, sku, carrierId);
    }

    public static void RestoreSubscriptionSubmit(string phoneNumber, string carrierId, string sku)
    {
        PlayerPrefs.SetString(PHONE_PLAYER_PREFS_KEY, phoneNumber);
        PlayerPrefs.SetString(CARRIER_PLAYER_PREFS_KEY, carrierId);
        PlayerPrefs.Save();

        _plugin.Call("restore", phoneNumber, sku, carrierId);
    }

    public static void RestoreSubscriptionByPhone(string phoneNumber)
    {
        _plugin.Call("restoreByPhone", phoneNumber);
    }

    public static void RestoreSubscriptionByPhoneAndCarrierId(string phoneNumber, long carrierId)
    {
        // carrierId goes across as a long here, while the submit methods pass it as a string.
        _plugin.Call("restoreByPhoneAndCarrierId", phoneNumber, carrierId);
    }

    public static void SubscribeSubmitPinCode(string pinCode)
    {
        _plugin.Call("subscribeSubmitPinCode", pinCode);
    }

    public static void RestoreSubmitPinCode(string pinCode)
    {
        _plugin.Call("restoreSubmitPinCode", pinCode);
    }

    public static void SendPincode(string phoneNumber, string sku)
    {
        PlayerPrefs.SetString(PHONE_PLAYER_PREFS_KEY, phoneNumber);
        PlayerPrefs.Save();

        // The number was already saved above. long.Parse drops leading zeros and rejects inner
        // spaces: "0011223344" is sent as 11223344, and "001 122" throws FormatException.
        _plugin.Call("requestPinCode", long.Parse(phoneNumber), sku);
    }

    public static string GetPhoneNumber()
    {
        string phoneNumber = string.Empty;

        // Returns the plugin's value, not the one the submit methods stored in PlayerPrefs.
        phoneNumber = _plugin.Call<string>("getPhoneNumber");

        return phoneNumber;
    }

    public static string GetCarrierId()
    {
        string carrierId = string.Empty;

        carrierId = _plugin.Call<string>("getCarrierId");

        return carrierId;
    }

    public static string GetCarrierName()
    {
        return _plugin.Call<string>("getCarrierName");
    }

    public static void SubscribeInOneClick(string sku)
    {
        _plugin.Call("subscribeInOneClick", sku);
    }

    public static void SendSMS(string sku)
    {
        _plugin.Call("sendSMS", sku);
    }

    public static void Cancel()
    {
        _plugin.Call("cancel");
    }

    public static void CheckPendingSubscription()
    {
        _plugin.Call("checkPendingSubscription");
    }

    public static void SetPendingSubscriptionWaitTime(int timeToWaitMs)
    {
        _plugin.Call("setPendingSubscriptionWaitTimeMs", timeToWaitMs);
    }
}
