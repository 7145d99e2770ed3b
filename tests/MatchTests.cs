// J28-J30: the main title, a training match played by typed drags and clicks, and what follows the match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static StartTests;

public class MatchTests
{

	static object Stage(GameRun run, string path) { return run.Get("Game", "CGNStageClient", "s_Singleton.m_Value." + path); }

	static double Number(object fixedpoint) { return double.Parse(fixedpoint.ToString(), System.Globalization.CultureInfo.InvariantCulture); }

	// A new player from the locker room's Out to the title, where OK on the "practice first" box starts training.
	static GameRun NewPlayerInTraining(string serverUrl = null)
	{
		GameRun run = NewPlayerInLockerRoom(serverUrl);
		run.Do("click OutButton", "wait 3", "click ConfirmButton", "wait 1");
		return run;
	}

	// The locker room's popups on coming back (serial login, notices, the random VIP offer...), not this test's business:
	// closed (or declined) till Out shows.
	internal static void ClosePopups(GameRun run)
	{
		string s;
		for (int i = 0; i < 5 && !(s = run.Do("show")).Contains("OutButton [button]"); ++i)
			run.Do(s.Contains("NoButton [button]") ? "click NoButton" : "click CloseButton", "wait 1");
	}

	// The score boards as show prints them: "first:last".
	static string Score(string screen)
	{
		return Regex.Match(screen, "ScoreFirstLabel \"(\\d+)\"").Groups[1].Value + ":" + Regex.Match(screen, "ScoreLastLabel \"(\\d+)\"").Groups[1].Value;
	}

	internal sealed class Player
	{
		public int m_Kicks, m_Dives;
		public List<string> m_Scores = new List<string>();
		public string m_Screen;
	}

	// Flicks from the screen's centre (the goal's middle, low) towards the goal's corners.
	static readonly string[] s_Kicks = { "drag BattleUIEvent 170 80", "drag BattleUIEvent -180 70", "drag BattleUIEvent 160 -20", "drag BattleUIEvent -170 90" };

	// A dive from the screen's centre to where the ball in flight meets the goal line (as CGNKeeper.ComputeBallTarget sees it).
	static string Dive(GameRun run)
	{
		object keeper = Stage(run, "m_MyKeeper");
		object[] args = { null, null, false };
		if (!(bool)keeper.GetType().GetMethod("ComputeBallTarget").Invoke(keeper, args)) return "wait 0.1";
		dynamic t = args[0], cam = Stage(run, "m_Owner.m_MainCamera");
		dynamic s = cam.WorldToScreenPoint((dynamic)Activator.CreateInstance(run.TypeOf("Stubs", "UnityEngine.Vector3"), (float)Number(t.x), (float)Number(t.y), 0f));
		return FormattableString.Invariant($"drag BattleUIEvent {s.x - 400} {s.y - 240}");
	}

	// Watches the screen until the total result shows, as a player would: closes a tutorial panel; kicks (a drag from the
	// ball to the aim, its speed the power) once its kick setup shows without the potion panel; dives (a drag to where the
	// ball goes) while the ball flies at its keeper (score boards, option buttons and kick panel hidden); notes the score
	// boards at each kick's result. onScreen may act on each screen first; dive, given, is the drag of every dive.
	internal static Player Play(GameRun run, Action<string> onScreen = null, string dive = null)
	{
		Player p = new Player();
		bool acted = false, result = false;
		for (int guard = 0; guard < 3000; ++guard)
		{
			string s = p.m_Screen = run.Do("show");
			if (s.Contains("TotalResultPanel(Clone)")) return p;
			if (onScreen != null) onScreen(s);
			Match tutorial = Regex.Match(s, "(\\w+_TutorialPanel) \\[");
			bool flying = s.Contains("BattlePanel(Clone)") && !s.Contains("OptionPanel") && !s.Contains("ScoreTextPanel") && !s.Contains("LeftPanel");
			bool shown = s.Contains("EmoticonPanel [");
			if (shown && !result)
			{
				p.m_Scores.Add(Score(s));
				acted = false;
			}
			result = shown;
			if (tutorial.Success)
				run.Do("click " + tutorial.Groups[1].Value);
			else if (!acted && s.Contains("LeftPanel [") && s.Contains("ScoreTextPanel") && !s.Contains("ItemPanel") && !result)
			{
				run.Do(s_Kicks[p.m_Kicks % s_Kicks.Length]);
				if (acted = Stage(run, "m_MyKeeper.m_Owner.m_Status").ToString() != "STATUS_SETUPKICK") p.m_Kicks++;
			}
			else if (!acted && flying)
			{
				run.Do(dive ?? Dive(run));
				if (acted = Number(Stage(run, "m_MyKeeper.m_DefenceStartTime")) >= 0) p.m_Dives++;
			}
			else
				run.Do("wait 0.1");
		}
		throw new Exception("no total result: " + p.m_Screen);
	}

