/// <summary>
/// How the current subscription was obtained. Stored in PlayerPrefs as its int value, so None must
/// stay 0 and new members go at the end.
/// </summary>
public enum SubscriptionType
{
	None,
	GooglePlay,
	Carrier,
	Giftcard,
	FreeDays,
	FreeMinutes,
	Pending,
	DirectBilling
}
