/*
 * Builds computer-controlled opponents for a match and applies the day's event to the game
 * settings. Opponent names and taunts come from two shared string tables. CheckNickAndRidicules
 * loads them on demand through CLoadSaver, or SetMobStrings installs them directly. CreateMob
 * checks the tables first and returns null if they are still missing. League games then get a
 * random opponent scaled to the league's level range. GAME_RANDOM games read the player's game
 * counter and produce either a random opponent scaled to the player or one of three bosses, and
 * the boss paths also raise reward factors on the caller's CGNGameSetting in place.
 */
using System;
using UnityEngine;
using TALDELOR;

static public class CGNStageServerCommon
{
	/// <summary>
	/// Every random choice in this class comes from this one shared generator, so the results
	/// depend on the order of calls across all the mobs created.
	/// </summary>
	static System.Random s_Random = new System.Random();
    /// <summary>
    /// Both tables are null until they are loaded or set. They are indexed at a random position, so
    /// an empty array would throw on that lookup in CreateMob.
    /// </summary>
    static public string[] s_MobNicknames = null, s_MobRidicules = null;

    /// <summary>
    /// Stores the given arrays as the shared tables without copying them. Passing null for either
    /// one makes the next CheckNickAndRidicules call try to load from file again.
    /// </summary>
    static public void SetMobStrings(string[] nicknames, string[] ridicules)
    {
        s_MobNicknames = nicknames;
        s_MobRidicules = ridicules;
    }

    /// <summary>
    /// Returns true only when both tables are present. If either is null, it loads both from the
    /// language file. The second check is needed because a successful load does not by itself show
    /// that both arrays were filled.
    /// </summary>
    static public bool CheckNickAndRidicules(string lang)
    {
        if (s_MobNicknames == null || s_MobRidicules == null)
        {
            CLoadSaver loadsaver = new CLoadSaver();
            if (!loadsaver.Load(lang))
                return false;
        }

        if (s_MobNicknames == null || s_MobRidicules == null)
            return false;

        return true;
    }

    /// <summary>
    /// Reads and writes both string tables through the TALDELOR serializer, in the order nicknames then
    /// taunts. Load and Save must keep that order.
    /// </summary>
    public class CLoadSaver : ILHSSerializable
    {
        /// <summary>
        /// The same header is passed to both the load and the save processor, so the file is read
        /// and written with one marker.
        /// </summary>
        static private byte[] s_FileHeader = { 0x4D, 0x53, 0x54, 0x52 /* "MSTR" */ };

        /// <summary>
        /// A null or empty language falls back to Kor, so the empty string passed by CreateMob
        /// gives ETC/Mobstring_Kor.dat.
        /// </summary>
        public string GetFullFileName(string lang)
        {
            if (string.IsNullOrEmpty(lang))
                lang = "Kor";

            return string.Format("ETC/Mobstring_{0}.dat", lang);
        }

        /// <summary>
        /// Serializer callback. The ref arguments let a load assign the static tables directly,
        /// replacing both arrays at once.
        /// </summary>
        public bool _Serialize_DontCall_(CLHSSerializerBase ser)
        {
            ser.AddArray(ref CGNStageServerCommon.s_MobNicknames).AddArray(ref CGNStageServerCommon.s_MobRidicules);
            return true;
        }

        /// <summary>
        /// Returns false when the load processor reports failure or when it throws. If it throws,
        /// the method logs the language and the exception text and resets the shared exception flag
        /// before returning.
        /// </summary>
        public bool Load(string lang)
        {
            try
            {
                if (!CLHSLoadProcessor.Load(s_FileHeader, lang, this))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Mob strings {0} load failed: {1}", new object[] { lang, e.ToString() });
                CLHSThrowCommon.s_ExceptionThrowed = false;
                return false;
            }

            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Mob Strings {0} Loading Finished", new object[] { lang });
            return true;
        }

        /// <summary>
        /// Writes the current static tables with format version 1. Unlike Load it has no try block,
        /// so an exception from the save processor reaches the caller.
        /// </summary>
        public bool Save(string lang)
        {
            if (!CLHSSaveProcessor.Save(s_FileHeader, 1, lang, this))
            {
                return false;
            }

            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Mob strings {0} Saving Finished", new object[] { lang });
            return true;
        }
    }

