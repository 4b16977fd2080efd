using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Syvelix.BravaVo;
using MiniJSON;
using UnityEngine;

public class ScenarioManager : MonoBehaviour {

	const string LastOpenDateKey = "LastOpenKey";
	const string FirstOpenKeySuffix = "FirstOpenKey";
	const string UseEmbeddedScenarioKey = "UseEmbeddedScenarioKey";
	const string SynchedScenarioIdKey = "SynchedScenarioIdKey";
	const string CurrentScenarioIdKey = "CurrentScenarioIdKey";
	const string ScenarioFolder = "Scenario";
	const string ScenarioFileName = "scenario.json";
	const string EmbeddedScenarioFileName = "embeddedScenario.json";
	const int OpenInterval = 3;

	string _scenarioFilePath;
	string _embeddedScenarioFilePath;
	Scenario _currentScenario;
	public bool _verboseMode = true;
	public bool _forceEmbeddedScenario = false;
	bool _scenarioProcessed = false;
	bool _isPluginReady = false;
	static Action _currentFallbackOnPaymentFailure;

	IScenarioPlugin _scenarioPlugin;
	private static ScenarioManager _instance;

	public bool ScenarioProcessed {
		get {
			return _scenarioProcessed;
		}
	}

	public bool IsPluginReady {
		get {
			return _isPluginReady;
		}
	}

	public static ScenarioManager Instance {
		get {
			if (_instance == null) {
				// Falls back to a scene search when Instance is read before Awake has run.
				_instance = FindObjectOfType (typeof(ScenarioManager)) as ScenarioManager;
			}
			return _instance;
		}
	}

	void InitializeScenarioPlugin() {
#if UNITY_EDITOR
		_scenarioPlugin = new ScenarioPluginEditor ();
#else
		_scenarioPlugin = new ScenarioPluginAndroid ();
#endif
		StartCoroutine (WaitAndInit ());
	}

	public bool IsScenarioReady() {
		return _currentScenario != null;
	}

	void UpdateUnityScenario(int scenarioId) {
		if (_verboseMode)
			Debug.Log("[ScenarioManager] Updating Scenario on Kiwi => " + scenarioId);

		// Seta o scenario pro upgrade
		SetUseEmbeddedScenario();

		// Move ate o embedded scenario
		try {
			// The embedded scenario is wrapped under a "GLOBAL" key before it is written, so the
			// file holds an object whose only key is "GLOBAL" rather than the bare embedded text.
			String embeddedScenario = "{ \"GLOBAL\":" + GetEmbeddedScenario() + "}";
			File.WriteAllText(_embeddedScenarioFilePath, embeddedScenario, new UTF8Encoding(false));
		} catch (Exception e) {
			Debug.Log("[ScenarioManager] Error: Could not write " + _embeddedScenarioFilePath + ". " + e.Message);
		}

		_scenarioPlugin.updateScenario (scenarioId, (string message) => {
			UpdateScenarioCallback("ok");
		}, (string message) => {
			UpdateScenarioCallback("error");
		});
	}

	private void ForceEmbeddedScenario() {
		_currentScenario = new Scenario(GetEmbeddedScenario(), "");

		if (_currentScenario.IsValid && _currentScenario.IsEmbedded)
			UpdateUnityScenario(_currentScenario.Id);
		
		if (_verboseMode)
			Debug.Log("[ScenarioManager] EmbeddedScenario : " + _currentScenario.Id);
	}

	private IEnumerator WaitForInitialSetup () {
		// Wait until this class is ready to DO STUFF!
		while (string.IsNullOrEmpty (_scenarioFilePath) || !LocationProvider.Instance.ContentLocationInitialized)
			yield return null;
	}

	private IEnumerator WaitAndInit () {
		yield return StartCoroutine (WaitForInitialSetup ());

		// Init plugin
		string language = LocationProvider.Instance.CurrentContentLocation.LocationLanguage;
		_scenarioPlugin.Init (_scenarioFilePath, _embeddedScenarioFilePath, language);
		
		// Waits for the SDK to try to write scenario file
		yield return StartCoroutine (WaitAndRequestWriteScenario ());

		// The plugin counts as ready once the write has been requested, not when its callback
		// arrives.
		_isPluginReady = true;
	}

	private void UpdateScenarioCallback(string error) {
		if (_verboseMode)
			Debug.Log("[ScenarioManager] UpdateScenarioCallback: " + error);

		if (string.Equals(error, "ok")) {
			ResetUseEmbeddedScenario();
		}
	}

