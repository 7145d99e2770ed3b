// J27: betting ("toto"): the groups, a group's bets, emblems on outcomes and the claim of a settled win, typed as a player would.
using Xunit;
using static StartTests;

public class BettingTests
{
	const string c_Final = "click BettingOnePanel(Clone) \"Final: Reds vs Blues\"/BettingButton";

	[Fact]
	public void J27_APlayerBetsOnTwoOutcomesAndClaimsTheSettledWin_ABetAboveTheEmblemsIsRefused()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			string groups = run.Do("click BettingButton", "wait 1", "show");
			Assert.Contains("BettingGroupTitleLabel [tap] \"Weekend Cup\"", groups);
			Assert.Contains("GamesLabel [tap] \"2\"", groups);
			string final = run.Do("click BettingGroupButton", "wait 1", c_Final, "wait 1", "show");
			Assert.Contains("DetailTitleLabel \"Final: Reds vs Blues\"", final);
			Assert.Contains("ResultLabel [tap] \"Open\"", final);
			Assert.Contains("ResultLabel [tap] \"[FFFF80]Whites\"", final);
			Assert.Contains("\"Not enough emblems. Buy emblems now?\"", run.Do("click BetItemGroup(Clone) \"Reds\"/RegistButton", "type ValueInput 20", "wait 1", "show"));
			string bets = run.Do("click NoButton", "wait 1", "click BetItemGroup(Clone) \"Reds\"/RegistButton", "type ValueInput 4", "wait 1",
				"click BetItemGroup(Clone) \"Blues\"/RegistButton", "type ValueInput 3", "wait 1", "show");
			Assert.Contains("EmblemText \"3\"", bets);
			Assert.Contains("NameLabel \"Reds\"\n    RatioLabel \"0.33\"\n    ValueLabel \"4\"", bets);
			Assert.Contains("NameLabel \"Blues\"\n    RatioLabel \"0.58\"\n    ValueLabel \"3\"", bets);
			// Eight days away (logged out, the serial login and daily bonus on return): the final is settled for Reds, and the 4
			// emblems on Reds take 4/404 of the pool of 1207.
			run.Do("pause 700000");
			run.Do(s_GuestToLockerRoom);
			string settled = run.Do("click ConfirmButton", "wait 1", "click CloseButton", "wait 1", "click BettingButton", "wait 1", "click BettingGroupButton", "wait 1", c_Final, "wait 1", "show");
			Assert.Contains("ResultLabel [tap] \"[FFFF80]Reds\"", settled);
			Assert.Contains("RewardButton [button]", settled);
			string claimed = run.Do("click RewardButton", "wait 1", "show");
			Assert.Contains("EmblemText \"14\"", claimed);
			Assert.Contains("DetailDateLabel \"Rewarded\"", claimed);
			Assert.Contains("RewardButton [button, disabled]", claimed);
		}
	}
}
