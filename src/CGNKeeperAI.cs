/*
 * Drives a computer-controlled team each frame from its status. When the status changes it rolls
 * random delays; then, during kick setup, it picks a kick target and power, and during computation
 * it places its keeper near the predicted ball position. It can also use one-time items, with a
 * chance that grows with round, difficulty, boss and short matches. Update returns early until the
 * stage singleton, its computing object and both keepers exist.
 */
using UnityEngine;
using TALDELOR;

public class CGNKeeperAI
{
    private CGNTeam m_Team;
    /// <summary>
    /// Expected range is 1 to 4; other values leave the difficulty switches unmatched, so the
    /// keeper delay keeps its old value and the keeper spread stays 0.
    /// </summary>
    public int m_Difficulty = 1;
    public bool m_UseOnetimeItems = false;

    /// <summary>
    /// Last status seen; a change in m_Team.m_Status rolls new timers once per transition.
    /// </summary>
    private CGNTeam.EStatus m_CurrentTeamStatus;
    private float m_KickSetupTime;
    private float m_KeeperSetupTime;
    /// <summary>
    /// Set to -1 once items have been tried, so items are considered at most once per status entry.
    /// </summary>
    private float m_UseItemTime;
    private bool m_DefencePerformed;

    public CGNKeeperAI(CGNTeam team)
    {
        m_Team = team;
    }

    /// <summary>
    /// The result is a multiplied weight compared against Random.value; with three max items,
    /// unused free items, round 4, difficulty 2, no boss and five rounds it is (0.2 + 0.18) * 2 =
    /// 0.76. Above 1 the check always passes.
    /// </summary>
    private float GetUseItemProbility()
    {
        CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
        int numFree = stage.m_GameSetting.m_NumFreeItems + m_Team.m_Stat.m_AddFreeOneItemUses;
        int numMax = stage.m_GameSetting.m_NumMaxItems + m_Team.m_Stat.m_AddMaxOneItemUses;
        float weight = 0.2f + 0.06f * numMax;
        if(m_Team.m_Stat.m_UsedItems.Count < numFree) {
            weight *= 2.0f;
        }
        // Rounds outside 1 to 10 leave the weight unchanged.
        switch(stage.m_CurrentInfo.m_CurrentRound) {
        case 1: weight *= 0.2f; break;
        case 2: weight *= 0.4f; break;
        case 3: weight *= 0.7f; break;
        case 4: weight *= 1.0f; break;
        case 5: weight *= 1.2f; break;
        case 6: weight *= 1.4f; break;
        case 7: weight *= 1.6f; break;
        case 8: weight *= 1.8f; break;
        case 9: weight *= 2.0f; break;
        case 10: weight *= 2.0f; break;
        }
        switch(m_Difficulty) {
        case 1: weight *= 0.7f; break;
        case 2: weight *= 1.0f; break;
        case 3: weight *= 1.5f; break;
        case 4: weight *= 2.0f; break;
        }
        switch(stage.m_GameSetting.m_BossIndex) {
        case 1: weight *= 1.5f; break;
        case 2: weight *= 2.0f; break;
        case 3: weight *= 3.0f; break;
        }
        // Shorter matches raise the chance: one round times 5, two rounds times 3, three or four
        // rounds times 2.
        if(stage.m_MaxRounds < 2) {
            weight *= 5.0f;
        }
        else
        if(stage.m_MaxRounds < 3) {
            weight *= 3.0f;
        }
        else
        if(stage.m_MaxRounds < 5) {
            weight *= 2.0f;
        }
        return weight;
    }

