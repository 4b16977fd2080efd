/*
 * Covers the screen during scene changes. One path fades a plain colored texture in and out. The
 * other, used when transitions are enabled and SceneManager does not postpone the fade, switches
 * to a TransitionController whose white texture fades away between StartRecording and
 * StopRecording. FadeOut runs before a change and FadeIn after it. They share the color, timer and
 * target texture fields, so one fade should end before another begins.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Syvelix.BravaVo;

public class FadeController : MonoBehaviour 
{
	[SerializeField]
	private UITexture				_fadeTexture;
	[SerializeField]
	private TransitionController	_transitionControllerPrefab;
	
	[SerializeField]
	private GameObject				_root;
	[SerializeField]
	private float					_fadeTime = 1;
	[SerializeField]
	private float					_transitionTime;
    [SerializeField]
    private Camera                  _camera;

	private Color					_currentColor = Color.black;
	private float					_currentFadeTime;
	private float					_currentTime;

	private TransitionController	_transitionController;
	private UITexture				_transitionTexture;
	private bool					_useTransition = true;
	
	public Action					FadeOutCallback;
	public Action					FadeInCallback;
	
	private void Awake()
	{
		_root.SetActive(false);
		// Decides once which path FadeOut and FadeIn take for the life of this object.
		_useTransition = PortabilityConstraints.ShouldUseFadeTransition();
	}
	
	public void Start()
	{
		if (_useTransition)
			SetupTransition();
		_transitionTexture = _fadeTexture;
	}

	private void SetupTransition()
	{
		// The controller is created as a sibling of this object, and both SceneTransition methods
		// need it.
		GameObject transitionController = (GameObject)GameObject.Instantiate(_transitionControllerPrefab.gameObject);
		transitionController.transform.SetParentAndCopyTransform(this.transform.parent);
		_transitionController = transitionController.GetComponent<TransitionController>();
	}
	
	public void SceneTransitionOut()
	{
		_transitionController.StartRecording();
        if (_useTransition)
            _camera.clearFlags = CameraClearFlags.SolidColor;
		_root.SetActive(true);
		
		// Switches the visible texture to the controller's and hides the plain fade texture; the
		// plain path of FadeOut switches it back.
		if (_transitionTexture != _transitionController.Texture)
		{
			_transitionTexture.gameObject.SetActive(false);
			_transitionTexture = _transitionController.Texture;
		}
		
		_currentColor = Color.white;
		_transitionTexture.color = _currentColor;
		
		// No animation runs here: the screen is covered in opaque white at once and the callback
		// fires straight away.
		if(FadeOutCallback != null)
			FadeOutCallback();
	}
	
	public IEnumerator SceneTransitionIn()
	{
		yield return StartCoroutine(FadeIn(Color.white, _transitionTime));
		_transitionController.StopRecording();
	}
	
	public IEnumerator FadeOut(Color color)
	{
		if (_useTransition && !SceneManager.Instance.PostponeFade)
		{
			SceneTransitionOut();
        }
        else
        {
			if (_useTransition)
				_transitionController.Texture.gameObject.SetActive(false);
            _transitionTexture = _fadeTexture;
            _transitionTexture.gameObject.SetActive(true);
            yield return StartCoroutine(FadeOut(color, _fadeTime));
        }
	}
	
	public IEnumerator FadeOut(Color color, float time)
	{
		_currentFadeTime	= time;
		_currentColor		= color;
		_currentTime		= 0;
		// Alpha rises from 0 to 1: with time 1 and frames of 0.25 seconds it reads 0.25, 0.5, 0.75
		// and 1.
		_currentColor.a 	= 0;   
		
		_transitionTexture.color = _currentColor;
		// _root stays active after this fade, so the screen stays covered until FadeIn hides it.
		_root.SetActive(true);
		
		while(_currentTime < _currentFadeTime)
		{
			_currentTime 		+= Time.deltaTime;
			_currentColor.a 	= _currentTime/_currentFadeTime;			
			_transitionTexture.color  = _currentColor;
			yield return null;
		}
		_currentColor.a = 1;
		
		if(FadeOutCallback != null)
			FadeOutCallback();
	}
	
	public IEnumerator FadeIn(Color color)
	{
		if (_useTransition && !SceneManager.Instance.PostponeFade)
		{
			yield return StartCoroutine(SceneTransitionIn());
        }
        else
        {
            yield return StartCoroutine(FadeIn(color, _fadeTime));
        }
	}
	
	public IEnumerator FadeIn(Color color, float time)
	{
		_currentFadeTime	= time;
		_currentColor		= color;
		_currentTime		= 0;
		_transitionTexture.color = color;
		_root.SetActive(true);
		while(_currentTime < _currentFadeTime)
		{
			_currentTime 		+= Time.deltaTime;
			_currentColor.a 	= 1 - _currentTime/_currentFadeTime;			
			_transitionTexture.color  = _currentColor;
            yield return null;
            // Brings back depth-only clearing after the first faded frame, which undoes the
            // solid-color clear set in SceneTransitionOut.
            if (_useTransition)
                _camera.clearFlags = CameraClearFlags.Depth;
		}
		_root.SetActive(false);
		
		if(FadeInCallback != null)
			FadeInCallback();		
	}
}
