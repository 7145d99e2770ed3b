// The engine's and the first scene's part: starts the web service's stand-in, makes the root object with
// the first scene's components, runs frames and carries out the typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public sealed class GameHost : IDisposable
{
	TextWriter m_Out;
	public GameServer.WebServer m_Server;
	public GameServer.RoomServer m_Rooms;
	public bool m_Ended;

	public GameHost(TextWriter output) { m_Out = output; }

	// The repository: above the program's folder, or else above this source file (a build kept elsewhere).
	public static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		foreach (string start in new[] { AppContext.BaseDirectory, source })
			for (string dir = start; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
				if (File.Exists(Path.Combine(dir, "Game.slnx")))
					return dir;
		return Directory.GetCurrentDirectory();
	}

	public void Start(string userFolder)
	{
		string root = FindRoot();
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
		{
			m_Server = GameServer.WebServer.Start();
			m_Rooms = GameServer.RoomServer.Start(m_Server);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_Server.BaseUrl);
			Console.Error.WriteLine("web service: " + m_Server.BaseUrl);
		}
		// The web service prices a purchase with the game's own shop list.
		GameServer.WebServer.s_PriceLookup = (id, dur) =>
		{
			CGNShopItemManager shop = CGNShopItemManager.s_Singleton.m_Value;
			CGNShopItem item = shop == null ? null : shop.GetShopItem(id);
			if (item == null || item.m_Attr.IsAttrSet((uint)CGNShopItem.EAttribute.ATTR_DELETED) || dur < 0 || dur >= item.m_aGolds.Length)
				return (-1, -1);
			return (item.m_aGolds[dur], item.m_aEmblems[dur]);
		};
		EngineLoop.Setup(root, string.IsNullOrEmpty(userFolder) ? Path.Combine(root, "Assets", "UserData", "player") : userFolder);

		new GameObject("ECPNManager").AddComponent<ECPNManager>();
		GameObject game = new GameObject("Game");
		game.AddComponent<CGNGame>();
		game.AddComponent<CGNWebView>();
		game.AddComponent<PhotonView>();
		game.AddComponent<CGNTeamManager_WebStore>();
		EngineLoop.RunFrame();
	}

	public void Execute(string line)
	{
		string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return;
		string rest = w.Length > 1 ? w[1] : string.Empty;
		try
		{
			switch (w[0])
			{
				case "wait":
					// The device's clock (CLHSTime: UTC plus an offset in hours) goes on with the game's time, a second at a time.
					for (float left = float.Parse(rest, CultureInfo.InvariantCulture); left > 0 && !EngineLoop.QuitRequested; left -= 1f)
					{
						TALDELOR.CLHSTime.s_DateTimeOffset += Math.Min(1f, left) / 3600f;
						EngineLoop.RunSeconds(Math.Min(1f, left));
					}
					break;
				case "click":
					if (!UIHostCommands.Click(rest))
						m_Out.WriteLine("! " + rest + " is disabled");
					EngineLoop.RunFrame();
					break;
				case "type":
					string[] t = rest.Split(' ', 2);
					UIHostCommands.Type(t[0], t.Length > 1 ? t[1] : string.Empty);
					EngineLoop.RunFrame();
					break;
				case "drag":
					string[] d = rest.Split(' ');
					int n = d.Length;
					string name = string.Join(" ", d, 0, n - 2);
					if (!UIHostCommands.Drag(name, float.Parse(d[n - 2], CultureInfo.InvariantCulture), float.Parse(d[n - 1], CultureInfo.InvariantCulture), EngineLoop.RunFrame))
						m_Out.WriteLine("! " + name + " is disabled");
					EngineLoop.RunFrame();
					break;
				case "key":
					if (rest != "escape")
						throw new ArgumentException("unknown key " + rest);
					EngineLoop.KeyDown(KeyCode.Escape);
					EngineLoop.RunFrame();
					EngineLoop.RunFrame();
					break;
				case "pause":
					// Away for SECONDS: the game's clock (CLHSTime, UTC plus an offset in hours) moves on, and the web service's if started here.
					float away = float.Parse(rest, CultureInfo.InvariantCulture);
					EngineLoop.Pause(true);
					TALDELOR.CLHSTime.s_DateTimeOffset += away / 3600f;
					if (m_Server != null) { Func<DateTime> now = GameServer.WebServer.s_Now; GameServer.WebServer.s_Now = () => now().AddSeconds(away); }
					EngineLoop.Pause(false);
					EngineLoop.RunFrame();
					break;
				case "show": UIHostCommands.Show(m_Out); break;
				case "quit": m_Ended = true; break;
				default: m_Out.WriteLine("! unknown command " + w[0]); break;
			}
		}
		catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			m_Out.WriteLine("! " + e.Message);
		}
		m_Ended |= EngineLoop.QuitRequested;
		m_Out.Flush();
	}

	public void Dispose()
	{
		EngineLoop.Shutdown();
		if (m_Server != null)
			m_Server.Dispose();
		if (m_Rooms != null)
			m_Rooms.Dispose();
	}
}
