/*
 * Builds and tears down the client side of a match stage: the ball with its effects and shadow,
 * goal post, lights, UI roots, sounds and the fields the in-game and result UIs use. The
 * constructor registers the instance in `s_Singleton`, sets the tutorial flag and creates the
 * crowd control. `SetupFromScene` then binds scene objects and derives the kick and defence areas.
 * `Start` resets per-match state, and `GetScreenWorldPos` later maps touches onto the goal plane
 * using those areas. `Dispose` stops, releases and nulls the same objects in order and clears the
 * singleton last.
 */
using System;
using System.IO;
using UnityEngine;
using TALDELOR;

public partial class CGNStageClient : CGNStageBase, IDisposable
{
    /// <summary>
    /// Read by GetMaxPushTime: the full value applies when the local keeper is the current kicker,
    /// and half of it (0.5) applies otherwise.
    /// </summary>
    public const float c_MaxPushTime = 1.0f;

    private const float c_StageInitialY = -0.3f;

    public const float c_RematchTimeOut = 15f;

    private const string c_WinEffectName = "WinEffect";

    /// <summary>
    /// Set to this instance in the constructor and reset only as the last step of Dispose.
    /// </summary>
    public static TALDELOR.CLHSSingleton<CGNStageClient> s_Singleton = new TALDELOR.CLHSSingleton<CGNStageClient>();

    public CGNBattleModeFramework m_Owner;
    public CGNStageTemplate m_Template;

    public static Vector3 s_DefenceSetupArrowStartPos = new Vector3(0, 0.5f, -0.5f);

    public static float s_SetupTime = 5f;

    public static float s_KickSceneTime = 1.9f;

    public static float c_SettingIntroTime = 0f;

    public static float s_CameraInitialZ = -17;

    public static float s_CameraMaxZoomZ = -10f;

    public static float s_CameraBackMaxZoomZ = 10f;

    private float m_VibrationForce;

    public static bool s_TutorialEnabled = false;

    public CStageAddon m_Addon;

    public CGNComputing m_Computing;
    public CLHS3DObject m_Ball;
    public CLHSEffectBase m_BallPowerupEffect;
    public CLHSEffectBase m_BallAccuracyEffect;
    private ParticleEmitter m_BallParticleEmitter;
    public GameObject m_GoalPost;
    public Animator m_GoalPostAnimator;

    private bool m_ScreenPushed;
    private float m_PushedTimer;
    private bool m_ValidPushedPosition;
    private Vector2 m_FirstScreenPushedPos;
    private Vector2 m_LastScreenPushedPos;

    private bool m_GameResultProcessed;

    private bool m_BossPlayPacketSent = false;

    public bool m_Replaying;
    /// <summary>
    /// Built in SetupFromScene from CGNComputing.s_GoalRect, widened by one unit on each side and
    /// raised by one unit in height. For example, a goal rect with x -3, width 6 and height 2
    /// becomes x -4, width 8 and height 3. m_DefenceRect keeps the unwidened copy, since Rect is a
    /// value type.
    /// </summary>
    private Rect m_KickRect;
    private Rect m_DefenceRect;

    public StrGameProgressInfo m_NextInfo;

    public CGNTeam m_FirstKickTeam;
    public CGNTeam m_LastKickTeam;

    public CGNKeeper m_MyKeeper;
    public CGNKeeper m_FirstKeeper;
    public CGNKeeper m_LastKeeper;

    public Light m_GoalLight;
    public Light m_KickerLight;
    private GameObject m_LightDummies;
    public CGNBallShadow m_BallShadow;
    /// <summary>
    /// Captured in SetupFromScene right after the ball template is applied, so it holds the
    /// template's own local scale.
    /// </summary>
    private Vector3 m_BallScale;

    public CLHSSoundObject m_BattleMusic;
    public CLHSSoundObject m_SuccessMusic;
    public CLHSSoundObject m_FailMusic;
    public CLHSSoundObject m_FanLoopSound;
    public CLHSSoundObject m_FanSound;

