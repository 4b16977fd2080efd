/*
 * Drives a toy's tweened animations as bit flags packed into one int, so several can run in the
 * same frame. AddState sets a flag and restarts its timer. UpdateAnimation, called from
 * Toy.Update, runs each flagged step: the step advances its timer by deltaTime, samples a curve at
 * elapsed/duration, and clears its flag when done. Mismatching chains into returning to origin,
 * and matching chains into saving in chest. Entering, returning and saving report their end
 * through AnimationEnded; grabbing ends silently.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class ToyAnimator : MonoBehaviour {
	/// <summary>
	/// Each constant is a distinct power of two, so any mix of them packs into _state without
	/// overlap.
	/// </summary>
	public const int AnimatorStateNone = 0;
	public const int AnimatorStateEnteringInGame = 1;
	public const int AnimatorStateGrabbing = 2;
	public const int AnimatorStateMismatching = 4;
	public const int AnimatorStateReturningToOrigin = 8;
	public const int AnimatorStateMatching = 16;
	public const int AnimatorStateSavingInChest = 32;

	/// <summary>
	/// Example: 3 means entering (1) and grabbing (2) are both active.
	/// </summary>
	private int _state;
	private Vector3 _initialPosition = new Vector3(0f, 0f, 0f);
	private Quaternion _initialRotation = new Quaternion(0f, 0f, 0f, 0f);
	public System.Action<Toy.ToyState> AnimationEnded;

	private float _enterInGameCurrentTime;
	private float _grabCurrentTime;
	private float _mismatchCurrentTime;
	private float _returnToOriginCurrentTime;
	private float _matchCurrentTime;
	private float _saveInChestCurrentTime;

	public AnimationCurve _linearCurve;
	public AnimationCurve _easeInCurve;
	public AnimationCurve _easeOutCurve;
	public AnimationCurve _grabCurve;

	public float _enterInGameTime;
	public float _grabTime;
	public float _returnToOriginTime;
	public float _matchTime;
	public float _saveInChestTime;

	public void ClearState() {
		_state = AnimatorStateNone;
		_enterInGameCurrentTime = 0;
		_grabCurrentTime = 0;
		_mismatchCurrentTime = 0;
		_returnToOriginCurrentTime = 0;
		_matchCurrentTime = 0;
		_saveInChestCurrentTime = 0;
	}

	public bool HasState(int state) {
		return (_state & state) == state;
	}

	private void RemoveState(int state) {
		// Subtraction clears the bit only when it is set. Every caller runs inside the step whose
		// flag was just tested, so the bit is set there.
		_state = _state - state;
	}

	/// <summary>
	/// Adds the bit only when it is absent, but always restarts that step's timer. Example: with
	/// _state 1, AddState(2) gives 3; calling AddState(2) again keeps 3 and resets the grab timer
	/// to 0.
	/// </summary>
	public void AddState(int state) {
		if((_state & state) == AnimatorStateNone) {
			_state = _state + state;
		}
		if(state == AnimatorStateEnteringInGame) {
			_enterInGameCurrentTime = 0;
		}
		if(state == AnimatorStateGrabbing) {
			_grabCurrentTime = 0;
		}
		if(state == AnimatorStateMismatching) {
			_mismatchCurrentTime = 0;
		}
		if(state == AnimatorStateReturningToOrigin) {
			_returnToOriginCurrentTime = 0;
		}
		if(state == AnimatorStateMatching) {
			_matchCurrentTime = 0;
		}
		if(state == AnimatorStateSavingInChest) {
			_saveInChestCurrentTime = 0;
		}
	}

	public void UpdateAnimation(Toy toy) {
		// Checks run in ascending bit order, so a chained step starts in the same frame.
		// Mismatching (4) adds ReturningToOrigin (8), and Matching (16) adds SavingInChest (32);
		// each added step runs right after the one that added it.
		if((_state & AnimatorStateEnteringInGame) == AnimatorStateEnteringInGame) {
			EnteringInGame(toy);
		}
		if((_state & AnimatorStateGrabbing) == AnimatorStateGrabbing) {
			Grabbing(toy);
		}
		if((_state & AnimatorStateMismatching) == AnimatorStateMismatching) {
			Mismatching(toy);
		}
		if((_state & AnimatorStateReturningToOrigin) == AnimatorStateReturningToOrigin) {
			ReturningToOrigin(toy);
		}
		if((_state & AnimatorStateMatching) == AnimatorStateMatching) {
			Matching(toy);
		}
		if((_state & AnimatorStateSavingInChest) == AnimatorStateSavingInChest) {
			SavingInChest(toy);
		}
	}

	/// <summary>
	/// On the first frame, with the timer at 0, alpha is forced to 0; each later frame sets alpha
	/// from the linear curve. AnimationEnded is invoked without a null check, so it must already be
	/// assigned, as Toy.Awake does.
	/// </summary>
	public void EnteringInGame(Toy toy) {
		if(_enterInGameCurrentTime >= _enterInGameTime) {
			RemoveState(AnimatorStateEnteringInGame);
			AnimationEnded(Toy.ToyState.Ready);
		} else {
			if(_enterInGameCurrentTime == 0) {
				toy.UISprite.alpha = 0f;
			}
			_enterInGameCurrentTime += Time.deltaTime;
			float lerp = _linearCurve.Evaluate(_enterInGameCurrentTime / _enterInGameTime);
			toy.UISprite.alpha = Mathf.Lerp(0, 1, lerp);
		}
	}

	/// <summary>
	/// Scale is lerped from 1.2 toward 0.8 by the grab curve value, then set back to 1 when the
	/// time runs out.
	/// </summary>
	public void Grabbing(Toy toy) {
		if(_grabCurrentTime >= _grabTime) {
			RemoveState(AnimatorStateGrabbing);
			toy.SetScale(1f);
		} else {
			if(_grabCurrentTime == 0) {
				if (AudioManager.Instance != null) {			
					AudioManager.Instance.Play("GrabToy");
				}
				toy.SetScale(1f);
			}
			_grabCurrentTime += Time.deltaTime;
			float lerp = _grabCurve.Evaluate(_grabCurrentTime / _grabTime);
			toy.SetScale(Mathf.Lerp(1.2f, 0.8f, lerp));
		}
	}

	/// <summary>
	/// Captures the start position on the first frame, then eases from there to the toy's
	/// PlayablePosition.
	/// </summary>
	public void ReturningToOrigin(Toy toy) {
		if(_returnToOriginCurrentTime >= _returnToOriginTime) {
			RemoveState(AnimatorStateReturningToOrigin);
			AnimationEnded(Toy.ToyState.Ready);
		} else {
			if(_returnToOriginCurrentTime == 0) {
				if(AudioManager.Instance != null) {
					AudioManager.Instance.Play("ReturnToOrigin");
				}
				_initialPosition = toy.gameObject.transform.localPosition;
			}
			_returnToOriginCurrentTime += Time.deltaTime;
			float lerp = _easeOutCurve.Evaluate(_returnToOriginCurrentTime / _returnToOriginTime);
			toy.gameObject.transform.localPosition = Vector3.Lerp(_initialPosition, toy.PlayablePosition, lerp);
		}
	}

	/// <summary>
	/// Not timed: the timer only marks the first frame, which plays the clip. After that, the step
	/// waits until the Animation component stops playing, then hands off to ReturningToOrigin.
	/// </summary>
	public void Mismatching(Toy toy) {
		if(_mismatchCurrentTime != 0 && !toy.gameObject.GetComponent<Animation>().isPlaying) {
			RemoveState(AnimatorStateMismatching);
			AddState(AnimatorStateReturningToOrigin);
		} else {
			if(_mismatchCurrentTime == 0) {
				if(AudioManager.Instance != null) {
					AudioManager.Instance.Play("UnmatchToy");
				}
				toy.gameObject.GetComponent<Animation>().Play("UnmatchToy");
			}			
			_mismatchCurrentTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Eases from the release point to the shadow's playable position; at the end it sends the
	/// sprite behind and starts saving in the chest.
	/// </summary>
	public void Matching(Toy toy) {
		if(_matchCurrentTime >= _matchTime) {
			RemoveState(AnimatorStateMatching);
			AddState(AnimatorStateSavingInChest);
			toy.BringToBack();
		} else {
			if(_matchCurrentTime == 0) {
				if(AudioManager.Instance != null) {
					AudioManager.Instance.Play("MatchToy");
				}
				toy.ResetZPosition();
				_initialPosition = toy.gameObject.transform.localPosition;
			}
			_matchCurrentTime += Time.deltaTime;
			float lerp = _easeOutCurve.Evaluate(_matchCurrentTime / _matchTime);
			toy.gameObject.transform.localPosition = Vector3.Lerp(_initialPosition, toy.Shadow.PlayablePosition, lerp);
		}
	}

	/// <summary>
	/// Moves the toy toward the shadow's hidden position, straightens its rotation, and shrinks it
	/// from 1 to 0.5. At the end it reports None, which makes the Toy reset and fire its save
	/// notification.
	/// </summary>
	public void SavingInChest(Toy toy) {
		if(_saveInChestCurrentTime >= _saveInChestTime) {
			RemoveState(AnimatorStateSavingInChest);
			AnimationEnded(Toy.ToyState.None);
		} else {
			if(_saveInChestCurrentTime == 0) {
				_initialPosition = toy.gameObject.transform.localPosition;
				_initialRotation = toy.gameObject.transform.localRotation;
				toy.SetScale(1f);
			}
			_saveInChestCurrentTime += Time.deltaTime;
			float lerp = _easeInCurve.Evaluate(_saveInChestCurrentTime /_saveInChestTime);
			toy.gameObject.transform.localPosition = Vector3.Lerp(_initialPosition, toy.Shadow.HiddenPosition, lerp);
			toy.gameObject.transform.localRotation = Quaternion.Slerp(_initialRotation, Quaternion.identity, lerp);
			toy.SetScale(Mathf.Lerp(1f, 0.5f, lerp));
		}
	}
}
