/*
 * Talks to the betting web service: each call builds session parameters, posts them through the
 * team manager's WWWPost inside a framework coroutine, then parses the JSON reply. A reply with
 * result 0 updates m_BettingGroups, a group's infos, an info's stakes, or the saved emblem count,
 * and then tells CGNCharUI of success. An empty reply, a missing result key, an unknown nonzero
 * code or an exception tells CGNCharUI of failure instead, while version and session error codes
 * end the coroutine without that callback. Groups come from GetBettingGroups and infos from
 * GetBettingInfos, and SetMyBetting and RewardMyBetting act on those info objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TALDELOR;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;


public class CGNBettingSystem : IDisposable
{
    private static string s_URL;
    private static string s_URL_GetBettingGroups;
    private static string s_URL_GetBettingInfos;
    private static string s_URL_SetMyBetting;
    private static string s_URL_RewardBetting;

    public List<CGNBettingGroup> m_BettingGroups = new List<CGNBettingGroup>();
    
    /// <summary>
    /// Registers this instance as the singleton and rebuilds the static URLs, so the last instance
    /// constructed decides them for every caller.
    /// </summary>
    public CGNBettingSystem()
    {
        s_Singleton.Set(this);

        if(CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA)
            s_URL = CGNCommon.s_ServerURL + "/sc/";
        else
            s_URL = CGNCommon.s_ServerURL + "/sc/";
        s_URL_GetBettingGroups = s_URL + "gettotogroup.php";
        s_URL_GetBettingInfos = s_URL + "gettotolist.php";
        s_URL_SetMyBetting = s_URL + "bettingtoto.php";
        s_URL_RewardBetting = s_URL + "adjusttoto.php";
    }
    public static CLHSSingleton<CGNBettingSystem> s_Singleton = new CLHSSingleton<CGNBettingSystem>();


    /// <summary>
    /// Clears the singleton registration; the static URLs keep their values.
    /// </summary>
    public void Dispose()
    { s_Singleton.Reset(); }
    
    /// <summary>
    /// Puts the session id, user index and minimum client version into the base parameter string;
    /// callers append their own fields with a leading ampersand.
    /// </summary>
    StringBuilder CreateStoreParam()
    {
        StringBuilder getparams = new StringBuilder();
        getparams.AppendFormat("sessionID={0}", CLHSNetworkPlayerManagerBase.s_MySessionID);
        getparams.AppendFormat("&userID={0}", CLHSNetworkPlayerManagerBase.s_MyUserIndex);
        getparams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);
        return getparams;
    }

    public IEnumerator GetBettingGroups()
    {
        StringBuilder getparams = CreateStoreParam();

        CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
        CGNTeamManager_WebStore tman = (CGNTeamManager_WebStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        // The coroutine does not continue until the POST finishes; the reply text is then read
        // from postresult.
        yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			        CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_GetBettingGroups, getparams.ToString()), false));
        // An empty or whitespace-only reply is treated as a failure before any JSON parsing is
        // tried.
        string resultget = postresult.m_ResultStr.Trim();
        if(string.IsNullOrEmpty(resultget))
        {
            if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GetBettingGroupsFailed();
            yield break;
        }
        try
        {   
            JsonReader reader = new JsonReader(resultget);
            Dictionary<string, object> data = reader.Deserialize() as Dictionary<string, object>;
            // A reply with no result key counts as a failure; if Deserialize gives no dictionary,
            // the null access throws and the catch handles it.
            if(!data.ContainsKey("result"))
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GetBettingGroupsFailed();
                yield break;
            }
            // Zero means success; a nonzero code first goes to the version check, then to the
            // session check, and only if neither handles it does the UI get a plain failure.
            int result = (int)data["result"];
            if(result == 0)
            {
                // Each group arrives as a positional array of id, title and visible info count;
                // the old list is cleared only after this cast succeeds.
                object[] groups = (object[])data["totoGroup"];
                m_BettingGroups.Clear();
                for(int i = 0; i < groups.Length; ++i)
                {
                    object[] group = (object[])groups[i];
                    CGNBettingGroup betgroup = new CGNBettingGroup();
                    betgroup.m_ID = (int)group[0];
                    betgroup.m_Title = (string)group[1];
                    betgroup.m_VisualNumBettingInfos = (int)group[2];
                    m_BettingGroups.Add(betgroup);
                }

                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.GetBettingGroupsSuccess();
            }
            else if(tman.CheckInvalidVersionAndCheck(result)) { yield break; }
            else if(tman.CheckInvalidSession(result)) { yield break; }
            else
            {
                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.GetBettingGroupsFailed();
            }
        }
        catch(Exception excep)
        {
            // A failed cast or parse anywhere in the reply ends up here, so the UI always gets a
            // failure callback plus an error message.
            if(CGNCharUI.s_Singleton.m_Value != null)
                CGNCharUI.s_Singleton.m_Value.GetBettingGroupsFailed();
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in GetBettingGroups: {0}", excep.ToString());
        }
    }

    /// <summary>
    /// Each entry holds the info id at [0], an int array of the player's stake per item in item
    /// order at [1], and the rewarded flag at [3]. An unknown id is ignored, and stakes beyond the
    /// item count are dropped.
    /// </summary>
    void _SetMybettingInfo(CGNBettingGroup group, object[] data)
    {
        int totoid = (int)data[0];
        CGNBettingInfo bettinginfo = group.GetBettingInfo(totoid);
        if(bettinginfo == null) return;

        int[] mybetnums = (int[])data[1];
        for(int i = 0; i < mybetnums.Length; ++i)
        {
            if(i >= bettinginfo.m_BettingItems.Count)
                break;
            bettinginfo.m_BettingItems[i].m_MyBetting = mybetnums[i];
        }

        bettinginfo.m_Rewarded = ((int)data[3] > 0) ? true : false;
    }

    public IEnumerator GetBettingInfos(CGNBettingGroup group)
    {
        StringBuilder getparams = CreateStoreParam();
        // GID selects which group's infos the server returns.
        getparams.AppendFormat("&GID={0}", group.m_ID);

        CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
        CGNTeamManager_WebStore tman = (CGNTeamManager_WebStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			        CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_GetBettingInfos, getparams.ToString()), false));
        string resultget = postresult.m_ResultStr.Trim();
        if(string.IsNullOrEmpty(resultget))
        {
            if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GetBettingInfosFailed(group);
            yield break;
        }
        try
        {   
            JsonReader reader = new JsonReader(resultget);
            Dictionary<string, object> data = reader.Deserialize() as Dictionary<string, object>;
            if(!data.ContainsKey("result"))
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GetBettingInfosFailed(group);
                yield break;
            }
            int result = (int)data["result"];
            if(result == 0)
            {
                object[] totoinfo = (object[])data["totoInfo"];
                object[] mytoto = (object[])data["myTotoList"];

                // Old infos are replaced wholesale, so references to previous info objects go
                // stale after a reload.
                group.m_BettingInfos.Clear();
                for(int i = 0; i < totoinfo.Length; ++i)
                {
                    object[] toto = (object[])totoinfo[i];
                    CGNBettingInfo betinfo = new CGNBettingInfo();
                    betinfo.m_ParentGroup = group;
                    // Fields are read by position: 0 id, 2 title, 3 detail, 4 max bet, 6 unix
                    // timestamp, 8 item names, 9 item values, 10 total, 11 state, 12 result index.
                    betinfo.m_ID = (int)toto[0];
                    betinfo.m_Title = (string)toto[2];
                    betinfo.m_Detail = (string)toto[3];
                    betinfo.m_MaxBetting = (int)toto[4];
                    string duedatestr = toto[6].ToString();
                    betinfo.m_DueDate = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(duedatestr);
                    betinfo.m_TotalValue = (int)toto[10];
                    betinfo.m_State = (int)toto[11];
                    betinfo.m_ResultIndex = (int)toto[12];

                    object[] betitems = (object[])toto[8];
                    // The values array must be at least as long as the names array, or indexing
                    // throws and the whole load fails.
                    int[] betvalues = (int[])toto[9];
                    for(int j = 0; j < betitems.Length; ++j)
                    {
                        CGNBettingInfo.CBettingItem betitem = new CGNBettingInfo.CBettingItem();
                        // Indices start at 1 so that they line up with m_ResultIndex, where 0
                        // means no result.
                        betitem.m_Index = j + 1;
                        betitem.m_Name = (string)betitems[j];
                        betitem.m_Value = betvalues[j];
                        // A ratio is shown only once the total reaches 1000: a value of 250 out of
                        // 1000 gives 0.25, while any total of 999 or less stores -1.0.
                        betitem.m_Ratio = betinfo.m_TotalValue >= 1000? (double)betitem.m_Value / (double)betinfo.m_TotalValue : -1.0;
                        betinfo.m_BettingItems.Add(betitem);
                    }
                    group.m_BettingInfos.Add(betinfo);
                }
                // After this load the visible count equals the number of infos actually built.
                group.m_VisualNumBettingInfos = group.m_BettingInfos.Count;

                // The player's stakes are applied only after all infos exist, since
                // _SetMybettingInfo looks each one up by id.
                for(int i = 0; i < mytoto.Length; ++i)
                    _SetMybettingInfo(group, (object[])mytoto[i]);

                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.GetBettingInfosSuccess(group);
            }
            else if(tman.CheckInvalidVersionAndCheck(result)) { yield break; }
            else if(tman.CheckInvalidSession(result)) { yield break; }
            else
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GetBettingInfosFailed(group);
            }
        }
        catch(Exception excep)
        {
            if(CGNCharUI.s_Singleton.m_Value != null)
                CGNCharUI.s_Singleton.m_Value.GetBettingInfosFailed(group);
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in GetBettingInfos: {0}", excep.ToString());
        }
    }
    public IEnumerator SetMyBetting(CGNBettingInfo betinfo, int index, int emblem)
    {
        StringBuilder getparams = CreateStoreParam();
        getparams.AppendFormat("&TID={0}", betinfo.m_ID);
        getparams.AppendFormat("&BetNum={0}", index);
        getparams.AppendFormat("&EB={0}", emblem);
        // GD is always sent as 0.
        getparams.AppendFormat("&GD={0}", 0);

        CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
        CGNTeamManager_WebStore tman = (CGNTeamManager_WebStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			        CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_SetMyBetting, getparams.ToString()), false));
        string resultget = postresult.m_ResultStr.Trim();
        if(string.IsNullOrEmpty(resultget))
        {
            if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.SetMyBettingFailed(betinfo, index, emblem);
            yield break;
        }
        try
        {   
            JsonReader reader = new JsonReader(resultget);
            Dictionary<string, object> data = reader.Deserialize() as Dictionary<string, object>;
            if(!data.ContainsKey("result"))
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.SetMyBettingFailed(betinfo, index, emblem);
                yield break;
            }
            int result = (int)data["result"];
            if(result == 0)
            {
                // The server returns the emblem balance after the bet, and it overwrites the saved
                // value.
                int myemblem = (int)data["EB"];
                object[] mytotoinfo = (object[])data["totoData"];

                CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
                savedata.m_Emblem = (StrTALDELOREncryptedInt)myemblem;

                // totoData holds the updated stakes per item at [3] and the rewarded flag at [5];
                // extra stakes beyond the item count are dropped.
                int[] betitems = (int[])mytotoinfo[3];
                for(int i = 0; i < betitems.Length; ++i)
                {
                    if(i >= betinfo.m_BettingItems.Count)
                        break;
                    betinfo.m_BettingItems[i].m_MyBetting = betitems[i];
                }

                betinfo.m_Rewarded = ((int)mytotoinfo[5] > 0)? true : false;

                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.SetMyBettingSuccess(betinfo, index, emblem);
            }
            else if(tman.CheckInvalidVersionAndCheck(result)) { yield break; }
            else if(tman.CheckInvalidSession(result)) { yield break; }
            else
            {
                // The failure callback always runs first; result 6 and result 24 then also open
                // the gold or emblem shortage dialog.
                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.SetMyBettingFailed(betinfo, index, emblem);
                if(result == 6) //Not enough gold error from server
                {
                    if(CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
                }
                else if(result == 24) //Not enough emblem error from server
                {
                    if(CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.ShowNoEmblemDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterPurchase);
                }
            }
        }
        catch(Exception excep)
        {
            if(CGNCharUI.s_Singleton.m_Value != null)
                CGNCharUI.s_Singleton.m_Value.SetMyBettingFailed(betinfo, index, emblem);
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SetMyBetting: {0}", excep.ToString());
        }
    }
    

    public IEnumerator RewardMyBetting(CGNBettingInfo betinfo)
    {
        StringBuilder getparams = CreateStoreParam();
        getparams.AppendFormat("&TID={0}", betinfo.m_ID);

        CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
        CGNTeamManager_WebStore tman = (CGNTeamManager_WebStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			        CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_RewardBetting, getparams.ToString()), false));
        string resultget = postresult.m_ResultStr.Trim();
        // Writes the raw server reply to the Unity log before it is checked.
        Debug.Log(resultget);
        if(string.IsNullOrEmpty(resultget))
        {
            if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.RewardMyBettingFailed(betinfo);
            yield break;
        }
        try
        {   
            JsonReader reader = new JsonReader(resultget);
            Dictionary<string, object> data = reader.Deserialize() as Dictionary<string, object>;
            if(!data.ContainsKey("result"))
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.RewardMyBettingFailed(betinfo);
                yield break;
            }
            int result = (int)data["result"];
            if(result == 0)
            {
                int myemblem = (int)data["EB"];
                int totoresult = (int)data["totoResult"];

                CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
                savedata.m_Emblem = (StrTALDELOREncryptedInt)myemblem;
                // The winning index comes from the server, and the info is marked rewarded locally
                // so IsRewardable returns false afterwards.
                betinfo.m_ResultIndex = totoresult;
                betinfo.m_Rewarded = true;

                if(CGNCharUI.s_Singleton.m_Value != null)
                    CGNCharUI.s_Singleton.m_Value.RewardMyBettingSuccess(betinfo);
            }
            else if(tman.CheckInvalidVersionAndCheck(result)) { yield break; }
            else if(tman.CheckInvalidSession(result)) { yield break; }
            else
            {
                if(CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.RewardMyBettingFailed(betinfo);
            }
        }
        catch(Exception excep)
        {
            if(CGNCharUI.s_Singleton.m_Value != null)
                CGNCharUI.s_Singleton.m_Value.RewardMyBettingFailed(betinfo);
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in RewardMyBetting: {0}", excep.ToString());
        }
    }


    
}
