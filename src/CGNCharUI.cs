/*
 * Holds the state of a Unity character screen and its sub-screens: achievements, betting, billing,
 * gold exchange, coupons, rewards, payment and equipment offers, profile, shop items, login,
 * notices, mail, settings, skills and the skill lottery, friends, special purchases, upgrades and
 * world rankings. Most members are references to scene objects, lights, sounds and UI widgets,
 * many wrapped in CLHSUIComponent<T>, and they are grouped into regions by sub-screen. The only
 * logic is in three static Comparison delegates: two are defined inline to order shop items and
 * owned items, and the notice one has no initializer. Public flags such as m_ShowPaymentBonusUI
 * and public ShowUIFuncType fields let code outside the class read or set state. The class
 * implements System.IDisposable.
 */
using UnityEngine;
using System.Collections.Generic;
using TALDELOR;
using ArabicSupport;

public partial class CGNCharUI : System.IDisposable
{
    int m_UpdateCounter;

    /// <summary>
    /// As a const, this value is fixed at compile time: branches that test it are settled when the
    /// code is built, and any other assembly that reads it keeps the old value until that assembly
    /// is rebuilt.
    /// </summary>
    public const bool c_CYPAY = false;

    /// <summary>
    /// The three item codes below and the int constant after them follow the same compile-time rule
    /// as the flag above.
    /// </summary>
    public const string c_PaymentBonusItemCode = "emblem100bonus";
    public const string c_Payment50OriginalItemCode = "emblem50original";
    public const string c_Payment50DiscountItemCode = "emblem50discount";

    public const int c_SkillLotteryRank5Gold = 100;


    bool m_MyDataIsReceived;

    /// <summary>
    /// Public with no initializer, so it holds null until assigned, and code outside the class may
    /// replace it at any time.
    /// </summary>
    public CGNSaveData m_CurrentSaveData;
    CGNTeam m_MyTeam;
    CCharUICharacter m_MyCharacter;
    CLHS3DObject m_Ball;

    public float m_CharacterIdleTime;

    GameObject m_UICamera;

    public GameObject m_CharPanel;

    CLHSUIComponent<UILabel> m_EmblemLabel;
    CLHSUIComponent<UILabel> m_GoldLabel;
    
    CLHSUIComponent<UILabel> m_RankLabel;
    CLHSUIComponent<UILabel> m_StatPointLabel;

    CLHSUIComponent<UILabel> m_NickLabel;

    CLHSUIComponent<UILabel> m_MyLevelLabel;

    CLHSUIComponent<UIButton> m_ProfileButton;

    CLHSUIComponent<UIButton> m_OutButton;

    CLHSUIComponent<UIButton> m_PurchaseButton;

    CLHSUIComponent<UIButton> m_WorldRankingButton;


    CLHSUIComponent<UIButton> m_GoldExchangeButton;       
    CLHSUIComponent<UIButton> m_PointButton;
    CLHSUIComponent<UIButton> m_SettingButton;

    CLHSUIComponent<UIButton> m_VIPButton;
    CLHSUIComponent<UIButton> m_VIPButton2;

    
    CLHSUIComponent<UIPanel> m_MyCharViewPanel;
    CLHSUIComponent<UIPanel> m_PartsPanel;
    CLHSUIComponent<UIPanel> m_BottomPanel;
    CLHSUIComponent<UIPanel> m_TabsPanel;
    CLHSUIComponent<UIPanel> m_FatigueBarPanel;

    CLHSUIComponent<UISprite> m_FatigueBar;
    GameObject m_FatigueEffect;

    CLHSUIComponent<UISprite> m_MyPortraitSprite;
    CLHSUIComponent<UITexture> m_MyPortraitTexture;
    CLHSNGUIPortrait m_MyPortrait;

    ParticleEmitter[] m_aDanceEffects;

    /// <summary>
    /// The explicit 0 equals the float default. As a field, it keeps its value from one call to the
    /// next, unlike a local.
    /// </summary>
    float m_CharacterRotXVelocity = 0;

    CLHSUIComponent<UIPanel> m_StatViewPanel;
    CLHSUIComponent<UILabel> m_KickPowerLabel;
    CLHSUIComponent<UILabel> m_KickAccuracyLabel;
    CLHSUIComponent<UILabel> m_KeeperElasticityLabel;
    CLHSUIComponent<UILabel> m_KeeperSpeedLabel;
    CLHSUIComponent<UISprite> m_KickPowerBar;
    CLHSUIComponent<UISprite> m_KickAccuracyBar;
    CLHSUIComponent<UISprite> m_KeeperElasticityBar;
    CLHSUIComponent<UISprite> m_KeeperSpeedBar;

