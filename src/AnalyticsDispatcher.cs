/// <summary>
/// Analytics sending states, passed as AnalyticsManager type masks by the events they govern.
/// </summary>
public static class AnalyticsDispatcher
{
	public static class Status
	{
		/// <summary>
		/// The free-minutes events log under this state; they go to the game's own backend.
		/// </summary>
		public const int STATUS_DATA_TO_SEND_LIMIT_REACHED = AnalyticsManager.TYPE_KIWI;
	}
}
