// Stand-in for the game's Photon room server: the game's packets in a room (players, the computer's boss, rounds, total result,
// rematch) with the rules the game shares with its server (CGNStageBase, CGNStageServerCommon, CGNTeamStat) and those its local
// training server (CGNStageVirtualServer) shows.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using TALDELOR;
using UnityEngine;
using EPacket = CGNPacket.EPakcetType;
using EType = CGNStageBase.EGameType;

namespace GameServer
{
	public sealed partial class RoomServer
	{
		/// <summary>One team of a match: a player (m_Peer, m_Player) or the computer's boss (m_Mob).</summary>
		sealed class CSide
		{
			public long m_User;
			public CPeer m_Peer;
			public CPlayer m_Player;
			public CGNStageServerCommon.CMobInfo m_Mob;
			public CGNSaveData m_Save;
			public CGNTeamStat m_Stat;
			public bool m_FixedPay, m_Rematch;
		}

		/// <summary>A match; once started m_Sides[0] kicks first.</summary>
		sealed class CMatch
		{
			public CGNStageBase m_Stage;
			public readonly List<CSide> m_Sides = new List<CSide>();
			public bool m_Started, m_Ended;
			public readonly Dictionary<CPeer, CGNComputing.EStatus> m_Reports = new Dictionary<CPeer, CGNComputing.EStatus>();
		}

		readonly System.Random m_Random = new System.Random(7);

		static Dictionary<byte, object> P(params object[] pairs)
		{
			Dictionary<byte, object> p = new Dictionary<byte, object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				p[Convert.ToByte(pairs[i])] = pairs[i + 1];
			return p;
		}

		/// <summary>A room packet carries the room's name; the user info and store answers do not.</summary>
		void ToPeer(CPeer peer, EPacket code, Dictionary<byte, object> p, bool room = true)
		{
			if (room && peer.m_Room != null)
				p[PhotonWire.PRoomName] = peer.m_Room.m_Name;
			Send(peer, new PhotonWire.Frame { Kind = PhotonWire.KindResponse, Code = (byte)code, Parameters = p });
		}

		void ToRoom(CMatch m, EPacket code, Dictionary<byte, object> p)
		{
			foreach (CSide s in m.m_Sides)
				if (s.m_Peer != null)
					ToPeer(s.m_Peer, code, new Dictionary<byte, object>(p));
		}

		string Enc(string text) { return WebServer.Encrypt((string)m_State.m_Seed["keys"]["store"], text); }

		void Game(CPeer peer, byte code, Dictionary<byte, object> p)
		{
			if (code == (byte)EPacket.PACKET_USERDATA)
			{
				UserData(peer, p);
				return;
			}
			if (code >= (byte)CGNRuleManager.EPacketID.BUYITEM && code <= (byte)CGNRuleManager.EPacketID.RESETSEX)
			{
				Store(peer, code, p);
				return;
			}
			CMatch m = peer.m_Room != null ? peer.m_Room.m_Match : null;
			if (m == null || peer.m_Side == null || !p.ContainsKey(1))
				return;
			CSide side = m.m_Sides.Find(s => s.m_User == (long)p[1]);
			// A client reports the round for every team it shows; it speaks for its own team and the computer's otherwise.
			if (code == (byte)CGNTeamManagerBase.EEventCode.ROUND_RESULT)
				Result(m, peer, p);
			if (side == null || (side.m_Peer != peer && side.m_Mob == null))
				return;
			switch (code)
			{
			case (byte)CGNPacket.EC2SPacket.PACKET_MOBPLAY: MobPlay(peer.m_Room, peer); break;
			case (byte)CGNTeamManagerBase.EEventCode.KICK_SETUP: Kick(m, side, p); break;
			case (byte)CGNTeamManagerBase.EEventCode.DEFENCE_SETUP: Defence(m, peer, side, p); break;
			case (byte)CGNTeamManagerBase.EEventCode.USE_ONETIMEITEM: Item(m, peer, side, p); break;
			case (byte)CGNTeamManagerBase.EEventCode.SHOW_EMOTICON: ToRoom(m, EPacket.PACKET_EMOTICON, P(1, side.m_User, 13, p[15])); break;
			case (byte)CGNTeamManagerBase.EEventCode.SHOW_RIDICULE_MESSAGE:
				// The winner's client sends its taunt (the computer's: the client it plays against) once it reaches its total result,
				// where the loser's waits 2 s for it and clears what came before; the server sends none of its own.
				string msg = (string)p[68];
				ToRoom(m, EPacket.PACKET_RIDICULE_MESSAGE, P(1, side.m_User, 68, string.IsNullOrEmpty(msg) ? "" : Enc(msg), 69, p[69]));
				break;
			case (byte)CGNTeamManagerBase.EEventCode.REMATCH: Rematch(peer.m_Room, side, (int)p[13]); break;
			case (byte)EPacket.PACKET_ABANDON:
				// The abandoning player loses; its connection is closed once this packet is done (it goes back without a result).
				if (m.m_Started && !m.m_Ended)
					Total(m, side);
				peer.m_Closing = true;
				break;
			}
		}

