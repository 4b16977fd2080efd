/*
 * Fetches remote content and stores or parses it, as a scene singleton that survives scene loads.
 * Thumbnail images are first looked up among embedded resources, then downloaded to disk if
 * missing and loaded from that file into a caller-owned texture. Property JSON downloads copy
 * parsed fields into caller-supplied output objects, and two variants cache the JSON locally and
 * fall back to it when the result is not valid. Outside the editor, video and subtitle downloads
 * are handed to a native Android class. That class reports progress as JSON to
 * DownloadSubtitleAndVideoProgress, which fills a URL-keyed dictionary that
 * DownloadContentProgress polls every frame.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using Syvelix.Context;
using Syvelix.BravaVo;
using System.Text;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using MiniJSON;

public class DownloadManager : MonoBehaviour
{
	//Singleton ===================================================
	private static DownloadManager _instance = null;
	/// <summary>
	/// Set by the first AlertForbidenMainJson call, so its analytics event is logged at most once
	/// per manager instance.
	/// </summary>
	private bool characterJsonDownloadFirstAtempt = false;

	private const string EmbeddedWagonThumbsFolder = "Embedded/WagonThumbs";

	/// <summary>
	/// Awake normally sets _instance; otherwise the scene is searched, and the result stays null if
	/// no such component exists.
	/// </summary>
	public static DownloadManager Instance {
		get {
			if (_instance == null) {
				_instance = (DownloadManager)FindObjectOfType (typeof(DownloadManager));
			}
			return _instance;
		}
	}

	//End of singleton ============================================
	private AndroidJavaClass _downloadManagerClass = null;
	/// <summary>
	/// Keyed by download URL. Created in DownloadContent, filled by
	/// DownloadSubtitleAndVideoProgress, and polled and cleaned up by DownloadContentProgress.
	/// </summary>
	private Dictionary<string, DownloadInfo> SubtitleAndVideoProgress { get; set; }

	private string _currentThumbResolutionSuffix = string.Empty;

	/// <summary>
	/// Progress snapshot for one native download: Progress is a percentage, and -1 marks failure.
	/// </summary>
	public class DownloadInfo
	{
		public DownloadInfo(int progress, int sizeInBytes)
		{
			Progress = progress;
			SizeInBytes = sizeInBytes;
		}
		public int Progress
		{
			get;
			set;
		}
		public int SizeInBytes
		{
			get;
			set;
		}
		public float GetProgress()
		{
			// Converts percent to a fraction, e.g. 45 becomes 0.45.
			return ((float)Progress) / 100;
		}
		public bool IsOnProgress()
		{
			// True for 0 to 99; 100 means finished and negative values mean failed.
			return Progress >= 0 && Progress < 100;
		}
		public bool IsFailed()
		{
			return Progress == -1;
		}
	}
	
	void Awake()
	{
		// Keeps running coroutines and the progress dictionary alive across scene changes.
		DontDestroyOnLoad(this);
		DownloadManager._instance = this;
		this._currentThumbResolutionSuffix = PortabilityConstraints.GetThumbResolutionSuffix ();
	}

	public string GetImageURL(string imageUrl)
	{
		string imageResolutionSuffix = _currentThumbResolutionSuffix + ".jpg";
		// Every ".jpg" in the URL gets the suffix: with suffix "_x", "a/b.jpg" becomes
		// "a/b_x.jpg".
		return imageUrl.Replace(".jpg", imageResolutionSuffix);
	}

	public IEnumerator DownloadImage(string filePath, string imageUrl, Texture2D texture, Action successHandler, Action errorHandler, bool addSuffix = true)
	{
		string filename = Path.GetFileNameWithoutExtension (filePath);
		// The embedded copy is looked up by file name without extension, inside the folder for the
		// current resolution, and read as raw bytes.
		string resourcesPath = EmbeddedWagonThumbsFolder + "/" + PortabilityConstraints.GetEmbeddedThumbsResolutionFolder () 
			+ "/" + filename;
		TextAsset asset = Resources.Load (resourcesPath, typeof(TextAsset)) as TextAsset;
		if (asset != null) {
			texture.LoadImage (asset.bytes);
			Resources.UnloadAsset (asset);

			// Only a texture taller than one pixel counts as loaded; otherwise the method falls
			// through to the disk and download path instead of failing.
			if (texture.height > 1) {
				texture.filterMode = FilterMode.Bilinear;
				successHandler.Fire ();
				yield break;
			}
		}

		// A file already on disk is reused without downloading. DownloadToFile reports nothing
		// back, so a failed download shows up below as a WWW error or an undersized texture.
		if (!File.Exists(filePath))
		{
			string url = addSuffix ? GetImageURL(imageUrl) : imageUrl;

			yield return StartCoroutine(Instance.DownloadToFile(url, filePath, 4096, null));
		}

		using (WWW www = new WWW("file://" + filePath))
		{
			yield return www;

			// Any exception in this block, including one thrown inside successHandler, is logged
			// and reported through errorHandler.
			try
			{
				if (www.error == null)
				{
					www.LoadImageIntoTexture(texture);

					if (texture.height > 1) {
						texture.filterMode = FilterMode.Bilinear;
						successHandler.Fire ();
					} else {
						errorHandler.Fire ();
					}
				}
				else
				{
					UnityEngine.Debug.Log("[DownloadManager] Error: Could not load " + filePath + ". " + www.error);
					errorHandler.Fire ();
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log("[DownloadManager] Error: Could not load " + filePath + ". " + e.Message);
				errorHandler.Fire ();
			}
		}
	}

	public bool SaveFile(byte[] bytes, string filePath)
	{
		bool saved = false;
		try{
			// FileMode.Create truncates an existing file. Any exception is logged and turned into
			// a false result.
			using (FileStream fs = new FileStream(filePath, FileMode.Create))
			{
				fs.Write(bytes, 0, bytes.Length);
				fs.Close();
			}
			saved = true;
		}
		catch(Exception e){
			UnityEngine.Debug.Log("[DownloadManager] Error: Could Not Store the file " + filePath + " - " + e.Message);
		}
		return saved;
	}

	public bool EraseFile(string filePath)
	{
		// True only when the file existed and was deleted; a missing file gives false without a
		// log entry.
		bool erased = false;
		try{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
				erased = true;
			}
		}
		catch(Exception e){
			UnityEngine.Debug.Log("[DownloadManager] Error: Could Not Delete the file " + filePath + " - " + e.Message);
		}
		return erased;
	}

	public bool EraseFolder(string folderPath)
	{
		// Deletes only the files directly in the folder, leaving subfolders and the folder itself.
		// Returns true if at least one file went; an exception stops the loop with earlier
		// deletions kept.
		bool erased = false;
		try{
			string[] filePaths = Directory.GetFiles(folderPath);
			foreach (string fPath in filePaths)
			{
				if(File.Exists(fPath))
				{
					File.Delete(fPath);
					erased = true;
				}
			}
		}
		catch(Exception e){
			UnityEngine.Debug.Log("[DownloadManager] Error: Could Not Delete the file " + folderPath + " - " + e.Message);
		}
		return erased;
	}

	/// <summary>
	/// The parsed result is copied into the caller's data object, so existing references to it see
	/// the new values.
	/// </summary>
	public IEnumerator DownloadGeoIpData(string url, GeoIpData data, Action successHandler, Action connectionErrorHandler, Action jsonErrorHandler)
	{
		HTTPDownloader downloader = new HTTPDownloader (url);
		
		yield return StartCoroutine (downloader.Download(null, 0.5f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
			connectionErrorHandler.Fire ();
		}
		else
		{
			try
			{
				string jsonString = Encoding.UTF8.GetString(downloader.Bytes);
				GeoIpData geoIpData = GeoIpData.FromJson(jsonString);
				data.Copy(geoIpData);
				successHandler.Fire();
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file");
				jsonErrorHandler.Fire();
			}
		}
	}
	
	/// <summary>
	/// Reports nothing back: on a download or parse error outProperties keeps its old fileCrc,
	/// bundleCrc and version, so the caller must inspect them afterwards.
	/// </summary>
	public IEnumerator DownloadBundlesProperties(string url, AssetBundleProperties outProperties)
	{
		HTTPDownloader downloader = new HTTPDownloader (url);
		
		yield return StartCoroutine (downloader.Download(null, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
		}
		else
		{
			try
			{
				string jsonString = Encoding.UTF8.GetString(downloader.Bytes);
				AssetBundleProperties properties = AssetBundleProperties.FromJson(jsonString);
				outProperties.fileCrc = properties.fileCrc;
				outProperties.bundleCrc = properties.bundleCrc;
				outProperties.version = properties.version;
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file");
			}
		}
	}

	/// <summary>
	/// Copies the network result into outProperties and caches its raw JSON at localFilePath. If
	/// outProperties is still not valid afterwards, it reloads the last cached JSON. Error feedback
	/// fires before that fallback, so a caller can get an error callback yet still end with valid
	/// cached properties.
	/// </summary>
	public IEnumerator DownloadBundlesProperties(string localFilePath, string url, BundlesProperties outProperties, Action connectionErrorFeedback, Action genericErrorFeedback)
	{
		HTTPDownloader downloader = new HTTPDownloader (url);
		
		yield return StartCoroutine (downloader.Download(null, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			// NoInternet goes to connectionErrorFeedback; every other error goes to
			// genericErrorFeedback.
			if(downloader.DownloadError == HTTPDownloader.Error.NoInternet) {
				connectionErrorFeedback.Fire ();
			}
			else {
				genericErrorFeedback.Fire ();
			}
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
		}
		else
		{
			try
			{
				string jsonString = Encoding.UTF8.GetString(downloader.Bytes);
				BundlesProperties properties = BundlesProperties.FromJson(jsonString);
				outProperties.ShallowCopy(properties);
				// The cache is written only after parsing and copying succeed.
				File.WriteAllText(localFilePath, jsonString, Encoding.UTF8);
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file");
			}
		}
		
		// Runs after a network failure, a parse failure, or server data that is not valid. A
		// missing or unreadable cache is logged and leaves outProperties as it is.
		if (!outProperties.IsValid ()) {
			try
			{
				string jsonString = File.ReadAllText(localFilePath, Encoding.UTF8);
				BundlesProperties lastProperties = BundlesProperties.FromJson(jsonString);
				outProperties.ShallowCopy(lastProperties);
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file (fallback)");
			}
		}
	}
	
	/// <summary>
	/// Same pattern as the first DownloadBundlesProperties overload, copying crc and version.
	/// </summary>
	public IEnumerator DownloadZipProperties(string url, AssetZipProperties outProperties)
	{
		HTTPDownloader downloader = new HTTPDownloader (url);
		
		yield return StartCoroutine (downloader.Download(null, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
		}
		else
		{
			try
			{
				string jsonString = Encoding.UTF8.GetString(downloader.Bytes);
				AssetZipProperties properties = AssetZipProperties.FromJson(jsonString);
				outProperties.crc = properties.crc;
				outProperties.version = properties.version;
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file");
			}
		}
	}
	
	/// <summary>
	/// Same download, cache and fallback sequence as the cached DownloadBundlesProperties overload,
	/// applied to ZipProperties.
	/// </summary>
	public IEnumerator DownloadZipsProperties(string localFilePath, string url, ZipProperties outProperties, Action connectionErrorFeedback, Action genericErrorFeedback)
	{
		HTTPDownloader downloader = new HTTPDownloader (url);
		
		yield return StartCoroutine (downloader.Download(null, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
			if(downloader.DownloadError == HTTPDownloader.Error.NoInternet) {
				connectionErrorFeedback.Fire ();
			}
			else {
				genericErrorFeedback.Fire ();
			}
		}
		else
		{
			try
			{
				string jsonString = Encoding.UTF8.GetString(downloader.Bytes);
				ZipProperties properties = ZipProperties.FromJson(jsonString);
				outProperties.ShallowCopy(properties);
				File.WriteAllText(localFilePath, jsonString, Encoding.UTF8);
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file");
			}
		}
		
		if (!outProperties.IsValid ()) {
			try
			{
				string jsonString = File.ReadAllText(localFilePath, Encoding.UTF8);
				ZipProperties lastProperties = ZipProperties.FromJson(jsonString);
				outProperties.ShallowCopy(lastProperties);
			}
			catch
			{
				UnityEngine.Debug.LogWarning("[DownloadManager] Could not parse Json file (fallback)");
			}
		}
	}

	/// <summary>
	/// Streams the response to pathToSave and only logs the outcome, so callers must check the file
	/// themselves.
	/// </summary>
	IEnumerator DownloadToFile(string url, string pathToSave, int bufferSize, Action<float, int, int> progressionFeedback)
	{
		HTTPDownloader downloader = new HTTPDownloader (url, pathToSave, bufferSize);
		
		yield return StartCoroutine (downloader.Download(progressionFeedback, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
		} else {
			UnityEngine.Debug.Log("[DownloadManager] Download OK!");
		}
	}
	
	public IEnumerator DownloadGenericFile(string url, string pathToSave, int bufferSize, Action<float, int, int> progressionFeedback)
	{
		yield return StartCoroutine(DownloadToFile (url, pathToSave, bufferSize, progressionFeedback));
	}
	
	public IEnumerator DownloadBundleToFile(string url, string pathToSave, long crc, Action<float, int, int> progressionFeedback, Action connectionErrorFeedback, Action genericErrorFeedback, Action corruptedFileErrorFeedback)
	{
		// Uses a 262144-byte (256 KiB) buffer.
		HTTPDownloader downloader = new HTTPDownloader (url, pathToSave, 262144);
		
		yield return StartCoroutine (downloader.Download(progressionFeedback, 0.75f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			if(downloader.DownloadError == HTTPDownloader.Error.NoInternet) {
				connectionErrorFeedback.Fire ();				
				UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url + " No interet");
			}
			else {
				genericErrorFeedback.Fire();
				UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url + " error");
			}
		} 
		else if (downloader.Crc != crc) {
			corruptedFileErrorFeedback.Fire ();
			FileHelper.DeleteFile(pathToSave);
			UnityEngine.Debug.LogError ("[DownloadManager] Corrupted File. URL: " + url);
		}
		else {
			UnityEngine.Debug.Log("[DownloadManager] Download OK!");
		}
	}
	
	/// <summary>
	/// Like DownloadBundleToFile, but every download error goes to connectionErrorFeedback, and the
	/// log shows both the computed and the expected CRC.
	/// </summary>
	public IEnumerator DownloadZipToFile(string url, string pathToSave, long crc, Action<float, int, int> progressionFeedback, Action connectionErrorFeedback, Action corruptedFileErrorFeedback)
	{
		HTTPDownloader downloader = new HTTPDownloader (url, pathToSave, 262144);
		
		yield return StartCoroutine (downloader.Download(progressionFeedback, 0.75f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			connectionErrorFeedback.Fire ();
			UnityEngine.Debug.LogWarning ("[DownloadManager] Download error. Could not download " + url);
		} 
		else if (downloader.Crc != crc) {
			corruptedFileErrorFeedback.Fire ();
			FileHelper.DeleteFile(pathToSave);
			UnityEngine.Debug.LogError ("[DownloadManager] Corrupted File. URL: " + url + " CRC: " + downloader.Crc + " CRC2: " + crc);
		}
		else {
			UnityEngine.Debug.Log("[DownloadManager] Download OK!");
		}
	}

	public IEnumerator DownloadContent(string url, string localPath, VideoManager.VideoStatus status, Action<int> sizeResult, string fileExtension = "", bool useSvm = false)
	{
		if (!string.IsNullOrEmpty(fileExtension))
		{
			// Path.GetExtension includes the dot, so fileExtension should too: with ".srt",
			// "v/a.mp4" becomes "v/a.srt" in both URL and local path.
			url = url.Replace(Path.GetExtension(url), fileExtension);
			localPath = FileHelper.ReplaceExtension(localPath, fileExtension);
		}
		
		// When offline, status is marked Empty and the coroutine waits one second before ending.
		if (!PlatformUtils.IsConnected ())
		{
			UnityEngine.Debug.Log("[DownloadManager] No connection available. Please, check the device internet connectivity");
			DownloadContentFailed(url, status);
			yield return new WaitForSeconds(1);
			yield break;
		}

		// An existing file ends the coroutine without touching status.
		if (File.Exists (localPath)) {
			UnityEngine.Debug.Log("[DownloadManager] File: " + localPath + " already downloaded. Skipping download...");
			yield break;
		}
		
		UnityEngine.Debug.Log("[DownloadManager] Starting download: "+ url + "\nFile Path: "+localPath);
		if (SubtitleAndVideoProgress == null) 
		{
			SubtitleAndVideoProgress = new Dictionary<string, DownloadInfo> ();
		}
		// Removes any stale entry from an earlier attempt, so the progress loop waits for a fresh
		// native report instead of old values.
		if (SubtitleAndVideoProgress.ContainsKey(url)) 
		{
			SubtitleAndVideoProgress.Remove (url);
		}
		// In the editor nothing is started and no progress is tracked.
		if (!UnityEngine.Application.isEditor)
		{
			if (_downloadManagerClass == null) 
			{
				_downloadManagerClass = new AndroidJavaClass ("com.syvelix.playkids.download.DownloadManager");
			}
			// useSvm picks the native SVMDownload entry point instead of Download; both take the
			// URL and the local path.
			if (useSvm)
			{
				_downloadManagerClass.CallStatic ("SVMDownload", url, localPath);
			}
			else
			{
				_downloadManagerClass.CallStatic ("Download", url, localPath);
			}
			// Passes the possibly rewritten URL, which must match the key the native side reports
			// progress under.
			yield return StartCoroutine (DownloadContentProgress (url, status, sizeResult));
		}
	}

	/// <summary>
	/// Waits with no time limit for the first native report for this URL, then polls each frame
	/// until the download leaves the 0–99 range.
	/// </summary>
	public IEnumerator DownloadContentProgress(string stringUrl, VideoManager.VideoStatus status, Action<int> sizeResult)
	{
		if (!UnityEngine.Application.isEditor && status != null){
			Stopwatch stopWatch = new Stopwatch ();
			stopWatch.Start ();
			while (!SubtitleAndVideoProgress.ContainsKey(stringUrl))
			{
				yield return null;
			}
			
			// A negative first report means the native download did not start.
			bool downloadStartedSuccessfully = SubtitleAndVideoProgress.ContainsKey(stringUrl) && !(SubtitleAndVideoProgress[stringUrl].Progress < 0);
			if (downloadStartedSuccessfully)
			{
				// Ends at 100, at -1, or when StopAllContentDownloads clears the dictionary;
				// meanwhile status and WagonVideosManager are refreshed every frame.
				while (SubtitleAndVideoProgress.ContainsKey(stringUrl) && SubtitleAndVideoProgress[stringUrl].IsOnProgress())
				{
					if (status != null)
						status.Progress = SubtitleAndVideoProgress[stringUrl].GetProgress();
					if (WagonVideosManager.Instance != null)
						WagonVideosManager.Instance.UpdateStates();
					yield return null;
				}
			
				// An entry cleared by StopAllContentDownloads counts as a failure here.
				if (SubtitleAndVideoProgress.ContainsKey(stringUrl) && !SubtitleAndVideoProgress[stringUrl].IsFailed())
				{
					stopWatch.Stop();
					DownloadContentSuccess(stringUrl, stopWatch.ElapsedMilliseconds, status, sizeResult);
				}
				else
				{
					DownloadContentFailed(stringUrl, status);
				}
			}
			else
			{
				DownloadContentFailed(stringUrl, status);
			}
		}
		// Removes the entry so a later download of the same URL starts clean.
		if (SubtitleAndVideoProgress.ContainsKey(stringUrl)) {
			SubtitleAndVideoProgress.Remove (stringUrl);
		}
	}

	/// <summary>
	/// Reads the dictionary entry, so it must run before DownloadContentProgress removes it.
	/// </summary>
	private void DownloadContentSuccess(string stringUrl, long elapsedMilliseconds, VideoManager.VideoStatus status, Action<int> sizeResult)
	{
		if (status != null) {
			status.State = VideoManager.VideoState.Downloaded;
			status.Progress = SubtitleAndVideoProgress[stringUrl].GetProgress ();
		}
		// The size comes from the first native report, because later reports update only Progress.
		int sizeInBytes = SubtitleAndVideoProgress[stringUrl].SizeInBytes;
		sizeResult.Fire (sizeInBytes);
		if (WagonVideosManager.Instance != null)
			WagonVideosManager.Instance.UpdateStates();
	}

	/// <summary>
	/// Resetting status to Empty makes the content count as not downloaded.
	/// </summary>
	private void DownloadContentFailed(string stringUrl, VideoManager.VideoStatus status)
	{
		UnityEngine.Debug.LogWarning("[DownloadManager] Download failed: " + stringUrl);
		if (status != null) {
			status.State = VideoManager.VideoState.Empty;
		}
		if (WagonVideosManager.Instance != null)
			WagonVideosManager.Instance.UpdateStates();
	}

	public void StopAllContentDownloads()
	{
		UnityEngine.Debug.Log ("[DownloadManager] Stoping content downloads...");
		// Asks the native side to stop, then clears the progress dictionary, so any running
		// DownloadContentProgress loop ends and reports failure.
		if (!UnityEngine.Application.isEditor) {
			if (this._downloadManagerClass == null) {
				this._downloadManagerClass = new AndroidJavaClass ("com.syvelix.playkids.download.DownloadManager");
			}
			this._downloadManagerClass.CallStatic ("StopAllDownloads");
			if (this.SubtitleAndVideoProgress != null && this.SubtitleAndVideoProgress.Count > 0) {
				this.SubtitleAndVideoProgress.Clear ();
			}
		}
	}

	/// <summary>
	/// Native callback with url, progress and sizeInBytes, read as longs and narrowed to int. A
	/// first report for a URL creates an entry with its size; later reports change only Progress.
	/// </summary>
	public void DownloadSubtitleAndVideoProgress(string jsonResponse)
	{
		Dictionary<string, object> jobj = Json.Deserialize (jsonResponse) as Dictionary<string, object>;
		string url = DictionaryUtils.GetString (jobj, "url");
		int progress = (int) DictionaryUtils.GetLong (jobj, "progress");
		int sizeInBytes = (int)DictionaryUtils.GetLong (jobj, "sizeInBytes");
		if (!SubtitleAndVideoProgress.ContainsKey (url)) 
		{
			SubtitleAndVideoProgress.Add(url, new DownloadInfo(progress, sizeInBytes));
		}
		else {
			SubtitleAndVideoProgress [url].Progress = progress;
		}
	}
	
	/// <summary>
	/// Logs a "MainContentJsonAlert" event with the current location code and URL on the first call
	/// only; later calls do nothing.
	/// </summary>
	public void AlertForbidenMainJson(string url)
	{
		if (!characterJsonDownloadFirstAtempt)
		{
			characterJsonDownloadFirstAtempt = true;
			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters.Add("locationCode", LocationProvider.Instance.CurrentContentLocation.LocationCode);
			eventParameters.Add("url", url);
			AnalyticsManager.Instance.LogEvent("MainContentJsonAlert", eventParameters);
		}
	}

	public void OnIOExeception()
	{
		// After an I/O error, storage is switched back to Application.persistentDataPath unless it
		// already points there.
		if (StoragePlugin.ExternalDataPath != Application.persistentDataPath)
		{
			StoragePlugin.SetPath(Application.persistentDataPath);
		}
	}
}
