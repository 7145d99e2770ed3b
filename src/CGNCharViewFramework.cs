/*
 * Runs the character-view screen. Start either reshows an existing CGNCharUI or creates one and
 * loads the Ground scene. SceneIsLoaded then builds the option buttons and arms a one-frame start
 * counter. UpdateFramework counts that frame down and calls Init, then waits 2.5 seconds before
 * showing the login panel, and only after that drives the event queue and the UI's update
 * coroutine each frame. Confirming quit sets m_IsQuitting, which turns updates, escape handling
 * and GoMainTitle into no-ops. GoMainTitle leaves the screen, while ReturnToLogin rebuilds the UI
 * and resets the login and network state.
 */
using TALDELOR;
using UnityEngine;
using System.Collections;

public class CGNCharViewFramework : CLHSFrameworkBase
{
	CGNCharUI m_CharUI;
	bool m_IsQuitting = false;
	public bool m_IsClosing = false;

	/// <summary>
	/// Set to 1 by SceneIsLoaded, so Init runs on the first update after the scene is ready.
	/// </summary>
	int m_StartCounter;
	CGNCharUI.EWindowType m_StartWindowType;
	public bool m_GoBattle = false;
	public float m_EntryTimer = 0;

	public string m_ShowDailyBonusMessageWhenCharUIShow;
	public int m_NumLotteriesWhenCharUIShow;

	CGNCrowdControl m_CrowdControl = new CGNCrowdControl();
	public CLHSEventFuncQueue m_Queue = new CLHSEventFuncQueue();

	CLHSUIComponent<UIPanel> m_OptionPanel;
	public CLHSUIComponent<UIButton> m_CameraButton, m_BackButton;

	public CGNCharViewFramework()
	{
		m_NoCameraSpriteRotation = true;
	}

	public void GoMainTitle(bool force)
	{
		if(m_IsQuitting)
			return;

		// Closing takes two steps. A first non-forced call only marks closing and calls
		// CheckMyEquips(false). A second call, or a forced one, does the teardown below.
		if(force == false && m_IsClosing == false)
		{
			m_IsClosing = true;
			m_CharUI.CheckMyEquips(false);
		}
		else
		{
			m_IsClosing = false;

			CLHSNetworkPlayerManagerBase.Disconnect();

			m_CharUI.Hide();

			// This framework and every one after it are removed before the next framework starts.
			CLHSFrameworkBase.RemoveFrameworksThatAndAfter(this);
			m_BackButton.m_GameObject.SetActive(true);

			// m_GoBattle decides whether battle mode or the main title starts next.
			if(m_GoBattle)
				CGNGame.s_Singleton.m_Value.m_BattleModeFramework.StartFramework();
			else
				CGNGame.s_Singleton.m_Value.m_MainTitleFramework.StartFramework();
		}
	}

	public void StartCameraAnim()
	{
		Animation animation = m_MainCamera.GetComponent<Animation>();
		if(animation != null)
			animation.Play("Login");
	}

