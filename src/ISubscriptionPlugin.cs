using System;

/// <summary>
/// Native store, carrier and gift card subscription calls, as KiwiManager uses them.
/// </summary>
public interface ISubscriptionPlugin
{
	void RegisterSubscriptionWithGoogle(string sku);

	void RegisterSubscriptionWithMozcaFortumo(string sku);

	void SyncSubscription();

	void FetchSubscriptions();

	void CheckSubscriptions();

	void RestoreSubscriptionWithGoogle(string sku);

	void RestoreSubscriptionWithMozcaFortumo(string sku);

	void ValidateGiftcard(string giftcard);

	string GetSubscriptionType();

	Int64 GetSubscriptionExpiresAtSeconds();

	string GetSubscriptionExpirationString();
}
