/*
 * Network-play addon for the client stage: Start connects the team manager in game mode, and stage
 * events such as a kick being aimed, the keeper being ready, a computation ending, item use,
 * emoticons, ridicule and rematch become event packets sent for a team through the network player
 * manager. Each packet kind has its own parameter dictionary, kept for the life of the addon and
 * overwritten on every send. Team queries are answered from the active team manager and give 0 or
 * null when none is set.
 */
using UnityEngine;
using System.Collections.Generic;

using TALDELOR;
using ExitGames.Client.Photon;

//----- ClientAddon -----
public class CGNStageClientAddonNetwork : CGNStageClient.CStageAddon
{
	/// <summary>
	/// Status of the last round result sent, stored just before the result packet goes out.
	/// </summary>
	public CGNComputing.EStatus m_SendingComputeResult;

	/// <summary>
	/// In most of these dictionaries keys 13 and 14 carry the current round and the index within
	/// it; the rematch dictionary uses key 13 for its code instead.
	/// </summary>
	private Dictionary<byte, System.Object> m_RoundResultPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_KickSetupPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_DefenceSetupPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_UseOneTimeItemPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_SendRidiculePacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_SendEmoticonPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, System.Object> m_RematchPacketParameters = new Dictionary<byte, object>();

	public CGNStageClientAddonNetwork(CGNStageClient owner) : base(owner)
	{
		// The stage-wide static setup time is set to 5 seconds as soon as this addon is created.
		CGNStageClient.s_SetupTime = 5.0f;
	}

	public override void Start()
	{
		CGNTeamManagerBase teammgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		teammgr_base.ConnectToServer(CGNTeamManagerBase.EMode.MODE_GAME);
	}
	public override void Dispose()
	{
	}
	public override void Update()
	{
	}

