/*
 * On click, while a looping animation plays, replaces it with a one-shot reaction. The night
 * variant is used when it is night and one is set. It then queues an optional recover animation
 * and the idle loop, and plays the touch sound if one is set.
 */
using UnityEngine;

public class SkinnableInteractiveSpineController : InteractableItem 
{
	[SpineAnimation]
	public string _animationNameWhenClicked = string.Empty;

	[SpineAnimation]
	public string _nightAnimationNameWhenClicked = string.Empty;

	[SpineAnimation]
	public string _animationNameRecover = string.Empty;

	[SpineAnimation]
	public string _animationIdle = string.Empty;
	public float _recoverTime;
	
	public string _touchSound = string.Empty;

	private SkeletonAnimation _object;
	
	private void Start()
	{
		_object = gameObject.GetComponent<SkeletonAnimation>();
	}
	
	private void OnClick()
	{
		LogInteraction();
		
		// The one-shot and recover animations do not loop, so clicks while they run are ignored.
		if(_object.state.GetCurrent(0).Loop)
		{
			_object.state.ClearTrack(0);
			
			if (DayCycleManager.CachedIsNight && !string.IsNullOrEmpty(_nightAnimationNameWhenClicked))
			{
				_object.state.SetAnimation(0,_nightAnimationNameWhenClicked, false);
			}
			else
			{
				_object.state.SetAnimation(0,_animationNameWhenClicked, false);
			}
			
			if(!string.IsNullOrEmpty(_animationNameRecover))
			{
				// Recover is queued with a delay of _recoverTime and idle after it with a delay of
				// 1. Without a recover animation, idle is queued with no delay.
				_object.state.AddAnimation(0, _animationNameRecover, false, _recoverTime);
				_object.state.AddAnimation(0, _animationIdle, true, 1f);
			}
			else
			{
				_object.state.AddAnimation(0, _animationIdle, true, 0f);
			}
			
			if (!string.IsNullOrEmpty(_touchSound))
			{
				AudioManager.Instance.Play(_touchSound, false);
			}
		}
	}

	private void Update()
	{
	}
}
