/// <summary>
/// Analytics destinations, as AnalyticsManager type masks, for events by category.
/// </summary>
public static class EventCategory
{
	/// <summary>
	/// User engagement such as clicks to subscribe; sent where "Carrier Click to Subscribe" goes.
	/// </summary>
	public const int ENGAGEMENT = AnalyticsManager.TYPE_LOCALYTICS;
}
