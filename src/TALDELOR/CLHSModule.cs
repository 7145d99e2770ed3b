/*
 * Runs named modules through a registry so they can reach each other by name. CLHSModuleManager
 * maps name indices to live modules and bumps a master counter on every registration or removal.
 * CLHSModulePointer caches the module it resolved and looks it up again only when that counter has
 * moved or the module it ran was disposed. A module's first run calls FirstRun before Run, a
 * disposed module refuses to run, and a module already running refuses to be entered again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALDELOR
{
    public abstract class CLHSModuleBase : System.IDisposable
    {
        protected CLHSIndexedString _Name;
        public CLHSIndexedString m_Name { get { return _Name; } }
        /// <summary>
        /// Incremented only after Run returns, so FirstRun is chosen while it is still 0.
        /// </summary>
        private uint _NumRuns;
        public uint m_NumRuns { get { return _NumRuns; } }
        private bool _IsRunning;
        protected bool m_IsRunning { get { return _IsRunning; } }
        private bool _IsDeleted;
        public bool m_IsDeleted { get { return _IsDeleted; } }

        protected abstract void FirstRun(ILHSModuleParam param);
        protected abstract void Run(ILHSModuleParam param);

        // Constructor
        public CLHSModuleBase(CLHSIndexedString name)
        {
            _Name = name;
        }

        // Only ModulePointer run
        public void _ModulePointer_Only_Run_(ILHSModuleParam param)
        {
            if (_IsDeleted)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION,
                                             string.Format("Module {0} is Deleted.", m_Name.GetString()));
                return;
            }
            if (_IsRunning)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION,
                                             string.Format("Recursive Running Module {0}", m_Name.GetString()));
                return;
            }

            // Set before FirstRun, so a module that runs itself again, directly or through a
            // pointer, is refused instead of recursing.
            _IsRunning = true;
            if (_NumRuns == 0)
            {
                FirstRun(param);
            }

            // FirstRun may dispose the module; Run is then skipped and the run is not counted.
            if (_IsDeleted)
            {
                _IsRunning = false;
                return;
            }

            Run(param);
            _IsRunning = false;
            ++_NumRuns;
        }

        public virtual void Dispose()
        {
            // The module is marked deleted first, then every submodule is disposed and dropped
            // before it unregisters.
            _IsDeleted = true;
            for (int i = 0; i < m_SubModules.Count; ++i)
            {
                m_SubModules[i].Dispose();
            }
            m_SubModules.Clear();
            // Removes the entry by name index only when that entry still refers to this module.
            CLHSModuleManager.s_Singleton.ModuleIsDeleted(this);
        }

        protected List<CLHSModuleBase> m_SubModules = new List<CLHSModuleBase>();
    }

    public class CLHSModuleManager : System.IDisposable
    {
        /// <summary>
        /// Starts at 1 while pointers start at 0, so a new pointer resolves on first use.
        /// </summary>
        private uint _MasterCounter = 1; // ModulePointer Sync
        protected Dictionary<uint, CLHSModuleBase> m_ModuleMap = new Dictionary<uint, CLHSModuleBase>();
        public uint m_MasterCounter { get { return _MasterCounter; } }

        private static CLHSModuleManager _Singleton = new CLHSModuleManager();
        public static CLHSModuleManager s_Singleton { get { return _Singleton; } }

        public CLHSModuleManager()
        {}

        private void IncreaseMasterCounter()
        {
            _MasterCounter = (++_MasterCounter);
            // On wraparound the counter is reported and set back to 1, keeping 0 for pointers that
            // have never resolved.
            if (_MasterCounter == 0)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "MasterCounter is Rolled");
                _MasterCounter = 1;
            }
        }

        public void RegisterModule(CLHSModuleBase module)
        {
            // A module already registered under the same name is disposed first, which removes it
            // from the map so Add does not fail on a duplicate key.
            DeleteModule(module.m_Name);
            m_ModuleMap.Add(module.m_Name.GetIndex(), module);
            IncreaseMasterCounter();
        }

        public CLHSModuleBase GetModule(CLHSIndexedString name)
        {
            CLHSModuleBase module;
            if (m_ModuleMap.TryGetValue(name.GetIndex(), out module)) return module;
            return null;
        }

        public void DeleteModule(CLHSIndexedString name)
        {
            CLHSModuleBase module = GetModule(name);
            if (module != null) module.Dispose();
        }

        public void ModuleIsDeleted(CLHSModuleBase module)
        {
            CLHSModuleBase registered;
            if (m_ModuleMap.TryGetValue(module.m_Name.GetIndex(), out registered) && registered == module)
                m_ModuleMap.Remove(module.m_Name.GetIndex());
            // The counter moves even when nothing was removed, so every pointer looks its module
            // up again.
            IncreaseMasterCounter();
        }

        public void Dispose()
        {
            while (m_ModuleMap.Count > 0)
            {
                // A fresh enumerator is taken on each pass because disposing a module removes it
                // from the map, which would invalidate an open one.
                var dictterator = m_ModuleMap.GetEnumerator();
                if (!dictterator.MoveNext()) break;
                var module = dictterator.Current.Value;
                module.Dispose();
            }
        }
    }

    public class CLHSModulePointer
    {
        private CLHSIndexedString m_Name;
        private CLHSModuleBase m_Pointer = null;
        /// <summary>
        /// 0 never equals the master counter, so the first Run always resolves the name.
        /// </summary>
        private uint m_CurrentModuleCounter = 0;

        public CLHSModulePointer(CLHSIndexedString name)
        {
            m_Name = name;
        }
        public CLHSModulePointer(string name)
        {
            m_Name = (CLHSIndexedString)name;
        }

        private void UpdatePointer()
        {
            m_Pointer = CLHSModuleManager.s_Singleton.GetModule(m_Name);
            m_CurrentModuleCounter = CLHSModuleManager.s_Singleton.m_MasterCounter;
        }

        public void Run(ILHSModuleParam param)
        {
            // Looks the module up again only if a module was registered or removed since the last
            // lookup; when none is found, Run does nothing.
            if (m_CurrentModuleCounter != CLHSModuleManager.s_Singleton.m_MasterCounter)
            {
                UpdatePointer();
            }
            if (m_Pointer != null)
            {
                m_Pointer._ModulePointer_Only_Run_(param);
                // If the run disposed the module, the cached reference is refreshed at once
                // instead of waiting for the counter check.
                if (m_Pointer.m_IsDeleted) UpdatePointer();
            }
        }
    }
}
