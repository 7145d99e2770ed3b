/*
 * Keeps objects ordered by a z value. Each CLHSZOrder carries its z and an embedded link into a
 * ring list. The manager inserts it before the first entry with a larger z, and Dispose unlinks it
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    // Class CLHSZOrder : Holds z-order value
    public class CLHSZOrder : IDisposable
    {
        public readonly object m_Owner;
        public float m_Z;               // z-order
        public CLHSEmbededLink<CLHSZOrder> m_Link;
        public CLHSZOrder(object owner)
        {
            m_Owner = owner;
            // The link refers back to this object, so list entries give access to m_Z through
            // m_Owner.
            m_Link = new CLHSEmbededLink<CLHSZOrder>(this);
        }

        public void Dispose()
        {
            m_Link.DelLink();
        }
    }

    // Class CLHSZOrderManager
    public class CLHSZOrderManager
    {
        // List
        public CLHSRingList<CLHSZOrder> m_List = new CLHSRingList<CLHSZOrder>();

        // Constructor
        public CLHSZOrderManager()
        {
        }

        // Add zorder
        public void Add(CLHSZOrder zorder)
        {
            float z = zorder.m_Z;
            var link = m_List.GetFirst();
            while (link != null)
            {
                // Entries with an equal z stay ahead of the new one. If no entry has a larger z,
                // AddLink adds it to the list. The z is read only here, so changing m_Z later does
                // not reorder the list.
                if (z < link.m_Owner.m_Z)
                {
                    link.AddPreLink(zorder.m_Link);
                    return;
                }

                link = m_List.GetNext(link);
            }

            m_List.AddLink(zorder.m_Link);
        }
    }
}
