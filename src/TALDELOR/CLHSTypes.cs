/*
 * Small general-purpose containers and helpers: a List with constant-time unordered removal, a
 * uint bit-flag holder, a seeded multiply-with-carry random generator, and an intrusive doubly
 * linked list. CLHSEmbededLink nodes are kept by their owners and carry their own neighbour
 * pointers. CLHSRingList threads those nodes into a circle around a sentinel header whose owner is
 * default(T). It turns any arrival at the header into null, so callers walking the ring see a
 * sequence with a start and an end.
 */
using System.Collections.Generic;

namespace TALDELOR
{
    public class CLHSFastList<T> : List<T>
    {
        public CLHSFastList()
        {
        }
        
        /// <summary>
        /// Removes in O(1) by moving the last element into the gap and dropping the tail, so order
        /// is not kept: removing index 1 from [a,b,c,d] gives [a,d,c]. On an empty list lastIndex
        /// is -1, and RemoveAt throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveFastAt(int index)
        {
            int lastIndex = Count - 1;
            if (index < lastIndex)
            {
                this[index] = this[lastIndex];
            }
            RemoveAt(lastIndex);
        }
    }

    /// <summary>
    /// Keeps a set of bit flags in one uint; every attr argument is a mask, so several flags can be
    /// handled in one call.
    /// </summary>
    public class CLHSAttr
    {
        private uint m_Data;

        public CLHSAttr()
        {
        }

        public void Init(uint data)
        {
            m_Data = data;
        }

        public uint GetWholeAttr()
        {
            return m_Data;
        }
        
        public void Clear()
        {
            m_Data = 0;
        }

        public void AddAttr(uint attr)
        {
            m_Data |= attr;
        }
        
        public void SetAttr(uint attr)
        {
            m_Data &= ~attr;
            m_Data |= attr;
        }
        
        public void ResetAttr(uint attr)
        {
            m_Data &= ~attr;
        }

        /// <summary>
        /// True when any bit of the mask is set: data 0x2 with mask 0x6 returns true.
        /// </summary>
        public bool IsAttrSet(uint attr)
        {
            return (m_Data & attr) != 0;
        }

        /// <summary>
        /// Returns only the masked bits: data 0xB with mask 0x6 gives 0x2.
        /// </summary>
        public uint GetAttr(uint attr)
        {
            return m_Data & attr;
        }
    }

    #region Fixed Random

    // Multiply-with-carry random number generator
    public class CLHSFixedRandom
    {
        /// <summary>
        /// Two state words, each advanced by its own 16-bit multiply-with-carry step; the same
        /// seeds always replay the same sequence.
        /// </summary>
        protected uint m_W = 323;
        protected uint m_Z = 618;

        public CLHSFixedRandom()
        {
        }

        /// <summary>
        /// A zero seed is replaced by the default because a zero state never leaves zero: 36969 * 0
        /// + (0 &gt;&gt; 16) is 0.
        /// </summary>
        public void SetSeed(uint w, uint z)
        {
            m_W = w;
            if (m_W == 0)
            {
                m_W = 323;
            }
            m_Z = z;
            if (m_Z == 0)
            {
                m_Z = 618;
            }
        }

        public uint GetUIntValue()
        {
            // The low 16 bits hold the value and the high 16 bits the carry; uint arithmetic wraps
            // modulo 2^32 in the default unchecked context.
            m_Z = 36969 * (m_Z & 65535) + (m_Z >> 16);
            m_W = 18000 * (m_W & 65535) + (m_W >> 16);
            return (m_Z << 16) + m_W;  /* 32-bit result */
        }

        public float GetFloatValue()
        {
            uint intRes = GetUIntValue();
            // Divides by 2^32 - 1, so the result covers 0 to 1 inclusive; rounding to float can
            // also turn values near the top into exactly 1.0.
            return (float)(intRes / 4294967295.0);
        }
    }

    #endregion

    #region Containers

    /// <summary>
    /// Intrusive list node: the owner object keeps the node, and the links live in the node itself,
    /// so an owner can be unlinked without searching any list.
    /// </summary>
    public class CLHSEmbededLink<T> : System.IDisposable
    {
        public readonly T m_Owner;
        private CLHSEmbededLink<T> _PreLink = null;
        private CLHSEmbededLink<T> _NextLink = null;

        public CLHSEmbededLink(T owner)
        {
            m_Owner = owner;
        }

        public CLHSEmbededLink<T> m_PreLink
        {
            get { return _PreLink; }
        }
        
        public CLHSEmbededLink<T> m_NextLink
        {
            get { return _NextLink; }
        }
        
        ~CLHSEmbededLink()
        {
            Dispose();
        }
        
        public void Dispose()
        {
            DelLink();
        }
        
        /// <summary>
        /// Splices this node out by joining its two neighbours to each other, then clears its own
        /// pointers; a node with no neighbours is left unchanged.
        /// </summary>
        public void DelLink()
        {
            CLHSEmbededLink<T> preLink = _PreLink;
            CLHSEmbededLink<T> nextLink = _NextLink;
            if (_PreLink != null)
            {
                _PreLink._NextLink = nextLink;
                _PreLink = null;
            }
            if (_NextLink != null)
            {
                _NextLink._PreLink = preLink;
                _NextLink = null;
            }
        }
        
        public void AddNextLink(CLHSEmbededLink<T> link)
        {
            // Detaching first lets a node move within a list or between lists without leaving old
            // neighbours pointing at it.
            link.DelLink();
            
            if (_NextLink != null)
            {
                _NextLink._PreLink = link;
                link._NextLink = _NextLink;
            }
            _NextLink = link;
            link._PreLink = this;
        }

        public void AddPreLink(CLHSEmbededLink<T> link)
        {
            link.DelLink();
            
            if (_PreLink != null)
            {
                _PreLink._NextLink = link;
                link._PreLink = _PreLink;
            }
            _PreLink = link;
            link._NextLink = this;
        }
    }

    public class CLHSRingList<T>
    {
        protected CLHSEmbededLink<T> m_Header = new CLHSEmbededLink<T>(default(T));

        public CLHSRingList()
        {
            // Linking the header to itself forms the empty ring: DelLink on the unlinked header
            // does nothing, then both of the header's pointers are set to the header.
            m_Header.AddNextLink(m_Header);
        }

        public void AddLink(CLHSEmbededLink<T> link)
        {
            // Inserting just before the header places the link at the tail of the ring.
            m_Header.AddPreLink(link);
        }

        public void InsertFirstLink(CLHSEmbededLink<T> link)
        {
            m_Header.AddNextLink(link);
        }

        public CLHSEmbededLink<T> GetFirst()
        {
            CLHSEmbededLink<T> header = m_Header.m_NextLink;
            // The header is the sentinel, so finding it as its own neighbour means the list is
            // empty and null is returned.
            return header == m_Header ? null : header;
        }

        public CLHSEmbededLink<T> GetLast()
        {
            CLHSEmbededLink<T> header = m_Header.m_PreLink;
            return header == m_Header ? null : header;
        }

        /// <summary>
        /// Returns null at the end of the ring instead of the header; link must already be in this
        /// list.
        /// </summary>
        public CLHSEmbededLink<T> GetNext(CLHSEmbededLink<T> link)
        {
            CLHSEmbededLink<T> ret = link.m_NextLink;
            return ret == m_Header ? null : ret;
        }
        
        public CLHSEmbededLink<T> GetPre(CLHSEmbededLink<T> link)
        {
            CLHSEmbededLink<T> ret = link.m_PreLink;
            return ret == m_Header ? null : ret;
        }
    }

    #endregion
}