    /// <summary>
    /// Applies today's daily event to a setting: the emblem bonus is reset to zero, then one factor
    /// is adjusted according to the event. The adjustments multiply or add to existing values, so
    /// running this twice on one setting compounds them. For example, an EXP factor of 1.0 becomes
    /// 4.0 under EVENT_EXP2X.
    /// </summary>
    static public void SetupGameSetting(CGNGameSetting setting)
    {
        setting.m_EmblemBonus = 0;
        setting.m_CurrentDailyEvent = CGNGameSetting.GetCurrentDailyEvent();
        switch (setting.m_CurrentDailyEvent)
        {
            case CGNGameSetting.EDailyEvent.EVENT_EXP2X: setting.m_EXPFactor *= 2.0; break;
            case CGNGameSetting.EDailyEvent.EVENT_GOLD2X: setting.m_GoldFactor *= 1.5; break;
            case CGNGameSetting.EDailyEvent.EVENT_NUMITEM: ++setting.m_NumFreeItems; setting.m_NumMaxItems += 3; break;
            // Events with an empty case leave the setting unchanged here. EVENT_EMBLEM2X takes
            // effect at the end of CreateMob instead.
            case CGNGameSetting.EDailyEvent.EVENT_EMBLEM2X: break;
            case CGNGameSetting.EDailyEvent.EVENT_MORE_RANKBOOST: break;
			case CGNGameSetting.EDailyEvent.EVENT_LOTTERY: break;
			case CGNGameSetting.EDailyEvent.EVENT_CARDPOWERUP: break;
        }
    }