	[Fact]
	public void J28_TheTitleGatesLeaguesByLevelAndCostAndSendsANewPlayerToTrainingFirst()
	{
		using (WebServer server = WebServer.Start())
		{
			string folder;
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
			{
				folder = run.m_UserFolder;
				string title = run.Do("click OutButton", "wait 3", "show");
				// The banner by the game's weekday, Sunday first.
				DayOfWeek day = ((DateTime)run.TypeOf("Game", "TALDELOR.CLHSTime").GetMethod("GetCurrentDateTime").Invoke(null, null)).DayOfWeek;
				string[] events = { "Lottery Day", "Double EXP", "Double Gold", "Item Day", "Hot7 Day", "Rank Boost Day", "Lottery Day" };
				Assert.Contains("EventMsg \"Today's event: [FF80FF]" + events[(int)day] + "\\n[80FF80]", title);
				Assert.Contains("Season1Button [button, disabled] \"0\" \"1\"\n  Season2Button [button, disabled] \"1000\" \"10\"\n  Season3Button [button, disabled] \"2\" \"10\"\n  Season4Button [button, disabled] \"4\" \"20\"", title);
				Assert.Contains("MessageLabel \"Play a training match first.\"", title);
				string battle = run.Do("click ConfirmButton", "wait 2", "show");
				Assert.Contains("BattlePanel(Clone)", battle);
				Assert.DoesNotContain("MainTitlePanel", battle);
				Assert.Contains("MessageLabel \"Quit the match?\"", run.Do("key escape", "wait 1", "show"));
				run.Do("click YesButton", "wait 3");
				ClosePopups(run);
				// Training was entered once: the box no more, the random league open at level 1, the others shut.
				title = run.Do("click OutButton", "wait 3", "show");
				Assert.DoesNotContain("MessagePanel", title);
				Assert.Contains("SinglePlayButton [button]\n  Season1Button [button] \"0\" \"1\"\n  Season2Button [button, disabled]", title);
				Assert.Contains("Season4Button [button, disabled]", title);
				Assert.Contains("CharPanel(Clone)", run.Do("key escape", "wait 3", "show"));
			}
			// Level 10 opens leagues 1 and 2; too little gold sends the player to the gold exchange, too few emblems to the purchase.
			CPlayer me = Me(server);
			me.m_Exp = 8100;
			me.m_Gold = 500;
			me.m_Emblem = 1;
			using (GameRun run = Enter(folder, server.BaseUrl))
			{
				ClosePopups(run);
				string title = run.Do("click OutButton", "wait 3", "show");
				Assert.Contains("Season2Button [button] \"1000\" \"10\"\n  Season3Button [button] \"2\" \"10\"\n  Season4Button [button, disabled]", title);
				string gold = run.Do("click Season2Button", "wait 3", "show");
				Assert.Contains("CharGoldText \"500\"", gold);
				Assert.Contains("GoldExchangePanel(Clone)", gold);
				Assert.DoesNotContain("BattlePanel", gold);
				string emblems = run.Do("click GoldExchangePanel(Clone)/CloseButton", "wait 3", "click Season3Button", "wait 3", "show");
				Assert.Contains("PaymentPanel(Clone)", emblems);
				Assert.DoesNotContain("BattlePanel", emblems);
			}
		}
	}

