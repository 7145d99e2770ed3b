/*
 * Computes one team's match statistics from its level, equipped parts, skills, fatigue and VIP
 * status. Setup builds m_OriginalData as the baseline from three sources: fixed base stats, part
 * options scaled through s_aOptionMultiplys and clamped, and a shared bonus from the item-up
 * skill, fatigue and VIP. ComputeDerivedData then turns those totals into kick and keeper values
 * by compound growth per level. m_Data starts as a copy of that baseline for the match to change,
 * and Revert restores it. Skill levels and bonuses are cached per team and read back through
 * 1-based skill types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALDELOR;

public class CGNTeamStat
{
	/// <summary>
	/// Scale factors in units of one ten-millionth, picked by a clamped index. Setup multiplies an
	/// option value by the entry and divides by 10000000. Index 40, which Setup uses, holds
	/// 5000000, so it halves each option.
	/// </summary>
	static public int[] s_aOptionMultiplys = {
		20000000, 19318727, 18660660, 18025009, 17411011, 16817928, 16245048, 15691682, 15157166, 14640857,
		14142136, 13660403, 13195079, 12745606, 12311444, 11892071, 11486984, 11095695, 10717735, 10352649,
		10000000, 9659363, 9330330, 9012505, 8705506, 8408964, 8122524, 7845841, 7578583, 7320428,
		7071068, 6830201, 6597540, 6372803, 6155722, 5946036, 5743492, 5547847, 5358867, 5176325,
		5000000, 4829682, 4665165, 4506252, 4352753, 4204482, 4061262, 3922920, 3789291, 3660214,
		3535534, 3415101, 3298770, 3186402, 3077861, 2973018, 2871746, 2773924, 2679434, 2588162,
		2500000, 2414841, 2332582, 2253126, 2176376, 2102241, 2030631, 1961460, 1894646, 1830107,
		1767767, 1707550, 1649385, 1593201, 1538931, 1486509, 1435873, 1386962, 1339717, 1294081,
		1250000, 1207420, 1166291, 1126563, 1088188, 1051121, 1015315, 980730, 947323, 915054,
		883883, 853775, 824692, 796600, 769465, 743254, 717936, 693481, 669858, 647041,
		625000, 603710, 583146, 563282, 544094, 525560, 507658, 490365, 473661, 457527,
		441942, 426888, 412346, 398300, 384733, 371627, 358968, 346740, 334929, 323520,
		312500, 301855, 291573, 281641, 272047, 262780, 253829, 245183, 236831, 228763,
		220971, 213444, 206173, 199150, 192366, 185814, 179484, 173370, 167465, 161760,
		156250, 150928, 145786, 140820, 136024, 131390, 126914, 122591, 118415, 114382,
		110485, 106722, 103087, 99575, 96183, 92907, 89742, 86685, 83732, 80880,
		78125, 75464, 72893, 70410, 68012, 65695, 63457, 61296, 59208, 57191,
		55243, 53361, 51543, 49788, 48092, 46453, 44871, 43343, 41866, 40440,
		39062, 37732, 36447, 35205, 34006, 32848, 31729, 30648, 29604, 28595,
		27621, 26680, 25772, 24894, 24046, 23227, 22436, 21671, 20933, 20220,
		19531,
    };

    /// <summary>
    /// This is a struct, so assigning one StrStatData to another copies its fields. Setup and
    /// Revert rely on that to keep m_OriginalData separate from m_Data.
    /// </summary>
    public struct StrStatData
    {
        public int  m_Power;
	    public int  m_Agility;
	    public int  m_Offence;
	    public int  m_Defence;

        public StrTALDELORFixedPoint m_KickSpeed;
	    public StrTALDELORFixedPoint m_KickRadius;
	    public StrTALDELORFixedPoint m_KeeperScale;
	    public StrTALDELORFixedPoint m_KeeperRunSpeed;
	    public StrTALDELORFixedPoint m_KeeperJumpSpeed;

	    /// <summary>
	    /// The VData fields come from CGNSaveData.GetVisualValueOfStat and the Add fields from raw
	    /// option values and bonuses. Neither set feeds the derived physical values.
	    /// </summary>
	    public float m_KickPowerVData;
	    public float m_KickAccuracyVData;
	    public float m_KeeperElasticityVData;
	    public float m_KeeperSpeedVData;

	    public int m_KickPowerVDataAdd;
	    public int m_KickAccuracyVDataAdd;
	    public int m_KeeperElasticityVDataAdd;
	    public int m_KeeperSpeedVDataAdd;

        /// <summary>
        /// Sets power and agility to 1 and each physical value to its base. That is the same result
        /// ComputeDerivedData gives at level 1 with no additions.
        /// </summary>
        public void Init()
        {
            m_Power = m_Agility = 1;
	        m_KickSpeed     = new StrTALDELORFixedPoint(CGNGameSetting.s_KickSpeedBase);
	        m_KickRadius    = new StrTALDELORFixedPoint(CGNGameSetting.s_KickRadiusBase);
	        m_KeeperScale   = new StrTALDELORFixedPoint(CGNGameSetting.s_KeeperScaleBase);
	        m_KeeperRunSpeed    = new StrTALDELORFixedPoint(CGNGameSetting.s_KeeperRunSpeedBase);
	        m_KeeperJumpSpeed   = new StrTALDELORFixedPoint(CGNGameSetting.s_KeeperJumpSpeedBase);
        }

        /// <summary>
        /// Compound growth: level 1 returns the base, and each level above multiplies by 1 +
        /// dperlevel. For example, base 10, rate 0.05 and level 3 give 10 × 1.05² = 11.025.
        /// </summary>
        private double GetDerivedValue(double basevalue, double dperlevel, int level)
        {
            return Math.Pow(1 + dperlevel, level - 1) * basevalue;
        }

        /// <summary>
        /// Kick speed and keeper scale grow with power, and kick radius and both keeper speeds grow
        /// with agility, each plus its own addition. Keeper run and jump share keeperspeedadd.
        /// Offence and defence are plain sums of the stats and the matching additions.
        /// </summary>
        public void ComputeDerivedData(int kickspeedadd, int kickradiusadd, int keeperscaleadd, int keeperspeedadd)
        {
            m_KickSpeed.SetData(GetDerivedValue(CGNGameSetting.s_KickSpeedBase, CGNGameSetting.s_KickSpeedPow, m_Power + kickspeedadd));
            m_KickRadius.SetData(GetDerivedValue(CGNGameSetting.s_KickRadiusBase, CGNGameSetting.s_KickRadiusPow, m_Agility + kickradiusadd));
            m_KeeperScale.SetData(GetDerivedValue(CGNGameSetting.s_KeeperScaleBase, CGNGameSetting.s_KeeperScalePow, m_Power + keeperscaleadd));
            m_KeeperRunSpeed.SetData(GetDerivedValue(CGNGameSetting.s_KeeperRunSpeedBase, CGNGameSetting.s_KeeperRunSpeedPow, m_Agility + keeperspeedadd));
            m_KeeperJumpSpeed.SetData(GetDerivedValue(CGNGameSetting.s_KeeperJumpSpeedBase, CGNGameSetting.s_KeeperJumpSpeedPow, m_Agility + keeperspeedadd));

            m_Offence = m_Power + m_Agility + kickspeedadd + kickradiusadd;
            m_Defence = m_Power + m_Agility + keeperscaleadd + keeperspeedadd;
        }
    }

    /// <summary>
    /// m_OriginalData is the baseline built by Setup, and m_Data is the working copy.
    /// </summary>
    public StrStatData m_OriginalData   = new StrStatData(),
                       m_Data           = new StrStatData();

    public int m_Level;

	public int m_RawPower;
	public int m_RawAgility;

    /// <summary>
    /// Indexed by skill type minus 1 and filled in Setup.
    /// </summary>
    public int[]    m_SkillLevel    = new int[3];
    public StrTALDELORFixedPoint[]  m_aSkillBonuses = new StrTALDELORFixedPoint[3];

	public int m_AddFreeOneItemUses;
	public int m_AddMaxOneItemUses;

	public int m_EXPBoostCounter;
	public int m_EXPBoostValue;
	public int m_RankBoostCounter;
	public int m_RankBoostValue;
	
	public List<int> m_UsedItems = new List<int>();
	
	public int m_Fatigue;
	public int m_SkillUnlockLevel;

	public bool m_VIPUser;

	public CGNBuffManager m_BuffManager;

	public bool m_EmoticonSent;
	public int m_CurrentEmoticon;

    public CGNTeamStat()
    {
        m_OriginalData.Init();
        m_Data.Init();

		m_BuffManager = new CGNBuffManager(this);
    }

    /// <summary>
    /// Uses integer division, so the count rises in steps of s_AddFreeItemDiv levels, counting from
    /// level + 1.
    /// </summary>
    static public int GetAddFreeOneItems(int level)
    {
        return (level + 1) / CGNGameSetting.s_AddFreeItemDiv + CGNGameSetting.s_AddFreeItemAdd;
    }

    static public int GetAddMaxOneItems(int level)
    {
        return (level + 1) / CGNGameSetting.s_AddMaxItemDiv + CGNGameSetting.s_AddMaxItemAdd;
    }

    /// <summary>
    /// Must run before the stats are used in a match. Order matters here: skill bonuses are cached
    /// before the item-up bonus reads them, and all additions are final before ComputeDerivedData
    /// runs.
    /// </summary>
    public void Setup(int _level, int powerlevel, int agillevel, int[] partindices, CGNSaveData savedata, int bonuspower, int bonusagility, int fatigue, bool vipuser)
    {
        m_Level = _level;
		
		// With this fixed value, opfact below always becomes 40, and half of 40, which is 20, is
		// used for the visual addition.
		int optionstrendfactor = 39;

		powerlevel = 20 + bonuspower;			// 신의 손길은 장착한 부품 종류와 상관 없이 20이 보장되도록
		agillevel = 20 + bonusagility;

		m_RawPower = m_OriginalData.m_Power = powerlevel;
		m_RawAgility = m_OriginalData.m_Agility = agillevel;
		m_Fatigue = fatigue;
		
		m_VIPUser = vipuser;

        CGNStageClient client = CGNStageClient.s_Singleton.m_Value;

		bool devmode = false;

        // Skill types 1 to 3 map to array slots 0 to 2.
        for (int i = 0; i < 3; ++i)
        {
            CGNSkillBase skill = savedata.m_SkillSystem.GetSkill((CGNSkillBase.ESkillType)(1 + i));

			if (devmode)
			{
				m_SkillLevel[i] = CGNSkillBase.c_MaxSkillLevel;
				m_aSkillBonuses[i] = skill.GetMaxSkillBonus();
			}
			else
			{
				m_SkillLevel[i] = skill.GetSkillLevel(savedata);
				m_aSkillBonuses[i] = skill.GetMySkillBonus(savedata);
			}
        }
		
		m_SkillUnlockLevel = 2;

        // powerlevel minus bonuspower is always 20 here, so all four visual values come from stat
        // 20.
        m_OriginalData.m_KickPowerVData         = CGNSaveData.GetVisualValueOfStat(powerlevel - bonuspower);
        m_OriginalData.m_KickAccuracyVData      = CGNSaveData.GetVisualValueOfStat(agillevel - bonusagility);
        m_OriginalData.m_KeeperElasticityVData  = CGNSaveData.GetVisualValueOfStat(powerlevel - bonuspower);
        m_OriginalData.m_KeeperSpeedVData       = CGNSaveData.GetVisualValueOfStat(agillevel - bonusagility);
		m_OriginalData.m_KickPowerVDataAdd		= m_OriginalData.m_KickAccuracyVDataAdd
												= m_OriginalData.m_KeeperElasticityVDataAdd
												= m_OriginalData.m_KeeperSpeedVDataAdd = 0;

		int kickspeedadd = 0, kickradiusadd = 0, keeperscaleadd = 0, keeperspeedadd = 0;

        CGNShopItemManager itemManager = CGNShopItemManager.s_Singleton.m_Value;
        if (itemManager != null && partindices != null)
        {
            for (int i = 0; i < partindices.Length; ++i)
            {
				// A part index listed twice counts only once; only its first occurrence adds
				// options.
				bool bOverlapped = false;
				for (int j = 0; j < i; j++)
					if (partindices[j] == partindices[i])
					{
						bOverlapped = true;
						break;
					}

				if (bOverlapped)
					continue;

                CGNShopItem shopItem = itemManager.GetShopItem(partindices[i]);
                // Parts the item manager does not know are skipped.
                if (shopItem == null)
                    continue;

				for (int j = 0; j < shopItem.m_aOptions.Length; ++j)
				{
					// val is the scaled amount for the real stats, and intval is the unscaled
					// amount for the visual additions.
					long val = shopItem.m_aOptions[j].m_Value;
					int intval = (int)shopItem.m_aOptions[j].m_Value;

					int opfact = optionstrendfactor + 1; if (opfact < 0) opfact = 0; else if (opfact >= s_aOptionMultiplys.Length) opfact = s_aOptionMultiplys.Length - 1;
					// Example: an option of 30 gives 30 × 5000000 / 10000000 = 15. The clamp below
					// then cuts scaled results above 40 to 40 and negative ones to 0.
					val = (val * s_aOptionMultiplys[opfact]) / 10000000;

					if (val < 0) val = 0; else if (val > 40) val = 40;

					// Power and agility options raise the base stats, which feed two derived
					// values each. The other four options each raise one derived value only.
					switch (shopItem.m_aOptions[j].m_Type)
					{
						case CGNShopItem.EOption.OPTION_POWER: 
							m_OriginalData.m_Power += (int)val;
							m_OriginalData.m_KickPowerVDataAdd += intval;
							m_OriginalData.m_KeeperElasticityVDataAdd += intval;
							break;
						case CGNShopItem.EOption.OPTION_AGILITY: 
							m_OriginalData.m_Agility += (int)val;
							m_OriginalData.m_KickAccuracyVDataAdd += intval;
							m_OriginalData.m_KeeperSpeedVDataAdd += intval;
							break;
						case CGNShopItem.EOption.OPTION_KICKSPEED: 
							kickspeedadd += (int)val;
							m_OriginalData.m_KickPowerVDataAdd += intval;
							break;
						case CGNShopItem.EOption.OPTION_KICKACCURACY: 
							kickradiusadd += (int)val;
							m_OriginalData.m_KickAccuracyVDataAdd += intval;
							break;
						case CGNShopItem.EOption.OPTION_KEEPERSCALE:
							keeperscaleadd += (int)val;
							m_OriginalData.m_KeeperElasticityVDataAdd += intval;
							break;
						case CGNShopItem.EOption.OPTION_KEEPERSPEED:
							keeperspeedadd += (int)val;
							m_OriginalData.m_KeeperSpeedVDataAdd += intval;
							break;
					}
				}
            }
        }

		// The item-up bonus is a multiplier: (bonus - 1) × 10 is truncated, so 1.25 gives 2. The
		// fatigue penalty and 3 for VIP are then added, and the total goes equally to all four
		// derived additions. This requires m_aSkillBonuses to be filled by the loop above.
		TALDELOR.StrTALDELORFixedPoint skillbonus = GetSkillBonus(CGNSkillBase.ESkillType.SKILL_ITEMUP) - 1;
		skillbonus *= 10;

		int skillbonusint = (int)(double)skillbonus;
		int fatiguepenalty = CGNSaveData.GetFatiguePenalty(m_Fatigue);
		skillbonusint += fatiguepenalty;
		
		if (m_VIPUser)
			skillbonusint += 3;

		kickspeedadd += skillbonusint;
		kickradiusadd += skillbonusint;
		keeperscaleadd += skillbonusint;
		keeperspeedadd += skillbonusint;

		m_OriginalData.ComputeDerivedData(kickspeedadd, kickradiusadd, keeperscaleadd, keeperspeedadd);

		// Each unit of bonus power, bonus agility or shared bonus adds one tenth of the visual
		// value at stat 20, truncated to an int.
		float optionVDataAddValue = CGNSaveData.GetVisualValueOfStat((optionstrendfactor + 1) / 2);
		int optionVDataAdd_Stat = (int)(optionVDataAddValue / 10f * bonuspower);
		int optionVDataAdd_Agility = (int)(optionVDataAddValue / 10f * bonusagility);
		int optionVDataAdd_Bonus = (int)(optionVDataAddValue / 10f * skillbonusint);

		m_OriginalData.m_KickPowerVDataAdd += optionVDataAdd_Stat + optionVDataAdd_Bonus;
		m_OriginalData.m_KickAccuracyVDataAdd += optionVDataAdd_Agility + optionVDataAdd_Bonus;
		m_OriginalData.m_KeeperElasticityVDataAdd += optionVDataAdd_Stat + optionVDataAdd_Bonus;
		m_OriginalData.m_KeeperSpeedVDataAdd += optionVDataAdd_Agility + optionVDataAdd_Bonus;

        // Struct copy, so later changes to m_Data leave the baseline intact.
        m_Data = m_OriginalData;

		// Per-match state is reset, so a reused team starts with no buffs, no used items and no
		// emoticon.
		m_BuffManager.ClearAllBuffs();

		m_UsedItems.Clear();

		m_AddFreeOneItemUses = GetAddFreeOneItems(m_Level);
		m_AddMaxOneItemUses = GetAddMaxOneItems(m_Level);
		
		m_EmoticonSent = false;
		m_CurrentEmoticon = 0;
    }

	/// <summary>
	/// Discards all changes made to m_Data since Setup by copying the baseline back.
	/// </summary>
	public void Revert() {
		m_Data = m_OriginalData;
	}

    /// <summary>
    /// SKILL_NONE and out-of-range types return one, a neutral multiplier. Valid types read the
    /// slot at type minus 1.
    /// </summary>
    public TALDELOR.StrTALDELORFixedPoint GetSkillBonus(CGNSkillBase.ESkillType skilltype)
    {
        if (skilltype == CGNSkillBase.ESkillType.SKILL_NONE || skilltype > CGNSkillBase.ESkillType.NUM_SKILLS)
            return StrTALDELORFixedPoint.s_One;

        return m_aSkillBonuses[(int)skilltype - 1];
    }

    /// <summary>
    /// Same indexing as GetSkillBonus, but a type outside the range returns level 0.
    /// </summary>
    public int GetSkillLevel(CGNSkillBase.ESkillType skilltype)
    {
        if (skilltype == CGNSkillBase.ESkillType.SKILL_NONE || skilltype > CGNSkillBase.ESkillType.NUM_SKILLS)
            return 0;

        return m_SkillLevel[(int)skilltype - 1];
    }
	
	/// <summary>
	/// Resets the emoticon state without touching the stats.
	/// </summary>
	public void InitEmoticon() {
		m_EmoticonSent = false;
		m_CurrentEmoticon = 0;
	}
};
