using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Keeps a static list of ridicule entries, each with a string code, a value, an icon sprite name
/// and a sound path. SetupRidicules appends the built-in entries through AddRidicule, and each call
/// adds another copy.
/// </summary>
public class CGNRidicule
{
	public string				m_StringCode;
	public int				    m_Value;
	public string               m_IconSpriteName;
    public string               m_SoundName;

    //////////////////////////////////////////////////////////////////////////
    static private List<CGNRidicule> s_aRidicules = new List<CGNRidicule>();

    static public int GetNumRidicules()
	{
		return s_aRidicules.Count;
	}

	/// <summary>
	/// Indexes from 1: index 1 gives the first entry, and 0, negatives or anything above the count
	/// give null.
	/// </summary>
	static public CGNRidicule GetRidicule(int index)
	{
		if( index < 1 || index > s_aRidicules.Count )
		return null;

		return s_aRidicules[ index - 1 ];
	}

	static private void AddRidicule(string code, int value,string spritename, string soundname)
	{
		CGNRidicule pRidicule = new CGNRidicule();

        pRidicule.m_StringCode       = code;
		pRidicule.m_Value            = value;
		pRidicule.m_IconSpriteName   = spritename;
        pRidicule.m_SoundName        = soundname;

        s_aRidicules.Add(pRidicule);
	}

	static public void SetupRidicules()
	{
		AddRidicule("ridicule_1", 0, "icon_laugh_01", "sound/game/ridicule/ridicule01");
		AddRidicule("ridicule_2", 0, "icon_laugh_02", "sound/game/ridicule/ridicule02");
    }
}
