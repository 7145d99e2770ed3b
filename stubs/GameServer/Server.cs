// Stand-in for the game's PHP web service: the loopback HTTP server, request parsing, the common checks and the wire encoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed partial class WebServer : IDisposable
	{
		/// <summary>Purchase approval (cashapproval.php) refuses every receipt with -100 unless a test sets this.</summary>
		public static bool s_ApproveReceipts = false;
		/// <summary>Every store path answers 23 (in check) while this is set.</summary>
		public static bool s_Maintenance = false;
		/// <summary>The server's clock (UTC); a test may move it.</summary>
		public static Func<DateTime> s_Now = () => DateTime.UtcNow;
		/// <summary>Price of a shop item for a duration type (0..4): (gold, emblem), negative for an item that is not sold.
		/// The host sets it from the game's own shop list; null uses the seed's "prices".</summary>
		public static Func<int, int, (int gold, int emblem)> s_PriceLookup;

		public string BaseUrl { get; private set; }
		public CServerState State { get; private set; }

		HttpListener m_Listener;
		readonly Dictionary<string, Func<CRequest, Dictionary<string, object>>> m_Paths = new Dictionary<string, Func<CRequest, Dictionary<string, object>>>();
		static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public sealed class CRequest
		{
			public Dictionary<string, string> m_Form = new Dictionary<string, string>();
			public CPlayer m_Player;
			public DateTime m_Now;
			public string S(string key) { return m_Form.TryGetValue(key, out string v) ? v : null; }
			public int I(string key) { return int.TryParse(S(key), out int v) ? v : 0; }
			public bool Has(string key) { return m_Form.ContainsKey(key); }
		}

		/// <summary>Starts on 127.0.0.1 (port 0: a free one) with the seed.json beside the assembly unless another is named.</summary>
		public static WebServer Start(int port = 0, string seedPath = null)
		{
			WebServer server = new WebServer();
			server.State = new CServerState(JsonNode.Parse(File.ReadAllText(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"))), s_Now());
			server.RegisterStore();
			server.RegisterSocial();
			server.RegisterRanking();
			server.RegisterBetting();
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try { listener.Start(); }
				catch (HttpListenerException) when (port == 0 && attempt < 5) { listener.Close(); continue; }
				server.m_Listener = listener;
				server.BaseUrl = "http://127.0.0.1:" + p;
				break;
			}
			Task.Run(server.Loop);
			return server;
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose() { m_Listener?.Close(); }

		async Task Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await m_Listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Answer(ctx); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); try { ctx.Response.Abort(); } catch (Exception) { } }
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath, body, type = "application/json; charset=utf-8";
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			int status = 200;
			lock (State)
			{
				string page = Page(path);
				if (page != null)
				{
					body = page;
					type = "text/html; charset=utf-8";
				}
				else if (path.StartsWith("/sc/") && path.EndsWith(".php") && m_Paths.TryGetValue(path.Substring(4, path.Length - 8), out var handler))
				{
					CRequest r = new CRequest { m_Now = s_Now() };
					ParseForm(r.m_Form, ctx.Request.Url.Query.TrimStart('?'));
					ParseForm(r.m_Form, body);
					body = JsonSerializer.Serialize(handler(r), s_JsonOptions);
				}
				else
				{
					status = 404;
					body = "not found";
					type = "text/plain";
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// Form decoding as PHP does it; a key sent twice keeps its first value (updateachieve.php sends ver twice).
		static void ParseForm(Dictionary<string, string> form, string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				if (!form.ContainsKey(key))
					form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		// Store paths: in check 23, an old ver 22, an unknown user or a wrong session 21 (25 when the caller sends no session).
		void Add(string name, Func<CRequest, Dictionary<string, object>> handler)
		{
			m_Paths[name] = r =>
			{
				int check = Check(r);
				return check != 0 ? R(check) : handler(r);
			};
		}

		int Check(CRequest r, bool player = true)
		{
			if (s_Maintenance)
				return 23;
			if (r.Has("ver") && long.TryParse(r.S("ver"), out long ver) && ver < (long)State.m_Seed["minVersion"])
				return 22;
			if (!player || !r.Has("userID"))
				return 0;
			r.m_Player = long.TryParse(r.S("userID"), out long index) ? State.Find(index) : null;
			if (r.m_Player == null)
				return r.Has("sessionID") ? 21 : 25;
			return r.Has("sessionID") && r.S("sessionID") != r.m_Player.m_Session.ToString() ? 21 : 0;
		}

		/// <summary>A store path done for a player, for the room server's store packets (CGNTeamManager_GameServerStore).</summary>
		internal Dictionary<string, object> Call(string name, CPlayer player, params object[] form)
		{
			CRequest r = new CRequest { m_Now = s_Now() };
			r.m_Form["userID"] = player.m_Index.ToString();
			r.m_Form["sessionID"] = player.m_Session.ToString();
			for (int i = 0; i + 1 < form.Length; i += 2)
				r.m_Form[(string)form[i]] = form[i + 1].ToString();
			return m_Paths[name](r);
		}

		static Dictionary<string, object> R(int result, params object[] fields) { return With(new Dictionary<string, object> { ["result"] = result }, fields); }

		static Dictionary<string, object> With(Dictionary<string, object> reply, params object[] fields)
		{
			for (int i = 0; i + 1 < fields.Length; i += 2)
				reply[(string)fields[i]] = fields[i + 1];
			return reply;
		}

		static long Unix(DateTime t) { return t <= s_Epoch ? 0 : (long)(t - s_Epoch).TotalSeconds; }

		string Key(string name) { return (string)State.m_Seed["keys"][name]; }

		// The game's AES (CLHSAES256): AES-256-CBC, zero IV, PKCS7, key = UTF-8 of the key string, Base64 text.
		public static string Encrypt(string key, string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(key);
				return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? ""), new byte[16]));
			}
		}

		public static string Decrypt(string key, string base64)
		{
			if (string.IsNullOrEmpty(base64))
				return "";
			try
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = Encoding.UTF8.GetBytes(key);
					return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(base64.Replace(' ', '+')), new byte[16]));
				}
			}
			catch (FormatException) { return ""; }
			catch (CryptographicException) { return ""; }
		}

		string Enc(string text) { return Encrypt(Key("store"), text); }
		string Dec(string base64) { return Decrypt(Key("store"), base64); }
		int[] SeedInts(string name) { return CServerState.Ints(State.m_Seed[name]); }
	}
}
