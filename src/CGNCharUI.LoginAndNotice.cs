/*
 * Runs the character screen's item lists, the purchase round trip, and the login, policy,
 * web-page, notice and mail panels of CGNCharUI. m_CurrentSaveData is a working copy used for
 * trying on equipment, while the game singleton's m_SaveData is the main record. RevertClicked
 * copies the parts back from the main record, and UpdateItemListUI enables Revert only while the
 * two differ. A purchase runs in this order: BuyClicked opens the option dialog, a Buy*Clicked
 * handler starts the team manager's BuyItem coroutine, and ProcessBuyResult then applies the
 * returned code. The login and notice panels are instantiated from resources by the Init* methods,
 * hidden until needed, and released by the matching Dispose* methods.
 */
using UnityEngine;
using TALDELOR;

public partial class CGNCharUI : System.IDisposable {
    //------------------------------- UI Actions for network ----------------------
    #region Query to server UIs
    public void ShowWaitingSendMyEquipsDlg() {
        // Any earlier box is destroyed first so m_CharUIMessageBox refers to one box only; this
        // one is modal, and its cancel button calls WaitingSendMyEquipsCancelFunc.
        DestroyCharUIMessageBox();
        CLHSNGUIMessageBox.StrParam mmf_param = new CLHSNGUIMessageBox.StrParam();
        mmf_param.Init();
        mmf_param.m_UICamera = m_UICamera.GetComponent<UICamera>();
        mmf_param.m_Z = -100f;
        mmf_param.m_Width = 350f;
        mmf_param.m_Height = 200f;
        mmf_param.m_Color = Color.green;
        mmf_param.m_Modal = true;
        mmf_param.m_CancelButton = true;
        mmf_param.m_ConvertToOutString = true;
        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("wating_for_response", mmf_param, WaitingSendMyEquipsCancelFunc);
    }
    #endregion

    bool
    IsOwned(CGNShopItem item) {
        return IsOwned((int)item.m_ID);
    }

    bool
    IsOwned(int itemid) {
        return m_CurrentSaveData.IsItemOwned(itemid);
    }

    /// <summary>
    /// Compares against the working copy's slot for the current part. m_PartType is 1-based, so
    /// part type 1 reads slot 0; a part type below 1 would index out of range.
    /// </summary>
    bool
    IsEquiped(CGNShopItem item) {
        return item.m_ID == m_CurrentSaveData.m_aPartItemIndices[(int)m_PartType-1];
    }

    /// <summary>
    /// Checks the main save data, not the working copy. It returns false for an unknown id, a sex
    /// mismatch, or an unmet level, power or agility requirement.
    /// </summary>
    public bool
    IsEquipable(int itemid) {
        CGNSaveData save_data = CGNGame.s_Singleton.m_Value.m_SaveData;
        CGNShopItem shop_item = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(itemid);
        if(shop_item == null) return false;
        if(!shop_item.IsSexEquipable(save_data.m_Sex)) return false;
        if(!shop_item.IsEquipable((int)save_data.m_Level, (int)save_data.m_PowerLevel, (int)save_data.m_AgilityLevel)) return false;
        return true;
    }

    /// <summary>
    /// Hides all five shop lists, hides the buy guide and shows Revert; PartChanged then activates
    /// the single list for the current part, chosen by m_WindowType.
    /// </summary>
    void
    ShowMyItemsList() {
        m_ItemsViewPanel.SetActive(true);
        m_ItemListMasterObject.SetActive(true);
        for(int i = 0; i < 5; i++) m_aShopItemListUIs[i].SetActive(false);
        m_BuyGuideLabel.m_GameObject.SetActive(false);
        m_RevertButton.m_GameObject.SetActive(true);
        PartChanged();
    }

    /// <summary>
    /// Mirror of ShowMyItemsList for the store: it hides the five owned-item lists, shows the buy
    /// guide and hides Revert.
    /// </summary>
    void
    ShowShopItemsList() {
        m_ItemsViewPanel.SetActive(true);
        m_ItemListMasterObject.SetActive(true);
        for(int i = 0; i < 5; i++) m_aMyItemListUIs[i].SetActive(false);
        m_BuyGuideLabel.m_GameObject.SetActive(true);
        m_RevertButton.m_GameObject.SetActive(false);
        PartChanged();
    }

