// Stand-in for the game's PHP web service: notices, global and personal mail, invites, gifts, likes, message blocking and friend matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class WebServer
	{
		void RegisterSocial()
		{
			Add("getmsglist", GetMsgList);
			m_Paths["getmsglistonly"] = GetMsgListOnly;
			Add("checkglobalmemo", r => R(MemoState(r, out _)));
			Add("confirmglobalmemo", ConfirmGlobalMemo);
			Add("invitegame", InviteGame);
			Add("sendgift", SendGift);
			Add("like", Like);
			Add("isblockmsg", r => R(0, "isblock", State.Find(r.S("friendID"))?.m_BlockMsg ?? 0));
			Add("setblockmsg", r => { r.m_Player.m_BlockMsg = r.I("block") != 0 ? 1 : 0; return R(0); });
			Add("sendmessage", SendMessage);
			Add("friend_creategame", r => { State.m_FriendMatches[r.S("inviteID") ?? ""] = new[] { r.S("masterIP"), r.S("inviteKey"), r.m_Player.m_UID }; return R(0); });
			Add("friend_getgame", r => State.m_FriendMatches.TryGetValue(r.m_Player.m_UID, out string[] m) ? R(0, "masterIP", m[0], "inviteKey", m[1]) : R(-2));
			Add("friend_delgame", FriendDelGame);
		}

		// The notices, the global memos this player has not confirmed yet, and the personal mail, which is handed over once.
		Dictionary<string, object> Messages(CPlayer p)
		{
			object[] memos = State.m_Seed["globalMemos"].AsArray().Where(m => p == null || !p.m_Memos.Contains((int)m["MID"]))
				.Select(m => new Dictionary<string, object> { ["MID"] = m["MID"], ["CT"] = m["CT"], ["TYPE"] = m["TYPE"], ["URL1"] = m["URL1"], ["URL2"] = m["URL2"], ["EXMSG"] = m["EXMSG"] }).ToArray();
			object[] mails = p == null ? new object[0] : p.m_Mails.Select(m => new object[] { m.m_ID, Unix(m.m_Time), m.m_Sender, Enc(m.m_Nick), m.m_Font, m.m_Message, m.m_URL1, m.m_URL2, m.m_Custom }).ToArray();
			p?.m_Mails.Clear();
			return R(0, "notice", State.m_Seed["notices"], "gloablmemo", memos, "memolist", mails);
		}

		Dictionary<string, object> GetMsgList(CRequest r)
		{
			CPlayer p = r.m_Player;
			JsonNode seed = State.m_Seed;
			int timeBonus = TimeBonus(p, r.m_Now) ? 1 : 0;
			return With(Messages(p), "bntBonus", timeBonus, "server", State.m_Servers, "emblems", p.m_Emblem, "gold", p.m_Gold, "FTG", p.m_Fatigue, "LT", Unix(p.m_LastGame),
				"RT", Unix(p.m_RidiculeLock), "ItemPrice", seed["itemPrice"], "GameFactors", seed["gameFactors"], "LeagueSetting", seed["leagueSetting"]);
		}

		// getmsglistonly.php (the ClientStore back-end, no session): the same lists, AES-encrypted as "encData".
		Dictionary<string, object> GetMsgListOnly(CRequest r)
		{
			int check = Check(r, false);
			if (check != 0)
				return R(check);
			Dictionary<string, object> lists = Messages(long.TryParse(r.S("userID"), out long index) ? State.Find(index) : null);
			lists.Remove("result");
			return R(0, "encData", Enc(JsonSerializer.Serialize(lists, s_JsonOptions)));
		}

		// Global memo states: 0 not confirmed yet, 1 already confirmed by this player, 2 unknown memo.
		int MemoState(CRequest r, out JsonNode memo)
		{
			int mid = r.I("memoID");
			memo = State.m_Seed["globalMemos"].AsArray().FirstOrDefault(m => (int)m["MID"] == mid);
			return memo == null ? 2 : r.m_Player.m_Memos.Contains(mid) ? 1 : 0;
		}

		Dictionary<string, object> ConfirmGlobalMemo(CRequest r)
		{
			int state = MemoState(r, out JsonNode memo);
			if (state != 0)
				return R(state);
			r.m_Player.m_Memos.Add((int)memo["MID"]);
			return Reward(r.m_Player, memo);
		}

		// Invites and gifts to one friend are refused with 1 and the earlier date until the seed's "days" have passed.
		bool SentRecently(Dictionary<string, DateTime> sent, string id, JsonNode rule, DateTime now, out Dictionary<string, object> refusal)
		{
			refusal = sent.TryGetValue(id, out DateTime t) && now < t.AddDays((double)rule["days"]) ? R(1, "Time", Unix(t)) : null;
			return refusal != null;
		}

		// invitegame.php: -2 when the friend already plays; otherwise pays the inviter and counts invites and friends who joined.
		Dictionary<string, object> InviteGame(CRequest r)
		{
			CPlayer p = r.m_Player;
			string id = r.S("inviteID") ?? "";
			JsonNode rule = State.m_Seed["invite"];
			if (id.Length == 0)
				return R(7);
			if (State.Find(id) != null)
				return R(-2);
			if (SentRecently(p.m_Invites, id, rule, r.m_Now, out var refusal))
				return refusal;
			p.m_Invites[id] = r.m_Now;
			p.m_Gold += (int)rule["gold"];
			return R(0, "GD", p.m_Gold, "IVC", p.m_Invites.Count, "IVJ", Joined(p));
		}

		// sendgift.php: pays the sender, and the friend (a player of this run) gets gold and a mail saying so.
		Dictionary<string, object> SendGift(CRequest r)
		{
			CPlayer p = r.m_Player, friend = State.Find(r.S("giftUserID"));
			JsonNode rule = State.m_Seed["gift"];
			if (friend == null)
				return R(25);
			if (SentRecently(p.m_Gifts, friend.m_UID, rule, r.m_Now, out var refusal))
				return refusal;
			p.m_Gifts[friend.m_UID] = r.m_Now;
			p.m_Gold += (int)rule["gold"];
			friend.m_Gold += (int)rule["receiverGold"];
			friend.m_Mails.Add(Mail(p, p.m_Nick, p.m_NickFont, "giftmsg," + (int)rule["receiverGold"], "", "", string.Format((string)rule["message"], p.m_Nick, (int)rule["receiverGold"]), r.m_Now));
			return R(0, "GD", p.m_Gold, "Time", Unix(r.m_Now));
		}

		CMail Mail(CPlayer sender, string nick, string font, string message, string url1, string url2, string custom, DateTime now)
		{
			return new CMail { m_ID = State.m_NextMail++, m_Sender = sender.m_Index, m_Time = now, m_Nick = nick ?? "", m_Font = font ?? "", m_Message = message ?? "",
				m_URL1 = url1 ?? "", m_URL2 = url2 ?? "", m_Custom = custom ?? "" };
		}

		Dictionary<string, object> Like(CRequest r)
		{
			CPlayer p = r.m_Player;
			if (p.m_Liked != 0)
				return R(1);
			p.m_Liked = 1;
			p.m_Gold += (int)State.m_Seed["likeGold"];
			return R(0, "GD", p.m_Gold);
		}

		// sendmessage.php (CGNRankingManager.SendUserMessage): a mail to each listed friend who does not block messages.
		Dictionary<string, object> SendMessage(CRequest r)
		{
			CPlayer p = r.m_Player;
			string nick = Decrypt(Key("rank"), r.S("nn"));
			foreach (CPlayer friend in (r.S("flist") ?? "").Split(',').Select(State.Find).Where(f => f != null && f.m_BlockMsg == 0))
				friend.m_Mails.Add(Mail(p, nick, r.S("nnfont"), r.S("msg"), r.S("url1"), r.S("url2"), "", r.m_Now));
			return R(0);
		}

		Dictionary<string, object> FriendDelGame(CRequest r)
		{
			string uid = r.m_Player.m_UID;
			foreach (string key in State.m_FriendMatches.Where(m => m.Key == uid || m.Value[2] == uid).Select(m => m.Key).ToList())
				State.m_FriendMatches.Remove(key);
			return R(0);
		}
	}
}
