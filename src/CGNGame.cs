/*
 * Acts as the game's root MonoBehaviour. Start sets up platform data, the save-data key, the frame
 * rate and the logo, then calls GameStart, which loads fonts, atlases and shop data, creates the
 * frameworks and managers, and opens the character view at the store window. Unity's per-frame
 * callbacks then drive every framework through CLHSFrameworkBase, gated by the logo countdown, the
 * master-pause flag, a quit countdown and the shared CLHSThrowCommon.s_ExceptionThrowed flag,
 * which replaces the GUI with a critical-error message. Static helpers load and save per-user data
 * keyed by the network user index, and the pause, quit and destroy paths save before shutting
 * down.
 */
#define NO_EMBLEM_AND_FATIGUE

using System;
using UnityEngine;
using TALDELOR;

using ArabicSupport;


public class CGNGame : MonoBehaviour {

    public const bool c_LoadUserDB      = true;
	public const bool c_ClientGame		= false;
	public const bool c_NoEmblem		= false;
	public const bool c_NoPolicyConfirm = true;
	public const bool c_NoLogin			= false;
	public const bool c_NoFatigue       = false;
	public const bool c_Betting         = false;
	public const bool c_LeagueTest      = false;
	public const bool c_AlterateKickMachine  = true;

	public const string c_Version		= "1.24";

    public const string c_AESKey = "REPLACE_WITH_YOUR_32_BYTE_AESKEY";
    public const int c_AppBillingVersion = 16777220;
    public const int c_RawAppBillingVersion = 4;

	/// <summary>
	/// Set in Start, and read through m_Value by the static helpers, so those helpers need Start to
	/// have run.
	/// </summary>
	public static CLHSSingleton<CGNGame> s_Singleton = new CLHSSingleton<CGNGame>();
	public static bool					s_UseSocialContents = true;
	/// <summary>
	/// Refreshed on every unpaused Update frame and compared on resume to decide whether the user
	/// is sent back to login.
	/// </summary>
	public static DateTime				s_LastEnterTime		= DateTime.MinValue;
    public static bool                  s_AdvertiseEnabled  = false;
    public static bool                  s_OnlyPracticeWhenNoSocial = false;

    /// <summary>
    /// Shown by ShowOnGUILoading whenever no level load operation is running.
    /// </summary>
    public static string                s_CustomLoadingProgressMsg = string.Empty;

    public static int                   s_Cost_OnetimeItemGold = 100;
    public static int                   s_Cost_Hot7Gold = 100;
    public static int[]                 s_Cost_EXPBoostEmblem = new int[3];
    public static int[]                 s_Cost_RankBoostEmblem = new int[3];
    public static bool                    s_Event_OnetimeItem = false;
    public static bool                    s_Event_Hot7        = false;
    public static bool[]                  s_Event_EXPBoost    = new bool[3];
    public static bool[]                  s_Event_RankBoost   = new bool[3];
 
    public static int[]                 s_SerialEnterGolds = new int[] { 1000, 1500, 2000, 2500, 5000, 10000, 15000 };
    private static GameObject           m_BackButtonSound;

    /// <summary>
    /// Only called after the user-index check, so with index 7 this yields "UserData_7".
    /// </summary>
    private static string GetUserDataName()
    {
		return string.Format("UserData_{0}", CLHSNetworkPlayerManagerBase.s_MyUserIndex);
    }

    /// <summary>
    /// With index 7 this yields "SAVE/Mail_7.dat".
    /// </summary>
    private static string GetMailDataFilename()
    {
        return string.Format("SAVE/Mail_{0}.dat", CLHSNetworkPlayerManagerBase.s_MyUserIndex);
            
    }

