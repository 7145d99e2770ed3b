/*
 * Defines a disposable list entry base that holds a world rect and exposes its GameObject, and a
 * MonoBehaviour that forwards Update, LateUpdate and OnRenderObject to its owning list view.
 */
using System;
using UnityEngine;

namespace TALDELOR {
    public abstract class CLHSNGUIListContentBase : IDisposable {
        public Rect m_WorldRect;

        public abstract GameObject GetContentGameObject();

        public virtual void Dispose() {
            // Do nothing.
        }
    }

    /// <summary>
    /// Attched to CLHSNGUIListView;
    /// </summary>
    public class CLHSNGUIListViewComponent : MonoBehaviour {
        /// <summary>
        /// Must be assigned before Unity's first callback, since none of the forwarding methods
        /// check it for null.
        /// </summary>
        public CLHSNGUIListView m_Owner;

        public void Update() {
            m_Owner.Update();
        }

        public void LateUpdate() {
            m_Owner.LateUpdate();
        }

        public void OnRenderObject() {
            m_Owner.OnRenderObject();
        }
    }
}
