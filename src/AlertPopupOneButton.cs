/*
 * Single-button version of the same fade-in, wait, fade-out alert. SetupPopup fills the title,
 * message and button label, stores the action and starts the fade-in, and LateUpdate advances the
 * state each frame. The button runs the stored action, if any, before fading out; Escape fades out
 * without running it. There are no size options.
 */
using UnityEngine;
using System;
using System.Collections;

public class AlertPopupOneButton : AbstractPopup
{
	public enum PopupState
	{
		FadeIn,
		FadeOut,
		WaitInput,
		None
	}

	private PopupState _state = PopupState.None;
	private float _currentTime = 0.0f;
	
	public float _fadeInTime;
	public AnimationCurve _fadeInCurve;
	public float _fadeOutTime;
	public AnimationCurve _fadeOutCurve;
	
	public UILabel _title;
	public UILabel _message;
	public AlertButton _button;
	public UILabel _buttonText;

	private Action _buttonAction;
	private UIPanel _panel;

	private void Awake()
	{
		_panel = gameObject.GetComponent<UIPanel>();
		_panel.alpha = 0.0f;
		
		// The button handler runs the stored action and then requests the fade-out.
		_button.GetComponent<AlertButton>().TouchNotification = ButtonHandler;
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

	private void ButtonHandler()
	{		
		if (_buttonAction != null)
		{
			_buttonAction();
		}
		
		CloseHandler();
	}

	public void SetupPopup(string title, string message, string buttonText, Action action)
	{
		_title.text = title;
		_message.text = message;
		_buttonAction = action;
		_buttonText.text = buttonText;
		ChangeState(PopupState.FadeIn);
	}

	/// <summary>
	/// Accepted only from None or WaitInput, so a second press during a fade is ignored and returns
	/// false.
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
	/// When the fade-out time is used up, the state goes to None and the base Close runs the
	/// callback, then Exit, then destroys the wrapper.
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
}
