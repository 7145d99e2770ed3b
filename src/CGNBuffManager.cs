/*
 * Keeps a team's stats in step with four fixed buff slots. Whenever buff data changes, by copying
 * from another manager, importing an int array or advancing a round, the stats are reverted, the
 * keeper arm and hand are reset to one on the stage if a stage is set, and each enabled buff
 * applies its effect again. Buff state is carried as start-round and duration pairs, so four buffs
 * take eight ints.
 */
using UnityEngine;
using TALDELOR;

public class CGNBuffManager
{
    /// <summary>
    /// Slot order is fixed: GetBuff maps enum value n to slot n-1, and the int array layout follows
    /// the same order.
    /// </summary>
    protected CGNBuffBase[]  m_aBuffs = new CGNBuffBase[4];

    public CGNBuffManager(CGNTeamStat stat)
    {
        m_TeamStat = stat;
        m_Stage = null;

        m_aBuffs[0] = new CGNBuffKickBooster(this);
        m_aBuffs[1] = new CGNBuffRegulator(this);
        m_aBuffs[2] = new CGNBuffHawkEye(this);
        m_aBuffs[3] = new CGNBuffMagicHand(this);
    }

    public CGNStageBase m_Stage    { get; private set; }
    public CGNTeamStat m_TeamStat  { get; private set; }

    public void SetStage(CGNStageBase stage)
    {
        m_Stage = stage;
    }

    public void CopyBuffsFrom(CGNBuffManager other)
    {
        for(int i=0; i<m_aBuffs.Length; ++i) {
            // Both managers must hold the same four slot types, since slot i copies only from the
            // other's slot i.
            m_aBuffs[i].CopyDataFrom(other.m_aBuffs[i]);
        }
        ReapplyAllBuffs();
    }

    /// <summary>
    /// arr needs at least 8 elements; slot i writes arr[2i] and arr[2i+1], so slot 2 fills arr[4]
    /// and arr[5].
    /// </summary>
    public void ExportToIntArray(int[] arr)
    {
        for(int i=0; i<m_aBuffs.Length; ++i) {
            CGNBuffBase buff = m_aBuffs[i];
            arr[i*2] = buff.m_StartIndexOfRound;
            arr[i*2+1] = buff.m_DurationRound;
        }
    }

    public void ImportFromIntArray(int[] arr)
    {
        for(int i=0; i<m_aBuffs.Length; ++i) {
            CGNBuffBase buff = m_aBuffs[i];
            buff.m_StartIndexOfRound = arr[i*2];
            buff.m_DurationRound = arr[i*2+1];
        }
        ReapplyAllBuffs();
    }

    public CGNBuffBase GetBuff(CGNBuffBase.EType bufftype)
    {
        // Values 1 to 4 map to slots 0 to 3; 0 or anything above 4 returns null.
        if((int)bufftype>0 && (int)bufftype<=4) {
            return m_aBuffs[(int)bufftype-1];
        }
        return null;
    }

    private void ReapplyAllBuffs()
    {
        // Reverting first means effects never stack across calls, because every enabled buff
        // reapplies onto the reverted stats.
        m_TeamStat.Revert();
        if(m_Stage!=null) {
            m_Stage.ChangeKeeperArmAndHand(m_TeamStat,TALDELOR.StrTALDELORFixedPoint.s_One,TALDELOR.StrTALDELORFixedPoint.s_One);
        }
        for(int i=0; i<m_aBuffs.Length; ++i) {
            CGNBuffBase buff = m_aBuffs[i];
            if(buff != null && buff.IsEnabled()) {
                buff.SetEffect();
            }
        }
    }

    public void RoundProceeded()
    {
        for(int i=0; i<m_aBuffs.Length; ++i) {
            CGNBuffBase buff = m_aBuffs[i];
            if(buff != null) {
                buff.RoundProceeded();
            }
        }
        ReapplyAllBuffs();
    }

    public void ClearAllBuffs()
    {
        for(int i=0; i<m_aBuffs.Length; ++i) {
            // Buffs are stopped and stats reverted, but no effects are applied afterwards.
            m_aBuffs[i].Stop();
        }
        m_TeamStat.Revert();
        if(m_Stage!=null) {
            m_Stage.ChangeKeeperArmAndHand(m_TeamStat,TALDELOR.StrTALDELORFixedPoint.s_One,TALDELOR.StrTALDELORFixedPoint.s_One);
        }
    }
}