    CLHSUIComponent<UIButton> m_LeftButton;
    CLHSUIComponent<UIButton> m_RightButton;

    GameObject m_LeftButtonEffect;
    GameObject m_RightButtonEffect;

    CLHSUIComponent<UIToggle> m_EquipCheck;
    CLHSUIComponent<UIToggle> m_UpgradeCheck;
    CLHSUIComponent<UIToggle> m_StoreCheck;
    CLHSUIComponent<UIToggle> m_SpecialCheck;
    CLHSUIComponent<UIToggle> m_SkillSystemCheck;

    /// <summary>
    /// With no initializer, this enum field and m_PartType below start at the underlying value 0,
    /// which is the member declared with 0 if the enum has one.
    /// </summary>
    public EWindowType m_WindowType;
    CGNShopItem.EPart m_PartType;

    CLHSNGUIMessageBox m_CharUIMessageBox;

    Light m_GoalLight;
    Light m_KickerLight;

    CLHSSoundObject m_CharViewMusic;

    CLHSSubComponentManager m_EmblemEffect1;
    CLHSSubComponentManager m_EmblemEffect2;
    CLHSSubComponentManager m_EmblemEffect3;
    Animation m_EmblemEffectAnimation;
    CLHSSubComponentManager m_GoldEffect1;
    CLHSSubComponentManager m_GoldEffect2;

    /// <summary>
    /// Defaults to DateTime.MinValue until set, so subtracting it from any current time gives a
    /// very large span rather than zero.
    /// </summary>
    System.DateTime m_LastCheckServerTime;
    /// <summary>
    /// The explicit false initializers here and on the public flags below match the bool default,
    /// so they do not change the starting state.
    /// </summary>
    bool m_FatigueAlert = false;

    public bool m_UserdataRecovered = false;
    public bool m_RateRequestMustShow = false;

    public int m_SubscribedEmblems = -1;

    public bool m_SaudiVCRandomShow = false;

#region achievement UI

    GameObject m_AchieveViewPanel;

    CLHSUIComponent<UIPanel> m_AchievementsPanel;
    CLHSUIComponent<UIScrollBar> m_AchievementsScrollBar;

    Transform m_AchievePanelTopLeft;
    Transform m_AchievePanelBottomRight;

    GameObject m_AchievementListMasterObject;    
    CAchievementListUI m_AchievementsListUI;

    GameObject m_AchievementEvent;

    GameObject m_AchievementButtonEffect;
    CLHSUIComponent<UISprite> m_NumAchievementBG;
    CLHSUIComponent<UILabel> m_NumAchievementLabel;

    CGNAchievementBase m_CurrentRewardAchievement;

    
#endregion

#region Betting UI

    GameObject m_BettingGroupPanel;

    CLHSUIComponent<UIPanel> m_BettingGroupListPanel;
    CLHSUIComponent<UIScrollBar> m_BettingGroupScrollBar;

    Transform m_BettingGroupPanelTopLeft;
    Transform m_BettingGroupPanelBottomRight;

    GameObject m_BettingGroupListMasterObject;    
    CBettingGroupListUI m_BettingGroupListUI;

    GameObject m_BettingGroupEvent;

    CGNBettingGroup m_CurrentBettingGroup;

    GameObject m_BettingPanel;

    CLHSUIComponent<UIPanel> m_BettingListPanel;
    CLHSUIComponent<UIScrollBar> m_BettingScrollBar;
    CLHSUIComponent<UIButton> m_BettingRewardButton;

    GameObject m_BettingDetailGroup;

    Transform m_BettingPanelTopLeft;
    Transform m_BettingPanelBottomRight;

    GameObject m_BettingListMasterObject;    
    CBettingListUI m_BettingListUI;

    /// <summary>
    /// Arrays such as this start null and must be allocated before indexing. Their length is fixed
    /// once they are created.
    /// </summary>
    CBetItemOneUI[] m_aBetItemOneUIs;
    CLHSUIComponent<UILabel> m_BettingDetailTitleLabel;
    CLHSUIComponent<UILabel> m_BettingDetailDateLabel;
    CLHSUIComponent<UILabel> m_BettingDetailDetailLabel;
        
    GameObject m_BettingEvent;

#endregion
        

#region Billing UI

    /// <summary>
    /// Static, so one value is shared by every CGNCharUI instance and is kept for as long as the
    /// process runs, unless something resets it.
    /// </summary>
    public static bool s_OnlyRegularBilling = false;


    GameObject m_BillingPanel;

    CBillingOnePanel[] m_aBillingOnePanels;
    