		void UserData(CPeer peer, Dictionary<byte, object> p)
		{
			CPlayer player = m_State.Find((long)p[1]);
			if (peer.m_Room == null || player == null || player.m_Session != (long)p[3])
			{
				peer.m_Closing = true;
				return;
			}
			CSide side = new CSide { m_User = player.m_Index, m_Peer = peer, m_Player = player, m_FixedPay = p.TryGetValue(53, out object pay) && pay is bool on && on };
			if (!p.ContainsKey(13))
			{
				// A store's connection (no game type): the player's data, then the store's packets (Store).
				peer.m_Side = side;
				Refresh(null, side);
				ToPeer(peer, EPacket.PACKET_USERINFO, UserInfo(EType.GAME_RANDOM, side), false);
				int[] owned = player.OwnedItems(WebServer.s_Now()) ?? new int[0];
				ToPeer(peer, EPacket.PACKET_MYITEMS, P(1, player.m_Index, 88, owned.Select(i => (int)CGNSaveData.EncodeMyItem((ushort)i, -1)).ToArray(), 89, new int[0],
					13, player.m_Gold, 14, player.m_Exp, 15, player.m_OneTime[0], 16, player.m_OneTime[1], 17, player.m_OneTime[2], 18, player.m_OneTime[3]), false);
				return;
			}
			CRoom room = peer.m_Room;
			CMatch m = room.m_Match;
			if (m == null)
			{
				EType type = (EType)(int)p[13];
				m = room.m_Match = new CMatch { m_Stage = new CGNStageBase(type) };
				CGNGameSetting setting = m.m_Stage.m_GameSetting;
				CGNStageServerCommon.SetupGameSetting(setting);
				CGNGameSetting.CGNLeagueSetting league = CGNGameSetting.GetLeagueSetting(type);
				setting.m_GameEmblem = league.m_GameEmblem;
				setting.m_GameGold = type == EType.GAME_RANDOM ? 0 : league.m_GameGold;
			}
			if (m.m_Started || peer.m_Side != null)
				return;
			Refresh(m.m_Stage, side);
			peer.m_Side = side;
			foreach (CSide s in m.m_Sides)
				ToPeer(peer, EPacket.PACKET_USERINFO, UserInfo(m.m_Stage.m_GameType, s), false);
			m.m_Sides.Add(side);
			foreach (CSide s in m.m_Sides)
				ToPeer(s.m_Peer, EPacket.PACKET_USERINFO, UserInfo(m.m_Stage.m_GameType, side), false);
			if (m.m_Sides.Count == 2)
				StartMatch(room);
		}

