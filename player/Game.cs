using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// The host's input, one line at a time (see README): frames N, click NAME, hold NAME SECONDS, drag NAME DX DY,
/// drag NAME TONAME, type NAME TEXT, back, url URI, page METHOD [TEXT], dump, quit. RunCommand returns what the line prints.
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
			case "hold":
			case "drag":
			case "type":
			{
				// The object's name comes first (it may hold spaces: the words before the command's own).
				int own = words[0] == "drag" ? (words.Length >= 4 && IsNumber(words[words.Length - 1]) ? 2 : 1) : words[0] == "click" ? 0 : 1;
				if (words[0] == "type")
				{
					string field = rest.Split(' ')[0];
					return Type(field, rest.Substring(field.Length).TrimStart(' '));
				}
				if (words.Length < 2 + own) return "usage: " + words[0] + " NAME" + (words[0] == "hold" ? " SECONDS" : words[0] == "drag" ? " DX DY | TONAME" : "");
				string name = string.Join(" ", words, 1, words.Length - 1 - own);
				GameObject go = Find(name);
				if (go == null) return "not found: " + name;
				bool delivered;
				if (words[0] == "click") delivered = UICamera.Touch(go);
				else if (words[0] == "hold") delivered = UICamera.Hold(go, Number(words[words.Length - 1]));
				else if (own == 2) delivered = UICamera.Drag(go, new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
				else
				{
					GameObject to = Find(words[words.Length - 1]);
					if (to == null) return "not found: " + words[words.Length - 1];
					delivered = UICamera.Drag(go, UICamera.ScreenPoint(to) - UICamera.ScreenPoint(go));
				}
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
				// The app quits as on the device: its objects hear of it and the settings are written.
				Engine.QuitApplication();
				Quit = true;
				return string.Empty;
			default:
				return "unknown command: " + words[0];
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static bool IsNumber(string s) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float _); }

	/// The keyboard on the field NAME (its UIInput): TEXT becomes its text; a closing \n presses return.
	static string Type(string name, string text)
	{
		GameObject go = Find(name);
		UIInput input = go == null ? null : go.GetComponent<UIInput>();
		if (input == null) return "not found: " + name;
		if (!input.enabled || !go.activeInHierarchy) return "not delivered: " + name;
		bool pressReturn = text.EndsWith("\\n", StringComparison.Ordinal);
		input.Type(pressReturn ? text.Substring(0, text.Length - 2) : text, pressReturn);
		return string.Empty;
	}

	/// An active object by name or path ("WorldClassic/WorldHUD"), or a wagon by its WagonId (cloned wagons
	/// share their prefab's name); NAME#N is the Nth of those that answer to NAME, in dump's order.
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), index = 1;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
		else index = 1;
		List<GameObject> found = Shown().Where(t => t.name == name.Split('/').Last() && ("/" + PathOf(t)).EndsWith("/" + name, StringComparison.Ordinal))
			.Select(t => t.gameObject).ToList();
		WagonController wagon = Object.FindObjectsOfType<WagonController>().FirstOrDefault(w => w.WagonId == name);
		if (found.Count == 0 && wagon != null) found.Add(wagon.gameObject);
		return index >= 1 && index <= found.Count ? found[index - 1] : null;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// The active objects in dump's order: by hierarchy path.
	static IEnumerable<Transform> Shown()
	{
		return Object.FindObjectsOfType<Transform>().OrderBy(t => PathOf(t), StringComparer.Ordinal);
	}

	/// What the screen shows: every active object by hierarchy path (#N after a name that several share: the
	/// Nth of that name), with its label's text.
	public static string Dump()
	{
		Dictionary<string, int> seen = new Dictionary<string, int>();
		ILookup<string, Transform> byName = Shown().ToLookup(t => t.name);
		return string.Join("\n", Shown().Select(t => {
			seen[t.name] = seen.TryGetValue(t.name, out int n) ? n + 1 : 1;
			UILabel label = t.GetComponent<UILabel>();
			return PathOf(t) + (byName[t.name].Count() > 1 ? "#" + seen[t.name] : "")
				+ (label != null && label.text != "" ? "  \"" + label.text.Replace("\n", "\\n") + "\"" : "");
		}));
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
