/*
 * Applies a random palette to whichever DrawingColorManager was last set through
 * ColorPickerChanged or the property. It then plays a sound and emits three bursts of eight
 * particles, 0.3 seconds apart. A click with no manager set does nothing.
 */
using UnityEngine;
using System.Collections;

public class MagicWandController : MonoBehaviour
{

	private DrawingColorManager _currentColorPickerOfUITexture;
	public ParticleSystem _particles;
	
	public DrawingColorManager CurrentColorPickerOfUITexture
	{
	    get
	    {
	        return _currentColorPickerOfUITexture;
	    }
	    set
	    {
	        _currentColorPickerOfUITexture = value;
	    }
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}

	public string _wandSound;
	
	public void OnClick()
	{
		Debug.Log(_currentColorPickerOfUITexture);
		if(_currentColorPickerOfUITexture!=null)
		{
			// SetRandomColors also raises that manager's OnColored.
			_currentColorPickerOfUITexture.SetRandomColors();
			StartCoroutine(EmitParticles());
			AudioManager.Instance.PlayWithDynamicAudioSource(_wandSound);
		}
	}
	
	IEnumerator EmitParticles()
	{
		_particles.Emit(8);
		yield return new WaitForSeconds(0.3f);
		_particles.Emit(8);
		yield return new WaitForSeconds(0.3f);
		_particles.Emit(8);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void ColorPickerChanged(DrawingColorManager picker)
	{
	    _currentColorPickerOfUITexture = picker;
	}
}