		/// <summary>The team's data as its player's state holds it now (the computer's: as made), and its stats by the game's rule.</summary>
		void Refresh(CGNStageBase stage, CSide side)
		{
			CPlayer p = side.m_Player;
			CGNSaveData s = side.m_Mob != null ? side.m_Mob.m_SaveData : new CGNSaveData();
			if (p != null)
			{
				s.m_UserIndex = p.m_Index;
				s.m_UserID = p.m_UID;
				s.m_NickName = p.m_CustomNick.Length > 0 ? p.m_CustomNick : p.m_Nick;
				s.m_NickFont = p.m_NickFont;
				s.m_PortraitCode = p.m_Portrait;
				s.m_PortraitURL = p.m_PortraitURL;
				s.m_Sex = (CGNSaveData.ESex)p.m_Sex;
				s.m_BackNumber = p.m_BackNumber;
				for (int i = 0; i < 5; i++)
				{
					CGNShopItem.DecodePartEquip(out short index, out short variation, p.m_Equips[i]);
					s.m_aPartItemIndices[i] = index;
					s.m_aPartItemVariations[i] = variation;
				}
				s.m_Level = p.Level;
				s.m_EXP = p.m_Exp;
				s.m_PowerLevel = p.m_Power;
				s.m_AgilityLevel = p.m_Agility;
				CGNSaveData.CStanding[] standings = { s.m_Standing0, s.m_Standing1, s.m_Standing2, s.m_Standing3 };
				for (int i = 0; i < 4; i++)
					standings[i].ImportFromIntArray(p.m_Standings[i]);
				s.m_SkillSystem.ImportFromIntArray(p.m_Skills);
				s.m_EXPBoostCounter = p.m_EXPBoostCount;
				s.m_EXPBoostValue = p.m_EXPBoostValue;
				s.m_RankBoostCounter = p.m_RankBoostCount;
				s.m_RankBoostValue = p.m_RankBoostValue;
				s.m_GameCounter = p.m_GameCounter;
				s.m_Fatigue = p.m_Fatigue;
				s.m_LastGameTime = p.m_LastGame;
				s.m_CustomRidiculeMessage = p.m_Ridicule;
				s.m_FixedPaySubscribed = side.m_FixedPay;
			}
			// As CGNTeam.SetupWithSaveData and SetupMob set up the team's stats.
			bool parts = side.m_Mob == null || side.m_Mob.m_MobTemplateName == "Random" || side.m_Mob.m_MobTemplateName == "Coach";
			CGNTeamStat stat = new CGNTeamStat();
			stat.m_BuffManager.SetStage(stage);
			stat.Setup(s.m_Level, s.m_PowerLevel, s.m_AgilityLevel, parts ? s.m_aPartItemIndices : null, s, parts ? 0 : side.m_Mob.m_BonusPower,
				parts ? 0 : side.m_Mob.m_BonusAgility, parts ? (int)s.m_Fatigue : 0, s.m_FixedPaySubscribed);
			stat.m_EXPBoostCounter = s.m_EXPBoostCounter;
			stat.m_EXPBoostValue = s.m_EXPBoostValue;
			stat.m_RankBoostCounter = s.m_RankBoostCounter;
			stat.m_RankBoostValue = s.m_RankBoostValue;
			side.m_Save = s;
			side.m_Stat = stat;
		}

		static int[] Standing(CGNSaveData.CStanding s)
		{
			return new int[] { s.m_NumWin, s.m_NumLose, s.m_NumDraw, s.m_NumAbandon, s.m_NumMultiplayGames, s.m_NumSerialWins, s.m_NumSerialLoses, s.m_EventPoint };
		}

		static object[] Stats(CGNTeamStat st)
		{
			CGNTeamStat.StrStatData d = st.m_OriginalData;
			return new object[] { d.m_KickSpeed.GetRawData(), d.m_KickRadius.GetRawData(), d.m_KeeperScale.GetRawData(), d.m_KeeperRunSpeed.GetRawData(), d.m_KeeperJumpSpeed.GetRawData() };
		}

		static int[] Skills(CGNSaveData s)
		{
			int[] a = CGNSkillSystem.CreateIntArrayForExport();
			s.m_SkillSystem.ExportGameDataToIntArray(a);
			return a;
		}

		Dictionary<byte, object> UserInfo(EType type, CSide side)
		{
			CGNSaveData s = side.m_Save;
			int[] buffs = new int[8];
			side.m_Stat.m_BuffManager.ExportToIntArray(buffs);
			object[] st = Stats(side.m_Stat);
			Dictionary<byte, object> p = P(1, side.m_User, 13, side.m_Peer.m_Actor, 3, side.m_Player.m_Session, 2, s.m_UserID, 68, Enc(s.m_NickName), 69, s.m_NickFont,
				14, s.m_PortraitCode, 70, Enc(s.m_PortraitURL), 15, (int)s.m_Sex, 16, s.m_BackNumber, 22, (int)s.m_Level, 23, (int)s.m_PowerLevel, 24, (int)s.m_AgilityLevel,
				25, st[0], 26, st[1], 27, st[2], 28, st[3], 29, st[4], 30, side.m_Stat.m_OriginalData.m_Offence, 31, side.m_Stat.m_OriginalData.m_Defence,
				32, (int)s.m_Fatigue, 88, Standing(s.GetStanding(type)), 89, buffs, 90, side.m_Stat.m_UsedItems.ToArray(), 91, Skills(s), 53, side.m_FixedPay);
			for (int i = 0; i < 5; i++)
				p[(byte)(17 + i)] = side.m_Player.m_Equips[i];
			return p;
		}

