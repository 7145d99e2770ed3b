/*
 * Loads each named font once and caches it in a static dictionary keyed by the name's index. Each
 * entry pairs a copy of a GUISkin with an NGUI UIFont taken from an instantiated prefab, both read
 * from the same path under s_FontDir.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSFontInfo : ILHSIDObject
    {
        public static string s_FontDir;
        static Dictionary<uint, CLHSFontInfo> s_FontInfos = new Dictionary<uint, CLHSFontInfo>();
        public GUISkin m_GUISkin;
        public UIFont m_NGUIFont;
        public Vector2 m_FontSizeFactor = Vector2.one;
        public float m_YOffsetFactor = 0;

        public CLHSIndexedString m_Name {get; private set;}

        public CLHSFontInfo(CLHSIndexedString name)
        {
            m_Name = name;
        }

        public static CLHSFontInfo GetOrLoadFontInfo(CLHSIndexedString name)
        {
            CLHSFontInfo info;
            // A cache hit skips loading. Failures are never cached, so they are retried on the
            // next call.
            if (s_FontInfos.TryGetValue(name.GetIndex(), out info))
                return info;

            try
            {
                // s_FontDir is prefixed as it stands, so any path separator must already be part
                // of it.
                GUISkin skin = CLHSUtilFuncs.LoadResource<GUISkin>(s_FontDir + name.GetString());
                if (skin == null)
                    return null;
                GameObject gobj = CLHSUtilFuncs.LoadResource<GameObject>(s_FontDir + name.GetString());
                if (gobj == null)
                    return null;
                info = new CLHSFontInfo(name);
                // The skin is instantiated so the cached GUISkin is its own copy. The font prefab
                // instance is kept across scene loads so its UIFont stays available.
                info.m_GUISkin = (GUISkin)GameObject.Instantiate(skin);
                GameObject fontobject = (GameObject)GameObject.Instantiate(gobj);

                GameObject.DontDestroyOnLoad(fontobject);

                info.m_NGUIFont = fontobject.GetComponent<UIFont>();

                s_FontInfos[info.GetID()] = info;
            }
            catch
            {
                return null;
            }
            return info;

        }

        public uint GetID()
        {
            return m_Name.GetIndex();
        }
    }
}
