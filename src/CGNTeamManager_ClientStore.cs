/*
 * Runs the team and store operations for a client that keeps the player's save data locally. Most
 * purchase, upgrade, lottery, exchange and profile requests check prices against CGNGame's save
 * data, change it in place and report the outcome through the CGNCharUI singleton, which is
 * null-checked in most methods. Backup, message list, global-mail check and global-mail confirm
 * still go to a server: each builds a form string, runs WWWPost as a framework coroutine and
 * parses the JSON reply by its "result" code. The endpoint URLs are static and are set by the
 * constructor, so an instance must exist before any of those requests run. Many base-class
 * overrides simply end at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TALDELOR;

/// <summary>
/// Every operation is a coroutine so callers can run it through the framework whether or not it
/// waits on the network; the local ones finish within a single step.
/// </summary>
public class CGNTeamManager_ClientStore : CGNTeamManagerBase {
    public static bool s_BasicInfoReceivedFromServer;
    /// <summary>
    /// Shared by all instances and rewritten by every constructor call; the four endpoint URLs
    /// below are built from it.
    /// </summary>
    private static string s_URL;
    private static string s_URL_CheckSaveData;
    private static string s_URL_GetMsgList;
    private static string s_URL_CheckGlobalMsg;
    private static string s_URL_ConfirmGlobalMsg;

    /// <summary>
    /// One generator per manager instance, used only by the skill lottery for its draws and prize
    /// rolls.
    /// </summary>
    private System.Random m_Random = new System.Random ();

    /// <summary>
    /// Builds the store base URL from CGNCommon.s_ServerURL and appends one PHP script name for
    /// each endpoint. The request coroutines read these statics, so this constructor has to run
    /// before they are started.
    /// </summary>
    public CGNTeamManager_ClientStore()
    {
        if (CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA)
            s_URL = CGNCommon.s_ServerURL + "/sc/";
        else
            s_URL = CGNCommon.s_ServerURL + "/sc/";

        s_URL_CheckSaveData = s_URL + "checkuserdata.php";
        s_URL_GetMsgList = s_URL + "getmsglistonly.php";
        s_URL_CheckGlobalMsg = s_URL + "checkglobalmemo.php";
        s_URL_ConfirmGlobalMsg = s_URL + "confirmglobalmemo.php";
    }


    public static bool s_BasicInfoSended = false;

    /// <summary>
    /// Dialog callback for the invalid-version message. If a stage client exists it returns its
    /// owner to the character view, otherwise it cancels the pending connection on the character
    /// UI; in both cases it then opens the market. The result value from the dialog is not read.
    /// </summary>
    protected void OnInvalidVersionResult(TALDELOR.CLHSUIDialog.EModalResult result)
    {
        if (CGNStageClient.s_Singleton.m_Value != null)
        {
            CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
        }
        else if (CGNCharUI.s_Singleton.m_Value != null)
            CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();

        CGNGame.GoMarket();
    }

    /// <summary>
    /// Returns true only for RET_INVALID_VERSION, after queuing the error dialog whose close
    /// handler is OnInvalidVersionResult; callers stop processing when it returns true. Any other
    /// code returns false and shows nothing.
    /// </summary>
    bool CheckInvalidVersionAndCheck(int result)
    {
        TALDELOR.CLHSOutStringManager OSM = TALDELOR.CLHSOutStringManager.s_Singleton;
        if (result == (int)CGNPacket.EReturnCode.RET_INVALID_VERSION)
        {
            ShowConnectionErrorMessage(OSM.GetOutString("err_invalid_version"), this.OnInvalidVersionResult);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unpacks a flat "ItemPrice" int array holding at least 16 entries. Indices 0 and 1 are the
    /// one-time item and Hot7 gold costs, 2–4 the EXP boost costs, 5–7 the rank boost costs; 8
    /// through 15 hold the matching event flags, where any value above zero means the event is on.
    /// For example ip[2 + 1] is the second EXP boost cost and ip[10 + 1] its flag.
    /// </summary>
    private void SetupCostData(Dictionary<string, object> data)
    {
        int[] ip = (int[])data["ItemPrice"];
        CGNGame.s_Cost_OnetimeItemGold = ip[0];
        CGNGame.s_Event_OnetimeItem = ip[8] > 0 ? true : false;
        CGNGame.s_Cost_Hot7Gold = ip[1];
        CGNGame.s_Event_Hot7 = ip[9] > 0 ? true : false;
        for (int i = 0; i < 3; i++)
        {
            CGNGame.s_Cost_EXPBoostEmblem[i] = ip[2 + i];
            CGNGame.s_Event_EXPBoost[i] = ip[10 + i] > 0 ? true : false;
            CGNGame.s_Cost_RankBoostEmblem[i] = ip[5 + i];
            CGNGame.s_Event_RankBoost[i] = ip[13 + i] > 0 ? true : false;
        }

        // The character UI is told only after every cost and flag is written, so it never reads a
        // half-filled table.
        if (CGNCharUI.s_Singleton.m_Value != null)
            CGNCharUI.s_Singleton.m_Value.CostDataReceived();
    }

    /// <summary>
    /// Copies the server's "GameFactors" block into CGNGameSetting. The block is an array of five
    /// sub-arrays read by fixed position; if the key is absent every setting keeps its current
    /// value.
    /// </summary>
    private void SetupGameData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("GameFactors"))
        {
            object[] outterarray = (object[])data["GameFactors"];

            int[] iarray0 = (int[])outterarray[0];
            CGNGameSetting.s_AddFreeItemDiv = iarray0[0];
            CGNGameSetting.s_AddFreeItemAdd = iarray0[1];
            CGNGameSetting.s_AddMaxItemDiv = iarray0[2];
            CGNGameSetting.s_AddMaxItemAdd = iarray0[3];

            // This group is a plain object array instead of int[], because each entry is converted
            // through its string form so any numeric type the JSON reader produced becomes a
            // double.
            object[] farray = (object[])outterarray[1];
            CGNGameSetting.s_KickSpeedBase = System.Convert.ToDouble(farray[0].ToString());
            CGNGameSetting.s_KickSpeedPow = System.Convert.ToDouble(farray[1].ToString());
            CGNGameSetting.s_KickRadiusBase = System.Convert.ToDouble(farray[2].ToString());
            CGNGameSetting.s_KickRadiusPow = System.Convert.ToDouble(farray[3].ToString());
            CGNGameSetting.s_KeeperScaleBase = System.Convert.ToDouble(farray[4].ToString());
            CGNGameSetting.s_KeeperScalePow = System.Convert.ToDouble(farray[5].ToString());
            CGNGameSetting.s_KeeperRunSpeedBase = System.Convert.ToDouble(farray[6].ToString());
            CGNGameSetting.s_KeeperRunSpeedPow = System.Convert.ToDouble(farray[7].ToString());
            CGNGameSetting.s_KeeperJumpSpeedBase = System.Convert.ToDouble(farray[8].ToString());
            CGNGameSetting.s_KeeperJumpSpeedPow = System.Convert.ToDouble(farray[9].ToString());
            CGNGameSetting.s_KickSpeedPowerFactor = System.Convert.ToDouble(farray[10].ToString());

            int[] iarray1 = (int[])outterarray[2];
            CGNGameSetting.s_ComputingSlowHawkEyeMaxZ = iarray1[0];
            CGNGameSetting.s_ComputingSlowHawkEyeSpeed = iarray1[1];
            CGNGameSetting.s_ComputingSlowNormalMaxZ = iarray1[2];
            CGNGameSetting.s_ComputingSlowNormalDOffDiv = iarray1[3];
            CGNGameSetting.s_ComputingSlowNormalMinDPos = iarray1[4];
            CGNGameSetting.s_ComputingSlowNormalMaxDPos = iarray1[5];
            CGNGameSetting.s_ComputingSlowNormalSpeedAdd = iarray1[6];
            CGNGameSetting.s_ComputingSlowNormalMinSpeed = iarray1[7];

            int[] iarray3 = (int[])outterarray[3];
            CGNGameSetting.s_BuffKickBoosterMul = iarray3[0];
            CGNGameSetting.s_BuffKickBoosterDiv = iarray3[1];
            CGNGameSetting.s_BuffSharpKickMul = iarray3[2];
            CGNGameSetting.s_BuffSharpKickDiv = iarray3[3];
            CGNGameSetting.s_BuffMagicHandMul = iarray3[4];
            CGNGameSetting.s_BuffMagicHandDiv = iarray3[5];

            // Index 0 of this group is not read; the win gold, rematch gold and serial-win
            // multiplier start at index 1.
            int[] iarray4 = (int[])outterarray[4];
            CGNGameSetting.s_BasicWinGameGold = iarray4[1];
            CGNGameSetting.s_DefaultGameGoldAddByRematch = iarray4[2];
            CGNGameSetting.s_SerialWinMultiplier = iarray4[3];
        }
    }

    /// <summary>
    /// Common form prefix for the message and global-mail requests: user index and minimum client
    /// version. It begins with '&amp;', so callers only append further "&amp;key=value" pairs to
    /// it.
    /// </summary>
    private StringBuilder CreateStoreParam()
    {
        StringBuilder getParams = new StringBuilder();

        getParams.AppendFormat("&userID={0}", TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex);
        getParams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);

        return getParams;
    }

    /// <summary>
    /// Supplies the encrypted save payload and its digest for BackupUserData; here it always yields
    /// a null payload and an empty digest.
    /// </summary>
    private string GetMySaveDataParam(out string md5str)
    {
        md5str = string.Empty;
        return null;
    }

    /// <summary>
    /// Daily-login bookkeeping that runs once per calendar day. When the last entry was on a
    /// different day, the streak counter goes up by one if that day was yesterday and resets to 1
    /// otherwise. The counter's value then picks the bonus from s_SerialEnterGolds. The last-enter
    /// time is refreshed on every call, so a second call on the same day gives no bonus.
    /// </summary>
    void ProcessAfterCheckSaveData()
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        DateTime now = CLHSTime.GetCurrentDateTime();
        DateTime tt = (DateTime)sd.m_LastEnterTime;
        if (!CLHSUtilFuncs.IsSameDay(tt, now))
        {
            // A counter below 1, or one that has already reached the last entry of the bonus
            // table, restarts the streak at 1. This keeps the index used below inside the array.
            // Example: with a table of 7 entries and a count of 7, the next day's login resets the
            // count to 1 instead of indexing entry 8.
            if ((int)sd.m_SerialEnterCount < 1)
            {
                sd.m_SerialEnterCount = 1;
            }
            else if ((int)sd.m_SerialEnterCount >= CGNGame.s_SerialEnterGolds.Length)
            {
                sd.m_SerialEnterCount = 1;
            }
            else if (CLHSUtilFuncs.IsSameDay(tt.AddDays(1), now))
            {
                sd.m_SerialEnterCount++;
            }
            else
            {
                sd.m_SerialEnterCount = 1;
            }

            // The count is 1-based and the table 0-based. Example: a count raised from 2 to 3 pays
            // s_SerialEnterGolds[2].
            sd.m_Gold = (int)sd.m_Gold + CGNGame.s_SerialEnterGolds[(int)sd.m_SerialEnterCount - 1];

            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.m_ShowSerialLoginUI = true;
            }
        }

        sd.m_LastEnterTime = now;
    }

    public override IEnumerator EnterStore()
    {
        yield break;
    }

    /// <summary>
    /// Uploads the save data to the server and, on RET_OK, sends the player's rank. A negative
    /// s_SaveCounter ends the routine before any request is made. An empty reply, a reply without
    /// "result", or any code other than RET_OK shows the same failure message.
    /// </summary>
    public IEnumerator BackupUserData()
    {
        if (CGNSaveData.s_SaveCounter < 0) yield break;

        StringBuilder getParams = new StringBuilder();
        // Unlike CreateStoreParam, this form starts with "userID=" with no leading '&', and it
        // identifies the user by CLHSCommonDatum.s_UID instead of the network user index.
        getParams.AppendFormat("userID={0}", TALDELOR.CLHSCommonDatum.s_UID);
        getParams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);
        string md5str;
        getParams.AppendFormat("&encData={0}", WWW.EscapeURL(GetMySaveDataParam(out md5str)));
        getParams.AppendFormat("&md5={0}", md5str);

        // The custom loading message is shown only while the POST runs and is cleared right after
        // the yield returns, whatever the outcome.
        CGNGame.s_CustomLoadingProgressMsg = TALDELOR.CLHSOutStringManager.s_Singleton.GetOutString("backuptoserver");
        TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
        yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(WWWPost(postresult, s_URL_CheckSaveData, getParams.ToString()), false));
        CGNGame.s_CustomLoadingProgressMsg = string.Empty;

        string resultGet = postresult.m_ResultStr.Trim();
        if (string.IsNullOrEmpty(resultGet) == true)
        {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "Backup to server failed");
            yield break;
        }
        Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
        Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
        if (data.ContainsKey("result") == false)
        {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "Backup to server failed");
            yield break;
        }
        int result = (int)data["result"];

        if (result == (int)CGNPacket.EReturnCode.RET_OK)
        {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Backup to server success");

            // The rank upload is awaited inside this coroutine, so the backup counts as finished
            // only after SendMyRank completes.
            yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(CGNRankingManager.s_Singleton.m_Value.SendMyRank(false, false), false));
        }
        else
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "Backup to server failed");
    }

    /// <summary>
    /// Buys a shop item against local balances. A missing or deleted item is reported as
    /// RET_INVALID_ITEM. Ids below 30000 are single owned items priced by duration; every other id
    /// takes the quantity path with bulk discounts. Balances change only after every check has
    /// passed.
    /// </summary>
    public override IEnumerator BuyItem(short itemid, int num, CGNShopBuyable.EDuration duration)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        CGNShopItemManager sm = CGNShopItemManager.s_Singleton.m_Value;
        CGNShopItem item = sm.GetShopItem(itemid);

        if ((item == null) || (item.m_Attr.IsAttrSet((uint)CGNShopItem.EAttribute.ATTR_DELETED)))
        {
            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ProcessBuyResult(CGNPacket.EReturnCode.RET_INVALID_ITEM, itemid, num, duration, (int)sd.m_Emblem, (int)sd.m_Gold);
            }

            yield break;
        }

        // Owned-item path: a second purchase is refused with RET_ITEM_ALREADY_HAVE. Otherwise the
        // emblem and gold prices are read from the arrays at the duration's enum value, emblems
        // are checked before gold, and both are deducted together.
        if ((int)itemid < 30000)
        {
            if (sd.IsItemOwned(itemid))
            {
                if (CGNCharUI.s_Singleton.m_Value != null)
                {
                    CGNCharUI.s_Singleton.m_Value.ProcessBuyResult(CGNPacket.EReturnCode.RET_ITEM_ALREADY_HAVE, itemid, num, duration, (int)sd.m_Emblem, (int)sd.m_Gold);
                }

                yield break;
            }

            int itememblem = item.m_aEmblems[(int)duration];
            int itemgold = item.m_aGolds[(int)duration];
            if ((int)sd.m_Emblem < itememblem)
            {
                if (CGNCharUI.s_Singleton.m_Value != null)
                {
                    CGNCharUI.s_Singleton.m_Value.ShowNoEmblemDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterPurchase);
                }

                yield break;
            }

            if ((int)sd.m_Gold < itemgold)
            {
                if (CGNCharUI.s_Singleton.m_Value != null)
                {
                    CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
                }

                yield break;
            }

            sd.m_Emblem = (int)sd.m_Emblem - itememblem;
            sd.m_Gold = (int)sd.m_Gold - itemgold;

            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ProcessBuyResult(CGNPacket.EReturnCode.RET_OK, itemid, num, duration, (int)sd.m_Emblem, (int)sd.m_Gold);
            }

            // Ends here so an owned-item purchase never reaches the quantity pricing below. On
            // this path num is passed to the UI unchanged and is not used to compute the price.
            yield break;
        }

        // Quantity path uses only the first gold price. Ten or more cost 80% and three to nine
        // cost 90%, with integer division after the multiply. Example: price 50 and num 10 gives
        // 500 * 4 / 5 = 400; num 3 gives 150 * 9 / 10 = 135.
        int singleprice = item.m_aGolds[0];
        int totalgold = singleprice * num;
        if (num >= 10) totalgold = totalgold * 4 / 5;
        else if (num >= 3) totalgold = totalgold * 9 / 10;

        if ((int)sd.m_Gold < totalgold)
        {
            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
            }

            yield break;
        }

        // Only gold is taken here, and no stock is added to the save data by this method; the UI
        // receives the new balances through ProcessBuyResult.
        sd.m_Gold = (int)sd.m_Gold - totalgold;

        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            CGNCharUI.s_Singleton.m_Value.ProcessBuyResult(CGNPacket.EReturnCode.RET_OK, itemid, num, duration, (int)sd.m_Emblem, (int)sd.m_Gold);
        }
    }

    /// <summary>
    /// Copies the equipped-parts data from the given save data into the live one. When quitting,
    /// the data is written to storage at once and the UI is not notified; otherwise the UI is told
    /// the save data changed.
    /// </summary>
    public override IEnumerator SendMyEquips(CGNSaveData savedata, bool quiting)
    {
        CGNGame.s_Singleton.m_Value.m_SaveData.CopyPartsDataFrom(savedata);
        if (quiting == true)
        {
            CGNGame.SaveUserData();
            yield break;
        }

        if (CGNCharUI.s_Singleton.m_Value != null)
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_SENDMYEQUIPS);
    }

    /// <summary>
    /// Applies new power and agility levels after two checks. The points used are the levels above
    /// 1 added together; for example power 5 and agility 3 use 4 + 2 = 6, which must not exceed
    /// GetTotalStatPoint(). The two levels also may not differ by more than 20.
    /// </summary>
    public override IEnumerator ApplyUpgrade(int power, int agility)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;

        int usedstatpoint = power - 1 + agility - 1;
        if (usedstatpoint > sd.GetTotalStatPoint())
        {
            // A rejected request still sends MySaveDataChanged, so the UI redraws from the
            // unchanged save data and drops its pending values.
            if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_APPLYUPGRADE);
            yield break;
        }

        if ((power + 20 < agility) || (power > agility + 20))
        {
            if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_APPLYUPGRADE);
            yield break;
        }

        sd.m_PowerLevel = power;
        sd.m_AgilityLevel = agility;
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_APPLYUPGRADE);
    }

    /// <summary>
    /// Sets sex and back number with no cost or validation, then notifies the UI.
    /// </summary>
    public override IEnumerator ApplyInitSetting(CGNSaveData.ESex sex, int backnumber)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        sd.m_Sex = sex;
        sd.m_BackNumber = backnumber;
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_INITSETTING);

        yield break;
    }

    public override IEnumerator ResetUpgrade()
    {
        yield break;
    }

    /// <summary>
    /// Changing the back number costs the first gold price of the change-back-number service. When
    /// gold is short, the UI's ShowChangeBacknumberUI is passed as the no-gold dialog's follow-up
    /// so the player returns to that screen.
    /// </summary>
    public override IEnumerator ChangeBackNumber(int backnumber)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        CGNShopService service = CGNShopItemManager.s_Singleton.m_Value.GetShopService((int)CGNShopService.EService.SERVICE_CHANGEBACKNUMBER);

        if ((int)sd.m_Gold < service.m_aGolds[0])
        {
            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.ShowChangeBacknumberUI);
            }

            yield break;
        }

        sd.m_Gold = (int)sd.m_Gold - service.m_aGolds[0];
        sd.m_BackNumber = backnumber;
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_CHANGEBACKNUMBER);
    }

    /// <summary>
    /// Clears sex to SEX_NONE; the UI is not notified here.
    /// </summary>
    public override IEnumerator ResetSex()
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        sd.m_Sex = CGNSaveData.ESex.SEX_NONE;

        yield break;
    }

    public override void SessionIDReiceived()
    {
    }

    public override bool ProcessStoreResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        return true;
    }

    /// <summary>
    /// Walks every achievement, refreshes its changed flag and applies the changes only where the
    /// flag is set. All of this is local; nothing is sent anywhere.
    /// </summary>
    public override IEnumerator SendChangedAchievements()
    {
        CLHSAchievementManager aman = CGNGame.s_Singleton.m_Value.m_AchievementManager;
        for (int i = 0; i < aman.m_Achievements.Count; i++)
        {
            CLHSAchievementBase ach = aman.m_Achievements[i];
            ach.CheckChanged();
            if (ach.m_Changed == false) continue;
            ach.ApplyChanges();
        }

        yield break;
    }

    /// <summary>
    /// Stores nickname, nickname font, portrait code and portrait URL as given, then notifies the
    /// UI.
    /// </summary>
    public override IEnumerator SendMyProfile(string nick, string nickfont, int portraitcode, string portraiturl)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        sd.m_NickName = nick;
        sd.m_NickFont = nickfont;
        sd.m_PortraitCode = portraitcode;
        sd.m_PortraitURL = portraiturl;
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_UPDATEMYPROFILE);

        yield break;
    }

    /// <summary>
    /// Shared reward path for achievements and confirmed global mail. It adds emblems and gold,
    /// grants each listed item id once, adds one-time item counts slot by slot, and then has the UI
    /// refresh and show the reward. Either array may be null.
    /// </summary>
    void ProcessCommonRewardPacket(int emblem, int gold, int[] items, int[] oneitems, EMode mode)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;
        CGNShopItemManager sm = CGNShopItemManager.s_Singleton.m_Value;

        sd.m_Emblem = (int)sd.m_Emblem + emblem;
        sd.m_Gold = (int)sd.m_Gold + gold;
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                int itemid = items[i];
                // Ids of zero or below mark empty entries. Items already owned are skipped, so
                // duplicates in the list or items from earlier rewards never create a second
                // entry.
                if (itemid <= 0) continue;
                if (sd.IsItemOwned(itemid) == false)
                    sd.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)itemid, CGNSaveData.s_OwnMarker));
            }
        }

        if (oneitems != null)
        {
            for (int i = 0; i < oneitems.Length; i++)
            {
                // Slot i of oneitems adds to slot i of the one-time item array, so oneitems may be
                // no longer than that array. Example: {2, 0, 1} adds 2 to slot 0 and 1 to slot 2.
                sd.m_aOneTimeItems[i] = (int)sd.m_aOneTimeItems[i] + oneitems[i];
            }
        }

        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(mode);
            CGNCharUI.s_Singleton.m_Value.ShowReward(gold, emblem, items, oneitems);
        }
    }

    /// <summary>
    /// Grants an achievement reward at most once. An unknown name, or an achievement with no awards
    /// left, ends the routine without change. The remaining count is zeroed before the reward is
    /// applied.
    /// </summary>
    public override IEnumerator AwardAchievement(string achname, bool postbonus)
    {
        CGNAchievementBase ach = (CGNAchievementBase)CGNGame.s_Singleton.m_Value.m_AchievementManager.GetAchievement(achname);
        if (ach == null) yield break;
        if (ach.m_CurrentData.m_RemainedAwardCount <= 0) yield break;
        ach.m_CurrentData.m_RemainedAwardCount = 0;

        ProcessCommonRewardPacket(ach.m_RewardEmblem, ach.m_RewardGold, ach.m_aRewardItems, ach.m_aRewardOneItems, EMode.MODE_AWARDACHIEVEMENT);
    }

    public override IEnumerator ChangeID(string oldid, string newid)
    {
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.ChangeIDSuccess(oldid, newid);

        yield break;
    }

    public override IEnumerator ProcessPurchase(TALDELOR.CLHSBillingBase.CBillingInfo billinfo)
    {
        yield break;
    }

    /// <summary>
    /// Coupons are always reported as failed with code -1 here; ProcessCoupon does the same.
    /// </summary>
    public override IEnumerator CheckCoupon(string couponid)
    {
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, -1);
        yield break;
    }

    public override IEnumerator ProcessCoupon(string couponid, bool postbonus)
    {
        if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, -1);
        yield break;
    }

    public override IEnumerator InviteFriend(string rawFriendID, string friendID, string nick, string nickfont)
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            CGNCharUI.s_Singleton.m_Value.InviteFailed(rawFriendID);
        }

        yield break;
    }

    public override IEnumerator SendGift(CGNRankingPlayer player)
    {
        yield break;
    }

    public override IEnumerator SendLike()
    {
        yield break;
    }

    /// <summary>
    /// Fetches notices, global mails and personal mails in a single request. The payload in
    /// "encData" is AES-decrypted and parsed as JSON a second time. Everything is loaded into the
    /// UI only if the character UI exists. An empty reply or a missing "result" ends silently; a
    /// non-OK code is checked only for the invalid-version case.
    /// </summary>
    public override IEnumerator GetMessageList()
    {
        StringBuilder getParams = CreateStoreParam();
        SystemLanguage lang = TALDELOR.CLHSCommonDatum.s_CurrentLanguage;
        string langcode;
        // Only Korean maps to "KOR"; every other language sends "ENG". Likewise only iPhone is
        // sent as "ios" and every other platform as "android".
        if (lang == SystemLanguage.Korean) langcode = "KOR";
        else langcode = "ENG";
        getParams.AppendFormat("&lang={0}", langcode);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            getParams.AppendFormat("&os={0}", "ios");
        }
        else
        {
            getParams.AppendFormat("&os={0}", "android");
        }

        TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
        yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(WWWPost(postresult, s_URL_GetMsgList, getParams.ToString()), false));

        string resultGet = postresult.m_ResultStr.Trim();
        if (string.IsNullOrEmpty(resultGet) == true) yield break;

        Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
        Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
        if (data.ContainsKey("result") == false) yield break;
        int result = (int)data["result"];

        if (result == (int)CGNPacket.EReturnCode.RET_OK)
        {
            string decoded = m_AES.AESDecrypt256((string)data["encData"]);

            reader = new Pathfinding.Serialization.JsonFx.JsonReader(decoded);
            data = (Dictionary<string, object>)reader.Deserialize();

            object[] notices = (object[])data["notice"];
            // The key "gloablmemo" must be spelled exactly as the decrypted payload spells it, or
            // the lookup fails.
            object[] globalmemolist = (object[])data["gloablmemo"];
            object[] memolist = (object[])data["memolist"];

            CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;

            if (charui != null)
            {
                // Notices are replaced, not merged: the list is cleared and rebuilt from the reply
                // on each call.
                charui.m_Notices.Clear();

                for (int i = 0; i < notices.Length; i++)
                {
                    CGNCharUI.CNotice notice = new CGNCharUI.CNotice();
                    object[] noticeone = (object[])notices[i];
                    notice.m_NoticeID = (int)noticeone[0];
                    notice.m_NoticeMessage = (string)noticeone[1];
                    charui.m_Notices.Add(notice);
                }
                charui.NoticesIsRetrieved();


                // Global mails come as dictionaries keyed by name. A mail id that CLHSMail reports
                // as already rewarded is skipped, so claimed global mail is not shown again. Their
                // sender index is 0.
                for (int i = 0; i < globalmemolist.Length; i++)
                {
                    Dictionary<string, object> memo = (Dictionary<string, object>)globalmemolist[i];
                    int mid = (int)memo["MID"];

                    if (CLHSMail.IsRewarded(mid) == true) continue;

                    CLHSMail mail = new CLHSMail();

                    mail.m_SenderUserIndex = 0;
                    mail.m_MailID = mid;
                    mail.m_Date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(memo["CT"].ToString());

                    string msg = (string)memo["TYPE"];
                    // "TYPE" carries a message key followed by comma-separated parameters.
                    // Example: "gift,100,5" gives the message "gift" and the parameters {"100",
                    // "5"}; a value with no comma leaves the parameters null.
                    string[] strs = msg.Split(new Char[] { ',' });
                    mail.m_Message = strs[0];
                    if (strs.Length > 1)
                    {
                        mail.m_Parameters = new string[strs.Length - 1];
                        for (int j = 0; j < mail.m_Parameters.Length; j++)
                            mail.m_Parameters[j] = strs[j + 1];
                    }
                    else
                        mail.m_Parameters = null;

                    mail.m_Image1.m_URL = (string)memo["URL1"];
                    mail.m_Image2.m_URL = (string)memo["URL2"];
                    // The custom message is optional; when "EXMSG" is absent the mail keeps the
                    // default value of m_CustomMessage.
                    if (memo.ContainsKey("EXMSG") == true)
                        mail.m_CustomMessage = (string)memo["EXMSG"];

                    mail.CheckURLAndSpriteAtlas();
                    CLHSMail.AddMail(mail);
                }

                charui.GlobalMailListRetrieved();

                // Personal mails are positional arrays: id, Unix time, sender index, AES-encrypted
                // sender nickname, nickname font, message, two image URLs, and an optional ninth
                // custom message. Ids and sender indexes go through ToString and ToInt64 so both
                // int and long JSON values are accepted.
                for (int i = 0; i < memolist.Length; i++)
                {
                    object[] memo = (object[])memolist[i];
                    CLHSMail mail = new CLHSMail();

                    mail.m_MailID = System.Convert.ToInt64(memo[0].ToString());
                    mail.m_Date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(memo[1].ToString());
                    mail.m_SenderUserIndex = System.Convert.ToInt64(memo[2].ToString());
                    mail.m_SenderNickname = m_AES.AESDecrypt256((string)memo[3]);
                    mail.m_SenderNickFont = (string)memo[4];

                    string msg = (string)memo[5];
                    string[] strs = msg.Split(new Char[] { ',' });
                    mail.m_Message = strs[0];
                    if (strs.Length > 1)
                    {
                        mail.m_Parameters = new string[strs.Length - 1];
                        for (int j = 0; j < mail.m_Parameters.Length; j++)
                            mail.m_Parameters[j] = strs[j + 1];
                    }
                    else
                        mail.m_Parameters = null;

                    mail.m_Image1.m_URL = (string)memo[6];
                    mail.m_Image2.m_URL = (string)memo[7];
                    if (memo.Length >= 9)
                        mail.m_CustomMessage = (string)memo[8];

                    mail.CheckURLAndSpriteAtlas();
                    CLHSMail.AddMail(mail);
                }

                // The UI is told about the personal mail list only after both mail loops finish,
                // and the final save-data change notice comes last.
                charui.MailListRetrieved();

                charui.MySaveDataChanged(EMode.MODE_MSGLIST);
            }
        }
        else if (CheckInvalidVersionAndCheck(result)) yield break;
    }

    /// <summary>
    /// Asks the server whether a global mail can be claimed. RET_OK reports it as checked and
    /// RET_ALREADY_PROCESSED reports it as confirmed. Any other code except invalid version reports
    /// a failed confirm. Parse errors and cast errors are caught and shown as an exception message.
    /// </summary>
    public override IEnumerator CheckGlobalMail(int mid)
    {
        StringBuilder getParams = CreateStoreParam();
        getParams.AppendFormat("&memoID={0}", mid);

        TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
        yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(WWWPost(postresult, s_URL_CheckGlobalMsg, getParams.ToString()), false));

        string resultGet = postresult.m_ResultStr.Trim();
        if (string.IsNullOrEmpty(resultGet) == true) yield break;

        try
        {
            Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
            Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
            if (data.ContainsKey("result") == false) yield break;
            int result = (int)data["result"];

            if (result != (int)CGNPacket.EReturnCode.RET_OK)
            {
                if (CheckInvalidVersionAndCheck(result)) yield break;

                if (result == (int)CGNPacket.EReturnCode.RET_ALREADY_PROCESSED)
                {
                    if (CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);

                    yield break;
                }
                else
                {
                    if (CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmFailed(mid);
                    yield break;
                }
            }
            else
            {
                if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GlobalMailChecked(mid);
            }
        }
        catch (Exception e)
        {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckGlobalMail: {0}", e.ToString());
        }
    }

    /// <summary>
    /// Claims a global mail's reward on the server, with postbonus sent as 1 or 0.
    /// RET_ALREADY_PROCESSED is reported as confirmed and ends without granting anything again.
    /// Every other non-OK code ends after the failure or invalid-version handling. Only RET_OK goes
    /// on to read the reward arrays.
    /// </summary>
    public override IEnumerator SendGlobalMailConfirm(int mid, bool postbonus)
    {
        StringBuilder getParams = CreateStoreParam();
        getParams.AppendFormat("&memoID={0}", mid);
        getParams.AppendFormat("&postbonus={0}", (postbonus == true) ? 1 : 0);

        TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
        yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(WWWPost(postresult, s_URL_ConfirmGlobalMsg, getParams.ToString()), false));

        string resultGet = postresult.m_ResultStr.Trim();
        if (string.IsNullOrEmpty(resultGet) == true) yield break;

        try
        {
            Pathfinding.Serialization.JsonFx.JsonReader reader = new Pathfinding.Serialization.JsonFx.JsonReader(resultGet);
            Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
            if (data.ContainsKey("result") == false) yield break;
            int result = (int)data["result"];

            if (result != (int)CGNPacket.EReturnCode.RET_OK)
            {
                if (CheckInvalidVersionAndCheck(result)) yield break;

                if (result == (int)CGNPacket.EReturnCode.RET_ALREADY_PROCESSED)
                {
                    if (CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);

                    yield break;
                }
                else
                {
                    if (CGNCharUI.s_Singleton.m_Value != null)
                        CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmFailed(mid);
                    yield break;
                }
            }
            else
            {
                if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);
            }

            // "AGP" holds gold at index 0 and emblems at index 1, which is why the two are passed
            // crossed into ProcessCommonRewardPacket's emblem and gold parameters. "AIT" lists
            // item ids and "AOT" the one-time item counts.
            int[] goldemblem = (int[])data["AGP"];
            int[] items = (int[])data["AIT"];
            int[] oneitems = (int[])data["AOT"];

            ProcessCommonRewardPacket(goldemblem[1], goldemblem[0], items, oneitems, EMode.MODE_CONFIRMGLOBALMAIL);
        }
        catch (Exception e)
        {
            TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendGlobalMailConfirm: {0}", e.ToString());
        }
    }

    public override IEnumerator FriendMatchCreate(string masterip, string gamename, string friendid)
    {
        yield break;
    }

    public override IEnumerator FriendMatchDelete()
    {
        yield break;
    }

    public override IEnumerator FriendMatchFind(bool showmsg)
    {
        yield break;
    }

    /// <summary>
    /// Records one skill prize and raises that skill's level. remain acts as a cap: 0 refuses the
    /// prize, a positive value is used up by one, and -1 (as the lottery passes) never runs out.
    /// Skill enum values are 1-based, so skill 1 maps to m_aSkills[0].
    /// </summary>
    void CheckAndAddSkill(ref int remain, List<int> lotterySkill, int skill)
    {
        CGNSaveData sd = CGNGame.s_Singleton.m_Value.m_SaveData;

        if (remain == 0) return;
        if (remain > 0) remain--;

        lotterySkill.Add(skill);
        sd.m_SkillSystem.m_aSkills[skill - 1].IncreaseSkillLevel();
    }

    /// <summary>
    /// Picks the column of the lottery tables from the current hour. During the lottery daily event
    /// it gives 4 or 5 (Hour % 2 + 4); otherwise it gives 0 to 4 (Hour % 5). Example: at 13:00 that
    /// is 5 during the event and 3 otherwise, so the tables indexed with it need at least six
    /// entries.
    /// </summary>
    int GetLotteryRandomIndex()
    {
        if (CGNGameSetting.GetCurrentDailyEvent() == CGNGameSetting.EDailyEvent.EVENT_LOTTERY)
        {
            return CLHSTime.GetCurrentDateTime().Hour % 2 + 4;
        }
        else
            return CLHSTime.GetCurrentDateTime().Hour % 5;
    }

    /// <summary>
    /// Runs num lottery draws against local save data. The cost is charged once for all draws, each
    /// draw's prize is rolled separately, and the totals go to the UI at the end. A missing
    /// character UI ends the routine before any cost is charged.
    /// </summary>
    public override IEnumerator ProcessSkillLottery(int num)
    {
        CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
        if (charui == null) yield break;

        int emblem = 0;
        int gold = 0;

        // Bulk price per draw: 8 gold for 100 or more, 9 for 10 to 99, otherwise 10. Example: 10
        // draws cost 90 gold and 100 draws cost 800.
        if (num >= 100) gold = num * 8;
        else if (num >= 10) gold = num * 9;
        else gold = num * 10;

        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        // The emblem cost is 0 here, so this check fails only when the stored emblem balance is
        // negative.
        if ((int)savedata.m_Emblem < emblem)
        {
            charui.SkillLotteryFailed();
            charui.ShowNoEmblemDlg(CGNCharUI.s_Singleton.m_Value.ShowSkillLotteryUI);
            yield break;
        }

        if ((int)savedata.m_Gold < gold)
        {
            charui.SkillLotteryFailed();
            charui.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.ShowSkillLotteryUI);
            yield break;
        }

        int[] lotnumber = { 1, 3, 5, 7, 9 };

        int randomindex = GetLotteryRandomIndex();

        int randomnumber = (int)CGNSaveData.s_LotteryRandomNumbers[randomindex];

        List<int> lotteryresults = new List<int>();
        int[] potions = new int[4];
        int getgold = 0;

        for (int i = 0; i < num; i++)
        {
            int matchCount = 0;
            for (int j = 0; j < lotnumber.Length; j++)
            {
                // Each of the five draws returns a number from 1 to randomnumber - 1, and a draw
                // matches if it equals any of the five lot numbers. A larger table value therefore
                // lowers the odds. Since draws can repeat, one lot number can be matched several
                // times.
                int gotnumber = m_Random.Next(1, randomnumber);
                for (int k = 0; k < lotnumber.Length; k++)
                {
                    if (lotnumber[k] == gotnumber)
                    {
                        matchCount++;
                        break;
                    }
                }
            }

            // The match count picks the prize tier: 1 match has a 50% chance of 100 gold; 2 a 20%
            // chance of one random potion slot; 3 a 25% chance of an EXP-up skill level; 4 a 50%
            // chance of a rank-up level; 5 always gives an item-up level, because Next(100) is
            // always below 100.
            switch (matchCount)
            {
                case 0:
                    continue;
                case 1:
                    if (m_Random.Next(100) < 50) getgold += 100;
                    continue;
                case 2:
                    if (m_Random.Next(100) < 20)
                    {
                        int potionindex = m_Random.Next(4);
                        potions[potionindex]++;

                        // Potions are added to the save data at once, while the won gold is held
                        // in getgold and added with the cost deduction below.
                        savedata.m_aOneTimeItems[potionindex]++;
                    }
                    continue;
                case 3:
                    if (m_Random.Next(100) < 25)
                    {
                        int remain = -1;
                        CheckAndAddSkill(ref remain, lotteryresults, (int)CGNSkillBase.ESkillType.SKILL_EXPUP);
                    }
                    continue;
                case 4:
                    if (m_Random.Next(100) < 50)
                    {
                        int remain = -1;
                        CheckAndAddSkill(ref remain, lotteryresults, (int)CGNSkillBase.ESkillType.SKILL_RANKUP);
                    }
                    continue;
                case 5:
                    if (m_Random.Next(100) < 100)
                    {
                        int remain = -1;
                        CheckAndAddSkill(ref remain, lotteryresults, (int)CGNSkillBase.ESkillType.SKILL_ITEMUP);
                    }
                    continue;
            }
        }

        savedata.m_Emblem = (int)savedata.m_Emblem - emblem;
        // Cost and winnings are applied in one step. Example: 10 draws cost 90 gold, and two
        // 100-gold wins leave the balance 110 gold higher.
        savedata.m_Gold = (int)savedata.m_Gold - gold + getgold;

        int[] getskills = new int[lotteryresults.Count];
        for (int i = 0; i < lotteryresults.Count; i++)
        {
            getskills[i] = lotteryresults[i];
        }

        int[] ratios = { (int)CGNSaveData.s_LotteryRatio_1[randomindex], (int)CGNSaveData.s_LotteryRatio_2[randomindex],
                           (int)CGNSaveData.s_LotteryRatio_3[randomindex] };

        // All three remaining-count values sent to the UI are -1, matching the unlimited cap
        // passed to CheckAndAddSkill.
        int[] remains = { -1, -1, -1 };

        charui.SkillLotteryProcessed(num, getgold, getskills, potions, remains, ratios);
        charui.MySaveDataChanged(EMode.MODE_PROCESSLOTTERY);
    }

    /// <summary>
    /// Sends the lottery ratios for the current hour's column, with every init and remaining value
    /// set to -1. Nothing in the save data changes.
    /// </summary>
    public override IEnumerator GetSkillLotteryInfo()
    {
        CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
        if (charui == null) yield break;

        int randomindex = GetLotteryRandomIndex();

        int[] inits = { -1, -1, -1, -1, -1, -1 };
        int[] remains = { -1, -1, -1, -1, -1, -1 };

        int[] ratios = { (int)CGNSaveData.s_LotteryRatio_1[randomindex], (int)CGNSaveData.s_LotteryRatio_2[randomindex],
                           (int)CGNSaveData.s_LotteryRatio_3[randomindex] };

        charui.SkillLotteryInfoReceived(inits, remains, ratios);
    }

    public override IEnumerator CheckMessageBlock(CGNRankingPlayer player, CGNCharUI.OnCheckMessageBlock onresult)
    {
        yield break;
    }

    public override IEnumerator BlockMessage(bool block)
    {
        yield break;
    }

    /// <summary>
    /// Turns emblems into gold at a rate that rises with volume: 110 gold each for 100 or more, 105
    /// for 30 to 99, otherwise 100. Example: 30 emblems give 3150 gold. When emblems are short, the
    /// UI is flagged to reopen the exchange screen after billing and is sent to the no-emblem
    /// dialog.
    /// </summary>
    public override IEnumerator GoldExchange(int emblems)
    {
        CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
        if (charui == null) yield break;

        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        if ((int)savedata.m_Emblem < emblems)
        {
            charui.GoldExchangeFailed(emblems);
            charui.m_ShowGoldExchangeUIAfterBilling = true;
            charui.ShowNoEmblemDlg(charui.m_ShowingUIAfterPurchase);

            yield break;
        }

        int gold = 0;
        if (emblems >= 100) gold = emblems * 110;
        else if (emblems >= 30) gold = emblems * 105;
        else gold = emblems * 100;

        savedata.m_Emblem = (int)savedata.m_Emblem - emblems;
        savedata.m_Gold = (int)savedata.m_Gold + gold;
        charui.MySaveDataChanged(EMode.MODE_GOLDEXCHANGE);

        charui.GoldExchangeSuccess(emblems);
    }


    /// <summary>
    /// Credits a gold package chosen by the emblems value. Packages 1, 3 and 5 give fixed gold plus
    /// a skill level on a first charge. Package 6 is a daily bonus that also adds three of each
    /// one-time item and records when it was taken. No emblems are deducted here.
    /// </summary>
    public override IEnumerator GoldCharge(int emblems)
    {
        CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
        if (charui == null) yield break;

        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
        bool isfirstcharge = savedata.IsFirstGoldCharge();
        bool isenableddaily = savedata.IsDailyGoldChargeBonusEnabled();

        int addedgold = 0;
        CGNSkillBase.ESkillType gotskill = CGNSkillBase.ESkillType.SKILL_NONE;

        // Values 2 and 4, and any value outside 1 to 6, add no gold, but they still fall through
        // to the charge counter and the success reply below.
        switch (emblems)
        {
            case 1:
                addedgold = 200;
                if (isfirstcharge == true) gotskill = CGNSkillBase.ESkillType.SKILL_EXPUP;
                break;
            case 2:
                break;
            case 3:
                addedgold = 630;
                if (isfirstcharge == true) gotskill = CGNSkillBase.ESkillType.SKILL_RANKUP;
                break;
            case 4:
                break;
            case 5:
                addedgold = 1100;
                if (isfirstcharge == true) gotskill = CGNSkillBase.ESkillType.SKILL_ITEMUP;
                break;
            case 6:
                // The daily package is refused when the daily bonus is not enabled; the routine
                // ends before the charge counter or any balance changes.
                if (isenableddaily == false)
                {
                    charui.GoldChargeConfirmFailed(null);
                    yield break;
                }

                addedgold = 1440;
                for (int i = 0; i < savedata.m_aOneTimeItems.Length; i++)
                {
                    savedata.m_aOneTimeItems[i] = (int)savedata.m_aOneTimeItems[i] + 3;
                }
                savedata.m_LastDailyBonusGoldChargeTime = CLHSTime.GetCurrentDateTime();
                break;
        }

        savedata.m_Gold = (int)savedata.m_Gold + addedgold;
        savedata.m_NumCharges++;
        if (gotskill != CGNSkillBase.ESkillType.SKILL_NONE)
        {
            // The skill is looked up by type through GetSkill, unlike the lottery path which
            // indexes m_aSkills directly.
            CGNSkillBase s = savedata.m_SkillSystem.GetSkill(gotskill);
            s.IncreaseSkillLevel();
        }

        charui.MySaveDataChanged(EMode.MODE_GOLDEXCHANGE);
        charui.GoldChargeConfirmed(null);
    }

    /// <summary>
    /// Buys num potions for each of the four one-time slots, priced from shop item 30000's first
    /// gold price. The discount depends on the total count of num * 4 potions: 40 or more pay half,
    /// 12 to 39 pay 70%, fewer pay 80%. Example: a price of 20 and num 3 give 12 * 20 = 240, times
    /// 7 / 10 = 168 gold.
    /// </summary>
    public override IEnumerator BuyDiscountedPotions(int num)
    {
        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        int numpotions = num * 4;
        CGNShopItem item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem((short)30000);
        int gold = numpotions * item.m_aGolds[0];
        if (numpotions >= 40) gold = gold / 2;
        else if (numpotions >= 12) gold = gold * 7 / 10;
        else gold = gold * 4 / 5;

        if ((int)savedata.m_Gold < gold)
        {
            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.ShowPotionDiscountUI);
            }

            yield break;
        }

        savedata.m_Gold = (int)savedata.m_Gold - gold;
        for (int i = 0; i < 4; i++) savedata.m_aOneTimeItems[i] = (int)savedata.m_aOneTimeItems[i] + num;

        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUYITEM);
            CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsSuccess(num);
        }
    }

    public override IEnumerator BuyDiscountedEquip(int item1, int item2, int item3)
    {
        yield break;
    }

    public override IEnumerator PaymentBonusCanceled()
    {
        yield break;
    }

    /// <summary>
    /// Stores the custom ridicule message and notifies the UI. The character UI is used without a
    /// null check here.
    /// </summary>
    public override IEnumerator SetRidiculeMessage(string msg)
    {
        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        savedata.m_CustomRidiculeMessage = msg;
        CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_SETRIDICULEMSG);
        CGNCharUI.s_Singleton.m_Value.SetRidiculeSuccess();

        yield break;
    }

    public override IEnumerator SendInquiry(string title, string email, string msg)
    {
        yield break;
    }

    /// <summary>
    /// The nickname is written to both the save data and the UI's social nickname. When no
    /// character UI exists, nothing is stored at all.
    /// </summary>
    public override IEnumerator SetCustomNickname(string nickname, string nickfont)
    {
        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            savedata.m_NickName = CGNCharUI.s_Singleton.m_Value.m_SocialNickname = nickname;
            savedata.m_NickFont = nickfont;
            CGNCharUI.s_Singleton.m_Value.SetCustomNicknameSuccess();
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_SETCUSTOM_NICKNAME);
        }

        yield break;
    }

    /// <summary>
    /// Buys an EXP or rank booster. The service must exist, cast to CGNShopCountableService and
    /// report IsBuyable. A booster of the same kind bought within the last 24 hours blocks the
    /// purchase. index is 1-based into the service's data entries.
    /// </summary>
    public override IEnumerator BuySpecialBoost(CGNShopService.EService service, int index)
    {
        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        CGNShopCountableService boostservice = (CGNShopCountableService)CGNShopItemManager.s_Singleton.m_Value.GetShopService((int)service);
        if (boostservice == null)
        {
            if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
            yield break;
        }

        if (boostservice.IsBuyable(savedata) == false)
        {
            if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
            yield break;
        }

        bool expired = false;
        // Despite its name, the expired flag is set while the previous purchase is still within
        // its 24 hours, and that is what blocks the new purchase. Other service types skip this
        // check.
        switch (service)
        {
            case CGNShopService.EService.SERVICE_EXPBOOSTER:
                if (CLHSTime.GetCurrentDateTime() < savedata.m_EXPBoostBuyTime.AddHours(24d)) expired = true;
                break;
            case CGNShopService.EService.SERVICE_RANKBOOSTER:
                if (CLHSTime.GetCurrentDateTime() < savedata.m_RankBoostBuyTime.AddHours(24d)) expired = true;
                break;
        }

        if (expired == true)
        {
            if (CGNCharUI.s_Singleton.m_Value != null) CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailedDueToExpire();
            yield break;
        }

        CGNShopCountableService.COneData odata = boostservice.m_aDatas[index - 1];
        int counter = 0;
        // The booster value is stored as a whole-number percentage, truncated. Example: an m_Data
        // of 0.5 becomes 50.
        int boostvalue = (int)(odata.m_Data * 100);

        switch (service)
        {
            case CGNShopService.EService.SERVICE_EXPBOOSTER:
                savedata.m_EXPBoostBuyTime = CLHSTime.GetCurrentDateTime();
                // On the matching daily event the stack count is doubled. The counter and value
                // replace the old ones rather than adding to them.
                if (CGNGameSetting.GetCurrentDailyEvent() == CGNGameSetting.EDailyEvent.EVENT_EXP2X) counter = odata.m_NumStackPerBuy * 2;
                else counter = odata.m_NumStackPerBuy;
                savedata.m_EXPBoostCounter = counter;
                savedata.m_EXPBoostValue = boostvalue;
                break;
            case CGNShopService.EService.SERVICE_RANKBOOSTER:
                savedata.m_RankBoostBuyTime = CLHSTime.GetCurrentDateTime();
                if (CGNGameSetting.GetCurrentDailyEvent() == CGNGameSetting.EDailyEvent.EVENT_MORE_RANKBOOST) counter = odata.m_NumStackPerBuy * 2;
                else counter = odata.m_NumStackPerBuy;
                savedata.m_RankBoostCounter = counter;
                savedata.m_RankBoostValue = boostvalue;
                break;
        }

        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            CGNCharUI.s_Singleton.m_Value.BuySpecialBoostSuccess();
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_BUY_SPECIALBOOST);
        }
    }

    /// <summary>
    /// Buys Hot7 uses to lower fatigue. Fatigue is brought up to date first. With no fatigue left,
    /// success is reported without any charge. Otherwise num is capped at the current fatigue, the
    /// same 80% and 90% bulk discounts as item quantities apply, and the last-game time is reset.
    /// </summary>
    public override IEnumerator BuyHot7(int num)
    {
        CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        CGNShopService service = CGNShopItemManager.s_Singleton.m_Value.GetShopService((int)CGNShopService.EService.SERVICE_HOT7);

        savedata.AdjustFatigueAndWinLose();

        if ((int)savedata.m_Fatigue <= 0)
        {
            CGNCharUI.s_Singleton.m_Value.BuyHot7Success(num);
            CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_BUY_HOT7);

            yield break;
        }

        // Capping before pricing means the player never pays for uses they cannot apply. Example:
        // fatigue 4 and num 10 price only 4 uses at 90%, not 10 uses at 80%.
        if (num > (int)savedata.m_Fatigue) num = (int)savedata.m_Fatigue;

        int gold = service.m_aGolds[0] * num;
        if (num >= 10) gold = gold * 4 / 5;
        else if (num >= 3) gold = gold * 9 / 10;

        if ((int)savedata.m_Gold < gold)
        {
            if (CGNCharUI.s_Singleton.m_Value != null)
            {
                CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
            }

            yield break;
        }

        savedata.m_Gold = (int)savedata.m_Gold - gold;
        savedata.m_Fatigue = (int)savedata.m_Fatigue - num;
        savedata.m_LastGameTime = CLHSTime.GetCurrentDateTime();

        CGNCharUI.s_Singleton.m_Value.BuyHot7Success(num);
        CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(EMode.MODE_BUY_HOT7);
    }
}
