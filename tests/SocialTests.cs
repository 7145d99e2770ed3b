// J22 to J25: friends and their ranking, the friend match's challenge, the world ranking and the profile; typed as a player would.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static StartTests;

public class SocialTests
{
	// The signed-in user of stubs/Prime31/facebook.json; its friends 100001..100003 are the seed's players, two more do not play.
	const string c_Me = "_FB_100000000000001";

	// A new player sets up first; a known one meets the entry popups (notices, then friends or world ranking at random),
	// closed here (entry: what they showed).
	static GameRun FacebookPlayerInLockerRoom(WebServer server, string folder, out string entry)
	{
		// A null folder starts a fresh user folder. A given folder resumes an earlier device.
		GameRun run = Enter(folder, server.BaseUrl, s_FacebookToLockerRoom);
		string s;
		entry = "";
		// Up to 6 rounds. Each one stops once the locker room's bottom panel is shown, or once no
		// CharPanel is in view. The setup panel is confirmed and any other popup is closed, and
		// what each round showed is added to entry for tests that need the entry popups.
		for (int i = 0; i < 6 && !(s = run.Do("show")).Contains("CharBottomPanel") && s.Contains("CharPanel"); i++)
		{
			entry += s;
			run.Do(s.Contains("CharInitSettingPanel") ? "click ConfirmButton" : "click CloseButton", "wait 3");
		}
		return run;
	}

	static GameRun FacebookPlayerInLockerRoom(WebServer server) { return FacebookPlayerInLockerRoom(server, null, out _); }

	// The first open offers the multi-invite; closing it shows the list.
	static string FriendList(GameRun run)
	{
		string shown = run.Do("click FacebookButton", "wait 1", "show");
		// The list is only reachable after the multi-invite panel is closed, so callers always get
		// the friend list.
		return shown.Contains("FriendMultiInvitePanel") ? run.Do("click CloseButton", "wait 1", "show") : shown;
	}

