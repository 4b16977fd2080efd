/*
 * Downloads and tracks the asset bundles the app needs, selected per device through
 * Syvelix.BravaVo.PortabilityConstraints. BundlesManager is a scene-surviving singleton. Its Awake
 * builds the base URL once and clears stale caches. Its SetupBundles coroutine then downloads a
 * BundlesProperties JSON, retrying until it holds entries, and from it creates three
 * ResourceBundleManager clones, one BundleDownloader per matching scene, and a content downloader.
 * Callers must let SetupBundles finish before using the category queries, IsContentBundleReady or
 * the download coroutines, because the managers and downloaders they use are null until then. The
 * rest of the file holds a config path constant, a ScriptableObject with two CRC values, and the
 * per-resource manager that wraps one downloader and turns its callbacks into a busy flag.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using CompressionType = Syvelix.BravaVo.PortabilityConstraints.TextureCompression;

/// <summary>
/// BundlesManager is responsible to manage bundles in a Unity based app.
/// </summary>
public class BundlesManager : MonoBehaviour {
	//members
	public const string Product = "bravavo";
	/// <summary>
	/// Used only as the tail of the content bundle file name built in SetupBundles.
	/// </summary>
	private const string MainBundleName = "Bundle";
	private const string LocalizedAudioBundleName = "LocalizedAudio";
	/// <summary>
	/// Resource bundle names are prefixed with Product and followed by compression, resolution and
	/// BundleExtension, e.g. "bravavo" + "_animalsgameresource" + "_etc" + resolution suffix +
	/// ".unity3d".
	/// </summary>
	public const string AnimalsResourceBundleName = "_animalsgameresource";
	public const string ColoringBookResourceBundleName = "_coloringbookgameresource";
	public const string PuzzlesResourceBundleName = "_puzzlesgameresource";
	public const string BundleExtension = ".unity3d";
	public const string JsonExtension = ".json";
	/// <summary>
	/// Combined as Product + this + compression suffix + resolution suffix + JsonExtension to name
	/// the properties file both on the server and on disk.
	/// </summary>
	private const string BundlesPropertiesFileName = "BundlesProperties";
	/// <summary>
	/// Inserted between the content bundle's path and its file name.
	/// </summary>
	public const string BannersFolder = "banners/";

	/// <summary>
	/// Subfolder of StoragePlugin.InternalDataPath where the downloaded properties file is stored;
	/// RemoveBundlesPropertiesFolder deletes it recursively.
	/// </summary>
	private const string BundlesPropertiesFolder = "BundlesProperties";

	//Bundles version - 2 digits: main.sub. 2.2 -> 20200
	public int _versionThreshold;
	/// <summary>
	/// Compared against the version code stored at the previous launch; if that stored code is
	/// lower, only the cached properties folder is deleted.
	/// </summary>
	public int _bundlesPropertiesVersionThreshold;
	/// <summary>
	/// PlayerPrefs key holding the version code written at the end of VerifyCacheCleanUp.
	/// </summary>
	private const string LastVersionCodeKey = "LastVersionCodeKey";

	private const string StageHost = "https://assets.stage.example/";
	/// <summary>
	/// Set once in Awake from Host, BundlesFolder and PlatformFolder; every bundle URL starts with
	/// it.
	/// </summary>
	private string _mainUrl;
	public string _productionHost = "https://assets.cdn.example/";

	private const string StageFolder = "bravavo_unity_homolog/bundles/";
	private const string ProductionFolder = "bravavo_unity/bundles/";
	private const string PlatformFolder = "android/";
	/// <summary>
	/// Read only through Host and BundlesFolder when Awake builds _mainUrl, so changing it later
	/// has no effect on URLs.
	/// </summary>
	public bool _useStageHost = false;

	/// <summary>
	/// Prefab cloned once per resource bundle; each clone gets its own ResourceBundleManager and
	/// downloader.
	/// </summary>
	public ResourceBundleManager _prefabResourceBundle;

	//Downloaders
	private Dictionary<string, Syvelix.BravaVo.BundleDownloader> _downloaders = 
		new Dictionary<string, Syvelix.BravaVo.BundleDownloader>();

	private ResourceBundleManager _animalsResource;
	private ResourceBundleManager _coloringBookResource;
	private ResourceBundleManager _puzzlesResource;
	private Syvelix.BravaVo.BundleDownloader _contentDownloader;

	//Actions
	public Action NotifyInternetError;
	/// <summary>
	/// Error and progress actions for listeners; only InternetError and GenericDownloadError are
	/// handed on, as callbacks to DownloadBundlesProperties.
	/// </summary>
	public Action NotifyCorruptedFileError;
	public Action NotifyGenericDownloadError;
	public Action<float, int, int> NotifyProgress;
	public Action NotifyMainJsonDownloaded;
	public Action HideError;

	private BundlesProperties _properties;
	public bool UseStageHost {
		get {
			return _useStageHost;
		}
	}


	private string Host {
		get { return UseStageHost ? StageHost : _productionHost; }
	}

	private string BundlesFolder {
		get { return UseStageHost ? StageFolder : ProductionFolder; }
	}

	public ResourceBundleManager AnimalsResource {
		get {
			return _animalsResource;
		}
	}

	public ResourceBundleManager ColoringBookResource {
		get {
			return _coloringBookResource;
		}
	}

	public ResourceBundleManager PuzzlesResource {
		get {
			return _puzzlesResource;
		}
	}

	public static BundlesManager Instance
	{
		get
		{
			// Lazy lookup for callers that run before Awake; Awake then assigns the instance
			// directly.
			if (_instance == null)
	    	{
				_instance = FindObjectOfType(typeof(BundlesManager)) as BundlesManager;
			}
            return _instance;
        }
    }
	
	void OnApplicationQuit() {}
	private static BundlesManager _instance;
	
	void Awake() {
		// Overwrites any instance found earlier, so the most recently awakened manager becomes the
		// singleton.
		_instance = this;
		
		// Keeps the manager and its downloaders alive across scene loads.
		DontDestroyOnLoad(this);
		// The base URL is the chosen host, then the stage or production folder, then "android/".
		_mainUrl = Host + BundlesFolder + PlatformFolder;
		// Runs before any bundle is set up, so a cache cleared here forces the later downloads to
		// fetch fresh bundles.
		VerifyCacheCleanUp();
	}

	/// <summary>
	/// Before SetupBundles has run, the three resource properties are null and these cases throw
	/// NullReferenceException. LearnToDraw is read from ZipManager, whose absence counts as not
	/// ready. Categories not listed report ready.
	/// </summary>
	public bool IsResourcesBundleReady(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            return AnimalsResource.IsReady();
        case SceneData.SceneCategory.ColoringBookGame:
            return ColoringBookResource.IsReady();
        case SceneData.SceneCategory.PuzzlesGame:
            return PuzzlesResource.IsReady();
        case SceneData.SceneCategory.LearnToDrawGame:
            return ZipManager.Instance != null && ZipManager.Instance.LearnToDrawResource.IsReady();
        default:
        	return true;
        }
	}

	/// <summary>
	/// Returns null for LearnToDraw and every other category without a resource bundle; use
	/// GetResourceZipManager for LearnToDraw.
	/// </summary>
	public ResourceBundleManager GetResourceBundleManager(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            return AnimalsResource;

        case SceneData.SceneCategory.ColoringBookGame:
            return ColoringBookResource;

        case SceneData.SceneCategory.PuzzlesGame:
            return PuzzlesResource;

        default:
        	return null;
        }
	}

	/// <summary>
	/// Categories without a resource bundle or zip are ignored; LearnToDraw assumes
	/// ZipManager.Instance exists.
	/// </summary>
	public void Load(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            AnimalsResource.Load();
            break;

        case SceneData.SceneCategory.ColoringBookGame:
            ColoringBookResource.Load();
            break;

        case SceneData.SceneCategory.PuzzlesGame:
            PuzzlesResource.Load();
            break;

        case SceneData.SceneCategory.LearnToDrawGame:
        	ZipManager.Instance.LearnToDrawResource.Load();
        	break;
        }
	}

	public ResourceZipManager GetResourceZipManager(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.LearnToDrawGame:
        	return ZipManager.Instance == null ? null : ZipManager.Instance.LearnToDrawResource;

        default:
        	return null;
        }
	}


	/// <summary>
	/// Unlisted categories report a cache as present, so callers do not wait on a download for
	/// them.
	/// </summary>
	public bool HasCache(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            return AnimalsResource.HasCache();
        case SceneData.SceneCategory.ColoringBookGame:
            return ColoringBookResource.HasCache();
        case SceneData.SceneCategory.PuzzlesGame:
            return PuzzlesResource.HasCache();
        case SceneData.SceneCategory.LearnToDrawGame:
            return ZipManager.Instance != null && ZipManager.Instance.LearnToDrawResource.HasCache();
        default:
        	return true;
        }
	}

	public bool WorldHasNewVersion(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            return AnimalsResource.HasNewVersion();
        case SceneData.SceneCategory.ColoringBookGame:
            return ColoringBookResource.HasNewVersion();
        case SceneData.SceneCategory.PuzzlesGame:
            return PuzzlesResource.HasNewVersion();
        case SceneData.SceneCategory.LearnToDrawGame:
            return ZipManager.Instance != null && ZipManager.Instance.LearnToDrawResource.HasNewVersion();
        default:
        	return false;
        }
	}

	/// <summary>
	/// For categories without a resource manager, a download counts as running while the scene
	/// bundle is not ready. Embedded scenes are always ready, so they report false.
	/// </summary>
	public bool ExecutingDownload(SceneData.SceneCategory category) {
        switch(category) {
        case SceneData.SceneCategory.AnimalsGame:
            return AnimalsResource.ExecutingDownloading;
        case SceneData.SceneCategory.ColoringBookGame:
            return ColoringBookResource.ExecutingDownloading;
        case SceneData.SceneCategory.PuzzlesGame:
            return PuzzlesResource.ExecutingDownloading;
        case SceneData.SceneCategory.LearnToDrawGame:
            return ZipManager.Instance != null && ZipManager.Instance.LearnToDrawResource.ExecutingDownloading;
        default:
        	return !IsSceneBundleReady(category);
        }
	}


	/*
	 * Force the deletion of the cached bundles propertie files.
	 */
	public static void RemoveBundlesPropertiesFolder() {

		// Same folder that TryToDownloadBundlesProperties writes into; deleting it makes the next
		// setup download the properties again.
		var localBundlesPropertiesFolder = StoragePlugin.InternalDataPath + "/" + BundlesPropertiesFolder;
		if (Directory.Exists(localBundlesPropertiesFolder))
		{
			Directory.Delete(localBundlesPropertiesFolder, true);
		}
	}

	void VerifyCacheCleanUp()
	{
		// Current version code; it is stored at the end so the next launch compares against it.
		int versionCode = Syvelix.BravaVo.PlatformUtils.GetVersionCode();

		//get last version code
		int lastVersionCode = PlayerPrefs.GetInt(LastVersionCodeKey);

		// Non-short-circuit | evaluates all three checks even when the first is already true.
		var heuristicChanged = Syvelix.BravaVo.PortabilityConstraints.isHeuristicChangedV1() |
						 Syvelix.BravaVo.PortabilityConstraints.isHeuristicChangedV2() |
						 Syvelix.BravaVo.PortabilityConstraints.isHeuristicChangedV3();

		// SE o ultimo codigo for menor que o threshold de alteracao dos propertiesBundles.
		if (lastVersionCode < _bundlesPropertiesVersionThreshold)
		{
			// Example with a threshold of 20200: a device last run at 20100 loses its cached
			// properties, while one last run at 20200 keeps them. A missing key reads as 0 in
			// Unity's PlayerPrefs, so a first launch is below any positive threshold.
			RemoveBundlesPropertiesFolder();
		}

		//checa se ultima versao isntalada eh menor que o threshold de limpeza de cache
		//caso seja, o cache é apagado e o bundle é forçado a recarregar
		if (lastVersionCode < _versionThreshold || heuristicChanged)
		{
			Debug.Log(string.Format("[Bundles Manager] cleaning cache v{0} -> {1}", lastVersionCode, _versionThreshold));
			// Clears Unity's whole asset bundle cache and then the properties folder, so bundles
			// and their metadata are fetched again together.
			Caching.CleanCache();
            RemoveBundlesPropertiesFolder();
		} else {
			Debug.Log(string.Format("[Bundles Manager] no need to clean cache v{0} -> {1}", lastVersionCode, _versionThreshold));
		}

		//atualiza ultimo valor do codigo de versao
		PlayerPrefs.SetInt(LastVersionCodeKey, versionCode);
		// Written even when nothing was cleaned, so the threshold checks apply only to the first
		// launch after an update.
		PlayerPrefs.Save();

	}


	private IEnumerator TryToDownloadBundlesProperties(BundlesProperties properties)
	{

		//Debug
		System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
		// The properties file is chosen per device through these suffixes, so devices with
		// different texture compression read different JSON files.
		string compressionSuffix = Syvelix.BravaVo.PortabilityConstraints.GetTextureCompressionSuffix();
		string resolutionSuffix = Syvelix.BravaVo.PortabilityConstraints.GetBundleResolutionSuffix();
		var bundlesPropertiesFileName = Product + BundlesPropertiesFileName + compressionSuffix + resolutionSuffix + JsonExtension;
		// BundlesManagerConfig.Path is a folder segment between the base URL and the file name.
		var bundlesPropertiesUrl = _mainUrl + BundlesManagerConfig.Path + "/" + bundlesPropertiesFileName;

		var localBundlesPropertiesFolder = StoragePlugin.InternalDataPath + "/" + BundlesPropertiesFolder;
		var localBundlesPropertiesFilePath = localBundlesPropertiesFolder + "/" + bundlesPropertiesFileName;


		/* cria as pastas caso n existam */
		if (!Directory.Exists(localBundlesPropertiesFolder)) {
			// Created up front so the download can write the local copy into an existing folder.
			Directory.CreateDirectory(localBundlesPropertiesFolder);
		}
		int attempts = 0; 
		// No attempt limit: the coroutine, and SetupBundles waiting on it, does not end until the
		// properties hold at least one entry.
		while (!properties.IsValid())
		{ 
			//Debug
			stopWatch.Start();
			/* checa a existencia do arquivo BundlesProperties dentro da pasta correta, caso n exista tenta baixa-lo */
			yield return StartCoroutine(DownloadManager.Instance.DownloadBundlesProperties(localBundlesPropertiesFilePath,
			                                            bundlesPropertiesUrl, properties, InternetError, GenericDownloadError));

			//Debug
			stopWatch.Stop();
			Debug.Log(string.Format("[BundlesManager] DownloadBundlesProperties: {0} ms", stopWatch.ElapsedMilliseconds));

			if(!properties.IsValid()) {
				Debug.Log("[BundlesManager] Invalid BundlesProperties");
			}

			// The first attempt is retried at once. Later waits are 2 × min(attempts, 5) seconds:
			// attempts 1, 2, 3 wait 2, 4, 6 s, and attempt 5 onward waits 10 s.
			if (attempts > 0) 
			{
				// Retry Strategy: 2s 4s 6s 8s 10s...
				yield return new WaitForSeconds (2 * (attempts <= 5 ? attempts : 5));
			}
			attempts++;

		}
	}


	public IEnumerator SetupBundles() {
		// A fresh instance each call; DownloadBundlesProperties fills it in place.
		_properties = new BundlesProperties();

		yield return StartCoroutine(TryToDownloadBundlesProperties(_properties));

		// These index fixed keys of the properties, so a missing resource key throws
		// KeyNotFoundException and stops setup here.
		SetupAnimalsResourceBundles(_mainUrl, _properties);
		SetupColoringBookResourceBundles(_mainUrl, _properties);
		SetupPuzzlesResourceBundles(_mainUrl, _properties);
		/* Itera sobre todas as cenas e seta seus downloaders */
		string standardSuffix = GetPathSufix();
		// Property keys are matched to scenes; a key with no matching scene gets no downloader.
		foreach (var key in _properties.Bundles.Keys) {
			var scenesList = SceneManager.Instance.ScenesList.SceneData;

			/* Itera sobre todas as cenas que possuem bundle */
			foreach (var scene in scenesList) {
				// Keys must be lowercase to match, since only the scene name is lowered. Scenes
				// with an empty BundleName are skipped.
				if(!string.IsNullOrEmpty(scene.BundleName) && String.Equals(key, scene.Name.ToLower())) {
					// Only World scenes count as embedded and use the world-specific compression
					// and resolution suffixes.
					bool embeddedBundle = UseEmbeddedBundle(scene.Category);
					string finalSuffix;
					if(embeddedBundle) {
						finalSuffix = GetPathSufix(embeddedBundle);
					} else {
						finalSuffix = standardSuffix;
						// On ATC devices the VideoWagon bundle uses a fixed "_atc_normal.unity3d"
						// suffix. The size and CRC fields of the "videowagonclassic" entry are
						// overwritten to match that file, and the indexing throws if that key is
						// absent.
						if(scene.Category == SceneData.SceneCategory.VideoWagon) {
							if(Syvelix.BravaVo.PortabilityConstraints.GetTextureCompression() == CompressionType.ATC) {
								//Isso tem que ficar aqui pois a forma de ler o json é porque só é lido o json do bundle da cidade e n do do resource svw
								_properties.Bundles["videowagonclassic"].fileSize = 483536;
								_properties.Bundles["videowagonclassic"].bundleCrc = 614010643;
								_properties.Bundles["videowagonclassic"].fileCrc = 3695699983;
								finalSuffix = "_atc_normal"+BundleExtension;
							}
						}
					}

					var bundleInformation = _properties.Bundles[key];
					var sceneName = scene.Name;
					// E.g. path "p" and BundleName "Farm" give _mainUrl + "p/bravavoFarm" +
					// suffix.
					var url = _mainUrl + bundleInformation.path + "/" + Product + scene.BundleName + finalSuffix;
					// Only World scenes ask the downloader to show the data-use dialog.
					var showDataUseDialog = scene.Category == SceneData.SceneCategory.World;
					// Stored under the scene's original-case name, which IsSceneBundleReady later
					// looks up through SkinManager.
					_downloaders[sceneName] = new Syvelix.BravaVo.BundleDownloader(this, url, bundleInformation,
				                                                       true, true, showDataUseDialog,
					                                                   embeddedBundle);

					// Only the first scene matching a key gets a downloader.
					break;
				}
			}
		}

		var locationGroup = LocationProvider.Instance.CurrentContentLocation.LocationGroup;
		//se o bundle de content nao existe carrega o de onlyus
		BundleInformation contentBundleInformation = null;
		// E.g. a location group "BR" gives the key "contentbr"; when absent the "contentus" entry
		// is used, and if that is also missing the indexer throws.
		string contentBundleKey = "content" + locationGroup.ToLower();

		if(_properties.Bundles.ContainsKey(contentBundleKey)) {
			contentBundleInformation = _properties.Bundles[contentBundleKey];
		} else {
			contentBundleInformation = _properties.Bundles["contentus"];
		}

		// Uses the device's standard suffix, never the embedded one, even for the fallback entry.
		string contentBundleFileName = Product + ContentTextureManager.GetContentSceneName(locationGroup) + MainBundleName + standardSuffix;
		var contentBundleUrl = _mainUrl + contentBundleInformation.path + "/" + BannersFolder + contentBundleFileName;
		_contentDownloader = new Syvelix.BravaVo.BundleDownloader(this, contentBundleUrl, contentBundleInformation, true, true, false, false);

	}

	bool UseEmbeddedBundle(SceneData.SceneCategory category) {
		// Only World counts as embedded here, while IsEmbeddedScene lists many more categories.
		return category == SceneData.SceneCategory.World;
	}

	/// <summary>
	/// Embedded bundles use the world-specific suffixes; all others use the general texture and
	/// resolution suffixes. Both end with BundleExtension.
	/// </summary>
	string GetPathSufix(bool embeddedBundle = false) {
		string compressionSuffix;
		string resolutionSuffix;
		if(embeddedBundle) {
			compressionSuffix = Syvelix.BravaVo.PortabilityConstraints.GetWorldClassicBundleTextureCompressionSuffix();
			resolutionSuffix = Syvelix.BravaVo.PortabilityConstraints.GetWorldClassicBundleResolutionSuffix();
		} else {
			compressionSuffix =	Syvelix.BravaVo.PortabilityConstraints.GetTextureCompressionSuffix();
			resolutionSuffix = Syvelix.BravaVo.PortabilityConstraints.GetBundleResolutionSuffix();
		}
		//Para todas as outras cenas use o etc + resolution prefix
		return compressionSuffix + resolutionSuffix + BundleExtension;
	}

	public IEnumerator DownloadInitialBundles()
	{
		// Only the content bundle counts as initial; scene and resource bundles load on demand.
		yield return StartCoroutine(DownloadContentBundle());
	}

	void OnDestroy()
	{
		// Stops the properties retry loop and any downloads started through this component.
		StopAllCoroutines();
	}

	void SetupAnimalsResourceBundles(string mainUrl, BundlesProperties bundlesProperties)
	{
		var animalsResourceInformation = bundlesProperties.Bundles["animalsgameresource"];

		// Always ETC here, whatever the device's texture compression, with only the resolution
		// varying.
		string compressionSuffix = "_etc";
		string etcSuffix = compressionSuffix + Syvelix.BravaVo.PortabilityConstraints.GetBundleResolutionSuffix();
		var animalsResourceBundleName = Product + AnimalsResourceBundleName + etcSuffix + BundleExtension;
		var animalsResourceBundleURL = mainUrl + animalsResourceInformation.path + "/resources/" +
		                               animalsResourceBundleName;

		// A new clone for each setup call; a second SetupBundles would leave the previous clones
		// alive.
		_animalsResource = Instantiate(_prefabResourceBundle.gameObject).GetComponent<ResourceBundleManager>();
		_animalsResource.SetupBundle(animalsResourceBundleURL, "AnimalsBundle", animalsResourceInformation);
	}

	void SetupColoringBookResourceBundles(string mainUrl, BundlesProperties bundlesProperties)
	{
		var coloringBookResourceInformation = bundlesProperties.Bundles["coloringbookgameresource"];

		// The coloring book bundle uses a fixed "_a8" compression suffix.
		string compressionSuffix = "_a8";
		string bundleSuffix = compressionSuffix + Syvelix.BravaVo.PortabilityConstraints.GetBundleResolutionSuffix();

		var coloringBookResourceBundleName = Product + ColoringBookResourceBundleName + bundleSuffix +
		                                     BundleExtension;

		var coloringBookResourceBundleURL = mainUrl + coloringBookResourceInformation.path +
		                                    "/resources/" + coloringBookResourceBundleName;

		Debug.Log("setting up coloring book resources "+coloringBookResourceBundleURL);
		_coloringBookResource = Instantiate(_prefabResourceBundle.gameObject).GetComponent<ResourceBundleManager>();
		_coloringBookResource.SetupBundle(coloringBookResourceBundleURL, "ColoringBookBundle", coloringBookResourceInformation);
	}

	void SetupPuzzlesResourceBundles(string mainUrl, BundlesProperties bundlesProperties)
	{
		var puzzlesResourceInformation = bundlesProperties.Bundles["puzzlesgameresource"];
		// Unlike the other two resource bundles, puzzles follow the device's texture compression.
		var bundleSuffix = Syvelix.BravaVo.PortabilityConstraints.GetTextureCompressionSuffix() + Syvelix.BravaVo.PortabilityConstraints.GetBundleResolutionSuffix();
		var puzzlesResourceBundleName = Product + PuzzlesResourceBundleName + bundleSuffix +
		                                     BundleExtension;

		var puzzlesResourceBundleURL = mainUrl + puzzlesResourceInformation.path +
		                                    "/resources/" + puzzlesResourceBundleName;

		Debug.Log("setting up puzzles resources "+puzzlesResourceBundleURL);
		_puzzlesResource = Instantiate(_prefabResourceBundle.gameObject).GetComponent<ResourceBundleManager>();
		_puzzlesResource.SetupBundle(puzzlesResourceBundleURL, "PuzzlesBundle", puzzlesResourceInformation);
	}

	public void UnloadResourceBundles()
	{
		// Null checks let this run before SetupBundles.
		if(AnimalsResource != null)
			AnimalsResource.Unload();

		if(ColoringBookResource != null)
			ColoringBookResource.Unload();

		if(PuzzlesResource != null)
			PuzzlesResource.Unload();
	}

	public bool IsSceneBundleReady(SceneData.SceneCategory scene)
	{
		// Embedded categories report ready without a downloader. Others need the skin's scene name
		// to have a downloader whose bundle is ready.
		if(IsEmbeddedScene(scene)) return true;

		var sceneName = SkinManager.Instance.GetSceneName(scene);

		return _downloaders.ContainsKey(sceneName) && _downloaders[sceneName].IsReady();
	}

	/// <summary>
	/// Scenes treated as always available, so IsSceneBundleReady does not consult a downloader for
	/// them.
	/// </summary>
	bool IsEmbeddedScene(SceneData.SceneCategory scene) {
		switch(scene) {
		case SceneData.SceneCategory.World:
		case SceneData.SceneCategory.Playground:
		case SceneData.SceneCategory.VideoWagon:
		case SceneData.SceneCategory.AnimalsGame:
		case SceneData.SceneCategory.ColoringBookGame:
		case SceneData.SceneCategory.ConnectDotsGame:
		case SceneData.SceneCategory.LearnToDrawGame:
		case SceneData.SceneCategory.MagicPianoGame:
		case SceneData.SceneCategory.MemoryGame:
		case SceneData.SceneCategory.PuzzlesGame:
		case SceneData.SceneCategory.ShadowsGame:
		case SceneData.SceneCategory.VideoGroupWagon:
		case SceneData.SceneCategory.Lullaby:
			return true;
		default:
			return false;
		}
	}


	/// <summary>
	/// Check if the Content bundle is ready.
	/// </summary>
	/// <returns>True if the bundle is ready.</returns>
	public bool IsContentBundleReady()
	{
		// _contentDownloader is created at the end of SetupBundles; calling this earlier throws
		// NullReferenceException.
		return _contentDownloader.IsReady();
	}

	IEnumerator LogAndDownload(Syvelix.BravaVo.BundleDownloader bundleDownloader) {
		// Logs the queue event before starting the download, so each logged event has a download
		// behind it.
		bundleDownloader.LogQueueEvent();
		yield return StartCoroutine(bundleDownloader.Download());
	}

	public IEnumerator DownloadContentBundle()
	{
		yield return StartCoroutine(_contentDownloader.Download());
		// Runs once the download coroutine finishes, without checking IsContentBundleReady, and
		// loads the content scene for the current location group.
		Application.LoadLevelAdditiveAsync(ContentTextureManager.GetContentSceneName(LocationProvider.Instance.CurrentContentLocation.LocationGroup));
	}

	public IEnumerator DownloadSkinChangeWagonBundle()
	{
		// Throws KeyNotFoundException unless SetupBundles created a downloader for a scene named
		// "SkinChangeWagon".
		yield return StartCoroutine(_downloaders["SkinChangeWagon"].Download());
	}


	/* Chamados pelos downloaders */
	void InternetError(){
		// Passed to DownloadBundlesProperties as its internet-error callback and relayed to
		// NotifyInternetError.
		Extensions.Fire(NotifyInternetError);
	}

	void CorruptedFileError(){
		Extensions.Fire(NotifyCorruptedFileError);
	}

	void GenericDownloadError(){
		Extensions.Fire(NotifyGenericDownloadError);
	}

	void SetProgress(float progress, int bytesRead, int totalBytes) {
		// Checks for listeners directly instead of going through Extensions.Fire, since the action
		// takes arguments.
		if(NotifyProgress!=null) NotifyProgress(progress, bytesRead, totalBytes);
	}

	void MainJsonDownloaded() {
		Extensions.Fire(NotifyMainJsonDownloaded);
	}

	void ClearErrors(){
		Extensions.Fire(HideError);
	}
}

