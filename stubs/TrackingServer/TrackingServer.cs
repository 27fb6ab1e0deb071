// Stand-in for the usage-metrics tracking server (not the real server): a loopback HTTP server that answers an id request with a new id and keeps the metrics it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class TrackingServer : IDisposable {
	// A posted form: "metric" starting with "needgenudid" asks for an id (answered with a new one);
	// any other is kept with the id it came with (answered "ok").
	public readonly List<string> issuedIds = new List<string>();
	public readonly List<KeyValuePair<string, string>> metrics = new List<KeyValuePair<string, string>>();
	public readonly string url;
	readonly HttpListener listener = new HttpListener();

	public TrackingServer() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve() {
		while(listener.IsListening) {
			HttpListenerContext c;
			try { c = await listener.GetContextAsync(); }
			catch(Exception) { return; }
			string body = new StreamReader(c.Request.InputStream).ReadToEnd();
			var form = new Dictionary<string, string>();
			foreach(string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			form.TryGetValue("metric", out string metric);
			form.TryGetValue("genudid", out string id);
			string answer = "ok";
			lock(this) {
				if(metric != null && metric.StartsWith("needgenudid")) { answer = "id-" + Guid.NewGuid().ToString("N"); issuedIds.Add(answer); }
				else metrics.Add(new KeyValuePair<string, string>(id ?? "", metric ?? ""));
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentType = "text/plain";
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}
	}

	public void Dispose() { listener.Close(); }
}
