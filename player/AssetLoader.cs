using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// The data assets of assets/: one JSON object per asset, keyed by the serialized field names.
/// Enums are written by name; a TextAsset field names a file beside the JSON (its text is the
/// asset; "{{base}}" in it is the content server's base URL, as in the files the server sends, and
/// $(Type.NAME) that constant of the game's code); any other asset field (an AudioClip...) names a
/// blank asset of that name.
public static class AssetLoader
{
	public static string Folder = Path.Combine(AppContext.BaseDirectory, "assets");

	/// Creates the ScriptableObject and fills it from assets/NAME.json (NAME defaults to the type's name).
	public static T Load<T>(string name = null) where T : ScriptableObject
	{
		T asset = (T)ScriptableObject.CreateInstance(typeof(T));
		asset.name = name ?? typeof(T).Name;
		Fill(asset, asset.name);
		return asset;
	}

	/// Fills an existing object (a component such as AudioDataCollection) from assets/NAME.json.
	public static void Fill(object target, string name)
	{
		using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, name + ".json"))))
			Fill(target, json.RootElement);
	}

	static void Fill(object target, JsonElement json)
	{
		foreach (JsonProperty p in json.EnumerateObject())
		{
			FieldInfo f = Blanks.FieldOf(target.GetType(), p.Name);
			if (f == null) throw new InvalidDataException(target.GetType().Name + " has no field " + p.Name);
			f.SetValue(target, Read(p.Value, f.FieldType));
		}
	}

	static object Read(JsonElement v, Type t)
	{
		if (v.ValueKind == JsonValueKind.Null) return null;
		if (t == typeof(string)) return v.GetString();
		if (t == typeof(bool)) return v.GetBoolean();
		if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
		if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
		if (t.IsArray)
		{
			Array array = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
			int i = 0;
			foreach (JsonElement item in v.EnumerateArray()) array.SetValue(Read(item, t.GetElementType()), i++);
			return array;
		}
		if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
		{
			IList list = (IList)Activator.CreateInstance(t);
			foreach (JsonElement item in v.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
			return list;
		}
		if (typeof(TextAsset).IsAssignableFrom(t))
		{
			// A constant of the game's code that the text names as $(Type.NAME) is read from the code.
			TextAsset text = new TextAsset(Regex.Replace(File.ReadAllText(Path.Combine(Folder, v.GetString())).Replace(ContentServer.BaseToken, Bootstrap.ContentUrl),
				@"\$\(([\w.]+)\.(\w+)\)", m => (string)Blanks.GameType(m.Groups[1].Value).GetField(m.Groups[2].Value, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null)));
			text.name = Path.GetFileNameWithoutExtension(v.GetString());
			return text;
		}
		if (typeof(Object).IsAssignableFrom(t)) return Blanks.Make(t, v.GetString());
		// As Unity's deserializer: the parameterless constructor if there is one, else no constructor at all.
		object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		Fill(o, v);
		return o;
	}
}
