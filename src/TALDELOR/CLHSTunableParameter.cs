/*
 * Holds one named, typed tuning value and lets callers read or write it only through the accessor
 * pair that matches the type fixed at construction; any other accessor throws CLHSThrowCommon. The
 * scalar types share one double slot: int and enum values as whole numbers, bool as 1 or 0, float
 * widened to double. Vector2, Vector3, Quaternion and Color share a Vector4 slot, and strings have
 * their own field. The serialize routine passes the type code first and then one payload slot
 * chosen by that type, so a stored record only loads into a parameter built with the same type.
 * Enum parameters map between a name and its position in m_EnumStrings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSTunableParameter : ILHSSerializable
    {
        /// <summary>
        /// These numeric values are what the serialize routine passes as the type code, so
        /// renumbering them makes previously stored records fail its type check.
        /// </summary>
        public enum EParamType
        {
            TYPE_INT = 0,
            TYPE_BOOL = 1,
            TYPE_FLOAT = 2,
            TYPE_DOUBLE = 3,
            TYPE_ENUM = 4,
            TYPE_VECTOR2 = 5,
            TYPE_VECTOR3 = 6,
            TYPE_QUATERNION = 7,
            TYPE_COLOR = 8,
            TYPE_STRING = 9,
        }

        private EParamType          _Type;
        /// <summary>
        /// Shared by every scalar accessor pair; each getter converts back from double.
        /// </summary>
        private double              m_Data;
        /// <summary>
        /// When a Vector2 or Vector3 is stored, the components it lacks are set to 0.
        /// </summary>
        private Vector4             m_Vector4Data;
        private string              m_StringData;
        private CLHSIndexedString   _Name;

        /// <summary>
        /// Names for an enum parameter. A name's index in this list is the stored value, so
        /// reordering entries changes which name existing data selects.
        /// </summary>
        public List<string>         m_EnumStrings = new List<string>();
        public int                  m_EditSize;

        public CLHSTunableParameter(string name, EParamType ptype)
        {
            _Init(new CLHSIndexedString(name), ptype);
        }
        public CLHSTunableParameter(CLHSIndexedString name, EParamType ptype)
        {
            _Init(name, ptype);
        }
        public EParamType m_Type
        {
            get { return _Type; }
        }
        public CLHSIndexedString m_Name
        {
            get
            {
                return _Name;
            }
        }
        public string GetFullFileName(string name)
        {
            return string.Empty;
        }

        /// <summary>
        /// ser.Add takes each value by ref, so one sequence of calls serves whichever direction the
        /// serializer runs. After the type code has been passed through, a code that differs from
        /// this parameter's type stops the call with CLHSThrowCommon, naming the parameter, before
        /// any payload is touched.
        /// </summary>
        public bool _Serialize_DontCall_(CLHSSerializerBase ser)
        {
            int iType = (int)_Type;

            ser.Add(ref iType);
            
            if (iType != (int)_Type)
            {
                throw new CLHSThrowCommon(string.Format("Invalid datatype of {0}", _Name.GetString()));
            }

            // Only the slot chosen here is passed to the serializer; the other two slots keep
            // whatever they held.
            if (_Type == EParamType.TYPE_VECTOR2
                || _Type == EParamType.TYPE_VECTOR3
                || _Type == EParamType.TYPE_COLOR)
            {
                ser.Add(ref m_Vector4Data);
            }
            else if (_Type == EParamType.TYPE_STRING)
            {
                ser.Add(ref m_StringData);
            }
            else
            {
                ser.Add(ref m_Data);
            }
            return true;
        }

        /// <summary>
        /// The value slots stay at their field defaults (0, a zero Vector4, a null string) until a
        /// setter or deserialization fills them.
        /// </summary>
        private void _Init(CLHSIndexedString name, EParamType ptype)
        {
            _Name = name;
            _Type = ptype;
        }

        public int GetIntData()
        {
            if (_Type != EParamType.TYPE_INT)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }

            // The cast truncates toward zero.
            return (int)m_Data;
        }
        public void SetIntData(int data)
        {
            if (_Type != EParamType.TYPE_INT)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Data = (int)data;
        }
        public bool GetBoolData()
        {
            if (_Type != EParamType.TYPE_BOOL)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Any nonzero stored value reads as true, not only the 1 that SetBoolData writes.
            return m_Data != 0;
        }
        public void SetBoolData(bool data)
        {
            if (_Type != EParamType.TYPE_BOOL)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Data = (int)(data ? 1 : 0);
        }
        public float GetFloatData()
        {
            if (_Type != EParamType.TYPE_FLOAT)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            return (float)m_Data;
        }
        public void SetFloatData(float data)
        {
            if (_Type != EParamType.TYPE_FLOAT)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Data = data;
        }
        public double GetDoubleData()
        {
            if (_Type != EParamType.TYPE_DOUBLE)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            return m_Data;
        }
        public void SetDoubleData(double data)
        {
            if (_Type != EParamType.TYPE_DOUBLE)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Data = data;
        }
        public int GetEnumData()
        {
            if (_Type != EParamType.TYPE_ENUM)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Returns the index into m_EnumStrings, or -1 when the last name passed to SetEnumData
            // matched no entry.
            return (int)m_Data;
        }
        public void SetEnumData(string data)
        {
            if (_Type != EParamType.TYPE_ENUM)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Linear search by exact, case-sensitive string equality; if a name is listed twice
            // the first index wins. Example: with entries Low, Mid, High, setting Mid stores 1 and
            // an unlisted name stores -1.
            for (int i = 0; i < m_EnumStrings.Count; ++i)
            {
                if (m_EnumStrings[i] == data)
                {
                    m_Data = i;
                    return;
                }
            }
            m_Data = -1;
        }
        public Vector2 GetVector2Data()
        {
            if (_Type != EParamType.TYPE_VECTOR2)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Unity's Vector4-to-Vector2 conversion drops z and w.
            return m_Vector4Data;
        }
        public void SetVector2Data(Vector2 data)
        {
            if (_Type != EParamType.TYPE_VECTOR2)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Stored as (x, y, 0, 0); SetVector3Data likewise stores (x, y, z, 0).
            m_Vector4Data = data;
        }
        public Vector3 GetVector3Data()
        {
            if (_Type != EParamType.TYPE_VECTOR3)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            return m_Vector4Data;
        }
        public void SetVector3Data(Vector3 data)
        {
            if (_Type != EParamType.TYPE_VECTOR3)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Vector4Data = data;
        }
        public Quaternion GetQuaternionData()
        {
            if (_Type != EParamType.TYPE_QUATERNION)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Components map x, y, z, w straight across; the quaternion is not normalised.
            return new Quaternion(m_Vector4Data.x, m_Vector4Data.y, m_Vector4Data.z, m_Vector4Data.w);
        }
        public void SetQuaternionData(Quaternion data)
        {
            if (_Type != EParamType.TYPE_QUATERNION)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Vector4Data = new Vector4(data.x, data.y, data.z, data.w);
        }
        public Color GetColorData()
        {
            if (_Type != EParamType.TYPE_COLOR)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // x, y, z, w hold r, g, b, a in that order, matching SetColorData.
            return new Color(m_Vector4Data.x, m_Vector4Data.y, m_Vector4Data.z, m_Vector4Data.w);
        }
        public void SetColorData(Color data)
        {
            if (_Type != EParamType.TYPE_COLOR)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_Vector4Data = new Vector4(data.r, data.g, data.b, data.a);
        }
        public string GetStringData()
        {
            if (_Type != EParamType.TYPE_STRING)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            // Returns null if no string has been set or loaded.
            return m_StringData;
        }
        public void SetStringData(string data)
        {
            if (_Type != EParamType.TYPE_STRING)
            {
                throw new CLHSThrowCommon("Invalid datatype");
            }
            m_StringData = data;
        }
    }
}
