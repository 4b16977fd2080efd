/*
 * Cross-fades between two textures of a finished level's picture. Play, which the game controller
 * calls after completion, waits 0.5 s, fake-presses to show the second texture, waits 0.4 s,
 * releases to show the first again, and then enables real presses. After that, a real press stops
 * any running fades, plays _soundName and shows the second texture, and releasing shows the first.
 */
using System.Collections;
using UnityEngine;

public class ConnectDotsImageController : MonoBehaviour {
	public UITexture _image01Sprite;
	public UITexture _image02Sprite;
	public string _soundName;
	public float _fadeTime = 0.1f;
	public float _fadeInTime = 2.0f;
	
	public UITexture Image01Sprite	{
  		get { return _image01Sprite; }
	}

	public UITexture Image02Sprite	{
  		get { return _image02Sprite; }
	}
	
	private bool canClick;
	
	private void Start() {
		_image01Sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		_image02Sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	private void OnPress(bool isPressed) {
		Click(isPressed, false);
	}
	
	private void Click(bool isPressed, bool fakeClick) {
		if(canClick && !fakeClick) {
			StopAllCoroutines();
		}
		if(canClick || fakeClick) {
			if(isPressed) {
				if(AudioManager.Instance != null) {
					AudioManager.Instance.Play(_soundName, false);
				}
				StartCoroutine(Fade(_image02Sprite, _image01Sprite, false));
			}	
			else {
				StartCoroutine(Fade(_image01Sprite, _image02Sprite, false));
			}			
		}
	}
	
	public void Play() {
		StartCoroutine(FakeClick());
	}
	
	private IEnumerator FakeClick() {
		var currentTime = 0f;
		while(currentTime < 0.5f) {
			currentTime += Time.deltaTime;
			yield return null;
		}
		Click(true, true);
		currentTime = 0f;
		while(currentTime < 0.4f) {
			currentTime += Time.deltaTime;
			yield return null;
		}
		Click(false, true);
		canClick = true;
	}
	
	private IEnumerator Fade(UITexture panelShow, UITexture panelHide, bool wait) {
		var currentTime = 0f;
		if(wait) {
			while(currentTime < 0.4f) {
				currentTime += Time.deltaTime;
				yield return null;
			}
		}
		currentTime = 0f;
		while(currentTime < _fadeTime) {
			// Alpha changes by currentTime/_fadeTime, so the shown texture rises from 0.8 and the
			// hidden one falls from 0.9. The assignments after the loop set them to exactly 1 and
			// 0.
			panelShow.color = new Color(1.0f, 1.0f, 1.0f, 0.8f + (currentTime/_fadeTime));
			panelHide.color = new Color(1.0f, 1.0f, 1.0f, 0.9f - (currentTime/_fadeTime));
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		panelShow.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		panelHide.color = new Color(1.0f, 1.0f, 1.0f, 0f);
		
	}
}
