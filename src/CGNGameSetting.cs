/*
 * Holds game-balance tuning values as mutable statics and per-game reward settings as instance
 * fields. The static factors are grouped by kind into int or double arrays: each Make method
 * builds an array in a fixed index order, and the matching Set method writes the array back in
 * that same order. Six league settings, one per game type, are filled by InitDefaultLeagueSetting
 * and looked up by game type. Instances start from Init defaults and can be overwritten by
 * CopyDataFrom. The daily event is picked from the current weekday.
 */
using TALDELOR;
using System;

public class CGNGameSetting
{
  /// <summary>
  /// No Make/Set array pair reads or writes these three values, so they change only by direct
  /// assignment.
  /// </summary>
  public static StrTALDELOREncryptedInt s_BasicWinGameGold = (StrTALDELOREncryptedInt) 200;
  public static StrTALDELOREncryptedInt s_DefaultGameGoldAddByRematch = (StrTALDELOREncryptedInt) 500;
  public static StrTALDELOREncryptedInt s_SerialWinMultiplier = (StrTALDELOREncryptedInt) 10;
  /// <summary>
  /// These four are carried at indices 0 to 3 in declaration order by MakeAddItemFactorInfos and
  /// SetAddItemFactorInfos, so reordering them means changing both methods.
  /// </summary>
  public static int s_AddFreeItemDiv = 1000;
  public static int s_AddFreeItemAdd = 0;
  public static int s_AddMaxItemDiv = 10;
  public static int s_AddMaxItemAdd = 3;
  /// <summary>
  /// These eleven doubles are carried at indices 0 to 10 in declaration order by
  /// MakeStatFactorInfos and SetStatFactorInfos, with s_KickSpeedPowerFactor last at index 10.
  /// </summary>
  public static double s_KickSpeedBase = 12.0;
  public static double s_KickSpeedPow = 0.013;
  public static double s_KickRadiusBase = 1.7;
  public static double s_KickRadiusPow = -0.012;
  public static double s_KeeperScaleBase = 1.0;
  public static double s_KeeperScalePow = 0.007;
  public static double s_KeeperRunSpeedBase = 3.0;
  public static double s_KeeperRunSpeedPow = 0.013;
  public static double s_KeeperJumpSpeedBase = 4.0;
  public static double s_KeeperJumpSpeedPow = 0.013;
  public static double s_KickSpeedPowerFactor = 0.5;
  /// <summary>
  /// These eight ints are carried at indices 0 to 7 in declaration order by
  /// MakeComputingFactorInfos and SetComputingFactorInfos.
  /// </summary>
  public static int s_ComputingSlowHawkEyeMaxZ = -7;
  public static int s_ComputingSlowHawkEyeSpeed = 3;
  public static int s_ComputingSlowNormalMaxZ = -8;
  public static int s_ComputingSlowNormalDOffDiv = 10;
  public static int s_ComputingSlowNormalMinDPos = -3;
  public static int s_ComputingSlowNormalMaxDPos = 3;
  public static int s_ComputingSlowNormalSpeedAdd = 5;
  public static int s_ComputingSlowNormalMinSpeed = 3;
  /// <summary>
  /// Each buff is stored as a separate Mul and Div integer, carried at indices 0 to 5 in
  /// declaration order by MakeBuffFactorInfos and SetBuffFactorInfos.
  /// </summary>
  public static int s_BuffKickBoosterMul = 16;
  public static int s_BuffKickBoosterDiv = 10;
  public static int s_BuffSharpKickMul = 10;
  public static int s_BuffSharpKickDiv = 20;
  public static int s_BuffMagicHandMul = 2;
  public static int s_BuffMagicHandDiv = 1;
  /// <summary>
  /// Each setting gets its game type at construction, but its numeric fields stay zero until
  /// ImportFromIntArray fills them, for example through InitDefaultLeagueSetting. The GAME_RANDOM
  /// setting is also the fallback that GetLeagueSetting returns.
  /// </summary>
  public static CGNGameSetting.CGNLeagueSetting s_League0Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_RANDOM);
  public static CGNGameSetting.CGNLeagueSetting s_League1Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_LEAGUE1);
  public static CGNGameSetting.CGNLeagueSetting s_League2Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_LEAGUE2);
  public static CGNGameSetting.CGNLeagueSetting s_League3Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_LEAGUE3);
  public static CGNGameSetting.CGNLeagueSetting s_LeagueEvent1Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_ROYALRUMBLE);
  public static CGNGameSetting.CGNLeagueSetting s_LeagueEvent2Setting = new CGNGameSetting.CGNLeagueSetting(CGNStageBase.EGameType.GAME_MAXMATCH);
  public double m_GoldFactor;
  public double m_EXPFactor;
  public double m_WinRankFactor;
  public double m_LoseRankFactor;
  public int m_NumFreeItems;
  public int m_NumMaxItems;
  public int m_EmblemBonus;
  public int m_BossIndex;
  public int m_GameEmblem;
  public int m_GameGold;
  public CGNGameSetting.EDailyEvent m_CurrentDailyEvent;

  /// <summary>
  /// Because Init runs here, a new instance starts with all four factors at 1.0, one free item and
  /// two max items.
  /// </summary>
  public CGNGameSetting()
  {
    this.Init();
  }

  public static int[] MakeAddItemFactorInfos()
  {
    return new int[4]{ CGNGameSetting.s_AddFreeItemDiv, CGNGameSetting.s_AddFreeItemAdd, CGNGameSetting.s_AddMaxItemDiv, CGNGameSetting.s_AddMaxItemAdd };
  }

  /// <summary>
  /// Nothing checks the array length. An array shorter than four throws IndexOutOfRangeException,
  /// and the fields before the bad index have already been assigned. Extra entries are ignored.
  /// </summary>
  public static void SetAddItemFactorInfos(int[] data)
  {
    CGNGameSetting.s_AddFreeItemDiv = data[0];
    CGNGameSetting.s_AddFreeItemAdd = data[1];
    CGNGameSetting.s_AddMaxItemDiv = data[2];
    CGNGameSetting.s_AddMaxItemAdd = data[3];
  }

  public static double[] MakeStatFactorInfos()
  {
    return new double[11]{ CGNGameSetting.s_KickSpeedBase, CGNGameSetting.s_KickSpeedPow, CGNGameSetting.s_KickRadiusBase, CGNGameSetting.s_KickRadiusPow, CGNGameSetting.s_KeeperScaleBase, CGNGameSetting.s_KeeperScalePow, CGNGameSetting.s_KeeperRunSpeedBase, CGNGameSetting.s_KeeperRunSpeedPow, CGNGameSetting.s_KeeperJumpSpeedBase, CGNGameSetting.s_KeeperJumpSpeedPow, CGNGameSetting.s_KickSpeedPowerFactor };
  }

  /// <summary>
  /// This expects at least eleven entries. A shorter array throws partway through and leaves the
  /// earlier stats already overwritten.
  /// </summary>
  public static void SetStatFactorInfos(double[] data)
  {
    CGNGameSetting.s_KickSpeedBase = data[0];
    CGNGameSetting.s_KickSpeedPow = data[1];
    CGNGameSetting.s_KickRadiusBase = data[2];
    CGNGameSetting.s_KickRadiusPow = data[3];
    CGNGameSetting.s_KeeperScaleBase = data[4];
    CGNGameSetting.s_KeeperScalePow = data[5];
    CGNGameSetting.s_KeeperRunSpeedBase = data[6];
    CGNGameSetting.s_KeeperRunSpeedPow = data[7];
    CGNGameSetting.s_KeeperJumpSpeedBase = data[8];
    CGNGameSetting.s_KeeperJumpSpeedPow = data[9];
    CGNGameSetting.s_KickSpeedPowerFactor = data[10];
  }

  public static int[] MakeComputingFactorInfos()
  {
    return new int[8]{ CGNGameSetting.s_ComputingSlowHawkEyeMaxZ, CGNGameSetting.s_ComputingSlowHawkEyeSpeed, CGNGameSetting.s_ComputingSlowNormalMaxZ, CGNGameSetting.s_ComputingSlowNormalDOffDiv, CGNGameSetting.s_ComputingSlowNormalMinDPos, CGNGameSetting.s_ComputingSlowNormalMaxDPos, CGNGameSetting.s_ComputingSlowNormalSpeedAdd, CGNGameSetting.s_ComputingSlowNormalMinSpeed };
  }

  /// <summary>
  /// This expects at least eight entries, in the order that MakeComputingFactorInfos produces.
  /// </summary>
  public static void SetComputingFactorInfos(int[] data)
  {
    CGNGameSetting.s_ComputingSlowHawkEyeMaxZ = data[0];
    CGNGameSetting.s_ComputingSlowHawkEyeSpeed = data[1];
    CGNGameSetting.s_ComputingSlowNormalMaxZ = data[2];
    CGNGameSetting.s_ComputingSlowNormalDOffDiv = data[3];
    CGNGameSetting.s_ComputingSlowNormalMinDPos = data[4];
    CGNGameSetting.s_ComputingSlowNormalMaxDPos = data[5];
    CGNGameSetting.s_ComputingSlowNormalSpeedAdd = data[6];
    CGNGameSetting.s_ComputingSlowNormalMinSpeed = data[7];
  }

  public static int[] MakeBuffFactorInfos()
  {
    return new int[6]{ CGNGameSetting.s_BuffKickBoosterMul, CGNGameSetting.s_BuffKickBoosterDiv, CGNGameSetting.s_BuffSharpKickMul, CGNGameSetting.s_BuffSharpKickDiv, CGNGameSetting.s_BuffMagicHandMul, CGNGameSetting.s_BuffMagicHandDiv };
  }

  /// <summary>
  /// This expects at least six entries, in the order that MakeBuffFactorInfos produces.
  /// </summary>
  public static void SetBuffFactorInfos(int[] data)
  {
    CGNGameSetting.s_BuffKickBoosterMul = data[0];
    CGNGameSetting.s_BuffKickBoosterDiv = data[1];
    CGNGameSetting.s_BuffSharpKickMul = data[2];
    CGNGameSetting.s_BuffSharpKickDiv = data[3];
    CGNGameSetting.s_BuffMagicHandMul = data[4];
    CGNGameSetting.s_BuffMagicHandDiv = data[5];
  }

  /// <summary>
  /// The weekday comes from CLHSTime.GetCurrentDateTime(). Saturday and Sunday both give
  /// EVENT_LOTTERY, and EVENT_EMBLEM2X and EVENT_CARDPOWERUP are never returned. The result is not
  /// stored in m_CurrentDailyEvent; the caller has to do that.
  /// </summary>
  public static CGNGameSetting.EDailyEvent GetCurrentDailyEvent()
  {
    switch (CLHSTime.GetCurrentDateTime().DayOfWeek)
    {
      case DayOfWeek.Monday:
        return CGNGameSetting.EDailyEvent.EVENT_EXP2X;
      case DayOfWeek.Tuesday:
        return CGNGameSetting.EDailyEvent.EVENT_GOLD2X;
      case DayOfWeek.Wednesday:
        return CGNGameSetting.EDailyEvent.EVENT_NUMITEM;
      case DayOfWeek.Thursday:
        return CGNGameSetting.EDailyEvent.EVENT_HOT7;
      case DayOfWeek.Friday:
        return CGNGameSetting.EDailyEvent.EVENT_MORE_RANKBOOST;
      case DayOfWeek.Saturday:
        return CGNGameSetting.EDailyEvent.EVENT_LOTTERY;
      case DayOfWeek.Sunday:
        return CGNGameSetting.EDailyEvent.EVENT_LOTTERY;
      default:
        return CGNGameSetting.EDailyEvent.EVENT_NONE;
    }
  }

  /// <summary>
  /// The four regular leagues pass six values, so their m_NumMaxLoses and m_MaxGames keep whatever
  /// they held before. For example, League1 gets MinLevel 10, MaxLevel 39, GameEmblem 0, GameGold
  /// 1000, MinRounds 5 and MaxRematch 1.
  /// </summary>
  public static void InitDefaultLeagueSetting()
  {
    CGNGameSetting.s_League0Setting.ImportFromIntArray(new int[6]{ 1, 19, 0, 0, 5, 1 });
    CGNGameSetting.s_League1Setting.ImportFromIntArray(new int[6]{ 10, 39, 0, 1000, 5, 1 });
    CGNGameSetting.s_League2Setting.ImportFromIntArray(new int[6]{ 10, 39, 2, 0, 5, 1 });
    CGNGameSetting.s_League3Setting.ImportFromIntArray(new int[6]{ 20, 39, 4, 0, 5, 1 });
    // The two event settings pass eight values, so indices 6 and 7 are set. Royal rumble gets
    // NumMaxLoses 3 and MaxGames 0, and max match gets NumMaxLoses 0 and MaxGames 100.
    CGNGameSetting.s_LeagueEvent1Setting.ImportFromIntArray(new int[8]{ 1, 39, 0, 0, 5, -1, 3, 0 });
    CGNGameSetting.s_LeagueEvent2Setting.ImportFromIntArray(new int[8]{ 1, 39, 0, 0, 5, -1, 0, 100 });
  }

  /// <summary>
  /// This returns the shared static instance rather than a copy, so a caller that changes it
  /// changes every later lookup. GAME_RANDOM and any type not listed fall through to
  /// s_League0Setting.
  /// </summary>
  public static CGNGameSetting.CGNLeagueSetting GetLeagueSetting(CGNStageBase.EGameType gametype)
  {
    switch (gametype)
    {
      case CGNStageBase.EGameType.GAME_LEAGUE1:
        return CGNGameSetting.s_League1Setting;
      case CGNStageBase.EGameType.GAME_LEAGUE2:
        return CGNGameSetting.s_League2Setting;
      case CGNStageBase.EGameType.GAME_LEAGUE3:
        return CGNGameSetting.s_League3Setting;
      case CGNStageBase.EGameType.GAME_ROYALRUMBLE:
        return CGNGameSetting.s_LeagueEvent1Setting;
      case CGNStageBase.EGameType.GAME_MAXMATCH:
        return CGNGameSetting.s_LeagueEvent2Setting;
      default:
        return CGNGameSetting.s_League0Setting;
    }
  }

  public void Init()
  {
    // The chained assignment sets all four factors to 1.0.
    this.m_GoldFactor = this.m_EXPFactor = this.m_WinRankFactor = this.m_LoseRankFactor = 1.0;
    this.m_NumFreeItems = 1;
    this.m_NumMaxItems = 2;
    this.m_EmblemBonus = 0;
    this.m_BossIndex = 0;
    this.m_GameEmblem = 0;
    this.m_GameGold = 0;
    this.m_CurrentDailyEvent = CGNGameSetting.EDailyEvent.EVENT_NONE;
  }

  /// <summary>
  /// Every instance field is copied except m_CurrentDailyEvent, so the target keeps its own event.
  /// A null argument throws NullReferenceException on the first read.
  /// </summary>
  public void CopyDataFrom(CGNGameSetting other)
  {
    this.m_GoldFactor = other.m_GoldFactor;
    this.m_EXPFactor = other.m_EXPFactor;
    this.m_WinRankFactor = other.m_WinRankFactor;
    this.m_LoseRankFactor = other.m_LoseRankFactor;
    this.m_NumFreeItems = other.m_NumFreeItems;
    this.m_NumMaxItems = other.m_NumMaxItems;
    this.m_EmblemBonus = other.m_EmblemBonus;
    this.m_BossIndex = other.m_BossIndex;
    this.m_GameEmblem = other.m_GameEmblem;
    this.m_GameGold = other.m_GameGold;
  }

  /// <summary>
  /// The values are implicit and numbered from 0, so inserting a member in the middle renumbers
  /// every member after it.
  /// </summary>
  public enum EDailyEvent
  {
    EVENT_NONE,
    EVENT_EXP2X,
    EVENT_GOLD2X,
    EVENT_MORE_RANKBOOST,
    EVENT_EMBLEM2X,
    EVENT_NUMITEM,
    EVENT_LOTTERY,
    EVENT_CARDPOWERUP,
    EVENT_HOT7,
  }

  public class CGNLeagueSetting
  {
    public int m_MinLevel;
    public int m_MaxLevel;
    public int m_GameEmblem;
    public int m_GameGold;
    public int m_MinRounds;
    public int m_MaxRematch;
    public int m_NumMaxLoses;
    public int m_MaxGames;

    public CGNLeagueSetting(CGNStageBase.EGameType gametype)
    {
      this.m_GameType = gametype;
    }

    public CGNStageBase.EGameType m_GameType { get; private set; }

    /// <summary>
    /// Indices 0 to 5 are required. Index 6 is read only when the array has at least seven entries,
    /// and index 7 only when it has eight. For example, a seven-entry array sets m_NumMaxLoses and
    /// leaves m_MaxGames unchanged.
    /// </summary>
    public void ImportFromIntArray(int[] data)
    {
      this.m_MinLevel = data[0];
      this.m_MaxLevel = data[1];
      this.m_GameEmblem = data[2];
      this.m_GameGold = data[3];
      this.m_MinRounds = data[4];
      this.m_MaxRematch = data[5];
      if (data.Length >= 7)
        this.m_NumMaxLoses = data[6];
      if (data.Length < 8)
        return;
      this.m_MaxGames = data[7];
    }
  }
}
