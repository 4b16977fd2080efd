// Stand-in for the game's asset and content hosts: a static file server (HttpListener on 127.0.0.1, a free port) serving stubs/Content/files/
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// Serves the files under its root folder by GET. The JSON files name other files on this host by
/// absolute URL, and the port is only known once it listens: "{{base}}" in a .json file is sent as
/// the server's base URL.
public class ContentServer
{
	public const string BaseToken = "{{base}}";

	readonly string _root;
	HttpListener _listener;

	public ContentServer(string root = null)
	{
		_root = Path.GetFullPath(root ?? Path.Combine(AppContext.BaseDirectory, "ContentFiles"));
	}

	/// False: the host is down and refuses connections (tests of the error paths); true: it serves again,
	/// on the same address.
	public bool Answering
	{
		get { return _listener != null; }
		set { if (value && _listener == null) Listen(); else if (!value) Close(); }
	}

	/// "http://127.0.0.1:PORT/" while running, else null.
	public string BaseUrl { get; private set; }

	/// The port of the last server started: a later one listens there again when it is free, as a host
	/// keeps its address, so what a game of this process cached from it still names a host.
	static int _port;

	/// Starts listening on a free port and returns the base URL (with its trailing slash).
	public string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, _port);
		try { probe.Start(); }
		catch (SocketException) { (probe = new TcpListener(IPAddress.Loopback, 0)).Start(); }
		int port = _port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		BaseUrl = "http://127.0.0.1:" + port + "/";
		Listen();
		return BaseUrl;
	}

	public void Stop()
	{
		Close();
		BaseUrl = null;
	}

	void Listen()
	{
		_listener = new HttpListener();
		_listener.Prefixes.Add(BaseUrl);
		_listener.Start();
		HttpListener listener = _listener;
		new Thread(() => Accept(listener)) { IsBackground = true, Name = "ContentServer" }.Start();
	}

	void Close()
	{
		if (_listener != null) _listener.Close();
		_listener = null;
	}

	void Accept(HttpListener listener)
	{
		while (listener != null && listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(context));
		}
	}

	void Serve(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		try
		{
			string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
			string path = Path.GetFullPath(Path.Combine(_root, relative));
			if (context.Request.HttpMethod != "GET" || !path.StartsWith(_root + Path.DirectorySeparatorChar) || !File.Exists(path))
			{
				response.StatusCode = 404;
				return;
			}
			byte[] body = File.ReadAllBytes(path);
			if (path.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				body = Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace(BaseToken, BaseUrl));
				response.ContentType = "application/json";
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}
		catch (Exception)
		{
			// A response already closed by the listener's own Close takes no status.
			try { response.StatusCode = 500; } catch (ObjectDisposedException) { }
		}
		finally
		{
			try { response.Close(); } catch (Exception) { }
		}
	}
}
