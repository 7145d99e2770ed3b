/*
 * Drives the game UI automatically without a player. It closes modal message boxes, clicks through
 * the login and initial setup panels, and picks a random sex and back number. In battle it leaves
 * the waiting room or the result screen after a timeout, and otherwise plays the keeper with a
 * CGNKeeperAI whose difficulty is rolled from the player's level. Its methods share one status
 * value and a timer that restarts whenever that status changes.
 */
using UnityEngine;
using TALDELOR;

public class CGNDummyClient
{
	enum EStatus
	{
		STATUS_NONE,
		STATUS_INITSETTING,
		STATUS_STORE,
		STATUS_SELECTMODE,
		STATUS_GAME,
		STATUS_MODAL,
	}
	EStatus _CurrentStatus;
	float m_StatusTime;
	float m_RandomStatusTime_1;
	float m_RandomStatusTime_6;
	/// <summary>
	/// The setter acts only on a real change: it zeroes m_StatusTime and rolls new delays of 1–4
	/// and 6–9, so Random.value 0.5 gives 2.5 and 7.5.
	/// </summary>
	EStatus m_CurrentStatus
	{
		set
		{
			if (_CurrentStatus != value)
			{
				_CurrentStatus = value;
				m_StatusTime = 0;
				m_RandomStatusTime_1 = 1 + Random.value * 3;
				m_RandomStatusTime_6 = 6 + Random.value * 3;
			}
		}
		get
		{
			return _CurrentStatus;
		}
	}
	public static bool s_NoBoss = false;
	CGNKeeperAI m_AI;

