// Stand-in for UnityEngine (Unity engine): the player loop (Engine, not Unity API), Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	/// Runs what the Unity player runs: frames (Start, Update, coroutines, LateUpdate, destroys) at about 30 a second.
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<(float time, Object obj)> _destroys = new List<(float, Object)>();
		static readonly List<Action> _nextFrame = new List<Action>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<KeyCode> _pressed = new List<KeyCode>();
		static System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
		static double _lastFrame;
		internal static string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);

		public const float FrameSeconds = 1f / 30f;
		public static Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();
		public static bool QuitRequested { get; set; }
		internal static double Clock { get { return _clock.Elapsed.TotalSeconds; } }
		static int _mainThread;
		/// The thread that runs the frames (any thread before the first frame): Unity raises log events there only.
		internal static bool IsMainThread { get { return _mainThread == 0 || _mainThread == Environment.CurrentManagedThreadId; } }

		public static void SetDataPath(string path)
		{
			_dataPath = System.IO.Path.GetFullPath(path);
			PlayerPrefs.Unload();
		}

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		/// A prefab that Resources.Load and asset bundles hand out under its name; built (a CreatePrefab) on first ask.
		public static void RegisterPrefab(string name, Func<GameObject> build) { _prefabBuilders[name] = build; }
		internal static GameObject Prefab(string name)
		{
			if (name == null || !_prefabBuilders.TryGetValue(name, out var build)) return null;
			if (!_prefabs.TryGetValue(name, out var prefab) || !prefab) _prefabs[name] = prefab = build();
			return prefab;
		}
		internal static bool LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			try { build(); } catch (Exception ex) { Debug.LogException(ex); }
			return true;
		}
		internal static void NextFrame(Action a) { lock (_nextFrame) _nextFrame.Add(a); }

		/// What Android's UnitySendMessage does: on the next frame, GameObject.Find(objectName).SendMessage(method, text).
		public static void SendMessageNextFrame(string objectName, string method, string text)
		{
			NextFrame(() =>
			{
				var go = GameObject.Find(objectName);
				if (go == null) Debug.LogWarning("UnitySendMessage: object " + objectName + " not found!");
				else go.SendMessage(method, text);
			});
		}

		/// Sends a message to every active behaviour, as the player does with OnApplicationPause and OnApplicationQuit.
		public static void SendToAll(string message, object value = null)
		{
			foreach (var mb in Behaviours.ToArray())
				if (!mb._destroyed && mb._go._live) Messages.Send(mb, message, value);
		}

		/// What the player does as the app quits: OnApplicationQuit to every behaviour, then PlayerPrefs written to disk.
		public static void QuitApplication()
		{
			SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// The key is down (GetKeyDown, GetKey) during the next frame and up (GetKeyUp) in the frame after.
		public static void PressKey(KeyCode key) { lock (_pressed) _pressed.Add(key); }

		/// A prefab: an object outside the scene that gets no messages; Instantiate makes live copies of it.
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			var go = new GameObject(name, true);
			foreach (var t in components) go.AddComponent(t);
			return go;
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
		{
			double end = Clock + timeoutSeconds;
			while (!cond())
			{
				if (Clock >= end) return false;
				Step();
			}
			return true;
		}

		public static void Step()
		{
			_mainThread = Environment.CurrentManagedThreadId;
			double wait = _lastFrame + FrameSeconds - Clock;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			double now = Clock;
			Time.unscaledDeltaTime = (float)(now - _lastFrame);
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			_lastFrame = now;

			lock (_pressed) { Input.NewFrame(_pressed); _pressed.Clear(); }
			Action[] actions;
			lock (_nextFrame) { actions = _nextFrame.ToArray(); _nextFrame.Clear(); }
			foreach (var a in actions)
				try { a(); } catch (Exception ex) { Debug.LogException(ex); }

			var behaviours = Behaviours.ToArray();
			foreach (var mb in behaviours)
				if (!mb._started && mb._isOn && !mb._destroyed) { mb._started = true; Messages.Send(mb, "Start"); }
			Physics.SendTriggers();
			foreach (var mb in behaviours)
				if (mb._started && mb._isOn && !mb._destroyed) Messages.Send(mb, "Update");
			foreach (var c in Coroutines.ToArray())
			{
				if (c._done || c._lastFrame == Time.frameCount) continue;
				if (!Object.Alive(c._owner) || !c._owner._go._live) { c._done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			foreach (var mb in behaviours)
				if (mb._started && mb._isOn && !mb._destroyed) Messages.Send(mb, "LateUpdate");

			foreach (var d in _destroys.ToArray())
				if (d.time <= Time.time) { _destroys.Remove(d); DestroyNow(d.obj); }
			Coroutines.RemoveAll(c => c._done);
			Behaviours.RemoveAll(b => b._destroyed);
			Objects.RemoveAll(o => o._destroyed);
		}

		static bool Ready(Coroutine c)
		{
			switch (c._wait)
			{
				case WaitForSeconds _: return Time.time >= c._waitUntil;
				case Coroutine co: return co._done;
				case WWW w: return w.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		/// Runs a coroutine up to its next yield and records what it waits on.
		internal static void Advance(Coroutine c)
		{
			c._lastFrame = Time.frameCount;
			bool more;
			try { more = c._routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex, c._owner); more = false; }
			if (!more || c._done) { c._done = true; return; }
			object y = c._routine.Current;
			if (y is IEnumerator e) y = c._owner.StartCoroutine(e);
			else if (y is WaitForSeconds ws) c._waitUntil = Time.time + ws._seconds;
			c._wait = y;
		}

		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (var go in Objects.ToArray())
			{
				if (!go._live) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			_destroys.Add((Time.time + delay, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>(go.Hierarchy(false));
				foreach (var g in all)
					foreach (var c in g._components.ToArray())
						if (c is MonoBehaviour mb && mb._isOn) { mb._isOn = false; Messages.Send(mb, "OnDisable"); }
				foreach (var g in all)
					foreach (var c in g._components.ToArray())
						if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Send(mb, "OnDestroy");
				go.transform.Detach();
				foreach (var g in all)
				{
					g._destroyed = true;
					g._live = false;
					foreach (var c in g._components) c._destroyed = true;
				}
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb._isOn) { mb._isOn = false; Messages.Send(mb, "OnDisable"); }
					if (mb._awoken) Messages.Send(mb, "OnDestroy");
				}
				comp._destroyed = true;
				comp._go?._components.Remove(comp);
			}
			else obj._destroyed = true;
		}

		/// Destroys every object and clears the engine's static state, for a fresh start.
		public static void Reset()
		{
			foreach (var go in Objects.ToArray()) if (go.transform._parent == null) DestroyNow(go);
			foreach (var go in Objects) go._destroyed = true;
			Objects.Clear();
			Behaviours.Clear();
			Coroutines.Clear();
			_destroys.Clear();
			lock (_nextFrame) _nextFrame.Clear();
			lock (_pressed) _pressed.Clear();
			_scenes.Clear();
			_prefabBuilders.Clear();
			_prefabs.Clear();
			Input.NewFrame(new List<KeyCode>());
			Input.NewFrame(new List<KeyCode>());
			Input._mouseDownFrame = Input._mouseUpFrame = Input._touchFrame = -1;
			PlayerPrefs.Unload();
			Caching.CleanCache();
			Resources.Clear();
			Physics.Reset();
			Application.ResetState();
			QuitRequested = false;
			_clock = System.Diagnostics.Stopwatch.StartNew();
			_lastFrame = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// Keys come from Engine.PressKey (Android's back key is Escape). The finger is the host's touch
	/// (UICamera.Touch, Hold, Drag): during the frames it is delivered, it is touch 0 and mouse button 0
	/// ("Fire1"), at the touched object's point on the screen.
	public static class Input
	{
		static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		internal static void NewFrame(List<KeyCode> pressed) { _up = _down; _down = new HashSet<KeyCode>(pressed); }

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKey(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Cancel" ? GetKeyDown(KeyCode.Escape) : buttonName == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Cancel" ? GetKeyUp(KeyCode.Escape) : buttonName == "Fire1" && Time.frameCount == _mouseUpFrame; }
		// The frames a touch put the finger down and lifted it, and where it is in the frame it was last set.
		internal static int _mouseDownFrame = -1, _mouseUpFrame = -1, _touchFrame = -1;
		static Touch _touch;
		/// The finger in this frame: Began puts it down, Ended lifts it.
		internal static void SetTouch(Vector2 position, TouchPhase phase)
		{
			_touch = new Touch { position = position, phase = phase };
			_touchFrame = Time.frameCount;
			if (phase == TouchPhase.Began) _mouseDownFrame = Time.frameCount;
			if (phase == TouchPhase.Ended) _mouseUpFrame = Time.frameCount;
		}
		public static bool GetMouseButton(int button) { return button == 0 && _mouseDownFrame > _mouseUpFrame; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == _mouseDownFrame; }
		public static bool anyKeyDown { get { return _down.Count > 0; } }
		/// Where the finger was last.
		public static Vector3 mousePosition { get { return _touch.position; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return _touchFrame == Time.frameCount ? 1 : 0; } }
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { _touch }; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return _touch;
		}
	}

	public enum KeyCode { Escape = 27 }
}
