/*
 * Builds and drives two popup panels of the character screen, a stat upgrade panel and a world
 * ranking panel, together with the character model's dance and fatigue animation hooks and an
 * achievement list view. The upgrade panel edits a working copy, m_CurrentSaveData, of the game's
 * save data: the plus buttons raise power or agility on the copy while stat points remain, Cancel
 * copies the saved values back, and OK hands the copied levels to the team manager in a coroutine.
 * UpdateUpgradeUI recomputes the level from EXP, clamps the levels and enables buttons and effects
 * from the remaining points and from whether the copy differs from the save. The ranking panel
 * disposes and rebuilds its list view on every league or page change, with the league toggles
 * choosing which list the ranking manager supplies. Each Init method must run before its Dispose
 * and before any handler that reads the fields it sets.
 */
using TALDELOR;

public partial class CGNCharUI : System.IDisposable {
    /// <summary>
    /// Character model on the character screen; it keeps its animator parameters in step with
    /// effects owned by the singleton CGNCharUI.
    /// </summary>
    class CCharUICharacter: CGNCharacter{
    /// <summary>
    /// Sets the UI's dance effect and the animator's dance bool together, so the visual effect and
    /// the animation never disagree.
    /// </summary>
    public void SetDance(bool data)
    {
        CGNCharUI.s_Singleton.m_Value.DanceEffectEnable(data);
        m_Animator.SetBool(m_AnimParamID_Dance, data);
    }
        public void SetFatigue(int fatigue)
    {
        // Fatigue is forced to 0 while the equip discount panel is active in the hierarchy;
        // otherwise the raw fatigue is mapped through GetFatigueLevel before it drives the Tired
        // float.
        float f = CGNCharUI.s_Singleton.m_Value.m_EquipDiscountPanel.activeInHierarchy? 0.0f : CGNSaveData.GetFatigueLevel(fatigue);
        m_Animator.SetFloat(m_AnimParamID_Tired, f);
    }
    /// <summary>
    /// Once the Dance state is entered, its bool is cleared so the parameter stops requesting that
    /// state. This reset runs even when no UI exists, because the null check comes after it.
    /// Leaving the Dance2 state ends the dance and its effect and restarts the UI's idle timer at
    /// zero.
    /// </summary>
    protected override void AnimStateIsChanged(int oldnamehash, int newnamehash)
    {
        if(newnamehash == m_AnimNameHash_Dance)
            m_Animator.SetBool(m_AnimParamID_Dance, false);
        CGNCharUI ui = CGNCharUI.s_Singleton.m_Value;
        if (ui == null)
            return;
        if(oldnamehash == m_AnimNameHash_Dance2)
        {
            SetDance(false);
            ui.m_CharacterIdleTime = 0.0f;
        }
    }
	};
	/// <summary>
	/// Loads and instantiates the upgrade prefab under m_CharPanel, sets up anchors, language atlas
	/// and strings, and leaves it hidden. Order matters: UpdateStatBar needs the four derived stat
	/// UIs and m_ExpSlide, and SetupUpgradeDetailLabel needs the detail label, buttons and effects,
	/// because it calls UpdateUpgradeUI.
	/// </summary>
	void InitUpgradeUI()
	{
        UnityEngine.GameObject upgradeOrigin = CLHSUtilFuncs.LoadResource<UnityEngine.GameObject>("GUI/CharUpgradePanel");
        m_UpgradePanel = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(upgradeOrigin);
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_UpgradePanel);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_UpgradePanel, m_UICamera.GetComponent<UICamera>());
        CGNCommon.ChangeLangAtlas(m_UpgradePanel);
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_UpgradePanel);
		m_UpgradePanel.SetActive(false);
		
        m_CurrentLevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_UpgradePanel, "LevelText");
        m_CurrentPowerLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_UpgradePanel, "PowerUpgradeText");
        m_CurrentAgilityLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_UpgradePanel, "AgilityUpgradeText");

        m_EXPChargeButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_UpgradePanel, "EXPChargeButton");
        // The EXP charge button is found but kept hidden.
        m_EXPChargeButton.m_GameObject.SetActive(false);
		
        m_PowerUpButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_UpgradePanel, "PowerPlusButton");
        m_AgilityUpButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_UpgradePanel, "AgilityPlusButton");
        m_UpgradeOKButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_UpgradePanel, "UpgradeOKButton");
        m_UpgradeCancelButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_UpgradePanel, "UpgradeCancelButton");
        
        m_KickSpeedUI = new CDerivedStatUI(this);
        m_KickSpeedUI.Setup(m_UpgradePanel, "KickSpeed");
        m_KickAccuracyUI = new CDerivedStatUI(this);
        m_KickAccuracyUI.Setup(m_UpgradePanel, "KickAccuracy");
        m_KeeperElasticityUI = new CDerivedStatUI(this);
        m_KeeperElasticityUI.Setup(m_UpgradePanel, "KeeperElasticity");
        m_KeeperSpeedUI = new CDerivedStatUI(this);
        m_KeeperSpeedUI.Setup(m_UpgradePanel, "KeeperSpeed");
        m_ExpSlide = CLHSUIComponent<UISprite>.CreateUIComponent(m_UpgradePanel, "LvBar");
        UpdateStatBar();
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_UpgradePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        // Particle render queues on the panel are raised by 1000.
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_UpgradePanel, 1000);
        m_StatDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_UpgradePanel, "DetailLabel");
        // The detail label's strings are converted again, after the font pass over the whole
        // panel.
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_StatDetailLabel.m_GameObject);

        m_PowerEffect = CLHSUtilFuncs.FindTransformRecursively(m_UpgradePanel.transform, "Effect_Power").gameObject;
        m_AgilityEffect = CLHSUtilFuncs.FindTransformRecursively(m_UpgradePanel.transform, "Effect_Agility").gameObject;
        m_UpgradeOKEffect = CLHSUtilFuncs.FindTransformRecursively(m_UpgradePanel.transform, "Effect_select").gameObject;

        m_TutorialUpgradePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_UpgradePanel, "Tutorial_CharUpgrade");
        // Clicks on the tutorial overlay are routed to OnTutorialPanelClicked; the overlay starts
        // hidden.
        m_TutorialUpgradePanel.m_GameObject.GetComponent<UIEventListener>().onClick = OnTutorialPanelClicked;
        m_TutorialUpgradePanel.m_GameObject.SetActive(false);
        SetupUpgradeDetailLabel();
	}
	/// <summary>
	/// Drops every reference taken in InitUpgradeUI, then destroys the panel object itself last.
	/// </summary>
	void DisposeUpgradeUI()
	{
		m_CurrentLevelLabel = m_CurrentPowerLabel = m_CurrentAgilityLabel = null;
		m_EXPChargeButton = m_PowerUpButton = m_AgilityUpButton = null;
		m_UpgradeOKButton = m_UpgradeCancelButton = null;
		m_StatDetailLabel = null;
		m_KickSpeedUI = m_KickAccuracyUI = m_KeeperElasticityUI = m_KeeperSpeedUI = null;
		m_PowerEffect = m_AgilityEffect = m_UpgradeOKEffect = null;
        m_ExpSlide = null;
        m_TutorialUpgradePanel = null;
		CLHSUtilFuncs.DestroyGameObject(ref m_UpgradePanel);
	}
	/// <summary>
	/// True when the working copy's upgrade data differs from the saved data; this is what enables
	/// OK and Cancel.
	/// </summary>
	bool IsUpdated()
	{
		return m_CurrentSaveData.IsUpgradeSame( CGNGame.s_Singleton.m_Value.m_SaveData) == false;
	}
	
	/// <summary>
	/// Points spent count the levels above the starting level 1 of each stat. Example: power 3 and
	/// agility 2 give 2 + 1 = 3 spent, so a total of 5 leaves 2. If more points are spent than the
	/// save allows, the copy is reverted to the saved data and the team rebuilt from it. Callers
	/// treat a result of zero or less as no points left.
	/// </summary>
	public int GetCurrentStatPoint()
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		
		int change = ((int)m_CurrentSaveData.m_PowerLevel - 1) + ((int)m_CurrentSaveData.m_AgilityLevel - 1);

		if(change > savedata.GetTotalStatPoint())
		{
			m_CurrentSaveData.CopyUpgradeDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
			m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		}
		return savedata.GetTotalStatPoint() - change;
	}
	
	/// <summary>
	/// Fills the EXP bar with the fraction of the current level already earned. At or above
	/// c_MaxLevel the bar is empty.
	/// </summary>
	void SetupExpBar(CLHSUIComponent<UISprite> spr, int level)
	{
		if(level >= CGNSaveData.c_MaxLevel)
			spr.m_Component.fillAmount = 0.0f;
		else
		{
			int currentLvlMinEXP = CGNSaveData.GetTotalEXP(level);
            // Example: level minimum 100, EXP 150 and next level cost 200 give (150 - 100) / 200 =
            // 0.25. The result is clamped to the range 0 to 1 below.
            float per = (float)((int)m_CurrentSaveData.m_EXP - currentLvlMinEXP) / (float)CGNSaveData.GetNextEXPCost(level);
            if (per < 0.0f) 
                per = 0.0f;
            if (per > 1.0f)
                per = 1.0f;
            spr.m_Component.fillAmount = per;
		}
	}
	
	/// <summary>
	/// Passes null as the label, so only the four derived stat bars are redrawn, from the copy's
	/// level and the team's original VData and VDataAdd values; the EXP bar follows.
	/// </summary>
	void UpdateStatBar()
	{
		CGNCommon.SetupStatValueLabel(null, m_KickSpeedUI.m_Bar, (int)m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KickPowerVData, m_MyTeam.m_Stat.m_OriginalData.m_KickPowerVDataAdd);
		CGNCommon.SetupStatValueLabel(null, m_KickAccuracyUI.m_Bar, (int)m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KickAccuracyVData, m_MyTeam.m_Stat.m_OriginalData.m_KickAccuracyVDataAdd);
		CGNCommon.SetupStatValueLabel(null, m_KeeperElasticityUI.m_Bar, (int)m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KeeperElasticityVData, m_MyTeam.m_Stat.m_OriginalData.m_KeeperElasticityVDataAdd);
		CGNCommon.SetupStatValueLabel(null, m_KeeperSpeedUI.m_Bar, (int)m_CurrentSaveData.m_Level, m_MyTeam.m_Stat.m_OriginalData.m_KeeperSpeedVData, m_MyTeam.m_Stat.m_OriginalData.m_KeeperSpeedVDataAdd);
        SetupExpBar(m_ExpSlide, (int)m_CurrentSaveData.m_Level);
	}
	
	/// <summary>
	/// Refreshes the upgrade UI first, so the plus buttons' enabled states are current before they
	/// pick the message. An enabled plus button gives the default text, max level gives the
	/// max-level text, and any other case asks for upgrade points.
	/// </summary>
	void SetupUpgradeDetailLabel()
	{
		UpdateUpgradeUI();
		string detail;
		if(m_PowerUpButton.m_Component.isEnabled || m_AgilityUpButton.m_Component.isEnabled)
			detail = "defaultupgradedetail";
        else if((int)m_CurrentSaveData.m_Level >= CGNSaveData.c_MaxLevel)
			detail = "itismaxlevel";
		else
			detail = "upgradepointisrequired";
			
		m_StatDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(detail);
	}

    /// <summary>
    /// Runs when the waiting dialog is cancelled: it forgets the dialog and reverts the copy to the
    /// saved data.
    /// </summary>
    void WaitingApplyUpgradeCancelFunc(CLHSUIDialog.EModalResult result)
    {
        m_CharUIMessageBox = null;
        m_CurrentSaveData.CopyUpgradeDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
    }

    /// <summary>
    /// Shows a modal green 350 by 200 box with a cancel button whose message key is converted
    /// through the out-string table. The box is kept in m_CharUIMessageBox until the cancel
    /// callback clears it.
    /// </summary>
    public void ShowWaitingApplyUpgradeDlg()
    {
        CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
        param.Init();
        param.m_UICamera = m_UICamera.GetComponent<UICamera>();
        param.m_Z = -100.0f;
        param.m_Width = 350;
        param.m_Height = 200;
        param.m_Color = UnityEngine.Color.green;
        param.m_Modal = true;
        param.m_CancelButton = true;
        param.m_ConvertToOutString = true;
        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("wating_for_response", param, WaitingApplyUpgradeCancelFunc);
    }

	void UpdateUpgradeUI()
	{
		// Exp to Level
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		// The level is recomputed from the saved EXP and written to both the save and the copy, so
		// the two never disagree on level.
		m_CurrentSaveData.m_Level = savedata.m_Level = CGNSaveData.GetLevelFromEXP((int)savedata.m_EXP);

		// Power is clamped to the range 1 to c_MaxPower and agility to 1 to c_MaxAgility.
		if((int)m_CurrentSaveData.m_PowerLevel < 1)
			m_CurrentSaveData.m_PowerLevel = 1;
		if((int)m_CurrentSaveData.m_PowerLevel > CGNSaveData.c_MaxPower)
			m_CurrentSaveData.m_PowerLevel = CGNSaveData.c_MaxPower;
		if((int)m_CurrentSaveData.m_AgilityLevel < 1)
			m_CurrentSaveData.m_AgilityLevel = 1;
		if((int)m_CurrentSaveData.m_AgilityLevel > CGNSaveData.c_MaxAgility)
			m_CurrentSaveData.m_AgilityLevel = CGNSaveData.c_MaxAgility;
		// Labels, buttons and effects are only touched while the upgrade window is open; otherwise
		// they keep their last states.
		if(m_WindowType == EWindowType.WINDOW_UPGRADE)
		{
            int statPoint;
            // GetCurrentStatPoint may revert the copy, so it runs before the labels read the
            // levels.
            statPoint = GetCurrentStatPoint();

			m_CurrentLevelLabel.m_Component.text = m_CurrentSaveData.GetLevel().ToString();
			m_CurrentPowerLabel.m_Component.text = (m_CurrentSaveData.m_PowerLevel).ToString();
			m_CurrentAgilityLabel.m_Component.text = (m_CurrentSaveData.m_AgilityLevel).ToString();

			bool canApply = IsUpdated();
			m_UpgradeOKButton.m_Component.isEnabled = canApply;
			m_UpgradeCancelButton.m_Component.isEnabled = canApply;

			// A plus button is enabled only while points remain and its stat is below its cap; the
			// glow effects mirror the button states.
			m_PowerUpButton.m_Component.isEnabled = statPoint > 0 && (int)m_CurrentSaveData.m_PowerLevel < CGNSaveData.c_MaxPower;
			m_AgilityUpButton.m_Component.isEnabled = statPoint > 0 && (int)m_CurrentSaveData.m_AgilityLevel < CGNSaveData.c_MaxAgility;
			m_PowerEffect.gameObject.SetActive(m_PowerUpButton.m_Component.isEnabled);
			m_AgilityEffect.gameObject.SetActive(m_AgilityUpButton.m_Component.isEnabled);
			m_UpgradeOKEffect.gameObject.SetActive(canApply);
			
			UpdateStatBar();
		}
	}
	
	
	/// <summary>
	/// Raises power on the copy only, then rebuilds the team from it so the stats preview the
	/// change. Nothing is saved until OK. The cap is not checked here but through the button state
	/// and the clamp in UpdateUpgradeUI.
	/// </summary>
	public void PowerUpClicked()
	{
		if(GetCurrentStatPoint() <= 0)
			return;
		++m_CurrentSaveData.m_PowerLevel;
		
		m_StatDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("upgradeconfirmrequired");
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		SetupStatValueLabels();
	}
	/// <summary>
	/// Same as PowerUpClicked, but for agility.
	/// </summary>
	public void AgilityUpClicked()
	{
		if(GetCurrentStatPoint() <= 0)
			return;
		++m_CurrentSaveData.m_AgilityLevel;
		
		m_StatDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("upgradeconfirmrequired");
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		SetupStatValueLabels();
	}
	
	/// <summary>
	/// The coroutine runs on the framework's master behaviour rather than on this UI, and it
	/// receives the copy's power and agility levels.
	/// </summary>
	public void OKClicked()
	{
        CGNTeamManagerBase tm = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.ApplyUpgrade((int)m_CurrentSaveData.m_PowerLevel, (int)m_CurrentSaveData.m_AgilityLevel), false));
	}
	
	/// <summary>
	/// Reverts the copy to the saved data and refreshes the detail label, which also refreshes the
	/// whole upgrade UI. The team is then rebuilt from the copy again before the stat labels are
	/// redrawn.
	/// </summary>
	public void CancelClicked()
	{
		m_CurrentSaveData.CopyUpgradeDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		SetupUpgradeDetailLabel();
		
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		SetupStatValueLabels();
	}
	
	 /// <summary>
	 /// Maps the pressed derived stat UI to its detail text key. An unknown UI returns before any
	 /// sound plays.
	 /// </summary>
	 public void DerivedStatPressed(CDerivedStatUI statui)
	{
		string detail;
		if(statui == m_KickSpeedUI)
			detail = "statdetail_kick_speed";
		else if(statui == m_KickAccuracyUI)
			detail = "statdetail_kick_accuracy";
		else if(statui == m_KeeperElasticityUI)
			detail = "statdetail_keeper_elasticity";
		else if(statui == m_KeeperSpeedUI)
			detail = "statdetail_keeper_speed";
		else return;
		
		CLHSSoundObject oSound = null;
		// The click sound plays at the effect volume.
		CLHSSoundObject.PlaySound(ref oSound, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/button/maket_click", CGNSaveData.s_EffectVolume, false, false);
		m_StatDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(detail);
	}
	/// <summary>
	/// Turns the upgrade toggle on if it is off, then runs UpgradeActivated.
	/// </summary>
	public void PointClicked()
	{
		if(!m_UpgradeCheck.m_Component.value)
			m_UpgradeCheck.m_Component.value = true;
		UpgradeActivated();
	}
	
	/// <summary>
	/// The scroll bar, the two corner transforms and the list master object must exist before
	/// InitRankersUI, which reads them.
	/// </summary>
	void InitWorldRankingUI()
	{
        UnityEngine.GameObject worldrankingOrigin = CLHSUtilFuncs.LoadResource<UnityEngine.GameObject>("GUI/WorldRankPanel");
        m_WorldRankingPanel = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(worldrankingOrigin);
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_WorldRankingPanel);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_WorldRankingPanel, m_UICamera.GetComponent<UICamera>());
        CGNCommon.ChangeLangAtlas(m_WorldRankingPanel);
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_WorldRankingPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_WorldRankingPanel);
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_WorldRankingPanel, 1000);

		m_RankerScrollBar = CLHSUIComponent<UIScrollBar>.CreateUIComponent(m_WorldRankingPanel, "WorldRankScroll");
        m_RankersTopLeft = CLHSUtilFuncs.FindTransformRecursively(m_WorldRankingPanel.transform, "RankingPanelTopLeft");
        m_RankersBottomRight = CLHSUtilFuncs.FindTransformRecursively(m_WorldRankingPanel.transform, "RankingPanelBottomRight");
		m_RankerListMasterObject = new UnityEngine.GameObject("RankingListViews");
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_WorldRankingPanel, m_RankerListMasterObject);
		m_RankerEventObject = CLHSUtilFuncs.FindTransformRecursively(m_WorldRankingPanel.transform, "RankingEvent").gameObject;
		InitRankersUI();		

		m_RankerPreviousButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_WorldRankingPanel, "PreviousButton");
		m_RankerPreviousEffect = GetAttachedEffectObject(m_RankerPreviousButton.m_GameObject);
		
		m_RankerNextButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_WorldRankingPanel, "NextButton");
		m_RankerNextEffect = GetAttachedEffectObject(m_RankerNextButton.m_GameObject);			

        m_MyRankPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_WorldRankingPanel, "MyRankPanel");
        m_MyRankLevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MyRankPanel.m_GameObject, "LevelLabel");
        m_MyRankNicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MyRankPanel.m_GameObject, "MyNameLabel");
        m_MyRankScoreLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MyRankPanel.m_GameObject, "MyScoreLabel");
        m_MyRankChangeLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MyRankPanel.m_GameObject, "ChangeLabel");
        m_MyRankRankingLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MyRankPanel.m_GameObject, "RankingLabel");
		// The nickname label uses the save data's nickname font.
		CLHSNGUIFuncs.SetupLabelFont(m_MyRankNicknameLabel.m_Component, CGNGame.s_Singleton.m_Value.m_SaveData.m_NickFont);
        m_MyRankPortraitSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_MyRankPanel.m_GameObject, "MyPic");
		m_MyRankPortraitTexture = CLHSUIComponent<UITexture>.CreateUIComponent(m_MyRankPanel.m_GameObject, "MyPicTexture");
		// The portrait helper can show either the sprite or the URL texture, falling back to the
		// game's default portrait.
		m_MyRankPortrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, m_MyRankPortraitSprite.m_Component, m_MyRankPortraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
        m_MyRankDownSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_MyRankPanel.m_GameObject, "Downward");
        m_MyRankUpSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_MyRankPanel.m_GameObject, "Upward");
        // The rank change label and the up and down arrows start hidden; SetupMyWorldRanking sets
        // them.
        m_MyRankChangeLabel.m_GameObject.SetActive(false);
        m_MyRankDownSprite.m_GameObject.SetActive(false);
        m_MyRankUpSprite.m_GameObject.SetActive(false);

		// Each toggle is stored at the array slot given by its league's ranking type.
		m_aWorldRankingLeagueToggles[(int)CGNRankingManager.EType.LEAUGE_0_TOP] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_WorldRankingPanel, "League0");
		m_aWorldRankingLeagueToggles[(int)CGNRankingManager.EType.LEAUGE_1_TOP] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_WorldRankingPanel, "League1");
		m_aWorldRankingLeagueToggles[(int)CGNRankingManager.EType.LEAUGE_2_TOP] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_WorldRankingPanel, "League2");
		m_aWorldRankingLeagueToggles[(int)CGNRankingManager.EType.LEAUGE_3_TOP] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_WorldRankingPanel, "League3");

		// Passing -1 leaves no ranker selected.
		m_RankerListUI.ChangeSelectedIndex(-1);	
		m_WorldRankingPanel.SetActive(false);
	
	}
	
	

	/// <summary>
	/// Creates a new vertical list view with one 446 by 40 entry per line, bounded by the two
	/// corner transforms and scrolled by m_RankerScrollBar. It does not dispose any earlier list,
	/// so callers must do that.
	/// </summary>
	void InitRankersUI()
	{
		CLHSNGUIListView.CParam param = new CLHSNGUIListView.CParam();
		param.m_ParentObject = m_RankerListMasterObject;
		param.m_Horizental = false;
		param.m_ContentsPerLine = 1;
		param.m_SpringControl = true;
		param.m_Position = new UnityEngine.Vector3(-80000, -40000, 0);
		param.m_GridOffset = new UnityEngine.Vector3(-2, 100, 0);
		param.m_ViewTopLeft = m_RankersTopLeft;
		param.m_ViewBottomRight = m_RankersBottomRight;
		param.m_CameraDepth = -10;
		// Content's width and height.
		param.m_ContentSize = new UnityEngine.Vector2(446, 40);
		param.m_Momentum = 50;
		param.m_VerticalScrollBar = m_RankerScrollBar.m_Component;
        param.m_BGTextureName = "Common/black";
		m_RankerListUI = new CWorldRankingListUI(this, "Rankers", "GUI/WorldRankOnePanel", m_UICamera.GetComponent<UICamera>(), param);
	}
	/// <summary>
	/// The list view is disposed and rebuilt on every call rather than reused; page 0 is the first
	/// page.
	/// </summary>
	public void SetupRankingUI(CGNRankingManager.CRankingList ranklist, int page)
	{
		if(m_RankerListUI != null)
			m_RankerListUI.Dispose();
		InitRankersUI();
		m_RankerListUI.Setup(ranklist, page);
	}
	/// <summary>
	/// The list view is disposed before its master object is destroyed, and the panel is destroyed
	/// last.
	/// </summary>
	void DisposeWorldRankingUI()
	{
		m_RankerScrollBar = null;
		m_RankersTopLeft = m_RankersBottomRight = null;
		m_RankerEventObject = null;
		if(m_RankerListUI != null)
			m_RankerListUI.Dispose();
		m_RankerListUI = null;

		m_RankerPreviousButton = m_RankerNextButton = null;
		m_RankerPreviousEffect = m_RankerNextEffect = null;

		m_MyRankPanel = null;
		m_MyRankLevelLabel = m_MyRankNicknameLabel = m_MyRankScoreLabel = m_MyRankChangeLabel = m_MyRankRankingLabel = null;
		m_MyRankPortraitSprite = m_MyRankDownSprite = m_MyRankUpSprite = null;
		m_MyRankPortraitTexture = null;
		m_MyRankPortrait = null;

        for(int i = 0; i < m_aWorldRankingLeagueToggles.Length; i++)
            m_aWorldRankingLeagueToggles[i] = null;
        
	
		CLHSUtilFuncs.DestroyGameObject(ref m_RankerListMasterObject);
		CLHSUtilFuncs.DestroyGameObject(ref m_WorldRankingPanel);
	}
	
	/// <summary>
	/// Indexes 0 to 3 pick that league's top ranking list, and any other index falls back to league
	/// 0. Callers pass the toggle array position as the index.
	/// </summary>
	CGNRankingManager.CRankingList GetRankingListUIWithIndex(int index)
	{
		CGNRankingManager rankingManager = CGNRankingManager.s_Singleton.m_Value;
		switch(index)
                {
                    case 0:
                        return rankingManager.m_League0TopRankingList;
                    case 1:
                        return rankingManager.m_League1TopRankingList;
                    case 2:
                        return rankingManager.m_League2TopRankingList;
                    case 3:
                        return rankingManager.m_League3TopRankingList;
                }
                return rankingManager.m_League0TopRankingList;
	}
	public void SetupMyWorldRanking()
	{
            // The first toggle whose value is true picks the league; with none on, the panel is
            // left unchanged.
            CGNRankingManager.CRankingList rankingList = null;
		for(int i=0; i<m_aWorldRankingLeagueToggles.Length; i++)
		{
			if(m_aWorldRankingLeagueToggles[i].m_Component.value == true)
			{
				rankingList = GetRankingListUIWithIndex(i);
				break;
			}
		}
		if(rankingList == null)
			return;
		
		// Score comes from the player's m_Point7, and a negative ranking is shown as "--".
		CGNRankingPlayer player = rankingList.UpdateMyPlayer();
		m_MyRankLevelLabel.m_Component.text = m_CurrentSaveData.m_Level.ToString();
		m_MyRankNicknameLabel.m_Component.text = m_CurrentSaveData.m_NickName.ToString();
		m_MyRankScoreLabel.m_Component.text = player.m_Point7.ToString();
		m_MyRankRankingLabel.m_Component.text = (player.m_CurrentRanking < 0) ? "--" : player.m_CurrentRanking.ToString();
        CGNTeam.SetupPortraitSprite(m_MyRankPortraitSprite.m_Component, m_CurrentSaveData.m_PortraitCode, m_CurrentSaveData.m_PortraitURL);
		m_MyRankPortrait.SetURL(m_CurrentSaveData.m_PortraitURL);
		// Portrait code 0 shows the texture loaded from the URL; any other code shows the sprite.
		if(m_CurrentSaveData.m_PortraitCode == 0)
			m_MyRankPortrait.ShowTexture();
		else
			m_MyRankPortrait.ShowSprite();
		CGNRankingPlayer.CheckRankingChangeAndUpdateUI(player.m_CurrentRanking, m_MyRankChangeLabel, m_MyRankUpSprite, m_MyRankDownSprite, player.m_New, player.m_Diff);
	}
	
	/// <summary>
	/// Hides the other UIs before showing the ranking panel, then redraws its list.
	/// </summary>
	public void ShowWorldRakingUI()
	{
		HideUIsForPopup();
		m_WorldRankingPanel.SetActive(true);
		RefreshRakingUI();
	}
	/// <summary>
	/// Hides the ranking panel and lets PopupClosed restore the rest of the screen.
	/// </summary>
	public void WorldRakingUICloseClicked()
	{
		m_WorldRankingPanel.SetActive(false);
		PopupClosed();
	}		
	void UpdateWorldRankingUI()
	{
	}
	/// <summary>
	/// Reapplies the current selection so its highlight is rebuilt, then redraws every entry.
	/// </summary>
	void RefreshRakingUI()
	{
		m_RankerListUI.ChangeSelectedIndex(m_RankerListUI.m_SelectedIndex);
		m_RankerListUI.UpdateAllUIs();
	}
		
	/// <summary>
	/// The sender is matched by reference against each toggle component; the matching league is
	/// shown from page 0 and the player's own rank refreshed.
	/// </summary>
	public void WorldRankingLeagueActivated(System.Object obj)
	{
		for(int i=0; i<m_aWorldRankingLeagueToggles.Length; i++)
		{
			if(m_aWorldRankingLeagueToggles[i].m_Component == obj)
			{
                CGNRankingManager.CRankingList rankingList = GetRankingListUIWithIndex(i);
				SetupRankingUI(rankingList, 0);
				SetupMyWorldRanking();
				break;
			}
		}			
	}
	/// <summary>
	/// Rebuilds the list for the current ranking list one page back, passing the new page to the
	/// list view's Setup as is.
	/// </summary>
	public void RankingPreviousClicked()
	{
        SetupRankingUI(m_RankerListUI.m_RankingList, m_RankerListUI.m_CurrentPage - 1);
	}
	/// <summary>
	/// Same as RankingPreviousClicked, one page forward.
	/// </summary>
	public void RankingNextClicked()
	{
        SetupRankingUI(m_RankerListUI.m_RankingList, m_RankerListUI.m_CurrentPage + 1);
	}	

    partial class CAchievementListUI : CLHSNGUIListView
    {
        protected CGNCharUI m_Owner = null;
        protected CLHS3DObjectTemplate m_OneUITemplate = null;
        /// <summary>
        /// The one-entry template is loaded once here and reused for every achievement row.
        /// </summary>
        public CAchievementListUI(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param)
            : base(name, uicamera, param)
        {
            m_Owner = owner;
            m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject(oneuiname);
        }

        /// <summary>
        /// Each row's index is the content count before it is added. The award label gets a key
        /// string, which the out-string pass at the end converts along with the rest of the row.
        /// </summary>
        private void AddAchievement(CGNAchievementBase ach)
        {
            CLHSOutStringManager ostr = CLHSOutStringManager.s_Singleton;
            CAchievementOneUI one = new CAchievementOneUI(this, m_Contents.Count, this.m_OneUITemplate);
            AddContent(one);

            one.m_Achievement = ach;
            one.m_NameLabel.m_Component.text = ach.m_Name;
            one.m_TitleLabel.m_Component.text = ach.m_Title;
            one.m_AwardLabel.m_Component.text = "reward";
            // The gold icon and amount show only when the gold reward is above 0.
            if (ach.m_RewardGold > 0)
            {
                one.m_GoldSprite.m_GameObject.SetActive(true);
                one.m_GoldLabel.m_GameObject.SetActive(true);
                one.m_GoldLabel.m_Component.text = ach.m_RewardGold.ToString();
            }
            else
            {
                one.m_GoldSprite.m_GameObject.SetActive(false);
                one.m_GoldLabel.m_GameObject.SetActive(false);
            }

            // The item icon and count show only when the discount item reward is above 0.
            if (ach.m_aRewardOneItems[(int)CGNMainGameItem.EType.DISCOUNT_ITEM] > 0)
            {
                one.m_ItemsSprite.m_GameObject.SetActive(true);
                one.m_ItemsLabel.m_GameObject.SetActive(true);
                one.m_ItemsLabel.m_Component.text = ach.m_aRewardOneItems[(int)CGNMainGameItem.EType.DISCOUNT_ITEM].ToString();
            }
            else
            {
                one.m_ItemsSprite.m_GameObject.SetActive(false);
                one.m_ItemsLabel.m_GameObject.SetActive(false);
            }

            CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(one.GetContentGameObject());
        }

        /// <summary>
        /// Lists achievements in two passes: first those with a remaining award count above 0, then
        /// those at exactly 0, each pass keeping the manager's order. A negative count appears in
        /// neither pass. Fonts and atlas are applied before AddContentsEnded and the final redraw.
        /// </summary>
        public void Setup()
        {
            ClearContents();
            CGNAchievementManager achievementManager = CGNGame.s_Singleton.m_Value.m_AchievementManager;
            for (int i = 0; i < achievementManager.m_Achievements.Count; i++)
            {
                CGNAchievementBase ach = (CGNAchievementBase)achievementManager.m_Achievements[i];
                if (ach.m_CurrentData.m_RemainedAwardCount > 0)
                {
                    AddAchievement(ach);
                }
            }
            for (int i = 0; i < achievementManager.m_Achievements.Count; i++)
            {
                CGNAchievementBase ach = (CGNAchievementBase)achievementManager.m_Achievements[i];
                if (ach.m_CurrentData.m_RemainedAwardCount == 0)
                {
                    AddAchievement(ach);
                }
            }

            AddOrChangeALLGUITextForListView();
            CGNCommon.ChangeLangAtlas(m_MasterGameObject);
            AddContentsEnded();
            UpdateAllUIs();
        }
    }
}