    public static void LoadUserData()
    {
		// With user index 0 nothing is loaded, since both file names are built from that index.
		if (CLHSNetworkPlayerManagerBase.s_MyUserIndex == 0)
			return;

	    if ( s_Singleton.m_Value.m_SaveData != null )
	    {
	        s_Singleton.m_Value.m_SaveData.Load(GetUserDataName());
	        s_Singleton.m_Value.m_SaveData.CheckData();

	    }

	    try
	    {
		    // Mail is loaded in its own try, so a failure is only logged. Clearing
		    // s_ExceptionThrowed keeps the per-frame handlers, which stop work and show the error
		    // screen while it is set, running afterwards.
		    CLHSMail.CLoadSaver.Load(GetMailDataFilename());
	    }
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Mail of {0} load failed: {1}",
				CLHSNetworkPlayerManagerBase.s_MyUserIndex, excep.ToString());
            CLHSThrowCommon.s_ExceptionThrowed = false;
		}
    }

    public static void SaveUserData()
    {
        // Global data is saved before any early return, even when no user index is set.
        CGNGlobalSaveData.s_StaticData.Save();

		if (CLHSNetworkPlayerManagerBase.s_MyUserIndex == 0)
			return;

		// The counter is raised even when a dummy client stops the per-user files from being
		// written.
		CGNSaveData.s_SaveCounter++;

		if (s_Singleton.m_Value.m_DummyClient != null)
			return;

        if (s_Singleton.m_Value.m_SaveData != null)
        {
            s_Singleton.m_Value.m_SaveData.Save(GetUserDataName());
        }

	    CLHSMail.CLoadSaver.Save(GetMailDataFilename());
    }


    public static void ShowOnGUILoading()
    {
        GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture);

        CLHSFrameworkBase.DrawCommonLoadingTexture();
        CLHSTooltipManagerBase tmanager = CLHSTooltipManagerBase.s_Singleton.m_Value;
        tmanager.ShowTooltipInLoading();

		// The label strip has 50 px side margins and covers the top 10% of the screen height.
		Rect sr = new Rect(50, Screen.height * 0.00f, Screen.width - 100, Screen.height * 0.1f);
        GUIStyle gs2 = CLHSNGUIFuncs.s_CurrentGUIFont.m_GUISkin.label;
        // This is integer math: a height of 800 gives 16*800/400 = 32, and a height of 1080 gives
        // 43. GUIStyle is a reference type, so these settings change the current font skin's label
        // style itself.
        gs2.fontSize = 16 * Screen.height / 400;
        gs2.normal.textColor = Color.magenta;
        gs2.alignment = TextAnchor.MiddleCenter;
        gs2.wordWrap = true;

        // During a level load this builds the localized "inloading" text plus a percentage, where
        // progress 0.456 truncates to 45. Otherwise it uses the custom message, and when that is
        // empty no label is drawn.
        string sttStr = CLHSFrameworkBase.s_LoadLevelOperation != null ?
                            string.Format("{0}: {1}%", CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"inloading"),
                                                        (int)(CLHSFrameworkBase.s_LoadLevelOperation.progress * 100))
                                                        : s_CustomLoadingProgressMsg;

        if (!string.IsNullOrEmpty(sttStr))
        {

            if (CLHSCommonDatum.s_CurrentLanguage == SystemLanguage.Arabic)
            {
                // Arabic text is reshaped with ArabicFixer before GUI.Label draws it.
                sttStr = ArabicFixer.Fix(sttStr, false, false);
            }

            GUI.Label(sr, sttStr, gs2);
        }

    }


    public static void GoMarket()
    {
        // Falls back to a fixed store page when global save data holds no update URL.
        if ( !string.IsNullOrEmpty(CGNGlobalSaveData.s_UpdateURL) )
        {
            Application.OpenURL(CGNGlobalSaveData.s_UpdateURL);
        }
        else
        {
            Application.OpenURL("market://details?id=com.example.duelapp");
        }
    }

    public static void PlayBackButtonSound()
    {
        return;

    }




    /// <summary>
    /// Grows by CLHSTime.s_DeltaTime only on unpaused Update frames.
    /// </summary>
    public float	m_GameTime				{get{return _GameTime;}}
	public bool		m_MasterPaused			{get{return _MasterPaused;}}


    public CGNMainTitleFramework	m_MainTitleFramework;
    public CGNBattleModeFramework	m_BattleModeFramework;
    public CGNCharViewFramework     m_CharViewFramework;
	public CGNAchievementManager	m_AchievementManager	= new CGNAchievementManager("User");

    public Texture2D				m_LogoTexture;
    /// <summary>
    /// Seconds of logo left. While positive, Update counts it down, OnGUI draws the logo and the
    /// other callbacks return early. QuitGame and OnDestroy then skip saving.
    /// </summary>
    public float					m_LogoTime		= 0f;
	public CGNInput					m_Input;
	public CGNSaveData				m_SaveData		= null;
    public Texture2D                m_DefaultPortrait;
    /// <summary>
    /// When set, SaveUserData writes only global data, and LateUpdate ticks it.
    /// </summary>
    public CGNDummyClient			m_DummyClient	= null;
    public CGNWebView               m_NoticeWebView     = null;

    private float					_GameTime		= 0f;
    private bool					_MasterPaused	= false;


    private bool					m_Quitting		= false;
    /// <summary>
    /// Set to 2 by QuitGame, then counted down in Update until Application.Quit is called.
    /// </summary>
    private int						m_QuitCounter	= 0;

    public static void CreateAllNonFileDatum()
    {
    }

	public void Start()
	{
		CGNCommon.SetupDateTime();

		// The China edition turns ads off whatever the field's initial value was.
		if ( CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA )
			s_AdvertiseEnabled = false;

        Application.runInBackground	= false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		try
		{
            // The singleton is set first so the later setup and the static helpers can reach this
            // instance. Any exception in Start goes to CLHSThrowCommon.Set instead of propagating.
            s_Singleton.Set( this );
            CLHSThrowCommon.s_ExceptionThrowed = false;
            new CGNGameErrorManager();
            CLHSCommonDatum.SetupCommonDatum();
            CLHSSerializerBase.SetupDirs();
			// The language is fixed to Arabic here, so the GameStart call below takes the Arabic
			// branch of the font switch.
			CLHSCommonDatum.s_CurrentLanguage	= SystemLanguage.Arabic;
            CLHSNetwork.s_NumTry				= 5;
            CGNSaveData.s_SaveDataAESKey		= CLHSCommonDatum.s_UID;
			

			// SaveData key의 길이를 32로 맞추기 위한 코드. 숫자가 늘어나면 문제가 생김.
			if (CGNSaveData.s_SaveDataAESKey.Length < 32)
			{
				// For example, a 20-character UID gets 12 trailing spaces that then become 'A'.
				// Replace also turns any space already in the UID into 'A'.
				CGNSaveData.s_SaveDataAESKey = CGNSaveData.s_SaveDataAESKey.PadRight(32).Replace(" ", "A");
			}
			else if ( CGNSaveData.s_SaveDataAESKey.Length > 32 )
			{
				// A longer UID keeps only its first 32 characters.
				CGNSaveData.s_SaveDataAESKey = CGNSaveData.s_SaveDataAESKey.Substring(0, 32);
			}

			// Dummy-bot user ids get a fixed frame rate of 10, while all others get 30.
			if ( CLHSCommonDatum.GetPlatformFromUserID(CLHSCommonDatum.s_UID) == CLHSCommonDatum.EPlatform.PF_DUMMYBOT )
				CLHSTime.s_FixedFrameRate = 10;
			else
				CLHSTime.s_FixedFrameRate = 30;


			// 인트로 화면을 보이기 그전에 간단한 자료만 할당.
			m_LogoTexture = CLHSUtilFuncs.LoadResource<Texture2D>("LOGO/popcorn logo");
			// Starts the three-second logo countdown that Update consumes and the other callbacks
			// check.
			m_LogoTime = 3f;



			CGNSaveData.ComputeMaxEXP();


			CGNCommon.GetECPNManager();

			FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");

            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);

            // GameStart has its own catch, so its exceptions never reach the handler below.
            GameStart();
        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }


    }

    public void GameStart()
    {
		try
		{
			m_NoticeWebView =  this.gameObject.GetComponent<CGNWebView>();

			bool lowMem = false;

			
			// Unity reports systemMemorySize in megabytes, so 1024 MB or less counts as low
			// memory.
			lowMem  = (SystemInfo.systemMemorySize <= 1024);
			
			
			// The quality level is 0 for dummy bots, 1 for low memory and 2 otherwise.
			if ( CLHSCommonDatum.GetPlatformFromUserID(CLHSCommonDatum.s_UID) == CLHSCommonDatum.EPlatform.PF_DUMMYBOT )
				QualitySettings.SetQualityLevel(0);
			else
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "System Memory: {0}" , SystemInfo.systemMemorySize );

				if ( lowMem )
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Low memory. so set quality to 1"  );

					QualitySettings.SetQualityLevel(1);
				}
				else
					QualitySettings.SetQualityLevel(2);
			}


			m_DefaultPortrait = CLHSUtilFuncs.LoadResource<Texture2D>("GUI/DefaultMyself");


            string fontName;
            string langAtlasName;
            string dirName;
			
            string cyprefix;
            Vector2 fontSizeFactor = new Vector2(0.9f, 0.9f);
            float yOffsetFactor = 0f;
            // Picks the font, language atlas, string directory and prefix for the language. The
            // Chinese case splits on s_SimplefiedChinese, only Vietnamese and the default case
            // keep the 0.9 size factor, and the default case reuses the "KOR" prefix.
            switch (CLHSCommonDatum.s_CurrentLanguage)
            {

				case SystemLanguage.Korean:
                    fontName = "FONT_kor";
                    langAtlasName = "GUI/MultiLang/LangAtlas_Kor";
                    dirName = "korean";
					cyprefix = "KOR";
                    fontSizeFactor = Vector2.one;
                    break;

				case SystemLanguage.Chinese:
					fontName = CLHSCommonDatum.s_SimplefiedChinese ? "FONT_chn" : "FONT_twn";
					langAtlasName = CLHSCommonDatum.s_SimplefiedChinese ? "GUI/MultiLang/LangAtlas_Chn" : "GUI/MultiLang/LangAtlas_Twn";
					dirName = CLHSCommonDatum.s_SimplefiedChinese ? "chinese" : "taiwan";
					cyprefix = CLHSCommonDatum.s_SimplefiedChinese ? "CHN" : "TWN";
					fontSizeFactor = Vector2.one;
					break;

                case SystemLanguage.Vietnamese:
                    fontName = "FONT_kor";
                    langAtlasName = "GUI/MultiLang/LangAtlas_Eng";
                    dirName = "vietnamese";
                    cyprefix = "VTN";
                    break;

                case SystemLanguage.Arabic:
                    fontName = "FONT_eng";
                    langAtlasName = "GUI/MultiLang/LangAtlas_Eng";
                    dirName = "arabic";
                    cyprefix = "ARB";
                    fontSizeFactor = Vector2.one;
                    break;


                default:
                    fontName = "FONT_eng";
                    langAtlasName = "GUI/MultiLang/LangAtlas_Eng";
                    dirName = "english";
                    cyprefix = "KOR";
                    break;

            }

            // Localized strings load from the directory chosen above, and the prefix goes to the
            // nickname check.
            CLHSOutStringManager.CreateManager(dirName);
            CGNStageServerCommon.CheckNickAndRidicules(cyprefix);
            CLHSFontInfo.s_FontDir = "FONT/";

    
            CLHSFontInfo fontInfo = CLHSFontInfo.GetOrLoadFontInfo(fontName);
            // A missing font info throws, which ends GameStart through the catch below.
            if (fontInfo == null)
            {
                throw new CLHSThrowCommon(string.Format("GUISkin {0} not found.", fontName));
            }


            fontInfo.m_FontSizeFactor = fontSizeFactor;
            fontInfo.m_YOffsetFactor = yOffsetFactor;


            CLHSNGUIFuncs.s_CurrentGUIFont = fontInfo;
            GameObject langAtlasObject = (GameObject)Resources.Load(langAtlasName, typeof(GameObject));
            // A missing atlas only leaves s_LangAtlas null and does not fail.
            CLHSNGUIFuncs.s_LangAtlas = ((langAtlasObject != null) ? langAtlasObject.GetComponent<UIAtlas>() : null);



            // Registers this object as the master behaviour for both the frameworks and the
            // network player manager.
            CLHSFrameworkBase.s_MasterBehaviour = this;
			CLHSNetworkPlayerManagerBase.s_MasterGameBehavior = this;

            StrTALDELORFixedPoint.SetShiftValue(20);

            CLHSFrameworkBase.s_CommonLoadingTexture = CLHSUtilFuncs.LoadResource<Texture2D>("GUI/Loading");

            CGNRidicule.SetupRidicules();


            new CLHSUIManager();



            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "GameDataDir: " + CLHSSerializerBase.s_GameDataDir);
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "UserDir: " + CLHSSerializerBase.s_UserDataDir);
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "TempDir: " + CLHSSerializerBase.s_TempDataDir);
            

            m_Input = new CGNInput();
            // Keeps this object, and so the driver of every framework, alive across level loads.
            DontDestroyOnLoad(this);
            _GameTime = 0.00f;
            _MasterPaused = false;


            CGNMakeProtoData.CreateData();


            m_MainTitleFramework = new CGNMainTitleFramework();
            m_BattleModeFramework = new CGNBattleModeFramework();
			m_CharViewFramework = new CGNCharViewFramework();

	
            CGNAchievementBase.SetupAchievements(m_AchievementManager);

            new CLHSAnimEventManager();
            new CLHSURLImageManager();
            new CGNRankingManager();
            new CGNBettingSystem();

            CGNShopItemManager shopItemManager = CGNShopItemManager.Load();

            // Unlike a missing atlas, a failed shop load is fatal.
            if (shopItemManager == null)
                throw new CLHSThrowCommon("Shop Manager load failed.");

   

            CreateAllNonFileDatum();


            m_SaveData = new CGNSaveData();
            m_SaveData.m_UserID = CLHSCommonDatum.s_UID;
			
			// An expired build returns here, which skips the tooltips, the global data load and
			// the store window, although m_SaveData already exists.
			if ( CLHSCommonDatum.IsExpired() )
				return;
			else
				new CGNTooltipManager().SetupTooltips();


			CGNGlobalSaveData.s_StaticData.Load();

			// Global save data is loaded just before the store window opens.
			m_CharViewFramework.StartFramework(CGNCharUI.EWindowType.WINDOW_STORE);

        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }


    }

    public void QuitGame()
    {
        // During the logo the app quits at once, without saving.
        if (m_LogoTime > 0)
        {
            Application.Quit();
            return;
        }

        m_Quitting = true;
        // The first Update lowers the counter from 2 to 1 and the next one quits. Meanwhile OnGUI
        // draws black, and FixedUpdate and LateUpdate return early.
        m_QuitCounter = 2;
        SaveUserData();
        CLHSErrorManager.s_ErrorManager.ReportMessage();
    }

    public void OnApplicationPause(bool paused)
    {
        
        // This is the resume path. Saving happens only when pausing, further down.
        if (paused == false)
        {
			if (CLHSFrameworkBase.s_MasterBehaviour != null && CLHSNetworkPlayerManagerBase.s_Singleton != null && 
					CLHSNetworkPlayerManagerBase.s_Singleton.m_Value != null &&
					s_LastEnterTime != DateTime.MinValue)
            {
                TimeSpan timeSpanFromLastEnter = CLHSTime.GetCurrentDateTime() - s_LastEnterTime;
                // After an hour or more away, the timer restarts and the user goes back to login,
                // which skips the billing check below.
                if (timeSpanFromLastEnter.TotalHours >= 1)
                {
                    s_LastEnterTime = CLHSTime.GetCurrentDateTime();
                    if (m_CharViewFramework != null)
					{
                        m_CharViewFramework.ReturnToLogin();
                        return;
					}
                }
				else if ( timeSpanFromLastEnter.TotalMinutes > 40 )
				{
					// Between 40 and 60 minutes away, the stored enter time is moved to exactly 40
					// minutes ago, capping the recorded gap.
					s_LastEnterTime = CLHSTime.GetCurrentDateTime().AddMinutes(-40.0d);
				}
            }

            // Unconfirmed purchases are processed again on resume, but only when a character UI
            // exists.
            if ( CGNCharUI.s_Singleton.m_Value != null )
            {
                CGNCharUI.s_Singleton.m_Value.ProcessUnconfirmedBillings();
                 m_MainTitleFramework.FriendMatchClicked(false);
            }

            return;
        }

        // Pausing saves unless the logo is still showing or the error flag is set, and a save
        // failure is passed to CLHSThrowCommon.Set.
        if (m_LogoTime > 0)
            return;

        if (CLHSThrowCommon.s_ExceptionThrowed)
            return;

        try
        {
        
            SaveUserData();
            
        }
        catch (Exception x)
        {
            CLHSThrowCommon.Set(x);
        }
    }

    public void OnApplicationQuit()
    {
        // Quitting shares the OnDestroy teardown, so that code can be entered from both callbacks.
        OnDestroy();
    }

    public void OnDestroy()
    {
        FlurryAgent.Instance.onEndSession();

        // When the singleton is empty, only the analytics session is ended.
        if (s_Singleton.m_Value == null)
            return;


        // During the logo the singleton is reset without saving or stopping any framework.
        if (m_LogoTime > 0)
        {
            s_Singleton.Reset();
            return;
        }

        CLHSErrorManager.s_ErrorManager.ReportMessage();

        // Once an error is flagged, messages are still reported, but saving, cleanup and the
        // singleton reset are skipped.
        if (CLHSThrowCommon.s_ExceptionThrowed)
            return;


        try
        {
            SaveUserData();

            // Frameworks stop after the save. Then each manager that exists is disposed, the
            // template caches are cleared and input is disposed.
            m_BattleModeFramework.StopFramework();
			m_MainTitleFramework.StopFramework();
			m_CharViewFramework.StopFramework();

            if (CLHSAnimEventManager.s_Singleton.m_Value != null)
				CLHSAnimEventManager.s_Singleton.m_Value.Dispose();

			if (CLHSURLImageManager.s_Singleton.m_Value != null)
				CLHSURLImageManager.s_Singleton.m_Value.Dispose();

			if (CGNRankingManager.s_Singleton.m_Value != null)
				CGNRankingManager.s_Singleton.m_Value.Dispose();

			if (CLHSTooltipManagerBase.s_Singleton.m_Value != null)
				CLHSTooltipManagerBase.s_Singleton.m_Value.Dispose();

            if (CGNBettingSystem.s_Singleton.m_Value != null )
                CGNBettingSystem.s_Singleton.m_Value.Dispose();


			CLHSSpriteTexture.ClearAll();
			CLHSSpriteTemplate.ClearAll();
            CLHS3DObjectTemplate.ClearAll();
			CLHS2DObjectTemplate.ClearAll();
            CLHSAnimInfoTemplateBase<CLHS2DAnimEventTemplate, CLHS2DAnimEventTemplateList>.ClearAll();
            m_Input.Dispose();

        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }

        // Reached even when the cleanup above throws, since the catch does not return.
        s_Singleton.Reset();


    }

	public void OnLevelWasLoaded(int level)
	{
        try
        {
            CLHSFrameworkBase.LevelWasLoaded();
        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }
	}


    public void FixedUpdate()
    {
        if (m_Quitting)
            return;

		CLHSTime.FixedUpdate();

        // In the error state only global input is polled, so that Escape can quit the app.
        if (CLHSThrowCommon.s_ExceptionThrowed)
        {
            CLHSInputManager.UpdateGlobalInput();
            if (CLHSInputManager.IsEscapeUpedNewly())
            {
                Application.Quit();
            }

            return;
        }
    }

    public void Update()
    {
        if (m_LogoTime > 0)
        {
            m_LogoTime -= Time.deltaTime;
            // The camera animation starts once, on the frame where the countdown crosses zero, and
            // only if a main camera exists.
            if (m_LogoTime <= 0 && m_CharViewFramework.m_MainCamera != null)
                m_CharViewFramework.StartCameraAnim();
            return;
        }


        CLHSTime.Update();

        // Runs on every post-logo frame, even while quitting or paused.
        if (m_SaveData != null)
            m_SaveData.EncryptDatas();

        if (m_Quitting)
        {
            m_QuitCounter--;
            if (m_QuitCounter <= 0)
            {
                Application.Quit();
            }

            return;
        }

        try
        {
            m_Input.Update();


            // Only unpaused frames advance game time, update the frameworks, refresh
            // s_LastEnterTime and start a new ProcessQueue coroutine.
            if (m_MasterPaused == false)
            {
                _GameTime += CLHSTime.s_DeltaTime;

                CLHSFrameworkBase.UpdateAllFrameworks();

                s_LastEnterTime = CLHSTime.GetCurrentDateTime();

                StartCoroutine(CLHSURLImageManager.s_Singleton.m_Value.ProcessQueue(this));
            }


        }
        catch (Exception excep)
        {
			CLHSThrowCommon.Set(excep);
        }
    }

    public void LateUpdate()
    {
        if (m_LogoTime > 0)
            return;

        if (m_Quitting)
            return;

        if (CLHSThrowCommon.s_ExceptionThrowed)
            return;

        try
        {

            if ( m_MasterPaused == false )
            {
                CLHSFrameworkBase.LateUpdateAllFrameworks();
            }

            // The dummy client is ticked even while paused.
            if ( m_DummyClient != null)
                m_DummyClient.Update();
        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }

    }

    public void OnRenderObject()
    {
        if (m_LogoTime > 0)
            return;

        if (CLHSThrowCommon.s_ExceptionThrowed)
            return;

        try
        {
            if (m_MasterPaused == false)
            {
                CLHSFrameworkBase.RenderAllFrameworks();
            }
        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }
    }

    public void OnGUI()
    {

        if (m_LogoTime > 0)
        {
            GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture);
            // The logo is drawn over a black fill, and ScaleAndCrop fills the whole screen.
            GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, m_LogoTexture, ScaleMode.ScaleAndCrop);

            return;
        }

        // While the flag is set, this error screen replaces all framework GUI.
        if (CLHSThrowCommon.s_ExceptionThrowed)
        {
            GUI.enabled = false;
            GUI.color = new Color(1f, 1f, 1f, 2f);
            GUI.backgroundColor = Color.black;
			if (CLHSCommonDatum.s_BlackTexture != null)
			{
				GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture);
			}
			else
			{
				GUI.Box(CLHSCommonDatum.s_FullScreenRect, string.Empty);
			}

			GUI.Label(CLHSCommonDatum.s_FullScreenRect, "CRITICAL ERROR: \r\n" + CLHSThrowCommon.s_ExceptionMessage);
            GUI.enabled = true;
            return;
        }

        try
        {
            // While quitting, only a black screen is drawn.
            if (m_Quitting)
            {
				if (CLHSCommonDatum.s_BlackTexture != null)
				{
					GUI.DrawTexture(CLHSCommonDatum.s_FullScreenRect, CLHSCommonDatum.s_BlackTexture);
				}
            }
            else
            {
                CLHSFrameworkBase.DrawGUIAllFrameworks();
                
            }
        }
        catch (Exception excep)
        {
            CLHSThrowCommon.Set(excep);
        }
    }



    private void AdClicked(string message)
    {
        Debug.Log("ad clicked, json:" + message);
    }

    private void AdClosed(string message)
    {
        Debug.Log("ad closed, json:" + message);
    }
}
