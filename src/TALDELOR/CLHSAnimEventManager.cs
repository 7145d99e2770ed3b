/*
 * Maps event names to custom event handlers and is reached through a static singleton that the
 * constructor sets and Dispose resets. Registering under a null or empty name sets the default
 * handler, which GetEventHandler returns for any unregistered name. Registering a known name
 * replaces its handler. Event templates bind their handler while loading, so later registrations
 * do not reach events that are already loaded.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
 public class CLHSAnimEventManager : IDisposable
 {
  /// <summary>
  /// Registry entry whose ID is the index of its name.
  /// </summary>
  class CEventHandler : ILHSIDObject
  {
   public CLHSIndexedString m_Name;
   public CLHSAnimEventTemplateBase.AnimEventHandler m_EventHandler;
   public uint GetID ()
   {
    return m_Name.GetIndex ();
   }
  }
  public static CLHSSingleton<CLHSAnimEventManager> s_Singleton = new CLHSSingleton<CLHSAnimEventManager> ();

  CLHSAnimEventTemplateBase.AnimEventHandler m_DefaultHandler;
  CLHSIDMap<CEventHandler> m_EventHandlers = new CLHSIDMap<CEventHandler> ();

  public CLHSAnimEventManager ()
  {
   s_Singleton.Set ( this );
  }

  public void Dispose ()
  {
   s_Singleton.Reset ();
  }

  public CLHSAnimEventTemplateBase.AnimEventHandler GetEventHandler ( CLHSIndexedString name )
  {
   var h = m_EventHandlers.GetIDObject ( name.GetIndex () );
   // Falls back to the default handler, which stays null if none was ever registered.
   return h != null ? h.m_EventHandler : m_DefaultHandler;
  }

  public void RegisterHandler ( CLHSIndexedString name, CLHSAnimEventTemplateBase.AnimEventHandler handler )
  {
   if ( CLHSIndexedString.IsNullOrEmpty ( name ) )
   {
    m_DefaultHandler = handler;
    return;
   }

   CEventHandler h = m_EventHandlers.GetIDObject ( name.GetIndex () );
   if ( h == null )
   {
    h = new CEventHandler ();
    h.m_Name = name;
    h.m_EventHandler = handler;
    m_EventHandlers.Add ( name.GetIndex (), h );
   }
   else
   {
    h.m_EventHandler = handler;
   }
  }
 }
}
