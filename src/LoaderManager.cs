/*
 * Drives the loading screen's startup sequence: a coroutine runs badge reading, location lookup,
 * bundle setup, the sponsor logo sequence, initial bundle and zip downloads and a wait for the
 * main JSON, in that order, then loads the World scene. Each step is timed with a stopwatch,
 * logged, and tagged with a Crashlytics breadcrumb. BundlesManager events are wired in Awake and
 * unwired in OnDestroy, routing download errors to LoaderSecondaryMessageManager and progress to
 * LoadingController. The static load-done flag is false while the sequence runs and true once it
 * has finished.
 */
using Syvelix.BravaVo;
using TalviRix;
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LoaderManager : MonoBehaviour
{
    public LoaderSecondaryMessageManager _secondaryMessagesManager;
    public LoadingController _loadingController;
    public GameObject _spinner;
    public GameObject _progressBar;
    public Camera _camera;
    
    private int _initialIndex;
    //rota esses indices para exbir sempre as mensagens em ordens diferentes
    private int[] _loadingMessagesIndex = { 1, 2, 3, 4, 5, 6, 7 };
    /// <summary>
    /// Static, so its value outlives this component; it is applied to the camera in Awake.
    /// </summary>
    public static Color _background = Color.white;
    /// <summary>
    /// Reset to false when Load starts and set to true only after the World scene load has been
    /// requested.
    /// </summary>
    public static bool _isLoadDone = false;

    /// <summary>
    /// The handlers subscribed here must match the ones removed in OnDestroy exactly, or the
    /// singleton's events keep calling into this destroyed object.
    /// </summary>
    private void Awake()
    {
        _camera.backgroundColor = _background;
        var bundlesManager = BundlesManager.Instance;
        if (bundlesManager != null)
        {
            bundlesManager.NotifyInternetError += _secondaryMessagesManager.ShowInternetNotFoundError;
            bundlesManager.NotifyCorruptedFileError += _secondaryMessagesManager.ShowCorruptedFileError;
            bundlesManager.NotifyGenericDownloadError += _secondaryMessagesManager.ShowGenericDownloadError;
            bundlesManager.NotifyProgress += MainBundleProgressHandler;
            bundlesManager.NotifyMainJsonDownloaded += MainJsonDownloadedHandler;
            bundlesManager.HideError += _secondaryMessagesManager.HideError;
        }
    }
    private void Start()
    {
        AudioManager.Instance.Play("Vignette", false);
        PortabilityConstraints.SendDeviceInformation();
        Debug.Log("[LoaderManager] Loading initial data.");
        StartCoroutine(Load());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        var bundlesManager = BundlesManager.Instance;
        if (bundlesManager != null)
        {
            bundlesManager.NotifyInternetError -= _secondaryMessagesManager.ShowInternetNotFoundError;
            bundlesManager.NotifyCorruptedFileError -= _secondaryMessagesManager.ShowCorruptedFileError;
            bundlesManager.NotifyGenericDownloadError -= _secondaryMessagesManager.ShowGenericDownloadError;
            bundlesManager.NotifyProgress -= MainBundleProgressHandler;
            bundlesManager.NotifyMainJsonDownloaded -= MainJsonDownloadedHandler;
            bundlesManager.HideError -= _secondaryMessagesManager.HideError;
        }
    }

    private void MainJsonDownloadedHandler() {
        _secondaryMessagesManager.HideError();
    }

    /// <summary>
    /// Only percent is used; the byte counts are ignored. The progress bar object must be assigned
    /// for the controller to be updated.
    /// </summary>
    private void MainBundleProgressHandler(float percent, int bytesRead, int totalBytes)
    {
        if (_progressBar != null)
        {
            _loadingController.SetProgress(percent);
        }
    }
        
    /// <summary>
    /// Shuffles one message per call by swapping a random entry from the not-yet-used tail into the
    /// current slot. Example: with _initialIndex 0, a random pick of 3 swaps the values 1 and 4,
    /// shows message 4, and advances to slot 1. After seven calls the index wraps to 0 and a new
    /// pass begins.
    /// </summary>
    private void SetLoadingRandomMessage()
    {
        try
        {
            // The int overload excludes the max, so the pick falls between the current slot and
            // the last slot; at slot 6 it can only be 6.
            int randomIndex = UnityEngine.Random.Range(_initialIndex, _loadingMessagesIndex.Length);

            int nextMessageIndex = _loadingMessagesIndex[randomIndex];
            int currentMessageIndex = _loadingMessagesIndex[_initialIndex];

            _loadingMessagesIndex[_initialIndex] = nextMessageIndex;
            _loadingMessagesIndex[randomIndex] = currentMessageIndex;

            _initialIndex = (_initialIndex + 1) % _loadingMessagesIndex.Length;

            _loadingController.SetMesage(LocationProvider.Instance.GetString("LoadingMessage" + nextMessageIndex));
        }
        catch (Exception)
        {
        }
    }

        
    private IEnumerator Load()
    {
        // Each stage below is wrapped in Reset/Start/Stop so the logged time covers only that
        // stage, while stopWatchTotal spans the whole sequence.
        _isLoadDone = false;
        var stopWatchTotal = new Stopwatch();
        stopWatchTotal.Start();
        var stopWatch = new Stopwatch();
            
        CrashlyticsPlugin.Log("Initialization", "BadgeSystem");
        stopWatch.Start();
        BadgeManager.ReadBadgeInfo();
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] ReadBadgeInfo: {0} ms", stopWatch.ElapsedMilliseconds));
            
        CrashlyticsPlugin.Log("Initialization", "GeoIP");
        stopWatch.Reset();
        stopWatch.Start();
        // Does not finish until location resolution succeeds, since LoadGeoIpModule retries
        // without limit.
        yield return StartCoroutine(LoadGeoIpModule(_secondaryMessagesManager.ShowInternetNotFoundError,
                                                    _secondaryMessagesManager.ShowServerError));
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] LoadGeoIpModule: {0} ms", stopWatch.ElapsedMilliseconds));
        // Shown only on runs where the download-once flag is still unset.
        _secondaryMessagesManager.ShowDownloadOnlyOnceMessage();

        CrashlyticsPlugin.Log("Initialization", "LoadingContentTree");
        MainContentController.Instance.LoadOrRefreshContentTree();
            
        CrashlyticsPlugin.Log("Initialization", "SetupBundles");
        stopWatch.Reset();
        stopWatch.Start();
        _secondaryMessagesManager.HideError();
        yield return StartCoroutine(BundlesManager.Instance.SetupBundles());
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] SetupBundles: {0} ms", stopWatch.ElapsedMilliseconds));
            
        CrashlyticsPlugin.Log("Initialization", "LittleWorldIntro");
        stopWatch.Reset();
        stopWatch.Start();
        _secondaryMessagesManager.HideError();
        yield return StartCoroutine(_loadingController.StartSponsorLogoSequence());
        // The spinner appears only on runs where the download-once flag is still unset.
        if (!_secondaryMessagesManager.IsDownloadOnlyOnceMessageDone())
        {
            _spinner.SetActive(true);
        }
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] Little World Intro: {0} ms", stopWatch.ElapsedMilliseconds));
            
            
        CrashlyticsPlugin.Log("Initialization", "DownloadInitialBundles");
        stopWatch.Reset();
        stopWatch.Start();
        yield return StartCoroutine(BundlesManager.Instance.DownloadInitialBundles());
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] DownloadInitialBundles: {0} ms", stopWatch.ElapsedMilliseconds));
        

        CrashlyticsPlugin.Log("Initialization", "SetupBundlesZip");
        stopWatch.Reset();
        stopWatch.Start();
        _secondaryMessagesManager.HideError();
        yield return StartCoroutine(ZipManager.Instance.SetupZip(_secondaryMessagesManager.ShowInternetNotFoundError,
                                                                 _secondaryMessagesManager.ShowServerError));
        stopWatch.Stop();
        Debug.Log(string.Format("[LoaderManager] SetupZip: {0} ms", stopWatch.ElapsedMilliseconds));

        CrashlyticsPlugin.Log("Initialization", "WaitingMainJson");
        // Polls once per frame; loading stalls here until the main JSON is reported loaded.
        while(!MainContentController.Instance.IsMainJsonLoaded()){
            yield return null;    
        }
        CrashlyticsPlugin.Log("Initialization", "PKWorldDownload");
        DownloadTalviRixFiles();

        // Set after all initial downloads, so later launches skip the download-once message and
        // spinner.
        _secondaryMessagesManager.MarkDownloadOnlyOnceAsDone();

        stopWatchTotal.Stop();
        Debug.Log(string.Format("[LoaderManager] Total: {0} ms", stopWatchTotal.ElapsedMilliseconds));
        SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true);
        SceneManager.Instance.StartScreenOnCoroutine();
        _secondaryMessagesManager.MarkAsDoneFirstTimeInternetAccess();
        _isLoadDone = true;
    }
        
    
	/// <summary>
	/// Maps the current localized language to its abbreviation for TalviRixSettings and then
	/// requests an update. Any exception is logged as a warning so the rest of Load still proceeds.
	/// </summary>
	private void DownloadTalviRixFiles()
	{
		try
		{
            string lang = Language.GetLanguage(Language.FromString(LocationProvider.Instance.CurrentLanguage));
			TalviRixSettings.language = TalviRixSettings.AbreviateLanguage(lang);
			BundleUpdater.instance.TryToUpdate();
		}catch (Exception) {
			Debug.LogWarning("[LoaderManager] Cant update PK World");
		}
	}
    /// <summary>
    /// Repeats ResolveContentLocation until a pass ends without either error callback firing.
    /// Either callback sets the error flag, which is cleared at the start of each pass.
    /// </summary>
    private IEnumerator LoadGeoIpModule(System.Action noInternet, System.Action serverError)
    {
        int attempts = 0;
        bool error;
        do
        {
            error = false;
            if (attempts > 0)
            {
                // Backoff of 2 × min(attempts, 5) seconds: the first retry waits 2 s, the third 6
                // s, and every retry from the fifth on waits 10 s.
                yield return new WaitForSeconds(2 * ((attempts <= 5) ? attempts : 5));
            }

            yield return StartCoroutine(LocationProvider.Instance.ResolveContentLocation(
                        () =>
                        {
                            error = true;
                            noInternet.Fire();
                        },
                        () =>
                        {
                            error = true;
                            serverError.Fire();
                        }));
            attempts++;
        } while (error);
    }

    private void QuitApplication()
    {
        if (Application.platform == RuntimePlatform.Android)
            Application.Quit();
    }
    public static bool IsLoadDone(){return _isLoadDone;}
}