    /// <summary>
    /// Copies the name, spec and detail text from the clicked row into the buy dialog.
    /// </summary>
    void
    ShowBuyOptionDLG(CItemListUIBase.CItemOneUI itemui) {
        HideUIsForPopup();
        m_BuyItemOptionPanel.SetActive(true);
        m_BuyItemNameLabel.m_Component.text = itemui.m_NameLabel.m_Component.text;
        m_BuyItemSpecLabel.m_Component.text = itemui.m_SpecLabel.m_Component.text;
        m_BuyItemDetailLabel.m_Component.text = itemui.m_DetailLabel.m_Component.text;
        // Gold pricing wins whenever the first gold price is positive; otherwise the emblem prices
        // are shown. In both cases price slots 0, 1 and 4 fill the 7-day, 30-day and unlimited
        // labels, and slots 2 and 3 are not displayed.
        if(itemui.m_Item.m_aGolds[0] > 0) {
            m_7DGoldIcon.m_Component.spriteName = "icon_money";
            m_30DGoldIcon.m_Component.spriteName = "icon_money";
            m_InfGoldIcon.m_Component.spriteName = "icon_money";
            m_7DValueLabel.m_Component.text = itemui.m_Item.m_aGolds[0].ToString();
            m_30DValueLabel.m_Component.text = itemui.m_Item.m_aGolds[1].ToString();
            m_InfValueLabel.m_Component.text = itemui.m_Item.m_aGolds[4].ToString();
        } else {
            m_7DGoldIcon.m_Component.spriteName = "emblem";
            m_30DGoldIcon.m_Component.spriteName = "emblem";
            m_InfGoldIcon.m_Component.spriteName = "emblem";
            m_7DValueLabel.m_Component.text = itemui.m_Item.m_aEmblems[0].ToString();
            m_30DValueLabel.m_Component.text = itemui.m_Item.m_aEmblems[1].ToString();
            m_InfValueLabel.m_Component.text = itemui.m_Item.m_aEmblems[4].ToString();
        }
        // Remembered here because Buy7DClicked, Buy30DClicked and BuyInfClicked send whatever item
        // this holds.
        m_CurrentBuyingItem = itemui.m_Item;
    }

    public void
    EquipCurrentParts() {
        // The team is rebuilt from the working copy, not the main save data, and InitCharacter
        // then redraws the preview with those trial parts.
        m_MyTeam.SetupWithSaveData(m_CurrentSaveData); //For trying equip
        InitCharacter();
    }

    public void
    PartChanged() {
        // Does nothing while a popup is up. Otherwise only the list at index m_PartType-1 stays
        // active; for example part type 3 shows list 2, with its colours refreshed and scroll
        // reset.
        if(IsPopupShown()) return;
        if(m_WindowType == EWindowType.WINDOW_EQUIP) {
            for(int i = 0; i < 5; i++) {
                m_aMyItemListUIs[i].SetActive(false);
            }
            m_aMyItemListUIs[(int)m_PartType-1].SetActive(true);
            m_aMyItemListUIs[(int)m_PartType-1].UpdateAllUIColors();
            m_aMyItemListUIs[(int)m_PartType-1].InitScrollValue();
        }
        else if(m_WindowType == EWindowType.WINDOW_STORE) {
            for(int i = 0; i < 5; i++) {
                m_aShopItemListUIs[i].SetActive(false);
            }
            m_aShopItemListUIs[(int)m_PartType-1].SetActive(true);
            m_aShopItemListUIs[(int)m_PartType-1].UpdateAllUIColors();
            m_aShopItemListUIs[(int)m_PartType-1].InitScrollValue();
        }
        // Runs in every window type, including ones where neither branch above applies.
        CheckLeftRightButton();
    }

    public void
    UpdateItemListUI() {
        m_RevertButton.m_Component.isEnabled = !m_CurrentSaveData.IsSame(CGNGame.s_Singleton.m_Value.m_SaveData);
    }

