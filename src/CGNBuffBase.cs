/*
 * Models match buffs that last for a span of half-round slots, where each slot index is round
 * times two plus the in-round index, read from the owner's stage. Start records the window and
 * applies the subclass effect at once only if the current slot is inside it, and RoundProceeded
 * zeroes the duration once the window has passed. Subclasses change the owner's team stats or the
 * stage's keeper size.
 */
using UnityEngine;

using TALDELOR;
using Pathfinding.Serialization.JsonFx;

public abstract class CGNBuffBase
{
    public enum EType
    {
        BUFF_NONE = 0,
        BUFF_KICKBOOST = 1,
        BUFF_REGULATOR,
        BUFF_HAWKEYE,
        BUFF_MAGICHAND,
        NUM_BUFFTYPES = 4
    }

    protected CGNBuffManager m_Owner;
    public EType m_Type { get; protected set; }
    public string m_SpriteName;
    public int m_StartIndexOfRound;
    public int m_DurationRound;

    public CGNBuffBase(CGNBuffManager owner)
    { 
        m_Owner = owner;
        m_DurationRound = 0;
    }


    // set and reset can be invoked several times
    public virtual void Start(int start, int startinroundindex, int duration)
    {
        // The start slot is fixed here; with start round 3 and in-round index 1 it is 7.
        m_StartIndexOfRound = GetIndexOfRound(start, startinroundindex);
        m_DurationRound = duration;
        // If the current slot is already in the window, the effect is applied immediately;
        // otherwise SetEffect is not called here.
        if(IsEnabled())
            SetEffect();
    }
    public virtual void Stop()
    {
        // Only the duration is cleared; stats already changed by SetEffect are not restored here.
        m_DurationRound = 0;
    }
    

    /// <summary>
    /// Shifting left by one doubles the round, so in-round indices 0 and 1 map to slots 2r and
    /// 2r+1.
    /// </summary>
    int GetIndexOfRound(int round, int inroundindex)
    { return (round << 1) + inroundindex; }
    public bool IsEnabled()
    {
        if(m_DurationRound <= 0)
            return false;
        int curindexofround = GetIndexOfRound(m_Owner.m_Stage.m_CurrentInfo.m_CurrentRound, m_Owner.m_Stage.m_CurrentInfo.m_InRoundIndex);
        // The window is half-open: start 7 with duration 2 is active in slots 7 and 8 but not in
        // 9.
        return curindexofround >= m_StartIndexOfRound && curindexofround < m_StartIndexOfRound + m_DurationRound;
    }
    public bool IsStartable()
    {
        int curindexofround = GetIndexOfRound(m_Owner.m_Stage.m_CurrentInfo.m_CurrentRound, m_Owner.m_Stage.m_CurrentInfo.m_InRoundIndex);
        // A new start is allowed when no duration is set or the current slot is at or past the
        // window's end.
        return m_DurationRound <= 0 || (curindexofround >= m_StartIndexOfRound + m_DurationRound);
    }

    public abstract void SetEffect();

    public virtual void CopyDataFrom(CGNBuffBase other)
    {
        m_StartIndexOfRound = other.m_StartIndexOfRound;
        m_DurationRound = other.m_DurationRound;
    }
    
    public virtual void RoundProceeded()
    {
        if(m_DurationRound > 0)
        {
            int curindexofround = GetIndexOfRound(m_Owner.m_Stage.m_CurrentInfo.m_CurrentRound, m_Owner.m_Stage.m_CurrentInfo.m_InRoundIndex);
            // Once the slot reaches start plus duration, the duration drops to 0 so IsEnabled and
            // IsStartable see the buff as spent.
            if(curindexofround >= m_StartIndexOfRound + m_DurationRound)
                m_DurationRound = 0;
        }
    }
}

public class CGNBuffKickBooster : CGNBuffBase
{
    public CGNBuffKickBooster(CGNBuffManager owner) : base(owner)
    { m_Type = EType.BUFF_KICKBOOST; m_SpriteName = "kick_booster"; }
    
    public override void SetEffect()
    {
        // Kick speed is multiplied before it is divided, so each call scales the current value
        // again by the booster ratio.
        m_Owner.m_TeamStat.m_Data.m_KickSpeed = (m_Owner.m_TeamStat.m_Data.m_KickSpeed * CGNGameSetting.s_BuffKickBoosterMul)/CGNGameSetting.s_BuffKickBoosterDiv;
    }
}
public class CGNBuffRegulator : CGNBuffBase
{
    public CGNBuffRegulator(CGNBuffManager owner) : base(owner)
    { m_Type = EType.BUFF_REGULATOR; m_SpriteName = "kick_accuracy"; }
    
    public override void SetEffect()
    {
        // Kick radius is scaled by the sharp-kick ratio, multiplying first and dividing second.
        m_Owner.m_TeamStat.m_Data.m_KickRadius = (m_Owner.m_TeamStat.m_Data.m_KickRadius * CGNGameSetting.s_BuffSharpKickMul)/CGNGameSetting.s_BuffSharpKickDiv;
    }
}
public class CGNBuffHawkEye : CGNBuffBase
{
    public CGNBuffHawkEye(CGNBuffManager owner) : base(owner)
    { m_Type = EType.BUFF_HAWKEYE; m_SpriteName = "catch_booster"; }
    
    public override void SetEffect()
    {
        
    }
}
public class CGNBuffMagicHand : CGNBuffBase
{
    public CGNBuffMagicHand(CGNBuffManager owner) : base(owner)
    { m_Type = EType.BUFF_MAGICHAND; m_SpriteName = "catch_bighand"; }
    
    public override void SetEffect()
    {
        if(m_Owner.m_Stage != null)
        {
            // One fixed-point factor built from the magic-hand ratio is passed for both arm and
            // hand; with no stage the effect is skipped.
            StrTALDELORFixedPoint mul = StrTALDELORFixedPoint.s_One * CGNGameSetting.s_BuffMagicHandMul / CGNGameSetting.s_BuffMagicHandDiv;
            m_Owner.m_Stage.ChangeKeeperArmAndHand(m_Owner.m_TeamStat, mul, mul);
        }
    }
}
