/*
 * Defines achievements that pass judgment on each game result the manager sends in as a code plus
 * a parameter list, with parameters[0] the stage, parameters[1] the total score and parameters[2]
 * the serial win count. Multiplayer and win-streak bases compare a count against m_TargetScore
 * that concrete subclasses set, while progress is read back from the saved standing data. Rewards
 * are paid through the owning manager's OnReward, scaled by m_CurrentData.m_RemainedAwardCount so
 * that several pending awards are paid in one call.
 */
using System.Collections.Generic;
using TALDELOR;
using UnityEngine;

public abstract class CGNAchievementMultiPlayBase : CGNAchievementBase
{
    /// <summary>
    /// The daily reset type is set once here, so both multiplayer subclasses share it and only need
    /// to set target and rewards.
    /// </summary>
    public CGNAchievementMultiPlayBase(CLHSAchievementManager aman, string name, string title) : base(aman, name, title)
    { m_ResetReachedType = TALDELOR.CLHSAchievementBase.EResetReachedType.TYPE_DAY; }

    public override bool CheckAchievement(int code, List<object> parameters)
    {
        switch((CGNAchievementBase.ECode)code)
        {
            case ECode.CODE_WIN:
            case ECode.CODE_LOSE:
            case ECode.CODE_DRAW:
                // A win, a loss and a draw all count alike; the only filter is that the stage is a
                // multiplayer one.
                if(!IsMultiPlay((CGNStageBase)parameters[0]))
                    return false;
                // The boxed value must really be an int; any other boxed type throws
                // InvalidCastException here, and that exception is left to the caller.
                int totalscore = (int)parameters[1];
                // With m_TargetScore 20, a total of 19 returns false and 20 or more returns true.
                return totalscore >= m_TargetScore;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Progress comes from the saved standing, not from any game result, so it can run ahead of or
    /// behind what CheckAchievement last saw.
    /// </summary>
    public override int GetCurrentProgress()
    { return (int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Standing0.m_NumMultiplayGames; }
}
public class CGNAchievementMultiPlay20 : CGNAchievementMultiPlayBase
{
    public CGNAchievementMultiPlay20(CLHSAchievementManager aman) : base(aman, "multi20", "arch_multi20") { m_TargetScore = 20; m_RewardGold = 1000; }
    /// <summary>
    /// The first OnReward argument is 50 per remaining award, so 2 pending awards give 100; all
    /// nine other arguments are zero.
    /// </summary>
    protected override void _GiveAllAwards()
    { ((CGNAchievementManager)m_Owner).OnReward(50 * m_CurrentData.m_RemainedAwardCount, 0, 0, 0, 0, 0, 0, 0, 0, 0); }
}
public class CGNAchievementMultiPlay100 : CGNAchievementMultiPlayBase
{
    public CGNAchievementMultiPlay100(CLHSAchievementManager aman) : base(aman, "multi100", "arch_multi100") {
        m_TargetScore = 100; m_RewardGold = 5000;
        // Every slot of m_aRewardOneItems is set to 1, matching the one-per-award item counts
        // passed in _GiveAllAwards.
        for(int i=0; i<m_aRewardOneItems.Length; i++) 
            m_aRewardOneItems[i] = 1;
    }
    protected override void _GiveAllAwards()
    {
        // Item ids 30000 to 30003 are each granted once per remaining award; with 3 pending awards
        // this passes 300, 9000, then the four ids with 3 each.
        int baseitemtid = 30000;
        ((CGNAchievementManager)m_Owner).OnReward(
            100 * m_CurrentData.m_RemainedAwardCount, 3000 * m_CurrentData.m_RemainedAwardCount,
            baseitemtid + 0, m_CurrentData.m_RemainedAwardCount, baseitemtid + 1, m_CurrentData.m_RemainedAwardCount,
            baseitemtid + 2, m_CurrentData.m_RemainedAwardCount, baseitemtid + 3, m_CurrentData.m_RemainedAwardCount
            ); 
    }
}

public class CGNAchievementRandomPerfectGame : CGNAchievementBase
{
    public CGNAchievementRandomPerfectGame(CLHSAchievementManager aman) : base(aman, "randperfgame", "arch_randperfgame")
    {
        m_ResetReachedType = CLHSAchievementBase.EResetReachedType.TYPE_DAY;
        m_TargetScore = 1; 
        for(int i=0; i<m_aRewardOneItems.Length; i++) 
            m_aRewardOneItems[i] = 1;
    }

    public override bool CheckAchievement(int code, List<object> parameters)
    {
        // Only wins count, and parameters[0] is read only after this check.
        if(code != (int)ECode.CODE_WIN) return false;
        CGNStageBase stage = (CGNStageBase)parameters[0];
        if(!IsRandomMatch(stage)) return false;
        // A perfect game here means round 3 was reached with one side at a total of 3 and the
        // other at 0, in either order; a 3–1 finish returns false.
        if(stage.m_CurrentInfo.m_CurrentRound == 3)
        {
            if((stage.m_TotalFirstScore.m_TotalScore == 3 && stage.m_TotalLastScore.m_TotalScore == 0)
                || (stage.m_TotalFirstScore.m_TotalScore == 0 && stage.m_TotalLastScore.m_TotalScore == 3))
                return true;
        }
        return false;
    }
    protected override void _GiveAllAwards()
    {
        int baseitemtid = 30000;
        ((CGNAchievementManager)m_Owner).OnReward(0, 0,
            baseitemtid + 0, m_CurrentData.m_RemainedAwardCount, baseitemtid + 1, m_CurrentData.m_RemainedAwardCount,
            baseitemtid + 2, m_CurrentData.m_RemainedAwardCount, baseitemtid + 3, m_CurrentData.m_RemainedAwardCount
            );
    }
    /// <summary>
    /// No running progress is kept for this one-shot achievement, so it always reports 0.
    /// </summary>
    public override int GetCurrentProgress()
    { return 0; }
}


public abstract class CGNAchievementRandomSerialWinBase : CGNAchievementBase
{
    public CGNAchievementRandomSerialWinBase(CLHSAchievementManager aman, string name, string title) : base(aman, name, title)
    { m_ResetReachedType = TALDELOR.CLHSAchievementBase.EResetReachedType.TYPE_DAY; }

    public override bool CheckAchievement(int code, List<object> parameters)
    {
        switch((CGNAchievementBase.ECode)code)
        {
            case ECode.CODE_WIN:
                if(!IsRandomMatch((CGNStageBase)parameters[0]))
                    return false;
                // The streak is read from parameters[2], so the caller's list needs at least three
                // entries for a random-match win.
                int serwins = (int)parameters[2];
                return serwins >= m_TargetScore;
            default:
                return false;
        }
    }
    public override int GetCurrentProgress()
    { return (int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Standing0.m_NumSerialWins; }
}
public class CGNAchievementRandomSerialWin3 : CGNAchievementRandomSerialWinBase
{
    public CGNAchievementRandomSerialWin3(CLHSAchievementManager aman) : base(aman, "randserwin3", "arch_randserwin3") { m_TargetScore = 3; m_RewardGold = 2000; }
    protected override void _GiveAllAwards()
    { ((CGNAchievementManager)m_Owner).OnReward(100 * m_CurrentData.m_RemainedAwardCount, 0, 0, 0, 0, 0, 0, 0, 0, 0); }
}
public class CGNAchievementRandomSerialWin10 : CGNAchievementRandomSerialWinBase
{
    public CGNAchievementRandomSerialWin10(CLHSAchievementManager aman) : base(aman, "randserwin10", "arch_randserwin10") {
        m_TargetScore = 10; m_RewardGold = 10000;
        // Each item slot holds 2, agreeing with the doubled item counts given out in
        // _GiveAllAwards.
        for(int i=0; i<m_aRewardOneItems.Length; i++) 
            m_aRewardOneItems[i] = 2;
    }
    protected override void _GiveAllAwards()
    {
        // With 1 pending award this passes 200 and 5000, then 2 each of items 30000 to 30003.
        int baseitemtid = 30000;
        ((CGNAchievementManager)m_Owner).OnReward(
            200 * m_CurrentData.m_RemainedAwardCount, 5000 * m_CurrentData.m_RemainedAwardCount,
            baseitemtid + 0, m_CurrentData.m_RemainedAwardCount*2, baseitemtid + 1, m_CurrentData.m_RemainedAwardCount*2,
            baseitemtid + 2, m_CurrentData.m_RemainedAwardCount*2, baseitemtid + 3, m_CurrentData.m_RemainedAwardCount*2
            );
    }
}
