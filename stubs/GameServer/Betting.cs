// Stand-in for the game's PHP web service: betting ("toto") groups, bets with emblems and the payout of settled bets.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class WebServer
	{
		void RegisterBetting()
		{
			Add("gettotogroup", r => R(0, "totoGroup", State.m_Seed["betting"].AsArray()
				.Select(g => new object[] { (int)g["id"], (string)g["title"], State.m_Totos.Count(t => t.m_Group == (int)g["id"]) }).ToArray()));
			Add("gettotolist", GetTotoList);
			Add("bettingtoto", BettingToto);
			Add("adjusttoto", AdjustToto);
		}

		CToto Toto(CRequest r) { int id = r.I("TID"); return State.m_Totos.FirstOrDefault(t => t.m_ID == id); }

		// gettotolist.php: per toto [id, group, title, detail, max bet, start, due, item count, items, pool per item, pool, state, result],
		// and the player's own [id, bets per item, total bet, rewarded].
		Dictionary<string, object> GetTotoList(CRequest r)
		{
			int group = r.I("GID");
			List<CToto> totos = State.m_Totos.Where(t => t.m_Group == group).ToList();
			return R(0, "totoInfo", totos.Select(t => new object[] { t.m_ID, t.m_Group, t.m_Title, t.m_Detail, t.m_MaxBet, Unix(t.m_Start), Unix(t.m_Due),
					t.m_Items.Length, t.m_Items, t.m_Values, t.m_Values.Sum(), t.State(r.m_Now), t.Result(r.m_Now) }).ToArray(),
				"myTotoList", totos.Where(t => r.m_Player.m_Bets.ContainsKey(t.m_ID)).Select(t =>
				{
					CBet bet = r.m_Player.m_Bets[t.m_ID];
					return new object[] { t.m_ID, bet.m_Bets, bet.m_Bets.Sum(), bet.m_Rewarded ? 1 : 0 };
				}).ToArray());
		}

		// bettingtoto.php: EB emblems on item BetNum (1-based) of an open toto, up to its max bet per player; 2 closed, 3 bad bet, 24 too few emblems.
		Dictionary<string, object> BettingToto(CRequest r)
		{
			CPlayer p = r.m_Player;
			CToto toto = Toto(r);
			int item = r.I("BetNum"), emblems = r.I("EB");
			if (toto == null || toto.State(r.m_Now) != 1)
				return R(2);
			if (!p.m_Bets.TryGetValue(toto.m_ID, out CBet bet))
				bet = new CBet { m_Bets = new int[toto.m_Items.Length] };
			if (item < 1 || item > toto.m_Items.Length || emblems <= 0 || (toto.m_MaxBet > 0 && bet.m_Bets.Sum() + emblems > toto.m_MaxBet))
				return R(3);
			if (p.m_Emblem < emblems)
				return R(24);
			p.m_Emblem -= emblems;
			bet.m_Bets[item - 1] += emblems;
			toto.m_Values[item - 1] += emblems;
			p.m_Bets[toto.m_ID] = bet;
			return R(0, "EB", p.m_Emblem, "totoData", new object[] { p.m_Index, toto.m_ID, bet.m_Bets.Sum(), bet.m_Bets, item, 0 });
		}

		// adjusttoto.php: once settled, the winning item's stake takes its share of the whole pool; a cancelled toto gives the stakes back.
		Dictionary<string, object> AdjustToto(CRequest r)
		{
			CPlayer p = r.m_Player;
			CToto toto = Toto(r);
			if (toto == null || toto.State(r.m_Now) < 3 || !p.m_Bets.TryGetValue(toto.m_ID, out CBet bet) || bet.m_Rewarded)
				return R(1);
			int result = toto.Result(r.m_Now), pay = result < 0 ? bet.m_Bets.Sum() : 0;
			if (result > 0 && result <= bet.m_Bets.Length && bet.m_Bets[result - 1] > 0)
				pay = (int)((long)bet.m_Bets[result - 1] * toto.m_Values.Sum() / toto.m_Values[result - 1]);
			bet.m_Rewarded = true;
			p.m_Emblem += pay;
			return R(0, "EB", p.m_Emblem, "totoResult", result);
		}
	}
}
