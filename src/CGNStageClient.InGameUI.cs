/*
 * Builds the in-game battle HUD from the "GUI/BattlePanel" prefab and tears it down again, and
 * shows the kick-setup screen. InitInGameUI instantiates the prefab under m_UIRoot and finds its
 * child widgets by name. It also creates manager-owned sprites, 3D objects and a sound, and lays
 * out the score boards and a grid of cloned emoticon buttons. DisposeInGameUIStageDatas undoes
 * that work: it destroys what was created separately and drops references to what lives under
 * m_BattlePanel before destroying the panel itself. The remaining methods read that shared field
 * state to fill in team icons, hide setup widgets, dismiss tutorials and pick the kick guide
 * message.
 */
using System;
using UnityEngine;
using TALDELOR;

public partial class CGNStageClient : CGNStageBase, System.IDisposable
{
	
	//-------------------------------------------------------
	private void InitInGameUI()
	{
		
		//////////////////////////////////////////////////////////////////////////
		// InitInGameUI
		//-----------------------------------------------------------
		// battle panel
		GameObject tBattlePanelPrefab;
		// The prefab is a template; the live copy made below is what later code works with, and a
		// missing prefab stops setup at once with an exception.
		tBattlePanelPrefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/BattlePanel");
		
		if(tBattlePanelPrefab == null) throw new CLHSThrowCommon("BattlePanel load failed");
		m_SpriteUIMasterObject = new GameObject("SpriteUIMaster");
		
		
		m_BattlePanel = (GameObject)GameObject.Instantiate(tBattlePanelPrefab);
		
		
		// The font, language-atlas and string passes below walk the instance, so they run once
		// here on the whole panel rather than per widget.
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_UIRoot, m_BattlePanel);
		
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_BattlePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		CGNCommon.ChangeLangAtlas(m_BattlePanel);
		// Raises the render queue of every particle inside the panel by 1000 so effects draw over
		// the surrounding UI.
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_BattlePanel, 1000);
		
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_BattlePanel);
		
		///////////////////////////////////////////
		// Timer
		m_TimerSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_BattlePanel, "TimerSprite");
		m_TimerBG = CLHSUIComponent<UISprite>.CreateUIComponent(m_BattlePanel, "TimerBG");
		
		///////////////////////////////////////////
		// Guide
		m_GuideMessagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "GuideMessagePanel");
		m_GuideMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "GuideMessageLabel");
		
		
		
		//////////////////////////////////////////////////////////
		// Screen change
		m_ScreenChangePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_UIRoot.gameObject, "ScreenChangePanel");
		
		// The screen-change panel sits under m_UIRoot, not under m_BattlePanel, so the font pass
		// on the battle panel above did not reach it and it gets its own.
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_ScreenChangePanel.m_GameObject, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		
		m_DirectorSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_ScreenChangePanel.m_GameObject, "DirectorSprite");
		m_DirectorLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ScreenChangePanel.m_GameObject, "DirectorLabel");
		
		// Hidden at start; other code shows it for screen transitions.
		m_ScreenChangePanel.m_GameObject.SetActive(false);
		
		
		//////////////////////////////////////////////////////////
		// ScoreBoards
		
		//// First
		m_FirstScoreBoard.Init();
		
		// m_ScoreTextPanel is not assigned in this method, so it must already hold its panel
		// before InitInGameUI runs, or this dereference fails.
		m_FirstScoreBoard.SetupNickname(m_ScoreTextPanel.m_GameObject, 
			"ScoreFirstNicknameLabel", "FirstIcon" , "FirstIconTexture", 
			"ScoreFirstLevelLabel", "FirstVIP");
		
		m_FirstScoreBoard.m_ScoreLabel.Init(m_ScoreTextPanel.m_GameObject, "ScoreFirstLabel", "ScoreFirstTouchGoalLabel", "ScoreFirstGrapLabel");
		
		///////// Second
		m_LastScoreBoard.Init();
		
		m_LastScoreBoard.SetupNickname(m_ScoreTextPanel.m_GameObject,  
			"ScoreLastNicknameLabel", "LastIcon", "LastIconTexture", 
			"ScoreLastLevelLabel", "LastVIP");
			
		m_LastScoreBoard.m_ScoreLabel.Init(m_ScoreTextPanel.m_GameObject, "ScoreLastLabel", "ScoreLastTouchGoalLabel", "ScoreLastGrapLabel");
		
		////////////////////////////////////////////////////////
		// kick view
		m_LeftPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "LeftPanel");
		
		
		m_KickPowerGuagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "KickPowerGuagePanel");
		
		m_KickPowerGuage = CLHSUIComponent<UISprite>.CreateUIComponent(m_BattlePanel, "PowerGuage");
		m_LobbingGuage = CLHSUIComponent<UISprite>.CreateUIComponent(m_BattlePanel, "LobbingGuage");
		
		m_KickPowerCommentPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "PowerComment");
		m_KickPowerCommentLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "PowerComment_Label");
		m_KickPowerComment_KickStringString = CLHSOutStringManager.s_Singleton.GetOutString("kicktutorial_kickpower");
		m_KickPowerComment_LobbingString = CLHSOutStringManager.s_Singleton.GetOutString("kicktutorial_lobbing");
		
		
		m_ItemPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "ItemPanel");
		
		// Exactly four item slots are filled by name, so m_aItemButtons must have length four for
		// every slot to be set.
		m_aItemButtons[0] = CLHSUIComponent<UIButton>.CreateUIComponent(m_BattlePanel, "Item1Button");
		m_aItemButtons[1] = CLHSUIComponent<UIButton>.CreateUIComponent(m_BattlePanel, "Item2Button");
		m_aItemButtons[2] = CLHSUIComponent<UIButton>.CreateUIComponent(m_BattlePanel, "Item3Button");
		m_aItemButtons[3] = CLHSUIComponent<UIButton>.CreateUIComponent(m_BattlePanel, "Item4Button");
		
		for(int i=0; i<m_aItemButtons.Length; ++i) {
			// Takes the first UILabel under each button as its count label; m_aItemNumLabels and
			// the saved m_aOneTimeItems are indexed with the same i, so both need at least as many
			// entries as m_aItemButtons.
			m_aItemNumLabels[i] = m_aItemButtons[i].m_GameObject.GetComponentInChildren<UILabel>();
			m_aItemNumLabels[i].text = CGNGame.s_Singleton.m_Value.m_SaveData.m_aOneTimeItems[i].ToString();
		}
		
		m_NumItemsLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "NumItemsLabel");
		m_NumUsedItemsLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "NumUsedItemsLabel");
		m_CurrentGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "GoldLabel");
		
		// Kick and item panels stay hidden until the kick setup stage shows them.
		m_LeftPanel.m_GameObject.SetActive(false);
		m_ItemPanel.m_GameObject.SetActive(false);
		
		/////////////////////////////////////////////////////////
		// WinLosePanel
		//===============
		m_WinLosePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "WinLosePanel");
		m_WinLoseLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BattlePanel, "WinLoseLabel");
		
		m_WinLosePanel.m_GameObject.SetActive(false);
		
		/////////////////////////////////////////////////////////
		// tutorial sprites
		m_RangeSprite = m_Owner.m_SpriteManager.CreateSprite();
		m_RangeSprite.m_Unlit = true;
		
		var tSpriteTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("KickRange");
		m_RangeSprite.SetTemplate(tSpriteTemplate);
		m_RangeSprite.SetRenderQueue(4000);
		m_RangeSprite.m_Loop = true;
		m_RangeSprite.Pause();
		m_RangeSprite.Hide();
		
		m_DefenceHandSprite = m_Owner.m_SpriteManager.CreateSprite();
		m_DefenceHandSprite.m_Unlit = true;
		
		tSpriteTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("DefHand");
		m_DefenceHandSprite.SetTemplate(tSpriteTemplate);
		m_DefenceHandSprite.SetRenderQueue(4000);
		m_DefenceHandSprite.m_Loop = true;
		m_DefenceHandSprite.Pause();
		m_DefenceHandSprite.Hide();
		
		m_FingerPushSprite = m_Owner.m_SpriteManager.CreateSprite();
		m_FingerPushSprite.m_Unlit = true;
		
		tSpriteTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("FingerPush");
		m_FingerPushSprite.SetTemplate(tSpriteTemplate);
		m_FingerPushSprite.SetRenderQueue(4000);
		m_FingerPushSprite.m_Loop = true;
		m_FingerPushSprite.Pause();
		m_FingerPushSprite.Hide();
		
		
		////////////////////////////////////////////////
		// defender arrow
		if(m_DefenceArrow == null) m_DefenceArrow = new CLHSSpriteArrow(m_Owner.m_SpriteManager);
		
		m_DefenceArrow.SetupSprite(
			CLHSSpriteTemplate.GetOrLoadSpriteTemplate("DefArrowBar"), 
			CLHSSpriteTemplate.GetOrLoadSpriteTemplate("DefArrowHead"));
			
		// Every defence-setup arrow starts from the same static position.
		m_DefenceArrow.m_StartPosition = s_DefenceSetupArrowStartPos;
		
		////////////////////////////////////////////////
		// kicker arrow
		m_KickArrow = m_Owner.m_3DObjectManager.Create3DObject();
		m_KickArrow.SetTemplate(CLHS3DObjectTemplate.GetOrLoadObject("MESH/Target_arrow"));
			
		/////////////////////////// Tutorial Item
		
		tSpriteTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("TutorialClick");
		// One finger sprite per slot in m_aTutorialItemFingerSprites, all sharing the
		// "TutorialClick" template; they are hidden but, unlike the sprites above, not paused.
		for(int i=0; i<m_aTutorialItemFingerSprites.Length; ++i) {
			m_aTutorialItemFingerSprites[i] = m_Owner.m_SpriteManager.CreateSprite();
			m_aTutorialItemFingerSprites[i].m_Unlit = true;
			
			m_aTutorialItemFingerSprites[i].SetTemplate(tSpriteTemplate);
			m_aTutorialItemFingerSprites[i].SetRenderQueue(4000);
			m_aTutorialItemFingerSprites[i].m_Loop = true;
			
			m_aTutorialItemFingerSprites[i].Hide();
		}
		
		////////////////////////////////////////////////
		// Score Board setup
		m_FirstScoreBoard.m_Sprite = m_Owner.m_SpriteManager.CreateSprite();
		m_FirstScoreBoard.m_Sprite.SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate("ScoreBoard1"));
		m_FirstScoreBoard.m_Sprite.Pause();
		
		m_FirstScoreBoard.m_SelectedSprite = m_Owner.m_SpriteManager.CreateSprite();
		m_FirstScoreBoard.m_SelectedSprite.SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate("ScoreBoard1Outline"));
		m_FirstScoreBoard.m_SelectedSprite.Pause();
		m_FirstScoreBoard.m_SelectedSprite.Hide();
		
		// Layout rectangles inside the first board; the last board mirrors them, e.g. portrait x
		// 14 here versus 197 there and score x 199 versus 16, so the two boards face each other.
		m_FirstScoreBoard.m_PortraitRect = new Rect(14, 10, 45, 45);
		m_FirstScoreBoard.m_LevelRect = new Rect(61, 36, 22, 20);
		m_FirstScoreBoard.m_Mark1Pos = new Vector2(75, 21);
		m_FirstScoreBoard.m_ScoreRect = new Rect(199, 24, 41, 30);
		m_FirstScoreBoard.m_NickNameRect = new Rect(85, 36, 110, 20);
		
		m_LastScoreBoard.m_Sprite = m_Owner.m_SpriteManager.CreateSprite();
		m_LastScoreBoard.m_Sprite.SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate("ScoreBoard2"));
		m_LastScoreBoard.m_Sprite.Pause();
		
		m_LastScoreBoard.m_SelectedSprite = m_Owner.m_SpriteManager.CreateSprite();
		m_LastScoreBoard.m_SelectedSprite.SetTemplate(CLHSSpriteTemplate.GetOrLoadSpriteTemplate("ScoreBoard2Outline"));
		m_LastScoreBoard.m_SelectedSprite.Pause();
		m_LastScoreBoard.m_SelectedSprite.Hide();

		m_LastScoreBoard.m_PortraitRect = new Rect(197, 10, 45, 45);
		m_LastScoreBoard.m_LevelRect = new Rect(61, 36, 22, 20);
		m_LastScoreBoard.m_Mark1Pos = new Vector2(72, 21);
		m_LastScoreBoard.m_ScoreRect = new Rect(16, 24, 41, 30);
		m_LastScoreBoard.m_NickNameRect = new Rect(85, 36, 110, 20);

		// set sprite on ngui
		var tNGUIScore = 0.42f * (m_UICamera.camera.orthographicSize * 2);
		m_FirstScoreBoard.SetPosition(this, new Vector3(-0.4f, tNGUIScore, 1), m_UICamera.transform.localPosition);
		m_LastScoreBoard.SetPosition(this, new Vector3(0.4f, tNGUIScore, 1), m_UICamera.transform.localPosition);
		
		////////////////////////////////////////////////
		// Score Mark 
		m_SpriteColorTemplate = CLHSEffectTemplateBase.GetOrLoadEffectTemplate("SpriteColorCommon");
		
		// The O and X mark templates are required, and setup aborts if either fails to load.
		m_MarkOTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("MarkO");
		if(m_MarkOTemplate == null) throw new CLHSThrowCommon("MarkO not found.");
		
		m_MarkXTemplate = CLHSSpriteTemplate.GetOrLoadSpriteTemplate("MarkX");
		if(m_MarkXTemplate == null) throw new CLHSThrowCommon("MarkX not found.");
		
		////////////////////////////////////////////////
		// sign sprites
		SetupSign(ref m_GoalSign, "GoalSign" , "SPRITE/goal");
		SetupSign(ref m_NoGoalSign, "NoGoalSign" , "SPRITE/nogoal");
		SetupSign(ref m_SuddenDeathSign, "SuddenDeathSign" , "SPRITE/suddendeath");
		SetupSign(ref m_GameOverSign, "GameOverSign" , "SPRITE/gameover");
		
		////////////////////////////////////////////////
		// Timer sound
		m_TimerSound = CLHSSoundObject.CreateSoundObject(m_Owner.m_SoundManager, "sound/game/time_alarm", CGNSaveData.s_EffectVolume * 2, true, false, 0f);
		m_TimerSound.Pause();
		
		//---------------------------------------------------------
		// Message
		var tOutStringMgr = CLHSOutStringManager.s_Singleton;
		
		// All guide strings are read once here so ShowKickSettingUI can switch label text without
		// further lookups.
		m_GuideMessageLabel_UseItem = tOutStringMgr.GetOutString("guide_useitem");
		m_GuideMessageLabel_KickGuide = tOutStringMgr.GetOutString("guide_kicksetup");
		m_GuideMessageLabel_DefenceGuide = tOutStringMgr.GetOutString("guide_keepersetup");
		m_GuideMessageLabel_ItemUsed = tOutStringMgr.GetOutString("item_used");
		m_GuideMessageLabel_FreeItem = tOutStringMgr.GetOutString("firstitem_is_free");
		m_GuideMessageLabel_MaxItemReached = tOutStringMgr.GetOutString("max_itemuse_reached");
		m_GuideMessageLabel_NoUsableItem = tOutStringMgr.GetOutString("guide_nousableitem");
		
		//---------------------------------------------------------
		// cheer up panel
		m_CheerUpPanel = CLHSUtilFuncs.FindTransformRecursively(m_BattlePanel.transform, "CheerupPanel").gameObject;
		m_CheerUpPanel.SetActive(false);
		
		//---------------------------------------------------------
		// fail panel
		m_FailPanel = CLHSUtilFuncs.FindTransformRecursively(m_BattlePanel.transform, "FailPanel").gameObject;
		m_FailPanel.SetActive(false);
		
		//---------------------------------------------------------
		// kick off effect
		var tKickOffTemplate = CLHSUtilFuncs.LoadResource<GameObject>("EFFECT/Kickoff_Eff");
		
		// A hidden instance is kept and used as the source for kick-off effects; it is destroyed
		// in DisposeInGameUIStageDatas.
		m_KickOffEffectTemplate = (GameObject)GameObject.Instantiate(tKickOffTemplate);
		m_KickOffEffectTemplate.SetActive(false);
		
		/////////////////////////
		// kicker target view
		
		m_KickerTargetView = CLHSUtilFuncs.FindTransformRecursively(m_BattlePanel.transform, "Kicker_point").gameObject;
		m_KeeperTargetView = CLHSUtilFuncs.FindTransformRecursively(m_BattlePanel.transform, "Keeper_point").gameObject;
		
		////////////////////
		// Replay button
		m_KickerTargetView.SetActive(false);
		m_KeeperTargetView.SetActive(false);
		
		//////////////////
		// Replay messages
		m_ReplayMessagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "ReplayMsgPanel");
		m_ReplayMessagePanel.m_GameObject.SetActive(false);		
		
		//////////////////
		// BattleUI
		GameObject tBattleEvent = CLHSUtilFuncs.FindTransformRecursively(m_BattlePanel.transform, "BattleUIEvent").gameObject;
		
		/////////////////
		// Emoticon
		m_EmoticonPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, "EmoticonPanel");
		
		m_FirstTeamEmoticonUI.Init(m_EmoticonPanel.m_GameObject, "FirstTeamEmoticonPanel");
		// Each team's emoticon UI is placed 10 units below the matching score board's buff panel.
		m_FirstTeamEmoticonUI.SetPosition(m_FirstScoreBoard.m_BuffPanel.transform.localPosition.x, m_FirstScoreBoard.m_BuffPanel.transform.localPosition.y - 10);
		
		m_LastTeamEmoticonUI.Init(m_EmoticonPanel.m_GameObject, "LastTeamEmoticonPanel");
		m_LastTeamEmoticonUI.SetPosition(m_LastScoreBoard.m_BuffPanel.transform.localPosition.x, m_LastScoreBoard.m_BuffPanel.transform.localPosition.y - 10);
		
		m_EmoticonListPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_EmoticonPanel.m_GameObject, "EmoticonListPanel");
		// Moves the emoticon picker to a fixed spot left of and below the panel's origin.
		m_EmoticonListPanel.m_GameObject.transform.localPosition = new Vector3(-220, -50, 0);
		
		// This existing button is the template cloned for every emoticon and is hidden after the
		// loop.
		CLHSUIComponent<UIButton> tEmoticonButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_EmoticonListPanel.m_GameObject, "Emoticon");
		
		m_aEmoticonButtons = new UIButton[CGNEmoticon.c_NumEmoticons];
		m_aEmoticonSprites = new CGNEmoticonSprite[CGNEmoticon.c_NumEmoticons];
		
		m_EmoticonUnlock1Label = CLHSUIComponent<UILabel>.CreateUIComponent(m_EmoticonListPanel.m_GameObject, "Unlock01_Label");
		m_EmoticonUnlock2Label = CLHSUIComponent<UILabel>.CreateUIComponent(m_EmoticonListPanel.m_GameObject, "Unlock02_Label");
		
		// Counts emoticons placed so far in each of three unlock groups, so m_ReqCardSkillUnlock
		// must cast to 0, 1 or 2.
		int[] tUnlockCount = new int[3];

		for(int i = 0; i < m_aEmoticonButtons.Length; ++i)
		{
			GameObject tNewEmoticonButton = (GameObject)GameObject.Instantiate(tEmoticonButton.m_GameObject);
			CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_EmoticonListPanel.m_GameObject, tNewEmoticonButton);
			// The {0,2} format pads to two characters, so i = 0 gives "Emoticon 1" and i = 9 gives
			// "Emoticon10".
			tNewEmoticonButton.name = string.Format("Emoticon{0,2}", i+1);
			
			m_aEmoticonButtons[i] = tNewEmoticonButton.GetComponent<UIButton>();
			// Each clone calls OnEmoticonClick on the GNBattleModeNGUIEvent component of the
			// BattleUIEvent object.
			m_aEmoticonButtons[i].onClick.Add(new EventDelegate(tBattleEvent.GetComponent<GNBattleModeNGUIEvent>(), "OnEmoticonClick"));
			// Emoticon ids start at 1, so array slot i holds id i + 1.
			CGNEmoticon tEmoticon = CGNShopItemManager.s_Singleton.m_Value.GetEmoticon(i + 1);
			
			// tButtonNum is this emoticon's position within its unlock group, read before the
			// count for that group is incremented below.
			int tButtonNum = tUnlockCount[((int)tEmoticon.m_ReqCardSkillUnlock)];
			float tButtonOffset = 0;
			switch ((int)tEmoticon.m_ReqCardSkillUnlock)
			{
				case 0: tButtonOffset = 92; break;
				case 1: tButtonOffset = 27; break;
				case 2: tButtonOffset = -37; break;
			}
			
			var tEmoticonButtonObjectPos = m_aEmoticonButtons[i].transform.localPosition;
			// Three columns 55 apart at x -55, 0 and 55, with rows stepping 55 down from the
			// group's top offset; e.g. the fourth emoticon in group 1 has tButtonNum 3, giving
			// column 0 and row 1, so it lands at (-55, 27 - 55 = -28).
			tEmoticonButtonObjectPos.Set(-55 + ((tButtonNum % 3) * 55), tButtonOffset - ((tButtonNum / 3) * 55), tEmoticonButtonObjectPos.z);
			m_aEmoticonButtons[i].transform.localPosition = tEmoticonButtonObjectPos;
			
			m_aEmoticonButtons[i].normalSprite = tEmoticon.m_Sprite1Name;
			
			m_aEmoticonSprites[i] = new CGNEmoticonSprite(m_aEmoticonButtons[i].gameObject.GetComponentInChildren<UISprite>());
			m_aEmoticonSprites[i].SetEmoticon(tEmoticon);
			
			++tUnlockCount[(int)tEmoticon.m_ReqCardSkillUnlock];
		}
		
		// The template is hidden only after the loop, so the clones copied from it while it was
		// active stay visible.
		tEmoticonButton.m_GameObject.SetActive(false);
		m_EmoticonPanel.m_GameObject.SetActive(false);
		
		#region Tutorial
		//////////////////////////////////////////////////////
		// Tutorial Panel
		
		// kick tutorial panel
		SetupTutorialPanel(out m_KickTutorialPanel, "Kick_TutorialPanel");
		
		// defence tutorial panel
		SetupTutorialPanel(out m_DefenceTutorialPanel, "Save_TutorialPanel");
		#endregion Tutorial
	}
	
	private void SetupTutorialPanel(out CLHSUIComponent<UIPanel> panel, string name)
	{
		// Tutorial panels get their meshes pushed up 1000 in the render queue so they cover the
		// battle UI.
		panel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_BattlePanel, name);
		CLHSNGUIFuncs.AddRenderQueueForAllMeshes(panel.m_GameObject, 1000);
		
		// 보이지는 않지만 있음
		panel.m_GameObject.SetActive(false);
		
		// The panel's object must already carry a UIEventListener, because the result is used
		// without a null check.
		var tEventListener = panel.m_GameObject.GetComponent<UIEventListener>();
		// Both a click and a drag dismiss the tutorial, so any touch on the panel closes it.
		tEventListener.onClick = OnTutorialClick;
		tEventListener.onDrag = OnTutorialDrag;
	}
	
	public void OnTutorialClick(GameObject go)
	{
		// A fresh null reference is passed on each call, so every click starts its own sound
		// rather than reusing one.
		CLHSSoundObject tSoundObj = null;
		CLHSSoundObject.PlaySound(ref tSoundObj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume, false, false);
		
		// Closes both tutorial panels whichever one was clicked.
		m_KickTutorialPanel.m_GameObject.SetActive(false);
		m_DefenceTutorialPanel.m_GameObject.SetActive(false);
	}
	
	private void OnTutorialDrag(GameObject go, Vector2 delta)
	{
		OnTutorialClick(go);
	}
	
	//-------------------------------------------------------
	private void DisposeInGameUIStageDatas()
	{
		
		///////////////////////////////////////////
		// Timer
		m_TimerSprite = null;
		// Widgets found under m_BattlePanel are only dropped here; the objects themselves go away
		// when m_BattlePanel is destroyed at the end of this method.
		m_TimerBG = null;
		
		///////////////////////////////////////////
		// Guide
		m_GuideMessagePanel = null;
		m_GuideMessageLabel = null;
		
		//////////////////////////////////////////////////////////
		// Screen change
		m_ScreenChangePanel = null;
		m_DirectorSprite = null;
		m_DirectorLabel = null;
		
		//////////////////////////////////////////////////////////
		// ScoreBoards
		
		//// First
		m_FirstScoreBoard.Dispose();
		
		///////// Second
		m_LastScoreBoard.Dispose();
		
		////////////////////////////////////////////////////////
		// kick view
		m_LeftPanel = m_KickPowerGuagePanel = m_KickPowerCommentPanel = null;
		// Chained assignment clears both gauge references in one statement.
		m_KickPowerGuage = m_LobbingGuage = null;
		m_KickPowerCommentLabel = null;
		
		/////////////////////////////////////////////////////////
		// Mark
		DestroyMarkSprites();
		
		// The defence arrow, kick arrow, tutorial sprites, signs and sound come from managers
		// rather than the panel, so each is released explicitly and its field nulled, with null
		// checks guarding entries that were never created.
		if(m_DefenceArrow != null) m_DefenceArrow.Dispose();
		m_DefenceArrow = null;
		
		if(m_KickArrow != null) m_KickArrow.Reset();
		m_KickArrow = null;
		
		/////////////////////////////////////////////////////////
		// tutorial sprites
		if(m_DefenceHandSprite != null) m_DefenceHandSprite.Destroy();
		m_DefenceHandSprite = null;
		
		if(m_FingerPushSprite != null) m_FingerPushSprite.Destroy();
		m_FingerPushSprite = null;
		
		if(m_RangeSprite != null) m_RangeSprite.Destroy();
		m_RangeSprite = null;
		
		/////////////////////////////////////////////////////////
		// Goal sign
		if(m_GoalSign != null) m_GoalSign.Destroy();
		m_GoalSign = null;
		
		if(m_NoGoalSign != null) m_NoGoalSign.Destroy();
		m_NoGoalSign = null;
		
		if(m_SuddenDeathSign != null) m_SuddenDeathSign.Destroy();
		m_SuddenDeathSign = null;
		
		if(m_GameOverSign != null) m_GameOverSign.Destroy();
		m_GameOverSign = null;
		
		/////////////////////////////////////////////////////////
		// Timer sound
		if(m_TimerSound != null) m_TimerSound.Stop();
		m_TimerSound = null;
		
		/////////////////////////////////////////////////////////
		// tutorial item
		for(int i=0; i<m_aTutorialItemFingerSprites.Length; ++i) {
			// Slots are cleared as well as destroyed so the array can be filled again by a later
			// InitInGameUI.
			if(m_aTutorialItemFingerSprites[i] != null) m_aTutorialItemFingerSprites[i].Destroy();
			m_aTutorialItemFingerSprites[i] = null;
		}
		
		//------------------------
		
		m_ItemPanel = null;
		
		for(int i=0; i<m_aItemButtons.Length; ++i) {
			m_aItemButtons[i] = null;
			m_aItemNumLabels[i] = null;
		}
		
		m_CurrentGoldLabel = m_NumItemsLabel = m_NumUsedItemsLabel = null;
		
		//////////////////////////////////////////////////////////
		// WinLosePanel
		//===============
		
		m_WinLoseLabel = null;
		m_WinLosePanel = null;
		
		////////////////////
		// Replay button
		m_KickerTargetView = m_KeeperTargetView = null;
		
		//////////////////
		// Replay messages
		m_ReplayMessagePanel = null;		
		
		/////////////////
		// Emoticon
		m_EmoticonPanel = m_EmoticonListPanel = null;
		
		m_FirstTeamEmoticonUI.Dispose();
		m_LastTeamEmoticonUI.Dispose();
		
		//dispose buttons
		for(int i = 0; i < m_aEmoticonButtons.Length; ++i)
		{
			// Each emoticon clone is destroyed one by one, and the slot is cleared before the
			// object is destroyed.
			if(m_aEmoticonButtons[i] != null)
			{
				GameObject tEmoticonButton = m_aEmoticonButtons[i].gameObject;
				m_aEmoticonButtons[i] = null;
				CLHSUtilFuncs.DestroyGameObject(ref tEmoticonButton);						
			}
		}
		
		// The arrays themselves are dropped, and InitInGameUI allocates new ones sized by
		// CGNEmoticon.c_NumEmoticons.
		m_aEmoticonButtons = null;
		m_aEmoticonSprites = null;
		
		m_EmoticonUnlock1Label = null;
		m_EmoticonUnlock2Label = null;
		
		////////////////////////////////////////////////////////////////////
		// Tutorial Panel
		m_KickTutorialPanel = m_DefenceTutorialPanel = null;
		
		//---------------------------------------------------
		// finally
		CLHSUtilFuncs.DestroyGameObject(ref m_KickOffEffectTemplate);
		
		// Destroying the battle panel last removes every child widget whose references were nulled
		// above.
		CLHSUtilFuncs.DestroyGameObject(ref m_BattlePanel);
		CLHSUtilFuncs.DestroyGameObject(ref m_SpriteUIMasterObject);
		
		m_CheerUpPanel = m_FailPanel = null;
		
	}
	
	//---------------------------------------------------
	// Mark
	public void DestroyMarkSprites()
	{
		// Each slot is destroyed and cleared, and a slot that is already null is skipped, so
		// calling this again on cleared slots does nothing.
		for(int i=0; i<m_aMarkSprites.Length; ++i) {
			if(m_aMarkSprites[i] != null) m_aMarkSprites[i].Destroy();
			m_aMarkSprites[i] = null;
		}
	}
	
	//---------------------------------------------------
	private void ChangeSpriteTexutreWithLang(CLHSSprite sprite, string name)
	{
		// Only the "_eng" texture is ever loaded, whatever the current language.
		name = name + "_eng";
		
		// For example, a name of "Goal" loads the texture "Goal_eng".
		sprite.m_SpriteMesh.SetTexture(CLHSSpriteTexture.GetOrLoadTexture(name));
	}
	
	private void SetupTeamIcon(CScoreBoard board, CGNTeam team)
	{
		// Does nothing until m_MyKeeper is set or when no team is given, so team icons are only
		// filled in once a keeper exists.
		if(m_MyKeeper == null || team == null) return;
		
		////////////////////////////////////////////////////
		// Portrait
		if(team.m_PortraitCode != 0) 
			CGNTeam.SetupPortraitSprite(board.m_Icon.m_Component, team.m_PortraitCode, team.m_PortraitURL);
		else
			board.m_Portrait.SetURL(team.m_PortraitURL);
		
		// A portrait code of 0 means the URL-based texture is used; any other code uses the icon
		// sprite set up above.
		board.SetUseIconTexture(team.m_PortraitCode == 0);
		
		// The VIP badge is shown only for teams whose stat marks them as VIP users.
		board.m_VIPTexture.m_Component.enabled = team.m_Stat.m_VIPUser;
	}
	
	public void SetupTeamIcons()
	{
		SetupTeamIcon(m_FirstScoreBoard, m_FirstKickTeam);
		SetupTeamIcon(m_LastScoreBoard, m_LastKickTeam);
		
		// Each side is filled only when its team exists; the nickname is written only when it
		// differs, while the level is always rewritten.
		if(m_FirstKickTeam != null) {
			m_FirstScoreBoard.SetNicknameFont(m_FirstKickTeam.m_NickFont);
			
			if(m_FirstScoreBoard.m_NicknameLabel.m_Component.text != m_FirstKickTeam.m_Nickname)
				m_FirstScoreBoard.m_NicknameLabel.m_Component.text = m_FirstKickTeam.m_Nickname;
			
			m_FirstScoreBoard.m_LevelLabel.m_Component.text = m_FirstKickTeam.m_Stat.m_Level.ToString();
		}
		
		if(m_LastKickTeam != null) {
			m_LastScoreBoard.SetNicknameFont(m_LastKickTeam.m_NickFont);
			
			if(m_LastScoreBoard.m_NicknameLabel.m_Component.text != m_LastKickTeam.m_Nickname)
				m_LastScoreBoard.m_NicknameLabel.m_Component.text = m_LastKickTeam.m_Nickname;
			
			m_LastScoreBoard.m_LevelLabel.m_Component.text = m_LastKickTeam.m_Stat.m_Level.ToString();
		}
	}

	public void HideSettingUIs()
	{
		// The guide panel, timer sprite and timer background are used without null checks, so
		// InitInGameUI must have run first; the arrows and hand sprite are checked.
		m_GuideMessagePanel.m_GameObject.SetActive(false);

		if (m_DefenceArrow != null)
			m_DefenceArrow.Hide();

		if (m_DefenceHandSprite != null)
			m_DefenceHandSprite.Hide();

		if (m_KickArrow != null)
			m_KickArrow.m_Resource.m_GameObject.SetActive(false);

        m_TimerSprite.m_GameObject.SetActive(false);
		m_TimerBG.m_GameObject.SetActive(false);

		// Every finger sprite slot must be filled, since each is hidden without a null check.
		for (int i = 0; i < m_aTutorialItemFingerSprites.Length; i++)
			m_aTutorialItemFingerSprites[i].Hide();
	}
	
	private bool IsThereUsableItem()
	{
		int tDummy = 0;
		// Runs CheckItemButton on each button with item code 30000 + i (30000 for the first slot
		// up to 30003 for the fourth) and ignores the count it returns through tDummy.
		for (int i = 0; i < m_aItemButtons.Length; ++i)
			CheckItemButton(m_aItemButtons[i], (short)(30000 + i), ref tDummy);
		
		// This test runs after the check pass, so it reads the buttons after CheckItemButton has
		// handled each one; any active, enabled button counts as usable.
		for (int i = 0; i < m_aItemButtons.Length; ++i)	
			if (m_aItemButtons[i].m_GameObject.activeSelf && m_aItemButtons[i].m_Component.isEnabled)
				return true;
		
		return false;
	}
	
	public void ShowKickSettingUI()
	{
		// The battle panel is shown only while no quit dialog is open.
		if(m_Owner.m_QuitDialog == null) m_BattlePanel.SetActive(true);
		
		// Clears leftover setup widgets first, then shows the guide panel with fresh text.
		HideSettingUIs();
		
		m_EmoticonPanel.m_GameObject.SetActive(false);
		m_GuideMessagePanel.m_GameObject.SetActive(true);
		
		// The usable-item check runs before the tutorial branch below sets s_NoItemUse.
		m_GuideMessageLabel.m_Component.text = IsThereUsableItem() ? m_GuideMessageLabel_UseItem : m_GuideMessageLabel_NoUsableItem;

		#region Tutorial
		if(s_TutorialEnabled)
		{
			m_KickPowerCommentLabel.m_Component.text = m_KickPowerComment_KickStringString;
			
			// show tutorial panel
			if(m_GameType == EGameType.GAME_TRAINING && m_KickTutorialShown == false)
			{
				// In training, the first kick setup turns off item use and shows the kick tutorial
				// once, and m_KickTutorialShown prevents it from showing again.
				s_NoItemUse = true;

				m_KickTutorialPanel.m_GameObject.SetActive(true);
				m_KickTutorialShown = true;
			}
		}
		#endregion Tutorial
		else
		{
			// With tutorials off, the kick power comment panel is hidden instead of filled.
			m_KickPowerCommentPanel.m_GameObject.SetActive(false);
		}
		

	}
}
