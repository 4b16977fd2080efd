// Stand-in for UnityEngine (Unity engine): WWW (real HTTP and file reads on a background task), Caching, AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient();
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		AssetBundle _bundle;
		Action _onSuccess;

		public WWW(string url) : this(url, null) { }
		WWW(string url, Action onSuccess)
		{
			this.url = url;
			_onSuccess = onSuccess;
			Task.Run(Fetch);
		}

		public string url { get; }

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = url.Substring(7);
					if (File.Exists(path)) _bytes = await File.ReadAllBytesAsync(path, _cancel.Token);
					else _error = "Couldn't open file " + path;
				}
				else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					using (var resp = await _http.GetAsync(url, _cancel.Token))
					{
						_bytes = await resp.Content.ReadAsByteArrayAsync(_cancel.Token);
						if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				else _error = "<url> malformed";
				if (_error == null) _onSuccess?.Invoke();
			}
			catch (Exception ex) { _error = ex is OperationCanceledException ? "aborted" : ex.Message; }
			finally { _done = true; }
		}

		public bool isDone { get { return _done; } }
		/// <summary>
		/// Progress goes straight from 0 to 1 here, while Unity reports fractions during the
		/// download.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public AssetBundle assetBundle
		{
			get
			{
				if (!_done || _error != null) return null;
				return _bundle ?? (_bundle = AssetBundle.FromBytes(Path.GetFileNameWithoutExtension(url.Split('?')[0]), _bytes));
			}
		}

		public void Dispose() { if (!_done) _cancel.Cancel(); }

		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }

		/// Downloads like new WWW(url); a successful load is recorded as cached under that version.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, () => Caching.Add(url, version)); }
		/// <summary>
		/// The crc is ignored here, while Unity checks a downloaded bundle against it.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }
	}

	public static class Caching
	{
		static readonly HashSet<string> _cached = new HashSet<string>();
		internal static void Add(string url, int version) { lock (_cached) _cached.Add(version + " " + url); }
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { lock (_cached) return _cached.Contains(version + " " + url); }
		public static bool CleanCache() { lock (_cached) _cached.Clear(); return true; }
	}
}