    public CLHSUIComponent<UIButton> m_BillingVIPButton;
    public CLHSUIComponent<UIButton> m_BillingVIPButton2;

    bool m_StoreListIsSet;

    public bool m_ShowGoldExchangeUIAfterBilling = false;
    /// <summary>
    /// The screen to return to once a gold exchange finishes. null means no follow-up screen.
    /// </summary>
    public ShowUIFuncType m_ShowingUIAfterGoldExchange = null;

    public int m_GameSelectBilling = -1;
    

    public GameObject m_BillingResultPanel;

    CLHSUIComponent<UILabel> m_BillingResultEmblemLabel;
    CLHSUIComponent<UILabel> m_BillingResultMessageLabel;
    public CLHSUIComponent<UIButton> m_BillingResultCloseButton;

    bool m_BillingSuccess = false;
    /// <summary>
    /// Has no initializer, so it starts null, the same value m_ShowingUIAfterGoldExchange is given
    /// explicitly.
    /// </summary>
    public ShowUIFuncType m_ShowingUIAfterPurchase;
#endregion


#region GoldExchange UI

    GameObject m_GoldExchangePanel;

    CGoldExchangeOnePanel[] m_aGoldExchangeOnePanels;

#endregion

#region Coupon UI

    GameObject m_CouponPanel;

    CLHSUIComponent<UIInput> m_CouponInput;

    CLHSUIComponent<UILabel> m_CouponMessageLabel;

    string m_CurrentProcessingCoupon;

#endregion

#region Reward UI

    GameObject m_RewardPanel;

    CLHSUIComponent<UILabel> m_RewardGoldLabel;
    CLHSUIComponent<UILabel> m_RewardPointLabel;

    CItemRewardUI[] m_aRewardUIs;

#endregion
    
#region SaudiVC UI

    GameObject m_SaudiVCPanel;

    CLHSUIComponent<UIInput> m_SaudiVCInput;
    CLHSUIComponent<UILabel> m_SaudiVCMessageLabel;
    CLHSUIComponent<UIButton> m_SaudiVCConfirmButton;
    CLHSUIComponent<UIButton> m_SaudiVCCloseButton;

#endregion

#region Charge Direct UI

    GameObject m_GoldChargePanel;

    CGoldChargeDirectOnePanel[] m_aGoldChargeDirectOnePanels;

    CGoldChargeDirectOnePanel m_GoldChargeDirectDailyBonusPanel;

    /// <summary>
    /// Also starts null, like the other ShowUIFuncType fields.
    /// </summary>
    ShowUIFuncType m_ShowingUIAfterGoldCharge;

    #endregion

#region Potion Discount UI
    GameObject m_PotionDiscountPanel;

    CPotionDiscountOnePanel[] m_aPotionDiscountOnePanels;

    public bool m_ShowPotionDiscountUI;
    bool m_DontQueryDiscountClosing;
#endregion

#region Payment Bonus UI

    GameObject m_PaymentBonusPanel;

    GameObject m_PaymentBonusEmblemGroup;
    GameObject m_PaymentBonusGoldGroup;
    GameObject m_PaymentBonusSkillSprite;
    CLHSUIComponent<UISprite> m_PaymentBonusPlus1;
    CLHSUIComponent<UISprite> m_PaymentBonusPlus2;
    CLHSUIComponent<UILabel> m_PaymentBonusValueLabel;
    CLHSUIComponent<UIButton> m_PaymentBonusPurchaseButton;
    CLHSUIComponent<UIButton> m_PaymentBonusCloseButton;

    /// <summary>
    /// The payment bonus, payment discount and equip discount groups each pair a public show flag
    /// with a private float time field, so the flag can be set from outside while the time stays
    /// private to this class.
    /// </summary>
    public bool m_ShowPaymentBonusUI;
    float m_PaymentBonusUITime;

#endregion

#region Payment Dicount UI

    GameObject m_PaymentDiscountPanel;

    GameObject m_PaymentDiscountEmblemGroup;    
    CLHSUIComponent<UILabel> m_PaymentOriginalValueLabel;
    CLHSUIComponent<UILabel> m_PaymentDiscountValueLabel;
    CLHSUIComponent<UIButton> m_PaymentDiscountPurchaseButton;
    CLHSUIComponent<UIButton> m_PaymentDiscountCloseButton;

    public bool m_ShowPaymentDiscountUI;
    float m_PaymentDiscountUITime;
#endregion
       
#region Equip Discount UI
    GameObject m_EquipDiscountPanel;
    CEquipDiscountOnePanel[] m_aEquipDiscountOnePanels;