	/// <summary>
	/// Tears down the current UI, scene resources and object templates, saves user data, and resets
	/// the static login and network flags and the user ID. It then builds a fresh CGNCharUI and
	/// calls SceneIsLoaded directly without loading a scene, so the start counter and entry timer
	/// play the intro again.
	/// </summary>
	public void ReturnToLogin()
	{
		CGNGame.s_Singleton.m_Value.m_MainTitleFramework.StopFramework();
		CGNGame.s_Singleton.m_Value.m_BattleModeFramework.StopFramework();
		if(CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
			CLHSNGUIModalWindowBase.s_CurrentModalWindow.Dispose();
		CLHSFrameworkBase.AddAndEnableFramework(this);
		CLHSEventFuncQueue.ClearAllQueues();
		if(m_CharUI != null)
		{
			m_CharUI.CheckMyEquips(true);
			m_CharUI.Dispose();
		}
		ClearAllSceneResources(false);
		CLHS3DObjectTemplate.ClearAll();
		CLHS2DObjectTemplate.ClearAll();
		CGNGame.SaveUserData();

		ECPNManager.s_UserID = "0";

		CLHSNetworkPlayerManagerBase.ResetNetworkData();
		CGNTeamManager_WebStore.s_BasicInfoSended = false;

		CGNTeamManager_ClientStore.s_BasicInfoSended = false;
		CGNTeamManager_ClientStore.s_BasicInfoReceivedFromServer = false;

		CGNRankingManager.s_IsSocialEnabled = false;
		CGNSaveData.s_PolicyConfirmed = false;

		CLHSCommonDatum.MakeUID();

		m_CharUI = new CGNCharUI(this);
		SceneIsLoaded();
		StartCameraAnim();
	}

	public override void StartFramework()
	{
		StartFramework(CGNCharUI.EWindowType.WINDOW_NONE);
	}
	/// <summary>
	/// An explicit window type wins. WINDOW_NONE keeps the current UI's window type, or stays
	/// WINDOW_NONE if no UI exists yet.
	/// </summary>
	public void StartFramework(CGNCharUI.EWindowType wintype)
	{
		if(wintype != CGNCharUI.EWindowType.WINDOW_NONE)
			m_StartWindowType = wintype;
		else
			m_StartWindowType = m_CharUI != null ? m_CharUI.m_WindowType : CGNCharUI.EWindowType.WINDOW_NONE;

		base.StartFramework();
	}

	protected override void Start()
	{
		CLHSEventFuncQueue.ClearAllQueues();
		m_IsClosing = false;
		// An existing UI is only reshown, so SceneIsLoaded does not run and the start counter is
		// not re-armed.
		if(m_CharUI != null)
		{
			m_CharUI.m_WindowType = m_StartWindowType;
			m_CharUI.Show();
		}
		else
		{
			m_CharUI = new CGNCharUI(this);

			m_CharUI.m_WindowType = m_StartWindowType;

			// The Ground scene is loaded only if it is not already the loaded level. Otherwise
			// SceneIsLoaded is called straight away.
			if(Application.loadedLevelName != "Ground")
			{
				CGNGame.s_CustomLoadingProgressMsg = CLHSOutStringManager.s_Singleton.GetOutString("inloadinglevel");
				LoadScene("SCENE/Ground");
			}
			else
				SceneIsLoaded();
		}
	}

	public override void Dispose()
	{
		m_Queue.ClearQueue();
		if(m_CharUI != null)
			m_CharUI.Dispose();
		m_CharUI = null;
		m_CrowdControl.Dispose();
		m_CameraButton = m_BackButton = null;
		m_OptionPanel = null;
	}

	public override bool UpdateFramework()
	{
		if(m_IsQuitting)
			return true;

		// Crowd control updates only while there is no UI or the character panel is not visible.
		if(m_CharUI == null || m_CharUI.m_CharPanel == null || ! m_CharUI.m_CharPanel.activeInHierarchy)
		{
			m_CrowdControl.Update(true);
		}

		// While network calls are pending, only the UI timer advances and nothing else in the
		// update runs.
		if(CLHSNetwork.s_NumWWWCalls > 0 )
		{
			if(m_CharUI != null)
				m_CharUI.UpdateTimer();
			return true;
		}

		if(Input.GetKey(KeyCode.Menu))
			return true;

		if(m_StartCounter > 0)
		{
			--m_StartCounter;
			if(m_StartCounter == 0)
			{
				m_EntryTimer = 2.5f;	//약 2.5초 뒤에 LoginPanel이 열림
				m_CharUI.Init();
			}

			// Clears the loading message that Start set before the scene load.
			CGNGame.s_CustomLoadingProgressMsg = string.Empty;
			return true;
		}

		// The back button stays hidden while the timer runs. On the frame the timer reaches zero
		// the login panel opens, and that frame goes on to the queue update below.
		if(m_EntryTimer > 0)
		{
			m_BackButton.m_GameObject.SetActive(false);

			m_EntryTimer -= CLHSTime.s_DeltaTime;
			if(m_EntryTimer <= 0)
				m_CharUI.m_LoginPanel.SetActive(true);
			else
				return true;
		}

		m_Queue.Update();

		m_CharUI.UpdateTimer();
		// A new coroutine is started from m_CharUI.Update() on every frame that gets this far.
		s_MasterBehaviour.StartCoroutine(FrameworkCoroutine(m_CharUI.Update(), true));

		return true;
	}

	public override bool UpdateInModalFramework()
	{
		if(m_IsQuitting)
			return true;

		if(m_CharUI == null)
			return true;

		m_CharUI.UpdateInModal();
		return true;
	}


	IEnumerator BackupUserDataToServer()
	{
		//서버에 데이터를 한번 더 백업한다.
		CGNTeamManager_ClientStore clientstore = (CGNTeamManager_ClientStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		// The cast above throws InvalidCastException if the player manager is not a
		// CGNTeamManager_ClientStore. Quitting waits for the backup coroutine to finish.
		yield return s_MasterBehaviour.StartCoroutine(FrameworkCoroutine(clientstore.BackupUserData(), false));
		CGNGame.s_Singleton.m_Value.QuitGame();
	}

	void QuitDlgFunc(CLHSUIDialog.EModalResult result)
	{
		// Both Yes and OK count as confirming the quit.
		if(result == CLHSUIDialog.EModalResult.MR_YES || result == CLHSUIDialog.EModalResult.MR_OK)
		{
			m_IsQuitting = true;
			if(m_CharUI != null && m_CharUI.m_CharPanel != null)
			{
				m_CharUI.CheckMyEquips(true);
				m_CharUI.m_CharPanel.SetActive(false);
			}
			CGNGame.s_Singleton.m_Value.QuitGame();
		}
	}

	public override void ProcessEscape()
	{
		if(m_IsQuitting)
			return;

		// Checks run in this order. An open web notice closes first. During the intro or login,
		// escape quits directly unless the login-touch or policy panel is showing. After that,
		// escape acts only while the back button is visible, and an open popup consumes it.
		// Anything left falls through to the quit dialog.
		if(m_CharUI != null)
		{
			if(m_CharUI.m_WebPanel != null && m_CharUI.m_WebPanel.m_GameObject.activeSelf == true)
			{
				CGNGame.PlayBackButtonSound();
				m_CharUI.CloseWebNotice();
				return;
			}
			m_CharUI.DestroyCharUIMessageBox();
			if(m_EntryTimer > 0f || m_CharUI.m_LoginPanel == null || m_CharUI.m_LoginPanel.activeInHierarchy == true)
			{
				if((m_CharUI.m_LoginTouchPanel != null && m_CharUI.m_LoginTouchPanel.m_GameObject.activeInHierarchy == true) || (m_CharUI.m_PolicyPanel != null && m_CharUI.m_PolicyPanel.m_GameObject.activeInHierarchy == true) )
					return;

				CGNGame.PlayBackButtonSound();
				CGNGame.s_Singleton.m_Value.QuitGame();
				return;
			}
			else
			{
				if(m_BackButton == null || m_BackButton.m_GameObject.activeInHierarchy == false)
					return;

				CGNGame.PlayBackButtonSound();
				if(m_CharUI.CheckPopupClosed())
					return;
			}
		}

		CLHSNGUIMessageBox.StrParam strparam = new CLHSNGUIMessageBox.StrParam();
		strparam.Init();
		strparam.m_UICamera = GameObject.Find("UICamera").GetComponent<UICamera>();
		strparam.m_Z = -100.0f;
		strparam.m_Height = 200;
		strparam.m_YesButton = true;
		strparam.m_NoButton = true;
		strparam.m_Modal = true;
		CLHSNGUIMessageBox.ShowMessage("wantquit", strparam, QuitDlgFunc, null);
	}


	public override void SceneIsLoaded()
	{
		base.SceneIsLoaded();
		m_StartCounter = 1;

		Camera camera = GameObject.Find("UICamera").camera;
		// Widens the UI camera for screens narrower than about 1.66667. For example, ratio 1.5
		// gives 0.833335 / 1.5 ≈ 0.556, compared with 0.5 at the threshold.
		if(CLHSCommonDatum.s_ScreenRatio < 1.66667f)
			camera.orthographicSize = 0.833335f / CLHSCommonDatum.s_ScreenRatio;

		m_CrowdControl.Init();

		m_OptionPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(null, "OptionPanel");
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_OptionPanel.m_GameObject, camera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_OptionPanel.m_GameObject);
		CGNCommon.ChangeLangAtlas(m_OptionPanel.m_GameObject);

		m_CameraButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_OptionPanel.m_GameObject, "CameraButton");
		m_BackButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_OptionPanel.m_GameObject, "BackButton");
		// GoMainTitle re-enables this button.
		m_BackButton.m_GameObject.SetActive(false);	//인트로 끝나기 전에는 비활성화
	}

	public override void Render()
	{
		if(s_CurrentLoadSceneFramework != null)
			return;
	}

	public override void DrawGUI()
	{
		bool webshow = m_CharUI != null && m_CharUI.m_WebPanel != null && m_CharUI.m_WebPanel.m_GameObject.activeInHierarchy == true;
		bool showingLoginPanel = false;
		// A black full-screen loading overlay is drawn in three cases: the start counter is
		// pending, a scene is loading, or the entry has finished with none of the character, login
		// or web panels visible. It is not drawn while a modal window is open.
		if(m_StartCounter > 0 || s_CurrentLoadSceneFramework != null ||
		   (m_CharUI != null && (m_EntryTimer <= 0 && ! m_CharUI.m_CharPanel.activeInHierarchy) && ! m_CharUI.m_LoginPanel.activeInHierarchy &&
			! webshow) ||
		   showingLoginPanel)
		{
			if(CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
				return;
			GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture, ScaleMode.StretchToFill, false);
			CGNGame.ShowOnGUILoading();
		}
	}

};
