/*
 * Represents one side of a networked penalty-kick match: its look, stats, keeper and per-round
 * control state. SetupWithSaveData or SetupMob fills the part templates, the texture choices and
 * CGNTeamStat. InitKeeper then builds or resets the keeper. Update runs each frame and drives the
 * EStatus machine: intro, kick setup or waiting, kick scene, compute, result. At each step it
 * calls into the CGNStageClient singleton, and it also runs the rematch countdown after the match.
 * ScreenPushed and ScreenUped set the kick target and power or the defence target, while the round
 * events move the status from outside.
 */
using UnityEngine;

using TALDELOR;

public class CGNTeam : CLHSNetworkPlayerBase
{
  /// <summary>
  /// Indexed by portrait code minus one in SetupPortraitSprite, so it must be assigned before that
  /// method runs, because its Length is read there.
  /// </summary>
  static public StrPortraitInfo[] s_aPortraitInfos;
  static public string[] s_aBadNicknames;
  static public string[] s_BadRidicules;

  public string m_MobTemplateName = null;
  public int m_MobBonusPower;
  public int m_MobBonusAgility;

  public bool m_NoCostume;
  public CGNSaveData.ESex m_Sex;
  public int m_BackNumber;
  public string m_Nickname;
  public string m_NickFont;
  public int m_PortraitCode;
  public string m_PortraitURL;
  public int m_NumWin;
  public int m_NumLose;

  public CGNBodyInfoTemplate  m_BodyTemplate;
  public CGNHeadInfoTemplate  m_HeadTemplate;
  public CGNHairInfoTemplate  m_HairTemplate;
  public CGNGlovesInfoTemplate  m_GlovesTemplate;
  public CGNShoesInfoTemplate  m_ShoesTemplate;

  /// <summary>
  /// Per-part arrays are sized by the part count and are filled by SetupWithSaveData, except that
  /// SetupMob clears only the texture filenames.
  /// </summary>
  public int[]  m_aPartTextureVariations = new int[(int)CGNSaveData.EPart.EPART_COUNT];
  public CLHSIndexedString[] m_aPartTextureFilename    = new CLHSIndexedString[(int)CGNSaveData.EPart.EPART_COUNT];
  /// <summary>
  /// Scratch list of template names for each part. GetPartTemplateName fills it, and the first name
  /// found for a slot wins.
  /// </summary>
  private string[]           _aPartTemplateNames      = new string[(int)CGNSaveData.EPart.EPART_COUNT];
  

  public CGNTeamStat      m_Stat;
  public CGNKeeper        m_Keeper;
  private CGNKeeperAI     m_AI;
  public string           m_RidiculeMessage;

  /// <summary>
  /// Staged data; it only reaches m_Stat when ApplyTempBuffAndUsedItemData is called.
  /// </summary>
  public int[]            m_TempBuffData;
  public int[]            m_TempUsedItems;

  public enum EStatus
  {
    STATUS_NONE = 0,
    STATUS_INTROKICK,
    STATUS_INTRODEFENCE,
    STATUS_SETUPKICK,
    STATUS_WAITKICK,
    STATUS_KICKSTANDBY,
    STATUS_BEFORE_KICKSCENE,
    STATUS_KICKSCENE,
    STATUS_COMPUTE,
    STATUS_RESULTWAITING,
    STATUS_DEFENCEWAITING,
    STATUS_RESULSENT,
    STATUS_RESULT
  };

  public EStatus          m_Status;
  /// <summary>
  /// Seconds spent in the current status, reset on most transitions. STATUS_RESULTWAITING sets it
  /// to -1 so that counting stops after the result is sent.
  /// </summary>
  public float            m_StatusTime;
  /// <summary>
  /// When true, this instance itself calls KickStart and KeeperReady and sends the compute result
  /// at once. When false, the result waits in STATUS_RESULTWAITING and a missed kick setup is
  /// filled in with a random target.
  /// </summary>
  public bool             m_ControlEnabled;
  private bool            m_RidiculeSent;
  /// <summary>
  /// Makes IsDefenceSettable refuse further input. DefenceReceived, DefenceIgnored, RoundIsEnded
  /// and InitControl clear it.
  /// </summary>
  public bool             m_DefencePacketSent;
  /// <summary>
  /// Stored by ComputeIsEnded so it can be sent later, from STATUS_RESULTWAITING in Update or from
  /// DefenceIgnored.
  /// </summary>
  private CGNComputing.EStatus  m_ComputeResult;
  public Vector3          m_DefenceTarget = Vector3.zero;

  public bool             m_RematchReceived;
  public bool             m_RematchSent;
  /// <summary>
  /// Counts down in Update after a rematch is received. For an AI team the rematch is sent once it
  /// falls to m_RematchAcceptTime.
  /// </summary>
  public float            m_RematchTimer;
  private float           m_RematchAcceptTime;

  public StrTALDELORFixedVector2         m_KickTarget = StrTALDELORFixedVector2.zero;
  public StrTALDELORFixedPoint           m_KickPower = StrTALDELORFixedPoint.s_Zero;
  public StrTALDELORFixedPoint           m_VisibleKickRange = StrTALDELORFixedPoint.s_Zero;

