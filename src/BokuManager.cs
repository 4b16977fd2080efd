using UnityEngine;

/// <summary>
/// Carrier billing through Boku (used in Great Britain), via the Android bridge. The flow that
/// starts a subscription does not wait for it, so the answer is handled here.
/// </summary>
public class BokuManager : PluginAndroid
{
	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "BokuPluginUnityInterface";

	private static BokuManager _instance;

	public static BokuManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BokuManager();
			}
			return _instance;
		}
	}

	private BokuManager() : base(JavaPackageName, JavaClassName)
	{
	}

	/// <summary>
	/// Every product the Boku service offers, e.g. for restoring them all.
	/// </summary>
	public string[] Skus
	{
		get { return FortumoManager.SplitSkus(CallStaticMethod<string>("getSkus")); }
	}

	public static bool IsBokuSKU(string sku)
	{
		return !string.IsNullOrEmpty(sku) && sku.Contains("boku");
	}

	/// <summary>
	/// A successful purchase subscribes as carrier billing; a failed one tells the user.
	/// </summary>
	public void Subscribe(string sku)
	{
		CallAsyncStaticMethod("subscribe", message => SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, sku),
			error => {
				Debug.LogWarning("[BokuManager] Subscription failed: " + error);
				WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"),
					LocationProvider.Instance.GetString("KiwiSubscriptionFailedMessage"), null);
			}, sku);
	}
}
