/*
 * Fires the timed events of one animation event list as playback advances. Update takes the loop
 * count and in-loop position from the subclass. It restarts at index 0 when a new loop begins and
 * fires, in list order, each event whose time has been reached. Custom events go to their bound
 * handler and the others to InvokeEvent. SetPositionFromAnim moves the index past events already
 * reached without firing them. The index and loop count are serialized.
 */
using UnityEngine;

namespace TALDELOR
{
 public abstract class CLHSAnimEventListBase<T> : ILHSSerializable where T : CLHSAnimEventTemplateBase, new()
 {
  protected CLHSFrameworkBase m_Framework;
  public CLHSAnimEventTemplateListBase<T> m_AnimEventTemplateList;
  int m_CurrentEventIndex;
  int m_CurrentLoops;

  public CLHSAnimEventListBase ( CLHSFrameworkBase framework )
  {
   m_Framework = framework;
  }

  public string GetFullFileName ( string name )
  {
   return string.Empty;
  }

  public virtual bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
  {
   ser.Add ( ref m_CurrentEventIndex );
   ser.Add ( ref m_CurrentLoops );

   return true;
  }

  public void Start ()
  {
   m_CurrentEventIndex = 0;
   m_CurrentLoops = 0;
  }

  public void Update ( object sender )
  {
   if ( m_AnimEventTemplateList == null )
    return;

   // For example, when loops go from 1 to 2, the index resets so that this loop's events fire
   // again from the start.
   int currentLoops = GetAnimLoops ();
   if ( currentLoops > m_CurrentLoops )
   {
    m_CurrentEventIndex = 0;
   }

   m_CurrentLoops = currentLoops;
   float pos = GetAnimPos ();

   int eventCount = m_AnimEventTemplateList.m_Events.Count;
   // The scan assumes events are sorted by time (see SortEvents). The first event later than pos
   // stops it, and the index advances after each fired event.
   for ( int i = m_CurrentEventIndex;i < eventCount;++i )
   {
    var ev = m_AnimEventTemplateList.m_Events [i];
    if ( pos < ev.m_Time )
     break;
    if( ev.m_EventType == CLHSAnimEventTemplateBase.EEventType.EVENT_CUSTOM )
    {
     if( ev.OnCustomEvent != null )
      ev.OnCustomEvent.Invoke ( sender, ev );
    }
    else
    {
     ev.InvokeEvent ( m_Framework, GetGameObject () );
    }
    m_CurrentEventIndex = i + 1;
   }
  }

  public void SetPositionFromAnim ()
  {
   float pos = GetAnimPos ();

   m_CurrentEventIndex = 0;
   int eventCount = m_AnimEventTemplateList.m_Events.Count;
   for ( int i = 0; i < eventCount; ++i )
   {
    var ev = m_AnimEventTemplateList.m_Events [i];
    // The index ends after the last event at or before pos. For example, times 0.1, 0.4 and 0.9
    // with pos 0.5 give index 2.
    if ( pos >= ev.m_Time )
     m_CurrentEventIndex = i + 1;
   }
  }

  public abstract float GetAnimPos ();
  public abstract int GetAnimLoops ();
  public abstract GameObject GetGameObject ();
 }
}