    CLHSUIComponent<UILabel> m_EquipDiscountTitleLabel;
    CLHSUIComponent<UILabel> m_EquipDiscountOldEmblemLabel;
    CLHSUIComponent<UILabel> m_EquipDiscountOldGoldLabel;
    CLHSUIComponent<UILabel> m_EquipDiscountNewEmblemLabel;
    CLHSUIComponent<UIButton> m_EquipDiscountBuyButton;
    CLHSUIComponent<UIButton> m_EquipDiscountCloseButton;

    GameObject m_EquipDiscountMessageGroup;

    
    public bool m_ShowEquipDiscountUI;
    float m_EquipDiscountUITime = 0f;
    /// <summary>
    /// Explicitly null and public, so readers must check for null before reading Length or
    /// indexing.
    /// </summary>
    public int[] m_aEquipDiscountItems = null;
#endregion
        

#region Initial Setting UI

    public GameObject m_InitSettingPanel;

    CLHSUIComponent<UILabel> m_BackNumber1Label;
    CLHSUIComponent<UILabel> m_BackNumber10Label;
    
    CLHSUIComponent<UIPanel> m_BackNumberPanel;

    CLHSUIComponent<UIToggle> m_MaleCheck;
    CLHSUIComponent<UIToggle> m_FemaleCheck;

    CLHSUIComponent<UIButton> m_InitConfirmButton;
    CLHSUIComponent<UIButton> m_InitCancelButton;

#endregion
    
#region Profile UI

    GameObject m_ProfilePanel;
    
    CLHSUIComponent<UILabel> m_ProfileWinLabel;
    CLHSUIComponent<UILabel> m_ProfileLoseLabel;
    CLHSUIComponent<UILabel> m_ProfileDrawLabel;
    CLHSUIComponent<UILabel> m_ProfileAbandonLabel;

    CLHSUIComponent<UILabel> m_CustomNicknameGuideLabel;
    CLHSUIComponent<UILabel> m_RidiculeGuideLabel;

    CLHSUIComponent<UIInput> m_CustomNicknameInput;    
    CLHSUIComponent<UIInput> m_RidiculeInput;

    CLHSUIComponent<UIButton> m_ProfileConfirmButton;
    CLHSUIComponent<UIButton> m_ProfileCancelButton;

    CLHSUIComponent<UIToggle>[] m_aStandingToggles;
    
    CLHSUIComponent<UISprite> m_BigPortraitSprite;
    CLHSUIComponent<UITexture> m_BigPortraitTexture;
    CLHSNGUIPortrait m_BigPortrait;

    /// <summary>
    /// Plain UIButton fields, here and in the setting region, unlike the
    /// CLHSUIComponent&lt;UIButton&gt; wrappers used for most buttons in this class.
    /// </summary>
    UIButton[] m_aPortraitButtons;
#endregion

#region Item View UI

    GameObject m_ItemsViewPanel;

    CLHSUIComponent<UIPanel> m_ItemsPanel;

    CLHSUIComponent<UIScrollBar> m_ItemsScrollBar;

    private Transform m_ItemPanelTopLeft;
    private Transform m_ItemPanelBottomRight;

    CLHSUIComponent<UILabel> m_BuyGuideLabel;
    
    CLHSUIComponent<UIButton> m_RevertButton;

    /// <summary>
    /// Arrays of lists: creating the array leaves each slot null, so each slot needs its own List
    /// before Add is called on it. The same applies to m_aaShopItems.
    /// </summary>
    List<CMyItem>[] m_aaMyItems;
    List<CGNShopItem>[] m_aaShopItems;

    GameObject m_ItemListMasterObject;

    CShopItemListUI[] m_aShopItemListUIs;
    CMyItemListUI[] m_aMyItemListUIs;

    GameObject m_ItemListEventObject;

    GameObject m_BuyItemOptionPanel;
    
    CLHSUIComponent<UILabel> m_BuyItemNameLabel;
    CLHSUIComponent<UILabel> m_BuyItemSpecLabel;
    CLHSUIComponent<UILabel> m_BuyItemDetailLabel;

    CLHSUIComponent<UILabel> m_7DValueLabel;
    CLHSUIComponent<UILabel> m_30DValueLabel;
    CLHSUIComponent<UILabel> m_InfValueLabel;

    CLHSUIComponent<UISprite> m_7DGoldIcon;
    CLHSUIComponent<UISprite> m_30DGoldIcon;
    CLHSUIComponent<UISprite> m_InfGoldIcon;

    CGNShopItem m_CurrentBuyingItem;