    public void Update()
    {
        CGNStageClient stage = CGNStageClient.s_Singleton.m_Value;
        if(stage==null || stage.m_Computing==null || stage.m_FirstKeeper==null || stage.m_LastKeeper==null) {
            return;
        }
        if(m_Team==null) {
            return;
        }
        if(m_Team.m_Status!=m_CurrentTeamStatus) {
            switch(m_Team.m_Status) {
            case CGNTeam.EStatus.STATUS_INTROKICK:
            case CGNTeam.EStatus.STATUS_SETUPKICK:
                // The kick fires after a delay in [0, 2) seconds, and items are tried at some
                // point within that delay.
                m_KickSetupTime = UnityEngine.Random.value * 2.0f;
                m_UseItemTime = UnityEngine.Random.value * m_KickSetupTime;
                break;
            case CGNTeam.EStatus.STATUS_WAITKICK:
                m_UseItemTime = UnityEngine.Random.value * 2.0f;
                break;
            case CGNTeam.EStatus.STATUS_COMPUTE:
                // Only this team's keeper, while it is the one being computed, gets a new reaction
                // delay and a reset defence flag.
                if(m_Team.m_Keeper==stage.m_Computing.m_CurrentKeeper) {
                    switch(m_Difficulty) {
                        // Higher difficulty reacts faster: difficulty 1 waits 0.7 to 1.3 seconds,
                        // difficulty 4 waits 0.4 to 0.7.
                        case 1: m_KeeperSetupTime = UnityEngine.Random.value * 0.6f + 0.7f; break;
                        case 2: m_KeeperSetupTime = UnityEngine.Random.value * 0.5f + 0.6f; break;
                        case 3: m_KeeperSetupTime = UnityEngine.Random.value * 0.4f + 0.5f; break;
                        case 4: m_KeeperSetupTime = UnityEngine.Random.value * 0.3f + 0.4f; break;
                    }
                    m_DefencePerformed = false;
                }
                break;
            }
            m_CurrentTeamStatus = m_Team.m_Status;
        }
        switch(m_Team.m_Status) {
        case CGNTeam.EStatus.STATUS_SETUPKICK:
            // The first item is 30001 with 30% chance, else 30000; the second, at 0.7 times the
            // weight, is the other of the pair, or 30000 if none was used first.
            if(m_UseOnetimeItems && m_UseItemTime>=0 && m_Team.m_StatusTime>=m_UseItemTime) {
                short firstItem=0;
                if(UnityEngine.Random.value < GetUseItemProbility()) {
                    firstItem = ((UnityEngine.Random.value<0.3f) ?((short)30001) :((short)30000));
                    stage.m_Addon.ProcessCommand_UseOneTimeItem(m_Team, firstItem);
                }
                if(UnityEngine.Random.value < GetUseItemProbility() * 0.7f) {
                    firstItem = (firstItem==30000) ?((short)30001) :((short)30000);
                    stage.m_Addon.ProcessCommand_UseOneTimeItem(m_Team, firstItem);
                }
                m_UseItemTime = -1f;
            }
            if(m_Team.m_StatusTime - CGNStageClient.s_SetupKickDelayTime >= m_KickSetupTime) { // give opposit team time to do
                float kickpower, xwidth;
                float zstart, xstart, xrange;
                Vector2 targetoffset = Vector2.zero;
                bool islefttarget = UnityEngine.Random.value>0.5f;
                switch(m_Difficulty) {
                case 1:
                case 2:
                default:
                    kickpower = 0.2f+UnityEngine.Random.value*0.3f;
                    xstart = (float)(double)CGNComputing.s_GoalRect.width/2;
                    zstart = (float)(double)CGNComputing.s_GoalRect.height;
                    xrange = (float)(double)CGNComputing.s_GoalRect.width/5;
                    xwidth = 0;
                    break;
                case 3:
                case 4:
                    if(m_Difficulty==3) {
                        kickpower = 0.4f+UnityEngine.Random.value*0.3f;
                    }
                    else {
                        kickpower = 0.5f+UnityEngine.Random.value*0.5f;
                    }
                    // Harder levels inset the target by half the kick speed at that power, with
                    // xstart kept at least 1.5 times that inset.
                    xwidth = CGNStageBase.GetKickSpeedWithPower((float)(double)m_Team.m_Stat.m_Data.m_KickRadius, kickpower) * 0.5f;
                    xstart = (float)(double)CGNComputing.s_GoalRect.width/2-xwidth;
                    if(xstart < xwidth*1.5f ) {
                        xstart = xwidth*1.5f;
                    }
                    zstart = (float)(double)CGNComputing.s_GoalRect.height-xwidth;
                    xrange = xstart;
                    // Cleared so the y offset starts at 0 for every difficulty.
                    xwidth = 0;
                    break;
                }
                // In 30% of kicks the chosen power is replaced by -10, whatever the difficulty.
                if(UnityEngine.Random.value<0.3f) {
                    kickpower = -10f;
                }
                // At difficulty 1, xstart = 0.5w - 0.2w = 0.3w, so x falls in [0.2w, 0.5w),
                // negated for the right side; at levels 3 and 4 the span is 0 and x always equals
                // ±xrange.
                xstart -= xrange;
                if(xstart<0) xstart = 0;
                if(!islefttarget) {
                    xstart=-xstart;
                    xrange=-xrange;
                }
                if(zstart<0) zstart=0;
                targetoffset.x=UnityEngine.Random.value*xstart+xrange;
                targetoffset.y=UnityEngine.Random.value*zstart+xwidth;
                m_Team.m_KickTarget.SetData(targetoffset);
                m_Team.m_KickPower.SetData(kickpower);
                stage.KickStart(m_Team);
            }
            break;
        case CGNTeam.EStatus.STATUS_WAITKICK:
            // The same pairing applies here: 30003 with 20% chance, else 30002, and the second
            // item is the other one.
            if(m_UseOnetimeItems && m_UseItemTime>=0 && m_Team.m_StatusTime>=m_UseItemTime) {
                short firstItem=0;
                if(UnityEngine.Random.value < GetUseItemProbility()) {
                    firstItem = ((UnityEngine.Random.value<0.2f) ?((short)30003) :((short)30002));
                    stage.m_Addon.ProcessCommand_UseOneTimeItem(m_Team, firstItem);
                }
                if(UnityEngine.Random.value < GetUseItemProbility() * 0.7f) {
                    firstItem = (firstItem==30002) ?((short)30003) :((short)30002);
                    stage.m_Addon.ProcessCommand_UseOneTimeItem(m_Team, firstItem);
                }
                m_UseItemTime = -1f;
            } 
            break;
        case CGNTeam.EStatus.STATUS_COMPUTE:
            if(m_Team.m_Keeper==stage.m_Computing.m_CurrentKeeper &&
               !m_DefencePerformed &&
               m_Team.IsDefenceSettable() &&
               stage.m_StatusTime >= m_KeeperSetupTime) {
                StrTALDELORFixedVector3 postarget;
                StrTALDELORFixedPoint gt;
                // With no predicted target, nothing is set and m_DefencePerformed stays false, so
                // the next frame tries again.
                if(!m_Team.m_Keeper.ComputeBallTarget(out postarget, out gt, false)) {
                    break;
                }
                // Spread around the predicted target shrinks with difficulty, from 1.4 at level 1
                // to 0.1 at level 4.
                float dist = 0f;
                switch(m_Difficulty) {
                    case 1: dist = 1.4f; break;
                    case 2: dist = 0.9f; break;
                    case 3: dist = 0.4f; break;
                    case 4: dist = 0.1f; break;
                }
                postarget.SetData((Vector3)CGNStageBase.GetRandomPosition((Vector2)(Vector3)postarget,dist));
                m_Team.m_DefenceTarget = (Vector3)postarget;
                stage.KeeperReady(m_Team);
                // The keeper acts only once per compute phase; the flag is cleared on the next
                // transition into compute.
                m_DefencePerformed = true;
            }
            break;
        }
    }
}
