/// <summary>
/// Rank-point skill of type SKILL_RANKUP that is always enabled and unlockable, has an empty unlock
/// step, and delegates its per-level bonus to the base class's shared GetCommonSkillBonus.
/// </summary>
public class CGNSkillRankPointUp : CGNSkillBase
{
	public CGNSkillRankPointUp() : base( ESkillType.SKILL_RANKUP )
	{
		m_Title = "skillname_rankup";
		m_Brief = "cardskill_rankup";
		m_SpriteName = "icon_skillLV_03";
		m_UnlockMessage = "skill_unlock_rankup";
		m_DetailMessage = "skilldetail_rankup";
		m_UnlockDisabledMessage = "skill_unlockdisabled_rankup";
		m_UnlockEmblem = 3;
	}
	
	public override bool IsEnabled( CGNSaveData savedata ){ return true; }
	public override bool IsUnlockable( CGNSaveData savedata ){ return true; }

	public override TALDELOR.StrTALDELORFixedPoint GetSkillBonus( int level )
	{
		return GetCommonSkillBonus( level );
	}

	public override void UnlockSkill( CGNSaveData savedata )
	{
	}
}
