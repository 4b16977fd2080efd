/*
 * Toggle button for the feedback screen. The first tap switches it on; later taps, when a listener
 * is set and no glow is running, play a sound and report _identifier. Glow cross-fades the enabled
 * and disabled sprites in and back out, driven from Update, and raises GlowAnimationMiddleWarning
 * between the two halves.
 */
using System;
using UnityEngine;

public class FeedbackScreenToggleButton : ToggleButton
{
	public enum GlowState
	{
		GlowIn, GlowOut, Glowed, None
	}

	private float _currentTime;

	public float _glowInTime;
	public AnimationCurve _glowInCurve;
	public float _glowOutTime;
	public AnimationCurve _glowOutCurve;

	public int _identifier;

	public Action<int> TouchNotification;
	public Action GlowAnimationMiddleWarning;

	private GlowState _state = GlowState.None;

	private void Awake()
	{
		this._touchNotification = this.TouchNotificationHandler;
	}

	private void Update()
	{
		switch (this._state)
		{
			case GlowState.GlowIn:
				GlowIn();
				break;

			case GlowState.GlowOut:
				GlowOut();
				break;
			}
	}

	private void TouchNotificationHandler()
	{
		// A tap on a toggle that is off only switches it on and sends no notification.
		if (!CurrentState)
		{
			CurrentState = true;
		}
		else if (TouchNotification != null && _state == GlowState.None)
		{
			if (AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Select", false);
			}

			TouchNotification(_identifier);
		}
	}

	public bool ChangeState(GlowState state)
	{
		// A new glow is accepted only from None or Glowed, so calling Glow during a glow has no
		// effect.
		if (_state == GlowState.None || _state == GlowState.Glowed)
		{
			this._state = state;
			this._currentTime = 0;

			return true;
		}

		return false;
	}

	public void Glow()
	{
		this.ChangeState(GlowState.GlowIn);
	}

	private void GlowIn()
	{
		if (this._currentTime >= this._glowInTime)
		{
			// Switching to Glowed first lets the ChangeState call below move straight into
			// GlowOut.
			this._state = GlowState.Glowed;

			if (GlowAnimationMiddleWarning != null)
			{
				GlowAnimationMiddleWarning();
			}

			_disabled.gameObject.SetActive(false);

			ChangeState(GlowState.GlowOut);
		}
		else
		{
			if (this._currentTime == 0)
			{
				_enabled.gameObject.SetActive(true);

				_enabled.alpha = 0;
			}

			this._currentTime += Time.deltaTime;
			float animationValue = this._glowInCurve.Evaluate(this._currentTime / this._glowInTime);

			_enabled.alpha = Mathf.Lerp(0, 1, animationValue);
			_disabled.alpha = Mathf.Lerp(1, 0, animationValue);
		}
	}

	private void GlowOut()
	{
		if (this._currentTime >= this._glowOutTime)
		{
			_enabled.gameObject.SetActive(false);
			// Alpha is set back to 1 after hiding, so the enabled sprite is fully visible the next
			// time it is shown.
			_enabled.alpha = 1;

			this._state = GlowState.None;
		}
		else
		{
			if (this._currentTime == 0)
			{
				_disabled.gameObject.SetActive(true);

				_disabled.alpha = 0;
			}

			this._currentTime += Time.deltaTime;
			float animationValue = this._glowOutCurve.Evaluate(this._currentTime / this._glowOutTime);

			_enabled.alpha = Mathf.Lerp(1, 0, animationValue);
			_disabled.alpha = Mathf.Lerp(0, 1, animationValue);
		}
	}

}