	/// <summary>
	/// _CurrentStatus already defaults to STATUS_NONE, so this assignment changes nothing and both
	/// random delays stay 0 until the first status change.
	/// </summary>
	public CGNDummyClient()
	{
		m_CurrentStatus = EStatus.STATUS_NONE;

		CLHSErrorManager.s_LogAppend = true;
		CLHSErrorManager.s_MessageToFileImmediatly = true;

		AudioListener.volume = 0;
	}
	void ProcessModal()
	{
		m_CurrentStatus = EStatus.STATUS_MODAL;
		// The `as` cast expects the current modal window to be a message box.
		CLHSNGUIMessageBox messageBox = CLHSNGUIModalWindowBase.s_CurrentModalWindow as CLHSNGUIMessageBox;
		// A box open longer than 5 is cancelled. Otherwise the first button it offers is pressed:
		// OK, then Yes, then Confirm, with Confirm closing as MR_OK. A box with none of these
		// stays open.
		if (messageBox.m_ModalTime > 5)
		{
			messageBox.Close(CLHSUIDialog.EModalResult.MR_CANCEL);
		}
		else
		{
			if (messageBox.m_Parameter.m_OKButton)
				messageBox.Close(CLHSUIDialog.EModalResult.MR_OK);
			else if (messageBox.m_Parameter.m_YesButton)
				messageBox.Close(CLHSUIDialog.EModalResult.MR_YES);
			else if (messageBox.m_Parameter.m_ConfirmButton)
				messageBox.Close(CLHSUIDialog.EModalResult.MR_OK);
		}
	}
	void ProcessCharView()
	{
		CGNCharUI charUI = CGNCharUI.s_Singleton.m_Value;
		if (charUI == null)
			return;
		CGNTeamManagerBase manager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		if (manager == null)
			return;

		// The first active login sub-panel is clicked, and each call handles only that one panel.
		if (charUI.m_LoginPanel != null && charUI.m_LoginPanel.activeInHierarchy)
		{
			if (charUI.m_LoginSelectionPanel.m_GameObject.activeInHierarchy)
				charUI.NoLoginClicked();
			else if (charUI.m_PolicyPanel.m_GameObject.activeInHierarchy)
				charUI.PolicyConfirmClicked();
			else if (charUI.m_WebPanel.m_GameObject.activeInHierarchy)
				charUI.WebCloseClicked();
			else if (charUI.m_LoginTouchPanel.m_GameObject.activeInHierarchy)
				charUI.LoginTouchClicked(null);
			return;
		}
		if (charUI.m_InitSettingPanel != null && charUI.m_InitSettingPanel.activeInHierarchy)
		{
			if (charUI.m_SexPanel.m_GameObject.activeInHierarchy)
			{
				m_CurrentStatus = EStatus.STATUS_INITSETTING;
				if (m_StatusTime > m_RandomStatusTime_1)
				{
					CGNSaveData.ESex sex = Random.value < 0.5f ? CGNSaveData.ESex.SEX_MALE : CGNSaveData.ESex.SEX_FEMALE;
					// The number is truncated, so a roll of 0.5 gives 49.
					int number = (int)(Random.value * 99);
					CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(manager.ApplyInitSetting(sex, number)));
					// Setting -1 instead of 0 means the timer must climb past the delay again
					// before the same action repeats, because the status does not change and the
					// setter will not reset it.
					m_StatusTime = -1;
				}
			}
			else
			{
				m_CurrentStatus = EStatus.STATUS_STORE;
				if (m_StatusTime > m_RandomStatusTime_1)
				{
					int number = (int)(Random.value * 99);
					CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(manager.ChangeBackNumber(number)));
					m_StatusTime = -1;
				}
			}
			return;
		}
		m_CurrentStatus = EStatus.STATUS_STORE;
		// The client leaves the character view only once it has a nonzero user index.
		if (CLHSNetworkPlayerManagerBase.s_MyUserIndex != 0 && m_StatusTime > m_RandomStatusTime_1)
		{
			charUI.OutClicked();
			m_StatusTime = -1;
		}
	}
	void ProcessBattle()
	{
		CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
		if (stage == null)
			return;
		if (stage.m_Computing == null)
			return;
		m_CurrentStatus = EStatus.STATUS_GAME;
		if (stage.m_Status == CGNStageBase.EStatus.STATUS_WAITINGPLAYERS)
		{
			// Waits 120 with s_NoBoss and 15 otherwise, scaled by the time factor; with a factor
			// of 2, the 15 becomes 30.
			float leaveTime = s_NoBoss ? 120 : 15;
			if (stage.m_StatusTime > leaveTime * CLHSTime.s_TimeFactor)
			{
				m_AI = null;
				stage.m_Owner.ProcessEscape();
			}
		}
		else if (stage.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT)
		{
			// The client leaves the results after the 6–9 delay, and only once Quit is enabled. It
			// disconnects before returning to the character view.
			if (stage.m_StatusTime >= m_RandomStatusTime_6 && stage.m_QuitButton.m_Component.isEnabled)
			{
				m_AI = null;
				CLHSNetworkPlayerManagerBase.Disconnect();	//Refresh
				stage.m_Owner.ReturnToCharView(true);
			}
		}
		else
		{
			//튜토리얼
			if (stage.m_KickTutorialPanel.m_GameObject.activeInHierarchy || stage.m_DefenceTutorialPanel.m_GameObject.activeInHierarchy)
			{
				stage.OnTutorialClick(null);
				return;
			}
			// One AI is built per battle. Clearing m_AI at each exit makes the next battle build a
			// fresh one.
			if (m_AI == null)
			{
				m_AI = new CGNKeeperAI(stage.m_MyKeeper.m_Owner);
				int level = stage.m_MyKeeper.m_Owner.m_Stat.m_Level;
				float roll = Random.value;
				// Below level 10 the difficulty is always 1. Levels 10–24 split 50/35/15% across
				// difficulties 1/2/3, levels 25–49 split 30/40/30, and 50 or above split 15/35/50.
				// For example, level 30 with a roll of 0.6 gives 2.
				if (level < 10)
					m_AI.m_Difficulty = 1;
				else if (level < 25)
				{
					if (roll < 0.5f)
						m_AI.m_Difficulty = 1;
					else if (roll < 0.85f)
						m_AI.m_Difficulty = 2;
					else
						m_AI.m_Difficulty = 3;
				}
				else if (level < 50)
				{
					if (roll < 0.3f)
						m_AI.m_Difficulty = 1;
					else if (roll < 0.7f)
						m_AI.m_Difficulty = 2;
					else
						m_AI.m_Difficulty = 3;
				}
				else
				{
					if (roll < 0.15f)
						m_AI.m_Difficulty = 1;
					else if (roll < 0.5f)
						m_AI.m_Difficulty = 2;
					else
						m_AI.m_Difficulty = 3;
				}
				m_AI.m_UseOnetimeItems = true;
			}
			m_AI.Update();
		}
	}
	public void Update()
	{
	}
}