public class BundlesManagerConfig {
	/// <summary>
	/// Server folder segment inserted into the properties URL; changing it points every device at a
	/// different properties file.
	/// </summary>
	public const string Path  = "2.8.2.unity5.0";
}

/// <summary>
/// Map from bundle key to BundleInformation, filled from the server JSON and used to build URLs.
/// </summary>
public class BundlesProperties {
	private Dictionary<string, BundleInformation> _bundles;

	public BundlesProperties() {
		_bundles = new Dictionary<string, BundleInformation>();
	}

	public Dictionary<string, BundleInformation> Bundles {
		get {return _bundles;}
	}

	/**
	* Assigns the given brick's bundleInfo dictionary to the current brick
	*/
	public void ShallowCopy(BundlesProperties properties) {
		// Shares the other object's dictionary instead of copying entries, so later changes
		// through either object show in both.
		_bundles = properties.Bundles;
	}

	/**
	* Updates the BundlesProperties with the given sceneData's BundleInformation
	* @param sceneData: SceneData to get category, type and name to be used for setting the scene bundle key
	* @param bundleInformation: BundleInformation of the scene's bundle
	*/
    public void AddSceneBundleInformation(SceneData sceneData, BundleInformation bundleInformation) {
		// World scenes are keyed by lowercase name; other scenes by category name plus type name,
		// lowercased. E.g. category PuzzlesGame with type X gives "puzzlesgamex". A second add
		// with the same key replaces the entry.
		if(sceneData.Category == SceneData.SceneCategory.World) {
			var bundleKey = sceneData.Name.ToLower();
			_bundles[bundleKey] = bundleInformation;
		} else {
			var bundleKey = (sceneData.Category.ToString() + sceneData.Type.ToString()).ToLower();
			_bundles[bundleKey] = bundleInformation;
		}
	}

