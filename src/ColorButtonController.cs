/*
 * Paints its sprite in the inspector-set color at start. On click it plays its sound and passes
 * that color to every ColorChanged subscriber; with no subscriber, a click does nothing, not even
 * the sound.
 */
using UnityEngine;
using System;

public class ColorButtonController : MonoBehaviour {
	public Color _buttonColor;
	
	public string _buttonSound;
	
	public Action< Color > ColorChanged;
	public UISprite _buttonBackGround;
	
	public Color ButtonColor
	{
		get {
			return _buttonColor;
		}
	}
	void Start () {
		_buttonBackGround.color = _buttonColor;
	}

	protected void OnClick()
	{
		if( ColorChanged != null )
		{
			AudioManager.Instance.PlayWithDynamicAudioSource( _buttonSound );
			if( ColorChanged != null )
			{
				ColorChanged( _buttonColor );
			}
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

}