	[Fact]
	public void J22_FriendsWhoPlayAreRankedAndInvitesAndAGiftPay()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = FacebookPlayerInLockerRoom(server))
		{
			CPlayer me = server.State.Find(c_Me), lee = server.State.Find("_FB_100002");
			// Saved first so the checks below can compare totals, whatever the seed gave.
			int gold = me.m_Gold, leeGold = lee.m_Gold;
			string invite = run.Do("click FacebookButton", "wait 1", "show");
			// The invite panel lists only the friends who do not play. Keeper Lee plays, so Lee is
			// left out.
			Assert.Contains("FriendCheckOne(Clone) [toggle off] \"Friend Invitee\"", invite);
			Assert.Contains("FriendCheckOne(Clone) [toggle off] \"Second Invitee\"", invite);
			Assert.DoesNotContain("Keeper Lee", invite);
			run.Do("click FriendCheckOne(Clone) \"Friend Invitee\"", "click FriendCheckOne(Clone) \"Second Invitee\"", "wait 1");
			Assert.Contains("\"Invite Second Invitee and 1 other friends?\"", run.Do("click InviteButton", "wait 1", "show"));
			string list = run.Do("click YesButton", "wait 2", "show");
			// Both invited ids are recorded on the server and sorted for a stable comparison.
			Assert.Equal(new[] { "_FB_100000000000004", "_FB_100000000000005" }, me.m_Invites.Keys.OrderBy(k => k));
			// Worked: two invites pay 100 each, so the gold rises by 200.
			Assert.Equal(gold + 200, me.m_Gold);
			Assert.Contains("InviteCountValue \"2\"", list);
			// Ranked by the overall score the seed's league points give (420 + 150*5 + 30*25), the friends who play first.
			Assert.Matches("\"Striker Kim\"\\s+LevelLabel \"12\"\\s+RankingLabel \"1\"\\s+FriendScoreLabel \\[tap\\] \"1920\"", list);
			Assert.Matches("\"Test Keeper\"\\s+LevelLabel \"1\"\\s+RankingLabel \"4\"", list);
			// A friend who does not play is ranked after those who do, marked NEW, and can no
			// longer be invited.
			Assert.Matches("\"Friend Invitee\"\\s+RankingLabel \"6\"\\s+ChangeLabel \"NEW\"\\s+InviteButton \\[button, disabled\\]", list);
			Assert.Contains("\"Send a gift to Keeper Lee?\"", run.Do("click FriendNameLabel \"Keeper Lee\"", "click GiftButton", "wait 1", "show"));
			string gifted = run.Do("click YesButton", "wait 1", "show");
			// The gift pays the sender 100 more, for 300 above the start in all, and gives Lee
			// 100.
			Assert.Equal(gold + 300, me.m_Gold);
			Assert.Equal(leeGold + 100, lee.m_Gold);
			Assert.Contains("CharGoldText \"" + me.m_Gold + "\"", gifted);
			// One gift per friend: the button turns disabled after sending.
			Assert.Contains("GiftButton [button, disabled]", gifted);
			// Quiet Park blocks messages (isblockmsg.php): the gift is refused and nothing is sent.
			string blocked = run.Do("click FriendNameLabel \"Quiet Park\"", "click GiftButton", "wait 1", "click YesButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"The message could not be sent.\"", blocked);
			Assert.False(me.m_Gifts.ContainsKey("_FB_100003"));
		}
	}

	[Fact]
	public void J22_TheServerRefusesAnInviteeWhoPlaysAndASecondGiftTheSameDayFromAnotherDevice()
	{
		using (WebServer server = WebServer.Start())
		{
			// Created before the run, so one of the two invitees already plays and the server
			// refuses that invite.
			server.State.Create("_FB_100000000000005", WebServer.s_Now());
			using (GameRun run = FacebookPlayerInLockerRoom(server))
			{
				run.Do("click FacebookButton", "wait 1", "click FriendCheckOne(Clone) \"Friend Invitee\"", "click FriendCheckOne(Clone) \"Second Invitee\"", "wait 1");
				Assert.Contains("MessageLabel \"1 invitations failed.\"", run.Do("click InviteButton", "wait 1", "click YesButton", "wait 2", "show"));
				Assert.Equal(new[] { "_FB_100000000000004" }, server.State.Find(c_Me).m_Invites.Keys);
				// The first device gifts Lee, spending the day's gift to that friend.
				run.Do("click ConfirmButton", "wait 1", "click FriendNameLabel \"Keeper Lee\"", "click GiftButton", "wait 1", "click YesButton", "wait 1");
			}
			CPlayer me = server.State.Find(c_Me), lee = server.State.Find("_FB_100002");
			int gold = me.m_Gold, leeGold = lee.m_Gold;
			// A second run with a fresh folder acts as another device for the same Facebook user.
			using (GameRun other = FacebookPlayerInLockerRoom(server))
			{
				FriendList(other);
				// The new device shows the gift button enabled, so only the server can refuse.
				Assert.Contains("GiftButton [button]", other.Do("click FriendNameLabel \"Keeper Lee\"", "show"));
				string refused = other.Do("click GiftButton", "wait 1", "click YesButton", "wait 1", "show");
				Assert.Contains("GiftButton [button, disabled]", refused);
				// Neither side's gold moves, because the server refused the second gift.
				Assert.Equal(gold, me.m_Gold);
				Assert.Equal(leeGold, lee.m_Gold);
			}
		}
	}

	[Fact]
	public void J22_AFriendWhoOvertookMeSinceTheLastStartIsShownBeforeTheList()
	{
		using (WebServer server = WebServer.Start())
		{
			CPlayer me = server.State.Create(c_Me, WebServer.s_Now());
			me.m_Nick = "Test Keeper";
			me.m_Sex = 1;
			// Me starts with 100 points, ranked third among the friends at the first start.
			me.m_Points[0] = 100;
			string folder;
			using (GameRun run = FacebookPlayerInLockerRoom(server))
			{
				folder = run.m_UserFolder;
				Assert.Matches("\"Test Keeper\"\\s+LevelLabel \"1\"\\s+RankingLabel \"3\"", FriendList(run));
			}
			// Quiet Park's 500 now beats me's 100, so Quiet Park overtook me since the last start.
			server.State.Find("_FB_100003").m_Points[0] = 500;
			string entry;
			using (GameRun again = FacebookPlayerInLockerRoom(server, folder, out entry))
			{
				// Shown with the friends, whether the entry popup opened them or the player does.
				string overtaken = entry + FriendList(again);
				// Entry and list text are joined, so the overtaking panel must show once in all,
				// whichever path opened it.
				Assert.Single(Regex.Matches(overtaken, "ReversingFriendPanel"));
				Assert.Contains("Nickname \"Quiet Park\"", overtaken);
				// Lee's score did not change, so Lee is not shown as overtaking.
				Assert.DoesNotContain("Nickname \"Keeper Lee\"", overtaken);
				string list = again.Do("show");
				if (list.Contains("ReversingFriendPanel"))
					list = again.Do("click CloseButton", "wait 1", "show");
				Assert.Matches("\"Quiet Park\"\\s+LevelLabel \"2\"\\s+RankingLabel \"2\"\\s+FriendScoreLabel \\[tap\\] \"500\"\\s+ChangeLabel \"2\"", list);
				// Worked: me fell from third to fourth, and the ChangeLabel shows 1.
				Assert.Matches("\"Test Keeper\"\\s+LevelLabel \"1\"\\s+RankingLabel \"4\"\\s+FriendScoreLabel \\[tap\\] \"100\"\\s+ChangeLabel \"1\"", list);
			}
		}
	}

	[Fact]
	public void J23_AChallengeFromTheFriendListStartsAFriendMatchAgainstThatFriend()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = FacebookPlayerInLockerRoom(server))
		{
			FriendList(run);
			// Quiet Park blocks messages, so the challenge is refused just as the gift was.
			string blocked = run.Do("click FriendNameLabel \"Quiet Park\"", "click MatchButton", "wait 1", "click YesButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"The message could not be sent.\"", blocked);
			Assert.Contains("\"Challenge Keeper Lee to a friend match?\"", run.Do("click ConfirmButton", "wait 1", "click FriendNameLabel \"Keeper Lee\"", "click MatchButton", "wait 1", "show"));
			string battle = run.Do("click YesButton", "wait 3", "show");
			Assert.Contains("WaitingPanel", battle);
			Assert.DoesNotContain("FriendPanel", battle);
			Assert.Equal("GAME_FRIENDMATCH", run.Get("Game", "CGNStageClient", "s_Singleton.m_Value.m_GameType").ToString());
			// The match is aimed at the chosen friend's id.
			Assert.Equal("_FB_100002", run.Get("Game", "CGNStageClient", "s_Singleton.m_Value.m_GameTypeParam2"));
			// A Facebook app request is also sent to that friend's id.
			Assert.Contains((List<string>)run.Static("Stubs", "Prime31.Facebook", "s_Dialogs"), d => d.StartsWith("apprequests:") && d.Contains("to=100002"));
		}
	}

	[Fact]
	public void J23_TheChallengedFriendFindsTheMatchFromTheTitleOrOnEnteringTheLockerRoom()
	{
		using (WebServer server = WebServer.Start())
		{
			CPlayer me = server.State.Create(c_Me, WebServer.s_Now());
			// Set before the run, so the player is already set up when entering.
			me.m_Exp = 12000;
			me.m_Nick = "Test Keeper";
			using (GameRun run = FacebookPlayerInLockerRoom(server))
			{
				string title = run.Do("click OutButton", "wait 3", "click FriendPlayButton", "wait 1", "show");
				// The first press of friend play shows its tutorial instead of a match.
				Assert.Contains("Tutorial_FriendBattlePanel", title);
				// The server is given a pending match for me: address, room name and challenger.
				// The next press of friend play joins it.
				server.State.m_FriendMatches[c_Me] = new[] { "127.0.0.1", "_FB_100002_Match_", "_FB_100002" };
				string battle = run.Do("click CloseButton", "click FriendPlayButton", "wait 3", "show");
				Assert.Contains("WaitingPanel", battle);
				Assert.Equal("_FB_100002_Match_", run.Static("Game", "TALDELOR.CLHSNetworkPlayerManagerBase", "s_LastConnectedRoomName"));
				Assert.Equal("GAME_FRIENDMATCH", run.Get("Game", "CGNStageClient", "s_Singleton.m_Value.m_GameType").ToString());
			}
			// The next entry to the locker room also finds the pending match and joins the same
			// room.
			using (GameRun again = FacebookPlayerInLockerRoom(server))
				Assert.Equal("_FB_100002_Match_", again.Static("Game", "TALDELOR.CLHSNetworkPlayerManagerBase", "s_LastConnectedRoomName"));
		}
	}

	[Fact]
	public void J24_TheWorldRankingShowsEachLeagueAndPagesPastAHundred()
	{
		using (WebServer server = WebServer.Start())
		{
			// Points of 1000 - i give 999 for Ranked 1 down to 890 for Ranked 110. The order is
			// fixed and spans past one page of 100.
			for (int i = 1; i <= 110; i++)
			{
				CPlayer p = server.State.Create("_AD_ranked" + i, WebServer.s_Now());
				p.m_Ranked = true;
				p.m_RankNick = "Ranked " + i;
				p.m_Points[0] = 1000 - i;
			}
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
			{
				string first = run.Do("click WorldRankButton", "wait 1", "show");
				Assert.Contains("League0 [toggle on]", first);
				Assert.Matches("\"Ranked 1\"\\s+LevelLabel \"1\"\\s+RankingLabel \"1\"\\s+PlayerScoreLabel \\[tap\\] \"999\"", first);
				Assert.DoesNotContain("\"Ranked 101\"", first);
				// Only the part after MyRankPanel is searched, so the rank found is the player's
				// own, not a list row.
				Assert.Contains("RankingLabel \"114\"", first.Substring(first.IndexOf("MyRankPanel")));
				Assert.Contains("PreviousButton [button, disabled]", first);
				string next = run.Do("click NextButton", "wait 1", "show");
				// The second page starts at rank 101.
				Assert.Matches("\"Ranked 101\"\\s+LevelLabel \"1\"\\s+RankingLabel \"101\"", next);
				Assert.DoesNotContain("\"Ranked 1\"", next);
				Assert.Contains("NextButton [button, disabled]", next);
				Assert.Contains("\"Ranked 1\"", run.Do("click PreviousButton", "wait 1", "show"));
				string league1 = run.Do("click League1", "wait 1", "show");
				// League 1 has its own list and order; paging starts again from the first page.
				Assert.Matches("\"Striker Kim\"\\s+LevelLabel \"12\"\\s+RankingLabel \"1\"\\s+PlayerScoreLabel \\[tap\\] \"150\"", league1);
				Assert.Contains("PreviousButton [button, disabled]", league1);
			}
		}
	}

	[Fact]
	public void J25_TheProfileRefusesBadNicknamesAndSendsAGoodOneTheTauntAndThePortrait()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = FacebookPlayerInLockerRoom(server))
		{
			CPlayer me = server.State.Find(c_Me);
			string profile = run.Do("click ProfileButton", "wait 1", "show");
			Assert.Contains("WinLabel \"Wins 0\"", profile);
			Assert.Contains("CustomNNInput [input] \"Test Keeper\"", profile);
			// Checked as the text is typed; a one-letter name is too short.
			Assert.Contains("CustomNNGuide \"The nickname is too short.\"", run.Do("type CustomNNInput a", "show"));
			string banned = run.Do("type CustomNNInput my_admin", "wait 1", "show");
			Assert.Contains("CustomNNGuide \"That word is not allowed.\"", banned);
			// A refused name goes back to the saved one, and the server's nickname is left
			// unchanged.
			Assert.Contains("CustomNNInput [input] \"Test Keeper\"", banned);
			Assert.Contains("CustomNNGuide \"Only letters, digits, - and _ are allowed.\"", run.Do("type CustomNNInput my name", "show"));
			Assert.Equal("Test Keeper", me.m_Nick);
			Assert.Contains("CustomNNGuide \"Nickname changed.\"", run.Do("type CustomNNInput Keeper_1", "wait 1", "show"));
			Assert.Equal("Keeper_1", me.m_Nick);
			// The ranking nickname follows the new name too.
			Assert.Equal("Keeper_1", me.m_RankNick);
			Assert.Contains("RidiculeGuide \"That word is not allowed.\"", run.Do("type RidiculeInput you stupid", "wait 1", "show"));
			// A refused taunt leaves the server's taunt empty.
			Assert.Equal("", me.m_Ridicule);
			Assert.Contains("RidiculeGuide \"Taunt saved.\"", run.Do("type RidiculeInput Nice \"try\"", "wait 1", "show"));
			// Double quotes reach the server as single quotes.
			Assert.Equal("Nice 'try'", me.m_Ridicule);
			// The last of the 30 portraits, sent on closing.
			string closed = run.Do("click PicButton(Clone)", "click CancelButton", "wait 1", "show");
			Assert.DoesNotContain("MyProfilePanel2", closed);
			Assert.Contains("ProfileButton [button] \"Keeper_1\"", closed);
			// The portrait is sent even though the panel was closed with Cancel.
			Assert.Equal(30, me.m_Portrait);
			Assert.Equal("Keeper_1", me.m_Nick);
		}
	}

	[Fact]
	public void J25_TheRecordFollowsTheLeagueAndALockedProfileRefusesChanges()
	{
		using (WebServer server = WebServer.Start())
		{
			CPlayer me = server.State.Create(c_Me, WebServer.s_Now());
			me.m_Nick = "Test Keeper";
			me.m_Ridicule = "Too slow";
			// The standings for index 2 begin 7, 3, 1, 2, shown below as wins, losses, draws and
			// abandons. The rest of the first list shows 0 wins.
			me.m_Standings[2] = new[] { 7, 3, 1, 2, 13, 0, 0, 0 };
			// The lock runs a day past the server's now, so both inputs are still locked in this
			// run.
			me.m_RidiculeLock = WebServer.s_Now().AddDays(1);
			using (GameRun run = FacebookPlayerInLockerRoom(server))
			{
				string profile = run.Do("click ProfileButton", "wait 1", "show");
				Assert.Contains("WinLabel \"Wins 0\"", profile);
				Assert.Contains("CustomNNGuide \"You cannot change this yet.\"", profile);
				string league2 = run.Do("click Standing2Check", "wait 1", "show");
				Assert.Contains("WinLabel \"Wins 7\"", league2);
				Assert.Contains("LoseLabel \"Losses 3\"", league2);
				Assert.Contains("DrawLabel \"Draws 1\"", league2);
				Assert.Contains("AbandonLabel \"Abandons 2\"", league2);
				string locked = run.Do("type CustomNNInput Keeper_1", "type RidiculeInput Nice try", "wait 1", "show");
				// Both inputs go back to the saved values, and nothing reaches the server.
				Assert.Contains("CustomNNInput [input] \"Test Keeper\"", locked);
				Assert.Contains("RidiculeInput [input] \"Too slow\"", locked);
				Assert.Equal("Test Keeper", me.m_Nick);
				Assert.Equal("Too slow", me.m_Ridicule);
			}
		}
	}
}
