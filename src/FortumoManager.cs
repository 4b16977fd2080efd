using System;

/// <summary>
/// Carrier billing through Fortumo (used in France), via the Android bridge. The result of a
/// subscription comes back through SubscriptionSuccess or SubscriptionFail.
/// </summary>
public class FortumoManager : PluginAndroid
{
	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "FortumoPluginUnityInterface";

	public Action SubscriptionSuccess;
	public Action SubscriptionFail;

	private static FortumoManager _instance;

	public static FortumoManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FortumoManager();
			}
			return _instance;
		}
	}

	private FortumoManager() : base(JavaPackageName, JavaClassName)
	{
	}

	/// <summary>
	/// Every product the Fortumo service offers, e.g. for restoring them all.
	/// </summary>
	public string[] Skus
	{
		get { return SplitSkus(CallStaticMethod<string>("getSkus")); }
	}

	/// <summary>
	/// Fortumo products are sold through Mozca, so their skus name one or the other.
	/// </summary>
	public static bool IsFortumoSKU(string sku)
	{
		return !string.IsNullOrEmpty(sku) && (sku.Contains("fortumo") || sku.Contains("mozca"));
	}

	/// <summary>
	/// Whether the service can sell this product on this device and carrier.
	/// </summary>
	public bool IsSupported(string sku)
	{
		return IsFortumoSKU(sku) && CallStaticMethod<bool>("isSupported", sku);
	}

	/// <summary>
	/// The callbacks are read when the answer arrives, so a flow may still replace or clear them.
	/// </summary>
	public void Subscribe(string sku)
	{
		CallAsyncStaticMethod("subscribe", message => SubscriptionSuccess.Fire(), error => SubscriptionFail.Fire(), sku);
	}

	/// <summary>
	/// "a,b" gives {"a", "b"}; null or empty gives no skus.
	/// </summary>
	public static string[] SplitSkus(string skus)
	{
		if (string.IsNullOrEmpty(skus))
		{
			return new string[0];
		}
		return skus.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
	}
}
