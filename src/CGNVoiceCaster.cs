/*
 * Plays one weighted voice line for a single caster slot. The manager hands it a chosen template
 * through SetTemplate, which loads the sound paused and plays it either at once or after the
 * template's delay. Update counts that delay down by the frame's delta time. Once the sound has
 * stopped, Update may pass the template's next play code back to the manager, which then picks new
 * lines for every caster.
 */
using UnityEngine;
using System.Collections.Generic;

using TALDELOR;

public class CGNVoiceCaster : System.IDisposable
{
	private CGNVoiceNodeManager		m_Owner;
	public int						m_CasterID{get;private set;}

	public float					m_TotalWeight			= 0.0f;
	public CGNVoiceNodeTemplate		m_Template				= null;
	public CLHSSoundObject			m_SoundObject			= null;

	public float					m_RemainedDelayTime		= 0.0f;

	public List<CGNVoiceNodeTemplate>		m_TempVoiceNodeTemplates		= new List<CGNVoiceNodeTemplate>();

	public	CGNVoiceCaster( CGNVoiceNodeManager owner, int casterid )
	{
		m_Owner = owner;
		m_CasterID = casterid;
		m_SoundObject = owner.m_Owner.m_SoundManager.CreateSoundObject();
	}
	public void Dispose()
	{
		m_Template = null;
		if( m_SoundObject != null )
		{
			m_SoundObject.Stop();
		}
		m_SoundObject = null;

		m_TempVoiceNodeTemplates.Clear();
	}
	
	public	void		SetTemplate( CGNVoiceNodeTemplate templ )
	{
		m_Template = templ;
		m_SoundObject.SetTemplate( templ.m_VoiceTemplate );
		// Pausing first makes a positive delay hold the line back until Update counts it down to
		// zero; a zero or negative delay plays it right away.
		m_SoundObject.Pause();
		m_RemainedDelayTime = templ.m_DelayTime;
		if( m_RemainedDelayTime <= 0.0f )
		{
			m_SoundObject.Play();
		}
	}

	public	void		Update()
	{
		if( m_SoundObject == null || m_Template == null )
		{
			return;
		}

		if( m_RemainedDelayTime > 0.0f )
		{
			m_RemainedDelayTime -= CLHSTime.s_DeltaTime;

			if( m_RemainedDelayTime <= 0.0f )
			{
				m_SoundObject.Play();
			}
		}
		else
		{
			// A chained play code fires only once the line has finished; the template is cleared
			// then, so Update does nothing until the next SetTemplate.
			if( !m_SoundObject.IsPlaying() )
			{
				CGNVoiceNodeTemplate templ = m_Template;
				m_Template = null;
				if( !CLHSIndexedString.IsNullOrEmpty( templ.m_NextPlayCode ) )
				{
					m_Owner.SetPlayCode( templ.m_NextPlayCode );
				}
			}
		}
	}
}
