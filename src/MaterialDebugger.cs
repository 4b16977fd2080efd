using UnityEngine;
using System.Collections.Generic;

public class MaterialDebugger {
    public static void ListMaterial()
	{
		// This also finds textures that are loaded but not used by any scene object.
		Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
		List<string> list = new List<string>();
		foreach (Object t in textures) {
			Texture tex = t as Texture;
			if (tex != null) {
				list.Add(tex.name + "(" + tex.width + "x" + tex.height + ")");
            }
        }

		// The count covers every texture found, including those the loop below does not print.
		Debug.Log("Textures: " + list.Count);
        for (int i = 0; i < list.Count; i += 2)
            Debug.Log(list[i + 0]);
    }
}
