/*
 * Plays the world camera's zoom-in and zoom-out clips, fades the HUD panel's alpha over the same
 * clip length, and sets WorldManager.DragReleased around each zoom. Whichever instance runs Awake
 * last becomes the static Instance.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public class WorldCameraController : MonoBehaviour {

  private static WorldCameraController _instance;
  public AnimationClip _zoomIn;
  public AnimationClip _zoomOut;
  private Animation _animation;
  private UIPanel _hudPanel;

  // Sigleton implementation
  public static WorldCameraController Instance {
    get {
        return  _instance;
    }
  }

	void Awake () {
    _instance = this;
    _animation = GetComponent<Animation>();
    _hudPanel = GameObject.Find("WorldHUD").GetComponent<UIPanel>();
	}

  /// <summary>
  /// This is a bare iterator that the caller must pass to StartCoroutine. DragReleased is left
  /// false afterwards, so dragging stays off after a zoom in.
  /// </summary>
  public IEnumerator PlayCameraZoomIn(Action callback) {
    WorldManager.DragReleased = false;
    _animation.clip = _zoomIn;
    _animation.Play();
    StartCoroutine(_hudPanel.AlphaFade(1, 0, _animation.clip.length));
    while (_animation.isPlaying) {
      yield return null;
    }
    callback.Fire();
    WorldManager.DragReleased = false;
  }

  public void PlayCameraZoomOut (Action callback = null) {
    // Unity cannot start a coroutine on an inactive object, so in that case the zoom is skipped
    // and the callback never runs.
    if (gameObject.activeSelf) {
      StartCoroutine(PlayCameraZoomOutAsync(callback));
    }
  }

  public IEnumerator PlayCameraZoomOutAsync (Action callback) {
    WorldManager.DragReleased = false;
    Animation animation = GetComponent<Animation>();
    animation.clip = _zoomOut;
    animation.Play();
    EnableHud();
    // The fade duration reads the clip from the component cached in Awake, which is the zoom-out
    // clip just assigned.
    StartCoroutine(_hudPanel.AlphaFade(0, 1, _animation.clip.length));
    while (animation.isPlaying) {
      yield return null;
    }
    if (callback != null)  {
      callback();
    }

    WorldManager.DragReleased = true;
  }
  public void EnableHud() {
    WorldManager.DragReleased = true;
    ParentMenu.Instance.Enable();
    TalviRixButton.Instance.Enable();
    ShopCartButton.Instance.Enable();
    RandomTvButton.Instance.Enable();
    GoPremiumButton.Instance.Enable();
  }
}