    public GameObject m_UICamera;
    private GameObject m_UIRoot;

    // Ingame UIs
    public CLHSUIComponent<UIPanel> m_ScoreTextPanel;
    public int m_NumLotteriesAfterTotalResult;

    private CGNCrowdControl m_CrowdControl;

    private static readonly Vector2 c_ScoreBoardSpriteSize = new Vector2(256f, 64f);
    private static readonly float c_ScoreBoardMarkGap = 27;

    public static float s_SetupKickDelayTime = 4f;
    private static bool _NoItemUse = false;

    public GameObject m_BattlePanel;
    public GameObject m_SpriteUIMasterObject;

    private CLHSUIComponent<UISprite> m_TimerSprite;
    private CLHSUIComponent<UISprite> m_TimerBG;
    private CLHSUIComponent<UIPanel> m_GuideMessagePanel;
    private CLHSUIComponent<UILabel> m_GuideMessageLabel;
    private CScoreBoard m_FirstScoreBoard = new CScoreBoard();
    private CScoreBoard m_LastScoreBoard = new CScoreBoard();

    private CLHSUIComponent<UIPanel> m_ScreenChangePanel;
    private CLHSUIComponent<UISprite> m_DirectorSprite;
    private CLHSUIComponent<UILabel> m_DirectorLabel;

    private CLHSUIComponent<UIPanel> m_LeftPanel;
    private CLHSUIComponent<UIPanel> m_KickPowerGuagePanel;
    private CLHSUIComponent<UIPanel> m_KickPowerCommentPanel;
    private CLHSUIComponent<UISprite> m_KickPowerGuage;
    private CLHSUIComponent<UISprite> m_LobbingGuage;
    private CLHSUIComponent<UILabel> m_KickPowerCommentLabel;
    private string m_KickPowerComment_KickStringString;
    private string m_KickPowerComment_LobbingString;

    private CLHSUIComponent<UIPanel> m_ItemPanel;
    private CLHSUIComponent<UIButton>[] m_aItemButtons = new CLHSUIComponent<UIButton>[4];
    private UILabel[] m_aItemNumLabels = new UILabel[4];
    private CLHSUIComponent<UILabel> m_NumItemsLabel;
    private CLHSUIComponent<UILabel> m_NumUsedItemsLabel;
    private CLHSUIComponent<UILabel> m_CurrentGoldLabel;

    private CLHSUIComponent<UIPanel> m_WinLosePanel;
    private CLHSUIComponent<UILabel> m_WinLoseLabel;

    private CLHSSprite m_RangeSprite;
    private CLHSSprite m_DefenceHandSprite;
    private CLHSSprite m_FingerPushSprite;
    private CLHSSpriteArrow m_DefenceArrow;
    private CLHS3DObject m_KickArrow;
    private CLHSUIComponent<UISprite> m_KickBar;
    private CLHSSprite m_ScreenChangeSprite;
    private CLHSSprite[] m_aTutorialItemFingerSprites = new CLHSSprite[4];
    private CLHSEffectTemplateBase m_SpriteColorTemplate;

    private CLHSSpriteTemplate m_MarkOTemplate;
    private CLHSSpriteTemplate m_MarkXTemplate;
    private CLHSSprite[] m_aMarkSprites = new CLHSSprite[20];
    private CLHSSprite m_GoalSign;
    private CLHSSprite m_NoGoalSign;
    private CLHSSprite m_SuddenDeathSign;
    private CLHSSprite m_GameOverSign;

    private CLHSSoundObject m_TimerSound;

    private string m_GuideMessageLabel_UseItem;
    private string m_GuideMessageLabel_KickGuide;
    private string m_GuideMessageLabel_DefenceGuide;
    private string m_GuideMessageLabel_ItemUsed;
    private string m_GuideMessageLabel_FreeItem;
    private string m_GuideMessageLabel_MaxItemReached;
    private string m_GuideMessageLabel_NoUsableItem;