	private IEnumerator WaitAndRequestWriteScenario () {
		yield return StartCoroutine (WaitForInitialSetup ());
		UpdateUnityScenario ();
	}

	public void UpdateUnityScenario() {
		if (_scenarioPlugin != null) {
			_scenarioPlugin.writeScenario (_scenarioFilePath, (string message) => {
				ProcessScenario ("ok");
			}, (string message) => {
				ProcessScenario ("Scenario error");
			});
		}
	}

	private void Synchronize(string error) {
		StartCoroutine (WaitAndRequestWriteScenario());
	}

	private void ProcessScenarioPlayKids(string error) {
		// The forced mode reads only the embedded text. It does not touch the flag, the plugin or
		// the scenario file.
		if (_forceEmbeddedScenario) {
			_currentScenario = new Scenario(GetEmbeddedScenario(), string.Empty);
			_scenarioProcessed = true;
			return;
		}

		// Garante que o scenario embedded seja o id setado, caso haja erro de escrita no 'SaveScenario'
		if (GetUseEmbeddedScenario())
			ForceEmbeddedScenario();
		else if (!string.Equals(error, "ok")) {
			if (_verboseMode)
				Debug.Log("[ScenarioManager] Error processing scenario: " + error);

			ForceEmbeddedScenario();
		} else {
			try {
				string jsonString = File.ReadAllText(_scenarioFilePath, Encoding.UTF8);
				Debug.Log("[ScenarioManager] jsonString: " + jsonString);
				// The embedded text and the remote file are both passed in, and Scenario decides
				// which one it uses. When it ends up embedded, its id is pushed back to the plugin
				// so both sides agree.
				_currentScenario = new Scenario(GetEmbeddedScenario(), jsonString);

				if (_currentScenario.IsEmbedded)
					UpdateUnityScenario(_currentScenario.Id);
				else if (_verboseMode)
					Debug.Log("[ScenarioManager] Remote Scenario: " + _currentScenario.Id);
			} catch (Exception e) {
				Debug.Log("[ScenarioManager] Error: Could not load " + _scenarioFilePath + ". " + e.Message);
				ForceEmbeddedScenario();
			}
		}

		// This is set on every branch except the forced one, which sets it itself before
		// returning.
		_scenarioProcessed = true;
	}

	public void ProcessScenario(string error) {
		ProcessScenarioPlayKids(error);
		// Saving comes after processing, so the stored id reflects the scenario that was just
		// chosen, whether embedded or remote.
		SaveScenario();
	}

	public void SaveScenario() {
		if (_currentScenario != null) {
			// A stored 0 means no id has been saved yet. The first save writes the id without an
			// analytics event. Later changes log "Change Offer", for example "5 => 8".
			int lastScenarioId = PlayerPrefs.GetInt(CurrentScenarioIdKey, 0);

			if (lastScenarioId == 0) {
				PlayerPrefs.SetInt(CurrentScenarioIdKey, _currentScenario.Id);
				PlayerPrefs.Save();
			}
			else if (lastScenarioId != _currentScenario.Id) {
				PlayerPrefs.SetInt(CurrentScenarioIdKey, _currentScenario.Id);
				PlayerPrefs.Save();

				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters["Old Scenario"] = string.Format("{0}", lastScenarioId);
				parameters["New Scenario"] = string.Format("{0}",  _currentScenario.Id);
				parameters["Migration"] = string.Format("{0} => {1}", lastScenarioId, _currentScenario.Id);
				AnalyticsManager.Instance.LogEvent ("Change Offer", parameters, 1, true);
			}
		}
	}

	void Awake() {
		DontDestroyOnLoad (this);
		_instance = this;

		// The folder is created before the paths are set and the plugin starts, so the plugin can
		// write into it.
		Directory.CreateDirectory(StoragePlugin.InternalDataPath + "/" + ScenarioFolder);

		// Seta path do scenario
		_scenarioFilePath = StoragePlugin.InternalDataPath + "/" + ScenarioFolder + "/" + ScenarioFileName;
		_embeddedScenarioFilePath = StoragePlugin.InternalDataPath + "/" + ScenarioFolder + "/" + EmbeddedScenarioFileName;

		InitializeScenarioPlugin ();
	}

	/* Scenario Methods */

