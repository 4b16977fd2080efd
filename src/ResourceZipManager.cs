/*
 * Wraps one zip downloader as a Unity component and turns its callbacks into the component's own
 * notifications. SetupZip must run before Load, since every other member does nothing or returns
 * false while no downloader exists. Load starts the download coroutine on this component, and the
 * busy flag it sets is cleared by whichever terminal callback arrives. Internet, corrupted-file
 * and success results report through NotifyDownloadFinished, while the low-memory callback reports
 * through NotifyExtractError.
 */
using System;
using UnityEngine;

public class ResourceZipManager : MonoBehaviour
{
	private string _zipURL;
	/// <summary>
	/// Keeps Load from starting a second download coroutine while one is running.
	/// </summary>
	private bool _executingDownloading;
	private Syvelix.BravaVo.ZipDownloader _downloader;

	public System.Action NotifyJsonDownloaded;
	public Action<float, int, int> NotifyDownloadProgress;
	public Action<bool> NotifyDownloadFinished;
	public Action NotifyExtractError;

	public bool ExecutingDownloading
	{
		get
		{
			return _executingDownloading;
		}
	}

	public bool Downloaded
	{
		get
		{
			return _downloader != null && _downloader.Downloaded;
		}
	}


	public void SetupZip(string zipURL, string version)
	{
		_zipURL = zipURL;
		// Each call creates a new downloader, and handlers attached to an earlier one stay
		// attached to it.
		_downloader = new Syvelix.BravaVo.ZipDownloader(this, _zipURL, version, false, false, false);

		if (_downloader != null)
		{
			_downloader.NotifyInternetError += InternetError;
			_downloader.NotifyCorruptedFileError += CorruptedFileError;
			_downloader.NotifyLowMemoryError += LowMemoryError;
			_downloader.NotifyProgress += SetProgress;
			_downloader.NotifyJsonDownloaded += PropertiesDownloaded;
			_downloader.NotifySuccess += DownloadSuccessful;
		}
	}

	public void Load()
	{
		if (_downloader != null && !_downloader.Downloaded && !_executingDownloading)
		{
			_executingDownloading = true;
			this.StartCoroutine(_downloader.Download());
		}
	}

	public void Unload()
	{
		if (_downloader != null)
		{
			_downloader.Unload();
		}
	}

	public bool IsReady()
	{
		// Unlike Downloaded, this also requires that no download is in progress.
		return _downloader != null && !_executingDownloading && _downloader.Downloaded;
	}

	public bool HasCache()
	{
		return _downloader != null && _downloader.HasCache ();
	}

	public bool HasNewVersion()
	{
		return _downloader != null && _downloader.HasNewVersion();
	}

	private void InternetError()
	{
		_executingDownloading = false;

		if (NotifyDownloadFinished != null)
		{
			NotifyDownloadFinished(false);
		}
	}

	private void CorruptedFileError()
	{
		_executingDownloading = false;

		if (NotifyDownloadFinished != null)
		{
			NotifyDownloadFinished(false);
		}
	}

	private void LowMemoryError()
	{
		_executingDownloading = false;
		if (NotifyExtractError != null)
		{
			NotifyExtractError();
		}
	}
	private void DownloadSuccessful()
	{
		_executingDownloading = false;

		if (NotifyDownloadFinished != null)
		{
			NotifyDownloadFinished(true);
		}
	}

	private void SetProgress(float progress, int bytesRead, int totalBytes)
	{
		if (NotifyDownloadProgress != null)
		{
			NotifyDownloadProgress(progress, bytesRead, totalBytes);
		}
	}

	private void PropertiesDownloaded()
	{
		NotifyJsonDownloaded.Fire();
	}
}
