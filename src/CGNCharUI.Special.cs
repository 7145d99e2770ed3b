/*
 * Builds and drives the special-items tab of the character UI, which has a row of one-time potions
 * and a row of shop services. InitSpecialUI instantiates the panel, finds its widgets and builds
 * one CSpecialOneUI per entry; DisposeSpecialUI releases them. Checkbox changes go through
 * PotionActivated or ServiceActivated, which set m_CurrentOneTimeItem or m_CurrentService (never
 * both) and show the matching buy widgets. The Buy*Clicked handlers read that selection and start
 * network coroutines on the team manager. UpdateSpecialCosts copies the global prices and event
 * flags from CGNGame into the shop data before the rows are refreshed.
 */
using UnityEngine;
using System;

using TALDELOR;


public partial class CGNCharUI : IDisposable
{
	/// <summary>
	/// Must run before any other method here, because every later method dereferences the fields
	/// assigned in this one. Groups that belong to a single selection mode start hidden, and
	/// ServiceActivated or PotionActivated shows them later.
	/// </summary>
	void InitSpecialUI()
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;

		GameObject prefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/CharSpecialPanel");
		m_SpecialPanel = (GameObject)GameObject.Instantiate(prefab);
		CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_SpecialPanel);
		CLHSNGUIFuncs.SetUICameraToAllAnchors(m_SpecialPanel, m_UICamera.GetComponent<UICamera>());
		CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SpecialPanel);

		m_PotionPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SpecialPanel, "PotionPanel");
		m_ServicePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_SpecialPanel, "ServicePanel");
		m_BuyServiceGroup = CLHSUtilFuncs.FindTransformRecursively(m_SpecialPanel.transform, "BuyGroup").gameObject;
		m_BuyCountableGroup = CLHSUtilFuncs.FindTransformRecursively(m_SpecialPanel.transform, "BuyCountableGroup").gameObject;
		m_BuyCountableGroup.SetActive(false);
		m_CountableDetailGroup = CLHSUtilFuncs.FindTransformRecursively(m_SpecialPanel.transform, "CountableDetailGroup").gameObject;
		m_CountableDetailGroup.SetActive(false);
		m_Buy1SpecialButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SpecialPanel, "Buy1Button");
		m_Buy3SpecialButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SpecialPanel, "Buy3Button");
		m_Buy10SpecialButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SpecialPanel, "Buy10Button");
		// The array has to be allocated elsewhere with at least three slots, because indices 0 to
		// 2 are filled by name just below.
		for (int i = 0; i < m_aBuyCountalbeServiceButtons.Length; i++)
		{
			m_aBuyCountalbeServiceButtons[i] = new CBuyCountableServiceButton();
		}
		m_aBuyCountalbeServiceButtons[0].Set(m_SpecialPanel, "BuyCountableButton1");
		m_aBuyCountalbeServiceButtons[1].Set(m_SpecialPanel, "BuyCountableButton2");
		m_aBuyCountalbeServiceButtons[2].Set(m_SpecialPanel, "BuyCountableButton3");
		m_DetailSpecialLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SpecialPanel, "DetailLabel");
		m_ItemUseLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SpecialPanel, "ItemUseLabel");
		m_CountableDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SpecialPanel, "CountableDetailLabel");

		Transform eventtransform = CLHSUtilFuncs.FindTransformRecursively(m_SpecialPanel.transform, "CharSpecialEvent");

		// Only this lookup is null-checked, so a missing CharSpecialEvent node fails at once with
		// a named exception.
		if (eventtransform == null)
		{
			throw new CLHSThrowCommon("No CharSpecialEvent");
		}

		m_SpecialEventGameObject = eventtransform.gameObject;

		m_SelectedSpecialGroup = CLHSUtilFuncs.FindTransformRecursively(m_SpecialPanel.transform, "SelectedGroup").gameObject;
		m_SelectedSpecialGoldGroup = CLHSUtilFuncs.FindTransformRecursively(m_SelectedSpecialGroup.transform, "GoldGroup").gameObject;
		m_SelectedSpecialIcon = CLHSUIComponent<UISprite>.CreateUIComponent(m_SelectedSpecialGroup, "SelectedIcon");
		m_SelectedSpecialNameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SelectedSpecialGroup, "SelectedName");
		m_SelectedSpecialGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SelectedSpecialGroup, "Value");
		m_SelectedSpecialGroup.SetActive(false);

		m_PotionOneTemplate = CLHS3DObjectTemplate.GetOrLoadObject((CLHSIndexedString)"GUI/CharPotionOnePanel");
		m_ServiceOneTemplate = CLHS3DObjectTemplate.GetOrLoadObject((CLHSIndexedString)"GUI/CharServiceOnePanel");

		// Potions use shop item IDs 30000 to 30003, so potion index i always maps to ID 30000 + i.
		// The x position steps by 58, giving -87, -29, 29 and 87.
		for (int i = 0; i < 4; i++)
		{
			CGNShopItem si = itemman.GetShopItem(30000 + i);
			m_aPotionOneUIs[i] = new CSpecialOneUI(this, m_PotionOneTemplate, m_PotionPanel.m_GameObject, si.m_Title, si.m_IconSpriteName, si.m_Detail, -87 + 58 * i, 0.0f, si.m_aGolds[0], false);
		}


		// For services the x position is -87 + 58*i - 58, plus 58 from index 2 on. That gives
		// -145, -87, 29 and 87, which leaves a gap between the second and third visible entries.
		for (int i = 0; i < 4; i++)
		{
			CGNShopService si = itemman.GetShopService(i);
			int serviceoff = 0;
			if (i < 2)
			{
				serviceoff = 0;
			}
			else
			{
				serviceoff = 58;
			}
			m_aServiceOneUIs[i] = new CSpecialOneUI(this, m_ServiceOneTemplate, m_ServicePanel.m_GameObject, si.m_Title, si.m_IconSpriteName, si.m_Detail, -87 + 58 * i - 58 + serviceoff, 0.0f, si.m_aGolds[0], false);
			m_aServiceOneUIs[i].SetService(si);
		}
		// Service 0 is built like the others but its row is hidden, so only indices 1 to 3 can be
		// seen.
		m_aServiceOneUIs[0].m_OneUI.m_Resource.m_GameObject.SetActive(false);

		// Runs only after m_aPotionOneUIs is filled, because it writes into those rows.
		UpdatePotionItemNumbers();

		// The font, particle and atlas passes come after all rows exist, so the instantiated child
		// panels are covered too.
		CLHSNGUIFuncs.AddOrChangeALLGUIText(m_SpecialPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

		CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_SpecialPanel, 1000);

		CGNCommon.ChangeLangAtlas(m_SpecialPanel);

		// UnSelect needs the buy buttons and the detail label assigned, so it has to come after
		// the lookups above.
		UnSelect();

		m_aServiceOneUIs[2].m_CheckBox.m_Component.value = true;

		m_SpecialPanel.SetActive(false);

		// Both selections are cleared after the checkbox is set, so nothing counts as selected
		// until an activation handler runs.
		m_CurrentOneTimeItem = null;
		m_CurrentService = null;
	}

	/// <summary>
	/// Disposes the per-row UIs and drops widget references. The panel GameObject is destroyed
	/// last, after the other references are cleared.
	/// </summary>
	void DisposeSpecialUI()
	{
		m_BuyServiceGroup = m_BuyCountableGroup = null;
		m_CountableDetailGroup = null;
		m_Buy1SpecialButton = m_Buy3SpecialButton = m_Buy10SpecialButton = null;
		m_DetailSpecialLabel = m_ItemUseLabel = m_CountableDetailLabel = null;

		m_PotionPanel = m_ServicePanel = null;

		m_PotionOneTemplate = m_ServiceOneTemplate = null;
		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			if (m_aPotionOneUIs[i] != null)
			{
				m_aPotionOneUIs[i].Dispose();
			}
			m_aPotionOneUIs[i] = null;
		}
		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			if (m_aServiceOneUIs[i] != null)
			{
				m_aServiceOneUIs[i].Dispose();
			}
			m_aServiceOneUIs[i] = null;
		}

		for (int i = 0; i < m_aBuyCountalbeServiceButtons.Length; i++)
		{
			m_aBuyCountalbeServiceButtons[i] = null;
		}

		m_SelectedSpecialGroup = m_SelectedSpecialGoldGroup = null;
		m_SelectedSpecialIcon = null;
		m_SelectedSpecialGoldLabel = m_SelectedSpecialNameLabel = null;

		m_SpecialEventGameObject = null;
		CLHSUtilFuncs.DestroyGameObject(ref m_SpecialPanel);
	}

	/// <summary>
	/// Shows the save data's count for each one-time item. Potion row i reads m_aOneTimeItems[i],
	/// so the two orders must match.
	/// </summary>
	void UpdatePotionItemNumbers()
	{
		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			if (m_aPotionOneUIs[i] != null)
			{
				m_aPotionOneUIs[i].SetNumber((int)m_CurrentSaveData.m_aOneTimeItems[i]);
			}
		}
	}

	/// <summary>
	/// Pushes the current prices and event flags from CGNGame statics into the shared shop data,
	/// then refreshes the row labels. Because the shop objects are shared, every later read of
	/// m_aGolds or m_IsEvent sees these values.
	/// </summary>
	void UpdateSpecialCosts()
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;

		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			CGNShopItem si = itemman.GetShopItem(30000 + i);
			if (si != null)
			{
				si.m_aGolds[0] = CGNGame.s_Cost_OnetimeItemGold;
				si.m_IsEvent = CGNGame.s_Event_OnetimeItem;
				if (m_aPotionOneUIs[i] != null)
				{
					m_aPotionOneUIs[i].m_ValueLabel.m_Component.text = si.m_aGolds[0].ToString();
				}
			}
		}

		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			CGNShopService si = itemman.GetShopService(i);

			bool foundevent = false;
			// The EXP and rank booster cases cast straight to CGNShopCountableService and assume
			// three tiers. The service counts as an event when any tier does: with tier flags
			// {false, true, false}, foundevent ends true.
			switch (si.m_ServiceType)
			{
			case CGNShopService.EService.SERVICE_EXPBOOSTER:
				{
					for (int s = 0; s < 3; s++)
					{
						((CGNShopCountableService)si).m_aDatas[s].m_Emblem = CGNGame.s_Cost_EXPBoostEmblem[s];
						((CGNShopCountableService)si).m_aDatas[s].m_IsEvent = CGNGame.s_Event_EXPBoost[s];
						if (CGNGame.s_Event_EXPBoost[s])
						{
							foundevent = true;
						}
					}
					si.m_IsEvent = foundevent;
				}
				break;
			case CGNShopService.EService.SERVICE_RANKBOOSTER:
				{
					for (int s = 0; s < 3; s++)
					{
						((CGNShopCountableService)si).m_aDatas[s].m_Emblem = CGNGame.s_Cost_RankBoostEmblem[s];
						((CGNShopCountableService)si).m_aDatas[s].m_IsEvent = CGNGame.s_Event_RankBoost[s];
						if (CGNGame.s_Event_RankBoost[s])
						{
							foundevent = true;
						}
					}
					si.m_IsEvent = foundevent;
				}
				break;
			case CGNShopService.EService.SERVICE_HOT7:
				si.m_aGolds[0] = CGNGame.s_Cost_Hot7Gold;
				si.m_IsEvent = CGNGame.s_Event_Hot7;
				m_aServiceOneUIs[i].m_ValueLabel.m_Component.text = si.m_aGolds[0].ToString();
				break;
			// The back-number service has no cost or event values to copy.
			case CGNShopService.EService.SERVICE_CHANGEBACKNUMBER:
				break;
			}
		}

		// The countable rows and the current selection are rebuilt so they show the costs that
		// were just written.
		SetupAllCountableServiceUIs();
	}

	/// <summary>
	/// Swaps every '2' in the label text for 2 plus the level's extra max items, then every '1' for
	/// 1 plus the level's extra free items. The '2' pass runs first, so its output then goes
	/// through the '1' replacement.
	/// </summary>
	void UpdateItemUseLabel()
	{
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		string outstring = m_ItemUseLabel.m_Component.text.Replace("2", (2 + CGNTeamStat.GetAddMaxOneItems(savedata.GetLevel())).ToString());
		outstring = outstring.Replace("1", (1 + CGNTeamStat.GetAddFreeOneItems(savedata.GetLevel())).ToString());
		m_ItemUseLabel.m_Component.text = outstring;
	}


	/// <summary>
	/// Shows the event sprite only when isevent is set, and pulses its alpha as sin(2π·gametime)/2
	/// + 0.5. The alpha stays within 0 to 1 and completes one cycle per unit of m_GameTime: at 0.25
	/// it is 1, and at 0.75 it is 0.
	/// </summary>
	void _UpdateSpecialUIEventSprite(bool isevent, CLHSUIComponent<UISprite> uisprite)
	{
		float gametime = CGNGame.s_Singleton.m_Value.m_GameTime;
		float alphavalue = (float)(Math.Sin((double)gametime * 2.0 * Math.PI)) / 2.0f + 0.5f;

		if (isevent)
		{
			uisprite.m_GameObject.SetActive(true);
			uisprite.m_Component.alpha = alphavalue;
		}
		else
		{
			uisprite.m_GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes the animated parts of the rows. The service list is read from the shop manager by
	/// the same index as the row array.
	/// </summary>
	void UpdateSpecialUI()
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;
		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			CGNShopItem si = itemman.GetShopItem(30000 + i);
			_UpdateSpecialUIEventSprite(si.m_IsEvent, m_aPotionOneUIs[i].m_EventSprite);
		}

		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			CSpecialOneUI sui = m_aServiceOneUIs[i];

			CGNShopService si = itemman.GetShopService(i);
			// When its effect is visible, a checked row's particle size is 0.117 and an unchecked
			// row's is 0.096.
			if (sui.m_Effect.gameObject.activeInHierarchy)
			{
				sui.m_Effect.maxParticleSize = (sui.m_CheckBox.m_Component.value ? 0.117f : 0.096f);
			}

			_UpdateSpecialUIEventSprite(si.m_IsEvent, m_aServiceOneUIs[i].m_EventSprite);

			// The type test is an exact match, so subclasses of CGNShopCountableService are not
			// treated as countable here. The tier buttons' event sprites follow only the service
			// that is currently selected.
			if (si.GetType() == typeof(CGNShopCountableService))
			{
				CGNShopCountableService sic = (CGNShopCountableService)si;
				if (si == m_CurrentService)
				{
					for (int j = 0; j < m_aBuyCountalbeServiceButtons.Length; j++)
					{
						_UpdateSpecialUIEventSprite(sic.m_aDatas[j].m_IsEvent, m_aBuyCountalbeServiceButtons[j].m_EventSprite);
					}
				}
			}
		}
	}


	/// <summary>
	/// Called when the waiting box closes, including by its cancel button. It only drops the stored
	/// box reference.
	/// </summary>
	void WaitingSpecialBuyCancelFunc(CLHSUIDialog.EModalResult result)
	{
		//first messagebox clear
		m_CharUIMessageBox = null;
	}

	/// <summary>
	/// Opens a modal, green "wating_for_buy" box with a cancel button and keeps it in
	/// m_CharUIMessageBox until WaitingSpecialBuyCancelFunc clears it.
	/// </summary>
	public void ShowSpecialBuyDlg()
	{
		CLHSNGUIMessageBox.StrParam sstr = new CLHSNGUIMessageBox.StrParam();
		sstr.Init();
		sstr.m_Z = -100.0f;
		sstr.m_Width = 350.0f;
		sstr.m_Height = 200.0f;
		sstr.m_Color = Color.green;
		sstr.m_Modal = true;
		sstr.m_CancelButton = true;
		sstr.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("wating_for_buy", sstr, WaitingSpecialBuyCancelFunc, null);
	}

	/// <summary>
	/// Rebuilds the countable rows and the Hot7 price, then reapplies the selection from the
	/// checkboxes. Potions are handled before services, so a checked service ends as the current
	/// selection.
	/// </summary>
	public void SetupAllCountableServiceUIs()
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;
		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			CGNShopService si = itemman.GetShopService(i);
			if (si.GetType() == typeof(CGNShopCountableService))
			{
				CGNShopCountableService sic = (CGNShopCountableService)si;
				m_aServiceOneUIs[i].SetupCountableServiceUIAndGetDetailString(sic);
			}
			if (si.m_ServiceType == CGNShopService.EService.SERVICE_HOT7)
			{
				si.m_aGolds[0] = CGNGame.s_Cost_Hot7Gold;
				m_aServiceOneUIs[i].m_ValueLabel.m_Component.text = si.m_aGolds[0].ToString();
			}
		}

		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			if (m_aPotionOneUIs[i].m_CheckBox.m_Component.value)
			{
				// The loop index is cast straight to EOneTime, and below to EService, so array
				// order must match the enum order.
				PotionActivated((CGNShopItem.EOneTime)i);
			}
		}

		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			if (m_aServiceOneUIs[i].m_CheckBox.m_Component.value)
			{
				ServiceActivated((CGNShopService.EService)i);
			}
		}
	}

	public void BuySpecialBoostSuccess()
	{
	}

	/// <summary>
	/// Writes the failure text in red. ServiceActivated sets the color back to white when it shows
	/// a detail string.
	/// </summary>
	public void BuySpecialBoostFailed()
	{
		m_CountableDetailLabel.m_Component.color = Color.red;
		m_CountableDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"buyspecialboostfail");
	}

	/// <summary>
	/// Before the row UIs are rebuilt, the counter-service state is first copied from the game's
	/// save data into m_CurrentSaveData, so the expiry shows up.
	/// </summary>
	public void BuySpecialBoostFailedDueToExpire()
	{
		m_CurrentSaveData.CopyCounterServiceInfoFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
		SetupAllCountableServiceUIs();
		m_CountableDetailLabel.m_Component.color = Color.red;
		m_CountableDetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"buyspecialboostfailduetoexpire");
	}

	/// <summary>
	/// The character dances only when the fatigue level from the game's save data is 0.
	/// </summary>
	public void BuyHot7Success(int num)
	{
		if (CGNSaveData.GetFatigueLevel((int)CGNGame.s_Singleton.m_Value.m_SaveData.m_Fatigue) == 0)
		{
			m_MyCharacter.SetDance(true);
		}
	}

	public void BuyHot7Failed(int num)
	{
	}

	/// <summary>
	/// Resets the detail text, clears both selections and disables the three buy buttons. It does
	/// not hide them or the selected-item group.
	/// </summary>
	void UnSelect()
	{
		m_DetailSpecialLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"defaultspecialdetail");
		m_CurrentOneTimeItem = null;
		m_CurrentService = null;
		m_Buy1SpecialButton.m_Component.isEnabled = false;
		m_Buy3SpecialButton.m_Component.isEnabled = false;
		m_Buy10SpecialButton.m_Component.isEnabled = false;
	}

	/// <summary>
	/// The selection comes from the checkboxes: the lowest-index checked potion becomes the current
	/// item, and the service selection is cleared. When no potion is checked, everything is
	/// unselected.
	/// </summary>
	public void PotionActivated(CGNShopItem.EOneTime onetimetype)
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;
		CLHSOutStringManager outstringman = CLHSOutStringManager.s_Singleton;

		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			if (m_aPotionOneUIs[i].m_CheckBox.m_Component.value)
			{
				m_CurrentOneTimeItem = itemman.GetShopItem(30000 + i);
				m_DetailSpecialLabel.m_Component.text = outstringman.GetOutString((CLHSIndexedString)m_CurrentOneTimeItem.m_Detail);
				m_CurrentService = null;
				m_SelectedSpecialGroup.SetActive(true);
				m_SelectedSpecialIcon.m_Component.spriteName = m_CurrentOneTimeItem.m_IconSpriteName;
				m_SelectedSpecialNameLabel.m_Component.text = outstringman.GetOutString((CLHSIndexedString)m_CurrentOneTimeItem.m_Title);
				m_SelectedSpecialGoldGroup.SetActive(true);
				m_SelectedSpecialGoldLabel.m_Component.text = m_CurrentOneTimeItem.m_aGolds[0].ToString();
				m_BuyServiceGroup.SetActive(true);
				m_BuyCountableGroup.SetActive(false);
				m_CountableDetailGroup.SetActive(false);
				m_Buy1SpecialButton.m_GameObject.SetActive(true);
				m_Buy3SpecialButton.m_GameObject.SetActive(true);
				m_Buy10SpecialButton.m_GameObject.SetActive(true);
				m_Buy1SpecialButton.m_Component.isEnabled = true;
				m_Buy3SpecialButton.m_Component.isEnabled = true;
				m_Buy10SpecialButton.m_Component.isEnabled = true;
				return;
			}
		}
		UnSelect();
	}

	/// <summary>
	/// Works like PotionActivated for services: the lowest-index checked service becomes
	/// m_CurrentService and the item selection is cleared. Countable services show the tier buttons
	/// or a detail string, and other services show gold-priced buy buttons.
	/// </summary>
	public void ServiceActivated(CGNShopService.EService servicetype)
	{
		CGNShopItemManager itemman = CGNShopItemManager.s_Singleton.m_Value;
		CLHSOutStringManager outstringman = CLHSOutStringManager.s_Singleton;

		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			if (m_aServiceOneUIs[i].m_CheckBox.m_Component.value)
			{
				m_CurrentService = itemman.GetShopService(i);
				m_CurrentOneTimeItem = null;

				string outstring = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)m_CurrentService.m_Detail);
				// On the more-rank-boost daily event, " 10" in the text becomes " 10" followed by
				// a green "(+10)" color tag, so "gain 10" shows as "gain 10(+10)".
				if (m_CurrentService.m_ServiceType == CGNShopService.EService.SERVICE_RANKBOOSTER &&
					CGNGameSetting.GetCurrentDailyEvent() == CGNGameSetting.EDailyEvent.EVENT_MORE_RANKBOOST)
				{
					outstring = outstring.Replace(" 10", " 10[80FF80](+10)[-]");
				}
				m_DetailSpecialLabel.m_Component.text = outstring;

				m_SelectedSpecialGroup.SetActive(true);
				m_SelectedSpecialIcon.m_Component.spriteName = m_CurrentService.m_IconSpriteName;
				m_SelectedSpecialNameLabel.m_Component.text = outstringman.GetOutString((CLHSIndexedString)m_CurrentService.m_Title);

				if (m_CurrentService.GetType() == typeof(CGNShopCountableService))
				{
					m_BuyServiceGroup.SetActive(false);

					CGNShopCountableService serviceasbc = (CGNShopCountableService)m_CurrentService;
					string detailstr = m_aServiceOneUIs[i].SetupCountableServiceUIAndGetDetailString(serviceasbc);
					// A null detail string means the tier buttons should be offered. Otherwise the
					// detail replaces them, and its color is reset to white from any earlier red
					// failure text.
					if (detailstr == null)
					{
						m_BuyCountableGroup.SetActive(true);
						m_CountableDetailGroup.SetActive(false);
					}
					else
					{
						m_BuyCountableGroup.SetActive(false);
						m_CountableDetailGroup.SetActive(true);
						m_CountableDetailLabel.m_Component.color = Color.white;
						m_CountableDetailLabel.m_Component.text = detailstr;
					}

					// Every tier button is enabled or disabled as one, depending on IsBuyable
					// against m_CurrentSaveData. Each label shows the tier's emblem cost and its
					// m_Data cut to int, followed by "times".
					bool buybable = serviceasbc.IsBuyable(m_CurrentSaveData);

					for (int j = 0; j < m_aBuyCountalbeServiceButtons.Length; j++)
					{
						CBuyCountableServiceButton bcsb = m_aBuyCountalbeServiceButtons[j];
						bcsb.m_Button.m_GameObject.SetActive(true);
						bcsb.m_Button.m_Component.isEnabled = buybable;
						bcsb.m_ValueLabel.m_Component.text = serviceasbc.m_aDatas[j].m_Emblem.ToString();
						bcsb.m_RatioLabel.m_Component.text = string.Format("{0}{1}", ((int)serviceasbc.m_aDatas[j].m_Data).ToString(), CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"times"));
						bcsb.m_BuyLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"charge");
					}

					m_SelectedSpecialGoldGroup.SetActive(false);
				}
				else
				{
					m_BuyServiceGroup.SetActive(true);
					m_BuyCountableGroup.SetActive(false);
					m_CountableDetailGroup.SetActive(false);
					m_SelectedSpecialGoldGroup.SetActive(true);
					m_SelectedSpecialGoldLabel.m_Component.text = m_CurrentService.m_aGolds[0].ToString();

					// Only Hot7 offers the 1, 3 and 10 purchase amounts, and the other plain
					// services keep only the single-buy button.
					if (servicetype == CGNShopService.EService.SERVICE_HOT7)
					{
						m_Buy1SpecialButton.m_GameObject.SetActive(true);
						m_Buy3SpecialButton.m_GameObject.SetActive(true);
						m_Buy10SpecialButton.m_GameObject.SetActive(true);
						m_Buy1SpecialButton.m_Component.isEnabled = true;
						m_Buy3SpecialButton.m_Component.isEnabled = true;
						m_Buy10SpecialButton.m_Component.isEnabled = true;
					}
					else
					{
						m_Buy1SpecialButton.m_GameObject.SetActive(true);
						m_Buy3SpecialButton.m_GameObject.SetActive(false);
						m_Buy10SpecialButton.m_GameObject.SetActive(false);
						m_Buy1SpecialButton.m_Component.isEnabled = true;
					}
				}
				return;
			}
		}
		UnSelect();
	}

	/// <summary>
	/// Unchecks every potion and service row, then clears the selection.
	/// </summary>
	public void SetAllButtonsUp()
	{
		for (int i = 0; i < m_aPotionOneUIs.Length; i++)
		{
			m_aPotionOneUIs[i].m_CheckBox.m_Component.value = false;
		}
		for (int i = 0; i < m_aServiceOneUIs.Length; i++)
		{
			m_aServiceOneUIs[i].m_CheckBox.m_Component.value = false;
		}

		UnSelect();
	}

	/// <summary>
	/// num is the amount sent with the purchase. A one-time item purchase is ignored unless the
	/// special window is open. It plays a sound and starts BuyItem with infinite duration on the
	/// master behaviour's coroutine runner.
	/// </summary>
	public void BuySpecialClicked(int num)
	{
		if (m_CurrentOneTimeItem != null)
		{
			if (m_WindowType != EWindowType.WINDOW_SPECIAL)
				return;

			CLHSSoundObject p = null;
			CLHSSoundObject.PlaySound(ref p, m_Owner.m_SoundManager, (CLHSIndexedString)"sound/game/button/maket_buy", CGNSaveData.s_EffectVolume, false, false, 0.0f, 0.0f);

			CGNTeamManagerBase teammanbase = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanbase.BuyItem((short)m_CurrentOneTimeItem.m_ID, num, CGNShopBuyable.EDuration.DUR_INFINITE), false));
		}
		else if (m_CurrentService != null)
		{
			CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

			// The back-number service opens its own UI here and starts no purchase.
			if ((CGNShopService.EService)m_CurrentService.m_ServiceType == CGNShopService.EService.SERVICE_CHANGEBACKNUMBER)
			{
				ShowChangeBacknumberUI();
			}
			else if ((CGNShopService.EService)m_CurrentService.m_ServiceType == CGNShopService.EService.SERVICE_HOT7)
			{
				CGNTeamManagerBase teammanbase = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

				// Hot7 is bought only when m_CurrentSaveData has fatigue above 0. Otherwise the
				// character just dances.
				if ((int)m_CurrentSaveData.m_Fatigue > 0)
				{
					CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanbase.BuyHot7(num), false));
				}
				else
				{
					m_MyCharacter.SetDance(true);
				}
			}

			// A sound plays for every service branch, including the back-number one. Hot7 gets the
			// drinking sound, and all others get the buy sound.
			CLHSSoundObject p = null;
			CLHSSoundObject.PlaySound(ref p, m_Owner.m_SoundManager, (CLHSIndexedString)((CGNShopService.EService)m_CurrentService.m_ServiceType == CGNShopService.EService.SERVICE_HOT7 ? "sound/game/button/hot7_drinking" : "sound/game/button/maket_buy"), CGNSaveData.s_EffectVolume, false, false, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// index picks the booster tier, matching the three buttons. The call does nothing unless the
	/// current service is exactly a CGNShopCountableService. EXP and rank boosters get their own
	/// sounds, then BuySpecialBoost starts with the service type and tier.
	/// </summary>
	public void BuyCountableServiceClicked(int index)
	{
		if (m_CurrentService == null)
		{
			return;
		}

		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

		CGNShopCountableService c = m_CurrentService.GetType() == typeof(CGNShopCountableService) ? (CGNShopCountableService)m_CurrentService : null;

		if (c == null)
		{
			return;
		}

		string outstr = null;

		switch (c.m_ServiceType)
		{
		case CGNShopService.EService.SERVICE_EXPBOOSTER:
			outstr = "sound/game/button/exp_booster";
			break;
		case CGNShopService.EService.SERVICE_RANKBOOSTER:
			outstr = "sound/game/button/rank_booster";
			break;
		}

		if (outstr != null)
		{
			CLHSSoundObject p = null;
			CLHSSoundObject.PlaySound(ref p, m_Owner.m_SoundManager, (CLHSIndexedString)outstr, CGNSaveData.s_EffectVolume, false, false, 0.0f, 0.0f);
		}

		CGNTeamManagerBase teammanbase = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanbase.BuySpecialBoost(m_CurrentService.m_ServiceType, index), false));
	}
}
