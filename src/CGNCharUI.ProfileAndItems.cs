/*
 * Handles the character screen's profile edits (nickname, ridicule message, sex, back number,
 * portrait) and its per-part item lists. Edits are written into m_CurrentSaveData and compared
 * with CGNGame.s_Singleton's saved data; when a difference must reach the server, a team-manager
 * coroutine is started on the framework master behaviour. Nickname and ridicule checks lazily load
 * word lists into static arrays on CGNTeam, loaded once and reused. InitItemsList must run before
 * the list-filling methods, because InitShopItemList and InitFromItemListSaveData hand their
 * sorted five-slot lists to list UIs that it creates. DisposeItemsList later tears those UIs down.
 * CheckMyEquips reconciles the equipped slots with the saved data before sending them.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;
using TALDELOR;

public partial class CGNCharUI : System.IDisposable {
    /// <summary>
    /// Shows the failure text in red and puts the input back to the nickname held in
    /// m_CurrentSaveData, so the rejected text does not stay in the field.
    /// </summary>
    public void SetCustomNicknameFailed() {
        m_CustomNicknameGuideLabel.m_Component.color = Color.red;
        m_CustomNicknameGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.
            GetOutString(new CLHSIndexedString("setcustomnnfail"));

        m_CustomNicknameInput.m_Component.value = m_CurrentSaveData.m_NickName;
    }

    /// <summary>
    /// Only recolours and retexts the guide label; unlike the failure path, the input keeps
    /// whatever was typed.
    /// </summary>
    public void SetRidiculeSuccess() {
        m_RidiculeGuideLabel.m_Component.color = Color.green;
        m_RidiculeGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.
            GetOutString(new CLHSIndexedString("setridiculesuccess"));
    }

    /// <summary>
    /// Same pattern as the nickname failure: red text, then the input is reset to the stored
    /// ridicule message.
    /// </summary>
    public void SetRidiculeFailed() {
        m_RidiculeGuideLabel.m_Component.color = Color.red;
        m_RidiculeGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.
            GetOutString(new CLHSIndexedString("setridiculefail"));

        m_RidiculeInput.m_Component.value = m_CurrentSaveData.m_CustomRidiculeMessage;
    }

    public void UpdateMyProfileFailed() {
    }

    /// <summary>
    /// Sex is written to both the save data and m_MyTeam before InitCharacter runs, so both agree
    /// when the character is set up again.
    /// </summary>
    public void MaleActivated() {
        m_CurrentSaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;
        m_MyTeam.m_Sex = m_CurrentSaveData.m_Sex;
        InitCharacter();
    }

    public void FemaleActivated() {
        m_CurrentSaveData.m_Sex = CGNSaveData.ESex.SEX_FEMALE;
        m_MyTeam.m_Sex = m_CurrentSaveData.m_Sex;
        InitCharacter();
    }

    /// <summary>
    /// Steps the tens digit and keeps the units digit. Example: 37 with offset +1 gives tens 4, so
    /// 47. Results below 0 become 9 and results of 10 or more become 0, so 95 with +1 gives 05
    /// (stored as 5). This is a clamp-to-wrap, not a modulo, so it behaves as a wrap only for
    /// offsets of ±1.
    /// </summary>
    public void BackNumber10Clicked(int offset) {
        int num = m_CurrentSaveData.m_BackNumber / 10;
        num += offset;

        if (num < 0)
            num = 9;
        if (num >= 10)
            num = 0;

        m_CurrentSaveData.m_BackNumber = num * 10 + (m_CurrentSaveData.m_BackNumber % 10);
        UpdateBackNumber();
    }

    /// <summary>
    /// Steps the units digit and keeps the tens digit. Example: 30 with offset -1 gives units -1,
    /// wrapped to 9, so 39; 39 with +1 wraps to 30.
    /// </summary>
    public void BackNumber1Clicked(int offset) {
        int num = m_CurrentSaveData.m_BackNumber % 10;
        num += offset;

        if (num < 0)
            num = 9;
        if (num >= 10)
            num = 0;

        m_CurrentSaveData.m_BackNumber = (m_CurrentSaveData.m_BackNumber / 10) * 10 + num;
        UpdateBackNumber();
    }

    /// <summary>
    /// The cancel button's visibility selects the mode. When it is hidden, this is the first-time
    /// setup that sends sex and back number together. When it is shown, only the back number is
    /// being changed.
    /// </summary>
    public void InitSettingConfirmClicked() {
        CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

        if (!m_InitCancelButton.m_GameObject.activeInHierarchy) {
            // A sex never chosen (SEX_NONE) falls back to male, so ApplyInitSetting always
            // receives a concrete sex.
            if (m_CurrentSaveData.m_Sex == CGNSaveData.ESex.SEX_NONE)
                m_CurrentSaveData.m_Sex = CGNSaveData.ESex.SEX_MALE;

            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                teammanager.ApplyInitSetting(m_CurrentSaveData.m_Sex, m_CurrentSaveData.m_BackNumber), false));
        }
        else {
            // An unchanged back number sends nothing and is handled exactly like pressing cancel.
            if (m_CurrentSaveData.m_BackNumber == CGNGame.s_Singleton.m_Value.m_SaveData.m_BackNumber)
                InitSettingCancelClicked();
            else {
                CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                    CLHSFrameworkBase.FrameworkCoroutine(
                    teammanager.ChangeBackNumber(m_CurrentSaveData.m_BackNumber), false));
            }
        }
    }

    /// <summary>
    /// Restores the back number from the saved data, so any digits stepped in the panel are
    /// discarded before it closes.
    /// </summary>
    public void InitSettingCancelClicked() {
        m_CurrentSaveData.m_BackNumber = CGNGame.s_Singleton.m_Value.m_SaveData.m_BackNumber;
        UpdateBackNumber();

        m_InitSettingPanel.SetActive(false);

        PopupClosed();
    }

    private void CheckBadNames() {
        // The list is loaded only while the static array is null, so the file is read once and
        // shared by every later check. Entries are separated only by CRLF, empty entries are
        // dropped, and each remaining entry is trimmed.
        if (CGNTeam.s_aBadNicknames == null) {
            TextAsset wordlist = CLHSUtilFuncs.LoadResource<TextAsset>("ETC/badnick");
            CGNTeam.s_aBadNicknames = wordlist.text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < CGNTeam.s_aBadNicknames.Length; ++i) {
                CGNTeam.s_aBadNicknames[i] = CGNTeam.s_aBadNicknames[i].Trim();
            }
        }
    }

    private void CheckBadRidicule() {
        // Same lazy one-time load as the nickname list, but from the ridicule word file into
        // CGNTeam.s_BadRidicules.
        if (CGNTeam.s_BadRidicules == null) {
            TextAsset wordlist = CLHSUtilFuncs.LoadResource<TextAsset>("ETC/badridicule");
            CGNTeam.s_BadRidicules = wordlist.text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < CGNTeam.s_BadRidicules.Length; ++i) {
                CGNTeam.s_BadRidicules[i] = CGNTeam.s_BadRidicules[i].Trim();
            }
        }
    }

    public void StandingActivated(object obj) {
        // Matches the sender by reference against each toggle component and shows the standing for
        // the first matching index; an unknown sender does nothing.
        for (int i = 0; i < m_aStandingToggles.Length; ++i) {
            if ((object)m_aStandingToggles[i].m_Component == obj) {
                ShowMyStanding(i);
                break;
            }
        }
    }

    private void SetupPortraitSetting() {
        CGNTeam.SetupPortraitSprite(m_BigPortrait.m_UISprite, m_CurrentSaveData.m_PortraitCode, m_CurrentSaveData.m_PortraitURL);
        m_BigPortrait.SetURL(m_SocialPortraitURL);

        // Portrait code 0 means the texture portrait loaded from m_SocialPortraitURL is shown; any
        // other code shows the built-in sprite set up on the line above.
        if (m_CurrentSaveData.m_PortraitCode == 0)
            m_BigPortrait.ShowTexture();
        else
            m_BigPortrait.ShowSprite();
    }

    public void PortraitButtonClicked(UIButton selectedbutton) {
        for (int i = 0; i < m_aPortraitButtons.Length; ++i) {
            UIButton b = m_aPortraitButtons[i];

            if (b == selectedbutton) {
                // Codes are the button index plus one, so 0 stays reserved for the texture
                // portrait. The loop does not break, so if the same button appears twice, the last
                // index wins. A button not in the array leaves the code unchanged but still
                // refreshes the portrait.
                m_CurrentSaveData.m_PortraitCode = (i + 1);
            }
        }

        SetupPortraitSetting();
    }

    public void PortraitDetailButtonClicked() {
        // Selecting the detail portrait switches to code 0, the URL texture.
        m_CurrentSaveData.m_PortraitCode = 0;
        SetupPortraitSetting();
    }

    public void CustomNNSubmitted(string str) {
        // When CheckStaticRidiculeMessageTime returns true, the submission is refused and the
        // field is restored without any validation.
        if (CheckStaticRidiculeMessageTime()) {
            m_CustomNicknameInput.m_Component.value = m_CurrentSaveData.m_NickName;
            return;
        }

        // Double quotes are turned into single quotes before anything is checked or sent, and the
        // field shows the converted text.
        str = str.Replace('"', '\'');
        m_CustomNicknameInput.m_Component.value = str;

        string resultmsg = null;
        char[] chs = str.ToCharArray();

        for (int i = 0; i < chs.Length; ++i) {
            char ch = chs[i];

            // Only ASCII punctuation and symbols are rejected, apart from '-' and '_'. Characters
            // of 128 and above pass this check, and so does char 0.
            if (ch > 0 && ch < 128 && !char.IsLetterOrDigit(ch) &&
                ch != '-' && ch != '_') {
                resultmsg = "nickname_invalid";
                break;
            }
        }

        // The later checks overwrite resultmsg, so the last failing rule decides the message
        // shown. Example: "a" has no invalid characters but is shorter than 2, giving
        // nickname_tooshort. The length is counted in UTF-16 chars and must be between 2 and 15.
        if (chs.Length < 2)
            resultmsg = "nickname_tooshort";

        if (chs.Length > 15)
            resultmsg = "nickname_toolong";

        CheckBadNames();

        // A bad word matches as a substring anywhere in the nickname, and the match is
        // case-sensitive. The message reuses the ridicule_badname key.
        for (int i = 0; i < CGNTeam.s_aBadNicknames.Length; ++i) {
            if (str.Contains(CGNTeam.s_aBadNicknames[i])) {
                resultmsg = "ridicule_badname";
                break;
            }
        }

        if (resultmsg != null) {
            m_CustomNicknameGuideLabel.m_Component.color = Color.red;
            m_CustomNicknameGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(new CLHSIndexedString(resultmsg));

            m_CustomNicknameInput.m_Component.value = m_CurrentSaveData.m_NickName;
            return;
        }

        // A request is sent only when the validated text differs from the stored nickname. The
        // current GUI font name is sent with a non-empty nickname.
        if (m_CurrentSaveData.m_NickName != m_CustomNicknameInput.m_Component.value) {
            CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            string nickname = m_CustomNicknameInput.m_Component.value;

            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                teammanager.SetCustomNickname(nickname,
                (string.IsNullOrEmpty(nickname) ? (m_CurrentSaveData.m_NickFont) : CLHSNGUIFuncs.s_CurrentGUIFont.m_Name.ToString())),
                false));
        }
    }

    public void RidiculeInputSubmitted(string str) {
        if (CheckStaticRidiculeMessageTime()) {
            m_RidiculeInput.m_Component.value = m_CurrentSaveData.m_CustomRidiculeMessage;
            return;
        }

        // Same quote conversion as the nickname; the ridicule text has no length or
        // character-class rule, only the bad-word substring check.
        str = str.Replace('"', '\'');
        m_RidiculeInput.m_Component.value = str;

        string resultmsg = null;

        CheckBadRidicule();

        for (int i = 0; i < CGNTeam.s_BadRidicules.Length; ++i) {
            if (str.Contains(CGNTeam.s_BadRidicules[i])) {
                resultmsg = "ridicule_badname";
                break;
            }
        }

        if (resultmsg != null) {
            m_RidiculeGuideLabel.m_Component.color = Color.red;
            m_RidiculeGuideLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(new CLHSIndexedString(resultmsg));

            m_RidiculeInput.m_Component.value = m_CurrentSaveData.m_CustomRidiculeMessage;
            return;
        }

        // A request is made only for a message that differs from the stored one; an unchanged
        // message does nothing further.
        if (str != m_CurrentSaveData.m_CustomRidiculeMessage) {
            CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                teammanager.SetRidiculeMessage(str),
                false));
        }
    }

    public void ProfileConfirmClicked() {
    }

    public void ProfileCloseClicked() {
        // Only the portrait code decides whether the profile is sent. When it is sent, nickname,
        // font, code and URL all come from the current save data. The panel then closes without
        // waiting for the coroutine.
        if (m_CurrentSaveData.m_PortraitCode != CGNGame.s_Singleton.m_Value.m_SaveData.m_PortraitCode) {
            CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                teammanager.SendMyProfile(m_CurrentSaveData.m_NickName, m_CurrentSaveData.m_NickFont,
                m_CurrentSaveData.m_PortraitCode, m_CurrentSaveData.m_PortraitURL),
                false));
        }

        m_ProfilePanel.SetActive(false);
        PopupClosed();
    }

    /// <summary>
    /// Builds three display strings for a shop item. title is the localized name, optionally
    /// prefixed. specstr lists requirements and the all-in-one note. detailstr lists stat options.
    /// The code indexes m_aPartTemplateNames up to 5 entries and m_aOptions from index 0 and 1, so
    /// it expects at least that many of each.
    /// </summary>
    public static void GetUIItemName(out string title, out string specstr, out string detailstr, CGNShopItem item) {
        CLHSOutStringManager oc = CLHSOutStringManager.s_Singleton;

        CLHSIndexedString POWER = new CLHSIndexedString("power");
        CLHSIndexedString AGILITY = new CLHSIndexedString("agility");
        CLHSIndexedString KICKSPEED = new CLHSIndexedString("kickspeed");
        CLHSIndexedString KICKACCURACY = new CLHSIndexedString("kickaccuracy");
        CLHSIndexedString KEEPERSCALE = new CLHSIndexedString("keeperscale");
        CLHSIndexedString KEEPERSPEED = new CLHSIndexedString("keeperspeed");
        CLHSIndexedString ALLSTAT = new CLHSIndexedString("allstat");

        title = CLHSOutStringManager.s_Singleton.GetOutString(item.m_Title);

        // m_Prefix is 1-based: 0 means no prefix, and n selects s_aPrefixs[n - 1].
        if (item.m_Prefix != 0)
            title = string.Format("{0} {1}", oc.GetOutString(CGNShopBuyable.s_aPrefixs[item.m_Prefix - 1]), title);

        CLHSIndexedString MINPOWER = new CLHSIndexedString("minpower");
        CLHSIndexedString MINAGILITY = new CLHSIndexedString("minagility");
        CLHSIndexedString MINLEVEL = new CLHSIndexedString("minlevel");

        StringBuilder sb = new StringBuilder();

        // Requirements of 1 or less are omitted. Each shown entry ends with three spaces as the
        // separator.
        if (item.m_MinPower > 1)
            sb.AppendFormat("{0} {1}   ", oc.GetOutString(MINPOWER), item.m_MinPower);
        if (item.m_MinAgility > 1)
            sb.AppendFormat("{0} {1}   ", oc.GetOutString(MINAGILITY), item.m_MinAgility);
        if (item.m_MinLevel > 1)
            sb.AppendFormat("{0} {1}   ", oc.GetOutString(MINLEVEL), item.m_MinLevel);

        int nn = 0;

        // Counts how many of the five parts have a template. An item covering more than one part
        // gets the allinone_detail note.
        for (int i = 0; i < 5; ++i) {
            if (!string.IsNullOrEmpty(item.m_aPartTemplateNames[i]))
                ++nn;
        }

        if (nn > 1)
            sb.Append(oc.GetOutString("allinone_detail"));

        specstr = sb.ToString();
        // The builder is emptied so it can be reused for detailstr.
        sb.Remove(0, sb.Length);

        // Equal power and agility in the first two options collapse into one allstat entry.
        // Example: power 3 and agility 3 give only "allstat 3". Any options after index 1 are then
        // not listed.
        if (item.m_aOptions[0].m_Type == CGNShopItem.EOption.OPTION_POWER &&
            item.m_aOptions[1].m_Type == CGNShopItem.EOption.OPTION_AGILITY &&
            item.m_aOptions[0].m_Value == item.m_aOptions[1].m_Value) {
            sb.AppendFormat("{0} {1}   ", oc.GetOutString(ALLSTAT), item.m_aOptions[0].m_Value);
        }
        else {
            for (int i = 0; i < item.m_aOptions.Length; ++i) {
                int val = item.m_aOptions[i].m_Value;

                // Option types without a case here add nothing to the detail string.
                switch (item.m_aOptions[i].m_Type) {
                    case CGNShopItem.EOption.OPTION_POWER:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(POWER), val);
                        break;
                    case CGNShopItem.EOption.OPTION_AGILITY:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(AGILITY), val);
                        break;
                    case CGNShopItem.EOption.OPTION_KICKSPEED:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(KICKSPEED), val);
                        break;
                    case CGNShopItem.EOption.OPTION_KICKACCURACY:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(KICKACCURACY), val);
                        break;
                    case CGNShopItem.EOption.OPTION_KEEPERSCALE:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(KEEPERSCALE), val);
                        break;
                    case CGNShopItem.EOption.OPTION_KEEPERSPEED:
                        sb.AppendFormat("{0} {1}   ", oc.GetOutString(KEEPERSPEED), val);
                        break;
                }
            }
        }

        detailstr = sb.ToString();
    }

    private bool IsDefaultItem(CGNShopItem item) {
        // ID 1 is treated as the default item. The slot arrays also use 1 as the value for an
        // empty slot, as TakeOffItem and InitFromItemListSaveData show.
        return (item.m_ID == 1);
    }

    private void InitItemsList() {
        GameObject itemspanelorigin = CLHSUtilFuncs.LoadResource<GameObject>("GUI/CharItemsPanel");
        m_ItemsViewPanel = (GameObject)UnityEngine.Object.Instantiate(itemspanelorigin);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_ItemsViewPanel);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_ItemsViewPanel, m_UICamera.GetComponent<UICamera>());
        CGNCommon.ChangeLangAtlas(m_ItemsViewPanel);

        m_ItemsPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_ItemsViewPanel, "ItemsPanel");
        m_ItemsScrollBar = CLHSUIComponent<UIScrollBar>.CreateUIComponent(m_ItemsViewPanel, "ItemScroll");

        m_ItemPanelTopLeft = CLHSUtilFuncs.FindTransformRecursively(m_ItemsViewPanel.transform, "ItemPanelTopLeft");
        m_ItemPanelBottomRight = CLHSUtilFuncs.FindTransformRecursively(m_ItemsViewPanel.transform, "ItemPanelBottomRight");

        m_BuyGuideLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_ItemsViewPanel, "BuyGuideLabel");

        m_RevertButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_ItemsViewPanel, "ItemRevertButton");
        m_RevertButton.m_Component.isEnabled = false;

        // Makes sure all five per-part lists exist. Shop lists are emptied here, while owned-item
        // lists are emptied later in InitFromItemListSaveData.
        for (int i = 0; i < 5; ++i) {
            if (m_aaMyItems[i] == null)
                m_aaMyItems[i] = new List<CMyItem>();
            if (m_aaShopItems[i] == null)
                m_aaShopItems[i] = new List<CGNShopItem>();
            m_aaShopItems[i].Clear();
        }

        m_ItemListMasterObject = new GameObject("ItemListViews");
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_ItemsViewPanel, m_ItemListMasterObject);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_ItemsViewPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_ItemsViewPanel);

        m_ItemListEventObject = CLHSUtilFuncs.FindTransformRecursively(m_ItemsViewPanel.transform, "CharItemEvent").gameObject;

        CLHSNGUIListView.CParam param = new CLHSNGUIListView.CParam();

        param.m_ParentObject = m_ItemListMasterObject;
        param.m_Horizental = false;
        param.m_ContentsPerLine = 1;
        param.m_SpringControl = true;
        param.m_Position = new Vector3(-80000.0f, -40000.0f, 0.0f);
        // The row spacing of 79 equals the content height of 79, so rows sit edge to edge in a
        // single column.
        param.m_GridOffset = new Vector3(0.0f, 79.0f, 0.0f);

        param.m_ViewTopLeft = m_ItemPanelTopLeft;
        param.m_ViewBottomRight = m_ItemPanelBottomRight;
        param.m_CameraDepth = -10.0f;
        param.m_ContentSize = new Vector2(270, 79);
        param.m_Momentum = 50.0f;

        param.m_VerticalScrollBar = m_ItemsScrollBar.m_Component;
        param.m_BGTextureName = "Common/black";

        // Each of the five parts gets its own shop list UI and its own owned-item list UI, named
        // ShopItems1–5 and MyItems1–5. All of them share one parameter set and start hidden.
        for (int i = 0; i < 5; ++i) {
            m_aShopItemListUIs[i] = new CShopItemListUI(this, string.Format("ShopItems{0}", i + 1), "GUI/CharShopItemOnePanel",
                m_UICamera.GetComponent<UICamera>(), param);

            m_aShopItemListUIs[i].SetActive(false);

            m_aMyItemListUIs[i] = new CMyItemListUI(this, string.Format("MyItems{0}", i + 1), "GUI/CharMyItemOnePanel",
                m_UICamera.GetComponent<UICamera>(), param);

            m_aMyItemListUIs[i].SetActive(false);
        }

        // These must run after the list UIs exist, because both end by calling SetupWithList on
        // them.
        InitShopItemList();
        InitFromItemListSaveData();

        // The items view starts hidden; ShowItemList turns it on together with the list master
        // object.
        m_ItemsViewPanel.SetActive(false);

        // The buy-option panel is built apart from the items view, also under m_CharPanel, and
        // stays hidden after setup.
        GameObject buyoptionprefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/BuyItemOptionPanel");
        m_BuyItemOptionPanel = (GameObject)UnityEngine.Object.Instantiate(buyoptionprefab);
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_BuyItemOptionPanel);
        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_BuyItemOptionPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
        CLHSNGUIFuncs.SetUICameraToAllAnchors(m_BuyItemOptionPanel, m_UICamera.GetComponent<UICamera>());
        CGNCommon.ChangeLangAtlas(m_BuyItemOptionPanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_BuyItemOptionPanel, 1000);

        CLHSUIComponent<UIButton> cancelbutton = CLHSUIComponent<UIButton>.CreateUIComponent(m_BuyItemOptionPanel, "CancelButton");
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(cancelbutton.m_GameObject);

        m_BuyItemNameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BuyItemOptionPanel, "BuyItemNameLabel");
        m_BuyItemSpecLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BuyItemOptionPanel, "BuyItemSpecLabel");
        m_BuyItemDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_BuyItemOptionPanel, "BuyItemDetailLabel");

        // The 7-day, 30-day and unlimited buttons each supply a value label and a gold icon.
        GetBuyOptionValueLabel(out m_7DValueLabel, out m_7DGoldIcon, "7DButton");
        GetBuyOptionValueLabel(out m_30DValueLabel, out m_30DGoldIcon, "30DButton");
        GetBuyOptionValueLabel(out m_InfValueLabel, out m_InfGoldIcon, "InfButton");

        m_BuyItemOptionPanel.SetActive(false);
    }

    private void GetBuyOptionValueLabel(out CLHSUIComponent<UILabel> label, out CLHSUIComponent<UISprite> icon, string buttonname) {
        CLHSUIComponent<UIButton> button = CLHSUIComponent<UIButton>.CreateUIComponent(m_BuyItemOptionPanel, buttonname);

        // DaysLabel is looked up with the extra true argument and the result is null-checked, so a
        // button may lack it. ValueLabel and GoldSprite are looked up without that flag.
        CLHSUIComponent<UILabel> dayslabel = CLHSUIComponent<UILabel>.CreateUIComponent(button.m_GameObject, "DaysLabel", true);
        if (dayslabel != null)
            CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(dayslabel.m_GameObject);

        label = CLHSUIComponent<UILabel>.CreateUIComponent(button.m_GameObject, "ValueLabel");
        icon = CLHSUIComponent<UISprite>.CreateUIComponent(button.m_GameObject, "GoldSprite");
    }

    private void InitShopItemList() {
        for (int i = 0; i < 5; ++i)
            m_aaShopItems[i].Clear();

        CGNShopItemManager itemmanager = CGNShopItemManager.s_Singleton.m_Value;
        int maxindex = itemmanager.GetMaxIndex();

        // Indices run from 0 to maxindex inclusive. Null entries, items with a minimum level above
        // 39, and items with attribute bit 1 set are left out. The icon atlas is still loaded for
        // items skipped by the attribute check.
        for (int i = 0; i <= maxindex; ++i) {
            CGNShopItem item = itemmanager.GetShopItem(i);

            if (item == null)
                continue;

            if (item.m_MinLevel > 39)
                continue;

            GameObject atlasres = (GameObject)Resources.Load(item.m_IconAtlasName, typeof(GameObject));
            // A missing atlas resource leaves m_UIAtlas null instead of failing.
            item.m_UIAtlas = (atlasres != null ? atlasres.GetComponent<UIAtlas>() : null);

            if (item.m_Attr.IsAttrSet(1u))
                continue;

            item.m_Owned = IsOwned(item);

            // A part-less item goes into every slot for which it has a template name, or into all
            // five slots if it is the default item. Other items go only into slot m_Part - 1, so
            // real part values start at 1. Both paths require the item to be wearable by the
            // character's sex.
            if (item.m_Part == CGNShopItem.EPart.PART_NONE) {
                for (int j = 0; j < 5; ++j) {
                    if (item.IsSexEquipable(m_MyCharacter.m_Sex)) {
                        if (IsDefaultItem(item) || !string.IsNullOrEmpty(item.m_aPartTemplateNames[j]))
                            m_aaShopItems[j].Add(item);
                    }
                }
            }
            else if (item.IsSexEquipable(m_MyCharacter.m_Sex))
                m_aaShopItems[(int)item.m_Part - 1].Add(item);
        }

        for (int i = 0; i < 5; ++i) {
            // Sorts by minimum level, then by tier * 1000 + ID. Example: tier 2, ID 15 gives 2015,
            // which sorts after tier 1, ID 900 at 1900, so tier decides while IDs stay below 1000.
            m_aaShopItems[i].Sort((CGNShopItem item1, CGNShopItem item2) => {
                if (item1.m_MinLevel == item2.m_MinLevel)
                    return (item1.m_Tier * 1000 + item1.m_ID) - (item2.m_Tier * 1000 + item2.m_ID);
                else
                    return (item1.m_MinLevel - item2.m_MinLevel);
            }
            );

            m_aShopItemListUIs[i].SetupWithList(m_aaShopItems[i]);
        }
    }

    private void InitFromItemListSaveData() {
        CGNShopItemManager itemmanager = CGNShopItemManager.s_Singleton.m_Value;

        for (int i = 0; i < 5; ++i) {
            // An empty slot index 0 is replaced by 1, the default item, before the lists are
            // rebuilt.
            if (m_CurrentSaveData.m_aPartItemIndices[i] == 0)
                m_CurrentSaveData.m_aPartItemIndices[i] = 1;

            m_aaMyItems[i].Clear();
        }

        for (int i = 0; i < m_CurrentSaveData.m_MyItems.Count; ++i) {
            ushort itemid;
            short duration;
            // Each saved entry is decoded into an item ID and a duration. IDs unknown to the item
            // manager raise an error message and are skipped, not added.
            CGNSaveData.DecodeMyItem(out itemid, out duration, m_CurrentSaveData.m_MyItems[i]);

            CGNShopItem item = itemmanager.GetShopItem(itemid);

            if (item == null) {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Item {0} is not found.", itemid);
                continue;
            }

            CMyItem myitem = new CMyItem();

            myitem.m_Item = item;
            myitem.m_Duration = duration;

            // Uses the same slot placement as the shop list. A part-less item's single CMyItem
            // object is added to several slot lists, so all of them share its duration.
            if (item.m_Part == CGNShopItem.EPart.PART_NONE) {
                for (int j = 0; j < 5; ++j) {
                    if (item.IsSexEquipable(m_MyCharacter.m_Sex)) {
                        if (IsDefaultItem(item) || !string.IsNullOrEmpty(item.m_aPartTemplateNames[j]))
                            m_aaMyItems[j].Add(myitem);
                    }
                }
            }
            else if (item.IsSexEquipable(m_MyCharacter.m_Sex))
                m_aaMyItems[(int)item.m_Part - 1].Add(myitem);
        }

        for (int i = 0; i < 5; ++i) {
            // Same ordering as the shop lists, keyed on the wrapped shop item.
            m_aaMyItems[i].Sort((CMyItem item1, CMyItem item2) => {
                if (item1.m_Item.m_MinLevel == item2.m_Item.m_MinLevel)
                    return (item1.m_Item.m_Tier * 1000 + item1.m_Item.m_ID) - (item2.m_Item.m_Tier * 1000 + item2.m_Item.m_ID);
                else
                    return (item1.m_Item.m_MinLevel - item2.m_Item.m_MinLevel);
            }
            );

            m_aMyItemListUIs[i].SetupWithList(m_aaMyItems[i]);
        }

        UpdatePotionItemNumbers();
    }

    /// <summary>
    /// Disposes the list UIs and destroys the created panels. m_aaMyItems and m_aaShopItems are
    /// kept, so InitItemsList can reuse them.
    /// </summary>
    private void DisposeItemsList() {
        m_ItemListEventObject = null;
        m_ItemsPanel = null;
        m_ItemsScrollBar = null;
        m_BuyGuideLabel = null;
        m_RevertButton = null;

        for (int i = 0; i < 5; ++i) {
            if (m_aShopItemListUIs[i] != null)
                m_aShopItemListUIs[i].Dispose();
            m_aShopItemListUIs[i] = null;

            if (m_aMyItemListUIs[i] != null)
                m_aMyItemListUIs[i].Dispose();
            m_aMyItemListUIs[i] = null;
        }

        CLHSUtilFuncs.DestroyGameObject(ref m_ItemsViewPanel);
        CLHSUtilFuncs.DestroyGameObject(ref m_ItemListMasterObject);

        m_BuyItemNameLabel = m_BuyItemSpecLabel = m_BuyItemDetailLabel = null;
        m_7DValueLabel = m_30DValueLabel = m_InfValueLabel = null;
        m_7DGoldIcon = m_30DGoldIcon = m_InfGoldIcon = null;
        CLHSUtilFuncs.DestroyGameObject(ref m_BuyItemOptionPanel);
    }

    private void ShowItemList() {
        // The list master object is a child of the items view, and both are toggled together.
        m_ItemsViewPanel.SetActive(true);
        m_ItemListMasterObject.SetActive(true);
    }

    private void HideItemList() {
        m_ItemsViewPanel.SetActive(false);
        m_ItemListMasterObject.SetActive(false);
    }

    public void CheckMyEquips(bool quiting) {
        // Bot accounts never check or send equipment; outside of quitting, they only finish a
        // pending close by going to the main title.
        if (CLHSCommonDatum.GetPlatformFromUserID(m_CurrentSaveData.m_UserID) == CLHSCommonDatum.EPlatform.PF_DUMMYBOT) {
            if (quiting)
                return;

            if (m_Owner.m_IsClosing)
                m_Owner.GoMainTitle(false);

            return;
        }

        CGNSaveData oldsavedata = CGNGame.s_Singleton.m_Value.m_SaveData;

        bool equipschanged = false;

        // Each slot is checked against the saved data, passing whether the current item is owned,
        // along with the current and saved index and variation. The current values are passed by
        // ref, so the check may change them.
        for (int i = 0; i < 5; ++i) {
            bool updated;

            bool movedfromitemlist =
                oldsavedata.CheckAndSetEquip(out updated,
                IsOwned(m_CurrentSaveData.m_aPartItemIndices[i]),
                ref m_CurrentSaveData.m_aPartItemIndices[i],
                ref m_CurrentSaveData.m_aPartItemVariations[i],
                oldsavedata.m_aPartItemIndices[i],
                oldsavedata.m_aPartItemVariations[i]
                );

            // If any slot reports updated, all five slots are overwritten from the saved data and
            // nothing is sent, because equipschanged is reset and the loop stops.
            if (updated) {
                for (int j = 0; j < 5; ++j) {
                    m_CurrentSaveData.m_aPartItemIndices[j] = oldsavedata.m_aPartItemIndices[j];
                    m_CurrentSaveData.m_aPartItemVariations[j] = oldsavedata.m_aPartItemVariations[j];
                }

                equipschanged = false;
                break;
            }

            equipschanged |= movedfromitemlist;
        }

        // Equipment is sent only when a slot reported being moved from the item list. On that
        // path, this method itself neither equips parts nor changes screen.
        if (equipschanged) {
            CGNTeamManagerBase teammanager = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                    teammanager.SendMyEquips(m_CurrentSaveData, quiting),
                    false
                    ));
        }
        else {
            // With nothing to send while quitting, it returns at once. Otherwise the current parts
            // are equipped and a pending close continues to the main title.
            if (quiting)
                return;

            EquipCurrentParts();

            if (m_Owner.m_IsClosing)
                m_Owner.GoMainTitle(false);
        }
    }

    public void TakeOffItem(int itemid) {
        // Every slot holding the item goes back to the default item 1, because a part-less item
        // can occupy several slots.
        for (int i = 0; i < 5; ++i) {
            if (m_CurrentSaveData.m_aPartItemIndices[i] == itemid)
                m_CurrentSaveData.m_aPartItemIndices[i] = 1;
        }

        SetupStatValueLabels();
    }

    /// <summary>
    /// An unknown ID returns silently. Otherwise the item goes into every slot where it has a
    /// template, and stat labels are refreshed afterwards.
    /// </summary>
    public void WearItem(int itemid) {
        CGNShopItem shopitem = CGNShopItemManager.s_Singleton.m_Value.GetShopItem(itemid);
        if (shopitem == null)
            return;

        for (int i = 0; i < 5; ++i) {
            if (!string.IsNullOrEmpty(shopitem.m_aPartTemplateNames[i])) {
                m_CurrentSaveData.m_aPartItemIndices[i] = shopitem.m_ID;

                // The variation count comes from the slot's texture variations, or 0 when there
                // are none. The default item in slot 1 is counted as having 4.
                int num = (shopitem.m_aaPartTextureVariations[i] != null ? shopitem.m_aaPartTextureVariations[i].Count : 0);

                if (i == 1 && shopitem.m_ID == 1)
                    num = 4;

                // An out-of-range variation is reset to 1 for slot 1 and to 0 for other slots.
                // Example: 3 variations with a current variation of 5 gives 0 outside slot 1.
                if (m_CurrentSaveData.m_aPartItemVariations[i] >= num)
                    m_CurrentSaveData.m_aPartItemVariations[i] = (i == 1) ? 1 : 0;
            }
        }

        SetupStatValueLabels();
    }

    private void WaitingSendMyEquipsCancelFunc(CLHSUIDialog.EModalResult result) {
        // Clears the dialog reference, then finishes a pending close by going to the main title.
        m_CharUIMessageBox = null;

        if (m_Owner.m_IsClosing)
            m_Owner.GoMainTitle(false);
    }
}
