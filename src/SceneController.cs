/*
 * Marks the root of a loaded scene: on Start it registers with SceneManager, which then drives it
 * through Activated, Desactived and Destroyed, each forwarded in order to the registered
 * listeners. Activation also applies the scene's MultiTouch setting to input, and the two input
 * methods run their event delegate lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvelix.BravaVo;
using System;

public class SceneController : MonoBehaviour {	

	public String Name;
	public SceneData.SceneCategory[] PreLoadScenes;	
	public bool DeleteOnChangeScene;
	public bool MultiTouch;
	public AudioDataCollection _audioDataCollection;
	
	/// <summary>
	/// SceneManager fills this with child objects that were inactive when the scene registered, and
	/// switches them off again whenever this scene becomes active.
	/// </summary>
	public List<GameObject> DisabledObjects = new List<GameObject>();
	
	private List<ISceneLifeCycleListener> _listeners = new List<ISceneLifeCycleListener>();
	
	public List<ISceneLifeCycleListener> Listeners {
		get { return _listeners; }
		set { _listeners = value; }
	}
		
	public AudioDataCollection AudioDataCollection {
		get {
			return _audioDataCollection;
		}
	}	
	
	public List<EventDelegate> OnEnableInput = new List<EventDelegate>();
	
	public List<EventDelegate> OnDisableInput = new List<EventDelegate>();	
	
	void Start () {
		if (SceneManager.Instance != null) {
			SceneManager.Instance.SceneControllerStarted(this);
		}
	}
		
	public void Activated(bool reuse, string lastSceneName) {
		Input.multiTouchEnabled = MultiTouch;
		
		foreach (ISceneLifeCycleListener listener in _listeners) {
			listener.Activated(reuse, lastSceneName);
		}
	}
	
	public void Desactived() {
		foreach (ISceneLifeCycleListener listener in _listeners) {
			listener.Desactived();
		}
	}
	
	public void Destroyed() {
		foreach (ISceneLifeCycleListener listener in _listeners) {
			listener.Destroyed();
		}
	}

	public void DisableInput() {
		EventDelegate.Execute(OnDisableInput);
	}
	
	public void EnableInput() {
		EventDelegate.Execute(OnEnableInput);
	}
}