    /// <summary>
    /// Sort order for shop items. Two free items are ordered by m_Type ascending. Otherwise any
    /// zero-price item comes first. Other items rank by price currency first and price second. A
    /// zero price on one side is tested before the currency weights are built, so free items always
    /// come before priced ones, whatever their currency.
    /// </summary>
    static System.Comparison<CGNShopItem> s_ShopItemComparison = (lhs,rhs) => 
    {
        // Two free items compare by m_Type only. Priced items with the same price and currency
        // band are ordered by type below, after the band comparison.
        if(lhs.m_ItemPrice == rhs.m_ItemPrice && lhs.m_ItemPrice == 0)
        {
            // When the types also match, 0 is returned and the sort gets no preference. Two free
            // items of the same type therefore keep no guaranteed order under List<T>.Sort, which
            // is not a stable sort.
            if(lhs.m_Type < rhs.m_Type)
            {
                return -1;
            }
            else if(lhs.m_Type > rhs.m_Type)
            {
                return 1;
            }

            return 0;

        }
        else
        {
            // Reached only when at least one price is nonzero, so a zero on one side settles the
            // result here. For example, lhs price 0 against rhs price 30 returns -1 without
            // reading either currency.
            if(lhs.m_ItemPrice == 0)
            {
                return -1;
            }
            else if(rhs.m_ItemPrice == 0)
            {
                return 1;
            }
            else
            {
                // Each side gets a band weight from its currency string: 0x10000 (65536) for
                // "gold", 0x20000 (131072) for "emblem" and 0x30000 (196608) for any other value.
                // String == compares contents and is false for null, so a null currency takes the
                // last band.
                int lorder = 0;
                int rorder = 0;

                if(lhs.m_ItemPriceType == "gold")
                {
                    lorder += 0x10000;
                }
                else if(lhs.m_ItemPriceType == "emblem")
                {
                    lorder += 0x20000;
                }
                else
                {
                    lorder += 0x30000;
                }


                if(rhs.m_ItemPriceType == "gold")
                {
                    rorder += 0x10000;
                }
                else if(rhs.m_ItemPriceType == "emblem")
                {
                    rorder += 0x20000;
                }
                else
                {
                    rorder += 0x30000;
                }



                // Worked example: a gold item at 500 gives 65536 + 500 = 66036 and an emblem item
                // at 10 gives 131072 + 10 = 131082, so the gold item sorts first despite its
                // higher price. Two gold items at 500 and 80 give 66036 and 65616, so the cheaper
                // one comes first.
                lorder += lhs.m_ItemPrice;
                rorder += rhs.m_ItemPrice;

                // CompareTo is used on the sums rather than subtracting them, so the result sign
                // is correct even when the sums are far apart. Equal sums fall back to m_Type.
                if(lorder != rorder)
                {
                    // A negative result puts lhs first: 66036.CompareTo(131082) is negative.
                    return lorder.CompareTo(rorder);
                }

                return lhs.m_Type < rhs.m_Type ? -1 : (lhs.m_Type > rhs.m_Type ? 1 : 0);

            }

        }
    
    };

    /// <summary>
    /// Owned items sort by m_ChangedOrder ascending, smallest first. Unlike the shop comparison,
    /// there is no tie-break, so equal values return 0 and keep no guaranteed order.
    /// </summary>
    static System.Comparison<CMyItem> s_MyItemComparison = (lhs,rhs) =>
    {
        return lhs.m_ChangedOrder.CompareTo(rhs.m_ChangedOrder);
    
    };


#endregion

#region Login UI

    public GameObject m_LoginPanel;
    public CLHSUIComponent<UIPanel> m_WebPanel;
    public CLHSUIComponent<UIPanel> m_LoginSelectionPanel;
    public CLHSUIComponent<UIPanel> m_LoginTouchPanel;


    public CLHSUIComponent<UILabel> m_WebLoadingLabel;
    public CLHSUIComponent<UILabel> m_LoginMessageLabel;

    public CLHSUIComponent<UIPanel> m_PolicyPanel;
    CPrivacyUI m_PolicyPrivacyPanel;
    CPrivacyUI m_PolicyTOAPanel;
    CLHSUIComponent<UIButton> m_PolicyConfirmButton;

    
    #endregion

#region Notice UI

    /// <summary>
    /// Public and null until assigned, so readers must check it before reading Count.
    /// </summary>
    public List<CNotice> m_Notices;

    int m_CurrentNoticeIndex;

    bool m_NoticeRetrieved;

    GameObject m_NoticeButtonEffect;

    CLHSUIComponent<UISprite> m_NumNoticeBG;
    CLHSUIComponent<UILabel> m_NumNoticeLabel;

    GameObject m_NoticePanel;

