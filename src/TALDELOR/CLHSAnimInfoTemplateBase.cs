/*
 * Shared base for animation info templates: a target object name plus a map from animation name
 * index to event list. Serialization handles the object name, a count and each list. Loading
 * clears the map and keys each list by its own name, so a later list with a duplicate name
 * replaces an earlier one. The static helpers remove one registry entry by name or dispose every
 * registered template.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
 public abstract class CLHSAnimInfoTemplateBase<AnimEventT, AnimListT> : _TALDELORAnimInfoTemplateBase, ILHSSerializable
  where AnimEventT : CLHSAnimEventTemplateBase, new()
  where AnimListT : CLHSAnimEventTemplateListBase<AnimEventT>, new()
 {
  public CLHSIndexedString m_ObjectName;

  protected CLHSIDMap<AnimListT> m_Anims = new CLHSIDMap<AnimListT> ();

  public CLHSAnimInfoTemplateBase ( CLHSIndexedString name )
   : base ( name )
  {
  }

  public static void RemoveEffectTemplate ( CLHSIndexedString name )
  {
   if ( CLHSIndexedString.IsNullOrEmpty ( name ) )
    return;

   s_AnimInfoTemplates.Remove ( name.GetIndex () );
  }

  public static void ClearAll ()
  {
   // A fresh enumerator is taken on each pass because Dispose removes the entry from the registry.
   // The loop ends once the registry is empty.
   for ( ; ; )
   {
    var e = s_AnimInfoTemplates.GetEnumerator ();
    if ( !e.MoveNext () )
     break;
    e.Current.Value.Dispose ();
   }
  }

  public abstract string GetFullFileName ( string name );

  public virtual bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
  {
   ser.Add ( ref m_ObjectName );
   if ( ser.m_IsLoading )
   {
    int numAnims = 0;
    ser.Add ( ref numAnims );
    m_Anims.Clear ();
    for ( int i = 0; i < numAnims; ++i )
    {
     AnimListT listTemp = new AnimListT ();
     if ( !ser.Serialize ( ref listTemp ) )
      return false;
     m_Anims [listTemp.m_AnimName.GetIndex ()] = listTemp;
    }
   }
   else
   {
    int numanims = m_Anims.Count;
    ser.Add ( ref numanims );
    foreach ( var kvp in m_Anims )
    {
     AnimListT listTemp = kvp.Value;
     if ( !ser.Serialize ( ref listTemp ) )
      return false;
    }
   }

   return true;
  }

  public AnimListT GetAnimEventTemplList ( CLHSIndexedString name )
  {
   AnimListT ret;
   if ( m_Anims.TryGetValue ( name.GetIndex (), out ret ) )
    return ret;
   // Null for unknown names; SetAnimation treats that as having no events.
   return null;
  }
 }
}
