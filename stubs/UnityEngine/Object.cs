// Stand-in for UnityEngine (Unity engine): Object (null-on-destroy, Instantiate, Destroy, Find), ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		int _id = System.Threading.Interlocked.Increment(ref _nextId);
		string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool la = Alive(a), lb = Alive(b);
			return !la && !lb;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy._id = System.Threading.Interlocked.Increment(ref _nextId);
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, default, default); }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Any GameObject is flagged, even one with a parent, unlike Unity, which keeps only
			// root objects and warns for the rest.
			if (go != null) go._dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Engine.LiveObjects(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in Engine.LiveObjects(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
	}

	/// Copies a hierarchy the way Instantiate does: same component types, serialized fields copied, references
	/// into the copied hierarchy remapped to the copy.
	static class Cloner
	{
		public static Object Clone(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// A non-scene object is copied with MemberwiseClone, so arrays, lists and other
				// reference fields stay shared with the original, unlike Unity, which copies the
				// serialized data into the clone.
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneGo(srcGo, null, map);
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
			root.name = srcGo.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			if (hasPose) { root.transform.position = pos; root.transform.rotation = rot; }
			root._asset = false;
			root.RefreshActive();
			return (Object)map[original];
		}

		static GameObject CloneGo(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, true);
			g._activeSelf = src._activeSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.CopyLocal(src.transform);
			if (parent != null) { g.transform.AttachTo(parent.transform); g._asset = false; }
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(nc);
				if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
				map[c] = nc;
			}
			foreach (var child in src.transform._children) CloneGo(child.gameObject, g, map);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || !IsSerializable(f.FieldType, 0)) continue;
					bool stub = f.DeclaringType.Assembly == typeof(Object).Assembly;
					if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
		}

		static bool IsSerializable(Type t, int depth)
		{
			if (depth > 3) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			// Any struct counts as serializable here, unlike Unity, which serializes a custom
			// struct only when it is marked [Serializable].
			if (t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out var r) ? r : v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (v is IList list)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) nl.Add(CopyValue(e, map, depth));
				return nl;
			}
			if (depth >= 7) return null;
			var t = v.GetType();
			var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only one required type is kept, unlike Unity, whose RequireComponent also takes two or
		/// three types.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

}
