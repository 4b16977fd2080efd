using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

/// What a scene file would hold and the player does not have: the serialized reference fields of
/// the game's components get blank objects of the field's type, as the scene would fill them.
/// A field of a game component type the scene already holds points at that one; any other blank
/// GameObject or component is a child of the component's object, named after the field; a field
/// named "...Prefab" gets a prefab instead (Engine.CreatePrefab: it wakes only as a copy), with the
/// game's component named after the field (_alertPopupPrefab: AlertPopup) if there is one.
/// Strings become "", null arrays empty, null lists and [Serializable] class fields new, as
/// Unity's deserializer leaves them.
public static class Blanks
{
	const int MaxDepth = 3;
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Assembly Game = typeof(SceneManager).Assembly;
	static readonly Dictionary<string, Type> GameTypes = new Dictionary<string, Type>();

	/// The game's type with this simple (or full) name, or null.
	public static Type GameType(string name)
	{
		if (GameTypes.Count == 0)
			foreach (Type t in Game.GetTypes()) { GameTypes[t.FullName] = t; GameTypes.TryAdd(t.Name, t); }
		Type type;
		return GameTypes.TryGetValue(name, out type) ? type : null;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// Adds components by type name (the game's, else Unity's or NGUI's; a missing one is reported)
	/// and fills their fields; returns the last one added.
	public static Component Add(GameObject go, params string[] typeNames)
	{
		Component last = null;
		foreach (string name in typeNames)
		{
			Type t = GameType(name) ?? typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType(name);
			if (t == null) { Debug.LogWarning("[Player] no component type " + name); continue; }
			Fill(last = go.AddComponent(t));
		}
		return last;
	}

	public static void Fill(Component component) { Fill(component, component.gameObject, 1); }

	/// Fills the serialized fields that the game's types declare (stand-in types keep their own state).
	static void Fill(object target, GameObject owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				object value = f.GetValue(target);
				Type ft = f.FieldType;
				bool serializable = ft.Assembly == Game && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && depth <= MaxDepth;
				if (value != null && !(value is Object)) { if (serializable) Fill(value, owner, depth + 1); }
				else if (ft == typeof(string)) f.SetValue(target, string.Empty);
				else if (typeof(Object).IsAssignableFrom(ft)) { if (value as Object == null && depth <= MaxDepth) f.SetValue(target, Blank(ft, f.Name, owner, depth)); }
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (serializable && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					f.SetValue(target, value = Activator.CreateInstance(ft));
					Fill(value, owner, depth + 1);
				}
			}
	}

	/// A blank of type t for the field, or null when none can be made (an abstract type).
	static Object Blank(Type t, string field, GameObject owner, int depth)
	{
		string name = field.TrimStart('_');
		bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
		if (typeof(ScriptableObject).IsAssignableFrom(t))
		{
			if (t.IsAbstract) return null;
			ScriptableObject so = ScriptableObject.CreateInstance(t);
			so.name = name;
			Fill(so, owner, depth + 1);
			return so;
		}
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Make(t, name);
		if (t.IsAbstract) return null;
		if (!prefab && t.Assembly == Game)
		{
			Transform root = owner.transform;
			while (root.parent != null) root = root.parent;
			Component existing = root.gameObject.GetComponentsInChildren(t, true).FirstOrDefault();
			if (existing != null) return existing;
		}
		GameObject go = prefab ? Engine.CreatePrefab(name) : Child(owner, name);
		if (t == typeof(Transform)) return go.transform;
		if (t == typeof(GameObject))
		{
			string type = name.Replace("Prefab", "");
			Type named = prefab && type.Length > 0 ? GameType(char.ToUpperInvariant(type[0]) + type.Substring(1)) : null;
			if (named != null && typeof(MonoBehaviour).IsAssignableFrom(named) && !named.IsAbstract) Fill(go.AddComponent(named), go, depth + 1);
			return go;
		}
		Component c = go.AddComponent(t);
		if (c is Camera) go.tag = "MainCamera";
		Fill(c, go, depth + 1);
		return c;
	}

	/// A blank asset (texture, clip, material...) by its simplest constructor (1 for sizes, null for
	/// references), named.
	public static Object Make(Type t, string name)
	{
		if (t.IsAbstract && t.IsAssignableFrom(typeof(Texture2D))) t = typeof(Texture2D);
		if (t.IsAbstract) return null;
		ConstructorInfo ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
		Object o = (Object)(ctor == null ? RuntimeHelpers.GetUninitializedObject(t) : ctor.Invoke(ctor.GetParameters()
			.Select(p => p.ParameterType == typeof(int) || p.ParameterType == typeof(float) ? Convert.ChangeType(1, p.ParameterType)
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()));
		o.name = name;
		return o;
	}

	/// An array of n blanks of the element type (for a field the code indexes).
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