	/**
	* Update the BundlesProperties with the given resourceBundle's BundleInformation
	* @param name: Name to be used for setting the key
	* @param bundleInformation: BundleInformation of the scene's bundle
	*/
	public void AddResourceBundleInformation(string name, BundleInformation bundleInformation) {
		// Stored exactly as given, without lowercasing, unlike scene keys.
		_bundles[name] = bundleInformation;
	}

	/**
	* Gets the BundleInformation for the given sceneData
	* @param sceneData: SceneData to get category and type to be used for getting the correct BundleInformation
	*/
	public BundleInformation GetBundleInformation(SceneData sceneData) {
		// Looks up only the category+type key, so World entries stored by name are not found here;
		// returns null when the key is absent.
		var bundleKey = (sceneData.Category.ToString() + sceneData.Type.ToString()).ToLower();
		if (_bundles.ContainsKey(bundleKey))
		{
			return _bundles[bundleKey];
		}
		else return null;
	}

	/// <summary>
	/// Valid means the dictionary exists and holds at least one entry; the retry loop in
	/// TryToDownloadBundlesProperties depends on this.
	/// </summary>
	public bool IsValid() {
		var isValid = true;

		if (this._bundles == null)
		{
			isValid = false;
		}
		else
		{
			isValid = this._bundles.Count > 0;
		}
		
		return isValid;
	}

