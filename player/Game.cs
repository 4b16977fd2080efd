using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// The host's input, one line at a time (see README): frames N, click NAME, drag NAME DX DY, back,
/// url URI, dump, quit. RunCommand returns what the line prints.
public class Game
{
	public bool Quit { get; private set; }

	public string RunCommand(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "frames":
				Engine.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
				return string.Empty;
			case "click":
			case "drag":
			{
				string name = words[0] == "drag" && words.Length >= 4 ? string.Join(" ", words, 1, words.Length - 3) : rest;
				GameObject go = Find(name);
				if (go == null) return "not found: " + name;
				bool delivered = words[0] == "click" ? UICamera.Touch(go)
					: UICamera.Drag(go, new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
				return delivered ? string.Empty : "not delivered: " + name;
			}
			case "back":
				Engine.PressKey(KeyCode.Escape);
				return string.Empty;
			case "url":
				// URL CALL SITE: a deep link from the system, as the Android activity hands it to
				// Unity (UnitySendMessage to the UrlSchemeManager object, received next frame).
				Engine.SendMessageNextFrame("UrlSchemeManager", "GetUrlSchemeCallback", rest);
				return string.Empty;
			case "dump":
				return Dump();
			case "quit":
				Quit = true;
				return string.Empty;
			default:
				return "unknown command: " + words[0];
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// GameObject.Find(name); else the active object whose hierarchy path ends with name; else the
	/// wagon whose WagonId is name (cloned wagons share their prefab's name).
	public static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) return go;
		foreach (Transform t in Active())
			if (("/" + PathOf(t)).EndsWith("/" + name, StringComparison.Ordinal)) return t.gameObject;
		foreach (WagonController wagon in Object.FindObjectsOfType(typeof(WagonController)))
			if (wagon.WagonId == name) return wagon.gameObject;
		return null;
	}

	static IEnumerable<Transform> Active() { return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>(); }

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// What the screen shows: every active object by hierarchy path, with its label's text.
	public static string Dump()
	{
		List<string> lines = new List<string>();
		foreach (Transform t in Active())
		{
			UILabel label = t.GetComponent<UILabel>();
			lines.Add(label != null && !string.IsNullOrEmpty(label.text) ? PathOf(t) + "  \"" + label.text.Replace("\n", "\\n") + "\"" : PathOf(t));
		}
		lines.Sort(StringComparer.Ordinal);
		return string.Join("\n", lines);
	}

	/// True once the World scene is the current scene and its train is built.
	public static bool WorldActive()
	{
		SceneManager manager = SceneManager.Instance;
		return manager != null && manager.CurrentScene == SceneData.SceneCategory.World
			&& Object.FindObjectOfType(typeof(SkinnableLocomotiveController)) != null;
	}

	/// The current scene's name and the train's pieces, front to back.
	public static string WorldReport()
	{
		StringBuilder report = new StringBuilder("scene: " + SceneManager.Instance.CurrentSceneName);
		SkinnableLocomotiveController train = (SkinnableLocomotiveController)Object.FindObjectOfType(typeof(SkinnableLocomotiveController));
		List<GameObject> items = (List<GameObject>)Blanks.Get(train, "_locomotiveItems");
		report.Append("\nwagons: " + items.Count);
		foreach (GameObject item in items)
		{
			WagonController wagon = item.GetComponent<WagonController>();
			report.Append("\n  " + item.name + (wagon != null && wagon.WagonId != item.name ? " (" + wagon.WagonId + ")" : string.Empty));
		}
		return report.ToString();
	}
}
