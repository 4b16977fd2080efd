namespace TalviRix
{
	/// <summary>
	/// Where the apps menu reports what the user does in it.
	/// </summary>
	public interface TalviRixAnalyticsInterface
	{
		void LogPKWorldOpenApp(string app, bool openedByPKWButton = true);

		void LogPKWorldDownloadApp(string app, bool openedByPKWButton = true);

		void LogPKWorldPopupOpen();
	}
}
