// Stand-in for the publisher's remote-settings server (the game's "GCC" configs), written from its caller in
// src/GCCconfigsHandler.cs and src/GCCStaticData.cs, plus the connectivity page src/InternetManager.cs fetches.
// Listens on loopback only:
//   POST /api/v1/get-config   body {"mode":"live|test","uid":"...","configs":[{"provider":"offers",...},...]}
//                              answer {"<provider>":{"version":...,"config":{...}}, ...} in the requested order,
//                              each provider's part read from data/<provider>.json at every request.
//   GET  /admin/files/check_connection.html   a small non-empty page.
// Usage: ConfigServer [port] [dataDir]   (port default 5077, dataDir default <program folder>/data)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ConfigServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5077;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: ConfigServer [port] [dataDir]");
				return 2;
			}
			string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");

			HttpListener listener = Start(port, dataDir);
			Console.WriteLine("config server listening on http://127.0.0.1:" + port + "/ (data: " + dataDir + ")");

			Console.CancelKeyPress += (s, e) => { e.Cancel = true; listener.Stop(); };
			while (listener.IsListening)
			{
				Thread.Sleep(200);
			}
			return 0;
		}

		/// <summary>Starts listening on 127.0.0.1:port and serves on a background thread until the listener is
		/// stopped or closed (Main and in-process tests both start it this way).</summary>
		public static HttpListener Start(int port, string dataDir)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() => Serve(listener, dataDir)) { IsBackground = true, Name = "ConfigServer" }.Start();
			return listener;
		}

		private static void Serve(HttpListener listener, string dataDir)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					break;
				}
				catch (ObjectDisposedException)
				{
					break;
				}
				catch (InvalidOperationException)
				{
					break;
				}
				try
				{
					Handle(context, dataDir);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("error: " + e.Message);
					try { Answer(context, 500, "text/plain", "server error"); } catch (Exception) { }
				}
			}
		}

		private static void Handle(HttpListenerContext context, string dataDir)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			Console.WriteLine(request.HttpMethod + " " + path);

			if (path == "/admin/files/check_connection.html" && (request.HttpMethod == "GET" || request.HttpMethod == "HEAD"))
			{
				Answer(context, 200, "text/html; charset=utf-8", "<html><body>ok</body></html>");
				return;
			}
			if (path == "/api/v1/get-config" && request.HttpMethod == "POST")
			{
				string body;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				string error;
				string answer = GetConfig(body, dataDir, out error);
				if (answer == null)
				{
					Answer(context, 400, "text/plain; charset=utf-8", error);
				}
				else
				{
					Answer(context, 200, "application/json; charset=utf-8", answer);
				}
				return;
			}
			Answer(context, 404, "text/plain; charset=utf-8", "not found");
		}

		/// <summary>Builds the answer for a get-config body, or returns null with the reason.</summary>
		public static string GetConfig(string body, string dataDir, out string error)
		{
			error = null;
			JsonNode request;
			try
			{
				request = JsonNode.Parse(body);
			}
			catch (JsonException e)
			{
				error = "bad JSON: " + e.Message;
				return null;
			}
			JsonArray configs = request == null ? null : request["configs"] as JsonArray;
			if (configs == null)
			{
				error = "missing \"configs\" array";
				return null;
			}
			string mode = request["mode"] != null ? request["mode"].ToString() : "";
			string uid = request["uid"] != null ? request["uid"].ToString() : "";
			Console.WriteLine("  mode=" + mode + " uid=" + uid);

			JsonObject answer = new JsonObject();
			foreach (JsonNode option in configs)
			{
				string provider = option == null || option["provider"] == null ? null : option["provider"].ToString();
				if (string.IsNullOrEmpty(provider) || provider.IndexOfAny(new[] { '/', '\\', '.' }) >= 0)
				{
					error = "bad provider in " + (option == null ? "null" : option.ToJsonString());
					return null;
				}
				string file = Path.Combine(dataDir, provider + ".json");
				if (!File.Exists(file))
				{
					error = "unknown provider \"" + provider + "\"";
					return null;
				}
				if (answer.ContainsKey(provider))
				{
					continue;
				}
				JsonNode data = JsonNode.Parse(File.ReadAllText(file, Encoding.UTF8));
				answer[provider] = new JsonObject
				{
					["version"] = data["version"] == null ? null : data["version"].DeepClone(),
					["config"] = data["config"] == null ? null : data["config"].DeepClone()
				};
				Console.WriteLine("  " + provider + " version " + (data["version"] == null ? "none" : data["version"].ToJsonString()));
			}
			return answer.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		private static void Answer(HttpListenerContext context, int status, string contentType, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.OutputStream.Close();
		}
	}
}
