using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves images into a named album of the device's pictures.
/// </summary>
public static class ScreenshotManager
{
	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "ScreenshotPluginUnityInterface";

	/// <summary>
	/// Writes the PNG bytes as album/fileName.png under the app's data folder, with the date and
	/// time appended when includeDate is set, or a counter when a file of that name is already
	/// there, and then asks the device to list it in its gallery.
	/// </summary>
	public static IEnumerator Save(string fileName, string albumName, bool includeDate, byte[] pngBytes)
	{
		string folder = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(folder);

		string baseName = includeDate ? fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") : fileName;
		string path = Path.Combine(folder, baseName + ".png");
		for (int i = 1; File.Exists(path); i++)
		{
			path = Path.Combine(folder, baseName + "_" + i + ".png");
		}

		File.WriteAllBytes(path, pngBytes);
		// The gallery is told on the next frame, so the photo flash is not held up by the scan.
		yield return null;

		using (AndroidJavaClass plugin = new AndroidJavaClass(JavaPackageName + "." + JavaClassName))
		{
			plugin.CallStatic("addToGallery", path);
		}
		Debug.Log("[ScreenshotManager] Saved " + path);
	}
}