  public struct StrPortraitInfo
  {
    public string m_SpriteName;
  }

  /*! Constructor*/
  //*******************************************************
  public CGNTeam(long userindex, CGNStageBase stage) : base(userindex)
  {
    // The stage is stored before InitControl, so the status fields start clean for the new stage.
    m_Stage = stage;
    InitControl();
  }

  static public void SetupPortraitSprite(UISprite sprite, int portraitcode, string portraiturl)
  {
    // Codes 1 through Length map to s_aPortraitInfos[code - 1], so code 3 uses index 2. A negative
    // code uses the URL string directly as the sprite name, which mobs rely on by setting -1. Zero
    // or a code past the table falls back to a fixed sprite.
    if (portraitcode <= 0 || portraitcode > s_aPortraitInfos.Length)
    {
      if (portraitcode < 0)
      {
        sprite.spriteName = portraiturl;
      }
      else
      {
        sprite.spriteName = "BG_inside_01";
      }
    }
    else
    {
      sprite.spriteName = s_aPortraitInfos[portraitcode - 1].m_SpriteName;
    }
  }

  public CGNStageBase m_Stage { get; private set; }

  /*! Part Template Name */
  //*******************************************************
  private void GetPartTemplateName(int itemindex)
  {
    CGNShopItemManager shopitemmanager = CGNShopItemManager.s_Singleton.m_Value;

    // Item index 0 marks an empty slot, so it adds no template names.
    if (itemindex == 0) return;

    CGNShopItem shopitem = shopitemmanager.GetShopItem(itemindex);
    if (shopitem == null)
    {
      CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Shopitem {0} is not found.", itemindex);
      return;
    }

    // A slot is only filled while it is still empty. If an earlier slot's item already names a
    // head template, a later head item cannot replace it.
    for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
    {
      if (!string.IsNullOrEmpty(shopitem.m_aPartTemplateNames[i]) &&
        string.IsNullOrEmpty(_aPartTemplateNames[i]))
      {
        _aPartTemplateNames[i] = shopitem.m_aPartTemplateNames[i];
      }
    }
  }

