using System;
using System.Collections;
using System.Collections.Generic;
using Syvelix.BravaVo;
using UnityEngine;

/// <summary>
/// Runs the app's deep links one at a time. Links come from the wagons and other screens, and
/// from the system: the Android side sends the link the app was opened with to this object's
/// GetUrlSchemeCallback (UnitySendMessage "UrlSchemeManager", "GetUrlSchemeCallback", url).
/// </summary>
public class UrlSchemeManager : MonoBehaviour {
	private static UrlSchemeManager _instance;
	public static UrlSchemeManager Instance {
		get { return _instance; }
	}

	// Set by an action that leaves the world for its scene; the wagon clears it when the world
	// comes back.
	private bool _urlSchemeFlow = false;
	public bool UrlSchemeFlow {
		get { return _urlSchemeFlow; }
		set { _urlSchemeFlow = value; }
	}

	// A web page link waits to be shown; the scenario holds back its popups on open meanwhile.
	private bool _pendingShowWebBlog = false;
	public bool PendingShowWebBlog {
		get { return _pendingShowWebBlog; }
		set { _pendingShowWebBlog = value; }
	}

	// Each link with whether it came while the app was still starting.
	private Queue<KeyValuePair<string, bool>> _pendingUrls = new Queue<KeyValuePair<string, bool>>();
	private bool _isRunning = false;
	private bool _hasAppStarted = false;

	void Awake() {
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Queues a link. Links run in the order they came, each after the previous one has finished.
	/// </summary>
	public void GetUrlSchemeCallback(string url) {
		if (string.IsNullOrEmpty(url)) {
			Debug.LogWarning("[UrlSchemeManager] Empty url ignored");
			return;
		}

		_pendingUrls.Enqueue(new KeyValuePair<string, bool>(url, !HasAppStarted()));
		if (!_isRunning) {
			StartCoroutine(RunPendingUrls());
		}
	}

	/// <summary>
	/// Turns true once the first scene after the loader has finished loading, and stays true.
	/// </summary>
	private bool HasAppStarted() {
		if (!_hasAppStarted) {
			SceneManager sceneManager = SceneManager.Instance;
			_hasAppStarted = sceneManager != null && !SceneManager.IsLoading &&
				sceneManager.CurrentScene != SceneData.SceneCategory.EntryPoint &&
				sceneManager.CurrentScene != SceneData.SceneCategory.Loader;
		}
		return _hasAppStarted;
	}

	private IEnumerator RunPendingUrls() {
		_isRunning = true;
		while (_pendingUrls.Count > 0) {
			// Links are built only once the app has started, when the content they name is known,
			// and never while a scene loads or fades, since a scene asked for then would not load.
			while (!HasAppStarted() || SceneManager.IsLoading || SceneManager.Instance.IsFading) {
				yield return null;
			}

			KeyValuePair<string, bool> pending = _pendingUrls.Dequeue();
			UrlSchemeAction action = UrlSchemeAction.BuildAction(pending.Key, pending.Value);
			if (!action.CanExecute()) {
				Debug.Log("[UrlSchemeManager] Action can not execute now, dropped: " + pending.Key);
				continue;
			}

			// Steps the action here so that an error in it ends only that action.
			IEnumerator routine = action.Execute();
			while (true) {
				object current;
				try {
					if (!routine.MoveNext()) {
						break;
					}
					current = routine.Current;
				} catch (Exception ex) {
					Debug.LogError("[UrlSchemeManager] Action failed for " + pending.Key + ": " + ex);
					break;
				}
				yield return current;
			}
		}
		_isRunning = false;
	}
}
