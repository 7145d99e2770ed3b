/*
 * Caches body templates by the index of their indexed name, loading each from a "BODY" file on
 * first request. GetOrLoadBodyInfoTemplate returns the cached instance or calls Load. Load
 * constructs a template, which registers it in the shared map, and then fills its fields through
 * the load processor. Save writes the fields listed in _Serialize_DontCall_ under the same
 * four-byte header.
 */
using System;
public class CGNBodyInfoTemplate : TALDELOR.ILHSIDObject, TALDELOR.ILHSSerializable
{
    // static members //////////////////////////////////////////////////////////
    private static TALDELOR.CLHSIDMap<CGNBodyInfoTemplate> s_BodyInfoTemplates = new TALDELOR.CLHSIDMap<CGNBodyInfoTemplate>();
    /// <summary>
    /// Four ASCII bytes passed to both the load and the save processor to tag this kind of data.
    /// </summary>
    private static byte[]   s_FileHeader = {(byte)'B', (byte)'O', (byte)'D', (byte)'Y'};
    public static CGNBodyInfoTemplate GetOrLoadBodyInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        // A null or empty name yields null without a cache lookup or a load.
        if(TALDELOR.CLHSIndexedString.IsNullOrEmpty(name)) {
            return null;
        }

        CGNBodyInfoTemplate agent;
        if(s_BodyInfoTemplates.TryGetValue(name.GetIndex(), out agent)) {
            return agent;
        }

        return Load(name);
    }

    /// <summary>
    /// Relies on Dispose removing the current entry. A fresh enumerator is taken on each pass
    /// because the map changes under it, and the loop ends once MoveNext finds the map empty.
    /// </summary>
    public static void ClearAll()
    {
        while(true) {
            var it = s_BodyInfoTemplates.GetEnumerator();
            if(!it.MoveNext()) {
                break;
            }
            it.Current.Value.Dispose();
        }
    }

    // member variables ////////////////////////////////////////////////////////
    private TALDELOR.CLHSIndexedString                   _Name;
    public  TALDELOR.CLHSIndexedString                   m_Name  { get { return _Name; } }
    
    public string                                   m_BodyMaleMeshFilename;
    public string                                   m_BodyFemaleMeshFilename;
    /// <summary>
    /// One texture name per skin colour, so both the array length and the number of serialized
    /// entries follow CGNCharacter.c_NumSkinColors.
    /// </summary>
    public string[]                                 m_aMaleBodySkinTextureNames   = new string[CGNCharacter.c_NumSkinColors];
    public string[]                                 m_aFemaleBodySkinTextureNames = new string[CGNCharacter.c_NumSkinColors];
    /// <summary>
    /// Fixed-point defaults: width 1/2 = 0.5, height 1, edge radius 1/20 = 0.05, arm position (0.2,
    /// 0.8), arm width 0.1 and arm length 1.
    /// </summary>
    public TALDELOR.StrTALDELORFixedPoint                     m_BodyWidth                 = TALDELOR.StrTALDELORFixedPoint.s_One / 2;
    public TALDELOR.StrTALDELORFixedPoint                     m_BodyHeight                = TALDELOR.StrTALDELORFixedPoint.s_One;
    public TALDELOR.StrTALDELORFixedPoint                     m_BodyEdgeRad               = TALDELOR.StrTALDELORFixedPoint.s_One / 20;
    public TALDELOR.StrTALDELORFixedVector2                   m_ArmPosition               = new TALDELOR.StrTALDELORFixedVector2(new TALDELOR.StrTALDELORFixedPoint(2.0) / 10, new TALDELOR.StrTALDELORFixedPoint(8.0) / 10);
    public TALDELOR.StrTALDELORFixedPoint                     m_ArmWidth                  = TALDELOR.StrTALDELORFixedPoint.s_One / 10;
    public TALDELOR.StrTALDELORFixedPoint                     m_ArmLength                 = TALDELOR.StrTALDELORFixedPoint.s_One;

    // instance methods ////////////////////////////////////////////////////////
    public CGNBodyInfoTemplate(TALDELOR.CLHSIndexedString name)
    {
        _Name = name;
        // Registering under the name's index means a second template with the same name replaces
        // the cached one.
        s_BodyInfoTemplates[_Name.GetIndex()] = this;
    }

    /// <summary>
    /// Uses the argument, not _Name; for example "a" gives "BODY/a.bdy".
    /// </summary>
    public string GetFullFileName(string name)
    {
        return "BODY/" + name + ".bdy";
    }

    #region ILHSSerializable
    public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
    {
        // The order of the Add calls fixes the field layout, so reordering or inserting entries
        // changes how existing data is read.
        ser.Add(ref m_BodyMaleMeshFilename)
            .Add(ref m_BodyFemaleMeshFilename);
        for (int i = 0; i < m_aMaleBodySkinTextureNames.Length; ++i) {
            ser.Add(ref m_aMaleBodySkinTextureNames[i]);
        }
        for (int i = 0; i < m_aFemaleBodySkinTextureNames.Length; ++i) {
            ser.Add(ref m_aFemaleBodySkinTextureNames[i]);
        }
        ser.Add(ref m_BodyWidth)
            .Add(ref m_BodyHeight)
            .Add(ref m_BodyHeight);
        ser.Add(ref m_ArmPosition)
            .Add(ref m_ArmWidth)
            .Add(ref m_ArmLength);
        return true;
    }
    #endregion

    #region ILHSSerializable_IO
    private static CGNBodyInfoTemplate Load(TALDELOR.CLHSIndexedString name)
    {
        // The template is cached before it is filled. On failure Dispose takes it back out, so a
        // later request for the same name tries the load again.
        CGNBodyInfoTemplate pAgent = new CGNBodyInfoTemplate(name);
        if(false == TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), pAgent)) {
            pAgent.Dispose();
            return null;
        }

        return pAgent;
    }
    
    public bool Save()
    {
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
        // Only the map entry is removed; nothing else is released.
        s_BodyInfoTemplates.Remove(this);
    }
    #endregion

    #region ILHSIDObject
    public uint GetID()
    {
        return _Name.GetIndex();
    }
    #endregion
}