    CLHSUIComponent<UILabel> m_NoticeLabel;

    CLHSUIComponent<UIButton> m_NoticePreviousButton;
    CLHSUIComponent<UIButton> m_NoticeNextButton;

    CLHSUIComponent<UIPanel> m_NoticeMessagePanel;

    /// <summary>
    /// No initializer, so this delegate is null until something assigns it. Invoking it or passing
    /// it to List&lt;T&gt;.Sort before then throws.
    /// </summary>
    static System.Comparison<CNotice> s_NoticeComparison;
#endregion


#region Mail UI    

    int m_CurrentMailIndex;

    CLHSMail m_CurrentPosingMail;

    CLHSUIComponent<UILabel> m_MailNumLabel;
    CLHSUIComponent<UISprite> m_MailNumBG;

    GameObject m_MailButtonEffectBG;

    GameObject m_MailPanel;

    CLHSUIComponent<UILabel> m_MailLabel;

    CLHSUIComponent<UILabel> m_MailNicknameLabel;
    CLHSUIComponent<UILabel> m_MailDateLabel;


    CLHSUIComponent<UIButton> m_MailPreviousButton;
    CLHSUIComponent<UIButton> m_MailNextButton;

    CLHSUIComponent<UIButton> m_LikeButton;

    CLHSUIComponent<UIPanel> m_MailMessagePanel;

    CLHSUIComponent<UITexture> m_MailImage1;
    CLHSUIComponent<UITexture> m_MailImage2;

    CLHSUIComponent<UISprite> m_MailSprite1;
    CLHSUIComponent<UISprite> m_MailSprite2;
    #endregion

#region Serial Login UI

    GameObject m_SerialLoginPanel;

    CSerialLoginOnePanel[] m_aSerialLoginOnePanels;

    public bool m_ShowSerialLoginUI;

    /// <summary>
    /// Vector2 is a struct, so once this array is created, every element starts at (0, 0) rather
    /// than null.
    /// </summary>
    Vector2[] m_aSerialOnePositions;

#endregion
    
#region Setting UI

    GameObject m_SettingPanel;

    CLHSUIComponent<UIButton> m_LogoutButton;
    CLHSUIComponent<UIButton> m_UnregisterButton;
    CLHSUIComponent<UIButton> m_SettingCloseButton;

    /// <summary>
    /// These sliders and the two toggles below are public and may be read or changed from outside
    /// this class, unlike the setting buttons and labels.
    /// </summary>
    public CLHSUIComponent<UISlider> m_EffectVolumeSlider;
    public CLHSUIComponent<UISlider> m_MusicVolumeSlider;

    CLHSUIComponent<UILabel> m_MySocialIDLabel;
    CLHSUIComponent<UILabel> m_VersionLabel;

    public CLHSUIComponent<UIToggle> m_BlockMessageCheck;
    public CLHSUIComponent<UIToggle> m_AllowSocialProfileCheck;

    UIButton m_BlockMessageButton;
    UIButton m_AllowSocialProfileButton;

#endregion

#region Ask UI

    GameObject m_AskPanel;

    CLHSUIComponent<UIInput> m_AskTitleInput;
    CLHSUIComponent<UIInput> m_AskEmailInput;
    CLHSUIComponent<UIInput> m_AskContentInput;
    CLHSUIComponent<UIToggle> m_AskAgreeCheck;
    
    CLHSUIComponent<UIButton> m_AskSendButton;

#endregion
    
#region Skill System
    
    GameObject m_SkillSystemPanel;

    CLHSUIComponent<UIPanel> m_SkillsPanel;
    CLHSUIComponent<UIPanel> m_SkillInfoPanel;
    CLHSUIComponent<UIPanel> m_TutorialSkillPanel;

    CSkillUI[] m_aSkillUIs;

    bool m_RecentlySkillAquired;

    CGNSkillBase m_CurrentInfoSkill;

    CLHSUIComponent<UISprite> m_SkillInfoIcon;
    CLHSUIComponent<UILabel> m_SkillTitleLabel;
    CLHSUIComponent<UILabel> m_SkillDetailLabel;
    CLHSUIComponent<UILabel> m_SkillCurrentInfoLabel;
    CLHSUIComponent<UILabel> m_SkillNextInfoLabel;
    CLHSUIComponent<UILabel> m_SkillMaxInfoLabel;

#endregion

#region Skill Lottery UI

    GameObject m_SkillLotteryPanel;

    CLHSUIComponent<UIButton> m_SkillLotteryEnter1Button;    
    CLHSUIComponent<UIButton> m_SkillLotteryEnter3Button;
    CLHSUIComponent<UIButton> m_SkillLotteryEnter10Button;
    CLHSUIComponent<UIButton> m_SkillLotteryCloseButton;

