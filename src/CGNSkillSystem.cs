/// <summary>
/// Holds the three skills in a fixed slot order, where GetSkill expects enum value n to sit in slot
/// n-1. It saves and restores their current levels either as plain ints or as encrypted ints. The
/// encrypted form is read and written through a shared cursor, so import must see the same order
/// and count that export wrote.
/// </summary>
public class CGNSkillSystem
{
	public CGNSkillBase[]	m_aSkills = new CGNSkillBase[ 3 ];

	public CGNSkillSystem()
	{
		m_aSkills[ 0 ] = new CGNSkillEXPUp();
		m_aSkills[ 1 ] = new CGNSkillRankPointUp();
		m_aSkills[ 2 ] = new CGNSkillEquipOptionUp();
	}

	public static int[] CreateIntArrayForExport() { return new int[ 9 ]; }

	public void Init()
	{
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			m_aSkills[ index ].m_CurrentSkillLevel = 0;
		}
	}

	public void CopyDataFrom( CGNSkillSystem other )
	{
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			m_aSkills[ index ].CopyDataFrom( other.m_aSkills[ index ] );
		}
	}

	public CGNSkillBase GetSkill( CGNSkillBase.ESkillType skill )
	{
		// SKILL_NONE and any value above the slot count return null instead of indexing past the
		// array.
		if( skill == CGNSkillBase.ESkillType.SKILL_NONE || (int)skill >= m_aSkills.Length + 1 ){
			return null;
		}
		return m_aSkills[ (int)skill - 1 ];
	}

	public void EncryptAll( int encryptindex )
	{
		// Only the single skill at encryptindex is encrypted, and an index outside 0 to 2 is
		// ignored.
		if( encryptindex < 0 ){
			return;
		}
		if( encryptindex < m_aSkills.Length ){
			m_aSkills[ encryptindex ].Encrypt();
		}
	}

	public int[] MakeAndExportToIntArray()
	{
		int[] arr = new int[ m_aSkills.Length ];
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			arr[ index + 0 ] = m_aSkills[ index ].m_CurrentSkillLevel;
		}
		return arr;
	}

	/// <summary>
	/// arr needs at least one entry per skill, in the same slot order that MakeAndExportToIntArray
	/// writes.
	/// </summary>
	public void ImportFromIntArray( int[] arr )
	{
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			m_aSkills[ index ].m_CurrentSkillLevel = arr[ index + 0 ];
		}
	}

	public void ExportGameDataToIntArray( int[] arr )
	{
		int arrindex = 0;
		ExportGameDataToIntArray( arr, ref arrindex );
	}

	/// <summary>
	/// Each call to ExportToIntArray advances arrindex, so a caller can place these values after
	/// other data in a larger array.
	/// </summary>
	public void ExportGameDataToIntArray( int[] arr, ref int arrindex )
	{
		TALDELOR.StrTALDELOREncryptedInt working = new TALDELOR.StrTALDELOREncryptedInt( 0 );
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			CGNSkillBase skill = m_aSkills[ index ];
			
			working = skill.m_CurrentSkillLevel;
			// The working copy is re-encrypted before it is written, so the exported ints are not
			// the plain levels.
			working.RandomEncrypt();
			working.ExportToIntArray( arr, ref arrindex ); 
		}
	}

	public void ImportGameDataFromIntArray( int[] arr )
	{
		int arrindex = 0;
		ImportGameDataFromIntArray( arr, ref arrindex );
	}

	public void ImportGameDataFromIntArray( int[] arr, ref int arrindex )
	{
		TALDELOR.StrTALDELOREncryptedInt working = new TALDELOR.StrTALDELOREncryptedInt( 0 );
		for( int index = 0 ; index < m_aSkills.Length ; ++index ){
			CGNSkillBase skill = m_aSkills[ index ];
			
			// This reads the encrypted values back in the same slot order, advancing the same
			// shared cursor that export used.
			working.ImportFromIntArray( arr, ref arrindex );

			skill.m_CurrentSkillLevel = working;
		}
		
	}
	
}
