/*
 * A small timed state machine that animates a Shadow. Entering grows it from half size to 1.2
 * while fading it in and moving it from its hidden spot to its playable spot. Scaling back settles
 * it at 1.0 with a sound, and matching fades it out. ChangeState resets each phase's timer, and a
 * timer still at zero marks a phase's first tick, where its setup runs.
 */
using UnityEngine;

public class ShadowAnimator : MonoBehaviour
{
	public enum AnimatorState
	{
		EnteringInGame,
		ScalingBackToNormal,
		Matching,
		None
	}

	private float _currentTime;

	public System.Action<Shadow.ShadowState> AnimationEnded;
	public AnimationCurve _linearCurve;
	public float _enterInGameTime;
	public float _scaleBackToNormalTime;
	public float _matchTime;
	private ShadowAnimator.AnimatorState _state = ShadowAnimator.AnimatorState.None;
	private Vector3 _initialPosition = new Vector3(0, 0, 0);

	public ShadowAnimator.AnimatorState State
	{
		get
		{
			return _state;
		}
	}

	public void ChangeState(ShadowAnimator.AnimatorState state)
	{
		_currentTime = 0.0f;
		_state = state;
	}

	public void UpdateAnimation(Shadow shadow)
	{
		switch (_state)
		{
		case AnimatorState.EnteringInGame:
			EnteringInGame(shadow);
			break;
		case AnimatorState.ScalingBackToNormal:
			ScalingBackToNormal(shadow);
			break;
		case AnimatorState.Matching:
			Matching(shadow);
			break;
		}
	}

	private void EnteringInGame(Shadow shadow)
	{
		// The end of a phase is detected on the tick after the timer passes the duration. Example:
		// with _enterInGameTime 0.5 and 0.1 s frames, five ticks animate and the sixth switches to
		// scaling back.
		if (this._currentTime >= this._enterInGameTime)
		{
			ChangeState(ShadowAnimator.AnimatorState.ScalingBackToNormal);
		}
		else
		{
			if (this._currentTime == 0)
			{
				_initialPosition = shadow.HiddenPosition;
				shadow.UISprite.alpha = 0;
				shadow.SetScale(0.5f);
			}

			this._currentTime += Time.deltaTime;
			var newTime = this._linearCurve.Evaluate(this._currentTime / this._enterInGameTime);
			this.gameObject.transform.localPosition = Vector3.Lerp(_initialPosition, shadow.PlayablePosition, newTime);
			shadow.UISprite.alpha = Mathf.Lerp(0, 1, newTime);
			shadow.SetScale(Mathf.Lerp(0.5f, 1.2f, newTime));
		}
	}

	private void ScalingBackToNormal(Shadow shadow)
	{
		if (this._currentTime >= this._scaleBackToNormalTime)
		{
			// AnimationEnded must be assigned; Shadow sets it in Awake. Ready leaves the shadow at
			// its playable spot, while None from Matching makes it reset.
			this.AnimationEnded.Invoke(Shadow.ShadowState.Ready);
		}
		else
		{
			if(this._currentTime == 0 && AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("ShadowPop", false);
			}

			this._currentTime += Time.deltaTime;
			var newTime = this._linearCurve.Evaluate(this._currentTime / this._scaleBackToNormalTime);
			shadow.SetScale(Mathf.Lerp(1.2f, 1.0f, newTime));
		}
	}

	private void Matching(Shadow shadow)
	{
		if (this._currentTime >= this._matchTime)
		{
			this.AnimationEnded.Invoke(Shadow.ShadowState.None);
		}
		else
		{
			if (this._currentTime == 0)
			{
				shadow.UISprite.alpha = 1;
			}

			this._currentTime += Time.deltaTime;
			var newTime = this._linearCurve.Evaluate(this._currentTime / this._matchTime);
			shadow.UISprite.alpha = Mathf.Lerp(1, 0, newTime);

		}
	}
}
