/*
 * Keeps the global settings, the logout flag and the static update URL, in one save file read and
 * written by the LHS load and save processors. Both processors call _Serialize_DontCall_ to read
 * or write the fields in a fixed order. Load and Save report success or failure through the error
 * manager and return false on any exception.
 */
using System;
using TALDELOR;


    public class CGNGlobalSaveData : ILHSSerializable
    {
        public bool m_MustFacebookLogout = true;
        private static string s_SaveDataAESKey = "SAVE_DATA_AES_KEY_PLACEHOLDER_32";
        public static CGNGlobalSaveData s_StaticData = new CGNGlobalSaveData();
        /// <summary>
        /// Static, so loading any instance replaces the value for all; it stays null until it is
        /// set or read from a version 2 file.
        /// </summary>
        static public string s_UpdateURL = null;
        static private byte[] s_FileHeader = new byte[] { 71, 68, 65, 84 };
        public string GetFullFileName(string name)
        {
            return "SAVE/global.dat";
        }
    
        public bool _Serialize_DontCall_( CLHSSerializerBase ser )
        {
            ser.Add(ref m_MustFacebookLogout);
            // Files older than version 2 hold no URL, so s_UpdateURL keeps its current value;
            // writing always includes it, which matches the version 2 that Save passes.
            if (ser.m_IsLoading)
            {
                if (ser.m_Version >= 2)
                {
                    ser.Add(ref s_UpdateURL);
                }
            }
            else
            {
                ser.Add(ref s_UpdateURL);
            }
            return  true;
        }

    public bool Load()
    {
        try
        { 
            // Uses the same header and key that Save writes with; a false result is reported here,
            // while Save returns false without a message.
            if( CLHSLoadProcessor.Load( s_FileHeader, "Global.dat", this,
                true, s_SaveDataAESKey, true ) == false )
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Global savedata load failed");
                return  false;
            }
        }
        catch (Exception e)
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Global savedata load failed: {0}", e.ToString());
            CLHSThrowCommon.s_ExceptionThrowed = false;

            return false;
        }
        CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Global savedata Loading Finished");
        return  true;
    }
    
    public bool Save()
    {
        try
        { 
            if( CLHSSaveProcessor.Save( s_FileHeader, 2, 
                "Global.dat", this, 
                true, s_SaveDataAESKey, true ) == false )  
                return  false;
        }
        catch (Exception e)
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Global savedata save failed: {0}", e.ToString());
            CLHSThrowCommon.s_ExceptionThrowed = false;
            return false;
        }
        CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Global savedata Saving Finished");
        return  true;
    }
}
