/*
 * Holds one language's string table, mapping indexed-string keys to UTF-8 bytes that are decoded
 * into a string cache on first lookup. CreateManager loads a table by language name and installs
 * it as the static singleton. CreateDefaultManager picks "korean" for Korean and "english"
 * otherwise. Serialization writes a count followed by key and raw-byte pairs. RegisterString and
 * the editing helpers change the byte map, which is the data that Save writes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TALDELOR
{
    public class CLHSOutStringManager : System.IDisposable, ILHSSerializable
    {
		private static CLHSOutStringManager _Singleton = null;

		public static CLHSOutStringManager s_Singleton { get { return _Singleton; } }

		/// <summary>
		/// Replaces the current table without disposing the previous one.
		/// </summary>
		public static void SetSingleton(CLHSOutStringManager sman)
		{
			_Singleton = sman;
		}

		public static bool CreateDefaultManager()
		{
			string name = string.Empty;

			UnityEngine.SystemLanguage lang = CLHSCommonDatum.s_CurrentLanguage;
			switch (lang)
			{
			case UnityEngine.SystemLanguage.Korean:
				name = "korean";
				break;

			default:
				name = "english";
				break;
			}

			return CreateManager(name);
		}

		/// <summary>
		/// If loading fails, the existing singleton is left unchanged and false is returned.
		/// </summary>
		public static bool CreateManager(string name)
		{
			var sm = Load(name);
			if (sm == null)
			{
				return false;
			}
			SetSingleton(sm);
			return true;
		}

        private CLHSIndexedString m_LanguageName;
		/// <summary>
		/// m_UCS2Map only caches decoded strings. m_UTF8Map is the table that gets serialized and
		/// saved.
		/// </summary>
		private Dictionary<uint, string> m_UCS2Map;
		private Dictionary<uint, byte[]> m_UTF8Map;

        public CLHSOutStringManager(CLHSIndexedString langname)
        {
            m_LanguageName = langname;
			m_UCS2Map = new Dictionary<uint, string>();
			m_UTF8Map = new Dictionary<uint, byte[]>();
        }

		/// <summary>
		/// For example, "korean" gives "STRTABLE/korean.stb".
		/// </summary>
		public string GetFullFileName(string name)
		{
			return string.Format("STRTABLE/{0}.stb", name);
		}

        private static byte[] s_FileHeader = new byte[]{(byte)'S', (byte)'T', (byte)'B', (byte)'L'};
        /// <summary>
        /// When loading, the decoded cache is cleared and entries are written into m_UTF8Map by
        /// key, so a key repeated in the data keeps its last value. When saving, each key is
        /// wrapped in a new CLHSIndexedString built from its index.
        /// </summary>
        public bool _Serialize_DontCall_(CLHSSerializerBase ser)
        {
            if (ser.m_IsLoading)
            {
				m_UCS2Map.Clear();
                int mapsize = 0;
                ser.Add(ref mapsize);
                for (int i = 0; i < mapsize; ++i)
                {
                    CLHSIndexedString key = null;
                    ser.Add(ref key);

                    byte[] data = null;
                    ser.AddRaw(ref data);

					m_UTF8Map[key.GetIndex()] = data;
                }
            }
            else
            {
                int mapsize = m_UTF8Map.Count;
                ser.Add(ref mapsize);

                var enu = m_UTF8Map.GetEnumerator();
                while (enu.MoveNext())
                {
                    var pair = enu.Current;

                    CLHSIndexedString key = new CLHSIndexedString(pair.Key);
                    ser.Add(ref key);

                    var data = pair.Value;
                    ser.AddRaw(ref data);
                }
            }

            return true;
        }

        /// <summary>
        /// The manager is disposed and null returned if the loader reports failure, so callers only
        /// ever get a fully loaded table.
        /// </summary>
        public static CLHSOutStringManager Load(CLHSIndexedString langname)
        {
            CLHSOutStringManager mapmanager = new CLHSOutStringManager(langname);

            if (!CLHSLoadProcessor.Load(s_FileHeader, langname.GetString(), mapmanager))
            {
                mapmanager.Dispose();
                return null;
            }

            return mapmanager;
        }

        /// <summary>
        /// Writes the table under the file header with format version 1, using the language name as
        /// the save target.
        /// </summary>
        public bool Save()
        {
            return CLHSSaveProcessor.Save(s_FileHeader, 1, m_LanguageName.GetString(), this);
        }

        public void Dispose()
        {
			m_UCS2Map.Clear();
			m_UTF8Map.Clear();
        }

        public int GetMapSize()
        {
			return m_UTF8Map.Count;
        }

        /// <summary>
        /// Looks in the cache first. Otherwise it decodes the stored bytes once and caches the
        /// result. It returns null for an unknown key, and an empty string when the stored bytes
        /// are null.
        /// </summary>
        public string GetOutString(CLHSIndexedString str)
        {
			uint index = str.GetIndex();

			string ucs2value;
			if (m_UCS2Map.TryGetValue(index, out ucs2value))
			{
				return ucs2value;
			}

            byte[] utf8value;
            if (!m_UTF8Map.TryGetValue(index, out utf8value))
            {
                return null;
            }

			Encoding converter = Encoding.UTF8;
			ucs2value = utf8value != null ? converter.GetString(utf8value) : string.Empty;
			m_UCS2Map[index] = ucs2value;

            return ucs2value;
		}

        /// <summary>
        /// Null or empty keys are ignored, and null text is stored as empty bytes. Any cached
        /// decode for the key is dropped so GetOutString re-decodes the new bytes.
        /// </summary>
        public void RegisterString(CLHSIndexedString str, string data)
        {
            if (CLHSIndexedString.IsNullOrEmpty(str))
            {
                return;
            }

            if (data == null)
            {
                data = string.Empty;
            }

			Encoding converter = Encoding.UTF8;
			m_UTF8Map[str.GetIndex()] = converter.GetBytes(data);

			if (m_UCS2Map.ContainsKey(str.GetIndex()))
			{
				m_UCS2Map.Remove(str.GetIndex());
			}
        }

        /// <summary>
        /// Returns false and changes nothing when the key is not already registered.
        /// </summary>
        public bool ChangeString(CLHSIndexedString str, string data)
        {
            var index = str.GetIndex();
            if (!m_UTF8Map.ContainsKey(index))
            {
                return false;
            }
            RegisterString(str, data);
            return true;
        }

        public void RemoveString(CLHSIndexedString str)
        {
            var index = str.GetIndex();
            if (!m_UTF8Map.ContainsKey(index))
            {
                return;
            }

            m_UTF8Map.Remove(index);
        }

        /// <summary>
        /// Decodes every entry without filling the cache. Output order follows the dictionary's
        /// enumeration, and both arrays use the same order.
        /// </summary>
        public void RetrieveAllStrings(ref CLHSIndexedString[] strs, ref string[] datum)
        {
            int length = m_UTF8Map.Count;
            strs = new CLHSIndexedString[length];
            datum = new string[length];

			Encoding converter = Encoding.UTF8;

            var enu = m_UTF8Map.GetEnumerator();
            int i = 0;
            while (enu.MoveNext())
            {
                var current = enu.Current;
				strs[i] = new CLHSIndexedString(current.Key);
				datum[i] = current.Value != null ? converter.GetString(current.Value) : string.Empty;

                ++i;
            }
        }

        /// <summary>
        /// Keys with no entry yield an empty string rather than null.
        /// </summary>
        public void RetrieveAllDatum(CLHSIndexedString[] strs, ref string[] datum)
        {
            int length = strs.Length;
            datum = new string[length];

            for (int i = 0; i < length; ++i)
            {
                datum[i] = GetOutString(strs[i]);
                if (datum[i] == null)
                {
                    datum[i] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Each key present in other but absent here is added with the same shared one-byte array
        /// holding 0. Existing entries are never overwritten, and GetMapSize grows by the number
        /// added.
        /// </summary>
        public void RegisterMissingAllStringsFromOther(CLHSOutStringManager other)
        {
			var defaultdatum = new byte[1];
			defaultdatum[0] = 0;

            var enu = other.m_UTF8Map.GetEnumerator();
            while (enu.MoveNext())
            {
                var othercurrent = enu.Current;

				if (!m_UTF8Map.ContainsKey(othercurrent.Key))
                {
					m_UTF8Map[othercurrent.Key] = defaultdatum;
                }
            }
        }
    };
}