		Dictionary<byte, object> UnitData(CMatch m, CSide side)
		{
			CGNSaveData s = side.m_Save;
			CGNSaveData.CStanding standing = s.GetStanding(m.m_Stage.m_GameType);
			object[] st = Stats(side.m_Stat);
			Dictionary<byte, object> p = P(1, side.m_User, 68, side.m_Mob.m_MobTemplateName, 69, Enc(s.m_NickName), 70, s.m_NickFont, 13, s.m_PortraitCode,
				14, (int)s.m_Sex, 15, s.m_BackNumber, 16, (int)standing.m_NumWin, 17, (int)standing.m_NumLose, 18, (int)standing.m_NumDraw, 19, (int)standing.m_NumAbandon,
				25, (int)s.m_Level, 26, (int)s.m_PowerLevel, 27, (int)s.m_AgilityLevel, 28, st[0], 29, st[1], 30, st[2], 31, st[3], 32, st[4],
				33, side.m_Mob.m_AILevel, 34, side.m_Mob.m_BonusPower, 35, side.m_Mob.m_BonusAgility, 88, Skills(s), 53, false);
			for (int i = 0; i < 5; i++)
				p[(byte)(20 + i)] = CGNShopItem.EncodePartEquip((short)s.m_aPartItemIndices[i], (short)s.m_aPartItemVariations[i]);
			return p;
		}

		/// <summary>No one came within the client's wait (random and league games): the computer's opponent, as the game makes it.</summary>
		void MobPlay(CRoom room, CPeer peer)
		{
			CMatch m = room.m_Match;
			EType type = m.m_Stage.m_GameType;
			if (m.m_Started || m.m_Sides.Count != 1 || type == EType.GAME_FRIENDMATCH || type == EType.GAME_TRAINING)
				return;
			CGNSaveData mine = peer.m_Side.m_Save;
			CGNStageServerCommon.CMobInfo mob = CGNStageServerCommon.CreateMob(mine.m_Level, mine.m_GameCounter, m.m_Stage.m_GameSetting, type);
			if (mob == null)
				return;
			CSide side = new CSide { m_User = -peer.m_Side.m_User, m_Mob = mob };
			Refresh(m.m_Stage, side);
			m.m_Sides.Add(side);
			ToPeer(peer, EPacket.PACKET_UNITDATA, UnitData(m, side));
			StartMatch(room);
		}

		void StartMatch(CRoom room)
		{
			CMatch m = room.m_Match;
			CGNStageBase st = m.m_Stage;
			CGNGameSetting set = st.m_GameSetting;
			room.m_Open = false;
			m.m_Started = true;
			m.m_Ended = false;
			m.m_Reports.Clear();
			if (m_Random.Next(2) == 1)
				m.m_Sides.Reverse();
			st.InitCommon();
			st.m_Status = CGNStageBase.EStatus.STATUS_START;
			st.m_CurrentInfo.m_CurrentRound = 1;
			st.m_CurrentInfo.m_InRoundIndex = 0;
			foreach (CSide s in m.m_Sides)
			{
				if (s.m_Peer == null)
					continue;
				s.m_Player.m_Gold -= set.m_GameGold;
				s.m_Player.m_Emblem -= set.m_GameEmblem;
				ToPeer(s.m_Peer, EPacket.PACKET_GAMEGOLD_EXTRACT, P(1, s.m_User, 13, set.m_GameEmblem, 14, set.m_GameGold));
			}
			ToRoom(m, EPacket.PACKET_STAGE_START, P(1, m.m_Sides[0].m_User, 13, m.m_Sides[0].m_User, 14, m.m_Sides[1].m_User, 15, (int)st.m_GameType,
				58, set.m_GoldFactor, 59, set.m_EXPFactor, 60, set.m_WinRankFactor, 61, set.m_LoseRankFactor, 16, set.m_NumFreeItems, 17, set.m_NumMaxItems,
				18, set.m_EmblemBonus, 19, set.m_BossIndex, 20, set.m_GameEmblem, 21, set.m_GameGold, 22, st.m_RematchCount));
		}

		static CSide Kicker(CMatch m) { return m.m_Sides[m.m_Stage.m_CurrentInfo.m_InRoundIndex]; }

		static bool Current(CMatch m, Dictionary<byte, object> p)
		{
			CGNStageBase.StrGameProgressInfo info = m.m_Stage.m_CurrentInfo;
			return m.m_Started && !m.m_Ended && (int)p[13] == info.m_CurrentRound && (int)p[14] == info.m_InRoundIndex;
		}

		static CGNStageBase.CRoundResult Round(CMatch m) { return m.m_Stage.m_aResults[m.m_Stage.m_CurrentInfo.m_CurrentRound - 1][m.m_Stage.m_CurrentInfo.m_InRoundIndex]; }

		static StrTALDELORFixedPoint Fixed(object raw)
		{
			StrTALDELORFixedPoint f = StrTALDELORFixedPoint.s_Zero;
			f.SetRawData((int)raw);
			return f;
		}

