/*
 * Downloads one zip, extracts it into a fixed folder and remembers the extracted version in player
 * preferences. Download runs TryDownloadZip, which repeats DownloadAndCacheZip while the state is
 * Error. Each attempt first fetches the matching .json properties, then either reuses the
 * extracted folder or downloads and extracts the zip. Results leave through the Notify callbacks,
 * and coroutines run on the MonoBehaviour passed to the constructor.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class ZipDownloader
	{
		private enum DownloadState
		{
			None,
			Started,
			Finished,
			Error
		}

		private enum DownloadErrorType
		{
			None,
			CorruptedFile,
			InternetNotFound
		}

		private const string ClearCacheOnStartUp = "ClearCacheOnStartUp";
		private const string ZipTempFolder = "Temp/Zips";
		private DataUseHelper _dataUseManager = new DataUseHelper();

		private AssetZipProperties _properties;

		private DownloadState _state;
		private DownloadErrorType _errorType;

		/// <summary>
		/// -1 means no version has been stored under this key yet, so any remote version of 0 or
		/// more counts as new.
		/// </summary>
		private int _lastVersion = -1;
		private string _version;
		private string _url;

		/// <summary>
		/// Built from the URL's file name and the version string; for example ".../pack.zip" with
		/// version "7" gives "pack_7", so each URL and version pair tracks its own last version.
		/// </summary>
		private string _lastVersionKey;

		private MonoBehaviour _coroutineStarter;

		private bool _clearIfInterrupted;
		private bool _retryIfFailed;
		private bool _showDataUseDialog;

		private bool _downloaded;

		public System.Action NotifyInternetError;
		public System.Action NotifyCorruptedFileError;
		public System.Action NotifyLowMemoryError;
		public System.Action<float, int, int> NotifyProgress;
		public System.Action NotifyJsonDownloaded;
		public System.Action NotifySuccess;

		public ZipDownloader(MonoBehaviour coroutineStarter, string url, string version, bool clearIfInterrupted, bool retryIfFailed, bool showDataUseDialog)
		{
			_coroutineStarter = coroutineStarter;
			_retryIfFailed = retryIfFailed;
			_showDataUseDialog = showDataUseDialog;

			_url = url;
			_version = version;

			_lastVersionKey = System.IO.Path.GetFileNameWithoutExtension(url) + "_" + _version;
			_lastVersion = GetLastVersion();
			_clearIfInterrupted = clearIfInterrupted;

			_state = DownloadState.None;

			string tempDir = StoragePlugin.InternalDataPath + "/" + ZipTempFolder;
			if (!Directory.Exists(tempDir))
			{
				Directory.CreateDirectory(tempDir);
			}
		}

		public bool Downloaded
		{
			get
			{
				return _downloaded;
			}
		}

		public bool downloadStarted
		{
			get
			{
				return _state == DownloadState.Started;
			}
		}

		public bool DownloadFinished
		{
			get
			{
				return _state == DownloadState.Finished;
			}
		}

		public bool DownloadError
		{
			get
			{
				return _state == DownloadState.Error;
			}
		}

		public int LastVersion
		{
			get
			{
				return _lastVersion;
			}
		}

		private int GetLastVersion()
		{
			return PlayerPrefs.GetInt(_lastVersionKey, -1);
		}

		private void SetLastVersion(int version)
		{
			PlayerPrefs.SetInt(_lastVersionKey, version);
			PlayerPrefs.Save();
		}

		private void SetInternetError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.InternetNotFound;
		}

		private void SetCorruptedFileError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.CorruptedFile;
		}

		private void SetDownloadStarted()
		{
			_state = DownloadState.Started;
			_errorType = DownloadErrorType.None;
		}

		public bool HasCache()
		{
			return Directory.Exists(StoragePlugin.InternalDataPath + "/MiniGames/LearnToDraw/");
		}

		public bool HasNewVersion()
		{
			// False until properties have been fetched. DownloadProperties raises a lower remote
			// version to the stored one, so only a strictly higher remote version counts.
			return _properties != null && _properties.version > _lastVersion;
		}

		private IEnumerator DownloadProperties()
		{
			_properties = new AssetZipProperties();

			yield return _coroutineStarter.StartCoroutine(DownloadManager.Instance.DownloadZipProperties(FileHelper.ReplaceExtension(_url, ".json"), _properties));

			// Example: a stored version of 4 with a remote version of 3 becomes 4, so an older
			// server file never causes the extracted folder to be deleted.
			if (_properties.version < _lastVersion)
			{
				_properties.version = _lastVersion;
			}

			NotifyJsonDownloaded.Fire();
		}

		public bool IsReady()
		{
			return _downloaded;
		}

		public IEnumerator Download()
		{
			if (!_downloaded)
			{
				yield return _coroutineStarter.StartCoroutine(TryDownloadZip());
			}
			yield break;
		}

		private void NotifyError()
		{
			if (_errorType == DownloadErrorType.CorruptedFile)
			{
				NotifyCorruptedFileError.Fire();
			}
			else
			{
				NotifyInternetError.Fire();
			}
		}

		private IEnumerator TryDownloadZip()
		{
			var attemps = 0;
			// The loop repeats only while the state is Error, so an extraction failure or a
			// declined data-use prompt ends it without another attempt.
			do
			{
				// An error from the previous pass is reported only here, at the top of the next
				// pass; without retrying, the coroutine stops right after reporting it.
				if (attemps > 0)
				{
					NotifyError();

					if (!_retryIfFailed)
					{
						yield break;
					}
				}

				// Backoff example: attempt 0 waits 0 s, attempt 1 waits 2 s, attempt 3 waits 6 s,
				// and from attempt 5 on the wait stays at 10 s.
				yield return new WaitForSeconds(2 * (attemps <= 5 ? attemps : 5));
				yield return _coroutineStarter.StartCoroutine(DownloadAndCacheZip());
				attemps++;
			}while(DownloadError);
		}

		private void SetAsNotInterrupted()
		{
			if (_clearIfInterrupted)
			{
				PlayerPrefs.SetInt(ClearCacheOnStartUp, 0);
				PlayerPrefs.Save();
			}
		}

		private IEnumerator DownloadAndCacheZip()
		{
			// Resets the state and the error type so the retry loop judges only this attempt.
			SetDownloadStarted();

			yield return _coroutineStarter.StartCoroutine(DownloadProperties());
			yield return _coroutineStarter.StartCoroutine(DownloadingAndCachingZip());
		}

		private IEnumerator DownloadingAndCachingZip()
		{
			string tempDir = StoragePlugin.InternalDataPath + "/" + ZipTempFolder;
			string fileName = FileHelper.GetFileNameFromURL(_url);
			string zipFilePath = tempDir + "/temp_" + _version + "_" + fileName;

			string extractionZipDir = StoragePlugin.InternalDataPath + "/MiniGames/LearnToDraw/";

			// A newer remote version deletes the extracted folder, which sends the code below into
			// a fresh download.
			if (HasNewVersion())
			{
				FileHelper.DeleteDirectory(extractionZipDir);
			}

			if (!Directory.Exists(extractionZipDir))
			{
				Debug.Log("Version Not Cached: " + zipFilePath);

				// The prompt appears only when enabled and the content location group is Brazil.
				// Declining quits on Android, and on every platform it ends this attempt without
				// any notification.
				if (_showDataUseDialog && LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.Brazil.ToString()))
				{
					yield return _coroutineStarter.StartCoroutine(_dataUseManager.ShowDataUsePopup(DataUseHelper.DataUseLocation.Intro));
					if (!_dataUseManager.DataUseAgreed)
					{
						if (Application.platform == RuntimePlatform.Android)
						{
							Application.Quit();
						}
						yield break;
					}
				}


				// Removes any file left at this path by an earlier attempt.
				FileHelper.DeleteFile(zipFilePath);

				// The crc from the properties is passed along with the two setters, which put the
				// state in Error with the matching type so the retry loop runs again.
				yield return _coroutineStarter.StartCoroutine(DownloadManager.Instance.DownloadZipToFile(_url, zipFilePath, _properties.crc, NotifyProgress, SetInternetError, SetCorruptedFileError));

				if (DownloadError)
				{
					yield break;
				}

				if (File.Exists(zipFilePath))
				{
					Debug.Log("Zip downloaded: " + _url);

					ZipExtractor zipExtractor = new ZipExtractor(zipFilePath, extractionZipDir);
					yield return _coroutineStarter.StartCoroutine(zipExtractor.Extract());

					if (zipExtractor.ExtractState == ZipExtractor.State.Done)
					{
						Debug.Log("Zip extracted");

						_downloaded = true;

						if (_lastVersion < _properties.version)
						{
							_lastVersion = _properties.version;
							SetLastVersion(_lastVersion);
						}

						SetAsNotInterrupted();

						_state = DownloadState.Finished;

						FileHelper.DeleteFile(zipFilePath);

						NotifySuccess.Fire();
					}
					else
					{
						Debug.Log("Error on zip extraction");
						FileHelper.DeleteFile(zipFilePath);

						// Extraction failure is reported as low memory and leaves the state at
						// Started.
						NotifyLowMemoryError.Fire();
					}
				}
			}
			else
			{
				_downloaded = true;
				NotifySuccess.Fire();
			}
		}

		public void Unload()
		{
			_downloaded = false;
		}
	}
}
