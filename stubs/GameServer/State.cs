// Stand-in for the game's PHP web service: each player's state and the run's shared state, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class CPlayer
	{
		public long m_Index, m_Session;
		public string m_UID;
		public int m_Sex, m_BackNumber, m_Portrait, m_Emblem, m_Gold, m_Exp, m_Power = 1, m_Agility = 1, m_AddStat;
		public int m_Fatigue, m_GameCounter, m_NumCharges, m_SerialCount, m_Vip, m_SubscribedEmblems, m_PaymentBonus, m_Liked, m_BlockMsg;
		public int m_EXPBoostCount, m_EXPBoostValue = 100, m_RankBoostCount, m_RankBoostValue = 100;
		public bool m_ShowSerial, m_Ranked;
		public string m_Nick = "", m_NickFont = "", m_PortraitURL = "", m_Ridicule = "", m_CustomNick = "";
		public string m_RankNick = "", m_RankFont = "", m_RankPortraitURL = "";
		public DateTime m_LastGame, m_FirstEnter, m_LastEnter, m_LastTimeBonus, m_RidiculeLock, m_LastDailyCharge, m_EXPBoostTime, m_RankBoostTime;
		public int[][] m_Standings = { new int[8], new int[8], new int[8], new int[8] };
		public int[] m_Equips = new int[5], m_OneTime = new int[4], m_Skills = new int[3], m_Points = new int[4];
		public Dictionary<int, DateTime> m_Items = new Dictionary<int, DateTime>();
		public Dictionary<string, int[]> m_Achievements = new Dictionary<string, int[]>();
		public Dictionary<string, DateTime> m_Invites = new Dictionary<string, DateTime>(), m_Gifts = new Dictionary<string, DateTime>();
		public HashSet<string> m_Coupons = new HashSet<string>(), m_Orders = new HashSet<string>();
		public HashSet<int> m_Memos = new HashSet<int>();
		public List<CMail> m_Mails = new List<CMail>();
		public Dictionary<int, CBet> m_Bets = new Dictionary<int, CBet>();
		public Random m_Random;

		// The game's own curve (CGNSaveData.GetLevelFromEXP): level L needs 500(L-1) + 50(L-1)(L-2) EXP, capped at 39.
		public int Level { get { int l = (int)((-700 + Math.Sqrt(700.0 * 700.0 + 400.0 * (800 + 2.0 * m_Exp))) / 200); return Math.Clamp(l, 1, 39); } }
		public bool Owns(int id, DateTime now) { return m_Items.TryGetValue(id, out DateTime e) && e > now; }
		public int[] OwnedItems(DateTime now) { int[] a = m_Items.Where(i => i.Value > now).Select(i => i.Key).OrderBy(i => i).ToArray(); return a.Length > 0 ? a : null; }
	}

	public sealed class CMail
	{
		public long m_ID, m_Sender;
		public DateTime m_Time;
		public string m_Nick, m_Font, m_Message, m_URL1, m_URL2, m_Custom;
	}

	public sealed class CBet
	{
		public int[] m_Bets;
		public bool m_Rewarded;
	}

	public sealed class CToto
	{
		public int m_ID, m_Group, m_MaxBet, m_Result;
		public string m_Title, m_Detail;
		public string[] m_Items;
		public int[] m_Values;
		public DateTime m_Start, m_Due;
		// -1 cancelled (state 4), otherwise open (1) until the due time, then result (3).
		public int State(DateTime now) { return now < m_Due ? 1 : m_Result < 0 ? 4 : 3; }
		public int Result(DateTime now) { return now < m_Due ? 0 : m_Result; }
	}

	public sealed class CServerState
	{
		public readonly JsonNode m_Seed;
		public readonly Dictionary<string, CPlayer> m_ByUID = new Dictionary<string, CPlayer>();
		public readonly Dictionary<long, CPlayer> m_ByIndex = new Dictionary<long, CPlayer>();
		public readonly List<CToto> m_Totos = new List<CToto>();
		public readonly Dictionary<string, string[]> m_FriendMatches = new Dictionary<string, string[]>();
		public readonly List<string> m_Servers;
		public readonly List<string[]> m_Inquiries = new List<string[]>();
		public readonly Dictionary<string, string> m_Backups = new Dictionary<string, string>();
		public readonly int[] m_LotteryInit, m_LotteryRemain;
		public long m_NextIndex, m_NextSession, m_NextMail;

		public CServerState(JsonNode seed, DateTime now)
		{
			m_Seed = seed;
			m_NextIndex = (long)seed["firstIndex"];
			m_NextSession = (long)seed["firstSession"];
			// Personal mail ids follow the global memos' MIDs: the game keeps only the first mail of an id (CLHSMail.AddMail).
			m_NextMail = seed["globalMemos"].AsArray().Select(m => (long)m["MID"]).DefaultIfEmpty().Max() + 1;
			m_Servers = seed["servers"].AsArray().Select(s => (string)s).ToList();
			m_LotteryInit = Ints(seed["lottery"]["stock"]);
			m_LotteryRemain = (int[])m_LotteryInit.Clone();
			foreach (JsonNode f in seed["players"].AsArray())
			{
				CPlayer p = Create((string)f["uid"], now);
				p.m_Nick = p.m_RankNick = (string)f["nick"];
				p.m_Sex = (int)f["sex"];
				p.m_BackNumber = (int)f["backNumber"];
				p.m_Exp = (int)f["exp"];
				p.m_Power = (int)f["power"];
				p.m_Agility = (int)f["agility"];
				p.m_Portrait = (int)f["portrait"];
				p.m_BlockMsg = (int)f["blockMsg"];
				p.m_Points = Ints(f["points"]);
				p.m_Ranked = true;
			}
			foreach (JsonNode g in seed["betting"].AsArray())
				foreach (JsonNode t in g["totos"].AsArray())
					m_Totos.Add(new CToto { m_ID = (int)t["id"], m_Group = (int)g["id"], m_Title = (string)t["title"], m_Detail = (string)t["detail"],
						m_Items = t["items"].AsArray().Select(s => (string)s).ToArray(), m_Values = Ints(t["values"]), m_MaxBet = (int)t["maxBet"],
						m_Result = (int)t["result"], m_Start = now.AddDays(-1), m_Due = now.AddDays((double)t["dueDays"]) });
		}

		public static int[] Ints(JsonNode n) { return n.AsArray().Select(v => (int)v).ToArray(); }

		public CPlayer Find(string uid) { return uid != null && m_ByUID.TryGetValue(uid, out CPlayer p) ? p : null; }
		public CPlayer Find(long index) { return m_ByIndex.TryGetValue(index, out CPlayer p) ? p : null; }

		public CPlayer Create(string uid, DateTime now)
		{
			JsonNode n = m_Seed["newPlayer"];
			CPlayer p = new CPlayer { m_UID = uid, m_Index = m_NextIndex++, m_Gold = (int)n["gold"], m_Emblem = (int)n["emblem"], m_Exp = (int)n["exp"],
				m_Equips = Ints(n["equips"]), m_OneTime = Ints(n["oneTimeItems"]), m_Skills = Ints(n["skills"]), m_PaymentBonus = (int)n["paymentBonus"], m_LastGame = now };
			foreach (int id in Ints(n["items"]))
				p.m_Items[id] = DateTime.MaxValue;
			p.m_Random = new Random((int)m_Seed["randomSeed"] + (int)p.m_Index);
			m_ByUID[uid] = p;
			m_ByIndex[p.m_Index] = p;
			return p;
		}

		public void ChangeUID(CPlayer p, string uid)
		{
			m_ByUID.Remove(p.m_UID);
			p.m_UID = uid;
			m_ByUID[uid] = p;
		}
	}
}