	public String GetEmbeddedScenario() {
		// The current location's embedded scenario is used when one is set, otherwise the default
		// location's.
		if (LocationProvider.Instance.CurrentContentLocation != null)
			return LocationProvider.Instance.CurrentContentLocation.EmbeddedScenario.text;

		return LocationProvider.Instance.DefaultLocation.EmbeddedScenario.text;
	}

	bool GetUseEmbeddedScenario() {
		int value = PlayerPrefs.GetInt(UseEmbeddedScenarioKey, 0);
		return value == 1;
	}

	void SetUseEmbeddedScenario() {
		PlayerPrefs.SetInt(UseEmbeddedScenarioKey, 1);
		PlayerPrefs.Save();
	}

	void ResetUseEmbeddedScenario() {
		PlayerPrefs.SetInt(UseEmbeddedScenarioKey, 0);
		PlayerPrefs.Save();
	}

	DateTime GetLastOpenDate() {
		// Preenche o valor default
		if (!PlayerPrefs.HasKey(LastOpenDateKey)) {
			// On first use the default is now minus OpenInterval. That makes lastOpen + 3h equal
			// to the moment it was written, so any later open check passes. For example, written
			// at 10:00 as 07:00, a check at 10:01 passes because 10:01 > 10:00.
			PlayerPrefs.SetString(LastOpenDateKey, System.DateTime.Now.AddHours(-OpenInterval).ToString());
			PlayerPrefs.Save ();
		}

		// Capta o valor
		DateTime lastOpenDate;
		try {
			// The date is stored with ToString and read back with Parse, both using the current
			// culture. If parsing throws, "now" is used, which holds back Open events for the next
			// OpenInterval hours.
			lastOpenDate = DateTime.Parse(PlayerPrefs.GetString(LastOpenDateKey, DateTime.Now.ToString()));
		} catch(Exception e) {
			Debug.Log("[ScenarioManager] Wrong Open time: " + e);
			lastOpenDate = System.DateTime.Now;
		}

		return lastOpenDate;
	}

	void SetLastOpenDate() {
		PlayerPrefs.SetString(LastOpenDateKey, System.DateTime.Now.ToString());
		PlayerPrefs.Save();
	}

	bool IsFirstOpen() {
		// The key depends on both id and version, for example id 12 and version 3 give
		// "c12v3FirstOpenKey". A new id or version therefore counts as a first open again.
		string firstOpenKey = "c" + _currentScenario.Id + "v" + _currentScenario.Version + FirstOpenKeySuffix;
		int firstOpenValue = PlayerPrefs.GetInt(firstOpenKey, 0);
		return firstOpenValue == 0;
	}

	void SetFirstOpen() {
		string firstOpenKey = "c" + _currentScenario.Id + "v" + _currentScenario.Version + FirstOpenKeySuffix;
		PlayerPrefs.SetInt(firstOpenKey, 1);
		PlayerPrefs.Save();
	}

	public bool IsVideoFree(string videoId) {
		return _currentScenario.IsVideoFree(videoId);
	}

	public bool ShouldBlockVideo() {
		return IsAggressiveChurnRule();
	}

	bool IsAggressiveChurnRule() {
		if (SubscriptionManager.Instance.SubscriptionExpired && _currentScenario.IsAggressiveChurn) {
			return true;
		}
		return false;
	}

	public bool IsTrialMode() {
		return _currentScenario != null ? _currentScenario.TrialMode : false;
	}

	public List<string> GetFreeVideos() {
		return _currentScenario != null ? _currentScenario.GetFreeVideos() : new List<string>();
	}

	public int GetCurrentScenarioId() {
		return _currentScenario.Id;
	}

	public bool LockNewSkins() {
		return _currentScenario.LockNewSkins;
	}

	public bool IsUnifiedLoginDisabled() {
		return _currentScenario.IsUnifiedLoginDisabled;
	}

