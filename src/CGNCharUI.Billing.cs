/*
 * Builds and drives the character screen's purchase popups: the emblem store, the purchase result,
 * gold exchange, coupon entry, the reward summary and the VIP code entry panel. InitBillingUI
 * creates every panel hidden, DisposeBillingUI destroys them, and UpdateBillingUI re-evaluates
 * button enablement each time it runs from the billing singleton's busy flags and
 * m_StoreListIsSet. A purchase runs from EmblemBuyClicked through ShowBillingResultUI to
 * PurchaseItem, and the outcome arrives later through PurchaseConfirmed or PurchaseConfirmFailed,
 * which rewrite the result label and set m_BillingSuccess. Closing a panel consults
 * m_ShowingUIAfterPurchase, m_ShowingUIAfterGoldExchange, m_ShowGoldExchangeUIAfterBilling and
 * m_GameSelectBilling to decide what opens next.
 */
using UnityEngine;
using System;
using TALDELOR;
using ParticleSystem = UnityEngine.ParticleSystem;

public partial class CGNCharUI : IDisposable
{
    /// <summary>
    /// Creates the six popup panels under m_CharPanel and leaves each one inactive, so it must run
    /// before any Show method or UpdateBillingUI touches them; m_UICamera and m_CharPanel have to
    /// exist already.
    /// </summary>
    void InitBillingUI()
    {
        // --- Billing
        GameObject prefab_shopping = CLHSUtilFuncs.LoadResource<GameObject>("GUI/PaymentPanel");
        // Every panel gets the same sequence: instantiate, attach to m_CharPanel keeping its
        // prefab transform, apply the current GUI font, swap the language atlas, replace strings
        // with localized ones, and raise particle render queues by 1000.
        m_BillingPanel = (GameObject)GameObject.Instantiate(prefab_shopping);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_BillingPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_BillingPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_BillingPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_BillingPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_BillingPanel, 1000);

        // The five store rows pair an item code with a child panel by name; the same codes must be
        // in the RetrieveStoreList request or GetPurchasableItem finds nothing for them.
        m_aBillingOnePanels[0] = new CBillingOnePanel();
        m_aBillingOnePanels[0].Setup("emblem10", m_BillingPanel, "Selection1Panel", "10");
        m_aBillingOnePanels[1] = new CBillingOnePanel();
        m_aBillingOnePanels[1].Setup( "emblem30", m_BillingPanel, "Selection2Panel", "33");
        m_aBillingOnePanels[2] = new CBillingOnePanel();
		m_aBillingOnePanels[2].Setup("emblem100", m_BillingPanel, "Selection3Panel", "120");
        m_aBillingOnePanels[3] = new CBillingOnePanel();
		m_aBillingOnePanels[3].Setup("emblem390", m_BillingPanel, "Selection4Panel", "390");
        m_aBillingOnePanels[4] = new CBillingOnePanel();
		m_aBillingOnePanels[4].Setup("emblem1350", m_BillingPanel, "Selection5Panel", "1350");

        // Fills prices from whatever the billing singleton already knows; it returns early if
        // billing is not valid yet.
        StoreListBuilt();
        