    GameObject[] m_aSkillLotteryButtonEffects;

    CLHSUIComponent<UIPanel> m_SkillLotteryRankPanel;
    GameObject m_SkillLotteryMachine;
    Animation m_SkillLotteryAnimation;

    CSkillLotteryRankOneUI[] m_aSkillLotteryRankUIs;

    float m_SkillLastLotteryCheckTime;

    GameObject m_SkillLotteryResultPanel;

    CLHSUIComponent<UISprite> m_SkillLotteryResultSkill;
    CLHSUIComponent<UISprite> m_SkillLotteryResultSkillOutline;
    CLHSUIComponent<UISprite> m_SkillLotteryResultRankBG;
    CLHSUIComponent<UISprite> m_SkillLotteryResultGold;
    CLHSUIComponent<UISprite> m_SkillLotteryResultDraw;
    
    CLHSUIComponent<UILabel> m_SkillLotteryResultRankLabel;
    CLHSUIComponent<UILabel> m_SkillLotteryResultGoldLabel;
    CLHSUIComponent<UILabel> m_SkillLotteryResultNumberLabel;
    CLHSUIComponent<UILabel> m_SkillLotteryResultNumGoldLabel;
    CLHSUIComponent<UILabel> m_SkillLotteryResultNumLabel;
    CLHSUIComponent<UILabel> m_SkillLotteryResultDetailLabel;

    GameObject[] m_aSkillLotterySkillEffects;

    string[] m_aSkillLotteryResultDetailStrings;

    int m_NumSkillLotteryResults;
    StrSkillLotteryResult[] m_aSkillLotteryResults;

    int m_CurrentSkillLotteryResultIndex;

    /// <summary>
    /// Starts at the enum's underlying value 0, like the other enum fields here.
    /// </summary>
    ESkillLotteryStatus m_SkillLotteryStatus;
    int m_SkillNumLotteryRoll;
    float m_SkillLotteryStatusStartTime;
    float m_SkillLotteryRollingTime;
    int[] m_SkillLotteryRemainInfo;

#endregion

#region SNS UI
    public CGNFacebook m_Facebook;
    
    CLHSUIComponent<UIButton> m_FacebookLoginButton;
    CLHSUIComponent<UIButton> m_NoLoginButton;
    CLHSUIComponent<UIButton> m_FacebookButton;

    bool m_ChangeIDRequested;

    /// <summary>
    /// Initialized to an empty string, unlike most reference fields in this class, so both are
    /// non-null before any assignment, and calls such as Length on them do not throw.
    /// </summary>
    public string m_SocialNickname = "";
    public string m_SocialPortraitURL = "";

#endregion
    
#region Friend UI

    GameObject m_FriendPanel;

    GameObject m_FriendEventObject;

    Transform m_FriendsTopLeft;
    Transform m_FriendsBottomRight;

    CLHSUIComponent<UIScrollBar> m_FriendScrollBar;

    CLHSUIComponent<UIButton> m_GiftButton;
    CLHSUIComponent<UIButton> m_FriendPlayButton;

    CLHSUIComponent<UIButton> m_FriendPreviousButton;
    CLHSUIComponent<UIButton> m_FriendNextButton;

    GameObject m_FriendPreviousEffect;
    GameObject m_FriendNextEffect;
    GameObject m_GiftEffect;

    CLHSUIComponent<UILabel> m_NumFriendInviteLabel;
    CLHSUIComponent<UILabel> m_NumFriendInviteAccteptLabel;

    GameObject m_FriendListMasterObject;
    /// <summary>
    /// Public, unlike the rest of the friend region apart from nothing else, so outside code can
    /// reach the friend list directly.
    /// </summary>
    public CFriendListUI m_FriendListUI;

    bool m_MultiInviteUIShown;

    GameObject m_MultiInvitePanel;

    CLHSUIComponent<UIButton> m_MultiInviteButton;       

    CMultiInviteFriendOneUI[] m_aMultiInviteUIs;

    int m_NumInviteSuccess;
    int m_NumInviteFail;
    
    List<CGNRankingPlayer> m_ReversingFriends;

    GameObject m_ReversingFriendPanel;
    
    CReversingFriendOneUI[] m_aReversingFriendUIs;

    /// <summary>
    /// An array of the CFriendInfo type nested inside CLHSSocialBase. It is null until assigned.
    /// </summary>
    CLHSSocialBase.CFriendInfo[] m_aRequestURLFriends;

#endregion
    
#region Special Purchase UI
    
    GameObject m_SpecialPanel;

