/*
 * Builds, refreshes and tears down the character screen's skill panel and skill lottery panels,
 * and shows the inquiry result message boxes. InitSkillUI and InitSkillLotteryUI instantiate
 * prefabs under m_CharPanel, cache the widgets later methods write to, and leave the panels
 * hidden; the matching Dispose methods drop those references and destroy the instantiated objects.
 * ShowSkillInfoUI fills the info panel and remembers the skill in m_CurrentInfoSkill, so
 * SetupSkillUIs can redraw it after the rows change. UpdateSkillLotteryUI advances the lottery
 * through START, ROLLING, RESULTING and RESULT each time it finds the machine animation stopped,
 * and re-requests lottery status once 60 units of game time have passed since the last request.
 * The Init methods must run before the Setup, Show and Update methods, which use the fields they
 * assign without null checks.
 */
using System;
using UnityEngine;
using TALDELOR;

public partial class CGNCharUI : IDisposable
{
	/// <summary>
	/// Any open box is destroyed first so m_CharUIMessageBox tracks a single dialog; this one is
	/// red and modal, its key is converted through the out-string table, and confirming it calls
	/// SendInquiryFailResult.
	/// </summary>
	public void SendInquiryFailed()
	{
		DestroyCharUIMessageBox();
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_UICamera.GetComponent<UICamera>();
		param.m_Z = -100;
		param.m_Width = 350;
		param.m_Height = 200;
		param.m_Color = Color.red;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		param.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("sendinquiryfailed", param, SendInquiryFailResult, null);
	}

