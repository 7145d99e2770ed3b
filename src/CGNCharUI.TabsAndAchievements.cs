/*
 * Keeps the character screen's working copy of save data (m_CurrentSaveData) in step with the
 * game-wide save data, switches between its tabs, and closes popups and the achievements list.
 * MySaveDataChanged receives the mode of each change and copies only the fields that mode touches
 * into the working copy, then rebuilds just the affected UI. The default branch copies everything
 * and sets m_MyDataIsReceived, which CheckServerRuntime needs unless forced. Tab handlers record
 * m_WindowType and switch panels only when IsPopupShown is false. Popups close through
 * CheckPopupClosed and hand control back through PopupClosed.
 */
using UnityEngine;
using System;
using System.Linq;
using TALDELOR;

public partial class CGNCharUI : IDisposable
{	
	#region Delegates

	/// <summary>
	/// Friend ranking and friend list entries refresh on every mode. After that, each case copies
	/// only its own slice of mySaveData into m_CurrentSaveData, so fields outside that slice keep
	/// whatever the character screen currently holds. Any mode not listed, MODE_CHARVIEW among
	/// them, falls through to the full copy in the default branch.
	/// </summary>
	public void MySaveDataChanged(CGNTeamManagerBase.EMode mode)
	{
		// mySaveData is the game-wide save data owned by CGNGame. Every branch below reads from
		// it, and only the social-profile branch writes to it.
		CGNSaveData mySaveData = CGNGame.s_Singleton.m_Value.m_SaveData;

		// 업데이트
		UpdateUIs();

		// Update friends ranking
		CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.UpdateMyPlayer();

		m_FriendListUI.UpdateMyPlayer();

		switch (mode)
		{
							// Only the item list is copied here. The currently equipped part
							// indices and variations in m_CurrentSaveData are left as they are.
							case CGNTeamManagerBase.EMode.MODE_BUYITEM:
				{
					// 일부만 갱신
					m_CurrentSaveData.CopyMyItemsFrom(mySaveData);
					// Should try to re-equip current items
					// This is necessary to equip the new shoes to sit down
					InitFromItemListSaveData();

					for(int i = 0 ; i < m_aShopItemListUIs.Length; ++i)
					{
						m_aShopItemListUIs[i].UpdateItemInfo();
					}
				}
				break;
			case CGNTeamManagerBase.EMode.MODE_APPLYUPGRADE:
			case CGNTeamManagerBase.EMode.MODE_RESETUPGRADE:
				{
					// 일부만 갱신

					m_CurrentSaveData.CopyUpgradeDataFrom(mySaveData);
					// Copying new upgrade data can make an equipped part no longer pass
					// IsEquipable. Such a part is replaced with the not-to-equip index; slot 1
					// gets the head default variation and every other slot the non-head default.
					for(int i = 0 ; i < CGNDefinitions.s_MaxNumItemParts; ++i)
					{
						if(IsEquipable(m_CurrentSaveData.m_aPartItemIndices[i]) == false)
						{
							m_CurrentSaveData.m_aPartItemIndices[i] = CGNDefinitions.s_NotToEquipItemIndex;
							m_CurrentSaveData.m_aPartItemVariations[i] = (i == 1) ? 
								CGNDefinitions.s_NotToEquipItemDefaultHeadVariation : CGNDefinitions.s_NotToEquipItemDefaultNonHeadVariation;
						}
					}

					// The model is rebuilt only after every slot has been checked, so a single
					// EquipCurrentParts call sees the final set of parts.
					EquipCurrentParts();
					PartChanged();

					for(int i = 0 ; i < m_aShopItemListUIs.Length; ++i)
					{
						m_aShopItemListUIs[i].UpdateItemInfo();
					}

					SetupUpgradeDetailLabel();
				}
				break;
			// Only sex and back number are copied. InitSettingCancelClicked is added to the
			// owner's queue instead of being called here.
			case CGNTeamManagerBase.EMode.MODE_INITSETTING:
				{
					m_CurrentSaveData.m_Sex = mySaveData.m_Sex;
					m_CurrentSaveData.m_BackNumber = mySaveData.m_BackNumber;
					SexIsChanged();
					m_Owner.m_Queue.Add(InitSettingCancelClicked);
				}
				break;
			// Gold is copied together with the back number, because changing the back number
			// changes gold.
			case CGNTeamManagerBase.EMode.MODE_CHANGEBACKNUMBER:
				{
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;
					m_CurrentSaveData.m_BackNumber = mySaveData.m_BackNumber;
					m_Owner.m_Queue.Add(InitSettingCancelClicked);
				}
				break;
			case CGNTeamManagerBase.EMode.MODE_UPDATEMYPROFILE:
				{
					// Emblem와 골드가 참조된다
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;
					m_CurrentSaveData.CopyNickInfoFrom(mySaveData);
					SetupMyPortraitAndNickname();	
				}
				break;
			// These three modes refresh items exactly as MODE_BUYITEM does, then set up the
			// achievements list again as well.
			case CGNTeamManagerBase.EMode.MODE_AWARDACHIEVEMENT:
			case CGNTeamManagerBase.EMode.MODE_PROCESS_COUPON:
			case CGNTeamManagerBase.EMode.MODE_CONFIRMGLOBALMAIL:
				{
					m_CurrentSaveData.CopyMyItemsFrom(mySaveData);
					// Should try to re-equip current items
					// This is necessary to equip the new shoes to sit down
					InitFromItemListSaveData();

					for(int i = 0 ; i < m_aShopItemListUIs.Length; ++i)
					{
						m_aShopItemListUIs[i].UpdateItemInfo();
					}

                    m_AchievementsListUI.Setup();
				}
				break;
			// Takes a full copy, re-equips from it, and then leaves for the main title with true.
			case CGNTeamManagerBase.EMode.MODE_SENDMYEQUIPS:
				{
					m_CurrentSaveData.CopyDataFrom(mySaveData);
					// Should try to re-equip current items
					// This is necessary to equip the new shoes to sit down
					InitFromItemListSaveData();
					EquipCurrentParts();
					m_Owner.GoMainTitle(true);
				}
				break;
			// Copies gold, emblem, skill data, one-time items, charge count and the last daily
			// bonus time. It then refreshes the skill UI and the potion counts.
			case CGNTeamManagerBase.EMode.MODE_PURCHASE:
			case CGNTeamManagerBase.EMode.MODE_GOLDEXCHANGE:
				{
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;

					m_CurrentSaveData.m_SkillSystem.CopyDataFrom(mySaveData.m_SkillSystem);
					m_CurrentSaveData.CopyOneTimeItemsFrom(mySaveData);
					m_CurrentSaveData.m_NumCharges = mySaveData.m_NumCharges;
					m_CurrentSaveData.m_LastDailyBonusGoldChargeTime = mySaveData.m_LastDailyBonusGoldChargeTime;

					SetupSkillUIs(m_CurrentSaveData.m_SkillSystem);
					UpdatePotionItemNumbers();
				}
				break;
			case CGNTeamManagerBase.EMode.MODE_INVITE:
			case CGNTeamManagerBase.EMode.MODE_GIFT:
				{
					// Gold is compared before m_Gold is overwritten. The effect therefore plays
					// only on a real increase: for example, 100 growing to 150 plays it, while 100
					// staying at 100 does not.
					if(mySaveData.m_Gold > m_CurrentSaveData.m_Gold)
					{
						ShowGoldAddEffect(0.5f);
					}
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;
				}
				break;
			// Unlike invite and gift, this case plays the effect every time, with 1.0f rather than
			// 0.5f.
			case CGNTeamManagerBase.EMode.MODE_LIKE:
				{
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;
					ShowGoldAddEffect(1.0f);
				}
				break;
			// m_MyTeam is rebuilt from the working copy after the copies, so the stat labels show
			// the new fatigue and win/lose data.
			case CGNTeamManagerBase.EMode.MODE_MSGLIST:
				{
					// 간헐적으로 받는 메시지
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;

					m_CurrentSaveData.m_LastGameTime = mySaveData.m_LastGameTime;
					m_CurrentSaveData.m_Fatigue = mySaveData.m_Fatigue;

					m_CurrentSaveData.CopyWinLoseInfoFrom(mySaveData);

					m_MyTeam.SetupWithSaveData(m_CurrentSaveData);

					SetupStatValueLabels();
				}
				break;
			// Every card, skill, auction and VIP mode takes the same refresh: subscription flag,
			// skill data and one-time items. Team stats, skill UI and potion counts are rebuilt
			// afterwards.
			case CGNTeamManagerBase.EMode.MODE_PROCESSLOTTERY:
			case CGNTeamManagerBase.EMode.MODE_POWERUPCARD:
			case CGNTeamManagerBase.EMode.MODE_CHANGECARD:
			case CGNTeamManagerBase.EMode.MODE_SELLCARD:
			case CGNTeamManagerBase.EMode.MODE_SETSKILLCARDS:
			case CGNTeamManagerBase.EMode.MODE_DELSKILLCARDS:
			case CGNTeamManagerBase.EMode.MODE_UNLOCKSKILL:
			case CGNTeamManagerBase.EMode.MODE_CARDAUCTIONADD:
			case CGNTeamManagerBase.EMode.MODE_CARDAUCTIONBUY:
			case CGNTeamManagerBase.EMode.MODE_CARDAUCTIONCANCEL:
			case CGNTeamManagerBase.EMode.MODE_CARDAUCTIONCHECK:
            case CGNTeamManagerBase.EMode.MODE_REGISTER_VIP:
				{
					m_CurrentSaveData.m_FixedPaySubscribed = mySaveData.m_FixedPaySubscribed;

					m_CurrentSaveData.CopySkillDataFrom(mySaveData);
					m_CurrentSaveData.CopyOneTimeItemsFrom(mySaveData);
					SetupSkillUIs(m_CurrentSaveData.m_SkillSystem);
					m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
					SetupStatValueLabels();
					UpdatePotionItemNumbers();
				}
				break;
			case CGNTeamManagerBase.EMode.MODE_SETRIDICULEMSG:
				{
					m_CurrentSaveData.m_CustomRidiculeMessage = mySaveData.m_CustomRidiculeMessage;
				}
				break;
			case CGNTeamManagerBase.EMode.MODE_SETCUSTOM_NICKNAME:
				{
					m_CurrentSaveData.CopyNickInfoFrom(mySaveData);
				}
				break;
			// Copies the counter-service info, then rebuilds every countable service UI from it.
			case CGNTeamManagerBase.EMode.MODE_BUY_SPECIALBOOST:
				{
					m_CurrentSaveData.m_Emblem = mySaveData.m_Emblem;
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;

					m_CurrentSaveData.CopyCounterServiceInfoFrom(mySaveData);
					SetupAllCountableServiceUIs();				
				}
				break;
			// Copies gold, fatigue and last game time, then rebuilds team stats.
			case CGNTeamManagerBase.EMode.MODE_BUY_HOT7:
				{
					m_CurrentSaveData.m_Gold = mySaveData.m_Gold;
					m_CurrentSaveData.m_Fatigue = mySaveData.m_Fatigue;
					m_CurrentSaveData.m_LastGameTime = mySaveData.m_LastGameTime;
					m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
					SetupStatValueLabels();
				}
				break;
			// Full copy. m_MyDataIsReceived is set here and in no other branch, so non-forced
			// calls to CheckServerRuntime do nothing until this branch has run once.
			default:
				{
					m_CurrentSaveData.CopyDataFrom(mySaveData);
					SetupMyPortraitAndNickname();	
					SexIsChanged();
					// Should try to re-equip current items
					// This is necessary to equip the new shoes to sit down
					InitFromItemListSaveData();

					for(int i = 0 ; i < m_aShopItemListUIs.Length; ++i)
					{
						m_aShopItemListUIs[i].UpdateItemInfo();
					}

					m_MyDataIsReceived = true;

                    CGNTeamManagerBase teamManager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

					// When social login is on and its nickname or portrait URL differs from the
					// saved ones, the social values are written into both save data objects and
					// sent as the new profile.
					if(CGNRankingManager.s_IsSocialEnabled)
					{
						if((m_CurrentSaveData.m_NickName != m_SocialNickname) || (m_CurrentSaveData.m_PortraitURL != m_SocialPortraitURL))
						{							
							// The font follows the nickname's source. An empty social nickname
							// keeps the saved font; a non-empty one takes the current GUI font's
							// name. In the same way, an empty social URL keeps the saved portrait
							// code, and otherwise the code becomes 0.
							string nick_font = string.IsNullOrEmpty(m_SocialNickname) ? m_CurrentSaveData.m_NickFont : CLHSNGUIFuncs.s_CurrentGUIFont.m_Name.ToString();
							int portraitCode = string.IsNullOrEmpty(m_SocialPortraitURL) ? m_CurrentSaveData.m_PortraitCode : 0;
							mySaveData.m_NickName = m_SocialNickname;	
							mySaveData.m_NickFont = nick_font;
							mySaveData.m_PortraitCode = portraitCode;
							mySaveData.m_PortraitURL = m_SocialPortraitURL;
							m_CurrentSaveData.CopyNickInfoFrom(mySaveData);
							// The profile is sent in a coroutine on the master behaviour, so this
							// method returns before the send finishes.
							CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teamManager.SendMyProfile(m_SocialNickname, nick_font, portraitCode, m_SocialPortraitURL), false));
						}
					}

					// 성별이 남자이면 입고 있는 아이템을 모두 해제한다
					if(m_CurrentSaveData.m_Sex == CGNSaveData.ESex.SEX_MALE)
					{
						// Slot 1 gets the head default variation, just as in the upgrade branch.
						for (int i = 0; i < CGNDefinitions.s_MaxNumItemParts; ++i)
						{
							m_CurrentSaveData.m_aPartItemIndices[i] = CGNDefinitions.s_NotToEquipItemIndex;
							m_CurrentSaveData.m_aPartItemVariations[i] = (i == 1) ? 
								CGNDefinitions.s_NotToEquipItemDefaultHeadVariation : CGNDefinitions.s_NotToEquipItemDefaultNonHeadVariation;
						}

						EquipCurrentParts();
					}

					// These steps run for every mode that reaches the default branch. Everything
					// inside the MODE_CHARVIEW block runs only when the screen is entered.
					PartChanged();
					SetupPortraitSetting();

                    m_AchievementsListUI.Setup();

					if(mode == CGNTeamManagerBase.EMode.MODE_CHARVIEW)
					{
						// The entry time is recorded before SetupSerialLoginGolds runs.
						CGNGame.s_LastEnterTime = CLHSTime.GetCurrentDateTime();
						SetupSerialLoginGolds();
						SetFatigueAlert();

						ECPNManager ecpn_manager = CGNCommon.GetECPNManager();
						if(ecpn_manager != null)
						{
							// A checked block-message box unregisters the device for push
							// messages; an unchecked one requests a device token.
							if(m_BlockMessageCheck.m_Component.value)
								{
									ecpn_manager.RequestUnregisterDevice();
								}
								else
								{
									ecpn_manager.RequestDeviceToken();
								}
						}

						// The Facebook button is enabled only when a Facebook object exists and
						// its session is open.
						m_FacebookButton.m_Component.isEnabled = ((m_Facebook != null) && m_Facebook.IsSessionOpened());

						CLHSNGUIFuncs.UpdateAllButtonColorsImmediately(m_CharPanel);

						InitCharacter();
						UpdateItemUseLabel();
						ShowProperUI();
						SetupSkillUIs(m_CurrentSaveData.m_SkillSystem);

						// false is passed as the second argument of SendMyRank, with true as the
						// first.
						bool nosendmydata = false;

						CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(CGNRankingManager.s_Singleton.m_Value.SendMyRank(true, nosendmydata), false));
						CGNGame.s_Singleton.m_Value.m_MainTitleFramework.FriendMatchClicked(false);

						// IsValid is checked first, so the singleton's list is read only when
						// billing is available.
						if(CLHSBillingBase.IsValid() && CLHSBillingBase.s_Singleton.m_Value.m_UnconfirmedBillingInfos.Count > 0)
						{
							ShowBillingMessageUI("have_unconfirmed_billing", true);
						}

						// Forced, so notices and mail are fetched whatever the panel state.
						CheckServerRuntime(true);
					}
				}
				break;
		}
	}

	/// <summary>
	/// A non-forced call does nothing unless the character panel is active in the hierarchy and the
	/// default branch of MySaveDataChanged has run. A forced call skips both checks.
	/// </summary>
	public void CheckServerRuntime(bool force)
	{
		if(force == false)
		{
			if(m_CharPanel.activeInHierarchy == false)
			{
				return;
			}

			if(m_MyDataIsReceived == false)
			{
				return;
			}
		}
		RetrieveNoticeAndMail();
	}

	/// <summary>
	/// The message box reference is cleared first, whatever the answer. Only a yes leaves for the
	/// main title; a no stays on this screen.
	/// </summary>
	private void OutEquipWarnResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			m_Owner.GoMainTitle(false);
		}
	}

	/// <summary>
	/// Before leaving, the code looks for a better owned item in part slots 0, 3 and 4 only. If the
	/// equipped item is not owned, the saved item for that slot is checked instead. Items of tier 4
	/// or more, or with no shop entry, are skipped.
	/// </summary>
	public void OutClicked()
	{
		bool exists_better = false;
		for(int i = 0; i < m_CurrentSaveData.m_aPartItemIndices.Length; i++)
		{
			if(i == 0 ||
				i == 3 ||
				i == 4)
			{
				int item_index = m_CurrentSaveData.m_aPartItemIndices[i];
				if(IsOwned(item_index) == false)
				{
					item_index = CGNGame.s_Singleton.m_Value.m_SaveData.m_aPartItemIndices[i];
				}

				CGNShopItem one_shop_item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(item_index);
				if(one_shop_item == null)
				{
					continue;
				}

				if(one_shop_item.m_Tier >= 4)
				{
					continue;
				}

				// Each owned entry is decoded into a key and a count, and only the key is used. A
				// match needs the same part (m_Part - 1 equal to the slot) and a higher tier. For
				// example, an equipped tier 2 item and an owned tier 3 item of the same part
				// trigger the warning.
				for(int j = 0; j < m_CurrentSaveData.m_MyItems.Count; j++)
				{
					ushort item_key;
					short item_count;
					CGNSaveData.DecodeMyItem(out item_key, out item_count, m_CurrentSaveData.m_MyItems[j]);

					CGNShopItem one_my_shop_item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(item_key);
					if(one_my_shop_item == null)
					{
						continue;
					}

					if(i == ((int)one_my_shop_item.m_Part - 1) &&
						one_my_shop_item.m_Tier > one_shop_item.m_Tier)
					{
						exists_better = true;
						// This break leaves only the scan of owned items, so the remaining slots
						// are still checked.
						break;
					}
				}
			}
		}

		if(exists_better)
		{
			// Any existing box is destroyed first, so m_CharUIMessageBox holds a reference to one
			// box at most.
			DestroyCharUIMessageBox();

			CLHSNGUIMessageBox.StrParam sParam = new CLHSNGUIMessageBox.StrParam();
			sParam.Init();
			sParam.m_UICamera = m_UICamera.GetComponent<UICamera>();
			sParam.m_Z = -100.0f;
			sParam.m_Width = 350.0f;
			sParam.m_Height = 200.0f;
			sParam.m_Color = Color.red;
			sParam.m_Modal = true;
			sParam.m_YesButton = true;
			sParam.m_NoButton = true;
			sParam.m_ConvertToOutString = true;

			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("equipalert", sParam, OutEquipWarnResultFunc, null);
		}
		else
		{
			m_Owner.GoMainTitle(false);
		}
	}

	/// <summary>
	/// The drag becomes a horizontal velocity in pixels per second. For example, a 5-pixel drag in
	/// a 0.02 s frame gives 250.
	/// </summary>
	public void MyCharDraged(Vector2 delta)
	{
		m_CharacterRotXVelocity = delta.x / CLHSTime.s_DeltaTime;
	}

	/// <summary>
	/// Each template handler selects a part type for m_PartType and then calls PartChanged to
	/// refresh the view for that part.
	/// </summary>
	public void BodyTemplateActivated()
	{
		m_PartType = CGNShopItem.EPart.PART_BODY;
		PartChanged();
	}

	public void HairTemplateActivated()
	{
		m_PartType = CGNShopItem.EPart.PART_HAIR;
		PartChanged();
	}

	public void HeadTemplateActivated()
	{
		m_PartType = CGNShopItem.EPart.PART_HEAD;
		PartChanged();
	}

	public void GlovesTemplateActivated()
	{
		m_PartType = CGNShopItem.EPart.PART_GLOVES;
		PartChanged();
	}

	public void ShoesTemplateActivated()
	{
		m_PartType = CGNShopItem.EPart.PART_SHOES;
		PartChanged();
	}

	/// <summary>
	/// Steps current one place left or right within 0..count-1 and wraps at both ends. With count
	/// 4, going right from 3 gives 0, and going left from 0 gives 3.
	/// </summary>
	private void SetLeftOrRightTextureVariation(ref int current, int count, bool right)
	{
		if(right == false)
		{
			if(current == 0)
			{
				current = count - 1;
			}
			else
			{
				current = current - 1;
			}
		}
		else
		{
			if(current == (count - 1))
			{
				current = 0;
			}
			else
			{
				current = current + 1;
			}
		}
	}

	/// <summary>
	/// The part type's value minus 1 is the slot index into the part arrays. A slot index of 0
	/// means nothing is equipped there, so nothing changes.
	/// </summary>
	public void LeftOrRightClicked(bool right)
	{
		int currentItemIndex = 0;
		currentItemIndex = m_CurrentSaveData.m_aPartItemIndices[(int)m_PartType - 1];		
		if(currentItemIndex == 0)
		{
			// 아직 착용하지 않은 파츠는 회전 버튼을 눌러도 처리하지 않는다
			return;
		}

		CGNShopItem current = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(currentItemIndex);
		if(current == null)
		{
			return;
		}

		// A head slot holding the not-to-equip item cycles through a fixed 4 variations. Every
		// other item cycles through its own variation list for this part.
		if(m_PartType == CGNShopItem.EPart.PART_HEAD && currentItemIndex == CGNDefinitions.s_NotToEquipItemIndex)
		{
			SetLeftOrRightTextureVariation(ref m_CurrentSaveData.m_aPartItemVariations[(int)m_PartType - 1], 4, right);
		}
		else
		{
			SetLeftOrRightTextureVariation(ref m_CurrentSaveData.m_aPartItemVariations[(int)m_PartType - 1], current.m_aaPartTextureVariations[(int)m_PartType - 1].Count, right);
		}


		// The team is rebuilt from the working copy before the textures are applied, so the
		// character shows the new variation.
		m_MyTeam.SetupWithSaveData(m_CurrentSaveData);
		m_MyCharacter.SetupPartTextures(m_MyTeam);

		CheckLeftRightButton();
	}

	/// <summary>
	/// m_WindowType is stored before the popup check, so the tab is recorded even when the panel
	/// switch is skipped. If a popup is visible once the list is shown, the tabs are hidden.
	/// </summary>
	public void EquipActivated()
	{
		m_WindowType = EWindowType.WINDOW_EQUIP;
		if(IsPopupShown())
		{
			return;
		}

		m_UpgradePanel.SetActive(false);
		m_PartsPanel.m_GameObject.SetActive(true);
		m_SpecialPanel.SetActive(false);
		m_SkillSystemPanel.SetActive(false);

		ShowMyItemsList();
		
		m_ProfileButton.m_GameObject.SetActive(true);
		m_MyCharViewPanel.m_GameObject.SetActive(true);

		if(IsPopupShown())
		{
			HideTabs(true);
		}
	}

	/// <summary>
	/// Unlike the other tabs, this one does not check for popups a second time. It refreshes the
	/// upgrade detail label after switching panels.
	/// </summary>
	public void UpgradeActivated()
	{
		m_WindowType = EWindowType.WINDOW_UPGRADE;
		if(IsPopupShown())
		{
			return;
		}

		m_UpgradePanel.SetActive(true);
		m_PartsPanel.m_GameObject.SetActive(false);
		m_SpecialPanel.SetActive(false);
		m_SkillSystemPanel.SetActive(false);

		HideItemList();

		m_ProfileButton.m_GameObject.SetActive(true);
		m_MyCharViewPanel.m_GameObject.SetActive(true);

		SetupUpgradeDetailLabel();
	}

	/// <summary>
	/// Store uses the same parts panel as Equip but fills it with the shop list instead of owned
	/// items.
	/// </summary>
	public void StoreActivated()
	{	
		m_WindowType = EWindowType.WINDOW_STORE;
		if(IsPopupShown())
		{
			return;
		}

		m_UpgradePanel.SetActive(false);
		m_PartsPanel.m_GameObject.SetActive(true);
		m_SpecialPanel.SetActive(false);
		m_SkillSystemPanel.SetActive(false);
		
		ShowShopItemsList();
		
		m_ProfileButton.m_GameObject.SetActive(true);
		m_MyCharViewPanel.m_GameObject.SetActive(true);

		if(IsPopupShown())
		{
			HideTabs(true);
		}
	}

	/// <summary>
	/// The special tab rebuilds every countable service UI each time it opens.
	/// </summary>
	public void SpecialActivated()
	{
		m_WindowType = EWindowType.WINDOW_SPECIAL;
		if(IsPopupShown())
		{
			return;
		}
		
		m_UpgradePanel.SetActive(false);
		m_PartsPanel.m_GameObject.SetActive(false);
		m_SpecialPanel.SetActive(true);
		m_SkillSystemPanel.SetActive(false);
		
		HideItemList();
		
		m_ProfileButton.m_GameObject.SetActive(true);
		m_MyCharViewPanel.m_GameObject.SetActive(true);
		
		SetupAllCountableServiceUIs();

		if(IsPopupShown())
		{
			HideTabs(true);
		}
	}

	/// <summary>
	/// Only the skill panel is turned on here.
	/// </summary>
	public void SkillSystemActivated()
	{
		m_WindowType = EWindowType.WINDOW_SKILL;
		if(IsPopupShown())
		{
			return;
		}
		
		m_UpgradePanel.SetActive(false);
		m_PartsPanel.m_GameObject.SetActive(false);
		m_SpecialPanel.SetActive(false);
		m_SkillSystemPanel.SetActive(true);
		
		HideItemList();
		
		m_ProfileButton.m_GameObject.SetActive(true);
		m_MyCharViewPanel.m_GameObject.SetActive(true);

		if(IsPopupShown())
		{
			HideTabs(true);
		}
	}

