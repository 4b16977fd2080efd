/*
 * ISubscriptionPlugin implementation in which every command is an empty method and every query
 * returns string.Empty or 0. Code written against the interface can therefore run with no Java
 * plugin present.
 */
using System;

public class SubscriptionPluginEditor : ISubscriptionPlugin
{
	public SubscriptionPluginEditor()
	{
	}

	public void RegisterSubscriptionWithGoogle(string sku)
	{
	}

	public void RegisterSubscriptionWithMozcaFortumo(string sku)
	{
	}

	public void SyncSubscription()
	{
	}
	
	public void FetchSubscriptions()
	{
	}

	public void CheckSubscriptions()
	{
	}

	public void RestoreSubscriptionWithGoogle(string sku)
	{
	}
	
	public void RestoreSubscriptionWithMozcaFortumo(string sku)
	{
	}

	public void ValidateGiftcard(string giftcard)
	{
	}

	public string GetSubscriptionType()
	{
		return string.Empty;
	}

	public Int64 GetSubscriptionExpiresAtSeconds()
	{
		// An expiry of 0 seconds is what any caller sees from this implementation.
		return 0;
	}

	public string GetSubscriptionExpirationString()
	{
		return string.Empty;
	}
}
