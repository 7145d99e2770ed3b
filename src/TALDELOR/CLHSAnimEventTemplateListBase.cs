/*
 * Holds one animation's events and is identified by the index of the animation name; serialization
 * handles the events before the name. SortEvents orders events by ascending time, which the scan
 * in CLHSAnimEventListBase.Update relies on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
 public class CLHSAnimEventTemplateListBase<T> : ILHSIDObject, ILHSSerializable where T : CLHSAnimEventTemplateBase, new()
 {
  public CLHSIndexedString m_AnimName;

  public List<T> m_Events = new List<T> ();

  public string GetFullFileName ( string name )
  {
   return string.Empty;
  }

  public virtual bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
  {
   if ( !ser.SerializeList<T> ( m_Events ) )
    return false;
   ser.Add ( ref m_AnimName );

   return true;
  }

  public uint GetID ()
  {
   return m_AnimName.GetIndex ();
  }

  public void SortEvents ()
  {
   // simple selection sort.
   int size = m_Events.Count;

   for ( int i = 0; i < size; ++i )
   {
    int minIdx = i;
    for ( int j = i + 1; j < size; ++j )
    {
     // The strict comparison keeps the first of equal times as the minimum, but swaps can still
     // reorder events that share a time.
     if ( m_Events [minIdx].m_Time > m_Events [j].m_Time )
      minIdx = j;
    }

    if ( minIdx != i )
    {
     T t = m_Events [minIdx];
     m_Events [minIdx] = m_Events [i];
     m_Events [i] = t;
    }
   }
  }
 }
}
