/*
 * Serializable asset that names the color image and the outline image of one coloring page.
 */
using UnityEngine;

[System.Serializable]
public class DrawItem : ScriptableObject
{
	public string _colorImage;
	public string _outlineImage;

	public string ColorImage
	{
		get {
			return _colorImage;
		}
		set {
			_colorImage = value;
		}
	}

	public string OutlineImage
	{
		get {
			return _outlineImage;
		}
		set {
			_outlineImage = value;
		}
	}
}
