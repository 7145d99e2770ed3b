/*
 * Loads voice lines from a comma-separated text resource and, given a play code, picks one line
 * per caster at random by weight. Load builds the template list. SetPlayCode gathers the matching
 * templates into each caster's temporary list, keyed by caster ID, and hands the pick to
 * CGNVoiceCaster.SetTemplate. Update must run every frame so that casters can count down their
 * delays and chain follow-up codes back into SetPlayCode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using TALDELOR;

public class CGNVoiceNodeManager : IDisposable
{
	public CLHSFrameworkBase			m_Owner{get; private set;}

	private List<CGNVoiceNodeTemplate>	m_VoiceNodeTemplates			= new List<CGNVoiceNodeTemplate>();

	/// <summary>
	/// Two casters are created, with IDs 1 and 2; SetPlayCode skips any template whose caster ID
	/// matches neither.
	/// </summary>
	public	CGNVoiceCaster[]			m_aVoiceCasters					= new CGNVoiceCaster[2];

	public	CGNVoiceNodeManager( CLHSFrameworkBase owner )
	{
		m_Owner = owner;

		for( uint ii=0; ii<(uint)m_aVoiceCasters.Length; ii++ )
		{
			m_aVoiceCasters[ii] = new CGNVoiceCaster( this, (int)ii+1 );
		}
	}

	public void Dispose()
	{
		for( uint ii=0; ii<(uint)m_aVoiceCasters.Length; ii++ )
		{
			m_aVoiceCasters[ii].Dispose();
		}

		for( int ii=0; ii<m_VoiceNodeTemplates.Count; ii++ )
		{
			m_VoiceNodeTemplates[ii].Dispose();
		}

		m_VoiceNodeTemplates.Clear();
	}

	public	void		SetPlayCode( string code )
	{
		SetPlayCode( (CLHSIndexedString)code );
	}

	public	void		SetPlayCode( CLHSIndexedString code )
	{
		for( uint ii=0; ii<(uint)m_aVoiceCasters.Length; ii++ )
		{
			// Every caster is reset first. A caster with no template for this code is skipped by
			// the pick loop, so its current template and sound carry on unchanged.
			m_aVoiceCasters[ii].m_TempVoiceNodeTemplates.Clear();
			m_aVoiceCasters[ii].m_TotalWeight = 0;
		}

		for( int ii=0; ii<m_VoiceNodeTemplates.Count; ii++ )
		{
			CGNVoiceNodeTemplate		iVoiceNodeTemplate			= m_VoiceNodeTemplates[ii];

			CGNVoiceCaster				iVoiceCaster				= null;
			for( int jj=0; jj<m_aVoiceCasters.Length; jj++ )
			{
				if( m_aVoiceCasters[jj].m_CasterID == iVoiceNodeTemplate.m_CasterID )
				{
					iVoiceCaster = m_aVoiceCasters[jj];
					break;
				}
			}

			if( iVoiceCaster == null )
				continue;


			if( iVoiceNodeTemplate.m_PlayCode == code )
			{
				iVoiceCaster.m_TotalWeight += iVoiceNodeTemplate.m_Weight;
				iVoiceCaster.m_TempVoiceNodeTemplates.Add( iVoiceNodeTemplate );

			}
		}

		for( int ii=0; ii<m_aVoiceCasters.Length; ii++ )
		{
			CGNVoiceCaster				iVoiceCaster				= m_aVoiceCasters[ii];

			if( iVoiceCaster.m_TempVoiceNodeTemplates.Count == 0 )
			{
				continue;
			}

			// Roulette pick. With weights 1 and 3 the total is 4; a roll of 2.5 is not below 1, so
			// it drops to 1.5, which is below 3, and the second template is chosen.
			float						iDice						= UnityEngine.Random.value * iVoiceCaster.m_TotalWeight;
			CGNVoiceNodeTemplate		iVoiceNodeTemplate			= null;
			foreach( CGNVoiceNodeTemplate jVoiceNodeTemplate in iVoiceCaster.m_TempVoiceNodeTemplates )
			{
				if( iDice < jVoiceNodeTemplate.m_Weight)
				{
					iVoiceNodeTemplate = jVoiceNodeTemplate;
					break;
				}
				iDice -= jVoiceNodeTemplate.m_Weight;
			}

			// This is reached when the roll is never below a weight, for example when all weights
			// are zero; the first matching template is then used.
			if( iVoiceNodeTemplate == null )
			{
				iVoiceNodeTemplate = iVoiceCaster.m_TempVoiceNodeTemplates[ 0 ];
			}
			iVoiceCaster.SetTemplate( iVoiceNodeTemplate );
		}
	}

	public	void		Update()
	{
		for( int ii=0; ii<m_aVoiceCasters.Length; ii++ )
		{
			CGNVoiceCaster				iVoiceCaster				= m_aVoiceCasters[ii];
			iVoiceCaster.Update();
		}
	}

	public	bool		Load( string filename )
	{
		for( int ii=0; ii<m_VoiceNodeTemplates.Count; ii++ )
		{
			m_VoiceNodeTemplates[ii].Dispose();
		}
		m_VoiceNodeTemplates.Clear();

		try
		{
			TextAsset						iAsset						= CLHSUtilFuncs.LoadResource<TextAsset>( filename );
			
			// Rows are split on CRLF only, and blank rows are dropped. Empty comma fields are also
			// dropped before counting, and each row needs at least five fields: play code, caster
			// ID, audio name, weight and delay, with numbers parsed in the invariant culture.
			string[]						iToken						= iAsset.text.Split( new string[]{"\r\n"}, System.StringSplitOptions.RemoveEmptyEntries );
			char[]							iSplitter					= new char[]{','};

			for( int ii=0; ii<iToken.Length; ii++ )
			{
				string[]					iStrings					= iToken[ii].Split( iSplitter, System.StringSplitOptions.RemoveEmptyEntries );
				if( iStrings.Length < 5 )
				{
					continue;
				}

				string						iPlayCode					= iStrings[0];
				int							iPlayerID					= System.Convert.ToInt32( iStrings[1] );
				string						iAudioFile					= iStrings[2];
				float						iWeight						= System.Convert.ToSingle( iStrings[3], System.Globalization.CultureInfo.InvariantCulture );
				float						iDelayTime					= System.Convert.ToSingle( iStrings[4], System.Globalization.CultureInfo.InvariantCulture );

				CGNVoiceNodeTemplate		iVoiceNodeTemplate			= new CGNVoiceNodeTemplate();
				iVoiceNodeTemplate.m_CasterID							= iPlayerID;
				iVoiceNodeTemplate.m_VoiceTemplate						= CLHSSoundObjectTemplate.GetOrLoadObject( (CLHSIndexedString)iAudioFile );

				// A single audio that cannot be loaded aborts the whole load with false, keeping
				// the rows added so far. A bad number throws and is caught below, which also
				// returns false.
				if( iVoiceNodeTemplate.m_VoiceTemplate == null )
				{
					CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Voice {0} load failed.", iAudioFile );
					return false;
				}
				iVoiceNodeTemplate.m_PlayCode							= (CLHSIndexedString)iPlayCode;
				iVoiceNodeTemplate.m_Weight								= iWeight;
				iVoiceNodeTemplate.m_DelayTime							= iDelayTime;

				m_VoiceNodeTemplates.Add( iVoiceNodeTemplate );
			}
		}
		catch( Exception e )
		{
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Exception is occured in loading voice system: {0}", e.ToString() );
			return false;
		}

		return true;
	}
}
