/*
 * Client side of a store and account service reached through web requests. Each coroutine builds a
 * form-style parameter string, hands it with one endpoint URL to the inherited WWWPost, parses the
 * JSON reply with JsonFx, writes the accepted values into the game's shared CGNSaveData, and then
 * notifies the CGNCharUI singleton. EnterStore has to succeed first, because it loads the whole
 * profile and stores the user index and session ID that CreateStoreParam puts into almost every
 * later request. Every handler reads an integer "result", and 0 selects the success path in nearly
 * all of them. CheckInvalidVersionAndCheck, then CheckInvalidSession, turn the shared error codes
 * into dialogs or a fresh EnterStore, and the static s_BasicInfoSended flag stops EnterStore from
 * loading twice.
 */
using ExitGames.Client.Photon;
using TALDELOR;
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CGNTeamManager_WebStore : CGNTeamManagerBase
{
	/// <summary>
	/// Base address that every endpoint below is appended to. Like the other URL fields it stays
	/// null until an instance has been constructed, so no request in this class has a usable
	/// address before that.
	/// </summary>
	private static string s_URL = null;
	/// <summary>
	/// Each of these static fields names one endpoint and is used by the coroutine that posts to
	/// it; this one returns the full profile that EnterStore parses. Being static, they are shared
	/// by every instance.
	/// </summary>
	private static string s_URL_BasicInfo = null;
	private static string s_URL_ResetSex = null;
	private static string s_URL_InitSetting = null;
	private static string s_URL_ApplyUpgrade = null;
	private static string s_URL_ResetUpgrade = null;
	private static string s_URL_ChangeBackNumber = null;
	private static string s_URL_ChangeMyEquip = null;
	private static string s_URL_BuyItem = null;
	private static string s_URL_BuyOneTimeItem = null;
	private static string s_URL_UpdateAchievement = null;
	private static string s_URL_AwardAchievement = null;
	private static string s_URL_UpdateMyProfile = null;
	private static string s_URL_ChangeID = null;
	private static string s_URL_Purchase = null;
	private static string s_URL_CheckCoupon = null;
	private static string s_URL_ProcessCoupon = null;
	private static string s_URL_InviteFriend = null;
	private static string s_URL_SendGift = null;
	private static string s_URL_LikeConfirmed = null;
	private static string s_URL_GetMsgList = null;
	private static string s_URL_ConfirmMsg = null;
	private static string s_URL_CheckGlobalMsg = null;
	private static string s_URL_ConfirmGlobalMsg = null;
	private static string s_URL_FriendMatchCreate = null;
	private static string s_URL_FriendMatchDelete = null;
	private static string s_URL_FriendMatchFind = null;
	private static string s_URL_Lottery = null;
	private static string s_URL_GetLotteryInfo = null;
	private static string s_URL_BlockMessage = null;
	private static string s_URL_IsMessageBlocked = null;
	private static string s_URL_GoldExchange = null;
	private static string s_URL_PaymentBonusCancel = null;
	private static string s_URL_SetRidiculeMessage = null;
	private static string s_URL_SendInquiry = null;
	private static string s_URL_SetCustomNickname = null;
	private static string s_URL_BuySpecialBoost = null;
	private static string s_URL_BuyHot7 = null;
	private static string s_URL_RegisterSaudiVC = null;

	/// <summary>
	/// Builds every endpoint URL from CGNCommon.s_ServerURL, so that value must be set before the
	/// first instance is created. The fields are static, so constructing another instance rewrites
	/// the URLs for all instances from whatever s_ServerURL holds at that time.
	/// </summary>
	public CGNTeamManager_WebStore()
	{
		if (CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA)
		{
			CGNTeamManager_WebStore.s_URL = CGNCommon.s_ServerURL + "/sc/";
		}
		else
		{
			CGNTeamManager_WebStore.s_URL = CGNCommon.s_ServerURL + "/sc/";
		}
		// Example: with s_ServerURL equal to X, this field becomes X/sc/basicinfo4.php. Every
		// other endpoint is formed the same way, from s_URL plus its file name.
		CGNTeamManager_WebStore.s_URL_BasicInfo = CGNTeamManager_WebStore.s_URL + "basicinfo4.php";
		CGNTeamManager_WebStore.s_URL_ResetSex = CGNTeamManager_WebStore.s_URL + "resetsex.php";
		CGNTeamManager_WebStore.s_URL_InitSetting = CGNTeamManager_WebStore.s_URL + "initsetting.php";
		CGNTeamManager_WebStore.s_URL_ApplyUpgrade = CGNTeamManager_WebStore.s_URL + "applyupgrade2.php";
		CGNTeamManager_WebStore.s_URL_ResetUpgrade = CGNTeamManager_WebStore.s_URL + "resetupgrade2.php";
		CGNTeamManager_WebStore.s_URL_ChangeBackNumber = CGNTeamManager_WebStore.s_URL + "changebacknumber.php";
		CGNTeamManager_WebStore.s_URL_ChangeMyEquip = CGNTeamManager_WebStore.s_URL + "changemyequip.php";
		CGNTeamManager_WebStore.s_URL_BuyItem = CGNTeamManager_WebStore.s_URL + "buyitem2.php";
		CGNTeamManager_WebStore.s_URL_BuyOneTimeItem = CGNTeamManager_WebStore.s_URL + "buyonetimeitem.php";
		CGNTeamManager_WebStore.s_URL_UpdateAchievement = CGNTeamManager_WebStore.s_URL + "updateachieve.php";
		CGNTeamManager_WebStore.s_URL_UpdateMyProfile = CGNTeamManager_WebStore.s_URL + "updateprofile.php";
		CGNTeamManager_WebStore.s_URL_AwardAchievement = CGNTeamManager_WebStore.s_URL + "rewardachieve.php";
		CGNTeamManager_WebStore.s_URL_ChangeID = CGNTeamManager_WebStore.s_URL + "changeuserid.php";
		CGNTeamManager_WebStore.s_URL_Purchase = CGNTeamManager_WebStore.s_URL + "cashapproval.php";
		CGNTeamManager_WebStore.s_URL_CheckCoupon = CGNTeamManager_WebStore.s_URL + "checkcoupon.php";
		CGNTeamManager_WebStore.s_URL_ProcessCoupon = CGNTeamManager_WebStore.s_URL + "applycoupon.php";
		CGNTeamManager_WebStore.s_URL_InviteFriend = CGNTeamManager_WebStore.s_URL + "invitegame.php";
		CGNTeamManager_WebStore.s_URL_SendGift = CGNTeamManager_WebStore.s_URL + "sendgift.php";
		CGNTeamManager_WebStore.s_URL_LikeConfirmed = CGNTeamManager_WebStore.s_URL + "like.php";
		CGNTeamManager_WebStore.s_URL_GetMsgList = CGNTeamManager_WebStore.s_URL + "getmsglist.php";
		CGNTeamManager_WebStore.s_URL_ConfirmMsg = CGNTeamManager_WebStore.s_URL + "confirmemo.php";
		CGNTeamManager_WebStore.s_URL_CheckGlobalMsg = CGNTeamManager_WebStore.s_URL + "checkglobalmemo.php";
		CGNTeamManager_WebStore.s_URL_ConfirmGlobalMsg = CGNTeamManager_WebStore.s_URL + "confirmglobalmemo.php";
		CGNTeamManager_WebStore.s_URL_FriendMatchCreate = CGNTeamManager_WebStore.s_URL + "friend_creategame.php";
		CGNTeamManager_WebStore.s_URL_FriendMatchDelete = CGNTeamManager_WebStore.s_URL + "friend_delgame.php";
		CGNTeamManager_WebStore.s_URL_FriendMatchFind = CGNTeamManager_WebStore.s_URL + "friend_getgame.php";
		CGNTeamManager_WebStore.s_URL_Lottery = CGNTeamManager_WebStore.s_URL + "skilllottery.php";
		CGNTeamManager_WebStore.s_URL_GetLotteryInfo = CGNTeamManager_WebStore.s_URL + "getskilllotteryinfo.php";
		CGNTeamManager_WebStore.s_URL_IsMessageBlocked = CGNTeamManager_WebStore.s_URL + "isblockmsg.php";
		CGNTeamManager_WebStore.s_URL_BlockMessage = CGNTeamManager_WebStore.s_URL + "setblockmsg.php";
		CGNTeamManager_WebStore.s_URL_GoldExchange = CGNTeamManager_WebStore.s_URL + "goldexchange.php";
		CGNTeamManager_WebStore.s_URL_PaymentBonusCancel = CGNTeamManager_WebStore.s_URL + "paymentbonuscancel.php";
		CGNTeamManager_WebStore.s_URL_SetRidiculeMessage = CGNTeamManager_WebStore.s_URL + "setridiculemsg2.php";
		CGNTeamManager_WebStore.s_URL_SendInquiry = CGNTeamManager_WebStore.s_URL + "setinquiry.php";
		CGNTeamManager_WebStore.s_URL_SetCustomNickname = CGNTeamManager_WebStore.s_URL + "setcustomnickname.php";
		CGNTeamManager_WebStore.s_URL_BuySpecialBoost = CGNTeamManager_WebStore.s_URL + "buyspecialboost.php";
		CGNTeamManager_WebStore.s_URL_BuyHot7 = CGNTeamManager_WebStore.s_URL + "buyhot7.php";
		CGNTeamManager_WebStore.s_URL_RegisterSaudiVC = CGNTeamManager_WebStore.s_URL + "saudisubscribe.php";
	}

	/// <summary>
	/// Set only after EnterStore has applied a complete, successful profile reply; while it is
	/// true, EnterStore returns at once without sending anything. CheckInvalidSession clears it, so
	/// the next EnterStore loads the profile again and gets a new session ID.
	/// </summary>
	public static bool s_BasicInfoSended = false;

	/// <summary>
	/// Dialog callback for the code 23 message shown by CheckInvalidVersionAndCheck. If a stage
	/// client exists, it returns to the character view; otherwise it cancels the connection on the
	/// character UI. With neither singleton present, it does nothing.
	/// </summary>
	protected void OnInCheckResult(CLHSUIDialog.EModalResult result)
	{
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
		}
	}

	/// <summary>
	/// Callback for the code 22 dialog. It unwinds the same way as OnInCheckResult and then calls
	/// CGNGame.GoMarket, whichever screen was active.
	/// </summary>
	protected void OnInvalidVersionResult(CLHSUIDialog.EModalResult result)
	{
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
		}
		CGNGame.GoMarket();
	}

	/// <summary>
	/// Returns true only for result 21. In that case it clears s_BasicInfoSended and starts
	/// EnterStore as a separate coroutine on the master behaviour, without waiting for it, so a
	/// caller should stop handling its reply when this returns true. That EnterStore still returns
	/// early if no character UI exists at that moment.
	/// </summary>
	public bool CheckInvalidSession(int result)
	{
		if (result == 21)
		{
			CGNTeamManager_WebStore.s_BasicInfoSended = false;
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.EnterStore(), false));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Handles the two codes that stop normal use: 22 shows the err_invalid_version text with
	/// OnInvalidVersionResult, and 23 shows err_in_check with OnInCheckResult; both return true.
	/// Any other value returns false with no side effects. Callers test this before
	/// CheckInvalidSession and before their own codes, so these two dialogs take priority.
	/// </summary>
	public bool CheckInvalidVersionAndCheck(int result)
	{
		CLHSOutStringManager osman = CLHSOutStringManager.s_Singleton;
		if (result == 22)
		{
			this.ShowConnectionErrorMessage(osman.GetOutString("err_invalid_version"), new CLHSNGUIMessageBox.ResultFunc(this.OnInvalidVersionResult));
			return true;
		}
		if (result == 23)
		{
			this.ShowConnectionErrorMessage(osman.GetOutString("err_in_check"), new CLHSNGUIMessageBox.ResultFunc(this.OnInCheckResult));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies the ItemPrice array into CGNGame's price and event statics, then tells the character
	/// UI if it exists. Index 0 and 1 hold the gold costs of the one-time item and Hot7. Indices
	/// 2..4 and 5..7 hold the three EXP and rank boost emblem costs. Indices 8, 9, 10..12 and
	/// 13..15 hold the matching event flags, each true when above zero. The array therefore needs
	/// at least 16 entries, or the indexing throws.
	/// </summary>
	private void SetupCostData(Dictionary<string, object> data)
	{
		int[] buyingcosts = (int[])data["ItemPrice"];
		CGNGame.s_Cost_OnetimeItemGold = buyingcosts[0];
		CGNGame.s_Event_OnetimeItem = ((buyingcosts[8] <= 0) ? false : true);
		CGNGame.s_Cost_Hot7Gold = buyingcosts[1];
		CGNGame.s_Event_Hot7 = ((buyingcosts[9] <= 0) ? false : true);
		// Worked example for l = 2: the EXP boost cost comes from [4] and its event flag from
		// [12]; the rank boost cost comes from [7] and its flag from [15].
		for (int l = 0; l < 3; l++)
		{
			CGNGame.s_Cost_EXPBoostEmblem[l] = buyingcosts[2 + l];
			CGNGame.s_Event_EXPBoost[l] = ((buyingcosts[10 + l] <= 0) ? false : true);
			CGNGame.s_Cost_RankBoostEmblem[l] = buyingcosts[5 + l];
			CGNGame.s_Event_RankBoost[l] = ((buyingcosts[13 + l] <= 0) ? false : true);
		}
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.CostDataReceived();
		}
	}

	/// <summary>
	/// Loads tuning values that a reply may leave out. Each of the three blocks is applied only
	/// when its key is present, so a reply without them keeps the CGNGameSetting values already
	/// held. Both EnterStore and GetMessageList call this after SetupCostData.
	/// </summary>
	private void SetupGameData(Dictionary<string, object> data)
	{
		if (data.ContainsKey("GameFactors"))
		{
			// GameFactors is a four-element array read by position: item buff ints, meter values,
			// slow-motion ints, and buff multiplier/divisor ints. A missing element or a wrong
			// element type throws at the cast.
			object[] gamefactors = (object[])data["GameFactors"];
			int[] itembuffs = (int[])gamefactors[0];
			object[] meters = (object[])gamefactors[1];
			int[] slowtime = (int[])gamefactors[2];
			int[] itembuffmuldivs = (int[])gamefactors[3];

			CGNGameSetting.s_AddFreeItemDiv = itembuffs[0];
			CGNGameSetting.s_AddFreeItemAdd = itembuffs[1];
			CGNGameSetting.s_AddMaxItemDiv = itembuffs[2];
			CGNGameSetting.s_AddMaxItemAdd = itembuffs[3];

			CGNGameSetting.s_KickSpeedBase = Convert.ToDouble(meters[0].ToString());
			CGNGameSetting.s_KickSpeedPow = Convert.ToDouble(meters[1].ToString());
			CGNGameSetting.s_KickRadiusBase = Convert.ToDouble(meters[2].ToString());
			CGNGameSetting.s_KickRadiusPow = Convert.ToDouble(meters[3].ToString());
			CGNGameSetting.s_KeeperScaleBase = Convert.ToDouble(meters[4].ToString());
			CGNGameSetting.s_KeeperScalePow = Convert.ToDouble(meters[5].ToString());
			CGNGameSetting.s_KeeperRunSpeedBase = Convert.ToDouble(meters[6].ToString());
			CGNGameSetting.s_KeeperRunSpeedPow = Convert.ToDouble(meters[7].ToString());
			CGNGameSetting.s_KeeperJumpSpeedBase = Convert.ToDouble(meters[8].ToString());
			CGNGameSetting.s_KeeperJumpSpeedPow = Convert.ToDouble(meters[9].ToString());
			CGNGameSetting.s_KickSpeedPowerFactor = Convert.ToDouble(meters[10].ToString());

			CGNGameSetting.s_ComputingSlowHawkEyeMaxZ = slowtime[0];
			CGNGameSetting.s_ComputingSlowHawkEyeSpeed = slowtime[1];
			CGNGameSetting.s_ComputingSlowNormalMaxZ = slowtime[2];
			CGNGameSetting.s_ComputingSlowNormalDOffDiv = slowtime[3];
			CGNGameSetting.s_ComputingSlowNormalMinDPos = slowtime[4];
			CGNGameSetting.s_ComputingSlowNormalMaxDPos = slowtime[5];
			CGNGameSetting.s_ComputingSlowNormalSpeedAdd = slowtime[6];
			CGNGameSetting.s_ComputingSlowNormalMinSpeed = slowtime[7];

			// The buff values come in pairs per buff: the even index is stored as the multiplier
			// and the following odd index as the divisor, for kick booster, sharp kick and magic
			// hand in that order.
			CGNGameSetting.s_BuffKickBoosterMul = itembuffmuldivs[0];
			CGNGameSetting.s_BuffKickBoosterDiv = itembuffmuldivs[1];
			CGNGameSetting.s_BuffSharpKickMul = itembuffmuldivs[2];
			CGNGameSetting.s_BuffSharpKickDiv = itembuffmuldivs[3];
			CGNGameSetting.s_BuffMagicHandMul = itembuffmuldivs[4];
			CGNGameSetting.s_BuffMagicHandDiv = itembuffmuldivs[5];
		}

		// Four league settings, each an int array, are imported in order into leagues 0 to 3;
		// fewer than four elements throws.
		if (data.ContainsKey("LeagueSetting"))
		{
			object[] leaguesetting = (object[])data["LeagueSetting"];
			CGNGameSetting.s_League0Setting.ImportFromIntArray((int[])leaguesetting[0]);
			CGNGameSetting.s_League1Setting.ImportFromIntArray((int[])leaguesetting[1]);
			CGNGameSetting.s_League2Setting.ImportFromIntArray((int[])leaguesetting[2]);
			CGNGameSetting.s_League3Setting.ImportFromIntArray((int[])leaguesetting[3]);
		}

		// The update URL is replaced only when the reply carries one; otherwise the stored value
		// is kept.
		if (data.ContainsKey("UpdateURL"))
		{
			CGNGlobalSaveData.s_UpdateURL = (string)data["UpdateURL"];
		}
	}

	/// <summary>
	/// Loads the player's whole profile. It returns early when the profile is already loaded or
	/// when no character UI exists, and it identifies the user by CLHSCommonDatum.s_UID rather than
	/// by a session. On success it stores the user index and session ID used by CreateStoreParam,
	/// then fills the save data, achievements, server list, costs and game settings, and only then
	/// sets s_BasicInfoSended. Failures show a connection error message with OnDisconnectedResult
	/// as its callback, unless a version or maintenance dialog applies.
	/// </summary>
	public override IEnumerator EnterStore()
	{
		if (CGNTeamManager_WebStore.s_BasicInfoSended)
		{
			yield break;
		}
		if (CGNCharUI.s_Singleton.m_Value == null)
		{
			yield break;
		}
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		StringBuilder getParams = new StringBuilder();
		// This request is built by hand instead of through CreateStoreParam, because no session ID
		// exists yet; new=1 and billver are sent only here.
		getParams.AppendFormat("userID={0}", CLHSCommonDatum.s_UID);
		getParams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);
		getParams.AppendFormat("&new={0}", 1);
		getParams.AppendFormat("&billver={0}", CGNGame.c_AppBillingVersion);
		// The loading text is shown only while the request is pending, and it is cleared right
		// after the wait, whatever the outcome.
		CGNGame.s_CustomLoadingProgressMsg = CLHSOutStringManager.s_Singleton.GetOutString("inenterstore");
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		// Yielding the Coroutine that StartCoroutine returns suspends this method until the nested
		// request finishes. The wait sits outside the try block because C# does not allow yield
		// return inside a try that has a catch, so only the parsing below is guarded.
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BasicInfo, getParams.ToString()), false));
		CGNGame.s_CustomLoadingProgressMsg = string.Empty;
		// An empty or whitespace-only reply counts as a lost connection and shows the generic
		// connection error.
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			this.ShowConnectionErrorMessage(string.Empty, new CLHSNGUIMessageBox.ResultFunc(this.OnDisconnectedResult));
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				CLHSOutStringManager osman = CLHSOutStringManager.s_Singleton;
				// A reply without a result key is treated the same as no reply.
				if (!data.ContainsKey("result"))
				{
					this.ShowConnectionErrorMessage(string.Empty, new CLHSNGUIMessageBox.ResultFunc(this.OnDisconnectedResult));
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						// The version and maintenance codes end handling here, with their own
						// dialogs. Code 21 is not tested in this method, so a session code during
						// entry falls through to the unknown-error message.
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						// On this endpoint, result 1 is logged as a blocked account and shown with
						// err_blocked. Every other non-zero code is logged with its value and
						// shown with err_unknown.
						if (result == 1)
						{
							CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "You are blocked", new object[0]);
							this.ShowConnectionErrorMessage(osman.GetOutString("err_blocked"), new CLHSNGUIMessageBox.ResultFunc(this.OnDisconnectedResult));
						}
						else
						{
							CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "EnterStore Failed: {0}", new object[]
							{
								result
							});
							this.ShowConnectionErrorMessage(osman.GetOutString("err_unknown"), new CLHSNGUIMessageBox.ResultFunc(this.OnDisconnectedResult));
						}
					}
					else
					{
						// userData is read strictly by position, so the indices below must follow
						// the server's order. A shorter array, or an element of another type,
						// throws into the catch at the end, which shows the connection error and
						// leaves s_BasicInfoSended false.
						object[] userdata = (object[])data["userData"];
						int[] inven = (int[])data["Invens"];
						object[] achievement = (object[])data["Achieve"];
						object[] servers = (object[])data["server"];
						int[] skills = (int[])data["Skill"];
						// Entries 0 and 1 are dictionaries carrying a value key. Going through
						// ToString and Convert.ToInt64 accepts the value whether the reader
						// produced an int or a long.
						CLHSNetworkPlayerManagerBase.s_MyUserIndex = Convert.ToInt64(((Dictionary<string, object>)userdata[0])["value"].ToString());
						CGNGame.LoadUserData();
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							// The sliders and the stat view are set only if the character UI still
							// exists after the network wait.
							CGNCharUI.s_Singleton.m_Value.m_EffectVolumeSlider.m_Component.value = CGNSaveData.s_EffectVolume;
							CGNCharUI.s_Singleton.m_Value.m_MusicVolumeSlider.m_Component.value = CGNSaveData.s_MusicVolume;
							CGNCharUI.s_Singleton.m_Value.SetStatViewType(CGNSaveData.s_ShowStatViewWithBar);
						}
						// The session ID is stored here, and from this point CreateStoreParam
						// produces usable session parameters for the other coroutines.
						CLHSNetworkPlayerManagerBase.s_MySessionID = Convert.ToInt64(((Dictionary<string, object>)userdata[1])["value"].ToString());
						this.SessionIDReiceived();
						// ECPNManager gets the user index as decimal text.
						ECPNManager.s_UserID = CLHSNetworkPlayerManagerBase.s_MyUserIndex.ToString();
						// Entry 3 packs two ints: the sex enum value at [0] and the back number at
						// [1].
						savedata.m_Sex = (CGNSaveData.ESex)((int[])userdata[3])[0];
						savedata.m_BackNumber = ((int[])userdata[3])[1];
						savedata.m_LastGameTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[4].ToString());
						// Each encrypted text field falls back to an empty string if decryption
						// throws, so one unreadable field does not abort the whole profile load.
						try
						{
							savedata.m_NickName = m_AES.AESDecrypt256((string)userdata[5]);
						}
						catch
						{
							savedata.m_NickName = string.Empty;
						}
						savedata.m_NickFont = (string)userdata[6];
						savedata.m_PortraitCode = (int)userdata[7];
						try
						{
							savedata.m_PortraitURL = m_AES.AESDecrypt256((string)userdata[8]);
						}
						catch
						{
							savedata.m_PortraitURL = string.Empty;
						}
						savedata.m_Emblem = (int)userdata[10];
						savedata.m_Gold = (int)userdata[11];
						savedata.m_EXP = (int)userdata[12];
						savedata.m_Level = (int)userdata[15];
						savedata.m_PowerLevel = ((int[])userdata[16])[0];
						savedata.m_AgilityLevel = ((int[])userdata[16])[1];
						savedata.m_AddStatPoint = ((int[])userdata[16])[2];
						// The level kept is recomputed from EXP, which replaces the value read
						// from entry 15 a few lines above.
						savedata.m_Level = CGNSaveData.GetLevelFromEXP(savedata.m_EXP);
						// Entries 17 to 20 are four standing records, one per league, imported in
						// order.
						savedata.m_Standing0.ImportFromIntArray((int[])userdata[17]);
						savedata.m_Standing1.ImportFromIntArray((int[])userdata[18]);
						savedata.m_Standing2.ImportFromIntArray((int[])userdata[19]);
						savedata.m_Standing3.ImportFromIntArray((int[])userdata[20]);
						// Entry 21 holds five encoded part values, for slots 0 to 4, in the same
						// order that SendMyEquips sends as body, head, hair, gloves and shoes.
						// Each value is split back into an item id and a variation.
						int[] itemdata = (int[])userdata[21];
						for (int i = 0; i < 5; i++)
						{
							short itemid;
							short itemvar;
							CGNShopItem.DecodePartEquip(out itemid, out itemvar, itemdata[i]);
							savedata.m_aPartItemIndices[i] = (int)itemid;
							savedata.m_aPartItemVariations[i] = (int)itemvar;
						}
						// Only the first four one-time item counts are copied from entry 22; a
						// shorter array throws.
						int[] items = (int[])userdata[22];
						for (int j = 0; j < 4; j++)
						{
							savedata.m_aOneTimeItems[j] = items[j];
						}
						// A non-zero like flag marks the like as already sent on the UI, so the
						// like reward is not offered again.
						int likesent = (int)userdata[23];
						if (likesent != 0)
						{
							CGNCharUI.s_Singleton.m_Value.AlreadyLiked();
						}
						try
						{
							savedata.m_CustomRidiculeMessage = m_AES.AESDecrypt256((string)userdata[24]);
						}
						catch
						{
							savedata.m_CustomRidiculeMessage = string.Empty;
						}
						// Several entries are integer flags that become booleans by testing for a
						// value above zero.
						bool showpaymentbonus = ((int)userdata[25] > 0) ? true : false;
						int dailybonus = (int)userdata[26];
						bool blockmsg = ((int)userdata[29] > 0) ? true : false;
						int numinvite = (int)userdata[30];
						int numinviteconnect = (int)userdata[31];
						CGNCharUI.s_Singleton.m_Value.SetNumFriendInviteAndConnect(numinvite, numinviteconnect);
						savedata.m_GameCounter = (int)userdata[32];
						bool timebonus = ((int)userdata[33] > 0) ? true : false;
						string customnn = (string)userdata[34];
						savedata.m_EXPBoostCounter = (int)userdata[35];
						savedata.m_EXPBoostValue = (int)userdata[36];
						savedata.m_EXPBoostBuyTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[37].ToString());
						savedata.m_RankBoostCounter = (int)userdata[38];
						savedata.m_RankBoostValue = (int)userdata[39];
						savedata.m_RankBoostBuyTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[40].ToString());
						savedata.m_Fatigue = (int)userdata[41];
						CGNSaveData.s_StaticRidiculeMessageTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[42].ToString());
						savedata.m_NumCharges = (int)userdata[43];
						savedata.m_LastDailyBonusGoldChargeTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[44].ToString());
						savedata.m_SerialEnterCount = (int)userdata[45];
						savedata.m_LastEnterTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(userdata[46].ToString());
						CGNCharUI.s_Singleton.m_Value.m_ShowSerialLoginUI = ((int)userdata[47] > 0);
						// Daily bonus 1 or 2 picks a message key. The time bonus message is used
						// only when neither applies. Example: dailybonus 0 with entry 33 equal to
						// 3 leaves timebonus true and selects timebonus. Any other dailybonus
						// value with no time bonus leaves the field as it was.
						if (dailybonus == 1)
						{
							CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_ShowDailyBonusMessageWhenCharUIShow = "dailybonus";
						}
						else if (dailybonus == 2)
						{
							CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_ShowDailyBonusMessageWhenCharUIShow = "dailybonusandgold";
						}
						else if (timebonus)
						{
							CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_ShowDailyBonusMessageWhenCharUIShow = "timebonus";
						}
						CGNCharUI.s_Singleton.m_Value.m_BlockMessageCheck.m_Component.value = blockmsg;
						CGNCharUI.s_Singleton.m_Value.m_ShowPaymentBonusUI = showpaymentbonus;
						savedata.m_FixedPaySubscribed = ((int)userdata[48] > 0);
						CGNCharUI.s_Singleton.m_Value.m_SubscribedEmblems = (int)userdata[49];
						// The custom nickname is applied only when both the encrypted text and its
						// decryption are non-empty. Decryption errors are swallowed, and
						// m_SocialNickname keeps its previous value.
						if (!string.IsNullOrEmpty(customnn))
						{
							try
							{
								string decoded = m_AES.AESDecrypt256(customnn);
								if (!string.IsNullOrEmpty(decoded))
								{
									CGNCharUI.s_Singleton.m_Value.m_SocialNickname = decoded;
								}
							}
							catch
							{
							}
						}
						// The owned-item list is rebuilt from scratch, with each id encoded using
						// duration -1; a null Invens leaves it empty.
						savedata.m_MyItems.Clear();
						if (inven != null)
						{
							for (int k = 0; k < inven.Length; k++)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)inven[k], -1));
							}
						}
						CLHSAchievementManager aman = CGNGame.s_Singleton.m_Value.m_AchievementManager;
						// One five-int buffer is reused for every achievement, and only the first
						// five values of each server array are copied. Names the manager does not
						// know are skipped without error.
						int[] intarr = new int[5];
						for (int l = 0; l < achievement.Length; l++)
						{
							object[] achdata = (object[])achievement[l];
							CLHSAchievementBase ach = aman.GetAchievement((string)achdata[0]);
							if (ach != null)
							{
								int[] dataarr = (int[])achdata[1];
								for (int m = 0; m < 5; m++)
								{
									intarr[m] = dataarr[m];
								}
								ach.ImportFromIntArray(intarr, 0);
								ach.ApplyChanges();
							}
						}
						// The server address list is replaced with the received entries, kept in
						// their received order.
						this.m_ServerIPs.Clear();
						for (int i = 0; i < servers.Length; i++)
						{
							this.m_ServerIPs.Add((string)servers[i]);
						}
						savedata.m_SkillSystem.ImportFromIntArray(skills);
						this.SetupCostData(data);
						this.SetupGameData(data);
						// The serial-login gold table is filled up to the length of
						// CGNGame.s_SerialEnterGolds, so the server array must be at least that
						// long. If the key is missing, the table is left unchanged.
						if (data.ContainsKey("SerialEnterSetting"))
						{
							int[] setting = (int[])data["SerialEnterSetting"];
							int v = 0;
							while (v < CGNGame.s_SerialEnterGolds.Length)
							{
								CGNGame.s_SerialEnterGolds[v] = setting[v];
								v++;
							}
						}
						// BasicBill is read without a key check, so a reply missing it throws
						// before the loaded flag is set. The flag is set only after every step
						// above has succeeded, and the UI refresh follows it.
						CGNCharUI.s_OnlyRegularBilling = ((int)data["BasicBill"] != 0);
						CGNTeamManager_WebStore.s_BasicInfoSended = true;
						CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_CHARVIEW);
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in EnterStore: {0}", new object[]
				{
					excep.ToString()
				});
				this.ShowConnectionErrorMessage(string.Empty, new CLHSNGUIMessageBox.ResultFunc(this.OnDisconnectedResult));
			}
		}
	}

	/// <summary>
	/// Common prefix for every request except EnterStore and ChangeID: session ID, user index and
	/// client version, which are meaningful only after EnterStore has succeeded. Callers append
	/// further values, each starting with an ampersand. Example: session 77 and user 1001 give
	/// sessionID=77&amp;userID=1001&amp;ver= followed by c_MinClientVersion.
	/// </summary>
	private StringBuilder CreateStoreParam()
	{
		StringBuilder getParams = new StringBuilder();
		getParams.AppendFormat("sessionID={0}", CLHSNetworkPlayerManagerBase.s_MySessionID);
		getParams.AppendFormat("&userID={0}", CLHSNetworkPlayerManagerBase.s_MyUserIndex);
		getParams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);
		return getParams;
	}

	/// <summary>
	/// Ids below 30000 go to the equipment endpoint with a duration type. Ids from 30000 up go to
	/// the one-time item endpoint with a count, and the three other item slots are sent as zero. On
	/// success both paths report through ProcessBuyResult with the new balances. Empty or keyless
	/// replies end silently.
	/// </summary>
	public override IEnumerator BuyItem(short itemid, int num, CGNShopBuyable.EDuration duration)
	{
		StringBuilder getParams = this.CreateStoreParam();
		// Example: item 1205 posts itemList=1205 with its durType to buyitem2.php, while item
		// 30001 with num 5 posts itemID1=30001&itemNum1=5 to buyonetimeitem.php.
		if (itemid < 30000)
		{
			getParams.AppendFormat("&itemList={0}", itemid);
			getParams.AppendFormat("&durType={0}", (int)duration);
			getParams.AppendFormat("&discount=0", new object[0]);
			CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
			yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuyItem, getParams.ToString()), false));
			string resultGet = postresult.m_ResultStr.Trim();
			if (string.IsNullOrEmpty(resultGet))
			{
				yield break;
			}
			try
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					yield break;
				}
				int result = (int)data["result"];
				if (result == 0)
				{
					// Emblems and gold are replaced by the server's totals instead of being
					// lowered locally, so the local balance cannot drift from the server's.
					savedata.m_Emblem = (int)data["emblem"];
					savedata.m_Gold = (int)data["gold"];
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyResult((CGNPacket.EReturnCode)result, itemid, num, duration, (int)savedata.m_Emblem, (int)savedata.m_Gold);
					}
				}
				else
				{
					if (this.CheckInvalidVersionAndCheck(result))
					{
						yield break;
					}
					if (this.CheckInvalidSession(result))
					{
						yield break;
					}
					// Code 6 opens the no-gold dialog and code 24 the no-emblem dialog. Any other
					// failure goes to ProcessBuyResult with the code cast to CGNPacket.EReturnCode
					// and the unchanged balances.
					if (result == 6)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
						}
					}
					else if (result == 24 && CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ShowNoEmblemDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterPurchase);
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyResult((CGNPacket.EReturnCode)result, itemid, num, duration, (int)savedata.m_Emblem, (int)savedata.m_Gold);
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuyItem: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		else
		{
			getParams.AppendFormat("&itemID1={0}", itemid);
			getParams.AppendFormat("&itemNum1={0}", num);
			getParams.AppendFormat("&itemID2={0}", 0);
			getParams.AppendFormat("&itemNum2={0}", 0);
			getParams.AppendFormat("&itemID3={0}", 0);
			getParams.AppendFormat("&itemNum3={0}", 0);
			getParams.AppendFormat("&itemID4={0}", 0);
			getParams.AppendFormat("&itemNum4={0}", 0);
			getParams.AppendFormat("&discount=0", new object[0]);
			CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
			yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuyOneTimeItem, getParams.ToString()), false));
			string resultGet = postresult.m_ResultStr.Trim();
			if (string.IsNullOrEmpty(resultGet))
			{
				yield break;
			}
			try
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					yield break;
				}
				int result = (int)data["result"];
				if (result == 0)
				{
					// Only the gold total is refreshed on this path; the one-time item counts are
					// not changed here.
					savedata.m_Gold = (int)data["gold"];
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyResult((CGNPacket.EReturnCode)result, itemid, num, duration, (int)savedata.m_Emblem, (int)savedata.m_Gold);
					}
				}
				else
				{
					if (this.CheckInvalidVersionAndCheck(result))
					{
						yield break;
					}
					if (this.CheckInvalidSession(result))
					{
						yield break;
					}
					// On the one-time item path, only code 6 gets a UI response; the other failure
					// codes end silently.
					if (result == 6)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
						}
					}
				}
			}
			catch (Exception excep2)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuyItem: {0}", new object[]
				{
					excep2.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Packs one part slot's item id and variation, each cast to short, into a single int with
	/// CGNShopItem.EncodePartEquip. It is the counterpart of the decoding that EnterStore applies
	/// to userData entry 21.
	/// </summary>
	private int GetEncodedEquip(CGNSaveData savedata, int index)
	{
		return CGNShopItem.EncodePartEquip((short)savedata.m_aPartItemIndices[index], (short)savedata.m_aPartItemVariations[index]);
	}

	/// <summary>
	/// Failure path of SendMyEquips. When quitting, it does nothing. Otherwise it copies the game's
	/// accepted parts back into the edited save data, equips them again on the UI and returns to
	/// the main title, which discards the unsent changes.
	/// </summary>
	private void GoSendMyEquipsFailedAndMainTitle(CGNSaveData savedata, bool quiting)
	{
		if (quiting)
		{
			return;
		}
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			savedata.CopyPartsDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
			CGNCharUI.s_Singleton.m_Value.EquipCurrentParts();
			CGNCharUI.s_Singleton.m_Value.m_Owner.GoMainTitle(true);
		}
	}

	/// <summary>
	/// Posts the five part slots of the given save data. Only on result 0 are they copied into the
	/// game's own save data, so that copy holds only parts the server has accepted. With quiting
	/// set, no UI work is done on any path.
	/// </summary>
	public override IEnumerator SendMyEquips(CGNSaveData savedata, bool quiting)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&bodyItem={0}", this.GetEncodedEquip(savedata, 0));
		getParams.AppendFormat("&headItem={0}", this.GetEncodedEquip(savedata, 1));
		getParams.AppendFormat("&hairItem={0}", this.GetEncodedEquip(savedata, 2));
		getParams.AppendFormat("&glovesItem={0}", this.GetEncodedEquip(savedata, 3));
		// The slot keys are positional: index 0 is sent as body through index 4 as shoes, matching
		// the five-slot loop in EnterStore.
		getParams.AppendFormat("&shoseItem={0}", this.GetEncodedEquip(savedata, 4));
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ChangeMyEquip, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			this.GoSendMyEquipsFailedAndMainTitle(savedata, quiting);
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					this.GoSendMyEquipsFailedAndMainTitle(savedata, quiting);
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						// The edited parts reach the game's save data only here. With quiting set,
						// the coroutine stops right after this copy.
						CGNGame.s_Singleton.m_Value.m_SaveData.CopyPartsDataFrom(savedata);
						if (quiting)
						{
							yield break;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_SENDMYEQUIPS);
						}
					}
					else
					{
						this.GoSendMyEquipsFailedAndMainTitle(savedata, quiting);
					}
				}
			}
			catch (Exception excep)
			{
				this.GoSendMyEquipsFailedAndMainTitle(savedata, quiting);
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendMyEquips: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// On success it stores the power and agility levels from the reply. Every outcome except an
	/// empty reply, a missing key, or a version, maintenance or session code ends in
	/// MySaveDataChanged with MODE_APPLYUPGRADE, so the UI refreshes even after a rejected upgrade.
	/// </summary>
	public override IEnumerator ApplyUpgrade(int power, int agility)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&power={0}", power);
		getParams.AppendFormat("&agility={0}", agility);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ApplyUpgrade, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				// Code 10 has its own branch, but like the other failure codes it only refreshes
				// the UI, leaving the levels as they were.
				if (result == 10)
				{
					CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_APPLYUPGRADE);
					}
				}
				else if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_APPLYUPGRADE);
				}
			}
			else
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				savedata.m_PowerLevel = (int)data["powerLevel"];
				savedata.m_AgilityLevel = (int)data["agilityLevel"];
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_APPLYUPGRADE);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ApplyUpgrade: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Sends sex as its enum int together with the back number. Failures other than the shared
	/// version, maintenance and session codes produce no response.
	/// </summary>
	public override IEnumerator ApplyInitSetting(CGNSaveData.ESex sex, int backnumber)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&sex={0}", (int)sex);
		getParams.AppendFormat("&backNum={0}", backnumber);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_InitSetting, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
			}
			else
			{
				// The success path stores the argument values that were sent, not values from the
				// reply.
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				savedata.m_Sex = sex;
				savedata.m_BackNumber = backnumber;
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_INITSETTING);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ApplyInitSetting: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// On success, the server's gold, power level and agility level replace the local ones. Code 6
	/// opens the no-gold dialog, and other failures end silently.
	/// </summary>
	public override IEnumerator ResetUpgrade()
	{
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ResetUpgrade, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 6)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
					}
				}
			}
			else
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				savedata.m_Gold = (int)data["gold"];
				savedata.m_PowerLevel = (int)data["powerLevel"];
				savedata.m_AgilityLevel = (int)data["agilityLevel"];
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_RESETUPGRADE);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ResetUpgrade: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// On success, gold and back number are taken from the reply. On code 6, ShowChangeBacknumberUI
	/// is passed to the no-gold dialog as its callback.
	/// </summary>
	public override IEnumerator ChangeBackNumber(int backnumber)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&backNum={0}", backnumber);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ChangeBackNumber, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 6)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(new CGNCharUI.ShowUIFuncType(CGNCharUI.s_Singleton.m_Value.ShowChangeBacknumberUI));
					}
				}
			}
			else
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				savedata.m_Gold = (int)data["gold"];
				savedata.m_BackNumber = (int)data["backNumber"];
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_CHANGEBACKNUMBER);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ChangeBackNumber: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Posts the reset request and does not read the reply, so no local state changes here.
	/// </summary>
	public override IEnumerator ResetSex()
	{
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ResetSex, getParams.ToString()), false));
		yield break;
	}

	public override void SessionIDReiceived()
	{
	}

	public override bool ProcessStoreResponse(OperationResponse operationResponse)
	{
		return true;
	}

	/// <summary>
	/// Walks the manager's achievements in order and posts one request for each one that
	/// CheckChanged marks as changed, waiting for each reply before the next. Success calls
	/// ApplyChanges on that achievement. A plain failure is logged and the walk continues. A
	/// missing result key, or a version, maintenance or session code, stops the walk, and an empty
	/// reply ends the coroutine. The result object and the five-int buffer are reused for every
	/// request.
	/// </summary>
	public override IEnumerator SendChangedAchievements()
	{
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		CLHSAchievementManager aman = CGNGame.s_Singleton.m_Value.m_AchievementManager;
		int[] achdata = new int[5];
		int i = 0;
		while (i < aman.m_Achievements.Count)
		{
			CLHSAchievementBase ach = aman.m_Achievements[i];
			ach.CheckChanged();
			if (ach.m_Changed)
			{
				ach.ExportToIntArray(achdata, 0);
				StringBuilder getParams = this.CreateStoreParam();
				getParams.Append("&ver=1");
				getParams.AppendFormat("&name={0}", ach.m_Name);
				// Example: exported values 3,0,1,0,0 are sent as data=3,0,1,0,0 next to the
				// achievement's name.
				getParams.AppendFormat("&data={0},{1},{2},{3},{4}", new object[]
				{
					achdata[0],
					achdata[1],
					achdata[2],
					achdata[3],
					achdata[4]
				});
				yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_UpdateAchievement, getParams.ToString()), false));
				string resultGet = postresult.m_ResultStr.Trim();
				if (string.IsNullOrEmpty(resultGet))
				{
					yield break;
				}
				try
				{
					JsonReader reader = new JsonReader(resultGet);
					Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
					if (!data.ContainsKey("result"))
					{
						CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Achievement {0} send failed.", new object[]
						{
							ach.m_Name
						});
						// A missing result key stops the walk, so later changed achievements are
						// not sent in this call.
						break;
					}
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							break;
						}
						if (this.CheckInvalidSession(result))
						{
							break;
						}
						CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Achievement {0} send failed.", new object[]
						{
							ach.m_Name
						});
					}
					else
					{
						// ApplyChanges runs only after the server has accepted this achievement's
						// data.
						ach.ApplyChanges();
					}
				}
				catch (Exception excep)
				{
					// An exception affects only the current achievement; after logging, the loop
					// continues with the next index.
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendChangedAchievements: {0}", new object[]
					{
						excep.ToString()
					});
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Achievements send failed.", new object[0]);
				}
			}
			i++;
		}
		yield break;
	}

	/// <summary>
	/// The nickname and portrait URL are encrypted with m_AES and then URL-escaped, so characters
	/// such as &amp; or = in the result cannot split the parameter string. On success, the server's
	/// emblem and gold totals and the portrait values sent are stored; the nickname and font are
	/// not written to the save data here.
	/// </summary>
	public override IEnumerator SendMyProfile(string nick, string nickfont, int portraitcode, string portraiturl)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&nick={0}", WWW.EscapeURL(m_AES.AESEncrypt256(nick)));
		getParams.AppendFormat("&font={0}", nickfont);
		getParams.AppendFormat("&port={0}", portraitcode);
		getParams.AppendFormat("&prurl={0}", WWW.EscapeURL(m_AES.AESEncrypt256(portraiturl)));
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_UpdateMyProfile, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.UpdateMyProfileFailed();
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.UpdateMyProfileFailed();
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						// A session code still starts a new EnterStore here, but its result is not
						// tested, so UpdateMyProfileFailed runs afterward as well.
						this.CheckInvalidSession(result);
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.UpdateMyProfileFailed();
						}
					}
					else
					{
						CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
						// Emblem and gold come from the short keys EB and GD. The portrait code
						// and URL are the arguments that were just sent.
						savedata.m_Emblem = (int)data["EB"];
						savedata.m_Gold = (int)data["GD"];
						savedata.m_PortraitCode = portraitcode;
						savedata.m_PortraitURL = portraiturl;
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_UPDATEMYPROFILE);
						}
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendMyProfile: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.UpdateMyProfileFailed();
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Applies the reward reply shared by achievements, coupons and global mail. AGP adds gold at
	/// [0] and emblems at [1]. AIT lists item indices, each added when positive and not yet owned.
	/// AOT adds to the one-time item counts by slot, so it must not be longer than m_aOneTimeItems.
	/// The UI is then refreshed with the given mode and shown the reward.
	/// </summary>
	private void ProcessCommonRewardPacket(Dictionary<string, object> data, CGNTeamManagerBase.EMode mode)
	{
		int[] goldemblem = (int[])data["AGP"];
		int[] itemprizes = (int[])data["AIT"];
		int[] onetimeitemprizes = (int[])data["AOT"];
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		// Worked example: gold 500 and emblems 10 with AGP [200, 3] become 700 and 13.
		savedata.m_Gold = (int)savedata.m_Gold + goldemblem[0];
		savedata.m_Emblem = (int)savedata.m_Emblem + goldemblem[1];
		for (int i = 0; i < itemprizes.Length; i++)
		{
			int itemidx = itemprizes[i];
			if (itemidx > 0)
			{
				// Zero or negative entries and items already owned are skipped, so a duplicate
				// prize does not add a second copy.
				if (!savedata.IsItemOwned(itemidx))
				{
					savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)itemidx, -1));
				}
			}
		}
		// Example: counts 2,0,5,1 with AOT 1,1,0,0 become 3,1,5,1.
		for (int j = 0; j < onetimeitemprizes.Length; j++)
		{
			savedata.m_aOneTimeItems[j] = (int)savedata.m_aOneTimeItems[j] + onetimeitemprizes[j];
		}
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(mode);
			CGNCharUI.s_Singleton.m_Value.ShowReward(goldemblem[0], goldemblem[1], itemprizes, onetimeitemprizes);
		}
	}

	/// <summary>
	/// postbonus is sent as 0 or 1. On success, the local achievement's remaining award count is
	/// set to zero, and then the shared reward packet is applied. Failures other than the shared
	/// codes end silently.
	/// </summary>
	public override IEnumerator AwardAchievement(string achname, bool postbonus)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&name={0}", achname);
		getParams.AppendFormat("&postbonus={0}", (!postbonus) ? 0 : 1);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_AwardAchievement, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
			}
			else
			{
				// If the achievement is not found locally, the reward is applied anyway.
				CGNAchievementBase ach = (CGNAchievementBase)CGNGame.s_Singleton.m_Value.m_AchievementManager.GetAchievement(achname);
				if (ach != null)
				{
					ach.m_CurrentData.m_RemainedAwardCount = 0;
				}
				this.ProcessCommonRewardPacket(data, CGNTeamManagerBase.EMode.MODE_AWARDACHIEVEMENT);
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in AwardAchievement: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Does not use a session: it builds its own parameters that identify the account by oldid and
	/// ask for newid. Empty replies, missing keys, exceptions and other codes report ChangeIDFailed
	/// with both ids.
	/// </summary>
	public override IEnumerator ChangeID(string oldid, string newid)
	{
		StringBuilder getParams = new StringBuilder();
		getParams.AppendFormat("userID={0}", oldid);
		getParams.AppendFormat("&ver={0}", CGNPacket.c_MinClientVersion);
		getParams.AppendFormat("&newID={0}", newid);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ChangeID, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ChangeIDFailed(oldid, newid);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ChangeIDFailed(oldid, newid);
					}
				}
				else
				{
					int result = (int)data["result"];
					// Result 1 reaches ChangeIDSuccess exactly like 0.
					if (result == 0 || result == 1)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ChangeIDSuccess(oldid, newid);
						}
					}
					else
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						if (this.CheckInvalidSession(result))
						{
							yield break;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ChangeIDFailed(oldid, newid);
						}
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ChangeID: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ChangeIDFailed(oldid, newid);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Sends the billing signature and purchase data, both URL-escaped, for server approval. Result
	/// 0 replaces emblems, gold and skills and confirms with true. Result 1 is logged as already
	/// purchased and confirms with false. Result -100 fails with true. Other codes, empty replies,
	/// missing keys and exceptions fail with false. The shared version and session checks are not
	/// applied here.
	/// </summary>
	public override IEnumerator ProcessPurchase(CLHSBillingBase.CBillingInfo billinfo)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&signature={0}", WWW.EscapeURL(billinfo.m_Signature));
		getParams.AppendFormat("&respondata={0}", WWW.EscapeURL(billinfo.m_PurchaseData));
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_Purchase, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.PurchaseConfirmFailed(billinfo, false);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.PurchaseConfirmFailed(billinfo, false);
					}
				}
				else
				{
					int result = (int)data["result"];
					// Success takes the emblem total under Emblem, gold under GD and the skill
					// array under skills, replacing the local values.
					if (result == 0)
					{
						CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
						savedata.m_Emblem = (int)data["Emblem"];
						savedata.m_Gold = (int)data["GD"];
						savedata.m_SkillSystem.ImportFromIntArray((int[])data["skills"]);
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_PURCHASE);
							CGNCharUI.s_Singleton.m_Value.PurchaseConfirmed(billinfo, true);
						}
					}
					else if (result == 1)
					{
						CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Purchasing {0} is already purchased.", new object[]
						{
							billinfo.m_ItemCode
						});
						CGNCharUI.s_Singleton.m_Value.PurchaseConfirmed(billinfo, false);
					}
					else if (result == -100)
					{
						CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Purchasing {0} is invalid: {1}.", new object[]
						{
							billinfo.m_ItemCode,
							result
						});
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.PurchaseConfirmFailed(billinfo, true);
						}
					}
					else
					{
						CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Purchasing {0} is failed: {1}.", new object[]
						{
							billinfo.m_ItemCode,
							result
						});
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.PurchaseConfirmFailed(billinfo, false);
						}
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Exception is evoked in purchasing {0}: {1}", new object[]
				{
					billinfo.m_ItemCode,
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.PurchaseConfirmFailed(billinfo, false);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Only asks whether a coupon is usable; nothing is applied locally. An empty reply, a missing
	/// key and an exception each report code 6 to ProcessCouponFailed, while server failures pass
	/// the server's own code.
	/// </summary>
	public override IEnumerator CheckCoupon(string couponid)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&coupon={0}", couponid);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_CheckCoupon, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.CheckCouponSuccess(couponid);
						}
					}
					else
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						if (this.CheckInvalidSession(result))
						{
							yield break;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, result);
						}
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckCoupon: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Redeems the coupon with postbonus sent as 0 or 1. Success goes through
	/// ProcessCommonRewardPacket with MODE_PROCESS_COUPON, and failure reporting matches
	/// CheckCoupon, including code 6 for local failures.
	/// </summary>
	public override IEnumerator ProcessCoupon(string couponid, bool postbonus)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&coupon={0}", couponid);
		getParams.AppendFormat("&postbonus={0}", (!postbonus) ? 0 : 1);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ProcessCoupon, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						this.ProcessCommonRewardPacket(data, CGNTeamManagerBase.EMode.MODE_PROCESS_COUPON);
					}
					else
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						if (this.CheckInvalidSession(result))
						{
							yield break;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, result);
						}
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ProcessCoupon: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessCouponFailed(couponid, 6);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns at once when social features are off. friendID is what the server receives, and
	/// rawFriendID is used only in the UI callbacks. Result 1 reports the date from Time, -2
	/// reports an existing invite, and 0 stores the gold and invite counters before reporting
	/// success.
	/// </summary>
	public override IEnumerator InviteFriend(string rawFriendID, string friendID, string nick, string nickfont)
	{
		if (!CGNRankingManager.s_IsSocialEnabled)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&nick={0}", WWW.EscapeURL(m_AES.AESEncrypt256(nick)));
		getParams.AppendFormat("&font={0}", nickfont);
		getParams.AppendFormat("&inviteID={0}", friendID);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_InviteFriend, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.InviteFailed(rawFriendID);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.InviteFailed(rawFriendID);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						if (this.CheckInvalidSession(result))
						{
							yield break;
						}
						if (result == 1)
						{
							// Time arrives as a Unix timestamp; taking ToString first lets the
							// conversion accept it whether it was read as an int or a long.
							DateTime date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["Time"].ToString());
							if (CGNCharUI.s_Singleton.m_Value != null)
							{
								CGNCharUI.s_Singleton.m_Value.InviteRejectedBecauseDate(rawFriendID, date);
							}
						}
						else if (result == -2)
						{
							if (CGNCharUI.s_Singleton.m_Value != null)
							{
								CGNCharUI.s_Singleton.m_Value.InviteRejectedBecauseAlreadyExists(rawFriendID);
							}
						}
						else if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.InviteFailed(rawFriendID);
						}
					}
					else
					{
						// GD replaces the gold total. IVC and IVJ are passed as the invite count
						// and the connect count.
						int gold = (int)data["GD"];
						CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold = gold;
						int numinvite = (int)data["IVC"];
						int numinviteconnect = (int)data["IVJ"];
						CGNCharUI.s_Singleton.m_Value.SetNumFriendInviteAndConnect(numinvite, numinviteconnect);
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.InviteSuccess(rawFriendID);
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_INVITE);
						}
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.InviteFailed(rawFriendID);
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in InviteFriend: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns at once when social features are off, and sends the ranking player's m_ID. Success
	/// stores the gold total from GD. Result 1 reports the date from Time against the player's
	/// m_Index, and other failures end silently.
	/// </summary>
	public override IEnumerator SendGift(CGNRankingPlayer player)
	{
		if (!CGNRankingManager.s_IsSocialEnabled)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&giftUserID={0}", player.m_ID);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_SendGift, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 1)
				{
					// The rejection is reported by m_Index, not m_ID, which was the value sent to
					// the server.
					DateTime date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["Time"].ToString());
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.GiftRejectedBecauseDate(player.m_Index, date);
					}
				}
			}
			else
			{
				int gold = (int)data["GD"];
				CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold = gold;
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_GIFT);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendGift: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Result 1 marks the like as already sent. Result 0 stores the new gold total, reports the
	/// like and refreshes the UI. Other codes end silently.
	/// </summary>
	public override IEnumerator SendLike()
	{
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_LikeConfirmed, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 1)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.AlreadyLiked();
					}
					yield break;
				}
				yield break;
			}
			else
			{
				int gold = (int)data["GD"];
				CGNGame.s_Singleton.m_Value.m_SaveData.m_Gold = gold;
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessLikeSent();
					CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_LIKE);
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendLike: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Refreshes notices, global mails, personal mails, balances, fatigue, timestamps, servers,
	/// costs and game settings in one request. The parsing here runs without a try block around it.
	/// </summary>
	public override IEnumerator GetMessageList()
	{
		StringBuilder getParams = this.CreateStoreParam();
		// The language code is KOR only for Korean and ENG for every other language. The os value
		// is ios only on the iPhone player and android on all other platforms.
		string langcode = (CLHSCommonDatum.s_CurrentLanguage != SystemLanguage.Korean) ? "ENG" : "KOR";
		getParams.AppendFormat("&lang={0}", langcode);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			getParams.AppendFormat("&os=ios", new object[0]);
		}
		else
		{
			getParams.AppendFormat("&os=android", new object[0]);
		}
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_GetMsgList, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		JsonReader reader = new JsonReader(resultGet);
		Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
		if (!data.ContainsKey("result"))
		{
			yield break;
		}
		int result = (int)data["result"];
		if (result != 0)
		{
			if (this.CheckInvalidVersionAndCheck(result))
			{
				yield break;
			}
			if (this.CheckInvalidSession(result))
			{
				yield break;
			}
			yield break;
		}
		object[] notices = (object[])data["notice"];
		object[] globalmemolist = (object[])data["gloablmemo"];
		object[] memolist = (object[])data["memolist"];
		bool timebonus = ((int)data["bntBonus"] > 0) ? true : false;
		object[] servers = (object[])data["server"];
		// The time bonus message is set only when no other bonus message is waiting, so it never
		// replaces dailybonus or dailybonusandgold.
		if (timebonus && string.IsNullOrEmpty(CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_ShowDailyBonusMessageWhenCharUIShow))
		{
			CGNGame.s_Singleton.m_Value.m_CharViewFramework.m_ShowDailyBonusMessageWhenCharUIShow = "timebonus";
		}
		// Nothing below, including the save data and the server list, is updated when the
		// character UI is gone after the wait.
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.m_Notices.Clear();
			for (int i = 0; i < notices.Length; i++)
			{
				CGNCharUI.CNotice notice = new CGNCharUI.CNotice();
				object[] noticeone = (object[])notices[i];
				notice.m_NoticeID = (int)noticeone[0];
				notice.m_NoticeMessage = (string)noticeone[1];
				CGNCharUI.s_Singleton.m_Value.m_Notices.Add(notice);
			}
			CGNCharUI.s_Singleton.m_Value.NoticesIsRetrieved();
			for (int j = 0; j < globalmemolist.Length; j++)
			{
				Dictionary<string, object> memo = (Dictionary<string, object>)globalmemolist[j];
				int mid = (int)memo["MID"];
				// Global mails whose MID is already rewarded locally are skipped. New ones get
				// sender index 0 and their id widened to long.
				if (!CLHSMail.IsRewarded(mid))
				{
					CLHSMail mail = new CLHSMail();
					mail.m_SenderUserIndex = 0L;
					mail.m_MailID = (long)mid;
					mail.m_Date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(memo["CT"].ToString());
					// TYPE is split on commas: the first part becomes the message key and the rest
					// become parameters. Example: "A,B,C" gives m_Message "A" and parameters ["B",
					// "C"], while a value without commas leaves m_Parameters null.
					string msg = (string)memo["TYPE"];
					string[] strs = msg.Split(new char[]
					{
						','
					});
					mail.m_Message = strs[0];
					if (strs.Length > 1)
					{
						mail.m_Parameters = new string[strs.Length - 1];
						for (int k = 0; k < mail.m_Parameters.Length; k++)
						{
							mail.m_Parameters[k] = strs[k + 1];
						}
					}
					else
					{
						mail.m_Parameters = null;
					}
					mail.m_Image1.m_URL = (string)memo["URL1"];
					mail.m_Image2.m_URL = (string)memo["URL2"];
					// EXMSG is optional; without it, m_CustomMessage keeps the default of a new
					// mail.
					if (memo.ContainsKey("EXMSG"))
					{
						mail.m_CustomMessage = (string)memo["EXMSG"];
					}
					mail.CheckURLAndSpriteAtlas();
					CLHSMail.AddMail(mail);
				}
			}
			CGNCharUI.s_Singleton.m_Value.GlobalMailListRetrieved();
			for (int l = 0; l < memolist.Length; l++)
			{
				// Personal mails are positional arrays: id, time, sender index, encrypted sender
				// nickname, font, type string and two image URLs. Unlike global mails, they are
				// added without a rewarded check.
				object[] memo = (object[])memolist[l];
				CLHSMail mail = new CLHSMail();
				mail.m_MailID = Convert.ToInt64(memo[0].ToString());
				mail.m_Date = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(memo[1].ToString());
				mail.m_SenderUserIndex = Convert.ToInt64(memo[2].ToString());
				mail.m_SenderNickname = m_AES.AESDecrypt256((string)memo[3]);
				mail.m_SenderNickFont = (string)memo[4];
				string msg = (string)memo[5];
				string[] strs = msg.Split(new char[]
				{
					','
				});
				mail.m_Message = strs[0];
				if (strs.Length > 1)
				{
					mail.m_Parameters = new string[strs.Length - 1];
					for (int m = 0; m < mail.m_Parameters.Length; m++)
					{
						mail.m_Parameters[m] = strs[m + 1];
					}
				}
				else
				{
					mail.m_Parameters = null;
				}
				mail.m_Image1.m_URL = (string)memo[6];
				mail.m_Image2.m_URL = (string)memo[7];
				// The custom message is read only when a ninth element exists.
				if (memo.Length >= 9)
				{
					mail.m_CustomMessage = (string)memo[8];
				}
				mail.CheckURLAndSpriteAtlas();
				CLHSMail.AddMail(mail);
			}
			CGNCharUI.s_Singleton.m_Value.MailListRetrieved();
			// Balances, fatigue and the last game time are replaced from the same reply, and the
			// ridicule time from RT, before the server list and settings are refreshed.
			CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
			savedata.m_Emblem = (int)data["emblems"];
			savedata.m_Gold = (int)data["gold"];
			savedata.m_Fatigue = (int)data["FTG"];
			savedata.m_LastGameTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["LT"].ToString());
			CGNSaveData.s_StaticRidiculeMessageTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["RT"].ToString());
			this.m_ServerIPs.Clear();
			for (int k = 0; k < servers.Length; k++)
			{
				this.m_ServerIPs.Add((string)servers[k]);
			}
			this.SetupCostData(data);
			this.SetupGameData(data);
			CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_MSGLIST);
		}
		yield break;
	}

	/// <summary>
	/// Result 0 reports the mail as checked, 1 reports it as already confirmed, and other failures
	/// report that confirming failed.
	/// </summary>
	public override IEnumerator CheckGlobalMail(int mid)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&memoID={0}", mid);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_CheckGlobalMsg, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 1)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);
					}
				}
				else if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmFailed(mid);
				}
			}
			else if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.GlobalMailChecked(mid);
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckGlobalMail: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Claims a global mail with postbonus sent as 0 or 1. Success marks it confirmed on the UI and
	/// then applies the reward packet. Result 1 only marks it confirmed, without a reward.
	/// </summary>
	public override IEnumerator SendGlobalMailConfirm(int mid, bool postbonus)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&memoID={0}", mid);
		getParams.AppendFormat("&postbonus={0}", (!postbonus) ? 0 : 1);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_ConfirmGlobalMsg, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
				if (result == 1)
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);
					}
				}
				else if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmFailed(mid);
				}
			}
			else
			{
				// The confirmation is reported first, and the reward packet is applied afterward
				// even when the UI is gone.
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.GlobalMailConfirmed(mid);
				}
				this.ProcessCommonRewardPacket(data, CGNTeamManagerBase.EMode.MODE_CONFIRMGLOBALMAIL);
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendGlobalMailConfirm: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Callback for the friend-play failure dialog, with the same unwinding as OnInCheckResult.
	/// </summary>
	private void OnFriendPlayFailedResult(CLHSUIDialog.EModalResult result)
	{
		if (CGNStageClient.s_Singleton.m_Value != null)
		{
			CGNStageClient.s_Singleton.m_Value.m_Owner.ReturnToCharView(true);
		}
		else if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.ConnectionCanceled();
		}
	}

	/// <summary>
	/// Registers a friend game by master address and game name for the given friend ID. Every
	/// failure shows the friendplayfailed dialog with OnFriendPlayFailedResult, including version
	/// and session codes. Success does nothing further.
	/// </summary>
	public override IEnumerator FriendMatchCreate(string masterip, string gamename, string friendid)
	{
		// The failure text is looked up before the wait, so every failure path below shares it.
		string frieldplayfailed = CLHSOutStringManager.s_Singleton.GetOutString("friendplayfailed");
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&masterIP={0}", masterip);
		getParams.AppendFormat("&inviteKey={0}", gamename);
		getParams.AppendFormat("&inviteID={0}", friendid);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_FriendMatchCreate, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			this.ShowConnectionErrorMessage(frieldplayfailed, new CLHSNGUIMessageBox.ResultFunc(this.OnFriendPlayFailedResult));
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					this.ShowConnectionErrorMessage(frieldplayfailed, new CLHSNGUIMessageBox.ResultFunc(this.OnFriendPlayFailedResult));
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						this.ShowConnectionErrorMessage(frieldplayfailed, new CLHSNGUIMessageBox.ResultFunc(this.OnFriendPlayFailedResult));
					}
				}
			}
			catch (Exception excep)
			{
				this.ShowConnectionErrorMessage(frieldplayfailed, new CLHSNGUIMessageBox.ResultFunc(this.OnFriendPlayFailedResult));
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in FriendMatchCreate: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Removes the registered friend game. The reply is checked only for the version, maintenance
	/// and session codes.
	/// </summary>
	public override IEnumerator FriendMatchDelete()
	{
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_FriendMatchDelete, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in FriendMatchDelete: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Looks up a friend game. The main title framework is captured before the wait and used on
	/// every outcome. Success calls GoFriendMatch, and every outcome other than a version,
	/// maintenance or session code calls NoFriendMatch with showmsg.
	/// </summary>
	public override IEnumerator FriendMatchFind(bool showmsg)
	{
		CGNMainTitleFramework mainframework = CGNGame.s_Singleton.m_Value.m_MainTitleFramework;
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_FriendMatchFind, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			mainframework.NoFriendMatch(showmsg);
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					mainframework.NoFriendMatch(showmsg);
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							yield break;
						}
						if (this.CheckInvalidSession(result))
						{
							yield break;
						}
						// -2 ends in NoFriendMatch exactly like every other remaining code.
						if (result == -2)
						{
							mainframework.NoFriendMatch(showmsg);
						}
						else
						{
							mainframework.NoFriendMatch(showmsg);
						}
					}
					else
					{
						// masterIP and inviteKey are the same two values that FriendMatchCreate
						// posts under those keys.
						mainframework.GoFriendMatch((string)data["masterIP"], (string)data["inviteKey"]);
					}
				}
			}
			catch (Exception excep)
			{
				mainframework.NoFriendMatch(showmsg);
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in FriendMatchFind: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Draws num lottery entries. Every failure, including version, maintenance and session codes
	/// after their own handling, calls SkillLotteryFailed. Code 2 instead reports that the lottery
	/// is not present, and code 6 also opens the no-gold dialog with ShowSkillLotteryUI.
	/// </summary>
	public override IEnumerator ProcessSkillLottery(int num)
	{
		// The UI is captured once, and later calls use this reference even if the singleton
		// changes during the wait; no request is sent without it.
		CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
		if (charui == null)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&lotteryCount={0}", num);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_Lottery, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			charui.SkillLotteryFailed();
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					charui.SkillLotteryFailed();
				}
				else
				{
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							charui.SkillLotteryFailed();
						}
						else if (this.CheckInvalidSession(result))
						{
							charui.SkillLotteryFailed();
						}
						else if (result == 2)
						{
							charui.SkillLotteryNotPresent();
						}
						else if (result == 6)
						{
							charui.SkillLotteryFailed();
							charui.ShowNoGoldDlg(new CGNCharUI.ShowUIFuncType(CGNCharUI.s_Singleton.m_Value.ShowSkillLotteryUI));
						}
						else
						{
							charui.SkillLotteryFailed();
						}
					}
					else
					{
						int getgold = (int)data["getgold"];
						// If getskill is missing or not an int array, getskills stays null and the
						// draw is still processed. remain is optional in the same way.
						int[] getskills = null;
						try
						{
							getskills = (int[])data["getskill"];
						}
						catch
						{
						}
						int[] getitems = (int[])data["getitems"];
						int[] remains = null;
						if (data.ContainsKey("remain"))
						{
							remains = (int[])data["remain"];
						}
						int[] ratios = (int[])data["ratio"];
						CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
						savedata.m_Gold = (int)data["GD"];
						savedata.m_SkillSystem.ImportFromIntArray((int[])data["Skill"]);
						int[] items = (int[])data["IT"];
						// The one-time counts for the first c_NumOneTimeItemTypes slots are
						// replaced from IT, after gold and skills are set from GD and Skill.
						for (int i = 0; i < CGNShopItem.c_NumOneTimeItemTypes; i++)
						{
							savedata.m_aOneTimeItems[i] = items[i];
						}
						charui.SkillLotteryProcessed(num, getgold, getskills, getitems, remains, ratios);
						charui.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_PROCESSLOTTERY);
					}
				}
			}
			catch (Exception excep)
			{
				charui.SkillLotteryFailed();
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in ProcessSkillLottery: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Fetches the init, remain and ratio arrays for the lottery UI. Every failure, including
	/// exceptions and non-zero results, ends silently.
	/// </summary>
	public override IEnumerator GetSkillLotteryInfo()
	{
		CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
		if (charui == null)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_GetLotteryInfo, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				yield break;
			}
			int[] inits = (int[])data["init"];
			int[] remains = (int[])data["remain"];
			int[] ratios = (int[])data["ratio"];
			charui.SkillLotteryInfoReceived(inits, remains, ratios);
		}
		catch
		{
		}
		yield break;
	}

	/// <summary>
	/// Asks whether the given player blocks messages, sending the player's m_ID. An isblock value
	/// above zero means blocked. Every failure path calls CheckMessageBlockFailed with the same
	/// player and callback, after any version, maintenance or session handling.
	/// </summary>
	public override IEnumerator CheckMessageBlock(CGNRankingPlayer player, CGNCharUI.OnCheckMessageBlock onresult)
	{
		CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
		if (charui == null)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&friendID={0}", player.m_ID);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_IsMessageBlocked, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			charui.CheckMessageBlockFailed(player, onresult);
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					charui.CheckMessageBlockFailed(player, onresult);
				}
				else
				{
					CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							charui.CheckMessageBlockFailed(player, onresult);
						}
						else if (this.CheckInvalidSession(result))
						{
							charui.CheckMessageBlockFailed(player, onresult);
						}
						else
						{
							charui.CheckMessageBlockFailed(player, onresult);
						}
					}
					else
					{
						bool block = ((int)data["isblock"] > 0) ? true : false;
						charui.CheckMessageBlockSuccess(player, onresult, block);
					}
				}
			}
			catch (Exception excep)
			{
				charui.CheckMessageBlockFailed(player, onresult);
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in CheckMessageBlock: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Sets the player's own message block flag, sent as 0 or 1. The UI gets the requested value
	/// back on success and on failure.
	/// </summary>
	public override IEnumerator BlockMessage(bool block)
	{
		CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
		if (charui == null)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&block={0}", (!block) ? 0 : 1);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BlockMessage, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			charui.BlockMessageFailed(block);
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					charui.BlockMessageFailed(block);
				}
				else
				{
					CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							charui.BlockMessageFailed(block);
						}
						else if (this.CheckInvalidSession(result))
						{
							charui.BlockMessageFailed(block);
						}
						else
						{
							charui.BlockMessageFailed(block);
						}
					}
					else
					{
						charui.BlockMessageSuccess(block);
					}
				}
			}
			catch (Exception excep)
			{
				charui.BlockMessageFailed(block);
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BlockMessage: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Converts emblems to gold on the server. On success, the reply's EB and GD totals are stored
	/// before the UI is told. Every failure path calls GoldExchangeFailed.
	/// </summary>
	public override IEnumerator GoldExchange(int emblems)
	{
		CGNCharUI charui = CGNCharUI.s_Singleton.m_Value;
		if (charui == null)
		{
			yield break;
		}
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&emblems={0}", emblems);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_GoldExchange, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			charui.GoldExchangeFailed(emblems);
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					charui.GoldExchangeFailed(emblems);
				}
				else
				{
					CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
					int result = (int)data["result"];
					if (result != 0)
					{
						if (this.CheckInvalidVersionAndCheck(result))
						{
							charui.GoldExchangeFailed(emblems);
						}
						else if (this.CheckInvalidSession(result))
						{
							charui.GoldExchangeFailed(emblems);
						}
						else if (result == 24)
						{
							charui.GoldExchangeFailed(emblems);
							// On code 24, this flag is set before the no-emblem dialog opens.
							charui.m_ShowGoldExchangeUIAfterBilling = true;
							charui.ShowNoEmblemDlg(charui.m_ShowingUIAfterPurchase);
						}
						else
						{
							charui.GoldExchangeFailed(emblems);
						}
					}
					else
					{
						savedata.m_Emblem = (int)data["EB"];
						savedata.m_Gold = (int)data["GD"];
						charui.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_GOLDEXCHANGE);
						charui.GoldExchangeSuccess(emblems);
					}
				}
			}
			catch (Exception excep)
			{
				charui.GoldExchangeFailed(emblems);
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in GoldExchange: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	public override IEnumerator GoldCharge(int emblems)
	{
		yield break;
	}

	/// <summary>
	/// Buys num of each of the four one-time items 30000 to 30003 with discount=1, through the
	/// one-time item endpoint. On success, the new gold is stored and num is added locally to each
	/// count up to c_NumOneTimeItemTypes. Code 6 reopens through ShowPotionDiscountUI in the
	/// no-gold dialog.
	/// </summary>
	public override IEnumerator BuyDiscountedPotions(int num)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&itemID1={0}", 30000);
		getParams.AppendFormat("&itemNum1={0}", num);
		getParams.AppendFormat("&itemID2={0}", 30001);
		getParams.AppendFormat("&itemNum2={0}", num);
		getParams.AppendFormat("&itemID3={0}", 30002);
		getParams.AppendFormat("&itemNum3={0}", num);
		getParams.AppendFormat("&itemID4={0}", 30003);
		getParams.AppendFormat("&itemNum4={0}", num);
		getParams.AppendFormat("&discount=1", new object[0]);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuyOneTimeItem, getParams.ToString()), false));
		// The discount buttons are re-enabled right after the wait, before the reply is inspected.
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.EnableDiscountBuyButtons();
		}
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, true);
			}
		}
		else
		{
			try
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, true);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						savedata.m_Gold = (int)data["gold"];
						// Example: counts 2,0,5,1 with num 3 become 5,3,8,4.
						for (int i = 0; i < CGNShopItem.c_NumOneTimeItemTypes; i++)
						{
							savedata.m_aOneTimeItems[i] = (int)savedata.m_aOneTimeItems[i] + num;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUYITEM);
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsSuccess(num);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, false);
						}
					}
					else if (this.CheckInvalidSession(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, false);
						}
					}
					else if (result == 6)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(new CGNCharUI.ShowUIFuncType(CGNCharUI.s_Singleton.m_Value.ShowPotionDiscountUI));
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, true);
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuyDiscountedPotions: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedPotionsFail(num, true);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Buys up to three items as one comma list with durType 4 and discount=1. On success, and also
	/// on result 4, each non-zero item is added locally. Codes 6 and 24 open the gold and emblem
	/// dialogs with ShowEquipDiscountUI.
	/// </summary>
	public override IEnumerator BuyDiscountedEquip(int item1, int item2, int item3)
	{
		StringBuilder getParams = this.CreateStoreParam();
		// Example: items 12, 0, 7 give itemList=12,0,7; the zero is sent to the server but not
		// added locally.
		getParams.AppendFormat("&itemList={0},{1},{2}", item1, item2, item3);
		getParams.AppendFormat("&durType={0}", 4);
		getParams.AppendFormat("&discount=1", new object[0]);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuyItem, getParams.ToString()), false));
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.EnableDiscountBuyButtons();
		}
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, true);
			}
		}
		else
		{
			try
			{
				CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, true);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						savedata.m_Emblem = (int)data["emblem"];
						savedata.m_Gold = (int)data["gold"];
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							// Items added locally get the day count that GetDurationDays returns
							// for DUR_INFINITE.
							short dur = CGNShopBuyable.GetDurationDays(CGNShopBuyable.EDuration.DUR_INFINITE);
							if (item1 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item1, dur));
							}
							if (item2 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item2, dur));
							}
							if (item3 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item3, dur));
							}
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUYITEM);
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipSuccess(item1, item2, item3);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, false);
						}
					}
					else if (this.CheckInvalidSession(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, false);
						}
					}
					else if (result == 6)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(new CGNCharUI.ShowUIFuncType(CGNCharUI.s_Singleton.m_Value.ShowEquipDiscountUI));
						}
					}
					else if (result == 24)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoEmblemDlg(new CGNCharUI.ShowUIFuncType(CGNCharUI.s_Singleton.m_Value.ShowEquipDiscountUI));
						}
					}
					else if (result == 4)
					{
						// Result 4 updates the local item list the same way as success, but emblem
						// and gold are not read from the reply.
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							short dur = CGNShopBuyable.GetDurationDays(CGNShopBuyable.EDuration.DUR_INFINITE);
							if (item1 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item1, dur));
							}
							if (item2 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item2, dur));
							}
							if (item3 != 0)
							{
								savedata.m_MyItems.Add(CGNSaveData.EncodeMyItem((ushort)item3, dur));
							}
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUYITEM);
							CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipSuccess(item1, item2, item3);
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, true);
					}
				}
			}
			catch (Exception excep)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuyDiscountedEquip: {0}", new object[]
				{
					excep.ToString()
				});
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessBuyDiscountedEquipFail(item1, item2, item3, true);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Reports that the payment bonus was cancelled. The reply is checked only for the version,
	/// maintenance and session codes.
	/// </summary>
	public override IEnumerator PaymentBonusCanceled()
	{
		StringBuilder getParams = this.CreateStoreParam();
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_PaymentBonusCancel, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			yield break;
		}
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			if (!data.ContainsKey("result"))
			{
				yield break;
			}
			int result = (int)data["result"];
			if (result != 0)
			{
				if (this.CheckInvalidVersionAndCheck(result))
				{
					yield break;
				}
				if (this.CheckInvalidSession(result))
				{
					yield break;
				}
			}
		}
		catch (Exception excep)
		{
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in PaymentBonusCanceled: {0}", new object[]
			{
				excep.ToString()
			});
		}
		yield break;
	}

	/// <summary>
	/// Sends a custom taunt message, encrypted and then escaped. Success stores it locally only
	/// while the UI exists. On result 1, the reply's RT time and decrypted Ridicule text replace
	/// the local copies in both the game save data and the UI's current save data before failure is
	/// reported.
	/// </summary>
	public override IEnumerator SetRidiculeMessage(string msg)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&ridicule={0}", WWW.EscapeURL(m_AES.AESEncrypt256(msg)));
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_SetRidiculeMessage, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNGame.s_Singleton.m_Value.m_SaveData.m_CustomRidiculeMessage = msg;
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_SETRIDICULEMSG);
							CGNCharUI.s_Singleton.m_Value.SetRidiculeSuccess();
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
						}
					}
					else if (this.CheckInvalidSession(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
						}
					}
					else if (result == 1)
					{
						// A decryption error on this path is caught below and reported as a
						// failure.
						CGNSaveData.s_StaticRidiculeMessageTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["RT"].ToString());
						CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
						savedata.m_CustomRidiculeMessage = m_AES.AESDecrypt256((string)data["Ridicule"]);
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.m_CurrentSaveData.m_CustomRidiculeMessage = savedata.m_CustomRidiculeMessage;
							CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
							CGNCharUI.s_Singleton.m_Value.CheckStaticRidiculeMessageTime();
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.SetRidiculeFailed();
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SetRidiculeMessage: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Sends the title, email and message URL-escaped, together with the saved nickname, encrypted,
	/// and its font. Version, maintenance and session codes end without a failure callback.
	/// </summary>
	public override IEnumerator SendInquiry(string title, string email, string msg)
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&nn={0}", WWW.EscapeURL(m_AES.AESEncrypt256(savedata.m_NickName)));
		getParams.AppendFormat("&nnfont={0}", savedata.m_NickFont);
		getParams.AppendFormat("&title={0}", WWW.EscapeURL(title));
		getParams.AppendFormat("&email={0}", WWW.EscapeURL(email));
		getParams.AppendFormat("&inquiry={0}", WWW.EscapeURL(msg));
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_SendInquiry, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.SendInquiryFailed();
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SendInquiryFailed();
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.SendInquirySuccess();
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						yield break;
					}
					else if (this.CheckInvalidSession(result))
					{
						yield break;
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SendInquiryFailed();
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.SendInquiryFailed();
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendInquiry: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Success writes the nickname and font into the save data and the UI's social nickname. On
	/// result 1, the reply's RT time and decrypted NN replace the local nickname before failure is
	/// reported.
	/// </summary>
	public override IEnumerator SetCustomNickname(string nickname, string nickfont)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&customnn={0}", WWW.EscapeURL(m_AES.AESEncrypt256(nickname)));
		getParams.AppendFormat("&font={0}", nickfont);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_SetCustomNickname, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
							// A single assignment sets both the save data nickname and the UI's
							// social nickname to the value sent.
							CGNCharUI.s_Singleton.m_Value.m_SocialNickname = (savedata.m_NickName = nickname);
							savedata.m_NickFont = nickfont;
							CGNCharUI.s_Singleton.m_Value.SetCustomNicknameSuccess();
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_SETCUSTOM_NICKNAME);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
						}
					}
					else if (this.CheckInvalidSession(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
						}
					}
					else if (result == 1)
					{
						// The RT time is applied first, so CheckStaticRidiculeMessageTime below
						// sees the server's value.
						CGNSaveData.s_StaticRidiculeMessageTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["RT"].ToString());
						CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
						CGNCharUI.s_Singleton.m_Value.m_SocialNickname = (savedata.m_NickName = m_AES.AESDecrypt256((string)data["NN"]));
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.m_CurrentSaveData.m_NickName = savedata.m_NickName;
							CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
							CGNCharUI.s_Singleton.m_Value.CheckStaticRidiculeMessageTime();
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.SetCustomNicknameFailed();
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SetCustomNickname: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Copies the counter, value and buy time for both the EXP boost and the rank boost from XBC,
	/// XBCV, XBCT and RBC, RBCV, RBCT, converting the times from Unix timestamps. It is called on
	/// success and on -10.
	/// </summary>
	private void SetupSpecialBoostResult(Dictionary<string, object> data)
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		savedata.m_EXPBoostCounter = (int)data["XBC"];
		savedata.m_EXPBoostValue = (int)data["XBCV"];
		savedata.m_EXPBoostBuyTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["XBCT"].ToString());
		savedata.m_RankBoostCounter = (int)data["RBC"];
		savedata.m_RankBoostValue = (int)data["RBCV"];
		savedata.m_RankBoostBuyTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["RBCT"].ToString());
	}

	/// <summary>
	/// Success stores the emblem total from EB and the boost state. -10 applies the server's boost
	/// state and then reports expiry. Code 24 opens the no-emblem dialog.
	/// </summary>
	public override IEnumerator BuySpecialBoost(CGNShopService.EService service, int index)
	{
		StringBuilder getParams = this.CreateStoreParam();
		// specialID is the service enum's value plus one. Example: a service with underlying value
		// 1 is sent as 2.
		getParams.AppendFormat("&specialID={0}", (int)(service + 1));
		getParams.AppendFormat("&bindex={0}", index);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuySpecialBoost, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
							savedata.m_Emblem = (int)data["EB"];
							this.SetupSpecialBoostResult(data);
							CGNCharUI.s_Singleton.m_Value.BuySpecialBoostSuccess();
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUY_SPECIALBOOST);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
						}
					}
					else if (this.CheckInvalidSession(result))
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
						}
					}
					else if (result == 24)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoEmblemDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterPurchase);
						}
					}
					else if (result == -10)
					{
						// The boost state from the reply is applied even though the purchase
						// failed.
						this.SetupSpecialBoostResult(data);
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailedDueToExpire();
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.BuySpecialBoostFailed();
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuySpecialBoost: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Sends num. Success replaces gold, fatigue and the last game time from GD, FTG and LT. Code 6
	/// opens the no-gold dialog, and version, maintenance and session codes end without
	/// BuyHot7Failed.
	/// </summary>
	public override IEnumerator BuyHot7(int num)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&num={0}", num);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_BuyHot7, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.BuyHot7Failed(num);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.BuyHot7Failed(num);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
							// These values are written only while the UI exists.
							savedata.m_Gold = (int)data["GD"];
							savedata.m_Fatigue = (int)data["FTG"];
							savedata.m_LastGameTime = CLHSUtilFuncs.GetDateTimeFromUnixTimestamp(data["LT"].ToString());
							CGNCharUI.s_Singleton.m_Value.BuyHot7Success(num);
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUY_HOT7);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						yield break;
					}
					else if (this.CheckInvalidSession(result))
					{
						yield break;
					}
					else if (result == 6)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.ShowNoGoldDlg(CGNCharUI.s_Singleton.m_Value.m_ShowingUIAfterGoldExchange);
						}
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.BuyHot7Failed(num);
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.BuyHot7Failed(num);
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in BuyHot7: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Sends the code. Success stores the emblem total from EB and reports success. Server codes 26
	/// and 27 are passed to ProcessVCFailed as 3 and 2. Empty replies, missing keys, exceptions and
	/// other codes pass -1.
	/// </summary>
	public IEnumerator RegisterSaudiVerifiCode(string code)
	{
		StringBuilder getParams = this.CreateStoreParam();
		getParams.AppendFormat("&code={0}", code);
		CLHSNetwork.CWWWPostResult postresult = new CLHSNetwork.CWWWPostResult();
		yield return CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(this.WWWPost(postresult, CGNTeamManager_WebStore.s_URL_RegisterSaudiVC, getParams.ToString()), false));
		string resultGet = postresult.m_ResultStr.Trim();
		if (string.IsNullOrEmpty(resultGet))
		{
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, -1);
			}
		}
		else
		{
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				if (!data.ContainsKey("result"))
				{
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, -1);
					}
				}
				else
				{
					int result = (int)data["result"];
					if (result == 0)
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							int eb = (int)data["EB"];
							CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
							savedata.m_Emblem = eb;
							CGNCharUI.s_Singleton.m_Value.ProcessVCSuccess(code);
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_REGISTER_VIP);
						}
					}
					else if (this.CheckInvalidVersionAndCheck(result))
					{
						yield break;
					}
					else if (this.CheckInvalidSession(result))
					{
						yield break;
					}
					else if (CGNCharUI.s_Singleton.m_Value != null)
					{
						// The mapped failure codes are reported only while the UI exists.
						if (result == 26)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, 3);
						}
						else if (result == 27)
						{
							CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, 2);
						}
						else
						{
							CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, -1);
						}
					}
				}
			}
			catch (Exception excep)
			{
				if (CGNCharUI.s_Singleton.m_Value != null)
				{
					CGNCharUI.s_Singleton.m_Value.ProcessVCFailed(code, -1);
				}
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in RegisterSaudiVerifiCode: {0}", new object[]
				{
					excep.ToString()
				});
			}
		}
		yield break;
	}
}
