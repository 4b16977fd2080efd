/*
 * Android implementation of ISubscriptionPlugin that passes its Java package and class names to
 * the PluginAndroid base. Each method calls the static Java method whose name matches it in lower
 * camel case, forwarding a sku or gift card string as the single argument where there is one. The
 * three queries return the Java result typed as string or Int64, and the other methods return
 * nothing.
 */
using System;

public class SubscriptionPluginAndroid : PluginAndroid, ISubscriptionPlugin
{
	private const string javaPackageName 	= "com.syvelix.playkids.subscription";
	private const string javaClassName 		= "SubscriptionPluginUnityInterface";

	public SubscriptionPluginAndroid() : base(javaPackageName, javaClassName)
	{
	}

	public void RegisterSubscriptionWithGoogle(string sku)
	{
		CallStaticMethod("registerSubscriptionWithGoogle", sku);
	}

	public void RegisterSubscriptionWithMozcaFortumo(string sku)
	{
		CallStaticMethod("registerSubscriptionWithMozcaFortumo", sku);
	}

	public void SyncSubscription()
	{
		CallStaticMethod("syncSubscription");
	}
	
	public void FetchSubscriptions()
	{
		CallStaticMethod("fetchSubscriptions");
	}

	public void CheckSubscriptions()
	{
		CallStaticMethod("checkSubscriptions");
	}

	public void RestoreSubscriptionWithGoogle(string sku)
	{
		CallStaticMethod("restoreSubscriptionWithGoogle", sku);
	}

	public void RestoreSubscriptionWithMozcaFortumo(string sku)
	{
		CallStaticMethod("restoreSubscriptionWithMozcaFortumo", sku);
	}

	public void ValidateGiftcard(string giftcard)
	{
		CallStaticMethod("validateGiftcard", giftcard);
	}

	public string GetSubscriptionType()
	{
		return CallStaticMethod<string>("getSubscriptionType");
	}

	public Int64 GetSubscriptionExpiresAtSeconds()
	{
		// Asks for a 64-bit value so that a Java long return fits without truncation.
		return CallStaticMethod<Int64>("getSubscriptionExpiresAtSeconds");
	}

	public string GetSubscriptionExpirationString()
	{
		return CallStaticMethod<string>("getSubscriptionExpirationString");
	}
}
