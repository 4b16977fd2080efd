/*
 * A shadow sprite whose motion and fading are handled by a ShadowAnimator on the same object.
 * StartAnimation marks the shadow Animating and sets the animator's phase, and while Animating,
 * Update ticks the animator every frame. The animator reports back through AnimationEndedHandler
 * with Ready or None. None resets the shadow to its off-screen start, unscaled and invisible.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	public enum ShadowState
	{
		Ready,
		Animating,
		None
	}

	Shadow.ShadowState _state = Shadow.ShadowState.None;

	ShadowAnimator _animator;
	int _index;
	Vector3 _originalPosition;
	Vector3 _playablePosition;
	Vector3 _hiddenPosition;

	UISprite _uiSprite;

	public Shadow.ShadowState State
	{
		get
		{
			return _state;
		}
	}

	public int Index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}

	public Vector3 OriginalPosition
	{
		get
		{
			return _originalPosition;
		}
	}

	public Vector3 PlayablePosition
	{
		get
		{
			return _playablePosition;
		}
		set
		{
			_playablePosition = value;
			// Setting this property also moves the shadow there at once.
			gameObject.transform.localPosition = value;
		}
	}

	public Vector3 HiddenPosition
	{
		get
		{
			return _hiddenPosition;
		}
		set
		{
			_hiddenPosition = value;
		}
	}

	public UISprite UISprite
	{
		get
		{
			return _uiSprite;
		}
	}

	void Awake()
	{
		_animator = GetComponent<ShadowAnimator>();
		_animator.AnimationEnded = AnimationEndedHandler;
		// The resting spot sits one base screen height below the origin, scaled by MINIGAME_SCALE.
		// The hidden spot, where the enter animation starts, is the local origin at the same z.
		this._originalPosition = new Vector3(gameObject.transform.localPosition.x, - Syvelix.BravaVo.ScreenUtils.Instance.BaseHeight * Syvelix.BravaVo.ScreenUtils.MINIGAME_SCALE, gameObject.transform.localPosition.z);
		this._hiddenPosition = new Vector3(0, 0, gameObject.transform.localPosition.z);

		_uiSprite = GetComponentInChildren<UISprite>();
		_uiSprite.alpha = 0;
	}
	
	void Update()
	{
		if (_state == Shadow.ShadowState.Animating)
		{
			_animator.UpdateAnimation(this);
		}
	}

	public void AnimationEndedHandler(Shadow.ShadowState state)
	{
		_state = state;
		if (state == Shadow.ShadowState.None)
		{
			Reset();
		}
		// Clearing the phase makes ExecutingEnterInGameAnimation return false once the entry has
		// ended.
		_animator.ChangeState(ShadowAnimator.AnimatorState.None);
	}

	public void Reset()
	{
		_state = Shadow.ShadowState.None;
		_animator.ChangeState(ShadowAnimator.AnimatorState.None);
		gameObject.transform.localPosition = _originalPosition;
		SetScale(1.0f);
		_uiSprite.alpha = 0;
	}

	public void SetScale(float scale)
	{
		gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
	}

	public void StartAnimation(ShadowAnimator.AnimatorState state)
	{
		_state = Shadow.ShadowState.Animating;
		_animator.ChangeState(state);
	}

	public bool ExecutingEnterInGameAnimation()
	{
		return _animator.State == ShadowAnimator.AnimatorState.EnteringInGame || _animator.State == ShadowAnimator.AnimatorState.ScalingBackToNormal;
	}
}
