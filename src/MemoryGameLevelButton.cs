/*
 * A level button that forwards clicks through TouchNotification and fades its sprite: Enable and
 * Disable switch the UI button and start a curve-driven fade to alpha 1 or 0.5 over
 * _applyAlphaTime.
 */
using UnityEngine;
using System;

public class MemoryGameLevelButton : MonoBehaviour
{	
	private enum ButtonState
	{
		AnimatingAlpha,
		None
	}
	
	private ButtonState _state = ButtonState.None;
	public Action TouchNotification;
	public UIButton _uiButton;
	private float _initialAlpha;
	private float _finalAlpha;
	public UISprite _uiSprite;
	private float _currentTime;
	public float _applyAlphaTime;
	public AnimationCurve _applyAlphaCurve;
	
	private void OnClick()
	{
		TouchNotification();
	}
	
	void Update()
	{
		switch (_state)
		{
		case ButtonState.AnimatingAlpha:
			AnimateAlpha();
			break;
		default:
			break;
		}
	}
	
	private void AnimateAlpha()
	{
		if (_currentTime >= _applyAlphaTime)
		{
			_state = ButtonState.None;
		}
		else
		{
			// The start alpha is captured on the first frame, so a fade that interrupts another
			// one starts from the current alpha.
			if (_currentTime == 0.0f)
			{
				_initialAlpha = _uiSprite.alpha;
			}
			_currentTime += Time.deltaTime;
			float curveValue = _applyAlphaCurve.Evaluate(_currentTime / _applyAlphaTime);
			_uiSprite.alpha = Mathf.Lerp(_initialAlpha, _finalAlpha, curveValue);
		}
	}
	
	private void SetAlpha(float alpha)
	{
		_state = ButtonState.AnimatingAlpha;
		_currentTime = 0.0f;
		_finalAlpha = alpha;
	}
	
	public void Disable()
	{
		_uiButton.isEnabled = false;
		SetAlpha(0.5f);
	}
	
	public void Enable()
	{
		_uiButton.isEnabled = true;
		SetAlpha(1.0f);
	}
}
