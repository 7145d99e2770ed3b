/*
 * Holds one player's profile: appearance, currency, level and stats, owned items, per-mode
 * win/loss records, boosts and fatigue. It also holds static formulas for experience, stats,
 * fatigue and packed integer codes. EncryptDatas advances a 30-step cycle on each call,
 * re-scrambling one group of encrypted counters, shared static tables or skill data at a time.
 * Load and Save hand the object to CLHSLoadProcessor and CLHSSaveProcessor, which call
 * _Serialize_DontCall_ to read or write static settings and shared social, mail and notice lists
 * in a fixed order. Paired Copy…From and Is…Same methods compare one instance with another and
 * refresh parts of it, and Reset gives the starting profile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;
using System.Security.Cryptography;
using ArabicSupport;

/// <summary>
/// Profile data for one player. The in-memory copy keeps its counters in StrTALDELOREncryptedInt
/// values and re-scrambles them a group at a time through EncryptDatas.
/// </summary>
public class CGNSaveData : IDisposable, ILHSSerializable
{
	/// <summary>
	/// MakeGameCounter packs these codes into 4 bits, so a value above 15 would be masked away.
	/// </summary>
	public enum EGameCounterCode
	{
		NONE		= 0,
		BOSS1,
		BOSS2,
		BOSS3,
	};

	/// <summary>
	/// EPART_COUNT is 5, the length of both part arrays and the literal 5 used in the loops below.
	/// </summary>
	public enum EPart { EPART_BODY, EPART_HEAD, EPART_HAIR, EPART_GLOVES, EPART_SHOES, EPART_COUNT }	// m_aPartItemIndices 순서
	public enum ESex
	{
		SEX_NONE	= 0,
		SEX_MALE,
		SEX_FEMALE,
	};

	// Level, EXP 관련 공식
	public const int c_InitialEXP = 500;
	/// <summary>
	/// Each level's cost grows by this amount; it is also the starting value of both boost values.
	/// </summary>
	public const int c_ReqEXPsAddPerLevel = 100;
	public const int c_MaxLevel = 39;

	/// <summary>
	/// Set only by ComputeMaxEXP and 0 until that runs; with these constants it becomes
	/// GetTotalEXP(39) = 500*38 + 100*37*38/2 = 89300.
	/// </summary>
	public static int s_MaxEXP { get; private set; }
	public static void ComputeMaxEXP() { s_MaxEXP = GetTotalEXP(c_MaxLevel); }

	/// <summary>
	/// Experience needed to go from level to level+1: 500 at level 1 and 600 at level 2, adding 100
	/// per level. Levels below 1 count as 1, and c_MaxLevel or higher returns -1 to mean no further
	/// level.
	/// </summary>
	public static int GetNextEXPCost( int level )
	{ if(level < 1) level = 1; return ( level >= c_MaxLevel ) ? -1 : ( c_InitialEXP + ( level - 1 ) * c_ReqEXPsAddPerLevel ); }

	/// <summary>
	/// Closed form of the sum of GetNextEXPCost over levels 1..level-1. Level 1 gives 0, level 2
	/// gives 500, and level 3 gives 500*2 + 100*1*2/2 = 1100.
	/// </summary>
	public static int GetTotalEXP( int level )
	{ return c_InitialEXP * ( level - 1 ) + c_ReqEXPsAddPerLevel * ( level - 2 ) * ( level - 1 ) / 2; }

	/// <summary>
	/// Inverts GetTotalEXP. Since 2*GetTotalEXP(L) = 100L^2 + 700L - 800, it takes the positive
	/// root of 100L^2 + 700L - (800 + 2*exp) = 0, truncates it, then clamps to 1..c_MaxLevel.
	/// </summary>
	public static int GetLevelFromEXP( int exp )
	{
		double biga = c_ReqEXPsAddPerLevel;
		// These coefficients come from expanding GetTotalEXP with c_InitialEXP and
		// c_ReqEXPsAddPerLevel, so changing either constant means changing them as well.
		double bigb = 700;
		double bigc = - 800 - 2 * exp;
		// Example: exp 500 gives sqrt(490000 + 720000) = 1100 and (1100 - 700) / 200 = 2. Exp 1099
		// gives about 2.998, which truncates to 2, and exp 1100 gives exactly 3.
		int calculatedlevel = (int)( ( - bigb + System.Math.Sqrt( bigb * bigb - 4 * biga * bigc ) ) / ( 2 * biga ) );
		if(calculatedlevel < 1) calculatedlevel = 1;
		return ( calculatedlevel > c_MaxLevel ) ? c_MaxLevel : calculatedlevel;
	}

	public const int c_MaxStatDiff = 20;
	public const int c_MaxPower = 20;
	public const int c_MaxAgility = 20;

	public const int c_VIPExtraStat = 3;

	public const int c_MinYear = 2010;

	/// <summary>
	/// Picks a level in minlevel..maxlevel after clamping both to 1..c_MaxLevel, then splits it so
	/// that power + agility equals level + 1. If minlevel ends up more than one above maxlevel,
	/// System.Random.Next gets a negative upper bound and throws.
	/// </summary>
	public static void MakeRandomStat( out int level, out int power, out int agility,
		System.Random random, int minlevel, int maxlevel )
	{
		if(minlevel < 1) minlevel = 1;
		if(minlevel > c_MaxLevel) minlevel = c_MaxLevel;
		if(maxlevel < 1) maxlevel = 1;
		if(maxlevel > c_MaxLevel) maxlevel = c_MaxLevel;

		level = random.Next( 0, maxlevel - minlevel + 1 ) + minlevel;
		// Next excludes its upper bound, so power starts in level/2-9..level/2+10 before clamping
		// to 1..level. For level 10 the draw is -4..15, clamped to 1..10, and agility then runs
		// from 10 down to 1.
		power = random.Next( level / 2 - 9, level / 2 + 11 );
		if( power < 1 ) power = 1;
		if( power > level ) power = level;
		agility = level - power + 1;
	}

	/// <summary>
	/// Same split rule without randomness: agility is level/2 rounded up and power takes the rest
	/// plus one. Level 5 gives agility 3 and power 3; level 1 gives 1 and 1.
	/// </summary>
	public static void MakeBalancedStat( out int power, out int agility, int level )
	{
		if(level < 1) level = 1;
		if(level > c_MaxLevel) level = c_MaxLevel;
		agility = level / 2 + level % 2;
		if( agility < 1 ) agility = 1;
		if( agility > level ) agility = level;
		power = level - agility + 1;
	}

	/// <summary>
	/// Reverse of EncodeMyItem: the low 16 bits are the item code and the high 16 bits a signed
	/// duration, so 0xFFFF0001 yields item 1 with duration -1.
	/// </summary>
	public static void DecodeMyItem( out ushort itemcode, out short duration, uint encodedData )
	{
		itemcode = (ushort)( encodedData & 0x0000FFFF );
		duration = (short)( encodedData >> 16 );
	}

	/// <summary>
	/// Reset gives the player item 1 with this duration.
	/// </summary>
	public static short s_OwnMarker = -1;	// duration of an item owned for good
	/// <summary>
	/// The short is widened to int before the shift, so a negative duration fills the top 16 bits.
	/// Item 1 with -1 gives -65536 + 1, which casts to 0xFFFF0001, and DecodeMyItem recovers both
	/// values.
	/// </summary>
	public static uint EncodeMyItem( ushort itemcode, short duration )
	{
		return (uint)( itemcode + ( duration << 16 ) );
	}

	/// <summary>
	/// Exponential scale centred on 10: val 10 returns 10, and each point up or down multiplies or
	/// divides by the same factor.
	/// </summary>
	public static float GetVisualValueOfStat( int val )
	{
		return (float)( System.Math.Pow( 1.0717734625, val - 10 ) * 10.0 );
	}

	public long m_UserIndex = 0;
	public string m_UserID;
	public string m_NickName = string.Empty;
	public string m_NickFont = string.Empty;
	public int m_PortraitCode = 0;
	public string m_PortraitURL = string.Empty;
	public ESex m_Sex = ESex.SEX_MALE;
	public int m_BackNumber = 99;

	/// <summary>
	/// Indexed by EPart; Reset, IsSame and the copy methods assume exactly 5 entries.
	/// </summary>
	public int[] m_aPartItemIndices = new int[5];
	/// <summary>
	/// After Reset only the head slot (index 1) holds variation 1; all others hold 0.
	/// </summary>
	public int[] m_aPartItemVariations = new int[5];

	public StrTALDELOREncryptedInt m_Emblem = 0;
	public StrTALDELOREncryptedInt m_Gold = 0;
	public StrTALDELOREncryptedInt m_Level = 0;
	public StrTALDELOREncryptedInt m_EXP = 0;
	public StrTALDELOREncryptedInt m_AddStatPoint = 0;
	public StrTALDELOREncryptedInt m_PowerLevel = 1;
	public StrTALDELOREncryptedInt m_AgilityLevel = 1;
	public StrTALDELOREncryptedInt m_Class = 0;

	/// <summary>
	/// Each entry is a packed item code and duration from EncodeMyItem.
	/// </summary>
	public List<uint> m_MyItems = new List<uint>();

	/// <summary>
	/// Length comes from CGNShopItem.c_NumOneTimeItemTypes, but Reset, IsSame and the copy methods
	/// only touch indices 0..3.
	/// </summary>
	public StrTALDELOREncryptedInt[] m_aOneTimeItems = new StrTALDELOREncryptedInt[CGNShopItem.c_NumOneTimeItemTypes];

	/// <summary>
	/// Win/loss record for one game mode; the owner keeps six of these and GetStanding picks one by
	/// game type.
	/// </summary>
	public class CStanding : ILHSSerializable
	{
		public StrTALDELOREncryptedInt m_NumWin = 0;
		public StrTALDELOREncryptedInt m_NumLose = 0;
		public StrTALDELOREncryptedInt m_NumDraw = 0;
		public StrTALDELOREncryptedInt m_NumAbandon = 0;

		public StrTALDELOREncryptedInt m_NumMultiplayGames = 0;

		public StrTALDELOREncryptedInt m_NumSerialWins = 0;
		public StrTALDELOREncryptedInt m_NumSerialLoses = 0;

		public StrTALDELOREncryptedInt m_EventPoint = 0;

		public string GetFullFileName( string name ) { return string.Empty; }

		/// <summary>
		/// The field order of this Add chain is the stream layout for both reading and writing, so
		/// reordering it changes the format.
		/// </summary>
		public bool _Serialize_DontCall_( CLHSSerializerBase ser )
		{
			ser.Add( ref m_NumWin ).Add( ref m_NumLose ).Add( ref m_NumDraw ).Add( ref m_NumAbandon );
			ser.Add( ref m_NumMultiplayGames ).Add( ref m_NumSerialWins ).Add( ref m_NumSerialLoses ).Add( ref m_EventPoint );
			return true;
		}

		/// <summary>
		/// Compares all eight counters using the encrypted type's == operator.
		/// </summary>
		public bool IsSame( CStanding other )
		{
			return m_NumWin == other.m_NumWin && m_NumLose == other.m_NumLose && m_NumDraw == other.m_NumDraw && m_NumAbandon == other.m_NumAbandon
				&& m_NumMultiplayGames == other.m_NumMultiplayGames && m_NumSerialWins == other.m_NumSerialWins && m_NumSerialLoses == other.m_NumSerialLoses
				&& m_EventPoint == other.m_EventPoint;
		}

		/// <summary>
		/// Copies values into this object's fields, so the owner keeps its own CStanding instance
		/// instead of sharing other's.
		/// </summary>
		public void CopyDataFrom( CStanding other )
		{
			m_NumWin = other.m_NumWin;
			m_NumLose = other.m_NumLose;
			m_NumDraw = other.m_NumDraw;
			m_NumAbandon = other.m_NumAbandon;

			m_NumMultiplayGames = other.m_NumMultiplayGames;

			m_NumSerialWins = other.m_NumSerialWins;
			m_NumSerialLoses = other.m_NumSerialLoses;

			m_EventPoint = other.m_EventPoint;
		}

		/// <summary>
		/// Adds only the four result counters; the multiplayer game count and streak counters are
		/// not included.
		/// </summary>
		public int GetNumTotalGames() { return m_NumWin + m_NumLose + m_NumDraw + m_NumAbandon; }

		/// <summary>
		/// The daily reset touches only the multiplayer game count.
		/// </summary>
		public void ClearPerDay()
		{
			m_NumMultiplayGames = 0;
		}

		/// <summary>
		/// The weekly reset keeps the serial win and lose streaks.
		/// </summary>
		public void ClearPerWeek()
		{
			m_NumWin = m_NumLose = m_NumDraw = m_NumAbandon = 0;
			m_NumMultiplayGames = 0;
			m_EventPoint = 0;
		}

		/// <summary>
		/// EncryptDatas calls this for one standing per turn, re-scrambling the stored form of
		/// every counter.
		/// </summary>
		public void RandomEncrypt()
		{
			m_NumWin.RandomEncrypt();
			m_NumLose.RandomEncrypt();
			m_NumDraw.RandomEncrypt();
			m_NumAbandon.RandomEncrypt();

			m_NumMultiplayGames.RandomEncrypt();

			m_NumSerialWins.RandomEncrypt();
			m_NumSerialLoses.RandomEncrypt();

			m_EventPoint.RandomEncrypt();
		}

		/// <summary>
		/// Needs at least 7 entries in the order win, lose, draw, abandon, multiplayer games,
		/// serial wins, serial loses, or indexing throws. An eighth entry sets the event point;
		/// otherwise the event point keeps its value.
		/// </summary>
		public void ImportFromIntArray( int[] data )
		{
			m_NumWin = data[0];
			m_NumLose = data[1];
			m_NumDraw = data[2];
			m_NumAbandon = data[3];

			m_NumMultiplayGames = data[4];

			m_NumSerialWins = data[5];
			m_NumSerialLoses = data[6];

			if( data.Length >= 8 )
				m_EventPoint = data[7];
		}
	}

	/// <summary>
	/// GetStanding returns this for any game type it does not list. This and the next three
	/// standings are cleared daily and weekly; the two event standings are cleared only weekly.
	/// </summary>
	public CStanding m_Standing0 = new CStanding();
	public CStanding m_Standing1 = new CStanding();
	public CStanding m_Standing2 = new CStanding();
	public CStanding m_Standing3 = new CStanding();

	public CStanding m_StandingEvent1 = new CStanding();
	public CStanding m_StandingEvent2 = new CStanding();

	public CGNSkillSystem m_SkillSystem = new CGNSkillSystem();

	public List<short> m_UnequippedItems = new List<short>();

	/// <summary>
	/// Static, so it is shared by all instances; _Serialize_DontCall_ reads or writes it first.
	/// </summary>
	public static int s_SaveCounter = 0;

	public string m_CustomRidiculeMessage = string.Empty;

	/// <summary>
	/// Reset sets both boost counters to 0 and both boost values to c_ReqEXPsAddPerLevel.
	/// </summary>
	public StrTALDELOREncryptedInt m_EXPBoostCounter = 0;
	public StrTALDELOREncryptedInt m_EXPBoostValue = c_ReqEXPsAddPerLevel;
	public DateTime m_EXPBoostBuyTime = DateTime.MinValue;

	public StrTALDELOREncryptedInt m_RankBoostCounter = 0;
	public StrTALDELOREncryptedInt m_RankBoostValue = c_ReqEXPsAddPerLevel;
	public DateTime m_RankBoostBuyTime = DateTime.MinValue;

	/// <summary>
	/// AdjustFatigueAndWinLose measures recovery time from this point and moves it forward in whole
	/// 600-second steps.
	/// </summary>
	public DateTime m_LastGameTime;
	public StrTALDELOREncryptedInt m_GameCounter = 0;
	public StrTALDELOREncryptedInt m_Fatigue = 0;
	public bool m_FixedPaySubscribed = false;

	public StrTALDELOREncryptedInt m_NumCharges = 0;
	public DateTime m_LastDailyBonusGoldChargeTime = DateTime.MinValue;

	public StrTALDELOREncryptedInt m_SerialEnterCount = 0;
	public DateTime m_LastEnterTime = DateTime.MinValue;

	/// <summary>
	/// Load and Save both pass this key, so files written with one key must be read with the same
	/// key.
	/// </summary>
	public static string s_SaveDataAESKey = "SAVEDATA_AES_KEY_PLACEHOLDER_32B";

	public static float s_MusicVolume = 0.5f;
	public static float s_EffectVolume = 1.0f;
	public static float s_VoiceVolume = 1.0f;

	public static bool s_ShowStatViewWithBar = true;

	public static bool s_PolicyConfirmed = false;

	public static bool s_TrainingPlayed = false;

	public static bool s_Tutorial_UpgradeShown = false;
	public static bool s_Tutorial_SkillShown = false;

	public static bool s_SocialProfileAllow = true;
	public static string s_InquiryEmail = string.Empty;

	public static DateTime s_StaticRidiculeMessageTime = DateTime.MinValue;

	public static bool s_RatingQueryIsRequired = true;

	public static bool s_SaudiVCRegisterUIShownOnce = false;

	/// <summary>
	/// Incremented by each EncryptDatas call; its value mod 30 chooses which group is re-scrambled.
	/// </summary>
	private int m_EncryptSequence = 0;

	// 당첨 번호
	public static StrTALDELOREncryptedInt[] s_LotteryRandomNumbers = new StrTALDELOREncryptedInt[]
	{ 28, 27, 26, 25, 24, 23 };

	/// <summary>
	/// These tables and s_LotteryRandomNumbers are static, so every instance's EncryptDatas
	/// re-scrambles the same shared arrays in turns 10 to 13.
	/// </summary>
	public static StrTALDELOREncryptedInt[] s_LotteryRatio_1 = new StrTALDELOREncryptedInt[]
	{ 100, 120, 145, 180, 230, 300	};

	public static StrTALDELOREncryptedInt[] s_LotteryRatio_2 = new StrTALDELOREncryptedInt[]
	{ 100, 115, 130, 150, 180, 220	};

	public static StrTALDELOREncryptedInt[] s_LotteryRatio_3 = new StrTALDELOREncryptedInt[]
	{ 100, 110, 120, 135, 150, 170 };

	/// <summary>
	/// Four-byte tag passed to both the load and save processors.
	/// </summary>
	private static byte[] s_FileHeader = new byte[] { (byte)'U', (byte)'D', (byte)'A', (byte)'T' };

	/// <summary>
	/// Field initializers run first and Reset then overwrites several of them, so a new object has
	/// SEX_NONE, 1000 gold and level 1 rather than the initializer values.
	/// </summary>
	public CGNSaveData()
	{
		Reset();
	}

	/// <summary>
	/// Steps every 5 points: 0-4 is level 0, 5-9 level 1, 10-14 level 2, and 15 or more level 3.
	/// Negative values also give 0.
	/// </summary>
	public static int GetFatigueLevel( int fatigue )
	{
		if( fatigue < 5 )
			return 0;
		else if( fatigue < 10 )
			return 1;
		else if( fatigue < 15 )
			return 2;
		else return 3;
	}

	/// <summary>
	/// Fatigue 12 is level 2 and gives -15.
	/// </summary>
	public static int GetFatiguePenalty( int fatigue )
	{
		switch( GetFatigueLevel( fatigue ) )
		{
		case 0: return 0 ;
		case 1: return -7;
		case 2: return -15;
		default: return -25;
		}
	}

	/// <summary>
	/// Puts the current code in bits 28-31, the next code in bits 24-27 and a 24-bit counter below.
	/// BOSS1, BOSS2 and counter 5 give 0x12000005; a counter above 0xFFFFFF keeps only its low 24
	/// bits.
	/// </summary>
	public static int MakeGameCounter( EGameCounterCode curcode, EGameCounterCode nextcode, int counter )
	{ return ( ( (int)curcode & 0x0F ) << 28 ) + ( ( (int)nextcode & 0x0F ) << 24 ) + ( counter & 0x00FFFFFF ); }

	/// <summary>
	/// The mask after each shift strips the sign bits, so a top code of 8 or more, which makes the
	/// int negative, still comes back intact.
	/// </summary>
	public static void AnalizeGameCounter( out EGameCounterCode curcode, out EGameCounterCode nextcode, out int counter, int input )
	{
		curcode = (EGameCounterCode)( ( input >> 28 ) & 0x0F );
		nextcode = (EGameCounterCode)( ( input >> 24 ) & 0x0F );
		counter = ( input & 0x00FFFFFF );
	}

	public static int GetRecoveredFatigue( int fatigue, DateTime lastplayedtime )
	{
		return fatigue;
	}

	/// <summary>
	/// For name "abc" this gives SAVE/abc.dat.
	/// </summary>
	public string GetFullFileName( string name )
	{
		return string.Format("SAVE/{0}.dat", name);
	}

	/// <summary>
	/// The order of Add calls is the file layout, and the load branch reads in exactly the order
	/// the save branch writes, so a new entry must go in the same place in both. Only static
	/// settings and shared social, mail and notice collections pass through here; the per-player
	/// instance fields do not.
	/// </summary>
	public bool _Serialize_DontCall_( CLHSSerializerBase ser )
	{
		ser.Add( ref s_SaveCounter );
		ser.Add( ref s_MusicVolume );
		ser.Add( ref s_EffectVolume );
		ser.Add( ref s_VoiceVolume );

		// Last connection details are kept in the same file as the settings.
		ser.Add( ref CLHSNetworkPlayerManagerBase.s_LastConnectedGameServerIPPort );
		ser.Add( ref CLHSNetworkPlayerManagerBase.s_LastConnectedRoomName );
		ser.Add( ref CLHSNetworkPlayerManagerBase.s_LastConnectedMasterServerIP );
		
		ser.Add( ref s_ShowStatViewWithBar );
		ser.Add( ref s_PolicyConfirmed );
		ser.Add( ref s_TrainingPlayed );
		
		ser.Add( ref s_SocialProfileAllow );
		ser.Add( ref s_InquiryEmail );
		
		// Each collection is cleared first, then filled from a count followed by that many
		// entries, so entries from before the load do not remain.
		if( ser.m_IsLoading )
		{
			CLHSSocialBase.s_FriendInviteRequests.Clear();
			int numentries = 0;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				string userid = null;
				ser.Add( ref userid );
				DateTime t = DateTime.MinValue;
				ser.SerializeYMD( ref t );
				// Assigning through the indexer means a repeated user ID keeps the later date
				// instead of throwing.
				CLHSSocialBase.s_FriendInviteRequests[userid] = t;
			}

			CLHSSocialBase.s_FriendGiftRequests.Clear();
			numentries = 0;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				string userid = string.Empty;
				ser.Add( ref userid );
				DateTime t = DateTime.MinValue;
				ser.SerializeYMD( ref t );
				CLHSSocialBase.s_FriendGiftRequests[userid] = t;
			}

			CLHSMail.s_RewardedGlobalMails.Clear();
			numentries = 0;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				int mailno = 0;
				ser.Add( ref mailno );
				// Rewarded mails are added through AddRewarded, while read notices below go
				// straight into their list.
				CLHSMail.AddRewarded( mailno );
			}

			CGNCharUI.CNotice.s_ReadNotices.Clear();
			numentries = 0;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				int mailno = 0;
				ser.Add( ref mailno );
				CGNCharUI.CNotice.s_ReadNotices.Add( mailno );
			}
		}
		else
		{
			// Each block writes its count first, which becomes the loop bound when the load branch
			// reads it back.
			int numentries = CLHSSocialBase.s_FriendInviteRequests.Count;
			ser.Add( ref numentries );
			foreach( KeyValuePair<string, DateTime> pair in CLHSSocialBase.s_FriendInviteRequests )
			{
				string userid = pair.Key;
				ser.Add( ref userid );
				DateTime t = pair.Value;
				ser.SerializeYMD( ref t );
			}

			numentries = CLHSSocialBase.s_FriendGiftRequests.Count;
			ser.Add( ref numentries );
			foreach( KeyValuePair<string, DateTime> pair in CLHSSocialBase.s_FriendGiftRequests )
			{
				string userid = pair.Key;
				ser.Add( ref userid );
				DateTime t = pair.Value;
				ser.SerializeYMD( ref t );
			}

			numentries = CLHSMail.s_RewardedGlobalMails.Count;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				int mailno = CLHSMail.s_RewardedGlobalMails[iter];
				ser.Add( ref mailno );
			}

			numentries = CGNCharUI.CNotice.s_ReadNotices.Count;
			ser.Add( ref numentries );
			for( int iter = 0; iter < numentries; iter++ )
			{
				int mailno = CGNCharUI.CNotice.s_ReadNotices[iter];
				ser.Add( ref mailno );
			}
		}

		// Save writes version 2, so this flag is always written; an older file without it leaves
		// the current value unchanged.
		if( ser.m_Version >= 2 )
			ser.Add( ref s_RatingQueryIsRequired );

		return true;
	}

	/// <summary>
	/// Returns true only after a successful read. A missing file resets the profile and returns
	/// false without an error message. Any other failure resets, shows an error message and returns
	/// false, and the exception is not passed to the caller.
	/// </summary>
	public bool Load( string name )
	{
		try
		{
			bool loaded = CLHSLoadProcessor.Load( s_FileHeader, name, this,
				true, s_SaveDataAESKey, true );
			if( ! loaded )
			{
				Reset();
				// This throw lands in the catch below, which resets again and shows the message.
				if( ! CLHSLoadProcessor.s_FileNotExists )
					throw new CLHSThrowCommon( string.Format( "Savedata {0} load failed.", name ) );
				return false;
			}
		}
		catch( Exception exception )
		{
			Reset();
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Savedata load failed: {0}", exception.ToString() );
			CLHSThrowCommon.s_ExceptionThrowed = false;
			return false;	// 메세지 출력만 하고 넘어가게 한다.
		}

		CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "UserData Loading Finished" );
		return true;
	}

	/// <summary>
	/// Passes format version 2, the value _Serialize_DontCall_ checks for the rating flag. A
	/// failure returns false or shows a message; no exception reaches the caller.
	/// </summary>
	public bool Save( string name )
	{
		try
		{
			if( !CLHSSaveProcessor.Save( s_FileHeader, 2, name, this,
				true, s_SaveDataAESKey, true ) )
				return false;
		}
		catch( Exception exception )
		{
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "UserData save failed: {0}", exception.ToString() );
			CLHSThrowCommon.s_ExceptionThrowed = false;
			return false;	// 메세지 출력만 하고 넘어가게 한다.
		}
		
		CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "UserData Saving Finished" );
		return true;
	}

	public void Dispose()
	{
	}

	/// <summary>
	/// Restores starting values but leaves m_UserIndex, m_UserID, m_Class, all standings,
	/// m_GameCounter and m_Fatigue unchanged.
	/// </summary>
	public void Reset()
	{
		m_NickName = string.Empty;
		m_Sex = ESex.SEX_NONE;
		m_BackNumber = 99;

		m_Emblem = 0;
		m_Gold = 1000;
		m_EXP = 0;
		m_Level = 1;
		m_AddStatPoint = 0;
		m_PowerLevel = 1;
		m_AgilityLevel = 1;

		for(int i = 0; i < 5; ++i )
		{ m_aPartItemIndices[i] = 0; m_aPartItemVariations[i] = (i == 1) ? 1 : 0; }

		m_MyItems.Clear();
		// The starting profile owns item 1 for good, with duration equal to s_OwnMarker.
		m_MyItems.Add( EncodeMyItem( 1, -1 ) );
		// Each of the first four one-time item types starts at 2.
		for( int iter = 0; iter < 4; iter++ )
			m_aOneTimeItems[iter] = 2;
		m_SkillSystem.Init();

		m_EXPBoostCounter = 0;
		m_EXPBoostValue = c_ReqEXPsAddPerLevel;
		m_EXPBoostBuyTime = DateTime.MinValue;
		m_RankBoostCounter = 0;
		m_RankBoostValue = c_ReqEXPsAddPerLevel;
		m_RankBoostBuyTime = DateTime.MinValue;
		// Setting this to now makes fatigue recovery count from the reset.
		m_LastGameTime = CLHSTime.GetCurrentDateTime();
		m_NumCharges = 0;
		m_LastDailyBonusGoldChargeTime = DateTime.MinValue;
		m_SerialEnterCount = 0;
		m_LastEnterTime = DateTime.MinValue;
	}

	/// <summary>
	/// One point per level above 1 plus bonus points: level 5 with 2 bonus points gives 6.
	/// </summary>
	public int GetTotalStatPoint()
	{ return m_Level - 1 + m_AddStatPoint; }

	/// <summary>
	/// When sharing is off, the real nickname and portrait are replaced by a generic name built
	/// from the user index, the current GUI font, portrait code 0 and an empty URL.
	/// </summary>
	public void GetProfileForExport( out string nickname, out string nickfont, out int portraitcode, out string portraiturl )
	{
		if( s_SocialProfileAllow )
		{
			nickname = m_NickName;
			nickfont = m_NickFont;
			portraitcode = m_PortraitCode;
			portraiturl = m_PortraitURL;
		}
		else
		{
			nickname = string.Format( "<Player>{0}", CLHSNetworkPlayerManagerBase.s_MyUserIndex );
			nickfont = CLHSNGUIFuncs.s_CurrentGUIFont.m_Name.ToString();
			portraitcode = 0;
			portraiturl = string.Empty;
		}
	}

	/// <summary>
	/// Any game type not listed falls back to m_Standing0.
	/// </summary>
	public CStanding GetStanding( CGNStageBase.EGameType gametype )
	{
		switch( gametype )
		{
		case CGNStageBase.EGameType.GAME_LEAGUE1: return m_Standing1;
		case CGNStageBase.EGameType.GAME_LEAGUE2: return m_Standing2;
		case CGNStageBase.EGameType.GAME_LEAGUE3: return m_Standing3;
		case CGNStageBase.EGameType.GAME_ROYALRUMBLE: return m_StandingEvent1;
		case CGNStageBase.EGameType.GAME_MAXMATCH: return m_StandingEvent2;
		default: return m_Standing0;
		}
	}

	/// <summary>
	/// The weekly and daily checks both compare against the old m_LastGameTime before fatigue
	/// recovery moves it forward.
	/// </summary>
	public void AdjustFatigueAndWinLose()
	{
		bool changed = false;
		// Both times move back one day before IsSameWeek compares them, so the weekly reset comes
		// one day later than IsSameWeek alone would place it.
		if( !CLHSUtilFuncs.IsSameWeek( m_LastGameTime.AddDays(-1), CLHSTime.GetCurrentDateTime().AddDays(-1) ) )
		{
			m_Standing0.ClearPerWeek();
			m_Standing1.ClearPerWeek();
			m_Standing2.ClearPerWeek();
			m_Standing3.ClearPerWeek();
			m_StandingEvent1.ClearPerWeek();
			m_StandingEvent2.ClearPerWeek();
			CGNRankingManager.s_Singleton.m_Value.ResetMyScore();
			changed = true;
		}
		if( !CLHSUtilFuncs.IsSameDay( m_LastGameTime, CLHSTime.GetCurrentDateTime() ) )
		{
			m_Standing0.ClearPerDay();
			m_Standing1.ClearPerDay();
			m_Standing2.ClearPerDay();
			m_Standing3.ClearPerDay();
			changed = true;
		}
		
		DateTime curdate = CLHSTime.GetCurrentDateTime();
		// One fatigue point recovers per 600 seconds.
		int recoverperiod = 600;
		TimeSpan elapsedtime = curdate - m_LastGameTime;
		
		if( elapsedtime.TotalSeconds > 0 )
		{
			// Only whole periods count. For example, 1500 seconds recovers 2 points and moves
			// m_LastGameTime forward 1200 seconds, leaving 300 seconds toward the next point.
			int recoveredfatigue = (int)( elapsedtime.TotalSeconds / recoverperiod );
			m_Fatigue = m_Fatigue - recoveredfatigue;
			if( m_Fatigue < 0 ) m_Fatigue = 0;
			m_LastGameTime = m_LastGameTime.AddSeconds( recoveredfatigue * recoverperiod );
		}
		else changed = true;

		// A zero or negative elapsed time, or any daily or weekly reset, sets m_LastGameTime to
		// now and drops any partial period.
		if( changed ) m_LastGameTime = curdate;
	}

	/// <summary>
	/// Each call handles turn m_EncryptSequence % 30. Turns 0-13 re-scramble one named group, turn
	/// 14 does nothing, and turns 15-29 pass 0-14 to m_SkillSystem.EncryptAll. For example,
	/// sequence 47 gives turn 17, which calls EncryptAll(2).
	/// </summary>
	public void EncryptDatas()
	{
		const int TURN_EMBLEM = 0;
		const int TURN_GAME = 1;
		const int TURN_CLASS = 2;
		const int TURN_L1 = 3;
		const int TURN_L2 = 4;
		const int TURN_L3 = 5;
		const int TURN_ROYALRUMBLE	= 6;
		const int TURN_MAXMATCH	= 7;
		const int TURN_ONETIMEITEMS = 8;
		const int TURN_EVENT = 9;

		const int TURN_LOTTERYINFO = 10;
		const int TURN_LOTTERYRATIO_1 = 11;
		const int TURN_LOTTERYRATIO_2 = 12;
		const int TURN_LOTTERYRATIO_3 = 13;
		const int TURN_COUNT = 14;

		int turn = m_EncryptSequence % 30;

		switch( turn )
		{
		case TURN_EMBLEM:
			m_Emblem.RandomEncrypt();
			m_Gold.RandomEncrypt();
			m_EXP.RandomEncrypt();
			m_Level.RandomEncrypt();
			m_AddStatPoint.RandomEncrypt();
			m_PowerLevel.RandomEncrypt();
			m_AgilityLevel.RandomEncrypt();
			break;

		// These CGNGameSetting values are static, so every instance re-scrambles the same shared
		// fields.
		case TURN_GAME:
			CGNGameSetting.s_BasicWinGameGold.RandomEncrypt();
			CGNGameSetting.s_DefaultGameGoldAddByRematch.RandomEncrypt();
			CGNGameSetting.s_SerialWinMultiplier.RandomEncrypt();
			break;

		case TURN_CLASS:
			m_Class.RandomEncrypt();
			m_Standing0.RandomEncrypt();
			break;

		case TURN_L1:
			m_Standing1.RandomEncrypt();
			break;

		case TURN_L2:
			m_Standing2.RandomEncrypt();
			break;
		
		case TURN_L3:
			m_Standing3.RandomEncrypt();
			break;

		case TURN_ROYALRUMBLE:
			m_StandingEvent1.RandomEncrypt();
			break;

		case TURN_MAXMATCH:
			m_StandingEvent2.RandomEncrypt();
			break;

		case TURN_ONETIMEITEMS:
			for(int iter = 0; iter < m_aOneTimeItems.Length; iter++ )
				m_aOneTimeItems[iter].RandomEncrypt();

			m_GameCounter.RandomEncrypt();
			m_Fatigue.RandomEncrypt();
			break;
		
		case TURN_EVENT:
			m_EXPBoostCounter.RandomEncrypt();
			m_EXPBoostValue.RandomEncrypt();
			m_RankBoostCounter.RandomEncrypt();
			m_RankBoostValue.RandomEncrypt();

			m_NumCharges.RandomEncrypt();

			m_SerialEnterCount.RandomEncrypt();
			break;

		case TURN_LOTTERYINFO:
			for( int iter = 0; iter < s_LotteryRandomNumbers.Length; iter++ )
				s_LotteryRandomNumbers[iter].RandomEncrypt();
			break;

		case TURN_LOTTERYRATIO_1:
			for( int iter = 0; iter < s_LotteryRatio_1.Length; iter++ )
				s_LotteryRatio_1[iter].RandomEncrypt();
			break;

		case TURN_LOTTERYRATIO_2:
			for( int iter = 0; iter < s_LotteryRatio_2.Length; iter++ )
				s_LotteryRatio_2[iter].RandomEncrypt();
			break;

		case TURN_LOTTERYRATIO_3:
			for( int iter = 0; iter < s_LotteryRatio_3.Length; iter++ )
				s_LotteryRatio_3[iter].RandomEncrypt();
			break;

		// TURN_COUNT + 1 is 15, so turn 14 matches no case and does nothing.
		default:
			if( turn >= TURN_COUNT + 1 )
				m_SkillSystem.EncryptAll( turn - ( TURN_COUNT + 1 ) );
			break;
		}

		// Incremented after the switch so that the next call moves to the following turn.
		m_EncryptSequence++;
	}

	/// <summary>
	/// Item 0 is treated as item 1, so an empty slot equals the default item.
	/// </summary>
	public static bool IsItemSame( int id1, int id2 )
	{
		if(id1 == 0) id1 = 1;
		if(id2 == 0) id2 = 1;
		return id1 == id2;
	}

	/// <summary>
	/// Compares identity, appearance, currency, level, stats, class, all six standings and several
	/// counters. m_UserIndex, m_MyItems, the skill system, the boost fields and the timestamps are
	/// not compared.
	/// </summary>
	public bool IsSame( CGNSaveData other )
	{
		bool itemindicessame = true;
		for( int iter = 0; iter < 5; ++iter )
			if(! IsItemSame(m_aPartItemIndices[iter], other.m_aPartItemIndices[iter]) ) itemindicessame = false;
		bool itemvariationssame = true;
		for( int iter = 0; iter < 5; ++iter )
			if( m_aPartItemVariations[iter] != other.m_aPartItemVariations[iter] ) itemvariationssame = false;
		bool onetimeitemssame = true;
		// Only the first four one-time item slots are compared.
		for( int iter = 0; iter < 4; ++iter )
			if( m_aOneTimeItems[iter] != other.m_aOneTimeItems[iter] ) onetimeitemssame = false;

		return m_UserID == other.m_UserID
			&& m_NickName == other.m_NickName
			&& m_NickFont == other.m_NickFont
			&& m_PortraitCode == other.m_PortraitCode
			&& m_PortraitURL == other.m_PortraitURL
			&& m_Sex == other.m_Sex
			&& m_BackNumber == other.m_BackNumber
			&& m_Emblem == other.m_Emblem
			&& m_Gold == other.m_Gold
			&& m_EXP == other.m_EXP
			&& m_Level == other.m_Level
			&& m_AddStatPoint == other.m_AddStatPoint
			&& m_PowerLevel == other.m_PowerLevel
			&& m_AgilityLevel == other.m_AgilityLevel
			&& m_Class == other.m_Class
			&& m_Standing0.IsSame( other.m_Standing0 )
			&& m_Standing1.IsSame( other.m_Standing1 )
			&& m_Standing2.IsSame( other.m_Standing2 )
			&& m_Standing3.IsSame( other.m_Standing3 )
			&& m_StandingEvent1.IsSame( other.m_StandingEvent1 )
			&& m_StandingEvent2.IsSame( other.m_StandingEvent2 )
			&& m_GameCounter == other.m_GameCounter
			&& m_Fatigue == other.m_Fatigue
			&& m_NumCharges == other.m_NumCharges
			&& m_SerialEnterCount == other.m_SerialEnterCount
			&& itemindicessame && itemvariationssame && onetimeitemssame;
	}

	/// <summary>
	/// Checks exactly the five fields that CopyUpgradeDataFrom copies.
	/// </summary>
	public bool IsUpgradeSame( CGNSaveData other )
	{
		return m_Emblem == other.m_Emblem
			&& m_Gold == other.m_Gold
			&& m_EXP == other.m_EXP
			&& m_PowerLevel == other.m_PowerLevel
			&& m_AgilityLevel == other.m_AgilityLevel;
	}

	/// <summary>
	/// takeoff and the result become true when the item is not owned, is unknown to the shop
	/// manager, or cannot be equipped at the current level, power and agility. Otherwise the result
	/// is true only if the item (with 0 and 1 counted as equal) or the variation differs from the
	/// originals. The ref parameters are only read here.
	/// </summary>
	public bool CheckAndSetEquip( out bool takeoff, bool owned,
		ref int curitemid, ref int curitemvariation,
		int originitemid, int originitemvariation )
	{
		CGNShopItemManager shopitemmanager = CGNShopItemManager.s_Singleton.m_Value;

		CGNShopItem scurritem = shopitemmanager.GetShopItem( curitemid );
		bool modified = false;
		takeoff = false;
		if( owned && scurritem != null
			&& scurritem.IsEquipable( m_Level, m_PowerLevel, m_AgilityLevel ) )
		{
			if( ! IsItemSame( curitemid, originitemid ) )
				modified = true;
			if( curitemvariation != originitemvariation )
				modified = true;
		}
		else
		{ modified = true; takeoff = true; }

		return modified;
	}

	/// <summary>
	/// Standings are copied into existing objects, arrays element by element and m_MyItems is
	/// rebuilt, so nothing becomes shared with other. m_UnequippedItems is not copied.
	/// </summary>
	public void CopyDataFrom( CGNSaveData other )
	{
		m_UserIndex = other.m_UserIndex;
		m_UserID = other.m_UserID;
		m_NickName = other.m_NickName;
		m_NickFont = other.m_NickFont;
		m_PortraitCode = other.m_PortraitCode;
		m_PortraitURL = other.m_PortraitURL;
		m_Sex = other.m_Sex;
		m_BackNumber = other.m_BackNumber;
		m_Emblem = other.m_Emblem;
		m_Gold = other.m_Gold;
		m_EXP = other.m_EXP;
		m_Level = other.m_Level;
		m_AddStatPoint = other.m_AddStatPoint;
		m_PowerLevel = other.m_PowerLevel;
		m_AgilityLevel = other.m_AgilityLevel;
		m_Class = other.m_Class;
		m_Standing0.CopyDataFrom( other.m_Standing0 );
		m_Standing1.CopyDataFrom( other.m_Standing1 );
		m_Standing2.CopyDataFrom( other.m_Standing2 );
		m_Standing3.CopyDataFrom( other.m_Standing3 );
		m_StandingEvent1.CopyDataFrom( other.m_StandingEvent1 );
		m_StandingEvent2.CopyDataFrom( other.m_StandingEvent2 );
		m_LastGameTime = other.m_LastGameTime;
		m_GameCounter = other.m_GameCounter;
		m_Fatigue = other.m_Fatigue;
		m_NumCharges = other.m_NumCharges;
		m_LastDailyBonusGoldChargeTime = other.m_LastDailyBonusGoldChargeTime;

		m_SerialEnterCount = other.m_SerialEnterCount;
		m_LastEnterTime = other.m_LastEnterTime;

		m_CustomRidiculeMessage = other.m_CustomRidiculeMessage;

		m_EXPBoostCounter = other.m_EXPBoostCounter;
		m_EXPBoostValue = other.m_EXPBoostValue;
		m_EXPBoostBuyTime = other.m_EXPBoostBuyTime;
		m_RankBoostCounter = other.m_RankBoostCounter;
		m_RankBoostValue = other.m_RankBoostValue;
		m_RankBoostBuyTime = other.m_RankBoostBuyTime;

		for(int i = 0; i < 5; ++i )
		{
			m_aPartItemIndices[i] = other.m_aPartItemIndices[i];
			m_aPartItemVariations[i] = other.m_aPartItemVariations[i];
		}
		for( int iter = 0; iter < 4; iter++ )
			m_aOneTimeItems[iter] = other.m_aOneTimeItems[iter];
		m_MyItems.Clear();
		for( int iter = 0; iter < other.m_MyItems.Count; iter++ )
			m_MyItems.Add( other.m_MyItems[iter] );
		m_SkillSystem.CopyDataFrom( other.m_SkillSystem );
		m_FixedPaySubscribed = other.m_FixedPaySubscribed ;
	}

	public void CopyUpgradeDataFrom( CGNSaveData other )
	{
		m_Emblem = other.m_Emblem;
		m_Gold = other.m_Gold;
		m_EXP = other.m_EXP;
		m_PowerLevel = other.m_PowerLevel;
		m_AgilityLevel = other.m_AgilityLevel;
	}

	public void CopyPartsDataFrom( CGNSaveData other )
	{
		for(int i = 0; i < 5; ++i )
		{
			m_aPartItemIndices[i] = other.m_aPartItemIndices[i];
			m_aPartItemVariations[i] = other.m_aPartItemVariations[i];
		}
	}

	/// <summary>
	/// Copies owned and one-time items together with emblem, gold and experience.
	/// </summary>
	public void CopyMyItemsFrom( CGNSaveData other )
	{
		m_Emblem = other.m_Emblem;
		m_Gold = other.m_Gold;
		m_EXP = other.m_EXP;
		for( int iter = 0; iter < 4; iter++ )
			m_aOneTimeItems[iter] = other.m_aOneTimeItems[iter];
		m_MyItems.Clear();
		for( int iter = 0; iter < other.m_MyItems.Count; iter++ )
			m_MyItems.Add( other.m_MyItems[iter] );
	}
		
	public void CopyOneTimeItemsFrom( CGNSaveData other )
	{
		for( int iter = 0; iter < 4; iter++ )
			m_aOneTimeItems[iter] = other.m_aOneTimeItems[iter];
	}

	/// <summary>
	/// Copies skill data together with emblem and gold.
	/// </summary>
	public void CopySkillDataFrom( CGNSaveData other )
	{
		m_Emblem = other.m_Emblem;
		m_Gold = other.m_Gold;
		m_SkillSystem.CopyDataFrom( other.m_SkillSystem );
	}

	public bool IsNickInfoSame( CGNSaveData other )
	{
		return m_NickName == other.m_NickName && m_NickFont == other.m_NickFont
			&& m_PortraitCode == other.m_PortraitCode && m_PortraitURL == other.m_PortraitURL;
	}

	public void CopyNickInfoFrom( CGNSaveData other )
	{
		m_NickName = other.m_NickName;
		m_NickFont = other.m_NickFont;
		m_PortraitCode = other.m_PortraitCode;
		m_PortraitURL = other.m_PortraitURL;
	}

	public void CopyCounterServiceInfoFrom( CGNSaveData other )
	{
		m_EXPBoostCounter = other.m_EXPBoostCounter;
		m_EXPBoostValue = other.m_EXPBoostValue;
		m_EXPBoostBuyTime = other.m_EXPBoostBuyTime;
		m_RankBoostCounter = other.m_RankBoostCounter;
		m_RankBoostValue = other.m_RankBoostValue;
		m_RankBoostBuyTime = other.m_RankBoostBuyTime;
	}

	public void CopyWinLoseInfoFrom( CGNSaveData other )
	{
		m_Standing0.CopyDataFrom( other.m_Standing0 );
		m_Standing1.CopyDataFrom( other.m_Standing1 );
		m_Standing2.CopyDataFrom( other.m_Standing2 );
		m_Standing3.CopyDataFrom( other.m_Standing3 );
		m_StandingEvent1.CopyDataFrom( other.m_StandingEvent1 );
		m_StandingEvent2.CopyDataFrom( other.m_StandingEvent2 );
	}

	public void CheckData()
	{
	}

	public int GetLevel() { return m_Level; }

	/// <summary>
	/// Scans the list and compares only the low 16 bits of itemid with each item code, so the
	/// duration is never checked.
	/// </summary>
	public bool IsItemOwned( int itemid )
	{
		for( int iter = 0; iter < m_MyItems.Count; iter++ )
		{
			ushort id;
			short dur;
			DecodeMyItem( out id, out dur, m_MyItems[iter] );
			if( (ushort)itemid == id )
				return true;
		}

		return false;
	}

	public bool IsFirstGoldCharge()
	{
		return false;
	}

	/// <summary>
	/// Because IsFirstGoldCharge returns false, this returns true.
	/// </summary>
	public bool IsDailyGoldChargeBonusEnabled()
	{ return ! IsFirstGoldCharge(); }
}
