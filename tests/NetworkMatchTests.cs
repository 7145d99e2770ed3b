// J29 network matches and J23's room: the Photon stand-in against the room server stand-in, played as players type them.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static StartTests;

public class NetworkMatchTests
{
	// A new guest has to enter training once before the leagues open (CGNMainTitleFramework); it quits at once.
	static GameRun NewPlayerPastTraining(string serverUrl = null)
	{
		GameRun run = NewPlayerInLockerRoom(serverUrl);
		run.Do("click OutButton", "wait 3", "click MessagePanel(Clone)/MessageSubPanel/ConfirmButton", "wait 3", "key escape", "wait 1", "click YesButton", "wait 5");
		if (run.Do("show").Contains("CheckLoginPanel"))
			run.Do("click CheckLoginPanel(Clone)/CloseButton", "wait 1");
		return run;
	}

	/// <summary>Runs the programs in turn a second at a time (or step seconds: a frame has them play together), each kicking when
	/// asked (the first aims at a corner), until the first shows text; returns what it showed.</summary>
	static string Until(string text, int seconds, params GameRun[] runs) { return Until(text, seconds, 1, runs); }

	static string Until(string text, int seconds, float step, params GameRun[] runs)
	{
		for (float t = 0; t < seconds; t += step)
			foreach (GameRun run in runs)
			{
				string shown = run.Do(FormattableString.Invariant($"wait {step}"), "show");
				if (shown.Contains("Swipe the ball to kick!"))
					run.Do(run == runs[0] ? "drag BattleUIEvent 100 60" : "click KickButton");
				if (run == runs[0] && shown.Contains(text))
					return shown;
			}
		throw new Exception("no " + text + " within " + seconds + " s");
	}

	[Fact]
	public void J29_ARandomMatchWithNoOpponentFallsToTheComputerAndIsPlayedToItsTotalResult()
	{
		using (GameRun run = NewPlayerPastTraining())
		{
			dynamic player = Me(run);
			int gold = player.m_Gold;
			string waiting = run.Do("click OutButton", "wait 3", "click Season1Button", "wait 5", "show");
			Assert.DoesNotContain("ScoreLastNicknameLabel", waiting);
			string match = run.Do("wait 15", "show");
			Assert.Contains("ScoreFirstLabel \"0\"", match);
			Assert.Contains("ScoreLastLabel \"0\"", match);
			// Two potions in one turn: the first is free, the second is paid from the player's stock (server and program alike).
			string turn = Until("Use a potion now?", 30, run);
			string[] items = Array.FindAll(new[] { "Item1Button", "Item2Button", "Item3Button", "Item4Button" }, i => turn.Contains(i + " [button]"));
			int stock = player.m_OneTime[0] + player.m_OneTime[1] + player.m_OneTime[2] + player.m_OneTime[3];
			Assert.Contains("NumUsedItemsLabel \"Used: 2\"", run.Do("click " + items[0], "click " + items[1], "wait 0.5", "show"));
			Assert.Equal(stock - 1, player.m_OneTime[0] + player.m_OneTime[1] + player.m_OneTime[2] + player.m_OneTime[3]);
			// The title turns on two frames after the total result's panel.
			string total = Until("ResultTitleLabel", 400, run);
			Assert.Contains("RematchButton [button]", total);
			int[] standing = player.m_Standings[0];
			Assert.Equal(1, standing[0] + standing[1] + standing[2]);
			Assert.Equal(1, standing[4]);
			Assert.True(player.m_Gold > gold);
			// The program keeps what the server gave.
			Assert.Equal(player.m_Gold.ToString(), run.Get("Game", "CGNGame", "s_Singleton.m_Value.m_SaveData.m_Gold").ToString());
			Assert.Equal(player.m_Exp.ToString(), run.Get("Game", "CGNGame", "s_Singleton.m_Value.m_SaveData.m_EXP").ToString());
		}
	}

