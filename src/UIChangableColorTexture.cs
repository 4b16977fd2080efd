using UnityEngine;

/// <summary>
/// An NGUI texture whose colours come from a 256x1 ramp: each pixel's alpha picks the ramp column
/// that colours it, so repainting a region means changing one ramp entry. The ramp is handed to
/// the material's shader.
/// </summary>
public class UIChangableColorTexture : UITexture
{
	private const string ColorRampProperty = "_ColorRamp";
	private const int RampWidth = 256;

	private Texture2D _colorRamp;

	/// <summary>
	/// Set in the editor only, where the device shader is swapped for an editor one.
	/// </summary>
	public bool EditorTextureShader { get; set; }

	/// <summary>
	/// Starts all white, as an uncoloured page.
	/// </summary>
	public Texture2D ColorRamp
	{
		get
		{
			if (_colorRamp == null)
			{
				_colorRamp = CreateWhiteRamp();
			}
			return _colorRamp;
		}
		set
		{
			_colorRamp = value;
			if (material != null)
			{
				material.SetTexture(ColorRampProperty, _colorRamp);
			}
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Back to all white, clearing the page's colours.
	/// </summary>
	public void ClearRampTexture()
	{
		ColorRamp = CreateWhiteRamp();
	}

	private static Texture2D CreateWhiteRamp()
	{
		Texture2D ramp = new Texture2D(RampWidth, 1, TextureFormat.ARGB32, false);
		ramp.filterMode = FilterMode.Point;
		for (int i = 0; i < RampWidth; i++)
		{
			ramp.SetPixel(i, 0, Color.white);
		}
		ramp.Apply();
		return ramp;
	}
}
