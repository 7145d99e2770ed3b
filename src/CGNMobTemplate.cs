/*
 * Describes a mob's look and caches each one in a static map keyed by its name's index. The look
 * is five template names, a portrait name and a nickname. GetOrLoadMobTemplate returns the cached
 * template or calls Load. Load builds a template, which registers itself in the constructor, and
 * disposes it if reading its file fails. Dispose removes the entry from the map, and Save writes
 * at version 1 under the template's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TALDELOR;


//------------------------------------------------------------------
// Mob Template
//------------------------------------------------------------------
public class CGNMobTemplate : System.IDisposable, ILHSIDObject, ILHSSerializable {
    private CLHSIndexedString _Name = null;

    public string m_BodyTemplateName = null;
    public string m_HeadTemplateName = null;
    public string m_HairTemplateName = null;
    public string m_GlovesTemplateName = null;
    public string m_ShoesTemplateName = null;
    public string m_PortraitName = null;
    
    public CLHSIndexedString m_NickName = CLHSIndexedString.s_NullString;

    public CGNMobTemplate( CLHSIndexedString name )
    {
        _Name = name;
        // Registers under the name's index as soon as the template is built, before any file is
        // read; Load calls Dispose on failure to undo this.
        s_MobTemplates[ _Name.GetIndex() ] = this;
    }
    static private CLHSIDMap<CGNMobTemplate> s_MobTemplates = new CLHSIDMap<CGNMobTemplate>();



    static private byte[]   s_FileHeader = new byte[]{ 77, 79, 66, 68 };
    static public CGNMobTemplate GetOrLoadMobTemplate( CLHSIndexedString name )
    {
        // Null or empty names return null without touching the cache.
        if( CLHSIndexedString.IsNullOrEmpty( name ) )
            return null;
        CGNMobTemplate      aMobTemplate = null;
        if( s_MobTemplates.TryGetValue( name.GetIndex(), out aMobTemplate ) )
            return aMobTemplate;

        return Load( name );
    }
    public static void ClearAll()
    {
        while (true)
        {
            // Takes a new enumerator on each pass and disposes only its first entry, so the loop
            // stops once the enumerator finds the map empty.
            var list = s_MobTemplates.GetEnumerator();
            if (!list.MoveNext())
                break;
            list.Current.Value.Dispose();
        }
    }
    public CLHSIndexedString m_Name{
        get{ return _Name; }
    }

    public string GetFullFileName( string   name )
    {
        return "MOB/" + name + ".mob";
    }
    
    public bool _Serialize_DontCall_( CLHSSerializerBase ser )
    {
        // The order of these calls is the file layout: the nickname, then the five template names,
        // then the portrait.
        ser.Add(ref m_NickName);

        ser.Add( ref m_BodyTemplateName )
            .Add( ref m_HeadTemplateName )
            .Add( ref m_HairTemplateName )
            .Add( ref m_GlovesTemplateName )
            .Add( ref m_ShoesTemplateName );

        ser.Add( ref m_PortraitName );
        return true;
    }

    static private CGNMobTemplate Load( CLHSIndexedString  name )
    {
        CGNMobTemplate  aMobTemplate = new CGNMobTemplate( name );

        if( CLHSLoadProcessor.Load( s_FileHeader, 
            name.GetString(), 
            aMobTemplate ) == false )
        {
            aMobTemplate.Dispose();
            return null;
        }
        return  aMobTemplate;
    }
    public bool Save()
    {
        if( CLHSIndexedString.IsNullOrEmpty( _Name ) )  
        {
            CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Name is null." ) );
            return  false;
        }

        return  CLHSSaveProcessor.Save( s_FileHeader, 1, _Name.GetString(), this );
    }
    public void Dispose()
    {
        s_MobTemplates.Remove( this );
       }
    public uint GetID() { return m_Name.GetIndex(); }
};
