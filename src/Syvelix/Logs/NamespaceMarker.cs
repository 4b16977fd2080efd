namespace Syvelix.Logs
{
	/// <summary>
	/// Keeps this namespace in being: AnalyticsEvent.cs imports it, though nothing it uses lives
	/// here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
