/*
 * Runs one battle stage inside the framework stack and leads back to the character view. Start
 * calls CreateBattleMode for "Stage00", which drops any old stage and loads the Ground scene, or
 * calls SceneIsLoaded directly when that scene is already loaded. SceneIsLoaded builds a new
 * CGNStageClient and sets m_StartCounter to 1. The next TIMER_ALL update sets the stage up and
 * starts it, and later frames drive its Update, LateUpdate, CustomRender and DrawGUI. Leaving goes
 * through ReturnToCharView, which either tears down at once or shows a quit dialog answered by
 * NewGameQuestionFunc; both end in _ReturnToCharView.
 */
using UnityEngine;
using TALDELOR;

public class CGNBattleModeFramework : CLHSFrameworkBase
{
	public CGNStageTemplate m_StageTemplate;

	public CGNStageClient m_Stage;
	// Utility
	int m_StartCounter;
	/// <summary>
	/// Seconds of hold, counted down by CLHSTime.s_DeltaTime in UpdateFramework only; while above 0
	/// the late update, Render and the stage GUI are skipped.
	/// </summary>
	float m_StartPauseTime;
	
	/// <summary>
	/// Reset to false by CreateBattleMode and handed to SetupFromScene and Start.
	/// </summary>
	public bool m_SaveLoaded;
	
	/// <summary>
	/// Read by SceneIsLoaded to build the stage, so it must be set before the scene finishes
	/// loading or RestartGame runs.
	/// </summary>
	public CGNStageBase.EGameType m_CreatingGameType;
	/// <summary>
	/// In a friend match its m_ID becomes m_GameTypeParam2; when it is null an empty string is
	/// used.
	/// </summary>
	public CGNRankingPlayer m_PlayingFriend;
	
	/// <summary>
	/// Both UI handles are looked up again by name on every SceneIsLoaded, and DisposeResources
	/// re-activates and drops them.
	/// </summary>
	public CLHSUIComponent<UIPanel> m_OptionPanel;
	private CLHSUIComponent<UIButton> m_BackButton;
	
	/// <summary>
	/// Holds the open quit dialog; it is cleared at the start of NewGameQuestionFunc and by
	/// CloseQuitDialog.
	/// </summary>
	public CLHSNGUIMessageBox m_QuitDialog;

	public CGNBattleModeFramework()
	{
		m_NoCameraSpriteRotation = true;
	}

	public bool CreateBattleMode(CLHSIndexedString stagename)
	{
		m_SaveLoaded = false;
		
		if (m_Stage != null) {
			m_Stage.Dispose();
		}
		m_Stage = null;
		
		return ChangeBattleMode(stagename);
	}
	
	public bool LoadAndResumeGame()
	{
		return false;
	}

	public bool SaveGame()
	{
		return false;
	}
	
	public void StartLoadedStage()
	{
	}
	
	public bool ChangeBattleMode(CLHSIndexedString stagename)
	{
		if (Application.loadedLevelName != "Ground") {
			LoadScene("SCENE/Ground");
		}
		else {
			SceneIsLoaded();
		}
		
		return true;
	}

	// Use this for initialization
	protected override void Start () {
		CLHSEventFuncQueue.ClearAllQueues();
		CreateBattleMode(string.Format("Stage{0:00}", 0));
	}
	
	public void RestartGame()
	{
		// Rebuilds the stage without reloading the scene. SceneIsLoaded disposes the current
		// stage, creates a new one with the same game type and template, and resets m_StartCounter
		// so setup runs again.
		SceneIsLoaded();
	}
	
	/// <summary>
	/// Passes force, so a live multiplayer match is torn down instead of sending an abandon packet.
	/// _ReturnToCharView has already nulled m_Stage, so ClearAllSceneResources only repeats
	/// DisposeResources and calls the base.
	/// </summary>
	public override void Dispose()
	{
		_ReturnToCharView(true);
		ClearAllSceneResources(true);
	}
	
	public void DisposeResources()
	{
		m_2DObjectManager.Clear(false);
		m_SpriteManager.Clear(false);
		m_EffectManager.Clear();
		m_SoundManager.Clear();
		// The option panel and back button are re-enabled before they are forgotten, so they are
		// not left inactive in the scene.
		if (m_OptionPanel != null) m_OptionPanel.m_GameObject.SetActive(true);
		m_OptionPanel = null;
		if (m_BackButton != null) m_BackButton.m_GameObject.SetActive(true);
		m_BackButton = null;
		
		Resources.UnloadUnusedAssets();
	}

