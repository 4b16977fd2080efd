using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

/// What a scene file would hold and the player does not have: the serialized reference fields of
/// the game's components get blank objects of the field's type, as the scene would fill them.
/// A blank GameObject or component is a child of the component's object named after the field; a
/// field named "...Prefab" gets a prefab instead (Engine.CreatePrefab: it wakes only as a copy),
/// carrying the game's component named after the field (_alertPopupPrefab: AlertPopup) if any.
/// Strings become "", null arrays empty, null lists and [Serializable] class fields new, as
/// Unity's deserializer leaves them.
public static class Blanks
{
	const int MaxDepth = 3;
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Assembly Game = typeof(SceneManager).Assembly;
	static Dictionary<string, Type> _gameTypes;

	/// The game's type with this simple name (or full name), or null.
	public static Type GameType(string name)
	{
		if (_gameTypes == null)
		{
			_gameTypes = new Dictionary<string, Type>();
			foreach (Type t in Game.GetTypes())
			{
				_gameTypes[t.FullName] = t;
				if (!_gameTypes.ContainsKey(t.Name)) _gameTypes[t.Name] = t;
			}
		}
		Type type;
		return _gameTypes.TryGetValue(name, out type) ? type : null;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// Adds the game's components by type name (a missing type is reported and skipped) and fills
	/// their fields; returns the last one added.
	public static Component Add(GameObject go, params string[] typeNames)
	{
		Component last = null;
		foreach (string name in typeNames)
		{
			Type t = GameType(name) ?? typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType(name);
			if (t == null) { Debug.LogWarning("[Player] no component type " + name); continue; }
			last = go.AddComponent(t);
			Fill(last, go, 1);
		}
		return last;
	}

	public static void Fill(Component component) { Fill(component, component.gameObject, 1); }

	/// Fills the serialized fields the game declares on target's type (stand-in types keep their own state).
	public static void Fill(object target, GameObject owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (!IsSerialized(f)) continue;
				object value = f.GetValue(target);
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					if (value == null) f.SetValue(target, string.Empty);
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					if (value as Object == null && depth <= MaxDepth) f.SetValue(target, Blank(ft, f.Name, owner, depth));
				}
				else if (ft.IsArray)
				{
					if (value == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
				}
				else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && depth <= MaxDepth)
				{
					if (value == null && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, value = Activator.CreateInstance(ft));
					if (value != null) Fill(value, owner, depth + 1);
				}
			}
		}
	}

	static bool IsSerialized(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
	}

	/// A blank of type t for the field, or null when none can be made (abstract type, too deep).
	public static Object Blank(Type t, string field, GameObject owner, int depth)
	{
		string name = field.TrimStart('_');
		bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
		if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
		{
			if (t.IsAbstract || t.IsInterface) return null;
			GameObject go = prefab ? Engine.CreatePrefab(name) : Child(owner, name);
			if (t == typeof(GameObject))
			{
				string type = name.Replace("Prefab", "");
				Type named = prefab && type.Length > 0 ? GameType(char.ToUpperInvariant(type[0]) + type.Substring(1)) : null;
				if (named != null && typeof(MonoBehaviour).IsAssignableFrom(named) && !named.IsAbstract)
					Fill(go.AddComponent(named), go, depth + 1);
				return go;
			}
			if (t == typeof(Transform)) return go.transform;
			Component c = go.AddComponent(t);
			if (c is Camera) go.tag = "MainCamera";
			Fill(c, go, depth + 1);
			return c;
		}
		if (typeof(ScriptableObject).IsAssignableFrom(t))
		{
			if (t.IsAbstract) return null;
			ScriptableObject so = ScriptableObject.CreateInstance(t);
			so.name = name;
			Fill(so, owner, depth + 1);
			return so;
		}
		return Make(t, name);
	}

	/// A blank asset (texture, clip, material...): its simplest constructor with 1 for sizes and
	/// null for references, then its name.
	public static Object Make(Type t, string name)
	{
		if (t.IsAbstract && t.IsAssignableFrom(typeof(Texture2D))) t = typeof(Texture2D);
		if (t.IsAbstract) return null;
		ConstructorInfo ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
		Object o = ctor == null ? (Object)RuntimeHelpers.GetUninitializedObject(t)
			: (Object)ctor.Invoke(ctor.GetParameters().Select(p => DefaultArg(p.ParameterType)).ToArray());
		o.name = name;
		return o;
	}

	static object DefaultArg(Type t)
	{
		if (t == typeof(int) || t == typeof(float) || t == typeof(long)) return Convert.ChangeType(1, t);
		return t.IsValueType ? Activator.CreateInstance(t) : null;
	}

	/// An array of n blanks of the element type (for fields the code indexes).
	public static Array Many(Type elementType, int n, string name, GameObject owner)
	{
		Array array = Array.CreateInstance(elementType, n);
		for (int i = 0; i < n; i++) array.SetValue(Blank(elementType, name + i, owner, 1), i);
		return array;
	}

	/// A field of the type or a base (public or not) by name, or null.
	public static FieldInfo FieldOf(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
			if (t.GetField(name, Fields) != null) return t.GetField(name, Fields);
		return null;
	}

	public static void Set(object target, string field, object value) { FieldOf(target.GetType(), field).SetValue(target, value); }

	public static object Get(object target, string field) { return FieldOf(target.GetType(), field).GetValue(target); }
}