    /// <summary>
    /// An unknown item id returns before any save data is touched.
    /// </summary>
    void
    BuyConfirmed(short itemid, int num, CGNShopBuyable.EDuration duration, int emblem, int gold) {
        CGNShopItemManager item_manager = CGNShopItemManager.s_Singleton.m_Value;
        CGNShopItem shop_item = item_manager.GetShopItem(itemid);
        if(shop_item == null) return;

        CGNSaveData main_save_data = CGNGame.s_Singleton.m_Value.m_SaveData;
        //Update cur save data
        m_CurrentSaveData.m_Emblem = main_save_data.m_Emblem = (StrTALDELOREncryptedInt)emblem;
        m_CurrentSaveData.m_Gold = main_save_data.m_Gold = (StrTALDELOREncryptedInt)gold;

        // Ids below 30000 are timed items stored as an encoded id plus expiry days. Ids from 30000
        // up are counted consumables: for example id 30002 with num 2 adds 2 to
        // m_aOneTimeItems[2].
        if(shop_item.m_ID < 30000) {
            short expire_days  = CGNShopBuyable.GetDurationDays(duration);
            main_save_data.m_MyItems.Add(CGNSaveData.EncodeMyItem(shop_item.m_ID, expire_days));
            MySaveDataChanged(CGNTeamManagerBase.EMode.MODE_BUYITEM);
        } else {
            main_save_data.m_aOneTimeItems[shop_item.m_ID-30000] = (StrTALDELOREncryptedInt)((int)main_save_data.m_aOneTimeItems[shop_item.m_ID-30000] + num);
            // After the count changes, the working copy's items are re-copied from the main record
            // and the item and potion displays are refreshed.
            m_CurrentSaveData.CopyMyItemsFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
            UpdateUIs();
            UpdatePotionItemNumbers();
        }
    }

    /// <summary>
    /// RET_OK applies the purchase and returns without a message. Each listed failure code picks a
    /// message key; a code not listed leaves resp_string null, and it is still passed on.
    /// </summary>
    public void
    ProcessBuyResult(CGNPacket.EReturnCode errcode, short itemid, int num, CGNShopBuyable.EDuration duration, int emblem, int gold) {
        string resp_string = null;
        switch(errcode) {
        case CGNPacket.EReturnCode.RET_OK:
            BuyConfirmed(itemid, num, duration, emblem, gold);
            return;
        case CGNPacket.EReturnCode.RET_INVALID_ITEM:        resp_string = "invalid_item";            break;
        case CGNPacket.EReturnCode.RET_ITEM_ALREADY_HAVE:   resp_string = "item_already_have";        break;
        case CGNPacket.EReturnCode.RET_INVALID_DURATIONTYPE: resp_string = "invalid_duration_type";   break;
        case CGNPacket.EReturnCode.RET_LACK_OF_EMBLEM:      resp_string = "lack_of_emblem";           break;
        case CGNPacket.EReturnCode.RET_LACK_OF_MONEY:       resp_string = "lack_of_money";            break;
        case CGNPacket.EReturnCode.RET_BUYITEM_FAILED:      resp_string = "buy_failed";               break;
        }
        // The failure box is modal with only a confirm button and no callback.
        CLHSNGUIMessageBox.StrParam mmf_param = new CLHSNGUIMessageBox.StrParam();
        mmf_param.Init();
        mmf_param.m_UICamera = m_UICamera.GetComponent<UICamera>();
        mmf_param.m_Height = 200f;
        mmf_param.m_ConfirmButton = true;
        mmf_param.m_Z = -100f;
        mmf_param.m_Modal = true;
        CLHSNGUIMessageBox.ShowMessage(resp_string, mmf_param);
    }

    //--------------------------------- UI Callbacks ----------------------------------

    public void
    BuyClicked(object obj) {
        // Clicks are ignored outside the store window.
        if(m_WindowType != EWindowType.WINDOW_STORE) return;
        // Null when the clicked object is not inside any row of the current part's list.
        CItemListUIBase.CItemOneUI buyui = m_aShopItemListUIs[(int)m_PartType-1].GetContainsItemUI((Object)obj);
        if(buyui == null) return;
        // The clicked row is selected first so the list highlights the item being bought; the
        // option dialog then offers 7 days, 30 days or unlimited.
        m_aShopItemListUIs[(int)m_PartType-1].UIClicked(buyui.m_IndexInList, false);
        ShowBuyOptionDLG(buyui);
    }

