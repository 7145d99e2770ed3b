/*
 * Keeps one shared template per named 3D resource, plus a manager that hands out and recycles
 * per-use 3D objects built from those templates. CLHS3DObjectTemplate.GetOrLoadObject loads a
 * GameObject once and caches the template in a static map keyed by the name's index.
 * CLHS3DObject.SetTemplate then binds an object's m_Resource to that template's
 * m_ResourceTemplate. CLHS3DObjectManager takes objects and mesh animation infos from its two
 * CLHSAvlList fields and tracks them in running and using lists. Each UpdateAll3DObjects call
 * returns disabled ones to the avl lists.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
    public class CLHS3DObjectTemplate : IDisposable, ILHSIDObject
    {
        CLHSIndexedString _Name;
        public CLHSGameObjectTemplate m_ResourceTemplate;
        /// <summary>
        /// Static cache shared by all templates and keyed by CLHSIndexedString.GetIndex(). The
        /// constructor writes each new template here and Dispose removes it.
        /// </summary>
        static CLHSIDMap<CLHS3DObjectTemplate> s_Objects 
            = new CLHSIDMap<CLHS3DObjectTemplate>();
        public Renderer[] m_aRenderers;
        public CLHS3DObjectTemplate(CLHSIndexedString name, GameObject gobj)
        {
            _Name = name;
            // Registration happens in the constructor, so any template built directly, not only
            // through GetOrLoadObject, is written to the map slot for its name index.
            s_Objects[name.GetIndex()] = this;
            m_ResourceTemplate = new CLHSGameObjectTemplate(gobj);
        }
        // 팩토리, 싱글톤
        public static CLHS3DObjectTemplate GetOrLoadObject(CLHSIndexedString name)
        {
            CLHS3DObjectTemplate templ;
            // A cache hit returns the existing template, so repeated loads of one name share one
            // resource template and renderer array.
            if (s_Objects.TryGetValue(name.GetIndex(), out templ))
                return templ;
            GameObject gobj 
                = CLHSUtilFuncs.LoadResource<GameObject>(name.GetString());
            // A failed load is reported and nothing is cached, so a later call with the same name
            // tries the load again.
            if (gobj == null)
            {
                CLHSErrorManager.ShowMessage(
                    CLHSErrorManager.EType.MSG_ERROR, 
                    string.Format("3DObject {0} load failed.", 
                    name.GetString()));
                return null;
            }
            // Keeps the loaded object alive across scene loads, like the static cache that holds
            // its template.
            GameObject.DontDestroyOnLoad(gobj);
            // Stops any legacy Animation component from starting by itself when instances appear.
            if (gobj.animation != null)
                gobj.animation.playAutomatically = false;
            templ = new CLHS3DObjectTemplate(name, gobj);
            // Filled after the constructor has already put the template in the cache. The true
            // argument also collects renderers on inactive children.
            templ.m_aRenderers 
                = gobj.GetComponentsInChildren<Renderer>(true);
            return templ;

        }
        public static void ClearAll() 
        {
            // Each Dispose call removes its entry from s_Objects, so a new enumerator is taken on
            // every pass instead of reusing one over a map that has changed. The loop ends once
            // the map is empty.
            while (true)
            {
                var enm = s_Objects.GetEnumerator();
                if (!enm.MoveNext())
                    break;
                enm.Current.Value.Dispose();
            }

        }
        public CLHSIndexedString m_Name
        {
            get { return _Name; }
        }

        public void Dispose()
        {
            this.m_aRenderers = null;
            m_ResourceTemplate.Dispose();
            s_Objects.Remove(this);
        }

        public void ClearAvlObjects()
        {
            m_ResourceTemplate.ClearAvlObjects();
        }

        public uint GetID() { return _Name.GetIndex(); }

    }

    // 3D 객체.

    public class CLHS3DObject : IDisposable, ILHSAvlObject
    {
        CLHS3DObjectManager m_Owner;
        CLHS3DObjectTemplate _Template;
        public CLHSGameObject m_Resource = new CLHSGameObject();
        public Renderer[] m_aRenderers;
        public bool m_Enabled = true; // 비활성화되면 최적화 과정에서 객체가 삭제된다.
        public CLHS3DObject(CLHS3DObjectManager man)
        {
            m_Owner = man;
        }
        public CLHS3DObjectTemplate m_Template
        {
            get { return _Template; }
        }
        public void Dispose()
        {
            m_aRenderers = null;
            m_Resource.Dispose();
            _Template = null;
        }

        public void Reset()
        {
            this.m_aRenderers = null;
            m_Resource.Reset();
            _Template = null;
        }
        // 매 루프마다 호출
        public virtual void Update()
        {
        }
        public void SetTemplate(CLHS3DObjectTemplate templ)
        {
            // Reset clears the previous binding first, so a reused object switching templates
            // starts from an empty resource.
            Reset();
            _Template = templ;
            m_Resource.SetTemplate(templ.m_ResourceTemplate);
            // Read from this object's own m_Resource.m_GameObject rather than from the template's
            // m_aRenderers, so the array refers to this instance's renderers.
            m_aRenderers = m_Resource.m_GameObject.GetComponentsInChildren<Renderer>(true);
        }
    }

    public class CLHS3DObjectManager
    {
        public delegate void ProcessFunction(CLHS3DObject obj);

        CLHSFrameworkBase m_Owner;
        CLHSAvlList<CLHS3DObject> m_Avl3DObjects;
        CLHSFastList<CLHS3DObject> m_Running3DObjects;

        CLHSAvlList<CLHSMeshAnimInfo> m_AvlMeshAnimInfos;
        CLHSFastList<CLHSMeshAnimInfo> m_UsingMeshAnimInfos;

        public CLHS3DObjectManager(CLHSFrameworkBase owner)
        {
            this.m_Owner = owner;
            m_Running3DObjects = new CLHSFastList<CLHS3DObject>();

            m_UsingMeshAnimInfos = new CLHSFastList<CLHSMeshAnimInfo>();

            m_Avl3DObjects = new CLHSAvlList<CLHS3DObject>();
            // The avl list calls Create3DObjectFunc when it has to build a new CLHS3DObject. The
            // object argument is ignored and the manager passes itself as owner.
            m_Avl3DObjects.SetCreateFunction(this.Create3DObjectFunc);

            m_AvlMeshAnimInfos = new CLHSAvlList<CLHSMeshAnimInfo>();
            m_AvlMeshAnimInfos.SetCreateFunction(this.CreateMeshAnimInfoFunc);

        }

        public CLHSSpriteManager GetSpriteManager()
        {
            return m_Owner.m_SpriteManager;
        }
        private CLHS3DObject Create3DObjectFunc(object obj)
        {
            return new CLHS3DObject(this);
        }
        private CLHSMeshAnimInfo CreateMeshAnimInfoFunc(object obj)
        {
            return new CLHSMeshAnimInfo(m_Owner);
        }

        // 객체 생성
        public CLHS3DObject Create3DObject()
        {
            // The returned object is already in m_Running3DObjects with m_Enabled set, so the next
            // UpdateAll3DObjects call updates it.
            var obj = m_Avl3DObjects.CreateObject(null);
            AddRunningList(obj);
            return obj;
        }

        public CLHSMeshAnimInfo CreateMeshAnimInfo()
        {
            var info = m_AvlMeshAnimInfos.CreateObject(null);
            AddUsingAnimList(info);
            return info;
        }
        protected void AddRunningList(CLHS3DObject obj)
        {
            // The duplicate check is a linear Contains and runs only when
            // CLHSCommonDatum.s_ListContainCheck is set. Without it, adding the same object twice
            // is not detected.
            if (CLHSCommonDatum.s_ListContainCheck)
                if (m_Running3DObjects.Contains(obj))
                    throw new CLHSThrowCommon("Add RunningList");
            m_Running3DObjects.Add(obj);
            // Setting m_Enabled here also re-enables an object that was disabled, returned to the
            // avl list and then handed out again.
            obj.m_Enabled = true;
        }
        protected void AddUsingAnimList(CLHSMeshAnimInfo info)
        {
            if (CLHSCommonDatum.s_ListContainCheck)
                if (m_UsingMeshAnimInfos.Contains(info))
                    throw new CLHSThrowCommon("Add UsingAnim");
            m_UsingMeshAnimInfos.Add(info);
        }

        /// <summary>
        /// The avl lists are always cleared. Passing false also disposes and drops every in-use
        /// mesh animation info and running 3D object, while true leaves those two lists untouched.
        /// </summary>
        public void Clear(bool notClearRunning3DObjects)
        {
            m_Avl3DObjects.Clear();
            m_AvlMeshAnimInfos.Clear();
            if (!notClearRunning3DObjects)
            {
                foreach (var obj in m_UsingMeshAnimInfos)
                {
                    obj.Dispose();
                }
                m_UsingMeshAnimInfos.Clear();

                foreach (var obj in m_Running3DObjects)
                {
                    obj.Dispose();
                }
                m_Running3DObjects.Clear();
            }
        }
        private void _Remove3DObject(int index)
        {
            var obj = m_Running3DObjects[index];
            m_Running3DObjects.RemoveFastAt(index);
            // The object is not disposed or reset here, so it keeps its template binding until
            // SetTemplate or Dispose is called on it.
            m_Avl3DObjects.AddObject(obj);

        }
        private void _RemoveMeshAnimInfo(int index)
        {
            var info = m_UsingMeshAnimInfos[index];
            m_UsingMeshAnimInfos.RemoveFastAt(index);
            m_AvlMeshAnimInfos.AddObject(info);

        }
        public void UpdateAll3DObjects()
        {
            // Runs from the last index down so that removing entry i does not move the lower
            // entries still to be visited. Update runs before the m_Enabled check, so an object
            // that disables itself during its own update is removed in the same pass.
            for (int i = m_Running3DObjects.Count - 1; i >= 0; --i)
                {
                    var obj = m_Running3DObjects[i];
                    obj.Update();
                    if (!obj.m_Enabled)
                        _Remove3DObject(i);

                }
            // Runs after the object pass, so a mesh animation info whose m_MeshObject was disabled
            // this frame goes back to m_AvlMeshAnimInfos in the same call.
            for (int i = m_UsingMeshAnimInfos.Count - 1; i >= 0; --i)
            {
                var info = m_UsingMeshAnimInfos[i];
                if (!info.m_MeshObject.m_Enabled)
                    _RemoveMeshAnimInfo(i);

            }
        }

        /// <summary>
        /// Visits running objects from last to first. The count is read only once before the loop,
        /// so func must not add or remove running objects.
        /// </summary>
        public void RunProcess(ProcessFunction func)
        {
            for (int i = m_Running3DObjects.Count - 1; i >= 0; --i)
            {
                func.Invoke(m_Running3DObjects[i]);
            }
        }
    }

}
