using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class BundleDownloader
	{
		// This is the temporary folder where the bundles are downloaded. 
		private const string BundlesTempFolder = "Temp/Bundles";
		
		private enum DownloadState
		{
			None, Started, Finished, Error
		}

		private enum DownloadErrorType
		{
			None, CorruptedFile, InternetNotFound, WrongBundleCrc, Other
		}

		private BundleInformation _bundleInformation;

		private DownloadState _state;
		private DownloadErrorType _errorType;
		
		private string _path;
		private string _url;

		/// <summary>
		/// Holds the file CRC, as a decimal string, of the last bundle loaded successfully.
		/// </summary>
		private string _lastVersion = string.Empty;
		private string _lastVersionKey;

		private MonoBehaviour _coroutineStarter;

		private bool _retryIfFailed;
		private bool _showDataUseDialog;
		private bool _isMainBundle;
		private bool _embeddedBundle;

		private DataUseHelper _dataUseManager = new DataUseHelper();

		private AssetBundle _bundle;

		public System.Action NotifyInternetError;
		public System.Action NotifyCorruptedFileError;
		public System.Action NotifyGenericError;

		public System.Action<float, int, int> NotifyProgress;
		public System.Action NotifyJsonDownloaded;
		public System.Action NotifySuccess;
		public System.Action ClearErrors;

		/// <summary>
		/// Weight and offset map this downloader's 0-to-1 progress into a slice of a wider bar; the
		/// defaults pass it through unchanged.
		/// </summary>
		private float _progressWeight = 1f;
		private float _progressOffset = 0f;


		public BundleDownloader(MonoBehaviour coroutineStarter, string url,
		                  BundleInformation bundleInformation, bool isMainBundle, bool retryIfFailed, 
		                  bool showDataUseDialog, bool isEmbedded = false)
		{
			_bundleInformation = bundleInformation;
			_coroutineStarter = coroutineStarter;
			_retryIfFailed = retryIfFailed;
			_showDataUseDialog = showDataUseDialog;
			_embeddedBundle = isEmbedded;

			_isMainBundle = isMainBundle;

			_url = url;

			_path = _bundleInformation.path;
			// The key is the URL's file name without extension, an underscore, then the bundle
			// path; a URL ending in world.unity3d with path v3 gives world_v3.
			_lastVersionKey = Path.GetFileNameWithoutExtension(url) + "_" + _path;

			_lastVersion = GetLastVersion();

			_state = DownloadState.None;

			string tempPath = StoragePlugin.InternalDataPath + "/Temp/Bundles";
			if (!Directory.Exists(tempPath))
			{
				Directory.CreateDirectory(tempPath);
			}
		}

		public AssetBundle Bundle { get { return _bundle; } }

		public bool downloadStarted { get { return _state == DownloadState.Started; } }
		public bool DownloadFinished { get { return _state == DownloadState.Finished; } }
		public bool DownloadError { get { return _state == DownloadState.Error; } }

		public string LastVersion { get { return _lastVersion; } }

		public float ProgressWeight { set { _progressWeight = value; } }
		public float ProgressOffset { set { _progressOffset = value; } }

		// ---
		// Persist last version of bundle
		// ---

		private string GetLastVersion()
		{
			// Returns empty when nothing is saved, which never equals a CRC string, so
			// HasNewVersion is then true.
			return PlayerPrefs.GetString(_lastVersionKey, string.Empty);
		}

		private void SetLastVersion(string version)
		{
			PlayerPrefs.SetString(_lastVersionKey, version);
			PlayerPrefs.Save();
		}

		// ---
		// Error handling
		// ---

		private void SetInternetError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.InternetNotFound;
		}

		private void SetGenericError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.Other;
		}

		private void SetCorruptedFileError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.CorruptedFile;
		}

		private void SetWrongBundleCrcError()
		{
			_state = DownloadState.Error;
			_errorType = DownloadErrorType.WrongBundleCrc;
		}

		private void SetDownloadStarted()
		{
			_state = DownloadState.Started;
			// Each attempt clears the previous error type.
			_errorType = DownloadErrorType.None;
		}

		public bool HasCache()
		{
			return !HasNewVersion();
		}

		/// <summary>
		/// An update is pending when the file CRC text differs from the stored last version; with
		/// no BundleInformation nothing is pending, so HasCache returns true.
		/// </summary>
		public bool HasNewVersion()
		{
			if (_bundleInformation != null)
			{
				string fileCrc = _bundleInformation.fileCrc.ToString();
				return !string.Equals(fileCrc, _lastVersion);
			}
			return false;
		}

		public bool IsReady()
		{
			return _bundle != null;
		}

		public IEnumerator Download()
		{
			// Returns at once while a bundle is loaded; Unload first to load again.
			if (_bundle != null) yield break;

			yield return _coroutineStarter.StartCoroutine(TryDownloadBundle());

			// Fires after the retry loop ends, whether by success, by giving up, or by a declined
			// data-use prompt.
			if (ClearErrors != null)
			{
				ClearErrors.Fire();
			}
		}
		
		private void NotifyError ()
		{
			// Each error goes to the BundlesManager delegate when an instance exists, then to this
			// downloader's own. WrongBundleCrc has no case, so nothing fires for it here.
			switch (_errorType) 
			{
				case DownloadErrorType.CorruptedFile:
					if (BundlesManager.Instance != null)
					{
						BundlesManager.Instance.NotifyCorruptedFileError.Fire();
					}
					NotifyCorruptedFileError.Fire ();
					break;

				case DownloadErrorType.InternetNotFound:
					if (BundlesManager.Instance != null)
					{
						BundlesManager.Instance.NotifyInternetError.Fire();
					}
					NotifyInternetError.Fire();
					break;

				case DownloadErrorType.Other:
					if (BundlesManager.Instance != null)
					{
						BundlesManager.Instance.NotifyGenericDownloadError.Fire ();
					}
					NotifyGenericError.Fire ();

					break;
			}
		}

		private IEnumerator TryDownloadBundle()
		{
			int attempts = 0;

			do
			{
				// A failed attempt is reported at the start of the next pass, so it is notified
				// even when no retry follows.
				if (attempts > 0)
				{
					NotifyError();

					if (!_retryIfFailed) 
					{
						yield break;
					}
				}
				if (attempts > 0)
				{
					// Backoff adds two seconds per failed attempt and caps at ten: attempt 1 waits
					// 2 s, attempt 3 waits 6 s, and attempt 7 waits 10 s.
					yield return new WaitForSeconds(2 * (attempts <= 5 ? attempts : 5));
				}
				yield return _coroutineStarter.StartCoroutine(DownloadAndCacheBundle());

				// The loop repeats only while the state is Error; a declined data-use prompt
				// leaves it Started, which also ends the loop.
				attempts++;
			} while (DownloadError);
		}

		private IEnumerator WaitForCachingSystem()
		{
			while (!Caching.ready)
			{
				yield return null;
			}
		}

		private IEnumerator DownloadAndCacheBundle()
		{
			// Set before waiting, so DownloadError stays false until this attempt fails.
			SetDownloadStarted();

			yield return _coroutineStarter.StartCoroutine(WaitForCachingSystem());
			yield return _coroutineStarter.StartCoroutine(DownloadingAndCachingBundle());
		}
		
		private IEnumerator DownloadingAndCachingBundle ()
		{
			string fileName = FileHelper.GetFileNameFromURL(_url);
			string filePath = StoragePlugin.InternalDataPath + "/Temp/Bundles/temp_" + fileName;

			bool logIfdownloaded = false;
			// Stays true unless a fresh download happens; it gates load-progress reports and the
			// Asset Downloaded event.
			bool bundleCached = true;

            // Embedded bundles skip the cache check, the download and the data-use prompt.
            if (_embeddedBundle)
            {
                filePath = Application.streamingAssetsPath + "/" + fileName;
                Debug.Log("[BundleDownloader] Loading from StreamingAssets: " + fileName);
            }
            else if (!Caching.IsVersionCached ("file://" + filePath, 1)) 
			{
				Debug.Log("Version Not Cached: " + filePath);

                // verificar se esta na lista de paises que precisa dessa funcionalidade
                // e se esta na tela da intro (isShowMessageOfDataUseForBundle)
                if (_showDataUseDialog && (_progressOffset == 0f) && 
                    LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.Brazil.ToString()))
				{
					// If declined, the app quits on Android; elsewhere the coroutine just ends
					// with the state still Started.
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

				// Only the main bundle opens a timed analytics event, tagged with compression and
				// resolution suffixes; HandleLoadFromCacheOrDownload closes it.
				if (_isMainBundle) 
				{
					logIfdownloaded = true;
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("Compression", PortabilityConstraints.GetTextureCompressionSuffix());
					parameters.Add("Resolution", PortabilityConstraints.GetBundleResolutionSuffix());
                    AnalyticsManager.Instance.LogFlurryTimedEvent("MainBundle download - Started",parameters);
				}

				FileHelper.DeleteFile(filePath);

				// The error callbacks set this object's error state, which the next check reads so
				// the retry loop can repeat.
				yield return _coroutineStarter.StartCoroutine(DownloadManager.Instance.DownloadBundleToFile(_url, filePath, _bundleInformation.fileCrc,
					UpdateProgress, SetInternetError, SetGenericError, SetCorruptedFileError));
				
				if (DownloadError)
				{
					yield break;
				}

				bundleCached = false;
			}
			
			string currentFileCrcString = _bundleInformation.fileCrc.ToString();
			
			if (_lastVersion.Equals(currentFileCrcString))
			{
				Debug.Log("[BundleDownloader] Loading from cache: " + fileName);
				using (WWW www = WWW.LoadFromCacheOrDownload("file://" + filePath, 1))
				{
					yield return _coroutineStarter.StartCoroutine(HandleLoadFromCacheOrDownload(www, bundleCached, logIfdownloaded, filePath));
				}
			}
			else
			{
				Debug.Log("[BundleDownloader] Updating bundle: " + fileName);
				using (WWW www = WWW.LoadFromCacheOrDownload("file://" + filePath, 1, _bundleInformation.bundleCrc))
				{
					yield return _coroutineStarter.StartCoroutine(HandleLoadFromCacheOrDownload(www, bundleCached, logIfdownloaded, filePath));
				}
			}
		}

		private bool IsLocalBundle()
		{
			return _embeddedBundle;
		}

		private IEnumerator HandleLoadFromCacheOrDownload(WWW www, bool bundleCached, bool logIfdownloaded, string filePath)
		{
			while (!www.isDone)
			{
				// 25% of progress goes to AB unity loading.
				if (!bundleCached)
				{
					UpdateProgress(0.75f + (www.progress * 0.25f), 0, -1);
				}
				yield return null;
			}

			if (www.error != null)
			{
				// Any load error becomes a WrongBundleCrc error, which the retry loop retries; the
				// corrupted-file delegate fires directly because NotifyError ignores this type.
				SetWrongBundleCrcError();
				NotifyCorruptedFileError.Fire(); // Give immediate feedback to the user

				Debug.LogWarning("[BundleDownloader] HandleLoadFromCacheOrDownload had an error:" + www.error);
			}
			else
			{
				_bundle = www.assetBundle;

				string currentFileCrcString = _bundleInformation.fileCrc.ToString();

				bool logBundleDeleted = false;

				// The new version is saved only after a successful load, so a failed update keeps
				// HasNewVersion true.
				if (!string.Equals(currentFileCrcString, _lastVersion))
				{
					_lastVersion = currentFileCrcString;

					SetLastVersion(_lastVersion);

					logBundleDeleted = true;
				}

				// Set before cleanup and NotifySuccess, so handlers see DownloadFinished as true.
				_state = DownloadState.Finished;

				// Logged only on a version change while the temp file exists, with its size read
				// before the delete below.
				if (logBundleDeleted
					&& File.Exists(filePath)
					&& !_embeddedBundle)
				{
					LogEvent("Asset Deleted", FileHelper.GetFileNameFromURL(filePath), FileHelper.GetFileSizeInBytes(filePath));
				}

				// Embedded bundles live in StreamingAssets and are left in place.
				if (!_embeddedBundle)
				{
					FileHelper.DeleteFile(filePath);
				}

				NotifySuccess.Fire();
			}

			// These run after a load error as well, whenever this attempt downloaded the main
			// bundle.
			if (logIfdownloaded)
			{
				AnalyticsManager.Instance.LogFlurryEndTimedEvent("MainBundle download - Started");
				AnalyticsManager.Instance.LogEvent("MainBundle download - Finished", 1);
			}

			if (!bundleCached)
			{
				LogEvent("Asset Downloaded", FileHelper.GetFileNameFromURL(_url), _bundleInformation.fileSize, _bundleInformation.path);
			}

			yield break;
		}

		/// <summary>
		/// Clearing the reference makes IsReady false and lets Download load again.
		/// </summary>
		public void Unload(bool unloadAllObjects = true)
		{
			if (_bundle != null)
			{
				_bundle.Unload(unloadAllObjects);
				_bundle = null;
			}
		}		


		private void UpdateProgress (float progress, int bytesRead, int totalBytes)
		{
			if (NotifyProgress != null)
			{
				// With offset 0.5, weight 0.5 and raw progress 0.75, this reports 0.875.
				NotifyProgress(_progressOffset + progress * _progressWeight, bytesRead, totalBytes);
			}
		}

		private void LogEvent(string eventName, string fileName, long size, string version = "")
		{
			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters["File Name"] = fileName;
			eventParameters["Size"] = size.ToString();
			eventParameters["Type"] = GetTypeFromFileName(fileName);

			//Tem versao
			if(!version.Equals(string.Empty))
			{
				eventParameters["Version"] = version;
			}
			
			AnalyticsManager.Instance.LogEvent(eventName, eventParameters, 1, true);
		}

		public void LogQueueEvent()
		{
			LogEvent("Assets In Queue", FileHelper.GetFileNameFromURL(_url), _bundleInformation.fileSize, _bundleInformation.path);
		}

		private string GetTypeFromFileName(string fileName)
		{
			string typeName = string.Empty;

			string[] bundleTypes = new string[]
			{
				"AUDIO", "CONTENT", "GAME", "LULLABY", "PLAYGROUND", "SKIN", "VIDEOCHEST", "WAGON", "WORLD"
			};

			foreach (string bundleTypeName in bundleTypes)
			{
				// The match ignores case and the first type in list order wins, so
				// skin_world.unity3d gives SKIN; no match returns empty and logs a warning.
				if (fileName.ToUpper().Contains(bundleTypeName))
				{
					typeName = bundleTypeName;
					break;
				}
			}

			if (typeName.Equals (string.Empty)) 
			{
				Debug.LogWarning ("[BundleDownloader] Bundle with no type: "+fileName);
			}

			return typeName;
		}
	}
}
