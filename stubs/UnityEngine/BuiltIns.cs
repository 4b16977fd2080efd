// Stand-in for UnityEngine (Unity engine): built-in components (Camera, renderers, colliders, AudioSource, Animation, Animator, ParticleSystem, TextMesh).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// Maps screen points to the world through its position, rotation and (orthographic) size.
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public RenderTexture targetTexture;
		float _aspect = -1f;

		public float aspect { get { return _aspect > 0 ? _aspect : Screen.width / (float)Screen.height; } set { _aspect = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>
		/// Unity returns the first enabled camera tagged MainCamera and null when none is, while
		/// this stub falls back to the first enabled camera of any tag.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Engine.LiveObjects(typeof(Camera)))
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Abs(z) * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z);
			var local = new Vector3((v.x * 2 - 1) * hh * aspect, (v.y * 2 - 1) * hh, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		/// Where a world point shows on the screen (the inverse of ScreenToWorldPoint).
		internal Vector3 WorldToScreen(Vector3 w)
		{
			var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float hh = HalfHeight(local.z);
			return new Vector3((local.x / (hh * aspect) + 1) * 0.5f * pixelWidth, (local.y / hh + 1) * 0.5f * pixelHeight, local.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			p.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool _enabled = true;
		[SerializeField] Material[] _materials = new Material[0];
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		/// <summary>
		/// Unity means seen by some camera, while here it is only the renderer's own flag and the
		/// object's active state.
		/// </summary>
		public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return _materials.Length > 0 ? _materials[0] : null; } set { _materials = new[] { value }; } }
		public Material[] sharedMaterials { get { return _materials; } set { _materials = value ?? new Material[0]; } }
		public Material material
		{
			// Unity hands back a copy of the first shared material, made on first access, while
			// this stub returns the shared material itself and makes a new Standard one only when
			// the slot is empty or null.
			get { if (_materials.Length == 0 || _materials[0] == null) _materials = new[] { new Material(Shader.Find("Standard")) }; return _materials[0]; }
			set { sharedMaterial = value; }
		}
		/// <summary>
		/// Unity gives the world box around the rendered geometry, while this stub gives a box of
		/// zero size at the object's position.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh _mesh;
		public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool _enabled = true;
		public bool isTrigger;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Unity's bounds enclose the box after rotation, while here the size is only scaled, so a
		/// rotated box keeps its unrotated extents.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	/// Plays nothing; a clip counts as playing for its length on the clock (or until stopped when looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute;
		bool _playing;
		float _start;
		public bool isPlaying
		{
			get { return _playing && clip != null && (loop || Time.time - _start < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); }
		}
		public void Play() { _playing = true; _start = Time.time; }
		public void Stop() { _playing = false; }
	}

	public class AnimationState
	{
		internal float _start;
		internal bool _playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get { return (Time.time - _start) * speed; } set { _start = Time.time - value / (speed == 0 ? 1 : speed); } }
		internal bool Running
		{
			get
			{
				if (!_playing) return false;
				var mode = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || (speed != 0 && time < length);
			}
		}
	}

	/// Legacy animation: clips by name; a clip plays for its length on the clock.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[SerializeField] List<AnimationClip> _clips = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (clip != null && !_clips.Contains(clip)) _clips.Add(clip);
				foreach (var c in _clips)
					if (c != null && !_states.ContainsKey(c.name)) _states[c.name] = new AnimationState { clip = c, name = c.name, wrapMode = wrapMode };
				return _states;
			}
		}
		public AnimationState this[string name] { get { return States.TryGetValue(name, out var s) ? s : null; } }
		public bool isPlaying { get { foreach (var s in States.Values) if (s.Running) return true; return false; } }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) return false;
			foreach (var o in _states.Values) o._playing = false;
			s._playing = true;
			s.time = 0;
			return true;
		}
		public void Stop(string name) { var s = this[name]; if (s != null) s._playing = false; }
		public void AddClip(AnimationClip c, string newName)
		{
			var named = c;
			if (c.name != newName) { named = (AnimationClip)c.ShallowCopy(); named.name = newName; }
			_clips.Add(named);
		}
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }
	}

	/// Keeps its parameters and the state last asked for.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		public string CurrentState { get; private set; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void SetBool(string name, bool value) { _params[name] = value; }
		public void SetTrigger(string name) { _params[name] = true; }
	}

	/// Emits nothing visible; particles live for startLifetime seconds on the clock.
	public class ParticleSystem : Component
	{
		public float startLifetime = 5f;
		bool _playing;
		float _aliveUntil;
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; _aliveUntil = Time.time + startLifetime; }
		public void Emit(int count) { if (count > 0) _aliveUntil = Time.time + startLifetime; }
		public bool IsAlive() { return _playing || Time.time < _aliveUntil; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material;
	}
}
