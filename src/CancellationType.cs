/// <summary>
/// State of a subscription cancellation request; stored in PlayerPrefs as its int value.
/// </summary>
public enum CancellationType
{
	None,
	Pending
}
