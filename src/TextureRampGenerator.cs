/*
 * Builds the 256x1 point-filtered ramps that map a drawing's alpha index to a colour.
 * CreateTextureRamp copies the existing ramp, or starts all white, then paints a five-slot band
 * around the clicked index and assigns the result as a new texture. GenerateRandomPallet places
 * twenty random colours ten slots apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureRampGenerator
{
	public TextureRampGenerator()
	{
	}
	
	public static void CreateTextureRamp(Color originalTextureColor, Color colorToSet, UIChangableColorTexture materialToSetGeneratedTexture)
	{
		Texture2D generatedTexture = new Texture2D(256,1,TextureFormat.ARGB32, false);
		
		generatedTexture.filterMode = FilterMode.Point;
	
		if(materialToSetGeneratedTexture.ColorRamp != null)
		{
			// Copying keeps every earlier colouring; SetPixels needs the old ramp to hold exactly
			// 256x1 pixels.
			generatedTexture.SetPixels(materialToSetGeneratedTexture.ColorRamp.GetPixels());
		}
		else
		{
			for(int i = 0; i<generatedTexture.width; i++)
			{
				for(int j = 0; j<generatedTexture.height; j++)
				{
					generatedTexture.SetPixel(i,j,Color.white);
				}
			}
		}
		// The band runs from index - 2 to index + 2, so nearby indices are recoloured too; alpha
		// 0.4 gives index 102 and paints slots 100 to 104.
		int originalColorIndex = (int)(originalTextureColor.a*255);
		generatedTexture.SetPixel(originalColorIndex,0,colorToSet);
		generatedTexture.SetPixel(originalColorIndex+1,0,colorToSet);
		generatedTexture.SetPixel(originalColorIndex-1,0,colorToSet);
		generatedTexture.SetPixel(originalColorIndex+2,0,colorToSet);
		generatedTexture.SetPixel(originalColorIndex-2,0,colorToSet);
		
		generatedTexture.Apply();
		
		materialToSetGeneratedTexture.ColorRamp = generatedTexture;
	}

	public static Texture2D GenerateRandomPallet()
	{
		Texture2D generatedTexture = new Texture2D(256,1,TextureFormat.ARGB32, false);	
		generatedTexture.filterMode = FilterMode.Point;
		
		List<Color> generatedColors = RandomColorGroup.GetRandomColorGroup(20);
		
		for(int i = 0; i<20; i++)
		{
			Color c = generatedColors[i];
			// Colour i fills slots 10i - 2 to 10i + 2, so colour 3 covers 28 to 32. Slots 193 to
			// 255 and the gaps between bands receive no colour here.
			generatedTexture.SetPixel(i*10,0,c);
			generatedTexture.SetPixel(i*10-1,0,c);
			generatedTexture.SetPixel(i*10+1,0,c);
			generatedTexture.SetPixel(i*10-2,0,c);
			generatedTexture.SetPixel(i*10+2,0,c);
		}
				
		generatedTexture.Apply();
		return generatedTexture;
	}
}