  /*! Start with savedata */
  //*******************************************************
  public void SetupWithSaveData(CGNSaveData savedata)
  {
    CGNShopItemManager shopitemmanager = CGNShopItemManager.s_Singleton.m_Value;
    // The shop item manager is checked up front because the texture loop below reads shop items
    // for every part.
    if (shopitemmanager == null) throw new CLHSThrowCommon("Shop Item Manager is null.");

    m_Sex = savedata.m_Sex;
    m_BackNumber = savedata.m_BackNumber;
    m_Nickname = savedata.m_NickName;
    m_NickFont = savedata.m_NickFont;
    m_PortraitCode = savedata.m_PortraitCode;
    m_PortraitURL = savedata.m_PortraitURL;

    CGNSaveData.CStanding standing;
    // With a client stage the standing for its game type is used; without one, m_Standing0 is
    // used.
    CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
    if (stageclient == null)
    {
      standing = savedata.m_Standing0;
    }
    else
    {
      standing = savedata.GetStanding(stageclient.m_GameType);
    }
    m_NumWin  = (int)standing.m_NumWin;
    // Abandoned matches count as losses, so 3 losses and 2 abandons show as 5.
    m_NumLose  = (int)standing.m_NumLose + (int)standing.m_NumAbandon;

    // The names are cleared first so that the first-wins rule in GetPartTemplateName does not keep
    // names from an earlier setup.
    for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
      _aPartTemplateNames[i] = null;

    for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
      GetPartTemplateName(savedata.m_aPartItemIndices[i]);

    // Slots that no equipped item named fall back to the "Default" template.
    for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
      if (string.IsNullOrEmpty(_aPartTemplateNames[i])) _aPartTemplateNames[i] = "Default";

    // Each load failure throws CLHSThrowCommon at once, so the templates after the failing one are
    // left as they were.
    m_BodyTemplate = CGNBodyInfoTemplate.GetOrLoadBodyInfoTemplate(_aPartTemplateNames[(int)CGNSaveData.EPart.EPART_BODY]);
    if (m_BodyTemplate == null) throw new CLHSThrowCommon("Body Template " + _aPartTemplateNames[(int)CGNSaveData.EPart.EPART_BODY] + " load failed.");
    
    m_HeadTemplate = CGNHeadInfoTemplate.GetOrLoadHeadInfoTemplate(_aPartTemplateNames[(int)CGNSaveData.EPart.EPART_HEAD]);
    if (m_HeadTemplate == null) throw new CLHSThrowCommon("Head Template " + _aPartTemplateNames[(int)CGNSaveData.EPart.EPART_HEAD] + " load failed.");

    m_HairTemplate = CGNHairInfoTemplate.GetOrLoadHairInfoTemplate(_aPartTemplateNames[(int)CGNSaveData.EPart.EPART_HAIR]);
    if (m_HairTemplate == null) throw new CLHSThrowCommon("Hair Template " + _aPartTemplateNames[(int)CGNSaveData.EPart.EPART_HAIR] + " load failed.");

    m_GlovesTemplate = CGNGlovesInfoTemplate.GetOrLoadGlovesInfoTemplate(_aPartTemplateNames[(int)CGNSaveData.EPart.EPART_GLOVES]);
    if (m_GlovesTemplate == null) throw new CLHSThrowCommon("Gloves Template " + _aPartTemplateNames[(int)CGNSaveData.EPart.EPART_GLOVES] + " load failed.");

    m_ShoesTemplate = CGNShoesInfoTemplate.GetOrLoadShoesInfoTemplate(_aPartTemplateNames[(int)CGNSaveData.EPart.EPART_SHOES]);
    if (m_ShoesTemplate == null) throw new CLHSThrowCommon("Shoes Template " + _aPartTemplateNames[(int)CGNSaveData.EPart.EPART_SHOES] + " load failed.");
    
    // Texture choice per part. With no shop item there is no texture and the variation is 0. Head
    // item index 1 gets no texture but keeps its saved variation. An item with a variation list
    // gets the saved entry, or entry 0 when the index is out of range. Any other item gets no
    // texture.
    for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
    {
      CGNShopItem shopitem = shopitemmanager.GetShopItem(savedata.m_aPartItemIndices[i]);
      if (shopitem == null)
      {
        m_aPartTextureFilename[i] = CLHSIndexedString.s_NullString;
        m_aPartTextureVariations[i] = 0;
      }
      else if ((CGNSaveData.EPart)i == CGNSaveData.EPart.EPART_HEAD &&
               savedata.m_aPartItemIndices[i] == 1)
      {
        m_aPartTextureFilename[i] = CLHSIndexedString.s_NullString;
        m_aPartTextureVariations[i] = savedata.m_aPartItemVariations[i];
      }
      else if (shopitem.m_aaPartTextureVariations[i] != null &&
               shopitem.m_aaPartTextureVariations[i].Count > 0)
      {
        int variation = (int)savedata.m_aPartItemVariations[(int)i];
        // With 3 variations and a saved value of 5, entry 0 is used. The stored variation is still
        // the saved 5.
        if (variation < 0 || variation >= shopitem.m_aaPartTextureVariations[i].Count)
          m_aPartTextureFilename[i] = (CLHSIndexedString)shopitem.m_aaPartTextureVariations[i][0];
        else
          m_aPartTextureFilename[i] = (CLHSIndexedString)shopitem.m_aaPartTextureVariations[i][variation];

        m_aPartTextureVariations[i] = variation;
      }
      else
      {
        m_aPartTextureFilename[i] = CLHSIndexedString.s_NullString;
        m_aPartTextureVariations[i] = 0;
      }
    }

    // An existing m_Stat is reused. The stage must be set on the buff manager before Setup.
    if (m_Stat == null) m_Stat = new CGNTeamStat();
    m_Stat.m_BuffManager.SetStage(m_Stage);
    // Player setup passes zero bonus power and agility and the saved fatigue. SetupMob instead
    // passes its bonuses and zero fatigue.
    m_Stat.Setup((int)savedata.m_Level,
                 (int)savedata.m_PowerLevel,
                 (int)savedata.m_AgilityLevel,
                 savedata.m_aPartItemIndices,
                 savedata,
                 0,
                 0,
                 (int)savedata.m_Fatigue,
                savedata.m_FixedPaySubscribed);

    m_Stat.m_EXPBoostCounter = (int)savedata.m_EXPBoostCounter;
    m_Stat.m_EXPBoostValue   = (int)savedata.m_EXPBoostValue;
    m_Stat.m_RankBoostCounter = (int)savedata.m_RankBoostCounter;
    m_Stat.m_RankBoostValue   = (int)savedata.m_RankBoostValue;

    m_RidiculeMessage = savedata.m_CustomRidiculeMessage;
    if (string.IsNullOrEmpty(m_RidiculeMessage))
      m_RidiculeMessage = CLHSOutStringManager.s_Singleton.GetOutString("defaultridicule");

    // Control starts disabled here. SetupMob turns it on again after calling this method.
    m_ControlEnabled = false;
  }


