/*
 * Runs the character screen's discount popups (potions, payment bonus, payment discount, equipment
 * bundle) and its initial setting and profile panels. Buy buttons start team-manager coroutines or
 * billing purchases, and results come back through the Process...Success/Fail methods. Those set
 * m_DontQueryDiscountClosing, so the shared close handlers hide the panel without asking first.
 * Any other close plays a sound and opens a yes/no box; its MR_YES callback can cancel the payment
 * bonus, restore equipment from the game save data, hide all four discount panels and leave the
 * popup state. UpdateTimerDiscountUI has to run every frame so close buttons become usable after
 * two seconds.
 */
using System;
using TALDELOR;

public partial class CGNCharUI : IDisposable
{
    /// <summary>
    /// Picks the equipment candidate to show in discount slot index (0 body, 1 gloves, 2 shoes)
    /// next to itemcode. A candidate sits past shop list positions 0 and 1, is not owned, does not
    /// have attribute bit 1 set, and has a minimum level within nine below the current level. With
    /// no current item it returns the first candidate in list order, or 0 if there is none.
    /// </summary>
    private int GetNextOrPreDiscountedEquip(int index, int itemcode, int dir)
    {
        CGNShopItemManager itemManager = CGNShopItemManager.s_Singleton.m_Value;
        // Codes 0 and 1 count as an empty slot, matching the loops below, which skip list
        // positions 0 and 1.
        CGNShopItem curItem = (itemcode == 0 || itemcode == 1) ? null : itemManager.GetShopItem(itemcode);
        CGNShopItem.EPart findPart = CGNShopItem.EPart.PART_NONE;
        switch (index)
        {
            case 0: findPart = CGNShopItem.EPart.PART_BODY; break;
            case 1: findPart = CGNShopItem.EPart.PART_GLOVES; break;
            case 2: findPart = CGNShopItem.EPart.PART_SHOES; break;
            // Any other slot index yields 0, the same value used for "no item".
            default: return 0;
        }
        if (curItem == null)
        {
            for (int i = 0; i < itemManager.m_ShopItems.Count; i++)
            {
                if (i == 0 || i == 1) continue;
                CGNShopItem c = itemManager.GetShopItem(i);
                if (c == null) continue;
                if (IsOwned(c) == true) continue;
                if (c.m_Attr.IsAttrSet(1u) == true) continue;
                // The level window is inclusive: at level 15, minimum levels 6 through 15 pass and
                // 5 or 16 are skipped.
                if (c.m_MinLevel > m_CurrentSaveData.m_Level || c.m_MinLevel < m_CurrentSaveData.m_Level - 9) continue;
                if (c.m_Part == findPart) return c.m_ID;
            }
            return 0;
        }
        else
        {
            int start, dt;
            // A positive dir scans from the end toward the start. The last match seen before
            // reaching curItem is then the closest candidate above it in list order. A negative
            // dir scans forward and finds the closest candidate below it.
            if (dir > 0)
            {
                start = itemManager.m_ShopItems.Count - 1;
                dt = -1;
            }
            else
            {
                start = 0;
                dt = 1;
            }
            CGNShopItem next = null;
            for (int i = start; (dt > 0 && i < itemManager.m_ShopItems.Count) || (dt < 0 && i >= 0); i += dt)
            {
                if (i == 0 || i == 1) continue;
                CGNShopItem c = itemManager.GetShopItem(i);
                if (c == null) continue;
                if (IsOwned(c) == true) continue;
                if (c.m_Attr.IsAttrSet(1u) == true) continue;
				if (c.m_MinLevel > m_CurrentSaveData.m_Level || c.m_MinLevel < m_CurrentSaveData.m_Level - 9) continue;
                if (c.m_Part == findPart)
                {
                    if (c == curItem)
                    {
                        // If curItem is the first match met in this scan direction, it has no
                        // neighbour on that side and its own id is returned, so stepping stops at
                        // the ends and does not wrap around.
                        return next != null ? next.m_ID : curItem.m_ID;
                    }
                    next = c;
                }
            }
            // Reached only when curItem is not among the current candidates, for example because
            // it is now owned. This returns the last match seen: the lowest-positioned candidate
            // for dir > 0, the highest for dir < 0, or curItem itself if there is none.
            return next != null ? next.m_ID : curItem.m_ID;
        }
    }

