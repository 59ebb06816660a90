// Stand-in for the game's web server (remote config and the stats sheet): a small HttpListener on 127.0.0.1, not the real server.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class WebServer {
	public int Port;
	public string Url;
	string configDir, sheetPath;
	HttpListener listener = new HttpListener();
	readonly object sheetLock = new object();

	public WebServer(string configDir, string sheetPath) {
		this.configDir = configDir;
		this.sheetPath = sheetPath;
		// Ask the OS for a free port, then hand it to the HttpListener.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + Port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		Thread thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop() {
		try { listener.Close(); } catch (Exception) { }
	}

	void Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception) { continue; }
			ThreadPool.QueueUserWorkItem(_ => Handle(context));
		}
	}

	void Handle(HttpListenerContext context) {
		int status = 404;
		byte[] body = Encoding.UTF8.GetBytes("Not found");
		try {
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			var query = context.Request.QueryString;
			if (path == "/bg/api/getConfig.php") {
				string id = query["id"];
				if (IsPlainName(id) && File.Exists(Path.Combine(configDir, id + ".xml"))) {
					status = 200;
					body = Encoding.UTF8.GetBytes(Url + "/bg/config/" + id + ".xml");
				}
			} else if (path.StartsWith("/bg/config/")) {
				string name = path.Substring("/bg/config/".Length);
				if (IsPlainName(name) && File.Exists(Path.Combine(configDir, name))) {
					status = 200;
					body = File.ReadAllBytes(Path.Combine(configDir, name));
				}
			} else if (path == "/bg/stats") {
				string key = query["key"];
				status = 200;
				lock (sheetLock) {
					if (key != null) {
						File.AppendAllText(sheetPath, key + "\t" + query["value"] + "\n");
						body = Encoding.UTF8.GetBytes("OK");
					} else body = File.Exists(sheetPath) ? File.ReadAllBytes(sheetPath) : new byte[0];
				}
			}
		} catch (Exception e) {
			status = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
		}
		try {
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		} catch (Exception) { }
	}

	static bool IsPlainName(string name) {
		return !string.IsNullOrEmpty(name) && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0 && !name.Contains("..");
	}
}
