// J26, J31-J34: settings and inquiry, the rate request and the forced update, back and quit, resume after a pause,
// the title's debug controls; typed as a player would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;
using static StartTests;

public class SettingsTests
{
	/// <summary>
	/// The stub engine records each URL the game asks to open. Tests compare the whole list, so an
	/// extra open would also fail.
	/// </summary>
	static List<string> OpenedURLs(GameRun run) { return (List<string>)run.Static("Stubs", "UnityEngine.EngineLoop", "OpenedURLs"); }

	[Fact]
	public void J26_SettingsBlockAndConsentGoOutAndTheVolumesComeBackAfterLogout()
	{
		using (WebServer server = WebServer.Start())
		{
			string folder;
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl, s_FacebookToLockerRoom))
			{
				folder = run.m_UserFolder;
				// Each drag moves a slider from its own current value, so the final values, not
				// the drag distances, are what the asserts check.
				string setting = run.Do("click SettingButton", "wait 1", "drag EffectVolumeSlider -50 0", "drag MusicVolumeSlider 30 0", "wait 1", "show");
				Assert.Contains("EffectVolumeSlider [slider 0.50]", setting);
				Assert.Contains("MusicVolumeSlider [slider 0.80]", setting);
				// The Facebook path shows the signed-in user's Facebook id as the user number.
				Assert.Contains("UserNumberLabel \"100000000000001\"", setting);
				Assert.Contains("versionLabel \"1.24\"", setting);
				run.Do("click QueryButton");
				// The inquiry button opens a link outside the game, not the in-game form tested
				// below.
				Assert.Equal(new[] { "https://social.example/gamestudio?ref=hl" }, OpenedURLs(run));
				Assert.Contains("\"Block messages from friends?\"", run.Do("click BlockMessageCheck", "wait 1", "show"));
				run.Do("click YesButton", "wait 1");
				// Yes sends the block setting to the server at once. The value is read from the
				// server's player record.
				Assert.Equal(1, server.State.Find("_FB_100000000000001").m_BlockMsg);
				// Withdrawing the consent asks first; No puts the check back.
				Assert.Contains("\"Hide your social profile?\"", run.Do("click InfoAgreeCheck", "wait 1", "show"));
				Assert.Contains("InfoAgreeCheck [toggle on]", run.Do("click NoButton", "wait 1", "show"));
				// A second click withdraws the consent, and the box is skipped only when Yes is
				// pressed.
				Assert.Contains("InfoAgreeCheck [toggle off]", run.Do("click InfoAgreeCheck", "wait 1", "click YesButton", "wait 1", "show"));
				// Facebook stays signed in, so the login screen goes on to the notice at once.
				string login = run.Do("click LogoutButton", "wait 4", "show");
				Assert.Contains("LoginPanel", login);
				Assert.DoesNotContain("CharPanel", login);
			}
			// A fresh run on the same user folder. Volumes and consent must match what was set
			// before the logout.
			using (GameRun again = Enter(folder, server.BaseUrl, s_FacebookToLockerRoom))
			{
				// The entry chain opens a popup first, which is closed before opening settings.
				string setting = again.Do("click CloseButton", "wait 1", "click SettingButton", "wait 1", "show");
				Assert.Contains("EffectVolumeSlider [slider 0.50]", setting);
				Assert.Contains("MusicVolumeSlider [slider 0.80]", setting);
				Assert.Contains("InfoAgreeCheck [toggle off]", setting);
			}
		}
	}

	[Fact]
	public void J26_AnInquiryIsSentOnlyWithEveryFieldFilledAndTheAgreement()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			Assert.Contains("AskinfoPanel", run.Do("click SettingButton", "wait 1", "click AskButton", "wait 1", "show"));
			// Title, e-mail and agreement are filled, but the contents are empty, so the click is
			// refused and nothing reaches the server.
			Assert.Contains("! SendButton is disabled", run.Do("type TitleInput Lost emblems", "type EmailInput me@example.com", "click AgreeCheck", "click SendButton", "wait 1"));
			Assert.Empty(server.State.m_Inquiries);
			// Double quotes typed here reach the server as single quotes, as the next check shows.
			string sent = run.Do("type ContentsInput My \"10\" emblems are gone.", "click SendButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"Your inquiry was sent.\"", sent);
			string[] inquiry = server.State.m_Inquiries.Single();
			// Only the fields from index 2 on are compared: title, e-mail and contents.
			Assert.Equal(new[] { "Lost emblems", "me@example.com", "My '10' emblems are gone." }, inquiry.Skip(2));
			// The e-mail is kept for the next form.
			Assert.Contains("EmailInput [input] \"me@example.com\"", run.Do("click ConfirmButton", "click CloseButton", "wait 1", "click SettingButton", "wait 1", "click AskButton", "wait 1", "show"));
			// Free text with form separators reaches the server whole.
			run.Do("type TitleInput Gold & emblems", "type ContentsInput 1+1=2 & 3", "click AgreeCheck", "click SendButton", "wait 1");
			// &, + and = must not split or change the form fields on their way to the server.
			Assert.Equal(new[] { "Gold & emblems", "me@example.com", "1+1=2 & 3" }, server.State.m_Inquiries.Last().Skip(2));
		}
	}

	[Fact]
	public void J31_AnOutdatedVersionIsSentToTheUpdateAddressTheServerGaveAndQuits()
	{
		using (WebServer server = WebServer.Start())
		{
			// Set before the first run, so the address the client later opens is the one the
			// server handed out.
			server.State.m_Seed["updateURL"] = "market://details?id=com.example.duelapp&v=2";
			string folder;
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
				folder = run.m_UserFolder;
			// The minimum version is raised between runs, so only the second entry finds the
			// client too old.
			server.State.m_Seed["minVersion"] = 16777220L;
			using (GameRun again = Enter(folder, server.BaseUrl))
			{
				string box = again.Do("show");
				Assert.Contains("\"A new version is out. Please update the game.\"", box);
				again.Do("click ConfirmButton", "wait 1");
				// The address is opened exactly as given, query string included.
				Assert.Equal(new[] { "market://details?id=com.example.duelapp&v=2" }, OpenedURLs(again));
				// Confirming the box also ends the game, which the host reports as m_Ended.
				Assert.True((bool)again.Host("m_Ended"));
			}
		}
	}

	// The first win of a random or league match sets the request (CGNStageClient.ProcessGameResult, J30); here the test sets it.
	[Fact]
	public void J31_TheRateRequestShowsOnTheNextScreen_OnlyRateNowOpensTheMarketAndStopsAsking()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			// No server is started here; the flag is set on the match result directly.
			MatchResultSets(run, "m_RateRequestMustShow");
			// The request appears on the next screen change: here, opening and closing settings.
			string rate = run.Do("click SettingButton", "wait 1", "click CloseButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"Enjoying the game? Please rate it!\"", rate);
			Assert.Contains("YesButton [button] \"Rate now\"", rate);
			run.Do("click NoButton", "wait 1");
			Assert.Empty(OpenedURLs(run));
			// No leaves the saved flag set, so the request comes back after a later win.
			Assert.True((bool)run.Static("Game", "CGNSaveData", "s_RatingQueryIsRequired"));
			MatchResultSets(run, "m_RateRequestMustShow");
			run.Do("click SettingButton", "wait 1", "click CloseButton", "wait 1", "click YesButton", "wait 1");
			Assert.Equal(new[] { "market://details?id=com.example.duelapp" }, OpenedURLs(run));
			// Only Rate now opens the market address and clears the flag, which stops further
			// requests.
			Assert.False((bool)run.Static("Game", "CGNSaveData", "s_RatingQueryIsRequired"));
		}
	}

	[Fact]
	public void J32_BackClosesThePopupFirstThenAsksToQuit_QuitEndsTheRun_TheCameraKeepsAShot()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			run.Do("click CameraButton", "wait 1");
			// Exactly one shot, under the user folder's screenshot directory.
			Assert.Single(Directory.GetFiles(Path.Combine(run.m_UserFolder, "files", "FinalDuelScreenShots"), "FinalDuel_*.png"));
			// With a popup open, Escape closes that popup and does not ask to quit.
			string closed = run.Do("click SettingButton", "wait 1", "key escape", "wait 1", "show");
			Assert.DoesNotContain("SettingPanel", closed);
			Assert.DoesNotContain("quit the game", closed);
			Assert.Contains("\"Do you want to quit the game?\"", run.Do("click BackButton", "wait 1", "show"));
			Assert.DoesNotContain("quit the game", run.Do("click NoButton", "wait 1", "show"));
			// No closes the prompt and leaves the run going.
			Assert.False((bool)run.Host("m_Ended"));
			// Without a popup, Escape asks to quit, just as the Back button does.
			run.Do("key escape", "wait 1", "click YesButton", "wait 1");
			Assert.True((bool)run.Host("m_Ended"));
		}
	}

	[Fact]
	public void J33_AnHourAwayLogsOutWithoutRetryingAReceipt_LessThanAnHourStaysAndRetriesIt()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			try
			{
				CPlayer me = Me(server);
				Pays(run);
				// Both statics are shared by all tests, so the finally block clears them. With
				// maintenance on, this purchase's receipt is left pending.
				WebServer.s_ApproveReceipts = WebServer.s_Maintenance = true;
				run.Do("click PurchaseButton", "wait 1", "click Selection2Panel/PaymentButton", "wait 1", "click CloseButton", "wait 1");
				WebServer.s_Maintenance = false;
				// An away time of 3600 seconds sends the game back to the login screen.
				string login = run.Do("pause 3600", "wait 4", "show");
				Assert.Contains("NoLogin [button]", login);
				Assert.DoesNotContain("CharPanel", login);
				// The pending receipt is not retried on the way back, so the emblems stay at the
				// new player's 10.
				Assert.Equal(10, me.m_Emblem);
				// Logging in again by the full guest path still does not retry it.
				run.Do(s_GuestToLockerRoom);
				Assert.Equal(10, me.m_Emblem);
				string stays = run.Do("pause 3500", "wait 1", "show");
				// A 3500-second pause stays under the hour: the game stays in and retries the
				// receipt. Worked: 10 + 33 = 43.
				Assert.Equal(43, me.m_Emblem);
				Assert.Contains("EmblemText \"43\"", stays);
				Assert.DoesNotContain("LoginPanel", stays);
			}
			finally { WebServer.s_ApproveReceipts = WebServer.s_Maintenance = false; }
		}
	}

	[Fact]
	public void J34_OnlyADevelopmentBuildKeepsTheTitlesDebugControls()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			// In a normal build the title has neither debug control, and clicking them fails as
			// there is no such object.
			string title = run.Do("click OutButton", "wait 3", "show");
			Assert.Contains("MainTitlePanel", title);
			Assert.DoesNotContain("RoundCheck", title);
			Assert.DoesNotContain("ResetSaveButton", title);
			Assert.Contains("! no object named 'RoundCheck'", run.Do("click RoundCheck"));
			Assert.Contains("! no object named 'ResetSaveButton'", run.Do("click ResetSaveButton"));
		}
		// The engine's setting makes a development build: a one-round training, and a player reset to the first-time setup.
		System.Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", "1");
		// The variable is process-wide, so the finally block clears it even if an assert fails.
		// This keeps later tests from running as a development build.
		try
		{
			using (WebServer server = WebServer.Start())
			{
				// Not in a using block, because Again below takes this run and the using there
				// disposes what it returns.
				GameRun run = NewPlayerInLockerRoom(server.BaseUrl);
				run.Do("click OutButton", "wait 3", "click ConfirmButton", "wait 3", "key escape", "wait 1", "click YesButton", "wait 3");
				MatchTests.ClosePopups(run);
				string title = run.Do("click OutButton", "wait 3", "show");
				// The one-round toggle starts off.
				Assert.Contains("RoundCheck [toggle off]", title);
				Assert.Contains("ResetSaveButton [button]", title);
				run.Do("click RoundCheck", "click SinglePlayButton", "wait 1");
				MatchTests.Player p = MatchTests.Play(run);
				// With one round the match has between 1 and 4 kicks and dives in all.
				Assert.InRange(p.m_Kicks + p.m_Dives, 1, 4);
				run.Do("wait 9", "click QuitButton", "wait 3");
				MatchTests.ClosePopups(run);
				run.Do("click OutButton", "wait 3", "click ResetSaveButton", "wait 2");
				// An empty change to the player. After the reset, the restart must land on the
				// first-time setup panel.
				using (run = Again(run, server, me => { }))
					Assert.Contains("CharInitSettingPanel", run.Do("show"));
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", null);
		}
	}
}
