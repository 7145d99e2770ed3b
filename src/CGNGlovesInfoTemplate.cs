/*
 * Caches glove templates keyed by their indexed name's index, loading each from a "GLOVES" file
 * the first time it is requested. Load constructs the template, which registers it, and the load
 * processor then fills the fields listed in _Serialize_DontCall_. If the load fails, Dispose takes
 * the template back out of the cache, so the next request tries again. Save writes the same fields
 * under the same header.
 */
using System;
public class CGNGlovesInfoTemplate : TALDELOR.ILHSIDObject, TALDELOR.ILHSSerializable
{
    // static members //////////////////////////////////////////////////////////
    private static TALDELOR.CLHSIDMap<CGNGlovesInfoTemplate> s_GlovesInfoTemplates = new TALDELOR.CLHSIDMap<CGNGlovesInfoTemplate>();
    private static byte[]   s_FileHeader = {(byte)'G', (byte)'L', (byte)'O', (byte)'V'};
    public static CGNGlovesInfoTemplate GetOrLoadGlovesInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        // A null or empty name returns null without a lookup or a load.
        if(TALDELOR.CLHSIndexedString.IsNullOrEmpty(name)) {
            return null;
        }

        CGNGlovesInfoTemplate agent;
        if(s_GlovesInfoTemplates.TryGetValue(name.GetIndex(), out agent)) {
            return agent;
        }

        return Load(name);
    }

    /// <summary>
    /// A fresh enumerator is taken on each pass because Dispose removes the current entry. The loop
    /// stops once MoveNext finds the map empty.
    /// </summary>
    public static void ClearAll()
    {
        while(true) {
            var it = s_GlovesInfoTemplates.GetEnumerator();
            if(!it.MoveNext()) {
                break;
            }
            it.Current.Value.Dispose();
        }
    }

    // member variables ////////////////////////////////////////////////////////
    private TALDELOR.CLHSIndexedString                   _Name;
    public  TALDELOR.CLHSIndexedString                   m_Name  { get { return _Name; } }
    
    public string                                   m_GlovesMaleMeshFilename;
    public string                                   m_GlovesFemaleMeshFilename;
    /// <summary>
    /// Fixed-point defaults are a hand radius of 1/6 ≈ 0.167 and an edge radius of 1/20 = 0.05.
    /// </summary>
    public TALDELOR.StrTALDELORFixedPoint                     m_HandRad       = TALDELOR.StrTALDELORFixedPoint.s_One / 6;
    public TALDELOR.StrTALDELORFixedPoint                     m_HandEdgeRad   = TALDELOR.StrTALDELORFixedPoint.s_One / 20;

    // instance methods ////////////////////////////////////////////////////////
    public CGNGlovesInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        _Name = name;
        // A second template with the same name replaces the cached one under that index.
        s_GlovesInfoTemplates[_Name.GetIndex()] = this;
    }

    public string GetFullFileName(string name)
    {
        // Builds the path from the argument, not _Name; for example "a" gives "GLOVES/a.glv".
        return "GLOVES/" + name + ".glv";
    }

    #region ILHSSerializable
    public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
    {
        // The order of the Add calls fixes the data layout: male mesh, female mesh, then the two
        // radii.
        ser.Add(ref m_GlovesMaleMeshFilename)
            .Add(ref m_GlovesFemaleMeshFilename);
        ser.Add(ref m_HandRad)
            .Add(ref m_HandEdgeRad);
        return true;
    }
    #endregion

    #region ILHSSerializable_IO
    private static CGNGlovesInfoTemplate Load(TALDELOR.CLHSIndexedString name)
    {
        CGNGlovesInfoTemplate pAgent = new CGNGlovesInfoTemplate(name);
        if(false == TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), pAgent)) {
            pAgent.Dispose();
            return null;
        }

        return pAgent;
    }

    public bool Save()
    {
        // Without a name nothing is written; an error message is shown and false is returned.
        if(TALDELOR.CLHSIndexedString.IsNullOrEmpty(_Name))  {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null."));
            return false;
        }

        return TALDELOR.CLHSSaveProcessor.Save(s_FileHeader, 1, _Name.GetString(), this);
    }
    #endregion

    #region IDisposable
    public void Dispose()
    {
        s_GlovesInfoTemplates.Remove(this);
    }
    #endregion

    #region ILHSIDObject
    public uint GetID()
    {
        return _Name.GetIndex();
    }
    #endregion
}
