// Stand-in for UnityEngine (Unity engine): Component, Behaviour, MonoBehaviour (coroutines), yield instructions, message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go?.transform; } }
		public override string name { get { return _go != null ? _go.name : base.name; } set { if (_go != null) _go.name = value; else base.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public bool CompareTag(string t) { return _go.tag == t; }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; EnabledChanged(); }
		}
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _isOn, _started;

		internal void Activate()
		{
			if (!_awoken) { _awoken = true; Messages.Send(this, "Awake"); }
			if (_enabled && !_isOn && !_destroyed && _go._live) { _isOn = true; Messages.Send(this, "OnEnable"); }
		}
		internal void Deactivate()
		{
			if (_isOn) { _isOn = false; Messages.Send(this, "OnDisable"); }
			StopAllCoroutines();
		}
		internal override void EnabledChanged()
		{
			if (_go == null || !_go._live || !_awoken || _destroyed) return;
			if (_enabled && !_isOn) { _isOn = true; Messages.Send(this, "OnEnable"); }
			else if (!_enabled && _isOn) { _isOn = false; Messages.Send(this, "OnDisable"); }
		}


		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = Messages.Invoke(this, m, value) as IEnumerator;
			return e == null ? null : StartRoutine(e, methodName);
		}
		Coroutine StartRoutine(IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (_go == null || !_go._live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, method);
			Engine.Coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.Coroutines) if (c._owner == this && c._routine == routine) c._done = true;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.Coroutines) if (c._owner == this && c._method == methodName) c._done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.Coroutines) if (ReferenceEquals(c._owner, this)) c._done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly string _method;
		internal object _wait;
		internal float _waitUntil;
		internal bool _done;
		internal int _lastFrame = -1;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method) { _owner = owner; _routine = routine; _method = method; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	/// <summary>
	/// Unity resumes a coroutine that yields this at the end of the same frame, while this stub
	/// treats it as no wait and resumes it in the next frame's coroutine pass, after Update.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// Finds message methods by name (private ones too, walking the base classes), cached per type, and calls them.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> _cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Candidates(Type type, string name)
		{
			lock (_cache)
			{
				if (_cache.TryGetValue((type, name), out var found)) return found;
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				return _cache[(type, name)] = list.ToArray();
			}
		}

		internal static MethodInfo Find(Type type, string name, bool hasArg)
		{
			var all = Candidates(type, name);
			foreach (var m in all) if (m.GetParameters().Length == (hasArg ? 1 : 0)) return m;
			return all.Length > 0 ? all[0] : null;
		}

		internal static object Invoke(Object target, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				var pt = ps[0].ParameterType;
				if (value != null && !pt.IsInstanceOfType(value)) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": argument of type " + value.GetType().Name); return null; }
				args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception ex) { Debug.LogException(ex, target); return null; }
		}

		/// Calls the message if the object declares it; a message returning IEnumerator runs as a coroutine.
		internal static bool Send(Object target, string name, object value = null)
		{
			var m = Find(target.GetType(), name, value != null);
			if (m == null) return false;
			var r = Invoke(target, m, value);
			if (r is IEnumerator e && target is MonoBehaviour mb && mb._go._live) mb.StartCoroutine(e);
			return true;
		}
	}
}