	public bool HasRestoreSettings() {
		List<ScenarioEvent> scenarioEvents = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickSettingsRestore);
		return scenarioEvents != null && scenarioEvents.Count > 0;
	}

	public bool ShouldShowReferral() {
		return _currentScenario.ShouldShowReferral;
	}

	public bool ShouldHideOtherAppsWagon() {
		return _currentScenario.ShouldHideOtherAppsWagon;
	}

	public void HandleOnClickLockedVideo(string originCharacter) {
		AdjustPlugin.Instance.LogEvent (AdjustEvent.CLICK_LOCKED_CONTENT);
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedVideo);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickLockedVideo);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnClickLockedPuzzle() {
		AdjustPlugin.Instance.LogEvent (AdjustEvent.CLICK_LOCKED_CONTENT);
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedPuzzle);
		// When the scenario has no puzzle events, the locked video events are used, but the
		// trigger sent to analytics stays "puzzle".
		if (scenarioEventList.Count == 0) {
			scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedVideo);
		}
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickLockedPuzzle);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnChurned() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.Churned);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.Churned);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnClickLockedSkin() {
		AdjustPlugin.Instance.LogEvent (AdjustEvent.CLICK_LOCKED_CONTENT);
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedSkin);
		// Same fallback as for puzzles: locked video events are used, while the trigger reports a
		// skin.
		if (scenarioEventList.Count == 0) {
			scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedVideo);
		}
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickLockedSkin);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnClickAccountTrialOffer() {
		SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.AccountTrial, string.Empty);
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnUrlSchemeStartCarrierFlow() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickShopCart);
		// The URL scheme flow uses shop cart events, falling back to locked video events, and
		// stops at the first carrier action that reports it executed.
		if (scenarioEventList.Count == 0) {
			scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedVideo);
		}
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			if(scenarioEvent.Action.Type == ScenarioAction.ActionType.ShowSubscriptionPopup) {
				if(scenarioEvent.Action is ShowWebSubscriptionPopupAction) {
					var action = scenarioEvent.Action as ShowWebSubscriptionPopupAction;
					// The trigger is set before executing, so it also stays set when the action
					// declines.
					AnalyticsManager.Instance.SubscriptionTrigger = "url_scheme";
					if (action != null && action.ExecuteCarrierAction()) {
						return;
					}
				}
				if (scenarioEvent.Action is ShowPlatformSubscriptionPopupAction) {
					var action = scenarioEvent.Action as ShowPlatformSubscriptionPopupAction;
					AnalyticsManager.Instance.SubscriptionTrigger = "url_scheme";
					if (action != null && action.ExecuteCarrierAction()) {
						return;
					}
				}
				if (scenarioEvent.Action is ShowWhiteGoogleAndPartnerPopupAction) {
					var action = scenarioEvent.Action as ShowWhiteGoogleAndPartnerPopupAction;
					AnalyticsManager.Instance.SubscriptionTrigger = "url_scheme";
					if (action != null && action.ExecuteCarrierAction()) {
						return;
					}
				}
			}
		}
	}

	public void HandleOnClickShopCartButton() {
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickShopCart);
		if (scenarioEventList.Count == 0) {
			scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickLockedVideo);
		}
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickShopCart);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnClickFreeTimeSubscription() {
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public void HandleOnClickSettingsSubscription() {
		if (NeedToHandleChurn()) {
			HandleOnChurned();
			return;
		}

		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			string subscriptionTrigger = ScenarioEvent.GetTriggerString(ScenarioEvent.EventTrigger.ClickSettingsSubscription);
			AnalyticsManager.Instance.SubscriptionTrigger = subscriptionTrigger;
			scenarioEvent.Fire();
		}
	}

	public bool CanShowOnOpen(ScenarioEvent scenarioEvent) {
		// Config validation
		if (scenarioEvent == null || scenarioEvent.Action == null)
			return false;

		// A pending web blog link from a URL scheme suppresses every open popup.
		if (UrlSchemeManager.Instance.PendingShowWebBlog)
			return false;

		// Logic validation
		bool canShow = false;
		// Subscribed users get no subscription offers on open, while other action types still
		// pass.
		if (SubscriptionManager.Instance.Subscribed &&
		    (scenarioEvent.Action.Type == ScenarioAction.ActionType.ShowNativeSubscription || 
		     scenarioEvent.Action.Type == ScenarioAction.ActionType.ShowSubscriptionPopup)) {
			canShow = false;
		} else {
			canShow = true;
		}

		return canShow;
	}

	bool CanShowOnOpen(List<ScenarioEvent> scenarioEventList) {
		// Note: Window Events have priority by order in scenario
		// On the first open only the first-open events may show.
		if (IsFirstOpen() && scenarioEventList.Exists(scenarioEvent => scenarioEvent.Trigger != ScenarioEvent.EventTrigger.FirstOpen))
			return false;

		ScenarioEvent firstEventFound = null;
		// Only the first qualifying event is used, so the order of events in the scenario sets
		// their priority.
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			if (CanShowOnOpen(scenarioEvent)) {
				firstEventFound = scenarioEvent;
				break;
			}
		}
		if (firstEventFound != null) {
			// Churn handling replaces the found event only once some event has qualified. If
			// nothing qualifies, no churn popup is shown either.
			if (NeedToHandleChurn ()) {
				HandleOnChurned();
				return true;
			} else {
				return firstEventFound.Fire ();
			}
		}

		return false;
	}

	public bool IsOrlandoPromotion() {
		return _currentScenario.IsOrlandoPromotion;
	}

	public bool IsChristmasPromotion() {
		return _currentScenario.IsChristmasPromotion;
	}

	public bool NeedToShowOrlandoPromotionParentalGate() {
		return _currentScenario.NeedToShowOrlandoPromotionParentalGate;
	}

	public bool ShowOnFirstOpen() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.FirstOpen);
		bool canShow = false;

		if (IsFirstOpen()) {
			canShow = CanShowOnOpen(scenarioEventList);
		}

		return canShow;
	}

	public bool ShowOnOpenExpired() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.OpenExpired);
		bool canShow = false;

		if (SubscriptionManager.Instance.SubscriptionExpired) {
			canShow = CanShowOnOpen(scenarioEventList);
		}

		return canShow;
	}

	public void ShowOnOpen() {
		DateTime lastOpenDate = GetLastOpenDate();
		DateTime nowDate = System.DateTime.Now;
		// Open events are limited to one attempt per OpenInterval hours. The date is updated even
		// when nothing was fired.
		if (nowDate > lastOpenDate.AddHours(OpenInterval)) {
			List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.Open);
			CanShowOnOpen(scenarioEventList);

			// Update Last Open
			SetLastOpenDate();
		}
	}

	public bool ShowFreeTimePopup() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.Open);
		bool canShow = false;

		ScenarioEvent freeEventFound = null;
		// No break here, so the last ShowFreeTimePopup event in the list is picked.
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			if (scenarioEvent.Action.Type == ScenarioAction.ActionType.ShowFreeTimePopup) {
				freeEventFound = scenarioEvent;
			}
		}
		if (freeEventFound != null) {
			// The event is removed before firing, so it can show only once for this loaded
			// scenario.
			_currentScenario.RemoveEvent(freeEventFound);
			canShow = freeEventFound.Fire ();
		}
		return canShow;
	}

	public void HandleOnOpen() {
		// A pending partner feedback skips login, popups and the first-open mark entirely.
		if (PartnerUtils.PlayerPrefsPendingPartnerFeedback) {
			PartnerManager.Instance.ShowPartnerFeedback ();
		} else {
			// and then we do login validation
			LoginManager.Instance.SignInWithTokenAutomatically (false);

			// The carrier retry popup needs both the platform flag and every saved carrier
			// parameter. It replaces all other open popups for this launch.
			if(PlatformUtils.ShowPopupOnNextOpen() && CheckCarrierBillingParameters()) {	
				SubscriptionAction.SubscriptionPopupFlowTemplate template = GetFlowTemplate();

				AnalyticsManager.Instance.LogEvent ("CF2_SUBSCRIPTION_FAIL_POPUP", 1);
				WindowsManager.Instance.ShowOptInPopup (LocationProvider.Instance.GetString ("CarrierBillingTryAgainTitle"),
					LocationProvider.Instance.GetString ("CarrierBillingTryAgainMessage"), Subscribe, Cancel, template);
			} else if (!ShowFreeTimePopup () && !ShowOnFirstOpen () && !ShowOnOpenExpired ()) {
				ShowOnOpen ();
			}

			// Set FirstOpen
			if (IsFirstOpen ()) {
				SetFirstOpen ();
			}
		}
	}

	bool CheckCarrierBillingParameters () {
		return ShowPopupNextOpenAction(false);
	}

	void Subscribe () {
		AnalyticsManager.Instance.LogEvent ("CF2_SUBSCRIPTION_FAIL_CLICK_YES", 1);
		ShowPopupNextOpenAction (true);
	}

	bool ShowPopupNextOpenAction (bool subscribe) {
		string dddJsonKey = SubscriptionControllerBravaVo.DDD_NINE_DIGITS_KEY;
		string carrierSkuKey = SubscriptionControllerBravaVo.CARRIER_SKU_KEY;
		string waitingTitleKey = SubscriptionControllerBravaVo.WAITING_TITLE_KEY;
		string waitingMessageKey = SubscriptionControllerBravaVo.WAITING_MESSAGE_KEY;

		string dddNineDigitsJson = PlayerPrefs.GetString(dddJsonKey, string.Empty);
		List<string> dddNineDigits = Json.Deserialize (dddNineDigitsJson) as List<string>;
		string sku = PlayerPrefs.GetString(carrierSkuKey, string.Empty);
		string title = PlayerPrefs.GetString(waitingTitleKey, string.Empty);
		string message = PlayerPrefs.GetString(waitingMessageKey, string.Empty);
		SubscriptionAction.SubscriptionPopupFlowTemplate template = GetFlowTemplate();

		// When subscribing, the saved values are passed on without the completeness check used for
		// the popup decision.
		if (subscribe) {
			SubscriptionControllerBravaVo subscriptionController = new SubscriptionControllerBravaVo();
			subscriptionController.SetupCarrierBilling (sku, dddNineDigits, title, 
				message, false, null, null, template);
			subscriptionController.Execute();
		}
		else {
			// The retry is offered only when the phone list is non-empty and the SKU, title and
			// message are all non-empty strings.
			if (dddNineDigits != null && dddNineDigits.Count > 0 &&
				!string.IsNullOrEmpty(sku) &&
				!string.IsNullOrEmpty(title) &&
				!string.IsNullOrEmpty(message)) {
				return true;
			}
		}
		return false;
	}

	SubscriptionAction.SubscriptionPopupFlowTemplate GetFlowTemplate () {
		string flowTemplateKey = SubscriptionControllerBravaVo.FLOW_TEMPLATE_KEY;
		SubscriptionAction.SubscriptionPopupFlowTemplate template = SubscriptionAction.SubscriptionPopupFlowTemplate.Blue;
		try {
			template = (SubscriptionAction.SubscriptionPopupFlowTemplate) PlayerPrefs.GetInt(flowTemplateKey, 
				(int)SubscriptionAction.SubscriptionPopupFlowTemplate.Blue);
		} catch (Exception e) {
			Debug.LogError("[ScenarioManager] Wrong flowTemplate - Message: " + e.Message);
		}
		return template;
	}

	void Cancel () {
		AnalyticsManager.Instance.LogEvent ("CF2_SUBSCRIPTION_FAIL_CLICK_NO", 1);
	}

	public bool HasOpenAction() {
		if (IsFirstOpen()) {
			List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.FirstOpen);
			foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
				if (CanShowOnOpen(scenarioEvent)) {
					return true;
				}
			}
		}

		if(SubscriptionManager.Instance.SubscriptionExpired) {
			List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.OpenExpired);
			foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
				if (CanShowOnOpen(scenarioEvent)) {
					return true;
				}
			}
		}

		// This mirrors the checks in HandleOnOpen without firing anything, though reading the date
		// can still write its default.
		DateTime lastOpenDate = GetLastOpenDate();
		DateTime nowDate = System.DateTime.Now;
		if (nowDate > lastOpenDate.AddHours(OpenInterval)) {
			List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.Open);
			foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
				if (CanShowOnOpen(scenarioEvent)) {
					return true;
				}
			}
		}

		return false;
	}

	private bool HasChurnedAction() {
		List<ScenarioEvent> scenarioEventList = _currentScenario.GetEvents(ScenarioEvent.EventTrigger.Churned);
		foreach (ScenarioEvent scenarioEvent in scenarioEventList) {
			if (scenarioEvent.Action != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Churn handling needs an expired subscription and at least one Churned event that has an
	/// action.
	/// </summary>
	private bool NeedToHandleChurn() {
		return HasChurnedAction() && SubscriptionManager.Instance.SubscriptionExpired;
	}

	public string GetCurrentScenarioFilePath() {
		if (_currentScenario != null) {
			// The path returned follows the source the loaded scenario actually uses.
			if (_currentScenario.IsEmbedded) {
				Debug.Log (_embeddedScenarioFilePath);
				return _embeddedScenarioFilePath;
			} else {
				Debug.Log (_scenarioFilePath);
				return _scenarioFilePath;
			}
		}
		return null;
	}

	public static void SetCurrentFallbackOnPaymentFailure(Action fallbackOnFailure) {
		_currentFallbackOnPaymentFailure = fallbackOnFailure;
	}

	public static void FallbackOnPaymentFailure(string error) {
		// A user cancellation does not run the fallback. Every other error runs the last action
		// registered with SetCurrentFallbackOnPaymentFailure.
		if(!error.Contains("User cancelled")) {
			_currentFallbackOnPaymentFailure.Fire();
		}
		Debug.Log("[ScenarioManager] FallbackOnPayment: " + error);
	}
}
