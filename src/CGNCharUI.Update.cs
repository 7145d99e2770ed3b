/*
 * Drives the character screen's per-frame work and its queue of pending popups. Update is a
 * coroutine that only manages the back button and the login or web panels while those are shown.
 * Otherwise it re-encrypts the save data and rebuilds the team from it on every call, then counts
 * m_UpdateCounter down to stage the first display: music and store entry on one call, panel
 * activation and the popup chain on the next, and UpdateUIs on every call after that. ShowProperUI
 * shows one pending message at a time or restores the selected tab. All message boxes share
 * m_CharUIMessageBox, which DestroyCharUIMessageBox closes before a new box is opened and each
 * result callback clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TALDELOR;



public partial class CGNCharUI : IDisposable
{
	/// <summary>
	/// Fills the four stat labels and bars for the current level. With no team it passes zero base
	/// and zero per-level values; otherwise it passes the team's original base and add values for
	/// each stat.
	/// </summary>
	public void SetupStatValueLabels()
	{
		if(m_MyTeam == null)
		{
			CGNCommon.SetupStatValueLabel(m_KickPowerLabel, m_KickPowerBar, m_CurrentSaveData.m_Level, 0, 0);
			CGNCommon.SetupStatValueLabel(m_KickAccuracyLabel, m_KickAccuracyBar, m_CurrentSaveData.m_Level, 0, 0);
			CGNCommon.SetupStatValueLabel(m_KeeperElasticityLabel, m_KeeperElasticityBar, m_CurrentSaveData.m_Level, 0, 0);
			CGNCommon.SetupStatValueLabel(m_KeeperSpeedLabel, m_KeeperSpeedBar, m_CurrentSaveData.m_Level, 0, 0);
		}
		else
		{
			CGNCommon.SetupStatValueLabel(m_KickPowerLabel, m_KickPowerBar, m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KickPowerVData, m_MyTeam.m_Stat.m_OriginalData.m_KickPowerVDataAdd);
			CGNCommon.SetupStatValueLabel(m_KickAccuracyLabel, m_KickAccuracyBar, m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KickAccuracyVData, m_MyTeam.m_Stat.m_OriginalData.m_KickAccuracyVDataAdd);
			CGNCommon.SetupStatValueLabel(m_KeeperElasticityLabel, m_KeeperElasticityBar, m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KeeperElasticityVData, m_MyTeam.m_Stat.m_OriginalData.m_KeeperElasticityVDataAdd);
			CGNCommon.SetupStatValueLabel(m_KeeperSpeedLabel, m_KeeperSpeedBar, m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KeeperSpeedVData, m_MyTeam.m_Stat.m_OriginalData.m_KeeperSpeedVDataAdd);
		}
	}

	/// <summary>
	/// Result callbacks like this one only drop the reference, so later DestroyCharUIMessageBox
	/// calls find no box owned by this UI to close.
	/// </summary>
	private void UserdataRecoveredResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
	}

	private void SubscribeReceivedResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
	}

	private void FatigeAlertResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
	}

	/// <summary>
	/// Only a yes answer clears the static rating flag and opens the market; any other answer
	/// leaves s_RatingQueryIsRequired as it was.
	/// </summary>
	private void RateRequestResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;

		if(result != CLHSUIDialog.EModalResult.MR_YES)
			return;

		CGNSaveData.s_RatingQueryIsRequired = false;
		CGNGame.GoMarket();
	}

	/// <summary>
	/// Shows at most one pending message per call, in this priority: recovered user data,
	/// subscription emblems, rating request, fatigue alert. With none pending, it activates the
	/// tabs and the remembered window. Each message flag is cleared before its box opens, so a
	/// later call moves on to the next pending item.
	/// </summary>
	public void ShowProperUI()
	{
		// Initial setting takes precedence over everything, even when the character panel is
		// inactive or a popup is open.
		if(m_MyDataIsReceived && CGNGame.s_Singleton.m_Value.m_SaveData.m_Sex == CGNSaveData.ESex.SEX_NONE)
		{
			ShowInitSettingUI();
			return;
		}
		if(!m_CharPanel.activeInHierarchy)
			return;

		if(IsPopupShown())
			return;

		if(m_UserdataRecovered)
		{
			m_UserdataRecovered = false;

			DestroyCharUIMessageBox();
			CLHSNGUIMessageBox.StrParam messageboxstrparam = new CLHSNGUIMessageBox.StrParam();
			messageboxstrparam.Init();
			messageboxstrparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
			messageboxstrparam.m_Z = -100.0f;
			messageboxstrparam.m_Width = 400.0f;
			messageboxstrparam.m_Height = 200.0f;
			messageboxstrparam.m_Color = Color.green;
			messageboxstrparam.m_Modal = true;
			messageboxstrparam.m_ConfirmButton = true;
			messageboxstrparam.m_ConvertToOutString = true;
			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("userdatarecovered", messageboxstrparam, UserdataRecoveredResultFunc, null);
		}
		else if(m_SubscribedEmblems > 0)
		{
			m_SubscribedEmblems = 0;

			DestroyCharUIMessageBox();
			CLHSNGUIMessageBox.StrParam messageboxstrparam = new CLHSNGUIMessageBox.StrParam();
			messageboxstrparam.Init();
			messageboxstrparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
			messageboxstrparam.m_Z = -100.0f;
			messageboxstrparam.m_Width = 400.0f;
			messageboxstrparam.m_Height = 200.0f;
			messageboxstrparam.m_Color = Color.green;
			messageboxstrparam.m_Modal = true;
			messageboxstrparam.m_ConfirmButton = true;
			messageboxstrparam.m_ConvertToOutString = true;
			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("subscribereceived", messageboxstrparam, SubscribeReceivedResultFunc, null);
		}
		else if(m_RateRequestMustShow)
		{
			DestroyCharUIMessageBox();

			m_RateRequestMustShow = false;
			CLHSNGUIMessageBox.StrParam messageboxstrparam = new CLHSNGUIMessageBox.StrParam();
			messageboxstrparam.Init();
			messageboxstrparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
			messageboxstrparam.m_Z = -100.0f;
			messageboxstrparam.m_Width = 400.0f;
			messageboxstrparam.m_Height = 200.0f;
			messageboxstrparam.m_Color = Color.white;
			messageboxstrparam.m_Modal = true;
			messageboxstrparam.m_YesButton = true;
			messageboxstrparam.m_YesButtonText = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"ratesure");
			messageboxstrparam.m_NoButton = true;
			messageboxstrparam.m_NoButtonText = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"ratelater");
			messageboxstrparam.m_ConvertToOutString = true;
			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("raterequest", messageboxstrparam, RateRequestResultFunc, null);
		}
		else if(m_FatigueAlert)
		{
			m_FatigueAlert = false;

			string message = null;
			// Fatigue levels 1 to 3 pick a message key; for example, level 2 shows "fatiguealert2"
			// in a taller 250-high box. Any other level, such as 0, leaves message null and falls
			// through to the tab restore below.
			switch(CGNSaveData.GetFatigueLevel(m_CurrentSaveData.m_Fatigue))
			{
				case 1:
					message = "fatiguealert1";
					break;
				case 2:
					message = "fatiguealert2";
					break;
				case 3:
					message = "fatiguealert3";
					break;
			}
			if(message != null)
			{
				DestroyCharUIMessageBox();
				CLHSNGUIMessageBox.StrParam messageboxstrparam = new CLHSNGUIMessageBox.StrParam();
				messageboxstrparam.Init();
				messageboxstrparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
				messageboxstrparam.m_Z = -100.0f;
				messageboxstrparam.m_Width = 400.0f;
				messageboxstrparam.m_Height = 250.0f;
				messageboxstrparam.m_Color = Color.white;
				messageboxstrparam.m_Modal = true;
				messageboxstrparam.m_ConfirmButton = true;
				messageboxstrparam.m_ConvertToOutString = true;
				m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, messageboxstrparam, FatigeAlertResultFunc, null);
			}
			else
			{
				// Same restore as the final else branch: WINDOW_NONE defaults to the special tab,
				// the tab's checkbox is turned on if it is off, and the activation method is
				// called even when the checkbox was already on.
				m_TabsPanel.m_GameObject.SetActive(true);
				if(m_WindowType == EWindowType.WINDOW_NONE)
					m_WindowType = EWindowType.WINDOW_SPECIAL;
				switch(m_WindowType)
				{
					case EWindowType.WINDOW_EQUIP:
						if(!m_EquipCheck.m_Component.value)
							m_EquipCheck.m_Component.value = true;
						EquipActivated();
						break;
					case EWindowType.WINDOW_STORE:
						if(!m_StoreCheck.m_Component.value)
							m_StoreCheck.m_Component.value = true;
						StoreActivated();
						break;
					case EWindowType.WINDOW_SPECIAL:
						if(!m_SpecialCheck.m_Component.value)
							m_SpecialCheck.m_Component.value = true;
						SpecialActivated();
						break;
					case EWindowType.WINDOW_SKILL:
						if(!m_SkillSystemCheck.m_Component.value)
							m_SkillSystemCheck.m_Component.value = true;
						SkillSystemActivated();
						break;
					case EWindowType.WINDOW_UPGRADE:
						if(!m_UpgradeCheck.m_Component.value)
							m_UpgradeCheck.m_Component.value = true;
						UpgradeActivated();
						break;
				}
			}
		}
		else
		{
			m_TabsPanel.m_GameObject.SetActive(true);
			if(m_WindowType == EWindowType.WINDOW_NONE)
				m_WindowType = EWindowType.WINDOW_SPECIAL;
			switch(m_WindowType)
			{
				case EWindowType.WINDOW_EQUIP:
					if(!m_EquipCheck.m_Component.value)
						m_EquipCheck.m_Component.value = true;
					EquipActivated();
					break;
				case EWindowType.WINDOW_STORE:
					if(!m_StoreCheck.m_Component.value)
						m_StoreCheck.m_Component.value = true;
					StoreActivated();
					break;
				case EWindowType.WINDOW_SPECIAL:
					if(!m_SpecialCheck.m_Component.value)
						m_SpecialCheck.m_Component.value = true;
					SpecialActivated();
					break;
				case EWindowType.WINDOW_SKILL:
					if(!m_SkillSystemCheck.m_Component.value)
						m_SkillSystemCheck.m_Component.value = true;
					SkillSystemActivated();
					break;
				case EWindowType.WINDOW_UPGRADE:
					if(!m_UpgradeCheck.m_Component.value)
						m_UpgradeCheck.m_Component.value = true;
					UpgradeActivated();
					break;
			}
		}
	}

	/// <summary>
	/// Pauses the background music instead of clearing m_CharViewMusic, and guards each optional
	/// object against null before hiding it.
	/// </summary>
	public void Hide()
	{
		m_CharPanel.SetActive(false);
		if(m_CharViewMusic != null)
		{
			m_CharViewMusic.Pause();
		}
		if(m_MyCharacter != null)
		{
			m_MyCharacter.SetActiveGameObjects(false);
		}
		if(m_Ball != null)
		{
			m_Ball.m_Resource.m_GameObject.SetActive(false);
		}
		HideItemList();
	}

	/// <summary>
	/// Looks up the "UICamera" object by name on every call and falls back to the owner's main
	/// camera when no such object exists.
	/// </summary>
	private UICamera GetUICamera()
	{
		GameObject uicameragobj = GameObject.Find("UICamera");
		if(uicameragobj != null)
			return uicameragobj.GetComponent<UICamera>();
		return m_Owner.m_MainCamera.GetComponent<UICamera>();
	}

	/// <summary>
	/// Starts all three emblem effects and their animation; UpdateUIs later hides the animation
	/// once all three ParticleLifetime subcomponents report paused.
	/// </summary>
	public void ShowEmblemAddEffect()
	{
		m_EmblemEffect1.RunCommand(CLHSSubComponentManager.s_CommandShow);
		m_EmblemEffect2.RunCommand(CLHSSubComponentManager.s_CommandShow);
		m_EmblemEffect3.RunCommand(CLHSSubComponentManager.s_CommandShow);
		m_EmblemEffectAnimation.gameObject.SetActive(true);
		m_EmblemEffectAnimation.Play();
		CLHSSoundObject soundobj = null;
		CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/emblem_charge", CGNSaveData.s_EffectVolume, false, false, 0.0f, 0.0f);
	}

	/// <summary>
	/// The lifetime is written into both gold effects' ParticleLifetime subcomponents before the
	/// show command, so it applies to this showing.
	/// </summary>
	public void ShowGoldAddEffect(float time)
	{
		CLHSNGUISubComponent_ParticleLifetime subcomponent = (CLHSNGUISubComponent_ParticleLifetime)m_GoldEffect1.GetOrAddSubComponent((CLHSIndexedString)"ParticleLifetime");
		subcomponent.m_Lifetime = time;
		subcomponent = (CLHSNGUISubComponent_ParticleLifetime)m_GoldEffect2.GetOrAddSubComponent((CLHSIndexedString)"ParticleLifetime");
		subcomponent.m_Lifetime = time;
		m_GoldEffect1.RunCommand(CLHSSubComponentManager.s_CommandShow);
		m_GoldEffect2.RunCommand(CLHSSubComponentManager.s_CommandShow);
		CLHSSoundObject soundobj = null;
		CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/charge", CGNSaveData.s_EffectVolume, false, false, 0.3f, 0.0f);
	}

	private void SetupMyPortraitAndNickname()
	{
		CGNTeam.SetupPortraitSprite(m_MyPortraitSprite.m_Component, m_CurrentSaveData.m_PortraitCode, m_CurrentSaveData.m_PortraitURL);
		m_MyPortrait.SetURL(m_CurrentSaveData.m_PortraitURL);
		// Portrait code 0 selects the texture loaded from the URL; any other code selects the
		// sprite set up above.
		if(m_CurrentSaveData.m_PortraitCode == 0)
			m_MyPortrait.ShowTexture();
		else
			m_MyPortrait.ShowSprite();
		m_NickLabel.m_Component.text = m_CurrentSaveData.m_NickName;
	}

	/// <summary>
	/// Refreshes the top bar on every call. Below the level label it also refreshes currencies,
	/// fatigue, rank, tutorials and every sub-panel, but only once the staging counter is at 1 or
	/// 0. It does nothing while the login panel is shown.
	/// </summary>
	private void UpdateUIs()
	{
		if(m_LoginPanel.activeInHierarchy)
		{
			return;
		}
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		CLHSNGUIFuncs.SetupLabelFont(m_NickLabel.m_Component, (CLHSIndexedString)m_CurrentSaveData.m_NickFont);
		if(m_NickLabel.m_Component.text != m_CurrentSaveData.m_NickName)
		{
			m_NickLabel.m_Component.text = m_CurrentSaveData.m_NickName;
		}
		// VIP buttons appear only in the ED_ARAB edition when billing is not limited to regular
		// billing; exactly one of the two is shown, chosen by whether the fixed-pay subscription
		// is active.
		if(CGNCommon.s_Edition == CGNCommon.EEdition.ED_ARAB && !s_OnlyRegularBilling)
		{
			m_VIPButton.m_GameObject.SetActive(!CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed);
			m_VIPButton2.m_GameObject.SetActive(CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed);
		}
		else
		{
			m_VIPButton.m_GameObject.SetActive(false);
			m_VIPButton2.m_GameObject.SetActive(false);
		}
		m_MyLevelLabel.m_Component.text = CGNGame.s_Singleton.m_Value.m_SaveData.GetLevel().ToString();
		if(m_UpdateCounter > 1)
			return;
		// With the counter at 0 and own data received, the character is re-placed and updated here
		// directly; its visual is switched on only while the intro or tired animation is playing.
		if(m_UpdateCounter == 0 && m_MyDataIsReceived)
		{
			if(m_MyCharacter.m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_MyCharacter.m_AnimNameHash_IntroMotion ||
				m_MyCharacter.m_Animator.GetCurrentAnimatorStateInfo(0).nameHash == m_MyCharacter.m_AnimNameHash_Tired)
			{
				m_MyCharacter.SetActiveVisualOnly(true);
			}
			m_MyCharacter.m_BodyGameObject.transform.localPosition = s_MyCharPosition;
			m_MyCharacter.Update();
		}

		m_EmblemLabel.m_Component.text = savedata.m_Emblem.ToString();
		m_GoldLabel.m_Component.text = savedata.m_Gold.ToString();
		// The bar shows the remaining share of a 15-point scale; for example, a recovered fatigue
		// of 6 gives 1 - 6/15 = 0.6 fill.
		m_FatigueBar.m_Component.fillAmount = 1.0f - (CGNSaveData.GetRecoveredFatigue(savedata.m_Fatigue, savedata.m_LastGameTime) / 15.0f);
		m_MyCharacter.SetFatigue(savedata.m_Fatigue);
		m_FatigueEffect.SetActive(CGNSaveData.GetFatigueLevel(savedata.m_Fatigue) >= 3);
		// Rank comes from the player's own entry in the friend list, then from the league 0 top
		// list's own entry, and shows "--" when neither exists.
		CGNRankingPlayer myplayer = CGNRankingManager.s_Singleton.m_Value.GetMyPlayerFromFriendList();
		if(myplayer != null)
			m_RankLabel.m_Component.text = myplayer.m_Point7.ToString();
		else
		{
			myplayer = CGNRankingManager.s_Singleton.m_Value.m_League0TopRankingList.m_MyPlayer;
			if(myplayer != null)
				m_RankLabel.m_Component.text = myplayer.m_Point7.ToString();
			else
				m_RankLabel.m_Component.text = "--";
		}
		int statpoint = GetCurrentStatPoint();
		m_StatPointLabel.m_Component.text = statpoint.ToString();

		// Tutorials apply only to non-dummy-bot users below level 10. Each is shown at most once
		// because its static flag is set here, and the upgrade tutorial also requires unspent stat
		// points.
		if(CLHSCommonDatum.GetPlatformFromUserID(m_CurrentSaveData.m_UserID) != CLHSCommonDatum.EPlatform.PF_DUMMYBOT &&
			m_CurrentSaveData.m_Level < 10)
		{
			if(m_UpgradePanel.activeInHierarchy && !CGNSaveData.s_Tutorial_UpgradeShown && GetCurrentStatPoint() > 0)
			{
				m_TutorialUpgradePanel.m_GameObject.SetActive(true);
				CGNSaveData.s_Tutorial_UpgradeShown = true;
			}
			else if(m_SkillSystemPanel.activeInHierarchy && !CGNSaveData.s_Tutorial_SkillShown)
			{
				m_TutorialSkillPanel.m_GameObject.SetActive(true);
				CGNSaveData.s_Tutorial_SkillShown = true;
			}
		}

		UpdateInitSettingUI();
		UpdateUpgradeUI();
		UpdateItemListUI();
		UpdateSpecialUI();
		UpdateSocial();
		UpdateWorldRankingUI();
		UpdateAchievementsUI();
		UpdateNoticeUI();
		UpdateBillingUI();
		UpdateSkillLotteryUI();

		CheckNumMailState();

		{
			// Keeps the emblem animation visible while any of the three effects is still running.
			CLHSIndexedString key = (CLHSIndexedString)"ParticleLifetime";
			if(m_EmblemEffect1.GetSubComponent(key).m_Paused && m_EmblemEffect2.GetSubComponent(key).m_Paused && m_EmblemEffect3.GetSubComponent(key).m_Paused)
				m_EmblemEffectAnimation.gameObject.SetActive(false);
			else
				m_EmblemEffectAnimation.gameObject.SetActive(true);
		}

		// The daily bonus message is checked only while no modal window is open, so it never
		// stacks on another modal.
		if(CLHSNGUIModalWindowBase.s_CurrentModalWindow == null)
			CheckDailyBonusMessage();
	}

	/// <summary>
	/// Called on a timer rather than from the Update coroutine; it returns early until the
	/// character panel exists.
	/// </summary>
	public void UpdateTimer()
	{
		if(m_CharPanel == null)
			return;
		UpdateSetting();
		UpdateTimerDiscountUI();
		// Spins the character by velocity times delta time, then moves the velocity 1000 toward
		// zero on each call, clamping at zero so it never changes sign. For example, 2500 becomes
		// 1500, then 500, then 0.
		if(m_CharacterRotXVelocity != 0.0f)
		{
			Vector3 eulerangles = m_MyCharacter.m_BodyGameObject.transform.localRotation.eulerAngles;
			eulerangles.y -= m_CharacterRotXVelocity * CLHSTime.s_DeltaTime;
			m_MyCharacter.m_BodyGameObject.transform.localRotation = Quaternion.Euler(eulerangles);
			if(m_CharacterRotXVelocity > 0.0f)
			{
				m_CharacterRotXVelocity -= 1000.0f;
				if(m_CharacterRotXVelocity < 0.0f)
					m_CharacterRotXVelocity = 0.0f;
			}
			else
			{
				m_CharacterRotXVelocity += 1000.0f;
				if(m_CharacterRotXVelocity > 0.0f)
					m_CharacterRotXVelocity = 0.0f;
			}
		}
		// Checks the server runtime at most once every 300 seconds, measured from the last check.
		if((CLHSTime.GetCurrentDateTime() - m_LastCheckServerTime).TotalSeconds >= 300.0)
		{
			m_LastCheckServerTime = CLHSTime.GetCurrentDateTime();
			CheckServerRuntime(false);
		}
	}

	/// <summary>
	/// Returns the object holding the first legacy ParticleEmitter found in the hierarchy, or null
	/// when there is none.
	/// </summary>
	private GameObject GetAttachedEffectObject(GameObject gobj)
	{
		ParticleEmitter emitter = gobj.GetComponentInChildren<ParticleEmitter>();
		return emitter != null ? emitter.gameObject : null;
	}

	/// <summary>
	/// Returns true when a popup is already open or when this call opened one, so callers skip
	/// their own popups. Priority is potion discount, payment bonus, payment discount, then the
	/// one-time random VIP window, whose flag is cleared before the window opens.
	/// </summary>
	private bool CheckShowDiscountUI()
	{
		if(IsPopupShown())
			return true;
		if(m_ShowPotionDiscountUI)
			ShowPotionDiscountUI();
		else if(m_ShowPaymentBonusUI)
			ShowPaymentBonusUI();
		else if(m_ShowPaymentDiscountUI)
			ShowPaymentDiscountUI();
		else if(!s_OnlyRegularBilling && m_SaudiVCRandomShow)
		{
			m_SaudiVCRandomShow = false;
			VIPClicked();
		}
		else
			return false;
		return true;
	}

	private void ShowRankingOrFriendUI()
	{
		// The random roll is made first, so the friend UI appears on about half of the calls only
		// when social is enabled; otherwise the world ranking opens.
		if(UnityEngine.Random.value <= 0.5f && CGNRankingManager.s_IsSocialEnabled)
			ShowFriendUI();
		else
			ShowWorldRakingUI();
	}

	/// <summary>
	/// After the daily bonus is confirmed, forces the special tab and reruns ShowProperUI, which
	/// may open the next pending message instead.
	/// </summary>
	private void DailyBonusMessageFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		m_WindowType = EWindowType.WINDOW_SPECIAL;
		ShowProperUI();
	}

	private void GameSelectBillingResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		ShowFriendUI();
	}
	
	/// <summary>
	/// Coroutine run each frame. Staging relies on m_UpdateCounter: it is decremented before being
	/// tested, so an entry value of 3 plays music and waits for store entry, the next call (2 to 1)
	/// shows the panel and the popup chain, and a call that reaches 0 does nothing further. Only
	/// calls starting at 0 reach UpdateUIs.
	/// </summary>
	public IEnumerator Update()
	{
		if(m_Owner.m_BackButton != null)
		{
			// The back button is hidden while a billing result cannot yet be closed and while the
			// web, login-touch or policy panel is shown.
			bool enable = true;
			if(m_BillingResultPanel.activeInHierarchy && !m_BillingResultCloseButton.m_Component.isEnabled)
			{
				enable = false;
			}
			if(m_WebPanel.m_GameObject.activeInHierarchy)
			{
				enable = false;
			}
			else if(m_LoginTouchPanel.m_GameObject.activeInHierarchy || m_PolicyPanel.m_GameObject.activeInHierarchy)
			{
				enable = false;
			}
			m_Owner.m_BackButton.m_GameObject.SetActive(enable);
		}

		if(m_LoginPanel.activeInHierarchy)
		{
			// The login touch panel is shown only while neither selection nor policy is open, and
			// only when the notice web view has finished loading.
			if(!m_LoginSelectionPanel.m_GameObject.activeInHierarchy && !m_PolicyPanel.m_GameObject.activeInHierarchy)
				m_LoginTouchPanel.m_GameObject.SetActive(!CGNGame.s_Singleton.m_Value.m_NoticeWebView.m_IsLoading);
			UpdateSocial();
			yield break;
		}
		else if(m_WebPanel.m_GameObject.activeInHierarchy)
		{
			yield break;
		}

		// Everything past this point runs only outside the login and web panels, and the team is
		// rebuilt from the current save data on every such call.
		m_CurrentSaveData.EncryptDatas();
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);

		if(m_UpdateCounter > 0)
		{
			--m_UpdateCounter;
			if(m_UpdateCounter == 2)
			{
				CLHSSoundObject.PlaySound(ref m_CharViewMusic, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/bgm/bgm_market2_loop", CGNSaveData.s_MusicVolume * 0.8f, true, true, 0.0f, 0.0f);
				if(m_CharViewMusic != null)
					m_CharViewMusic.Play();
				// The coroutine waits here until the store-entry coroutine finishes before this
				// Update call completes.
				yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(((CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value).EnterStore(), false));
			}
			else if(m_UpdateCounter == 1)
			{
				m_CharPanel.SetActive(true);	// 팀과 캐릭터를 세팅해야 하기 때문에 우선 액티브한 다음
				// Only the special checkbox is left on before ShowProperUI applies the remembered
				// window type.
				m_EquipCheck.m_Component.value = false;
				m_UpgradeCheck.m_Component.value = false;
				m_StoreCheck.m_Component.value = false;
				m_SpecialCheck.m_Component.value = true;
				m_SkillSystemCheck.m_Component.value = false;
				ShowProperUI();
				UpdateUIs();
				SetupStatValueLabels();
				SetupAllCountableServiceUIs();
				// m_GameSelectBilling 1 or 2 (set when the game select lacked gold or emblems) opens
				// gold exchange or billing and skips the notice, lottery and daily bonus chain for
				// this showing; -1 (nothing picked) and 0 (handled) run the chain.
				if(m_GameSelectBilling > 0)
				{
					if(m_GameSelectBilling == 1)
						ShowGoldExchangeUI();
					else if(m_GameSelectBilling == 2)
						ShowBillingUI();
					yield break;
				}
				// The pending lottery count is copied and zeroed before the lottery opens, so it
				// runs once and later calls skip it.
				if(m_Owner.m_NumLotteriesWhenCharUIShow > 0)
				{
					int temp = m_Owner.m_NumLotteriesWhenCharUIShow;
					m_Owner.m_NumLotteriesWhenCharUIShow = 0;
					ShowSkillLotteryUI();
					SkillLotteryEnterClicked(temp);
				}
				else if(!m_InitSettingPanel.activeInHierarchy && !IsPopupShown())
				{
					if(m_ShowSerialLoginUI)
						ShowSerialLoginUI();
					else if(!CheckShowDiscountUI() && !CheckDailyBonusMessage())
					{
						if(GetNumNewNotices() > 0)
						{
							ShowNoticeUI();
						}
						else if(GetNumRewardableAchievements() > 0)
						{
							ShowAchievementsUI();
						}
						else if(!string.IsNullOrEmpty(m_CurrentSaveData.m_NickName) && m_CurrentSaveData.m_NickName[0] == '<' && UnityEngine.Random.value < 0.3f)
							MyInfoClicked();
						else
							ShowRankingOrFriendUI();
					}
				}
			}
		}
		else
		{
			UpdateUIs();
		}
	}

	/// <summary>
	/// Refreshes both price displays that depend on cost data once that data arrives.
	/// </summary>
	public void CostDataReceived()
	{
		UpdateSpecialCosts();
		UpdatePotionDiscountUICosts();
	}

	/// <summary>
	/// Shows the owner's pending daily bonus message and then clears the key, so it appears once.
	/// Returns whether a box was opened, which lets callers stop their popup chains.
	/// </summary>
	private bool CheckDailyBonusMessage()
	{
		if(!string.IsNullOrEmpty(m_Owner.m_ShowDailyBonusMessageWhenCharUIShow))
		{
			DestroyCharUIMessageBox();
			CLHSNGUIMessageBox.StrParam messageboxstrparam = new CLHSNGUIMessageBox.StrParam();
			messageboxstrparam.Init();
			messageboxstrparam.m_UICamera = m_UICamera.GetComponent<UICamera>();
			messageboxstrparam.m_Z = -100.0f;
			messageboxstrparam.m_Width = 350.0f;
			messageboxstrparam.m_Height = 200.0f;
			messageboxstrparam.m_Color = Color.green;
			messageboxstrparam.m_Modal = true;
			messageboxstrparam.m_ConfirmButton = true;
			messageboxstrparam.m_ConvertToOutString = true;
			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(m_Owner.m_ShowDailyBonusMessageWhenCharUIShow, messageboxstrparam, DailyBonusMessageFunc, null);
			m_Owner.m_ShowDailyBonusMessageWhenCharUIShow = null;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs Update as a framework coroutine only while first-display staging is still counting
	/// down.
	/// </summary>
	public void UpdateInModal()
	{
		if(m_UpdateCounter > 0)
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(Update(), true));
	}

	public void ConnectionCanceled()
	{
		CGNGame.s_Singleton.m_Value.QuitGame();
	}

	/// <summary>
	/// Closes any box this UI opened with a cancel result, then clears the reference whether or not
	/// one was open.
	/// </summary>
	public void DestroyCharUIMessageBox()
	{
		if(m_CharUIMessageBox != null)
			m_CharUIMessageBox.CloseImmediately(CLHSUIDialog.EModalResult.MR_CANCEL, false);
		m_CharUIMessageBox = null;
	}

	/// <summary>
	/// Does nothing while a popup is open; otherwise it restores the bottom bar and tabs, reapplies
	/// the proper UI and re-enables the three bottom buttons that HideTabs(true) disables.
	/// </summary>
	private void ShowTabs()
	{
		if(IsPopupShown())
			return;
		m_BottomPanel.m_GameObject.SetActive(true);
		m_TabsPanel.m_GameObject.SetActive(true);
		ShowProperUI();
		m_WorldRankingButton.m_Component.isEnabled = true;
		m_PurchaseButton.m_Component.isEnabled = true;
		m_GoldExchangeButton.m_Component.isEnabled = true;
	}

	/// <summary>
	/// With allbottom false, the bottom panel and its buttons stay as they are; only the tabs and
	/// content panels are hidden.
	/// </summary>
	private void HideTabs(bool allbottom)
	{
		if(allbottom)
			m_BottomPanel.m_GameObject.SetActive(false);
		m_TabsPanel.m_GameObject.SetActive(false);
		m_PartsPanel.m_GameObject.SetActive(false);
		HideItemList();
		m_UpgradePanel.SetActive(false);
		m_SpecialPanel.SetActive(false);
		m_SkillSystemPanel.SetActive(false);
		if(allbottom)
		{
			m_WorldRankingButton.m_Component.isEnabled = false;
			m_PurchaseButton.m_Component.isEnabled = false;
			m_GoldExchangeButton.m_Component.isEnabled = false;
		}
	}

	/// <summary>
	/// Yes first marks the pending discount as failed and then opens gold exchange; any other
	/// answer drops the UI queued to follow the exchange.
	/// </summary>
	protected void OnLackofGoldResult(CLHSUIDialog.EModalResult result)
	{
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			DiscountFailedDueLackOfMoneyOrEmblem();
			ShowGoldExchangeUI();
		}
		else
		{
			m_ShowingUIAfterGoldExchange = null;
		}
	}
	/// <summary>
	/// Yes closes gold exchange before opening billing; any other answer clears both follow-ups
	/// queued around billing.
	/// </summary>
	protected void OnLackofEmblemResult(CLHSUIDialog.EModalResult result)
	{
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			DiscountFailedDueLackOfMoneyOrEmblem();
			m_GoldExchangePanel.SetActive(false);
			ShowBillingUI();
		}
		else
		{
			m_ShowGoldExchangeUIAfterBilling = false;
			m_ShowingUIAfterPurchase = null;
		}
	}
	/// <summary>
	/// Shows no dialog: it stores the follow-up UI and takes the yes path at once.
	/// </summary>
	public void ShowNoGoldDlg(ShowUIFuncType goldexchangeuifunc)
	{
		m_ShowingUIAfterGoldExchange = goldexchangeuifunc;
		OnLackofGoldResult(CLHSUIDialog.EModalResult.MR_YES);
	}

	public void ShowNoEmblemDlg(ShowUIFuncType purchaseuifunc)
	{
		// The follow-up UI is stored only when billing is valid; otherwise a red confirm-only box
		// is shown, and its result still goes to OnLackofEmblemResult.
		if(CLHSBillingBase.IsValid())
		{
			m_ShowingUIAfterPurchase = purchaseuifunc;
			CLHSNGUIMessageBox.StrParam strparam1 = new CLHSNGUIMessageBox.StrParam();
			strparam1.Init();
			strparam1.m_UICamera = GetUICamera();
			strparam1.m_X = 0.0f;
			strparam1.m_Y = 0.0f;
			strparam1.m_Z = -100.0f;
			strparam1.m_Width = 350.0f;
			strparam1.m_Height = 200.0f;
			strparam1.m_Color = Color.green;
			strparam1.m_Modal = true;
			strparam1.m_YesButton = true;
			strparam1.m_NoButton = true;
			strparam1.m_ConvertToOutString = true;
			CLHSNGUIMessageBox messagebox = CLHSNGUIMessageBox.ShowMessage("lackofemblem", strparam1, OnLackofEmblemResult, null);
		}
		else
		{
			CLHSNGUIMessageBox.StrParam strparam1 = new CLHSNGUIMessageBox.StrParam();
			strparam1.Init();
			strparam1.m_UICamera = GetUICamera();
			strparam1.m_X = 0.0f;
			strparam1.m_Y = 0.0f;
			strparam1.m_Z = -100.0f;
			strparam1.m_Width = 350.0f;
			strparam1.m_Height = 200.0f;
			strparam1.m_Color = Color.red;
			strparam1.m_Modal = true;
			strparam1.m_ConfirmButton = true;
			strparam1.m_ConvertToOutString = true;
			CLHSNGUIMessageBox messagebox = CLHSNGUIMessageBox.ShowMessage("guest_cannot_billing", strparam1, OnLackofEmblemResult, null);
		}
	}

	/// <summary>
	/// Does nothing until the player's own data has arrived; otherwise it starts the team manager's
	/// message-list request as a framework coroutine.
	/// </summary>
	public void RetrieveNoticeAndMail()
	{
		if(!m_MyDataIsReceived)
			return;
		CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.GetMessageList(), true));
	}
}