#endregion

	/// <summary>
	/// Any open popup is closed first through CheckPopupClosed, so the new popup replaces it
	/// instead of stacking on top.
	/// </summary>
	public void HideUIsForPopup()
	{
		CheckPopupClosed();
		HideTabs(true);
		m_ProfileButton.m_GameObject.SetActive(false);
		m_MyCharViewPanel.m_GameObject.SetActive(false);
	}

	/// <summary>
	/// Nothing is restored while another popup is still shown. The profile button and character
	/// view come back only when the skill panel is not active in the hierarchy.
	/// </summary>
	public void PopupClosed()
	{
		if(IsPopupShown())
		{
			return;
		}
		
		ShowTabs();
		ShowProperUI();

		if(m_SkillSystemPanel.activeInHierarchy == false)
		{
			m_ProfileButton.m_GameObject.SetActive(true);
			m_MyCharViewPanel.m_GameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Checks popups in a fixed order. Some close and the check carries on; others close and return
	/// true at once, leaving later popups open. The return value tells whether anything was
	/// handled.
	/// </summary>
	public bool CheckPopupClosed()
	{
		bool closed = false;
		if(m_InitSettingPanel.activeSelf && m_InitCancelButton.m_GameObject.activeSelf)
		{
			InitSettingCancelClicked();
			closed = true;
		}
		if(m_AchieveViewPanel.activeSelf)
		{
			AchievementOutClicked();
			closed = true;
		}
		if(m_RewardPanel.activeSelf)
		{
			RewardCloseClicked();
			closed = true;
		}
		if(m_FriendPanel.activeSelf)
		{
			FriendUIOutClicked();
			closed = true;
		}
		if(m_BillingPanel.activeSelf)
		{
			BillingCloseClicked();
			return true;
		}
		if(m_BillingResultPanel.activeSelf)
		{
			BillingResultCloseClicked();
			return true;
		}
		if(m_GoldExchangePanel.activeSelf)
		{
			GoldExchangeCloseClicked();
			return true;
		}
		if(m_GoldChargePanel.activeSelf)
		{
			GoldChargeCloseClicked();
			return true;
		}	
		if(m_CouponPanel.activeSelf)
		{
			CouponUICloseClicked();
			closed = true;
		}
		if(m_SaudiVCPanel.activeSelf)
		{
			VCUICloseClicked();
			closed = true;
		}
		if(m_NoticePanel.activeSelf)
		{
			NoticeUICloseClicked();
			closed = true;
		}
		if(m_MailPanel.activeSelf)
		{
			MailCloseClicked();
			closed = true;
		}
		if(m_BuyItemOptionPanel.activeSelf)
		{
			BuyItemOptionCancelClicked();
			closed = true;
		}
		// An open lottery result panel is not closed. Instead it moves on to the next result.
		if(m_SkillLotteryResultPanel.activeSelf)
		{
			ShowSkillLotteryResult(++m_CurrentSkillLotteryResultIndex);
			return true;
		}
		if(m_SkillLotteryPanel.activeSelf)
		{
			// A lottery panel whose close button is disabled counts as handled but stays open.
			if (m_SkillLotteryCloseButton.m_Component.isEnabled == false)
				return true;

			SkillLotteryCloseClicked();
			closed = true;
		}
		if(m_SettingPanel.activeSelf)
		{
			SettingCloseClicked();
			return true;
		}
		if(m_MultiInvitePanel.activeSelf)
		{
			MultiInviteCloseClicked();
			return true;
		}
		
		if(m_ReversingFriendPanel.activeSelf)
		{
			ReversingFriendCloseClicked();
			return true;
		}

		if(m_PotionDiscountPanel.activeSelf)
		{
			PotionDiscountPanelCloseClicked();
			return true;
		}
		
		if(m_PaymentBonusPanel.activeSelf)
		{
			PaymentBonusPurchaseClosed();
			return true;
		}
		
		// The payment discount panel closes through the same handler as the payment bonus panel.
		if(m_PaymentDiscountPanel.activeSelf)
		{
			PaymentBonusPurchaseClosed();
			return true;
		}
		
		if(m_EquipDiscountPanel.activeSelf)
		{
			EquipDiscountCloseClicked();
			return true;
		}

		if(m_ProfilePanel.activeSelf)
		{
			ProfileCloseClicked();
			return true;
		}

		if(m_AskPanel.activeSelf)
		{
			AskCloseClicked();
			return true;
		}

		if(m_WorldRankingPanel.activeSelf)
		{
			WorldRakingUICloseClicked();
			return true;
		}

		if(m_SerialLoginPanel.activeSelf)
		{
			SerialLoginCloseClicked();
			return true;
		}

		// 베팅
		if(m_BettingGroupPanel.activeSelf)
		{
			BettingGroupCloseClicked();
			return true;
		}
		if(m_BettingPanel.activeSelf)
		{
			BettingCloseClicked();
			return true;
		}

		return closed;
	}

	/// <summary>
	/// True if any panel in the list has activeSelf set. The list is the same set of panels that
	/// CheckPopupClosed handles.
	/// </summary>
	public bool IsPopupShown()
	{
		return m_InitSettingPanel.activeSelf ||
			   m_AchieveViewPanel.activeSelf ||					
			   m_RewardPanel.activeSelf ||
			   m_FriendPanel.activeSelf ||
			   m_BillingPanel.activeSelf ||
			   m_BillingResultPanel.activeSelf ||
			   m_GoldExchangePanel.activeSelf ||
			   m_GoldChargePanel.activeSelf ||
			   m_CouponPanel.activeSelf ||	
			   m_SaudiVCPanel.activeSelf ||
			   m_NoticePanel.activeSelf ||
			   m_MailPanel.activeSelf ||
			   m_BuyItemOptionPanel.activeSelf ||
			   m_SkillLotteryPanel.activeSelf ||
			   m_SkillLotteryResultPanel.activeSelf ||
			   m_SettingPanel.activeSelf ||
				m_MultiInvitePanel.activeSelf ||
				m_ReversingFriendPanel.activeSelf ||
				m_PotionDiscountPanel.activeSelf ||
				m_PaymentBonusPanel.activeSelf ||
				m_PaymentDiscountPanel.activeSelf ||
				m_EquipDiscountPanel.activeSelf ||
				m_ProfilePanel.activeSelf ||
				m_AskPanel.activeSelf ||
				m_WorldRankingPanel.activeSelf ||
				m_SerialLoginPanel.activeSelf ||
				m_BettingGroupPanel.activeSelf ||
				m_BettingPanel.activeSelf;
	}

	public void SetFatigueAlert()
	{
		// Only the flag is set here.
		m_FatigueAlert = true;
	}

	public void MyInfoClicked()
	{
		ShowMyProfileUI();
	}

	public void AchievementClicked()
	{
		ShowAchievementsUI();
	}

	public void StatViewClicked(GameObject gobj)
	{
		// Requests the opposite of the current s_ShowStatViewWithBar and then plays the button
		// sound.
		SetStatViewType(CGNSaveData.s_ShowStatViewWithBar == false ? true : false);
		
		CLHSSoundObject sound_obj = null;
		CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_change", CGNSaveData.s_EffectVolume);
	}

	#region UpgradeSystemUI

	public void OnTutorialPanelClicked(object obj)
	{
		// Clicking either tutorial panel hides both of them.
		CLHSSoundObject sound_obj = null;
		CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume);

		m_TutorialUpgradePanel.m_GameObject.SetActive(false);
		m_TutorialSkillPanel.m_GameObject.SetActive(false);
	}

	#endregion

	#region AchievementsUI

	/// <summary>
	/// Builds the achievements popup from the GUI/AchievePanel prefab under m_CharPanel and applies
	/// the camera, fonts, localized strings, language atlas and particle render queue to it. It
	/// must run before ShowAchievementsUI, UpdateAchievementsUI or DisposeAchievementsUI, because
	/// each of them dereferences the fields set here.
	/// </summary>
	private void InitAchievementsList()
	{
		GameObject achieve_panel_res = CLHSUtilFuncs.LoadResource<GameObject>("GUI/AchievePanel");
		m_AchieveViewPanel = (GameObject)GameObject.Instantiate(achieve_panel_res);
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_AchieveViewPanel);

		CLHSNGUIFuncs.SetUICameraToAllAnchors(m_AchieveViewPanel, m_UICamera.GetComponent<UICamera>());
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_AchieveViewPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_AchieveViewPanel);
		CGNCommon.ChangeLangAtlas(m_AchieveViewPanel);
		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_AchieveViewPanel, 1000);

		// The badge objects are searched for on m_CharPanel, not on the achievements panel.
		m_AchievementButtonEffect = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_achievement").gameObject;
		m_NumAchievementBG = CLHSUIComponent<UISprite>.CreateUIComponent(m_CharPanel, "NumAchievementBG");
		m_NumAchievementLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "NumAchievementLabel");

		m_AchievementsPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_AchieveViewPanel, "AchievementsPanel");
		m_AchievementsScrollBar = CLHSUIComponent<UIScrollBar>.CreateUIComponent(m_AchieveViewPanel, "AchieveScroll");
		m_AchievePanelTopLeft = CLHSUtilFuncs.FindTransformRecursively(m_AchieveViewPanel.transform, "AchievePanelTopLeft");
		m_AchievePanelBottomRight = CLHSUtilFuncs.FindTransformRecursively(m_AchieveViewPanel.transform, "AchievePanelBottomRight");
		m_AchievementListMasterObject = new GameObject("AchievementsListViews");
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_AchieveViewPanel, m_AchievementListMasterObject);
		// 일일 보상 관련.
		m_AchievementEvent = CLHSUtilFuncs.FindTransformRecursively(m_AchieveViewPanel.transform, "AchievementEvent").gameObject;

		// Sets up a vertical list with one 446x60 entry per line, scrolled by
		// m_AchievementsScrollBar and placed between the top-left and bottom-right markers.
		CLHSNGUIListView.CParam setting_param = new CLHSNGUIListView.CParam();
		setting_param.m_ParentObject = m_AchievementListMasterObject;
		setting_param.m_Horizental = false;
		setting_param.m_ContentsPerLine = 1;
		setting_param.m_SpringControl = true;
		setting_param.m_Position = new Vector3(-80000, -40000, 0);
		setting_param.m_GridOffset = new Vector3(-2, 105, 0);
		setting_param.m_ViewTopLeft = m_AchievePanelTopLeft;
		setting_param.m_ViewBottomRight = m_AchievePanelBottomRight;
		setting_param.m_CameraDepth = -10.0f;
		setting_param.m_ContentSize = new Vector2(446, 60);
		setting_param.m_Momentum = 50.0f;
		setting_param.m_VerticalScrollBar = m_AchievementsScrollBar.m_Component;
		setting_param.m_BGTextureName = "Common/black";

		m_AchievementsListUI = new CAchievementListUI(this, "Achievements", "GUI/AchieveOnePanel"
			, m_UICamera.GetComponent<UICamera>()
			, setting_param
			);
		m_AchievementsListUI.Setup();

		// The panel is created hidden, and ShowAchievementsUI shows it.
		m_AchieveViewPanel.SetActive(false);
	}

	/// <summary>
	/// The list UI is disposed before its master object and the panel are destroyed. References are
	/// cleared so that a second call skips the Dispose.
	/// </summary>
	private void DisposeAchievementsUI()
	{
		if(m_AchievementsListUI != null)
		{
			m_AchievementsListUI.Dispose();
		}
		m_AchievementsListUI = null;

		m_AchievePanelTopLeft = m_AchievePanelBottomRight = null;
		m_AchievementsScrollBar = null;
		m_AchievementsPanel = null;
		m_AchievementButtonEffect = null;
		m_NumAchievementBG = null;
		m_NumAchievementLabel = null;
		m_AchievementEvent = null;

		CLHSUtilFuncs.DestroyGameObject(ref m_AchievementListMasterObject);
		CLHSUtilFuncs.DestroyGameObject(ref m_AchieveViewPanel);
	}

	/// <summary>
	/// Other popups are closed first, then the list refreshes every entry.
	/// </summary>
	private void ShowAchievementsUI()
	{
		HideUIsForPopup();
		m_AchieveViewPanel.SetActive(true);
		
		m_AchievementsListUI.UpdateAllUIs();
	}

	/// <summary>
	/// Counts achievements with awards still unclaimed. For example, remaining counts of 0, 2 and 1
	/// give 2.
	/// </summary>
	private int GetNumRewardableAchievements()
	{
		CGNAchievementManager manager = CGNGame.s_Singleton.m_Value.m_AchievementManager;

		int num_achievements = 0;
		for(int i = 0; i < manager.m_Achievements.Count; i++)
		{
			if(manager.m_Achievements[i].m_CurrentData.m_RemainedAwardCount > 0)
			{
				num_achievements++;
			}
		}
		return num_achievements;
	}

	/// <summary>
	/// The badge and effect show only when the count is above zero, and the label shows the count.
	/// </summary>
	private void UpdateAchievementsUI()
	{
		int reward_count = GetNumRewardableAchievements();

		if(reward_count > 0)
		{
			m_AchievementButtonEffect.SetActive(true);
			m_NumAchievementBG.m_GameObject.SetActive(true);
			m_NumAchievementLabel.m_GameObject.SetActive(true);
			m_NumAchievementLabel.m_Component.text = reward_count.ToString();
		}
		else
		{
			m_AchievementButtonEffect.SetActive(false);
			m_NumAchievementBG.m_GameObject.SetActive(false);
			m_NumAchievementLabel.m_GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// PopupClosed restores the tabs only if no other popup is still shown.
	/// </summary>
	public void AchievementOutClicked()
	{
		m_AchieveViewPanel.SetActive(false);

		PopupClosed();
	}

	/// <summary>
	/// Passes the post result to the Facebook object together with the success and failure
	/// callbacks. Nothing happens when m_Facebook is null.
	/// </summary>
	private void AchievementPostHandler(string error, object result)
	{
		if(m_Facebook != null)
		{
			m_Facebook.ProcessPostHandler(error, result, FacebookAchievementPostingSuccess, FacebookAchievementPostingFailed);
		}
	}

	/// <summary>
	/// Requests the award for m_CurrentRewardAchievement by name, with true, in a coroutine.
	/// </summary>
	public void FacebookAchievementPostingSuccess()
	{
		CGNTeamManagerBase team_manager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(team_manager.AwardAchievement(m_CurrentRewardAchievement.m_Name, true), false));
	}

	/// <summary>
	/// Empty, so a failed post sends no award request.
	/// </summary>
	public void FacebookAchievementPostingFailed()
	{
	}

	#endregion
}