	public string ToJson() {
		var dictionaryForJson = new Dictionary<string, object>();
		foreach(var key in _bundles.Keys) {
			// Each entry becomes a nested dictionary so MiniJSON can serialize it.
			dictionaryForJson[key] = _bundles[key].ToDictionary();
		}
		return Json.Serialize(dictionaryForJson);
	}

	public static BundlesProperties FromJson(string json) {
		// The "as" cast yields null for JSON that is not an object, and FromDictionary then
		// returns empty properties, which IsValid rejects.
		var dictionariedData = Json.Deserialize(json) as Dictionary<string, object>;
		return FromDictionary(dictionariedData);
	}

	public static BundlesProperties FromDictionary(Dictionary<string, object> dictionariedData) {
		var newBundlesProperties = new BundlesProperties();
		if (dictionariedData != null)
		{
			foreach(var sceneKey in dictionariedData.Keys) {
				// Every top-level key becomes a bundle key, keeping the JSON key's case.
				newBundlesProperties.Bundles[sceneKey] = BundleInformation.FromDictionary(DictionaryUtils.GetDictionary(dictionariedData, sceneKey));
			}
		}
		return newBundlesProperties;
	}
}

/// <summary>
/// Resource bundle manager.
/// </summary>
public class ResourceBundleManager : MonoBehaviour {
	/// <summary>
	/// Raised when the wrapped downloader reports its JSON downloaded.
	/// </summary>
	public Action NotifyJsonDownloaded;

