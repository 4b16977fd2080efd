/*
 * Plays a staged intro. On Start, every layer's child Animation components are snapped to a reset
 * clip. A coroutine then waits three frames, moves the pivot to a fixed height and starts an intro
 * clip on each layer after that layer's delay. Each counted intro clip hands this controller to
 * the object's LayerAnimationController, which reports back through RegisterAnimationFinished.
 * Once all layers have started and the finished count matches the started count, the intro is
 * marked executed, the scene flag is set and this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using Syvelix.BravaVo;

[System.Serializable]
public class IntroAnimationClip
{
	public GameObject _clip;
	public float _delay;

	public GameObject Clip{
		get{
			return _clip;
		}
	}
	
	public float Delay{
		get{
			return _delay;
		}
	}
}

public class IntroAnimationController : MonoBehaviour 
{
	private const string StartedStateKey = "intro_started";
	
	public IntroAnimationClip[] _animatedLayers;
	public GameObject _layerPivot;
	public int PivotPoint = -2352;
	
	/// <summary>
	/// Each list is tried in order, and only the first clip name found on an Animation is played.
	/// </summary>
	private string[] _resetAnimations= {"ZeroScale", "ZeroFade"};
	private string[] _introAnimations= {"BounceIntro", "FadeIntro", "ScaleIntro" };

	private int _animationsStarted;
	private int _animationsFinished;
	private bool _allLayersStarted;

	private void Start ()
	{
		ResetAllAnimations();
		StartCoroutine(PlayAllAnimations());
	}

	// Update is called once per frame
	private void Update () 
	{

	}

	public void ResetAllAnimations()
	{
		foreach (IntroAnimationClip animation in _animatedLayers)
		{
			Animation[] childrenAnimations = animation.Clip.GetComponentsInChildren<Animation>();
			foreach (Animation anim in childrenAnimations)
			{
				PlayClip(anim, _resetAnimations, false);
			}
		}
	}

	/// <summary>
	/// Reset clips pass false so they are not counted as pending finishes. Every played clip needs
	/// a LayerAnimationController on the same object, because the GetComponent result is used
	/// without a check.
	/// </summary>
	private void PlayClip(Animation clip, string[] animOptions, bool registerStart = true)
	{
		if (clip != null)
		{
			foreach (string s in animOptions) 
			{
				AnimationClip anim = clip.GetClip(s);
				if (anim != null)
				{
					if(registerStart)
					{
						_animationsStarted++;
					}

					clip.gameObject.GetComponent<LayerAnimationController>().IntroController = this;
					clip.Play(anim.name);
					break;
				}
			}
		}
	}

	public IEnumerator PlayAllAnimations()
	{
		yield return null;
		yield return null;
		yield return null;

		// Only y is moved to PivotPoint; x and z are kept.
		_layerPivot.transform.position = new Vector3(_layerPivot.transform.position.x, PivotPoint, _layerPivot.transform.position.z);
		
		foreach (IntroAnimationClip animation in _animatedLayers)
		{
			yield return new WaitForSeconds(animation.Delay);
			
			Animation[] childrenAnimations = animation.Clip.GetComponentsInChildren<Animation>();
			foreach (Animation anim in childrenAnimations)
			{
				PlayClip(anim, _introAnimations);
			}
		}

		_allLayersStarted = true;
		// The check is also made here because every clip may have finished during the delays, or
		// none was started (0 == 0). In either case RegisterAnimationFinished would not end the
		// intro.
		if(_animationsFinished == _animationsStarted)
		{
			AnimationFinished();
		}
	}

	public void RegisterAnimationFinished()
	{
		_animationsFinished++;
		// The intro only ends once every layer has started, so clips finishing before later
		// layers start cannot end it early.
		if(_allLayersStarted && _animationsFinished == _animationsStarted)
		{
			AnimationFinished();
		}
	}
	
	private void AnimationFinished()
	{
		WorldManager.IntroExecuted();
		SceneStateUtils.SetSceneState(StartedStateKey, true);
		
		Destroy(gameObject);
	}
}
