/// <summary>
/// Billing period of a carrier product; stored in PlayerPrefs as its int value.
/// </summary>
public enum SubscriptionPeriod
{
	Unknown,
	Daily
}
