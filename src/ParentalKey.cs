/*
 * A keypad key. On press it switches to its pressed look and raises InputAction with its _input
 * string. Reset, called by the gate, and OnEnable both restore the normal look.
 */
using System;
using UnityEngine;

public class ParentalKey : MonoBehaviour
{
	public UIPanel _panel;

	public UILabel _buttonLabel;
	public Color _normalLabelColor;
	public Color _pressedLabelColor;
	public UISprite _normal;
	public UISprite _pressed;

	public string _input;
	
	public UILabel _number;
	
	private bool _isPressed;
	
	public event System.Action<string> InputAction
	{
		add{ _inputAction += value; }
		remove { _inputAction -= value; }
	}
	
	private System.Action<string> _inputAction;

	void OnEnable ()
	{
		_normal.gameObject.SetActive(true);
		_pressed.gameObject.SetActive(false);
		
		_buttonLabel.color = _normalLabelColor;
	}

	void OnPress (bool isPressed)
	{
		_isPressed = isPressed;
		// Only the press-down edge raises the event. Release only records _isPressed and keeps the
		// pressed look until Reset or the next enable.
		if (_isPressed) {
			_normal.gameObject.SetActive(false);
			_pressed.gameObject.SetActive(true);
			
			_buttonLabel.color = _pressedLabelColor;
			Type ();
			if (_inputAction != null) {
				_inputAction(_input);
			}
		}
	}

	public void Reset ()
	{
		_normal.gameObject.SetActive(true);
		_pressed.gameObject.SetActive(false);
		
		_buttonLabel.color = _normalLabelColor;
	}

	void Type ()
	{

	}

	void Update ()
	{

	}
}
