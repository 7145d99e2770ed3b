// J17 to J21: achievements, the reward popup, notices, mail and the login bonus, typed as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;
using static StartTests;

public class RewardTests
{
	// The game's clock (CLHSTime) moved on, as five minutes of play would move it.
	static void FiveMinutesLater(GameRun run)
	{
		// The offset is counted in hours, so five minutes adds 300 / 3600 ≈ 0.0833 to it, and the
		// game sees its clock jump forward without any real waiting. The value is read back first
		// so that earlier moves of the clock in the same run are kept.
		float offset = (float)run.Static("Game", "TALDELOR.CLHSTime", "s_DateTimeOffset");
		run.Static("Game", "TALDELOR.CLHSTime", "s_DateTimeOffset", offset + 300f / 3600f);
	}

	/// <summary>
	/// Runs the game twice against one server, so the second entry sees the server-side change that
	/// the test makes between the runs.
	/// </summary>
	[Fact]
	public void J17_AchievementsShowWhatTheServerHoldsAndAClaimPaysTheReward()
	{
		using (WebServer server = WebServer.Start())
		{
			string folder;
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
			{
				folder = run.m_UserFolder;
				// A new player's list holds the "Veteran" achievement at 0 of 100 with no claim
				// button, because nothing has been earned yet.
				string list = run.Do("click AchievementButton", "wait 1", "show");
				Assert.Contains("AchieveNameLabel [tap] \"Veteran\"", list);
				Assert.Contains("ProgressLabel [tap] \"0/100\"", list);
				Assert.DoesNotContain("RecieveButton", list);
				// The notices read now, so the next entry's popup chain comes to the achievements.
				run.Do("click AchievePanel(Clone)/CloseButton", "wait 1", "click NoticeButton", "wait 1", "click NoticePanel(Clone)/MessagePanel", "click NoticePanel(Clone)/CloseButton", "wait 1");
			}
			// Taken after the first run is disposed, so the achievement written below is what the
			// next entry reads from the server.
			CPlayer player = Me(server);
			// Packs three numbers into one int: 2024 << 16 = 132,644,864, plus 1 << 8 = 256, plus
			// 1, giving 132,645,121.
			int day = (2024 << 16) + (1 << 8) + 1;
			// Element 2 is set to 1 here, and the claim below is expected to bring it back to 0.
			// The packed value fills the last two places.
			player.m_Achievements["multi100"] = new[] { 0, 1, 1, day, day };
			using (GameRun run = Enter(folder, server.BaseUrl))
			{
				// Because the notices were read in the first run, the first popup on entry is the
				// achievement panel with its Reward button.
				string chain = run.Do("show");
				Assert.Contains("AchievePanel(Clone)", chain);
				Assert.Contains("RecieveButton [button] \"Reward\"", chain);
				// Closing the entry popup leaves a badge of 1 on the achievement button, counting
				// the one claimable reward.
				Assert.Contains("AchievementButton [button] \"1\"", run.Do("click AchievePanel(Clone)/CloseButton", "wait 1", "show"));
				string reward = run.Do("click AchievementButton", "wait 1", "click RecieveButton", "wait 1", "show");
				Assert.Contains("Gold_Vlaue \"5000\"", reward);
				Assert.Contains("Item1_Label \"All potions\"", reward);
				// Worked: the new player's 6000 gold plus the 5000 reward gives 11000. The label
				// and the server's m_Gold must agree.
				Assert.Contains("CharGoldText \"11000\"", reward);
				Assert.Equal(11000, player.m_Gold);
				// "All potions" sets each of the four one-time counts to 3.
				Assert.Equal(new[] { 3, 3, 3, 3 }, player.m_OneTime);
				Assert.Equal(0, player.m_Achievements["multi100"][2]);
				string after = run.Do("click RewardPanel(Clone)/CloseButton", "wait 1", "show");
				// A button with nothing after its name means the badge is gone. Stripping \r keeps
				// the check the same on either line-ending style.
				Assert.Contains("AchievementButton [button]\n", after.Replace("\r", ""));
				Assert.DoesNotContain("RecieveButton", run.Do("click AchievementButton", "wait 1", "show"));
			}
		}
	}