		// As CGNStageVirtualServer.KickSetEnded: the aim spreads within the kicker's range, the speed grows with the power.
		void Kick(CMatch m, CSide side, Dictionary<byte, object> p)
		{
			if (!Current(m, p) || Kicker(m) != side || Round(m).m_KickSet)
				return;
			CGNStageBase.CRoundResult result = Round(m);
			CGNTeamStat stat = side.m_Stat;
			result.m_KickSet = true;
			result.m_KickTarget.Set((float)p[58], (float)p[59]);
			result.m_KickPower = (float)p[60];
			float range = CGNStageBase.GetKickRangeWithPower((float)stat.m_Data.m_KickRadius, result.m_KickPower);
			float speed = CGNStageBase.GetKickSpeedWithPower((float)stat.m_Data.m_KickSpeed, result.m_KickPower);
			result.m_NonBuffKickSpeed = CGNStageBase.GetKickSpeedWithPower((float)stat.m_OriginalData.m_KickSpeed, result.m_KickPower);
			result.m_StartKickVelocity = m.m_Stage.ComputeInitialBallVelocity(CGNStageBase.GetRandomPosition(result.m_KickTarget, range), speed);
			StrTALDELORFixedPoint power = result.m_KickPower;
			StrTALDELORFixedVector3 v = result.m_StartKickVelocity;
			ToRoom(m, EPacket.PACKET_KICKSETUP, P(1, side.m_User, 13, p[13], 14, p[14], 15, v.x.GetRawData(), 16, v.y.GetRawData(), 17, v.z.GetRawData(),
				18, result.m_NonBuffKickSpeed.GetRawData(), 19, power.GetRawData()));
		}

		// As CGNStageVirtualServer.DefenceSetEnded; a defence after the kick's result, or of another round, is refused.
		void Defence(CMatch m, CPeer peer, CSide side, Dictionary<byte, object> p)
		{
			if (!Current(m, p) || Kicker(m) == side || !Round(m).m_KickSet || Round(m).m_DefenceSet)
			{
				ToPeer(peer, EPacket.PACKET_DEFENCESETUP, P(1, side.m_User, 12, (int)CGNPacket.EReturnCode.RET_INVALID_ROUND, 13, p[13], 14, p[14]));
				return;
			}
			CGNStageBase.CRoundResult result = Round(m);
			result.m_DefenceSet = true;
			result.m_DefenceTime = Fixed(p[15]);
			result.m_DefenceTarget = new StrTALDELORFixedVector2(Fixed(p[16]), Fixed(p[17]));
			float speed = CGNStageBase.GetKickSpeedWithPower((float)Kicker(m).m_Stat.m_Data.m_KickSpeed, result.m_KickPower);
			result.m_PredictedKickVelocity = m.m_Stage.ComputeInitialBallVelocity((Vector2)result.m_DefenceTarget, speed);
			// Results reported without the defence no longer count; the clients compute the round again with it.
			m.m_Reports.Clear();
			StrTALDELORFixedVector3 v = result.m_PredictedKickVelocity;
			ToRoom(m, EPacket.PACKET_KICKRELEASED, P(1, side.m_User, 13, p[13], 14, p[14], 15, p[15], 16, p[16], 17, p[17], 18, v.x.GetRawData(), 19, v.y.GetRawData(), 20, v.z.GetRawData()));
		}

