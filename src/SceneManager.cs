/*
 * Drives scene navigation: scenes are loaded additively by name, and each loaded scene's root
 * SceneController reports back through SceneControllerStarted, which either activates it as the
 * requested scene or parks it inactive as a preload. Loaded controllers are kept in a name-keyed
 * dictionary and an LRU cache, so returning to a cached scene reactivates it instead of reloading,
 * and the oldest cached scenes are destroyed when CalcDeviceLoadStatus reports memory pressure. A
 * static counter debounces LoadScene so only the first request of a burst runs, with optional
 * fades around the swap. The manager also handles the screen sleep timeout, returning to World on
 * resume, and navigation and exception reporting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Syvelix.BravaVo;
using LRUCache;

public class SceneManager : MonoBehaviour {
	public const string NotDisableTag = "NotDisable";
	private const int _screenTimeoutInSeconds = 300;
	
	public const string MemoryGameSceneName = "MemoryGame";
	public const string ShadowsGameSceneName = "ShadowsGame";
	public const string AnimalsGameSceneName  = "AnimalsGame";
	public const string ConnectDotsGameSceneName  = "ConnectDotsGame";
	public const string MagicPianoGameSceneName = "MagicPianoGame";
	public const string ColoringBookGameSceneName = "ColoringBookGame";
	public const string PuzzlesGameSceneName = "PuzzlesGame";
	public const string LearnToDrawSceneName = "LearnToDrawGame";	
	public const string SkinChangeWagonName = "SkinChangeWagon";
	
	/// <summary>
	/// OVERLOAD makes a fading load destroy the current scene first, EVICTION lets
	/// AdjustMemoryToNewScene destroy cached scenes, and UNDERLOAED is the only level at which
	/// preloading runs.
	/// </summary>
	private enum DeviceStatus {OVERLOAD, EVICTION, UNDERLOAED};
	
	public enum PauseStatus {
		Ordinary,
		VideoPlayer,
		BravaVoAccount,
		SecretStreen,
		GooglePlaySubscription
	};
	
	[SerializeField]
	private ScenesList _scenesList;
	public ScenesList ScenesList {
		get { return _scenesList;}
	}

	private SceneController _currentScene;
	/// <summary>
	/// Additive loads requested minus scenes destroyed; it rises before the new scene's controller
	/// has started, which is why CalcDeviceLoadStatus takes a flag saying whether the scene being
	/// judged is already counted.
	/// </summary>
	private int _loadedScenes = 0;
	
	private SceneController _sceneController;
	private Dictionary<string, SceneController> _loadedSceneControllers = new Dictionary<string, SceneController>();
	/// <summary>
	/// Scenes are re-added when they become current, and AdjustMemoryToNewScene destroys the entry
	/// reported as Oldest first.
	/// </summary>
	private LRUCache<SceneController> _lruCache = new LRUCache<SceneController>();
	
	private string _currentSceneName = string.Empty;
	public string CurrentSceneName {
		get { return _currentSceneName; }
	}

	private string _previousSceneName = string.Empty;
	public string PreviousSceneName {
		get { return _previousSceneName; }
	}

	private static SceneManager _instance;
	public static SceneManager Instance {
		get { return _instance; }
	}
	
	/// <summary>
	/// Any nonzero value means a load is in progress; it is reset to zero only in the finally block
	/// of LoadSceneCoroutine.
	/// </summary>
	private static int _loadSceneSemaphore = 0;
	public static bool IsLoading {
		get { return _loadSceneSemaphore != 0; }
	}
	
	/// <summary>
	/// Set when the fade should wait until the new scene's controller has started, so it wraps only
	/// the swap rather than the whole load.
	/// </summary>
	private bool _postponeFade = false;
	private Color _postponeFadeColor = Color.black;
	public bool PostponeFade {
		get { return _postponeFade; }
	}

	private bool _dontReturnToWorld;
	public bool DontReturnToWorld {
		get { return _dontReturnToWorld; }
		set { _dontReturnToWorld = value; }
	}

	private bool _isFirstException = true;
	
	[SerializeField]
	private SceneData.SceneCategory _startupScene = SceneData.SceneCategory.Loader;
	public SceneData.SceneCategory StartupScene {
		get { return _startupScene; }
	}
	private static Color _startupBackgroundColor = Color.white;
	
	private SceneData.SceneCategory _currentSceneCategory;
	public SceneData.SceneCategory CurrentScene {
		get { return _currentSceneCategory; }
	}

	[SerializeField]
	private FadeController _fadeControllerPrefab;
	private FadeController _fadeController;

	[SerializeField]
	private Camera _camera;
	
	[SerializeField]
	private bool _verboseMode = false;
	
	private PauseStatus _pauseReson = PauseStatus.Ordinary;
	public PauseStatus PauseReason {
		get { return _pauseReson; }
		set { _pauseReson = value; }
	}
	
	/// <summary>
	/// Instance stays null until this runs, and SceneController.Start skips registration while it
	/// is null. The fade controller is instantiated as a child of this object, copying its
	/// transform.
	/// </summary>
	void Awake() {
		PauseReason = PauseStatus.Ordinary;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		_camera.backgroundColor = _startupBackgroundColor;
		GameObject fadeController = (GameObject) Instantiate(_fadeControllerPrefab.gameObject);
		fadeController.transform.SetParentAndCopyTransform(transform);
		_fadeController = fadeController.GetComponent<FadeController>();
		
		_instance = this;

		AnalyticsManager.Instance.LogFlurryTimedEvent("Uso da App");

		// Every log message is routed to HandleException, which picks out exceptions itself.
		Application.logMessageReceived += new Application.LogCallback(HandleException);
	}

	// The first scene is loaded directly: going through LoadScene would hold its 3 s semaphore, and a
	// startup scene that finishes sooner would lose its own LoadScene request.
	void Start() {
		_currentSceneCategory = _startupScene;
		_currentSceneName = SkinManager.Instance.GetSceneName(_startupScene);
		ApplicationLoadScene(_currentSceneName);
	}

	private bool _isInteracting = false;
	private Coroutine _keepScreenOnCoroutine = null;
	/// <summary>
	/// Outside the entry point and loader scenes, a held touch keeps the screen awake and cancels
	/// the sleep timer; once all fingers lift, the 300-second KeepScreenOn timer restarts.
	/// _isInteracting makes each branch run only on the transition, not on every frame.
	/// </summary>
	void Update() {
		if(!string.Equals(_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.EntryPoint)) && !string.Equals(_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.Loader))) {
			if ((Input.touchCount >= 1)) {						
				if (!_isInteracting) {								
					Screen.sleepTimeout = SleepTimeout.NeverSleep;																									
					_isInteracting = true;
					InterruptScreenOnCoroutine();
				}
			} else {
				if (_isInteracting) {
					_isInteracting = false;
					InterruptScreenOnCoroutine();
					StartScreenOnCoroutine();
				}
			}
		}
	}
	
	/// <summary>
	/// Only the latest handle is kept for InterruptScreenOnCoroutine to stop.
	/// </summary>
	public void StartScreenOnCoroutine() {
		_keepScreenOnCoroutine = StartCoroutine(KeepScreenOn());
	}
	
	public void InterruptScreenOnCoroutine() {
		if (_keepScreenOnCoroutine != null) {
			StopCoroutine(_keepScreenOnCoroutine);
			_keepScreenOnCoroutine = null;
		}
	}
	
	/// <summary>
	/// The scene check runs once at the start; the screen then stays awake for 300 seconds before
	/// the system sleep setting returns, unless the coroutine is stopped first.
	/// </summary>
	IEnumerator KeepScreenOn() {
		if (!string.IsNullOrEmpty(_currentSceneName) && 
		    !string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.EntryPoint)) && 
		    !string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.Loader))) {
			
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			yield return new WaitForSeconds(_screenTimeoutInSeconds);		
			Screen.sleepTimeout = SleepTimeout.SystemSetting;			
		}
	}
	
	void OnApplicationQuit() {
		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Uso da App");
	}
	
	/// <summary>
	/// True only for a named scene other than the entry point, World and Loader.
	/// </summary>
	private bool CanReturnToWorldFrom () {
		return !string.IsNullOrEmpty (_currentSceneName) && 
		       !string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.EntryPoint)) && 
		       !string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.World)) && 
		       !string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.Loader));
	}
	
	/// <summary>
	/// On resume the app goes back to World unless DontReturnToWorld was set, and that flag is
	/// cleared on every resume. An Ordinary pause restarts the sleep timer, while any other pause
	/// reason keeps the screen awake with no timer. Pausing stops the timer and also keeps the
	/// screen awake.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (!pause) {			
			if (!_dontReturnToWorld && CanReturnToWorldFrom()) {
				if (AudioManager.Instance) {
					AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1);
				}
				LoadScene(SceneData.SceneCategory.World, true);
			} else {
				LogAppNavigation(_currentSceneCategory, string.Empty);
			}
			
			_dontReturnToWorld = false;

			if (PauseReason == PauseStatus.Ordinary) {
				StartCoroutine(ResetPauseReson());
				StartScreenOnCoroutine();
			} else {
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
		}
		else {
			Debug.Log("[SceneManager] Pause Reason: " + PauseReason);
			InterruptScreenOnCoroutine();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
	
	/// <summary>
	/// Waits one frame before writing Ordinary back.
	/// </summary>
	IEnumerator ResetPauseReson() {
		yield return null;
		PauseReason = PauseStatus.Ordinary;
	}

	/// <summary>
	/// Sizes are in megabytes. With sceneLoaded false the scene about to load is counted too: a 512
	/// MB device with two scenes loaded gets scenes = 3 and EVICTION. Above 1024 MB a budget is
	/// used instead: 2048 MB RAM, 512 MB VRAM and resolution level 2 give (1638.4 + 512) / 80 =
	/// 26.88 base scenes, so 5 loaded scenes is 18.6% and UNDERLOAED.
	/// </summary>
	private DeviceStatus CalcDeviceLoadStatus(bool sceneLoaded) {
		int scenes = !sceneLoaded ? _loadedScenes+1 : _loadedScenes;
		if (SystemInfo.systemMemorySize <= 256) {
			return DeviceStatus.OVERLOAD;
		} else if (SystemInfo.systemMemorySize <= 512 || SystemInfo.graphicsMemorySize == 0) {
			return scenes <= 2 ? DeviceStatus.UNDERLOAED : DeviceStatus.EVICTION;
		} else if (SystemInfo.systemMemorySize <= 1024 && SystemInfo.graphicsMemorySize > 0) {
			return scenes <= 3 ? DeviceStatus.UNDERLOAED : DeviceStatus.EVICTION;
		}

		int devResolutionLevel = PortabilityConstraints.DeviceResolutionLevel ();
		float numberOfBaseScenes = (SystemInfo.systemMemorySize*0.8f + SystemInfo.graphicsMemorySize) / (PortabilityConstraints.DeviceResolutionLevel() * 4f * 10f);
		float ramPercent = _loadedScenes / numberOfBaseScenes * 100f;

		if (_verboseMode) {
			Debug.Log("[SceneManager] Number of scenes '" + numberOfBaseScenes + "' load : '" + ramPercent + "' resolution level : '" + devResolutionLevel + "'");
		}
		
		return ramPercent > 100f ? DeviceStatus.EVICTION : DeviceStatus.UNDERLOAED;
	}
	
	/// <summary>
	/// Loader counts as always ready; every other scene depends on its bundle.
	/// </summary>
	public bool IsSceneReady(SceneData.SceneCategory scene) {
		if (scene == SceneData.SceneCategory.Loader) {			
			return true;
		}		
		return BundlesManager.Instance.IsSceneBundleReady(scene);
	}
	
	/// <summary>
	/// Also overwrites the current scene name and category with the given scene's, whether or not a
	/// controller for it is loaded; the name is resolved from the given skin, not the active one.
	/// </summary>
	public void DestroySceneNow(SceneData.SkinType skin, SceneData.SceneCategory scene) {
		SceneController sceneController = null;
		
		_currentSceneCategory = scene;
		_currentSceneName = SkinManager.Instance.GetSceneNameFromSkin(skin, scene);
		
		_loadedSceneControllers.TryGetValue(_currentSceneName, out sceneController);
		
		if (sceneController != null) {
			DestroyScene(sceneController);
		}
	}

	/// <summary>
	/// Goes through DestroySceneNow for every list entry with this skin, so entries with no loaded
	/// controller still overwrite the current name and category.
	/// </summary>
	public void DestroyAllScenesFromSkin(SceneData.SkinType skin) {
		foreach (SceneData data in _scenesList.SceneData) {
			if (data.Type == skin) {
				DestroySceneNow(skin, data.Category);
			}
		}
	}
	
	/// <summary>
	/// Requests made while a fade is running are dropped; otherwise the load fades through black
	/// without postponement.
	/// </summary>
	public void LoadScene(SceneData.SceneCategory scene, bool useFade = true, string extraInfo = "") {
		if (!_isFading) {
			LoadScene(scene, useFade, Color.black, false, extraInfo);
		}
	}
	
	/// <summary>
	/// Only the call that raises the counter to 1 starts a coroutine; later calls only raise it and
	/// are discarded until LoadSceneCoroutine zeroes it. An unready scene returns before the
	/// counter changes, though the fade settings are still reset. OVERLOAD devices never postpone,
	/// so they always take the immediate fade path, the one that runs DestroyCurrentSceneIfNeeded.
	/// </summary>
	public void LoadScene(SceneData.SceneCategory scene, bool useFade, Color color, bool postponeFade, string extraInfo = "") {
		_postponeFade = false;
		_postponeFadeColor = color;
		
		if (!IsSceneReady(scene)) {
			return;
		}
		
		_loadSceneSemaphore++;
		
		if (_loadSceneSemaphore == 1) {
			//only log the last clicked on scene, so rapid consecutive taps won't register multiple events
			LogAppNavigation(scene, extraInfo);
			
			if (useFade) {
				if (CalcDeviceLoadStatus(false) != DeviceStatus.OVERLOAD) {					
					_postponeFade = postponeFade;
				}
				
				if (_postponeFade) {
					StartCoroutine(LoadSceneCoroutine(scene));
				} else {
					StartCoroutine(LoadSceneWithFade(scene, color));
				}
			} else {
				StartCoroutine(LoadSceneCoroutine(scene));
			}
		}
	}

	/// <summary>
	/// Categories that map to Unknown, such as LocalizedAudio, Content and NONE, are not logged.
	/// With extraInfo "x", MemoryGame gets the View Id "MemoryGame - x"; an extraInfo containing a
	/// certain word, in any case, also triggers a banner log. Any failure is swallowed with a
	/// warning.
	/// </summary>
	public void LogAppNavigation (SceneData.SceneCategory scene, string extraInfo = "")
	{		
		try {
			SceneData.SceneType type = SceneData.SceneCategoryType (scene);
			
			if (type != SceneData.SceneType.Unknown) {
				Dictionary<string, string> firebaseEvent = new Dictionary<string, string> ();
				
				firebaseEvent ["View Name"] = scene.ToString ();
				firebaseEvent ["View Type"] = type.ToString ();
				if (string.IsNullOrEmpty (extraInfo)) {
					firebaseEvent ["View Id"] = scene.ToString ();
				} else {
					firebaseEvent ["View Id"] = scene.ToString () + " - " + extraInfo;
					
					if (extraInfo.ToLower ().Contains ("elvivo")) {
						ElvivoBannerController.LogElvivoCarEntered ();	
					}
				}				
				AnalyticsManager.Instance.LogEvent ("App Navigation", firebaseEvent, 3, true);
				
				CrashlyticsPlugin.Log ("Scene", scene.ToString ());
			}
		} catch {
			Debug.LogWarning ("Failed to log App Navigation event");
		}
	}

	private bool _isFading = false;
	public bool IsFading {
		get { return _isFading; }
	}
	
	/// <summary>
	/// UI input stays off from fade-out until fade-in ends. The fade-in starts only after
	/// LoadSceneCoroutine's 3-second wait, and that wait is also when the counter is released.
	/// </summary>
	public IEnumerator LoadSceneWithFade(SceneData.SceneCategory scene, Color color) {
		UICamera.InputEnabled = false;
		_isFading = true;
		yield return StartCoroutine(_fadeController.FadeOut(color));
		
		yield return StartCoroutine(DestroyCurrentSceneIfNeeded());

		yield return StartCoroutine(LoadSceneCoroutine(scene));
		
		yield return StartCoroutine(_fadeController.FadeIn(color));
		
		_isFading = false;
		UICamera.InputEnabled = true;
	}
		
	/// <summary>
	/// Only on OVERLOAD devices is the current scene destroyed before the next one loads; the
	/// current name and reference are then cleared.
	/// </summary>
	public IEnumerator DestroyCurrentSceneIfNeeded() {
		if (CalcDeviceLoadStatus(false) == DeviceStatus.OVERLOAD) {
			DestroyScene(_currentScene);
			
			if (_verboseMode) {
				Debug.Log("[SceneManager] Current scene destroyed by overload!!");
			}

			_currentSceneName = string.Empty;
			_currentScene = null;
		}
		yield return null;
	}
	
	/// <summary>
	/// The current name is set before loading so SceneControllerStarted can tell the arriving
	/// controller is the requested scene and not a preload. Idle auto sleep is enabled for every
	/// scene except World. The 3-second wait keeps the counter held after the load starts, and the
	/// finally block releases it even if the body throws.
	/// </summary>
	IEnumerator LoadSceneCoroutine(SceneData.SceneCategory scene) {
		try {
			_currentSceneCategory = scene;
			_currentSceneName = SkinManager.Instance.GetSceneName(scene);

			if(!string.Equals (_currentSceneName, SkinManager.Instance.GetSceneName(SceneData.SceneCategory.World))) {
				AndroidNativeIOSPlugin.ToggleIdleAutoSleep(true);
			} else {
				AndroidNativeIOSPlugin.ToggleIdleAutoSleep(false);
			}
			
			SceneController requestedSceneController;
			_loadedSceneControllers.TryGetValue(_currentSceneName, out requestedSceneController);
			
			// Se já estava carregada (LRU)
			if (requestedSceneController != null) {			
				yield return StartCoroutine(ReuseScene(requestedSceneController));
			} else {
				ApplicationLoadScene(_currentSceneName);			
				if (_verboseMode) {
					Debug.Log("[SceneManager] Loading scene : '" + _currentSceneName + "' - Load: " + CalcDeviceLoadStatus(false));			
				}
			}
			yield return new WaitForSeconds(3f);
		} finally {
			_loadSceneSemaphore = 0;
		}
	}

	/// <summary>
	/// The reused controller is removed and re-added so it becomes the most recent LRU entry before
	/// eviction runs. Its preloads are awaited before it is shown, and its listeners are told reuse
	/// is true.
	/// </summary>
	IEnumerator ReuseScene(SceneController requestedSceneController) {
		string lastSceneName = _currentScene.Name;
		_currentScene = requestedSceneController;

		_lruCache.Remove(requestedSceneController);
		_lruCache.Add(requestedSceneController);
		AdjustMemoryToNewScene(_currentScene);
		yield return StartCoroutine(PreLoadScenes(requestedSceneController));
		SetScenesActiveState(false);
		requestedSceneController.Activated(true, lastSceneName);
		
		AudioManager.Instance.AudioDataCollection = _currentScene.AudioDataCollection;
	}
	
	/// <summary>
	/// Called from SceneController.Start; the manager's own camera is turned off once any scene
	/// starts. A controller whose Name is already registered is ignored. One matching the current
	/// name is the requested scene and starts now or after the postponed fade. Any other is a
	/// preload: it is added to the LRU before the current scene is re-added, then hidden by
	/// SetScenesActiveState without its listeners being told.
	/// </summary>
	public void SceneControllerStarted(SceneController awakedSceneController) {
		if (_camera.gameObject.activeInHierarchy) {
			_camera.gameObject.ForceSetActive(false);
		}
		
		if (_loadedSceneControllers.ContainsKey(awakedSceneController.Name)) {
			if (_verboseMode) {
				Debug.LogError("[SeneManager] Scene alreadly loaded instantiated again '" + awakedSceneController.Name + "' - Load: " + CalcDeviceLoadStatus(true));						
			}
		} else {
			if (_verboseMode) {
				Debug.Log("[SceneManager] Scene Awakes '" + awakedSceneController.Name + "' - Load: " + CalcDeviceLoadStatus(true));
			}
			
			CheckDisabledObjects(awakedSceneController);
			
			_loadedSceneControllers.Add(awakedSceneController.Name, awakedSceneController);
			
			if (awakedSceneController.Name.Equals(_currentSceneName)) {				
				if (_postponeFade) {
					StartCoroutine(StartNewSceneWithFade(awakedSceneController));
				} else {
					StartNewScene(awakedSceneController); 
				}
			} else {
				_lruCache.Remove(_currentScene);
				_lruCache.Add(awakedSceneController);
				_lruCache.Add(_currentScene);
				SetScenesActiveState(true);				
			}
		}
	}
	
	private IEnumerator StartNewSceneWithFade(SceneController awakedSceneController) {
		yield return StartCoroutine(_fadeController.FadeOut(_postponeFadeColor));
		StartNewScene(awakedSceneController);		
		yield return StartCoroutine(_fadeController.FadeIn(_postponeFadeColor));		
	}
	
	/// <summary>
	/// A DeleteOnChangeScene outgoing scene is destroyed first, yet its name is still passed to the
	/// new scene's listeners as the last scene. The new scene joins the LRU only after
	/// AdjustMemoryToNewScene, so that eviction pass cannot remove it. Preloading starts without
	/// being awaited.
	/// </summary>
	private void StartNewScene(SceneController awakedSceneController) {
		if (_currentScene != null && _currentScene.DeleteOnChangeScene) {
			DestroyScene(_currentScene);
		}

		awakedSceneController.Activated(false, _currentScene != null ? _currentScene.Name : null);
		_currentScene = awakedSceneController;
		
		AdjustMemoryToNewScene(_currentScene);
		StartCoroutine(PreLoadScenes(awakedSceneController));
		_lruCache.Add(_currentScene);
		SetScenesActiveState(false);

		AudioManager.Instance.AudioDataCollection = _currentScene.AudioDataCollection;
	}
	
	/// <summary>
	/// Polls every 0.01 seconds with no time limit.
	/// </summary>
	IEnumerator WaitForBundleLoad (SceneData.SceneCategory scene) {
		// Loops until the scene is ready; returns at once for Loader.
		while (!IsSceneReady(scene)) {
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	/// <summary>
	/// A listed scene is loaded only if it is not already registered and the device, counting that
	/// new load, is UNDERLOAED. Its controller later arrives through SceneControllerStarted as a
	/// preload, because its name differs from the current scene's.
	/// </summary>
	IEnumerator PreLoadScenes(SceneController sceneController) {
		foreach (SceneData.SceneCategory preLoadScene in sceneController.PreLoadScenes) {
			string preLoadSceneName = SkinManager.Instance.GetSceneName(preLoadScene);
			if (!_loadedSceneControllers.ContainsKey(preLoadSceneName) && CalcDeviceLoadStatus(false) == DeviceStatus.UNDERLOAED) {				
				yield return StartCoroutine(WaitForBundleLoad(preLoadScene));
								
				if (IsSceneReady(preLoadScene)) {
					ApplicationLoadScene(preLoadSceneName);
					if (_verboseMode) {
						Debug.Log("[SceneManager] Pre-loading scene : '" + preLoadSceneName + "' - Load: " + CalcDeviceLoadStatus(false));						
					}
				} else if (_verboseMode) {
					Debug.Log("[SceneManager] Pre-loading scene : '" + preLoadSceneName + "' not ready");
				}
			}
		}
		
		yield return null;
	}
			
	/// <summary>
	/// Controllers are matched to the current scene by Name. With preloading true, the scenes being
	/// hidden are not told Desactived. The active scene has its recorded DisabledObjects switched
	/// off again each time, restoring their state from when it registered.
	/// </summary>
	public void SetScenesActiveState(bool preloading) {
		foreach (SceneController controller in _loadedSceneControllers.Values) {
			bool active = controller.Name.Equals(_currentScene.Name);
			
			if (controller.gameObject.activeInHierarchy != active) {
				if (!active && !preloading) {
					controller.Desactived();
				}
				
				controller.gameObject.ForceSetActive(active);
			}
			
			if (active) {
				SetDisabledInitialStatus(controller);
			}
		}
	}
	
	/// <summary>
	/// Each DestroyScene lowers the loaded count, so EVICTION loops end as memory frees up. On
	/// OVERLOAD devices (256 MB or less) the status ignores the count, so the loop runs until one
	/// cached scene remains.
	/// </summary>
	private void AdjustMemoryToNewScene(SceneController newScene) {
		while ((CalcDeviceLoadStatus(true) == DeviceStatus.OVERLOAD || CalcDeviceLoadStatus(true) == DeviceStatus.EVICTION) && _lruCache.Count > 1) {
			SceneController lru = _lruCache.Oldest;
			
			if (_verboseMode) {
				Debug.Log("[SceneManager] Removing LRU '" + lru.Name + "' - Load: " +  CalcDeviceLoadStatus(true));
			}
			
			DestroyScene(lru);
		}
	}

	/// <summary>
	/// The count rises as soon as the load is requested, before the scene's controller registers.
	/// </summary>
	private void ApplicationLoadScene(string scene) {
		_loadedScenes++;
		Application.LoadLevelAdditive(scene);
	}

	IEnumerator ApplicationLoadSceneAsync(string scene) {
		_loadedScenes++;	
		yield return Application.LoadLevelAdditiveAsync(scene);
	}

	/// <summary>
	/// Listeners hear Destroyed first; then the controller leaves the LRU, the name dictionary and
	/// the loaded count, and its root GameObject is destroyed.
	/// </summary>
	private void DestroyScene(SceneController sceneToDestroy) {
		if (_verboseMode) {
			Debug.Log("[SceneManager] Removing scene '" + sceneToDestroy.Name + "' - Load: " + CalcDeviceLoadStatus(false));
		}
		
		sceneToDestroy.Destroyed();
		_lruCache.Remove(sceneToDestroy);
		sceneToDestroy.DisabledObjects.Clear();
		_loadedSceneControllers.Remove(sceneToDestroy.Name);
		Destroy(sceneToDestroy.gameObject);
		_loadedScenes--;
	}
	
	private void SetDisabledInitialStatus(SceneController sceneController) {
		foreach (GameObject gameObject in sceneController.DisabledObjects) {
			if (gameObject != null) {
				gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Forgets earlier records; the objects inactive at this moment become the ones
	/// SetScenesActiveState switches off.
	/// </summary>
	public void RefreshDisabledObjects() {
		_currentScene.DisabledObjects.Clear();
		CheckDisabledObjects(_currentScene);
	}
	
	/// <summary>
	/// Passing true includes inactive children and the root itself; objects tagged NotDisable are
	/// never recorded.
	/// </summary>
	private void CheckDisabledObjects(SceneController sceneController) {
		foreach (Transform transform in sceneController.gameObject.GetComponentsInChildren<Transform>(true)) {
			if (!transform.gameObject.activeSelf && !string.Equals(transform.gameObject.tag, NotDisableTag)) {
				sceneController.DisabledObjects.Add(transform.gameObject);
			}
		}
	}
	
	public static void RegisterLifeCycleListener(GameObject gameObject, ISceneLifeCycleListener listener) {
		SceneController sceneController = FindSceneController(gameObject);
		if(sceneController != null && listener != null) {
			sceneController.Listeners.Add(listener);
		}
	}
	
	public static void UnregisterLifeCycleListener(GameObject gameObject, ISceneLifeCycleListener listener) {
		SceneController sceneController = FindSceneController(gameObject);
		if(sceneController != null && listener != null) {
			sceneController.Listeners.Remove(listener);
		}
	}
	
	/// <summary>
	/// The object must have a parent: a root-level object logs an error and gets null even if it
	/// holds a SceneController. Otherwise the search climbs to the topmost ancestor and returns its
	/// SceneController, or null if it has none.
	/// </summary>
	public static SceneController FindSceneController(GameObject gameObject) {		
		Transform rootTransform = gameObject.transform.parent;
		if (rootTransform == null) {
			Debug.LogError("[SceneManager] Invalid game object position root... Are you using prefabs and setting parent?  Dont use Awake() register after instantiate.");
			return null;
		}
		
		while (rootTransform.parent != null) {
			rootTransform = rootTransform.parent;
		}
		SceneController controller = rootTransform.GetComponent<SceneController>();		
		return controller;
	}
	
	/// <summary>
	/// Only the first Exception-type message of the run is reported. A trace longer than 256
	/// characters also gets its last 256 characters as a separate field. If gathering the
	/// subscription, storage or device details throws, a smaller event with the message, trace and
	/// device info is sent instead.
	/// </summary>
	public void HandleException(string condition, string stackTrace, LogType type) {
		if (type == LogType.Exception && _isFirstException) {
			_isFirstException = false;
			
			try {
				Dictionary<string, string> exceptionDict = new Dictionary<string, string>();
				exceptionDict.Add("Message", condition);
				exceptionDict.Add("StackTrace", stackTrace);
				if (stackTrace.Length > 256) {
					string trimmedStackTrace = stackTrace.Substring(stackTrace.Length-256);
					exceptionDict.Add("StackTraceStart", trimmedStackTrace);
				}
				exceptionDict.Add("RAM", SystemInfo.systemMemorySize.ToString ());
				exceptionDict.Add("Subscription", SubscriptionManager.Instance.Subscribed.ToString ());
				exceptionDict.Add("FreeDiskSpace", AnalyticsHelper.GetValueRange (StoragePlugin.GetExternalFreeMBSpace (), 100f).ToString ());
				exceptionDict.Add("device/gpu/npot", SystemInfo.deviceModel + " / " + SystemInfo.graphicsDeviceName + " / " + SystemInfo.npotSupport.ToString());
				exceptionDict.Add("ExternalSD", StoragePlugin.IsUsingExternalSDCard() ? "True" : "False");
				exceptionDict.Add("ProcessorType", SystemInfo.processorType);
				AnalyticsManager.Instance.LogEvent("Exception", exceptionDict, 5, true);
				CrashlyticsPlugin.LogException(condition, stackTrace);
			} catch {
				Dictionary<string, string> exceptionDict = new Dictionary<string, string>();
				exceptionDict.Add("Message", condition);
				exceptionDict.Add("StackTrace", stackTrace);
				exceptionDict.Add("device/gpu/npot", SystemInfo.deviceModel + " / " + SystemInfo.graphicsDeviceName + " / " + SystemInfo.npotSupport.ToString());
				AnalyticsManager.Instance.LogEvent("Exception", exceptionDict, 5, true);
				CrashlyticsPlugin.LogException(condition, stackTrace);
			}
		}
	}
}