	//private members
	//Bundle downloader
	private string _bundleURL;
	/// <summary>
	/// Set by Load and cleared by each of the downloader's finishing callbacks; it stops Load from
	/// starting a second download.
	/// </summary>
	private bool _executingDownloading;

	private Syvelix.BravaVo.BundleDownloader _downloader;

	public Action<float, int, int> NotifyDownloadProgress;
	public Action<bool> NotifyDownloadFinished;

	public bool ExecutingDownloading {
		get {return _executingDownloading;}
	}

	public AssetBundle Bundle {
		get { return _downloader == null ? null : _downloader.Bundle; }
	}

	public void SetupBundle(string bundleURL, string bundleName, BundleInformation bundleInformation)
	{
		_bundleURL = bundleURL;
		// All four downloader flags are false for resource bundles, including the data-use dialog
		// and embedded options.
		_downloader = new Syvelix.BravaVo.BundleDownloader(this, _bundleURL, bundleInformation,
		                                         false, false, false, false);

		if (_downloader != null) {
			_downloader.NotifyInternetError += InternetError;
			_downloader.NotifyCorruptedFileError += CorruptedFileError;
			_downloader.NotifyGenericError += GenericError;
			_downloader.NotifyProgress += SetProgress;
			_downloader.NotifyJsonDownloaded += PropertiesDownloaded;
			_downloader.NotifySuccess += DownloadSuccessful;
		}
	}

