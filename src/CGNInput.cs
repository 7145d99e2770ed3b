/*
 * Holds an input manager behind a shared singleton and refreshes every key status on each Update
 * call.
 */
using System;
using TALDELOR;
using UnityEngine;

public class CGNInput : IDisposable
{
    public static CLHSSingleton<CGNInput>       s_Singleton     = new CLHSSingleton<CGNInput>();

    public CLHSInputManager                     m_InputManager  = new CLHSInputManager();

    public CGNInput()
    {
        s_Singleton.Set(this);
    }

    public void Dispose()
    {
        // Update must not run after Dispose, which nulls the manager.
        m_InputManager      = null;
        s_Singleton.Reset();
    }

    public void Update()
    {
        m_InputManager.UpdateAllKeyStatuses();
    }
}
