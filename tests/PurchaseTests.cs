// J11, J13-J16: emblem purchase, gold charge, offers, coupon and VIP, typed as a player would. Google billing answers
// unpaid and the purchase approval refuses unless the test's own call says otherwise.
using System;
using System.IO;
using System.Text;
using GameServer;
using Xunit;
using static StartTests;

public class PurchaseTests
{
	// The skill lottery closed: the code then opens a pending offer (CGNCharUI.SkillLotteryCloseClickedFromEvent).
	static readonly string[] s_LotteryOpenedAndClosed = { "click SkillSystemCheck", "wait 1", "click LotteryButton", "wait 1", "click SkillLotteryPanel 1(Clone)/CloseButton", "wait 1" };

	// A new player's next day: past the serial login and the daily bonus, the lottery closed opens the offer the server makes
	// (its close button waits two seconds).
	static GameRun NextDaysOffer(WebServer server)
	{
		// NextDay moves the new player on to the following day against this server; the
		// MessagePanel and CheckLoginPanel it leaves open must be dismissed before the lottery
		// button can be reached.
		GameRun run = NextDay(NewPlayerInLockerRoom(server.BaseUrl), server);
		run.Do("click MessagePanel(Clone)/MessageSubPanel/ConfirmButton", "wait 1", "click CheckLoginPanel(Clone)/CloseButton", "wait 1");
		// Closing the lottery is what makes the client show the offer the server has pending, so
		// each J14 test starts with that offer on screen.
		run.Do(s_LotteryOpenedAndClosed);
		run.Do("wait 2");
		return run;
	}