    GameObject m_SpecialEventGameObject;

    CLHSUIComponent<UIPanel> m_PotionPanel;
    CLHSUIComponent<UIPanel> m_ServicePanel;

    

    GameObject m_BuyServiceGroup;
    GameObject m_BuyCountableGroup;    
    GameObject m_CountableDetailGroup;
    GameObject m_SelectedSpecialGroup;
    GameObject m_SelectedSpecialGoldGroup;

    CLHSUIComponent<UIButton> m_Buy1SpecialButton;
    CLHSUIComponent<UIButton> m_Buy3SpecialButton;
    CLHSUIComponent<UIButton> m_Buy10SpecialButton;

    CLHSUIComponent<UILabel> m_DetailSpecialLabel;
    CLHSUIComponent<UILabel> m_ItemUseLabel;
    CLHSUIComponent<UILabel> m_CountableDetailLabel;

    CLHSUIComponent<UILabel> m_SelectedSpecialNameLabel;
    CLHSUIComponent<UILabel> m_SelectedSpecialGoldLabel;

    CLHSUIComponent<UISprite> m_SelectedSpecialIcon;

    /// <summary>
    /// Public templates, so they can be set from outside this class. The rest of this region is
    /// private.
    /// </summary>
    public CLHS3DObjectTemplate m_PotionOneTemplate;
    public CLHS3DObjectTemplate m_ServiceOneTemplate;



    CSpecialOneUI[] m_aPotionOneUIs;
    CSpecialOneUI[] m_aServiceOneUIs;
    CBuyCountableServiceButton[] m_aBuyCountalbeServiceButtons;
    
    CGNShopItem m_CurrentOneTimeItem;
    CGNShopService m_CurrentService;

#endregion
    
#region Upgrade UI

    GameObject m_UpgradePanel;

    CLHSUIComponent<UILabel> m_CurrentLevelLabel;
    CLHSUIComponent<UILabel> m_CurrentPowerLabel;
    CLHSUIComponent<UILabel> m_CurrentAgilityLabel;

    CLHSUIComponent<UIButton> m_EXPChargeButton;
    
    CLHSUIComponent<UIButton> m_PowerUpButton;
    CLHSUIComponent<UIButton> m_AgilityUpButton;

    CLHSUIComponent<UIButton> m_UpgradeOKButton;
    CLHSUIComponent<UIButton> m_UpgradeCancelButton;

    CLHSUIComponent<UISprite> m_ExpSlide;

    CLHSUIComponent<UIPanel> m_TutorialUpgradePanel;

    

    CDerivedStatUI m_KickSpeedUI;
    CDerivedStatUI m_KickAccuracyUI;
    CDerivedStatUI m_KeeperElasticityUI;
    CDerivedStatUI m_KeeperSpeedUI;

    CLHSUIComponent<UILabel> m_StatDetailLabel;

    GameObject m_PowerEffect;
    GameObject m_AgilityEffect;
    GameObject m_UpgradeOKEffect;

#endregion

#region WorldRanking UI

    GameObject m_WorldRankingPanel;

    GameObject m_RankerEventObject;

    Transform m_RankersTopLeft;
    Transform m_RankersBottomRight;

    CLHSUIComponent<UIScrollBar> m_RankerScrollBar;

    CLHSUIComponent<UIButton> m_RankerPreviousButton;
    CLHSUIComponent<UIButton> m_RankerNextButton;

    GameObject m_RankerPreviousEffect;
    GameObject m_RankerNextEffect;

    GameObject m_RankerListMasterObject;
    /// <summary>
    /// Public like m_FriendListUI, while the other world ranking members stay private.
    /// </summary>
    public CWorldRankingListUI m_RankerListUI;

    CLHSUIComponent<UIPanel> m_MyRankPanel;

    CLHSUIComponent<UILabel> m_MyRankLevelLabel;
    CLHSUIComponent<UILabel> m_MyRankNicknameLabel;
    CLHSUIComponent<UILabel> m_MyRankScoreLabel;
    CLHSUIComponent<UILabel> m_MyRankChangeLabel;
    CLHSUIComponent<UILabel> m_MyRankRankingLabel;

    CLHSUIComponent<UISprite> m_MyRankPortraitSprite;
    CLHSUIComponent<UISprite> m_MyRankDownSprite;
    CLHSUIComponent<UISprite> m_MyRankUpSprite;
    CLHSUIComponent<UITexture> m_MyRankPortraitTexture;
    CLHSNGUIPortrait m_MyRankPortrait;


    CLHSUIComponent<UIToggle>[] m_aWorldRankingLeagueToggles;

#endregion
}
