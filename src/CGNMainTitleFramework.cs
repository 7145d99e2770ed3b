/*
 * Runs the main title screen. Once the Ground scene is present, it builds the title panel under UI
 * Root, binds four league buttons to game types, shows the day's event message and may put up a
 * practice prompt. Button handlers route from here into the battle framework (training, league or
 * friend match) or back to the character view. Each route out tears the title down through
 * StopMainTitle, which drops the widget references and destroys the panel. UpdateFramework does
 * nothing until SceneIsLoaded has created the panel.
 */
using UnityEngine;
using System;
using TALDELOR;

public class CGNMainTitleFramework : CLHSFrameworkBase {
    /// <summary>
    /// Debug-only one-round switch. In debug builds SceneIsLoaded copies it into the RoundCheck
    /// toggle, and GNMainTitleNGUIEvent.OneRoundActivated writes it back from that toggle.
    /// </summary>
    public static bool s_1Rounds = false;
    private GameObject m_MainTitlePanel = null;
    private CLHSUIComponent<UIPanel> m_TutorialFriendMatchPanel = null;
    /// <summary>
    /// Binds one season button to a game type and fills its cost and level labels from that type's
    /// league setting. The four instances live in m_aLeagueUIs and are matched against the clicked
    /// button in MultiPlayClicked.
    /// </summary>
    private class CLeagueUI : System.IDisposable
    {
        public CGNStageBase.EGameType m_GameType;
        public CLHSUIComponent<UIButton> m_Button;
        public CLHSUIComponent<UISprite> m_GoldSprite;
        public CLHSUIComponent<UILabel> m_ValueLabel;
        public CLHSUIComponent<UILabel> m_MinLevelLabel;
        public CLeagueUI(CGNStageBase.EGameType gametype)
        {
            m_GameType = gametype;
        }
        /// <summary>
        /// Looks up the button and its three child widgets by name under gobj, so the prefab must
        /// contain them. The button is enabled only when the saved level lies in the inclusive
        /// range MinLevel..MaxLevel: with 5..20, level 4 is disabled while 5 and 20 are enabled. A
        /// positive emblem cost shows the emblem sprite and emblem count; otherwise the money icon
        /// and the gold cost are shown.
        /// </summary>
        public void Setup(GameObject gobj, string buttonname)
        {
            CGNSaveData sdata = CGNGame.s_Singleton.m_Value.m_SaveData;

            m_Button = CLHSUIComponent<UIButton>.CreateUIComponent(gobj, buttonname);
            m_GoldSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_Button.m_GameObject, "Gold_Sprite");
            m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Button.m_GameObject, "GoldValue");
            m_MinLevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Button.m_GameObject, "LevelLabel");

            CGNGameSetting.CGNLeagueSetting gsetting = CGNGameSetting.GetLeagueSetting(m_GameType);
            m_Button.m_Component.isEnabled = (sdata.m_Level >= gsetting.m_MinLevel && sdata.m_Level <= gsetting.m_MaxLevel);
            m_GoldSprite.m_Component.spriteName = (gsetting.m_GameEmblem > 0)?"emblem":"icon_money";
            m_ValueLabel.m_Component.text = (gsetting.m_GameEmblem > 0) ? gsetting.m_GameEmblem.ToString() : gsetting.m_GameGold.ToString();
            m_MinLevelLabel.m_Component.text = gsetting.m_MinLevel.ToString();
        }
        /// <summary>
        /// Only drops the widget references; the widgets themselves go when StopMainTitle destroys
        /// the panel.
        /// </summary>
        public void Dispose()
        {
            m_Button = null;
            m_GoldSprite = null;
            m_ValueLabel = m_MinLevelLabel = null;
        }
    }
    /// <summary>
    /// Four slots, filled in SceneIsLoaded in the order random, league 1, league 2, league 3, and
    /// set back to null by StopMainTitle.
    /// </summary>
    private CLeagueUI[] m_aLeagueUIs = new CLeagueUI[4];
    private GameObject m_EventMessageGroup = null;
    private CLHSUIComponent<UILabel> m_EventMessageLabel = null;
    private CLHSUIComponent<UILabel> m_RandomMatchGoldLabel = null;
    /// <summary>
    /// Set by GoFriendMatch while it returns from the character view so that SceneIsLoaded skips
    /// the practice-first prompt; it is cleared right afterwards.
    /// </summary>
    private bool m_GoFriendMatch = false;
    /// <summary>
    /// Static so the UI event script can call it without holding the framework. Training is marked
    /// as played first, so a title built later no longer shows the practice-first prompt. The title
    /// is torn down before the battle framework starts with the training game type. Exceptions go
    /// to CLHSThrowCommon.Set instead of escaping the UI callback.
    /// </summary>
    public static void GoSinglePlay()
    {
        try
        {
            CGNSaveData.s_TrainingPlayed = true;
            CGNGame.s_Singleton.m_Value.m_MainTitleFramework.StopMainTitle();
            CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_CreatingGameType = CGNStageBase.EGameType.GAME_TRAINING;
            CGNGame.s_Singleton.m_Value.m_BattleModeFramework.StartFramework();
        }
        catch(Exception e)
        {
            CLHSThrowCommon.Set(e);
        }
    }
    public CGNMainTitleFramework()
        : base()
    {
        m_NoCameraSpriteRotation = true;
    }
    /// <summary>
    /// Clears pending event queues, then loads the Ground scene if it is not the active level. When
    /// it already is, SceneIsLoaded runs at once.
    /// </summary>
    protected override void Start()
    {
        CLHSEventFuncQueue.ClearAllQueues();

        if (Application.loadedLevelName != "Ground")
        {
            LoadScene((CLHSIndexedString)"SCENE/Ground");
        }
        else
        {
            SceneIsLoaded();
        }
    }
    public override void Dispose()
    {
    }
    /// <summary>
    /// Prefers a scene object named UICamera and falls back to the UICamera component on the
    /// framework's main camera.
    /// </summary>
    private UICamera GetUICamera()
    {
        GameObject uicobj = GameObject.Find("UICamera");
        return (uicobj != null)?(uicobj.GetComponent<UICamera>()):(m_MainCamera.GetComponent<UICamera>());
    }
    /// <summary>
    /// Does nothing until SceneIsLoaded has built the panel. While any web request is outstanding
    /// the panel is hidden, and it is shown again once the count is back to zero. Every path
    /// returns true.
    /// </summary>
    public override bool UpdateFramework()
    {
        if (m_MainTitlePanel == null)
        {
            return true;
        }
        if (CLHSNetwork.s_NumWWWCalls > 0)
        {
            m_MainTitlePanel.SetActive(false);
            return true;
        }
        m_MainTitlePanel.SetActive(true);
        if (Input.GetKey(KeyCode.Menu))
        {
            return true;
        }
        return true;
    }
    /// <summary>
    /// If the friend-match tutorial panel is open, escape only closes it. Otherwise the title is
    /// cleared and the character view framework is started.
    /// </summary>
    public override void ProcessEscape()
    {
        CGNGame.PlayBackButtonSound();

        if (m_TutorialFriendMatchPanel.m_GameObject.activeInHierarchy)
        {
            TutorialFriendMatchCloseClicked();
            return;
        }

        ClearAllSceneResources(false);
        CGNGame.s_Singleton.m_Value.m_CharViewFramework.StartFramework();
    }
    /// <summary>
    /// Callback of both practice prompts; any result sends the player into training.
    /// </summary>
    private void OnlyPracticeResult(CLHSUIDialog.EModalResult result)
    {
        GoSinglePlay();
    }
    /// <summary>
    /// Throws if UI Root is missing or the panel prefab fails to load. The panel is parented to UI
    /// Root, anchored to the UI camera, and the main camera is disabled. Fonts, out-strings and the
    /// language atlas are applied before child widgets are looked up.
    /// </summary>
    public override void SceneIsLoaded()
    {
        base.SceneIsLoaded();

        GameObject uigobj = GameObject.Find("UI Root");
        if (uigobj == null)
        {
            throw new CLHSThrowCommon("UI Root not found.");
        }
        GameObject mtpobj = CLHSUtilFuncs.LoadResource<GameObject>("GUI/MainTitlePanel");
        if (mtpobj == null)
        {
            throw new CLHSThrowCommon("MainTitlePanel load failed");
        }
        m_MainTitlePanel = (GameObject)GameObject.Instantiate(mtpobj);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(uigobj, m_MainTitlePanel);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_MainTitlePanel, GetUICamera());
        m_MainTitlePanel.SetActive(true);
        m_MainCamera.camera.enabled = false;
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_MainTitlePanel, GetUICamera(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_MainTitlePanel);
        CGNCommon.ChangeLangAtlas(m_MainTitlePanel);

        m_TutorialFriendMatchPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_MainTitlePanel, "Tutorial_FriendBattlePanel");
        // The tutorial panel starts hidden. NoFriendMatch shows it, and
        // TutorialFriendMatchCloseClicked or escape hides it.
        m_TutorialFriendMatchPanel.m_GameObject.SetActive(false);

        m_EventMessageGroup = CLHSUtilFuncs.FindTransformRecursively(m_MainTitlePanel.transform, "EventMsgGroup").gameObject;
        m_EventMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MainTitlePanel, "EventMsg");

        // Button names map to game types by position: Season1Button is the random match, and
        // Season2 to Season4 are leagues 1 to 3.
        m_aLeagueUIs[0] = new CLeagueUI(CGNStageBase.EGameType.GAME_RANDOM);
        m_aLeagueUIs[0].Setup(m_MainTitlePanel, "Season1Button");
        m_aLeagueUIs[1] = new CLeagueUI(CGNStageBase.EGameType.GAME_LEAGUE1);
        m_aLeagueUIs[1].Setup(m_MainTitlePanel, "Season2Button");
        m_aLeagueUIs[2] = new CLeagueUI(CGNStageBase.EGameType.GAME_LEAGUE2);
        m_aLeagueUIs[2].Setup(m_MainTitlePanel, "Season3Button");
        m_aLeagueUIs[3] = new CLeagueUI(CGNStageBase.EGameType.GAME_LEAGUE3);
        m_aLeagueUIs[3].Setup(m_MainTitlePanel, "Season4Button");

        string loctitle = null;
        string locmessage = null;

        // Each known daily event maps to a localization key pair. Any other value leaves loctitle
        // null, which hides the event group.
        switch (CGNGameSetting.GetCurrentDailyEvent())
        {
            case CGNGameSetting.EDailyEvent.EVENT_EXP2X:
                loctitle = "dailyevent_expup";
                locmessage = "dailyevent_expupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_GOLD2X:
                loctitle = "dailyevent_goldup";
                locmessage = "dailyevent_goldupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_NUMITEM:
                loctitle = "dailyevent_itemup";
                locmessage = "dailyevent_itemupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_EMBLEM2X:
                loctitle = "dailyevent_emblemup";
                locmessage = "dailyevent_emblemupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_MORE_RANKBOOST:
                loctitle = "dailyevent_rankup";
                locmessage = "dailyevent_rankupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_LOTTERY:
                loctitle = "dailyevent_lottery";
                locmessage = "dailyevent_lotterydetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_CARDPOWERUP:
                loctitle = "dailyevent_cardpowerup";
                locmessage = "dailyevent_cardpowerupdetail";
                break;
            case CGNGameSetting.EDailyEvent.EVENT_HOT7:
                loctitle = "dailyevent_hot7";
                locmessage = "dailyevent_hot7detail";
                break;
        }
        if (loctitle == null)
        {
            m_EventMessageGroup.SetActive(false);
        }
        else
        {
            CLHSOutStringManager osman = CLHSOutStringManager.s_Singleton;
            m_EventMessageGroup.SetActive(true);
            // The line shows the localized heading, then the event title in color FF80FF, then the
            // detail on a new line in color 80FF80, using NGUI inline color tags.
            m_EventMessageLabel.m_Component.text = string.Format("{0}: [FF80FF]{1}\r\n[80FF80]{2}", osman.GetOutString("todayevent"), osman.GetOutString(loctitle), osman.GetOutString(locmessage));
        }

        // In release builds the round toggle and the save reset button are removed from the scene.
        // In debug builds the toggle shows the current s_1Rounds value.
        GameObject rcheckobj = GameObject.Find("RoundCheck");
        if (rcheckobj != null)
        {
            if (!Debug.isDebugBuild)
            { 
                CLHSUtilFuncs.DestroyGameObject(ref rcheckobj);
            }
            else
            {
                rcheckobj.GetComponent<UIToggle>().value = s_1Rounds;
            }
        }
        if (!Debug.isDebugBuild)
        {
            GameObject retobj = GameObject.Find("ResetSaveButton");
            if (retobj != null)
            {
                CLHSUtilFuncs.DestroyGameObject(ref retobj);
            }
        }
        // At most one prompt is shown, and the no-social prompt takes precedence. Otherwise a
        // player below level 10 who has not played training and is not heading to a friend match
        // is prompted: level 9 is prompted, level 10 is not. Both prompts confirm through
        // OnlyPracticeResult.
        if (CGNGame.s_OnlyPracticeWhenNoSocial && !CGNRankingManager.s_IsSocialEnabled)
        {
            CLHSNGUIMessageBox.StrParam modalstr = new CLHSNGUIMessageBox.StrParam();
            modalstr.Init();
            modalstr.m_UICamera = GetUICamera();
            modalstr.m_Z = -100.0f;
            modalstr.m_Width = 350;
            modalstr.m_Height = 200;
            modalstr.m_Color = Color.white;
            modalstr.m_Modal = true;
            modalstr.m_ConfirmButton = true;
            modalstr.m_ConvertToOutString = true;
            CLHSNGUIMessageBox.ShowMessage(
                "onlypracticenosocial",
                modalstr,
                OnlyPracticeResult,
                null
            );
        }
        else
        if(CGNGame.s_Singleton.m_Value.m_SaveData.m_Level < 10 && !CGNSaveData.s_TrainingPlayed && !m_GoFriendMatch)
        {
            CLHSNGUIMessageBox.StrParam modalstr = new CLHSNGUIMessageBox.StrParam();
            modalstr.Init();
            modalstr.m_UICamera = GetUICamera();
            modalstr.m_Z = -100.0f;
            modalstr.m_Width = 350;
            modalstr.m_Height = 200;
            modalstr.m_Color = Color.white;
            modalstr.m_Modal = true;
            modalstr.m_ConfirmButton = true;
            modalstr.m_ConvertToOutString = true;
            CLHSNGUIMessageBox.ShowMessage(
                "onlypracticefirst",
                modalstr,
                OnlyPracticeResult,
                null
            );
        }
    }
    /// <summary>
    /// Clears the base resources first, then tears down the title UI.
    /// </summary>
    public override void ClearAllSceneResources(bool notClearRunningSprites)
    {
        base.ClearAllSceneResources(notClearRunningSprites);
        StopMainTitle();
    }
    private CLHSSoundObject m_SelectModeMusic = null;
    /// <summary>
    /// Drops every widget reference, disposes each league entry that exists, destroys the panel and
    /// stops the selection music if any is set. The null check on each slot lets the loop pass over
    /// slots that were never filled.
    /// </summary>
    public void StopMainTitle()
    {
        m_TutorialFriendMatchPanel = null;

        m_EventMessageLabel = null;
        m_EventMessageGroup = null;

        m_RandomMatchGoldLabel = null;

        for (int i = 0; i < m_aLeagueUIs.Length; i++)
        {
            if (m_aLeagueUIs[i] != null)
            {
                m_aLeagueUIs[i].Dispose();
            }
            m_aLeagueUIs[i] = null;
        }
        CLHSUtilFuncs.DestroyGameObject(ref m_MainTitlePanel);
        if (m_SelectModeMusic != null)
        {
            m_SelectModeMusic.Stop();
        }
        m_SelectModeMusic = null;
    }
    private void NoFriendMatchResult(CLHSUIDialog.EModalResult result)
    {
    }
    /// <summary>
    /// Shows the friend-match tutorial panel only when showmsg is true; otherwise does nothing.
    /// </summary>
    public void NoFriendMatch(bool showmsg)
    {
        if (!showmsg)
        {
            return;
        }
        m_TutorialFriendMatchPanel.m_GameObject.SetActive(true);
    }
    public void TutorialFriendMatchCloseClicked()
    {
        m_TutorialFriendMatchPanel.m_GameObject.SetActive(false);
    }
    /// <summary>
    /// Finds the league entry whose button was clicked; an unknown button leaves gsetting null and
    /// the click is ignored. Cost checks run only when no room name is remembered. Gold is checked
    /// before emblems, so a player short of both goes to the character view with billing mode 1,
    /// and one short only of emblems with mode 2. For example, gold 50 against a cost of 100 gives
    /// mode 1.
    /// </summary>
    public void MultiPlayClicked(UIButton button)
    {
        CGNGameSetting.CGNLeagueSetting gsetting = null;
        for(int i = 0;i < m_aLeagueUIs.Length;i++)
        {
            if(m_aLeagueUIs[i].m_Button.m_Component == button)
            {
                gsetting = CGNGameSetting.GetLeagueSetting(m_aLeagueUIs[i].m_GameType);
                break;
            }
        }
        if(gsetting == null)
        {
            return;
        }
        if(string.IsNullOrEmpty(CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName))
        {
            if((int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold < gsetting.m_GameGold)
            {
                CGNCharUI.s_Singleton.m_Value.m_GameSelectBilling = 1;
                ClearAllSceneResources(false);
                CGNGame.s_Singleton.m_Value.m_CharViewFramework.StartFramework();
                return;
            }
            if((int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Emblem < gsetting.m_GameEmblem)
            {
                CGNCharUI.s_Singleton.m_Value.m_GameSelectBilling = 2;
                ClearAllSceneResources(false);
                CGNGame.s_Singleton.m_Value.m_CharViewFramework.StartFramework();
                return;
            }
        }
        // The title is torn down before the battle framework starts with the chosen league's game
        // type.
        try
        {
            CGNGame.s_Singleton.m_Value.m_MainTitleFramework.StopMainTitle();
            CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_CreatingGameType = gsetting.m_GameType;
            CGNGame.s_Singleton.m_Value.m_BattleModeFramework.StartFramework();
        }
        catch(Exception e)
        {
            CLHSThrowCommon.Set(e);
        }
    }
    /// <summary>
    /// Ignored while the user index is still 0, while play is limited to practice without social,
    /// or while a battle is already running. Otherwise the team manager's friend match search runs
    /// as a coroutine on the master behaviour.
    /// </summary>
    public void FriendMatchClicked(bool showmsg)
    {
        if(CLHSNetworkPlayerManagerBase.s_MyUserIndex == 0L)
        {
            return;
        }
        if(CGNGame.s_OnlyPracticeWhenNoSocial && !CGNRankingManager.s_IsSocialEnabled)
        {
            return;
        }
        if(CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_Enabled)
        {
            return;
        }
        try
        {
            CGNTeamManagerBase tman = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tman.FriendMatchFind(showmsg), false));
        }
        catch(Exception e)
        {
            CLHSThrowCommon.Set(e);
        }
    }
    /// <summary>
    /// Ignored while a battle runs. Coming from the character view, it first returns to the main
    /// title with m_GoFriendMatch set, so that title shows no practice prompt, then tears the title
    /// down. The stored room name also makes later MultiPlayClicked calls skip their cost checks
    /// for as long as it stays non-empty.
    /// </summary>
    public void GoFriendMatch(string masterip, string roomname)
    {
        if(CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_Enabled)
        {
            return;
        }
        if(CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_Enabled)
        {
            m_GoFriendMatch = true;
            CGNGame.s_Singleton.m_Value.m_CharViewFramework.GoMainTitle(true);
        }
        CGNGame.s_Singleton.m_Value.m_MainTitleFramework.StopMainTitle();
        m_GoFriendMatch = false;
        CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP = masterip;
        CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName = roomname;
        CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_CreatingGameType = CGNStageBase.EGameType.GAME_FRIENDMATCH;
        CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_PlayingFriend = null;
        CGNGame.s_Singleton.m_Value.m_BattleModeFramework.StartFramework();
    }
    public override void Render()
    {
        if(s_CurrentLoadSceneFramework != null)
        {
            return;
        }
    }
    /// <summary>
    /// While a scene load is in progress and no modal window is open, draws a full-screen black
    /// texture and the loading indicator.
    /// </summary>
    public override void DrawGUI()
    {
        if (s_CurrentLoadSceneFramework != null)
        {
            if(CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
            {
                return;
            }
            GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture, ScaleMode.StretchToFill, false);
            CGNGame.ShowOnGUILoading();
            return;
        }
    }
}