    public CLHSUIComponent<UIPanel> m_KickTutorialPanel;
    public CLHSUIComponent<UIPanel> m_DefenceTutorialPanel;

    private GameObject m_CheerUpPanel;
    private GameObject m_FailPanel;
    private GameObject m_KickOffEffectTemplate;

    private GameObject m_KickerTargetView;
    private GameObject m_KeeperTargetView;

    private bool m_KickTutorialShown;
    private bool m_DefenceTutorialShown;

    private CLHSUIComponent<UIPanel> m_ReplayMessagePanel;

    private CLHSUIComponent<UIPanel> m_EmoticonPanel;
    private CLHSUIComponent<UIPanel> m_EmoticonListPanel;
    private CEmoticonUI m_FirstTeamEmoticonUI = new CEmoticonUI();
    private CEmoticonUI m_LastTeamEmoticonUI = new CEmoticonUI();
    private UIButton[] m_aEmoticonButtons;
    private CGNEmoticonSprite[] m_aEmoticonSprites;
    private CLHSUIComponent<UILabel> m_EmoticonUnlock1Label;
    private CLHSUIComponent<UILabel> m_EmoticonUnlock2Label;

    /// <summary>
    /// Releases everything the stage created. Each field is stopped or disposed when present and
    /// then nulled, so a second call finds nulls and skips those steps. m_CrowdControl and m_Addon
    /// are used without null checks, so both must exist when this runs.
    /// </summary>
    public void Dispose()
    {
        // The snapshot write must come before m_Computing is disposed further down, because it
        // reads m_Computing.m_Snapshot.
        if (CGNComputing.s_UseSnapshot)
        {
            // The file name joins the serializer temp directory, "Snapshot", the owner's user
            // index and ".txt". For example, user index 2 produces "<tempdir>Snapshot2.txt".
            if (m_MyKeeper != null)
                File.WriteAllText(String.Format("{0}Snapshot{1}.txt", TALDELOR.CLHSSerializerBase.s_TempDataDir, m_MyKeeper.m_Owner.m_UserIndex), m_Computing.m_Snapshot.ToString());
        }

        DisposeScreenChange();

        if (TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value != null)
            TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value.ClearAllPlayers();

        if (m_Computing != null)
            m_Computing.Dispose();
        m_Computing = null;
        // m_MyKeeper is only dropped, not disposed. The keeper objects themselves are disposed
        // through m_FirstKeeper and m_LastKeeper below.
        m_MyKeeper = null;

        if (m_FirstKeeper != null)
            m_FirstKeeper.Dispose();
        m_FirstKeeper = null;
        if (m_LastKeeper != null)
            m_LastKeeper.Dispose();
        m_LastKeeper = null;

        if (m_BattleMusic != null)
            m_BattleMusic.Stop();
        m_BattleMusic = null;
        if (m_SuccessMusic != null)
            m_SuccessMusic.Stop();
        m_SuccessMusic = null;
        if (m_FailMusic != null)
            m_FailMusic.Stop();
        m_FailMusic = null;
        if (m_FanLoopSound != null)
            m_FanLoopSound.Stop();
        m_FanLoopSound = null;
        if (m_FanSound != null)
            m_FanSound.Stop();
        m_FanSound = null;

        m_GoalLight = m_KickerLight = null;
        // The light_dummy object is switched back on during teardown. It is optional, hence the
        // null check: SetupFromScene stores whatever GameObject.Find returns without testing it.
        if (m_LightDummies != null)
            m_LightDummies.SetActive(true);
        m_LightDummies = null;

        if (m_BallShadow != null)
            m_BallShadow.Dispose();
        m_BallShadow = null;

        // Scoreboard
        if (m_ScoreTextPanel != null)
            m_ScoreTextPanel.m_GameObject.SetActive(false);
        m_ScoreTextPanel = null;

        if (m_GameGoldMsgPanel != null)
            m_GameGoldMsgPanel.m_GameObject.SetActive(false);
        m_GameGoldMsgPanel = null;

        DisposeInGameUIStageDatas();
        DisposeOutGameUIStageDatas();

        m_UICamera = null;
        m_UIRoot = null;
        // The owner's sound manager is cleared after each sound this class holds has been stopped
        // individually above.
        m_Owner.m_SoundManager.Clear();

        // 3D objects
        m_GoalPost = null;

        if (m_BallPowerupEffect != null)
            m_BallPowerupEffect.Stop();
        m_BallPowerupEffect = null;
        if (m_BallAccuracyEffect != null)
            m_BallAccuracyEffect.Stop();
        m_BallAccuracyEffect = null;
        m_BallParticleEmitter = null;
        // The ball is reset, not destroyed, because SetupFromScene may reuse an existing m_Ball
        // and only creates one when the field is null.
        if (m_Ball != null)
            m_Ball.Reset();
        m_Ball = null;

        m_CrowdControl.Dispose();

        m_Addon.Dispose();

        // Clearing the singleton last keeps s_Singleton pointing at this instance while every step
        // above runs.
        s_Singleton.Reset();
    }