  /*! Mob/Boss */
  //*******************************************************
  public void SetupMob(string mobtemplname, CGNSaveData savedata, int ailevel, int bonuspower, int bonusagility)
  {
    // An empty key keeps whatever ridicule message the save data setup gave.
    string ridiculekey = string.Empty;

    m_MobTemplateName = mobtemplname;
    m_MobBonusPower = bonuspower;
    m_MobBonusAgility = bonusagility;

    // "Random" uses the save data look unchanged. "Coach" also uses the save data, but treats the
    // saved nickname as a localization key and shows a boss portrait.
    if (mobtemplname == "Random")
    {
      SetupWithSaveData(savedata);
    }
    else if (mobtemplname == "Coach")
    {
      SetupWithSaveData(savedata);
      m_Nickname = CLHSOutStringManager.s_Singleton.GetOutString(savedata.m_NickName);
      ridiculekey = "ridicule_boss1";

      // A negative portrait code makes SetupPortraitSprite use the URL field as the sprite name.
      m_PortraitCode = -1;
      m_PortraitURL = "pic_boss_03";
    }
    else
    {
      // Any other name loads a mob template. Its nickname key, portrait and part templates replace
      // the look, and the mob is shown without a costume.
      CGNMobTemplate templ = CGNMobTemplate.GetOrLoadMobTemplate(mobtemplname);
      if (templ == null) throw new CLHSThrowCommon(string.Format("Mob {0} load failed.", mobtemplname));

      m_BackNumber = 0;
      m_Nickname = CLHSOutStringManager.s_Singleton.GetOutString(templ.m_NickName);
      m_PortraitCode = -1;
      m_PortraitURL = templ.m_PortraitName;
      m_NoCostume = true;

      m_BodyTemplate = CGNBodyInfoTemplate.GetOrLoadBodyInfoTemplate(templ.m_BodyTemplateName);
      if (m_BodyTemplate == null) throw new CLHSThrowCommon("Body Template " + templ.m_BodyTemplateName + " load failed.");

      m_HeadTemplate = CGNHeadInfoTemplate.GetOrLoadHeadInfoTemplate(templ.m_HeadTemplateName);
      if (m_HeadTemplate == null) throw new CLHSThrowCommon("Head Template " + templ.m_HeadTemplateName + " load failed.");

      m_HairTemplate = CGNHairInfoTemplate.GetOrLoadHairInfoTemplate(templ.m_HairTemplateName);
      if (m_HairTemplate == null) throw new CLHSThrowCommon("Hair Template " + templ.m_HairTemplateName + " load failed.");

      m_GlovesTemplate = CGNGlovesInfoTemplate.GetOrLoadGlovesInfoTemplate(templ.m_GlovesTemplateName);
      if (m_GlovesTemplate == null) throw new CLHSThrowCommon("Gloves Template " + templ.m_GlovesTemplateName + " load failed.");

      m_ShoesTemplate = CGNShoesInfoTemplate.GetOrLoadShoesInfoTemplate(templ.m_ShoesTemplateName);
      if (m_ShoesTemplate == null) throw new CLHSThrowCommon("Shoes Template " + templ.m_ShoesTemplateName + " load failed.");

      // Only the texture filenames are cleared. The texture variations keep their earlier values.
      for (int i = 0; i < m_aPartTextureFilename.Length; ++i)
      {
        m_aPartTextureFilename[i] = CLHSIndexedString.s_NullString;
      }

      // A fresh stat is always built for a template mob. It gets null part items, the bonus power
      // and agility, and zero fatigue.
      m_Stat = new CGNTeamStat();
      m_Stat.m_BuffManager.SetStage(m_Stage);
      m_Stat.Setup((int)savedata.m_Level, (int)savedata.m_PowerLevel, (int)savedata.m_AgilityLevel, null, savedata, bonuspower, bonusagility, 0, savedata.m_FixedPaySubscribed);
      // Within the template branch, a mob named "Boss" gets the third boss ridicule and every
      // other template mob gets the second.
      if(mobtemplname == "Boss")
      {
        ridiculekey = "ridicule_boss3";
      }
      else
      {
        ridiculekey = "ridicule_boss2";
      }
    }

    if (!string.IsNullOrEmpty(ridiculekey))
    {
      m_RidiculeMessage = CLHSOutStringManager.s_Singleton.GetOutString(ridiculekey);
    }
    
    // Every mob is controlled locally by the AI, which is allowed to use one-time items.
    m_ControlEnabled = true;

    AIOn(ailevel);
    m_AI.m_UseOnetimeItems = true;
  }

  /*! Init keeper */
  //*******************************************************
  public void InitKeeper(CGNComputing computing)
  {
    // The first call builds and initializes the keeper. Later calls reset scale, physics, pose and
    // animation on the same keeper, which needs m_Stat to be set.
    if (m_Keeper == null)
    {
      m_Keeper = new CGNKeeper(this, computing);
      m_Keeper.Init();
    }
    else
    {
      m_Keeper.SetScale(m_Stat.m_Data.m_KeeperScale);
      m_Keeper.InitPhysics();
      m_Keeper.InitPositionAndRotation();
      m_Keeper.InitAnimation();
    }
  }

  /*! Turn on AI */
  //*******************************************************
  public void AIOn(int ailevel)
  {
    // An existing AI is kept and only its difficulty changes.
    if (m_AI == null)
    {
      m_AI = new CGNKeeperAI(this);
    }

    m_AI.m_Difficulty = ailevel;
  }

  /*! Turn off AI */
  //*******************************************************
  public void AIOff()
  {
    if (m_AI != null)
    {
      // With m_AI null, Update treats this team as non-AI for ridicule, rematch and AI updates.
      m_AI = null;
    }
  }

  /*! Apply data in temporal arrays*/
  //*******************************************************
  public void ApplyTempBuffAndUsedItemData()
  {
    m_Stat.m_BuffManager.ImportFromIntArray(m_TempBuffData);
    // The used-item list is replaced as a whole; a null temp array leaves it empty.
    m_Stat.m_UsedItems.Clear();
    if (m_TempUsedItems != null)
    {
      for (int i = 0; i < m_TempUsedItems.Length; i++)
      {
        m_Stat.m_UsedItems.Add(m_TempUsedItems[i]);
      }
    }
  }

