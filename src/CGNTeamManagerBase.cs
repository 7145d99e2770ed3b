/*
 * Connects this client to a Photon server in a chosen EMode, picks or creates a room, sends the
 * user's data once inside, and turns the server's operation responses into save data, team stats
 * and stage calls. ConnectToServer records m_CurrentMode, shows a waiting UI or a connecting box,
 * picks a port and an IP, and calls ConnectServer. The SelectRoom override then joins a kept room
 * by name, matches by league, or creates a room, with the join-failure overrides as fallbacks.
 * OnJoinedRoom sends PACKET_USERDATA, and ProcessCustomResponse splits replies by whether they
 * carry a room name. The connection-error callbacks share m_LastError,
 * m_CustomAuthenticationFailMessage and m_ConnectingMessageBox to build one message box through
 * ShowConnectionErrorMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ExitGames.Client.Photon;

using EMode = CGNTeamManagerBase.EMode;

using TALDELOR;

/// <summary>
/// Subclasses supply every store, social and friend-match operation as the abstract coroutines at
/// the end. This base keeps only the connection, matchmaking and in-room packet handling.
/// </summary>
public abstract class CGNTeamManagerBase : CLHSNetworkPlayerManagerBase
{
	// 방 안의 이벤트: each is sent under the code the other player receives it with
	public enum EEventCode : byte
	{
		/// <summary>
		/// Each value is cast from the CGNPacket packet type of the same meaning, so an event and
		/// its packet share one byte code and the two enums must be changed together.
		/// </summary>
		KICK_SETUP = (byte)CGNPacket.EPakcetType.PACKET_KICKSETUP, DEFENCE_SETUP = (byte)CGNPacket.EPakcetType.PACKET_DEFENCESETUP,
		ROUND_RESULT = (byte)CGNPacket.EPakcetType.PACKET_RESULT, USE_ONETIMEITEM = (byte)CGNPacket.EPakcetType.PACKET_ONETIMEITEM_USE,
		REMATCH = (byte)CGNPacket.EPakcetType.PACKET_REQUEST_REMATCH, SHOW_EMOTICON = (byte)CGNPacket.EPakcetType.PACKET_EMOTICON,
		SHOW_RIDICULE_MESSAGE = (byte)CGNPacket.EPakcetType.PACKET_RIDICULE_MESSAGE,
	}
	/// <summary>
	/// Candidate master-server addresses. ConnectToServer draws one at random only when no last
	/// connected master IP is kept; an empty list ends the attempt with the "noconnectableserver"
	/// message.
	/// </summary>
	protected List<string>      m_ServerIPs         = new List<string>();
	/// <summary>
	/// One shared dictionary sent as the payload of packets that carry no parameters, such as
	/// PACKET_ABANDON. It is reused for every such send, so it must stay empty.
	/// </summary>
	protected Dictionary<byte, object> m_EmptyParameters = new Dictionary<byte, object>();

	/// <summary>
	/// Modal box shown while connecting in any mode except MODE_GAME. DestroyConnectingMessageBox
	/// and ConnectCancelFunc null it, and RoomJoined closes or destroys it.
	/// </summary>
	protected CLHSNGUIMessageBox    m_ConnectingMessageBox;
	/// <summary>
	/// Holds the code of the latest PACKET_ERROR. It is reset to ERR_OK at the start of every
	/// accepted in-room response and on a cancel. When the server destroys the room,
	/// OnConnectionFail turns it into the second half of the error message.
	/// </summary>
	protected CGNPacket.EErrMsgType m_LastError;

	/// <summary>
	/// Set by OnCustomAuthenticationFailed before any of its early returns, and read later by
	/// OnConnectFailResult. The value "err_invalid_version" makes that callback quit the game
	/// instead of clearing the field.
	/// </summary>
	protected string m_CustomAuthenticationFailMessage;
	/// <summary>
	/// One table reused by every matchmaking call, so keys persist between calls. For example, the
	/// game counter written in SelectRoom is still present when OnPhotonRandomJoinFailed creates a
	/// room, even though that method only rewrites level and league.
	/// </summary>
	protected System.Collections.Hashtable m_CustomRoomProperties = new System.Collections.Hashtable();

	/// <summary>
	/// Written first by ConnectToServer and read by the cancel, room-selection, join and reconnect
	/// paths. A reconnect passes it back into ConnectToServer, so the retry keeps the same mode.
	/// </summary>
	public EMode m_CurrentMode;

	protected int[]     m_SkillGameArr;
	/// <summary>
	/// Decrypts the nickname, portrait URL and ridicule strings that the server sends for users.
	/// </summary>
	public CLHSAES256   m_AES;

	/// <summary>
	/// Both fields are created here, so the skill array and the AES helper exist before any
	/// response can be decoded.
	/// </summary>
	public CGNTeamManagerBase()
	{
		m_SkillGameArr = CGNSkillSystem.CreateIntArrayForExport();
		
		m_AES = new CLHSAES256("REPLACE_WITH_32_CHAR_AES256_KEY!");
	}

	// -功能: 獲取界面相機
	// - 傳回: 成功傳回第一個界面相機，失敗傳回主相機的界面相機
	protected UICamera GetUICamera()
	{
		// 取界面相機
		GameObject gobj = GameObject.Find("UICamera");
		// GameObject.Find returns only an active object with that exact name. When there is none,
		// the main camera of the last framework is used instead. GetComponent can still return
		// null if that object has no UICamera.
		if (gobj != null)
		{
			return gobj.GetComponent<UICamera>();
		}

		// 失敗的傳回原始相機
		return CLHSFrameworkBase.GetLastFramework().m_MainCamera.GetComponent<UICamera>();

	}

	// - 功能: 和服務器連線取消時的作業
	protected void ConnectCancelFunc(CLHSUIDialog.EModalResult result)
	{
		// The box that called back is closing on its own, so the reference is dropped here and
		// DestroyConnectingMessageBox will not try to close it again.
		this.m_LastError = CGNPacket.EErrMsgType.ERR_OK;
		this.m_ConnectingMessageBox = null;

		// Only a cancel disconnects and leaves the screen. The MR_OK close from RoomJoined comes
		// through here too but only clears state.
		if (result == CLHSUIDialog.EModalResult.MR_CANCEL)
		{
			// 切斷連線.
			CLHSNetworkPlayerManagerBase.Disconnect();

			// 遊戲模式, 角色資訊模式分開處理
			if (this.m_CurrentMode == CGNTeamManagerBase.EMode.MODE_GAME)
			{
				// 連接失敗時回到角色資訊頁面
				CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
			}
			else
			{
				// The character UI may not exist, for example after the scene changed while
				// connecting.
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
				}
			}
		}
	}

	// - 功能: 摧毀連線中視窗
	protected void DestroyConnectingMessageBox()
	{
		// The box is closed with MR_CANCEL, so ConnectCancelFunc runs and disconnects, unless the
		// close call keeps it from firing.
		if (this.m_ConnectingMessageBox != null)
		{
			// 在目前GUI框架結束之前不能刪除應消息視窗



			this.m_ConnectingMessageBox.CloseImmediately(
				CLHSUIDialog.EModalResult.MR_CANCEL, true);
		}
			
		// The reference is cleared even when no box existed, so the method can be called any
		// number of times.
		this.m_ConnectingMessageBox = null;
	}

	/// <summary>
	/// The mode is stored before anything else because the callbacks that run later (cancel,
	/// SelectRoom, OnJoinedRoom, reconnects) branch on m_CurrentMode.
	/// </summary>
	public void ConnectToServer(EMode mode)
	{
		m_CurrentMode = mode;

		// 摧毀連線中視窗
		DestroyConnectingMessageBox();

		// Closes the battle framework's quit dialog so it cannot sit over the connecting UI.
		CGNGame.s_Singleton.m_Value.m_BattleModeFramework.CloseQuitDialog(true);

		// In game mode the stage shows its own waiting text instead of a modal box. Without a
		// stage client the method returns before any connection is made.
		if (mode == EMode.MODE_GAME)
		{
			CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
			if (stgClient == null)
			{
				return;
			}

			// 在畫面左上顯示連線中訊息
			stgClient.ShowWaitingUI();
		}
		else
		{
			// 創建連線中視窗
			CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
			param.Init();
			param.m_UICamera = GetUICamera();
			// Z of -100 puts the box in front of other UI at the same position. It has only a
			// cancel button, which reaches ConnectCancelFunc.
			param.m_Z = -100.0f;
			param.m_Height = 200;
			param.m_ConfirmButton = false;
			param.m_CancelButton = true;
			param.m_Modal = true;
			this.m_ConnectingMessageBox = CLHSNGUIMessageBox.ShowMessage("connecting", param, 
				ConnectCancelFunc, null);
		}

		// The version string is always "3,".
		string version = string.Format("{0},", 3);
		// The user index from the last login is sent as the user id; before any USERINFO response
		// it holds whatever value the static field started with.
		string myuserid = CLHSNetworkPlayerManagerBase.s_MyUserIndex.ToString();

		// 選擇使用的port號碼
		int port;
		// 4530 over TCP and 5055 otherwise are Photon's default master-server ports for those
		// protocols.
		if (PhotonNetwork.networkingPeer.UsedProtocol == ConnectionProtocol.Tcp)
		{
			port = 4530;
		}
		else
		{
			port = 5055;
		}

		// 指定服務器
		string ip;
		// A kept master IP takes priority over the list, so a reconnect goes back to the server of
		// the last connection.
		if (!string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP))
		{
			ip = CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP;
		}
		else
		{
			if (this.m_ServerIPs.Count == 0)
			{
				// OnDisconnectedResult sends the player back to the character view or cancels the
				// character UI once the message is confirmed.
				ShowConnectionErrorMessage(CLHSOutStringManager.s_Singleton.GetOutString("noconnectableserver"), OnDisconnectedResult);
				return;
			}
			else
			{
				// Random.value lies in [0,1]. With 3 addresses the factor is 2.9, the product lies
				// in [0,2.9], and truncation gives 0, 1 or 2. The 0.1 keeps a value of exactly 1
				// from producing index 3.
				ip = this.m_ServerIPs[(int)(UnityEngine.Random.value * (float)(this.m_ServerIPs.Count - 0.1f))];
			}
		}

		// 審查模式
		if (Debug.isDebugBuild)
		{
			// The last argument is true for every mode except MODE_CHARVIEW and MODE_GAME.
			ConnectServer(ip, port, myuserid, version, mode != EMode.MODE_CHARVIEW && mode != EMode.MODE_GAME);
		}
		else
		{
			ConnectServer(ip, port, myuserid, version, mode != EMode.MODE_CHARVIEW && mode != EMode.MODE_GAME);
		}
	}

	public void SendAbandonPacket(CGNTeam team)
	{
		// The team is passed as the packet target, and the shared empty dictionary is the payload.
		SendPacket(team, (int)CGNPacket.EPakcetType.PACKET_ABANDON, m_EmptyParameters);
	}

	// - 功能: 選擇伺服器房間
	protected override void SelectRoom()
	{
		CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
		// The level is written on every selection so matchmaking sees the current level, not one
		// left from an earlier connection.
		m_CustomRoomProperties[CGNPacket.s_RoomPropertyLevel] = das.GetLevel();

		int[] gamecount = new int[3];
		int dummy = 0;
		// The counter is exported into a three-int array. The ref int starts at 0 and its value
		// after the call is not used.
		das.m_GameCounter.ExportToIntArray(gamecount, ref dummy);
		m_CustomRoomProperties[CGNPacket.s_RoomPropertyGameCounter] = gamecount;

		// A kept room name means a rejoin, and it wins over every mode check.
		// OnPhotonJoinRoomFailed handles a room that no longer exists.
		if (!string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName))
		{
			PhotonNetwork.JoinRoom(CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName);
		}
		else if (this.m_CurrentMode == EMode.MODE_GAME)
		{
			// Update and ClearAllInactivePlayers run before matchmaking, so players from an
			// earlier room are not carried into the new one.
			Update();
			ClearAllInactivePlayers();

			CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;

			//friendmatch
			if(stgClient.m_GameType != CGNStageBase.EGameType.GAME_FRIENDMATCH)
			{
				CGNGameSetting.CGNLeagueSetting gamesetting = 
					CGNGameSetting.GetLeagueSetting(stgClient.m_GameType);
				// Gold is checked before emblems. For example, with 50 gold and m_GameGold 100,
				// m_GameSelectBilling becomes 1 and the player returns to the character view
				// without joining. An emblem shortfall sets 2 instead.
				if ((int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold < 
					gamesetting.m_GameGold)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
						CGNCharUI.s_Singleton.m_Value.m_GameSelectBilling = 1;
					stgClient.m_Owner.ReturnToCharView(true);
					return;
				}
				if ((int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Emblem < 
					gamesetting.m_GameEmblem)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
						CGNCharUI.s_Singleton.m_Value.m_GameSelectBilling = 2;
					stgClient.m_Owner.ReturnToCharView(true);
					return;
				}
			}
			// The league property is 1 to 3 for the leagues, 101 for royal rumble, 102 for max
			// match, and 0 for random and friend matches. Because it is part of the expected
			// properties, random joins only find rooms of the same league.
			int league = 0;
			switch(stgClient.m_GameType)
			{
			case CGNStageBase.EGameType.GAME_LEAGUE1:
				league = 1;
				break;	
			case CGNStageBase.EGameType.GAME_LEAGUE2:
				league = 2;
				break;	
			case CGNStageBase.EGameType.GAME_LEAGUE3:
				league = 3;
				break;
			case CGNStageBase.EGameType.GAME_ROYALRUMBLE:
				league = 101;
				break;
			case CGNStageBase.EGameType.GAME_MAXMATCH:
				league = 102;
				break;
			}
			m_CustomRoomProperties[CGNPacket.s_RoomPropertyLeague] = league;
			// Any game type without a case here, such as GAME_TRAINING, neither joins nor creates
			// a room in this method.
			switch (stgClient.m_GameType)
			{
			case CGNStageBase.EGameType.GAME_RANDOM:
			case CGNStageBase.EGameType.GAME_LEAGUE1:
			case CGNStageBase.EGameType.GAME_LEAGUE2:
			case CGNStageBase.EGameType.GAME_LEAGUE3:
			case CGNStageBase.EGameType.GAME_ROYALRUMBLE:
			case CGNStageBase.EGameType.GAME_MAXMATCH:
				// The whole property table is matched against open rooms, and 0 as the second
				// argument accepts any player limit.
				PhotonNetwork.JoinRandomRoom(m_CustomRoomProperties, 0);
				break;
			case CGNStageBase.EGameType.GAME_FRIENDMATCH: 
				// A friend match creates a hidden room for two named after this user's UID. The friend
				// is told about it later, from RoomJoined, through FriendMatchCreate.
				PhotonNetwork.CreateRoom(CLHSCommonDatum.s_UID + "_Match_", false, true, 2, m_CustomRoomProperties, null);
				break;
			}
		}
		else
		{
			// Every mode other than MODE_GAME creates a one-player room that is neither visible
			// nor open, named after the UID, so only this client is ever in it.
			PhotonNetwork.CreateRoom(CLHSCommonDatum.s_UID + "_Store_", false, false, 1, m_CustomRoomProperties, null);
		}
	}

	/// <summary>
	/// Runs when no open room matched the expected properties. It creates one with the same level
	/// and league, so the next player looking for this league can join it.
	/// </summary>
	protected override void OnPhotonRandomJoinFailed()
	{
		CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
		m_CustomRoomProperties[CGNPacket.s_RoomPropertyLevel] = das.GetLevel();
		// The league is mapped as in SelectRoom, so the new room is found by the same game type.
		int league = 0;
		switch(stgClient.m_GameType)
		{
		case CGNStageBase.EGameType.GAME_LEAGUE1:
			league = 1;
			break;	
		case CGNStageBase.EGameType.GAME_LEAGUE2:
			league = 2;
			break;	
		case CGNStageBase.EGameType.GAME_LEAGUE3:
			league = 3;
			break;
		case CGNStageBase.EGameType.GAME_ROYALRUMBLE:
			league = 101;
			break;
		case CGNStageBase.EGameType.GAME_MAXMATCH:
			league = 102;
			break;
		}
		m_CustomRoomProperties[CGNPacket.s_RoomPropertyLeague] = league;

		if (stgClient.m_GameType == CGNStageBase.EGameType.GAME_RANDOM)
		{
			CGNSaveData.EGameCounterCode code;
			CGNSaveData.EGameCounterCode speccode;
			int dummy;
			// Only the special counter code decides the room below. The plain code and the
			// remaining out value are not used.
			CGNSaveData.AnalizeGameCounter(out code, out speccode, out dummy, (int)das.m_GameCounter);

			// Random matches check the game counter. A special counter code opens a one-player
			// room named after the UID; the normal code (NONE) opens an unnamed, visible, open two-player
			// room for others to join.
			if (speccode != CGNSaveData.EGameCounterCode.NONE)
			{
				PhotonNetwork.CreateRoom(CLHSCommonDatum.s_UID + "_Special_", false, false, 1, m_CustomRoomProperties, null);
			}
			else
			{
				// A null name lets Photon assign a unique room name.
				PhotonNetwork.CreateRoom(null, true, true, 2, m_CustomRoomProperties, null);
			}
		}
		else
		{
			// Leagues, royal rumble and max match always open a visible, open two-player room when
			// no match is found.
			PhotonNetwork.CreateRoom(null, true, true, 2, m_CustomRoomProperties, null);
		}
	}

	/// <summary>
	/// Kept connection info is cleared first, so neither the error path nor the reconnect below
	/// reuses the room that just failed.
	/// </summary>
	public override void OnPhotonJoinRoomFailed()
	{
		// 連線時所有保管的資訊刪除
		CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();

		CGNStageClient StgClient = CGNStageClient.s_Singleton.m_Value;
		// A stage that is already past STATUS_IDLE gets an error box. With no stage, or an idle
		// one, the client disconnects and reconnects in the same mode.
		if (StgClient != null && StgClient.m_Status != CGNStageBase.EStatus.STATUS_IDLE)
		{
			CLHSNetworkPlayerManagerBase.Disconnect();

			DestroyConnectingMessageBox();

			// 顯示錯誤訊息之前, 刪除基本遊戲視窗
			if (CGNStageClient.s_Singleton.m_Value != null)
			{
				CGNGame.s_Singleton.m_Value.m_BattleModeFramework.CloseQuitDialog(true);
			}
			else if (CGNCharUI.s_Singleton.m_Value == null)
			{
				return;
			}

			// 創建錯誤訊息文字方塊
			CLHSNGUIMessageBox.StrParam msgprm = new CLHSNGUIMessageBox.StrParam();
			msgprm.Init();
			msgprm.m_UICamera = GetUICamera();
			msgprm.m_X = 0;
			msgprm.m_Y = 0;
			msgprm.m_Z = -100;
			msgprm.m_Width = 350;
			msgprm.m_Height = 200;
			msgprm.m_Color = new Color(1, 0.5f, 0.5f, 1);
			msgprm.m_Modal = true;
			msgprm.m_ConfirmButton = true;
			msgprm.m_ConvertToOutString = true;
			// The box uses the "connectfailed" key, converted through the out-string table.
			// Confirming it calls OnDisconnectedResult, which leaves the stage or cancels the
			// character UI.
			CLHSNGUIMessageBox msg = CLHSNGUIMessageBox.ShowMessage(
				"connectfailed", msgprm, OnDisconnectedResult, null);
		}
		else
		{
			// 切斷連線.
			CLHSNetworkPlayerManagerBase.Disconnect();

			// 從新連線作業
			ConnectToServer(m_CurrentMode);
		}
	}

	protected override void RoomJoined(bool newlyjoined)
	{
		// The base handler runs before any UI change here, so player state is in place when the
		// stage status is changed.
		base.RoomJoined(newlyjoined);

		if (!newlyjoined)
		{
			// 商店模式時本位聲呼叫
			SessionIDReiceived();
		}

		if (this.m_CurrentMode == EMode.MODE_GAME)
		{
			// In the room the stage waits for its match; the wait is what sends for the boss after 10 s (CGNStageClient.Round.cs).
			CGNStageClient waitingstage = CGNStageClient.s_Singleton.m_Value;
			// Only a stage still in STATUS_TEAMSETTING moves to STATUS_BEFORE_START with its timer
			// reset to 0. A stage in any other status is left alone, for example after a rejoin
			// mid-match.
			if (waitingstage != null && waitingstage.m_Status == CGNStageBase.EStatus.STATUS_TEAMSETTING)
			{
				waitingstage.m_Status = CGNStageBase.EStatus.STATUS_BEFORE_START;
				waitingstage.m_StatusTime = 0;
			}

			// master不是本位時, 刪除連線中視窗.
			if (m_MasterPlayer != m_MyPlayer)
			{
				// Closing with MR_OK reaches ConnectCancelFunc, which only disconnects on
				// MR_CANCEL, so this close only clears the box state.
				if (this.m_ConnectingMessageBox != null)
				{
					this.m_ConnectingMessageBox.Close(CLHSUIDialog.EModalResult.MR_OK);
				}
			}
			else
			{
				// The master of a friend match registers the room for the friend named in
				// m_GameTypeParam2. It passes the kept master IP and room name so the friend can
				// find the same server and room.
				CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
				if(stgClient.m_GameType == CGNStageBase.EGameType.GAME_FRIENDMATCH &&
				   !string.IsNullOrEmpty(stgClient.m_GameTypeParam2))
				{
					// friend match register
					CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(FriendMatchCreate(CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP,
						CLHSNetworkPlayerManagerBase._RoomName,stgClient.m_GameTypeParam2), false));
				}
			}

			// 刪除基本遊戲視窗
			CGNGame.s_Singleton.m_Value.m_BattleModeFramework.CloseQuitDialog(true);
		}
		else
		{
			// Outside game mode, joining the room ends the wait, so the connecting box is removed.
			DestroyConnectingMessageBox();
		}
	}

	/// <summary>
	/// RoomJoined runs before PACKET_USERDATA is sent, so the stage status and UI are updated
	/// first.
	/// </summary>
	protected override void OnJoinedRoom()
	{
		RoomJoined(true);

		// 傳送UserData封包.
		CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		// Key 4 carries the hardware ID in every mode.
		parameters[(byte)4] = CLHSCommonDatum.s_HardwareID;

		// A store's connection reports no game type: the answer to its user data starts the store's
		// packet (SessionIDReiceived).
		if (this.m_CurrentMode != EMode.MODE_GAME)
		{
			// Outside game mode only keys 4 and 53 are sent. The game-type keys 13 to 15 are left
			// out.
			parameters[(byte)53] = das.m_FixedPaySubscribed;
			SendPacket(null, (int)CGNPacket.EPakcetType.PACKET_USERDATA, parameters);
			return;
		}

		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
		// Game mode without a stage has nothing to play, so the connection is dropped without
		// sending anything.
		if (stgClient == null)
		{
			CLHSNetworkPlayerManagerBase.Disconnect();
			return;
		}
		parameters[(byte)13] = (int)stgClient.m_GameType;
		// Key 13 carries the game type. For random and league games, keys 14 and 15 are sent as a
		// long 0 and an empty string. Friend, royal rumble and max match send the stage's two
		// parameters. Training and unknown types disconnect without sending.
		switch (stgClient.m_GameType)
		{
		case CGNStageBase.EGameType.GAME_TRAINING:
			CLHSNetworkPlayerManagerBase.Disconnect();
			return;
		case CGNStageBase.EGameType.GAME_RANDOM:
		case CGNStageBase.EGameType.GAME_LEAGUE1:
		case CGNStageBase.EGameType.GAME_LEAGUE2:
		case CGNStageBase.EGameType.GAME_LEAGUE3:
			parameters[(byte)14] = 0L;
			parameters[(byte)15] = string.Empty;
			break;
		case CGNStageBase.EGameType.GAME_FRIENDMATCH:
		case CGNStageBase.EGameType.GAME_ROYALRUMBLE:
		case CGNStageBase.EGameType.GAME_MAXMATCH:
			parameters[(byte)14] = stgClient.m_GameTypeParam1;
			parameters[(byte)15] = stgClient.m_GameTypeParam2;
			break;
		default:
			CLHSNetworkPlayerManagerBase.Disconnect();
			return;
		}
		parameters[(byte)53] = das.m_FixedPaySubscribed;
		SendPacket(null, (int)CGNPacket.EPakcetType.PACKET_USERDATA, parameters);

		// Logs the master's network ID, or -1 when there is no master player yet.
		Debug.Log("MasterID: " + (this.m_MasterPlayer != null ? this.m_MasterPlayer.m_NetworkID : -1));
	}

	public override void PlayerIsRemoved(CLHSNetworkPlayerBase player)
	{
		base.PlayerIsRemoved(player);
	}

	// - 功能: 自己的資訊送出
	protected override void SendMyData(PhotonPlayer player)
	{
	}

	/// <summary>
	/// Returns true when the response is consumed here. It returns false only for a one-time-item
	/// use by an unknown user. Unmatched in-room codes are passed to the base class.
	/// </summary>
	public override bool ProcessCustomResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
	{
		CGNStageClient basestage = CGNStageClient.s_Singleton.m_Value;

		// 商店封包
		if (!operationResponse.Parameters.ContainsKey((byte)ParameterCode.RoomName))
		{
			switch (operationResponse.OperationCode)
			{
			// Both the store packet types and the game-server store's own codes go to the
			// subclass. Its bool result is ignored.
			case (byte)CGNPacket.EPakcetType.PACKET_BUYITEM:
			case (byte)CGNPacket.EPakcetType.PACKET_SENDMYEQUIPMENTS:
			case (byte)CGNPacket.EPakcetType.PACKET_SENDMYSTATUS:
			case (byte)CGNPacket.EPakcetType.PACKET_FINDNEW:
			case (byte)CGNPacket.EPakcetType.PACKET_MYDATA:
			case (byte)CGNPacket.EPakcetType.PACKET_ID_CHANGE:
			// The game server store's answers come in the codes it sent (CGNTeamManager_GameServerStore).
			case (byte)CGNRuleManager.EPacketID.BUYITEM:
			case (byte)CGNRuleManager.EPacketID.SENDMYEQUIPS:
			case (byte)CGNRuleManager.EPacketID.APPLYUPGRADE:
			case (byte)CGNRuleManager.EPacketID.INITSETTING:
			case (byte)CGNRuleManager.EPacketID.RESETUPGRADE:
			case (byte)CGNRuleManager.EPacketID.CHANGEBACKNUMBER:
			case (byte)CGNRuleManager.EPacketID.RESETSEX:
				ProcessStoreResponse(operationResponse);
				break;
			case (byte)CGNPacket.EPakcetType.PACKET_USERINFO:
			{
				long userindex = (long)operationResponse.Parameters[(byte)1];
				int networkid = (int)operationResponse.Parameters[(byte)13];
				// A negative network ID cannot be registered as an active player, so the error is
				// shown and the connection dropped.
				if (networkid < 0)
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "UserData is received. but networkid < 0");
					CLHSNetworkPlayerManagerBase.Disconnect();
					break;
				}

				// An unknown user index gets a new team added to m_Players. AddActivePlayer then
				// binds that team to the network ID either way.
				CGNTeam userteam = (CGNTeam)GetPlayer(userindex);
				if (userteam == null)
				{
					userteam = new CGNTeam(userindex, CGNStageClient.s_Singleton.m_Value);
					m_Players.Add(userteam);
				}
				userteam.m_SessionID = (long)operationResponse.Parameters[(byte)3];
				AddActivePlayer(userteam, networkid);

				CGNSaveData userdas;
				// For this client's own team, the existing save data is updated in place. The user
				// index, push user ID and session ID are also stored before SessionIDReiceived is
				// called.
				if (userteam == m_MyPlayer)
				{
					userdas = CGNGame.s_Singleton.m_Value.m_SaveData;
					CLHSNetworkPlayerManagerBase.s_MyUserIndex = userindex;
					ECPNManager.s_UserID = CLHSNetworkPlayerManagerBase.s_MyUserIndex.ToString();
					CLHSNetworkPlayerManagerBase.s_MySessionID = userteam.m_SessionID;
					SessionIDReiceived();
				}
				else
				{
					userdas = new CGNSaveData();
				}
				// Only other players take user ID, nickname, font and portrait from the packet, so
				// this client's own profile is not replaced. Nickname (key 68) and portrait URL
				// (key 70) are decrypted with m_AES.
				if (userteam != m_MyPlayer)
				{
					userdas.m_UserID = (string)operationResponse.Parameters[(byte)2];
					userdas.m_NickName = m_AES.AESDecrypt256((string)operationResponse.Parameters[(byte)68]);
					userdas.m_NickFont = (string)operationResponse.Parameters[(byte)69];
					userdas.m_PortraitCode = (int)operationResponse.Parameters[(byte)14];
					userdas.m_PortraitURL = m_AES.AESDecrypt256((string)operationResponse.Parameters[(byte)70]);
				}
				userdas.m_Sex = (CGNSaveData.ESex)(int)operationResponse.Parameters[(byte)15];
				userdas.m_BackNumber = (int)operationResponse.Parameters[(byte)16];
				short itemindex;
				short itemvariation;
				// Keys 17 to 21 hold the five equipment slots. Each int is split by
				// DecodePartEquip into an item index and a variation.
				for (int equipindex = 0; equipindex < 5; equipindex++)
				{
					CGNShopItem.DecodePartEquip(out itemindex, out itemvariation,
					                            (int)operationResponse.Parameters[(byte)(17 + equipindex)]);
					userdas.m_aPartItemIndices[equipindex] = itemindex;
					userdas.m_aPartItemVariations[equipindex] = itemvariation;
				}
				userdas.m_Level = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)22];
				userdas.m_PowerLevel = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)23];
				userdas.m_AgilityLevel = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)24];
				int strengkick = (int)operationResponse.Parameters[(byte)25];
				int strengradius = (int)operationResponse.Parameters[(byte)26];
				int strengscale = (int)operationResponse.Parameters[(byte)27];
				int strengkeep = (int)operationResponse.Parameters[(byte)28];
				int strengjump = (int)operationResponse.Parameters[(byte)29];
				int strengoff = (int)operationResponse.Parameters[(byte)30];
				int strengdef = (int)operationResponse.Parameters[(byte)31];
				int fatigue = (int)operationResponse.Parameters[(byte)32];
				// The standing is chosen by the current stage's game type, or by GAME_RANDOM when
				// there is no stage.
				CGNSaveData.CStanding userstanding = userdas.GetStanding(basestage != null ? basestage.m_GameType : CGNStageBase.EGameType.GAME_RANDOM);
				userstanding.ImportFromIntArray((int[])operationResponse.Parameters[(byte)88]);
				userteam.m_TempBuffData = (int[])operationResponse.Parameters[(byte)89];
				userteam.m_TempUsedItems = (int[])operationResponse.Parameters[(byte)90];
				userdas.m_SkillSystem.ImportGameDataFromIntArray((int[])operationResponse.Parameters[(byte)91]);
				userdas.m_Fatigue = (StrTALDELOREncryptedInt)fatigue;
				//fixedpay user
				object is_fixedpaysubscribed = false;
				// Key 53 is optional. When it is missing, TryGetValue leaves null, the is-bool
				// test fails, and the flag becomes false.
				operationResponse.Parameters.TryGetValue((byte)53, out is_fixedpaysubscribed);
				userdas.m_FixedPaySubscribed = is_fixedpaysubscribed is bool && (bool)is_fixedpaysubscribed;
				// m_ControlEnabled is saved before SetupWithSaveData and written back after it, so
				// the value survives the setup.
				bool controlenabled = userteam.m_ControlEnabled;
				userteam.SetupWithSaveData(userdas);
				userteam.m_ControlEnabled = controlenabled;
				CGNTeamStat userstat = userteam.m_Stat;
				// The server's raw fixed-point strengths go into the original stat data after the
				// setup. Revert is called only once all seven values are in place.
				userstat.m_OriginalData.m_KickSpeed.SetRawData(strengkick);
				userstat.m_OriginalData.m_KickRadius.SetRawData(strengradius);
				userstat.m_OriginalData.m_KeeperScale.SetRawData(strengscale);
				userstat.m_OriginalData.m_KeeperRunSpeed.SetRawData(strengkeep);
				userstat.m_OriginalData.m_KeeperJumpSpeed.SetRawData(strengjump);
				userstat.m_OriginalData.m_Offence = strengoff;
				userstat.m_OriginalData.m_Defence = strengdef;
				userstat.Revert();

				if (userteam == m_MyPlayer && CGNCharUI.s_Singleton.m_Value != null)
				{
					// A sex equal to the enum's default value opens the initial setting UI. Any
					// other value opens the normal UI.
					if (userdas.m_Sex == default(CGNSaveData.ESex))
					{
						CGNCharUI.s_Singleton.m_Value.ShowInitSettingUI();
					}
					else
					{
						CGNCharUI.s_Singleton.m_Value.ShowProperUI();
					}
				}
				// Applies the temporary buff and used-item arrays read from keys 89 and 90, after
				// the stats were reverted.
				userteam.ApplyTempBuffAndUsedItemData();
				break;
			}
			case (byte)CGNPacket.EPakcetType.PACKET_MYITEMS:
			{
				CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
				// Both lists are cleared before import, so a null or empty array leaves them empty
				// instead of keeping old items.
				das.m_MyItems.Clear();
				int[] items = (int[])operationResponse.Parameters[(byte)88];
				if (items != null && items.Length != 0)
				{
					for (int itemcnt = 0; itemcnt < items.Length; itemcnt++)
					{
						das.m_MyItems.Add((uint)items[itemcnt]);
					}
				}
				das.m_UnequippedItems.Clear();
				items = (int[])operationResponse.Parameters[(byte)89];
				if (items != null && items.Length != 0)
				{
					for (int itemcnt = 0; itemcnt < items.Length; itemcnt++)
					{
						das.m_UnequippedItems.Add((short)items[itemcnt]);
					}
				}
				das.m_Gold = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)13];
				das.m_EXP = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)14];
				// Keys 15 to 18 fill the four one-time item counts.
				for (int onetimeindex = 0; onetimeindex < 4; onetimeindex++)
				{
					das.m_aOneTimeItems[onetimeindex] = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)(15 + onetimeindex)];
				}
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
				}
				break;
			}
			}

			// Every response without a room name counts as handled, including codes that matched
			// no case.
			return true;
		}

		// Room responses are dropped (while still counting as handled) unless they name the
		// current room, a stage exists, and it is a multiplayer stage.
		string roomName = (string)operationResponse.Parameters[(byte)ParameterCode.RoomName];
		if (string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase._RoomName) || roomName != CLHSNetworkPlayerManagerBase._RoomName)
		{
			return true;
		}
		if (basestage == null)
		{
			// 如果basestage是null(在房之前或者接房失敗時)傳送失敗
			return true;
		}
		if (!basestage.IsMultiPlay())
		{
			return true;
		}

		CGNStageClientAddonNetwork stage = (CGNStageClientAddonNetwork)basestage.m_Addon;

		// The error is reset on every accepted room response, so a PACKET_ERROR followed by any
		// other room response leaves ERR_OK again.
		this.m_LastError = CGNPacket.EErrMsgType.ERR_OK;
		// Key 1, the user index, is read before the switch, so every room response must carry it.
		long usrindex = (long)operationResponse.Parameters[(byte)1];
		switch (operationResponse.OperationCode)
		{
		case (byte)CGNPacket.EPakcetType.PACKET_GAMEBEGIN:
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_ERROR:
			this.m_LastError = (CGNPacket.EErrMsgType)(int)operationResponse.Parameters[(byte)13];
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_RESULT:
			CGNPacket.EErrMsgType resultcode = (CGNPacket.EErrMsgType)(int)operationResponse.Parameters[(byte)13];
			switch(resultcode)
			{
			case CGNPacket.EErrMsgType.ERR_INVALID_RESULT:
				// Only ERR_INVALID_RESULT triggers an answer: this client resends the result it
				// computed earlier. Other result codes are ignored.
				stage.SendResultPacket(this.m_MyPlayer as CGNTeam, stage.m_SendingComputeResult);
				break;
			default:
				break;
			}
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_STAGE_START:
			// The match is starting, so the connecting box is removed if one is still open.
			DestroyConnectingMessageBox();
			long firstkick = (long)operationResponse.Parameters[(byte)13];
			long lastkick = (long)operationResponse.Parameters[(byte)14];
			basestage.m_GameType = (CGNStageBase.EGameType)(int)operationResponse.Parameters[(byte)15];
			// Keys 58 to 61 arrive as doubles and keys 16 to 22 as ints. A different boxed type
			// fails the cast.
			basestage.m_GameSetting.m_GoldFactor = (double)operationResponse.Parameters[(byte)58];
			basestage.m_GameSetting.m_EXPFactor = (double)operationResponse.Parameters[(byte)59];
			basestage.m_GameSetting.m_WinRankFactor = (double)operationResponse.Parameters[(byte)60];
			basestage.m_GameSetting.m_LoseRankFactor = (double)operationResponse.Parameters[(byte)61];
			basestage.m_GameSetting.m_NumFreeItems = (int)operationResponse.Parameters[(byte)16];
			basestage.m_GameSetting.m_NumMaxItems = (int)operationResponse.Parameters[(byte)17];
			basestage.m_GameSetting.m_EmblemBonus = (int)operationResponse.Parameters[(byte)18];
			basestage.m_GameSetting.m_BossIndex = (int)operationResponse.Parameters[(byte)19];
			basestage.m_GameSetting.m_GameEmblem = (int)operationResponse.Parameters[(byte)20];
			basestage.m_GameSetting.m_GameGold = (int)operationResponse.Parameters[(byte)21];
			basestage.m_RematchCount = (int)operationResponse.Parameters[(byte)22];
			// Key 88 alone decides whether the factor tables are read. When it is present, keys 89
			// to 91 are expected as well.
			if(operationResponse.Parameters.ContainsKey((byte)88))//general item factor
			{
				CGNGameSetting.SetAddItemFactorInfos((int[])operationResponse.Parameters[(byte)88]);
				CGNGameSetting.SetStatFactorInfos((double[])operationResponse.Parameters[(byte)89]);
				CGNGameSetting.SetComputingFactorInfos((int[])operationResponse.Parameters[(byte)90]);
				CGNGameSetting.SetBuffFactorInfos((int[])operationResponse.Parameters[(byte)91]);
			}

			// The kicking order is set last, after every game setting from this packet is stored.
			basestage.SetFirstAndLastKickTeam(firstkick, lastkick);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_STAGE_CHANGETEAM:
			int gameround = (int)operationResponse.Parameters[(byte)13];
			int roundindex = (int)operationResponse.Parameters[(byte)14];
			basestage.SetRoundAndIndex(gameround, roundindex);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_STAGE_END:
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			CGNComputing.EStatus status = (CGNComputing.EStatus)(int)operationResponse.Parameters[(byte)15];
			basestage.SetRoundResult(gameround, roundindex, status);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_KICKSETUP:
			// The velocity, unbuffed speed and power arrive as raw fixed-point ints and are loaded
			// with SetRawData, not converted from real numbers.
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			StrTALDELORFixedVector3 kickvelocity = StrTALDELORFixedVector3.zero;
			kickvelocity.x.SetRawData((int)operationResponse.Parameters[(byte)15]);
			kickvelocity.y.SetRawData((int)operationResponse.Parameters[(byte)16]);
			kickvelocity.z.SetRawData((int)operationResponse.Parameters[(byte)17]);
			StrTALDELORFixedPoint nonbuffkickspeed = StrTALDELORFixedPoint.s_Zero;
			nonbuffkickspeed.SetRawData((int)operationResponse.Parameters[(byte)18]);
			StrTALDELORFixedPoint kickpower = StrTALDELORFixedPoint.s_Zero;
			kickpower.SetRawData((int)operationResponse.Parameters[(byte)19]);
			basestage.StartRound(kickvelocity, nonbuffkickspeed, kickpower);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_KICKRELEASED:
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			StrTALDELORFixedPoint defencetime = StrTALDELORFixedPoint.s_Zero;
			defencetime.SetRawData((int)operationResponse.Parameters[(byte)15]);
			StrTALDELORFixedVector2 defencetarget = StrTALDELORFixedVector2.zero;
			defencetarget.x.SetRawData((int)operationResponse.Parameters[(byte)16]);
			defencetarget.y.SetRawData((int)operationResponse.Parameters[(byte)17]);
			StrTALDELORFixedVector3 predictedballvel = StrTALDELORFixedVector3.zero;
			predictedballvel.x.SetRawData((int)operationResponse.Parameters[(byte)18]);
			predictedballvel.y.SetRawData((int)operationResponse.Parameters[(byte)19]);
			predictedballvel.z.SetRawData((int)operationResponse.Parameters[(byte)20]);
			// Defence time, a 2D target and the predicted ball velocity come from keys 15 to 20,
			// with the same raw fixed-point encoding as the kick.
			basestage.DefenceReceived(defencetime, defencetarget, predictedballvel, true);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_STAGE_TOTALRESULT:
		{
			// Totals addressed to another user are ignored. A false key 53 means the match result
			// was dropped, and none of the totals are read.
			if (usrindex != CLHSNetworkPlayerManagerBase.s_MyUserIndex)
				break;
			bool isgameresult = (bool)operationResponse.Parameters[(byte)53];
			if(!isgameresult)
			{
				basestage.TotalResultIsDropped();
				break;
			}
			long firstuser = (long)operationResponse.Parameters[(byte)13];
			long lastuser = (long)operationResponse.Parameters[(byte)14];
			int firstscore = (int)operationResponse.Parameters[(byte)15];
			int lastscore = (int)operationResponse.Parameters[(byte)16];
			int basicexp = (int)operationResponse.Parameters[(byte)17];
			int touchgoalgold = (int)operationResponse.Parameters[(byte)18];
			int catchgold = (int)operationResponse.Parameters[(byte)19];
			int rankpoint = (int)operationResponse.Parameters[(byte)20];
			int bonusexp = (int)operationResponse.Parameters[(byte)21];
			int bonusgold = (int)operationResponse.Parameters[(byte)22];
			int totalexp = (int)operationResponse.Parameters[(byte)23];
			int totalemblem = (int)operationResponse.Parameters[(byte)24];
			int totalgold = (int)operationResponse.Parameters[(byte)25];
			int numlottery = (int)operationResponse.Parameters[(byte)26];
			int lotterygold = (int)operationResponse.Parameters[(byte)27];
			int gamecount = (int)operationResponse.Parameters[(byte)28];
			int gamegold = (int)operationResponse.Parameters[(byte)29];
			int rematchemblem = (int)operationResponse.Parameters[(byte)30];
			int rematchgold = (int)operationResponse.Parameters[(byte)31];
			int expboostcnt = (int)operationResponse.Parameters[(byte)32];
			int rankboostcnt = (int)operationResponse.Parameters[(byte)33];
			int fatiguechange = (int)operationResponse.Parameters[(byte)34];
			int eventpoint = (int)operationResponse.Parameters[(byte)35];
			// Key 103 holds a DateTime in DateTime.ToBinary form.
			DateTime lastgametime = DateTime.FromBinary((long)operationResponse.Parameters[(byte)103]);
			CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
			CGNSaveData.CStanding standing = das.GetStanding(basestage.m_GameType);
			// The fatigue levels are compared before m_Fatigue is overwritten below. The alert
			// fires only when the new fatigue falls into a different level than the old one.
			if (CGNSaveData.GetFatigueLevel((int)das.m_Fatigue) != CGNSaveData.GetFatigueLevel(fatiguechange) && 
				CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.SetFatigueAlert();
			}
			int[] vals = (int[])operationResponse.Parameters[(byte)88];
			// The standing is imported before SetTotalResult, because that call reads its serial
			// wins, multiplayer games and serial losses.
			if (vals != null)
				standing.ImportFromIntArray(vals);

			das.m_EXPBoostCounter = (StrTALDELOREncryptedInt)expboostcnt;
			das.m_RankBoostCounter = (StrTALDELOREncryptedInt)rankboostcnt;
			das.m_Fatigue = (StrTALDELOREncryptedInt)fatiguechange;
			das.m_LastGameTime = lastgametime;


			basestage.SetTotalResult(firstuser, lastuser, firstscore, lastscore, basicexp, touchgoalgold, catchgold,
			                         bonusexp, bonusgold, totalexp, totalemblem, totalgold, rankpoint, (int)standing.m_NumSerialWins,
			                         (int)standing.m_NumMultiplayGames, (int)standing.m_NumSerialLoses, numlottery, lotterygold, 
			                         gamecount, gamegold, rematchemblem, rematchgold, eventpoint);
			break;
		}
		case (byte)CGNPacket.EPakcetType.PACKET_ONETIMEITEM_USED:
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			short itemcode = (short)((int)operationResponse.Parameters[(byte)15]);
			CGNTeam stat = GetPlayer(usrindex) as CGNTeam;
			if (stat == null)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "PACKET_ONETIMEITEM_USED: Invalid UserIndex {0}", usrindex);
				// An unknown user index is the only case where this method returns false.
				return false;
			}
			basestage.UseOneTimeItem(stat.m_Stat, itemcode, gameround, roundindex);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_COMPUTE_KICKSTAGE:
		{
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			int[] stageinfodata = (int[])operationResponse.Parameters[(byte)88];
			basestage.SetStageInfoData(gameround, roundindex, stageinfodata);

			// Buffs and used items are reapplied for both keepers' owners after the stage data is
			// set. A null keeper is skipped.
			if (basestage.m_FirstKeeper != null)
				basestage.m_FirstKeeper.m_Owner.ApplyTempBuffAndUsedItemData();
			if (basestage.m_LastKeeper != null)
				basestage.m_LastKeeper.m_Owner.ApplyTempBuffAndUsedItemData();

			if (usrindex == CLHSNetworkPlayerManagerBase.s_MyUserIndex)
			{
				CGNTeam owner = basestage.m_MyKeeper.m_Owner;
				CGNSaveData das = CGNGame.s_Singleton.m_Value.m_SaveData;
				// Only uses beyond the free allowance are taken from the stock. For example, with
				// 1 free item and 1 added free use, a used list of 3 counts only index 2. An item
				// code of 30002 then takes one from slot 2, since codes start at 30000.
				for (int itemcnt = basestage.m_GameSetting.m_NumFreeItems + owner.m_Stat.m_AddFreeOneItemUses; itemcnt < owner.m_Stat.m_UsedItems.Count; itemcnt++)
				{
					das.m_aOneTimeItems[owner.m_Stat.m_UsedItems[itemcnt] - 30000]--;
				}

			}
			break;
		}
		case (byte)CGNPacket.EPakcetType.PACKET_COMPUTE_DEFENCESTAGE:
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			StrTALDELORFixedVector3 computedkickvel = StrTALDELORFixedVector3.zero;
			computedkickvel.x.SetRawData((int)operationResponse.Parameters[(byte)15]);
			computedkickvel.y.SetRawData((int)operationResponse.Parameters[(byte)16]);
			computedkickvel.z.SetRawData((int)operationResponse.Parameters[(byte)17]);
			StrTALDELORFixedPoint computednonbuffspeed = StrTALDELORFixedPoint.s_Zero;
			computednonbuffspeed.SetRawData((int)operationResponse.Parameters[(byte)18]);
			StrTALDELORFixedPoint computeddefencetime = StrTALDELORFixedPoint.s_Zero;
			computeddefencetime.SetRawData((int)operationResponse.Parameters[(byte)19]);
			StrTALDELORFixedVector2 computeddefencetarget = StrTALDELORFixedVector2.zero;
			computeddefencetarget.x.SetRawData((int)operationResponse.Parameters[(byte)20]);
			computeddefencetarget.y.SetRawData((int)operationResponse.Parameters[(byte)21]);
			StrTALDELORFixedVector3 computedpredictedballvel = StrTALDELORFixedVector3.zero;
			computedpredictedballvel.x.SetRawData((int)operationResponse.Parameters[(byte)22]);
			computedpredictedballvel.y.SetRawData((int)operationResponse.Parameters[(byte)23]);
			computedpredictedballvel.z.SetRawData((int)operationResponse.Parameters[(byte)24]);
			// The server's recomputed kick, defence and ball values replace this client's values
			// for that round.
			basestage.Recompute(gameround, roundindex, computedkickvel, computednonbuffspeed, computeddefencetime, computeddefencetarget, computedpredictedballvel);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_GAMEGOLD_EXTRACT:
			usrindex = (long)operationResponse.Parameters[(byte)1];
			int emblem = (int)operationResponse.Parameters[(byte)13];
			int gold = (int)operationResponse.Parameters[(byte)14];
			// Emblems and gold are only applied when the extraction belongs to this client.
			if (usrindex == CLHSNetworkPlayerManagerBase.s_MyUserIndex)
			{
				basestage.GameGoldExtracted(emblem, gold);
			}
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_DEFENCESETUP:
			//reject
			CGNPacket.EReturnCode code = (CGNPacket.EReturnCode)(int)operationResponse.Parameters[(byte)12];
			gameround = (int)operationResponse.Parameters[(byte)13];
			roundindex = (int)operationResponse.Parameters[(byte)14];
			// A DEFENCESETUP response means the server rejected the defence, so the stage is told
			// to ignore it for that round and index.
			basestage.DefenceIgnored(gameround, roundindex);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_ONETIMEITEM_USE:
			code = (CGNPacket.EReturnCode)(int)operationResponse.Parameters[(byte)12];
			itemcode = (short)((int)operationResponse.Parameters[(byte)15]);
			// The server's return code and the item code go to the stage, which decides what the
			// answer means.
			basestage.ProcessResponse_UseOneTimeItem(code, itemcode);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_UNITDATA:
			usrindex = (long)operationResponse.Parameters[(byte)1];
			// An unknown user gets a new team, as with USERINFO. It is filled from a fresh save
			// data, never from this client's own.
			CGNTeam otherteam = (CGNTeam)GetPlayer(usrindex);
			if (otherteam == null)
			{
				otherteam = new CGNTeam(usrindex, CGNStageClient.s_Singleton.m_Value);
				m_Players.Add(otherteam);
			}

			CGNSaveData othersavedata = new CGNSaveData();
			CGNSaveData.CStanding otherstanding = othersavedata.GetStanding(basestage.m_GameType);
			// Key 68 is passed unchanged to SetupMob, while key 69 is decrypted into m_NickName
			// and key 70 is the font. This layout differs from USERINFO.
			string nickname = (string)operationResponse.Parameters[(byte)68];
			othersavedata.m_NickName = m_AES.AESDecrypt256((string)operationResponse.Parameters[(byte)69]);
			othersavedata.m_NickFont = (string)operationResponse.Parameters[(byte)70];
			othersavedata.m_PortraitCode = (int)operationResponse.Parameters[(byte)13];
			othersavedata.m_Sex = (CGNSaveData.ESex)(int)operationResponse.Parameters[(byte)14];
			othersavedata.m_BackNumber = (int)operationResponse.Parameters[(byte)15];
			otherstanding.m_NumWin = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)16];
			otherstanding.m_NumLose = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)17];
			otherstanding.m_NumDraw = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)18];
			otherstanding.m_NumAbandon = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)19];
			short otheritemindex;
			short otheritemvariation;
			// Keys 20 to 24 hold the five equipment slots here.
			for (int equipindex = 0; equipindex < 5; equipindex++)
			{
				CGNShopItem.DecodePartEquip(out otheritemindex, out otheritemvariation,
				                            (int)operationResponse.Parameters[(byte)(20 + equipindex)]);
				othersavedata.m_aPartItemIndices[equipindex] = otheritemindex;
				othersavedata.m_aPartItemVariations[equipindex] = otheritemvariation;
			}
			othersavedata.m_Level = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)25];
			othersavedata.m_PowerLevel = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)26];
			othersavedata.m_AgilityLevel = (StrTALDELOREncryptedInt)(int)operationResponse.Parameters[(byte)27];
			int otherstrengkick = (int)operationResponse.Parameters[(byte)28];
			int otherstrengradius = (int)operationResponse.Parameters[(byte)29];
			int otherstrengscale = (int)operationResponse.Parameters[(byte)30];
			int otherstrengkeep = (int)operationResponse.Parameters[(byte)31];
			int otherstrengjump = (int)operationResponse.Parameters[(byte)32];
			int otherailevel = (int)operationResponse.Parameters[(byte)33];
			int otherbonuspower = (int)operationResponse.Parameters[(byte)34];
			int otherbonusagility = (int)operationResponse.Parameters[(byte)35];
			int[] otherskilldata = (int[])operationResponse.Parameters[(byte)88];
			othersavedata.m_SkillSystem.ImportGameDataFromIntArray(otherskilldata);
			//fixedpay user
			object otheris_fixedpaysubscribed = false;
			operationResponse.Parameters.TryGetValue((byte)53,out otheris_fixedpaysubscribed);
			othersavedata.m_FixedPaySubscribed = otheris_fixedpaysubscribed is bool && (bool)otheris_fixedpaysubscribed;
			// AI level and bonus power and agility go to SetupMob. The raw strengths are written
			// after it, then the stats are reverted.
			otherteam.SetupMob(nickname, othersavedata, otherailevel, otherbonuspower, otherbonusagility);
			CGNTeamStat otherstat = otherteam.m_Stat;
			otherstat.m_OriginalData.m_KickSpeed.SetRawData(otherstrengkick);
			otherstat.m_OriginalData.m_KickRadius.SetRawData(otherstrengradius);
			otherstat.m_OriginalData.m_KeeperScale.SetRawData(otherstrengscale);
			otherstat.m_OriginalData.m_KeeperRunSpeed.SetRawData(otherstrengkeep);
			otherstat.m_OriginalData.m_KeeperJumpSpeed.SetRawData(otherstrengjump);
			otherstat.Revert();

			break;
		case (byte)CGNPacket.EPakcetType.PACKET_RIDICULE_MESSAGE:
			usrindex = (long)operationResponse.Parameters[(byte)1];
			CGNTeam sender = (CGNTeam)GetPlayer(usrindex);
			// Messages from users without a team are ignored.
			if (sender == null)
				break;
			
			string ridiculemsg = (string)operationResponse.Parameters[(byte)68];
			string nickfont = (string)operationResponse.Parameters[(byte)69];
			string defaultridicule = CLHSOutStringManager.s_Singleton.GetOutString("defaultridicule");
			// An empty message uses the localized default. So does one that decrypts to an empty
			// string. For example, an empty key 68 never reaches AESDecrypt256.
			ridiculemsg = string.IsNullOrEmpty(ridiculemsg) ? defaultridicule : m_AES.AESDecrypt256(ridiculemsg);
			if (string.IsNullOrEmpty(ridiculemsg))
				ridiculemsg = defaultridicule;
			
			basestage.SetRidicule(sender, ridiculemsg, nickfont);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_REQUEST_REMATCH:
			usrindex = (long)operationResponse.Parameters[(byte)1];
			CGNTeam req_team_rematch = (CGNTeam)GetPlayer(usrindex);
			// Rematch requests from unknown users are ignored. The status int goes to the stage
			// unchanged.
			if (req_team_rematch == null)
				break;
			int status_rematch = (int)operationResponse.Parameters[(byte)13];
			basestage.RematchReceived(req_team_rematch, status_rematch);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_CONFIRM_REMATCH:
			// The confirm status is passed to RematchStart. Elsewhere in this class, -1 is passed
			// to cancel after a disconnect.
			int status_confirm_rematch = (int)operationResponse.Parameters[(byte)13];
			basestage.RematchStart(status_confirm_rematch);
			break;
		case (byte)CGNPacket.EPakcetType.PACKET_EMOTICON:
			usrindex = (long)operationResponse.Parameters[(byte)1];
			CGNTeam target_team = (CGNTeam)GetPlayer(usrindex);
			// Emoticons from unknown users are ignored.
			if(target_team == null)
				break;
			int emoticondata = (int)operationResponse.Parameters[(byte)13];
			basestage.SetEmoticon(target_team,emoticondata);
			break;
		default:
			return base.ProcessCustomResponse(operationResponse);
		}

		return true;
	}

	/// <summary>
	/// Confirming a store error only closes the box. The connection and screen are left as they
	/// are.
	/// </summary>
	protected void OnStoreErrorResult(CLHSUIDialog.EModalResult result)
	{
	}

	/// <summary>
	/// Shows a red confirm-only box with msg, converted through the out-string table. With neither
	/// a stage nor the character UI, nothing is shown.
	/// </summary>
	public void ShowStoreErrorMessage(string msg)
	{
		DestroyConnectingMessageBox();

		// 顯示錯誤訊息之前, 刪除基本遊戲視窗
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNGame.s_Singleton.m_Value.m_BattleModeFramework.CloseQuitDialog(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
		}
		else
		{
			return;
		}

		CLHSNGUIMessageBox.StrParam msgprm = new CLHSNGUIMessageBox.StrParam();
		msgprm.Init();
		msgprm.m_UICamera = GetUICamera();
		msgprm.m_X = 0;
		msgprm.m_Y = 0;
		msgprm.m_Z = -100;
		msgprm.m_Width = 350;
		msgprm.m_Height = 200;
		msgprm.m_Color = Color.red;
		msgprm.m_Modal = true;
		msgprm.m_ConfirmButton = true;
		msgprm.m_ConvertToOutString = true;
		CLHSNGUIMessageBox message = CLHSNGUIMessageBox.ShowMessage(msg, msgprm, OnStoreErrorResult, null);
	}

	public void ShowConnectionErrorMessage(string msg, CLHSNGUIMessageBox.ResultFunc func)
	{
		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;

		// 如果省略率比較遊戲, 則切斷連接後刪除此基本遊戲
		if (stgClient == null || stgClient.m_IsAbandoning)
		{
			CLHSNetworkPlayerManagerBase.Disconnect();
			if (stgClient != null)
			{
				stgClient.m_IsAbandoning = false;
				stgClient.m_Owner.ReturnToCharView(true);
				return;
			}
		}

		DestroyConnectingMessageBox();

		// 顯示錯誤訊息之前, 刪除基本遊戲視窗
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNGame.s_Singleton.m_Value.m_BattleModeFramework.CloseQuitDialog(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value == null)
		{
			return;
		}

		// 創建錯誤訊息文字方塊
		CLHSNGUIMessageBox.StrParam msgprm = new CLHSNGUIMessageBox.StrParam();
		msgprm.Init();
		msgprm.m_UICamera = GetUICamera();
		msgprm.m_X = 0;
		msgprm.m_Y = 0;
		msgprm.m_Z = -100;
		msgprm.m_Width = 350;
		msgprm.m_Height = 200;
		msgprm.m_Color = Color.red;
		msgprm.m_Modal = true;
		msgprm.m_ConfirmButton = true;
		msgprm.m_ConvertToOutString = true;
		// The box is built from the "connectfailed" key, and func runs when it is confirmed.
		CLHSNGUIMessageBox message = CLHSNGUIMessageBox.ShowMessage(
			"connectfailed", msgprm, func, null);
		if (message == null)
		{
			return;
		}

		// 修改訊息
		if (!string.IsNullOrEmpty(msg))
		{
			message.m_MessageLabel.m_Component.text = msg;
		}
	}

	// - 功能:從連線錯誤中失敗回送
	protected void OnDisconnectedResult(CLHSUIDialog.EModalResult result)
	{
		// 商店時回送到標題畫面
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
		}
	}

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		base.OnFailedToConnectToPhoton(cause);

		// An empty message keeps the generic "connectfailed" text. OnDisconnectedResult then
		// leaves the stage or cancels the character UI.
		ShowConnectionErrorMessage(string.Empty, OnDisconnectedResult);
	}

	// - 功能: 伺服器中的連線拒絕失敗時的後續處理
	protected void OnConnectFailResult(CLHSUIDialog.EModalResult result)
	{
		// A version failure quits and opens the market store page. The message is kept, not
		// cleared.
		if (m_CustomAuthenticationFailMessage == "err_invalid_version")
		{
			CGNGame.s_Singleton.m_Value.QuitGame();
			CGNGame.GoMarket();
			return;
		}

		// 清字串
		m_CustomAuthenticationFailMessage = string.Empty;

		// 不得不再賽局 運作接線
		if (!string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName))
		{
			ConnectToServer(this.m_CurrentMode);
			return;
		}

		// 商店時 與叫之前的作業相同
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
		}
	}

	public override void OnConnectionFail(DisconnectCause cause)
	{
		base.OnConnectionFail(cause);

		string msgkeystr = null;
		string errorstr = null;
		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;

		// 基本遊戲不可用時
		if (CGNGame.s_Singleton.m_Value.m_BattleModeFramework != CLHSFrameworkBase.GetLastFramework())
		{
			return;
		}
		if (stgClient == null)
		{
			return;
		}
		if (!stgClient.IsMultiPlay())
		{
			return;
		}

		// 比較遊戲的場合
		if (stgClient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			// 細說遊戲請求（重聯） 刪除已接軌失敗的訊息
			stgClient.RematchStart(-1);
			return;
		}

		bool destroyedroom = false;
		bool isconnectionproblem = false;
		// Each cause picks an out-string key. Only a timeout and an in-game exception count as
		// connection problems that keep the rejoin info.
		switch (cause)
		{
		case DisconnectCause.TimeoutDisconnect:
			// 刪除 訊息列表. 關於伺服器傳送錯誤... 
			errorstr = "err_connection_timeout";
			isconnectionproblem = true;
			break;
		case DisconnectCause.DisconnectByServer:
			// 切斷服務器的連接乃是伺服器提供的錯誤。原因 Resource Exhaustion 等等
			errorstr = "err_disconnect_by_server";
			break;
		case DisconnectCause.DisconnectByServerLogic:
			// 這樣的場合連接對戰時是伺服器方面會將房間摧毀。
			destroyedroom = true;
			break;
		case DisconnectCause.DisconnectByServerUserLimit:
			errorstr = "err_server_limit";
			break;
		case DisconnectCause.Exception:
			// 在接線中ANR歸訊匯兌溢位/追蹤是在這個state下發生的事件
			errorstr = "err_unknown";
			isconnectionproblem = true;
			break;
		case DisconnectCause.ExceptionOnConnect:
			// 我沒有網路連線的時候會在這事件發生
			errorstr = "err_unknown";
			break;
		case DisconnectCause.InvalidRegion:
			errorstr = "err_invalid_region";
			break;
		case DisconnectCause.MaxCcuReached:
			errorstr = "err_ccu_limit";
			break;
		case DisconnectCause.SecurityExceptionOnConnect:
			errorstr = "err_security_exception";
			break;
		default:
			errorstr = "err_unknown";
			break;
		}

		// Keeping the info for connection problems is what lets OnConnectFailResult reconnect into
		// the same room.
		if (!isconnectionproblem)
		{
			CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
		}

		if (destroyedroom)
		{
			msgkeystr = "roomdestroyed";
			switch (this.m_LastError)
			{
			// ERR_OK gives no suffix, so only the "roomdestroyed" text is shown.
			case CGNPacket.EErrMsgType.ERR_OK:
				errorstr = null;
				break;
			case CGNPacket.EErrMsgType.ERR_ENEMY_DISCONNECTED:
				errorstr = "err_enemydisconnected";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_RESULT:
				errorstr = "err_invalid_result";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_CURRENTINFO:
				errorstr = "err_invalid_currinfo";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_SCOREBOARD:
				errorstr = "err_invalid_scoreboard";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_ROUNDANDINDEX:
				errorstr = "err_invalid_roundandindex";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_RESULT_MISMATCH:
				errorstr = "err_invalid_resultmismatch";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALIDROUND_RESULT:
				errorstr = "err_invalidround_result";
				break;
			case CGNPacket.EErrMsgType.ERR_PEER_NO_INROUNDINDEX:
				errorstr = "err_no_inroundindex";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_KICKSETUP:
				errorstr = "err_kicksetup";
				break;
			case CGNPacket.EErrMsgType.ERR_INVALID_DEFENCESETUP:
				errorstr = "err_defencesetup";
				break;
			default:
				errorstr = "err_unknown";
				break;
			}
		}
		else
		{
			msgkeystr = "connectfailed";
		}

		// 字幕釋義文章
		string msg = CLHSOutStringManager.s_Singleton.GetOutString(msgkeystr);
		if (errorstr != null)
		{
			msg += ": " + CLHSOutStringManager.s_Singleton.GetOutString(errorstr);
		}

		ShowConnectionErrorMessage(msg, OnConnectFailResult);
	}

	public override void OnCustomAuthenticationFailed(string msg)
	{
		base.OnCustomAuthenticationFailed(msg);
		// The message is stored before the checks below, so OnConnectFailResult can see it even
		// when no box is shown here.
		m_CustomAuthenticationFailMessage = msg;

		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;

		// 基本遊戲不可用時
		if (CGNGame.s_Singleton.m_Value.m_BattleModeFramework != CLHSFrameworkBase.GetLastFramework())
		{
			return;
		}
		if (stgClient == null)
		{
			return;
		}
		if (!stgClient.IsMultiPlay())
		{
			return;
		}

		// 賽局對照訊息中的場合
		if (stgClient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			// 無視封包出
			return;
		}
		
		// The kept info is reset, so confirming the box returns to the character view instead of
		// reconnecting, unless msg is "err_invalid_version".
		CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();

		// msg is used as an out-string key, and its localized text becomes the box message.
		ShowConnectionErrorMessage(CLHSOutStringManager.s_Singleton.GetOutString(msg), OnConnectFailResult);
	}

	protected override void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		// The player is looked up by network ID before the base handler runs, so the lookup is not
		// affected by what the base does with the player.
		CLHSNetworkPlayerBase disconnectedplayer = GetActivePlayerWithNetworkID(player.ID);
		base.OnPhotonPlayerDisconnected(player);

		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
		if (stgClient == null)
		{
			return;
		}
		
		if (stgClient.IsMultiPlay() && stgClient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			// 細說遊戲請求（重聯） 刪除已接軌失敗的訊息
			// 其他情況時不用會引起對戰比較遊戲不切斷的情況發生先注釋。
			if (disconnectedplayer == stgClient.m_FirstKickTeam ||
			    disconnectedplayer == stgClient.m_LastKickTeam)
			{
				stgClient.RematchStart(-1);
			}
		}
	}

	protected override void AutoOnOffReceived(CLHSNetworkPlayerBase otherplayer, bool onoff)
	{
		// 基本遊戲不可用時
		CGNStageClient stgClient = CGNStageClient.s_Singleton.m_Value;
		if (stgClient == null)
		{
			return;
		}

		// 我的團隊就避開
		if (otherplayer == stgClient.m_MyKeeper.m_Owner)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "PACKET_AUTOONOFF: Auto command to myteam");
			return;
		}

		// 自動/手動決斷
		CGNTeam teamobj = otherplayer as CGNTeam;
		// onoff true sets m_ControlEnabled and turns the team's AI on with argument 1. False turns
		// the AI off.
		teamobj.m_ControlEnabled = onoff;
		if (teamobj.m_ControlEnabled)
		{
			teamobj.AIOn(1);
		}
		else
		{
			teamobj.AIOff();
		}
	}

	/// <summary>
	/// Server operations that subclasses implement as coroutines. FriendMatchCreate, for example,
	/// is started through the framework's coroutine wrapper from RoomJoined.
	/// </summary>
	public abstract IEnumerator EnterStore();
	public abstract IEnumerator BuyItem(short itemid, int num, CGNShopBuyable.EDuration duration);
	public abstract IEnumerator SendMyEquips(CGNSaveData savedata, bool quiting);
	public abstract IEnumerator ApplyUpgrade(int power, int agility);
	public abstract IEnumerator ApplyInitSetting(CGNSaveData.ESex sex, int backnumber);
	public abstract IEnumerator ResetUpgrade();
	public abstract IEnumerator ChangeBackNumber(int backnumber);
	public abstract IEnumerator ResetSex();
	/// <summary>
	/// Called from RoomJoined on a rejoin and from a USERINFO response for this client's own team,
	/// after the session ID is stored.
	/// </summary>
	public abstract void SessionIDReiceived();
	/// <summary>
	/// Receives every store and account response whose code ProcessCustomResponse lists for the
	/// store.
	/// </summary>
	public abstract bool ProcessStoreResponse(ExitGames.Client.Photon.OperationResponse operationResponse);
	public abstract IEnumerator SendChangedAchievements();
	public abstract IEnumerator SendMyProfile(string nick, string nickfont, int portraitcode, string portraiturl);
	public abstract IEnumerator AwardAchievement(string ach, bool postbonus);
	public abstract IEnumerator ChangeID(string oldid, string newid);
	public abstract IEnumerator ProcessPurchase(CLHSBillingBase.CBillingInfo billinfo);
	public abstract IEnumerator CheckCoupon(string couponid);
	public abstract IEnumerator ProcessCoupon(string couponid, bool postbonus);
	public abstract IEnumerator InviteFriend(string rawFriendID,string friendID,string nick,string nickfont);
	public abstract IEnumerator SendGift(CGNRankingPlayer player);
	public abstract IEnumerator SendLike();
	public abstract IEnumerator GetMessageList();
	public abstract IEnumerator CheckGlobalMail(int mid);
	public abstract IEnumerator SendGlobalMailConfirm(int mid, bool postbonus);
	/// <summary>
	/// Started by the room master of a friend match, with the kept master IP, the room name and the
	/// friend ID.
	/// </summary>
	public abstract IEnumerator FriendMatchCreate(string masterip,string gamename,string friendid);
	public abstract IEnumerator FriendMatchDelete();
	public abstract IEnumerator FriendMatchFind(bool showmsg);
	public abstract IEnumerator ProcessSkillLottery(int num);
	public abstract IEnumerator GetSkillLotteryInfo();
	public abstract IEnumerator CheckMessageBlock(CGNRankingPlayer player, CGNCharUI.OnCheckMessageBlock onresult);
	public abstract IEnumerator BlockMessage(bool block);
	public abstract IEnumerator GoldExchange(int emblems);
	public abstract IEnumerator GoldCharge(int emblems);
	public abstract IEnumerator BuyDiscountedPotions(int num);
	public abstract IEnumerator PaymentBonusCanceled();
	public abstract IEnumerator BuyDiscountedEquip(int item1, int item2, int item3);
	public abstract IEnumerator SetRidiculeMessage(string msg);
	public abstract IEnumerator SendInquiry(string title, string email, string msg);
	public abstract IEnumerator SetCustomNickname(string nickname, string nickfont);
	public abstract IEnumerator BuySpecialBoost(CGNShopService.EService service, int index);
	public abstract IEnumerator BuyHot7(int num);

	public enum EMode : int
	{
		/// <summary>
		/// MODE_GAME is the only mode that matches or creates a shared room and shows the stage's
		/// waiting UI. Every other mode gets the connecting box and a one-player room.
		/// </summary>
		MODE_GAME = 0,
		/// <summary>
		/// MODE_CHARVIEW, like MODE_GAME, passes false as the last argument of ConnectServer. Every
		/// later mode passes true.
		/// </summary>
		MODE_CHARVIEW = 1,
		MODE_BUYITEM = 2,
		MODE_SENDMYEQUIPS = 3,
		MODE_APPLYUPGRADE = 4,
		MODE_INITSETTING = 5,
		MODE_RESETUPGRADE = 6,
		MODE_CHANGEBACKNUMBER = 7,
		MODE_RESETSEX = 8,
		MODE_UPDATEMYPROFILE = 9,
		MODE_AWARDACHIEVEMENT = 10,
		MODE_PURCHASE = 11,
		MODE_PROCESS_COUPON = 12,
		MODE_INVITE = 13,
		MODE_GIFT = 14,
		MODE_LIKE = 15,
		MODE_MSGLIST = 16,
		MODE_CONFIRMGLOBALMAIL = 17,
		MODE_PROCESSLOTTERY = 18,
		MODE_POWERUPCARD = 19,
		MODE_CHANGECARD = 20,
		MODE_SELLCARD = 21,
		MODE_SETSKILLCARDS = 22,
		MODE_DELSKILLCARDS = 23,
		MODE_UNLOCKSKILL = 24,
		MODE_CARDAUCTIONADD = 25,
		MODE_CARDAUCTIONBUY = 26,
		MODE_CARDAUCTIONCANCEL = 27,
		MODE_CARDAUCTIONCHECK = 28,
		MODE_GOLDEXCHANGE = 29,
		MODE_SETRIDICULEMSG = 30,
		MODE_SETCUSTOM_NICKNAME = 31,
		MODE_BUY_SPECIALBOOST = 32,
		MODE_BUY_HOT7 = 33,
		MODE_REGISTER_VIP = 34,
	}
}