	/// <summary>
	/// Billing.info holds any receipts kept for a retry; the tests search the text for the order id
	/// TEST.1 to see whether a receipt is still stored.
	/// </summary>
	static string Receipts(GameRun run) { return Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(run.m_UserFolder, "files", "Billing.info"))); }

	[Fact]
	public void J11_EmblemsComeOnlyFromAPaidAndApprovedPurchase()
	{
		// Each test starts its own WebServer, so player records start fresh, but the static
		// switches on WebServer are shared and are reset in finally.
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			try
			{
				// me is read again after each purchase, so the asserts check the server's emblem
				// count rather than only the label on screen.
				CPlayer me = Me(server);
				string store = run.Do("click PurchaseButton", "wait 1", "show");
				Assert.Contains("EmblemValue \"33\"\n      PayValue \"$2.99\"", store);
				Assert.Contains("PayValue \"$99.99\"", store);
				// Before Pays the billing answers unpaid, so the grant fails and the emblem count
				// stays at the starting 10.
				string unpaid = run.Do("click Selection1Panel/PaymentButton", "wait 1", "show");
				Assert.Contains("EmblemGrantLabel \"The purchase failed.\"", unpaid);
				Assert.Contains("EmblemText \"10\"", unpaid);
				// Pays makes billing report the payment, but with s_ApproveReceipts still false
				// the server refuses the receipt.
				Pays(run);
				string refused = run.Do("click CloseButton", "wait 1", "click Selection1Panel/PaymentButton", "wait 1", "show");
				Assert.Contains("EmblemGrantLabel \"The receipt is not valid.\"", refused);
				Assert.Contains("EmblemText \"10\"", refused);
				// A refused receipt is dropped rather than kept for a later retry.
				Assert.DoesNotContain("TEST.1", Receipts(run));
				WebServer.s_ApproveReceipts = true;
				// Selection3 brings 120 emblems: 10 at the start plus 120 gives the 130 checked on
				// screen and on the server.
				string paid = run.Do("click CloseButton", "wait 1", "click Selection3Panel/PaymentButton", "wait 1", "show");
				Assert.Contains("EmblemGrantLabel \"Purchase complete!\"", paid);
				Assert.Contains("EmblemText \"130\"", paid);
				Assert.Equal(130, me.m_Emblem);
				Assert.Contains("PaymentPanel", run.Do("click CloseButton", "wait 1", "show"));
			}
			finally { WebServer.s_ApproveReceipts = false; }
		}
	}

	[Fact]
	public void J11_AReceiptTheServerCouldNotConfirmIsKeptAndRetriedOnResumeAfterARestart()
	{
		using (WebServer server = WebServer.Start())
		{
			try
			{
				string folder;
				using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
				{
					folder = run.m_UserFolder;
					Pays(run);
					// Maintenance stops the server from confirming the receipt; approval is
					// switched on at the same time so the later retry succeeds.
					WebServer.s_ApproveReceipts = WebServer.s_Maintenance = true;
					string wait = run.Do("click PurchaseButton", "wait 1", "click Selection2Panel/PaymentButton", "wait 1", "show");
					WebServer.s_Maintenance = false;
					Assert.Contains("EmblemGrantLabel \"The purchase is not confirmed yet. It will be tried again.\"", wait);
					// The unconfirmed receipt is written to Billing.info under its order id so it
					// can outlive this run.
					Assert.Contains("\"orderId\":\"TEST.1\"", Receipts(run));
				}
				CPlayer me = Me(server);
				// The server has not granted anything yet: the count is still the starting 10.
				Assert.Equal(10, me.m_Emblem);
				// Enter reopens the same user folder, so the kept receipt is still on disk for the
				// new run.
				using (GameRun again = Enter(folder, server.BaseUrl))
				{
					// Entering alone does not retry; the count changes only after a pause and
					// resume.
					Assert.Equal(10, me.m_Emblem);
					// The retry on resume grants Selection2's pack: 10 plus 33 gives 43.
					Assert.Contains("EmblemText \"43\"", again.Do("pause 60", "wait 1", "show"));
					Assert.Equal(43, me.m_Emblem);
					// Once confirmed, the receipt is removed, so the next resume has nothing to
					// resend.
					Assert.DoesNotContain("TEST.1", Receipts(again));
					// A second pause and resume must not grant the pack twice; the count stays at
					// 43.
					again.Do("pause 60", "wait 1");
					Assert.Equal(43, me.m_Emblem);
				}
			}
			finally { WebServer.s_ApproveReceipts = WebServer.s_Maintenance = false; }
		}
	}

	// ShowGoldChargeUI has no caller in any edition, and no operator billing object is in the scene (CLHSCMMBillingBase
	// reports only failures; the web store's GoldCharge is empty): the panel is built and stays closed.
	[Fact]
	public void J13_TheGoldChargePanelIsBuiltButNothingOpensIt()
	{
		using (GameRun run = NewPlayerInLockerRoom())
		{
			// A click on an inactive object is reported in the run's output instead of being
			// performed.
			Assert.Contains("'ChargeButton' is not active", run.Do("click ChargeButton"));
			string gold = run.Do("click ExchangeGoldButton", "wait 1", "show");
			Assert.Contains("GoldExchangePanel", gold);
			Assert.DoesNotContain("GoldChargePanel", gold);
			Assert.Null(run.Get("Game", "TALDELOR.CLHSCMMBillingBase", "s_Singleton.m_Value"));
		}
	}

	[Fact]
	public void J14_TheServersPaymentBonusIsBoughtOnlyWhenPaidAndThenNotOfferedAgain()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NextDaysOffer(server))
		{
			// s_ApproveReceipts and s_Now are static, so they are restored here to keep later
			// tests from inheriting the approval or a moved clock.
			try
			{
				string offer = run.Do("show");
				Assert.Contains("PaymentBonusPanel", offer);
				Assert.Contains("PurchaseValue \"$9.99\"", offer);
				Assert.Contains("EmblemGrantLabel \"The purchase failed.\"", run.Do("click BuyButton", "wait 1", "show"));
				// Two clicks with no wait in between: the second finds the offer's CloseButton
				// disabled and is reported with a leading "!".
				string again = run.Do("click CloseButton", "click CloseButton");
				Assert.Contains("! CloseButton is disabled", again);
				Pays(run);
				WebServer.s_ApproveReceipts = true;
				string paid = run.Do("click BuyButton", "wait 1", "show");
				Assert.Contains("EmblemGrantLabel \"Purchase complete!\"", paid);
				Assert.Contains("EmblemText \"130\"", paid);
				Assert.Contains("CharGoldText \"17500\"", paid);
				Assert.DoesNotContain("PaymentBonusPanel", run.Do("click CloseButton", "wait 1", "show"));
				// The server clears m_PaymentBonus once the offer is bought, which is why the
				// panel does not come back.
				Assert.Equal(0, Me(server).m_PaymentBonus);
			}
			finally { WebServer.s_ApproveReceipts = false; WebServer.s_Now = () => DateTime.UtcNow; }
		}
	}

	[Fact]
	public void J14_ClosingAnOfferAsksFirst_ADeclinedBonusIsCancelledOnTheServer()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NextDaysOffer(server))
		{
			try
			{
				string ask = run.Do("click CloseButton", "wait 1", "show");
				Assert.Contains("MessageLabel \"Close this emblem offer? It will not come back soon.\"", ask);
				// Declining the question keeps the offer on screen and leaves the server's flag at
				// 1; only Yes cancels it.
				Assert.Contains("PaymentBonusPanel", run.Do("click NoButton", "wait 1", "show"));
				Assert.Equal(1, Me(server).m_PaymentBonus);
				Assert.DoesNotContain("PaymentBonusPanel", run.Do("click CloseButton", "wait 1", "click YesButton", "wait 1", "show"));
				Assert.Equal(0, Me(server).m_PaymentBonus);
			}
			finally { WebServer.s_Now = () => DateTime.UtcNow; }
		}
	}

	[Fact]
	public void J14_OffersAMatchResultLeaves_PotionsAtADiscountAndHalfPricedEmblems()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			try
			{
				CPlayer me = Me(server);
				// MatchResultSets sets the flag a match result would set; the next lottery close
				// then opens that offer.
				MatchResultSets(run, "m_ShowPotionDiscountUI");
				run.Do(s_LotteryOpenedAndClosed);
				string potions = run.Do("show");
				// The three-of-each pack drops from 1200 to 840, and the larger one is halved from
				// 4000 to 2000.
				Assert.Contains("NumItemsLabel \"x 3\"\n      OldGoldValue \"1200\"\n      GoldValue \"840\"", potions);
				Assert.Contains("OldGoldValue \"4000\"\n      GoldValue \"2000\"", potions);
				string bought = run.Do("click Selection3Panel/BuyButton", "wait 1", "show");
				Assert.DoesNotContain("PotionDiscountPanel", bought);
				// The starting 6000 gold less 840 gives 5160, and the 2 potions of each kind a new
				// player has plus 3 make 5.
				Assert.Contains("CharGoldText \"5160\"", bought);
				Assert.Equal(new[] { 5, 5, 5, 5 }, me.m_OneTime);
				MatchResultSets(run, "m_ShowPotionDiscountUI");
				// Setting the server's gold to 1000 makes the Selection10 price unaffordable, so
				// buying opens the gold exchange and charges nothing.
				me.m_Gold = 1000;
				run.Do(s_LotteryOpenedAndClosed);
				string lack = run.Do("click Selection10Panel/BuyButton", "wait 1", "show");
				Assert.Contains("GoldExchangePanel", lack);
				Assert.Equal(1000, me.m_Gold);
				Assert.Contains("PotionDiscountPanel", run.Do("click GoldExchangePanel(Clone)/CloseButton", "wait 1", "show"));
				// The offer is closed with Yes so that the next match result can set a different
				// one.
				run.Do("click CloseButton", "wait 1", "click YesButton", "wait 1");
				MatchResultSets(run, "m_ShowPaymentDiscountUI");
				run.Do(s_LotteryOpenedAndClosed);
				string half = run.Do("show");
				Assert.Contains("OldPurchaseValue \"$4.99\"\n    PurchaseValue \"$2.49\"", half);
				Pays(run);
				WebServer.s_ApproveReceipts = true;
				// The half-priced pack adds 50 emblems to the starting 10.
				Assert.Contains("EmblemText \"60\"", run.Do("click BuyButton", "wait 1", "show"));
				Assert.DoesNotContain("PaymentDiscountPanel", run.Do("click CloseButton", "wait 1", "show"));
			}
			finally { WebServer.s_ApproveReceipts = false; }
		}
	}

	[Fact]
	public void J15_ACouponTheServerKnowsGivesItsReward_AShortOneTheCodesMessage()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			Assert.Contains("CouponMessage \"Enter the sixteen-digit coupon code.\"", run.Do("click CouponButton", "wait 1", "show"));
			// A code shorter than sixteen digits gets the client's own message.
			Assert.Contains("CouponMessage \"This coupon code is not valid.\"", run.Do("type CouponInput 1234-5678", "wait 1", "show"));
			string reward = run.Do("type CouponInput 1111222233334444", "wait 1", "show");
			// Gold_Vlaue is the label's name as the panel has it.
			Assert.Contains("Gold_Vlaue \"3000\"\n    Item1_Label \"All potions\"\n    Item1_Value \"1\"", reward);
			// The coupon's 3000 gold on top of the starting 6000 gives 9000, and its one of each
			// potion on top of 2 gives 3.
			Assert.Contains("CharGoldText \"9000\"", reward);
			Assert.Equal(new[] { 3, 3, 3, 3 }, Me(server).m_OneTime);
		}
	}

	[Fact]
	public void J15_TheServersAnswersForUsedExpiredAndUnknownCoupons()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			// The first entry redeems the coupon; the panel is then reopened to try the same code
			// again.
			run.Do("click CouponButton", "wait 1", "type CouponInput 1111222233334444", "wait 1", "click CloseButton", "wait 1", "click CouponButton", "wait 1");
			Assert.Contains("CouponMessage \"This coupon was already used.\"", run.Do("type CouponInput 1111222233334444", "wait 1", "show"));
			Assert.Contains("CouponMessage \"This coupon cannot be used now.\"", run.Do("type CouponInput 5555666677778888", "wait 1", "show"));
			Assert.Contains("CouponMessage \"This coupon code is not valid.\"", run.Do("type CouponInput 9999888877776666", "click SendButton", "wait 1", "show"));
			// Only the first redemption paid out: gold stays at 9000 and emblems at the starting
			// 10.
			Assert.Equal(9000, Me(server).m_Gold);
			Assert.Equal(10, Me(server).m_Emblem);
		}
	}

	[Fact]
	public void J16_AVerificationCodeTheServerKnowsMakesTheStoreAVIPs()
	{
		using (WebServer server = WebServer.Start())
		using (GameRun run = NewPlayerInLockerRoom(server.BaseUrl))
		{
			Assert.DoesNotContain("VIPButton2", run.Do("click PurchaseButton", "wait 1", "show"));
			Assert.Contains("MessageLabel \"Become a VIP with an SMS subscription?\"", run.Do("click VIPButton", "wait 1", "show"));
			Assert.Contains("VCMessage \"Enter the verification code from your SMS.\"", run.Do("click YesButton", "wait 1", "show"));
			// A five-digit code is rejected before any answer from the server; the six-digit
			// 654321 then reaches the server and is refused.
			Assert.Contains("VCMessage \"The verification code is not valid.\"", run.Do("type VCInput 12345", "click ConfirmButton", "wait 1", "show"));
			Assert.Contains("VCMessage \"The verification failed.\"", run.Do("type VCInput 654321", "click ConfirmButton", "wait 1", "show"));
			Assert.Contains("MessageLabel \"You are now a VIP!\"", run.Do("type VCInput 123456", "click ConfirmButton", "wait 1", "show"));
			// Becoming a VIP adds 30 emblems to the starting 10.
			Assert.Contains("EmblemText \"40\"", run.Do("click ConfirmButton", "wait 1", "show"));
			Assert.Equal(1, Me(server).m_Vip);
			string vip = run.Do("click PurchaseButton", "wait 1", "show");
			Assert.Contains("VIPButton2 [button]", vip);
			// A VIP's store swaps VIPButton for VIPButton2, which offers only the way to end the
			// subscription.
			Assert.DoesNotContain("VIPButton [button]", vip);
			Assert.Contains("MessageLabel \"Send STOP by SMS to end your VIP subscription.\"", run.Do("click VIPButton2", "wait 1", "show"));
		}
	}
}