	/// <summary>
	/// A global memo inserted at the front of the seed's list becomes the first mail. The seed's
	/// own admin mail then comes second, and its popup must not show lines left over from the
	/// first.
	/// </summary>
	[Fact]
	public void J18_TheRewardPopupListsEachPrizeAndKeepsNoLineOfTheLastOne()
	{
		using (WebServer server = WebServer.Start())
		{
			// MID 2 keeps this memo apart from the seed's admin memo, which the last test claims
			// as 1. Emblem 3, item 2 and one-time counts of 1 and 2 are what the first popup must
			// list.
			server.State.m_Seed["globalMemos"].AsArray().Insert(0, JsonNode.Parse(
				"{\"MID\":2,\"CT\":1704067200,\"TYPE\":\"globalmsg_welcome\",\"URL1\":\"\",\"URL2\":\"\",\"EXMSG\":\"Sorry for the downtime.\",\"emblem\":3,\"items\":[2],\"oneTimeItems\":[1,0,2,0]}"));
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
			{
				string first = run.Do("click MailButton", "wait 1", "click SocialMessagePanel(Clone)/ConfirmButton", "wait 1", "show");
				// This memo carries no gold, so the popup shows 0 rather than leaving the field
				// out.
				Assert.Contains("Gold_Vlaue \"0\"", first);
				Assert.Contains("Item1_Label \"Training Jersey\"", first);
				Assert.Contains("Item2_Label \"Kick Booster\"", first);
				Assert.Contains("Item3_Label \"Hawk Eye\"", first);
				// The one-time array has two nonzero counts, so there are two more lines. The 2 in
				// it shows as Item3_Value, so the popup shows its count.
				Assert.Contains("Item3_Value \"2\"", first);
				// Worked: a new player's 10 emblems plus the memo's 3 gives 13.
				Assert.Contains("EmblemText \"13\"", first);
				// Item 2 must reach the server's inventory as owned at the present moment, not
				// only appear in the popup.
				Assert.True(Me(server).Owns(2, DateTime.UtcNow));
				Assert.DoesNotContain("RewardPanel", run.Do("click RewardPanel(Clone)/CloseButton", "wait 1", "show"));
				string second = run.Do("click MailButton", "wait 1", "click SocialMessagePanel(Clone)/ConfirmButton", "wait 1", "show");
				Assert.Contains("Gold_Vlaue \"1000\"", second);
				Assert.Contains("Item1_Label \"All potions\"", second);
				Assert.DoesNotContain("Item2_", second);
				Assert.DoesNotContain("Item3_", second);
			}
		}
	}

	[Fact]
	public void J19_NoticesFromTheServerPageAndRefreshEveryFiveMinutesAndStayRead()
	{
		using (WebServer server = WebServer.Start())
		{
			// The same JsonArray object the server serves from. Adding to it later changes what
			// the next notice fetch returns, with no restart.
			JsonArray notices = server.State.m_Seed["notices"].AsArray();
			notices.Add(JsonNode.Parse("[3, \"Cup final tonight!\"]"));
			string folder;
			using (GameRun run = new GameRun(serverUrl: server.BaseUrl))
			{
				// Notices are fetched before login: after the 8-second wait, the login screen
				// already shows the added notice.
				Assert.Contains("Cup final tonight!", run.Do("wait 8", "click NoLogin", "wait 1", "show"));
				// The first three steps of the guest path were done above by hand, so they are
				// skipped here.
				run.Do(s_GuestToLockerRoom.Skip(3).ToArray());
				run.Do("click ConfirmButton", "wait 3");
				// Three unread notices: the one added above plus the seed's.
				Assert.Contains("NoticeButton [button] \"3\"", run.Do("show"));
				string page = run.Do("click NoticeButton", "wait 1", "show");
				Assert.Contains("NoticeLabel \"Cup final tonight!\"", page);
				// The first page has nothing before it, so Previous starts disabled.
				Assert.Contains("PreviousButton [button, disabled]", page);
				Assert.Contains("Welcome to the league!", run.Do("click NoticePanel(Clone)/MessagePanel", "click NoticePanel(Clone)/NextButton", "show"));
				Assert.Contains("The lottery machine", run.Do("click NoticePanel(Clone)/PreviousButton", "show"));
				// Reading and closing the panel clears the badge.
				Assert.Contains("NoticeButton [button]\n", run.Do("click NoticePanel(Clone)/CloseButton", "wait 1", "show").Replace("\r", ""));
				notices.Add(JsonNode.Parse("[4, \"Servers restart at noon.\"]"));
				// Ten seconds is less than the refresh period, so the notice added to the server
				// is not seen yet.
				Assert.Contains("NoticeButton [button]\n", run.Do("wait 10", "show").Replace("\r", ""));
				FiveMinutesLater(run);
				// Moving the game clock five minutes triggers the refresh, and only the one unread
				// notice is counted.
				Assert.Contains("NoticeButton [button] \"1\"", run.Do("wait 1", "show"));
				folder = run.m_UserFolder;
			}
			using (GameRun run = Enter(folder, server.BaseUrl))
			{
				// On the next entry the unread notice opens by itself as the first popup.
				Assert.Contains("NoticeLabel \"Servers restart at noon.\"", run.Do("show"));
				Assert.Contains("NoticeButton [button]\n", run.Do("click NoticePanel(Clone)/CloseButton", "wait 1", "show").Replace("\r", ""));
			}
		}
	}

