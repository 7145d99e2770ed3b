/*
 * Builds and drives the character (locker-room) screen: the constructor only allocates fixed-size
 * containers and registers the instance in s_Singleton, and Init must run next to copy the save
 * data, instantiate the "GUI/CharPanel" prefab under "UI Root", look up its widgets and lights,
 * and call each sub-screen's Init method. InitCharacter rebuilds the 3D character and the ball on
 * its ball node, and SexIsChanged reruns it. Show re-copies the save data, places the main camera
 * and lights, and refreshes the lists each time the screen returns. Dispose drops the widget
 * references, destroys the panel, calls each sub-screen's Dispose, and clears the singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;

public partial class CGNCharUI : IDisposable {
	/// <summary>
	/// Filled by the constructor's Set(this) and cleared by Reset() at the end of Dispose.
	/// </summary>
	public static TALDELOR.CLHSSingleton<CGNCharUI> s_Singleton = new TALDELOR.CLHSSingleton<CGNCharUI>();
	/// <summary>
	/// Only the y component is read here: Show adds it to the main camera's height.
	/// </summary>
	public static Vector3 s_MyCharPosition = new Vector3(0, -10f, -11);

	public CGNCharViewFramework m_Owner { get; private set; }
	
	/// <summary>
	/// Allocates containers only and touches no scene objects, so nothing here depends on Unity
	/// state; the -1 indices mean no notice or mail is selected yet.
	/// </summary>
	public CGNCharUI(CGNCharViewFramework owner) {
		m_aBetItemOneUIs = new CBetItemOneUI[CGNBettingInfo.c_MaxBettingItems];
		m_aBillingOnePanels = new CBillingOnePanel[5];
		m_aGoldExchangeOnePanels = new CGoldExchangeOnePanel[3];
		m_aRewardUIs = new CItemRewardUI[4];
		m_aGoldChargeDirectOnePanels = new CGoldChargeDirectOnePanel[3];
		m_aPotionDiscountOnePanels = new CPotionDiscountOnePanel[3];
		m_aEquipDiscountOnePanels = new CEquipDiscountOnePanel[3];
		m_aEquipDiscountItems = new int[3];
		m_aStandingToggles = new TALDELOR.CLHSUIComponent<UIToggle>[4];
		m_aaMyItems = new List<CGNCharUI.CMyItem>[5];
		m_aaShopItems = new List<CGNShopItem>[5];
		m_aShopItemListUIs = new CGNCharUI.CShopItemListUI[5];
		m_aMyItemListUIs = new CGNCharUI.CMyItemListUI[5];
		m_Notices = new List<CNotice>();
		m_CurrentNoticeIndex = -1;
		m_CurrentMailIndex = -1;
		m_aSerialLoginOnePanels = new CSerialLoginOnePanel[7];
		// Seven entries, one per serial login panel allocated above: four on an upper row at y=80
		// and three on a lower row at y=-30.
		m_aSerialOnePositions = new Vector2[] {
			new Vector2(-140, 80),
			new Vector2(-47, 80),
			new Vector2(47, 80),
			new Vector2(140, 80),
			new Vector2(-115, -30),
			new Vector2(0, -30),
			new Vector2(115, -30)
		};
		m_aSkillUIs = new CSkillUI[3];
		m_aSkillLotteryButtonEffects = new GameObject[3];

		m_aSkillLotteryRankUIs = new CSkillLotteryRankOneUI[5];
		m_aSkillLotterySkillEffects = new GameObject[6];
		m_aSkillLotteryResultDetailStrings = new string[6];
		m_aSkillLotteryResults = new StrSkillLotteryResult[c_SkillLotteryRank5Gold];

		m_aMultiInviteUIs = new CMultiInviteFriendOneUI[10];		
		m_ReversingFriends = new List<CGNRankingPlayer>();
		m_aReversingFriendUIs = new CReversingFriendOneUI[8];
		m_aRequestURLFriends = new TALDELOR.CLHSSocialBase.CFriendInfo[c_SkillLotteryRank5Gold];
		m_aPotionOneUIs = new CSpecialOneUI[4];
		m_aServiceOneUIs = new CSpecialOneUI[4];
		m_aBuyCountalbeServiceButtons = new CBuyCountableServiceButton[3];
		m_aWorldRankingLeagueToggles = new TALDELOR.CLHSUIComponent<UIToggle>[4];

		m_CurrentSaveData = new CGNSaveData();

		// An empty team; Init fills it through SetupWithSaveData before InitCharacter builds the
		// model from it.
		m_MyTeam = new CGNTeam(0, null);
		m_MyCharacter = new CCharUICharacter();
		m_PartType = CGNShopItem.EPart.PART_BODY;

		// DateTime.MinValue is the earliest representable time, so any server time read later
		// compares as later than this.
		m_LastCheckServerTime = DateTime.MinValue;

		m_Owner = owner;

		// Registered last, after every field above is set.
		s_Singleton.Set(this);
	}
	
	public void Init() {
		// Refreshes m_CurrentSaveData from the game's save data through CopyDataFrom; the screen
		// reads this object, not the game's own save data.
		m_CurrentSaveData.CopyDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
		
		GameObject uiRoot = GameObject.Find("UI Root");
		
		// The panel must be parented under "UI Root", so a scene without it stops here with an
		// exception.
		if (uiRoot == null) {
			throw new TALDELOR.CLHSThrowCommon("UI Root not found.");
		}
		
		m_UICamera = GameObject.Find("UICamera");
		
		// Without a "UICamera" object, the main camera's object is used for panel placement and
		// anchors.
		if (m_UICamera == null) {
			m_UICamera = m_Owner.m_MainCamera.gameObject;
		}
		
		GameObject charPanelOrigin = TALDELOR.CLHSUtilFuncs.LoadResource<GameObject>("GUI/CharPanel");
		m_CharPanel = (GameObject)GameObject.Instantiate(charPanelOrigin);
		TALDELOR.CLHSUtilFuncs.AttachToParentWithoutTransformChange(uiRoot, m_CharPanel);
		// Puts the panel at the camera's position, and the next call sets that camera on all of
		// the panel's anchors.
		m_CharPanel.transform.position = m_UICamera.transform.position;
		TALDELOR.CLHSNGUIFuncs.SetUICameraToAllAnchors(m_CharPanel, m_UICamera.GetComponent<UICamera>());
		
		// save data pointing
		m_CurrentSaveData.CopyDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
		
		// Font and text replacement run over the whole panel hierarchy once, before any widget is
		// looked up.
		TALDELOR.CLHSNGUIFuncs.AddOrChangeALLGUIText(m_CharPanel, m_UICamera.GetComponent<UICamera>(), TALDELOR.CLHSNGUIFuncs.s_CurrentGUIFont);
		TALDELOR.CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_CharPanel);
		
		// Adds 1000 to the render queue of every particle system and mesh under the panel.
		TALDELOR.CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_CharPanel, 1000);
		TALDELOR.CLHSNGUIFuncs.AddRenderQueueForAllMeshes(m_CharPanel, 1000);
		
		// init, nickname label, etc...
		m_LeftButton  = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "LeftButton");
		m_RightButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "RightButton");
		
		// These effect objects are switched on and off together with their buttons by
		// CheckLeftRightButton.
		m_LeftButtonEffect  = GetAttachedEffectObject(m_LeftButton.m_GameObject);
		m_RightButtonEffect = GetAttachedEffectObject(m_RightButton.m_GameObject);
		
		// Must come before InitCharacter, which builds the model from m_MyTeam. The left and right
		// buttons created above must also exist by then, since InitCharacter ends with
		// CheckLeftRightButton.
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);	
		
		// panel init, character init... etc.
		InitCharacter();
		InitLoginUI();
		
		InitInitSettingUI();
		InitUpgradeUI();
		InitItemsList();
		InitSpecialUI();
		InitAchievementsList();
		InitSocial();
		InitWorldRankingUI();
		InitBillingUI();
		InitBillingDirectGoldUI();
		InitNoticeUI();
		InitSkillUI();
		InitSkillLotteryUI();
		InitSettingUI();
		InitDiscountUI();
		InitSerialLoginUI();
		InitBettingUI();

		// The gift and invite buttons are only visible when CGNGame.s_UseSocialContents is set;
		// their wrappers are not stored.
		CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "GiftButton").m_GameObject.SetActive(CGNGame.s_UseSocialContents);
		CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "InviteButton").m_GameObject.SetActive(CGNGame.s_UseSocialContents);
		
		// ui pointing
		m_EmblemLabel			= CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "EmblemText");
		m_GoldLabel				= CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "CharGoldText");
		m_RankLabel				= CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "RankScoreText");
		m_StatPointLabel		= CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "CharPointText");
		
		m_ProfileButton			= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "ProfileButton");

		// The name, level, VIP and portrait widgets are searched under the profile button, not
		// under the whole panel.
		m_NickLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfileButton.m_GameObject, "NameLabel");
		m_MyLevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfileButton.m_GameObject, "MyLevelLabel");
		
		m_VIPButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_ProfileButton.m_GameObject, "VIPButton");
		m_VIPButton2 = CLHSUIComponent<UIButton>.CreateUIComponent(m_ProfileButton.m_GameObject, "VIPButton2");

		m_MyPortraitSprite		= CLHSUIComponent<UISprite>.CreateUIComponent(m_ProfileButton.m_GameObject, "PortraitIcon");
		m_MyPortraitTexture 	= CLHSUIComponent<UITexture>.CreateUIComponent(m_ProfileButton.m_GameObject, "PortraitTexture");
		// The portrait gets both the sprite and the texture widget plus the game's default
		// portrait.
		m_MyPortrait			= new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, m_MyPortraitSprite.m_Component, m_MyPortraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);
		
		GameObject danceEffect = GameObject.Find("DanceEffect");
		// Passing true includes emitters on inactive children, so every emitter under DanceEffect
		// is collected.
		m_aDanceEffects = danceEffect.GetComponentsInChildren<ParticleEmitter>(true);
		
		DanceEffectEnable(false);
		
		m_OutButton				= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "OutButton");
		m_PurchaseButton		= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "PurchaseButton");
		m_WorldRankingButton	= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "WorldRankButton");
		m_GoldExchangeButton	= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "ExchangeGoldButton");
		m_SettingButton			= CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "SettingButton");
		
		m_MyCharViewPanel		= CLHSUIComponent<UIPanel>.CreateUIComponent(m_CharPanel, "MyCharPanel");
		m_PartsPanel			= CLHSUIComponent<UIPanel>.CreateUIComponent(m_CharPanel, "PartsPanel");
		
		m_BottomPanel			= CLHSUIComponent<UIPanel>.CreateUIComponent(m_CharPanel, "CharBottomPanel");
		
		m_TabsPanel				= CLHSUIComponent<UIPanel>.CreateUIComponent(m_CharPanel, "TabPanel");
		
		// fatigue bar
		m_FatigueBarPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_MyCharViewPanel.m_GameObject, "FatiguePanel");
		m_FatigueBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_FatigueBarPanel.m_GameObject, "Fatigue");
		// Found by a recursive search under the fatigue panel and hidden until something shows it.
		m_FatigueEffect = TALDELOR.CLHSUtilFuncs.FindTransformRecursively(m_FatigueBarPanel.m_GameObject.transform, "Effect_Fatigue").gameObject;
		m_FatigueEffect.SetActive(false);
		
		// stat view
		m_StatViewPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_CharPanel, "StatViewPanel");
		m_KickPowerLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KickPowerLabel");
		m_KickAccuracyLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KickAccuracyLabel");
		m_KeeperElasticityLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KeeperElasticityLabel");
		m_KeeperSpeedLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KeeperSpeedLabel");
		m_KickPowerBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KickPowerBar");
		m_KickAccuracyBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KickAccuracyBar");
		m_KeeperElasticityBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KeeperElasticityBar");
		m_KeeperSpeedBar = CLHSUIComponent<UISprite>.CreateUIComponent(m_StatViewPanel.m_GameObject, "KeeperSpeedBar");
		// Needs all eight stat labels and bars above, because it toggles each of them; the saved
		// CGNSaveData.s_ShowStatViewWithBar choice is applied and stored back.
		SetStatViewType(CGNSaveData.s_ShowStatViewWithBar);
		
		// A click anywhere on the stat panel's listener calls StatViewClicked.
		m_StatViewPanel.m_GameObject.GetComponent<UIEventListener>().onClick = StatViewClicked;
		
		// tabs
		m_EquipCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_CharPanel, "EquipCheck");
		m_UpgradeCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_CharPanel, "UpgradeCheck");
		m_StoreCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_CharPanel, "StoreCheck");
		m_SpecialCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_CharPanel, "SpecialCheck");
		m_SkillSystemCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_CharPanel, "SkillSystemCheck");

		// ad button
		TALDELOR.CLHSUIComponent<UIButton> adButton = TALDELOR.CLHSUIComponent<UIButton>.CreateUIComponent(m_CharPanel, "AdButton");
		// The ad button is only visible when CGNGame.s_AdvertiseEnabled is set.
		adButton.m_GameObject.SetActive(CGNGame.s_AdvertiseEnabled);
		
		// lights
		GameObject lightObj = GameObject.Find("GoalLight");
		
		// Both lights are required; Show turns the goal light on and the kicker light off.
		if (lightObj == null) {
			throw new TALDELOR.CLHSThrowCommon("No GoalLight");
		}
		
		m_GoalLight = lightObj.light;
		
		lightObj = GameObject.Find("KickerLight");
		
		if (lightObj == null) {
			throw new TALDELOR.CLHSThrowCommon("No KickerLight");
		}
		
		m_KickerLight = lightObj.light;
		
		// cha char!
		BodyTemplateActivated();
		
		CGNCommon.ChangeLangAtlas(m_CharPanel);
		
		// Achievement rewards are routed to AchievementReward, whose body is empty, so they change
		// nothing in this class.
		CGNGame.s_Singleton.m_Value.m_AchievementManager.OnReward = AchievementReward;
		
		// emblem effect
		
		GameObject emblemEffect1 = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Emblem_Effect1").gameObject;
		
		// Each emblem and gold effect gets a sub-component manager with a ParticleLifetime of 1.5
		// s that starts paused, so nothing plays until it is started.
		m_EmblemEffect1 = emblemEffect1.AddComponent<CLHSSubComponentManager>();
		
		CLHSNGUISubComponent_ParticleLifetime emblemEffect1Lifetime = (CLHSNGUISubComponent_ParticleLifetime)m_EmblemEffect1.GetOrAddSubComponent("ParticleLifetime");
		emblemEffect1Lifetime.m_PreDelayTime = 0f;
		emblemEffect1Lifetime.m_Lifetime = 1.5f;
		emblemEffect1Lifetime.Pause();
		
		GameObject emblemEffect2 = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Emblem_Effect2").gameObject;
		
		m_EmblemEffect2 = emblemEffect2.AddComponent<CLHSSubComponentManager>();
		
		CLHSNGUISubComponent_ParticleLifetime emblemEffect2Lifetime = (CLHSNGUISubComponent_ParticleLifetime)m_EmblemEffect2.GetOrAddSubComponent("ParticleLifetime");
		emblemEffect2Lifetime.m_PreDelayTime = 0f;
		emblemEffect2Lifetime.m_Lifetime = 1.5f;
		emblemEffect2Lifetime.Pause();
		
		GameObject emblemEffect3Obj = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_Emblemcharge_02").gameObject;
		
		m_EmblemEffect3 = emblemEffect3Obj.AddComponent<CLHSSubComponentManager>();
		
		CLHSNGUISubComponent_ParticleLifetime emblemEffect3Lifetime = (CLHSNGUISubComponent_ParticleLifetime)m_EmblemEffect3.GetOrAddSubComponent("ParticleLifetime");
		emblemEffect3Lifetime.m_PreDelayTime = 0f;
		emblemEffect3Lifetime.m_Lifetime = 1.5f;
		emblemEffect3Lifetime.Pause();
		
		// The charge animation is stopped right away so it does not play when the panel appears.
		m_EmblemEffectAnimation = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "emblem_charge").gameObject.animation;
		m_EmblemEffectAnimation.Stop();
		
		// gold effect
		
		GameObject goldEffect1 = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_Goldcharge_01").gameObject;
		
		m_GoldEffect1 = goldEffect1.AddComponent<CLHSSubComponentManager>();
		
		CLHSNGUISubComponent_ParticleLifetime goldEffect1Lifetime = (CLHSNGUISubComponent_ParticleLifetime)m_GoldEffect1.GetOrAddSubComponent("ParticleLifetime");
		goldEffect1Lifetime.m_PreDelayTime = 0f;
		goldEffect1Lifetime.m_Lifetime = 1.5f;
		goldEffect1Lifetime.Pause();
		
		GameObject goldEffect2 = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_Goldcharge_02").gameObject;
		
		m_GoldEffect2 = goldEffect2.AddComponent<CLHSSubComponentManager>();
		
		CLHSNGUISubComponent_ParticleLifetime goldEffect2Lifetime = (CLHSNGUISubComponent_ParticleLifetime)m_GoldEffect2.GetOrAddSubComponent("ParticleLifetime");
		// This second gold effect has a 0.3 s pre-delay while the first has none, so it starts 0.3
		// s after the first when both are played together.
		goldEffect2Lifetime.m_PreDelayTime = 0.3f;
		goldEffect2Lifetime.m_Lifetime = 1.5f;
		goldEffect2Lifetime.Pause();

		
		// turn off char!
		m_CharPanel.SetActive(false);
		
		// sound bgm
		CLHSSoundObject introMusic = null;
		// The sound handle lives in a local variable, so this class keeps no reference to the
		// intro music, unlike m_CharViewMusic, which Dispose stops.
		CLHSSoundObject.PlaySound(ref introMusic, m_Owner.m_SoundManager, "sound/bgm/bgm_intro_music", CGNSaveData.s_MusicVolume, false, false, 0f, 0f);
	}

	//==================================================================*
	// initialize character
	public void InitCharacter() {
		// The previous ball is reset first, so InitCharacter can be called again after the
		// character is already built.
		if (m_Ball != null) {
			m_Ball.Reset();
		}

		m_Ball = null;
		
		// Keeps the body's current facing across rebuilds; on the first build there is no body
		// yet, so it faces 180 degrees about Y.
		Quaternion backupRotation = m_MyCharacter.m_BodyGameObject != null ? m_MyCharacter.m_BodyGameObject.transform.localRotation : Quaternion.Euler(0, 180, 0);
		
		// Scale shrinks as the UI camera's orthographic size grows: a size of 1 gives 0.65, and a
		// size of 1.3 gives 0.5.
		float scale = 0.65f / m_UICamera.camera.orthographicSize;
		
		m_MyCharacter.InitCharacter(m_MyTeam);
		
		m_MyCharacter.m_BodyGameObject.transform.localRotation = backupRotation;
		
		m_MyCharacter.SetScale(new TALDELOR.StrTALDELORFixedPoint(scale));
		
		// Root motion is off, so the character's animations do not move its transform.
		m_MyCharacter.m_Animator.applyRootMotion = false;

		m_MyCharacter.m_Animator.SetBool(m_MyCharacter.m_AnimParamID_Playing, true);
		m_MyCharacter.m_Animator.SetBool(m_MyCharacter.m_AnimParamID_LockerRoom, true);

		// The rebuilt character's visuals start hidden.
		m_MyCharacter.SetActiveVisualOnly(false);
		
		// max stat value adjusting
		SetupStatValueLabels();
		
		m_CharacterIdleTime = 0f;
		
		CLHS3DObjectTemplate ballTemplate = CLHS3DObjectTemplate.GetOrLoadObject("MESH/ball");
		
		// Without the "MESH/ball" template there is no ball to attach, and an exception is thrown.
		if (ballTemplate == null) {
			throw new TALDELOR.CLHSThrowCommon("No ball");
		}
		
		m_Ball = m_Owner.m_3DObjectManager.Create3DObject();
		
		m_Ball.SetTemplate(ballTemplate);
		
		// The ball is parented to the character's ball node at local zero and hidden, so it
		// follows that node once shown.
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_MyCharacter.m_BallNode, m_Ball.m_Resource.m_GameObject);
		m_Ball.m_Resource.m_GameObject.transform.transform.localPosition = Vector3.zero;
		m_Ball.m_Resource.m_GameObject.SetActive(false);
		
		m_MyCharacter.InitAnimation();

		DanceEffectEnable(false);
		
		// Only raises a zero counter to 1; a higher value, such as the 3 set by Show, is left as
		// it is.
		if (m_UpdateCounter == 0) {
			m_UpdateCounter = 1;
		}
		
		// The arrows depend on the current part and its variation, which a rebuild can change.
		CheckLeftRightButton();
	}
	
	public void Dispose() {
		// Null local used below to clear the left and right buttons in one assignment.
		CLHSUIComponent<UIButton> button = null;
		
		m_ProfileButton = null;
		
		m_EmblemLabel = m_GoldLabel = m_RankLabel = m_StatPointLabel = m_NickLabel = null;
		m_MyLevelLabel = null;
		
		m_OutButton = m_PurchaseButton = m_WorldRankingButton = m_GoldExchangeButton = m_PointButton = m_SettingButton = m_VIPButton = null;
		m_VIPButton2 = null;
		
		m_MyCharViewPanel = m_PartsPanel = m_BottomPanel = null;
		
		m_TabsPanel = null;
		
		m_aDanceEffects = null;
		
		m_FatigueBarPanel = null;
		m_FatigueBar = null;
		m_FatigueEffect = null;
		
		m_MyPortraitSprite = null;
		m_MyPortraitTexture = null;
		m_MyPortrait = null;
		
		m_UICamera = null;
		
		m_StatViewPanel = null;
		
		CLHSUIComponent<UILabel> statValueLabel = null;
		
		m_KickPowerLabel = m_KickAccuracyLabel = m_KeeperElasticityLabel = m_KeeperSpeedLabel = statValueLabel;
		
		CLHSUIComponent<UISprite> statViewBar = null;
		
		m_KickPowerBar = m_KickAccuracyBar = m_KeeperElasticityBar = m_KeeperSpeedBar = statViewBar;
		
		m_LeftButton = m_RightButton = button;
		m_LeftButtonEffect = m_RightButtonEffect = null;
		
		m_EquipCheck = m_UpgradeCheck = m_StoreCheck = m_SpecialCheck = m_SkillSystemCheck = null;

		m_EmblemEffect1 = m_EmblemEffect2 = m_EmblemEffect3 = null;
		
		m_EmblemEffectAnimation = null;

		m_GoldEffect1 = m_GoldEffect2 = null;
		// The panel is destroyed only after all of its widget references above have been cleared;
		// the sub-screens are disposed after it.
		TALDELOR.CLHSUtilFuncs.DestroyGameObject(ref m_CharPanel);
		
		DisposeLoginUI();
		
		DisposeNoticeUI();
		DisposeBillingUI();
		DisposeBillingDirectGoldUI();
		DisposeSocial();
		DisposeWorldRankingUI();
		DisposeInitSettingUI();
		DisposeUpgradeUI();
		DisposeItemsList();
		DisposeSpecialUI();
		DisposeAchievementsUI();
		DisposeSkillUI();
		DisposeSkillLotteryUI();
		DisposeSettingUI();
		DisposeDiscountUI();
		DisposeSerialLoginUI();
		DisposeBettingsUI ();

		// Null checks make a second Dispose call skip objects that were already released.
		if (m_MyCharacter != null) {
			m_MyCharacter.Dispose();
		}
		
		m_MyCharacter = null;
		
		if (m_Ball != null) {
			m_Ball.Reset();
		}
		
		m_Ball = null;

		if (m_CharViewMusic != null) {
			m_CharViewMusic.Stop();
		}
		
		m_CharViewMusic = null;
		
		m_GoalLight = m_KickerLight = null;
		

		// Cleared last, so s_Singleton still holds this instance while the sub-screen Dispose
		// methods run.
		s_Singleton.Reset();
	}
	
	/// <summary>
	/// Enables the left and right arrows that step through the current part's variations. Each part
	/// indexes the save data's arrays at (int)m_PartType-1, and PART_NONE is handled first.
	/// </summary>
	public void CheckLeftRightButton() {
		if (m_PartType == CGNShopItem.EPart.PART_NONE) {
			m_LeftButton.m_Component.isEnabled = false;
			m_LeftButtonEffect.SetActive(false);
			
			m_RightButton.m_Component.isEnabled = false;
			m_RightButtonEffect.SetActive(false);
			
			return;
		}
		
		int item = m_CurrentSaveData.m_aPartItemIndices[(int)m_PartType-1];
		
		// For any part other than the head, an equipped item index of 0 or 1 disables both arrows.
		if ((item == 0 || item == 1) && m_PartType != CGNShopItem.EPart.PART_HEAD) {
			m_LeftButton.m_Component.isEnabled = false;
			m_LeftButtonEffect.SetActive(false);
			
			m_RightButton.m_Component.isEnabled = false;
			m_RightButtonEffect.SetActive(false);
			
			return;
		}
		
		int maxCount = 0;
		
		if (m_PartType == CGNShopItem.EPart.PART_HEAD) {
			// The head always has exactly 4 variations; other parts take their count from the
			// equipped shop item.
			maxCount = 4;
		}
		else {
			CGNShopItem shopItem = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(item);
			
			if (shopItem == null) {
				m_LeftButton.m_Component.isEnabled = false;
				m_LeftButtonEffect.SetActive(false);
				
				m_RightButton.m_Component.isEnabled = false;
				m_RightButtonEffect.SetActive(false);
				
				return;
			}
			
			// A null variation list for this part counts as 0 variations.
			maxCount = (shopItem.m_aaPartTextureVariations[(int)m_PartType-1] != null) ? shopItem.m_aaPartTextureVariations[(int)m_PartType-1].Count : 0;
		}

		// With fewer than 2 variations there is nothing to step through, so both arrows are off.
		if (maxCount < 2) {
			m_LeftButton.m_Component.isEnabled = false;
			m_LeftButtonEffect.SetActive(false);
			
			m_RightButton.m_Component.isEnabled = false;
			m_RightButtonEffect.SetActive(false);
			
			return;
		}

		int variation = m_CurrentSaveData.m_aPartItemVariations[(int)m_PartType-1];
		
		// Variation runs from 0 to maxCount-1. With 4 variations, variation 0 turns on only the
		// right arrow, 3 only the left, and 2 both.
		m_LeftButton.m_Component.isEnabled = variation > 0;
		m_LeftButtonEffect.SetActive(m_LeftButton.m_Component.isEnabled);
		
		m_RightButton.m_Component.isEnabled = variation < maxCount-1;
		m_RightButtonEffect.SetActive(m_RightButton.m_Component.isEnabled);
	}
	
	public void AchievementReward(int gold, int point, int item1, int num1, int item2, int num2, int item3, int num3, int item4, int num4) {
	}
	
	// when you change your sex
	public void SexIsChanged() {
		m_MyTeam.m_Sex = m_CurrentSaveData.m_Sex;
		
		InitCharacter();
		InitShopItemList();
		
		EquipCurrentParts();
	}

	public void Show() {
		// A null panel means Init has not run or Dispose has, so Show does nothing.
		if (m_CharPanel == null) {
			return;
		}
		
		m_Owner.m_GoBattle = false;
		
		// Picks up any save data changes made while the screen was away.
		m_CurrentSaveData.CopyDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
		
		m_Owner.m_MainCamera.animation.Stop();
		m_Owner.m_MainCamera.fieldOfView = 35f;
		m_Owner.m_MainCamera.camera.enabled = true;

		m_CharPanel.SetActive(false);
		if (m_MyCharacter != null) {
			m_MyCharacter.SetActiveGameObjects(true);
			m_MyCharacter.SetActiveVisualOnly(false);
			m_Ball.m_Resource.m_GameObject.SetActive(false);
		}
		UpdateItemUseLabel();
		// The item list is only shown when no popup is open.
		if (!IsPopupShown()) {
			ShowItemList();
		}
		
		// Places the camera from the UI camera's orthographic size; a size of 1 gives scale 0.5,
		// so the camera sits at (-0.8, 0.45 + (-10) = -9.55, -15.5).
		float scale = 0.5f / m_UICamera.camera.orthographicSize;
		m_Owner.m_MainCamera.transform.localPosition = new Vector3(-1.6f * scale, 0.9f * scale + s_MyCharPosition.y, -15.5f);
		m_Owner.m_MainCamera.transform.localRotation = Quaternion.identity;

		m_MyCharacter.m_Animator.SetBool(m_MyCharacter.m_AnimParamID_Playing, true);
		
		m_MyCharacter.m_Animator.SetBool(m_MyCharacter.m_AnimParamID_LockerRoom, true);

		m_GoalLight.enabled = true;
		m_KickerLight.enabled = false;
		
		UpdateBackNumber();
		UpdatePotionItemNumbers();
		
		m_AchievementsListUI.Setup();
		
		EquipCurrentParts();
		
		ShowProperUI();
		
		CGNRankingManager rankingManager = CGNRankingManager.s_Singleton.m_Value;
		// When a new score of the player has been added, the players' scores are fetched in a
		// coroutine on the framework's master behaviour, and the flag is cleared so this runs once
		// per added score.
		if (rankingManager.m_MyScoreAdded == true)
		{
			TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(rankingManager.GetPlayersScore() ,false));
			rankingManager.m_MyScoreAdded = false;
		}

		// Page -1 means no friend list page is selected.
		m_FriendListUI.m_CurrentPage = -1;

		m_UpdateCounter = 3;
	}
	

	//==================================================================*
	// show stat with a bar or label
	public void SetStatViewType(bool bar) {
		m_KickPowerBar.m_GameObject.SetActive(bar);
		m_KickAccuracyBar.m_GameObject.SetActive(bar);
		m_KeeperElasticityBar.m_GameObject.SetActive(bar);
		m_KeeperSpeedBar.m_GameObject.SetActive(bar);
		
		m_KickPowerLabel.m_GameObject.SetActive(!bar);
		m_KickAccuracyLabel.m_GameObject.SetActive(!bar);
		m_KeeperElasticityLabel.m_GameObject.SetActive(!bar);
		m_KeeperSpeedLabel.m_GameObject.SetActive(!bar);
		
		CGNSaveData.s_ShowStatViewWithBar = bar;
	}
	
	private void DanceEffectEnable(bool enable) {
		// Needed because InitCharacter calls this during Init before the emitter array is looked
		// up.
		if (m_aDanceEffects == null) {
			return;
		}
		
		for (int i = 0; i < m_aDanceEffects.Length; i++) {
			m_aDanceEffects[i].emit = enable;
		}
	}
}
