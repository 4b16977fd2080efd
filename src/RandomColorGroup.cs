/*
 * Picks random colours from nine fixed hue groups. GetRandomColorGroup steps through the groups in
 * a rotating order from a random start. It draws one random packed value from each group it lands
 * on and converts it with HexToRGB. With size 20, as TextureRampGenerator requests, each group is
 * visited two or three times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomColorGroup
{
	
	public RandomColorGroup()
	{
	}
	
	/// <summary>
	/// Each entry packs a colour as 0xRRGGBB for HexToRGB. The same value can appear in more than
	/// one group.
	/// </summary>
	static int[] redColors = new int[]{0xCD5C5C,0xF08080,0xFA8072,0xE9967A,
	0xFFA07A,0xDC143C,0xFF0000,0xB22222,0x8B0000};
	
	static int[] pinkColors = new int[]{0xFFC0CB,0xFFB6C1,0xFF69B4,0xFF1493,
	0xc71585,0xDB7093};
	
	static int[] orangeColors = new int[]{0xFFA07A,0xFF7F50,0xFF6347,0xFF4500,
	0xFF8C00,0xFFA500};
	
	static int[] yellowColors = new int[]{0xFFD700,0xFFFF00,0xFFFFE0,0xFFFACD,
	0xFAFAD2,0xFFEFD5,0xFFE4B5,0xFFDAB9,0xEEE8AA,0xF0E68C,0xBDB76B};
	
	static int[] purpleColors = new int[]{0xE6E6FA,0xD8BFD8,0xDDA0DD,0xEE82EE,
	0xda70d6,0xFF00FF,0xBA55D3,0x9370DB,0x9966CC,0x8a2be2,
	0x9400D3,0x9932CC,0x8b008b,0x800080,0x4b0082,0x6a5acd,
	0x483d8b,0x7B68ee};
	
	static int[] greenColors = new int[]{0xADFF2F,0x7fff00,0x7cfc00,0x00ff00,
	0x32cd32,0x98fb98,0x90ee90,0x00fa9a,0x00ff7f,0x3cb371,
	0x2e8b57,0x228b22,0x008000,0x006400,0x9acd32,0x6b8e23,
	0x808000,0x556b2f,0x66cdaa,0x8fbc8f,0x20b2aa,0x008b8b,0x008080};
	
	static int[] blueColors = new int[]{0x00ffff,0xE0FFFF,0xAFEEEE,0x7fffd4,
	0x40e0d0,0x48d1cc,0x00ced1,0x5f9ea0,0x4682b4,0xB0C4DE,0xB0E0E6,
	0xADD8E6,0x87ceeb,0x87cefa,0x00BFFF,0x1e90ff,0x6495ed,0x7B68ee,
	0x4169e1,0x0000FF,0x0000CD,0x00008B,0x000080,0x191970};
	
	static int[] brownColors = new int[]{0xFFF8DC,0xFFEBCD,0xFFE4C4,0xFFDEAD,
	0xF5DEB3,0xDEB887,0xD2B48C,0xBC8F8F,0xF4A460,0xDAA520,0xB8860B,
	0xCD853F,0xD2691E,0x8B4513,0xA0522D,0xA52A2A,0x800000};
	
	static int[] greyColors = new int[]{0xDCDCDC,0xD3D3D3,0xC0C0C0,0xA9A9A9,
	0x808080,0x696969,0x778899,0x708090,0x2F4F4F};
	
	/// <summary>
	/// Masks and shifts each byte and divides it by 255; 0x336699 gives r 0.2, g 0.4, b 0.6, and
	/// alpha is always 1.
	/// </summary>
	private static Color HexToRGB(int pColor)
	{
	    Color newColor;
	    
	    newColor.r   = ((pColor & 0xFF0000) >> 16)/(float)0xFF;
		newColor.g = ((pColor & 0xFF00)>>8)/(float)0xFF;
		newColor.b = (pColor & 0xFF)/(float)0xFF;
		newColor.a = 1;
		
		return newColor;
	}
	
	public static List<Color> GetRandomColorGroup(int size)
	{
		List<int[]> colorsList = new List<int[]>();
		colorsList.Add(redColors);
		colorsList.Add(pinkColors);
		colorsList.Add(orangeColors);
		colorsList.Add(yellowColors);
		colorsList.Add(purpleColors);
		colorsList.Add(greenColors);
		colorsList.Add(blueColors);
		colorsList.Add(brownColors);
		colorsList.Add(greyColors);
		
		List<Color> colors = new List<Color>();
		
		int i = 0;
		
		// Range's int maximum is exclusive, so the start runs from 0 to 18; the modulo folds it
		// onto nine groups, and start 11 begins at index 2, orangeColors.
		int startIndice = UnityEngine.Random.Range(0,19);
		
		for(; i<size; i++)
		{
			int indice = (i+startIndice)%colorsList.Count;
			int[] colorGroup = colorsList[indice];
			// Any entry of the group can be chosen. A size of 0 or less returns an empty list.
			int color = colorGroup[UnityEngine.Random.Range(0,colorGroup.Length)];
			colors.Add(HexToRGB(color));
		}
		
		return colors;
	}
}
