/*
 * Builds the shop and billing pieces of the character UI. It has a clickable row for the
 * betting-group list, and store callbacks that send purchase results back to the CGNCharUI
 * singleton. It also has small panel holders for buying emblems, exchanging gold, charging gold
 * directly and potion or equipment discounts, plus an abstract scrolling item list. Panel classes
 * find named child widgets under a given or newly instantiated GameObject and fill them. The item
 * list rebuilds its rows from items its subclass supplies, and ties selecting a row to wearing it.
 * Equipment previews go through the owner's TakeOffItem, then WearItem, then EquipCurrentParts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;

//## IMPORT-REPLACER: Start
using CSettingDic = System.Collections.Generic.Dictionary<System.String, System.Object>;
//## IMPORT-REPLACER: End

//## IMPORT-REPLACER: Start
//## IMPORT-REPLACER: End

public partial class CGNCharUI : IDisposable
{
	/// <summary>
	/// BettingGroupList
	/// </summary>
	partial class CBettingGroupListUI : CLHSNGUIListView
	{
		public partial class CBettingGroupOneUI : CLHSNGUIListContentBase
		{
			/// <summary>
			/// Builds one betting-group row from a template: it creates a 3D object through the
			/// manager reached via the list's owner chain, then finds its labels, button and
			/// background by child name.
			/// </summary>
			public CBettingGroupOneUI(CBettingGroupListUI owner, int index, CLHS3DObjectTemplate templ)
			{
				m_Owner = owner;
				m_IndexInList = index;
				m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
				m_Panel.SetTemplate(templ);
				GameObject go = m_Panel.m_Resource.m_GameObject;

				m_TitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(go, "BettingGroupTitleLabel");
				m_GamesLabel = CLHSUIComponent<UILabel>.CreateUIComponent(go, "GamesLabel");
				m_GroupButton = CLHSUIComponent<UIButton>.CreateUIComponent(go, "BettingGroupButton", true);
				// The group button reports to the OnBettingGroupDetailClick handler on the owner's
				// betting event object, separately from the row-wide OnClick listener added below.
				m_GroupButton.m_Component.onClick.Add(new EventDelegate(m_Owner.m_Owner.m_BettingGroupEvent.GetComponent<GNCharView_BettingEvent>(), "OnBettingGroupDetailClick"));
				m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent(go, "Background");

				// Fonts and language atlases are applied after all child widgets are found, using
				// the list view's own camera.
				CLHSNGUIFuncs.AddOrChangeALLGUIText(go, m_Owner.m_ListViewCamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
				CGNCommon.ChangeLangAtlas(go);

				// The row's root and each child widget get the same OnClick, so a click on any
				// part of the row goes to one handler.
				AddEventListenerComponent(go);
				AddEventListenerComponent<UILabel>(m_TitleLabel);
				AddEventListenerComponent<UILabel>(m_GamesLabel);
				AddEventListenerComponent<UIButton>(m_GroupButton);
				AddEventListenerComponent<UISprite>(m_BGSprite);
			}

			static string s_BGDefaultSpriteName = "Friend_ListOne_01";
			static string s_BGSelectedSpriteName = "Friend_ListOne_02";

			/// <summary>
			/// Reuses a UIEventListener that is already on the object, otherwise adds one. onClick
			/// is assigned rather than appended, so any handler set on it before is replaced.
			/// </summary>
			void AddEventListenerComponent(GameObject gobj)
			{
				UIEventListener uievent = gobj.GetComponent<UIEventListener>();
				if (uievent == null) uievent = gobj.AddComponent<UIEventListener>();
				uievent.onClick = OnClick;
			}

			void AddEventListenerComponent<T>(CLHSUIComponent<T> comp) where T : UnityEngine.Component
			{
				// A null wrapper is skipped, so a template missing one of the named children still
				// builds.
				if (comp == null) return;
				AddEventListenerComponent(comp.m_GameObject);
			}

			/// <summary>
			/// Clears the button's click delegates before dropping references, and resets the panel
			/// object before releasing it.
			/// </summary>
			public override void Dispose()
			{
				base.Dispose();
				m_GroupButton.m_Component.onClick.Clear();
				m_GroupButton = null;
				m_TitleLabel = m_GamesLabel = null;
				m_BGSprite = null;
				m_BettingGroup = null;
				m_Panel.Reset();
				m_Panel = null;
			}
			
			public void UpdateUIColor()
			{
				// A negative selected index means nothing is selected. The row shows the selected
				// sprite only when its own index equals the list's selection, for example
				// selection 2 highlights only row 2.
				if (m_Owner.m_SelectedIndex >= 0 && m_Owner.m_SelectedIndex == m_IndexInList)
				{
					m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
				}
				else
				{
					m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;
				}
				// The button's idle sprite copies the background choice, so the button keeps the
				// same selected or default look.
				m_GroupButton.m_Component.normalSprite = m_BGSprite.m_Component.spriteName;
			}

			void OnClick(GameObject go)
			{
				// Clicks are ignored while any modal window is open.
				if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null) return;
				CLHSSoundObject out_obj = null;
				CLHSSoundObject.PlaySound(ref out_obj, m_Owner.m_Owner.m_Owner.m_SoundManager, "sound/game/button/maket_click", CGNSaveData.s_EffectVolume,
					false, false, 0.0f, 0.0f);
				// The group button's GameObject is passed on, not this row, so the handler
				// identifies the row by its button.
				m_Owner.m_Owner.BettingGroupDetailClicked(m_GroupButton.m_GameObject);
			}
			
			public override GameObject GetContentGameObject()
			{
				return m_Panel.m_Resource.m_GameObject;
			}
		}
	}

	/// <summary>
	/// Store client that hands purchase confirmations and failures to the CGNCharUI singleton. It
	/// reads the singleton's m_Value at each callback, so that value has to exist by the time store
	/// events arrive.
	/// </summary>
	class CBilling : CLHSBillingBase
	{
		/// <summary>
		/// Passes a fixed application identifier and the caller's public key to the billing base.
		/// </summary>
		public CBilling(string publickey) : base("com.example.app", publickey) { }
		
		//## WEBGL: Start

		/// <summary>
		/// Called when the purchase is confirmed
		/// </summary>
		/// <param name='billinfo'>State of server info and product item code which is ordered</param>
		protected override void _ProcessConfirmBilling(CLHSBillingBase.CBillingInfo billinfo)
		{
			// The billing UI is refreshed first. Then the team manager's ProcessPurchase runs as a
			// coroutine on the framework's master behaviour, so the purchase is handled over later
			// frames, not inside this callback.
			CGNCharUI.s_Singleton.m_Value.UpdateBillingUI();
			
			// The network player manager singleton is cast to CGNTeamManagerBase, which gives
			// access to ProcessPurchase.
			CGNTeamManagerBase myteam = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(
				CLHSFrameworkBase.FrameworkCoroutine(myteam.ProcessPurchase(billinfo), false));
		}
		
		/// <summary>
		/// Forwards the store-list-ready event to the character UI.
		/// </summary>
		protected override void StoreListBuilt()
		{
			CGNCharUI.s_Singleton.m_Value.StoreListBuilt();
		}
		protected override void PurchaseSucceeded(string itemcode)
		{
		}
		protected override void PurchaseFailed(string error)
		{
			// A failure shows the "purchase_fail" message key with the flag false.
			CGNCharUI.s_Singleton.m_Value.ShowBillingMessageUI("purchase_fail", false);
		}
		
		//## WEBGL: End

		//## IOS: START

		protected override void UnprocessedItemsArePresent()
		{
			// Pending unconfirmed purchases are reported with the "have_unconfirmed_billing" key
			// and the flag true.
			CGNCharUI.s_Singleton.m_Value.ShowBillingMessageUI("have_unconfirmed_billing", true);
		}

		//## IOS: END
	}

	class CCYPAYBilling : CLHSCYPAYBilling
	{
		/// <summary>
		/// Configures the base with the CHECK_WEBSERVER mode.
		/// </summary>
		public CCYPAYBilling() : base(CLHSCYPAYBilling.EType.CHECK_WEBSERVER) {}
		//## ANDROID: START
		override protected string GetUserID()
		{
			// The user identifier sent to the payment service is the local user index written as a
			// decimal string.
			return CLHSNetworkPlayerManagerBase.s_MyUserIndex.ToString();
		}
		protected override void StoreListBuilt()
		{
			CGNCharUI.s_Singleton.m_Value.StoreListBuilt();
		}
		protected override void PurchaseSucceeded(string orderid, string cyorderid, int state, double amount, string currency, double rate)
		{
		}
		protected override void PurchaseConfirmedByWeb(string itemcode)
		{
		}
		public override void PurchaseFailed(int code)
		{
			// An error code of -1 selects the timeout message, and any other code selects the
			// generic failure key. For example -1 gives "purchase_fail_timeout" and 3 gives
			// "purchase_fail".
			if (code == -1)
			{
				CGNCharUI.s_Singleton.m_Value.ShowBillingMessageUI("purchase_fail_timeout", false);
			}
			else
			{
				CGNCharUI.s_Singleton.m_Value.ShowBillingMessageUI("purchase_fail", false);
			}
		}
		//## ANDROID: END
	}
	
	/// <summary>
	/// Holds the widgets of one emblem purchase panel and the store item code its buy button stands
	/// for.
	/// </summary>
	private class CBillingOnePanel
	{
		public string m_ItemCode;
		public CLHSUIComponent<UIPanel> m_Panel;
		public CLHSUIComponent<UILabel> m_EmblemLabel;
		public CLHSUIComponent<UILabel> m_PriceLabel;
		public CLHSUIComponent<UIButton> m_BuyButton;
		
		/// <summary>
		/// Finds the named panel under gobj, then the labels and button inside it. Only the emblem
		/// caption is filled here, so the price label keeps its template text until the caller sets
		/// it.
		/// </summary>
		public void Setup(string itemcode, GameObject gobj, string panelname, string caption)
		{
			m_ItemCode = itemcode;
			m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, panelname);
			m_EmblemLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "EmblemValue");
			m_EmblemLabel.m_Component.text = caption;
			m_PriceLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject , "PayValue");
			m_BuyButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_Panel.m_GameObject, "PaymentButton");
		}
	}
	
	/// <summary>
	/// Holds one gold-to-emblem exchange panel. The emblem amount is kept in m_Emblems for later
	/// use, and both amounts are written to labels once at setup.
	/// </summary>
	private class CGoldExchangeOnePanel
	{
		public CLHSUIComponent<UIPanel> m_Panel;
		public CLHSUIComponent<UIButton> m_ExchangeButton;
		public int m_Emblems;
		
		public void Setup(GameObject gobj, string panelname, int gold, int emblem)
		{
			m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, panelname);
			m_ExchangeButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_Panel.m_GameObject, "ExchangeButton");
			m_Emblems = emblem;

			CLHSUIComponent<UILabel> lab;
			lab = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "GoldValue");
			lab.m_Component.text = gold.ToString();
			lab = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "ExchangeValue");
			lab.m_Component.text = emblem.ToString();
		}
	}

	/// <summary>
	/// Finds the title and count labels by the given names and blanks both, so no template text
	/// shows before a reward is assigned.
	/// </summary>
	private class CItemRewardUI
	{
		public CLHSUIComponent<UILabel> m_RewardTitleLabel;
		public CLHSUIComponent<UILabel> m_NumRewardLabel;
		
		public CItemRewardUI(GameObject gobj, string titlename, string numname)
		{
			m_RewardTitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, titlename);
			m_NumRewardLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, numname);
			m_RewardTitleLabel.m_Component.text = string.Empty;
			m_NumRewardLabel.m_Component.text = string.Empty;
		}
	}

	/// <summary>
	/// One gold charge panel, instantiated from a template. It carries two variants of the same
	/// content: a normal group and a first-purchase group that adds a bonus skill icon.
	/// </summary>
	private class CGoldChargeDirectOnePanel : IDisposable
	{
		private CGNCharUI						m_Owner;
		public GameObject						m_PanelGObject;
		public string							m_PurchaseCode;
		public UIPanel							m_Panel;
		public GameObject						m_NormalGroup;
		public GameObject						m_FirstGroup;
		public CLHSUIComponent<UIButton>		m_ChargeButton;
		public CLHSUIComponent<UIButton>		m_FirstChargeButton;
		public int								m_Emblem;
		public int								m_Gold;
		public CGNSkillBase.ESkillType			m_FirstBonusSkill;

		/// <summary>
		/// Fills one group's emblem and gold labels from m_Emblem and m_Gold, and sets the gold
		/// icon to a square of goldspritesize on each side.
		/// </summary>
		public void InitGroup(GameObject group, string goldspritename, int goldspritesize)
		{
			CLHSUIComponent<UILabel> emblemlab;
			CLHSUIComponent<UILabel> goldlab;
			CLHSUIComponent<UISprite> goldsprite;

			emblemlab = CLHSUIComponent<UILabel>.CreateUIComponent(group, "EmblemValue");
			emblemlab.m_Component.text = m_Emblem.ToString();
			goldlab = CLHSUIComponent<UILabel>.CreateUIComponent(group, "GoldValue");
			goldlab.m_Component.text = m_Gold.ToString();
			goldsprite = CLHSUIComponent<UISprite>.CreateUIComponent(group, "GoldIcon");
			goldsprite.m_Component.spriteName = goldspritename;
			goldsprite.m_Component.width = goldsprite.m_Component.height = goldspritesize;
		}

		/// <summary>
		/// Instantiates the template, places it at (x, y) in local space keeping its z, then
		/// attaches it under parent and applies fonts, language atlas and localized strings.
		/// </summary>
		public void Init(CGNCharUI owner, GameObject parent, GameObject templ, string code, int emblem, int gold, string goldsprname, int goldspritesize,
			string bonusspritename, CGNSkillBase.ESkillType bonusskill,
			float x, float y)
		{
			CLHSUIComponent<UISprite> bonussprite;
			CLHSUIComponent<UISprite> skillsprite;

			m_Owner = owner;
			m_PanelGObject = (GameObject)GameObject.Instantiate(templ);
			m_Panel = m_PanelGObject.GetComponent<UIPanel>();
			m_PurchaseCode = code;
			Vector3 panelpos = m_PanelGObject.transform.localPosition;
			panelpos.x = x;
			panelpos.y = y;
			m_PanelGObject.transform.localPosition = panelpos;
			CLHSUtilFuncs.AttachToParentWithoutTransformChange(parent, m_PanelGObject);
			CLHSNGUIFuncs.AddOrChangeALLGUIText(m_PanelGObject, owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
			CGNCommon.ChangeLangAtlas(m_PanelGObject);
			CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_PanelGObject);
			CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_PanelGObject, 1000);

			m_NormalGroup = CLHSUtilFuncs.FindTransformRecursively(m_PanelGObject.transform, "NormalGroup").gameObject;
			m_FirstGroup = CLHSUtilFuncs.FindTransformRecursively(m_PanelGObject.transform, "FirstGroup").gameObject;
			m_ChargeButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_NormalGroup, "ChargeButton");
			m_FirstChargeButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_FirstGroup, "ChargeButton");
			// m_Emblem and m_Gold are stored before the InitGroup calls below because InitGroup
			// reads them. Calling it earlier would show the default zeros.
			m_Emblem = emblem;
			m_Gold = gold;
			m_FirstBonusSkill = bonusskill;
			
			// Both groups get the same values, so switching between them with Setup needs no
			// refill.
			InitGroup(m_NormalGroup, goldsprname, goldspritesize);
			InitGroup(m_FirstGroup, goldsprname, goldspritesize);
			
			bonussprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_PanelGObject, "BonusSprite");
			// The bonus sprite is shown only when a sprite name is given. An empty or null name
			// hides it and leaves its sprite untouched.
			bonussprite.m_GameObject.SetActive(!string.IsNullOrEmpty(bonusspritename));
			if (bonussprite.m_GameObject.activeSelf)
				bonussprite.m_Component.spriteName = bonusspritename;
			skillsprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_FirstGroup, "SkillIcon");
			// The first-purchase skill icon comes from the save data's skill system entry for
			// bonusskill.
			skillsprite.m_Component.spriteName = m_Owner.m_CurrentSaveData.m_SkillSystem.GetSkill(bonusskill).m_SpriteName;
		}

		/// <summary>
		/// Destroys the instantiated panel object along with dropping the widget references. After
		/// this, Setup would fail because the groups are null.
		/// </summary>
		public void Dispose()
		{
			m_ChargeButton = m_FirstChargeButton = null;
			m_NormalGroup = m_FirstGroup = null;
			m_Panel = null;
			CLHSUtilFuncs.DestroyGameObject(ref m_PanelGObject);
			m_Owner = null;
		}

		/// <summary>
		/// Keeps exactly one group active: the first-purchase group when first is true, otherwise
		/// the normal one.
		/// </summary>
		public void Setup(bool first)
		{
			if (first)
			{
				m_NormalGroup.SetActive(false);
				m_FirstGroup.SetActive(true);
			}
			else
			{
				m_NormalGroup.SetActive(true);
				m_FirstGroup.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Holds one potion-set discount panel. Setup only finds the widgets and stores the set count,
	/// so the labels are filled elsewhere.
	/// </summary>
	private class CPotionDiscountOnePanel
	{
		public int m_NumSets;
		public CLHSUIComponent<UIPanel> m_Panel;
		public CLHSUIComponent<UILabel> m_NumLabel;
		public CLHSUIComponent<UILabel> m_OldGoldLabel;
		public CLHSUIComponent<UILabel> m_GoldLabel;
		public CLHSUIComponent<UIButton> m_BuyButton;
		
		public void Setup(int num, GameObject gobj, string panelname)
		{
			m_NumSets = num;
			m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(gobj, panelname);
			m_NumLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "NumItemsLabel");
			m_OldGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "OldGoldValue");
			m_GoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "GoldValue");
			m_BuyButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_Panel.m_GameObject, "BuyButton");
		}
	}

	/// <summary>
	/// One equipment discount panel, instantiated under parent at height y. SetItem fills it, and
	/// SetItem also dresses the character in the shown item as a preview.
	/// </summary>
	private class CEquipDiscountOnePanel : IDisposable
	{
		private CGNCharUI m_Owner;
		private int m_Index;
		public CGNShopItem m_Item;
		public GameObject m_Panel;
		public CLHSUIComponent<UISprite> m_GoldIcon;
		public CLHSUIComponent<UILabel> m_NameLabel;
		public CLHSUIComponent<UILabel> m_DetailLabel;
		public CLHSUIComponent<UILabel> m_ValueLabel;
		public CLHSUIComponent<UIButton> m_PreviousButton;
		public CLHSUIComponent<UIButton> m_NextButton;

		public GameObject m_PreviousEffect;
		public GameObject m_NextEffect;
		
		public void Setup(CGNCharUI owner, int index, GameObject templ, GameObject parent, float y)
		{
			m_Owner = owner;
			m_Index = index;
			m_Panel = (GameObject)GameObject.Instantiate(templ);
			CLHSUtilFuncs.AttachToParentWithoutTransformChange(parent, m_Panel);
			CLHSNGUIFuncs.SetUICameraToAllAnchors(m_Panel, owner.m_UICamera.GetComponent<UICamera>());
			CLHSNGUIFuncs.AddOrChangeALLGUIText(m_Panel, owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
			m_GoldIcon = CLHSUIComponent<UISprite>.CreateUIComponent(m_Panel, "GoldIcon");
			m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel, "ItemNameLabel");
			m_DetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel, "ItemDetailLabel");
			m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel, "ItemValueLabel");
			m_PreviousButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_Panel, "PreviousButton");
			// The previous and next buttons each have an effect object found through the owner.
			// SetItem shows these effects only while the matching button is enabled.
			m_PreviousEffect = m_Owner.GetAttachedEffectObject(m_PreviousButton.m_GameObject);
			m_NextButton = CLHSUIComponent<UIButton>.CreateUIComponent(m_Panel, "NextButton");
			m_NextEffect = m_Owner.GetAttachedEffectObject(m_NextButton.m_GameObject);

			SetPosition(y);
		}

		/// <summary>
		/// An unknown item code hides the panel and returns early. The labels and buttons keep
		/// whatever they showed before.
		/// </summary>
		public void SetItem(int itemcode)
		{
			CGNShopItemManager itemmgr = CGNShopItemManager.s_Singleton.m_Value;
			m_Item = itemmgr.GetShopItem(itemcode);
			if (m_Item == null)
			{
				m_Panel.SetActive(false);
				return;
			}
			
			string name1, name2, desc2;
			CGNCharUI.GetUIItemName(out name1, out name2, out desc2, m_Item);
			m_NameLabel.m_Component.text = name1;
			m_DetailLabel.m_Component.text = desc2;
			// The currency icon follows the same rule as SetOneUIValue in the item list.
			if (m_Item.m_aGolds[0] > 0)
			{
				m_GoldIcon.m_Component.spriteName = "icon_money";
				// The price shown is the one-year entry. A non-zero first gold price selects gold,
				// otherwise the emblem price is shown.
				m_ValueLabel.m_Component.text = m_Item.m_aGolds[(int)CGNShopBuyable.EDuration.DUR_1YEAR].ToString();
			}
			else
			{
				m_GoldIcon.m_Component.spriteName = "emblem";
				m_ValueLabel.m_Component.text = m_Item.m_aEmblems[(int)CGNShopBuyable.EDuration.DUR_1YEAR].ToString();
			}

			// Part item slots are indexed by the part value minus one. For example, a part value
			// of 3 reads slot 2 to find the item currently worn there, which is taken off before
			// the discounted item is worn.
			int takeoffitem = m_Owner.m_CurrentSaveData.m_aPartItemIndices[(int)(m_Item.m_Part) - 1];
			m_Owner.TakeOffItem(takeoffitem);
			m_Owner.WearItem(m_Item.m_ID);
			m_Owner.EquipCurrentParts();
			
			// The neighbour lookup returns the same code when there is no other discounted item in
			// that direction, which disables that button. With one discounted item, both buttons
			// turn off.
			m_PreviousButton.m_Component.isEnabled = (m_Owner.GetNextOrPreDiscountedEquip(m_Index, itemcode, -1) == itemcode) ? false : true;
			m_NextButton.m_Component.isEnabled = (m_Owner.GetNextOrPreDiscountedEquip(m_Index, itemcode, 1) == itemcode) ? false : true;
			m_PreviousEffect.SetActive(m_PreviousButton.m_Component.isEnabled);
			m_NextEffect.SetActive(m_NextButton.m_Component.isEnabled);
		}

		/// <summary>
		/// Changes only the local y, keeping x and z from the template.
		/// </summary>
		public void SetPosition(float y)
		{
			Vector3 pos = m_Panel.transform.localPosition;
			pos.y = y;
			m_Panel.transform.localPosition = pos;
		}

		/// <summary>
		/// Destroys the instantiated panel. m_Item and m_Owner are left as they are.
		/// </summary>
		public void Dispose()
		{
			m_GoldIcon = null;
			m_NameLabel = m_DetailLabel = m_ValueLabel = null;
			m_PreviousButton = m_NextButton = null;
			m_PreviousEffect = m_NextEffect = null;
			CLHSUtilFuncs.DestroyGameObject(ref m_Panel);
		}
	}
	
	/// <summary>
	/// Pairs a shop item with a duration and an order value.
	/// </summary>
	private class CMyItem
	{
		public CGNShopItem m_Item;
		public short m_Duration;
		public int m_ChangedOrder;
	}

	private abstract partial class CItemListUIBase : CLHSNGUIListView
	{
		public partial class CItemOneUI : CLHSNGUIListContentBase
		{
			CItemListUIBase m_Owner;
			public CGNShopItem m_Item = null;

			public CLHS3DObject m_Panel;
			public GameObject m_BuyGroup;
			public GameObject m_OwnedGroup;
			public GameObject m_EquippedGroup;
			
			public CLHSUIComponent<UISprite> m_ItemIcon;
			public CLHSUIComponent<UISprite> m_GoldIcon;
			public CLHSUIComponent<UILabel> m_NameLabel;
			public CLHSUIComponent<UILabel> m_SpecLabel;
			public CLHSUIComponent<UILabel> m_ValueLabel;
			public CLHSUIComponent<UILabel> m_DurationLabel;
			public CLHSUIComponent<UILabel> m_DetailLabel;
			public CLHSUIComponent<UILabel> m_BuyLabel;
			public CLHSUIComponent<UILabel> m_OwnedLabel;
			public CLHSUIComponent<UILabel> m_EquippedLabel;

			public CLHSUIComponent<UISprite> m_OutlineSprite;
			public CLHSUIComponent<UISprite> m_BGSprite;
			public CLHSUIComponent<UIButton> m_BuyButton;
		}

		/// <summary>
		/// The character UI that owns the list. Row building and wearing both go through it.
		/// </summary>
		protected CGNCharUI m_Owner;
		protected CLHS3DObjectTemplate m_OneUITemplate;

		/// <summary>
		/// Loads or reuses the row template named oneuiname once, and every row built by Setup uses
		/// it.
		/// </summary>
		public CItemListUIBase(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param) : base(name, uicamera, param)
		{
			m_Owner = owner;
			m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject(oneuiname);
		}

		/// <summary>
		/// Subclasses supply the item count, the item for each index and its remaining days. Setup
		/// calls all three for each row.
		/// </summary>
		public abstract int GetNumItems();
		protected abstract CGNShopItem GetItem(int index);
		public abstract int GetRemainedDays(int index);

		protected void SetOneUIValue(CItemOneUI oneui)
		{
			// Rows whose template has no value label are skipped.
			if (oneui.m_ValueLabel == null) return;
			if (oneui.m_Item.m_aGolds[0] > 0)
			{
				oneui.m_GoldIcon.m_Component.spriteName = "icon_money";
				oneui.m_ValueLabel.m_Component.text = oneui.m_Item.m_aGolds[(int)CGNShopBuyable.EDuration.DUR_1YEAR].ToString();
			}
			else
			{
				oneui.m_GoldIcon.m_Component.spriteName = "emblem";
				oneui.m_ValueLabel.m_Component.text = oneui.m_Item.m_aEmblems[(int)CGNShopBuyable.EDuration.DUR_1YEAR].ToString();
			}
		}
		/// <summary>
		/// Rebuilds the list from scratch: existing contents are cleared, then one row per item is
		/// created, added and filled. Fonts and atlases are applied to the whole list once after
		/// the loop, and AddContentsEnded closes the build.
		/// </summary>
		protected void Setup()
		{
			CLHSOutStringManager strmgr = CLHSOutStringManager.s_Singleton;
			
			ClearContents();
			// GetNumItems is evaluated on every pass, so the subclass count must stay fixed during
			// the rebuild.
			for (int i = 0; i < GetNumItems(); i++)
			{
				CItemOneUI one = new CItemOneUI(this, i, m_OneUITemplate);
				AddContent(one);
				CGNShopItem item = GetItem(i);
				one.m_Item = item;
				one.m_ItemIcon.m_Component.atlas = item.m_UIAtlas;
				one.m_ItemIcon.m_Component.spriteName = item.m_IconSpriteName;
				string name1, name2, desc2;
				
				CGNCharUI.GetUIItemName(out name1, out name2, out desc2, item);
				// An item with no option text shows the "noequipoption" string in grey instead.
				// Otherwise the detail text is white.
				if (string.IsNullOrEmpty(desc2))
				{
					desc2 = strmgr.GetOutString("noequipoption");
					one.m_DetailLabel.m_Component.color = Color.grey;
				}
				else
				{
					one.m_DetailLabel.m_Component.color = Color.white;
				}
				one.m_NameLabel.m_Component.text = name1;
				one.m_SpecLabel.m_Component.text = name2;
				one.m_DetailLabel.m_Component.text = desc2;
				
				SetOneUIValue(one);
				// Negative remaining days show "--". For example 5 shows "5" and -1 shows "--".
				// Rows built without a duration label skip this.
				if (one.m_DurationLabel != null)
				{
					int days = GetRemainedDays(i);
					one.m_DurationLabel.m_Component.text = ((days >= 0) ? days.ToString() : "--") ;
				}
				// The buy, owned and equipped groups are each optional in a row template, and only
				// the ones present get their localized text. Only a row with a buy group wires its
				// buy button to OnBuyClick.
				if (one.m_BuyGroup != null)
				{
					one.m_BuyLabel.m_Component.text = strmgr.GetOutString("buy");
					one.m_BuyButton.m_Component.onClick.Add(new EventDelegate(m_Owner.m_ItemListEventObject.GetComponent<GNCharViewNGUIEvent>(), "OnBuyClick"));
				}
				if (one.m_OwnedGroup != null)
				{
					one.m_OwnedLabel.m_Component.text = strmgr.GetOutString("owned");
				}
				if (one.m_EquippedGroup != null)
				{
					one.m_EquippedLabel.m_Component.text = strmgr.GetOutString("equipped");
				}

				one.UpdateUIColor();
			}
			AddOrChangeALLGUITextForListView();
			CGNCommon.ChangeLangAtlas(m_MasterGameObject);
			AddContentsEnded();
		}

		public void UpdateAllUIColors()
		{
			for (int i = 0 ; i < m_Contents.Count ; i++)
			{
				CItemOneUI one = (CItemOneUI)m_Contents[i];
				one.UpdateUIColor();
			}
		}

		public CGNShopItem GetShopItem(int index)
		{
			// Returns null when there is no row at the index, for example when nothing is
			// selected.
			CItemOneUI one = (CItemOneUI)GetContent(index);
			return (one != null) ? one.m_Item : null;
		}

		public CGNShopItem GetSelectedItem()
		{
			return GetShopItem(m_SelectedIndex);
		}

		/// <summary>
		/// Matches rows by their buy button's GameObject, which is the object a buy click reports.
		/// Returns null when no row matches.
		/// </summary>
		public CItemOneUI GetContainsItemUI(UnityEngine.Object obj)
		{
			for (int i = 0 ; i < m_Contents.Count ; i++)
			{
				CItemOneUI one = (CItemOneUI)m_Contents[i];
				if (one.m_BuyButton.m_GameObject == obj) return one;
			}
			return null;
		}

		public CGNShopItem GetContainsItem(UnityEngine.Object obj)
		{
			CItemOneUI one = GetContainsItemUI(obj);
			if (one != null) return one.m_Item;
			return null;
		}
		
		/// <summary>
		/// Returns the first row holding the item with this ID, or null.
		/// </summary>
		public CItemOneUI FindItemUI(int itemid)
		{
			for (int i = 0 ; i < m_Contents.Count ; i++)
			{
				CItemOneUI one = (CItemOneUI)m_Contents[i];
				if (one.m_Item.m_ID == itemid) return one;
			}
			return null;
		}

		/// <summary>
		/// Wears the item of the given row in place of the one currently worn in the owner's part
		/// slot, again indexing slots by part value minus one. It returns false when the row does
		/// not exist or already holds the worn item. In that second case nothing is taken off.
		/// </summary>
		public bool WearCurrentItem(int equipindex)
		{
			CItemOneUI oneui = (CItemOneUI)GetContent(equipindex);
			if (oneui == null) return false;
			
			CItemOneUI curplayerui = null;
			int itemid = m_Owner.m_CurrentSaveData.m_aPartItemIndices[(int)(m_Owner.m_PartType) - 1];
			// curplayerui is null when the worn item is not in this list. The worn item is still
			// taken off below.
			curplayerui = FindItemUI(itemid);
			
			if (curplayerui == oneui) return false;
			
			m_Owner.TakeOffItem(itemid);
			m_Owner.WearItem(oneui.m_Item.m_ID);
			// Both affected rows are recoloured, then every row, so each row's look matches the
			// new worn state.
			if (curplayerui != null) curplayerui.UpdateUIColor();
			oneui.UpdateUIColor();
			UpdateAllUIColors();
			
			return true;
		}

		public override void ChangeSelectedIndex(int index)
		{
			// The old row is captured before the base class changes m_SelectedIndex, so both the
			// old and the new row can be repainted.
			CItemOneUI oldone = (CItemOneUI)GetContent(m_SelectedIndex);
			base.ChangeSelectedIndex(index);
			if (oldone != null) oldone.UpdateUIColor();
			CItemOneUI newone = (CItemOneUI)GetContent(m_SelectedIndex);
			if (newone != null) newone.UpdateUIColor();
		}

		/// <summary>
		/// A row click optionally plays the click sound, then selects the row and tries to wear it.
		/// Only a successful wear triggers EquipCurrentParts, so clicking the worn item does not
		/// re-equip.
		/// </summary>
		public void UIClicked(int indexinlist, bool sound)
		{
			if (sound)
			{
				CLHSSoundObject out_obj = null;
				CLHSSoundObject.PlaySound(ref out_obj, m_Owner.m_Owner.m_SoundManager, "sound/game/button/maket_click", CGNSaveData.s_EffectVolume,
					false, false, 0.0f, 0.0f);
			}
			ChangeSelectedIndex(indexinlist);
			if (WearCurrentItem(indexinlist)) m_Owner.EquipCurrentParts();
		}
	}
}
