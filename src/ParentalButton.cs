/*
 * Implements a digit key for the number gate. On press it shows the pressed sprite and colour and
 * raises InputAction with its _input value. Release does not restore the normal look; that happens
 * only in OnEnable or 0.15 seconds after Reset.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParentalButton : MonoBehaviour 
{
	public UILabel _buttonLabel;
	public Color _normalLabelColor;
	public Color _pressedLabelColor;
	public int _input;

	public UISprite _normal;
	public UISprite _pressed;

	bool _isPressed;

	/// <summary>
	/// Backing delegate for InputAction; null until a handler is added, and checked for null before
	/// invoking.
	/// </summary>
	Action<int> _inputAction;

	public event Action<int> InputAction
	{
		add
		{
			_inputAction += value;
		}
		remove
		{
			_inputAction -= value;
		}
	}
		
	void OnEnable ()
	{
		_normal.gameObject.SetActive(true);
		_pressed.gameObject.SetActive(false);
		_buttonLabel.color = _normalLabelColor;
	}

	void OnPress (bool isPressed)
	{
		_isPressed = isPressed;

		if(_isPressed)
		{
			_normal.gameObject.SetActive(false);
			_pressed.gameObject.SetActive(true);

			_buttonLabel.color = _pressedLabelColor;
			if(_inputAction != null)
			{
				_inputAction(_input);
			}
		}
	}

	public void Reset ()
	{
		StartCoroutine(ResetAsync());
	}

	IEnumerator ResetAsync ()
	{
		yield return new WaitForSeconds(0.15f);
		_normal.gameObject.SetActive(true);
		_pressed.gameObject.SetActive(false);
		_buttonLabel.color = _normalLabelColor;
	}
}