  /*! Is item usable now */
  //*******************************************************
  public bool IsItemUsable()
  {
    // Items are refused while the stage is computing or when item use is globally off.
    if (CGNStageClient.s_Singleton.m_Value.m_Status == CGNStageClient.EStatus.STATUS_COMPUTE) return false;
    if (CGNStageClient.s_NoItemUse) return false;

    // && binds tighter than ||. During kick setup, items are allowed only before the setup delay
    // ends; while waiting for the kick they are always allowed.
    return (m_Status == CGNTeam.EStatus.STATUS_SETUPKICK) && (m_StatusTime < CGNStageClient.s_SetupKickDelayTime) ||
             (m_Status == CGNTeam.EStatus.STATUS_WAITKICK);
  }

  /*! Destroyer */
  //*******************************************************
  public override void Dispose()
  {
    // The base is disposed first, then the keeper is disposed and the reference dropped.
    base.Dispose();

    if (m_Keeper != null)
    {
      m_Keeper.Dispose();
    }

    m_Keeper = null;
  }

  /*! Can defence set */
  //*******************************************************
  public bool IsDefenceSettable()
  {
    CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;

    // Defence can be set only once per round, only by the team whose keeper is defending, and only
    // in the listed statuses.
    if (m_DefencePacketSent) return false;
    if (stageclient.m_Computing.m_CurrentKeeper != m_Keeper) return false;

    if (m_Status != CGNTeam.EStatus.STATUS_BEFORE_KICKSCENE &&
        m_Status != CGNTeam.EStatus.STATUS_KICKSCENE &&
        m_Status != CGNTeam.EStatus.STATUS_WAITKICK &&
        m_Status != CGNTeam.EStatus.STATUS_COMPUTE) return false;

    // Once the keeper's defence has started, by hand or automatically, or during a replay, it is
    // too late to set a target.
    if (stageclient.m_Computing.m_CurrentKeeper.m_DefenceStartTime >= 0 ||
        stageclient.m_Computing.m_CurrentKeeper.m_AutoDefenceStarted) return false;

    if (stageclient.m_Replaying) return false;

    return true;
  }

  /*! Setup random kick */
  //*******************************************************
  public void SetupRandomKick(out float power, out Vector2 target)
  {
    // Random.value lies in [0,1], so the power is in that range. The target is uniform over the
    // goal rectangle.
    power = Random.value;
    target = Vector2.zero;

    target.x = (Random.value * (float)CGNComputing.s_GoalRect.width + (float)CGNComputing.s_GoalRect.x);
    target.y = (Random.value * (float)CGNComputing.s_GoalRect.height + (float)CGNComputing.s_GoalRect.y);
  }

  /*! Setup random keep */
  //*******************************************************
  public void SetupRandomDefence(out bool standby, out Vector2 target)
  {
    // Standby is chosen with 50% chance. The target is picked the same way as for a random kick.
    standby = (Random.value < 0.5f);
    target = Vector2.zero;

    target.x = (Random.value * (float)CGNComputing.s_GoalRect.width + (float)CGNComputing.s_GoalRect.x);
    target.y = (Random.value * (float)CGNComputing.s_GoalRect.height + (float)CGNComputing.s_GoalRect.y);
  }

  /*! Status & Time initialize */
  //*******************************************************
  public void InitControl()
  {
    m_Status = EStatus.STATUS_NONE;
    m_StatusTime = 0;
    m_DefencePacketSent = false;
    m_RidiculeSent = false;

    m_RematchReceived = m_RematchSent = false;
    // Random.value in [0,1] gives an AI rematch accept point between 5 and 10 seconds of the
    // timer.
    m_RematchAcceptTime = 10 - (Random.value * 5);
  }

  /*! Update a team (player or keeper) */
  //*******************************************************
  protected void UpdateSetupKick()
  {
    // A negative setup time turns off the whole kick-setup timer, including the whistle and the
    // automatic kick start.
    if (CGNStageClient.s_SetupTime < 0) return;

    float oldtime = m_StatusTime;
    m_StatusTime += CLHSTime.s_DeltaTime;

    // bad Hard Code
    CGNStageClient stageclient = (CGNStageClient)m_Stage;
    // The whistle plays once, on the frame the timer crosses the setup delay, and only for the
    // local keeper's team.
    if (stageclient.m_MyKeeper.m_Owner == this &&
       (oldtime <= CGNStageClient.s_SetupKickDelayTime && m_StatusTime > CGNStageClient.s_SetupKickDelayTime))
    {
      stageclient.PlayWhistleSound();
    }

    // For a controlled team the kick starts with the current target and power once the delay plus
    // setup time has passed. With a delay of 1 and a setup time of 10, that happens after 11 s.
    if (m_StatusTime - CGNStageClient.s_SetupKickDelayTime > CGNStageClient.s_SetupTime && m_ControlEnabled)
    {
      CGNStageClient.s_Singleton.m_Value.KickStart(this);
    }

    // Kick 고르기를 하지 못한 경우의 auto 셋업
    if (m_StatusTime - CGNStageClient.s_SetupKickDelayTime > CGNStageClient.s_SetupTime + 2 && !m_ControlEnabled)
    {
      Vector2 target;
      float power;
      // Only the random target is used; the random power is discarded.
      SetupRandomKick(out power, out target);
      m_KickTarget.SetData(target);

      CGNStageClient.s_Singleton.m_Value.KickStart(this);
    }
  }

