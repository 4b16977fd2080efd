/*
 * Singleton component that builds the server URL for the current host and platform, downloads the
 * zip properties file until it holds a resource path, and then creates a ResourceZipManager for
 * the learn-to-draw zip under that path. SetupZip depends on the base URL built in Awake. The
 * created manager is reachable through LearnToDrawResource once SetupZip finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Syvelix.BravaVo;
using MiniJSON;

public class ZipManager : MonoBehaviour
{
	public const string Product = "bravavo";
	private const string LearnToDrawResourceZipName = "_learn_to_draw_";
	private const string ZipExtension = ".zip";
	private const string ZipPropertiesFileName = "ZipsProperties.json";
	private const string ZipPropertiesFolder = "ZipsProperties";

	private const string StageHost = "http://stage.assets.example/";
	public string _productionHost = "http://assets.example/";
	private const string StageFolder = "bravavo_unity_homolog/zips/";
	private const string ProductionFolder = "bravavo_unity/zips/";
	private const string PlatformFolder = "android/";

	public bool _disableZips;

	private string Host
	{
		get { return _useStageHost ? StageHost : _productionHost; }
	}

	private string ProductFolder
	{
		get { return _useStageHost ? StageFolder : ProductionFolder; }
	}

	private string _mainUrl;
	public bool _useStageHost;
	public ResourceZipManager _prefabResourceBundle;

	private ResourceZipManager _learnToDrawResource;

	public ResourceZipManager LearnToDrawResource
	{
		get
		{
			return _learnToDrawResource;
		}
	}

	public System.Action NotifyInternetError;

	private static ZipManager _instance;

	public static ZipManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (ZipManager)FindObjectOfType(typeof(ZipManager));
			}

			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);

		// The base URL is built only once, here, so changing the stage flag or the production host
		// after Awake does not change any URL.
		_mainUrl = Host + ProductFolder + PlatformFolder;

	}

	public IEnumerator SetupZip(Action connectionErrorFeedback, Action genericErrorFeedback)
	{
		var properties = new ZipProperties();
		yield return StartCoroutine(TryToDownloadZipProperties(properties, connectionErrorFeedback, genericErrorFeedback));

		// The path read from the properties is used both as the folder name in the zip URL and as
		// the downloader's version string.
		SetupLearnToDrawResourceBundles(_mainUrl, properties.learntodrawresources.path);
	}


	public static void RemoveZipPropertiesFolder()
	{
		var zipPropertiesFolder = StoragePlugin.InternalDataPath + "/" + ZipPropertiesFolder;

		if (Directory.Exists(zipPropertiesFolder))
		{
			Directory.Delete(zipPropertiesFolder, true);
		}
	}

	private IEnumerator TryToDownloadZipProperties(ZipProperties properties, Action connectionErrorFeedback, Action genericErrorFeedback)
	{
		// With zips disabled, the properties stay empty, and SetupZip still builds the zip URL
		// with an empty path segment.
		if (!_disableZips)
		{
			var zipPropertiesUrl = _mainUrl + "2.8.1.unity5.0.2/" + Product + "ZipsProperties.json";
			var localZipPropertiesFolder = StoragePlugin.InternalDataPath + "/" + ZipPropertiesFolder;
			var localZipPropertiesFilePath = localZipPropertiesFolder + "/" + Product + "ZipsProperties.json";

			if (!Directory.Exists(localZipPropertiesFolder))
			{
				Directory.CreateDirectory(localZipPropertiesFolder);
			}

			var attempts = 0;
			// There is no attempt limit. The loop keeps fetching until the properties hold a
			// non-empty path, and fires NotifyInternetError after each invalid result.
			while (!properties.IsValid())
			{
				yield return StartCoroutine(DownloadManager.Instance.DownloadZipsProperties(localZipPropertiesFilePath, zipPropertiesUrl, properties, connectionErrorFeedback, genericErrorFeedback));
				if (!properties.IsValid())
				{
					InternetError();
				}
				if (attempts > 0)
				{
					// The pause follows the download. Attempt 0 never waits, and later attempts
					// wait 2, 4, 6 and 8 seconds, then at most 10 seconds.
					yield return new WaitForSeconds(2 * (attempts <= 5 ? attempts : 5));
				}
				attempts++;
			}

		}

	}

	private void SetupLearnToDrawResourceBundles(string mainUrl, string version)
	{
		string language = LocationProvider.Instance.CurrentContentLocation.LocationLanguage;
		// Any language other than Portuguese falls back to English, so only two zip variants are
		// ever requested.
		if (!language.Equals(Language.Portuguese.ToString()))
		{
			language = Language.English.ToString();
		}


		// Example: English with the path "3" gives base URL + "3/" + Product +
		// "_learn_to_draw_English.zip".
		var zipFileName = Product + LearnToDrawResourceZipName + language + ZipExtension;
		var zipFileUrl = mainUrl + version + "/" + zipFileName;
		_learnToDrawResource = Instantiate(_prefabResourceBundle.gameObject).GetComponent<ResourceZipManager>();
		_learnToDrawResource.SetupZip(zipFileUrl, version);
	}

	public void UnloadResourceBundles()
	{
		if (_learnToDrawResource != null)
			_learnToDrawResource.Unload();
	}

	private void InternetError()
	{
		NotifyInternetError.Fire();
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

}