    /// <summary>
    /// Stops the shared screen-change sprite instance if one exists and hides the screen-change
    /// panel. Both steps are null-checked, so this can run before setup or more than once.
    /// </summary>
    public void DisposeScreenChange()
    {
        if (CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value != null)
            CLHSSpriteComponentTypeScreenChange.CInstance.s_Singleton.m_Value.Stop();
        if (m_ScreenChangePanel != null)
            m_ScreenChangePanel.m_GameObject.SetActive(false);
    }

    public CGNStageClient(CGNBattleModeFramework framework, CGNStageBase.EGameType gametype)
        : base(gametype)
    {
        // The singleton is registered before any other member is set.
        s_Singleton.Set(this);

        m_Owner = framework;

        CGNSaveData aData = CGNGame.s_Singleton.m_Value.m_SaveData;
        // Tutorials are enabled only for users whose ID does not map to the dummy-bot platform and
        // whose saved level is below 10. For example, a level 9 regular user gets true, while a
        // level 10 user or any dummy bot gets false. The flag is static, so it carries over to
        // later code that reads it.
        s_TutorialEnabled = TALDELOR.CLHSCommonDatum.GetPlatformFromUserID(aData.m_UserID) != CLHSCommonDatum.EPlatform.PF_DUMMYBOT && aData.m_Level < 10;

        // Only constructed here; its Init call happens in SetupFromScene and its Dispose in
        // Dispose.
        m_CrowdControl = new CGNCrowdControl();
    }

    /// <summary>
    /// Binds scene objects and loads stage resources. It throws CLHSThrowCommon when the UI camera,
    /// UI root, ball template, goal post, goal light or kicker light is missing; otherwise it
    /// returns true. Existing m_Computing and m_Ball objects are kept rather than recreated.
    /// </summary>
    public bool SetupFromScene(bool saveloaded)
    {
        m_UICamera = GameObject.Find("UICamera");
        if (m_UICamera == null)
            throw new CLHSThrowCommon("UICamera is not found");

        m_UIRoot = GameObject.Find("UI Root");
        if (m_UIRoot == null)
            throw new CLHSThrowCommon("UIRoot is not found");

        if (m_Computing == null)
            m_Computing = new CGNComputing();

        CLHS3DObjectTemplate aTemplate = CLHS3DObjectTemplate.GetOrLoadObject("MESH/ball");
        if (aTemplate == null)
            throw new CLHSThrowCommon("No ball");

        m_ScoreTextPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_UIRoot, "ScoreTextPanel");
        // Replaces the fonts of all GUI text under the score panel with the current GUI font,
        // using the scene's UICamera component.
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_ScoreTextPanel.m_GameObject, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        if (m_Ball == null)
            m_Ball = m_Owner.m_3DObjectManager.Create3DObject();
        // The template must be applied before the position, scale and particle emitter are read
        // from m_Ball.m_Resource below.
        m_Ball.SetTemplate(aTemplate);
        m_Ball.m_Resource.m_GameObject.transform.localPosition = CGNComputing.s_BallStartPosition;
        m_BallScale = m_Ball.m_Resource.m_GameObject.transform.localScale;
        m_BallParticleEmitter = m_Ball.m_Resource.m_GameObject.GetComponentInChildren<ParticleEmitter>();
        if (m_BallParticleEmitter != null)
        {
            // The ball's particle emitter, if the template has one, starts with emission switched
            // off.
            m_BallParticleEmitter.emit = false;
        }
        // This call depends on m_Ball already having its template, because both effects are
        // parented to the ball's resource transform.
        InitBallEffects();

