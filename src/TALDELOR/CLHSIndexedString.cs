/*
 * Interns strings into one shared table and wraps each as its index, so equality and hashing
 * compare a single unsigned integer. Index 0 always means the empty string and is never stored;
 * stored strings get indices from 1, with index n kept at list slot n-1. The manager adds a string
 * the first time it is seen and never removes entries, so an index stays valid for the life of the
 * process.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSIndexedString
    {
        /// <summary>
        /// Index 0, so IsNullOrEmpty treats it as empty.
        /// </summary>
        public static CLHSIndexedString s_NullString = new CLHSIndexedString(string.Empty);

        public static bool IsNullOrEmpty(CLHSIndexedString str)
        {
            // The object cast avoids the overloaded == operator.
            return ((object)str == null) || str.GetIndex() == 0;
        }

        private uint m_Index;

        public CLHSIndexedString(uint index)
        {
            // Accepts 0 up to the current string count; a larger index has no string behind it.
            if (!CLHSIndexedStringManager.s_Singleton.IsValidIndex(index)) throw new CLHSThrowCommon("Invalid index");
            m_Index = index;
        }

        public CLHSIndexedString(CLHSIndexedString other)
        {
            m_Index = other.m_Index;
        }

        public CLHSIndexedString(string str)
        {
            // Null and empty both map to 0 without touching the table; any other string is
            // interned, and added if new.
            m_Index = (string.IsNullOrEmpty(str)) ? 0 : CLHSIndexedStringManager.s_Singleton.GetIndex(str);
        }

        public uint GetIndex()
        {
            return m_Index;
        }

        public override string ToString() {return GetString();}

        public string GetString()
        {
            if (m_Index == 0) return string.Empty;
            return CLHSIndexedStringManager.s_Singleton.GetString(m_Index);
        }

        public override bool Equals(object other)
        {
            if (!(other is CLHSIndexedString)) return false;

            var otherself = other as CLHSIndexedString;
            if ((object)otherself == null) return false;
            return m_Index == otherself.m_Index;
        }


        public override int GetHashCode()
        {
            // Equal indices give equal hashes, matching Equals.
            return (int)m_Index + 1; // fast operation
        }

        public static bool operator ==(CLHSIndexedString istr1, CLHSIndexedString istr2)
        {
            // Reference casts keep these operators from calling themselves; two nulls are equal,
            // while null and any instance differ, even one with index 0.
            if ((object)istr1 == null) return ((object)istr2 == null);
            if ((object)istr2 == null) return false;
            return istr1.m_Index == istr2.m_Index;
        }
        public static bool operator !=(CLHSIndexedString istr1, CLHSIndexedString istr2)
        {
            if ((object)istr1 == null) return ((object)istr2 != null);
            if ((object)istr2 == null) return true;
            return istr1.m_Index != istr2.m_Index;
        }
        public static implicit operator CLHSIndexedString(string str)
        {
            // Lets a plain string be passed wherever an indexed string is expected, interning it
            // on the way.
            return new CLHSIndexedString(str);
        }
    }

    public class CLHSIndexedStringManager
    {
        public CLHSIndexedStringManager()
        {
            m_Strings = new List<string>();
            m_StringMap = new Dictionary<string, uint>();
        }
        private List<string> m_Strings;
        private Dictionary<string, uint> m_StringMap;
        private object m_LockObject = new object();

        private static CLHSIndexedStringManager _Singleton = new CLHSIndexedStringManager();
        public static CLHSIndexedStringManager s_Singleton 
        {get{return _Singleton;}}

        public bool IsValidIndex(uint index)
        {
            return (index >= 0 && index <= m_Strings.Count);
        }

        public string GetString(uint index)
        {
            if (index == 0) return string.Empty;
            // An index past the count throws, while 0 returns empty.
            if (index > m_Strings.Count) throw new CLHSThrowCommon("No indexed string");
            return m_Strings[(int)index - 1];
        }

        public uint GetIndex(string str)
        {
            if (string.IsNullOrEmpty(str)) return 0;

            uint val;
            // Lookup and insertion share one lock, so two threads adding the same new string get
            // the same index. Example: on an empty table "a" goes to slot 0 and gets 1, then "b"
            // gets 2.
            lock (m_LockObject)
            {
                try
                {
                    if (m_StringMap.TryGetValue(str, out val))
                    {
                        return val;
                    }
                    else
                    {
                        m_Strings.Add(str);
                        val = (uint)m_Strings.Count;
                        m_StringMap[str] = val;
                    }
                }
                catch
                {
                    // Any exception inside the locked block yields 0, the empty-string index.
                    return 0;
                }
            }
            return val;
        }
    }

}
