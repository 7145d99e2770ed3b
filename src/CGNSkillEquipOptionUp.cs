/// <summary>
/// Level-based bonus skill of type SKILL_ITEMUP that is always enabled and unlockable and does
/// nothing on unlock. The first constructor call fills a static table of twelve fixed-point
/// multipliers shared by all instances. GetSkillBonus reads that table, clamping the level to its
/// range.
/// </summary>
public class CGNSkillEquipOptionUp : CGNSkillBase
{
	
	/// <summary>
	/// Null until the first constructor runs; later instances reuse the same table.
	/// </summary>
	protected static TALDELOR.StrTALDELORFixedPoint[]	s_aEquipUpSkillBonusTable = null;

	public CGNSkillEquipOptionUp() : base( ESkillType.SKILL_ITEMUP )
	{
		m_Title = "skillname_itemup";
		m_Brief = "cardskill_itemup";
		m_SpriteName = "icon_skillLV_01";
		m_UnlockMessage = "skill_unlock_itemup";
		m_DetailMessage = "skilldetail_itemup";
		m_UnlockDisabledMessage = "skill_unlockdisabled_itemup";
		m_UnlockEmblem = 6;
		
		if( s_aEquipUpSkillBonusTable == null ){
			int[] bonus = {
					109, 118, 128, 139, 150, 162, 175, 188, 202, 217, 233, 250
				};
			
			s_aEquipUpSkillBonusTable = new TALDELOR.StrTALDELORFixedPoint[12];
			for( int i = 0; i < s_aEquipUpSkillBonusTable.Length; ++i ){
				// Entry i is bonus[i] hundredths of s_One plus one thousandth, so index 0 gives
				// about 1.091 and index 11 about 2.501.
				s_aEquipUpSkillBonusTable[i] = TALDELOR.StrTALDELORFixedPoint.s_One / 100 * bonus[i] + TALDELOR.StrTALDELORFixedPoint.s_One / 100 / 10;
			}
		}

	}

	public override bool IsEnabled( CGNSaveData savedata ){ return true; }
	public override bool IsUnlockable( CGNSaveData savedata ){ return true; }

	/// <summary>
	/// Level 0 or below returns s_One, meaning no bonus. Levels 1 to 12 read entry level-1, and
	/// anything higher clamps to the last entry, so level 15 returns entry 11.
	/// </summary>
	public override TALDELOR.StrTALDELORFixedPoint GetSkillBonus( int level )
	{
		if( level < 1 ){
			return TALDELOR.StrTALDELORFixedPoint.s_One;
		}else if( level > s_aEquipUpSkillBonusTable.Length ){
			return s_aEquipUpSkillBonusTable[ s_aEquipUpSkillBonusTable.Length - 1 ];
		}else{
			return s_aEquipUpSkillBonusTable[ level - 1 ];
		}
	}

	public override void UnlockSkill( CGNSaveData savedata )
	{
	}
}
