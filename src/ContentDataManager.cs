/*
 * Decides whether the main content JSON has to be loaded again, and runs the loading as coroutines
 * on the controller MonoBehaviour passed to the constructor. Load checks a load timestamp kept in
 * PlayerPrefs and starts LoadContentTreeAsync unless a load is already running. OnMainJsonLoaded
 * records whether new content arrived, saves the timestamp in that case, and fires the stored
 * callback once. The coroutine waits until MainJsonData is Available; when content is new it also
 * runs the video group strategy. It then sets IsContentTreeFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ContentDataManager {

	public string Tag = "[ContentDataManager] ";
	
	/// <summary>
	/// Refresh interval in seconds: 1800 is 30 minutes. It is serialized, so a value set in the
	/// inspector replaces this default.
	/// </summary>
	[SerializeField]
	private float SECONDS_TO_REFRESH = 1800;
	private const string LAST_CONTENT_TREE_LOAD_KEY = "LastContentTreeLoad";
	/// <summary>
	/// The round-trip "O" format is needed because IsContentTreeUpdateNeeded reads the saved string
	/// back with ParseExact in this same format.
	/// </summary>
	private const string FMT = "O";
	
	private bool _isLoadingMainJson;
	private bool _isContentTreeFinished;
	
	private MonoBehaviour _controller;
	private Action<bool> _onMainJsonLoadedCallback;
	
	private bool _hasNewContent;
	
	#region Properties
	public MainJsonData MainJsonData { get; set; }
	public VideoGroupData VideoGroupData { get; set; }
	
	public bool IsContentTreeFinished {
		get {
			return _isContentTreeFinished;
		}
	}
	#endregion
	
	public ContentDataManager(MonoBehaviour controller) {
		_controller = controller;
	}
	
	public void Load(bool forceUpdate, Action<bool> mainJsonLoadedCallback) {
		// The field is overwritten on every call, even one made while a load is running, so the
		// latest caller's callback is the one OnMainJsonLoaded fires.
		_onMainJsonLoadedCallback = mainJsonLoadedCallback;
		
		if(!forceUpdate) {
			forceUpdate = IsContentTreeUpdateNeeded();
		}
		
		if(!IsMainJsonLoaded() || forceUpdate) {
			// This guard stops a second coroutine from starting; it is cleared only after the main
			// JSON becomes Available.
			if(!_isLoadingMainJson) {
				_isLoadingMainJson = true;
				_isContentTreeFinished = false;
				_controller.StartCoroutine(LoadContentTreeAsync(forceUpdate));
			}
		}
	}
	
	public bool IsMainJsonLoaded() {
		return MainJsonData != null && MainJsonData.State == ContentTreeInfo.ContentState.Available;
	}
	
	public void OnMainJsonLoaded(bool hasNewContent) {
		_hasNewContent = hasNewContent;
		if(hasNewContent) { 
			SaveContentTreeLoadTime();
		}
		_onMainJsonLoadedCallback.Fire<bool>(hasNewContent);
		// Cleared after firing so that a later call does not notify the same caller twice.
		_onMainJsonLoadedCallback = null;
	}
	
	public string ConvertDateTimeToString(DateTime time) {
		return time.ToString(FMT);
	}
	
	#region Coroutine methods
	public IEnumerator DownloadVideoLists(string groupId) {
		VideoGroupLoadStrategy loadStrategy = new VideoGroupLoadStrategy(_controller);
        yield return _controller.StartCoroutine(loadStrategy.DownloadVideoLists(this, groupId));
	}
	
	private IEnumerator LoadContentTreeAsync(bool forceUpdate) {
		Debug.Log (Tag + "Starting to load content tree...");
		AContentLoadStrategy loadStrategy = new MainJsonLoadStrategy(_controller, forceUpdate);
		
		yield return _controller.StartCoroutine(loadStrategy.Execute(this));
		
		// Polls once per frame. If the main JSON never reaches Available, this loop keeps running
		// and _isLoadingMainJson stays true, so Load starts nothing new.
		while(!IsMainJsonLoaded()) {
			yield return null;
		}
		
		_isLoadingMainJson = false;
		
		if(_hasNewContent) {
			loadStrategy = new VideoGroupLoadStrategy(_controller);
			_isContentTreeFinished = false;
			yield return _controller.StartCoroutine(loadStrategy.Execute(this));
		}
		// With nothing new, the tree loaded before stands.
		_isContentTreeFinished = true;
	}
	#endregion
	
	#region Last Load Utility Methods
	private void SaveContentTreeLoadTime() {
		DateTime now = DateTime.Now;
		string nowStr = ConvertDateTimeToString(now);
		PlayerPrefs.SetString(LAST_CONTENT_TREE_LOAD_KEY, nowStr);
		PlayerPrefs.Save();
	}
	
	private bool IsContentTreeUpdateNeeded() {
		DateTime now = DateTime.Now;
		// With no saved value, the default is now, so the difference is 0 and no update is needed.
		// Duration makes the gap absolute, so a clock set backwards also counts. For example,
		// saved 10:00 and now 10:31 gives 1860 seconds, which is at least 1800, so the result is
		// true.
		string lastTree = PlayerPrefs.GetString(LAST_CONTENT_TREE_LOAD_KEY, ConvertDateTimeToString(now));
		DateTime lastTreeDate = DateTime.ParseExact(lastTree, FMT, System.Globalization.CultureInfo.InvariantCulture);
		
		int diffInSeconds = (int)(now - lastTreeDate).Duration().TotalSeconds;
		
		return diffInSeconds >= SECONDS_TO_REFRESH;
	}
	#endregion
}