        m_BillingVIPButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_BillingPanel, "VIPButton");
        m_BillingVIPButton2 = CLHSUIComponent<UIButton>.CreateUIComponent(m_BillingPanel, "VIPButton2");

        // Billing is enabled here only outside ED_CHINA; a singleton is constructed only when none
        // exists, so running this again does not create a second one.
        if (CGNCommon.s_Edition != CGNCommon.EEdition.ED_CHINA)
        {
            if (CLHSBillingBase.s_Singleton.m_Value == null)
            {
                // google
                new CBilling("YOUR_GOOGLE_PLAY_LICENSE_KEY");
            }
            CLHSBillingBase.s_Enabled = true;
        }
        // Cleared after the earlier StoreListBuilt call so buy buttons stay disabled in
        // UpdateBillingUI until StoreListBuilt next runs after the request below.
        m_StoreListIsSet = false;
		RetrieveStoreList ();

        m_BillingPanel.SetActive(false);


        // --- Billing Result
        GameObject prefab_shopping_grant = CLHSUtilFuncs.LoadResource<GameObject>("GUI/PaymentGrantPanel");
        m_BillingResultPanel = (GameObject)GameObject.Instantiate(prefab_shopping_grant);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_BillingResultPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_BillingResultPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_BillingResultPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_BillingResultPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_BillingResultPanel, 1000);
        m_BillingResultEmblemLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BillingResultPanel, "EmblemLabel");
        m_BillingResultMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BillingResultPanel, "EmblemGrantLabel");
        m_BillingResultCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_BillingResultPanel, "CloseButton");

        m_BillingResultPanel.SetActive(false);

        // --- For GoldChange
        GameObject prefab_goldexchange = CLHSUtilFuncs.LoadResource<GameObject>("GUI/GoldExchangePanel");
        m_GoldExchangePanel = (GameObject)GameObject.Instantiate(prefab_goldexchange);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_GoldExchangePanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_GoldExchangePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_GoldExchangePanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_GoldExchangePanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_GoldExchangePanel, 1000);
        m_aGoldExchangeOnePanels[0] = new CGoldExchangeOnePanel();
        m_aGoldExchangeOnePanels[0].Setup(m_GoldExchangePanel, "Selection1Panel", 10000, 10);
        m_aGoldExchangeOnePanels[1] = new CGoldExchangeOnePanel();
        m_aGoldExchangeOnePanels[1].Setup(m_GoldExchangePanel, "Selection2Panel", 31500, 30);
        m_aGoldExchangeOnePanels[2] = new CGoldExchangeOnePanel();
        m_aGoldExchangeOnePanels[2].Setup(m_GoldExchangePanel, "Selection3Panel", 110000, c_SkillLotteryRank5Gold);

        m_GoldExchangePanel.SetActive(false);

        // --- For Coupon
        GameObject prefab_coupon = CLHSUtilFuncs.LoadResource<GameObject>("GUI/CouponPanel");
        m_CouponPanel = (GameObject)GameObject.Instantiate(prefab_coupon);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_CouponPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_CouponPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_CouponPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_CouponPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_CouponPanel, 1000);
        m_CouponInput = CLHSUIComponent<UIInput>.CreateUIComponent(m_CouponPanel, "CouponInput");
        m_CouponMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_CouponPanel, "CouponMessage");

        m_CouponPanel.SetActive(false);

        // --- For Reward
        GameObject prefab_reward = CLHSUtilFuncs.LoadResource<GameObject>("GUI/RewardPanel");
        m_RewardPanel = (GameObject)GameObject.Instantiate(prefab_reward);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_RewardPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_RewardPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_RewardPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_RewardPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_RewardPanel, 1000);
        m_RewardGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_RewardPanel, "Gold_Vlaue");
        m_aRewardUIs[0] = new CItemRewardUI(m_RewardPanel, "Item1_Label", "Item1_Value");
        m_aRewardUIs[1] = new CItemRewardUI(m_RewardPanel, "Item2_Label", "Item2_Value");
        m_aRewardUIs[2] = new CItemRewardUI(m_RewardPanel, "Item3_Label", "Item3_Value");
        m_aRewardUIs[3] = new CItemRewardUI(m_RewardPanel, "Item4_Label", "Item4_Value");
        m_RewardPanel.SetActive(false);

        GameObject prefab_vc = CLHSUtilFuncs.LoadResource<GameObject>("GUI/SaudiEnterVCPanel");
        m_SaudiVCPanel = (GameObject)GameObject.Instantiate(prefab_vc);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_SaudiVCPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_SaudiVCPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_SaudiVCPanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_SaudiVCPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_SaudiVCPanel, 1000);
        m_SaudiVCInput = CLHSUIComponent<UIInput>.CreateUIComponent(m_SaudiVCPanel, "VCInput");
        m_SaudiVCMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_SaudiVCPanel, "VCMessage");
        m_SaudiVCConfirmButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SaudiVCPanel, "ConfirmButton");
        m_SaudiVCCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_SaudiVCPanel, "CloseButton");
        m_SaudiVCPanel.SetActive(false);
	}

    /// <summary>
    /// Drops the component wrappers before destroying each panel, and DestroyGameObject takes the
    /// field by ref, so re-running InitBillingUI afterwards starts from empty fields.
    /// </summary>
    void DisposeBillingUI()
    {
        for (int ii = 0; ii < m_aBillingOnePanels.Length; ++ii)
            m_aBillingOnePanels[ii] = null;
        m_BillingVIPButton2 = null;
        m_BillingVIPButton = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_BillingPanel);

        m_BillingResultEmblemLabel = null;
        m_BillingResultMessageLabel = null;
        m_BillingResultCloseButton = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_BillingResultPanel);
        
        for (int ii = 0; ii < m_aGoldExchangeOnePanels.Length; ++ii)
            m_aGoldExchangeOnePanels[ii] = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_GoldExchangePanel);

        m_CouponInput = null;
        m_CouponMessageLabel = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_CouponPanel);

        m_RewardGoldLabel = m_RewardPointLabel = null;
        for (int ii = 0; ii < m_aRewardUIs.Length; ++ii)
            m_aRewardUIs[ii] = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_RewardPanel);

        m_SaudiVCInput = null;
        m_SaudiVCMessageLabel = null;
        m_SaudiVCCloseButton = null;
        m_SaudiVCConfirmButton = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_SaudiVCPanel);
    }

    void UpdateBillingUI()
    {
        // The purchase button works while the store itself is open, or while no other popup is
        // shown, and only when billing is valid with no purchase or unconfirmed processing
        // running; the && chain stops before dereferencing the singleton if IsValid is false.
        bool interractable = (m_BillingPanel.activeInHierarchy || !IsPopupShown()) && CLHSBillingBase.IsValid()
		                    && !CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase && !CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed;
        m_PurchaseButton.m_Component.isEnabled = interractable;

        // for BillingInfo panel
        if (m_BillingPanel.activeInHierarchy)
        {
            for (int ii = 0; ii < m_aBillingOnePanels.Length; ++ii)
            {
                CBillingOnePanel bop = m_aBillingOnePanels[ii];
                CLHSBillingBase.CPurchasableItem item = CLHSBillingBase.IsValid() ? CLHSBillingBase.s_Singleton.m_Value.GetPurchasableItem(bop.m_ItemCode) : null;
				// A buy button needs three things at once: a received store list, the general
				// interactable state, and a known item for its code; for example, a listed item
				// during an ongoing purchase stays disabled.
				bop.m_BuyButton.m_Component.isEnabled = m_StoreListIsSet && interractable && item != null;
            }
        }

        // for BillingResult panel
        else if (m_BillingResultPanel.activeInHierarchy)
        {
            // Keeps the result popup from closing until the purchase and any unconfirmed-billing
            // processing have finished.
            m_BillingResultCloseButton.m_Component.isEnabled = !CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase && !CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed;
        }
        // The two VIP buttons are exclusive: VIPButton invites subscribing and VIPButton2 shows
        // for current subscribers; any other edition, or s_OnlyRegularBilling, hides both.
        if (CGNCommon.s_Edition == CGNCommon.EEdition.ED_ARAB && !s_OnlyRegularBilling)
        {
            bool subscribed = CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed;
            m_BillingVIPButton.m_GameObject.SetActive(!subscribed);
            m_BillingVIPButton2.m_GameObject.SetActive(subscribed);
        }
        else
        {
            m_BillingVIPButton.m_GameObject.SetActive(false);
            m_BillingVIPButton2.m_GameObject.SetActive(false);
        }
    }
	
    void ShowBillingUI()
    {
        HideUIsForPopup();
        m_BillingPanel.SetActive(true);

        // Retries the store list request each time the store opens until a list has been built.
        if (!m_StoreListIsSet)
            RetrieveStoreList();
	}

    /// <summary>
    /// Opens the waiting state of a purchase; the back button is hidden so the player cannot leave
    /// mid-purchase, and BillingResultCloseClicked shows it again.
    /// </summary>
    void ShowBillingResultUI(string emblemname)
    {
        HideUIsForPopup();
        m_Owner.m_BackButton.m_GameObject.SetActive(false);

        m_BillingResultPanel.SetActive(true);
        m_BillingResultEmblemLabel.m_Component.text = emblemname;
        m_BillingResultMessageLabel.m_Component.color = Color.white;
        m_BillingResultMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("purchase_wait");
        m_BillingResultCloseButton.m_Component.isEnabled = !CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase && !CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed;

        // Reset here so a later PurchaseConfirmed is the only thing that marks this purchase a
        // success.
        m_BillingSuccess = false;
    }

    void ShowGoldExchangeUI()
    {
        HideUIsForPopup();
        m_GoldExchangePanel.SetActive(true);
    }

    void RetrieveStoreList()
    {
        if (CLHSBillingBase.IsValid() == true)
        {
            // Requests eight codes: the five store rows plus the bonus and the two half-price
            // offer codes shown by other UIs.
            CLHSBillingBase.s_Singleton.m_Value.RetrieveStoreList(new string[] { "emblem10", "emblem30", "emblem100", c_PaymentBonusItemCode, c_Payment50OriginalItemCode, c_Payment50DiscountItemCode, "emblem390", "emblem1350" });
        }
    }

    public void ShowBillingMessageUI(string msg, bool processconfirmwhenclose)
    {
        m_BillingResultMessageLabel.m_Component.color = processconfirmwhenclose ? Color.white : Color.white;
        m_BillingResultMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(msg);

    }

    /// <summary>
    /// Writes each row's price, or "--" with a disabled button when the store lacks the code, then
    /// marks the list as set for UpdateBillingUI.
    /// </summary>
    public void StoreListBuilt()
    {
        if (CLHSBillingBase.IsValid() == false)
            return;

        for (int ii = 0; ii < m_aBillingOnePanels.Length; ++ii)
        {
            CBillingOnePanel bop = m_aBillingOnePanels[ii];
            CLHSBillingBase.CPurchasableItem item = CLHSBillingBase.IsValid() ? CLHSBillingBase.s_Singleton.m_Value.GetPurchasableItem(bop.m_ItemCode) : null;
            if (item != null)
            {
                bop.m_PriceLabel.m_Component.text = item.m_Price;
                bop.m_BuyButton.m_Component.isEnabled = true;
            }
            else
            {
                bop.m_PriceLabel.m_Component.text = "--";
                bop.m_BuyButton.m_Component.isEnabled = false;
            }
        }
		
        m_StoreListIsSet = true;
    }

    public void PurchaseClicked()
    {
        ShowBillingUI();
    }

    public void CharGoldClicked()
    {
        ShowGoldExchangeUI();
    }

    public void CouponClicked()
    {
        ShowCouponUI();
    }

	/// <summary>
	/// Ignored while a purchase or unconfirmed processing runs, so a second tap cannot start a
	/// parallel purchase.
	/// </summary>
	public void EmblemBuyClicked(UnityEngine.Object obj)
	{
        if (CLHSBillingBase.IsValid() == false)
			return;

        if (CLHSBillingBase.s_Singleton.m_Value.m_BeingPurchase || CLHSBillingBase.s_Singleton.m_Value.m_ProcessingUnconfirmed)
			return;

        for (int ii = 0; ii < m_aBillingOnePanels.Length; ++ii)
        {
            if (m_aBillingOnePanels[ii].m_BuyButton.m_GameObject == obj)
            {
                // Only set when empty, so a return target chosen earlier, such as an offer UI,
                // survives; otherwise closing the result reopens the store.
                if (m_ShowingUIAfterPurchase == null)
                    m_ShowingUIAfterPurchase = ShowBillingUI;
                m_BillingPanel.SetActive(false);
                // The result panel is shown before PurchaseItem so that m_BillingSuccess is reset
                // and the labels exist before any result callback writes to them.
                ShowBillingResultUI(m_aBillingOnePanels[ii].m_EmblemLabel.m_Component.text);
                CLHSBillingBase.s_Singleton.m_Value.PurchaseItem(m_aBillingOnePanels[ii].m_ItemCode);
                break;
            }
        }
	}

    /// <summary>
    /// Decides what follows the store in priority order: a pending gold exchange, then a queued UI,
    /// then returning to the main title when m_GameSelectBilling is 2.
    /// </summary>
    public void BillingCloseClicked()
    {
        m_BillingPanel.SetActive(false);

        PopupClosed();
        
        if (m_ShowGoldExchangeUIAfterBilling)
        {
            m_ShowGoldExchangeUIAfterBilling = false;
            ShowGoldExchangeUI();
        }
        else if (m_ShowingUIAfterPurchase != null)
        {
            // Copied and cleared before the call, so the called UI can queue a new follow-up
            // without it being wiped afterwards.
            ShowUIFuncType showUIFuncType = m_ShowingUIAfterPurchase;
            m_ShowingUIAfterPurchase = null;
            showUIFuncType();
        }
        else if (m_GameSelectBilling == 2)
        {
            // fail
            m_GameSelectBilling = 0;
            m_Owner.GoMainTitle(true);
        }
        
        m_ShowGoldExchangeUIAfterBilling = false;
    }
    
    /// <summary>
    /// Callback for both VIP message boxes; the stored box reference is dropped first because the
    /// box has already returned its result.
    /// </summary>
    void SubscriveVIPResultFunc(CLHSUIDialog.EModalResult result)
	{
        m_CharUIMessageBox = null;
        
        if(result == CLHSUIDialog.EModalResult.MR_YES)
        {
            HideUIsForPopup();
            // On MR_YES the code entry panel opens with its 16-digit prompt in white.
            m_SaudiVCPanel.SetActive(true);
            m_SaudiVCMessageLabel.m_Component.color = Color.white;
            m_SaudiVCMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("saudi_vc_16_numbers");
        }
	}
	
    public void VIPClicked()
    {
        if (CGNCommon.s_Edition != CGNCommon.EEdition.ED_ARAB || s_OnlyRegularBilling)
            return;

        // Records that the VIP registration flow was shown, even if the dialog is then dismissed.
        CGNSaveData.s_SaudiVCRegisterUIShownOnce = true;
        
        // Removes any open character message box so only one is tracked in m_CharUIMessageBox.
        DestroyCharUIMessageBox();
        
        bool subscribed = CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed;
        if(subscribed)
        {
            // Subscribers get an information box with one confirm button; non-subscribers get the
            // yes/no subscription query below.
            CLHSNGUIMessageBox.StrParam param=new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100.0f;
            param.m_Width = 400;
            param.m_Height = 300;
            param.m_Color = new Color(1.0f,0.7f,0.0f);
            param.m_Modal = true;
            param.m_ConfirmButton = true;
            param.m_ConvertToOutString = true;
            
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("saudi_unsubscribe_info",param,SubscriveVIPResultFunc,null);
        }
        else
        {
            CLHSNGUIMessageBox.StrParam param=new CLHSNGUIMessageBox.StrParam();
            param.Init();
            param.m_UICamera = m_UICamera.GetComponent<UICamera>();
            param.m_Z = -100.0f;
            param.m_Width = 400;
            param.m_Height = 250;
            param.m_Color = Color.green;
            param.m_Modal = true;
            param.m_YesButton = true;
            param.m_NoButton = true;
            param.m_ConvertToOutString = true;
                    
            m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("query_saudi_subscribe",param,SubscriveVIPResultFunc,null);
        }
    }

    /// <summary>
    /// On failure the queued UI (or the store) reopens so the player can retry.
    /// </summary>
    public void BillingResultCloseClicked()
    {
        m_BillingResultPanel.SetActive(false);
        m_Owner.m_BackButton.m_GameObject.SetActive(true);

        if (!m_BillingSuccess)
        {
            if (m_ShowingUIAfterPurchase != null)
            {
                ShowUIFuncType showUIFuncType = m_ShowingUIAfterPurchase;
                m_ShowingUIAfterPurchase = null;
                showUIFuncType();
            }
            else
                BillingCloseClicked();
        }
        else if (m_ShowingUIAfterPurchase == new ShowUIFuncType(ShowPaymentBonusUI) || m_ShowingUIAfterPurchase == new ShowUIFuncType(ShowPaymentDiscountUI))
        {
            // A bought offer is not shown again.
            m_ShowingUIAfterPurchase = null;
            // After a successful offer purchase, the ranking or friend UI opens only with social
            // features on and an open m_Facebook session; otherwise the normal close path runs.
            if (CGNRankingManager.s_IsSocialEnabled && m_Facebook != null && m_Facebook.IsSessionOpened())
                ShowRankingOrFriendUI();
            else
                BillingCloseClicked();
        }
        else
            BillingCloseClicked();
    }

    /// <summary>
    /// Finds the row whose exchange button was clicked and runs the team manager's GoldExchange for
    /// that row's emblem amount as a coroutine on the framework's master behaviour.
    /// </summary>
    public void GoldExchangeClicked(UnityEngine.Object obj)
    {
        for (int ii = 0; ii < m_aGoldExchangeOnePanels.Length; ++ii)
        {
            if (m_aGoldExchangeOnePanels[ii].m_ExchangeButton.m_GameObject == obj)
            {
                CGNTeamManagerBase team_mgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
                CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(team_mgr_base.GoldExchange(m_aGoldExchangeOnePanels[ii].m_Emblems), false));
                break;
            }
        }
	}

    public void GoldExchangeCloseClicked()
    {
        m_GoldExchangePanel.SetActive(false);

        PopupClosed();

        // Same copy-then-clear pattern as BillingCloseClicked; with nothing queued,
        // m_GameSelectBilling 1 sends the player back to the main title.
        if (m_ShowingUIAfterGoldExchange != null)
        {
            ShowUIFuncType showUIFuncType = m_ShowingUIAfterGoldExchange;
            m_ShowingUIAfterGoldExchange = null;
            showUIFuncType();
        }
        else if (m_GameSelectBilling == 1)
        {
            // fail
            m_GameSelectBilling = 0;
            m_Owner.GoMainTitle(true);
        }
    }

    /// <summary>
    /// Updates the UI through the string overload first, then tells the billing singleton the bill
    /// is confirmed.
    /// </summary>
    public void PurchaseConfirmed(CLHSBillingBase.CBillingInfo billinfo, bool emblemadded)
    {
        if (CLHSBillingBase.IsValid() == false)
            return;

        PurchaseConfirmed(billinfo.m_ItemCode, emblemadded);
		CLHSBillingBase.s_Singleton.m_Value.BillingIsConfirmed(billinfo);
    }
	
    public void PurchaseConfirmed(string itemcode, bool emblemadded)
    {
        if (CLHSBillingBase.IsValid() == false)
            return;

        CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Billing {0} confirmed.", itemcode);

        if (emblemadded)
        {
            ShowEmblemAddEffect();
            // The bonus item also plays the gold effect with 1.5 as its argument.
            if (itemcode == c_PaymentBonusItemCode)
            {
                ShowGoldAddEffect(1.5f);
            }
        }

        m_BillingResultMessageLabel.m_Component.color = Color.green;
        m_BillingResultMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("purchase_confirmed");
        
        // Makes BillingResultCloseClicked take the success branch.
        m_BillingSuccess = true;
        
    }

    public void PurchaseConfirmFailed(CLHSBillingBase.CBillingInfo billinfo, bool invalidbill)
    {
        if (CLHSBillingBase.IsValid() == false)
            return;

        // An invalid bill and a failed confirmation are reported to the billing singleton by
        // different calls and shown with different messages.
        if (invalidbill)
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Billing {0} is invalid.", billinfo.m_ItemCode);
			CLHSBillingBase.s_Singleton.m_Value.BillingIsInvalid(billinfo);
            ShowBillingMessageUI("invalid_billing", false);
        }
        else
        {
            CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Billing {0} confirm failed.", billinfo.m_ItemCode);
			CLHSBillingBase.s_Singleton.m_Value.BillingIsFailed(billinfo);
            ShowBillingMessageUI("billing_not_confirmed_yet", false);
        }
    }

    public void ProcessUnconfirmedBillings()
    {
        if (CLHSBillingBase.IsValid() == false)
            return;

        CLHSBillingBase.s_Singleton.m_Value.ProcessUnconfirmedBillings();
    }

    public void CheckCouponSuccess(string couponid)
    {
        CGNTeamManagerBase team_mgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(team_mgr_base.ProcessCoupon(couponid, false), false));
    }

    public void ProcessCouponFailed(string coupon, int code)
    {
        /// ---1 : coupon code is invalid
        /// ---2 : coupon is unusable at the time
        /// ---3 : coupon is already used 
        string msg = null;
        // Codes outside 1 to 3, such as 0 or 4, fall to the generic "coupon_failed" message.
        switch (code)
        {
            
            case 1:
                msg = "invalid_coupon";
                break;
            case 2:
				msg = "unusable_coupon";
				break;
            case 3:
				msg = "used_coupon";
                break;
            default:
                msg = "coupon_failed";
                break;
        }
        m_CouponMessageLabel.m_Component.color = Color.red;
        m_CouponMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(msg);
    }

    /// <summary>
    /// Fills one reward row and advances index only when it wrote something; non-positive codes or
    /// counts, full rows, and codes unknown to the shop item manager leave index unchanged.
    /// </summary>
    void SetupItemRewardUI(ref int index, int itemcode, int num)
    {
        if (itemcode <= 0 || num <= 0)
            return;

        // ShowReward clears the rows first, so none keeps an earlier reward's text.
        if (index >= m_aRewardUIs.Length)
            return;

        CGNShopItem item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(itemcode);
        if (item == null)
            return;

        m_aRewardUIs[index].m_RewardTitleLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(item.m_Title);
        m_aRewardUIs[index].m_NumRewardLabel.m_Component.text = num.ToString();

        ++index;
    }

    /// <summary>
    /// Shows a reward summary: gold in its own label, then up to four rows shared by single items
    /// and the four one-item counts, followed by a coin sound.
    /// </summary>
    public void ShowReward(int gold, int emblem, int[] items, int[] oneitems)
    {
        HideUIsForPopup();
        m_RewardPanel.SetActive(true);
        m_RewardGoldLabel.m_Component.text = gold.ToString();
        for (int ii = 0; ii < m_aRewardUIs.Length; ++ii)
            m_aRewardUIs[ii].m_RewardTitleLabel.m_Component.text = m_aRewardUIs[ii].m_NumRewardLabel.m_Component.text = string.Empty;
        // Shared by both loops through ref, so the one-item rows continue after the listed items.
        int index = 0;
        if (items != null)
        {
            for (int ii = 0; ii < items.Length; ++ii)
            {
                int itemcode = items[ii];
                if (itemcode <= 0)
                    continue;

                // Each listed item is shown with a count of 1.
                SetupItemRewardUI(ref index, itemcode, 1);
            }
        }

        if (oneitems != null)
        {
            bool all_cases_same = true;

            // Reads indexes 0 to 3, so oneitems needs at least four entries; equal counts collapse
            // into one row.
            for (int ii = 1; ii < 4; ++ii)
            {
                if (oneitems[ii] != oneitems[0])
                {
                    all_cases_same = false;
                    break;
                }
            }

            if (!all_cases_same)
            {
                for (int ii = 0; ii < 4; ++ii)
                    SetupItemRewardUI(ref index, 30000 + ii, oneitems[ii]);
            }
            else
            {
                // With all rows taken the method returns here, before the coin sound plays.
                if (index >= 4)
                    return;

                // For example {2,2,2,2} after two listed items puts "alloneitems" with 2 into the
                // third row.
                m_aRewardUIs[index].m_RewardTitleLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("alloneitems");
                m_aRewardUIs[index].m_NumRewardLabel.m_Component.text = oneitems[0].ToString();
            }
        }

        CLHSSoundObject sound = null;
        CLHSSoundObject.PlaySound(ref sound, m_Owner.m_SoundManager, "sound/game/coin", CGNSaveData.s_EffectVolume * 1.5f, false, false, 0.0f, 0.0f);
    }

    void ShowCouponUI()
    {
        HideUIsForPopup();
        m_CouponPanel.SetActive(true);
        m_CouponMessageLabel.m_Component.color = Color.white;
        m_CouponMessageLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString("coupon_16_numbers");
    }

    /// <summary>
    /// Trims and uppercases the caller's string through ref, then accepts exactly 16 digit
    /// characters; " 1234567890123456 " passes as 16 digits, while "12345" fails with code 1 and
    /// shows "invalid_coupon".
    /// </summary>
    bool CheckCoupon(ref string coupon)
    {
        coupon = coupon.Trim();
        coupon = coupon.ToUpper();
        if (coupon.Length != 16)
        {
            ProcessCouponFailed(coupon, 1);
            return false;
        }
        for (int ii = 0; ii < coupon.Length; ++ii)
        {
            Char one = coupon[ii];
            if (!Char.IsDigit(one))
            {
                ProcessCouponFailed(coupon, 1);
                return false;
            }
        }
        
        return true;
    }
    
    /// <summary>
    /// SendCouponClicked runs only after the coupon passed the format check.
    /// </summary>
    public void CouponSubmit(string str)
    {
        if(CheckCoupon(ref str))
            SendCouponClicked();
	}
	
    /// <summary>
    /// Without m_Facebook the post result is ignored; otherwise ProcessPostHandler picks the
    /// success or failure callback below.
    /// </summary>
    void CouponPostHandler(string error, object result)
    {
        if (m_Facebook != null)
        {
            m_Facebook.ProcessPostHandler(error, result, FacebookCouponPostingSuccess, FacebookCouponPostingFailed);
        }
    }

    public void FacebookCouponPostingSuccess()
    {
        CGNTeamManagerBase team_mgr_base = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        // Processes m_CurrentProcessingCoupon with true as ProcessCoupon's second argument, unlike
        // CheckCouponSuccess, which passes false.
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(team_mgr_base.ProcessCoupon(m_CurrentProcessingCoupon, true), false));
    }

    /// <summary>
    /// A failed post starts no coupon processing.
    /// </summary>
    public void FacebookCouponPostingFailed()
    {
    }
}
