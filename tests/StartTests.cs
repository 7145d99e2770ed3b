// J1 to J4: the start, the login, the first-time setup and the locker room, typed as a player would.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

public class StartTests
{
	public static readonly string[] s_GuestToLockerRoom =
	{
		"wait 8", "click NoLogin", "wait 1", "click WebCloseButton", "wait 1", "click TouchPanel", "wait 3",
	};

	public static readonly string[] s_FacebookToLockerRoom =
	{
		"wait 8", "click FacebookLogin", "wait 2", "click WebCloseButton", "wait 1", "click TouchPanel", "wait 3",
	};

	// The player of folder (a new one if null) starts the program and takes path (the guest's if null) to the locker room.
	public static GameRun Enter(string folder, string serverUrl, string[] path = null)
	{
		GameRun run = new GameRun(folder, serverUrl);
		run.Do(path ?? s_GuestToLockerRoom);
		return run;
	}

	public static GameRun NewPlayerInLockerRoom(string serverUrl = null, string[] path = null)
	{
		GameRun run = Enter(null, serverUrl, path);
		run.Do("click ConfirmButton", "wait 3");
		return run;
	}

	// The same player starts the program again (the server's changes made meanwhile come with the profile).
	public static GameRun Again(GameRun run, WebServer server, Action<CPlayer> change)
	{
		string folder = run.m_UserFolder;
		run.Dispose();
		change(Me(server));
		return Enter(folder, server.BaseUrl);
	}

	// The same player starts again the next day at 06:00 UTC (09:00 on the game's clock, no time bonus hour): the server's
	// clock stays there until the caller puts WebServer.s_Now back.
	public static GameRun NextDay(GameRun run, WebServer server)
	{
		DateTime day = DateTime.UtcNow.Date.AddDays(1).AddHours(6);
		return Again(run, server, _ => WebServer.s_Now = () => day);
	}

	// The guest player on a server the test started.
	public static CPlayer Me(WebServer server) { return server.State.m_ByUID.Values.Single(p => p.m_UID.StartsWith("_AD_")); }

	// The run's player on the program's own web service.
	public static dynamic Me(GameRun run) { return ((dynamic)run.Host("m_Server.State")).Find((string)run.Static("Game", "TALDELOR.CLHSCommonDatum", "s_UID")); }

	// Google billing pays in this run (the test's own call).
	internal static void Pays(GameRun run) { run.Static("Stubs", "GoogleIAB", "s_TestPays", true); }

	// What a match result sets for the next locker-room visit (CGNStageClient.ProcessGameResult), set by the test.
	internal static void MatchResultSets(GameRun run, string flag)
	{
		object ui = run.Get("Game", "CGNCharUI", "s_Singleton.m_Value");
		ui.GetType().GetField(flag).SetValue(ui, true);
	}

	[Fact]
	public void J1_TheLogoThenTheSceneWithTheLoginScreen()
	{
		using (GameRun run = new GameRun())
		{
			string logo = run.Do("wait 1", "show");
			Assert.Contains("[gui] <popcorn logo>", logo);
			Assert.DoesNotContain("LoginPanel", logo);
			string login = run.Do("wait 7", "show");
			Assert.Contains("OptionPanel", login);
			Assert.Contains("NoLogin [button]", login);
			Assert.DoesNotContain("CRITICAL", login);
		}
	}

	[Fact]
	public void J2_GuestSeesTheNoticeThenTouchesToStart_FacebookUserGetsItsId()
	{
		using (GameRun run = new GameRun())
		{
			string notice = run.Do("wait 8", "click NoLogin", "wait 1", "show");
			Assert.Contains("[web] ", notice);
			Assert.Contains("Welcome to the league!", notice);
			// The touch is ignored while the notice page is open.
			Assert.Contains("LoginPanel", run.Do("click TouchPanel", "show"));
			string inside = run.Do("click WebCloseButton", "wait 1", "click TouchPanel", "wait 3", "show");
			Assert.DoesNotContain("LoginPanel", inside);
			Assert.Contains("CharInitSettingPanel", inside);
			Assert.StartsWith("_AD_", (string)run.Static("Game", "TALDELOR.CLHSCommonDatum", "s_UID"));
		}
		using (GameRun run = new GameRun())
		{
			run.Do("wait 8", "click FacebookLogin", "wait 2");
			Assert.Equal("_FB_100000000000001", (string)run.Static("Game", "TALDELOR.CLHSCommonDatum", "s_UID"));
		}
	}

	[Fact]
	public void J3_ANewPlayerSetsUpOnceAndASecondStartFindsTheSamePlayer()
	{
		using (WebServer server = WebServer.Start())
		{
			string folder;
			long index;
			using (GameRun run = Enter(null, server.BaseUrl))
			{
				folder = run.m_UserFolder;
				Assert.Contains("CharInitSettingPanel", run.Do("show"));
				string number = run.Do("click 10UpButton", "click 1UpButton", "click 1UpButton", "click 1DownButton", "show");
				Assert.Contains("BackNumber10Label \"1\"", number);
				Assert.Contains("BackNumber1Label \"1\"", number);
				Assert.DoesNotContain("CharInitSettingPanel", run.Do("click ConfirmButton", "wait 3", "show"));
				CPlayer player = Me(server);
				Assert.Equal(1, player.m_Sex);
				Assert.Equal(11, player.m_BackNumber);
				index = player.m_Index;
			}
			Assert.True(File.Exists(Path.Combine(folder, "files", "SAVE", "UserData_" + index + ".dat")));
			using (GameRun again = Enter(folder, server.BaseUrl))
			{
				string room = again.Do("show");
				Assert.Contains("CharPanel", room);
				Assert.DoesNotContain("CharInitSettingPanel", room);
				Assert.Equal(index, Me(server).m_Index);
			}
		}
	}

	[Fact]
	public void J4_TheLockerRoomShowsWhatTheServerHoldsAndItsTabsAndStatView()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			CPlayer player = Me(server);
			string room = run.Do("show");
			Assert.Contains("CharGoldText \"" + player.m_Gold + "\"", room);
			Assert.Contains("EmblemText \"" + player.m_Emblem + "\"", room);
			Assert.Contains("ProfileButton [button] \"" + player.Level + "\"", room);
			Assert.Contains("SpecialCheck [toggle on]", room);
			string equip = run.Do("click EquipCheck", "wait 1", "show");
			Assert.Contains("EquipCheck [toggle on]", equip);
			Assert.Contains("SpecialCheck [toggle off]", equip);
			Assert.Contains("ItemNameLabel [tap] \"Basic Kit\"", equip);
			Assert.Contains("\"Equipped\"", equip);
			Assert.DoesNotContain("KickPowerLabel", equip);
			Assert.Contains("KickPowerLabel \"20 + ", run.Do("click StatViewPanel", "wait 1", "show"));
		}
	}
}
