/*
 * Drives the character UI's achievement award prompts and its two-level betting screens: a grid of
 * betting groups and, for one chosen group, a list of bets with a detail area holding per-item
 * stake inputs. InitBettingUI must run before any Show or callback method here, since they all use
 * the panels, list views and fixed CBetItemOneUI slots it builds; DisposeBettingsUI tears them
 * down again. Button callbacks start coroutines on CGNBettingSystem or the team manager through
 * CLHSFrameworkBase.s_MasterBehaviour. The public Success and Failed methods take the results and
 * redraw only panels that are still open. m_CurrentBettingGroup, the list's selected index and
 * m_CurrentSaveData carry state between the request side and the result side.
 */
using UnityEngine;
using System;

using TALDELOR;

public partial class CGNCharUI : IDisposable
{
    #region FUNC_ACHIEVEMENT

    /// <summary>
    /// Result handler for the achievement posting message box. The message box reference is dropped
    /// before anything else, so it is cleared even when m_Facebook is null and the method returns
    /// early. YES posts a localized message with an image through m_Facebook, and
    /// AchievementPostHandler receives the outcome. NO awards m_CurrentRewardAchievement directly
    /// through the team manager instead. Any other result does nothing beyond clearing the
    /// reference.
    /// </summary>
    private void AchievementPostingMsgFunc(
        CLHSUIDialog.EModalResult result
        )
    {
        m_CharUIMessageBox = null;

        if (m_Facebook == null)
            return;

        if (result == CLHSUIDialog.EModalResult.MR_YES) {
            CLHSOutStringManager outstrmanager = CLHSOutStringManager.s_Singleton;

            // The message is the localized postmsg_achievement text, a colon and CRLF, then the
            // localized name of m_CurrentRewardAchievement; e.g. texts P and N give "P:\r\nN".
            string strmessage =
                outstrmanager.GetOutString(new CLHSIndexedString("postmsg_achievement")) +
                ":" + "\r\n" +
                outstrmanager.GetOutString(new CLHSIndexedString(m_CurrentRewardAchievement.m_Name));
            m_Facebook.RequestPostWithImage(
                strmessage,
                null,
                null,
                CGNFacebook.s_AchievementPostingImageURL,
                "Achievement",
                AchievementPostHandler);
        } else if (result == CLHSUIDialog.EModalResult.MR_NO) {
            // Declining the post still claims the award: it sends the same AwardAchievement
            // request that AchievementAwardClicked sends, with false as the second argument.
            CGNTeamManagerBase teammgr =
                (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            // protocol function
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                teammgr.AwardAchievement(
                    m_CurrentRewardAchievement.m_Name,
                    false),
                false));
        }
    }
    
    // callback function : achievement button clicked
	public void AchievementAwardClicked(
		UnityEngine.Object obj)
	{
        // get cgnachievement
        CGNAchievementBase achievement =
            m_AchievementsListUI.GetAchievementWithObject(obj);

        // check is achievement
        if (achievement == null)
            return;

        // is not reward
        if (achievement.m_CurrentData.m_RemainedAwardCount <= 0)
            return;
        
		// Only reached for a known achievement that has at least one award remaining. The request
		// runs as a coroutine, so this click handler returns at once.
		CGNTeamManagerBase teammgr = 
            (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        // protocol function
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			CLHSFrameworkBase.FrameworkCoroutine(
            teammgr.AwardAchievement(
				achievement.m_Name,
				false),
            false));
	}
	
	#endregion // FUNC_ACHIEVEMENT


    #region BETTING

    /// <summary>
    /// Builds both betting panels from resources under m_CharPanel. Each panel goes through the
    /// same steps: UI camera on anchors, GUI text, localized strings, language atlas and particle
    /// render queue. Then a list view is configured through CParam, and the panel is left hidden.
    /// Every other betting method depends on the fields set here.
    /// </summary>
    private void InitBettingUI()
    {
        // instantiate betting group panel
        GameObject goprefab_bettinggourp =
            CLHSUtilFuncs.LoadResource<GameObject>("GUI/BettingGroupPanel");
        
        m_BettingGroupPanel = (GameObject)GameObject.Instantiate(goprefab_bettinggourp);
        
        // attach parent
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(
            m_CharPanel,
            m_BettingGroupPanel);
        
        // change ui camera
        CLHSNGUIFuncs.SetUICameraToAllAnchors(
            m_BettingGroupPanel,
            m_UICamera.GetComponent<UICamera>());
        
        // add gui text to all child of spawn group
        CLHSNGUIFuncs.AddOrChangeALLGUIText(
            m_BettingGroupPanel,
            m_UICamera.GetComponent<UICamera>(),
            CLHSNGUIFuncs.s_CurrentGUIFont);
        
        // change all string, must use after addorchangeall...
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(
            m_BettingGroupPanel);
        
        // change all object
        CGNCommon.ChangeLangAtlas(
            m_BettingGroupPanel);
        
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(
            m_BettingGroupPanel,
            1000);

		m_BettingGroupListPanel =
			CLHSUIComponent<UIPanel>.CreateUIComponent(
			m_BettingGroupPanel,
			"BettingGroupList");
		
        m_BettingGroupScrollBar =
            CLHSUIComponent<UIScrollBar>.CreateUIComponent(
            m_BettingGroupPanel, 
            "BettingGroupScroll");

        // These two corner transforms bound the visible region of the list; they are handed to the
        // list view below as m_ViewTopLeft and m_ViewBottomRight.
        m_BettingGroupPanelTopLeft =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingGroupPanel.transform,
            "BettingGroupPanelTopLeft");

        m_BettingGroupPanelBottomRight =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingGroupPanel.transform,
            "BettingGroupPanelBottomRight");

        // create child objects for betting group list
        m_BettingGroupListMasterObject = new GameObject("BettingGroupListViews");
        
        // attach betting group list parent
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(
            m_BettingGroupPanel,
            m_BettingGroupListMasterObject);

        m_BettingGroupEvent =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingGroupPanel.transform,
            "BettingGroupEvent").gameObject;

        // param
        CLHSNGUIListView.CParam param = new CLHSNGUIListView.CParam();
        // spawnpoint game object
        param.m_ParentObject =
            m_BettingGroupListMasterObject;
        param.m_Horizental =
            false;
        // Two contents per line in a vertical list, so groups are laid out two per row in 225 by
        // 80 cells. The bet list further down uses one per line with 250 by 80 cells.
        param.m_ContentsPerLine =
            2;
        param.m_SpringControl =
            true;
        // position
        param.m_Position =
            new Vector3(-80000, -40000, 0);
        
        param.m_GridOffset =
            new Vector3(-115, 95, 0);
        
        param.m_ViewTopLeft =
            m_BettingGroupPanelTopLeft;
        param.m_ViewBottomRight =
            m_BettingGroupPanelBottomRight;
        param.m_CameraDepth =
            -10;
        param.m_ContentSize =
            new Vector2(225, 80);
        param.m_Momentum =
            50;
        // just scroll bar component
        param.m_VerticalScrollBar =
            m_BettingGroupScrollBar.m_Component;
        param.m_BGTextureName =
            "Common/black";

        // The list view receives this object as owner, a name, the per-entry prefab path, the
        // camera and the parameters. Its entries are filled by Setup in GetBettingGroupsSuccess,
        // not here.
        m_BettingGroupListUI =
            new CBettingGroupListUI(
            this,
            "BettingGroups",
            "GUI/BettingGroupOnePanel",
            m_UICamera.GetComponent<UICamera>(),
            param);

        // deactive all fixed slots
        m_BettingGroupPanel.SetActive(false);


        // instantiate betting panel
        GameObject goprefab_betting =
            CLHSUtilFuncs.LoadResource<GameObject>("GUI/BettingPanel");
        
        // Second panel: the bets of one group plus the detail area. It is prepared with the same
        // sequence as the group panel above.
        m_BettingPanel = (GameObject)GameObject.Instantiate(goprefab_betting);
        
        // attach parent
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(
            m_CharPanel,
            m_BettingPanel);
        
        // change ui camera
        CLHSNGUIFuncs.SetUICameraToAllAnchors(
            m_BettingPanel,
            m_UICamera.GetComponent<UICamera>());
        
        // add gui text to all child of spawn group
        CLHSNGUIFuncs.AddOrChangeALLGUIText(
            m_BettingPanel,
            m_UICamera.GetComponent<UICamera>(),
            CLHSNGUIFuncs.s_CurrentGUIFont);
        
        // change all string, must use after addorchangeall...
        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(
            m_BettingPanel);
        
        // change all object
        CGNCommon.ChangeLangAtlas(
            m_BettingPanel);
        
        CLHSNGUIFuncs.AddRenderQueueForAllParticles(
            m_BettingPanel,
            1000);

        // The detail area is shown or hidden as a whole, depending on whether a bet is selected
        // (see _ShowBettingsUI and BettingDetailClicked).
        m_BettingDetailGroup =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "DetailGroup").gameObject;

		m_BettingListPanel =
			CLHSUIComponent<UIPanel>.CreateUIComponent(
            m_BettingPanel, 
            "BettingList");

        m_BettingScrollBar =
            CLHSUIComponent<UIScrollBar>.CreateUIComponent(
            m_BettingPanel, 
            "BettingScroll");

        // Visibility and enabled state of this button are set per bet in ShowBettingInfoDetailUI.
        m_BettingRewardButton =
            CLHSUIComponent<UIButton>.CreateUIComponent(
            m_BettingPanel,
            "RewardButton");

        m_BettingPanelTopLeft =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "BettingPanelTopLeft");

        m_BettingPanelBottomRight =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "BettingPanelBottomRight");

        // create child objects for betting list
        m_BettingListMasterObject = new GameObject("BettingListViews");
        
        // attach betting list parent
        CLHSUtilFuncs.AttachToParentWithoutTransformChange(
            m_BettingPanel,
            m_BettingListMasterObject);

        m_BettingEvent =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "BettingEvent").gameObject;

        // param
        param = new CLHSNGUIListView.CParam();
        // spawnpoint game object
        param.m_ParentObject =
            m_BettingListMasterObject;
        param.m_Horizental =
            false;
        // A single column, unlike the two-column group grid, and the grid x offset is -2 here
        // instead of -115.
        param.m_ContentsPerLine =
            1;
        param.m_SpringControl =
            true;
        // position
        param.m_Position =
            new Vector3(-80000, -40000, 0);
        
        param.m_GridOffset =
            new Vector3(-2, 95, 0);
        
        param.m_ViewTopLeft =
            m_BettingPanelTopLeft;
        param.m_ViewBottomRight =
            m_BettingPanelBottomRight;
        param.m_CameraDepth =
            -10;
        param.m_ContentSize =
            new Vector2(250, 80);
        param.m_Momentum =
            50;
        // just scroll bar component
        param.m_VerticalScrollBar =
            m_BettingScrollBar.m_Component;
        param.m_BGTextureName =
            "Common/black";

        // Its entries are filled by Setup in _ShowBettingsUI from the chosen group. The selected
        // index kept by this list is what GetSelectedBettingInfo returns to the item callbacks.
        m_BettingListUI =
            new CBettingListUI(
            this,
            "Bettings",
            "GUI/BettingOnePanel",
            m_UICamera.GetComponent<UICamera>(),
            param);

        m_BettingDetailTitleLabel =
            CLHSUIComponent<UILabel>.CreateUIComponent(
            m_BettingPanel,
            "DetailTitleLabel");

        m_BettingDetailDateLabel =
            CLHSUIComponent<UILabel>.CreateUIComponent(
            m_BettingPanel,
            "DetailDateLabel");

        m_BettingDetailDetailLabel =
            CLHSUIComponent<UILabel>.CreateUIComponent(
            m_BettingPanel,
            "DetailDetailLabel");

        GameObject godetailgroup =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "DetailGroup").gameObject;

        GameObject gobetitemgroup =
            CLHSUtilFuncs.FindTransformRecursively(
            m_BettingPanel.transform,
            "BetItemGroup").gameObject;

        // Creates c_MaxBettingItems slots, one per index i. m_aBetItemOneUIs must already hold at
        // least that many elements, or the assignment throws. Each slot gets the detail group, the
        // BetItemGroup object and its own index.
        for (int i = 0; i < CGNBettingInfo.c_MaxBettingItems; i++) {
            m_aBetItemOneUIs[i] =
                new CBetItemOneUI(
                this,
                godetailgroup,
                gobetitemgroup,
                i);
        }
        // BetItemGroup is deactivated only after every slot constructor has been given it.
        gobetitemgroup.SetActive(false);

        // deactive all fixed slots
        m_BettingPanel.SetActive(false);
    }

    /// <summary>
    /// Reverses InitBettingUI. It disposes the two list views and each item slot, clears component
    /// and transform references, and destroys the created GameObjects. The list views and each slot
    /// are null-checked before Dispose, so slots that were never built are skipped.
    /// </summary>
    private void DisposeBettingsUI()
    {
        if (m_BettingGroupListUI != null)
            m_BettingGroupListUI.Dispose();
        m_BettingGroupListUI = null;

        m_BettingGroupPanelTopLeft =
            m_BettingGroupPanelBottomRight = null;

        m_BettingGroupScrollBar = null;

        m_BettingGroupListPanel = null;

        m_BettingGroupEvent = null;

        // The list master object is destroyed before its parent panel. The bet panel further down
        // is torn down in the same order.
        CLHSUtilFuncs.DestroyGameObject(
            ref m_BettingGroupListMasterObject);

        CLHSUtilFuncs.DestroyGameObject(ref m_BettingGroupPanel);


        if (m_BettingListUI != null)
            m_BettingListUI.Dispose();
        m_BettingListUI = null;

        m_BettingPanelTopLeft =
            m_BettingPanelBottomRight = null;

        m_BettingListPanel = null;

        m_BettingScrollBar = null;

        m_BettingRewardButton = null;

        m_BettingEvent = null;

        m_BettingDetailDateLabel =
            m_BettingDetailTitleLabel =
            m_BettingDetailDetailLabel = null;

        for (int i = 0; i < m_aBetItemOneUIs.Length; i++) {
            if (m_aBetItemOneUIs[i] != null)
                m_aBetItemOneUIs[i].Dispose();
            m_aBetItemOneUIs[i] = null;
        }

        m_BettingDetailGroup = null;

        CLHSUtilFuncs.DestroyGameObject(
            ref m_BettingListMasterObject);

        CLHSUtilFuncs.DestroyGameObject(ref m_BettingPanel);
    }

    /// <summary>
    /// Shows the group panel and redraws all entries without hiding other popups. This is the
    /// refresh path used by GetBettingGroupsSuccess, while ShowBettingGroupUI hides popups first.
    /// </summary>
    private void _ShowBettingGroupUI()
    {
        m_BettingGroupPanel.SetActive(true);
        
        // update all slots ui
        m_BettingGroupListUI.UpdateAllUIs();
    }

    private void ShowBettingGroupUI()
    {
        // hide
        HideUIsForPopup();

        _ShowBettingGroupUI();
    }

    /// <summary>
    /// Records betgroup as m_CurrentBettingGroup, which GetBettingInfosSuccess compares against to
    /// ignore results for other groups. It then rebuilds the list from the group and selects its
    /// first entry.
    /// </summary>
    private void _ShowBettingsUI(
        CGNBettingGroup betgroup
        )
    {
        m_CurrentBettingGroup = betgroup;

        m_BettingPanel.SetActive(true);

        m_BettingListUI.Setup(betgroup);

        // update all slots ui
        m_BettingListUI.UpdateAllUIs();

        // Selecting entry 0 goes through BettingDetailClicked with that entry's detail button
        // object, the same path as a user click. A group with no bets has no entry 0, so the
        // detail area is hidden instead.
        CBettingListUI.CBettingOneUI content =
            (CBettingListUI.CBettingOneUI)
            m_BettingListUI.GetContent(0);
        if (content != null) {
            BettingDetailClicked(content.m_DetailButton.m_GameObject);
        } else {
            // selected off
            m_BettingDetailGroup.SetActive(false);
        }
        
    }

    private void ShowBettingsUI(
        CGNBettingGroup betgroup
        )
    {
        // hide
        HideUIsForPopup();

        _ShowBettingsUI(betgroup);
    }

    private void UpdateBettingsUI()
    {
    }

    /// <summary>
    /// Fills the detail area for one bet. The reward button is visible only when m_ResultIndex is
    /// not 0, and only then is it enabled according to IsRewardable. The date line shows the due
    /// date while IsBettable holds. Otherwise it shows a localized rewarded or expired string,
    /// chosen by m_Rewarded.
    /// </summary>
    private void ShowBettingInfoDetailUI(
        CGNBettingInfo betinfo
        )
    {
        m_BettingDetailGroup.SetActive(true);

        m_BettingRewardButton.m_GameObject.SetActive(
            betinfo.m_ResultIndex != 0);

        if (m_BettingRewardButton.m_GameObject.activeSelf)
            m_BettingRewardButton.m_Component.isEnabled =
                betinfo.IsRewardable();

        m_BettingDetailTitleLabel.m_Component.text = betinfo.m_Title;
        if (betinfo.IsBettable()) {
            // Year, month and day without zero padding; e.g. month 3 and day 5 end the text in
            // "-3-5".
            m_BettingDetailDateLabel.m_Component.text =
                string.Format(
                "{0}-{1}-{2}",
                betinfo.m_DueDate.Year,
                betinfo.m_DueDate.Month,
                betinfo.m_DueDate.Day);
        } else {
            if (betinfo.m_Rewarded) {
                m_BettingDetailDateLabel.m_Component.text =
                    CLHSOutStringManager.s_Singleton.GetOutString(
                    new CLHSIndexedString("betrewarded"));
            } else {
                m_BettingDetailDateLabel.m_Component.text =
                    CLHSOutStringManager.s_Singleton.GetOutString(
                    new CLHSIndexedString("betexpired"));
            }
        }
        m_BettingDetailDetailLabel.m_Component.text = betinfo.m_Detail;

        // Slot i is set up with item i's m_Index, which GetBettItemOneUI later matches on. Items
        // past the last slot are not shown.
        for (int i = 0; i < betinfo.m_BettingItems.Count; i++) {
            if (i >= m_aBetItemOneUIs.Length)
                break;

            m_aBetItemOneUIs[i].Setup(
                betinfo,
                betinfo.m_BettingItems[i].m_Index);
        }

        // Hides the unused slots; e.g. 2 items with 4 slots hide slots 2 and 3. When items
        // outnumber slots this loop runs zero times.
        for (int i = betinfo.m_BettingItems.Count; i < m_aBetItemOneUIs.Length; i++) {
            m_aBetItemOneUIs[i].m_MasterObject.SetActive(false);
        }
    }

    // get bet item ui with index
    private CBetItemOneUI GetBettItemOneUI(
        int index
        )
    {
        // Matches visible slots by the item's m_Index, not by slot position. A result for an item
        // whose slot is hidden, or now shows another bet's items, yields null.
        for (int i = 0; i < m_aBetItemOneUIs.Length; i++) {
            if (m_aBetItemOneUIs[i].m_MasterObject.activeSelf &&
                m_aBetItemOneUIs[i].m_BetItem.m_Index == index)
                return m_aBetItemOneUIs[i];
        }

        // null
        return null;
    }

    public void GetBettingGroupsFailed()
    {
    }

    /// <summary>
    /// Refills the group list from the fetched data on every success. It redraws only if the group
    /// panel is still active in the hierarchy, so a response arriving after close does not reopen
    /// it.
    /// </summary>
    public void GetBettingGroupsSuccess()
    {
        m_BettingGroupListUI.Setup();

        if (!m_BettingGroupPanel.activeInHierarchy)
            return;

        _ShowBettingGroupUI();
    }

    public void GetBettingInfosFailed(
        CGNBettingGroup group
        )
    {
    }

    public void GetBettingInfosSuccess(
        CGNBettingGroup group
        )
    {
        // Drops the result if the bet panel has been closed, or if a different group was opened
        // after the request was made.
        if (!m_BettingPanel.activeInHierarchy)
            return;

        if (m_CurrentBettingGroup != group)
            return;

        _ShowBettingsUI(group);
    }

    public void SetMyBettingFailed(
        CGNBettingInfo betinfo,
        int index,
        int emblem
        )
    {
        // Sets the slot up again from betinfo, like the success path but without touching save
        // data. The emblem argument is not read here.
        CBetItemOneUI betitemoneui =
            GetBettItemOneUI(index);

        if (betitemoneui == null)
            return;

        betitemoneui.Setup(
            betinfo,
            index);
    }

    public void SetMyBettingSuccess(
        CGNBettingInfo betinfo,
        int index,
        int emblem
        )
    {
        // new save data
        CGNSaveData newsd =
            CGNGame.s_Singleton.m_Value.m_SaveData;

        // set current SaveData
        m_CurrentSaveData.m_Emblem =
            newsd.m_Emblem;
        m_CurrentSaveData.m_Gold =
            newsd.m_Gold;

        CBetItemOneUI betitemoneui =
            GetBettItemOneUI(index);

        if (betitemoneui == null)
            return;

        betitemoneui.Setup(
            betinfo,
            index);
    }

    public void RewardMyBettingFailed(
        CGNBettingInfo betinfo
        )
    {
    }

    public void RewardMyBettingSuccess(
        CGNBettingInfo betinfo
        )
    {
        // save data for old and new
        CGNSaveData cursd =
            m_CurrentSaveData;
        CGNSaveData newsd =
            CGNGame.s_Singleton.m_Value.m_SaveData;
        // The comparison must come before the copy below, since it is what detects the gain. The
        // effect plays only when the emblem count increased.
        if (cursd.m_Emblem < newsd.m_Emblem)
            ShowEmblemAddEffect();

        // set current SaveData
        m_CurrentSaveData.m_Emblem =
            newsd.m_Emblem;
        m_CurrentSaveData.m_Gold =
            newsd.m_Gold;

        // Redraws the whole detail area from betinfo, including the reward button state and the
        // date line.
        ShowBettingInfoDetailUI(betinfo);
    }
    
    // callback function : betting button clicked
	public void BettingClicked()
	{
        // 참여하기 클릭을 했을때
        ShowBettingGroupUI();

        // The groups are fetched anew each time; GetBettingGroupsSuccess redraws the open panel.
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
            CLHSFrameworkBase.FrameworkCoroutine(
            CGNBettingSystem.s_Singleton.m_Value.GetBettingGroups(),
            false));
	}

    // callback function : betting group detail button clicked
	public void BettingGroupDetailClicked(
        object obj)
	{
        // get betting group
        CGNBettingGroup group =
            m_BettingGroupListUI.GetBettingGroupWithObject(obj);

        // check is group
        if (group == null)
            return;

        // The group panel is hidden first, and ShowBettingsUI then hides other popups and shows
        // the bets already cached on the group.
        m_BettingGroupPanel.SetActive(false);

        ShowBettingsUI(group);

        // Infos are requested only when the group has none yet, so a cached group opens without a
        // request. A group fetched with zero infos is requested again each time it is opened.
        if (group.m_BettingInfos.Count == 0) {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(
                CGNBettingSystem.s_Singleton.m_Value.GetBettingInfos(
                group),
                false));
        }
	}

    // callback function : betting group close clicked
    public void BettingGroupCloseClicked()
    {
        m_BettingGroupPanel.SetActive(false);
        // PopupClosed is called only when leaving from the group panel; closing the bet panel
        // returns to the group panel instead (BettingCloseClicked).
        PopupClosed();
    }

    // callback function : betting regist clicked
	public void BetItemRegistClicked(
        object obj)
	{
        // Searches only the slots covering the selected bet's items for the one whose register
        // button is obj. That slot is switched into input mode with the input and its label reset
        // to "0" and the value label hidden. The typed value is sent later by
        // BetItemValueSubmitted.
        CGNBettingInfo currbettinginfo =
            m_BettingListUI.GetSelectedBettingInfo();

        if (currbettinginfo == null)
            return;

        for (int i = 0; i < currbettinginfo.m_BettingItems.Count; i++) {
            if (i >= m_aBetItemOneUIs.Length)
                return;

            if (m_aBetItemOneUIs[i].m_RegistButton.m_Component == obj) {
                m_aBetItemOneUIs[i].m_RegistButton.m_Component.isEnabled = false;
                m_aBetItemOneUIs[i].m_ValueInput.m_GameObject.SetActive(true);
                m_aBetItemOneUIs[i].m_ValueInput.m_Component.savedAs = "0";
                m_aBetItemOneUIs[i].m_ValueInput.m_Component.value = "0";
                m_aBetItemOneUIs[i].m_ValueInputLabel.m_Component.text = "0";
                m_aBetItemOneUIs[i].m_ValueLabel.m_GameObject.SetActive(false);

                break;
            }
        }
	}

    // callback function : betting detail button clicked
	public void BettingDetailClicked(
        object obj)
	{
        // get betting ui
        CBettingListUI.CBettingOneUI currbelongcontent =
            m_BettingListUI.GetBettingOneUIWithObject(obj);

        // check is betting ui
        if (currbelongcontent == null) {
            // selected off
            m_BettingDetailGroup.SetActive(false);
            return;
        }

        // The selection is stored in the list before the detail is drawn, so
        // GetSelectedBettingInfo in the item and reward callbacks returns this bet.
        m_BettingListUI.ChangeSelectedIndex(
            currbelongcontent.m_IndexInList);

        // betting detail ui
        ShowBettingInfoDetailUI(
            currbelongcontent.m_BettingInfo);
	}

    // callback function : text entered
	public void BetItemValueSubmitted(
        object obj
        )
	{
        // Finds the slot whose input is obj among the selected bet's items, and switches it back
        // from input to value label.
        CGNBettingInfo currbettinginfo =
            m_BettingListUI.GetSelectedBettingInfo();

        if (currbettinginfo == null)
            return;

        for (int i = 0; i < currbettinginfo.m_BettingItems.Count; i++) {
            if (i >= m_aBetItemOneUIs.Length)
                return;

            if (m_aBetItemOneUIs[i].m_ValueInput.m_Component == obj) {
                m_aBetItemOneUIs[i].m_ValueInput.m_GameObject.SetActive(false);
                m_aBetItemOneUIs[i].m_ValueLabel.m_GameObject.SetActive(true);
                
                // betting 한다
                int bettingemblem =
                    0;
				// Convert.ToInt32 throws on text that is not a valid integer. In that case the
				// label shows the current m_MyBetting again and the register button is re-enabled,
				// with nothing sent; e.g. "abc" restores the previous stake.
				try {
					bettingemblem =
						Convert.ToInt32(m_aBetItemOneUIs[i].m_ValueInput.m_Component.value);
				} catch {
					m_aBetItemOneUIs[i].m_ValueLabel.m_Component.text =
						currbettinginfo.m_BettingItems[i].m_MyBetting.ToString();
					m_aBetItemOneUIs[i].m_RegistButton.m_Component.isEnabled = true;

					break;
				}
                // The register button stays disabled while SetMyBetting runs. The success or
                // failed handler then calls Setup on the slot found by the item's m_Index.
                m_aBetItemOneUIs[i].m_RegistButton.m_Component.isEnabled = false;
                CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                    CLHSFrameworkBase.FrameworkCoroutine(
                    CGNBettingSystem.s_Singleton.m_Value.SetMyBetting(
                    currbettinginfo,
                    currbettinginfo.m_BettingItems[i].m_Index,
                    bettingemblem),
                    false));
            }
        }
	}

    // callback function : betting reward clicked
    public void BettingRewardClicked()
    {
        // Requests the reward for the selected bet. RewardMyBettingSuccess later updates the save
        // data and the detail area.
        CGNBettingInfo currbettinginfo =
            m_BettingListUI.GetSelectedBettingInfo();

        if (currbettinginfo == null)
            return;

        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
            CLHSFrameworkBase.FrameworkCoroutine(
            CGNBettingSystem.s_Singleton.m_Value.RewardMyBetting(
            currbettinginfo),
            false));
    }

    // callback function : button clicked
	public void BettingCloseClicked()
	{
        // Returns to the group list rather than closing the popup. The groups are redrawn from the
        // data already held, with no new request.
        m_BettingPanel.SetActive(false);

        m_BettingGroupPanel.SetActive(true);

        // update all slots ui
        m_BettingGroupListUI.UpdateAllUIs();
	}

    #endregion // BETTING
}
