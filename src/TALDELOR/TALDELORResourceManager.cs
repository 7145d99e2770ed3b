/*
 * Pools Unity GameObjects cloned from a source object. CLHSGameObjectTemplate holds that source,
 * loaded by resource name or passed in, along with a list of deactivated instances. It hands those
 * back before cloning new ones. CLHSGameObject holds one instance from a template, returns it to
 * the template's pool on Reset or SetTemplate, and destroys it on Dispose.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSGameObjectTemplate : System.IDisposable
    {
        private GameObject _GameObject;
        private List<GameObject> m_AvlObjects = new List<GameObject>();

        public CLHSGameObjectTemplate()
        {
        }

        public CLHSGameObjectTemplate(GameObject gobj)
        {
            _GameObject = gobj;
        }

        public GameObject m_GameObject
        {
            get { return _GameObject; }
        }

        public bool LoadGameObject(string name)
        {
            _GameObject = CLHSUtilFuncs.LoadResource<GameObject>(name);
            // ReferenceEquals tests for a real C# null and bypasses Unity's overloaded equality.
            return !System.Object.ReferenceEquals(_GameObject, null);
        }

        /// <summary>
        /// A pooled object gets its local transform reset to the source's, since its earlier user
        /// may have moved it. New clones are marked DontDestroyOnLoad so they survive scene changes
        /// like pooled ones.
        /// </summary>
        public GameObject CreateInstanceGameObject()
        {
            if (System.Object.ReferenceEquals(_GameObject, null))
            {
                return null;
            }

            GameObject ret;
            if (m_AvlObjects.Count > 0)
            {
                ret = m_AvlObjects[m_AvlObjects.Count - 1];
                m_AvlObjects.RemoveAt(m_AvlObjects.Count - 1);

                ret.SetActive(true);
                ret.transform.localPosition = _GameObject.transform.localPosition;
                ret.transform.localRotation = _GameObject.transform.localRotation;
                ret.transform.localScale = _GameObject.transform.localScale;

                return ret;
            }

            ret = (GameObject)GameObject.Instantiate(_GameObject);
            GameObject.DontDestroyOnLoad(ret);
            return ret;
        }

        /// <summary>
        /// Detaches the object from its parent and deactivates it before pooling. Duplicate
        /// detection runs only when s_ListContainCheck is on.
        /// </summary>
        public void AddToAvlList(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }

            if (CLHSCommonDatum.s_ListContainCheck)
            {
                if (m_AvlObjects.Contains(obj))
                {
                    throw new CLHSThrowCommon("Add GameObject AvlList");
                }
            }

            obj.transform.parent = null;
            obj.SetActive(false);

            m_AvlObjects.Add(obj);
        }

        /// <summary>
        /// DestroyGameObject takes the reference by ref, so the result is written back to the slot
        /// before the list is cleared.
        /// </summary>
        public void ClearAvlObjects()
        {
            for (int i = 0; i < m_AvlObjects.Count; ++i)
            {
                var gobj = m_AvlObjects[i];
                CLHSUtilFuncs.DestroyGameObject(ref gobj);
                m_AvlObjects[i] = gobj;
            }

            m_AvlObjects.Clear();
        }

        /// <summary>
        /// Drops the source reference without destroying it. DisposeAndDestroy below also destroys
        /// the source object.
        /// </summary>
        public void Dispose()
        {
            ClearAvlObjects();
            _GameObject = null;
        }

        public void DisposeAndDestroy()
        {
            ClearAvlObjects();
            CLHSUtilFuncs.DestroyGameObject(ref _GameObject);
        }
    };

    public class CLHSGameObject
    {
        private CLHSGameObjectTemplate m_Template;
        private GameObject _GameObject;

        public CLHSGameObject()
        {
        }

        public GameObject m_GameObject
        {
            get { return _GameObject; }
        }

        public void Dispose()
        {
            CLHSUtilFuncs.DestroyGameObject(ref _GameObject);
            m_Template = null;
        }

        /// <summary>
        /// Hands the current instance back to its template's pool instead of destroying it, then
        /// forgets both references.
        /// </summary>
        public void Reset()
        {
            if (!System.Object.ReferenceEquals(_GameObject, null) && m_Template != null)
            {
                m_Template.AddToAvlList(_GameObject);
            }

            _GameObject = null;
            m_Template = null;
        }

        /// <summary>
        /// Any instance held now goes back to its old template first. A null template leaves this
        /// object empty.
        /// </summary>
        public void SetTemplate(CLHSGameObjectTemplate templ)
        {
            Reset();

            if (templ == null)
            {
                return;
            }

            m_Template = templ;
            _GameObject = m_Template.CreateInstanceGameObject();
        }
    };
}
