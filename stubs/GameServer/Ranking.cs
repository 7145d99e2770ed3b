// Stand-in for the game's PHP web service: rank posting, league rankings computed from the stored points, and friends' info.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class WebServer
	{
		void RegisterRanking()
		{
			m_Paths["setrankinfo"] = SetRankInfo;
			m_Paths["updaterank2"] = UpdateRank;
			m_Paths["getfriendsinfo"] = r => Friends(r, true);
			m_Paths["getfriendspt7"] = r => Friends(r, false);
		}

		// Players in the ranking, best first: points of the league, then the earlier index.
		List<CPlayer> League(int league)
		{
			return State.m_ByIndex.Values.Where(p => p.m_Ranked).OrderByDescending(p => p.m_Points[league]).ThenBy(p => p.m_Index).ToList();
		}

		// One toprank row as CGNRankingManager reads it: index, nick (AES), font, portrait URL (AES), level, points.
		object[] TopRank(int league)
		{
			string key = Key("rank");
			return League(league).Take((int)State.m_Seed["topRankCount"])
				.Select(p => new object[] { p.m_Index, Encrypt(key, p.m_RankNick), p.m_RankFont, Encrypt(key, p.m_RankPortraitURL), p.Level, p.m_Points[league] }).ToArray();
		}

		// setrankinfo.php: stores the profile the ranking shows (uid, ix, lv, nn, nnfont, pr, prurl, str, agl) and answers every league.
		Dictionary<string, object> SetRankInfo(CRequest r)
		{
			CPlayer p = State.Find(r.S("uid"));
			if (p == null)
				return R(25);
			if (r.Has("nn"))
			{
				p.m_RankNick = Decrypt(Key("rank"), r.S("nn"));
				p.m_RankFont = r.S("nnfont") ?? "";
				p.m_RankPortraitURL = Decrypt(Key("rank"), r.S("prurl"));
			}
			p.m_Ranked = true;
			int[] leagues = { 0, 1, 2, 3 };
			return R(0, "toprank", leagues.Select(TopRank).ToArray(), "PT7", p.m_Points, "total", leagues.Select(l => League(l).IndexOf(p) + 1).ToArray());
		}

		// updaterank2.php: adds the game's score (ascore, AES) to the league's points (never below 0) and answers that league.
		Dictionary<string, object> UpdateRank(CRequest r)
		{
			CPlayer p = State.Find(r.S("uid"));
			int league = r.I("std");
			if (p == null || league < 0 || league > 3 || !int.TryParse(Decrypt(Key("rank"), r.S("ascore")), out int score))
				return R(p == null ? 25 : 7);
			p.m_Points[league] = Math.Max(0, p.m_Points[league] + score);
			p.m_Ranked = true;
			return R(0, "toprank", TopRank(league), "PT7", p.m_Points[league], "total", League(league).IndexOf(p) + 1);
		}

		// getfriendsinfo.php / getfriendspt7.php: one entry (all strings) per listed friend who plays; PT70..PT73 are the league points.
		Dictionary<string, object> Friends(CRequest r, bool info)
		{
			string key = Key("rank");
			object[] list = (r.S("list") ?? "").Split(',').Select(uid => State.Find(uid)).Where(p => p != null).Select(p =>
			{
				Dictionary<string, object> one = new Dictionary<string, object> { ["IX"] = p.m_Index.ToString() };
				for (int l = 0; l < 4; l++)
					one["PT7" + l] = p.m_Points[l].ToString();
				if (info)
				{
					one["UID"] = p.m_UID;
					one["LV"] = p.Level.ToString();
					one["NN"] = Encrypt(key, p.m_RankNick);
					one["NNFont"] = p.m_RankFont;
					one["PR"] = p.m_Portrait.ToString();
					one["PRURL"] = Encrypt(key, p.m_RankPortraitURL);
					one["STR"] = p.m_Power.ToString();
					one["AGL"] = p.m_Agility.ToString();
				}
				return one;
			}).ToArray();
			return R(0, "info", list);
		}
	}
}
