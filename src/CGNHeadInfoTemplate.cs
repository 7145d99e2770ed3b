/*
 * Caches head templates by the index of their indexed name, loading each from a "HEAD" file on
 * first request. Load constructs and registers the template, then lets the load processor fill the
 * two mesh names and the sound name. A failed load disposes the template, which removes it from
 * the cache, so the next call retries. Save writes the same fields under the same header.
 */
using System;
public class CGNHeadInfoTemplate : TALDELOR.ILHSIDObject, TALDELOR.ILHSSerializable
{
    // static members //////////////////////////////////////////////////////////
    private static TALDELOR.CLHSIDMap<CGNHeadInfoTemplate> s_HeadInfoTemplates = new TALDELOR.CLHSIDMap<CGNHeadInfoTemplate>();
    private static byte[]   s_FileHeader = {(byte)'H', (byte)'E', (byte)'A', (byte)'D'};
    public static CGNHeadInfoTemplate GetOrLoadHeadInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        // A null or empty name gives null with no lookup or load.
        if(TALDELOR.CLHSIndexedString.IsNullOrEmpty(name)) {
            return null;
        }

        CGNHeadInfoTemplate agent;
        if(s_HeadInfoTemplates.TryGetValue(name.GetIndex(), out agent)) {
            return agent;
        }

        return Load(name);
    }

    /// <summary>
    /// Dispose removes the current entry, so each pass takes a fresh enumerator until MoveNext
    /// finds nothing.
    /// </summary>
    public static void ClearAll()
    {
        while(true) {
            var it = s_HeadInfoTemplates.GetEnumerator();
            if(!it.MoveNext()) {
                break;
            }
            it.Current.Value.Dispose();
        }
    }

    // member variables ////////////////////////////////////////////////////////
    private TALDELOR.CLHSIndexedString                   _Name;
    public  TALDELOR.CLHSIndexedString                   m_Name  { get { return _Name; } }

    public string                                   m_HeadMaleMeshFilename;
    public string                                   m_HeadFemaleMeshFilename;
    public string                                   m_SoundYahoo;

    // instance methods ////////////////////////////////////////////////////////
    public CGNHeadInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        _Name = name;
        // Registering by index means a same-named template replaces the cached one.
        s_HeadInfoTemplates[_Name.GetIndex()] = this;
    }

    public string GetFullFileName(string name)
    {
        // Uses the argument rather than _Name; for example "a" gives "HEAD/a.hed".
        return "HEAD/" + name + ".hed";
    }

    #region ILHSSerializable
    public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
    {
        // The layout is male mesh, female mesh, then m_SoundYahoo; changing the order changes how
        // existing data is read.
        ser.Add(ref m_HeadMaleMeshFilename)
            .Add(ref m_HeadFemaleMeshFilename);
        ser.Add(ref m_SoundYahoo);
        return true;
    }
    #endregion

    #region ILHSSerializable_IO
    private static CGNHeadInfoTemplate Load(TALDELOR.CLHSIndexedString name)
    {
        CGNHeadInfoTemplate pAgent = new CGNHeadInfoTemplate(name);
        if (false == TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), pAgent)) {
            pAgent.Dispose();
            return null;
        }

        return pAgent;
    }

    public bool Save()
    {
        // A missing name shows an error and writes nothing.
        if (TALDELOR.CLHSIndexedString.IsNullOrEmpty(_Name)) {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null."));
            return false;
        }

        return TALDELOR.CLHSSaveProcessor.Save(s_FileHeader, 1, _Name.GetString(), this);
    }
    #endregion

    #region IDisposable
    public void Dispose()
    {
        s_HeadInfoTemplates.Remove(this);
    }
    #endregion

    #region ILHSIDObject
    public uint GetID()
    {
        // Returns the same index that keys the cache.
        return _Name.GetIndex();
    }
    #endregion
}
