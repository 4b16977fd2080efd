/*
 * Two-button alert that fades its panel in, waits for input, then fades out and closes. SetupPopup
 * fills the labels and actions and starts the fade-in. LateUpdate then drives a small state
 * machine each frame: FadeIn, WaitInput, FadeOut, None. A button runs its action, if any, and
 * starts the fade-out; Escape starts the fade-out without running an action. The end of the
 * fade-out calls the base Close.
 */
using UnityEngine;
using System;
using System.Collections;

public class AlertPopup : AbstractPopup
{
	public enum PopupState
	{
		FadeIn,
		FadeOut,
		WaitInput,
		None
	}

	public enum PopupSize
	{
		Base,
		Big,
		Bigger
	}

	private PopupSize _size;
	
	private PopupState _state = PopupState.None;
	private float _currentTime = 0.0f;
	
	public float _fadeInTime;
	public AnimationCurve _fadeInCurve;
	public float _fadeOutTime;
	public AnimationCurve _fadeOutCurve;
	
	public UILabel _title;
	public UILabel _message;
	public AlertButton _leftButton;
	public AlertButton _rightButton;
	public UILabel _leftButtonText;
	public UILabel _rightButtonText;

	public Transform _backgroundAnchorTransform;
	public Transform _backgroundTransform;
	public Transform _leftButtonTransform;
	public Transform _rightButtonTransform;

	private Action _leftButtonAction;
	private Action _rightButtonAction;
	private UIPanel _panel;

	private void Awake()
	{
		_panel = gameObject.GetComponent<UIPanel>();
		// Starts fully transparent so nothing shows before the fade-in begins.
		_panel.alpha = 0.0f;

		// Both buttons go through handlers that run the caller's action and then request the
		// fade-out.
		_leftButton.GetComponent<AlertButton>().TouchNotification = LeftButtonHandler;
		_rightButton.GetComponent<AlertButton>().TouchNotification = RightButtonHandler;
	}
	
	private void LateUpdate()
	{
		switch(_state)
		{
			case PopupState.FadeIn:
			{
				FadeIn ();
				break;
			}
			case PopupState.FadeOut:
			{
				FadeOut();
				break;
			}
			case PopupState.WaitInput:
			{
				// Escape is checked only after the fade-in has finished, so it cannot cut into a
				// fade.
				UpdateEscapeButton(CloseHandler);
				break;
			}
		}
	}
	
	public override IEnumerator Init()
	{		
		yield return null;
	}
	
	public override IEnumerator Exit ()
	{		
		yield return null;
	}

	private void CloseHandler()
	{		
		ChangeState(PopupState.FadeOut);
	}

	private void LeftButtonHandler()
	{		
		if (_leftButtonAction != null)
		{
			_leftButtonAction();
		}
		
		CloseHandler();
	}

	private void RightButtonHandler()
	{
		if (_rightButtonAction != null)
		{
			_rightButtonAction();
		}
		
		CloseHandler();
	}

	/// <summary>
	/// Overload that always uses the Base size.
	/// </summary>
	public void SetupPopup(string title, string message, string leftButtonText, string rightButtonText, Action leftAction, Action rightAction)
	{
		SetupPopup(PopupSize.Base, title, message, leftButtonText, rightButtonText, leftAction, rightAction);
	}

	public void SetupPopup(PopupSize size, string title, string message, string leftButtonText, string rightButtonText, Action leftAction, Action rightAction)
	{
		ConfigureSize(size);
		_title.text = title;
		_message.text = message;
		_leftButtonAction = leftAction;
		_rightButtonAction = rightAction;
		_leftButtonText.text = leftButtonText;
		_rightButtonText.text = rightButtonText;
		ChangeState(PopupState.FadeIn);
	}

	/// <summary>
	/// Transitions are accepted only from None or WaitInput, so a fade that is running cannot be
	/// restarted or interrupted. For example, a button press during FadeOut returns false and
	/// leaves the state unchanged. An accepted change also resets the timer.
	/// </summary>
	public bool ChangeState(PopupState state)
	{
		if (_state == PopupState.None || _state == PopupState.WaitInput)
		{
			_state = state;
			_currentTime = 0.0f;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The end check runs before the time step. The frame that passes _fadeInTime still sets alpha
	/// from the curve at t ≥ 1, and the switch to WaitInput happens on the next frame.
	/// </summary>
	private void FadeIn ()
	{		
		if (_currentTime >= _fadeInTime)
		{
			_state = PopupState.WaitInput;
			return;
		}
		
		//Update Current Time
		_currentTime += Time.deltaTime;
		
		//apply anim curve
		float curvePlace = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);

		_panel.alpha = Mathf.Lerp(0.0f, 1.0f, curvePlace);
	}
		
	/// <summary>
	/// Mirrors FadeIn with alpha going from 1 to 0. When the time is used up, the state returns to
	/// None and the base Close runs the callback, then Exit, then destroys the wrapper.
	/// </summary>
	private void FadeOut()
	{		
		if(_currentTime >= _fadeOutTime)
		{
			_state = PopupState.None;
			Close ();
			return;
		}
		
		//Update Current Time
		_currentTime += Time.deltaTime;
		
		//apply anim curve
		float curvePlace = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);
		
		_panel.alpha = Mathf.Lerp(1.0f, 0.0f, curvePlace);
	}

	/// <summary>
	/// Only the background sprite width changes, and nothing is done when the size is unchanged.
	/// _size starts as Base, so the first Base setup keeps the prefab's authored width.
	/// </summary>
	private void ConfigureSize(PopupSize size)
	{
		if (_size == size)
		{
			return;
		}
		
		_size = size;
		switch(size)
		{
		case PopupSize.Base:
			_backgroundTransform.gameObject.GetComponent<UISprite>().width = 892;
			break;
		case PopupSize.Big:
			_backgroundTransform.gameObject.GetComponent<UISprite>().width = 1030;
			break;
		case PopupSize.Bigger:
			_backgroundTransform.gameObject.GetComponent<UISprite>().width = 1091;
			break;
		}
	}
}