	[Fact]
	public void J29_ATrainingMatchPlayedByDragsCountsGoalsEachRoundToTheTotalResult()
	{
		using (GameRun run = NewPlayerInTraining())
		{
			string potion = null;
			bool trainerFirst = false;
			// Every dive straight up from the screen's centre: the keeper's body angle just below zero.
			Player p = Play(run, s =>
			{
				trainerFirst |= s.Contains("ScoreFirstNicknameLabel \"Trainer\"");
				if (potion == null && s.Contains("Item1Button [button]") && s.Contains("LeftPanel [")) potion = run.Do("click Item1Button", "show");
			}, "drag BattleUIEvent 0 40");
			Assert.Contains("NumUsedItemsLabel \"Used: 1\"", potion);
			Assert.Contains("Item1Button [button, disabled]", potion);
			Assert.True(p.m_Kicks >= 2 && p.m_Dives >= 2, p.m_Kicks + " kicks, " + p.m_Dives + " dives");
			// Each kick's result adds at most one goal to one side.
			Assert.True(p.m_Scores.Count >= p.m_Kicks + p.m_Dives);
			int[][] scores = new[] { "0:0" }.Concat(p.m_Scores).Select(x => x.Split(':').Select(int.Parse).ToArray()).ToArray();
			int[] last = scores.Last();
			for (int i = 1; i < scores.Length; ++i)
				Assert.InRange(scores[i][0] - scores[i - 1][0] + scores[i][1] - scores[i - 1][1], 0, 1);
			// The last boards count the last kick too, and the total result names the winner as they do (the trainer's board bears its name).
			Assert.Equal(Stage(run, "m_TotalFirstScore.m_TotalScore") + ":" + Stage(run, "m_TotalLastScore.m_TotalScore"), p.m_Scores.Last());
			int mine = trainerFirst ? last[1] : last[0], trainer = trainerFirst ? last[0] : last[1];
			string total = run.Do("wait 1", "show");
			Assert.Contains("ResultTitleLabel \"" + (mine > trainer ? "You win!" : mine < trainer ? "You lose..." : "Draw") + "\"", total);
			Assert.Contains("QuitButton [button", total);
		}
	}

	// Waits (closing tutorial panels) until the screen is as asked, touching nothing else: kicks and dives left to the timers.
	static string Until(GameRun run, Func<string, bool> wanted)
	{
		for (int guard = 0; guard < 3000; ++guard)
		{
			string s = run.Do("show");
			if (wanted(s)) return s;
			Match tutorial = Regex.Match(s, "(\\w+_TutorialPanel) \\[");
			run.Do(tutorial.Success ? "click " + tutorial.Groups[1].Value : "wait 0.1");
		}
		throw new Exception("not reached");
	}

	[Fact]
	public void J29_DragsWaitForThePotionPanel_ATapAimsWithFullPowerButOnlyTheTimerKicks()
	{
		using (GameRun run = NewPlayerInTraining())
		{
			// The kick setup after the tutorial one opens the potion panel for its first seconds; it takes the touches.
			Until(run, s => s.Contains("LeftPanel [") && s.Contains("ItemPanel ["));
			run.Do("drag BattleUIEvent 90 50");
			Assert.Equal("STATUS_SETUPKICK", Stage(run, "m_MyKeeper.m_Owner.m_Status").ToString());
			Until(run, s => s.Contains("LeftPanel [") && !s.Contains("ItemPanel"));
			// A tap is no swipe: it aims at the point and, held for no time, sets full power, but the release kicks nothing.
			string tapped = run.Do("click BattleUIEvent", "wait 3", "show");
			Assert.Contains("GuideMessageLabel \"Swipe the ball to kick!\"", tapped);
			Assert.Equal("STATUS_SETUPKICK", Stage(run, "m_MyKeeper.m_Owner.m_Status").ToString());
			// The setup time runs out and the team kicks with what the tap set: the screen's centre on the goal line.
			Until(run, s => !s.Contains("OptionPanel"));
			object result = ((Array)((Array)Stage(run, "m_aResults")).GetValue((int)Stage(run, "m_CurrentInfo.m_CurrentRound") - 1)).GetValue((int)Stage(run, "m_CurrentInfo.m_InRoundIndex"));
			Assert.True((bool)GameRun.Walk(result, "m_KickSet"));
			Assert.Equal(1f, (float)GameRun.Walk(result, "m_KickPower"));
			Assert.Equal(0.0, Number(GameRun.Walk(result, "m_KickTarget.x")), 2);
			Assert.Equal(0.75, Number(GameRun.Walk(result, "m_KickTarget.y")), 2);
		}
	}

