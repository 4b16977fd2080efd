// Stand-in for UnityEngine (Unity engine): blank art and sound assets (Texture2D, Sprite, Material, Shader, Mesh, AudioClip, ...), Resources, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int _width = 2, _height = 2;
		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	/// A texture that keeps its size and a pixel buffer; nothing is drawn.
	public class Texture2D : Texture
	{
		Color[] _pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = Math.Max(1, width);
			_height = Math.Max(1, height);
			this.format = format;
		}

		Color[] Pixels { get { return _pixels ?? (_pixels = new Color[_width * _height]); } }
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, _height - 1) * _width + Mathf.Clamp(x, 0, _width - 1)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < _width && y < _height) Pixels[y * _width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != _width * _height) throw new ArgumentException("Array size must be at least width*height");
			_pixels = (Color[])colors.Clone();
		}
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which uploads pixel changes to the graphics
		/// card.
		/// </summary>
		public void Apply() { }
		public bool Resize(int width, int height) { _width = width; _height = height; _pixels = null; return true; }

		/// Reads the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			if (data == null || !ImageSize(data, out int w, out int h)) return false;
			Resize(w, h);
			return true;
		}
		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				byte m = d[i + 1];
				int len = d[i + 2] << 8 | d[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		/// A real PNG (RGBA, 8 bits) of the pixel buffer.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			var p = Pixels;
			for (int y = _height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < _width; x++) { Color32 c = p[y * _width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new byte[13];
			Be(ihdr, 0, _width); Be(ihdr, 4, _height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			Be(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var c = new byte[4];
			Be(c, 0, (int)~crc);
			s.Write(c);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { _width = width; _height = height; this.depth = depth; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// The rect and pixelsPerUnit are ignored here, unlike Unity, which cuts the sprite
			// from that rect at that scale. The sprite takes the texture's name.
			return new Sprite { texture = texture, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		/// <summary>
		/// Does nothing, unlike Unity, which sets the value for every shader.
		/// </summary>
		public static void SetGlobalFloat(string name, float value) { }
	}

	/// Keeps its shader, colour, textures and values; nothing is drawn.
	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { _props[name] = value; }
		public Texture GetTexture(string name) { return _props.TryGetValue(name, out var v) ? v as Texture : null; }
		public void SetColor(string name, Color value) { _props[name] = value; }
		public Color GetColor(string name) { return _props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
	}

	/// A silent clip: name and length only.
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int frequency { get; set; } = 44100;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public override string ToString() { return text; }
	}

	static class Blanks
	{
		/// The prefab registered under the name (Engine.RegisterPrefab), or its component of the asked type;
		/// else a blank asset of the asked type carrying the name; a GameObject (or component) is an empty prefab.
		internal static Object Make(Type type, string name)
		{
			var prefab = Engine.Prefab(name);
			if (prefab != null && (type == null || type == typeof(Object) || type == typeof(GameObject))) return prefab;
			if (prefab != null && typeof(Component).IsAssignableFrom(type) && prefab.GetComponent(type) != null) return prefab.GetComponent(type);
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return Engine.CreatePrefab(name);
			if (typeof(Component).IsAssignableFrom(type)) return Engine.CreatePrefab(name, type).GetComponent(type);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();
		internal static void Clear() { _loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = (path, systemTypeInstance);
			// A path with nothing behind it still yields a blank of the asked type, unlike Unity,
			// which returns null. The result is null only for an abstract or non-Object type. A
			// cached asset that has been destroyed is made afresh.
			if (!_loaded.TryGetValue(key, out var o) || !o)
				_loaded[key] = o = Blanks.Make(systemTypeInstance, Path.GetFileName(path));
			return o;
		}
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<(string, Type), Object>>(_loaded))
				if (ReferenceEquals(kv.Value, assetToUnload)) _loaded.Remove(kv.Key);
		}
		/// <summary>
		/// Frees nothing and is done at once, unlike Unity, which unloads assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var list = new List<Object>();
			foreach (var go in Engine.Objects)
			{
				if (go._destroyed) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go._components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (var o in _loaded.Values) if (type.IsInstanceOfType(o) && !(o is GameObject) && !(o is Component)) list.Add(o);
			return list.ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o); }
	}

	/// A downloaded bundle. If its bytes are a JSON object {"assetName": "TypeName"}, that is its index: it holds those
	/// assets, of those types. Either way an asset is the prefab registered under its name, else a blank of its type.
	public class AssetBundle : Object
	{
		Dictionary<string, string> _index;
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		internal static AssetBundle FromBytes(string name, byte[] bytes)
		{
			var b = new AssetBundle { name = name };
			try
			{
				if (bytes != null && bytes.Length > 0 && bytes[0] == '{')
					b._index = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(bytes);
			}
			catch (System.Text.Json.JsonException) { }
			return b;
		}
		public Object LoadAsset(string name) { return LoadAsset(name, null); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (_destroyed) return null;
			Type stored = type ?? (Engine.Prefab(name) != null ? typeof(GameObject) : typeof(Texture2D));
			if (_index != null)
			{
				if (!_index.TryGetValue(name, out var typeName)) return null;
				stored = FindType(typeName) ?? stored;
				if (type != null && !type.IsAssignableFrom(stored)) return null;
			}
			// With no index, any name gives an asset, unlike Unity, which returns null for a name
			// the bundle lacks.
			if (!_assets.TryGetValue(name, out var o) || !o) _assets[name] = o = Blanks.Make(stored, name);
			return o;
		}
		static Type FindType(string name)
		{
			var t = typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (t != null) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(name)) != null) return t;
			return null;
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in _assets.Values) Engine.DestroyNow(o);
			_destroyed = true;
		}
	}
}
