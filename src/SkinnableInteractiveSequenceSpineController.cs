/*
 * On click, while a looping animation plays, plays the next action animation once and then queues
 * the idle loop again, cycling through the actions in order.
 */
using UnityEngine;

public class SkinnableInteractiveSequenceSpineController : InteractableItem 
{
	[SpineAnimation]
	public string _idleAnimation = string.Empty;
	[SpineAnimation]
	public string[] _actionAnimations;

	private int _actionIndex;
	private SkeletonAnimation _object;
	
	private void Start()
	{
		_object = gameObject.GetComponent<SkeletonAnimation>();
		_object.state.SetAnimation(0, _idleAnimation, true);
	}
	
	private void OnClick()
	{
		string itemName = gameObject.name;
		// The logged name drops "Lullaby" and "(Clone)" from the object's name.
		itemName = itemName.Replace("Lullaby", string.Empty).Replace("(Clone)", string.Empty);
		LogInteraction(itemName);
		// Only a looping current entry reacts, so clicks during an action animation are ignored.
		if(_object.state.GetCurrent(0).Loop)
		{
			_object.state.ClearTrack(0);
			_object.state.SetAnimation(0,_actionAnimations[_actionIndex], false);
			_object.state.AddAnimation(0, _idleAnimation, true, 0);
			// Wraps to 0 after the last action; with 3 actions the order is 0, 1, 2, 0.
			_actionIndex = _actionIndex + 1 < _actionAnimations.Length ? _actionIndex + 1 : 0;
		}
	}
}