    /// <summary>
    /// The quantity is fixed at 1. BuyItem runs as a coroutine on the framework's master behaviour,
    /// so this returns before any reply arrives.
    /// </summary>
    void
    SendBuyPacket(CGNShopItem item, CGNShopBuyable.EDuration duration) {
        CGNTeamManagerBase manager = (CGNTeamManagerBase)(object)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(manager.BuyItem((short)item.m_ID, 1, duration), false));
    }

    /// <summary>
    /// Each buy handler first closes the option dialog, which also calls PopupClosed, then sends
    /// m_CurrentBuyingItem with its duration.
    /// </summary>
    public void   Buy7DClicked() {
        BuyItemOptionCancelClicked();
        SendBuyPacket(m_CurrentBuyingItem, CGNShopBuyable.EDuration.DUR_7DAYS);
    }
    public void  Buy30DClicked() {
        BuyItemOptionCancelClicked();
        SendBuyPacket(m_CurrentBuyingItem, CGNShopBuyable.EDuration.DUR_1MONTH);
    }
    public void BuyInfClicked() {
        BuyItemOptionCancelClicked();
        SendBuyPacket(m_CurrentBuyingItem, CGNShopBuyable.EDuration.DUR_INFINITE);
    }
    public void RevertClicked() {
        // The data is restored before the list, the visible part list and the preview are rebuilt,
        // because each of those reads m_CurrentSaveData.
        m_CurrentSaveData.CopyPartsDataFrom(CGNGame.s_Singleton.m_Value.m_SaveData);
        InitFromItemListSaveData();
        PartChanged();
        EquipCurrentParts();
    }
    public void  BuyItemOptionCancelClicked() {
        m_BuyItemOptionPanel.SetActive(false);
        PopupClosed();
    }

    /// <summary>
    /// Builds the login panel under "UI Root" and applies the UI camera, the current font,
    /// localized strings and a render-queue offset of 1000 for particles.
    /// </summary>
    void InitLoginUI() {
        GameObject base_obj = GameObject.Find("UI Root");
        GameObject loginpre_obj = CLHSUtilFuncs.LoadResource<GameObject>("GUI/LoginPanel");
        m_LoginPanel = (GameObject) Object.Instantiate(loginpre_obj);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(base_obj, m_LoginPanel);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_LoginPanel, m_UICamera.GetComponent<UICamera>());
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_LoginPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_LoginPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_LoginPanel, 1000);

        // Child widgets are found by object name inside the instantiated prefab, so renaming a
        // child in the prefab breaks these lookups.
        m_WebPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_LoginPanel, "WebPanel");
        m_WebLoadingLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_LoginPanel, "WebLoadingLabel");
        m_LoginSelectionPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_LoginPanel, "SelectionPanel");
        m_LoginTouchPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_LoginPanel, "TouchPanel");
        // A tap on the touch panel goes to LoginTouchClicked; the panel starts hidden, and
        // PolicyConfirmClicked also keeps it hidden.
        m_LoginTouchPanel.m_GameObject.GetComponent<UIEventListener>().onClick = LoginTouchClicked;
        m_LoginTouchPanel.m_GameObject.SetActive(false);
        m_LoginMessageLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_LoginPanel, "MessageLabel");

        m_PolicyPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_LoginPanel, "PolicyPanel");
        m_PolicyPrivacyPanel = new CPrivacyUI(m_PolicyPanel.m_GameObject, "PrivacyPolicyPanel");
        m_PolicyTOAPanel = new CPrivacyUI(m_PolicyPanel.m_GameObject, "TOAPanel");
        m_PolicyConfirmButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_PolicyPanel.m_GameObject, "ConfirmButton");
        m_PolicyPrivacyPanel.m_EventListener.onClick    = OnPrivacyPanelClick;
        m_PolicyTOAPanel.m_EventListener.onClick        = OnTOAPanelClick;
        // Everything ends up hidden, so a caller must activate the login panel and choose which
        // sub-panel to show.
        m_WebPanel.m_GameObject.SetActive(false);
        m_PolicyPanel.m_GameObject.SetActive(false);
        m_LoginPanel.SetActive(false);
    }

    void DisposeLoginUI() {
        // Field references are cleared before the root object is destroyed, since all of these
        // widgets live under m_LoginPanel.
        m_WebPanel = m_LoginSelectionPanel = m_LoginTouchPanel = null;
        m_WebLoadingLabel = m_LoginMessageLabel = null;
        m_PolicyPanel = null;
        m_PolicyPrivacyPanel = m_PolicyTOAPanel = null;
        m_PolicyConfirmButton = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_LoginPanel);
    }

    /// <summary>
    /// Fits a centred 16:9 web view inside the screen minus a bottom strip of 55/400 of the height,
    /// which uses integer arithmetic on Screen.height.
    /// </summary>
    private void
    _ShowWeb(string url) {
        CGNWebView webview = CGNGame.s_Singleton.m_Value.m_NoticeWebView;
        float aspect = 16.0f/9.0f;
        float safe_width = Screen.width;
        // Example at 1920x1080: 1080*55/400 = 148, so safe_height = 932. The safe area's aspect is
        // 1920/932 ≈ 2.06, which is above 16/9, so the first branch runs.
        float safe_height = Screen.height - (Screen.height * 55 / 400);
        float base_x = 0f, base_y = 0f;
        float adj_width = safe_width;
        float adj_height = safe_height;
        float cur_aspect = adj_width/adj_height;
        // Wider than 16:9: width shrinks to height*16/9, for example 932*16/9 ≈ 1657, and base_x ≈
        // 131 centres it. Narrower screens keep the full width and centre vertically inside the
        // safe area instead.
        if(aspect < cur_aspect) {
            adj_width = adj_height * aspect;
            base_x = ((safe_width - adj_width) / 2);
        } else {
            adj_height = adj_width/aspect;
            base_y = ((safe_height - adj_height) / 2);
        }
        webview.CheckWebView();
        // Margins are passed as top, left, bottom and right. In the example that is 0, 131, 148
        // and 131, so the bottom margin holds the reserved strip plus any letterbox gap.
        webview.m_WebView.insets = new UniWebViewEdgeInsets((int)base_y, (int)base_x, (int)(Screen.height - base_y - adj_height), (int)(Screen.width - base_x - adj_width));
        webview.m_WebView.HideToolBar(true);
        webview.OpenURL(url, true);
        // The NGUI web panel is shown together with the native view; CloseWebNotice hides both.
        m_WebPanel.m_GameObject.SetActive(true);
    }

    private void
    ShowWebNotice() {
        m_LoginSelectionPanel.m_GameObject.SetActive(false);
        m_LoginTouchPanel.m_GameObject.SetActive(false);
        // Only IPhonePlayer gets the iOS page; every other platform, the editor included, loads
        // the Android page.
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            _ShowWeb(CGNCommon.s_ServerURL + "/notice/index_ios.html");
        } else {
            _ShowWeb(CGNCommon.s_ServerURL + "/notice/index_android.html");
        }
    }

    public void
    CloseWebNotice() {
        CGNGame.s_Singleton.m_Value.m_NoticeWebView.Close();
        m_WebPanel.m_GameObject.SetActive(false);
    }

    public void
    NoLoginClicked() {
        ShowWebNotice();
        // Choosing no login clears the social nickname and portrait URL to empty strings.
        m_SocialNickname = m_SocialPortraitURL = string.Empty;
    }

    public void
    LoginTouchClicked(GameObject gobj) {
        CGNWebView wv = CGNGame.s_Singleton.m_Value.m_NoticeWebView;
        // Taps are ignored while the notice web view still exists, so the login cannot continue
        // underneath an open page.
        if(wv.m_WebView != null) return;
        m_LoginPanel.SetActive(false);
        CLHSSoundObject sound_obj = null;
        CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_buy", CGNSaveData.s_EffectVolume);
        Show();
    }

    /// <summary>
    /// Both checkboxes are reset on every showing, and confirm stays disabled until
    /// PrivacyOrTOAActivated sees both ticked.
    /// </summary>
    public void
    ShowPolicyPanel() {
        m_PolicyPanel.m_GameObject.SetActive(true);
        m_LoginSelectionPanel.m_GameObject.SetActive(false);
        m_LoginTouchPanel.m_GameObject.SetActive(false);
        m_PolicyPrivacyPanel.m_Checkbox.m_Component.value = false;
        m_PolicyTOAPanel.m_Checkbox.m_Component.value = false;
        m_PolicyConfirmButton.m_Component.isEnabled = false;
    }

    public void
    PrivacyOrTOAActivated() {
        m_PolicyConfirmButton.m_Component.isEnabled = m_PolicyPrivacyPanel.m_Checkbox.m_Component.value && m_PolicyTOAPanel.m_Checkbox.m_Component.value;
    }

    public void
    PolicyConfirmClicked() {
        // Sets a static flag; the panel then switches to the login selection panel.
        CGNSaveData.s_PolicyConfirmed = true;
        m_PolicyPanel.m_GameObject.SetActive(false);
        m_LoginSelectionPanel.m_GameObject.SetActive(true);
        m_LoginTouchPanel.m_GameObject.SetActive(false);
        // Forces button colours to update right away after the panels switch.
        CLHSNGUIFuncs.UpdateAllButtonColorsImmediately(m_LoginPanel);
    }

    /// <summary>
    /// Plays the menu sound and opens the user-clause page in the same centred web view as the
    /// notices.
    /// </summary>
    void OnPrivacyPanelClick(GameObject obj) {
        CLHSSoundObject sound_obj = null;
        CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_menu", CGNSaveData.s_EffectVolume);
        _ShowWeb(CGNCommon.s_ServerURL + "/clause_user.html");
    }

    /// <summary>
    /// Same as the privacy handler, but opens the general clause page.
    /// </summary>
    void OnTOAPanelClick(GameObject obj) {
        CLHSSoundObject sound_obj = null;
        CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_menu", CGNSaveData.s_EffectVolume);
        _ShowWeb(CGNCommon.s_ServerURL + "/clause.html");
    }

    public void
    WebCloseClicked() {
        CloseWebNotice();
    }

    /// <summary>
    /// The notice and mail panels are parented under m_CharPanel. The count badges and effects are
    /// looked up in m_CharPanel itself, not in the new panels.
    /// </summary>
    void InitNoticeUI() {
        GameObject noticepre_obj = CLHSUtilFuncs.LoadResource<GameObject>("GUI/NoticePanel");
        m_NoticePanel = (GameObject) Object.Instantiate(noticepre_obj);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel , m_NoticePanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_NoticePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_NoticePanel);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_NoticePanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_NoticePanel, 1000);

        m_NoticeButtonEffect = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_notice").gameObject;
        m_NumNoticeBG = CLHSUIComponent<UISprite>.CreateUIComponent(m_CharPanel, "NumNoticeBG");
        m_NumNoticeLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "NumNoticeLabel");

        m_NoticeLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_NoticePanel, "NoticeLabel");
        m_NoticePreviousButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_NoticePanel, "PreviousButton");
        m_NoticeNextButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_NoticePanel, "NextButton");
        
        m_NoticeMessagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_NoticePanel, "MessagePanel");
        UIEventListener lis = m_NoticeMessagePanel.m_GameObject.GetComponent<UIEventListener>();
        // Tapping the message body advances to the next notice through the same handler as the
        // Next button.
        lis.onClick = NoticeNextClicked;

        // Must come after the widget lookups above, because it writes to the label and the
        // buttons.
        SetupNoticeUI();
        m_NoticePanel.SetActive(false);

        m_MailNumLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_CharPanel, "NumMailLabel");
        m_MailNumBG = CLHSUIComponent<UISprite>.CreateUIComponent(m_CharPanel, "NumMailBG");
        m_MailButtonEffectBG = CLHSUtilFuncs.FindTransformRecursively(m_CharPanel.transform, "Effect_mail").gameObject;

        GameObject socialmessagepanel_obj = CLHSUtilFuncs.LoadResource<GameObject>("GUI/SocialMessagePanel");
        m_MailPanel = (GameObject) Object.Instantiate(socialmessagepanel_obj);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel , m_MailPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_MailPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CGNCommon.ChangeLangAtlas(m_MailPanel);
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_MailPanel, 1000);

        m_MailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MailPanel, "MessageLabel");
        m_MailNicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MailPanel, "NicknameLabel");
        m_MailDateLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MailPanel, "DateInfoLabel");
        m_MailPreviousButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_MailPanel, "PreviousButton");
        m_MailNextButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_MailPanel, "NextButton");
        m_MailMessagePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_MailPanel, "MessagePanel");
        lis = m_MailMessagePanel.m_GameObject.GetComponent<UIEventListener>();
        m_MailImage1 = CLHSUIComponent<UITexture>.CreateUIComponent(m_MailPanel, "Image1");
        m_MailImage2 = CLHSUIComponent<UITexture>.CreateUIComponent(m_MailPanel, "Image2");
        m_MailSprite1 = CLHSUIComponent<UISprite>.CreateUIComponent(m_MailPanel, "Sprite1");
        m_MailSprite2 = CLHSUIComponent<UISprite>.CreateUIComponent(m_MailPanel, "Sprite2");

        // Needs every mail widget assigned above, since an empty mailbox clears all of them.
        SetupMailUI();
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_MailPanel);
        m_MailPanel.SetActive(false);
    }
    /// <summary>
    /// References are cleared and then both instantiated panels are destroyed; the badge widgets
    /// under m_CharPanel are only dereferenced here.
    /// </summary>
    void DisposeNoticeUI() {
        m_NoticePreviousButton = m_NoticeNextButton = null;
        m_NoticeLabel = null;
        m_NoticeMessagePanel = null;
        m_MailNumLabel = null;
        m_MailNumBG = null;
        m_MailButtonEffectBG = null;
        m_MailLabel = m_MailNicknameLabel = null;
        m_MailDateLabel = null;
        m_MailPreviousButton = m_MailNextButton = null;
        m_MailMessagePanel = null;
        m_NoticeButtonEffect = null;
        m_NumNoticeBG = null;
        m_NumNoticeLabel = null;
        m_MailImage1 = m_MailImage2 = null;
        m_MailSprite1 = m_MailSprite2 = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_NoticePanel);
        CLHSUtilFuncs.DestroyGameObject(ref m_MailPanel);
    }

    /// <summary>
    /// Counts notices whose id is not yet in the static read set; for example 5 notices with 2 read
    /// gives 3.
    /// </summary>
    int GetNumNewNotices() {
        int num_notice = 0;
        for(int i = 0; i < m_Notices.Count; i++) {
            if(!CNotice.s_ReadNotices.Contains(m_Notices[i].m_NoticeID)) {
                num_notice++;
            }
        }
        return num_notice;
    }

    void
    UpdateNoticeUI() {
        // The badge and its effect appear with the count only when at least one notice is unread.
        int numNotice = GetNumNewNotices();

        if(numNotice > 0) {
            m_NoticeButtonEffect.SetActive(true);
            m_NumNoticeBG.m_GameObject.SetActive(true);
            m_NumNoticeLabel.m_GameObject.SetActive(true);
            m_NumNoticeLabel.m_Component.text = numNotice.ToString();
        } else {
            m_NoticeButtonEffect.SetActive(false);
            m_NumNoticeBG.m_GameObject.SetActive(false);
            m_NumNoticeLabel.m_GameObject.SetActive(false);
        }
    }

    void
    ShowNoticeUI() {
        HideUIsForPopup();
        m_NoticePanel.SetActive(true);
        // Opens at the first unread notice. If all are read it falls back to index 0, and with an
        // empty list ShowNotice ignores that index.
        int showidx = 0;
        for(int i = 0; i < m_Notices.Count; i++) {
            if(!CNotice.s_ReadNotices.Contains(m_Notices[i].m_NoticeID)) {
                showidx = i;
                break;
            }
        }
        ShowNotice(showidx);
    }
    void SetupNoticeUI() {
        // Only the empty case is handled here; a non-empty list is displayed later by
        // ShowNoticeUI.
        if(m_Notices.Count == 0) {
            m_NoticeLabel.m_Component.text = string.Empty;
            m_NoticePreviousButton.m_Component.isEnabled = false;
            m_NoticeNextButton.m_Component.isEnabled = false;
            m_CurrentNoticeIndex = -1;
		}
        return;
    }
    void
    ShowNotice(int index) {
        // Out-of-range indices are ignored. With 3 notices, index 2 enables Previous and disables
        // Next.
        if(index < 0 || index >= m_Notices.Count) return;
        CNotice notice = m_Notices[index];
        m_NoticeLabel.m_Component.text = notice.m_NoticeMessage;
        m_NoticePreviousButton.m_Component.isEnabled = index > 0;
        m_NoticeNextButton.m_Component.isEnabled = index < m_Notices.Count-1;
        m_CurrentNoticeIndex = index;
        // Showing a notice marks it read, which lowers the count the next time UpdateNoticeUI
        // runs.
        int noticeid = m_Notices[m_CurrentNoticeIndex].m_NoticeID;
        if(!CNotice.s_ReadNotices.Contains(noticeid)) 
            CNotice.s_ReadNotices.Add(noticeid);
    }
    public void
    NoticesIsRetrieved() {
        // Sorts by descending id, for example 3, 7, 5 becomes 7, 5, 3, so index 0 holds the
        // highest id. The index is reset because positions changed.
        m_Notices.Sort(delegate (CNotice n1, CNotice n2) {
            return n2.m_NoticeID - n1.m_NoticeID;
        });
        m_NoticeRetrieved = true;
        m_CurrentNoticeIndex = -1;
    }
    //--------------------------------- UI Callbacks ----------------------------------
    public void
    NoticeClicked() {
        // Clicks are ignored until NoticesIsRetrieved has run.
        if(m_NoticeRetrieved) ShowNoticeUI();
    }
    public void
    NoticeUICloseClicked() {
        m_NoticePanel.SetActive(false);
        PopupClosed();
    }
    public void NoticePreviousClicked(GameObject gobj) {
        if(m_CurrentNoticeIndex > 0) ShowNotice(m_CurrentNoticeIndex-1);
    }
    public void NoticeNextClicked(GameObject gobj) {
        // Ignored while any modal window is open, or when already at the last notice.
        if(CLHSNGUIModalWindowBase.s_CurrentModalWindow != null) {
            return;
        }
        if(m_CurrentNoticeIndex >= m_Notices.Count - 1) return;
        // The sound plays only for taps on the message body, not for the Next button.
        if(gobj == m_NoticeMessagePanel.m_GameObject) {
            CLHSSoundObject sound_obj = null;
            CLHSSoundObject.PlaySound(ref sound_obj, m_Owner.m_SoundManager, "sound/game/button/maket_buy", CGNSaveData.s_EffectVolume);
        }
        ShowNotice(m_CurrentNoticeIndex+1);
    }

    /// <summary>
    /// The badge shows the total number of mails in CLHSMail.s_Mails, whether or not they have been
    /// read.
    /// </summary>
    void
    CheckNumMailState() {
        if(CLHSMail.s_Mails.Count == 0) {
            m_MailNumLabel.m_GameObject.SetActive(false);
            m_MailNumBG.m_GameObject.SetActive(false);
            m_MailButtonEffectBG.SetActive(false);
        }
        else {
            m_MailNumLabel.m_GameObject.SetActive(true);
            m_MailNumLabel.m_Component.text = CLHSMail.s_Mails.Count.ToString();
            m_MailNumBG.m_GameObject.SetActive(true);
            m_MailButtonEffectBG.SetActive(true);
        }
    }

    void
    SetupMailUI() {
        // An empty mailbox clears the text, the images and the sprites and sets the index to -1;
        // otherwise the first mail is shown.
        if(CLHSMail.s_Mails.Count == 0) {
            m_MailNicknameLabel.m_Component.text = string.Empty;
            m_MailDateLabel.m_Component.text = string.Empty;
            m_MailLabel.m_Component.text = string.Empty;
            m_MailPreviousButton.m_Component.isEnabled = false;
            m_MailNextButton.m_Component.isEnabled = false;
            m_MailImage1.m_Component.mainTexture = null;
            m_MailImage2.m_Component.mainTexture = null;
            m_MailImage1.m_GameObject.SetActive(false);
            m_MailImage2.m_GameObject.SetActive(false);
            m_MailSprite1.m_GameObject.SetActive(false);
            m_MailSprite2.m_GameObject.SetActive(false);
            m_CurrentMailIndex = -1;
        }
        else {
            ShowMail(0);
        }
    }
}
