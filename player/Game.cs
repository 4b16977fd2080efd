using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// The host's input, one line at a time (see README): frames N, click NAME, drag NAME DX DY, back,
/// url URI, page METHOD [TEXT], dump, quit. RunCommand returns what the line prints.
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
				// A native screen in front of the game (a web page, the secret screen) takes the key.
				if (!AndroidDevice.Support.NativeScreen.Back()) Engine.PressKey(KeyCode.Escape);
				return string.Empty;
			case "page":
				// The open web page answers the game (UnitySendMessage to WebViewPlugin) and closes.
				return AndroidDevice.WebViewPlugin.Answer(words.Length > 1 ? words[1] : "", words.Length > 2 ? rest.Substring(words[1].Length).Trim() : "");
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

	/// GameObject.Find(name) (a name or a path such as "WorldClassic/WorldHUD"); else the wagon whose
	/// WagonId is name (cloned wagons share their prefab's name).
	public static GameObject Find(string name)
	{
		WagonController wagon = Object.FindObjectsOfType<WagonController>().FirstOrDefault(w => w.WagonId == name);
		return GameObject.Find(name) ?? (wagon == null ? null : wagon.gameObject);
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// What the screen shows: every active object by hierarchy path, with its label's text.
	public static string Dump()
	{
		return string.Join("\n", Object.FindObjectsOfType<Transform>().Select(t => PathOf(t)
			+ (t.GetComponent<UILabel>() != null && t.GetComponent<UILabel>().text != "" ? "  \"" + t.GetComponent<UILabel>().text.Replace("\n", "\\n") + "\"" : ""))
			.OrderBy(line => line, StringComparer.Ordinal));
	}

	/// True once SceneManager runs the World scene as its current scene (the loader is gone).
	public static bool WorldActive()
	{
		SceneManager manager = SceneManager.Instance;
		SceneController current = manager == null ? null : (SceneController)Blanks.Get(manager, "_currentScene");
		return current != null && manager.CurrentScene == SceneData.SceneCategory.World && current.Name == manager.CurrentSceneName;
	}

	/// The current scene's name and the train's pieces, front to back (a video wagon with its segment).
	public static string WorldReport()
	{
		List<GameObject> items = (List<GameObject>)Blanks.Get(Object.FindObjectOfType<SkinnableLocomotiveController>(), "_locomotiveItems");
		return "scene: " + SceneManager.Instance.CurrentSceneName + "\nwagons: " + items.Count + string.Concat(items.Select(item =>
			"\n  " + item.name + (item.GetComponent<WagonController>() != null && item.GetComponent<WagonController>().WagonId != item.name
				? " (" + item.GetComponent<WagonController>().WagonId + ")" : "")));
	}
}