	[Fact]
	public void J30_TrainingEndsWithoutRewardsAndTheTotalResultRestartsOrReturnsToTheLockerRoom()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			// The title's debug toggle (a test's own call): one round, two at most.
			run.Static("Game", "CGNMainTitleFramework", "s_1Rounds", true);
			run.Do("click OutButton", "wait 3", "click ConfirmButton", "wait 1");
			Play(run);
			string total = run.Do("wait 1", "show");
			// Training pays no EXP, gold or rank points (CGNStageBase.ComputePoint).
			Assert.Matches("ResultTitleLabel \"(You win!|You lose...|Draw)\"", total);
			Assert.Contains("Score1Value \"0\"", total);
			Assert.Contains("LevelText \"1\"", total);
			Assert.Contains("QuitButton [button, disabled]", total);
			Assert.DoesNotContain("BackButton", total);
			// Restart starts a new match; Quit and Back wait for the counters.
			string again = run.Do("wait 8", "click RestartButton", "wait 2", "show");
			Assert.Contains("BattlePanel(Clone)", again);
			Assert.DoesNotContain("TotalResultPanel", again);
			Play(run);
			total = run.Do("wait 9", "show");
			Assert.Contains("QuitButton [button]", total);
			Assert.Contains("BackButton [button]", total);
			string room = run.Do("click QuitButton", "wait 3", "show");
			Assert.Contains("CharPanel(Clone)", room);
			Assert.Contains("EmblemText \"10\"\n  CharGoldText \"6000\"", room);
			Assert.DoesNotContain("SkillLotteryPanel", room);
			CPlayer me = Me(server);
			Assert.Equal(0, me.m_Exp);
			Assert.Equal(6000, me.m_Gold);
			Assert.True(me.m_Points.All(x => x == 0));
		}
	}

	[Fact]
	public void J30_ARankedMatchPaysWhatTheServerSaysAndSendsTheRankScoreAndAchievements()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			// Training entered once opens the random league (J28); its opponent is the computer when nobody comes.
			run.Do("click OutButton", "wait 3", "click ConfirmButton", "wait 3", "key escape", "wait 1", "click YesButton", "wait 3");
			ClosePopups(run);
			dynamic me = Me(run);
			Assert.Equal(0, me.m_Achievements.Count);
			me.m_Points[0] = 1000;
			run.Do("click OutButton", "wait 3", "click Season1Button", "wait 1");
			Play(run);
			string total = run.Do("wait 10", "show");
			string title = Regex.Match(total, "ResultTitleLabel \"([^\"]*)\"").Groups[1].Value;
			int exp = int.Parse(Regex.Match(total, "Score1Value \"(\\d+)\"").Groups[1].Value);
			int rank = int.Parse(Regex.Match(total, "RankingValue \"(-?\\d+)\"").Groups[1].Value);
			// The EXP shown is what the server added; a win ranks up, a loss down (updaterank2), every game updates the achievements.
			Assert.True(exp > 0);
			Assert.Equal(exp, (int)me.m_Exp);
			Assert.Contains("LevelText \"" + me.Level + "\"", total);
			Assert.Equal(title == "You win!" ? 1 : title == "You lose..." ? -1 : 0, Math.Sign(rank));
			Assert.Equal(1000 + rank, (int)me.m_Points[0]);
			Assert.Equal(5, me.m_Achievements.Count);
			// Back in the locker room with the server's gold; a won match gives a free lottery draw there.
			string room = run.Do("click QuitButton", "wait 3", "show");
			Assert.Contains("CharGoldText \"" + me.m_Gold + "\"", room);
			Assert.Equal(rank > 0, room.Contains("SkillLottery"));
			// Played again till a win: its free draw, and the first win asks for a rating.
			for (int i = 0; i < 3 && rank <= 0; ++i)
			{
				ClosePopups(run);
				run.Do("click OutButton", "wait 3", "click Season1Button", "wait 1");
				Play(run);
				rank = int.Parse(Regex.Match(run.Do("wait 10", "show"), "RankingValue \"(-?\\d+)\"").Groups[1].Value);
				room = run.Do("click QuitButton", "wait 3", "show");
			}
			Assert.Contains("SkillLotteryPanel", room);
			Assert.Contains("MessageLabel \"Enjoying the game? Please rate it!\"", room);
		}
	}
}