	/// <summary>
	/// Unsubscribes so the downloader does not call into this destroyed component.
	/// </summary>
	void OnDestroy() {
		if (_downloader != null) {
			_downloader.NotifyInternetError -= InternetError;
			_downloader.NotifyCorruptedFileError -= CorruptedFileError;
			_downloader.NotifyGenericError -= GenericError;
			_downloader.NotifyProgress -= SetProgress;
			_downloader.NotifyJsonDownloaded -= PropertiesDownloaded;
			_downloader.NotifySuccess -= DownloadSuccessful;
		}
	}

	public void Load()
	{
		// Does nothing if SetupBundle was not called, the bundle is already loaded, or a download
		// is running.
		if (_downloader != null && _downloader.Bundle == null && !_executingDownloading)
		{
			_executingDownloading = true;
			StartCoroutine(_downloader.Download());
		}
	}

	public void Unload() {
		if (_downloader != null) {
			// Passes true, so objects already loaded from the bundle are unloaded as well.
			_downloader.Unload(true);
		}
	}

	/*
	 * Checa se o bundle esta disponivel, baixado e populado
	 */
	public bool IsReady() {
		// Ready needs a loaded bundle and no download running, so a bundle still held during a
		// download reads as not ready.
		if (_downloader != null && !_executingDownloading && _downloader.Bundle != null)
		{
			return true;
		}

		return false;
	}