		/// <summary>A client's result of the round; once every player in the room has given one it stands (the kicker's, should they differ).</summary>
		void Result(CMatch m, CPeer peer, Dictionary<byte, object> p)
		{
			if (!Current(m, p) || !Round(m).m_KickSet)
				return;
			CGNStageBase st = m.m_Stage;
			CGNStageBase.CRoundResult result = Round(m);
			if (result.m_DefenceSet && !(bool)p[53])
			{
				// This client computed the round without the keeper's defence: it computes it again with it.
				StrTALDELORFixedVector3 k = result.m_StartKickVelocity, d = result.m_PredictedKickVelocity;
				ToPeer(peer, EPacket.PACKET_COMPUTE_DEFENCESTAGE, P(1, p[1], 13, p[13], 14, p[14], 15, k.x.GetRawData(), 16, k.y.GetRawData(), 17, k.z.GetRawData(),
					18, result.m_NonBuffKickSpeed.GetRawData(), 19, result.m_DefenceTime.GetRawData(), 20, result.m_DefenceTarget.x.GetRawData(),
					21, result.m_DefenceTarget.y.GetRawData(), 22, d.x.GetRawData(), 23, d.y.GetRawData(), 24, d.z.GetRawData()));
				return;
			}
			if (!m.m_Reports.ContainsKey(peer))
				m.m_Reports[peer] = (CGNComputing.EStatus)(int)p[15];
			if (m.m_Sides.Any(s => s.m_Peer != null && !m.m_Reports.ContainsKey(s.m_Peer)))
				return;
			CSide kicker = Kicker(m);
			CGNComputing.EStatus status = kicker.m_Peer != null ? m.m_Reports[kicker.m_Peer] : m.m_Reports.Values.First();
			m.m_Reports.Clear();
			result.m_ServerResult1 = result.m_ServerResult2 = status;
			ToRoom(m, EPacket.PACKET_STAGE_END, P(1, kicker.m_User, 13, p[13], 14, p[14], 15, (int)status));
			CGNStageBase.StrGameProgressInfo info = st.m_CurrentInfo;
			st.ProceedRound();
			if (st.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
			{
				st.m_CurrentInfo = info;
				Total(m, null);
			}
			else
			{
				// A new turn: potions of the last one end, as the clients' SelectKickOrDefence ends them.
				foreach (CSide s in m.m_Sides)
					s.m_Stat.m_BuffManager.RoundProceeded();
				ToRoom(m, EPacket.PACKET_STAGE_CHANGETEAM, P(1, kicker.m_User, 13, st.m_CurrentInfo.m_CurrentRound, 14, st.m_CurrentInfo.m_InRoundIndex));
			}
		}

		void Item(CMatch m, CPeer peer, CSide side, Dictionary<byte, object> p)
		{
			short item = (short)(int)p[15];
			CGNStageBase st = m.m_Stage;
			CGNTeamStat stat = side.m_Stat;
			bool paid = stat.m_UsedItems.Count >= st.m_GameSetting.m_NumFreeItems + stat.m_AddFreeOneItemUses && side.m_Player != null;
			CGNPacket.EReturnCode code = !Current(m, p) ? CGNPacket.EReturnCode.RET_INVALID_ROUND : st.CheckItemUsable(stat, item, Kicker(m) == side);
			if (code == CGNPacket.EReturnCode.RET_OK && paid && side.m_Player.m_OneTime[item - 30000] <= 0)
				code = CGNPacket.EReturnCode.RET_NOT_OWNED;
			if (code != CGNPacket.EReturnCode.RET_OK)
			{
				ToPeer(peer, EPacket.PACKET_ONETIMEITEM_USE, P(1, side.m_User, 12, (int)code, 15, (int)item));
				return;
			}
			if (paid)
				side.m_Player.m_OneTime[item - 30000]--;
			st.UseOneTimeItem(stat, item, (int)p[13], (int)p[14]);
			ToRoom(m, EPacket.PACKET_ONETIMEITEM_USED, P(1, side.m_User, 13, p[13], 14, p[14], 15, (int)item));
		}

		/// <summary>A player left the room: a running match is lost by abandoning it.</summary>
		void PlayerLeft(CPeer peer)
		{
			CMatch m = peer.m_Room.m_Match;
			CSide side = peer.m_Side;
			peer.m_Side = null;
			if (m == null || side == null)
				return;
			if (m.m_Started && !m.m_Ended)
				Total(m, side);
			if (!m.m_Started)
				m.m_Sides.Remove(side);
			side.m_Peer = null;
		}

		/// <summary>The end of the match (abandoner: its team scores -1): each player's reward and record, as CGNStageVirtualServer.ProcessTotalResult.</summary>
		void Total(CMatch m, CSide abandoner)
		{
			CGNStageBase st = m.m_Stage;
			m.m_Ended = true;
			st.m_Status = CGNStageBase.EStatus.STATUS_TOTALRESULT;
			st.ComputeScore();
			if (abandoner == m.m_Sides[0])
				st.m_TotalFirstScore.m_TotalScore = -1;
			else if (abandoner == m.m_Sides[1])
				st.m_TotalLastScore.m_TotalScore = -1;
			st.ComputePoint(m.m_Sides[0].m_Stat, m.m_Sides[1].m_Stat);
			foreach (CSide s in m.m_Sides)
				if (s.m_Player != null)
					Reward(m, s, s == abandoner);
		}

		void Reward(CMatch m, CSide side, bool abandoned)
		{
			CGNStageBase st = m.m_Stage;
			CGNGameSetting set = st.m_GameSetting;
			CPlayer p = side.m_Player;
			bool first = side == m.m_Sides[0];
			CGNStageBase.StrScore my = first ? st.m_TotalFirstScore : st.m_TotalLastScore, enemy = first ? st.m_TotalLastScore : st.m_TotalFirstScore;
			Refresh(m.m_Stage, side);
			CGNSaveData s = side.m_Save;
			CGNSaveData.CStanding standing = s.GetStanding(st.m_GameType);
			int lottery = 0, lotteryGold = 0;
			// A friend match changes no record and gives no reward.
			if (st.m_GameType != EType.GAME_FRIENDMATCH)
			{
				s.m_Fatigue = Math.Min(15, s.m_Fatigue + 1);
				CGNSaveData.AnalizeGameCounter(out CGNSaveData.EGameCounterCode prev, out CGNSaveData.EGameCounterCode counter, out int progress, s.m_GameCounter);
				s.m_LastGameTime = WebServer.s_Now();
				if (my.m_TotalScore >= 0)
					standing.m_NumMultiplayGames++;
				int win = Math.Sign(my.m_TotalScore - enemy.m_TotalScore);
				standing.m_NumSerialWins = win > 0 ? standing.m_NumSerialWins + 1 : 0;
				standing.m_NumSerialLoses = win < 0 ? standing.m_NumSerialLoses + 1 : 0;
				if (win > 0)
				{
					standing.m_NumWin++;
					lottery = 1;
					lotteryGold = 10;
					my.m_TotalEmblem = set.m_EmblemBonus;
				}
				else if (win == 0)
					standing.m_NumDraw++;
				else if (my.m_TotalScore < 0)
					standing.m_NumAbandon++;
				else
					standing.m_NumLose++;
				// The boss comes after enough wins from level 9 on (see CGNStageVirtualServer.ProcessTotalResult).
				if (s.m_Level >= 9)
				{
					bool boss = false;
					if (counter != CGNSaveData.EGameCounterCode.NONE)
					{
						if (set.m_BossIndex > 0)
						{
							if (win != 1 || set.m_BossIndex == 3)
							{
								prev = CGNSaveData.EGameCounterCode.NONE;
								progress = 0;
								boss = true;
							}
							else
								prev = counter;
							counter = CGNSaveData.EGameCounterCode.NONE;
						}
					}
					else if (win < 0)
						progress = Math.Max(0, progress - 1);
					if (!boss && counter == CGNSaveData.EGameCounterCode.NONE && win > 0)
					{
						progress++;
						if (prev == CGNSaveData.EGameCounterCode.BOSS2 && progress >= 15)
							counter = CGNSaveData.EGameCounterCode.BOSS3;
						else if (prev == CGNSaveData.EGameCounterCode.BOSS1 && progress >= 14)
							counter = CGNSaveData.EGameCounterCode.BOSS2;
						else if (prev == CGNSaveData.EGameCounterCode.NONE && progress >= 8)
							counter = CGNSaveData.EGameCounterCode.BOSS1;
					}
				}
				s.m_GameCounter = CGNSaveData.MakeGameCounter(prev, counter, progress);
				int serial = Math.Clamp((int)standing.m_NumSerialWins, 0, 5);
				my.m_BonusGold = (int)(serial * serial * CGNGameSetting.s_SerialWinMultiplier * set.m_GoldFactor);
				my.m_TotalGold += my.m_BonusGold;
				if (s.m_EXPBoostCounter > 0 && s.m_Level < 39)
					s.m_EXPBoostCounter--;
				if (s.m_RankBoostCounter > 0)
					s.m_RankBoostCounter--;
				p.m_Gold += my.m_TotalGold + my.m_GameGold + lotteryGold;
				p.m_Emblem += my.m_TotalEmblem;
				p.m_Exp += my.m_TotalEXP;
				p.m_GameCounter = s.m_GameCounter;
				p.m_Fatigue = s.m_Fatigue;
				p.m_LastGame = s.m_LastGameTime;
				p.m_EXPBoostCount = s.m_EXPBoostCounter;
				p.m_RankBoostCount = s.m_RankBoostCounter;
				int index = st.m_GameType >= EType.GAME_LEAGUE1 && st.m_GameType <= EType.GAME_LEAGUE3 ? st.m_GameType - EType.GAME_LEAGUE1 + 1 : 0;
				if (st.m_GameType <= EType.GAME_LEAGUE3)
					p.m_Standings[index] = Standing(standing);
			}
			if (abandoned || side.m_Peer == null)
				return;
			ToPeer(side.m_Peer, EPacket.PACKET_STAGE_TOTALRESULT, P(1, side.m_User, 53, true, 13, m.m_Sides[0].m_User, 14, m.m_Sides[1].m_User,
				15, st.m_TotalFirstScore.m_TotalScore, 16, st.m_TotalLastScore.m_TotalScore, 17, my.m_BaseEXP, 18, my.m_TouchGoalGold, 19, my.m_CatchGold,
				20, my.m_RankingPoint, 21, my.m_BonusEXP, 22, my.m_BonusGold, 23, my.m_TotalEXP, 24, my.m_TotalEmblem, 25, my.m_TotalGold, 26, lottery,
				27, lotteryGold, 28, (int)s.m_GameCounter, 29, my.m_GameGold, 30, 0, 31, set.m_GameGold + (int)CGNGameSetting.s_DefaultGameGoldAddByRematch,
				32, (int)s.m_EXPBoostCounter, 33, (int)s.m_RankBoostCounter, 34, (int)s.m_Fatigue, 35, my.m_EventPoint, 103, s.m_LastGameTime.ToBinary(), 88, Standing(standing)));
		}

		/// <summary>Both teams ask (a player with 1, the computer with its -1), then the same two play again for more gold; 0 refuses.</summary>
		void Rematch(CRoom room, CSide side, int code)
		{
			CMatch m = room.m_Match;
			int gold = m.m_Stage.m_GameSetting.m_GameGold + CGNGameSetting.s_DefaultGameGoldAddByRematch;
			if (!m.m_Ended)
				return;
			if (code == 0 || m.m_Sides.Any(s => s.m_Peer == null && s.m_Mob == null) || (side.m_Player != null && side.m_Player.m_Gold < gold))
			{
				ToRoom(m, EPacket.PACKET_CONFIRM_REMATCH, P(1, side.m_User, 13, -1));
				return;
			}
			side.m_Rematch = true;
			if (!m.m_Sides.All(s => s.m_Rematch))
			{
				ToRoom(m, EPacket.PACKET_REQUEST_REMATCH, P(1, side.m_User, 13, 1));
				return;
			}
			m.m_Stage.m_GameSetting.m_GameGold = gold;
			m.m_Stage.m_RematchCount++;
			ToRoom(m, EPacket.PACKET_CONFIRM_REMATCH, P(1, side.m_User, 13, 1));
			foreach (CSide s in m.m_Sides)
			{
				s.m_Rematch = false;
				Refresh(m.m_Stage, s);
				if (s.m_Mob != null)
					ToRoom(m, EPacket.PACKET_UNITDATA, UnitData(m, s));
			}
			StartMatch(room);
		}

		/// <summary>CGNTeamManager_GameServerStore's packets (values in ET0.., keys 13..), done by the web service's rules for the same
		/// actions and answered in the same code with the return code (key 12) and the new values.</summary>
		void Store(CPeer peer, byte code, Dictionary<byte, object> p)
		{
			CPlayer player = peer.m_Side != null && peer.m_Side.m_Peer == peer && peer.m_Room != null && peer.m_Room.m_Match == null ? peer.m_Side.m_Player : null;
			if (player == null)
				return;
			object[] et = Enumerable.Range(13, 5).Select(k => p.TryGetValue((byte)k, out object v) ? v : 0).ToArray();
			Dictionary<string, object> r;
			switch ((CGNRuleManager.EPacketID)code)
			{
			case CGNRuleManager.EPacketID.BUYITEM:
				r = (int)et[0] >= 30000 ? m_Web.Call("buyonetimeitem", player, "itemID1", et[0], "itemNum1", et[1]) : m_Web.Call("buyitem2", player, "itemList", et[0], "durType", et[2]);
				et[3] = player.m_Emblem;
				et[4] = player.m_Gold;
				break;
			case CGNRuleManager.EPacketID.SENDMYEQUIPS:
				r = m_Web.Call("changemyequip", player, "bodyItem", et[0], "headItem", et[1], "hairItem", et[2], "glovesItem", et[3], "shoseItem", et[4]);
				break;
			case CGNRuleManager.EPacketID.APPLYUPGRADE: r = m_Web.Call("applyupgrade2", player, "power", et[0], "agility", et[1]); break;
			case CGNRuleManager.EPacketID.INITSETTING: r = m_Web.Call("initsetting", player, "sex", et[0], "backNum", et[1]); break;
			case CGNRuleManager.EPacketID.CHANGEBACKNUMBER:
				r = m_Web.Call("changebacknumber", player, "backNum", et[0]);
				et = new object[] { player.m_Gold, player.m_BackNumber };
				break;
			case CGNRuleManager.EPacketID.RESETUPGRADE:
				r = m_Web.Call("resetupgrade2", player);
				et = new object[] { player.m_Gold, 0, player.m_Power, player.m_Agility };
				break;
			default: r = m_Web.Call("resetsex", player); break;
			}
			Dictionary<byte, object> answer = P(1, player.m_Index, 12, (int)r["result"]);
			for (int i = 0; i < et.Length; i++)
				answer[(byte)(13 + i)] = et[i];
			ToPeer(peer, (EPacket)code, answer, false);
		}
	}
}
