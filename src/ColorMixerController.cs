/*
 * Holds two color slots shown as sprites. A picked color pushes the first slot into the second,
 * and clicking the mixer averages both slots, paints both sprites with the result and reports it
 * through ColorChanged.
 */
using UnityEngine;
using System;

public class ColorMixerController : MonoBehaviour {
	
	private Color _mixedColor = Color.white;
	
	public string    _mixingSound;
	
	public UISprite _colorSprite1;
	public UISprite _colorSprite2;
	public Action< Color > ColorChanged;
	
	public Color ColorSlot1
	{
		get {
			return _colorSprite1.color;
		}
		set {
			_colorSprite1.color = value;
		}
	}
	
	public Color ColorSlot2
	{
		get {
			return _colorSprite2.color;
		}
		set {
			_colorSprite2.color = value;
		}
	}
	
	public Color MixedColor
	{
		get {
			return _mixedColor;
		}
	}
	
	protected void OnClick()
	{
		MixColors();
		Debug.Log( _mixedColor.r.ToString() + " " + _mixedColor.g.ToString() + " " + _mixedColor.b.ToString());
		
		_colorSprite1.color = _mixedColor;
		_colorSprite2.color = _mixedColor;
	}
	
	void MixColors()
	{
		// Channel-wise average of red, green and blue, leaving alpha as it was; red (1,0,0) and
		// blue (0,0,1) give (0.5,0,0.5).
		_mixedColor.r = ( ColorSlot1.r + ColorSlot2.r ) / 2.0f;
		_mixedColor.g = ( ColorSlot1.g + ColorSlot2.g ) / 2.0f;
		_mixedColor.b = ( ColorSlot1.b + ColorSlot2.b ) / 2.0f;
		
		AudioManager.Instance.PlayWithDynamicAudioSource( _mixingSound );
		
		if( ColorChanged != null )
		{
			ColorChanged( _mixedColor );
		}
	}
	
	public void NewColorClicked( Color color )
	{
		ColorSlot2 = ColorSlot1;
		ColorSlot1 = color;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