	/*
	 * Checas se, no cache, existe uma versao do bundle
	 */
	public bool HasCache()
	{
		if (_downloader != null)
		{
			return _downloader.HasCache();
		}

		return false;
	}

	/*
	 * Checa se houve alguma alteracao em algum bundle de algum mundo
	 */
	public bool HasNewVersion()
	{
		if (_downloader != null)
		{
			// Delegates the version comparison to the downloader; without SetupBundle there is
			// nothing new to report.
			return _downloader.HasNewVersion();
		}
		
		return false;
	}

	void InternetError() {
		// Each error handler and the success handler clear the flag first, so listeners to
		// NotifyDownloadFinished can call Load again.
		_executingDownloading = false;
		if(NotifyDownloadFinished != null) NotifyDownloadFinished(false);
	}

	void GenericError() {
		_executingDownloading = false;
		if(NotifyDownloadFinished != null) NotifyDownloadFinished(false);
	}

	void CorruptedFileError() {
		_executingDownloading = false;
		if(NotifyDownloadFinished != null) NotifyDownloadFinished(false);
	}

	void DownloadSuccessful() {
		_executingDownloading = false;
		// The only path that reports true to NotifyDownloadFinished.
		if(NotifyDownloadFinished != null) NotifyDownloadFinished(true);
	}

	void SetProgress(float progress, int bytesRead, int totalBytes) {
		if(NotifyDownloadProgress!=null) NotifyDownloadProgress(progress, bytesRead, totalBytes);
	}

	void PropertiesDownloaded() {
		Extensions.Fire(NotifyJsonDownloaded);
	}
}

/// <summary>
/// Asset holding two serialized CRC values, exposed read-only through HalfCRC and QuarterCRC.
/// </summary>
[Serializable]
public class WorldBundleCRC : ScriptableObject {
 	[SerializeField]
 	private uint _halfCRC;
 	[SerializeField]
 	private uint _quarterCRC;

 	public uint HalfCRC {get { return _halfCRC; }}
 	public uint QuarterCRC {get { return _quarterCRC; }}
}