        m_GoalPost = GameObject.Find("goalpost");
        if (m_GoalPost == null)
            throw new CLHSThrowCommon("No goalpost");
        // May be null if the goal post has no Animator; only the goal post object itself is
        // required.
        m_GoalPostAnimator = m_GoalPost.GetComponent<Animator>();

        GameObject aLightObj = GameObject.Find("GoalLight");
        if (aLightObj == null)
            throw new CLHSThrowCommon("No GoalLight");
        m_GoalLight = aLightObj.light;
        aLightObj = GameObject.Find("KickerLight");
        if (aLightObj == null)
            throw new CLHSThrowCommon("No KickerLight");
        m_KickerLight = aLightObj.light;
        m_LightDummies = GameObject.Find("light_dummy");

        InitInGameUI();
        InitOutGameUI();

        m_BallShadow = new CGNBallShadow();
        // The shadow scale is four ball radii, which is twice the ball's diameter.
        m_BallShadow.SetScale(CGNComputing.s_BallRadius * 4);

        // Copies the goal rect field by field into m_KickRect. m_DefenceRect then takes this
        // unwidened value before the widening on the next lines.
        m_KickRect.Set(CGNComputing.s_GoalRect.x, CGNComputing.s_GoalRect.y, CGNComputing.s_GoalRect.width, CGNComputing.s_GoalRect.height);
        m_DefenceRect = m_KickRect;
        m_KickRect.x--;
        m_KickRect.width += 2;
        m_KickRect.height += 1;

        m_CrowdControl.Init();

