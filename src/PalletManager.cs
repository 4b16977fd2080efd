using UnityEngine;

/// <summary>
/// Holds the palette color applied by the next tap on a drawing; white until one is chosen.
/// </summary>
public class PalletManager : MonoBehaviour
{
	Color _currentColor = Color.white;
	
	public Color CurrentColor
	{
	    get
	    {
	        return _currentColor;
	    }
	    set
	    {
	        _currentColor = value;
	    }
	}
	
	public void ColorChanged(Color newColor)
	{
		_currentColor = newColor;
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
