/// <summary>
/// Analytics destinations, as AnalyticsManager type masks, for events grouped by what they track.
/// </summary>
public static class TrackingGroup
{
	/// <summary>
	/// Steps toward a subscription; sent where the conversion events go.
	/// </summary>
	public const int UXConversion = AnalyticsManager.TYPE_FLURRY | AnalyticsManager.TYPE_LOCALYTICS;
}
