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

		// The count covers every texture found, each of which the loop below prints.
		Debug.Log("Textures: " + list.Count);
        for (int i = 0; i < list.Count; i++)
            Debug.Log(list[i + 0]);
    }
}