	/// <summary>
	/// The dialog has ended, so its stored reference is cleared before the ask panel is closed
	/// through AskCloseClicked.
	/// </summary>
	void SendInquirySuccessResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		AskCloseClicked();
	}

	/// <summary>
	/// Same layout as SendInquiryFailed but green, and confirming it closes the ask panel through
	/// SendInquirySuccessResult.
	/// </summary>
	public void SendInquirySuccess()
	{
		DestroyCharUIMessageBox();
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_UICamera.GetComponent<UICamera>();
		param.m_Z = -100;
		param.m_Width = 350;
		param.m_Height = 200;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		param.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("sendinquirysuccess", param, SendInquirySuccessResult, null);
	}
	
	/// <summary>
	/// Hides the ask panel, then hands off to PopupClosed for the shared popup-closing work.
	/// </summary>
	public void AskCloseClicked()
	{
		m_AskPanel.SetActive(false);
		PopupClosed();
	}

	/// <summary>
	/// Instantiates the skill panel, adapts its anchors, strings and fonts to the current UI
	/// camera, creates the three skill rows and the info widgets, then hides the whole panel.
	/// </summary>
	private void InitSkillUI()
	{
		GameObject prefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/CharSkillPanel");
		m_SkillSystemPanel = GameObject.Instantiate(prefab) as GameObject;
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_SkillSystemPanel);
		CLHSNGUIFuncs.SetUICameraToAllAnchors(m_SkillSystemPanel, m_UICamera.GetComponent<UICamera>());
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SkillSystemPanel);
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_SkillSystemPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		// Raises the render queue of the panel's particles by 1000.
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_SkillSystemPanel, 1000);
		m_SkillsPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SkillSystemPanel, "SkillPanel");
		m_TutorialSkillPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SkillSystemPanel, "Tutorial_SkillPanel");
		// The tutorial overlay gets its click handler now but starts hidden.
		m_TutorialSkillPanel.m_GameObject.GetComponent<UIEventListener>().onClick = OnTutorialPanelClicked;
		m_TutorialSkillPanel.m_GameObject.SetActive(false);
		CLHS3DObjectTemplate skillpanelTemplate = CLHS3DObjectTemplate.GetOrLoadObject("GUI/CharSkillOnePanel");
		// Row order must match the order of CGNSkillSystem.m_aSkills, because SetupSkillUIs pairs
		// m_aSkillUIs[i] with m_aSkills[i] by index; the rows share one template and differ in
		// their first offset by 90 (-140, -50, 40).
		m_aSkillUIs[0] = new CSkillUI(this, CGNSkillBase.ESkillType.SKILL_EXPUP, skillpanelTemplate, m_SkillsPanel.m_GameObject, -140, 10, 0);
		m_aSkillUIs[1] = new CSkillUI(this, CGNSkillBase.ESkillType.SKILL_RANKUP, skillpanelTemplate, m_SkillsPanel.m_GameObject, -50, 10, 0);
		m_aSkillUIs[2] = new CSkillUI(this, CGNSkillBase.ESkillType.SKILL_ITEMUP, skillpanelTemplate, m_SkillsPanel.m_GameObject, 40, 10, 0);
		m_SkillInfoPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SkillSystemPanel, "SkillInfoPanel");
		m_SkillInfoIcon = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "SkillIcon");
		m_SkillTitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "Title");
		m_SkillDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "DetailLabel");
		m_SkillCurrentInfoLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "CurrentInfo");
		m_SkillNextInfoLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "NextInfo");
		m_SkillMaxInfoLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillInfoPanel.m_GameObject, "MaxInfo");
		// Showing a skill here also sets m_CurrentInfoSkill, so the SetupSkillUIs call that
		// follows redraws the same item-up skill.
		ShowSkillInfoUI(CGNGame.s_Singleton.m_Value.m_SaveData.m_SkillSystem.GetSkill(CGNSkillBase.ESkillType.SKILL_ITEMUP));
		SetupSkillUIs(CGNGame.s_Singleton.m_Value.m_SaveData.m_SkillSystem);
		m_SkillSystemPanel.SetActive(false);
	}

	/// <summary>
	/// Each row is disposed only if present and every slot is then nulled, so a partly built array
	/// or a second call does not dispose a row twice.
	/// </summary>
	private void DisposeSkillUI()
	{
		for (int i = 0; i < m_aSkillUIs.Length; ++i)
		{
			if (m_aSkillUIs[i] != null)
			{
				m_aSkillUIs[i].Dispose();
			}
			m_aSkillUIs[i] = null;
		}
		m_SkillInfoIcon = null;
		m_SkillTitleLabel = m_SkillDetailLabel = m_SkillCurrentInfoLabel = m_SkillNextInfoLabel = m_SkillMaxInfoLabel = null;
		m_SkillsPanel = m_SkillInfoPanel = m_TutorialSkillPanel = null;
		// The panel object is destroyed last, after every cached component inside it has been
		// released.
		CLHSUtilFuncs.DestroyGameObject(ref m_SkillSystemPanel);
	}

	/// <summary>
	/// Records whether the panel was visible, forces it active while rows and info text are
	/// refreshed, and then restores the earlier visibility, so a hidden panel stays hidden.
	/// </summary>
	public void		SetupSkillUIs(CGNSkillSystem skillsystem)
	{
		bool visible = m_SkillSystemPanel.activeInHierarchy;
		m_SkillSystemPanel.SetActive(true);
		for (int i = 0; i < m_aSkillUIs.Length; ++i)
		{
			CSkillUI skillUI = m_aSkillUIs[i];
			// Indexes m_aSkills with the row index, so the skill system must hold at least as many
			// skills as there are rows (three).
			skillUI.SetupWithSkill(skillsystem.m_aSkills[i]);
		}
		if (m_CurrentInfoSkill != null)
		{
			ShowSkillInfoUI(m_CurrentInfoSkill);
		}
		m_SkillSystemPanel.SetActive(visible);
	}

	/// <summary>
	/// Loads the localized template and substitutes every " 0 " with the level and every "100%"
	/// with the bonus as a percent above 100; for example level 3 and bonus 1.25 give " 3 " and
	/// (int)125 - 100 = "25%".
	/// </summary>
	string		MakeSkillInfoString(string strcode, int level, double bonus)
	{
		var outstringmanager = CLHSOutStringManager.s_Singleton;
		string info = outstringmanager.GetOutString(strcode);
		info = info.Replace(" 0 ", string.Format(" {0} ", level.ToString()));
		info = info.Replace("100%", string.Format("{0}%",((int)(bonus*100)) -100 ));
		return info;
	}

	/// <summary>
	/// Fills the info panel for one skill and stores it as m_CurrentInfoSkill; the level and
	/// current bonus come from m_CurrentSaveData.
	/// </summary>
	public void		ShowSkillInfoUI(CGNSkillBase skill)
	{
		var outstringmanager = CLHSOutStringManager.s_Singleton;
		m_CurrentInfoSkill = skill;
		m_SkillInfoPanel.m_GameObject.SetActive(true);
		m_SkillInfoIcon.m_Component.spriteName = skill.m_SpriteName;
		m_SkillTitleLabel.m_Component.text = outstringmanager.GetOutString(skill.m_Title);
		m_SkillDetailLabel.m_Component.text = outstringmanager.GetOutString(skill.m_DetailMessage);
		int level = skill.GetSkillLevel(m_CurrentSaveData);
		m_SkillCurrentInfoLabel.m_Component.text = MakeSkillInfoString("skillinfo_current", level, skill.GetMySkillBonus(m_CurrentSaveData));
		// Level 12 is treated as the cap: at 12 or above there is no next level, so the next-level
		// label is blanked.
		if (level >= 12)
		{
			m_SkillNextInfoLabel.m_Component.text = string.Empty;
		}
		else
		{	
			// For example, at level 4 this shows level 5 with GetSkillBonus(5).
			m_SkillNextInfoLabel.m_Component.text = MakeSkillInfoString("skillinfo_next", level+1, skill.GetSkillBonus(level + 1));
		}
		// The max line is always built for level 12 with GetMaxSkillBonus, whatever the current
		// level.
		m_SkillMaxInfoLabel.m_Component.text = MakeSkillInfoString("skillinfo_max", 12, skill.GetMaxSkillBonus());
	}

	public void   SkillLotteryClicked()
	{
		ShowSkillLotteryUI();
	}

	/// <summary>
	/// Finds the row whose button is the clicked object and shows info for that row's skill type;
	/// if the save data has no such skill, or no row matches, the info panel is left as it was.
	/// </summary>
	public void SkillClicked(object _gobj)
	{
		for (int i = 0; i < m_aSkillUIs.Length; ++i)
		{
			if (m_aSkillUIs[i].m_Button.m_GameObject == (GameObject)_gobj)
			{
				CGNSkillBase skill = m_CurrentSaveData.m_SkillSystem.GetSkill(m_aSkillUIs[i].m_SkillType);
				if (skill == null)
				{
					break;
				}
				ShowSkillInfoUI(skill);
				break;
			}
		}
	}

	#region LOTTERY_UI

	/// <summary>
	/// Wraps the named child of the lottery panel as a button component.
	/// </summary>
	private CLHSUIComponent<UIButton> GetSkillLotteryEnterButton(string name)
	{
		CLHSUIComponent<UIButton> result = CLHSUIComponent<UIButton>.CreateUIComponent(m_SkillLotteryPanel, name);
		
		return result;
	}

	/// <summary>
	/// Builds the lottery machine panel, its five rank rows and the separate result panel, loads
	/// the result strings, and leaves both panels hidden.
	/// </summary>
	private void InitSkillLotteryUI()
	{
		GameObject prefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/SkillLotteryPanel 1");
		m_SkillLotteryPanel = GameObject.Instantiate(prefab) as GameObject;
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_SkillLotteryPanel);
		CLHSNGUIFuncs.SetUICameraToAllAnchors(m_SkillLotteryPanel, m_UICamera.GetComponent<UICamera>());
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_SkillLotteryPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		m_SkillLotteryEnter1Button = GetSkillLotteryEnterButton("Enter1Button");
		m_SkillLotteryEnter3Button = GetSkillLotteryEnterButton("Enter3Button");
		m_SkillLotteryEnter10Button = GetSkillLotteryEnterButton("Enter10Button");
		// Effect slots 0, 1 and 2 belong to the 1, 3 and 10 entry buttons respectively.
		m_aSkillLotteryButtonEffects[0] = GetAttachedEffectObject(m_SkillLotteryEnter1Button.m_GameObject);
		m_aSkillLotteryButtonEffects[1] = GetAttachedEffectObject(m_SkillLotteryEnter3Button.m_GameObject);
		m_aSkillLotteryButtonEffects[2] = GetAttachedEffectObject(m_SkillLotteryEnter10Button.m_GameObject);
		m_SkillLotteryCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SkillLotteryPanel, "CloseButton");
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SkillLotteryCloseButton.m_GameObject);
		m_SkillLotteryRankPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SkillLotteryPanel, "SkillRankPanel");
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SkillLotteryRankPanel.m_GameObject);
		var titlelabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryPanel, "SkillMachineTitleLabel");
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(titlelabel.m_GameObject);			
		// The machine's Animation component is what UpdateSkillLotteryUI polls to decide when each
		// stage has finished.
		m_SkillLotteryMachine = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryPanel.transform, "lottery_machine_01").gameObject;
		m_SkillLotteryAnimation = m_SkillLotteryMachine.GetComponent<Animation>();
		m_SkillLotteryPanel.SetActive(false);

		CLHS3DObjectTemplate rankpanelTemplate = CLHS3DObjectTemplate.GetOrLoadObject("GUI/SkillLotteryRankOnePanel2");
		// Five rank rows share one template; only Rank5 has no icon and passes
		// c_SkillLotteryRank5Gold, and the last argument steps by -60 from 95 to -145.
		m_aSkillLotteryRankUIs[0] = new CSkillLotteryRankOneUI(this, rankpanelTemplate, m_SkillLotteryRankPanel.m_GameObject, "Rank1", 19, 184, 216, 1, "icon_skillLV_01", 0, -1, -1, 95);
		m_aSkillLotteryRankUIs[1] = new CSkillLotteryRankOneUI(this, rankpanelTemplate, m_SkillLotteryRankPanel.m_GameObject, "Rank2", 340, 216, 158, 2, "icon_skillLV_03", 0, -1, -1, 35);
		m_aSkillLotteryRankUIs[2] = new CSkillLotteryRankOneUI(this, rankpanelTemplate, m_SkillLotteryRankPanel.m_GameObject, "Rank3", 202, 255, 202, 3, "icon_skillLV_02", 0, -1, -1, -25);
		m_aSkillLotteryRankUIs[3] = new CSkillLotteryRankOneUI(this, rankpanelTemplate, m_SkillLotteryRankPanel.m_GameObject, "Rank4", 34, 208, 105, 4, "item_all", 0, -1, -1, -85);
		m_aSkillLotteryRankUIs[4] = new CSkillLotteryRankOneUI(this, rankpanelTemplate, m_SkillLotteryRankPanel.m_GameObject, "Rank5", 218, 208, 69, 5, null, c_SkillLotteryRank5Gold, -1, -1, -145);
		
		// Applied after the rank rows are created, so their particles are raised by 1000 as well.
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_SkillLotteryPanel, 1000);
		
		GameObject resultprefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/SkillLotteryResultPanel");
		m_SkillLotteryResultPanel = GameObject.Instantiate(resultprefab) as GameObject;
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_SkillLotteryResultPanel);
		CLHSNGUIFuncs.SetUICameraToAllAnchors(m_SkillLotteryResultPanel, m_UICamera.GetComponent<UICamera>());
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SkillLotteryResultPanel);
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_SkillLotteryResultPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_SkillLotteryResultPanel, 1000);
		// Only the first UIEventListener found under the result panel receives
		// SkillLotteryResultClicked.
		UIEventListener resulteventlistener = m_SkillLotteryResultPanel.GetComponentInChildren<UIEventListener>();
		resulteventlistener.onClick = SkillLotteryResultClicked;
		m_SkillLotteryResultSkill = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultSkill");
		m_SkillLotteryResultSkillOutline = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultOutline");
		m_SkillLotteryResultRankBG = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillLotteryResultPanel, "RankBG");
		m_SkillLotteryResultGold = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultGold");
		m_SkillLotteryResultDraw = CLHSUIComponent<UISprite>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultDraw");
		m_SkillLotteryResultRankLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "RankLabel");
		m_SkillLotteryResultGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultGoldLabel");
		m_SkillLotteryResultNumberLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "Nb_Label");
		m_SkillLotteryResultNumGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultGoldNumberLabel");
		m_SkillLotteryResultNumLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultDrawNumberLabel");
		m_SkillLotteryResultDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SkillLotteryResultPanel, "ResultDetail");

		// Six result effects, indexed 0 to 5 in the order of their names.
		m_aSkillLotterySkillEffects[0] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_01").gameObject;
		m_aSkillLotterySkillEffects[1] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_02").gameObject;
		m_aSkillLotterySkillEffects[2] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_03").gameObject;
		m_aSkillLotterySkillEffects[3] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_04").gameObject;
		m_aSkillLotterySkillEffects[4] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_05").gameObject;
		m_aSkillLotterySkillEffects[5] = CLHSUtilFuncs.FindTransformRecursively(m_SkillLotteryResultPanel.transform, "Result_Effect_06").gameObject;
		var outstringmanager = CLHSOutStringManager.s_Singleton;
		// Detail strings are read once here; slots 0 to 4 use keys _1 to _5 and slot 5 uses key
		// _x.
		m_aSkillLotteryResultDetailStrings[0] = outstringmanager.GetOutString("skilllotteryresult_1");
		m_aSkillLotteryResultDetailStrings[1] = outstringmanager.GetOutString("skilllotteryresult_2");
		m_aSkillLotteryResultDetailStrings[2] = outstringmanager.GetOutString("skilllotteryresult_3");
		m_aSkillLotteryResultDetailStrings[3] = outstringmanager.GetOutString("skilllotteryresult_4");
		m_aSkillLotteryResultDetailStrings[4] = outstringmanager.GetOutString("skilllotteryresult_5");
		m_aSkillLotteryResultDetailStrings[5] = outstringmanager.GetOutString("skilllotteryresult_x");
		m_SkillLotteryResultPanel.SetActive(false);
	}

	/// <summary>
	/// Releases the lottery panel's references and destroys it, then disposes and nulls each rank
	/// row, and finally releases the result widgets and destroys the result panel.
	/// </summary>
	private void DisposeSkillLotteryUI()
	{
		m_SkillLotteryEnter1Button = m_SkillLotteryEnter3Button = m_SkillLotteryEnter10Button = null;
		m_SkillLotteryCloseButton = null;

		for (int i = 0; i < m_aSkillLotteryButtonEffects.Length; ++i)
		{
			m_aSkillLotteryButtonEffects[i] = null;
		}
		m_SkillLotteryMachine = null;
		m_SkillLotteryAnimation = null;

		for (int i = 0; i < m_aSkillLotterySkillEffects.Length; ++i)
		{
			m_aSkillLotterySkillEffects[i] = null;
		}
		CLHSUtilFuncs.DestroyGameObject(ref m_SkillLotteryPanel);

		for (int i = 0; i < m_aSkillLotteryRankUIs.Length; ++i)
		{
			if (m_aSkillLotteryRankUIs[i] != null)
			{
				m_aSkillLotteryRankUIs[i].Dispose();
			}
			m_aSkillLotteryRankUIs[i] = null;
		}

		m_SkillLotteryResultSkill = m_SkillLotteryResultSkillOutline = m_SkillLotteryResultRankBG = m_SkillLotteryResultGold = null;
		m_SkillLotteryResultDraw = null;
		m_SkillLotteryResultRankLabel = m_SkillLotteryResultGoldLabel = m_SkillLotteryResultNumberLabel = m_SkillLotteryResultNumGoldLabel = null;
		m_SkillLotteryResultNumLabel = null;
		m_SkillLotteryResultDetailLabel = null;
		m_SkillLotteryRankPanel = null;
		CLHSUtilFuncs.DestroyGameObject(ref m_SkillLotteryResultPanel);
	}

	/// <summary>
	/// Nothing runs while the lottery panel is inactive, including the rank row updates and the
	/// status polling.
	/// </summary>
	private void UpdateSkillLotteryUI()
	{
		if (!m_SkillLotteryPanel.activeInHierarchy)
		{
			return;
		}
		float currenttime = CGNGame.s_Singleton.m_Value.m_GameTime;
		// A fresh handle is passed by ref on each call and discarded afterwards, so the sounds are
		// fire-and-forget.
		CLHSSoundObject s_Sound = null;
		// START waits until the current animation stops, then begins rolling; each later stage
		// likewise starts only once the previous animation has finished.
		if (m_SkillLotteryStatus == ESkillLotteryStatus.START)
		{
			if (!m_SkillLotteryAnimation.isPlaying)
			{
				m_SkillLotteryStatus = ESkillLotteryStatus.ROLLING;
				m_SkillLotteryStatusStartTime = currenttime;
				m_SkillLotteryAnimation.wrapMode = WrapMode.Once;
				string soundstr = string.Empty;
				// The roll count picks the animation and sound: 25 or more plays Rolling_3, 5 to
				// 24 plays Rolling_2, fewer plays Rolling; for example 10 rolls give Rolling_2
				// with shot02.
				if (m_SkillNumLotteryRoll >= 25)
				{
					m_SkillLotteryAnimation.Play("Rolling_3");
					soundstr = "sound/card/machine/card_machine_shot03";
				}
				else if (m_SkillNumLotteryRoll >= 5)
				{
					m_SkillLotteryAnimation.Play("Rolling_2");
					soundstr = "sound/card/machine/card_machine_shot02";
				}
				else
				{
					m_SkillLotteryAnimation.Play("Rolling");
					soundstr = "sound/card/machine/card_machine_shot01";
				}
				CLHSSoundObject.PlaySound(ref s_Sound, m_Owner.m_SoundManager, soundstr, CGNSaveData.s_EffectVolume);
			}
		}
		else if (m_SkillLotteryStatus == ESkillLotteryStatus.ROLLING)
		{
			if (!m_SkillLotteryAnimation.isPlaying)
			{
				m_SkillLotteryStatus = ESkillLotteryStatus.RESULTING;
				m_SkillLotteryStatusStartTime = currenttime;
				m_SkillLotteryAnimation.wrapMode = WrapMode.Once;
				m_SkillLotteryAnimation.Play("Ball_out");
				CLHSSoundObject.PlaySound(ref s_Sound, m_Owner.m_SoundManager, "sound/card/machine/machine_ball_out", CGNSaveData.s_EffectVolume);
			}
		}
		else if (m_SkillLotteryStatus == ESkillLotteryStatus.RESULTING)
		{
			// When the ball-out animation ends, the result panel opens on result index 0 and the
			// state stays at RESULT.
			if (!m_SkillLotteryAnimation.isPlaying)
			{
				m_SkillLotteryStatus = ESkillLotteryStatus.RESULT;
				m_SkillLotteryResultPanel.SetActive(true);
				ShowSkillLotteryResult(0);

				if (m_SkillLotteryRemainInfo != null)
				{
					// Remaining counts are applied by index, so m_SkillLotteryRemainInfo must not
					// be longer than the five rank rows; each row keeps its own m_Max.
					for (int i = 0; i < m_SkillLotteryRemainInfo.Length; ++i)
					{
						m_aSkillLotteryRankUIs[i].SetRemain(m_SkillLotteryRemainInfo[i], m_aSkillLotteryRankUIs[i].m_Max);
					}
				}
			}
		}
		// Rank rows update on every call while the panel is active, whatever the lottery state.
		for (int i = 0; i < m_aSkillLotteryRankUIs.Length; ++i)
		{
			m_aSkillLotteryRankUIs[i].Update();
		}
		float timefromprevious = CGNGame.s_Singleton.m_Value.m_GameTime - m_SkillLastLotteryCheckTime;
		// Polls again once 60 units of m_GameTime have passed since GetSkillLotteryStatus last
		// reset m_SkillLastLotteryCheckTime.
		if (timefromprevious >= 60)
		{
			GetSkillLotteryStatus();
		}
	}

	/// <summary>
	/// Runs the network request as a coroutine on the framework's master behaviour and resets the
	/// poll timer when the request starts, not when its reply arrives.
	/// </summary>
	private void 	GetSkillLotteryStatus()
	{
		CGNTeamManagerBase rmb = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(rmb.GetSkillLotteryInfo()));
		m_SkillLastLotteryCheckTime = CGNGame.s_Singleton.m_Value.m_GameTime;
	}
	/// <summary>
	/// Hides the other popups, shows and enables the lottery, and requests status at once, which
	/// also restarts the 60-unit poll timer.
	/// </summary>
	public void   ShowSkillLotteryUI()
	{
		HideUIsForPopup();
		m_SkillLotteryPanel.SetActive(true);
		SetEnableSkillLottery(true);
		GetSkillLotteryStatus();
	}
	#endregion
}
