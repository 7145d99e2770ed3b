/*
 * Receives NGUI events for the battle screen and forwards each to the current CGNStageClient
 * singleton, doing nothing when no stage exists. The kick, item and emoticon handlers also need
 * the player's keeper and act for its owner. The four item buttons differ only in the fixed item
 * id passed to the addon. Press, release and drag hand the current touch position to the stage,
 * and the total result buttons restart, quit, or send a rematch request.
 */
using UnityEngine;
using TALDELOR;

public class GNBattleModeNGUIEvent : MonoBehaviour {
	public void OnKickClick()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.KickStart(st.m_MyKeeper.m_Owner);
	}
	
	public void OnItem1Click()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.m_Addon.ProcessCommand_UseOneTimeItem(st.m_MyKeeper.m_Owner, 30000);
	}
	
	public void OnItem2Click()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.m_Addon.ProcessCommand_UseOneTimeItem(st.m_MyKeeper.m_Owner, 30001);
	}
	
	public void OnItem3Click()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.m_Addon.ProcessCommand_UseOneTimeItem(st.m_MyKeeper.m_Owner, 30002);
	}
	
	public void OnItem4Click()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.m_Addon.ProcessCommand_UseOneTimeItem(st.m_MyKeeper.m_Owner, 30003);
	}
	
	public void OnEmoticonClick()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null || st.m_MyKeeper == null) return;
		
		st.EmoticonClicked(UIButton.current);
	}

	public void OnPress(bool down)
	{
		// The touch position is read from UICamera before the stage check.
		Vector2 pos = UICamera.currentTouch.pos;
		
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;
		
		if (down) {
			st.ScreenPushed(pos);
		}
		else {
			st.ScreenUped(pos);
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		Vector2 pos = UICamera.currentTouch.pos;
		
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;

		st.ScreenDragged(pos);
	}
	
	public void OnTotalResultRestart()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;

		st.m_Owner.RestartGame();
	}
	
	public void OnTotalResultQuit()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;

		// Disconnects first, then leaves with force, so no dialog or abandon packet follows.
		CLHSNetworkPlayerManagerBase.Disconnect();
		st.m_Owner.ReturnToCharView(true);
	}
	
	public void OnTotalResultRematch()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;
		
		st.SendRematch(st.m_MyKeeper.m_Owner, 1);
	}
	
	public void OnRidiculeComplaintClick() 
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;
		
		st.SendRidiculeComplaint();
	}
	
	public void OnKickOffClick()
	{
		CGNStageClient st = CGNStageClient.s_Singleton.m_Value;
		if (st == null) return;
		
		CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
		// ProcessEscape does nothing while the back button is hidden, but the connected infos are
		// reset in either case.
		st.m_Owner.ProcessEscape();
	}

	public void OnRidiculeSelctClick()
	{
	}
}