    public void ShowEquipDiscountUI()
    {
        // Clearing the no-confirm flag makes a player-initiated close ask before discarding the
        // offer. The close button starts disabled, and UpdateTimerDiscountUI enables it after two
        // seconds.
        m_ShowEquipDiscountUI = false;
        HideUIsForPopup();
        m_DontQueryDiscountClosing = false;
        m_EquipDiscountPanel.SetActive(true);
        m_EquipDiscountCloseButton.m_Component.isEnabled = false;
        m_EquipDiscountBuyButton.m_Component.isEnabled = true;
        m_MyCharViewPanel.m_GameObject.SetActive(true);
    }

    public void ShowEquipDiscountUIFirst()
    {
    }

    /// <summary>
    /// Each panel's timer grows only while that panel is active in the hierarchy. Once a timer
    /// passes 2.0 seconds, that panel's close button is enabled, so an offer cannot be dismissed at
    /// once.
    /// </summary>
    void UpdateTimerDiscountUI()
    {
        if (m_PaymentBonusPanel.activeInHierarchy == true)
        {
            m_PaymentBonusUITime += CLHSTime.s_DeltaTime;
            if (m_PaymentBonusUITime > 2.0f) m_PaymentBonusCloseButton.m_Component.isEnabled = true;
        }
        if (m_PaymentDiscountPanel.activeInHierarchy == true)
        {
            m_PaymentDiscountUITime += CLHSTime.s_DeltaTime;
            if (m_PaymentDiscountUITime > 2.0f) m_PaymentDiscountCloseButton.m_Component.isEnabled = true;
        }
        if (m_EquipDiscountPanel.activeInHierarchy == true)
        {
            m_EquipDiscountUITime += CLHSTime.s_DeltaTime;
            if (m_EquipDiscountUITime > 2.0f) m_EquipDiscountCloseButton.m_Component.isEnabled = true;
        }
    }

    /// <summary>
    /// After a purchase fails for lack of money or emblem, the next close of an open potion or
    /// equipment panel skips the confirmation box. The payment panels are not affected.
    /// </summary>
    public void DiscountFailedDueLackOfMoneyOrEmblem()
    {
        if (m_PotionDiscountPanel.activeInHierarchy == true)
        { 
            m_DontQueryDiscountClosing = true;
        }
        
        if (m_EquipDiscountPanel.activeInHierarchy == true)
        {
            m_DontQueryDiscountClosing = true;
        }
    }

    void DiscountFailMessageFunc(CLHSUIDialog.EModalResult result)
    {
        // Drops the stored box reference once the box has reported its result.
        m_CharUIMessageBox = null;
    }

    void ShowDiscountFailMessageBox(string msgcode)
    {
        // Any box already held in m_CharUIMessageBox is destroyed before the new one is stored
        // there.
        DestroyCharUIMessageBox();
        CLHSNGUIMessageBox.StrParam strParam = new CLHSNGUIMessageBox.StrParam();
        strParam.Init();
        strParam.m_UICamera = m_UICamera.GetComponent<UICamera>();
        strParam.m_Z = -100.0f;
        strParam.m_Width = 350.0f;
        strParam.m_Height = 200.0f;
        strParam.m_Color = UnityEngine.Color.red;
        strParam.m_Modal = true;
        strParam.m_ConfirmButton = true;
        strParam.m_ConvertToOutString = true;

        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(msgcode, strParam, DiscountFailMessageFunc, null);
    }