	public void SendResultPacket(CGNTeam team, CGNComputing.EStatus status)
	{
		// Rounds are 1-based, so round 1 reads row 0 of the results table; the entry at the
		// current in-round index supplies the defence-set flag sent under key 53.
		CGNStageBase.CRoundResult result = m_Owner.m_aResults[m_Owner.m_CurrentInfo.m_CurrentRound - 1][m_Owner.m_CurrentInfo.m_InRoundIndex];

		m_RoundResultPacketParameters[13] = m_Owner.m_CurrentInfo.m_CurrentRound;
		m_RoundResultPacketParameters[14] = m_Owner.m_CurrentInfo.m_InRoundIndex;
		m_RoundResultPacketParameters[15] = (int)status;
		m_RoundResultPacketParameters[53] = result.m_DefenceSet;

		m_SendingComputeResult = status;
		CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.ROUND_RESULT, m_RoundResultPacketParameters);
	}

	public override void ComputeIsEnded(CGNTeam team, CGNComputing.EStatus status)
	{
		SendResultPacket(team, status);
	}

	public void SendSetupPacket(CGNTeam team, bool kick)
	{
		CGNStageClient stage = m_Owner;

		if(kick)
		{
			m_KickSetupPacketParameters[13] = stage.m_CurrentInfo.m_CurrentRound;
			m_KickSetupPacketParameters[14] = stage.m_CurrentInfo.m_InRoundIndex;
			// The kick target and power are sent as plain floats, while the defence packet below
			// sends fixed-point raw data.
			Vector2 kicktarget = (Vector2)team.m_KickTarget;
			m_KickSetupPacketParameters[58] = kicktarget.x;
			m_KickSetupPacketParameters[59] = kicktarget.y;
			m_KickSetupPacketParameters[60] = (float)team.m_KickPower;

			CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.KICK_SETUP, m_KickSetupPacketParameters);
		}
		else
		{
			m_DefenceSetupPacketParameters[13] = stage.m_CurrentInfo.m_CurrentRound;
			m_DefenceSetupPacketParameters[14] = stage.m_CurrentInfo.m_InRoundIndex;
			StrTALDELORFixedVector2 defencetarget = StrTALDELORFixedVector2.zero;
			defencetarget.SetData((Vector2)team.m_DefenceTarget);
			// Total computing time and the defence target are sent as the raw data of the stage's
			// fixed-point types rather than as floats.
			m_DefenceSetupPacketParameters[15] = stage.m_Computing.m_TotalComputingTime.GetRawData();
			m_DefenceSetupPacketParameters[16] = defencetarget.x.GetRawData();
			m_DefenceSetupPacketParameters[17] = defencetarget.y.GetRawData();

			CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.DEFENCE_SETUP, m_DefenceSetupPacketParameters);
		}
	}

	public override void WaitKickStarted(CGNTeam team)
	{
	}
	/// <summary>
	/// KickStart and KeeperReady differ only in which setup packet they send.
	/// </summary>
	public override void KickStart(CGNTeam team)
	{
		SendSetupPacket(team, true);
	}
	public override void KeeperReady(CGNTeam team)
	{
		SendSetupPacket(team, false);
	}

	public override int GetNumTeams()
	{
		CGNTeamManagerBase teammgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		// Returns 0 when no team manager is set; the getters below return null in the same case.
		if(teammgr_base == null) return 0;

		return teammgr_base.GetNumActivePlayers();
	}
	public override CGNTeam GetTeam(long userindex)
	{
		CGNTeamManagerBase teammgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		if(teammgr_base == null) return null;

		return (CGNTeam)teammgr_base.GetPlayer(userindex);
	}
	public override CGNTeam GetTeamWithIndex(int index)
	{
		CGNTeamManagerBase teammgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		if(teammgr_base == null) return null;

		return (CGNTeam)teammgr_base.GetActivePlayerWithIndex(index);
	}
	public override CGNTeam GetMyTeam()
	{
		CGNTeamManagerBase teammgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		if(teammgr_base == null) return null;

		return (CGNTeam)teammgr_base.m_MyPlayer;
	}

	public override void SendRidicule(CGNTeam team)
	{
		m_SendRidiculePacketParameters[68] = team.m_RidiculeMessage;
		m_SendRidiculePacketParameters[69] = team.m_NickFont;

		CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.SHOW_RIDICULE_MESSAGE, m_SendRidiculePacketParameters);
	}

	public override void ProcessCommand_UseOneTimeItem(CGNTeam team, short itemid)
	{
		// Nothing is sent when the team's usability check for the item fails.
		if(!team.CheckItemUsable(itemid, false)) return;

		m_UseOneTimeItemPacketParameters[13] = m_Owner.m_CurrentInfo.m_CurrentRound;
		m_UseOneTimeItemPacketParameters[14] = m_Owner.m_CurrentInfo.m_InRoundIndex;
		m_UseOneTimeItemPacketParameters[15] = (int)itemid;

		CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.USE_ONETIMEITEM, m_UseOneTimeItemPacketParameters);
	}

	public override void SendEmoticon(CGNTeam team, int code)
	{
		CGNEmoticon emoticon = CGNShopItemManager.s_Singleton.m_Value.GetEmoticon(code);
		// An emoticon whose required card-skill unlock level is above the team's skill unlock
		// level is dropped without sending anything.
		if(emoticon.m_ReqCardSkillUnlock > team.m_Stat.m_SkillUnlockLevel) return;

		m_SendEmoticonPacketParameters[13] = m_Owner.m_CurrentInfo.m_CurrentRound;
		m_SendEmoticonPacketParameters[14] = m_Owner.m_CurrentInfo.m_InRoundIndex;
		m_SendEmoticonPacketParameters[15] = code;

		CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.SHOW_EMOTICON, m_SendEmoticonPacketParameters);
	}

	public override void SendRematch(CGNTeam team, int code)
	{
		// Only the rematch code is sent, with no round information.
		m_RematchPacketParameters[13] = code;

		CLHSNetworkPlayerManagerBase.SendPacket(team, (byte)CGNTeamManagerBase.EEventCode.REMATCH, m_RematchPacketParameters);
	}
}
