/*
 * Runs a stage client in single-player mode by sending its addon hooks to a local
 * CGNStageVirtualServer. Start, Update and Dispose are passed straight through. Kick and keeper
 * inputs are read from the team and handed to the virtual server. Team lookups resolve to the
 * server's two teams: the player's team and the enemy team.
 */
using UnityEngine;

public class CGNStageClientAddonSingle : CGNStageClient.CStageAddon
{
  public CGNStageVirtualServer m_VirtualServer = new CGNStageVirtualServer();
  
  public CGNStageClientAddonSingle(CGNStageClient owner)
    : base(owner)
  {
    // s_SetupTime is static, so this sets it for every CGNStageClient, and the value stays after
    // this addon is disposed.
    CGNStageClient.s_SetupTime = 5f;
  }

  public override void Start()
  {
    this.m_VirtualServer.Start();
  }

  public override void Dispose()
  {
    this.m_VirtualServer.Dispose();
  }

  public override void Update()
  {
    this.m_VirtualServer.Update();
  }

  public override void ComputeIsEnded(CGNTeam team, CGNComputing.EStatus status)
  {
    this.m_VirtualServer.ComputeIsEnded(status);
  }

  /// <summary>
  /// This is left empty, so nothing waits here and the kick values are handed over only in
  /// KickStart.
  /// </summary>
  public override void WaitKickStarted(CGNTeam team)
  {
  }
  
  public override void KickStart(CGNTeam team)
  {
    Vector2 vector2 = (Vector2) team.m_KickTarget;
    // The target is cast to Vector2 and the power is converted to float before both reach
    // KickSetEnded.
    this.m_VirtualServer.KickSetEnded(team, vector2.x, vector2.y, (float) (double) team.m_KickPower);
  }
  
  public override void KeeperReady(CGNTeam team)
  {
    Vector2 vector2 = (Vector2) team.m_DefenceTarget;
    // The owner's total computing time is passed together with the defence target coordinates.
    this.m_VirtualServer.DefenceSetEnded(team, this.m_Owner.m_Computing.m_TotalComputingTime, vector2.x, vector2.y);
  }
  
  public override int GetNumTeams()
  {
    return 2;
  }
  
  /// <summary>
  /// The player's own user index maps to the player's team, and that index plus one maps to the
  /// enemy team. Any other index returns null.
  /// </summary>
  public override CGNTeam GetTeam(long userindex)
  {
    if (userindex == TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex)
      return this.m_VirtualServer.m_MyTeam;
    if (userindex == TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + 1L)
      return this.m_VirtualServer.m_EnemyTeam;
    return null;
  }
  
  public override CGNTeam GetTeamWithIndex(int index)
  {
    if (index == 0)
      return this.m_VirtualServer.m_MyTeam;
    if (index == 1)
      return this.m_VirtualServer.m_EnemyTeam;
    return null;
  }

  public override CGNTeam GetMyTeam()
  {
    return this.m_VirtualServer.m_MyTeam;
  }
  
  public override void SendRidicule(CGNTeam team)
  {
    this.m_Owner.SetRidicule(team, team.m_RidiculeMessage, team.m_NickFont);
  }
  
  public override void ProcessCommand_UseOneTimeItem(CGNTeam team, short itemid)
  {
    // If CheckItemUsable rejects the item, the method returns silently. Otherwise the item is used
    // with the current round and in-round index.
    if (!team.CheckItemUsable(itemid, true))
      return;
    this.m_Owner.UseOneTimeItem(team.m_Stat, itemid, this.m_Owner.m_CurrentInfo.m_CurrentRound, this.m_Owner.m_CurrentInfo.m_InRoundIndex);
  }
  
  public override void SendEmoticon(CGNTeam team, int code)
  {
    this.m_Owner.SetEmoticon(team, code);
  }
  
  public override void SendRematch(CGNTeam team, int code)
  {
    this.m_VirtualServer.SendRematch(team, code);
  }
}