	void _ReturnToCharView(bool force)
	{
		_ReturnToCharView(CGNCharUI.EWindowType.WINDOW_NONE, force);
	}
	
	/// <summary>
	/// Stays in the battle and only announces leaving when the match is multiplayer, Photon is
	/// connected, force is false and the stage is neither at the total result nor ended. In that
	/// case it flags m_IsAbandoning and sends an abandon packet for the player's keeper owner.
	/// Otherwise it disconnects, disposes the stage and resources, removes frameworks from this one
	/// on, and starts the character view with the given window type.
	/// </summary>
	void _ReturnToCharView(CGNCharUI.EWindowType charuitype, bool force)
	{
		if (m_OptionPanel != null) m_OptionPanel.m_GameObject.SetActive(true);
		
		if (m_Stage != null && m_Stage.IsMultiPlay() && PhotonNetwork.connected && 
			!force && m_Stage != null && 
			m_Stage.m_Status != CGNStageClient.EStatus.STATUS_TOTALRESULT && 
			m_Stage.m_Status != CGNStageClient.EStatus.STATUS_END) 
		{
			m_Stage.m_IsAbandoning = true;
			(CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase).SendAbandonPacket(m_Stage.m_MyKeeper.m_Owner);
		}
		else {
			if (m_BackButton != null) m_BackButton.m_GameObject.SetActive(true);
			
			CLHSNetworkPlayerManagerBase.Disconnect();
			CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
			// A friend match that reached STATUS_END also has its friend match deleted in a
			// coroutine, started before the stage is disposed.
			if (m_Stage != null && m_Stage.m_GameType == CGNStageBase.EGameType.GAME_FRIENDMATCH && m_Stage.m_Status == CGNStageClient.EStatus.STATUS_END) {
				CGNTeamManagerBase man = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
				s_MasterBehaviour.StartCoroutine(FrameworkCoroutine(man.FriendMatchDelete(), false));
			}
			if (m_Stage != null) {
				// The lottery count is copied to the character view framework here because the
				// stage is disposed right after.
				CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_NumLotteriesWhenCharUIShow = m_Stage.m_NumLotteriesAfterTotalResult;
				m_Stage.SetCameraRotation(Quaternion.identity);
				m_Stage.Dispose();
			}
			m_Stage = null;
			DisposeResources();
			RemoveFrameworksThatAndAfter(this);
			
			CGNGame.s_Singleton.m_Value.m_CharViewFramework.StartFramework(charuitype);
		}
	}
	
	/// <summary>
	/// Returns WINDOW_SPECIAL in every case. Dialog exits and the first check in ReturnToCharView
	/// open that window, while Dispose and the fallbacks for a missing UI root, stage or connection
	/// pass WINDOW_NONE.
	/// </summary>
	CGNCharUI.EWindowType GetShowingCharWindowType()
	{
		return CGNCharUI.EWindowType.WINDOW_SPECIAL;
	}
	
	/// <summary>
	/// Callback of the quit dialog. The option panel hidden when the dialog opened is re-enabled
	/// for every result.
	/// </summary>
	void NewGameQuestionFunc(CLHSUIDialog.EModalResult result)
	{
		m_QuitDialog = null;
		if (m_OptionPanel != null) m_OptionPanel.m_GameObject.SetActive(true);
		if (result == CLHSUIDialog.EModalResult.MR_NO) {
			// 처음부터 다시 시작
			RestartGame();
		}
		else if (result == CLHSUIDialog.EModalResult.MR_YES) {
			// 캐릭터뷰로 돌아가기
			if (m_Stage != null) {
				// Leaving here is unforced, so a live multiplayer match sends an abandon packet
				// instead of disconnecting. The stage backs up and resets the last connected
				// infos, and when there is no stage they are just reset.
				m_Stage.BackupAndResetLastConnectedInfos();
			}
			else {
				CLHSNetworkPlayerManagerBase.ResetLastConnectedInfos();
			}
			
			_ReturnToCharView(GetShowingCharWindowType(), false);
		}
		else {
			if (m_QuitDialog == null || m_QuitDialog.m_Parameter.m_CancelButton) {
				// 계속하기
				if (m_Stage != null && m_Stage.m_Status != CGNStageClient.EStatus.STATUS_TOTALRESULT) {
					// The battle panel hidden by ReturnToCharView is shown again unless the total
					// result is on screen.
					m_Stage.m_BattlePanel.SetActive(true);
				}
			}
			else {
				_ReturnToCharView(GetShowingCharWindowType(), false);
			}
		}
	}
	
