// Stand-in for the game's PHP web service: profile, shop, exchange, lottery, boosts, coupons, achievements and purchase approval.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class WebServer
	{
		static readonly int[] s_DurationDays = { 7, 30, 90, 365, -1 };
		// The game's own draw (CGNTeamManager_ClientStore.ProcessSkillLottery): five numbers are drawn, matches with these
		// picks choose the prize (1 gold pack, 2 potion, 3 EXP-up, 4 rank-up, 5 item-up skill), each won with this chance in %.
		static readonly int[] s_LotteryPicks = { 1, 3, 5, 7, 9 }, s_LotteryChances = { 0, 50, 20, 25, 50, 100 };
		const int c_LotteryGoldPack = 100, c_MaxSkillLevel = 12;

		void RegisterStore()
		{
			m_Paths["basicinfo4"] = BasicInfo;
			m_Paths["changeuserid"] = ChangeUserID;
			Add("checkuserdata", r => { State.m_Backups[r.S("userID")] = r.S("encData"); return R(0); });
			Add("initsetting", InitSetting);
			Add("resetsex", r => { r.m_Player.m_Sex = 0; return R(0); });
			Add("changebacknumber", ChangeBackNumber);
			Add("applyupgrade2", ApplyUpgrade);
			Add("resetupgrade2", ResetUpgrade);
			Add("changemyequip", ChangeMyEquip);
			Add("buyitem2", BuyItem);
			Add("buyonetimeitem", BuyOneTimeItem);
			Add("updateachieve", UpdateAchieve);
			Add("rewardachieve", RewardAchieve);
			Add("updateprofile", UpdateProfile);
			Add("cashapproval", CashApproval);
			Add("checkcoupon", r => R(CouponState(r, out _)));
			Add("applycoupon", ApplyCoupon);
			Add("goldexchange", GoldExchange);
			Add("skilllottery", SkillLottery);
			Add("getskilllotteryinfo", r => R(0, "init", State.m_LotteryInit, "remain", State.m_LotteryRemain, "ratio", LotteryRatios(r.m_Now)));
			Add("paymentbonuscancel", r => { r.m_Player.m_PaymentBonus = 0; return R(0); });
			Add("setridiculemsg2", SetRidicule);
			Add("setcustomnickname", SetCustomNickname);
			Add("setinquiry", r => { State.m_Inquiries.Add(new[] { r.m_Player.m_UID, Dec(r.S("nn")), r.S("title"), r.S("email"), r.S("inquiry") }); return R(0); });
			Add("buyspecialboost", BuySpecialBoost);
			Add("buyhot7", BuyHot7);
			Add("saudisubscribe", SaudiSubscribe);
		}

		Dictionary<string, object> BasicInfo(CRequest r)
		{
			int check = Check(r, false);
			string uid = r.S("userID");
			if (check != 0 || string.IsNullOrEmpty(uid))
				return R(check != 0 ? check : 25);
			if (State.m_Seed["blocked"].AsArray().Any(b => (string)b == uid))
				return R(1);
			CPlayer p = State.Find(uid) ?? State.Create(uid, r.m_Now);
			p.m_Session = State.m_NextSession++;
			// Serial login as the game counts it (CGNTeamManager_ClientStore.ProcessAfterCheckSaveData): the first enter of a
			// day continues the run from yesterday or restarts it, and pays that day's gold.
			p.m_ShowSerial = p.m_LastEnter.Date != r.m_Now.Date;
			if (p.m_ShowSerial)
			{
				int[] golds = SeedInts("serialEnterGolds");
				p.m_SerialCount = p.m_SerialCount < 1 || p.m_SerialCount >= golds.Length || p.m_LastEnter.Date.AddDays(1) != r.m_Now.Date ? 1 : p.m_SerialCount + 1;
				p.m_Gold += golds[p.m_SerialCount - 1];
			}
			if (p.m_FirstEnter == default)
				p.m_FirstEnter = r.m_Now;
			p.m_LastEnter = r.m_Now;
			int daily = DailyBonus(p, r.m_Now), time = TimeBonus(p, r.m_Now) ? 1 : 0;
			object[] user = {
				new Dictionary<string, object> { ["value"] = p.m_Index }, new Dictionary<string, object> { ["value"] = p.m_Session }, p.m_UID,
				new[] { p.m_Sex, p.m_BackNumber }, Unix(p.m_LastGame), Enc(p.m_Nick), p.m_NickFont, p.m_Portrait, Enc(p.m_PortraitURL), 0,
				p.m_Emblem, p.m_Gold, p.m_Exp, 0, 0, p.Level, new[] { p.m_Power, p.m_Agility, p.m_AddStat },
				p.m_Standings[0], p.m_Standings[1], p.m_Standings[2], p.m_Standings[3], p.m_Equips, p.m_OneTime, p.m_Liked, Enc(p.m_Ridicule),
				Returning(p, r.m_Now) ? p.m_PaymentBonus : 0, daily, 0, 0, p.m_BlockMsg, p.m_Invites.Count, Joined(p), p.m_GameCounter, time,
				p.m_CustomNick.Length > 0 ? Enc(p.m_CustomNick) : "", p.m_EXPBoostCount, p.m_EXPBoostValue, Unix(p.m_EXPBoostTime),
				p.m_RankBoostCount, p.m_RankBoostValue, Unix(p.m_RankBoostTime), p.m_Fatigue, Unix(p.m_RidiculeLock), p.m_NumCharges,
				Unix(p.m_LastDailyCharge), p.m_SerialCount, Unix(p.m_LastEnter), p.m_ShowSerial ? 1 : 0, p.m_Vip, p.m_SubscribedEmblems };
			JsonNode seed = State.m_Seed;
			return R(0, "userData", user, "Invens", p.OwnedItems(r.m_Now), "Achieve", p.m_Achievements.Select(a => new object[] { a.Key, a.Value }).ToArray(),
				"server", State.m_Servers, "Skill", p.m_Skills, "ItemPrice", seed["itemPrice"], "GameFactors", seed["gameFactors"],
				"LeagueSetting", seed["leagueSetting"], "UpdateURL", seed["updateURL"], "SerialEnterSetting", seed["serialEnterGolds"], "BasicBill", seed["basicBill"]);
		}

		int Joined(CPlayer p) { return p.m_Invites.Keys.Count(u => State.Find(u) != null); }

		// The bonuses go to a returning player (first login on an earlier day): the seed's "dailyBonus" with the first login of a
		// day (1; 2 for a VIP, paid its "vipGold" too), the seed's "timeBonus" once in each hour of the game's clock it names,
		// and the payment bonus offer (emblem100bonus) until the player buys something or declines it.
		static bool Returning(CPlayer p, DateTime now) { return p.m_FirstEnter.Date < now.Date; }

		int DailyBonus(CPlayer p, DateTime now)
		{
			JsonNode rule = State.m_Seed["dailyBonus"];
			if (!p.m_ShowSerial || !Returning(p, now))
				return 0;
			Reward(p, rule);
			if (p.m_Vip == 0)
				return 1;
			p.m_Gold += (int)rule["vipGold"];
			return 2;
		}

		bool TimeBonus(CPlayer p, DateTime now)
		{
			JsonNode rule = State.m_Seed["timeBonus"];
			bool paid = p.m_LastTimeBonus.Date == now.Date && p.m_LastTimeBonus.Hour == now.Hour;
			if (!Returning(p, now) || paid || !rule["hours"].AsArray().Any(h => (int)h == GameTime(now).Hour))
				return false;
			p.m_LastTimeBonus = now;
			Reward(p, rule);
			return true;
		}

		// changeuserid.php moves the old id's player to the new id; 1 when the new id already has one (the game takes both as done).
		Dictionary<string, object> ChangeUserID(CRequest r)
		{
			int check = Check(r, false);
			string newID = r.S("newID");
			if (check != 0 || string.IsNullOrEmpty(newID))
				return R(check != 0 ? check : 7);
			if (State.Find(newID) != null)
				return R(1);
			CPlayer p = State.Find(r.S("userID"));
			if (p != null)
				State.ChangeUID(p, newID);
			return R(0);
		}

		Dictionary<string, object> InitSetting(CRequest r)
		{
			int sex = r.I("sex"), back = r.I("backNum");
			if (r.m_Player.m_Sex != 0 || sex < 1 || sex > 2 || back < 0 || back > 99)
				return R(18);
			r.m_Player.m_Sex = sex;
			r.m_Player.m_BackNumber = back;
			return R(0);
		}

		Dictionary<string, object> ChangeBackNumber(CRequest r)
		{
			CPlayer p = r.m_Player;
			int back = r.I("backNum"), cost = (int)State.m_Seed["backNumberGold"];
			if (back < 0 || back > 99)
				return R(20);
			if (p.m_Gold < cost)
				return R(6);
			p.m_Gold -= cost;
			p.m_BackNumber = back;
			return R(0, "gold", p.m_Gold, "backNumber", p.m_BackNumber);
		}

		// The game's stat rule (CGNTeamManager_ClientStore.ApplyUpgrade): points used within level-1 plus added points, power and agility within 20.
		Dictionary<string, object> ApplyUpgrade(CRequest r)
		{
			CPlayer p = r.m_Player;
			int power = r.I("power"), agility = r.I("agility");
			if (power < 1 || agility < 1 || Math.Abs(power - agility) > 20)
				return R(11);
			if (power - 1 + agility - 1 > p.Level - 1 + p.m_AddStat)
				return R(10);
			p.m_Power = power;
			p.m_Agility = agility;
			return R(0, "powerLevel", power, "agilityLevel", agility);
		}

		Dictionary<string, object> ResetUpgrade(CRequest r)
		{
			CPlayer p = r.m_Player;
			int cost = (int)State.m_Seed["resetUpgradeGold"];
			if (p.m_Gold < cost)
				return R(6);
			p.m_Gold -= cost;
			p.m_Power = p.m_Agility = 1;
			return R(0, "gold", p.m_Gold, "powerLevel", 1, "agilityLevel", 1);
		}

		Dictionary<string, object> ChangeMyEquip(CRequest r)
		{
			string[] names = { "bodyItem", "headItem", "hairItem", "glovesItem", "shoseItem" };
			int[] equips = names.Select(r.I).ToArray();
			if (equips.Any(e => (e >> 16) != 0 && !r.m_Player.Owns(e >> 16, r.m_Now)))
				return R(9);
			r.m_Player.m_Equips = equips;
			return R(0);
		}

		(int gold, int emblem) Price(int id, int durType)
		{
			if (s_PriceLookup != null)
				return s_PriceLookup(id, durType);
			JsonNode n = State.m_Seed["prices"][id.ToString()];
			return n == null ? (-1, -1) : ((int)n["gold"][durType], (int)n["emblem"][durType]);
		}

		// buyitem2.php: costume items for a duration; the discount offer (three items, unlimited) costs 70%.
		Dictionary<string, object> BuyItem(CRequest r)
		{
			CPlayer p = r.m_Player;
			int dur = r.I("durType"), gold = 0, emblem = 0;
			int[] ids = (r.S("itemList") ?? "").Split(',').Select(s => int.TryParse(s, out int v) ? v : 0).Where(v => v != 0).ToArray();
			if (dur < 0 || dur >= s_DurationDays.Length)
				return R(5);
			if (ids.Length == 0)
				return R(3);
			foreach (int id in ids)
			{
				(int g, int e) = id < 30000 ? Price(id, dur) : (-1, -1);
				if (g < 0 || e < 0)
					return R(3);
				if (p.Owns(id, r.m_Now))
					return R(4);
				gold += g;
				emblem += e;
			}
			if (r.I("discount") != 0)
			{
				gold = gold * 7 / 10;
				emblem = emblem * 7 / 10;
			}
			if (p.m_Emblem < emblem)
				return R(24);
			if (p.m_Gold < gold)
				return R(6);
			p.m_Emblem -= emblem;
			p.m_Gold -= gold;
			foreach (int id in ids)
				p.m_Items[id] = s_DurationDays[dur] < 0 ? DateTime.MaxValue : r.m_Now.AddDays(s_DurationDays[dur]);
			return R(0, "emblem", p.m_Emblem, "gold", p.m_Gold);
		}

		// buyonetimeitem.php: potions 30000-30003 at ItemPrice[0] each; bulk 90%/80% at 3/10 (the game's ClientStore rule),
		// the discount offer 80%/70%/50% for 1/3/10 sets (CGNCharUI.UpdatePotionDiscountUICosts).
		Dictionary<string, object> BuyOneTimeItem(CRequest r)
		{
			CPlayer p = r.m_Player;
			int[] counts = new int[4];
			int num = 0;
			for (int k = 1; k <= 4; k++)
			{
				int id = r.I("itemID" + k), n = r.I("itemNum" + k);
				if (n <= 0)
					continue;
				if (id < 30000 || id > 30003)
					return R(3);
				counts[id - 30000] += n;
				num = Math.Max(num, n);
			}
			if (num == 0)
				return R(3);
			int cost = counts.Sum() * SeedInts("itemPrice")[0];
			cost = r.I("discount") != 0 ? cost * (num >= 10 ? 5 : num >= 3 ? 7 : 8) / 10 : cost * (num >= 10 ? 8 : num >= 3 ? 9 : 10) / 10;
			if (p.m_Gold < cost)
				return R(6);
			p.m_Gold -= cost;
			for (int i = 0; i < 4; i++)
				p.m_OneTime[i] += counts[i];
			return R(0, "gold", p.m_Gold);
		}

		Dictionary<string, object> UpdateAchieve(CRequest r)
		{
			int[] data = (r.S("data") ?? "").Split(',').Select(s => int.TryParse(s, out int v) ? v : -1).ToArray();
			string name = r.S("name");
			if (string.IsNullOrEmpty(name) || data.Length != 5 || data.Any(v => v < 0))
				return R(7);
			r.m_Player.m_Achievements[name] = data;
			return R(0);
		}

		// rewardachieve.php: pays the reward the seed names once for the awards the stored data still holds (index 2).
		Dictionary<string, object> RewardAchieve(CRequest r)
		{
			JsonNode def = State.m_Seed["achievements"][r.S("name") ?? ""];
			if (def == null || !r.m_Player.m_Achievements.TryGetValue(r.S("name"), out int[] data))
				return R(3);
			if (data[2] <= 0)
				return R(1);
			data[2] = 0;
			return Reward(r.m_Player, def);
		}

		Dictionary<string, object> Reward(CPlayer p, JsonNode def)
		{
			int gold = def["gold"] != null ? (int)def["gold"] : 0, emblem = def["emblem"] != null ? (int)def["emblem"] : 0;
			int[] items = def["items"] != null ? CServerState.Ints(def["items"]) : new int[0];
			int[] one = def["oneTimeItems"] != null ? CServerState.Ints(def["oneTimeItems"]) : new int[4];
			p.m_Gold += gold;
			p.m_Emblem += emblem;
			foreach (int id in items.Where(id => id > 0))
				p.m_Items[id] = DateTime.MaxValue;
			for (int i = 0; i < 4; i++)
				p.m_OneTime[i] += one[i];
			return R(0, "AGP", new[] { gold, emblem }, "AIT", items.Length > 0 ? items : new[] { 0 }, "AOT", one);
		}

		Dictionary<string, object> UpdateProfile(CRequest r)
		{
			CPlayer p = r.m_Player;
			p.m_Nick = Dec(r.S("nick"));
			p.m_NickFont = r.S("font") ?? "";
			p.m_Portrait = r.I("port");
			p.m_PortraitURL = Dec(r.S("prurl"));
			return R(0, "EB", p.m_Emblem, "GD", p.m_Gold);
		}

		// cashapproval.php: -100 (invalid receipt) unless s_ApproveReceipts; then the receipt's productId pays the seed's
		// [emblems, gold] and its orderId counts once (1 = already done).
		Dictionary<string, object> CashApproval(CRequest r)
		{
			if (!s_ApproveReceipts)
				return R(-100);
			CPlayer p = r.m_Player;
			JsonNode receipt, product;
			try
			{
				receipt = JsonNode.Parse(r.S("respondata") ?? "");
				product = State.m_Seed["products"][(string)receipt["productId"] ?? ""];
			}
			catch (Exception) { return R(-100); }
			if (product == null)
				return R(-100);
			if (!p.m_Orders.Add((string)receipt["orderId"] ?? r.S("signature") ?? ""))
				return R(1);
			p.m_Emblem += (int)product[0];
			p.m_Gold += (int)product[1];
			p.m_NumCharges++;
			p.m_PaymentBonus = 0;
			return R(0, "Emblem", p.m_Emblem, "GD", p.m_Gold, "skills", p.m_Skills);
		}

		// Coupon codes as CGNCharUI.ProcessCouponFailed reads them: 1 invalid, 2 unusable now (past "until"), 3 used.
		int CouponState(CRequest r, out JsonNode def)
		{
			string code = r.S("coupon") ?? "";
			def = State.m_Seed["coupons"][code];
			if (def == null)
				return 1;
			if (r.m_Player.m_Coupons.Contains(code))
				return 3;
			return def["until"] != null && Unix(r.m_Now) > (long)def["until"] ? 2 : 0;
		}

		Dictionary<string, object> ApplyCoupon(CRequest r)
		{
			int state = CouponState(r, out JsonNode def);
			if (state != 0)
				return R(state);
			r.m_Player.m_Coupons.Add(r.S("coupon"));
			return Reward(r.m_Player, def);
		}

		// goldexchange.php: the offers the game names (CGNCharUI.InitBillingUI): emblems -> gold from the seed's "exchange".
		Dictionary<string, object> GoldExchange(CRequest r)
		{
			CPlayer p = r.m_Player;
			int emblems = r.I("emblems");
			JsonNode gold = State.m_Seed["exchange"][emblems.ToString()];
			if (gold == null)
				return R(7);
			if (p.m_Emblem < emblems)
				return R(24);
			p.m_Emblem -= emblems;
			p.m_Gold += (int)gold;
			return R(0, "EB", p.m_Emblem, "GD", p.m_Gold);
		}

		// The game's clock is UTC+3 (CGNCommon.SetupDateTime): its day picks the daily event (CGNGameSetting.GetCurrentDailyEvent).
		static DateTime GameTime(DateTime now) { return now.AddHours(3); }

		// The game picks the draw table by the hour, the two best tables on the weekend lottery event (ClientStore.GetLotteryRandomIndex).
		int LotteryTable(DateTime now) { now = GameTime(now); return now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday ? now.Hour % 2 + 4 : now.Hour % 5; }

		int[] LotteryRatios(DateTime now)
		{
			int table = LotteryTable(now);
			return State.m_Seed["lottery"]["ratios"].AsArray().Select(t => (int)t[table]).ToArray();
		}

		// skilllottery.php: draws with the player's own Random against the run's stock (-1 = unlimited); 2 when every skill rank is sold out.
		Dictionary<string, object> SkillLottery(CRequest r)
		{
			CPlayer p = r.m_Player;
			JsonNode seed = State.m_Seed["lottery"];
			int num = r.I("lotteryCount");
			int[] remain = State.m_LotteryRemain, price = CServerState.Ints(seed["drawGold"]);
			if (num <= 0)
				return R(7);
			if (remain.Take(3).All(v => v == 0))
				return R(2);
			int cost = num * (num >= 100 ? price[2] : num >= 10 ? price[1] : price[0]);
			if (p.m_Gold < cost)
				return R(6);
			int range = (int)seed["numbers"][LotteryTable(r.m_Now)], gold = 0;
			int[] potions = new int[4];
			List<int> skills = new List<int>();
			for (int i = 0; i < num; i++)
			{
				int matches = Enumerable.Range(0, 5).Count(_ => s_LotteryPicks.Contains(p.m_Random.Next(1, range)));
				int rank = 5 - matches;
				if (matches == 0 || p.m_Random.Next(100) >= s_LotteryChances[matches] || remain[rank] == 0)
					continue;
				if (remain[rank] > 0)
					remain[rank]--;
				if (matches == 1)
					gold += c_LotteryGoldPack;
				else if (matches == 2)
					potions[p.m_Random.Next(4)]++;
				else
				{
					skills.Add(matches - 2);
					p.m_Skills[matches - 3] = Math.Min(c_MaxSkillLevel, p.m_Skills[matches - 3] + 1);
				}
			}
			p.m_Gold += gold - cost;
			for (int i = 0; i < 4; i++)
				p.m_OneTime[i] += potions[i];
			return R(0, "getgold", gold, "getskill", skills.Count > 0 ? skills.ToArray() : null, "getitems", potions, "remain", remain,
				"ratio", LotteryRatios(r.m_Now), "GD", p.m_Gold, "Skill", p.m_Skills, "IT", p.m_OneTime);
		}

		Dictionary<string, object> SetRidicule(CRequest r)
		{
			CPlayer p = r.m_Player;
			if (r.m_Now < p.m_RidiculeLock)
				return R(1, "RT", Unix(p.m_RidiculeLock), "Ridicule", Enc(p.m_Ridicule));
			p.m_Ridicule = Dec(r.S("ridicule"));
			return R(0);
		}

		Dictionary<string, object> SetCustomNickname(CRequest r)
		{
			CPlayer p = r.m_Player;
			if (r.m_Now < p.m_RidiculeLock)
				return R(1, "RT", Unix(p.m_RidiculeLock), "NN", Enc(p.m_Nick));
			p.m_Nick = p.m_CustomNick = Dec(r.S("customnn"));
			p.m_NickFont = r.S("font") ?? "";
			return R(0);
		}

		// buyspecialboost.php: specialID 1 EXP booster, 2 rank booster; tier bindex 1..3 (b = bindex-1) costs ItemPrice[2+b] / [5+b]
		// emblems and gives the shop list's [games, value] (the seed's "boosts"), twice the games on the booster's daily event
		// (Monday EXP, Friday rank: ClientStore.BuySpecialBoost). -10 when not buyable now (CGNShopCountableService.IsBuyable).
		Dictionary<string, object> BuySpecialBoost(CRequest r)
		{
			CPlayer p = r.m_Player;
			int id = r.I("specialID"), b = r.I("bindex") - 1;
			if (id < 1 || id > 2 || b < 0 || b > 2)
				return R(7);
			bool exp = id == 1;
			int count = exp ? p.m_EXPBoostCount : p.m_RankBoostCount, cost = SeedInts("itemPrice")[(exp ? 2 : 5) + b];
			Dictionary<string, object> reply;
			if (count > 0 || (exp ? p.m_EXPBoostTime : p.m_RankBoostTime).Date == GameTime(r.m_Now).Date || (exp && p.Level >= 39))
				reply = R(-10);
			else if (p.m_Emblem < cost)
				return R(24);
			else
			{
				int[] tier = CServerState.Ints(State.m_Seed["boosts"][exp ? "exp" : "rank"][b]);
				if (GameTime(r.m_Now).DayOfWeek == (exp ? DayOfWeek.Monday : DayOfWeek.Friday))
					tier[0] *= 2;
				p.m_Emblem -= cost;
				if (exp)
				{
					p.m_EXPBoostCount = tier[0];
					p.m_EXPBoostValue = tier[1];
					p.m_EXPBoostTime = r.m_Now;
				}
				else
				{
					p.m_RankBoostCount = tier[0];
					p.m_RankBoostValue = tier[1];
					p.m_RankBoostTime = r.m_Now;
				}
				reply = R(0, "EB", p.m_Emblem);
			}
			return With(reply, "XBC", p.m_EXPBoostCount, "XBCV", p.m_EXPBoostValue, "XBCT", Unix(p.m_EXPBoostTime),
				"RBC", p.m_RankBoostCount, "RBCV", p.m_RankBoostValue, "RBCT", Unix(p.m_RankBoostTime));
		}

		// buyhot7.php as the game's ClientStore.BuyHot7: fatigue first recovers a point a 600 s since the last game, then up to
		// num cans (no more than the fatigue) at ItemPrice[1] gold each, 90% from 3, 80% from 10, each taking a point.
		Dictionary<string, object> BuyHot7(CRequest r)
		{
			CPlayer p = r.m_Player;
			if (r.I("num") <= 0)
				return R(7);
			int recovered = Math.Max(0, (int)((r.m_Now - p.m_LastGame).TotalSeconds / 600));
			p.m_Fatigue = Math.Max(0, p.m_Fatigue - recovered);
			p.m_LastGame = p.m_LastGame.AddSeconds(recovered * 600);
			int num = Math.Min(r.I("num"), p.m_Fatigue), cost = num * SeedInts("itemPrice")[1];
			cost = num >= 10 ? cost * 4 / 5 : num >= 3 ? cost * 9 / 10 : cost;
			if (p.m_Gold < cost)
				return R(6);
			p.m_Gold -= cost;
			p.m_Fatigue -= num;
			if (num > 0)
				p.m_LastGame = r.m_Now;
			return R(0, "GD", p.m_Gold, "FTG", p.m_Fatigue, "LT", Unix(p.m_LastGame));
		}

		// saudisubscribe.php: a code from the seed's "vip" list subscribes once (27 already, 1 an unknown code, which the game
		// shows as a failed verification; 26, a subscription being cancelled, the stand-in has none).
		Dictionary<string, object> SaudiSubscribe(CRequest r)
		{
			CPlayer p = r.m_Player;
			JsonNode vip = State.m_Seed["vip"];
			if (p.m_Vip != 0)
				return R(27);
			if (!vip["codes"].AsArray().Any(c => (string)c == r.S("code")))
				return R(1);
			p.m_Vip = 1;
			p.m_SubscribedEmblems = (int)vip["emblems"];
			p.m_Emblem += p.m_SubscribedEmblems;
			return R(0, "EB", p.m_Emblem);
		}
	}
}
