// J5-J10, J12: the locker room's equipment, shop, special tab, stat upgrade, skills, skill lottery and gold exchange,
// typed as a player would; what show prints is checked against what the web service computed.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static StartTests;

public class LockerRoomTests
{
	/// <summary>
	/// Builds the show path of a shop row from its item name, in the form
	/// "CharShopItemOnePanel(Clone) \"Training Jersey\""; a slash and child names can follow it, as
	/// in Shop(item) + "/BuyGroup/BuyButton".
	/// </summary>
	static string Shop(string item) { return "CharShopItemOnePanel(Clone) \"" + item + "\""; }
	static string Mine(string item) { return "CharMyItemOnePanel(Clone) \"" + item + "\""; }

	/// <summary>
	/// Expects emblems and gold on two adjacent lines of show output, read from the server's player
	/// record, so one Contains checks that the screen and the server agree.
	/// </summary>
	static string Purse(CPlayer me) { return "EmblemText \"" + me.m_Emblem + "\"\n  CharGoldText \"" + me.m_Gold + "\""; }

	[Fact]
	public void J5_EquipOwnedItemsRevertAndTheEquipmentIsSavedOnLeaving()
	{
		// Each test starts its own server and a new player who reaches the locker room; Me(server)
		// gives that player's record on the server.
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			// Copies the equipment before any change; the copy is compared after the revert to
			// show that nothing reached the server.
			int[] saved = Me(server).m_Equips.ToArray();
			run.Do("click StoreCheck", "wait 1", "click " + Shop("Training Jersey") + "/BuyGroup/BuyButton", "wait 1", "click 7DButton", "wait 1",
				"click " + Shop("Panda Suit") + "/BuyGroup/BuyButton", "wait 1", "click 7DButton", "wait 1");
			string equip = run.Do("click EquipCheck", "wait 1", "show");
			Assert.Contains("ItemRevertButton [button]", equip);
			Assert.Contains("ItemNameLabel [tap] \"Panda Suit\"\n        ItemSpecLabel [tap] \"Full set\"\n        ItemDetailLabel \"All stats 2   \"\n        ItemDurationLabel [tap] \"7\"\n        EquipedLabel \"Equipped\"", equip);
			string jersey = run.Do("click " + Mine("Training Jersey"), "wait 1", "show");
			Assert.Contains("\"Training Jersey\"\n        ItemSpecLabel [tap]\n        ItemDetailLabel \"Power 1   \"\n        ItemDurationLabel [tap] \"7\"\n        EquipedLabel \"Equipped\"", jersey);
			string reverted = run.Do("click ItemRevertButton", "wait 1", "show");
			Assert.Contains("ItemRevertButton [button, disabled]", reverted);
			Assert.Contains("\"Basic Kit\"\n        ItemSpecLabel [tap] \"Full set\"\n        ItemDetailLabel \"No bonus\"\n        ItemDurationLabel [tap] \"--\"\n        EquipedLabel \"Equipped\"", reverted);
			// The revert and the try-on happen only on the client, so the server's equipment still
			// matches the copy taken at the start.
			Assert.Equal(saved, Me(server).m_Equips);
			run.Do("click " + Mine("Panda Suit"), "wait 1", "click OutButton", "wait 3");
			// Only the upper 16 bits of each equipment entry are compared; after choosing Panda
			// Suit and leaving the room, the second slot holds 1 and the other four hold 12.
			Assert.Equal(new[] { 12, 1, 12, 12, 12 }, Me(server).m_Equips.Select(e => e >> 16));
		}
	}

	[Fact]
	public void J6_BuyFor7Or30DaysOrForGood_TooFewEmblemsOrGoldAndAnItemAlreadyOwnedShowTheCodesMessages()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			// me is read once and asserted after later actions, so its fields are expected to show
			// what the server has done since.
			CPlayer me = Me(server);
			string options = run.Do("click StoreCheck", "wait 1", "click " + Shop("Training Jersey") + "/BuyGroup/BuyButton", "wait 1", "show");
			Assert.Contains("7DButton [button] \"7 days\" \"500\"\n    30DButton [button] \"30 days\" \"1500\"\n    InfButton [button] \"Unlimited\" \"12000\"", options);
			string bought = run.Do("click 30DButton", "wait 1", "show");
			// The 30-day option costs 1500, so the starting 6000 gold drops to 4500.
			Assert.Equal(4500, me.m_Gold);
			Assert.Contains(Purse(me), bought);
			Assert.Contains("\"Training Jersey\"\n        ItemSpecLabel [tap]\n        ItemDetailLabel \"Power 1   \"\n        OwnedLabel \"Owned\"", bought);
			// The expiry is measured from the test's clock after the purchase, so the range allows
			// for time spent during the run.
			Assert.InRange((me.m_Items[2] - DateTime.UtcNow).TotalDays, 29.9, 30);
			string noGold = run.Do("click HeadCheck", "wait 1", "click " + Shop("Game Face") + "/BuyGroup/BuyButton", "wait 1", "click InfButton", "wait 1", "show");
			Assert.Contains("GoldExchangePanel(Clone)", noGold);
			Assert.False(me.m_Items.ContainsKey(6));
			string forGood = run.Do("click Selection1Panel/ExchangeButton", "wait 1", "click GoldExchangePanel(Clone)/CloseButton", "wait 1",
				"click " + Shop("Game Face") + "/BuyGroup/BuyButton", "wait 1", "click InfButton", "wait 1", "show");
			// The 10 emblems go for 10000 gold, then the unlimited Game Face costs 6000: 4500 +
			// 10000 - 6000 = 8500 gold and 0 emblems.
			Assert.Equal(new[] { 0, 4500 + 10000 - 6000 }, new[] { me.m_Emblem, me.m_Gold });
			// An unlimited purchase is stored with DateTime.MaxValue as its expiry.
			Assert.Equal(DateTime.MaxValue, me.m_Items[6]);
			Assert.Contains(Purse(me), forGood);
			string noEmblems = run.Do("click BodyCheck", "wait 1", "click " + Shop("Pro Kung Fu Suit") + "/BuyGroup/BuyButton", "wait 1", "click 7DButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"Not enough emblems. Buy emblems now?\"", noEmblems);
			Assert.False(me.m_Items.ContainsKey(7));
			// Gives the player item 5 for good directly on the server's record, without the
			// client's knowledge; the Turf Boots purchase that follows is expected to be refused
			// and to leave the purse unchanged.
			me.m_Items[5] = DateTime.MaxValue;
			string owned = run.Do("click NoButton", "wait 1", "click ShoesCheck", "wait 1",
				"click " + Shop("Turf Boots") + "/BuyGroup/BuyButton", "wait 1", "click 7DButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"You already own this item.\"", owned);
			Assert.Contains(Purse(me), owned);
		}
	}

	[Fact]
	public void J7_PotionsARankBoosterABackNumberChangeAfterAGoldExchangeAndHot7()
	{
		using (WebServer server = WebServer.Start())
		{
			// Not in a using block: Again replaces run with a new run, and the finally disposes
			// whichever run is current.
			GameRun run = NewPlayerInLockerRoom(server.BaseUrl);
			try
			{
				CPlayer me = Me(server);
				string potions = run.Do("click kickbooster/Check", "wait 1", "click Buy3Button", "wait 1", "show");
				// Buy3 on kickbooster raises its count to 5 and costs 270 gold; the other three
				// counts stay at 2.
				Assert.Equal(new[] { 5, 2, 2, 2 }, me.m_OneTime);
				Assert.Equal(6000 - 270, me.m_Gold);
				Assert.Contains(Purse(me), potions);
				Assert.Contains("kickbooster [panel 0]\n        Check [toggle on]\n        Num \"5\"", potions);
				string tiers = run.Do("click rank_booster/Check", "wait 1", "show");
				Assert.Contains("BuyCountableButton1 [button] \"2\" \"2x\" \"Charge\"\n    BuyCountableButton2 [button] \"5\" \"3x\" \"Charge\"\n    BuyCountableButton3 [button] \"10\" \"5x\" \"Charge\"", tiers);
				string boosted = run.Do("click BuyCountableButton3", "wait 1", "show");
				// The booster's games are checked against the game's clock, which is UTC plus
				// three hours; on that clock's Fridays the count doubles from 10 to 20.
				int games = DateTime.UtcNow.AddHours(3).DayOfWeek == DayOfWeek.Friday ? 20 : 10;
				// The top tier costs the player's 10 emblems and sets the boost value to 500.
				Assert.Equal(new[] { games, 500, 0 }, new[] { me.m_RankBoostCount, me.m_RankBoostValue, me.m_Emblem });
				Assert.Contains("Label \"5x(" + games + ")\"", boosted);
				Assert.Contains("CountableDetailLabel \"Rank Booster - in use\"", boosted);
				Assert.Contains(Purse(me), boosted);
				string number = run.Do("click change_backnumber/Check", "wait 1", "show");
				Assert.Contains("Value \"30000\"", number);
				string exchange = run.Do("click Buy1Button", "wait 1", "click 1UpButton", "click ConfirmButton", "wait 1", "show");
				Assert.Contains("GoldExchangePanel(Clone)", exchange);
				// The back number change costs 30000 gold and the player has only 5730, so the
				// exchange panel opens and the number stays at 0.
				Assert.Equal(0, me.m_BackNumber);
				// Adds emblems on the server so that the second offer, 30 emblems for 31500 gold,
				// can be paid for.
				me.m_Emblem += 30;
				run.Do("click Selection2Panel/ExchangeButton", "wait 1", "click GoldExchangePanel(Clone)/CloseButton", "wait 1");
				string changed = run.Do("click 1UpButton", "click ConfirmButton", "wait 1", "show");
				Assert.Equal(1, me.m_BackNumber);
				// 5730 + 31500 - 30000 leaves 7230 gold.
				Assert.Equal(5730 + 31500 - 30000, me.m_Gold);
				Assert.Contains(Purse(me), changed);
				Assert.DoesNotContain("CharInitSettingPanel", changed);
				// Hot7 at 300 gold a can, 80% for 10: no more cans than the fatigue, and with none left the keeper just dances.
				run = Again(run, server, p => { p.m_Fatigue = 12; p.m_LastGame = DateTime.UtcNow; });
				// The fatigue set through Again shows a notice at start that must be confirmed and
				// closed before the Hot7 purchases.
				string tired = run.Do("show");
				Assert.Contains("MessageLabel \"Your keeper is tired and plays weaker.\"", tired);
				run.Do("click ConfirmButton", "wait 1", "click NoticePanel(Clone)/CloseButton", "wait 1", "click hot7/Check", "wait 1", "click Buy10Button", "wait 1");
				// Ten cans at 300 with 80% charged cost 2400 and bring fatigue from 12 to 2.
				Assert.Equal(new[] { 2, 7230 - 2400 }, new[] { me.m_Fatigue, me.m_Gold });
				string drunk = run.Do("click Buy3Button", "wait 1", "click Buy1Button", "wait 1", "show");
				// With fatigue at 2, Buy3 charges only two cans (600 gold), and Buy1 at fatigue 0
				// charges nothing: 7230 - 2400 - 600 = 4230.
				Assert.Equal(new[] { 0, 7230 - 2400 - 600 }, new[] { me.m_Fatigue, me.m_Gold });
				Assert.Contains(Purse(me), drunk);
			}
			finally { run.Dispose(); }
		}
	}

	[Fact]
	public void J8_PowerAndAgilityUpThenOKOrCancel()
	{
		using (WebServer server = WebServer.Start())
		{
			GameRun run = NewPlayerInLockerRoom(server.BaseUrl);
			try
			{
				Assert.Contains("DetailLabel \"You need a stat point.\"", run.Do("click UpgradeCheck", "wait 1", "show"));
				// 1100 experience through Again gives level 3 and two stat points on the next
				// start.
				run = Again(run, server, p => p.m_Exp = 1100);
				CPlayer me = Me(server);
				string panel = run.Do("click NoticePanel(Clone)/CloseButton", "wait 1", "click PointButton", "wait 1", "show");
				Assert.Contains("PointButton [button] \"2\"", panel);
				Assert.Contains("UpgradeCheck [toggle on]", panel);
				Assert.Contains("LevelText \"3\"\n    PowerUpgradeText \"1\"\n    AgilityUpgradeText \"1\"\n    PowerPlusButton [button]\n    AgilityPlusButton [button]\n    UpgradeOKButton [button, disabled]", panel);
				Assert.Contains("Tutorial_CharUpgrade", panel);
				string power = run.Do("click Tutorial_CharUpgrade", "wait 1", "click PowerPlusButton", "wait 1", "show");
				Assert.Contains("PowerUpgradeText \"2\"\n    AgilityUpgradeText \"1\"\n    PowerPlusButton [button]\n    AgilityPlusButton [button]\n    UpgradeOKButton [button]\n    UpgradeCancelButton [button]", power);
				Assert.Contains("DetailLabel \"Press OK to apply the upgrade.\"", power);
				Assert.DoesNotContain("Tutorial_CharUpgrade", power);
				string cancelled = run.Do("click UpgradeCancelButton", "wait 1", "show");
				Assert.Contains("PointButton [button] \"2\"", cancelled);
				Assert.Contains("PowerUpgradeText \"1\"\n    AgilityUpgradeText \"1\"", cancelled);
				string both = run.Do("click PowerPlusButton", "wait 1", "click AgilityPlusButton", "wait 1", "show");
				Assert.Contains("PowerUpgradeText \"2\"\n    AgilityUpgradeText \"2\"\n    PowerPlusButton [button, disabled]\n    AgilityPlusButton [button, disabled]", both);
				// The plus buttons only stage the points: the server still has power and agility
				// at 1 until OK is pressed.
				Assert.Equal(new[] { 1, 1 }, new[] { me.m_Power, me.m_Agility });
				string applied = run.Do("click UpgradeOKButton", "wait 1", "show");
				Assert.Equal(new[] { 2, 2 }, new[] { me.m_Power, me.m_Agility });
				Assert.Contains("PointButton [button] \"0\"", applied);
				Assert.Contains("PowerUpgradeText \"2\"\n    AgilityUpgradeText \"2\"\n    PowerPlusButton [button, disabled]\n    AgilityPlusButton [button, disabled]\n    UpgradeOKButton [button, disabled]", applied);
				// Opening and closing the gold exchange from this tab returns to the upgrade
				// panel.
				Assert.Contains("CharUpgradePanel", run.Do("click ExchangeGoldButton", "wait 1", "click GoldExchangePanel(Clone)/CloseButton", "wait 1", "show"));
			}
			finally { run.Dispose(); }
		}
	}

	// Draws the machine, waits for the animation and taps through the result cards; returns what each card showed.
	static string[] Draw(GameRun run, string button)
	{
		// Waits eight frames for the machine's animation before the first result card can be read.
		string card = run.Do("click " + button, "wait 8", "show");
		// The card count comes from the first card's "1 / n" label; if no result panel appears,
		// the match is empty and int.Parse throws.
		int n = int.Parse(Regex.Match(card, "Nb_Label \"1 / (\\d+)\"").Groups[1].Value);
		string[] cards = new string[n];
		for (int k = 0; k < n; k++)
		{
			// Keeps only the output from the result panel on, so each card's asserts can't match
			// text from the rest of the screen.
			cards[k] = card.Substring(card.IndexOf("SkillLotteryResultPanel(Clone)"));
			Assert.Contains("Nb_Label \"" + (k + 1) + " / " + n + "\"", cards[k]);
			// Each tap on the panel moves to the next card; after the nth tap the panel should be
			// gone and the draw buttons back.
			card = run.Do("click SkillLotteryResultPanel(Clone)", "wait 1", "show");
		}
		Assert.DoesNotContain("SkillLotteryResultPanel(Clone)", card);
		Assert.Contains("Enter1Button [button]", card);
		return cards;
	}

	[Fact]
	public void J9_J10_TheSkillTabAndTheLotteryWith1_3And10DrawsCardByCard()
	{
		// A fixed Monday 08:00 of the game's clock picks the machine's draw table, and the player's draws are repeatable.
		WebServer.s_Now = () => new DateTime(2026, 12, 14, 5, 0, 0, DateTimeKind.Utc);
		try
		{
			using (WebServer server = WebServer.Start())
			using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
			{
				// The player record is read after the fixed clock is set, so the machine's table
				// and the draw results are the same on every run.
				CPlayer me = Me(server);
				string skills = run.Do("click SkillSystemCheck", "wait 1", "click Tutorial_SkillPanel", "wait 1", "click skillname_expup/SkillPanel/SkillButton", "wait 1", "show");
				Assert.Contains("skillname_expup [panel 0]\n        SkillPanel [panel 0]\n          SkillButton [button]\n          SkillLevelLabel \"0\"\n          SkillDetailLabel \"Bonus EXP +0%\"", skills);
				Assert.Contains("Title \"EXP Up\"\n      DetailLabel \"Earn more EXP from every match.\"\n      CurrentInfo \"Now: level 0 gives +0%\"", skills);
				string machine = run.Do("click LotteryButton", "wait 1", "show");
				Assert.Contains("RankingLabel \"1\"\n        RatioLabel \"180%\"\n        RemainLabel \"5/5\"", machine);
				Assert.Contains("RankingLabel \"5\"\n        GoldValue \"100\"", machine);
				string[] one = Draw(run, "Enter1Button");
				// A single draw gives one card, here a gold card marked "x 1".
				Assert.Contains("ResultGoldNumberLabel \"x 1\"", Assert.Single(one));
				Assert.Contains("ResultDrawNumberLabel \"x 3\"", Assert.Single(Draw(run, "Enter3Button")));
				string[] ten = Draw(run, "Enter10Button");
				// Ten draws give three cards, so the card count is not the number of draws.
				Assert.Equal(3, ten.Length);
				Assert.Contains("RankLabel \"4\"\n    ResultDrawNumberLabel \"x 1\"", ten[0]);
				Assert.Contains("ResultGoldNumberLabel \"x 2\"", ten[1]);
				Assert.Contains("ResultGoldNumberLabel \"x 3\"", Draw(run, "Enter10Button")[0]);
				string[] many = Draw(run, "Enter10Button");
				Assert.Equal(3, many.Length);
				Assert.Contains("RankLabel \"2\"", many[0]);
				Assert.Contains("ResultDetail \"Rank two: the Rank Up skill!\"", many[0]);
				Assert.Contains("ResultDrawNumberLabel \"x 8\"\n    Nb_Label \"3 / 3\"\n    ResultDetail \"No luck this time.\"", many[2]);
				// Only the rank-two card raised a skill, the middle one, to level 1.
				Assert.Equal(new[] { 0, 1, 0 }, me.m_Skills);
				// Costs are 10 for one draw, 3 × 10 for three, and 10 × 9 for each of the three
				// ten-draw runs; the gold cards add back the 100, 200, 300 and 100.
				Assert.Equal(6000 - 10 + 100 - 3 * 10 - 3 * 10 * 9 + 200 + 300 + 100, me.m_Gold);
				string after = run.Do("click CloseButton", "wait 1", "click skillname_rankup/SkillPanel/SkillButton", "wait 1", "show");
				Assert.Contains(Purse(me), after);
				Assert.Contains("skillname_rankup [panel 0]\n        SkillPanel [panel 0]\n          SkillButton [button]\n          SkillLevelLabel \"1\"", after);
				Assert.Contains("CurrentInfo \"Now: level 1 gives +", after);
				string potions = run.Do("click SpecialCheck", "wait 1", "show");
				string[] slots = { "kickbooster", "regulator", "hawkeye", "magichand" };
				for (int i = 0; i < 4; i++)
					Assert.Contains(slots[i] + " [panel 0]\n        Check [toggle off]\n        Num \"" + me.m_OneTime[i] + "\"", potions);
				// The draws that didn't give gold or a skill added nine potions in all across the
				// four slots.
				Assert.Equal(9, me.m_OneTime.Sum());
			}
		}
		finally { WebServer.s_Now = () => DateTime.UtcNow; }
	}

	[Fact]
	public void J12_GoldExchangeOffersTradeEmblemsForGoldUntilTheEmblemsRunOut()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			CPlayer me = Me(server);
			string offers = run.Do("click ExchangeGoldButton", "wait 1", "show");
			// The three offers trade 10, 30 and 100 emblems for 10000, 31500 and 110000 gold, so
			// the larger offers give more gold per emblem.
			Assert.Contains("Selection1Panel [panel 0]\n      GoldValue \"10000\"\n      ExchangeValue \"10\"", offers);
			Assert.Contains("Selection2Panel [panel 0]\n      GoldValue \"31500\"\n      ExchangeValue \"30\"", offers);
			Assert.Contains("Selection3Panel [panel 0]\n      GoldValue \"110000\"\n      ExchangeValue \"100\"", offers);
			string exchanged = run.Do("click Selection1Panel/ExchangeButton", "wait 1", "show");
			// The new player's 10 emblems cover only the first offer: 0 emblems and 6000 + 10000 =
			// 16000 gold.
			Assert.Equal(new[] { 0, 16000 }, new[] { me.m_Emblem, me.m_Gold });
			Assert.Contains(Purse(me), exchanged);
			string none = run.Do("click Selection1Panel/ExchangeButton", "wait 1", "show");
			Assert.Contains("MessageLabel \"Not enough emblems. Buy emblems now?\"", none);
			Assert.Equal(16000, me.m_Gold);
			// No leaves the refusal, and closing the exchange panel removes it from the screen.
			Assert.DoesNotContain("GoldExchangePanel", run.Do("click NoButton", "wait 1", "click GoldExchangePanel(Clone)/CloseButton", "wait 1", "show"));
		}
	}

	[Fact]
	public void SoldOutMachineAndCancelledOptionsChargeNothing()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			CPlayer me = Me(server);
			// Cancel on the options panel closes it and leaves the shop row showing its unlimited
			// price, with no gold taken.
			string cancelled = run.Do("click StoreCheck", "wait 1", "click " + Shop("Training Jersey") + "/BuyGroup/BuyButton", "wait 1", "click CancelButton", "wait 1", "show");
			Assert.DoesNotContain("BuyItemOptionPanel", cancelled);
			Assert.Contains("ItemValueLabel [tap] \"12000\"\n        BuyButton [button] \"Buy\"", cancelled);
			// Clears the remaining count of the first three machine slots on the server, so the
			// machine shows 0 of 5 left.
			Array.Clear(server.State.m_LotteryRemain, 0, 3);
			string machine = run.Do("click SkillSystemCheck", "wait 1", "click Tutorial_SkillPanel", "click LotteryButton", "wait 1", "show");
			Assert.Contains("RemainLabel \"0/5\"", machine);
			// The ten-draw is refused with no result panel, so gold stays at 6000 and every skill
			// stays at 0.
			string refused = run.Do("click Enter10Button", "wait 8", "show");
			Assert.DoesNotContain("SkillLotteryResultPanel", refused);
			Assert.Contains("Enter10Button [button]", refused);
			Assert.Equal(new[] { 6000, 0, 0, 0 }, new[] { me.m_Gold }.Concat(me.m_Skills));
			Assert.Contains(Purse(me), refused);
		}
	}
}