        // These calls only load resources; their return values are discarded. The ball_bounce
        // sound is requested twice.
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/ball_net");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/ball_bounce");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/ball_bar_hit");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/keeper_catch");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/keeper_punching");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/ball_bounce");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/coin");
        CLHSSoundObjectTemplate.GetOrLoadObject("sound/game/ball/kicker_kick");

        CLHSSpriteTemplate.GetOrLoadSpriteTemplate("Kick");
        CLHSSpriteTemplate.GetOrLoadSpriteTemplate("BallCatch");
        CLHSSpriteTemplate.GetOrLoadSpriteTemplate("BallCollision");
        CLHSSpriteTemplate.GetOrLoadSpriteTemplate("GoalNetHit");

        return true;
    }
    /// <summary>
    /// Creates the power-up and accuracy effects, attaches each to the ball's transform with scale
    /// 2, then starts and immediately pauses them. They therefore exist and follow the ball but
    /// stay frozen until resumed elsewhere. The casts throw if the named effects are not of the
    /// mesh and particle instance types respectively.
    /// </summary>
    public void InitBallEffects()
    {
        m_BallPowerupEffect = CLHSEffectBase.CreateEffect("BallPowerUp", m_Owner.m_EffectManager);
        m_BallPowerupEffect.m_ParentTransform = m_Ball.m_Resource.m_GameObject.transform;
        ((CLHSMeshEffectType.CInstance)m_BallPowerupEffect).m_Scale = 2f;
        m_BallPowerupEffect.Start();
        m_BallPowerupEffect.Pause();

        m_BallAccuracyEffect = CLHSEffectBase.CreateEffect("BallAccuracy", m_Owner.m_EffectManager);
        m_BallAccuracyEffect.m_ParentTransform = m_Ball.m_Resource.m_GameObject.transform;
        ((CLHSParticleEffectType.CInstance)m_BallAccuracyEffect).m_Scale = 2f;
        m_BallAccuracyEffect.Start();
        m_BallAccuracyEffect.Pause();
    }

    /// <summary>
    /// Resets per-match state and must run after SetupFromScene, since it moves m_Ball and relies
    /// on the UI built there. The status becomes team setting with its timer at 0, the result and
    /// boss-packet flags are cleared, both kick teams are nulled, and the ball returns to its start
    /// position before the camera is initialised. The addon is started last.
    /// </summary>
    public virtual void Start(bool saveloaded)
    {
        m_Owner.m_MainCamera.enabled = true;

        HideSettingUIs();

        m_Status = CGNStageBase.EStatus.STATUS_TEAMSETTING;
        m_StatusTime = 0;

        InitCommon();

        TALDELOR.CLHSSoundObject.PlaySound(ref m_BattleMusic, m_Owner.m_SoundManager, "sound/bgm/bgm_playing_loop", CGNSaveData.s_MusicVolume, true, true);
        // The crowd loop plays at 70% of the music volume. For example, a music volume of 1.0
        // gives 0.7.
        TALDELOR.CLHSSoundObject.PlaySound(ref m_FanLoopSound, m_Owner.m_SoundManager, "sound/game/fan_standard_reaction_loop", CGNSaveData.s_MusicVolume * 0.7f, true, true);

        m_NextInfo.m_CurrentRound = 0;
        m_NextInfo.m_InRoundIndex = -1;

        m_FirstKickTeam = m_LastKickTeam = null;
        m_Ball.m_Resource.m_GameObject.transform.localPosition = CGNComputing.s_BallStartPosition;

        InitCamera();

        m_GameResultProcessed = false;

        m_BossPlayPacketSent = false;

        m_Addon.Start();
    }

    /// <summary>
    /// Applies the full rotation to the main camera, but only the yaw to the UI root, the UI camera
    /// and the sprite UI master. For example, a rotation with pitch 20 and yaw 30 gives the UI
    /// objects (0, 30, 0). The UI root and UI camera are written only when their rotation differs;
    /// the sprite mesh camera is then pointed at the UI camera.
    /// </summary>
    public void SetCameraRotation(Quaternion rotation)
    {
        m_Owner.m_MainCamera.transform.localRotation = rotation;
        rotation = Quaternion.Euler(0, rotation.eulerAngles.y, 0);

        if (m_UIRoot.transform.localRotation != rotation)
            m_UIRoot.transform.localRotation = rotation;
        if (m_UICamera.transform.localRotation != rotation)
            m_UICamera.transform.localRotation = rotation;

        m_SpriteUIMasterObject.transform.localRotation = rotation;
        CLHSSpriteMesh.SetCamera(m_UICamera.camera);
    }

    private float GetMaxPushTime()
    {
        // This compares against CGNComputing.m_CurrentKicker, so m_Computing must be non-null when
        // it is called.
        return m_MyKeeper == m_Computing.m_CurrentKicker ? c_MaxPushTime : c_MaxPushTime * 0.5f;
    }

    /// <summary>
    /// Converts a screen position into a point on the z = 0 plane and clamps it into the kick area
    /// (when the local keeper is kicking) or the defence area (otherwise). It returns false when
    /// the point lies beyond an edge by more than threshold. On a false return, worldPos has
    /// already been partly projected or clamped, so callers should not use it.
    /// </summary>
    private bool GetScreenWorldPos(out Vector3 worldPos, Vector2 pos, float threshold)
    {
        Vector3 aCameraPos = m_Owner.m_MainCamera.transform.localPosition;
        Vector3 aTempPos = pos;
        // Uses the camera's distance from the origin along z as the depth, which puts the
        // unprojected point on z = 0 when the camera looks straight down +z.
        aTempPos.z = Math.Abs(aCameraPos.z);
        worldPos = m_Owner.m_MainCamera.ScreenToWorldPoint(aTempPos);
        Rect aArea = m_Computing.m_CurrentKicker == m_MyKeeper ? m_KickRect : m_DefenceRect;

        // If the camera is rotated, the point at that depth is off the plane. The ray from the
        // camera through it is then intersected with z = 0 instead.
        if (Math.Abs(aCameraPos.z - worldPos.z) > 0.001f)
        {
            // Ratio example: with the camera at (0, 1, -17) and the point at (2, 1, -1), the ratio
            // is 17 / 16. That gives x = 2.125, y = 1 and z = 0.
            float aRatio = -aCameraPos.z / (worldPos.z - aCameraPos.z);
            float aCalcedX = aRatio * (worldPos.x - aCameraPos.x) + aCameraPos.x;
            float aCalcedY = aRatio * (worldPos.y - aCameraPos.y) + aCameraPos.y;

            worldPos.x = aCalcedX;
            worldPos.y = aCalcedY;
            worldPos.z = 0;
        }

        // Each side is checked separately and clamped within tolerance. With an area running from
        // x -4 to 4 and a threshold of 0.5, an x of -4.3 becomes -4 and the check continues, while
        // an x of -4.6 returns false. Both the x and y edges use the same threshold.
        if (worldPos.x < aArea.x)
        {
            if (aArea.x - worldPos.x > threshold)
                return false;
            worldPos.x = aArea.x;
        }
        if (worldPos.x > aArea.xMax)
        {
            if (worldPos.x - aArea.xMax > threshold)
                return false;
            worldPos.x = aArea.xMax;
        }
        if (worldPos.y < aArea.y)
        {
            float aTopThreshold = threshold;
            if (aArea.y - worldPos.y > aTopThreshold)
                return false;
            worldPos.y = aArea.y;
        }
        if (worldPos.y > aArea.yMax)
        {
            if (worldPos.y - aArea.yMax > threshold)
                return false;
            worldPos.y = aArea.yMax;
        }
        return true;
    }

    // UI Datas

    private int[] _aCoachWidths = { 111, 130, 156 };

    //TotalResult
    private static float s_TotalResultDelayTime = 6f;
    public GameObject m_TotalResultPanel;
    /// <summary>
    /// The timer starts at -1 rather than 0 until it is set elsewhere.
    /// </summary>
    public float m_TotalResultTime = -1;
    private bool m_ToughTotalResultMode;

    private CLHSUIComponent<UILabel> m_ResultTitleLabel;
    private CScoreView m_TotalEXP = new CScoreView();
    private CScoreView m_TouchGoalGold = new CScoreView();
    private CScoreView m_KeeperGrapGold = new CScoreView();
    private CScoreView m_WinBonusGold = new CScoreView();
    private CScoreView m_GameGoldView = new CScoreView();
    private CScoreView m_TotalGold = new CScoreView();
    private CScoreView m_RankPoint = new CScoreView();
    private CLHSUIComponent<UIPanel> m_LevelUpPanel;
    private CLHSUIComponent<UIPanel> m_AchievementPanel;
    private CLHSUIComponent<UILabel> m_AchievementNameLabel;
    private CLHSUIComponent<UILabel> m_ResultLevelLabel;
    private CLHSUIComponent<UISprite> m_ResultEXPBar;
    private CLHSUIComponent<UISprite> m_ResultTitleSprite;
    public CLHSUIComponent<UIButton> m_QuitButton;

    private CLHSSoundObject m_CountUpSound1;
    private CLHSSoundObject m_CountUpSound2;
    private CLHS3DObject m_MedalStage1;
    private CLHS3DObject m_MedalStage2;

    private int m_FirstTotalResultParam;
    private int m_LastTotalResultParam;

    // Ridicule

    public CLHSUIComponent<UIPanel> m_RidiculeShowPanel;
    private GameObject m_RidiculeShowSubGroup;
    private CLHSNGUIPortrait m_RidiculePortrait;
    private CLHSUIComponent<UILabel> m_RidiculeNicknameLabel;
    private CLHSUIComponent<UILabel> m_RidiculeMessageLabel;
    private CGNTeam m_RidiculeSenderTeam;

    //EXP Anim
    private int m_UpdateCount;
    private int m_OldEXP;
    private int m_NewEXP;
    private int m_CurrentEXP;
    /// <summary>
    /// Like m_TotalResultTime, this timer starts at -1.
    /// </summary>
    private float m_EXPTime = -1f;

    // Rematch

    private CLHSUIComponent<UIPanel> m_RematchPanel;
    public CLHSUIComponent<UIButton> m_RematchButton;
    private GameObject m_RematchRequestGroup;
    public CLHSUIComponent<UISprite> m_RematchGoldSprite;
    public CLHSUIComponent<UILabel> m_RematchRequestLabel;
    public CLHSUIComponent<UILabel> m_RematchCountLabel;
    public CLHSUIComponent<UILabel> m_RematchGoldLabel;
    private int m_RematchEmblem;
    private int m_RematchGold;
    private bool m_RematchDisabledByLogic;
    private CLHSUIComponent<UIPanel> m_EmblemBonusPanel;
    private CLHSUIComponent<UILabel> m_EmblemBonusLabel;
    private CLHSUIComponent<UIButton> m_RidiculeComplaintButton;
    public GameObject m_RematchingPanel;

    public GameObject m_WaitingPanel;
    private CWaitingChar m_MyWaitingChar = new CWaitingChar();
    private CWaitingChar m_EnemyWaitingChar = new CWaitingChar();
    private CLHSUIComponent<UIButton> m_WaitingCancelButton;
    private CLHSUIComponent<UISprite> m_NumPlayersBG;
    private CLHSUIComponent<UILabel> m_NumPlayersLabel;
    private CLHSUIComponent<UISprite> m_WaitingVSSprite;
    private CLHSUIComponent<UIPanel> m_WaitingMessagePanel;

    private Vector2 m_WaitingVSSpriteSize;

    private bool m_WaitingSoundPlayed = false;

    private CLHSUIComponent<UIPanel> m_SpecialMatchPanel;
    private CLHSUIComponent<UILabel> m_SpecialMatchRewardLabel;
    private CLHSUIComponent<UILabel> m_SpecialMatchNameLabel;
    private CLHSUIComponent<UISprite> m_SpecialMatchPortraitSprite;
    private CLHSUIComponent<UITexture> m_SpecialMatchPortraitTexture;
    private CLHSNGUIPortrait m_SpecialMatchPortrait;

    private bool m_RidiculeReceived;
    private bool m_RidiculeReady;
    private CGNAchievementBase m_NewAchievement;


    private CLHSSoundObject m_WinMusic;
    private CLHSSoundObject m_LoseMusic;
    private CLHSSoundObject m_DrawMusic;
    private CLHSUIComponent<UIPanel> m_GameGoldMsgPanel;
    private CLHSUIComponent<UILabel> m_GameGoldMsgLabel;
    private float m_GameGoldMsgTime;

    private string m_BackupedMasterServerIP;
    private string m_BackupedGameServerIPPort;
    private string m_BackupedRoomName;

    public bool m_LastReplaying;
    private int m_LastReplayCameraMode;
    private float m_LastReplayTime;

    public bool m_IsAbandoning;

    public bool m_NextMatchFullPower;

    /// <summary>
    /// Initialised to false by default, like the other bool fields here that have no initialiser.
    /// </summary>
    private bool m_InPurchase;
}
