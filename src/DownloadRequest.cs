/*
 * Downloads one URL to a local path as an AssetRequest, running coroutines on
 * AssetRequestManager's instance. Execute sets CurrentState to Executing, then
 * DownloadAndWriteFile sets it to Successful or Failed and fires OnSuccess or OnFailure.
 * OnFinished then fires with the request itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class DownloadRequest : AssetRequest
{
	public Action OnSuccess;
	public Action<float, int, int> ProgressionFeedback;
	private string _url;

	private string Tag {
		get {
			return "[DownloadRequest] ";
		}
	}

	public DownloadRequest(string localPath, string url, Action onSuccess = null, Action onFailure = null)
	{
		this._localPath = localPath;
		this._url = url;
		this.OnSuccess += onSuccess;
		this.OnFailure += onFailure;
	}

	public override IEnumerator Execute()
	{
		CurrentState = State.Executing;
		yield return AssetRequestManager.Instance.StartCoroutine(DownloadAndWriteFile(this._url, this._localPath));
	}

	public IEnumerator DownloadAndWriteFile(string url, string localFilePath, Action onSuccess = null, Action onFailure = null)
	{
		HTTPDownloader downloader = new HTTPDownloader (url, localFilePath, 4096);
		
		yield return AssetRequestManager.Instance.StartCoroutine (downloader.Download(null, 1f));
		
		if (downloader.DownloadState == HTTPDownloader.State.Error) {
			UnityEngine.Debug.LogWarning (Tag + "Download error. Could not download: " + url);
			CurrentState = State.Failed;
			OnFailure.Fire();
		} else {
			CurrentState = State.Successful;
			OnSuccess.Fire();
		}
		// Fires after either outcome, so whoever runs the request learns it has ended.
		OnFinished.Fire (this);
	}
}
