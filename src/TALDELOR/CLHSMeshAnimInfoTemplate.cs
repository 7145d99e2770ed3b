/*
 * Loads, caches, saves and edits the table of mesh animation event lists for one object. Lookup
 * checks the shared registry before loading from file, and a failed load disposes the new instance
 * so that it leaves the registry again. SetupWithMeshObject syncs the table with the clips on the
 * template's Animation component: it drops lists whose clip is missing and adds empty lists for
 * clips that have none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
 public class CLHSMeshAnimInfoTemplate : CLHSAnimInfoTemplateBase<CLHSMeshAnimEventTemplate, CLHSMeshAnimEventTemplateList>
 {
  /// <summary>
  /// Header bytes that the load and save processors write and expect for mesh animation files.
  /// </summary>
  static byte[] s_FileHeader = new byte[] { (byte)'M', (byte)'S', (byte)'A', (byte)'M' };

  public CLHSMeshAnimInfoTemplate ( CLHSIndexedString name )
   : base ( name )
  {
  }

  public static CLHSMeshAnimInfoTemplate GetOrLoadAnimInfoTemplate ( CLHSIndexedString name )
  {
   if ( CLHSIndexedString.IsNullOrEmpty ( name ) )
    return null;

   _TALDELORAnimInfoTemplateBase ret;
   if ( s_AnimInfoTemplates.TryGetValue ( name.GetIndex (), out ret ) )
    return (CLHSMeshAnimInfoTemplate)ret;

   return Load ( name );
  }

  public override string GetFullFileName ( string name )
  {
   return "ANIM/MESH/" + name + ".anm";
  }

  static CLHSMeshAnimInfoTemplate Load ( CLHSIndexedString name )
  {
   CLHSMeshAnimInfoTemplate inst = new CLHSMeshAnimInfoTemplate ( name );

   if ( !CLHSLoadProcessor.Load ( s_FileHeader, name.GetString (), inst ) )
   {
    // Dispose removes the half-loaded instance, which the constructor registered.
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

  public void SetupWithMeshObject ( CLHS3DObjectTemplate meshobject )
  {
   m_ObjectName = meshobject.m_Name;

   // sweeping for non-existing animation.
   for ( ; ; )
   {
    // After each removal the foreach is abandoned and restarted rather than continuing over a
    // changed map. The outer loop ends on a pass that removes nothing.
    bool bfound = false;
    foreach ( var kvp in m_Anims )
    {
     CLHSMeshAnimEventTemplateList listTemp = kvp.Value;
     // A list is dropped when the Animation component has no clip with that name.
     if ( meshobject.m_ResourceTemplate.m_GameObject.animation.GetClip (
         listTemp.m_AnimName.GetString () ) == null )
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
   foreach ( AnimationState an in
    meshobject.m_ResourceTemplate.m_GameObject.animation )
   {
    // Each AnimationState on the component supplies a name; lists that already exist keep their
    // events.
    CLHSIndexedString aniname = new CLHSIndexedString ( an.name );
    if ( !m_Anims.ContainsKey ( aniname.GetIndex () ) )
    {
     CLHSMeshAnimEventTemplateList list = new CLHSMeshAnimEventTemplateList ();
     list.m_AnimName = aniname;
     m_Anims [aniname.GetIndex ()] = list;
    }
   }
  }
 }
}
