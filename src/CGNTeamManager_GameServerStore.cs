/*
 * Sends character-store requests to a game server and applies the replies to the shared save data.
 * The requests are buying an item, saving equipment, applying or resetting upgrades, initial sex
 * and back number, changing the back number, and resetting sex. A request coroutine stores its
 * arguments in fields and calls ConnectToServer with a mode. SessionIDReiceived later reads
 * m_CurrentMode, packs those fields into that request's parameter dictionary and sends the packet.
 * ProcessStoreResponse matches the reply by operation code, closes the connecting box, copies
 * returned values into CGNGame's save data on success and notifies CGNCharUI when it exists.
 * Fields must be set before ConnectToServer, because the packet is built from them only once the
 * session ID arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class CGNTeamManager_GameServerStore : CGNTeamManagerBase
{
	/// <summary>
	/// One reusable dictionary per request kind, keyed by parameter code cast to byte. Each send
	/// overwrites the same keys, so values from an earlier call never leak into a later one of the
	/// same kind.
	/// </summary>
	private Dictionary<byte, object> m_BuyItemPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, object> m_MyEquipsPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, object> m_ApplyUpgradePacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, object> m_InitSettingPacketParameters = new Dictionary<byte, object>();
	private Dictionary<byte, object> m_ChangeBackNumberPacketParameters = new Dictionary<byte, object>();
	
	///////////////////////////////////////////////////////////////////////////

	public short m_BuyItemID;
	/// <summary>
	/// Together with m_BuyItemID, these hold the last BuyItem arguments until the session is ready.
	/// A second BuyItem before that point overwrites them, so only the latest purchase is packed.
	/// </summary>
	public int m_NumItemBuy;
	public CGNShopBuyable.EDuration m_BuyDuration;
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator EnterStore()
	{
		// Only opens the connection; SessionIDReiceived has no branch for MODE_CHARVIEW, so no
		// store packet is sent on entering.
		ConnectToServer(EMode.MODE_CHARVIEW);
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator BuyItem(short itemid, int num, CGNShopBuyable.EDuration duration)
	{
		// The arguments are stashed rather than sent, because the packet can be built only after
		// the session ID arrives; these assignments must precede ConnectToServer.
		m_BuyItemID = itemid;
		m_NumItemBuy = num;
		m_BuyDuration = duration;
		ConnectToServer(EMode.MODE_BUYITEM);
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////

	public CGNSaveData m_EquipSaveData;
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator SendMyEquips(CGNSaveData savedata, bool quiting)
	{
		// Only the reference is kept; the part indices and variations are read from it later, when
		// SessionIDReiceived builds the packet.
		m_EquipSaveData = savedata;
		ConnectToServer(EMode.MODE_SENDMYEQUIPS);
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////

	public int m_PowerLevel;
	public int m_AgilityLevel;
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ApplyUpgrade(int power, int agility)
	{
		// These are the requested levels; the levels actually stored come back in the reply and
		// replace the save data there.
		m_PowerLevel = power;
		m_AgilityLevel = agility;
		ConnectToServer(EMode.MODE_APPLYUPGRADE);
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////

	public CGNSaveData.ESex m_Sex;
	public int m_BackNumber;
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ApplyInitSetting(CGNSaveData.ESex sex, int backnumber)
	{
		// m_BackNumber is shared with ChangeBackNumber, so whichever request was issued last
		// decides the value sent.
		m_Sex = sex;
		m_BackNumber = backnumber;
		ConnectToServer(EMode.MODE_INITSETTING);
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ResetUpgrade()
	{
		ConnectToServer(EMode.MODE_RESETUPGRADE);
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ChangeBackNumber(int backnumber)
	{
		// Reuses m_BackNumber from ApplyInitSetting; only the ET0 slot is sent for this request.
		m_BackNumber = backnumber;
		ConnectToServer(EMode.MODE_CHANGEBACKNUMBER);
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ResetSex()
	{
		ConnectToServer(EMode.MODE_RESETSEX);
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////
	
	public override void SessionIDReiceived()
	{
		// Runs once the base class has a session ID; m_CurrentMode picks which stashed request is
		// packed and sent, and an unmatched mode sends nothing.
		if (m_CurrentMode == EMode.MODE_BUYITEM)
		{
			// Item ID is widened from short to int and the duration enum is sent as its int value,
			// filling slots ET0 to ET2.
			m_BuyItemPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)] = (int)m_BuyItemID;
			m_BuyItemPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)] = m_NumItemBuy;
			m_BuyItemPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET2)] = (int)m_BuyDuration;
			// The buy branch shows no waiting dialog before sending, unlike the equipment, upgrade
			// and setting branches.
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.BUYITEM,
				m_BuyItemPacketParameters);
		}
		else if (m_CurrentMode == EMode.MODE_SENDMYEQUIPS)
		{
			CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
			// Part i goes to parameter code ET0 + i, so the parts occupy consecutive slots; for
			// example part 2 is written under ET0 + 2. Each slot holds EncodePartEquip of that
			// part's index and variation, both narrowed to short.
			for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
			{
				m_MyEquipsPacketParameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0 + i)]
					= CGNShopItem.EncodePartEquip(
							(short)(m_EquipSaveData.m_aPartItemIndices[i]),
							(short)(m_EquipSaveData.m_aPartItemVariations[i]));
			}
			// The character UI may be absent; the dialog is shown only when it exists, but the
			// packet is sent either way.
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ShowWaitingSendMyEquipsDlg();
			}
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.SENDMYEQUIPS,
				m_MyEquipsPacketParameters);
		}
		else if (m_CurrentMode == EMode.MODE_APPLYUPGRADE)
		{
			CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
			m_ApplyUpgradePacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)] = (int)m_PowerLevel;
			m_ApplyUpgradePacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)] = (int)m_AgilityLevel;
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ShowWaitingApplyUpgradeDlg();
			}
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.APPLYUPGRADE,
				m_ApplyUpgradePacketParameters);
		}
		else if (m_CurrentMode == EMode.MODE_INITSETTING)
		{
			CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
			// The sex enum travels as its int value in ET0, the back number in ET1.
			m_InitSettingPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)] = (int)m_Sex;
			m_InitSettingPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)] = m_BackNumber;
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ShowInitSettingDlg();
			}
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.INITSETTING,
				m_InitSettingPacketParameters);
		}
		else if (m_CurrentMode == EMode.MODE_RESETUPGRADE)
		{
			// ResetUpgrade shows the same dialog as the init setting request and sends the
			// inherited m_EmptyParameters, since the server needs no values.
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ShowInitSettingDlg();
			}
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.RESETUPGRADE,
				m_EmptyParameters);
		}
		else if (m_CurrentMode == EMode.MODE_CHANGEBACKNUMBER)
		{
			m_ChangeBackNumberPacketParameters[(byte)(CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)] = m_BackNumber;
			if (CGNCharUI.s_Singleton.m_Value != null)
			{
				CGNCharUI.s_Singleton.m_Value.ShowInitSettingDlg();
			}
			// Sends only the stored back number in ET0; the reply carries the new gold and back
			// number.
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.CHANGEBACKNUMBER,
				m_ChangeBackNumberPacketParameters);
		}
		else if (m_CurrentMode == EMode.MODE_RESETSEX)
		{
			// Reset sex sends no values and shows no dialog before sending.
			TALDELOR.CLHSNetworkPlayerManagerBase.SendPacket(null,
				(byte)CGNRuleManager.EPacketID.RESETSEX,
				m_EmptyParameters);
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override bool ProcessStoreResponse(OperationResponse operationResponse)
	{
		// Cases match the packet IDs sent above. Any other operation code falls through the switch
		// untouched, and the method still returns true.
		switch (operationResponse.OperationCode)
		{
			case (byte)CGNRuleManager.EPacketID.BUYITEM:
				{
					DestroyConnectingMessageBox();
					// Every reply value is unboxed as int first, then cast to the narrower or enum
					// type; unboxing a value that is not a boxed int throws InvalidCastException.
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					short _itemid = (short)((int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)]);
					// ET1 is narrowed to short before widening back, so a count above 32767 wraps;
					// for example 70000 becomes 70000 − 65536 = 4464.
					int _numitembuy = (int)((short)((int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)]));
					CGNShopBuyable.EDuration _buyduration = (CGNShopBuyable.EDuration)((int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET2)]);
					int _balance = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET3)];
					int _gold = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET4)];
					
					// The buy result, including the return code, balance and gold, goes to the UI
					// unchanged whatever the code is. This case writes nothing to the save data
					// itself.
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.ProcessBuyResult(_retcode,
							_itemid,
							_numitembuy,
							_buyduration,
							_balance,
							_gold);
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.SENDMYEQUIPS:
				{
					DestroyConnectingMessageBox();
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					// On success each part's packed int is decoded back into index and variation
					// in the shared save data. On failure the UI owner returns to the main title.
					// The UI message box is destroyed in both cases.
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
						for (int i = 0; i < (int)CGNSaveData.EPart.EPART_COUNT; ++i)
						{
							short _index, _variation;
							// Uses the same ET0 + i slot layout as the send loop, so part i's
							// reply value is read from ET0 + i.
							CGNShopItem.DecodePartEquip(out _index,
								out _variation,
								(int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0 + i)]);
							data.m_aPartItemIndices[i] = _index;
							data.m_aPartItemVariations[i] = _variation;
						}
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							// MySaveDataChanged receives the current mode so the UI can tell which
							// request changed the data.
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
						}
					}
					else
					{
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.m_Owner.GoMainTitle(true);
						}
					}
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.APPLYUPGRADE:
				{
					DestroyConnectingMessageBox();
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
						// Levels are taken from the server reply, not from m_PowerLevel and
						// m_AgilityLevel, so the save data reflects what the server stored.
						data.m_PowerLevel = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)];
						data.m_AgilityLevel = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)];
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
						}
					}
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.INITSETTING:
				{
					DestroyConnectingMessageBox();
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
						// Sex arrives as an int in ET0 and is cast back to the enum; the back
						// number comes from ET1.
						data.m_Sex = (CGNSaveData.ESex)((int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)]);
						data.m_BackNumber = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)];
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
						}
					}
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.RESETUPGRADE:
				{
					DestroyConnectingMessageBox();
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
						// Reply layout for a reset: ET0 is gold, ET2 power level, ET3 agility
						// level; ET1 is not read.
						data.m_Gold = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)];
						data.m_PowerLevel = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET2)];
						data.m_AgilityLevel = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET3)];
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
						}
					}
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.CHANGEBACKNUMBER:
				{
					DestroyConnectingMessageBox();
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNSaveData data = CGNGame.s_Singleton.m_Value.m_SaveData;
						// Reply layout for a back-number change: ET0 is the gold after the change,
						// ET1 the stored back number.
						data.m_Gold = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET0)];
						data.m_BackNumber = (int)operationResponse.Parameters[(byte)((int)CLHSPacket.EParameterCode.COMMON_EXTRATITLE__ET1)];
						if (CGNCharUI.s_Singleton.m_Value != null)
						{
							CGNCharUI.s_Singleton.m_Value.MySaveDataChanged(m_CurrentMode);
						}
					}
					if (CGNCharUI.s_Singleton.m_Value != null)
					{
						CGNCharUI.s_Singleton.m_Value.DestroyCharUIMessageBox();
					}
				}
				break;
				
			case (byte)CGNRuleManager.EPacketID.RESETSEX:
				{
					DestroyConnectingMessageBox();
					// This reply neither notifies the UI nor destroys the UI message box; only the
					// connecting box is closed.
					CGNPacket.EReturnCode _retcode = (CGNPacket.EReturnCode)((int)operationResponse.Parameters[(byte)CLHSPacket.EParameterCode.COMMON_CHECKSESSION_RETURNCODE]);
					// The reply carries no values: on success the sex is cleared, so the next
					// locker room visit asks for it again.
					if (_retcode == CGNPacket.EReturnCode.SUCCESS)
					{
						CGNGame.s_Singleton.m_Value.m_SaveData.m_Sex = CGNSaveData.ESex.SEX_NONE;
					}
				}
				break;
		}
		// Always reports the response as handled, for matched and unmatched operation codes alike.
		return true;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator SendChangedAchievements()
	{
		// This and every override below end at once with yield break. Iterating them does no work
		// and contacts no server from this class.
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator SendMyProfile(string nick, string nickfont, int portraitcode, string portraiturl)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator AwardAchievement(string ach, bool postbonus)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ChangeID(string oldid, string newid)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ProcessPurchase(TALDELOR.CLHSBillingBase.CBillingInfo billinfo)
	{
		// Ends immediately; the billing info is not read here.
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator CheckCoupon(string couponid)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ProcessCoupon(string couponid, bool postbonus)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator InviteFriend(string rawFriendID, string friendID, string nick, string nickfont)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator SendGift(CGNRankingPlayer player)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator SendLike()
	{
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator GetMessageList()
	{
		yield break;
	}

	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator CheckGlobalMail(int mid)
	{
		yield break;
	}
		
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator SendGlobalMailConfirm(int mid, bool postbonus)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator FriendMatchCreate(string masterip, string gamename, string friendid)
	{
		// The friend match create, delete and find overrides all end without touching the
		// connection.
		yield break;
	}
		
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator FriendMatchDelete()
	{
		yield break;
	}
		
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator FriendMatchFind(bool showmsg)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator ProcessSkillLottery(int num)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator GetSkillLotteryInfo()
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator CheckMessageBlock(CGNRankingPlayer player, CGNCharUI.OnCheckMessageBlock onresult)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator BlockMessage(bool block)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator GoldExchange(int emblems)
	{
		// Gold exchange and gold charge both end immediately, leaving the save data's gold
		// unchanged.
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator GoldCharge(int emblems)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator BuyDiscountedPotions(int num)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator PaymentBonusCanceled()
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator BuyDiscountedEquip(int item1, int item2, int item3)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////
	
	public override IEnumerator SetRidiculeMessage(string msg)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator SendInquiry(string title, string email, string msg)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override	IEnumerator SetCustomNickname(string nickname, string nickfont)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator BuySpecialBoost(CGNShopService.EService service, int index)
	{
		yield break;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public override IEnumerator BuyHot7(int num)
	{
		// Last of the empty overrides; like the others, it ends immediately, and its count
		// argument changes nothing.
		yield break;
	}
}