	[Fact]
	public void J29_AbandoningAMatchCountsAsALossAndTakesThePlayerBack()
	{
		using (GameRun run = NewPlayerPastTraining())
		{
			run.Do("click OutButton", "wait 3", "click Season1Button");
			Until("ScoreLastLabel", 30, run);
			string ask = run.Do("key escape", "wait 1", "show");
			Assert.Contains("YesButton [button] \"Abandon\"", ask);
			Assert.Contains("CharPanel", run.Do("click YesButton", "wait 3", "show"));
			// Abandoned, not lost and not counted as a game played (CGNStageVirtualServer.ProcessTotalResult).
			int[] standing = Me(run).m_Standings[0];
			Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 1, 0 }, standing);
		}
	}

	[Fact]
	public void J29_TwoPlayersWhoPickARandomMatchAtTheSameLevelMeetEachOtherNotTheComputerAndTheLoserSeesTheWinnersTaunt()
	{
		// The program that started the servers stays at its login screen: the room server plays by its own league settings.
		using (GameRun host = new GameRun())
		using (GameRun a = NewPlayerPastTraining((string)host.Host("m_Server.BaseUrl")))
		using (GameRun b = NewPlayerPastTraining((string)host.Host("m_Server.BaseUrl")))
		{
			host.Do("wait 8");
			foreach (GameRun run in new[] { a, b })
				run.Do("click ProfileButton", "wait 1", "type CustomNNInput Keeper_" + (run == a ? "A" : "B"), "type RidiculeInput Catch this one!", "wait 1",
					"click CancelButton", "wait 1", "click OutButton", "wait 3", "click Season1Button", "wait 3");
			Until("ScoreLastLabel", 30, a, b);
			foreach (string team in new[] { "m_FirstKickTeam", "m_LastKickTeam" })
				Assert.Null(a.Get("Game", "CGNStageClient", "s_Singleton.m_Value." + team + ".m_MobTemplateName"));
			// The winner's client sends its taunt on reaching its total result, where the loser's waits for it: the two play together as
			// two devices would, a frame at a time (a second each, the loser may still be replaying the last kick when it comes).
			Until("ResultTitleLabel", 400, 1 / 30f, a, b);
			string shownA = a.Do("wait 1", "show"), shownB = b.Do("wait 1", "show");
			string lost = shownA.Contains("You lose...") ? shownA : shownB;
			Assert.Contains("You lose...", lost);
			Assert.Matches("RidiculePanel \\[panel 0\\]\n\\s*Nickname \"Keeper_" + (lost == shownA ? "B" : "A") + "\"\n\\s*Message \"Catch this one!\"", lost);
		}
	}

	[Fact]
	public void GameServerStoreBuysThroughTheRoomServer()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			// No first scene here holds the game server store: the test puts it on the root object in place of the web store,
			// with the server list the web service gave; it becomes the back-end from its Start.
			object web = run.Get("Game", "TALDELOR.CLHSNetworkPlayerManagerBase", "s_Singleton.m_Value");
			object ips = GameRun.Walk(web, "m_ServerIPs");
			dynamic root = GameRun.Walk(web, "gameObject");
			Type unity = run.TypeOf("Stubs", "UnityEngine.Object");
			unity.GetMethod("Destroy", new[] { unity }).Invoke(null, new[] { web });
			run.Do("wait 0.1");
			object store = root.AddComponent(run.TypeOf("Game", "CGNTeamManager_GameServerStore"));
			store.GetType().BaseType.GetField("m_ServerIPs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(store, ips);
			run.Do("wait 0.1");
			dynamic player = Me(run);
			int gold = player.m_Gold;
			string bought = run.Do("click kickbooster/Check", "click Buy1Button", "wait 3", "show");
			Assert.Equal(player.m_UID + "_Store_", run.Static("Game", "TALDELOR.CLHSNetworkPlayerManagerBase", "s_RoomName"));
			Assert.Equal(3, (int)player.m_OneTime[0]);
			Assert.True(player.m_Gold < gold);
			Assert.Contains("CharGoldText \"" + player.m_Gold + "\"", bought);
			Assert.Contains("Num \"3\"", bought);
			// The title's debug reset of the sex, through the same store: the reply clears it here too.
			((System.Collections.IEnumerator)((dynamic)store).ResetSex()).MoveNext();
			run.Do("wait 3");
			Assert.Equal(0, (int)player.m_Sex);
			Assert.Equal(0, Convert.ToInt32(run.Get("Game", "CGNGame", "s_Singleton.m_Value.m_SaveData.m_Sex")));
		}
	}

	// A Facebook user of the stand-in's settings file with one friend who has the game.
	static string Facebook(string id, string name, string friendId, string friendName)
	{
		string path = Path.Combine(Path.GetTempPath(), "facebook-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, "{ \"id\": \"" + id + "\", \"name\": \"" + name + "\", \"picture\": \"stubs/Prime31/portrait.png\", \"likes\": [], \"friends\": [ { \"id\": \""
			+ friendId + "\", \"name\": \"" + friendName + "\", \"picture\": \"stubs/Prime31/portrait.png\", \"installed\": true } ] }");
		return path;
	}

	[Fact]
	public void J23_J29_TwoProgramsMeetInAFriendMatchExchangeKicksAndAnEmoticonAndOneAsksForARematch()
	{
		string first = Facebook("100000000000001", "Test Keeper", "100002", "Lee on Facebook"), second = Facebook("100002", "Lee on Facebook", "100000000000001", "Test Keeper");
		try
		{
			Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", first);
			using (GameRun a = new GameRun())
			{
				a.Do("wait 8", "click FacebookLogin", "wait 3", "click WebCloseButton", "wait 1", "click TouchPanel", "wait 3", "click ConfirmButton", "wait 3");
				a.Do("click FacebookButton", "wait 3", "click FriendNameLabel \"Keeper Lee\"", "wait 1", "click MatchButton", "wait 1");
				Assert.Contains("Challenge Keeper Lee to a friend match?", a.Do("show"));
				a.Do("click YesButton", "wait 3");
				// The challenger's room is told to the friend (friend_creategame.php), who is taken there on entering the locker room.
				dynamic state = a.Host("m_Server.State");
				Assert.True(state.m_FriendMatches.ContainsKey("_FB_100002"));
				Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", second);
				using (GameRun b = new GameRun(serverUrl: (string)a.Host("m_Server.BaseUrl")))
				{
					b.Do("wait 8", "click FacebookLogin", "wait 3", "click WebCloseButton", "wait 1", "click TouchPanel", "wait 3");
					string meet = Until("ScoreLastNicknameLabel", 30, a, b);
					Assert.Contains("NicknameLabel \"Test Keeper\"", meet);
					Assert.Contains("NicknameLabel \"Lee on Facebook\"", meet);
					// After the first kick's result both may send an emoticon; the other side sees it.
					Until("EmoticonListPanel", 60, b, a);
					string emoticon = Regex.Match(b.Do("click Emoticon 1", "wait 1", "show"), "TeamEmoticonPanel \\[panel 0\\]\n\\s*(Label \"[^\"]+\")").Groups[1].Value;
					Assert.NotEmpty(emoticon);
					Assert.Contains(emoticon, a.Do("wait 1", "show"));
					Until("TotalResultPanel", 400, a, b);
					string won = a.Do("wait 1", "show"), lost = b.Do("wait 1", "show");
					Assert.Contains("TotalResultPanel", lost);
					Assert.Equal(won.Contains("You win!"), lost.Contains("You lose..."));
					// A friend match gives no reward and keeps no record.
					Assert.Contains("ScoreTotalValue \"0\"", won);
					Assert.Equal(new int[8], (int[])state.Find("_FB_100002").m_Standings[0]);
					Assert.Contains("RematchRequestLabel \"Rematch request sent.\"", a.Do("click RematchButton", "wait 1", "show"));
					string asked = b.Do("wait 1", "show");
					Assert.Contains("RematchRequestLabel \"Your opponent wants a rematch!\"", asked);
					Assert.Contains("RematchButton [button] \"500\"", asked);
					Assert.Contains("OppInfoPanel", b.Do("click RematchButton", "wait 1", "show"));
					string again = a.Do("wait 1", "show");
					Assert.DoesNotContain("TotalResultPanel", again);
					Assert.Contains("500 gold paid for the match.", again);
				}
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", null);
			File.Delete(first);
			File.Delete(second);
		}
	}
}