  /*! Screen clicked event handler */
  //*******************************************************
  public void ScreenPushed(Vector3 worldpos)
  {
    // While setting up a kick, the touch moves the kick target. Otherwise, if defence can be set,
    // it moves the defence target on the arrow's plane.
    if (m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
    {
      m_KickTarget.SetData((Vector2)worldpos);
    }
    else if (IsDefenceSettable())
    {
      m_DefenceTarget = worldpos;
      m_DefenceTarget.z = CGNStageClient.s_DefenceSetupArrowStartPos.z;
    }
  }

  /*! Set Kick window */
  //*******************************************************
  public void SetPushTime(Vector2 screendvec, float pushtime)
  {
    // The swipe is measured in screen heights and its speed is clamped to [1.5, 7.5], then mapped
    // to [0,1]. A zero-length press means full power, and holding 1 s or longer gives -10. For
    // example, 0.9 heights over 0.2 s gives a speed of 4.5, so the strength is 0.5.
    screendvec /= CLHSCommonDatum.s_FullScreenRect.height;

    float pushstrength;
    if (pushtime <= 0)
    {
      pushstrength = 1;
    }
    else if (pushtime >= 1)
    {
      pushstrength = -10;
    }
    else
    {
      float speed = screendvec.magnitude / pushtime;

      float minspeed = 1.5f;
      float maxspeed = 7.5f;

      if (speed < minspeed) speed = minspeed;
      if (speed > maxspeed) speed = maxspeed;
      pushstrength = (speed - minspeed) / (maxspeed - minspeed);
    }

    m_KickPower.SetData(pushstrength);
    // The range shown to the player is derived from the keeper-stat kick radius and the power just
    // stored.
    m_VisibleKickRange.SetData(CGNStageBase.GetKickRangeWithPower((float)m_Stat.m_Data.m_KickRadius, (float)m_KickPower));
  }

  /*! Screen upped event handler */
  //*******************************************************
  public void ScreenUped(Vector3 worldpos, Vector2 screendvec, float pushtime)
  {
    CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
    // Release finalizes input: a kick gets its target and power and starts if controlled, and a
    // defence is committed only while the stage is computing.
    if (m_Status == CGNTeam.EStatus.STATUS_SETUPKICK)
    {
      m_KickTarget.SetData((Vector2)worldpos);
      SetPushTime(screendvec, pushtime);

      if (m_ControlEnabled) stageclient.KickStart(this);
    }
    else if (IsDefenceSettable())
    {
      if (stageclient.m_Status != CGNStageClient.EStatus.STATUS_COMPUTE) return;

      m_DefenceTarget = worldpos;
      m_DefenceTarget.z = CGNStageClient.s_DefenceSetupArrowStartPos.z;

      if (m_ControlEnabled) stageclient.KeeperReady(this);
    }
  }

  /*! Team (player and keeper) update */
  //*******************************************************
  public void Update()
  {
    if (m_Keeper == null) return;
    CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
    if (stageclient == null) return;

    // After the match, a winning AI team, or the local team when a dummy client exists, sends one
    // ridicule. The per-frame work then stops before the status machine runs.
    if (stageclient.m_Status == CGNStageClient.EStatus.STATUS_TOTALRESULT)
    {
      if (m_AI != null || (m_Keeper == stageclient.m_MyKeeper && CGNGame.s_Singleton.m_Value.m_DummyClient != null))
      {
        if ((stageclient.m_TotalResult == CGNStageBase.ETotalResult.FIRSTWIN && m_Keeper == stageclient.m_FirstKeeper) ||
          (stageclient.m_TotalResult == CGNStageBase.ETotalResult.LASTWIN && m_Keeper == stageclient.m_LastKeeper))
        {
          if (!m_RidiculeSent)
          {
            int ridiculeindex = (int)(Random.value * (CGNRidicule.GetNumRidicules() - 0.1f)) + 1;

            stageclient.m_Addon.SendRidicule(m_Keeper.m_Owner);
            m_RidiculeSent = true;
          }
        }
      }

      if (m_AI != null)
      {
        // An AI team counts down after a rematch request and sends its rematch when the timer
        // reaches the accept point or the next match is full power. With no request, it times out
        // like a player.
        if (m_RematchReceived && !m_RematchSent)
        {
          if (m_RematchTimer > 0)
          {
            m_RematchTimer -= CLHSTime.s_DeltaTime;
            if (stageclient.m_NextMatchFullPower || m_RematchTimer <= m_RematchAcceptTime)
            {
              // -1 is passed as the rematch code for AI rematches, while the local player passes 1.
              int rematchcode = -1;
              stageclient.SendRematch(this, rematchcode);
            }
          }
        }
        else
        {
          if (stageclient.m_TotalResultTime > CGNStageClient.c_RematchTimeOut && !m_RematchSent)
          {
            stageclient.RematchTimeout(this);
          }
        }
      }
      else
      {
        if (m_Keeper == stageclient.m_MyKeeper)
        {
          // The local player auto-accepts when the rematch timer runs out. The label shows the
          // whole seconds left, either on that timer or until the rematch timeout, never below 0.
          int viewcounter = 0;
          if (m_RematchReceived)
          {
            if (m_RematchTimer > 0)
            {
              m_RematchTimer -= CLHSTime.s_DeltaTime;
              if (m_RematchTimer <= 0)
              {
                stageclient.SendRematch(this, 1);
              }

              viewcounter = (int)m_RematchTimer;
              if (viewcounter < 0) viewcounter = 0;
            }
          }
          else
          {
            if (stageclient.m_TotalResultTime > CGNStageClient.c_RematchTimeOut && !m_RematchSent)
            {
              stageclient.RematchTimeout(this);
            }

            viewcounter = (int)(CGNStageClient.c_RematchTimeOut - stageclient.m_TotalResultTime);
            if (viewcounter < 0) viewcounter = 0;
          }

          // The countdown is visible only while the rematch button is both shown and enabled.
          stageclient.m_RematchCountLabel.m_GameObject.SetActive(
            stageclient.m_RematchButton.m_GameObject.activeInHierarchy &&
            stageclient.m_RematchButton.m_Component.isEnabled);

          stageclient.m_RematchCountLabel.m_Component.text = viewcounter.ToString();
        }
      }

      m_Keeper.m_NoBlink = false;
      m_Keeper.Update();

      return;
    }

    switch (m_Status)
    {
      // Each intro lasts c_SettingIntroTime. The kicker then moves to kick setup and the defender
      // to waiting, and the setting UI is shown only for the local keeper.
      case EStatus.STATUS_INTROKICK:
        m_StatusTime += CLHSTime.s_DeltaTime;
        if (m_StatusTime > CGNStageClient.c_SettingIntroTime)
        {
          m_Status = EStatus.STATUS_SETUPKICK;
          m_StatusTime = 0;

          if (stageclient.m_MyKeeper == m_Keeper)
          {
            stageclient.ShowKickSettingUI();
          }
        }
        break;

      case EStatus.STATUS_INTRODEFENCE:
        m_StatusTime += CLHSTime.s_DeltaTime;
        if (m_StatusTime > CGNStageClient.c_SettingIntroTime)
        {
          m_Status = EStatus.STATUS_WAITKICK;
          m_StatusTime = 0;

          if (stageclient.m_MyKeeper == m_Keeper)
          {
            stageclient.ShowDefenceSettingUI();
          }
        }
        break;

      case EStatus.STATUS_SETUPKICK:
        UpdateSetupKick();
        break;

      case EStatus.STATUS_WAITKICK:
        m_StatusTime += CLHSTime.s_DeltaTime;

        // 상대가 핸드폰을 게임 억지로 종료시, 유효성 판단 위해 패킷 보냄
        if (m_ControlEnabled && m_StatusTime > 1f) stageclient.m_Addon.WaitKickStarted(this);

        break;

      case EStatus.STATUS_BEFORE_KICKSCENE:
        // This status only lasts one frame, resetting the timer for the kick scene.
        m_Status = EStatus.STATUS_KICKSCENE;
        m_StatusTime = 0;
        break;

      case EStatus.STATUS_KICKSCENE:
        // Only the local keeper's team times the kick scene. The timer is held at 0 until the
        // kicker's animator is in the kick state, so both thresholds count from the kick
        // animation.
        if (stageclient.m_MyKeeper != m_Keeper) break;

        AnimatorStateInfo stateinfo = stageclient.m_Computing.m_CurrentKicker.m_Animator.GetCurrentAnimatorStateInfo(0);
        if (stateinfo.nameHash != m_Keeper.m_AnimNameHash_KickerKick)
          m_StatusTime = 0;
        else
          m_StatusTime += CLHSTime.s_DeltaTime;

        if (m_StatusTime > 0.5f) stageclient.FadeOutRangeSprite();

        if (m_StatusTime > CGNStageClient.s_KickSceneTime)
        {
          CLHSSoundObject soundobj = null;
          CLHSSoundObject.PlaySound(ref soundobj,
                                    stageclient.m_Owner.m_SoundManager,
                                    "sound/game/ball/kicker_kick",
                                    CGNSaveData.s_EffectVolume,
                                    false,
                                    false,
                                    0f,
                                    (Vector3)CGNComputing.s_BallStartPosition);

          // 화면 좋게 보이기 위해 파티클 이펙트 추가 (램 512 이하 단말에서는 효과적이지 않다)
          if (SystemInfo.systemMemorySize > 512 &&
            stageclient.m_MyKeeper != stageclient.m_Computing.m_CurrentKeeper)
          {
              CLHSSprite beepsprite = stageclient.m_Owner.m_SpriteManager.CreateSprite();
              beepsprite.SetTemplate("Kick");
              Vector3 pos = stageclient.m_Ball.m_Resource.m_GameObject.transform.localPosition;
              pos.y = 0.3f;
              beepsprite.m_LocalPosition = pos;
              beepsprite.m_LocalScale = Vector3.one * 0.6f;
          }

          stageclient.ComputeIsStarted();
        }
        break;

      case EStatus.STATUS_RESULTWAITING:
        // The stored result is sent 2 s after the stage enters compute. Setting the timer to -1
        // makes the send happen once.
        if (stageclient.m_Status != CGNStageBase.EStatus.STATUS_COMPUTE) break;

        if (m_StatusTime >= 0)
        {
          m_StatusTime += CLHSTime.s_DeltaTime;
          if (m_StatusTime > 2)
          {
            m_Status = EStatus.STATUS_RESULSENT;
            stageclient.m_Addon.ComputeIsEnded(this, m_ComputeResult);
            m_StatusTime = -1;
          }
        }
        break;
    }

    if (m_AI != null)
    {
      m_AI.Update();
    }

    m_Keeper.m_NoBlink = !(stageclient.m_Status == CGNStageBase.EStatus.STATUS_TOTALRESULT);
    m_Keeper.Update();
  }

  /*! Round start event */
  //*******************************************************
  public void RoundIsStarted()
  {
    m_Keeper.InitScaleWithTeamData();
    // The keeper scale is reset from team data and the next frame moves on to the kick scene.
    m_Status     = EStatus.STATUS_BEFORE_KICKSCENE;
    m_StatusTime = 0;
  }

  /*! Compute end event */
  //*******************************************************
  public void ComputeIsEnded(CGNComputing.EStatus status)
  {
    m_ComputeResult = status;
    // A team without control waits in STATUS_RESULTWAITING for Update to send the result. A
    // controlled team sends at once unless a defence packet is pending, in which case it waits for
    // DefenceReceived or DefenceIgnored.
    if (!m_ControlEnabled)
    {
      m_Status = EStatus.STATUS_RESULTWAITING;
      m_StatusTime = 0;
      // Network Player
    }
    else
    {
      CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
      if (!m_DefencePacketSent)
      {
        m_Status = EStatus.STATUS_RESULSENT;
        stageclient.m_Addon.ComputeIsEnded(this, status);
      }
      else
      {
        m_Status = EStatus.STATUS_DEFENCEWAITING;
        m_StatusTime = 0;
      }
    }
  }

  /*! Round end event */
  //*******************************************************
  public void RoundIsEnded()
  {
    m_Keeper.InitScaleWithTeamData();
    m_Status = EStatus.STATUS_RESULT;
    // Clearing the flag lets the next round set a defence again.
    m_DefencePacketSent = false;
  }

  /*! Defence received */
  //*******************************************************
  public void DefenceReceived()
  {
    m_DefencePacketSent = false;
    if (m_Status == EStatus.STATUS_DEFENCEWAITING)
    {
      // Only a team waiting on its defence packet resumes computing.
      m_Status = EStatus.STATUS_COMPUTE;
    }
  }

  public void DefenceIgnored()
  {
    // Only a controlled team with a pending defence packet sends the stored result instead.
    if (!m_ControlEnabled) return;
    if (!m_DefencePacketSent) return;

    m_DefencePacketSent = false;
    m_Status = EStatus.STATUS_RESULSENT;
    CGNStageClient.s_Singleton.m_Value.m_Addon.ComputeIsEnded(this, m_ComputeResult);
  }

  /*! Item usable or not */
  //*******************************************************
  public bool CheckItemUsable(short itemid, bool skipOwnedCheck)
  {
    CGNStageClient stageclient = CGNStageClient.s_Singleton.m_Value;
    // Each refusal reports its reason through ProcessResponse_UseOneTimeItem before returning
    // false.
    if (m_Status != EStatus.STATUS_SETUPKICK && !IsDefenceSettable() && m_Status != EStatus.STATUS_WAITKICK)
    {
      stageclient.ProcessResponse_UseOneTimeItem(CGNPacket.EReturnCode.RET_NOTSETUP, itemid);
      return false;
    }

    CGNPacket.EReturnCode ret = stageclient.CheckItemUsable(m_Stat, itemid, (m_Keeper == stageclient.m_Computing.m_CurrentKicker));
    if (ret != CGNPacket.EReturnCode.RET_OK)
    {
      stageclient.ProcessResponse_UseOneTimeItem(ret, itemid);
      return false;
    }

    // The ownership check applies only to non-mob teams that do not skip it, and only after the
    // free uses run out. With 3 free plus 1 extra and 4 used, item 30005 needs a positive owned
    // count at slot 5.
    if (m_MobTemplateName == null &&
      !skipOwnedCheck &&
      m_Stat.m_UsedItems.Count >= stageclient.m_GameSetting.m_NumFreeItems + m_Stat.m_AddFreeOneItemUses &&
      CGNGame.s_Singleton.m_Value.m_SaveData.m_aOneTimeItems[itemid - 30000] <= 0)
    {
      stageclient.ProcessResponse_UseOneTimeItem(CGNPacket.EReturnCode.RET_NOT_OWNED, itemid);
      return false;
    }

    return true;
  }
}
