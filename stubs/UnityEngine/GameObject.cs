// Stand-in for UnityEngine (Unity engine): GameObject (components, active flags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _live, _asset, _dontDestroy;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		/// asset: a prefab-like object outside the scene (no messages until it is instantiated).
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_asset = asset;
			_transform = new Transform();
			Attach(_transform);
			Engine.Objects.Add(this);
			_live = ComputeLive();
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which rejects a tag that is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted as a layer here, unlike Unity, which accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _live; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			RefreshActive();
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (var go in Hierarchy(false)) go._activeSelf = state;
			RefreshActive();
		}

		bool ComputeLive()
		{
			if (_destroyed || !_activeSelf) return false;
			var p = _transform._parent;
			return p == null ? !_asset : p.gameObject._live;
		}
		/// Active in the hierarchy leaving the prefab flag aside (what GetComponentsInChildren looks at).
		internal bool ActiveIgnoringAsset()
		{
			for (var t = _transform; t != null; t = t._parent) if (!t.gameObject._activeSelf) return false;
			return true;
		}

		/// After a change of active flags or parent: the whole branch is marked active (or not) first, then its
		/// behaviours wake and enable (or disable), parents before children, as Unity does.
		internal void RefreshActive()
		{
			var changed = new List<GameObject>();
			Mark(changed);
			foreach (var go in changed)
				foreach (var c in go._components.ToArray())
				{
					if (go._live != go._shouldRun) break;
					if (!(c is MonoBehaviour mb) || c._destroyed) continue;
					if (go._live) mb.Activate(); else mb.Deactivate();
				}
		}
		bool _shouldRun;
		void Mark(List<GameObject> changed)
		{
			bool now = ComputeLive();
			if (now != _live)
			{
				_live = _shouldRun = now;
				changed.Add(this);
			}
			foreach (var child in _transform._children.ToArray()) child.gameObject.Mark(changed);
		}

		internal IEnumerable<GameObject> Hierarchy(bool onlyActive)
		{
			if (onlyActive && !ActiveIgnoringAsset()) yield break;
			yield return this;
			foreach (var child in _transform._children.ToArray())
				foreach (var g in child.gameObject.Hierarchy(onlyActive)) yield return g;
		}

		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			if (c is MonoBehaviour mb) Engine.Behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return _transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (_live && c is MonoBehaviour mb) mb.Activate();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in _components) if (!c._destroyed && c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in _components) if (!c._destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(new[] { this }); }
		public Component[] GetComponents(Type type) { return Collect(type, new[] { this }); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (var go in Hierarchy(!includeInactive)) { var c = go.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public Component GetComponentInChildren(Type type)
		{
			foreach (var go in Hierarchy(true)) { var c = go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(Hierarchy(!includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, Hierarchy(!includeInactive)); }

		static T[] Collect<T>(IEnumerable<GameObject> gos)
		{
			var list = new List<T>();
			foreach (var go in gos) foreach (var c in go._components) if (!c._destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		static Component[] Collect(Type type, IEnumerable<GameObject> gos)
		{
			var list = new List<Component>();
			foreach (var go in gos) foreach (var c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!_live) return;
			bool received = false;
			foreach (var c in _components.ToArray())
				if (c is MonoBehaviour mb && !c._destroyed) received |= Messages.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (var go in Engine.Objects)
			{
				if (!go._live || go.name != first || (name.StartsWith("/") && go._transform._parent != null)) continue;
				if (slash < 0) return go;
				var t = go._transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject._live) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (var go in Engine.Objects) if (go._live && go.tag == tag) return go;
			return null;
		}
	}
}
