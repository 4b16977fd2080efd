using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

/// What a scene file would hold and the player does not have: the serialized reference fields of
/// the game's components get blank objects of the field's type, as the scene would fill them.
/// A field of a game component type the scene builder added points at that one; any other blank
/// GameObject or component is a child of the component's object, named after the field; a field
/// named "...Prefab" gets a prefab instead (Engine.CreatePrefab: it wakes only as a copy), with the
/// game's component named after the field (_alertPopupPrefab: AlertPopup) if there is one.
/// Strings become "", null arrays empty, null lists and [Serializable] class fields new, as
/// Unity's deserializer leaves them; a curve goes from 0 to 1 in a second.
public static class Blanks
{
	const int MaxDepth = 3;
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Assembly Game = typeof(SceneManager).Assembly;
	static readonly Dictionary<string, Type> GameTypes = new Dictionary<string, Type>();

	/// What the scene's objects carry besides the field's own type, for the code that reaches them:
	/// "Type._field" -> component type names (in place of the one named after a prefab field), "/name"
	/// for a child object, "prefab" to make it a prefab whatever the field's name; for a string field,
	/// its value; for an array or list field, its length.
	public static readonly Dictionary<string, string[]> Parts = new Dictionary<string, string[]>();

	/// The components made here for a field: each field gets its own (only the scene's own objects are shared).
	static readonly ConditionalWeakTable<Component, object> Made = new ConditionalWeakTable<Component, object>();

	/// What a component of the type (by name) gets once its fields are filled: the values a scene sets by hand.
	public static readonly Dictionary<string, Action<Component>> Setups = new Dictionary<string, Action<Component>>();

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
				else if (ft == typeof(string)) f.SetValue(target, Parts.TryGetValue(t.Name + "." + f.Name, out string[] text) ? text[0] : string.Empty);
				else if (ft == typeof(AnimationCurve)) f.SetValue(target, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
				else if (typeof(Object).IsAssignableFrom(ft)) { if (value as Object == null && depth <= MaxDepth) f.SetValue(target, Blank(ft, f.Name, owner, depth, t.Name + "." + f.Name)); }
				else if (ft.IsArray) f.SetValue(target, Many(ft.GetElementType(), Count(t.Name + "." + f.Name), f.Name.TrimStart('_'), owner));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList list = (IList)Activator.CreateInstance(ft);
					foreach (object item in Many(ft.GetGenericArguments()[0], Count(t.Name + "." + f.Name), f.Name.TrimStart('_'), owner)) list.Add(item);
					f.SetValue(target, list);
				}
				else if (serializable && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					f.SetValue(target, value = Activator.CreateInstance(ft));
					Fill(value, owner, depth + 1);
				}
			}
		Action<Component> setup;
		for (Type t = target.GetType(); target is Component && t != null; t = t.BaseType)
			if (Setups.TryGetValue(t.Name, out setup)) setup((Component)target);
	}

	/// The length Parts gives an array or list field ("Type._field: 9"), else 0.
	static int Count(string key)
	{
		string[] parts;
		return Parts.TryGetValue(key, out parts) ? int.Parse(parts[0]) : 0;
	}

	/// A blank of type t for the field, or null when none can be made (an abstract type).
	static Object Blank(Type t, string field, GameObject owner, int depth, string key = "")
	{
		string name = field.TrimStart('_');
		string[] parts;
		if (!Parts.TryGetValue(key, out parts)) parts = null;
		bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || (parts != null && parts.Contains("prefab"));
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
			Component existing = root.gameObject.GetComponentsInChildren(t, true).FirstOrDefault(c => !Made.TryGetValue(c, out object _));
			if (existing != null) return existing;
		}
		// A prefab is named as its asset would be: _settingsScreenPrefab is SettingsScreen.
		if (prefab && name.Replace("Prefab", "").Length > 0) name = char.ToUpperInvariant(name[0]) + name.Substring(1).Replace("Prefab", "");
		GameObject go = prefab ? Engine.CreatePrefab(name) : Child(owner, name);
		// A part of the field's type or a subtype is the field's component itself (a SubscriptionButton
		// field given SubscriptionButtonWhite).
		Type own = parts == null ? null : parts.Select(GameType).FirstOrDefault(p => p != null && t.IsAssignableFrom(p));
		if (parts != null)
			foreach (string part in parts)
				if (part.StartsWith("/")) Child(go, part.Substring(1));
				else if (part != "prefab" && (own == null || GameType(part) != own)) Add(go, part);
		if (t == typeof(Transform)) return go.transform;
		if (t == typeof(GameObject))
		{
			if (parts != null) return go;
			Type named = prefab ? GameType(name) : null;
			if (named != null && typeof(MonoBehaviour).IsAssignableFrom(named) && !named.IsAbstract) Fill(go.AddComponent(named), go, depth + 1);
			return go;
		}
		Component c = go.AddComponent(own ?? t);
		Made.Add(c, null);
		if (c is Camera) go.tag = "MainCamera";
		// A button takes touches through its collider, as NGUI needs.
		if (TakesTouches(c.GetType()) && go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		// An input shows its text on its label.
		if (c is UIInput) ((UIInput)c).label = Child(go, "Label").AddComponent<UILabel>();
		Fill(c, go, depth + 1);
		return c;
	}

	/// A game component that answers touches (declares OnClick or OnPress), or NGUI's button.
	static bool TakesTouches(Type t)
	{
		if (typeof(UIButton).IsAssignableFrom(t)) return true;
		for (; t != null && t.Assembly == Game; t = t.BaseType)
			if (t.GetMethods(Fields).Any(m => m.Name == "OnClick" || m.Name == "OnPress")) return true;
		return false;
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
		for (int i = 0; i < n; i++)
			if (typeof(Object).IsAssignableFrom(elementType)) array.SetValue(Blank(elementType, name + i, owner, 1), i);
			else
			{
				// A plain [Serializable] class: a new one, its fields filled.
				object item = Activator.CreateInstance(elementType, true);
				Fill(item, owner, 2);
				array.SetValue(item, i);
			}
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
