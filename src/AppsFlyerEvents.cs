/// <summary>
/// Analytics destinations, as AnalyticsManager type masks, for the standard app events that
/// attribution tools track.
/// </summary>
public static class AppsFlyerEvents
{
	public const int AchievementUnlocked = AnalyticsManager.TYPE_FLURRY | AnalyticsManager.TYPE_FACEBOOK;
}
