/*
 * Saves a PNG snapshot of the current coloured drawing. When clicked with a DrawingColorManager
 * set, it flashes the screen and copies the drawing's index texture. It then turns each pixel into
 * its ramp colour, darkens the copy under the outline and blends the logo into the bottom-right
 * corner. The encoded bytes go to ScreenshotManager.Save in a coroutine. The three pixel passes
 * must run in this order, since each reads the previous result.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class ImageCaptureController : MonoBehaviour
{
	private const string Folder = "PlayKids - Colorir";
	
	private static string PhotoIndiceSaveCode = "PhotoIndiceSaveCode";
	
	private int _lastPhotoIndice;
	
	public TweenAlpha _flashTween;
	
	public Texture2D _logo;
	
	DrawingColorManager _drawManager;

	public void DrawingColorManagerChanged(DrawingColorManager manager)
	{
		_drawManager = manager;
	}

	public void OnClick()
	{
		if(_drawManager!=null)
		{

			FlashScreen();
			Texture2D currentDrawingOriginalPalletColors = (Texture2D)_drawManager.DrawingTexture.mainTexture;
			// The passes run on a copy, so the texture shown on screen keeps its alpha indices.
			Texture2D currentDrawingCurrentColors = new Texture2D(currentDrawingOriginalPalletColors.width,currentDrawingOriginalPalletColors.height);
			currentDrawingCurrentColors.filterMode = FilterMode.Point;
			currentDrawingCurrentColors.SetPixels(currentDrawingOriginalPalletColors.GetPixels());
			ColorTexture(currentDrawingCurrentColors,_drawManager.DrawingTexture.ColorRamp);
			DrawOutline(currentDrawingCurrentColors,(Texture2D)_drawManager.OutLine.mainTexture);
			DrawLogo(currentDrawingCurrentColors,_logo);
			StartCoroutine(ScreenshotManager.Save("PlayKidsPhoto",Folder,false,currentDrawingCurrentColors.EncodeToPNG()));
		}
	}

	void ColorTexture(Texture2D textureToColor, Texture2D ColorScheme)
	{
		for(int i = 0; i<textureToColor.width; i++)
		{
			for(int j = 0; j<textureToColor.height; j++)
			{
				// The alpha becomes a ramp column: alpha 0.5 gives (int)127.5 = 127. The ramp
				// colour, including its own alpha, replaces the index.
				int k = (int)(textureToColor.GetPixel(i,j).a*255);
				Color c = ColorScheme.GetPixel(k,0);
				textureToColor.SetPixel(i,j,c);
			}
		}
		
		textureToColor.Apply();
	}
	
	void DrawOutline(Texture2D textureToDraw, Texture2D outLineTexture)
	{
		for(int i = 0; i<textureToDraw.width; i++)
		{
			for(int j = 0; j<textureToDraw.height; j++)
			{
				// The outline is read at the same coordinates, so it should match the drawing's
				// size. Each pixel moves toward black by the outline's alpha; alpha 0.25 keeps 75%
				// of the colour, and the result is opaque.
				Color c = outLineTexture.GetPixel(i,j);
				Color d = textureToDraw.GetPixel(i,j);
				float red = (d.r*(1-(c.a)))+(Color.black.r*(c.a));
				float green = (d.g*(1-(c.a)))+(Color.black.g*(c.a));
				float blue = (d.b*(1-(c.a)))+(Color.black.b*(c.a));
				Color newColor = new Color(red, green, blue);
				textureToDraw.SetPixel(i,j,newColor);
			}
		}
		textureToDraw.Apply();
	}
	
	void DrawLogo(Texture2D textureToDraw, Texture2D logoTexture)
	{
		// Loops over the logo and writes into the columns ending at the drawing's right edge, from
		// row 0. A 64-wide logo on a 512-wide drawing fills columns 448 to 511, so the logo must
		// not be wider than the drawing.
		for(int i = 0; i<logoTexture.width; i++)
		{
			for(int j = 0; j<logoTexture.height; j++)
			{
				Color c = logoTexture.GetPixel(i,j);
				Color d = textureToDraw.GetPixel(textureToDraw.width-logoTexture.width + i,j);
				float red = (d.r*(1-(c.a)))+(c.r*(c.a));
				float green = (d.g*(1-(c.a)))+(c.g*(c.a));
				float blue = (d.b*(1-(c.a)))+(c.b*(c.a));
				Color newColor = new Color(red, green, blue);
				textureToDraw.SetPixel(textureToDraw.width-logoTexture.width + i,j,newColor);
			}
		}
		textureToDraw.Apply();
	}

	void FlashScreen()
	{
		_flashTween.ResetToBeginning();
		_flashTween.Play(true);
	}

	// Use this for initialization
	void OnEnable()
	{
		if (PortabilityConstraints.GetResolutionLevel(true) == 2)
		{
			// At resolution level 2 the capture control is switched off instead of loading its
			// state.
			this.gameObject.ForceSetActive(false);
		}
		else
		{
    		CreatePersistentPath();
    		LoadPhotoIndice();
    	}
	}

	void CreatePersistentPath()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void LoadPhotoIndice()
	{
		// Falls back to 0 when nothing is stored under PhotoIndiceSaveCode.
		_lastPhotoIndice = PlayerPrefs.GetInt(PhotoIndiceSaveCode,0);
	}
	
	void SavePhotoIndice()
	{
		PlayerPrefs.SetInt(PhotoIndiceSaveCode,_lastPhotoIndice);
	}
}
