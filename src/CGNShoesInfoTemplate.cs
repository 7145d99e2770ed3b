/*
 * Caches shoe templates by the index of their indexed name, loading each from a "SHOES" file on
 * first request. Load constructs and registers the template, then the load processor fills both
 * mesh names. If loading fails, Dispose removes the template from the cache, so a later call
 * retries. Save writes the same fields under the same header.
 */
using System;

public class CGNShoesInfoTemplate : TALDELOR.ILHSIDObject, TALDELOR.ILHSSerializable
{
    // static members //////////////////////////////////////////////////////////
    private static TALDELOR.CLHSIDMap<CGNShoesInfoTemplate> s_ShoesInfoTemplates = new TALDELOR.CLHSIDMap<CGNShoesInfoTemplate>();
    private static byte[] s_FileHeader = { (byte)'S', (byte)'H', (byte)'O', (byte)'E' };

    public static CGNShoesInfoTemplate GetOrLoadShoesInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        // A null or empty name returns null without a lookup.
        if (TALDELOR.CLHSIndexedString.IsNullOrEmpty(name))
        {
            return null;
        }

        CGNShoesInfoTemplate agent;
        if (s_ShoesInfoTemplates.TryGetValue(name.GetIndex(), out agent))
        {
            return agent;
        }

        return Load(name);
    }

    public static void ClearAll()
    {
        // Dispose removes the current entry, so each pass starts a fresh enumerator until MoveNext
        // finds the map empty.
        while (true)
        {
            var it = s_ShoesInfoTemplates.GetEnumerator();
            if (!it.MoveNext())
            {
                break;
            }
            it.Current.Value.Dispose();
        }
    }

    // member variables ////////////////////////////////////////////////////////
    private TALDELOR.CLHSIndexedString _Name;
    public TALDELOR.CLHSIndexedString m_Name { get { return _Name; } }

    public string m_ShoesMaleMeshFilename;
    public string m_ShoesFemaleMeshFilename;


    // instance methods ////////////////////////////////////////////////////////
    public CGNShoesInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        _Name = name;
        // A same-named template replaces the cached one under this index.
        s_ShoesInfoTemplates[_Name.GetIndex()] = this;
    }

    public string GetFullFileName(string name)
    {
        // Uses the argument rather than _Name; for example "a" gives "SHOES/a.sho".
        return "SHOES/" + name + ".sho";
    }

    #region ILHSSerializable
    public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
    {
        // Male mesh name first, then female; this order is the data layout.
        ser.Add(ref m_ShoesMaleMeshFilename)
            .Add(ref m_ShoesFemaleMeshFilename);
        return true;
    }
    #endregion

    #region ILHSSerializable_IO
    private static CGNShoesInfoTemplate Load(TALDELOR.CLHSIndexedString name)
    {
        CGNShoesInfoTemplate pAgent = new CGNShoesInfoTemplate(name);
        if (false == TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), pAgent))
        {
            pAgent.Dispose();
            return null;
        }

        return pAgent;
    }

    public bool Save()
    {
        // With no name, an error message is shown and nothing is written.
        if (TALDELOR.CLHSIndexedString.IsNullOrEmpty(_Name))
        {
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
        s_ShoesInfoTemplates.Remove(this);
    }
    #endregion

    #region ILHSIDObject
    public uint GetID()
    {
        return _Name.GetIndex();
    }
    #endregion
}
