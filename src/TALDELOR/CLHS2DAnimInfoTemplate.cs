/*
 * Loads, caches, saves and edits the table of 2D animation event lists for one object.
 * GetOrLoadAnimInfoTemplate first checks the shared registry, which the base constructor fills,
 * and only then loads from file. A failed load disposes the new instance so that it leaves the
 * registry again. SetupWith2DObject syncs the table with a 2D object template's named sprites.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
 public class CLHS2DAnimInfoTemplate : CLHSAnimInfoTemplateBase<CLHS2DAnimEventTemplate, CLHS2DAnimEventTemplateList>
 {
  /// <summary>
  /// Header bytes that the load and save processors write and expect for this file type.
  /// </summary>
  static byte[] s_FileHeader = new byte[] { (byte)'2', (byte)'A', (byte)'N', (byte)'M' };

  public CLHS2DAnimInfoTemplate ( CLHSIndexedString name )
   : base ( name )
  {
  }

  public static CLHS2DAnimInfoTemplate GetOrLoadAnimInfoTemplate ( CLHSIndexedString name )
  {
   if ( CLHSIndexedString.IsNullOrEmpty ( name ) )
    return null;

   _TALDELORAnimInfoTemplateBase ret;
   if ( s_AnimInfoTemplates.TryGetValue ( name.GetIndex (), out ret ) )
    return (CLHS2DAnimInfoTemplate)ret;

   return Load ( name );
  }

  public override string GetFullFileName ( string name )
  {
   return "ANIM/2D/" + name + ".2an";
  }

  static CLHS2DAnimInfoTemplate Load ( CLHSIndexedString name )
  {
   CLHS2DAnimInfoTemplate inst = new CLHS2DAnimInfoTemplate ( name );

   if ( !CLHSLoadProcessor.Load ( s_FileHeader, name.GetString (), inst ) )
   {
    // The constructor already registered the instance, so Dispose removes the half-loaded template
    // from the shared registry.
    inst.Dispose ();
    return null;
   }

   return inst;
  }

  public bool Save ()
  {
   if ( CLHSIndexedString.IsNullOrEmpty ( _Name ) )
   {
    CLHSErrorManager.ShowMessage ( CLHSErrorManager.EType.MSG_ERROR,
                                   string.Format ( "Name is null." ) );
    return false;
   }

   // Version 2 makes each event also write m_CustomEventParameter.
   return CLHSSaveProcessor.Save ( s_FileHeader, 2, _Name.GetString (), this );
  }

  public void SetupWith2DObject ( CLHS2DObjectTemplate _2dobject )
  {
   m_ObjectName = _2dobject.m_Name;

   // sweeping for non-existing animation.
   for ( ; ; )
   {
    // After each removal the foreach is abandoned and restarted rather than continuing over a
    // changed map. The outer loop ends on the first pass that removes nothing.
    bool bfound = false;
    foreach ( var kvp in m_Anims )
    {
     CLHS2DAnimEventTemplateList listTemp = kvp.Value;
     if ( _2dobject.GetNamedSpriteTemplate ( listTemp.m_AnimName ) == null )
     {
      bfound = true;
      m_Anims.Remove ( listTemp.m_AnimName.GetIndex () );
      break;
     }
    }
    if ( !bfound )
     break;
   }

   // adding existing animation
   for ( int i = 0; i < _2dobject.m_NamedSpriteTemplates.Count; ++i )
   {
    CLHS2DObjectTemplate.CNamedSpriteTemplate namedSprite = _2dobject.m_NamedSpriteTemplates[i];

    // Lists that already exist keep their events; only sprite names with no list get a new empty
    // one.
    if ( !m_Anims.ContainsKey ( namedSprite.m_Name.GetIndex () ) )
    {
     CLHS2DAnimEventTemplateList list = new CLHS2DAnimEventTemplateList ();
     list.m_AnimName = namedSprite.m_Name;
     m_Anims [namedSprite.m_Name.GetIndex ()] = list;
    }
   }
  }
 }
}
