/*
 * Caches hair templates by the index of their indexed name, loading each from a "HAIR" file on
 * first request. Load constructs and registers the template, then lets the load processor fill the
 * two mesh names. On failure Dispose drops the template from the cache so a later call retries.
 * Save writes the same two fields under the same header.
 */
using System;
public class CGNHairInfoTemplate : TALDELOR.ILHSIDObject, TALDELOR.ILHSSerializable
{
    // static members //////////////////////////////////////////////////////////
    private static TALDELOR.CLHSIDMap<CGNHairInfoTemplate> s_HairInfoTemplates = new TALDELOR.CLHSIDMap<CGNHairInfoTemplate>();
    private static byte[]   s_FileHeader = {(byte)'H', (byte)'A', (byte)'I', (byte)'R'};
    public static CGNHairInfoTemplate GetOrLoadHairInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        // A null or empty name returns null without touching the cache.
        if(TALDELOR.CLHSIndexedString.IsNullOrEmpty(name)) {
            return null;
        }

        CGNHairInfoTemplate agent;
        if(s_HairInfoTemplates.TryGetValue(name.GetIndex(), out agent)) {
            return agent;
        }

        return Load(name);
    }

    /// <summary>
    /// Each Dispose removes the current entry, so a fresh enumerator is taken on each pass until
    /// MoveNext reports the map empty.
    /// </summary>
    public static void ClearAll()
    {
        while(true) {
            var it = s_HairInfoTemplates.GetEnumerator();
            if(!it.MoveNext()) {
                break;
            }
            it.Current.Value.Dispose();
        }
    }

    // member variables ////////////////////////////////////////////////////////
    private TALDELOR.CLHSIndexedString                   _Name;
    public  TALDELOR.CLHSIndexedString                   m_Name  { get { return _Name; } }

    public string                                   m_HairMaleMeshFilename;
    public string                                   m_HairFemaleMeshFilename;

    // instance methods ////////////////////////////////////////////////////////
    public CGNHairInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        _Name = name;
        // A second template with the same name replaces the earlier one in the cache.
        s_HairInfoTemplates[_Name.GetIndex()] = this;
    }

    public string GetFullFileName(string name)
    {
        // Uses the argument rather than _Name; for example "a" gives "HAIR/a.hir".
        return "HAIR/" + name + ".hir";
    }

    #region ILHSSerializable
    public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
    {
        // Male mesh name first, then female; this order is the data layout.
        ser.Add(ref m_HairMaleMeshFilename)
            .Add(ref m_HairFemaleMeshFilename);
        return true;
    }
    #endregion

    #region ILHSSerializable_IO
    private static CGNHairInfoTemplate Load(TALDELOR.CLHSIndexedString name)
    {
        CGNHairInfoTemplate pAgent = new CGNHairInfoTemplate(name);
        if (false == TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), pAgent)) {
            pAgent.Dispose();
            return null;
        }

        return pAgent;
    }

    public bool Save()
    {
        // Without a name an error message is shown and nothing is written.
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
        // Only the cache entry is removed.
        s_HairInfoTemplates.Remove(this);
    }
    #endregion

    #region ILHSIDObject
    public uint GetID()
    {
        return _Name.GetIndex();
    }
    #endregion
}
