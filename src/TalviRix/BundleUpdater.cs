using System.Collections;
using System.IO;

namespace TalviRix
{
	/// <summary>
	/// Downloads the apps menu's list of apps for the menu language, once per language in a session.
	/// The download runs as a coroutine of the DownloadManager.
	/// </summary>
	public class BundleUpdater
	{
		public static readonly BundleUpdater instance = new BundleUpdater();

		private string _updatedLanguage;
		private bool _updating;

		/// <summary>
		/// Does nothing while a download runs, when the list for the language is already here, or
		/// before the DownloadManager exists.
		/// </summary>
		public void TryToUpdate()
		{
			string languageCode = TalviRixSettings.language;
			if (_updating || languageCode == _updatedLanguage || DownloadManager.Instance == null)
			{
				return;
			}
			_updating = true;
			DownloadManager.Instance.StartCoroutine(Download(languageCode));
		}

		private IEnumerator Download(string languageCode)
		{
			string path = TalviRixSettings.AppsListPath(languageCode);
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			HTTPDownloader downloader = new HTTPDownloader(string.Format(TalviRixSettings.AppsListUrl, languageCode), path);
			yield return DownloadManager.Instance.StartCoroutine(downloader.Download(null, 1f));

			if (downloader.DownloadState == HTTPDownloader.State.Done)
			{
				_updatedLanguage = languageCode;
			}
			else
			{
				UnityEngine.Debug.LogWarning("[BundleUpdater] Apps list not downloaded for " + languageCode);
			}
			_updating = false;
		}
	}
}
