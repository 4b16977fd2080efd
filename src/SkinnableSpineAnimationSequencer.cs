/*
 * Each time an animation completes on this skeleton, queues the next name from _sequence on track
 * 0, wrapping around at the end.
 */
using UnityEngine;
using Spine;

public class SkinnableSpineAnimationSequencer : MonoBehaviour
{
	public string[] _sequence;
	private SkeletonAnimation _object;
	private int _currentSequenceIndice;

	private void Start()
	{
		_object = gameObject.GetComponent<SkeletonAnimation>();
		_object.state.Complete += AnimationEnded;
	}

	private void AnimationEnded(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (_sequence != null && _sequence.Length > 0)
		{
			_currentSequenceIndice++;
			// The index starts at 0, so the first completion queues entry 1; with 3 names the
			// queued order is 1, 2, 0, 1.
			_currentSequenceIndice %= _sequence.Length;
			_object.state.AddAnimation(0, _sequence[_currentSequenceIndice], false, 0);
		}
	}
}
