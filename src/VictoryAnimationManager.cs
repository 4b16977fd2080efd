/*
 * Plays a layered Spine victory sequence. PlayBGAnimation builds the fade background once, plays
 * its pop then idle animation and starts the particles. Half a second later, PlayVictoryAnimation
 * builds the victory skeleton, the lupi skeleton and the banner once. It attaches each as a
 * GameObjectAttachment to a named slot of the skeleton beneath it. Lupi appears a further second
 * later. A Complete event on the victory state starts Deactivate, which waits three seconds,
 * replays both pop animations and hides everything. OnDisable destroys all instances so the next
 * run rebuilds them.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System.Collections.Generic;

using GameObjectAttachment = Spine.GameObjectAttachment;

public class VictoryAnimationManager : MonoBehaviour
{
	/// <summary>
	/// Prefab fields; each matching Instance field holds the single copy made from it.
	/// </summary>
	public GameObject _victoryAnimationPrefab;
	public ParticleSystem _particleSystem;
	GameObject _victoryAnimationInstance;
	
	public GameObject _lupiSkeleton;
	GameObject _lupiSkeletonInstance;
	
	public GameObject _yeahStripSkeleton;
	GameObject _yeahStripSkeletonInstance;
	
	public GameObject _fadeBGSkeleton;
	GameObject _fadeBGSkeletonInstance;

	SkeletonAnimation _fadeBGAnimationSkeleton;
	
	SkeletonAnimation _victoryAnimationSkeleton;
	
	public string _bgFadePopAnimation = string.Empty;
	public string _bgFadeIdleAnimation = string.Empty;
	
	public string _victoryAnimationName = string.Empty;
	public string _victoryIdleAnimationName = string.Empty;
	public string _lupiAnimationName = string.Empty;
	
	string _animationSlot = "success_animation";
	string _lupiSlot = "lupi_position";
	string _yeahStripSlot = "banner";

	public GameObject VictoryAnimationInstance
	{
	    get
	    {
	        return _victoryAnimationInstance;
	    }
	}

	public void PlayBGAnimation()
	{
		// Built on first use only; later calls just reactivate it and restart its animations.
		if(_fadeBGSkeletonInstance == null)
		{
			_fadeBGSkeletonInstance = Instantiate(_fadeBGSkeleton) as GameObject;
			_fadeBGSkeletonInstance.transform.parent = transform;
			_fadeBGSkeletonInstance.transform.localPosition = Vector3.zero;
			_fadeBGSkeletonInstance.transform.localScale = Vector3.one;
			_fadeBGAnimationSkeleton = _fadeBGSkeletonInstance.GetComponent<SkeletonAnimation>();
			_fadeBGAnimationSkeleton.zSpacing = 1.0f;
		}

		_fadeBGSkeletonInstance.SetActive(true);
		_fadeBGAnimationSkeleton.state.SetAnimation(0,_bgFadePopAnimation,false);
		// The idle animation is queued straight after pop and loops.
		_fadeBGAnimationSkeleton.state.AddAnimation(0,_bgFadeIdleAnimation,true,0.0F);

		_particleSystem.Play();
		
		StartCoroutine(PlayVictoryAnimation());
	}

	public IEnumerator PlayVictoryAnimation()
	{
		// Runs half a second after PlayBGAnimation, which must have run first so
		// _fadeBGAnimationSkeleton exists.
		yield return new WaitForSeconds(0.5f);

		// These three are created together here and cleared together in OnDisable, so they are
		// either all null or all set.
		if(_victoryAnimationInstance == null && _lupiSkeletonInstance == null && _yeahStripSkeletonInstance == null)
		{
			_victoryAnimationInstance = Instantiate(_victoryAnimationPrefab) as GameObject;
			_victoryAnimationInstance.transform.parent = transform;
			_victoryAnimationInstance.transform.localPosition = new Vector3(0,0,-1);
			_victoryAnimationInstance.transform.localScale = Vector3.one;
			_victoryAnimationSkeleton = _victoryAnimationInstance.GetComponent<SkeletonAnimation>();
			
			// The victory instance rides on the background's slot named by _animationSlot.
			_fadeBGAnimationSkeleton.skeleton.FindSlot(_animationSlot).attachment = new GameObjectAttachment(_victoryAnimationInstance,"animation");
			
			_lupiSkeletonInstance = Instantiate(_lupiSkeleton) as GameObject;
			_lupiSkeletonInstance.transform.parent = transform;
			_lupiSkeletonInstance.transform.localScale = Vector3.one;
			_lupiSkeletonInstance.transform.localPosition = new Vector3(0,0,-2);
			
			// Lupi and the banner attach to slots of the victory skeleton, not of the background.
			_victoryAnimationSkeleton.skeleton.FindSlot(_lupiSlot).attachment = new GameObjectAttachment(_lupiSkeletonInstance,"lupi");
			
			_yeahStripSkeletonInstance = Instantiate(_yeahStripSkeleton) as GameObject;
			_yeahStripSkeletonInstance.transform.parent = transform;
			_yeahStripSkeletonInstance.transform.localScale = Vector3.one;
			_yeahStripSkeletonInstance.transform.localPosition = new Vector3(0,0,-3);
			
			Debug.Log(_victoryAnimationSkeleton);
			Debug.Log(_yeahStripSlot);
			Debug.Log(_yeahStripSkeletonInstance);
			
			_victoryAnimationSkeleton.skeleton.FindSlot(_yeahStripSlot).attachment = new GameObjectAttachment(_yeahStripSkeletonInstance,"yeahStripe");
			
			Debug.Log(_victoryAnimationSkeleton.skeleton.FindSlot(_yeahStripSlot).attachment);
			
			_victoryAnimationSkeleton.zSpacing = 0.1f;
			
			// Kept hidden until StartLupiAnimation shows it one second after the victory animation
			// starts.
			_lupiSkeletonInstance.SetActive(false);
	
			// Subscribed only inside the build branch, so replays add no extra handlers; instances
			// rebuilt after OnDisable get one fresh subscription.
			_victoryAnimationSkeleton.state.Complete += AnimationEnded;
	  	}
			
		_victoryAnimationInstance.SetActive(true);
		_yeahStripSkeletonInstance.SetActive(true);
		
		_victoryAnimationSkeleton.state.SetAnimation(0,_victoryAnimationName,false);
		// The idle animation loops after the main victory animation.
		_victoryAnimationSkeleton.state.AddAnimation(0,_victoryIdleAnimationName,true,0.0F);
		
		StartCoroutine(StartLupiAnimation());
	}
	
	IEnumerator StartLupiAnimation()
	{
		yield return new WaitForSeconds(1.0f);
		
		_lupiSkeletonInstance.SetActive(true);
		SkeletonAnimation lupiAnimation = _lupiSkeletonInstance.GetComponent<SkeletonAnimation>();
		lupiAnimation.state.SetAnimation(0,_lupiAnimationName,true);

	}
	
	/// <summary>
	/// The parameters are ignored, and each Complete event starts its own Deactivate coroutine.
	/// </summary>
	void AnimationEnded(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		StartCoroutine(Deactivate());
	}
	
	IEnumerator Deactivate()
	{
		yield return new WaitForSeconds(3.0f);
	
		_victoryAnimationSkeleton.state.SetAnimation(0,_victoryAnimationName,false);
		_fadeBGAnimationSkeleton.state.SetAnimation(0,_bgFadePopAnimation,false);

		// Yields one frame after restarting the animations, so they are set before the objects are
		// deactivated.
		yield return null;
		
		_victoryAnimationInstance.SetActive(false);
		_lupiSkeletonInstance.SetActive(false);
		_yeahStripSkeletonInstance.SetActive(false);
		_fadeBGSkeletonInstance.SetActive(false);
	}

	/// <summary>
	/// Destroying and nulling every instance makes the next PlayBGAnimation and
	/// PlayVictoryAnimation rebuild them from the prefabs and resubscribe AnimationEnded.
	/// </summary>
	void OnDisable()
	{
		Destroy(_lupiSkeletonInstance);
		_lupiSkeletonInstance = null;
		
		Destroy(_victoryAnimationInstance);
		_victoryAnimationInstance = null;
		
		Destroy(_yeahStripSkeletonInstance);
		_yeahStripSkeletonInstance = null;

		Destroy(_fadeBGSkeletonInstance);
		_fadeBGSkeletonInstance = null;

		_particleSystem.Stop();
	}
}