	/// <summary>
	/// Returns a new opponent, or null when the string tables cannot be loaded or when a
	/// GAME_RANDOM counter's next code is neither NONE nor a boss. Each path chooses stats,
	/// equipment, AI level, record, taunt and three skill levels. The common tail then adds the
	/// stat bonuses, writes positive skill levels and fills the one-time items.
	/// </summary>
	static public CMobInfo CreateMob(int userlevel, int usergamecounter, CGNGameSetting gamesetting, CGNStageBase.EGameType gametype)
    {
        // The empty language falls back to the default file; see GetFullFileName.
        if (!CheckNickAndRidicules(string.Empty))
            return null;

        CMobInfo ret = new CMobInfo();

        // These skill levels stay 0 unless a path sets them. A 0 leaves the mob's existing skill
        // level untouched at the end.
        int kickspeedlevel = 0, kickradiuslevel = 0, keeperspeedlevel = 0;

        CGNSaveData.EGameCounterCode curcode, nextcode;
        int counter;
        // counter and nextcode drive only the GAME_RANDOM path; the league path ignores them.
        CGNSaveData.AnalizeGameCounter(out curcode, out nextcode, out counter, usergamecounter);
        // Any game type other than GAME_RANDOM is treated as a league game.
        if (gametype != CGNStageBase.EGameType.GAME_RANDOM) {

			ret.m_MobTemplateName = "Random";

			ret.m_SaveData.m_NickName = s_MobNicknames[s_Random.Next(0, s_MobNicknames.Length)];

			ret.m_SaveData.m_NickFont = string.Empty;
			// The portrait code is drawn from 1 to 30 and the back number from 0 to 99, because
			// Next's upper bound is exclusive.
			ret.m_SaveData.m_PortraitCode = s_Random.Next(1, 31);;
			ret.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
			ret.m_SaveData.m_BackNumber = (short)s_Random.Next(0, 100);
            CGNGameSetting.CGNLeagueSetting leaguesetting = CGNGameSetting.GetLeagueSetting(gametype);

            int level, power, agility;
            // Level, power and agility are drawn within the league's configured level range.
            CGNSaveData.MakeRandomStat(out level, out power, out agility, s_Random, leaguesetting.m_MinLevel, leaguesetting.m_MaxLevel);
			ret.m_SaveData.m_Level = level;
			ret.m_SaveData.m_PowerLevel = power;
			ret.m_SaveData.m_AgilityLevel = agility;

			int[] equiped = new int[5];
			// League mobs always wear equipment of grade 3, the top grade the random path can
			// reach. Each of the five slots is then decoded into an item index and a variation.
			CGNCharacter.WearRandomEquips(equiped, ret.m_SaveData.m_Sex, (int)ret.m_SaveData.m_Level, (int)ret.m_SaveData.m_PowerLevel, (int)ret.m_SaveData.m_AgilityLevel, 3);
			for (int i = 0; i < equiped.Length; ++i)
			{
				short index;
				short variation;
				CGNShopItem.DecodePartEquip(out index, out variation, equiped[i]);
				ret.m_SaveData.m_aPartItemIndices[i] = index;
				ret.m_SaveData.m_aPartItemVariations[i] = variation;
			}

			if (gametype == CGNStageBase.EGameType.GAME_LEAGUE1) {
				ret.m_AILevel = 2;
			} else if (gametype == CGNStageBase.EGameType.GAME_LEAGUE2){
				ret.m_AILevel = 3;
			} else {
				ret.m_AILevel = 4;
			}

			float leagueMinRate = 0.4f;
			float leagueMaxRate = 0.6f;
			// The win ratio falls between 0.4 and 0.6 for every league.
			float rand = (float)(s_Random.NextDouble() * (leagueMaxRate - leagueMinRate) + leagueMinRate);
			
			var standing = ret.m_SaveData.GetStanding(gametype);

			// Sunday is 0 in DayOfWeek. Mapping it to 7 makes the record ceiling grow through the
			// week, from under 30 games on Monday to under 210 on Sunday.
			int dayOfTheWeek = (int)CLHSTime.GetCurrentDateTime().DayOfWeek;
			if (dayOfTheWeek == 0) {
				dayOfTheWeek = 7;
			}

			int h = s_Random.Next(0, 30 * dayOfTheWeek);

			// Losses are the remainder, so wins plus losses always equal h. For example, h of 100
			// and a ratio of 0.45 give 45 wins and 55 losses.
			standing.m_NumWin = (int)(h * rand);
			standing.m_NumLose = (int)(h - standing.m_NumWin);

			ret.m_SaveData.m_CustomRidiculeMessage = s_MobRidicules[s_Random.Next(0, s_MobRidicules.Length)];

			// Each skill is drawn from a three-level window: 6–8 in league 1, 9–11 in league 2 and
			// 11–13 otherwise. The result is then clamped to the maximum skill level.
			if (gametype == CGNStageBase.EGameType.GAME_LEAGUE1)
			{
				kickspeedlevel = s_Random.Next(3) + 6;
				kickradiuslevel = s_Random.Next(3) + 6;
				keeperspeedlevel = s_Random.Next(3) + 6;
			}
            else if (gametype == CGNStageBase.EGameType.GAME_LEAGUE2)
            {
                kickspeedlevel = s_Random.Next(3) + 9;
                kickradiuslevel = s_Random.Next(3) + 9;
                keeperspeedlevel = s_Random.Next(3) + 9;
            }
            else
            {
                kickspeedlevel = s_Random.Next(3) + 11;
                kickradiuslevel = s_Random.Next(3) + 11;
                keeperspeedlevel = s_Random.Next(3) + 11;
            }
			if (kickspeedlevel < 0) kickspeedlevel = 0;
			if (kickspeedlevel > CGNSkillBase.c_MaxSkillLevel) kickspeedlevel = CGNSkillBase.c_MaxSkillLevel;
			if (kickradiuslevel < 0) kickradiuslevel = 0;
			if (kickradiuslevel > CGNSkillBase.c_MaxSkillLevel) kickradiuslevel = CGNSkillBase.c_MaxSkillLevel;
			if (keeperspeedlevel < 0) keeperspeedlevel = 0;
			if (keeperspeedlevel > CGNSkillBase.c_MaxSkillLevel) keeperspeedlevel = CGNSkillBase.c_MaxSkillLevel;

        }
        else {

		// Random games branch on the code for the player's next counter position.
		switch (nextcode)
        {
            case CGNSaveData.EGameCounterCode.NONE:
		        {
			        ret.m_MobTemplateName = "Random";

			        ret.m_SaveData.m_NickName = s_MobNicknames[s_Random.Next(0, s_MobNicknames.Length)];
			        ret.m_SaveData.m_NickFont = string.Empty;
			        ret.m_SaveData.m_PortraitCode = s_Random.Next(1, 31);
			        ret.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
			        ret.m_SaveData.m_BackNumber = (short)s_Random.Next(0, 100);

                    int level, power, agility;
                    // The mob's level is drawn within three levels of the player's.
                    CGNSaveData.MakeRandomStat(out level, out power, out agility, s_Random, userlevel - 3, userlevel + 3);
			        ret.m_SaveData.m_Level = level;
			        ret.m_SaveData.m_PowerLevel = power;
			        ret.m_SaveData.m_AgilityLevel = agility;

			        int[] equiped = new int[5];
			        int equip_params = 0;
			        // Equipment grade follows mob level: 0 below 10, 1 for 10–19, 2 for 20–29 and
			        // 3 from 30.
			        if (ret.m_SaveData.m_Level < 10)
				        equip_params = 0;
			        else if (ret.m_SaveData.m_Level < 20)
				        equip_params = 1;
			        else if (ret.m_SaveData.m_Level < 30)
				        equip_params = 2;
			        else
				        equip_params = 3;

			        int ai_level = 0;
			        // A second ceiling comes from the game counter. Raising it to at least
			        // equip_params keeps the Next range below from being empty.
			        if (counter < 6)
				        ai_level = 0;
			        else if (counter < 9)
				        ai_level = 1;
			        else if (counter < 11)
				        ai_level = 2;
			        else
				        ai_level = 3;
			        if (ai_level < equip_params)
				        ai_level = equip_params;

				    // Draws a grade from equip_params to ai_level inclusive. For example, level 25
				    // gives equip_params 2. Counter 7 gives a ceiling of 1, raised to 2, so the
				    // grade is 2. Counter 12 gives a ceiling of 3, so the grade is 2 or 3. This
				    // value only picks equipment; m_AILevel is set separately below.
				    ai_level = s_Random.Next(equip_params, ai_level + 1);
				    CGNCharacter.WearRandomEquips(equiped, ret.m_SaveData.m_Sex, (int)ret.m_SaveData.m_Level, (int)ret.m_SaveData.m_PowerLevel, (int)ret.m_SaveData.m_AgilityLevel, ai_level);
			        for (int i = 0; i < equiped.Length; ++i)
			        {
				        short index;
				        short variation;
				        CGNShopItem.DecodePartEquip(out index, out variation, equiped[i]);
				        ret.m_SaveData.m_aPartItemIndices[i] = index;
				        ret.m_SaveData.m_aPartItemVariations[i] = variation;
			        }

			        // The opponent's AI level is 1 below counter 7, 2 for 7–11 and 3 from 12.
			        if (counter >= 12)
				        ret.m_AILevel = 3;
			        else if (counter >= 7)
				        ret.m_AILevel = 2;
			        else
				        ret.m_AILevel = 1;

			        int dayOfTheWeek = (int)CLHSTime.GetCurrentDateTime().DayOfWeek;
			        if (dayOfTheWeek == 0) {
						dayOfTheWeek = 7;
			        }

                    int h = s_Random.Next(0, 30 * dayOfTheWeek);
			        // Caps the record by the mob's total experience. If the draw exceeds a 250th
			        // of that total, h is redrawn below the limit, and a limit of 0 gives h 0.
			        long totalexp = CGNSaveData.GetTotalEXP((int)ret.m_SaveData.m_Level);
			        long reasonablexp = totalexp / 250;
			        if (h > reasonablexp)
				        h = s_Random.Next((int)reasonablexp);

			        float randmin = 0.4f, randmax = 0.6f;
			        // The win ratio range rises with the AI level, so stronger opponents show
			        // better records.
			        switch (ret.m_AILevel)
			        {
				        case 1: randmin = 0.2f; randmax = 0.4f; break;
				        case 2: randmin = 0.4f; randmax = 0.6f; break;
				        case 3: randmin = 0.6f; randmax = 0.8f; break;
				        case 4: randmin = 0.8f; randmax = 1.0f; break;
			        }
			        float rand = (float)(s_Random.NextDouble() * (randmax - randmin) + randmin);
			
			        CGNSaveData.CStanding standing = ret.m_SaveData.GetStanding(gametype);
			        standing.m_NumWin = (int)(h * rand);
			        standing.m_NumLose = (int)(h - standing.m_NumWin);

			        ret.m_SaveData.m_CustomRidiculeMessage = s_MobRidicules[s_Random.Next(0, s_MobRidicules.Length)];

			        // Skill windows by counter are 6–8 from 13, 4–6 from 9, 2–4 from 5 and 0–2
			        // otherwise. Mob level then shifts them by -2 below 10, -1 below 20 and +1
			        // from 30, and the result is clamped to 0 through the maximum. Example:
			        // counter 10 and level 8 draw 4–6, which shifts to 2–4.
			        if (counter >= 13)
			        {
				        kickspeedlevel = s_Random.Next(3) + 6;
				        kickradiuslevel = s_Random.Next(3) + 6;
				        keeperspeedlevel = s_Random.Next(3) + 6;
			        }
			        else if (counter >= 9)
			        {
				        kickspeedlevel = s_Random.Next(3) + 4;
				        kickradiuslevel = s_Random.Next(3) + 4;
				        keeperspeedlevel = s_Random.Next(3) + 4;
			        }
			        else if (counter >= 5)
			        {
				        kickspeedlevel = s_Random.Next(3) + 2;
				        kickradiuslevel = s_Random.Next(3) + 2;
				        keeperspeedlevel = s_Random.Next(3) + 2;
			        }
			        else
			        {
				        kickspeedlevel = s_Random.Next(3);
				        kickradiuslevel = s_Random.Next(3);
				        keeperspeedlevel = s_Random.Next(3);
			        }
			        if (ret.m_SaveData.m_Level < 10)
			        {
				        kickspeedlevel -= 2;
				        kickradiuslevel -= 2;
				        keeperspeedlevel -= 2;
			        }
			        else if (ret.m_SaveData.m_Level < 20)
			        {
				        --kickspeedlevel;
				        --kickradiuslevel;
				        --keeperspeedlevel;
			        }
			        else if (ret.m_SaveData.m_Level >= 30)
			        {
				        ++kickspeedlevel;
				        ++kickradiuslevel;
				        ++keeperspeedlevel;
			        }
			        if (kickspeedlevel < 0) kickspeedlevel = 0;
			        if (kickspeedlevel > CGNSkillBase.c_MaxSkillLevel) kickspeedlevel = CGNSkillBase.c_MaxSkillLevel;
			        if (kickradiuslevel < 0) kickradiuslevel = 0;
			        if (kickradiuslevel > CGNSkillBase.c_MaxSkillLevel) kickradiuslevel = CGNSkillBase.c_MaxSkillLevel;
			        if (keeperspeedlevel < 0) keeperspeedlevel = 0;
			        if (keeperspeedlevel > CGNSkillBase.c_MaxSkillLevel) keeperspeedlevel = CGNSkillBase.c_MaxSkillLevel;

		        }
                break;
            // Boss fights change the caller's settings in place: higher gold, EXP and win-rank
            // factors, no rank loss on defeat, and the boss index. Boss stats are balanced at the
            // player's level.
            case CGNSaveData.EGameCounterCode.BOSS1:
		        {
			        gamesetting.m_GoldFactor *= 2.0;
			        gamesetting.m_EXPFactor *= 2.0;
			        gamesetting.m_WinRankFactor *= 10;
			        gamesetting.m_LoseRankFactor = 0;
			        gamesetting.m_BossIndex = 1;

			        ret.m_MobTemplateName = "Coach";

			        ret.m_SaveData.m_NickName = "coach";

			        ret.m_SaveData.m_NickFont = string.Empty;
			        ret.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
			        ret.m_SaveData.m_BackNumber = (short)100;
			        ret.m_SaveData.m_Level = userlevel;

			        int power, agility;
			        CGNSaveData.MakeBalancedStat(out power, out agility, (int)ret.m_SaveData.m_Level);
			        ret.m_SaveData.m_PowerLevel = power;
			        ret.m_SaveData.m_AgilityLevel = agility;

			        int[] equiped = new int[5];
			        CGNCharacter.WearRandomEquips(equiped, ret.m_SaveData.m_Sex, (int)ret.m_SaveData.m_Level, (int)ret.m_SaveData.m_PowerLevel, (int)ret.m_SaveData.m_AgilityLevel, 3);
			        for (int i = 0; i < equiped.Length; ++i)
			        {
				        short index;
				        short variation;
				        CGNShopItem.DecodePartEquip(out index, out variation, equiped[i]);
				        ret.m_SaveData.m_aPartItemIndices[i] = index;
				        ret.m_SaveData.m_aPartItemVariations[i] = variation;
			        }

			        ret.m_AILevel = 2;

			        kickspeedlevel = kickradiuslevel = keeperspeedlevel = 7;

		        }
                break;
            // The second boss also gets 10 bonus power and agility, added in the common tail, plus
            // AI level 3 and skills at 10. Its equipment slots are not assigned here.
            case CGNSaveData.EGameCounterCode.BOSS2:
		        {
			        gamesetting.m_GoldFactor *= 5.0;
			        gamesetting.m_EXPFactor *= 3.0;
			        gamesetting.m_WinRankFactor *= 30;
			        gamesetting.m_LoseRankFactor = 0;
			        gamesetting.m_BossIndex = 2;

			        ret.m_MobTemplateName = "BruceLee";

			        ret.m_SaveData.m_NickName = "brucelee";

			        ret.m_SaveData.m_NickFont = string.Empty;
			        ret.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
			        ret.m_SaveData.m_BackNumber = (short)100;
			        ret.m_SaveData.m_Level = userlevel;

			        int power, agility;
			        CGNSaveData.MakeBalancedStat(out power, out agility, (int)ret.m_SaveData.m_Level);
			        ret.m_SaveData.m_PowerLevel = power;
			        ret.m_SaveData.m_AgilityLevel = agility;

			        ret.m_BonusPower = 10;
			        ret.m_BonusAgility = 10;

			        ret.m_AILevel = 3;

			        kickspeedlevel = kickradiuslevel = keeperspeedlevel = 10;

		        }
                break;
            // The third boss has the largest reward multipliers, AI level 4 and every skill at the
            // maximum level.
            case CGNSaveData.EGameCounterCode.BOSS3:
		        {
			        gamesetting.m_GoldFactor *= 10.0;
			        gamesetting.m_EXPFactor *= 5.0;
			        gamesetting.m_WinRankFactor *= 100;
			        gamesetting.m_LoseRankFactor = 0;
			        gamesetting.m_BossIndex = 3;

			        ret.m_MobTemplateName = "Boss";

			        ret.m_SaveData.m_NickName = "boss";

			        ret.m_SaveData.m_NickFont = string.Empty;
			        ret.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
			        ret.m_SaveData.m_BackNumber = (short)100;
			        ret.m_SaveData.m_Level = userlevel;

			        int power, agility;
			        CGNSaveData.MakeBalancedStat(out power, out agility, (int)ret.m_SaveData.m_Level);
			        ret.m_SaveData.m_PowerLevel = power;
			        ret.m_SaveData.m_AgilityLevel = agility;

			        ret.m_BonusPower = 10;
			        ret.m_BonusAgility = 10;

			        ret.m_AILevel = 4;

			        kickspeedlevel = kickradiuslevel = keeperspeedlevel = CGNSkillBase.c_MaxSkillLevel;

		        }
                break;
            // Any other next code yields no opponent.
            default:
                return null;
        }
		}

        // The emblem event acts here on the setting's current emblem bonus, after any boss changes
        // to the same setting.
        if (gamesetting.m_CurrentDailyEvent == CGNGameSetting.EDailyEvent.EVENT_EMBLEM2X)
            gamesetting.m_EmblemBonus *= 2;

        // The bonuses are 0 except for BOSS2 and BOSS3, which add 10 to each stat on top of the
        // balanced values.
        ret.m_SaveData.m_PowerLevel += ret.m_BonusPower;
        ret.m_SaveData.m_AgilityLevel += ret.m_BonusAgility;

        // Slots 0, 1 and 2 receive the three levels in the order computed above. A level of 0
        // leaves that slot as it was.
        if (kickspeedlevel > 0)
            ret.m_SaveData.m_SkillSystem.m_aSkills[0].m_CurrentSkillLevel = kickspeedlevel;
        if (kickradiuslevel > 0)
            ret.m_SaveData.m_SkillSystem.m_aSkills[1].m_CurrentSkillLevel = kickradiuslevel;
        if (keeperspeedlevel > 0)
            ret.m_SaveData.m_SkillSystem.m_aSkills[2].m_CurrentSkillLevel = keeperspeedlevel;

		// Every one-time item slot gets a count of 10000.
		for (int i = 0; i < ret.m_SaveData.m_aOneTimeItems.Length; ++i)
            ret.m_SaveData.m_aOneTimeItems[i] = 10000;

        return ret;
    }

    /// <summary>
    /// Result of CreateMob: the opponent's save data plus values the match needs alongside it. The
    /// AI level defaults to 1 and both stat bonuses default to 0.
    /// </summary>
    public class CMobInfo
    {
        public CGNSaveData m_SaveData  = new CGNSaveData();
        public string      m_MobTemplateName;
        public int         m_AILevel   = 1;
        public int         m_BonusPower, m_BonusAgility;
    }
}
