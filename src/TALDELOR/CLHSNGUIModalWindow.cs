/*
 * Disables NGUI interaction outside one modal window and restores it afterward. Setting the
 * current modal window walks the UI tree and makes a controller on each object switch off a fixed
 * set of input, scroll and particle components, saving their earlier enabled states. Clearing the
 * window walks the tree again and restores those states in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSNGUIModalController : MonoBehaviour
    {
        public CLHSNGUIModalController()
        {
        }

        /// <summary>
        /// Skips the excluded object and its whole subtree. Controllers are added only when
        /// disabling, so enabling leaves objects without one untouched.
        /// </summary>
        static void _SetEnableAll(GameObject gobj, GameObject except, bool data)
        {
            if (gobj == except)
                return;

            CLHSNGUIModalController c = gobj.GetComponent<CLHSNGUIModalController>();
            if (c == null && !data)
            {
                c = gobj.AddComponent<CLHSNGUIModalController>();
            }

            if (c != null)
            {
                c.SetEnable(data);
            }

            for (int i = 0; i < gobj.transform.childCount; ++i)
            {
                _SetEnableAll(gobj.transform.GetChild(i).gameObject, except, data);
            }
        }

        /// <summary>
        /// A null root means the UIRoot returned by CLHSNGUIFuncs.FindUIRoot; if there is none,
        /// nothing happens.
        /// </summary>
        public static void SetEnableAll(GameObject root, GameObject except, bool data)
        {
            if (root == null)
            {
                UIRoot uiroot = CLHSNGUIFuncs.FindUIRoot();
                if (uiroot == null) return;

                root = uiroot.gameObject;
            }

            _SetEnableAll(root, except, data);
        }

        /// <summary>
        /// On disable, appends the component's enabled state and then disables it; on enable,
        /// restores the next saved state. Both directions must visit the same component types in
        /// the same order so the list and the index stay aligned.
        /// </summary>
        void _SetEnableMonobehavior<T>(bool data) where T : MonoBehaviour
        {
            T m = gameObject.GetComponent<T>();
            if (m != null)
            {
                if (!data)
                {
                    m_OldNGUIEnables.Add(m.enabled);
                    m.enabled = false;
                }
                else if (m_OldNGUIEnableIndex < m_OldNGUIEnables.Count)
                {
                    m.enabled = m_OldNGUIEnables[m_OldNGUIEnableIndex++];
                }
            }
        }

        void _SetEnableRenderer<T>(bool data) where T : Renderer
        {
            T r = gameObject.GetComponent<T>();
            if (r != null)
            {
                if (!data)
                {
                    m_OldNGUIEnables.Add(r.enabled);
                    r.enabled = false;
                }
                else if (m_OldNGUIEnableIndex < m_OldNGUIEnables.Count)
                {
                    r.enabled = m_OldNGUIEnables[m_OldNGUIEnableIndex++];
                }
            }
        }

        /// <summary>
        /// The controller's own enabled flag records its state, so a repeated call with the same
        /// value does nothing. Disabling starts a fresh list; enabling rewinds the index.
        /// </summary>
        public void SetEnable(bool data)
        {
            if (enabled == data) return;

            if (!data)
            {
                m_OldNGUIEnables.Clear();
            }
            else
            {
                m_OldNGUIEnableIndex = 0;
            }

            _SetEnableMonobehavior<UIButton>(data);
            _SetEnableMonobehavior<UIToggle>(data);
            _SetEnableMonobehavior<UIPlaySound>(data);
            _SetEnableMonobehavior<UIButtonScale>(data);
            _SetEnableMonobehavior<UIButtonOffset>(data);
            _SetEnableMonobehavior<UIScrollBar>(data);
            _SetEnableMonobehavior<UIEventListener>(data);
            _SetEnableMonobehavior<UIDraggableCamera>(data);
            _SetEnableMonobehavior<UIDragCamera>(data);
            _SetEnableMonobehavior<CLHSSubComponentManager>(data);

            _SetEnableRenderer<ParticleRenderer>(data);

            enabled = data;
        }

        int m_OldNGUIEnableIndex;
        List<bool> m_OldNGUIEnables = new List<bool>();
    }

    public abstract class CLHSNGUIModalWindowBase : IDisposable
    {
        private static CLHSNGUIModalWindowBase _CurrentModalWindow;

        public float m_ModalTime;

        public CLHSNGUIModalWindowBase()
        {
            m_ModalTime = 0.0f;
        }

        /// <summary>
        /// Every assignment walks the UI tree: null restores everything, and a window disables
        /// everything outside its own GameObject.
        /// </summary>
        public static CLHSNGUIModalWindowBase s_CurrentModalWindow
        {
            get { return _CurrentModalWindow; }
            set
            {
                _CurrentModalWindow = value;

                if (value == null)
                    CLHSNGUIModalController.SetEnableAll(null, null, true);
                else
                    CLHSNGUIModalController.SetEnableAll(null, value.GetWindowGameObject(), false);
            }
        }

        public abstract GameObject GetWindowGameObject();

        /// <summary>
        /// Clears the static slot only when this window is current, which re-enables the rest of
        /// the UI.
        /// </summary>
        public virtual void Dispose()
        {
            if (s_CurrentModalWindow == this)
            {
                s_CurrentModalWindow = null;
            }
        }

        public virtual void Update()
        {
            // Time since the window was created, summed from CLHSTime.s_DeltaTime on each Update.
            m_ModalTime += CLHSTime.s_DeltaTime;
        }
    }
}
