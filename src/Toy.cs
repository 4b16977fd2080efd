/*
 * Draggable toy sprite that the player drops onto its matching shadow. Pressing a Ready toy grabs
 * it, dragging moves it with screen-scaled deltas, and releasing tests its own shadow's bounds,
 * then either starts matching or calls the mismatch callback. ToyAnimator runs the animations in
 * Update and reports each end through AnimationEndedHandler, which sets the state. Ending in None
 * resets the toy and notifies the save callback.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class Toy : MonoBehaviour {
	public enum ToyState {
		Ready,
		Grabbed,
		Animating,
		None
	}

	private ToyState _state = ToyState.None;

	private ToyAnimator _animator;
	public Shadow _shadow;
	private Vector3 _originalPosition;
	private Quaternion _originalRotation;
	private Vector3 _playablePosition;

	private UISprite _uiSprite;

	private int _depth = 6;

	public System.Action<Toy> SaveInChestNotification;
	public System.Action<Toy> ShadowMismatchedNotification;
	
	void Awake() {
		_animator = GetComponent<ToyAnimator>();
		_animator.AnimationEnded = (state) => AnimationEndedHandler(state);

		// Keeps the scene x and z but sets y to minus BaseHeight times MINIGAME_SCALE; Reset
		// returns the toy to this point rather than to its scene y.
		_originalPosition = new Vector3(gameObject.transform.localPosition.x, -ScreenUtils.Instance.BaseHeight * ScreenUtils.MINIGAME_SCALE, gameObject.transform.localPosition.z);
		Debug.Log("Original pos: " + _originalPosition.x + _originalPosition.y);
		_originalRotation = gameObject.transform.localRotation;
		_uiSprite = GetComponentInChildren<UISprite>();
		// Hidden until the entering animation fades it in.
		_uiSprite.alpha = 0f;
	}
	
	private void OnPress(bool isDown) {
		if(isDown == true) {
			if(_state == ToyState.Ready) {
				BringToFront();
				StartAnimation(ToyState.Grabbed, ToyAnimator.AnimatorStateGrabbing);
			}
		} else {
			// A release acts only while the toy is still Grabbed. Matching then switches it to
			// Animating, so further presses are ignored until an animation ends in Ready.
			if(_state == ToyState.Grabbed) {
				if(ShadowMatched()) {
					StartAnimation(ToyAnimator.AnimatorStateMatching);
					_shadow.StartAnimation(ShadowAnimator.AnimatorState.Matching);
				} else if(ShadowMismatchedNotification != null) {
					ShadowMismatchedNotification(this);
				}
			}
		}
	}

	private void OnDrag(Vector2 delta) {
		if(_state == ToyState.Grabbed) {
			// Divides the drag delta by the ratio of actual to base screen size, then multiplies
			// by MINIGAME_SCALE. Example: width 2048 with base 1024 gives a ratio of 2, so a
			// 10-pixel drag moves 5 × scale units.
			gameObject.transform.position = new Vector3(gameObject.transform.position.x + delta.x * ScreenUtils.MINIGAME_SCALE / (Screen.width / ScreenUtils.Instance.BaseWidth), gameObject.transform.position.y + delta.y * ScreenUtils.MINIGAME_SCALE / (Screen.height / ScreenUtils.Instance.BaseHeight), gameObject.transform.position.z);
		}
	}

	private void Update() {
		_animator.UpdateAnimation(this);
	}

	/// <summary>
	/// The animator reports Ready after entering or returning to origin, and None after saving in
	/// the chest.
	/// </summary>
	public void AnimationEndedHandler(ToyState state) {
		_state = state;
		if(state == ToyState.None) {
			Reset();
			if(SaveInChestNotification != null) {
				SaveInChestNotification(this);
			}
		} else if(state == ToyState.Ready) {
			ResetZPosition();
		}
	}

	public void Reset() {
		_state = ToyState.None;
		_animator.ClearState();
		gameObject.transform.localPosition = _originalPosition;
		gameObject.transform.localRotation = _originalRotation;
		SetScale(1f);
		_uiSprite.alpha = 0f;
	}

	public void SetScale(float scale) {
		gameObject.transform.localScale = new Vector3(scale, scale, 1f);
	}

	public void StartAnimation(int animState) {
		StartAnimation(ToyState.Animating, animState);
	}

	/// <summary>
	/// AddState sets a flag without clearing the others, so this new animation can overlap ones
	/// already running.
	/// </summary>
	private void StartAnimation(ToyState state, int animState) {
		_state = state;
		_animator.AddState(animState);
	}

	public bool ExecutingEnterInGameAnimation() {
		return _animator.HasState(ToyAnimator.AnimatorStateEnteringInGame);
	}

	/// <summary>
	/// Only this toy's own shadow counts, and only while that shadow is Ready; otherwise the result
	/// is false.
	/// </summary>
	public bool ShadowMatched() {
		if(_shadow.State == Shadow.ShadowState.Ready) {
			Bounds shadowBounds = _shadow.GetComponent<BoxCollider>().bounds;
			return shadowBounds.Contains(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, _shadow.transform.position.z));	
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Depth 3 places the sprite behind; 6 is the front value that BringToFront and ResetZPosition
	/// use. Neither changes _depth.
	/// </summary>
	public void BringToBack() {
		_uiSprite.depth = 3;
	}
	
	private void BringToFront() {
		_uiSprite.depth = 6;
	}
	
	public void ResetZPosition() {
		_uiSprite.depth = 6;
	}

	public Shadow Shadow {
		get {
			return _shadow;
		}
	}
	
	public int Depth {
		get {
			return _depth;
		}
		set {
			_depth = value;
			_uiSprite.depth = value;
		}
	}

	public Vector3 OriginalPosition {
		get {
			return _originalPosition;
		}
	}

	public Vector3 PlayablePosition {
		get {
			return _playablePosition;
		}
		set {
			_playablePosition = value;
			gameObject.transform.localPosition = value;
		}
	}

	public ToyState State {
		get {
			return _state;
		}
	}

	public UISprite UISprite {
		get {
			return _uiSprite;
		}
	}
}