	/// <summary>
	/// Two runs share one server: the test's own Facebook player, and a second GameRun with another
	/// Facebook user whose gift arrives while the first run is still open.
	/// </summary>
	[Fact]
	public void J20_AdminMailPaysOnConfirmAndAGiftsMailIsKeptInTheMailFile()
	{
		// Another device's Facebook user, whose friend is the run's (stubs/Prime31/facebook.json).
		var friend = new Dictionary<string, object> { ["id"] = "100000000000002", ["name"] = "Kind Friend", ["picture"] = "", ["likes"] = new object[0],
			["friends"] = new object[] { new Dictionary<string, object> { ["id"] = "100000000000001", ["name"] = "Test Keeper", ["picture"] = "", ["installed"] = true } } };
		using (WebServer server = WebServer.Start())
		{
			string folder;
			CPlayer player;
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl, s_FacebookToLockerRoom))
			{
				folder = run.m_UserFolder;
				player = server.State.Find("_FB_100000000000001");
				// The seed's admin mail is the one unread item when the player first reaches the
				// locker room.
				Assert.Contains("MailButton [button] \"1\"", run.Do("show"));
				// The friend sends a gift while the admin mail is unread.
				using (GameRun other = new GameRun(null, server.BaseUrl, g => g.Static("Stubs", "Prime31.Facebook", "s_Settings", friend)))
					other.Do(s_FacebookToLockerRoom.Concat(new[] { "click ConfirmButton", "wait 3", "click FacebookButton", "wait 1",
						"click FriendNameLabel \"Test Keeper\"", "click GiftButton", "wait 1", "click YesButton", "wait 1" }).ToArray());
				// The gift's mail only reaches the first run at its next mail poll, which this
				// clock move triggers.
				FiveMinutesLater(run);
				Assert.Contains("MailButton [button] \"2\"", run.Do("wait 1", "show"));
				// The server's mail list is already empty once the client has fetched it. From
				// here the gift can only come back from the device's mail file checked below.
				Assert.Empty(player.m_Mails);
				string mail = run.Do("click MailButton", "wait 1", "show");
				Assert.Contains("NicknameLabel \"Game Admin\"", mail);
				Assert.Contains("MessageLabel \"Welcome gift: 1000 gold and one of each potion.\"", mail);
				string reward = run.Do("click SocialMessagePanel(Clone)/ConfirmButton", "wait 1", "show");
				Assert.Contains("Gold_Vlaue \"1000\"", reward);
				// Worked: 6000 to start, plus 100 already credited when the friend sent the gift,
				// plus the admin mail's 1000, gives 7100.
				Assert.Contains("CharGoldText \"7100\"", reward);
				Assert.DoesNotContain("SocialMessagePanel", reward);
				Assert.Equal(7100, player.m_Gold);
				// The claimed admin memo's id is recorded on the server. The last test relies on
				// this to refuse a second payment.
				Assert.Contains(1, player.m_Memos);
				run.Do("click RewardPanel(Clone)/CloseButton", "wait 1");
				Assert.Contains("NicknameLabel \"Kind Friend\"", run.Do("click MailButton", "wait 1", "show"));
			}
			// The file name uses the player's server index, so it is per player within the user
			// folder.
			Assert.True(File.Exists(Path.Combine(folder, "files", "SAVE", "Mail_" + player.m_Index + ".dat")));
			using (GameRun run = Enter(folder, server.BaseUrl, s_FacebookToLockerRoom))
			{
				// This entry's chain opens the notices first, so that panel is closed before the
				// mail is opened.
				string mail = run.Do("click NoticePanel(Clone)/CloseButton", "wait 1", "click MailButton", "wait 1", "show");
				Assert.Contains("MessageLabel \"Kind Friend sent you 100 gold.\"", mail);
				// Only the gift remains, so there is no next page.
				Assert.Contains("NextButton [button, disabled]", mail);
				string after = run.Do("click SocialMessagePanel(Clone)/ConfirmButton", "wait 1", "show");
				Assert.DoesNotContain("SocialMessagePanel", after);
				Assert.Contains("MailButton [button]\n", after.Replace("\r", ""));
				// Confirming the gift's mail pays nothing more: the 100 was paid when it was sent.
				Assert.Equal(7100, player.m_Gold);
			}
		}
	}

	[Fact]
	public void J21_TheNextDayBringsTheSecondLoginBonusAndTheDailyAndTimeBonusMessages()
	{
		using (WebServer server = WebServer.Start())
		{
			// Not in a using block, because NextDay takes this run and carries the player into the
			// next day.
			GameRun first = NewPlayerInLockerRoom(server.BaseUrl);
			CPlayer player = Me(server);
			// A new player's starting gold, the base for the bonus sums below.
			Assert.Equal(6000, player.m_Gold);
			try
			{
				using (GameRun run = NextDay(first, server))
				{
					string days = run.Do("show").Replace("\r", "");
					// The day reached is shown at full alpha with its 1500 gold. Worked: 6000 +
					// 1500 = 7500.
					Assert.Contains("CheckOnePanel(Clone) [panel 0]\n      DayLabel \"Day 2\"\n      GoldLabel \"1500\"", days);
					// The coming day is dimmed to alpha 0.50.
					Assert.Contains("CheckOnePanel(Clone) [panel 0 alpha 0.50]\n      DayLabel \"Day 3\"", days);
					Assert.Contains("CharGoldText \"7500\"", days);
					Assert.Contains("MessageLabel \"Daily bonus received!\"", days);
					// A serial count of 2 means the bonus continues the run of login days instead
					// of starting over.
					Assert.Equal(2, player.m_SerialCount);
					Assert.Equal(new[] { 3, 3, 3, 3 }, player.m_OneTime);
					// Both the message and the login panel must be closed, or the time bonus
					// message below could not be told apart from the daily one.
					string closed = run.Do("click MessagePanel(Clone)/MessageSubPanel/ConfirmButton", "wait 1", "click CheckLoginPanel(Clone)/CloseButton", "wait 1", "show");
					Assert.DoesNotContain("CheckLoginPanel", closed);
					Assert.DoesNotContain("MessageLabel", closed);
					// 12:00 on the game's clock, an hour the seed's time bonus names.
					DateTime noon = WebServer.s_Now().AddHours(3);
					// s_Now is static and shared by every test, which is why the finally block
					// puts back the real UTC clock.
					WebServer.s_Now = () => noon;
					// The game's clock is moved as well, so the client polls the server, which now
					// reports noon.
					FiveMinutesLater(run);
					string time = run.Do("wait 1", "show");
					Assert.Contains("MessageLabel \"Time bonus received!\"", time);
					// Worked: 7500 plus the time bonus of 300 gives 7800.
					Assert.Contains("CharGoldText \"7800\"", time);
				}
			}
			finally { WebServer.s_Now = () => DateTime.UtcNow; }
		}
	}

	[Fact]
	public void AnAdminMailClaimedElsewherePaysNothingAndLeaves()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			CPlayer player = Me(server);
			// Adding memo 1 on the server first has the same effect as a claim made on another
			// device.
			player.m_Memos.Add(1);
			string after = run.Do("click MailButton", "wait 1", "click SocialMessagePanel(Clone)/ConfirmButton", "wait 1", "show");
			Assert.DoesNotContain("RewardPanel", after);
			Assert.DoesNotContain("SocialMessagePanel", after);
			// The gold stays at the starting 6000: confirming only removes the mail, and no reward
			// popup opens.
			Assert.Contains("CharGoldText \"6000\"", after);
			Assert.Contains("MailButton [button]\n", after.Replace("\r", ""));
			Assert.Equal(6000, player.m_Gold);
		}
	}
}
