/*
 * Defines the abstract base of a two-way serializer: the same calls either read into or write from
 * the passed variables, and _IsLoading decides which. The static directory fields are filled once
 * by SetupDirs for the running Unity platform, or by SetupWinToolDirs for a standalone tool, and
 * other classes build file paths from them. Derived classes supply the primitive Add overloads and
 * the Start/End hooks. The Serialize* methods wrap those hooks around a per-element loop, and each
 * element writes its own fields by calling back into Add on this instance. _Failed is only ever
 * set to true here, and every Serialize* result is read from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
    /// <summary>
    /// 직렬화 동작 방식의 기본 클래스.
    /// </summary>
    public abstract class CLHSSerializerBase
    {
        /// <summary>
        /// Only SetupDirs writes this, and only iPhone and Android players make it true;
        /// SetupWinToolDirs leaves it as it was.
        /// </summary>
        static public bool s_IsSmartPhone = false;
        /// <summary>
        /// SetupDirs sets this to true for Android and both web players but never sets it back to
        /// false for other platforms, so the false here holds only until one of those cases runs;
        /// SetupWinToolDirs always forces it to false.
        /// </summary>
        static public bool s_UseWWWForGameData = false;
        /// <summary>
        /// IPhone에서 모바일 데이타 파스를 하기위해서 세팅.
        /// </summary>
        static public string s_ApplDir = "./";
        /// <summary>
        /// Each default is a relative path ending in a slash, and both setup methods keep that
        /// trailing separator so callers can append a file name directly, as GetImageFileName does
        /// with s_TempDataDir + "URLImage/…".
        /// </summary>
        static public string s_GameDataDir = "GAMEDATA/";
        static public string s_UserDataDir = "USERDATA/";
        static public string s_TempDataDir = "_TEMP_/";
        static public bool s_IsUnity = true;
        /*--------------------------[ for Read ]]--------------------------*/
        protected bool _IsLoading = false;
        protected int _Version = 0;
        /// <summary>
        /// Once any Serialize* call sets this to true, nothing in this class clears it, so later
        /// calls on the same instance return false even if their own elements succeed.
        /// </summary>
        protected bool _Failed = false;

        /// <summary>
        /// Must run before any path field is used, because the defaults are relative to the working
        /// directory; any platform not listed in the switch throws instead of keeping those
        /// defaults.
        /// </summary>
        static public void SetupDirs()
        {
            // A one-time platform flag, set even when the switch below throws for an unsupported
            // platform.
            s_IsSmartPhone = 
                Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android;

            // The four Unity paths are read once into locals; dataPath is then trimmed in place
            // for some platforms.
            string dataPath = Application.dataPath;
            string persistentDataPath = Application.persistentDataPath;
            string tempCachePath = Application.temporaryCachePath;
            string streamingAssetsPath = Application.streamingAssetsPath;

			switch( Application.platform )
			{
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    // Game data comes from StreamingAssets on every supported platform; the cases
                    // differ in where user data, temp data and s_ApplDir go.
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";

                    // Cuts off the last path segment, so a project at "C:/Game/Proj" whose
                    // dataPath is "C:/Game/Proj/Assets" gets "C:/Game/Proj/USERDATA/" and
                    // "C:/Game/Proj/_TEMP_/", placed beside the data folder rather than inside it.
                    dataPath = dataPath.Substring(0, dataPath.LastIndexOf('/'));
                    s_UserDataDir = dataPath + "/USERDATA/";
                    s_TempDataDir = dataPath + "/_TEMP_/";
                    s_ApplDir = dataPath + "/";
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";

                    dataPath = dataPath.Substring(0, dataPath.LastIndexOf('/')); // for delete /Assets.
                    s_UserDataDir = dataPath + "/USERDATA/";
                    s_TempDataDir = dataPath + "/_TEMP_/";
                    s_ApplDir = dataPath + "/";
                    break;

                case RuntimePlatform.IPhonePlayer:
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";
                    // On iPhone, user and temp data move to Unity's persistent and temporary-cache
                    // locations instead of beside the application.
                    s_UserDataDir = persistentDataPath + "/";
                    s_TempDataDir = tempCachePath + "/";
                    // s_ApplDir is the parent of dataPath, one level above it.
                    dataPath = dataPath.Substring(0, dataPath.LastIndexOf('/')); // for delete /Data.
                    s_ApplDir = dataPath + "/";
                    break;
                case RuntimePlatform.Android:
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";
                    s_UserDataDir = persistentDataPath + "/";
                    s_TempDataDir = tempCachePath + "/";

                    // On Android s_ApplDir is dataPath itself, not trimmed. StreamingAssets lives
                    // inside the compressed package there, so the flag tells game-data readers to
                    // go through WWW instead of direct file access.
                    s_ApplDir = dataPath + "/";
                    s_UseWWWForGameData = true;
                    break;

                // Both web player cases use the same layout as Android, including WWW for game
                // data.
                case RuntimePlatform.OSXWebPlayer:
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";
                    s_UserDataDir = persistentDataPath + "/";
                    s_TempDataDir = tempCachePath + "/";
                    s_ApplDir = dataPath + "/";

                    s_UseWWWForGameData = true;
                    break;
                case RuntimePlatform.WindowsWebPlayer:
                    s_GameDataDir = streamingAssetsPath + "/GAMEDATA/";
                    s_UserDataDir = persistentDataPath + "/";
                    s_TempDataDir = tempCachePath + "/";
                    s_ApplDir = dataPath + "/";

                    s_UseWWWForGameData = true;
                    break;

                default:
                    throw new CLHSThrowCommon("Unsupported platform");
            }
        }

        /// <summary>
        /// Sets the same fields as SetupDirs without touching Unity's Application, so a desktop
        /// tool can use the serializer. GetFullPath resolves relative input against the process's
        /// current directory: basedir "tools" with current directory "C:/work" yields user data
        /// under "C:/work/tools/USERDATA/".
        /// </summary>
        static public void SetupWinToolDirs(string basedir, string gamedatadir)
        {
            // Game data comes from its own argument, so it need not sit under basedir.
            s_GameDataDir = System.IO.Path.GetFullPath(gamedatadir + "/");
            s_UserDataDir = System.IO.Path.GetFullPath(basedir + "/USERDATA/");
            s_TempDataDir = System.IO.Path.GetFullPath(basedir + "/_TEMP_/");
            s_ApplDir = System.IO.Path.GetFullPath(basedir + "/");
            s_UseWWWForGameData = false;
        }

        public bool m_IsLoading { get { return _IsLoading; } }
        public int m_Version { get { return _Version; } }
        public bool m_Failed { get { return _Failed; } }

        /// <summary>
        /// StartObject reports whether the object's body should be processed. It can record a
        /// position in fulloffset, which is handed back unchanged to EndObject.
        /// </summary>
        protected abstract bool StartObject<TypeName>(ref TypeName data, ref int fulloffset, bool skip);
        protected abstract void EndObject<TypeName>(ref TypeName data, int fulloffset);

        /// <summary>
        /// The returned count is how many elements the caller loops over. data is passed by ref so
        /// a loading implementation can allocate or replace the array, which must then hold at
        /// least that many elements.
        /// </summary>
        protected abstract int StartArray<TypeName>(ref TypeName[] data, ref int arrfulloffset, bool skip);
        protected abstract void EndArray<TypeName>(ref TypeName[] data, int arrfulloffset);
        /// <summary>
        /// Fixed arrays and lists are not passed by ref: the caller owns the container and the
        /// implementation only fills or reads it.
        /// </summary>
        protected abstract int StartFixedArray<TypeName>(TypeName[] data, ref int arrfulloffset, bool skip);
        protected abstract void EndFixedArray<TypeName>(TypeName[] data, int arrfulloffset);
        protected abstract int StartList<TypeName>(List<TypeName> data, ref int arrfulloffset, bool skip);
        protected abstract void EndList<TypeName>(List<TypeName> data, int arrfulloffset);
        /// <summary>
        /// Decides per element whether its body is serialized. allownull distinguishes arrays that
        /// may hold null slots, and the new() constraint lets an implementation create an instance
        /// when loading.
        /// </summary>
        protected abstract bool CheckObject<T>(ref T data, bool allownull) where T : new();

        protected abstract void SkipData(int size);

        public bool Serialize<T>(ref T data) where T : ILHSSerializable { return Serialize(ref data, false); }
        /// <summary>
        /// skip is passed only to StartObject, and the implementation decides what it means.
        /// EndObject runs whether or not the body was processed, but a failing body returns early
        /// without reaching EndObject.
        /// </summary>
        public bool Serialize<T>(ref T data, bool skip) where T : ILHSSerializable
        {
            int fulloffset = 0;
            if( StartObject(ref data, ref fulloffset, skip) )
            {
                // The object serializes itself by calling Add overloads on this serializer, so its
                // field order defines the stream layout.
                if( !data._Serialize_DontCall_(this) )
                {
                    _Failed = true;
                    return false;
                }
            }
            EndObject(ref data, fulloffset);

            return !_Failed;
        }

        public bool SerializeArray<T>(ref T[] data) where T : ILHSSerializable, new() { return SerializeArray(ref data, false); }
        /// <summary>
        /// Same shape as Serialize, repeated per element: the StartArray count drives the loop,
        /// CheckObject gates each element, and the first failing element stops the loop and returns
        /// before EndArray.
        /// </summary>
        public bool SerializeArray<T>(ref T[] data, bool skip) where T : ILHSSerializable, new()
        {
            int arrfulloffset = 0;

            // Indexing data[indx] below happens after StartArray, so a load that allocates the
            // array inside StartArray is visible to this loop.
            int arraySize = StartArray(ref data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                // allownull is false here; SerializeNullAllowedArray differs only by passing true.
                if( CheckObject(ref data[indx], false) )
                {
                    if( !data[indx]._Serialize_DontCall_(this) )
                    {
                        _Failed = true;
                        return false;
                    }
                }
            }
            EndArray(ref data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList<T>(List<T> data) where T : ILHSSerializable, new() { return SerializeList(data, false); }
        /// <summary>
        /// Unlike the array form, the list is filled by appending, because List indexing can't
        /// create slots.
        /// </summary>
        public bool SerializeList<T>(List<T> data, bool skip) where T : ILHSSerializable, new()
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                T tmp;
                // When loading, each element starts as default(T), null for a reference type, and
                // CheckObject gets it by ref so it can supply an instance; when saving, the
                // existing element is used.
                if( m_IsLoading )
                {
                    tmp = default(T);
                }
                else
                {
                    tmp = data[indx];
                }

                if( CheckObject(ref tmp, false) )
                {
                    if( !tmp._Serialize_DontCall_(this) )
                    {
                        _Failed = true;
                        return false;
                    }

                    // Only elements that passed CheckObject are appended, so a load can leave the
                    // list with fewer new items than arraySize. This method does not clear the
                    // list first; new items follow whatever it holds after StartList.
                    if( m_IsLoading )
                    {
                        data.Add(tmp);
                    }
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeNullAllowedArray<T>(ref T[] data) where T : ILHSSerializable, new() { return SerializeNullAllowedArray(ref data, false); }
        /// <summary>
        /// Used for arrays whose slots may be null; passing true lets CheckObject accept a null
        /// element.
        /// </summary>
        public bool SerializeNullAllowedArray<T>(ref T[] data, bool skip) where T : ILHSSerializable, new()
        {
            int arrfulloffset = 0;

            int arraySize = StartArray(ref data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( CheckObject(ref data[indx], true) )
                {
                    if( !data[indx]._Serialize_DontCall_(this) )
                    {
                        _Failed = true;
                        return false;
                    }
                }
            }
            EndArray(ref data, arrfulloffset);

            return !_Failed;
        }

        /// <summary>
        /// These skip-less overloads let derived classes call the hooks with skip fixed to false.
        /// </summary>
        protected bool StartObject<TypeName>(ref TypeName data, ref int fulloffset) { return StartObject(ref data, ref fulloffset, false); }
        protected int StartArray<TypeName>(ref TypeName[] data, ref int arrfulloffset) { return StartArray(ref data, ref arrfulloffset, false); }
        protected int StartFixedArray<TypeName>(TypeName[] data, ref int arrfulloffset) { return StartFixedArray(data, ref arrfulloffset, false); }
        protected int StartList<TypeName>(List<TypeName> data, ref int arrfulloffset) { return StartList(data, ref arrfulloffset, false); }


        #region Common Wrappers
        //basic
        public abstract CLHSSerializerBase Add(ref bool data);
        /// <summary>
        /// Each primitive Add returns this so calls can be chained, as the extension wrappers below
        /// do; the same ref argument is written on save and filled on load.
        /// </summary>
        public abstract CLHSSerializerBase Add(ref uint data);
        public abstract CLHSSerializerBase Add(ref int data);
        public abstract CLHSSerializerBase Add(ref long data);
        public abstract CLHSSerializerBase Add(ref float data);
        public abstract CLHSSerializerBase Add(ref double data);
        public abstract CLHSSerializerBase Add(ref string data, bool skip);
        /// <summary>
        /// Convenience overloads like this one fix skip to false; the overload taking skip does the
        /// work.
        /// </summary>
        public CLHSSerializerBase Add(ref string data) { return Add(ref data, false); }
        public abstract CLHSSerializerBase Add(ref CLHSIndexedString data);
        public abstract CLHSSerializerBase AddRaw(ref byte[] data, bool skip);
        public CLHSSerializerBase AddRaw(ref byte[] data) { return AddRaw(ref data, false); }

        //array
        public abstract CLHSSerializerBase AddArray(ref bool[] data, bool skip);
        public CLHSSerializerBase AddArray(ref bool[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref uint[] data, bool skip);
        public CLHSSerializerBase AddArray(ref uint[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref int[] data, bool skip);
        public CLHSSerializerBase AddArray(ref int[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref long[] data, bool skip);
        public CLHSSerializerBase AddArray(ref long[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref float[] data, bool skip);
        public CLHSSerializerBase AddArray(ref float[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref double[] data, bool skip);
        public CLHSSerializerBase AddArray(ref double[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref string[] data, bool skip);
        public CLHSSerializerBase AddArray(ref string[] data) { return AddArray(ref data, false); }

        public abstract CLHSSerializerBase AddArray(ref CLHSIndexedString[] data, bool skip);
        public CLHSSerializerBase AddArray(ref CLHSIndexedString[] data) { return AddArray(ref data, false); }
        //for fixed array size
        public abstract CLHSSerializerBase AddFixedArray(bool[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(bool[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }

        public abstract CLHSSerializerBase AddFixedArray(uint[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(uint[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }
        
        public abstract CLHSSerializerBase AddFixedArray(int[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(int[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }
        
        public abstract CLHSSerializerBase AddFixedArray(long[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(long[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }
        
        public abstract CLHSSerializerBase AddFixedArray(float[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(float[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }
        
        public abstract CLHSSerializerBase AddFixedArray(double[] data, ref int arrsize, bool skip);
        public CLHSSerializerBase AddFixedArray(double[] data, ref int arrsize) { return AddFixedArray(data, ref arrsize, false); }

        //for list size
        public bool SerializeList(List<bool> data) { return SerializeList(data, false); }
        /// <summary>
        /// Every primitive-list overload follows this pattern. On load it reads into a fresh
        /// temporary and appends it; on save it reads data[indx] and writes it. There is no
        /// per-element failure check, so the result reflects only what the implementation put into
        /// _Failed.
        /// </summary>
        public bool SerializeList(List<bool> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    bool tmp = false;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    bool tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList(List<uint> data) { return SerializeList(data, false); }
        public bool SerializeList(List<uint> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    uint tmp = 0;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    uint tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList(List<int> data) { return SerializeList(data, false); }
        public bool SerializeList(List<int> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    int tmp = 0;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    int tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList(List<float> data) { return SerializeList(data, false); }
        public bool SerializeList(List<float> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    float tmp = 0;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    float tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList(List<double> data) { return SerializeList(data, false); }
        public bool SerializeList(List<double> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    double tmp = 0;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    double tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }

        public bool SerializeList(List<string> data) { return SerializeList(data, false); }
        public bool SerializeList(List<string> data, bool skip)
        {
            int arrfulloffset = 0;

            int arraySize = StartList(data, ref arrfulloffset, skip);
            for( int indx = 0; indx < arraySize; ++indx )
            {
                if( m_IsLoading )
                {
                    // Strings start as null when loading; whatever Add(ref string) leaves in tmp
                    // is appended, null included.
                    string tmp = null;
                    Add(ref tmp);
                    data.Add(tmp);
                }
                else
                {
                    string tmp = data[indx];
                    Add(ref tmp);
                }
            }
            EndList(data, arrfulloffset);

            return !_Failed;
        }
        #endregion
        /*--------------------------[ Extension Wrappers ]]--------------------------*/
        #region Extension Wrappers
        public CLHSSerializerBase Add(ref StrTALDELORFixedPoint data)
        {
            // Needs no m_IsLoading branch: on save the raw int is written and set back unchanged,
            // and on load the value read replaces it.
            int intVal = data.GetRawData();
            Add(ref intVal);
            data.SetRawData(intVal);

            return this;
        }

        public CLHSSerializerBase Add(ref StrTALDELORFixedVector2 data)
        {
            // The order of these chained calls is the stored field order, and reordering them
            // would misread data already saved in the old order.
            Add(ref data.x).Add(ref data.y);

            return this;
        }

        public CLHSSerializerBase Add(ref StrTALDELORFixedVector3 data)
        {
            Add(ref data.x).Add(ref data.y).Add(ref data.z);

            return this;
        }

        public CLHSSerializerBase Add(ref StrTALDELORFixedRect data)
        {
            Add(ref data.x).Add(ref data.y).Add(ref data.width).Add(ref data.height);

            return this;
        }

        public CLHSSerializerBase Add(ref Vector2 data)
        {
            Add(ref data.x).Add(ref data.y);

            return this;
        }

        public CLHSSerializerBase Add(ref Vector3 data)
        {
            Add(ref data.x).Add(ref data.y).Add(ref data.z);

            return this;
        }

        public CLHSSerializerBase Add(ref Vector4 data)
        {
            Add(ref data.x).Add(ref data.y).Add(ref data.z).Add(ref data.w);

            return this;
        }

        public CLHSSerializerBase Add(ref Quaternion data)
        {
            Add(ref data.x).Add(ref data.y).Add(ref data.z).Add(ref data.w);

            return this;
        }

        public CLHSSerializerBase Add(ref Color data)
        {
            Add(ref data.r).Add(ref data.g).Add(ref data.b).Add(ref data.a);

            return this;
        }

        public CLHSSerializerBase Add(ref Rect data)
        {
            // Rect exposes x, y, width and height as properties, which C# can't pass by ref, so
            // they are copied to locals and written back through Set; on save Set restores the
            // same values.
            float x = data.x, y = data.y;
            float width = data.width, height = data.height;
            Add(ref x).Add(ref y).Add(ref width).Add(ref height);
            data.Set(x, y, width, height);

            return this;
        }

        public CLHSSerializerBase Add(ref CLHSAttr data)
        {
            // The whole attribute travels as one uint: GetWholeAttr produces it on save and Init
            // rebuilds the attribute from it on load.
            if( m_IsLoading )
            {
                uint tmp = 0;
                Add(ref tmp);
                data.Init(tmp);
            }
            else
            {
                uint tmp = data.GetWholeAttr();
                Add(ref tmp);
            }

            return this;
        }

        public CLHSSerializerBase Add(ref StrTALDELOREncryptedInt data)
        {
            if( m_IsLoading )
            {
                int tmp = 0;
                Add(ref tmp);
                data.SetData(tmp);
            }
            else
            {
                // The explicit cast yields the plain int that is written; on load SetData takes
                // the plain value read.
                int tmp = (int)data;
                Add(ref tmp);
            }

            return this;
        }
        #endregion

        /// <summary>
        /// Stores a DateTime as a double of seconds since DateTime.MinValue, so a value one day
        /// after MinValue is written as 86400. Kind is not stored, and a loaded value gets
        /// MinValue's Unspecified kind.
        /// </summary>
        public void SerializeYMD(ref DateTime date)
        {
            if (m_IsLoading)
            {
                double sec = 0;
                Add(ref sec);
                date = DateTime.MinValue.AddSeconds(sec);
            }
            else
            {
                // Present-day dates are about 6.3e10 seconds from MinValue, so the double keeps
                // only a few microseconds of sub-second precision and very fine ticks may not
                // round-trip exactly.
                double sec = (date - DateTime.MinValue).TotalSeconds;
                Add(ref sec);
            }
        }
    }
}
