/*
 * Runs several popups for the character screen: coupon entry with an optional Facebook post,
 * six-digit verification-code subscription, direct-billing gold purchases, and the potion, payment
 * and equipment discount panels. Click handlers read and validate input, disable buttons where
 * needed, and start coroutines on the team manager taken from the network player manager
 * singleton. Result callbacks then update save data, labels, effects and popups. The Init methods
 * must run before the Setup, Show and click handlers, because those index the panel arrays the
 * Init methods fill. The Dispose methods null those entries and destroy the root objects. The
 * handlers share m_CharUIMessageBox, m_CurrentProcessingCoupon and the popup flags.
 */
using System;
using UnityEngine;
using TALDELOR;

using Util = TALDELOR.CLHSUtilFuncs;

public partial class CGNCharUI
{
    /// <summary>
    /// Result callback for the coupon-posting dialog. The box reference is cleared first because
    /// the dialog has already closed. MR_YES posts to Facebook and MR_NO processes the coupon
    /// without the posting bonus (false). Any other result does nothing.
    /// </summary>
    private void CouponPostingMsgFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		// Without a Facebook object this returns before either branch, so even a cancel leaves the
		// coupon unprocessed.
		if (m_Facebook == null) { return; }

		if (result == CLHSUIDialog.EModalResult.MR_YES) // Facebook
		{
			CLHSOutStringManager outstrMgr = CLHSOutStringManager.s_Singleton;
			
			string msg = string.Format("{0}", outstrMgr.GetOutString("postmsg_coupon"));

			// Posts the localized coupon message with the coupon image URL under the tag "Coupon".
			// The outcome comes back through CouponPostHandler, not through this method.
			m_Facebook.RequestPostWithImage(msg, null, null, CGNFacebook.s_CouponPostingImageURL, "Coupon", CouponPostHandler);
		}
		else if (result == CLHSUIDialog.EModalResult.MR_NO) // Cancel
        {
            // A direct cast, so an InvalidCastException is thrown if the singleton's value is not
            // a CGNTeamManagerBase.
            CGNTeamManagerBase teamMgr = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

            // The coroutine runs on the shared master behaviour, not on this UI object.
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			    CLHSFrameworkBase.FrameworkCoroutine(teamMgr.ProcessCoupon(m_CurrentProcessingCoupon, false))
			    );
        }
	}

	/// <summary>
	/// Same processing as the cancel branch above, but passes true, so the coupon is processed as
	/// posted.
	/// </summary>
	public void CouponPostingSuccess()
	{
        CGNTeamManagerBase teamMgr = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			CLHSFrameworkBase.FrameworkCoroutine(teamMgr.ProcessCoupon(m_CurrentProcessingCoupon, true))
			);
	}

	public void CouponPostingFailed(string status, string err)
	{
	}

	/// <summary>
	/// CheckCoupon takes the text by ref, so the coupon sent is whatever value it leaves in the
	/// variable. A false result stops here with nothing sent.
	/// </summary>
	public void SendCouponClicked()
	{
		string coupon = m_CouponInput.m_Component.value;
        if (!CheckCoupon(ref coupon))
        {
            return;
        }
        CGNTeamManagerBase teamMgr = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			CLHSFrameworkBase.FrameworkCoroutine(teamMgr.CheckCoupon(coupon))
			);
	}

	/// <summary>
	/// Hides the coupon panel before PopupClosed, matching the other close handlers in this file.
	/// </summary>
	public void CouponUICloseClicked()
	{
		m_CouponPanel.SetActive(false);
		
		PopupClosed();
	}
	public void RewardCloseClicked()
    {
        m_RewardPanel.SetActive(false);

        PopupClosed();
    }
    public void GoldExchangeFailed(int emblems)
    {

    }

    public void GoldExchangeSuccess(int emblems)
    {
        ShowGoldAddEffect(1.5f);
    }


    /// <summary>
    /// Runs for whatever button closes the success box: it clears the box reference, plays the
    /// emblem effect and closes the verification-code panel.
    /// </summary>
    private void SubscriveVIPSuccessResultFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;

        ShowEmblemAddEffect();
		
		VCUICloseClicked();
	}
	
	/// <summary>
	/// Records the subscription in save data and marks the team as VIP. It re-enables the confirm
	/// button that SendVCClicked disabled and rebuilds the character. It then shows a modal success
	/// box whose confirm leads to SubscriveVIPSuccessResultFunc.
	/// </summary>
	public void ProcessVCSuccess(string vc)
	{
		CGNGame.s_Singleton.m_Value.m_SaveData.m_FixedPaySubscribed = true;
		m_SaudiVCConfirmButton.m_Component.isEnabled = true;
		m_MyTeam.m_Stat.m_VIPUser = true;
		
		InitCharacter();

		// Any earlier box is destroyed first, so m_CharUIMessageBox refers only to the new one.
		DestroyCharUIMessageBox();
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_UICamera.GetComponent<UICamera>();
		param.m_Z = -100.0f;
		param.m_Width = 300.0f;
		param.m_Height = 250.0f;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		// With this set, "saudi_subscribe_success" is treated as an out-string key, not as literal
		// text.
		param.m_ConvertToOutString = true;
        m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(
			"saudi_subscribe_success", param, SubscriveVIPSuccessResultFunc);
	}

	/// <summary>
	/// Re-enables the confirm button and shows a red, localized error chosen by code. For example,
	/// code 2 gives "used_saudi_vc", and code 0 or 4 falls to "saudi_vc_failed".
	/// </summary>
	public void ProcessVCFailed(string vc, int code)
	{
		string err_str = null;
		
		m_SaudiVCConfirmButton.m_Component.isEnabled = true;

		// code 1:invalidvc 2: usedvc 3: 구독해지 중
		switch (code)
		{
			case 1:
				err_str = "invalid_saudi_vc";
				break;
			case 2:
				err_str = "used_saudi_vc";
				break;
			case 3:
                err_str = "saudi_vc_unsubscribed";
                break;
			default:
				err_str = "saudi_vc_failed";
				break;
		}

		m_SaudiVCMessageLabel.m_Component.color = Color.red;
		m_SaudiVCMessageLabel.m_Component.text =
			CLHSOutStringManager.s_Singleton.GetOutString(err_str);
	}
	
	/// <summary>
	/// Normalizes the code in place (trim, then upper-case) and accepts only exactly six digit
	/// characters. For example, " 123456 " becomes "123456" and passes, "12345" fails the length
	/// check, and "12345A" fails at its sixth character. Each failure reports code 1, which also
	/// re-enables the confirm button and shows the error.
	/// </summary>
	private bool CheckVC(ref string vc)
	{
		vc = vc.Trim();
        vc = vc.ToUpper();

        if (vc.Length != 6)
		{
			ProcessVCFailed(vc, 1);		// invalid vc
			return false;
		}
		
		for (int c = 0; c < vc.Length; ++c)
		{
			char ch = vc[c];

            // char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'.
            if (!char.IsDigit(ch))
            {
                ProcessVCFailed(vc, 1); // invalid vc
                return false;
            }
        }

		return true;
	}

	/// <summary>
	/// Only validates the input. An invalid code shows the error label, and a valid code sends
	/// nothing.
	/// </summary>
	public void VCSubmit(string str)
	{
		CheckVC(ref str);
	}
	
	
	/// <summary>
	/// The confirm button stays disabled while the request runs. ProcessVCSuccess and
	/// ProcessVCFailed both re-enable it.
	/// </summary>
	public void SendVCClicked()
	{
		string vc = m_SaudiVCInput.m_Component.value;
		
		if (!CheckVC(ref vc))
		{
            return;
		}
		
		m_SaudiVCConfirmButton.m_Component.isEnabled = false;

        // Unlike the other handlers, this casts to CGNTeamManager_WebStore, because
        // RegisterSaudiVerifiCode is called on that type.
        CGNTeamManager_WebStore teamManager = (CGNTeamManager_WebStore)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
        
        CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
			CLHSFrameworkBase.FrameworkCoroutine(teamManager.RegisterSaudiVerifiCode(vc))
			);
	}

	public void VCUICloseClicked()
	{
		m_SaudiVCPanel.SetActive(false);
		
		PopupClosed();
	}
    
    /// <summary>
    /// Instantiates the gold charge prefab under m_CharPanel and applies the current font, language
    /// atlas, out-strings and particle render-queue offset. It then builds three purchase panels
    /// from the "SelectionOnePanel" template through Init, each with its own billing code and
    /// coordinates. The fourth, daily-bonus panel is wired by hand from an existing child.
    /// </summary>
    private void InitBillingDirectGoldUI()
    {
        GameObject go = CLHSUtilFuncs.LoadResource<GameObject>("GUI/GoldChargePanel");

        m_GoldChargePanel = (GameObject)GameObject.Instantiate(go);

        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_GoldChargePanel);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_GoldChargePanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        CGNCommon.ChangeLangAtlas(m_GoldChargePanel);

        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_GoldChargePanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_GoldChargePanel, 1000);

        GameObject selectionOnePanel = CLHSUtilFuncs.FindTransformRecursively(m_GoldChargePanel.transform, "SelectionOnePanel").gameObject;


        // gold1
        m_aGoldChargeDirectOnePanels[0] = new CGoldChargeDirectOnePanel();
        m_aGoldChargeDirectOnePanels[0].Init(this, m_GoldChargePanel, selectionOnePanel,
            GNCMMBilling.s_DBillCode_200Gold, 1, 200,
            "coin_bundle_01", 35,
            null, CGNSkillBase.ESkillType.SKILL_EXPUP,
            -110.0f, -40.0f);

        // gold 2
        m_aGoldChargeDirectOnePanels[1] = new CGoldChargeDirectOnePanel();
        m_aGoldChargeDirectOnePanels[1].Init(this, m_GoldChargePanel, selectionOnePanel,
            GNCMMBilling.s_DBillCode_630Gold, 3, 630,
            "coin_bundle_02", 40,
            "Icon_5bonus", CGNSkillBase.ESkillType.SKILL_RANKUP,
            110.0f, -40.0f);

        // gold 3
        m_aGoldChargeDirectOnePanels[2] = new CGoldChargeDirectOnePanel();
        m_aGoldChargeDirectOnePanels[2].Init(this, m_GoldChargePanel, selectionOnePanel,
            GNCMMBilling.s_DBillCode_1100Gold, 5, 1100,
            "coin_bundle_03", 50,
            "Icon_10bonus", CGNSkillBase.ESkillType.SKILL_ITEMUP,
            -110.0f, -167.0f);

        // The template is hidden once the three Init calls have used it.
        selectionOnePanel.SetActive(false);


        // gold daily bonus
        m_GoldChargeDirectDailyBonusPanel = new CGoldChargeDirectOnePanel();
        // The daily panel skips Init, so only the fields set here are filled. GoldChargeClicked
        // checks only its m_ChargeButton.
        m_GoldChargeDirectDailyBonusPanel.m_PanelGObject = CLHSUtilFuncs.FindTransformRecursively(m_GoldChargePanel.transform, "SelectionDailyPanel").gameObject;
        m_GoldChargeDirectDailyBonusPanel.m_Panel = m_GoldChargeDirectDailyBonusPanel.m_PanelGObject.GetComponent<UIPanel>();
        m_GoldChargeDirectDailyBonusPanel.m_PurchaseCode = GNCMMBilling.s_DBillCode_1440Gold;
        m_GoldChargeDirectDailyBonusPanel.m_ChargeButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_GoldChargeDirectDailyBonusPanel.m_PanelGObject, "ChargeButton");
        m_GoldChargeDirectDailyBonusPanel.m_Emblem = 6;
        m_GoldChargeDirectDailyBonusPanel.m_Gold = 1440;

        // Starts hidden; ShowGoldChargeUI activates it.
        m_GoldChargePanel.SetActive(false);
    }
    /// <summary>
    /// Disposes each non-null purchase panel. The daily-bonus panel is only dereferenced, not
    /// disposed. The root object is destroyed last.
    /// </summary>
    private void DisposeBillingDirectGoldUI()
    {
        for (int p = 0; p < m_aGoldChargeDirectOnePanels.Length; ++p)
        {
            if (m_aGoldChargeDirectOnePanels[p] != null)
            {
                m_aGoldChargeDirectOnePanels[p].Dispose();
                m_aGoldChargeDirectOnePanels[p] = null;
            }

            m_GoldChargeDirectDailyBonusPanel = null;
        }

        CLHSUtilFuncs.DestroyGameObject(ref m_GoldChargePanel);
    }

    /// <summary>
    /// Looks up the billing entry for the index code and starts the purchase. A missing billing
    /// manager or an unknown code goes to CMMBillingFailed with null info and an empty detail. The
    /// purchase result is not handled in this method.
    /// </summary>
    private void PurchaseDirectBilling(string indexcode)
    {
        CLHSCMMBillingBase billingMgr = CLHSCMMBillingBase.s_Singleton.m_Value;
        
        if (billingMgr == null)
        {
            // error
            CMMBillingFailed(null, string.Empty);

            return;
        }
        
        CLHSCMMBillingBase.CBillingInfo billinfo = billingMgr.GetBillingInfo(indexcode);

        if (billinfo == null)
        {
            // error
            CMMBillingFailed(null, string.Empty);

            return;
        }
        
        billingMgr.PurchaseItem(billinfo);
    }

    /// <summary>
    /// Passes the first-charge state to every purchase panel, so InitBillingDirectGoldUI must have
    /// filled the array. When the daily bonus is unavailable, its panel is dimmed to 0.4 alpha and
    /// its button disabled. Otherwise it is set to full alpha and the button enabled.
    /// </summary>
    private void SetupGoldChargeUI()
    {
        for (int p = 0; p < m_aGoldChargeDirectOnePanels.Length; ++p)
        {
            // First buy check
            m_aGoldChargeDirectOnePanels[p].Setup(m_CurrentSaveData.IsFirstGoldCharge());
        }

        if (m_CurrentSaveData.IsDailyGoldChargeBonusEnabled() == true)
        {
            m_GoldChargeDirectDailyBonusPanel.m_Panel.alpha = 1.0f;
            m_GoldChargeDirectDailyBonusPanel.m_ChargeButton.m_Component.isEnabled = true;
        }
        else
        {
            m_GoldChargeDirectDailyBonusPanel.m_Panel.alpha = 0.4f;
            m_GoldChargeDirectDailyBonusPanel.m_ChargeButton.m_Component.isEnabled = false;
        }
    }

    /// <summary>
    /// The panel is activated before SetupGoldChargeUI sets its first-charge and daily-bonus state.
    /// </summary>
    private void ShowGoldChargeUI()
	{
		HideUIsForPopup();
		
		m_GoldChargePanel.SetActive(true);

        SetupGoldChargeUI();
    }

	/// <summary>
	/// Matches the clicked object against each purchase panel's normal or first-charge button and
	/// buys that panel's code. The first match wins. The daily button is checked only after no
	/// purchase panel matched, and an unmatched object does nothing.
	/// </summary>
	public void GoldChargeClicked(UnityEngine.Object obj)
	{
        for (int p = 0; p < m_aGoldChargeDirectOnePanels.Length; ++p)
        {
            if (m_aGoldChargeDirectOnePanels[p].m_ChargeButton.m_GameObject == obj ||
                m_aGoldChargeDirectOnePanels[p].m_FirstChargeButton.m_GameObject == obj)
            {
                PurchaseDirectBilling(m_aGoldChargeDirectOnePanels[p].m_PurchaseCode);

                return;
            }
        }

        if (m_GoldChargeDirectDailyBonusPanel.m_ChargeButton.m_GameObject == obj)
        {
            PurchaseDirectBilling(m_GoldChargeDirectDailyBonusPanel.m_PurchaseCode);

            return;
        }
    }

    /// <summary>
    /// Maps a completed purchase to its in-game action. Each gold code charges the emblem count of
    /// its panel: 200Gold uses panel 0, 630Gold panel 1, 1100Gold panel 2 and 1440Gold the daily
    /// panel. The rank-boost codes buy SERVICE_RANKBOOSTER at levels 1, 2 and 3 for RankBoost2,
    /// RankBoost3 and RankBoost5. Any other code does nothing.
    /// </summary>
    public void CMMBillingSuccess(CLHSCMMBillingBase.CBillingInfo billinfo)
    {
        CGNTeamManagerBase teamMgr = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

        if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_200Gold)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.GoldCharge(m_aGoldChargeDirectOnePanels[0].m_Emblem))
                );
        }
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_630Gold)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.GoldCharge(m_aGoldChargeDirectOnePanels[1].m_Emblem))
                );
        }
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_1100Gold)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.GoldCharge(m_aGoldChargeDirectOnePanels[2].m_Emblem))
                );
        }
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_1440Gold)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.GoldCharge(m_GoldChargeDirectDailyBonusPanel.m_Emblem))
                );
        }
        // 속도2배 아이템 구매완료
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_RankBoost2)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.BuySpecialBoost(CGNShopService.EService.SERVICE_RANKBOOSTER, 1))
                );
        }
        // 속도3배 아이템 구매완료
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_RankBoost3)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.BuySpecialBoost(CGNShopService.EService.SERVICE_RANKBOOSTER, 2))
                );
        }
        // 속도5배 아이템 구매완료
        else if (billinfo.m_IndexCode == GNCMMBilling.s_DBillCode_RankBoost5)
        {
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
                CLHSFrameworkBase.FrameworkCoroutine(teamMgr.BuySpecialBoost(CGNShopService.EService.SERVICE_RANKBOOSTER, 3))
                );
        }
    }

    public void CMMBillingFailed(CLHSCMMBillingBase.CBillingInfo billinfo, string detail)
    {

    }

    /// <summary>
    /// After hiding the panel, a queued follow-up UI takes precedence over returning to the main
    /// title.
    /// </summary>
    public void GoldChargeCloseClicked()
    {
        m_GoldChargePanel.SetActive(false);

        PopupClosed();

        if (m_ShowingUIAfterGoldCharge != null)
        {
            // The field is cleared before the callback runs, so the callback can queue another
            // follow-up without it being wiped afterwards.
            ShowUIFuncType tempFunc = m_ShowingUIAfterGoldCharge;

            m_ShowingUIAfterGoldCharge = null;

            tempFunc();
        }
        else if (m_GameSelectBilling == 1)
        {
            m_GameSelectBilling = 0;

            m_Owner.GoMainTitle(true);
        }
    }

    /// <summary>
    /// Plays the gold effect, sets m_BillingSuccess, and reruns SetupGoldChargeUI so the
    /// first-charge and daily-bonus states reflect the new purchase.
    /// </summary>
    public void GoldChargeConfirmed(CLHSBillingBase.CBillingInfo billinfo) // GOLD ONLY!!
    {
        ShowGoldAddEffect(1.5f);
        
        m_BillingSuccess = true;

        SetupGoldChargeUI();
    }

    public void GoldChargeConfirmFailed(CLHSBillingBase.CBillingInfo billinfo) // GOLD ONLY!!
    {

    }

    /// <summary>
    /// Builds four hidden popups, each with the same prefab steps as the gold charge panel: potion
    /// discount, payment bonus, payment discount and equipment discount. Each keeps the child
    /// references its Show method and DisposeDiscountUI use.
    /// </summary>
    private void InitDiscountUI()
    {
        GameObject go = CLHSUtilFuncs.LoadResource<GameObject>("GUI/PotionDiscountPanel");

        m_PotionDiscountPanel = (GameObject)GameObject.Instantiate(go);

        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_PotionDiscountPanel);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_PotionDiscountPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        CGNCommon.ChangeLangAtlas(m_PotionDiscountPanel);

        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_PotionDiscountPanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_PotionDiscountPanel, 1000);


        // Potion panels are created for 1, 3 and 10 sets, each bound to its own named child.
        m_aPotionDiscountOnePanels[0] = new CPotionDiscountOnePanel();
        m_aPotionDiscountOnePanels[0].Setup(1, m_PotionDiscountPanel, "Selection1Panel");

        m_aPotionDiscountOnePanels[1] = new CPotionDiscountOnePanel();
        m_aPotionDiscountOnePanels[1].Setup(3, m_PotionDiscountPanel, "Selection3Panel");

        m_aPotionDiscountOnePanels[2] = new CPotionDiscountOnePanel();
        m_aPotionDiscountOnePanels[2].Setup(10, m_PotionDiscountPanel, "Selection10Panel");

        // Must follow the three Setup calls, because it reads every potion panel.
        UpdatePotionDiscountUICosts();

        m_PotionDiscountPanel.SetActive(false);



        GameObject goPB = CLHSUtilFuncs.LoadResource<GameObject>("GUI/PaymentBonusPanel");

        m_PaymentBonusPanel = (GameObject)GameObject.Instantiate(goPB);

        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_PaymentBonusPanel);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_PaymentBonusPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        CGNCommon.ChangeLangAtlas(m_PaymentBonusPanel);

        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_PaymentBonusPanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_PaymentBonusPanel, 1000);

        m_PaymentBonusEmblemGroup = CLHSUtilFuncs.FindTransformRecursively(m_PaymentBonusPanel.transform, "EmblemGroup").gameObject;

        m_PaymentBonusGoldGroup = CLHSUtilFuncs.FindTransformRecursively(m_PaymentBonusPanel.transform, "GoldGroup").gameObject;

        m_PaymentBonusSkillSprite = CLHSUtilFuncs.FindTransformRecursively(m_PaymentBonusPanel.transform, "BonusSkillIcon").gameObject;

        m_PaymentBonusPlus1 = CLHSUIComponent<UISprite>.CreateUIComponent(m_PaymentBonusPanel, "PlusIcon1");

        m_PaymentBonusPlus2 = CLHSUIComponent<UISprite>.CreateUIComponent(m_PaymentBonusPanel, "PlusIcon2");

        m_PaymentBonusValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_PaymentBonusPanel, "PurchaseValue");

        m_PaymentBonusPurchaseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_PaymentBonusPanel, "BuyButton");

        m_PaymentBonusCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_PaymentBonusPanel, "CloseButton");

        m_PaymentBonusPanel.SetActive(false);



        GameObject goPD = CLHSUtilFuncs.LoadResource<GameObject>("GUI/PaymentDiscountPanel");

        m_PaymentDiscountPanel = (GameObject)GameObject.Instantiate(goPD);

        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_PaymentDiscountPanel);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_PaymentDiscountPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        CGNCommon.ChangeLangAtlas(m_PaymentDiscountPanel);

        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_PaymentDiscountPanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_PaymentDiscountPanel, 1000);

        m_PaymentDiscountEmblemGroup = CLHSUtilFuncs.FindTransformRecursively(m_PaymentDiscountPanel.transform, "EmblemGroup").gameObject;

        m_PaymentOriginalValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_PaymentDiscountPanel, "OldPurchaseValue");

        m_PaymentDiscountValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_PaymentDiscountPanel, "PurchaseValue");

        m_PaymentDiscountPurchaseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_PaymentDiscountPanel, "BuyButton");

        m_PaymentDiscountCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_PaymentDiscountPanel, "CloseButton");

        m_PaymentDiscountPanel.SetActive(false);



        GameObject goED = CLHSUtilFuncs.LoadResource<GameObject>("GUI/EquipDiscountPanel");

        m_EquipDiscountPanel = (GameObject)GameObject.Instantiate(goED);

        CLHSUtilFuncs.AttachToParentWithoutTransformChange(m_CharPanel, m_EquipDiscountPanel);

        CLHSNGUIFuncs.AddOrChangeALLGUIText(m_EquipDiscountPanel, m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

        CGNCommon.ChangeLangAtlas(m_EquipDiscountPanel);

        CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_EquipDiscountPanel);

        CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_EquipDiscountPanel, 1000);


        // Equipment panels are cloned from the "EquipOnePanel" template into the "Equips" group.
        // The last argument steps by 55 per index: p=0 gives -55, p=1 gives 0, p=2 gives 55.
        GameObject panelsGroup = CLHSUtilFuncs.FindTransformRecursively(m_EquipDiscountPanel.transform, "Equips").gameObject;

        CLHSUIComponent<UIPanel> selectionOnePanel = CLHSUIComponent<UIPanel>.CreateUIComponent(m_EquipDiscountPanel, "EquipOnePanel");

        for (int p = 0; p < m_aEquipDiscountOnePanels.Length; ++p)
        {
            m_aEquipDiscountOnePanels[p] = new CEquipDiscountOnePanel();

            m_aEquipDiscountOnePanels[p].Setup(this, p, selectionOnePanel.m_GameObject, panelsGroup, (-55 + 55 * p));
        }

        // The template is hidden after every equipment panel has been set up from it.
        selectionOnePanel.m_GameObject.SetActive(false);


        m_EquipDiscountTitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_EquipDiscountPanel, "TitleLabel");

        m_EquipDiscountOldEmblemLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_EquipDiscountPanel, "OldEmblemValue");

        m_EquipDiscountOldGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_EquipDiscountPanel, "OldGoldValue");

        m_EquipDiscountNewEmblemLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_EquipDiscountPanel, "NewEmblemValue");

        m_EquipDiscountBuyButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_EquipDiscountPanel, "BuyButton");

        m_EquipDiscountCloseButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_EquipDiscountPanel, "CloseButton");

        m_EquipDiscountMessageGroup = CLHSUtilFuncs.FindTransformRecursively(m_EquipDiscountPanel.transform, "MessageGroup").gameObject;

        // The message group starts hidden when the equipment popup is built.
        m_EquipDiscountMessageGroup.SetActive(false);


        m_EquipDiscountPanel.SetActive(false);
    }
    /// <summary>
    /// Potion panels are only dereferenced, while equipment panels are disposed when present. The
    /// child references of each popup are cleared before its root object is destroyed.
    /// </summary>
    private void DisposeDiscountUI()
    {
        for (int p = 0; p < m_aPotionDiscountOnePanels.Length; ++p)
        {
            m_aPotionDiscountOnePanels[p] = null;
        }

        CLHSUtilFuncs.DestroyGameObject(ref m_PotionDiscountPanel);

        m_PaymentBonusEmblemGroup = m_PaymentBonusGoldGroup = null;

        m_PaymentBonusSkillSprite = null;

        m_PaymentBonusPlus1 = m_PaymentBonusPlus2 = null;

        m_PaymentBonusValueLabel = null;

        m_PaymentBonusPurchaseButton = null;

        m_PaymentBonusCloseButton = null;

        CLHSUtilFuncs.DestroyGameObject(ref m_PaymentBonusPanel);


        m_PaymentDiscountEmblemGroup = null;

        m_PaymentOriginalValueLabel = null;

        m_PaymentDiscountValueLabel = null;

        m_PaymentDiscountPurchaseButton = null;

        m_PaymentDiscountCloseButton = null;

        CLHSUtilFuncs.DestroyGameObject(ref m_PaymentDiscountPanel);


        for (int p = 0; p < m_aEquipDiscountOnePanels.Length; ++p)
        {
            if (m_aEquipDiscountOnePanels[p] != null)
            {
                m_aEquipDiscountOnePanels[p].Dispose();
            }

            m_aEquipDiscountOnePanels[p] = null;
        }

        m_EquipDiscountTitleLabel = m_EquipDiscountOldEmblemLabel = m_EquipDiscountOldGoldLabel = null;

        m_EquipDiscountBuyButton = null;

        m_EquipDiscountCloseButton = null;

        m_EquipDiscountNewEmblemLabel = null;

        m_EquipDiscountMessageGroup = null;

        CLHSUtilFuncs.DestroyGameObject(ref m_EquipDiscountPanel);
    }

    /// <summary>
    /// The base cost is the sum of the first gold price of shop items 30000 to 30003. Each panel
    /// shows base times its set count as the old price. The new price is 50% of that for 10 or more
    /// sets, 70% for 3 or more, and 80% otherwise, with integer division truncating. For a base of
    /// 125: 1 set gives 125 and 100, 3 sets give 375 and 262, and 10 sets give 1250 and 625.
    /// </summary>
    private void UpdatePotionDiscountUICosts()
    {
        int cost = 0;

        CGNShopItemManager shopMgr = CGNShopItemManager.s_Singleton.m_Value;
        
        for (int p = 0; p < 4; ++p)
        {
            cost += shopMgr.GetShopItem(30000 + p).m_aGolds[0];
        }
        
        for (int p = 0; p < m_aPotionDiscountOnePanels.Length; ++p)
        {
            CPotionDiscountOnePanel onepanel = m_aPotionDiscountOnePanels[p];

            int oldCost = cost * onepanel.m_NumSets;

            // "{0,2}" pads the count to two characters, so 1 shows as "x 1" and 10 as "x10".
            onepanel.m_NumLabel.m_Component.text = string.Format("x{0,2}", onepanel.m_NumSets);

            int newCost = oldCost;

            if (onepanel.m_NumSets >= 10)
            {
                newCost = (newCost * 5) / 10;
            }
            else if (onepanel.m_NumSets >= 3)
            {
                newCost = (newCost * 7) / 10;
            }
            else
            {
                newCost = (newCost * 8) / 10;
            }

            m_aPotionDiscountOnePanels[p].m_OldGoldLabel.m_Component.text = oldCost.ToString();

            m_aPotionDiscountOnePanels[p].m_GoldLabel.m_Component.text = newCost.ToString();
        }
    }

    /// <summary>
    /// Re-enables every potion buy button and the equipment buy button, so it needs InitDiscountUI
    /// to have run.
    /// </summary>
    public void EnableDiscountBuyButtons()
    {
        for (int p = 0; p < m_aPotionDiscountOnePanels.Length; ++p)
        {
            m_aPotionDiscountOnePanels[p].m_BuyButton.m_Component.isEnabled = true;
        }

        m_EquipDiscountBuyButton.m_Component.isEnabled = true;
    }

    /// <summary>
    /// Clears the pending-show flag, hides other popups, resets m_DontQueryDiscountClosing, then
    /// shows the panel with all potion buy buttons enabled.
    /// </summary>
    public void ShowPotionDiscountUI()
    {
        m_ShowPotionDiscountUI = false;

        HideUIsForPopup();

        m_DontQueryDiscountClosing = false;

        m_PotionDiscountPanel.SetActive(true);

        for (int p = 0; p < m_aPotionDiscountOnePanels.Length; ++p)
        {
            m_aPotionDiscountOnePanels[p].m_BuyButton.m_Component.isEnabled = true;
        }
    }

    /// <summary>
    /// The pending flag is cleared first, so the request is consumed even when billing is invalid
    /// or the item is missing and nothing opens. When shown, the close button starts disabled and
    /// m_PaymentBonusUITime restarts at zero; nothing in this method re-enables the button.
    /// </summary>
    private void ShowPaymentBonusUI()
    {
        m_ShowPaymentBonusUI = false;

        if (CLHSBillingBase.IsValid() == false)
        {
            return;
        }

        CLHSBillingBase.CPurchasableItem item = CLHSBillingBase.s_Singleton.m_Value.GetPurchasableItem(c_PaymentBonusItemCode);

        if (item == null)
        {
            return;
        }

        HideUIsForPopup();

        m_DontQueryDiscountClosing = false;

        m_PaymentBonusValueLabel.m_Component.text = (item != null) ? item.m_Price : string.Empty;

        m_PaymentBonusPanel.SetActive(true);

        m_PaymentBonusCloseButton.m_Component.isEnabled = false;

        m_PaymentBonusUITime = 0.0f;
    }

    /// <summary>
    /// Both the original and the discounted item must exist. If either is missing, the method
    /// returns before changing any UI. Otherwise both prices are shown, the close button starts
    /// disabled and m_PaymentDiscountUITime is reset to zero.
    /// </summary>
    private void ShowPaymentDiscountUI()
    {
        m_ShowPaymentDiscountUI = false;

        if (CLHSBillingBase.IsValid() == false)
        {
            return;
        }

        CLHSBillingBase.CPurchasableItem item = CLHSBillingBase.s_Singleton.m_Value.GetPurchasableItem(c_Payment50OriginalItemCode);

        CLHSBillingBase.CPurchasableItem itemS = CLHSBillingBase.s_Singleton.m_Value.GetPurchasableItem(c_Payment50DiscountItemCode);

        if (item == null || itemS == null)
        {
            return;
        }

        HideUIsForPopup();

        m_DontQueryDiscountClosing = false;

        m_PaymentOriginalValueLabel.m_Component.text = (item != null) ? item.m_Price : string.Empty;

        m_PaymentDiscountValueLabel.m_Component.text = (itemS != null) ? itemS.m_Price : string.Empty;

        m_PaymentDiscountPanel.SetActive(true);

        m_PaymentDiscountCloseButton.m_Component.isEnabled = false;

        m_PaymentDiscountUITime = 0.0f;
    }
}