	public void ReturnToCharView(bool force)
	{
		// Leaves at once when forced or when the match is over or missing. It also leaves without
		// a dialog when no UI root exists, or when a multiplayer match has lost its connection or
		// room.
		if (force || m_Stage == null || m_Stage.m_Status == CGNStageClient.EStatus.STATUS_TOTALRESULT || 
			m_Stage.m_Status == CGNStageClient.EStatus.STATUS_END) {
			_ReturnToCharView(GetShowingCharWindowType(), true);
			return;
		}
		
		UIRoot uiRoot = CLHSNGUIFuncs.FindUIRoot();
		if (uiRoot == null) {
			_ReturnToCharView(true);
			return;
		}
		
		if (m_Stage == null) {
			_ReturnToCharView(true);
			return;
		}
		
		bool bMultiPlay = m_Stage.IsMultiPlay();
		
		if (bMultiPlay) {
			if (!PhotonNetwork.connected || string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_RoomName)) {
				_ReturnToCharView(true);
				return;
			}
		}
		
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_Stage.m_UICamera.GetComponent<UICamera>();
		param.m_YesButtonText = CLHSOutStringManager.s_Singleton.GetOutString("quit");
		param.m_YesButton = true;
		param.m_NoButtonText = CLHSOutStringManager.s_Singleton.GetOutString("restart");
		// Single play gets Yes (quit), No (restart) and Cancel. Multiplayer only gets this far
		// while connected with a room name, so it gets Yes and Cancel but no restart.
		param.m_NoButton = !bMultiPlay;
		param.m_CancelButton = !bMultiPlay || (PhotonNetwork.connected && !string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_RoomName));
		param.m_X = param.m_Y = 0;
		param.m_Width = 400;
		param.m_Height = 200;
		param.m_Modal = false;
		
		string messageBoxStr;
			
		if (param.m_CancelButton)
		{
			// For a multiplayer match other than a friend match, the Yes button reads abandon and
			// the question asks about abandoning.
			if (bMultiPlay && m_Stage.m_GameType != CGNStageBase.EGameType.GAME_FRIENDMATCH) {
				param.m_YesButtonText = CLHSOutStringManager.s_Singleton.GetOutString("abandon");
				messageBoxStr = "abandonquestion";
			}
			else {
				messageBoxStr = "quitgamequestion";
			}
		}
		else
		{
			messageBoxStr = "quitgamequestion";
		}
		
		// Both panels stay hidden while the dialog is up. NewGameQuestionFunc brings back the
		// option panel, and the battle panel only when play continues.
		m_Stage.m_BattlePanel.SetActive(false);
		m_OptionPanel.m_GameObject.SetActive(false);
		m_QuitDialog = CLHSNGUIMessageBox.ShowMessage(messageBoxStr, param, NewGameQuestionFunc, null);
	}
	
	/// <summary>
	/// Closes any open dialog with MR_CANCEL, either immediately or through Close, and forgets it;
	/// with no dialog open it does nothing.
	/// </summary>
	public void CloseQuitDialog(bool immediately)
	{
		if (m_QuitDialog != null) {
			if (immediately)
				m_QuitDialog.CloseImmediately(CLHSUIDialog.EModalResult.MR_CANCEL, true);
			else
				m_QuitDialog.Close(CLHSUIDialog.EModalResult.MR_CANCEL);
			m_QuitDialog = null;
		}
	}

	// Update is called once per frame
	public override bool UpdateFramework () {
		// Returns false when there is no stage, during the start pause, or when SetupFromScene
		// fails, and true otherwise.
		if (m_Stage == null)
			return false;

		if (m_StartPauseTime > 0) {
			// Example: a pause of 0.5 with 0.2 per frame leaves 0.3 and then 0.1, each returning
			// false; at -0.1 the same frame goes on.
			m_StartPauseTime -= CLHSTime.s_DeltaTime;
			if (m_StartPauseTime > 0)
				return false;
		}
		
		if (m_TimeStatus == ETimerStatus.TIMER_ALL) {
			// With the counter at 1 from SceneIsLoaded, the first TIMER_ALL update drops it to 0,
			// sets up and starts the stage, and returns without a stage Update that frame.
			if (m_StartCounter > 0) {
				m_StartCounter--;
				if (m_StartCounter == 0) {
					if (!m_Stage.SetupFromScene(m_SaveLoaded))
						return false;
					m_Stage.Start(m_SaveLoaded);
				}
				return true;
			}
			
			// While the Menu key is held, the stage is not updated.
			if (Input.GetKey(KeyCode.Menu)) {
				return true;
			}
			
			m_Stage.Update();
			// && binds tighter than ||. The back button shows when the stage is not at the total
			// result and not in the last replay, or when the total result panel is active with its
			// quit button enabled.
			m_BackButton.m_GameObject.SetActive((m_Stage.m_Status != CGNStageClient.EStatus.STATUS_TOTALRESULT && !m_Stage.m_LastReplaying) || m_Stage.m_TotalResultPanel.activeInHierarchy && m_Stage.m_QuitButton.m_Component.isEnabled);
		}
		
		return true;
	}
	
	public override void ProcessEscape()
	{
		// Escape follows the back button's visibility, so it is ignored whenever UpdateFramework
		// has hidden that button.
		if (!m_BackButton.m_GameObject.activeInHierarchy) return;
		CGNGame.PlayBackButtonSound();
		ReturnToCharView(false);
	}
	
	public override bool LateUpdateFramework() {
		// Uses the same gates as UpdateFramework but does not count the pause down.
		if (m_StartPauseTime > 0) {
			return false;
		}

		if (m_TimeStatus == ETimerStatus.TIMER_ALL) {
			if (m_StartCounter > 0) {
				return true;
			}
			
			if (m_Stage != null) {
				m_Stage.LateUpdate();
			}
		}
		
		return true;
	}

	/// <summary>
	/// Looks up OptionPanel at the root and BackButton under it by name, disposes any current
	/// stage, and builds a new one from m_CreatingGameType, m_PlayingFriend and m_StageTemplate.
	/// Multiplayer gets the network addon and any other game type gets the single addon. Setup is
	/// deferred: m_StartCounter = 1 makes the next update call SetupFromScene and Start.
	/// </summary>
	public override void SceneIsLoaded()
	{
		base.SceneIsLoaded();
		
		m_OptionPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(null, "OptionPanel");
		m_BackButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_OptionPanel.m_GameObject, "BackButton");
		
		if (m_Stage != null)
			m_Stage.Dispose();

		Resources.UnloadUnusedAssets();
		
		m_Stage = new CGNStageClient(this, m_CreatingGameType);
		if (m_Stage.IsMultiPlay()) {
			m_Stage.m_Addon = new CGNStageClientAddonNetwork(m_Stage);
		}
		else {
			m_Stage.m_Addon = new CGNStageClientAddonSingle(m_Stage);
		}
		if (m_CreatingGameType == CGNStageBase.EGameType.GAME_FRIENDMATCH)
		{
			m_Stage.m_GameTypeParam1 = CLHSNetworkPlayerManagerBase.s_MyUserIndex;
			m_Stage.m_GameTypeParam2 = m_PlayingFriend != null ? m_PlayingFriend.m_ID : string.Empty;
		}
		m_Stage.m_Template = m_StageTemplate;
		
		m_StartCounter = 1;
	}
	
	public override void ClearAllSceneResources(bool notClearRunningSprites)
	{
		if (m_Stage != null)
			m_Stage.Dispose();
		m_Stage = null;
		
		DisposeResources();
		
		base.ClearAllSceneResources(notClearRunningSprites);
	}

	public override void Render() { //새로 짠 프레임웍에서는 Render()에서 Custom Render
		// Nothing is rendered while any framework is loading a scene, during the pause, or before
		// the stage has the player's keeper; the stage renders only under TIMER_ALL.
		if (s_CurrentLoadSceneFramework != null || m_StartPauseTime > 0) return;
		if (m_Stage == null) return;
		if (m_Stage.m_MyKeeper == null) return;
		
		if (m_TimeStatus == ETimerStatus.TIMER_ALL) {
			m_Stage.CustomRender();
		}
	}


	public override void DrawGUI()
	{
		// During the start phase, a full-screen black texture and the loading indicator cover the
		// screen; while a modal window is open, nothing is drawn.
		if (m_StartCounter > 0 || s_CurrentLoadSceneFramework != null || m_StartPauseTime > 0) {
			if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null) return;
			GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture, ScaleMode.StretchToFill, false);
			CGNGame.ShowOnGUILoading();
			return;
		}
		
		if (m_Stage == null) return;
		
		m_Stage.DrawGUI();
	}
}
