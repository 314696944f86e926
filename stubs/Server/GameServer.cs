// Stand-in for the game's server, chat server, push server and download (CDN) servers: one HttpListener on
// 127.0.0.1 answers all of them, each under its own base address, from the state in GameState and the data in data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	/// <summary>A refusal the client reads by its error number (ReactOnFailure looks for it in "status body").</summary>
	public class ApiError : Exception
	{
		public readonly int Code;
		public readonly int Status;
		public ApiError(int code, int status = 400) : base("refused") { Code = code; Status = status; }
	}

	/// <summary>What a handler gets: path arguments, query, JSON body and the raw body.</summary>
	public class Req
	{
		public Dictionary<string, string> Args = new Dictionary<string, string>();
		public Dictionary<string, string> Query = new Dictionary<string, string>();
		public JObject Body = new JObject();
		public JToken Raw;
		public string Path;
		public string this[string name] { get { string v; return Args.TryGetValue(name, out v) ? v : (string)Body[name]; } }
	}

	public class GameServer
	{
		/// <summary>Requests of all servers in the process run one at a time (the route handlers share their helpers).</summary>
		internal static readonly object Gate = new object();
		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, List<KeyValuePair<string, Func<Req, object>>>> _routes =
			new Dictionary<string, List<KeyValuePair<string, Func<Req, object>>>>();
		private Thread _thread;

		public string BaseUrl { get; private set; }
		public string ServerUrl { get { return BaseUrl + "/game"; } }
		public string ChatServerUrl { get { return BaseUrl + "/chat"; } }
		public string CDNUrl { get { return BaseUrl + "/cdn"; } }
		public string ServerPickerCDNUrl { get { return BaseUrl + "/picker"; } }
		public string PushServerUrl { get { return BaseUrl + "/push"; } }
		public string SupportUrl { get { return BaseUrl + "/support"; } }
		public GameState State { get; private set; }
		/// <summary>The key the client signs ids with (GameInfo.Secret); from data/server.json "secret".</summary>
		public string Secret { get { return State.Secret; } set { State.Secret = value; } }

		/// <summary>Starts on http://127.0.0.1:port/ (0: a free port) with the game data of dataDir; its state is kept
		/// in stateFile between starts (null: in memory only).</summary>
		public static GameServer Start(string dataDir, int port = 0, string stateFile = null)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			GameServer server = new GameServer();
			server.BaseUrl = "http://127.0.0.1:" + port;
			server.State = new GameState(dataDir, stateFile);
			GameRoutes.Register(server);
			ChatRoutes.Register(server);
			Cdn.Register(server);
			server._listener.Prefixes.Add(server.BaseUrl + "/");
			server._listener.Start();
			server._thread = new Thread(server.Loop) { IsBackground = true, Name = "StubServer" };
			server._thread.Start();
			return server;
		}

		/// <summary>The login response of a new player before registration, for the client's "anonLogin" asset.</summary>
		public string AnonLoginJson()
		{
			return GameRoutes.AnonLoginJson(State);
		}

		public void Stop()
		{
			_listener.Close();
		}

		/// <summary>Adds a route of one base ("game", "chat", "cdn", "picker", "push"): "GET /players/{id}/login".</summary>
		public void On(string service, string route, Func<Req, object> handler)
		{
			if (!_routes.ContainsKey(service))
				_routes[service] = new List<KeyValuePair<string, Func<Req, object>>>();
			_routes[service].Add(new KeyValuePair<string, Func<Req, object>>(route, handler));
		}

		private void Loop()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				new Thread(() => Answer(context)) { IsBackground = true }.Start();
			}
		}

		private void Answer(HttpListenerContext context)
		{
			int status = 200;
			byte[] body;
			string type = "application/json";
			try
			{
				object result = Dispatch(context.Request);
				if (result is byte[])
				{
					body = (byte[])result;
					type = "application/octet-stream";
				}
				else
				{
					body = Encoding.UTF8.GetBytes(result as string ?? JsonConvert.SerializeObject(result));
				}
			}
			catch (ApiError e)
			{
				status = e.Status;
				body = Encoding.UTF8.GetBytes(e.Status == 404 ? "Cannot " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath
					: new JObject { { "code", e.Code }, { "error", "request refused" } }.ToString(Formatting.None));
			}
			catch (Exception e)
			{
				status = 500;
				body = Encoding.UTF8.GetBytes(new JObject { { "error", e.GetType().Name } }.ToString(Formatting.None));
			}
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = type;
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}

		private object Dispatch(HttpListenerRequest request)
		{
			string path = request.Url.AbsolutePath;
			foreach (string service in _routes.Keys)
			{
				if (!path.StartsWith("/" + service))
					continue;
				Req req = new Req { Path = path.Substring(service.Length + 1).Trim('/') };
				foreach (string key in request.QueryString.AllKeys)
					if (key != null) req.Query[key] = request.QueryString[key];
				string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				if (text.Trim().Length > 0)
				{
					try { req.Raw = JToken.Parse(text); } catch (JsonException) { req.Raw = new JValue(text); }
					if (req.Raw is JObject) req.Body = (JObject)req.Raw;
				}
				foreach (KeyValuePair<string, Func<Req, object>> route in _routes[service])
				{
					if (Match(route.Key, request.HttpMethod, req))
					{
						lock (Gate)
						{
							GameRoutes.S = State;
							try { return route.Value(req); }
							finally { State.Save(); }
						}
					}
				}
			}
			throw new ApiError(404, 404);
		}

		/// <summary>"POST /guilds/{guildId}/token/{token}": segments in braces match any one segment.</summary>
		private static bool Match(string route, string method, Req req)
		{
			int space = route.IndexOf(' ');
			if (route.Substring(0, space) != method)
				return false;
			string[] parts = route.Substring(space + 1).Trim('/').Split('/');
			string[] segments = req.Path.Split('/');
			if (parts.Length != segments.Length)
				return false;
			Dictionary<string, string> args = new Dictionary<string, string>();
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i].StartsWith("{"))
					args[parts[i].Trim('{', '}')] = Uri.UnescapeDataString(segments[i]);
				else if (parts[i] != segments[i])
					return false;
			}
			req.Args = args;
			return true;
		}
	}
}
