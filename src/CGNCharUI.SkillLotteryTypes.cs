/*
 * Declares the skill lottery's status steps, from ready through rolling to result, and one lottery
 * outcome's record: skill, potion item, gold and a count.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region SkillLottery
    enum ESkillLotteryStatus
    {
        READY,
        START,
        ROLLING,
        RESULTING,
        RESULT,
    }
    struct StrSkillLotteryResult
    {
        public int m_SkillCode;
        public int m_PotionItemCode;
        public int m_Gold;
        public int m_Num;
    }
    #endregion
}