    /// <summary>
    /// Only MR_YES acts. Any other answer leaves the discount panel open.
    /// </summary>
    void DiscountCloseMessageFunc(CLHSUIDialog.EModalResult result)
    {
        m_CharUIMessageBox = null;
        if (result == CLHSUIDialog.EModalResult.MR_YES)
        {
            if (m_PaymentBonusPanel.activeInHierarchy == true)
            {
                // The server-side cancel coroutine runs only when the payment bonus panel was the
                // one open.
                CGNTeamManagerBase tm = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
                CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.PaymentBonusCanceled(), false));
            }
            if (m_EquipDiscountPanel.activeInHierarchy == true)
            {
                // Overwrites the previewed save data with the game's save data, undoing equipment
                // tried on in the discount panel, and then re-equips the restored parts.
                m_CurrentSaveData.CopyDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
                EquipCurrentParts();
            }
            // All four panels are hidden whichever one asked, so one confirmation covers them all.
            m_PotionDiscountPanel.SetActive(false);
            m_PaymentBonusPanel.SetActive(false);
            m_PaymentDiscountPanel.SetActive(false);
            m_EquipDiscountPanel.SetActive(false);
            // Returns to the ranking or friend UI only when social features are enabled and a
            // Facebook session is open; otherwise the normal popup-closed path runs.
            if (CGNRankingManager.s_IsSocialEnabled == true && m_Facebook != null && m_Facebook.IsSessionOpened() == true) ShowRankingOrFriendUI();
            else PopupClosed();
        }
    }

    /// <summary>
    /// Yes/no variant of the message box. Its answer goes to DiscountCloseMessageFunc.
    /// </summary>
    void ShowDiscountCloseMessageBox(string msgcode)
    {
        DestroyCharUIMessageBox();
        CLHSNGUIMessageBox.StrParam strParam = new CLHSNGUIMessageBox.StrParam();
        strParam.Init();
        strParam.m_UICamera = m_UICamera.GetComponent<UICamera>();
        strParam.m_Z = -100.0f;
        strParam.m_Width = 220.0f;
        strParam.m_Height = 220.0f;
        strParam.m_Color = UnityEngine.Color.red;
        strParam.m_Modal = true;
        strParam.m_YesButton = true;
        strParam.m_NoButton = true;
        strParam.m_ConvertToOutString = true;

        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(msgcode, strParam, DiscountCloseMessageFunc, null);
    }

    public void ProcessBuyDiscountedPotionsSuccess(int num)
    {
        // Setting the flag before calling the close handler makes it hide the panel directly
        // instead of asking.
        m_DontQueryDiscountClosing = true;
        PotionDiscountPanelCloseClicked();
    }

    public void ProcessBuyDiscountedPotionsFail(int num, bool msgbox)
    {
        // A false msgbox closes the panel silently. A true one shows the failure box and leaves
        // the panel open.
        if (msgbox == false)
        {
            m_DontQueryDiscountClosing = true;
            PotionDiscountPanelCloseClicked();
        }
        else ShowDiscountFailMessageBox("potiondiscountfailed");
    }

    public void ProcessBuyDiscountedEquipSuccess(int item1, int item2, int item3)
    {
        // Removes what is worn in part slots 0, 3 and 4. It then wears each chosen item from
        // m_aEquipDiscountItems, not the item arguments, skipping entries of 0, which mean an
        // empty slot.
        TakeOffItem(m_CurrentSaveData.m_aPartItemIndices[0]);
        TakeOffItem(m_CurrentSaveData.m_aPartItemIndices[3]);
        TakeOffItem(m_CurrentSaveData.m_aPartItemIndices[4]);
        for (int i = 0; i < m_aEquipDiscountItems.Length; i++)
        {
            if (m_aEquipDiscountItems[i] != 0) WearItem(m_aEquipDiscountItems[i]);
        }
        m_DontQueryDiscountClosing = true;
        EquipDiscountCloseClicked();
    }

    public void ProcessBuyDiscountedEquipFail(int item1, int item2, int item3, bool msgbox)
    {
        // Same choice as the potion failure: close silently, or keep the panel open and show a
        // failure box.
        if (msgbox == false)
        {
            m_DontQueryDiscountClosing = true;
            EquipDiscountCloseClicked();
        }
        else ShowDiscountFailMessageBox("equipdiscountfailed");
    }

    public void PotionDiscountPanel1Clicked()
    {
        // Only the single-potion purchase disables all potion buy buttons before the request
        // coroutine starts.
        for (int i = 0; i < m_aPotionDiscountOnePanels.Length; i++) m_aPotionDiscountOnePanels[i].m_BuyButton.m_Component.isEnabled = false;
        CGNTeamManagerBase tm = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.BuyDiscountedPotions(1), false));
    }

    public void PotionDiscountPanel3Clicked()
    {
        CGNTeamManagerBase tm = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.BuyDiscountedPotions(3), false));
    }

    public void PotionDiscountPanel10Clicked()
    {
        CGNTeamManagerBase tm = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.BuyDiscountedPotions(10), false));
    }

    public void PotionDiscountPanelCloseClicked()
    {
        // Shared by the close button and the success/fail paths. With the flag clear, it only
        // plays a sound and asks, returning before anything is hidden.
        if (m_DontQueryDiscountClosing == false)
        {
            CLHSSoundObject soundobj = null;
            CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume);
            ShowDiscountCloseMessageBox("discountclose_potions");
            return;
        }
        m_PotionDiscountPanel.SetActive(false);
        PopupClosed();
    }

    public void PaymentBonusPurchaseClicked()
    {
        // Does nothing while billing is unavailable or a purchase is in progress or unconfirmed,
        // so repeated taps do not start a second purchase.
        if (CLHSBillingBase.IsValid() == false) return;
        if (CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase == true || CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed == true) return;

        m_DontQueryDiscountClosing = true;
        // Stores ShowPaymentBonusUI as the UI to show again after the purchase. The flag is set
        // first so that closing later needs no confirmation.
        m_ShowingUIAfterPurchase = ShowPaymentBonusUI;
        m_PaymentBonusPanel.SetActive(false);
        ShowBillingResultUI(CLHSOutStringManager.s_Singleton.GetOutString("paymentbonus"));
        CLHSBillingBase.s_Singleton.m_Value.PurchaseItem(c_PaymentBonusItemCode);
    }

    /// <summary>
    /// Close handler for the payment bonus panel. Like the payment discount panel, it uses the
    /// "discountclose_payment" message.
    /// </summary>
    public void PaymentBonusPurchaseClosed()
    {
        if (m_DontQueryDiscountClosing == false)
        {
            CLHSSoundObject soundobj = null;
            CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume);
            ShowDiscountCloseMessageBox("discountclose_payment");
            return;
        }
        m_PaymentBonusPanel.SetActive(false);
        PopupClosed();
    }

    public void PaymentDiscountPurchaseClicked()
    {
        if (CLHSBillingBase.IsValid() == false) return;
        if (CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase == true || CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed == true) return;

        // Same flow as the payment bonus purchase, but with the 50% discount item code and
        // ShowPaymentDiscountUI as the follow-up UI.
        m_DontQueryDiscountClosing = true;
        m_ShowingUIAfterPurchase = ShowPaymentDiscountUI;
        m_PaymentDiscountPanel.SetActive(false);
        ShowBillingResultUI(CLHSOutStringManager.s_Singleton.GetOutString("paymentdiscount"));
        CLHSBillingBase.s_Singleton.m_Value.PurchaseItem(c_Payment50DiscountItemCode);
    }

    public void PaymentDiscountPurchaseClosed()
    {
        if (m_DontQueryDiscountClosing == false)
        {
            CLHSSoundObject soundobj = null;
            CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume);
            ShowDiscountCloseMessageBox("discountclose_payment");
            return;
        }
        m_PaymentDiscountPanel.SetActive(false);
        PopupClosed();
    }

    /// <summary>
    /// gobj is the clicked button's GameObject. It is matched against each slot's previous button
    /// to find the slot index, which is also the part index GetNextOrPreDiscountedEquip expects.
    /// </summary>
    public void EquipDiscountPreviousClicked(object gobj)
    {
        for (int i = 0; i < m_aEquipDiscountOnePanels.Length; i++)
        {
            if ((UnityEngine.GameObject)gobj == m_aEquipDiscountOnePanels[i].m_PreviousButton.m_GameObject)
            {
                m_aEquipDiscountItems[i] = GetNextOrPreDiscountedEquip(i, m_aEquipDiscountItems[i], -1);
                m_aEquipDiscountOnePanels[i].SetItem(m_aEquipDiscountItems[i]);
            }
        }
    }

    /// <summary>
    /// Mirror of the previous handler. A dir of 1 moves to the closest candidate above the current
    /// one in shop list order.
    /// </summary>
    public void EquipDiscountNextClicked(object gobj)
    {
        for (int i = 0; i < m_aEquipDiscountOnePanels.Length; i++)
        {
            if ((UnityEngine.GameObject)gobj == m_aEquipDiscountOnePanels[i].m_NextButton.m_GameObject)
            {
                m_aEquipDiscountItems[i] = GetNextOrPreDiscountedEquip(i, m_aEquipDiscountItems[i], 1);
                m_aEquipDiscountOnePanels[i].SetItem(m_aEquipDiscountItems[i]);
            }
        }

    }

    public void EquipDiscountBuyClicked()
    {
        // The buy button stays disabled while the request runs and is enabled again only by
        // ShowEquipDiscountUI.
        m_EquipDiscountBuyButton.m_Component.isEnabled = false;
        CGNTeamManagerBase tm = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tm.BuyDiscountedEquip(m_aEquipDiscountItems[0], m_aEquipDiscountItems[1], m_aEquipDiscountItems[2]), false));
    }

    public void EquipDiscountCloseClicked()
    {
        if (m_DontQueryDiscountClosing == false)
        {
            CLHSSoundObject soundobj = null;
            CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_SoundManager, "sound/game/button/maket_etc", CGNSaveData.s_EffectVolume);
            ShowDiscountCloseMessageBox("discountclose_equip");
            return;
        }
        m_EquipDiscountPanel.SetActive(false);
        PopupClosed();
    }

    public CLHSUIComponent<UIPanel> m_SexPanel { get; private set; }

    void InitInitSettingUI()
    {
        // Builds the initial setting panel from its prefab and attaches it under m_CharPanel,
        // keeping its transform. Texts, font and atlas are localized before it is hidden.
        UnityEngine.GameObject prefab = CLHSUtilFuncs.LoadResource<UnityEngine.GameObject>("GUI/CharInitSettingPanel");
        m_InitSettingPanel = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_InitSettingPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_InitSettingPanel);
        m_SexPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_InitSettingPanel, "SexPanel");
        m_BackNumberPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_InitSettingPanel, "BackNumberPanel");
        m_BackNumber1Label = CLHSUIComponent<UILabel>.CreateUIComponent(m_InitSettingPanel, "BackNumber1Label");
        m_BackNumber10Label = CLHSUIComponent<UILabel>.CreateUIComponent(m_InitSettingPanel, "BackNumber10Label");
        m_MaleCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_InitSettingPanel, "MaleCheck");
        m_FemaleCheck = CLHSUIComponent<UIToggle>.CreateUIComponent(m_InitSettingPanel, "FemaleCheck");
        m_InitConfirmButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_InitSettingPanel, "ConfirmButton");
        m_InitCancelButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_InitSettingPanel, "CancelButton");
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_InitSettingPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_InitSettingPanel);
        // Raises the render queue of the panel's particles by 1000.
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_InitSettingPanel, 1000);
        m_InitSettingPanel.SetActive(false);

        prefab = CLHSUtilFuncs.LoadResource<UnityEngine.GameObject>("GUI/MyProfilePanel2");
        m_ProfilePanel = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_ProfilePanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_ProfilePanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_ProfilePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_ProfilePanel);
        m_CustomNicknameGuideLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "CustomNNGuide");
		m_ProfileWinLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "WinLabel");
		m_ProfileLoseLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "LoseLabel");
		m_ProfileDrawLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "DrawLabel");
		m_ProfileAbandonLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "AbandonLabel");
		m_RidiculeGuideLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ProfilePanel, "RidiculeGuide");
		m_CustomNicknameInput = CLHSUIComponent<UIInput>.CreateUIComponent(m_ProfilePanel, "CustomNNInput");
		m_RidiculeInput = CLHSUIComponent<UIInput>.CreateUIComponent(m_ProfilePanel, "RidiculeInput");
        m_ProfileCancelButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_ProfilePanel, "CancelButton");
		m_aStandingToggles[0] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_ProfilePanel, "Standing0Check");
		m_aStandingToggles[1] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_ProfilePanel, "Standing1Check");
		m_aStandingToggles[2] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_ProfilePanel, "Standing2Check");
		m_aStandingToggles[3] = CLHSUIComponent<UIToggle>.CreateUIComponent(m_ProfilePanel, "Standing3Check");

        // Portrait buttons are cloned from the PicButton template into SelectionPanel.
        UnityEngine.GameObject parent = CLHSUtilFuncs.FindTransformRecursively(m_ProfilePanel.transform, "SelectionPanel").gameObject;
        UnityEngine.GameObject orgPrefab = CLHSUtilFuncs.FindTransformRecursively(m_ProfilePanel.transform, "PicButton").gameObject;

        // Lays out 30 buttons in 5 columns and 6 rows, 30 units apart. For i = 7, x = 2 and y = 1,
        // giving local position (0, 45). i = 0 lands at (-60, 75) and i = 29 at (60, -75). Sprites
        // are named pic_01 to pic_30.
        m_aPortraitButtons = new UIButton[30];
        for (int i = 0; i < m_aPortraitButtons.Length; i++)
        {
            UnityEngine.GameObject copyedPrefab = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(orgPrefab);
            int x = (i % 5);
            int y = (i / 5);
            copyedPrefab.transform.localPosition = new UnityEngine.Vector3(30 * (x - 2), -(30 * (y - 3) + 15), 0);
            CLHSUtilFuncs.AttachToParentWithoutTransformChange(parent, copyedPrefab);
            m_aPortraitButtons[i] = copyedPrefab.GetComponent<UIButton>();
            m_aPortraitButtons[i].normalSprite = String.Format("pic_{0:D2}", i + 1);
        }
        // The template is hidden only after every copy has been made from it.
        orgPrefab.SetActive(false);
		m_BigPortraitSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_ProfilePanel, "PortraitDetailPic");
		m_BigPortraitTexture = CLHSUIComponent<UITexture>.CreateUIComponent(m_ProfilePanel, "PortraitDetailTexture");
		m_BigPortrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, m_BigPortraitSprite.m_Component, m_BigPortraitTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);

        // The static portrait info table is filled only once, sized to the 30 buttons, from each
        // button's child sprite name. Entries without a child sprite keep their default name.
        if (CGNTeam.s_aPortraitInfos == null)
        {
            CGNTeam.s_aPortraitInfos = new CGNTeam.StrPortraitInfo[m_aPortraitButtons.Length];
            for (int i = 0; i < CGNTeam.s_aPortraitInfos.Length; i++)
            {
                UISprite sprite = m_aPortraitButtons[i].GetComponentInChildren<UISprite>();
                if (sprite != null) CGNTeam.s_aPortraitInfos[i].m_SpriteName = sprite.spriteName;
            }
        }
        SetupPortraitSetting();
		m_ProfilePanel.SetActive(false);
    }

    void DisposeInitSettingUI()
    {
        // Clears the UI component references and destroys both panels created in
        // InitInitSettingUI.
        m_BackNumber1Label = m_BackNumber10Label = null;
        m_MaleCheck = m_FemaleCheck = null;
        m_SexPanel = m_BackNumberPanel = null;
        m_InitConfirmButton = m_InitCancelButton = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_InitSettingPanel);

		m_ProfileWinLabel = m_ProfileLoseLabel = m_ProfileDrawLabel = m_ProfileAbandonLabel = m_CustomNicknameGuideLabel = m_RidiculeGuideLabel = null;
		m_CustomNicknameInput = m_RidiculeInput = null;
        m_ProfileCancelButton = m_ProfileConfirmButton = null;
        for (int i = 0; i < m_aStandingToggles.Length; i++) m_aStandingToggles[i] = null;
        m_aPortraitButtons = null;
        m_BigPortrait = null;
		m_BigPortraitSprite = null;
		m_BigPortraitTexture = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_ProfilePanel);
    }

    /// <summary>
    /// Shared setup for both entry points: hides tabs, the profile button and the character view,
    /// then refreshes the back number labels before showing the panel.
    /// </summary>
    void _ShowInitSettingUI(bool allbottom)
    {
        CheckPopupClosed();
        HideTabs(allbottom);
        m_ProfileButton.m_GameObject.SetActive(false);
        m_MyCharViewPanel.m_GameObject.SetActive(false);
        UpdateBackNumber();
        m_InitSettingPanel.SetActive(true);
    }

    public void ShowInitSettingUI()
    {
        // First-time setting selects male by default and hides Cancel, so the player has to
        // confirm.
        _ShowInitSettingUI(true);
        m_SexPanel.m_GameObject.SetActive(false);
        MaleActivated();
        UnityEngine.Vector3 vec = m_InitSettingPanel.transform.localPosition;
        vec.y = 0;
        m_InitSettingPanel.transform.localPosition = vec;
        m_InitCancelButton.m_GameObject.SetActive(false);
    }

    public void ShowChangeBacknumberUI()
    {
        // Back number change leaves the sex selection alone and shows Cancel.
        _ShowInitSettingUI(true);
        m_SexPanel.m_GameObject.SetActive(false);
        UnityEngine.Vector3 vec = m_InitSettingPanel.transform.localPosition;
        vec.y = 0;
        m_InitSettingPanel.transform.localPosition = vec;
        m_InitCancelButton.m_GameObject.SetActive(true);
    }

    /// <summary>
    /// Syncs the sex toggles to the save data and rebuilds the back number from the labels. An
    /// empty tens label counts as 0, so "" and "7" give 7, and "4" and "7" give 47. A mismatch with
    /// the save data relabels from the saved value.
    /// </summary>
    void UpdateInitSettingUI()
    {
        if (m_CurrentSaveData.m_Sex == CGNSaveData.ESex.SEX_FEMALE) m_FemaleCheck.m_Component.value = true;
        else m_MaleCheck.m_Component.value = true;
        int backnumber = 0;
        if (String.IsNullOrEmpty(m_BackNumber10Label.m_Component.text) == false) backnumber = int.Parse(m_BackNumber10Label.m_Component.text) * 10;
        backnumber += int.Parse(m_BackNumber1Label.m_Component.text);
        if (backnumber != m_CurrentSaveData.m_BackNumber) UpdateBackNumber();
    }

    void WaitingInitSettingCancelFunc(CLHSUIDialog.EModalResult result)
    {
        m_CharUIMessageBox = null;
    }

    public void ShowInitSettingDlg()
    {
        CLHSNGUIMessageBox.StrParam strParam = new CLHSNGUIMessageBox.StrParam();
        strParam.Init();
        strParam.m_UICamera = m_UICamera.GetComponent<UICamera>();
        strParam.m_Z = -100.0f;
        strParam.m_Width = 350.0f;
        strParam.m_Height = 200.0f;
        strParam.m_Color = UnityEngine.Color.green;
        strParam.m_Modal = true;
        strParam.m_CancelButton = true;
        strParam.m_ConvertToOutString = true;

        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("wating_for_response", strParam, WaitingInitSettingCancelFunc, null);
    }

    /// <summary>
    /// Clamps the back number to the range 0 through c_SkillLotteryRank5Gold before labelling it
    /// and passing it to the character model.
    /// </summary>
    void UpdateBackNumber()
    {
        if (m_CurrentSaveData.m_BackNumber < 0) m_CurrentSaveData.m_BackNumber = 0;
        if (m_CurrentSaveData.m_BackNumber > c_SkillLotteryRank5Gold) m_CurrentSaveData.m_BackNumber = c_SkillLotteryRank5Gold;
        // At the upper bound, both digit labels read "0".
        if (m_CurrentSaveData.m_BackNumber == c_SkillLotteryRank5Gold)
        {
            m_BackNumber1Label.m_Component.text = "0";
            m_BackNumber10Label.m_Component.text = "0";
        }
        else
        {
            // For 23, the ones label shows "3" and the tens label "2". For 7, the tens label is
            // left empty.
            m_BackNumber1Label.m_Component.text = (m_CurrentSaveData.m_BackNumber % 10).ToString();
            m_BackNumber10Label.m_Component.text = m_CurrentSaveData.m_BackNumber >= 10 ? (m_CurrentSaveData.m_BackNumber / 10).ToString() : String.Empty;
        }
        m_MyCharacter.SetBackNumber(m_CurrentSaveData.m_BackNumber);
    }

	void SetProfileLabel(CLHSUIComponent<UILabel> label, string code, int data)
	{
		// Produces the localized text, a space and the number.
		label.m_Component.text = String.Format("{0} {1}", CLHSOutStringManager.s_Singleton.GetOutString(code), data);
	}

	public void ShowMyProfileUI()
	{
		HideUIsForPopup();
		m_ProfilePanel.SetActive(true);
        ShowMyStanding(-1);
		m_CustomNicknameGuideLabel.m_Component.color = UnityEngine.Color.white;
		m_CustomNicknameGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("customnnguide");
		m_CustomNicknameInput.m_Component.value = m_CurrentSaveData.m_NickName;
		m_RidiculeGuideLabel.m_Component.color = UnityEngine.Color.white;
		m_RidiculeGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("ridiculeguide");
		m_RidiculeInput.m_Component.value = m_CurrentSaveData.m_CustomRidiculeMessage;
		CheckStaticRidiculeMessageTime();
        SetupPortraitSetting();
	}

    /// <summary>
    /// A negative code picks the first standing toggle that is on. If none is on, code stays -1 and
    /// falls to standing 0. The win, lose, draw and abandon counts are cast to int for display.
    /// </summary>
    public void ShowMyStanding(int code)
    {
        if (code < 0)
        {
            for (int i = 0; i < m_aStandingToggles.Length; i++)
            {
                if (m_aStandingToggles[i].m_Component.value == true)
                {
                    code = i;
                    break;
                }
            }
        }

        CGNSaveData.CStanding g;
        switch (code)
        {
            case 1: g = m_CurrentSaveData.m_Standing1; break;
            case 2: g = m_CurrentSaveData.m_Standing2; break;
            case 3: g = m_CurrentSaveData.m_Standing3; break;
            default: g = m_CurrentSaveData.m_Standing0; break;
        }
		SetProfileLabel(m_ProfileWinLabel, "profilewin", (int)g.m_NumWin);
		SetProfileLabel(m_ProfileLoseLabel, "profilelose", (int)g.m_NumLose);
		SetProfileLabel(m_ProfileDrawLabel, "profiledraw", (int)g.m_NumDraw);
		SetProfileLabel(m_ProfileAbandonLabel, "profileabandon", (int)g.m_NumAbandon);
    }
	/// <summary>
	/// While the current time is before the shared static time, both guide labels turn red with the
	/// "cannot_change_ridicule" text and true is returned. ShowMyProfileUI calls this after setting
	/// the white default texts, so this override wins.
	/// </summary>
	public bool CheckStaticRidiculeMessageTime()
	{
		if (CLHSTime.GetCurrentDateTime() < CGNSaveData.s_StaticRidiculeMessageTime)
		{
			m_CustomNicknameGuideLabel.m_Component.color = UnityEngine.Color.red;
			m_CustomNicknameGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("cannot_change_ridicule");
			m_RidiculeGuideLabel.m_Component.color = UnityEngine.Color.red;
			m_RidiculeGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("cannot_change_ridicule");
			return true;
		}
		return false;
	}

    /// <summary>
    /// Shows the success text in green, then starts a coroutine that sends this player's rank
    /// through the ranking manager.
    /// </summary>
    public void SetCustomNicknameSuccess()
    {
        m_CustomNicknameGuideLabel.m_Component.color = UnityEngine.Color.green;
		m_CustomNicknameGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("setcustomnnsuccess");
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(CGNRankingManager.s_Singleton.m_Value.SendMyRank(false, false), false));
    }
}
