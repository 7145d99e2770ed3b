/*
 * Nested helper types of CGNCharUI that turn game data and platform callbacks into NGUI widgets
 * for the character screen. CGNFacebook overrides login, friend-list and page-like callbacks of
 * its base class and hands each result to the owning CGNCharUI. CShopItemListUI and CMyItemListUI
 * feed shop or owned items into the shared list base, whose CItemOneUI rows report clicks back to
 * the list by index. CSerialLoginOnePanel, CSkillUI and CSkillLotteryRankOneUI each build one
 * widget from a template, find its child widgets by name, and later refresh them from save data or
 * counts passed in. The item rows, skill panels and lottery rows reset their 3D objects in
 * Dispose, and the serial login panel destroys its instantiated copy, so none of them can be used
 * afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDELOR;

public partial class CGNCharUI : IDisposable
{
   /// <summary>
   /// Adapter between the Facebook base class and CGNCharUI: it overrides the base callbacks and
   /// forwards results to m_Owner, keeping no state besides the owner and the shared posting image
   /// URLs.
   /// </summary>
   public class CGNFacebook : CLHSFacebookBase
   {
      /// <summary>
      /// Static, so every instance shares them; each constructor call rewrites all three from the
      /// same prefix.
      /// </summary>
      public static string s_AchievementPostingImageURL;
      public static string s_CouponPostingImageURL;
      public static string s_GlobalMailPostingImageURL;

      private CGNCharUI m_Owner;

      /// <summary>
      /// Passes fixed app settings to the base class and stores the owner that receives every
      /// forwarded callback.
      /// </summary>
      public CGNFacebook(CGNCharUI owner) : base("YOUR_FACEBOOK_APP_ID",
                                               "https://www.facebook.com/appcenter/example",
                                               "مبارزه نهائی")
      {
         string url = "http://";
         s_AchievementPostingImageURL = url + "post_achievement.jpg";
         s_CouponPostingImageURL = url + "post_coupon.jpg";
         s_GlobalMailPostingImageURL = url + "post_event.jpg";

         m_Owner = owner;
      }

      /// <summary>
      /// Called by the base after a successful login. When the saved must-logout flag is set, the
      /// session is closed at once and the flag cleared, and the owner is not told of the login;
      /// otherwise the owner handles it.
      /// </summary>
      public override void Logined()
      {
         if (CGNGlobalSaveData.s_StaticData.m_MustFacebookLogout)
         {
            Logout();

            CGNGlobalSaveData.s_StaticData.m_MustFacebookLogout = false;
         }
         else
         {
            m_Owner.FacebookLogined();
         }
      }

      /// <summary>
      /// Clears the must-logout flag on failure too, so the next successful login is passed on to
      /// the owner instead of being logged out.
      /// </summary>
      public override void LoginFailed()
      {
         CGNGlobalSaveData.s_StaticData.m_MustFacebookLogout = false;
         m_Owner.FacebookLoginFailed();
      }

      public override void MyInfoGot()
      {
         //필요없다.
      }

      public override void FriendsListGot()
      {
         // m_Friends is the list filled by the base class; the owner builds its friend UI from it.
         m_Owner.BuildFriendList(m_Friends);
      }

      public override void FriendPicURLGot(CFriendInfo friendinfo)
      {
         m_Owner.FriendPicURLReceived(friendinfo);
      }

      public override void LikeForPageConfirmed(string pageid)
      {
         m_Owner.LikeForPageConfirmed(pageid);
      }

      public override void LikeForPageFailed(string pageid)
      {
         m_Owner.LikeForPageFailed(pageid);
      }
   } //class CGNFacebook

   /// <summary>
   /// Finds a named privacy panel under the master panel, then its agreement toggle and content
   /// label by child name.
   /// </summary>
   private class CPrivacyUI
   {
      public CLHSUIComponent<UIPanel> m_Panel;
      public CLHSUIComponent<UIToggle> m_Checkbox;
      public CLHSUIComponent<UILabel> m_ContentLabel;
      public UIEventListener m_EventListener;

      public CPrivacyUI(GameObject masterpanel, string panelname)
      {
         m_Panel = CLHSUIComponent<UIPanel>.CreateUIComponent(masterpanel, panelname);
         m_Checkbox = CLHSUIComponent<UIToggle>.CreateUIComponent(m_Panel.m_GameObject, "AgreeCheck");
         m_ContentLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_Panel.m_GameObject, "Content");

         // GetComponent yields null when the panel has no UIEventListener, so users of this field
         // must check it first.
         m_EventListener = m_Panel.m_GameObject.GetComponent<UIEventListener>();
      }
   } //class CPrivacyUI

   public class CNotice
   {
      public int m_NoticeID;
      public string m_NoticeMessage;
      public string m_ImageURL1;
      public string m_ImageURL2;

      /// <summary>
      /// Static, so there is one list of notice IDs shared by all notices, not per-instance state.
      /// </summary>
      public static List<int> s_ReadNotices = new List<int>();
   } //class CNotice

   public partial class CFriendListUI : CLHSNGUIListView
   {
      public const int c_NumShowingFriends = 25;

      protected CGNCharUI m_Owner;
      protected CLHS3DObjectTemplate m_OneUITemplate;
   } //class CFriendListUI

   private abstract partial class CItemListUIBase : CLHSNGUIListView
   {
      public partial class CItemOneUI : CLHSNGUIListContentBase
      {
         /// <summary>
         /// Background sprites swapped by UpdateUIColor to mark the selected row.
         /// </summary>
         static private string s_BGDefaultSpriteName = "Locker_ItemOne_01";
         static private string s_BGSelectedSpriteName = "Locker_ItemOne_02";

         /// <summary>
         /// Position of this row in the owning list, fixed at construction, compared with the
         /// list's m_SelectedIndex and sent with clicks.
         /// </summary>
         public int m_IndexInList
         {
            get;
            private set;
         }

         /// <summary>
         /// Builds one list row: creates a 3D object through the manager reached by walking row
         /// owner, list owner and its owner, finds groups and widgets by child name, applies the
         /// current GUI font and language atlas, and hooks clicks.
         /// </summary>
         public CItemOneUI(CItemListUIBase owner, int index, CLHS3DObjectTemplate templ)
         {
            m_Owner = owner;
            m_IndexInList = index;
            m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
            m_Panel.SetTemplate(templ);
            GameObject item = m_Panel.m_Resource.m_GameObject;

            {
               // The three groups are searched at any depth and left null when the template lacks
               // them; UpdateUIColor checks each for null before toggling it.
               Transform tr = CLHSUtilFuncs.FindTransformRecursively(item.transform, "BuyGroup");
               m_BuyGroup = tr != null ? tr.gameObject : null;
            }
            {
               Transform tr = CLHSUtilFuncs.FindTransformRecursively(item.transform, "OwnedGroup");
               m_OwnedGroup = tr != null ? tr.gameObject : null;
            }
            {
               Transform tr = CLHSUtilFuncs.FindTransformRecursively(item.transform, "EquipedGroup");
               m_EquippedGroup = tr != null ? tr.gameObject : null;
            }
            m_ItemIcon = CLHSUIComponent<UISprite>.CreateUIComponent(item, "ItemIcon");
            m_GoldIcon = CLHSUIComponent<UISprite>.CreateUIComponent(item, "GoldIcon", true);
            m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "ItemNameLabel");
            m_SpecLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "ItemSpecLabel");
            m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "ItemValueLabel", true);
            m_DurationLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "ItemDurationLabel", true);
            m_DetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "ItemDetailLabel");
            m_BuyButton = CLHSUIComponent<UIButton>.CreateUIComponent(item, "BuyButton", true);
            m_BuyLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "BuyLabel", true);
            m_OwnedLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "OwnedLabel", true);
            m_EquippedLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "EquipedLabel", true);
            m_OutlineSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "ItemOneOutline");
            m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "ItemOneBG");

            // Text setup uses the list view's own camera, not the character UI camera used by the
            // other panels.
            CLHSNGUIFuncs.AddOrChangeALLGUIText(item, m_Owner.m_ListViewCamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
            CGNCommon.ChangeLangAtlas(item);

            // The root and the icon and text widgets all route clicks to OnClick, so tapping
            // anywhere on them selects the row; the detail label and buy widgets are not hooked
            // here.
            AddEventListenerComponent(item);
            AddEventListenerComponent(m_ItemIcon);
            AddEventListenerComponent(m_GoldIcon);
            AddEventListenerComponent(m_NameLabel);
            AddEventListenerComponent(m_SpecLabel);
            AddEventListenerComponent(m_ValueLabel);
            AddEventListenerComponent(m_DurationLabel);
         } //CItemOneUI(owner, index, templ)

         /// <summary>
         /// Reuses an existing UIEventListener or adds one, then assigns rather than adds the
         /// handler, so calling this twice on one object still leaves a single OnClick.
         /// </summary>
         private void AddEventListenerComponent(GameObject gobj)
         {
            UIEventListener ev = gobj.GetComponent<UIEventListener>();
            if (ev == null)
            {
               ev = gobj.AddComponent<UIEventListener>();
            }
            ev.onClick = OnClick;
         } //AddEventListenerComponent()

         /// <summary>
         /// Overload for wrapped widgets that skips a null wrapper instead of throwing.
         /// </summary>
         private void AddEventListenerComponent<T>(CLHSUIComponent<T> comp) where T : Component
         {
            if (comp == null)
            {
               return;
            }
            AddEventListenerComponent(comp.m_GameObject);
         } //AddEventListenerComponent()

         /// <summary>
         /// Runs base cleanup first, clears the buy button's click list, drops widget and item
         /// references, and resets the 3D object; m_Panel and m_Item end null, so
         /// GetContentGameObject and UpdateUIColor cannot run on this row afterwards.
         /// </summary>
         public override void Dispose()
         {
            base.Dispose();

            if (m_BuyButton != null)
            {
               m_BuyButton.m_Component.onClick.Clear();
            }
            m_ItemIcon = m_GoldIcon = null;
            m_NameLabel = m_SpecLabel = m_ValueLabel = m_DurationLabel = m_DetailLabel = m_BuyLabel = m_OwnedLabel = null;
            m_BuyButton = null;
            m_BuyGroup = m_OwnedGroup = null;
            m_EquippedLabel = null;
            m_EquippedGroup = null;
            m_Item = null;

            m_Panel.Reset();
            m_Panel = null;
         } //Dispose()

         /// <summary>
         /// Refreshes the selection background, name colors and which status groups show, from the
         /// owner's ownership and equip checks on m_Item, which must be set.
         /// </summary>
         public void UpdateUIColor()
         {
            // A negative m_SelectedIndex means nothing is selected, so no row gets the selected
            // background.
            if (m_Owner.m_SelectedIndex >= 0 && m_Owner.m_SelectedIndex == m_IndexInList)
               m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
            else
               m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;

            // Items the character can equip get a white name and green spec; others show both in
            // red.
            if (m_Owner.m_Owner.IsEquipable(m_Item.m_ID))
            {
               m_NameLabel.m_Component.color = Color.white;
               m_SpecLabel.m_Component.color = Color.green;
            }
            else
            {
               m_NameLabel.m_Component.color = Color.red;
               m_SpecLabel.m_Component.color = Color.red;
            }

            // Buy group only for items not yet owned that can be equipped.
            if (m_BuyGroup != null)
               m_BuyGroup.SetActive(!m_Owner.m_Owner.IsOwned(m_Item) && m_Owner.m_Owner.IsEquipable(m_Item.m_ID));

            // With a buy group the owned group shows for any owned item; without one it hides once
            // the item is equipped, e.g. an owned and equipped item with no buy group shows only
            // the equipped group.
            if (m_OwnedGroup != null)
            {
               if (m_BuyGroup != null)
                  m_OwnedGroup.SetActive(m_Owner.m_Owner.IsOwned(m_Item));
               else
                  m_OwnedGroup.SetActive(m_Owner.m_Owner.IsOwned(m_Item) && !m_Owner.m_Owner.IsEquiped(m_Item));
            }

            if (m_EquippedGroup != null)
               m_EquippedGroup.SetActive(m_Owner.m_Owner.IsEquiped(m_Item));
         } //UpdateUIColor()

         private void OnClick(GameObject go)
         {
            // Clicks are ignored while any modal window is open.
            if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
               return;

            m_Owner.UIClicked(m_IndexInList, true);
         } //OnClick()

         public override GameObject GetContentGameObject()
         {
            return m_Panel.m_Resource.m_GameObject;
         } //GetContentGameObject()

      } //class CItemListUIBase.CItemOneUI
   } //class itemListBase

   /// <summary>
   /// Shop list: rows come from a caller's list of shop items, and every item reports the same
   /// remaining-days value.
   /// </summary>
   private class CShopItemListUI : CItemListUIBase
   {
      /// <summary>
      /// Set only while Setup runs inside SetupWithList; null at all other times.
      /// </summary>
      private List<CGNShopItem> m_Items;

      public CShopItemListUI(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param) : base(owner, name, oneuiname, uicamera, param)
      {
      }

      /// <summary>
      /// Makes the list visible to GetNumItems and GetItem only while Setup runs, then drops the
      /// reference, so both overrides are usable only from inside Setup.
      /// </summary>
      public void SetupWithList(List<CGNShopItem> items)
      {
         m_Items = items;

         Setup();

         m_Items = null;
      } //SetupWithList()

      /// <summary>
      /// Refreshes rows already built without rebuilding them; each row reads its own m_Item
      /// because m_Items is null at this point.
      /// </summary>
      public void UpdateItemInfo()
      {
         for (int i = 0; i < m_Contents.Count; ++i)
         {
            CItemOneUI cont = (CItemOneUI)(m_Contents[i]);

            SetOneUIValue(cont);

			// Same buy-group rule as UpdateUIColor: shown only when the item is not owned and can
			// be equipped.
			if (cont.m_BuyGroup != null)
				cont.m_BuyGroup.SetActive(!m_Owner.IsOwned(cont.m_Item) && m_Owner.IsEquipable(cont.m_Item.m_ID));

            cont.UpdateUIColor();
         } //for (i)
      } //UpdateItemInfo()

      public override int GetNumItems()
      {
         return m_Items.Count;
      } //GetNumItems()

      protected override CGNShopItem GetItem(int index)
      {
         return m_Items[index];
      } //GetItem()

      /// <summary>
      /// Returns -1 for every index, so the index is not read.
      /// </summary>
      public override int GetRemainedDays(int index)
      {
         //전부 영구적이다.
         return -1;
      } //GetRemainedDays()

   } //class CShopItemListUI

   /// <summary>
   /// Owned-items list: each entry wraps a shop item together with a remaining duration.
   /// </summary>
   private class CMyItemListUI : CItemListUIBase
   {
      private List<CMyItem> m_Items;

      public CMyItemListUI(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param) : base(owner, name, oneuiname, uicamera, param)
      {
      }

      /// <summary>
      /// Same pattern as the shop list: the owned list is reachable only while Setup runs.
      /// </summary>
      public void SetupWithList(List<CMyItem> items)
      {
         m_Items = items;

         Setup();

         m_Items = null;
      } //SetupWithList()

      public override int GetNumItems()
      {
         return m_Items.Count;
      } //GetNumItems()

      /// <summary>
      /// Rows show the wrapped shop item, not the CMyItem entry itself.
      /// </summary>
      protected override CGNShopItem GetItem(int index)
      {
         return m_Items[index].m_Item;
      } //GetItem()

      /// <summary>
      /// Remaining days come straight from the owned entry's m_Duration.
      /// </summary>
      public override int GetRemainedDays(int index)
      {
         CMyItem itm = m_Items[index];
         return itm.m_Duration;
      } //GetRemainedDays()

   } //class CMyItemListUI

   /// <summary>
   /// One day tile built from a template: instantiated, placed, localized, then shown checked or
   /// dimmed by Setup.
   /// </summary>
   private class CSerialLoginOnePanel : IDisposable
   {
      private CGNCharUI m_Owner;

      public GameObject m_PanelGObject;
      public UIPanel m_Panel;
      public CLHSUIComponent<UISprite> m_CheckSprite;
      public CLHSUIComponent<UILabel> m_DayLabel;
      public CLHSUIComponent<UILabel> m_GoldLabel;

      public void Init(CGNCharUI owner, GameObject parent, GameObject templ, int day, float x, float y)
      {
         m_Owner = owner;

         // Instantiate makes a separate copy that this panel holds and destroys in Dispose.
         m_PanelGObject = MonoBehaviour.Instantiate(templ) as GameObject;
         m_Panel = m_PanelGObject.GetComponent<UIPanel>();

         {
            // Only x and y are replaced; the template's local z is kept.
            Vector3 pos = m_PanelGObject.transform.localPosition;
            pos.x = x;
            pos.y = y;
            m_PanelGObject.transform.localPosition = pos;
         }

         CLHSUtilFuncs.AttachToParentWithoutTransformChange(parent, m_PanelGObject);

         CLHSNGUIFuncs.AddOrChangeALLGUIText(m_PanelGObject, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
         CGNCommon.ChangeLangAtlas(m_PanelGObject);
         CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(m_PanelGObject);
         // Render queues of particles under the panel are raised by 1000.
         CLHSNGUIFuncs.AddRenderQueueForAllParticles(m_PanelGObject, 1000);

         m_CheckSprite = CLHSUIComponent<UISprite>.CreateUIComponent(m_PanelGObject, "CheckSprite");
         m_DayLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_PanelGObject, "DayLabel");
         m_GoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_PanelGObject, "GoldLabel");

         // Every character 1 in the looked-up text is replaced by the day number, so for day 7
         // each 1 becomes 7; if the lookup returns null the label gets null text.
         string str = CLHSOutStringManager.s_Singleton.GetOutString("serialdays");
         if (str != null)
         {
            str = str.Replace("1", day.ToString());
         }
         m_DayLabel.m_Component.text = str;
      } //Init()

      public void SetupGoldLabel(int gold)
      {
         m_GoldLabel.m_Component.text = gold.ToString();
      } //SetupGoldLabel()

      public void Dispose()
      {
         m_CheckSprite = null;
         m_DayLabel = m_GoldLabel = null;
         m_Panel = null;
         // Destroys the instantiated copy through a ref parameter after the widget references into
         // it are dropped.
         CLHSUtilFuncs.DestroyGameObject(ref m_PanelGObject);
         m_Owner = null;
      } //Dispose()

      /// <summary>
      /// Checked days are fully opaque with the check mark; other days are drawn at half alpha
      /// without it.
      /// </summary>
      public void Setup(bool check)
      {
         if (check)
         {
            m_Panel.alpha = 1.0f;
            m_CheckSprite.m_GameObject.SetActive(true);
         }
         else
         {
            m_Panel.alpha = 0.5f;
            m_CheckSprite.m_GameObject.SetActive(false);
         }
      } //Setup()

   } //class CSerialLoginOnePanel

   /// <summary>
   /// Panel for one skill type holding two alternative views, a skill view and an unlock view,
   /// which SetupWithSkill switches between.
   /// </summary>
   public class CSkillUI : IDisposable
   {
      private CGNCharUI m_Owner;
      private CLHS3DObject m_OneUI;
      public CGNSkillBase.ESkillType m_SkillType;

      public CLHSUIComponent<UIPanel> m_SkillPanel, m_UnlockPanel;
      public CLHSUIComponent<UIButton> m_Button, m_UnlockButton;
      public CLHSUIComponent<UILabel> m_LevelLabel, m_DetailLabel, m_UnlockDetailLabel, m_UnlockGoldLabel;
      public CLHSUIComponent<UISprite> m_UnlockSkillSprite, m_UnlockGoldSprite;

      public CLHSIndexedString m_BriefString;

      /// <summary>
      /// Fetches the skill definition from the game's save data by type, creates a 3D object from
      /// the template under the given panel at (x, y, -1), names it after the skill title and binds
      /// both views; the detail text is the raw brief string until SetupWithSkill rewrites it.
      /// </summary>
      public CSkillUI(CGNCharUI owner, CGNSkillBase.ESkillType skilltype, CLHS3DObjectTemplate templ, GameObject panel, float x, float y, int level)
      {
         CGNSkillBase skill = CGNGame.s_Singleton.m_Value.m_SaveData.m_SkillSystem.GetSkill(skilltype);

         m_Owner = owner;
         m_SkillType = skilltype;

         if (m_OneUI == null)
         {
            m_OneUI = m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
         }
         m_OneUI.SetTemplate(templ);
         GameObject item = m_OneUI.m_Resource.m_GameObject;
         CLHSUtilFuncs.AttachToParentWithoutTransformChange(panel, item);
         item.transform.localPosition = new Vector3(x, y, -1f);
         item.name = skill.m_Title;

         m_SkillPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(item, "SkillPanel");
         m_Button = CLHSUIComponent<UIButton>.CreateUIComponent(item, "SkillButton");
         m_Button.m_Component.normalSprite = skill.m_SpriteName;
         m_LevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "SkillLevelLabel");
         m_LevelLabel.m_Component.text = level.ToString();
         m_BriefString = skill.m_Brief;
         m_DetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "SkillDetailLabel");
         m_DetailLabel.m_Component.text = CLHSOutStringManager.s_Singleton.GetOutString(m_BriefString);

         m_UnlockPanel = CLHSUIComponent<UIPanel>.CreateUIComponent(item, "UnlockPanel");
         m_UnlockButton = CLHSUIComponent<UIButton>.CreateUIComponent(item, "UnlockButton");
         m_UnlockSkillSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "SkillBG");
         m_UnlockSkillSprite.m_Component.spriteName = skill.m_SpriteName;
         m_UnlockDetailLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "UnlockLabel");
         m_UnlockGoldSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "UnlockGoldIcon");
         m_UnlockGoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "UnlockGoldLabel");

         CLHSNGUIFuncs.AddOrChangeALLGUIText(item, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
      }

      public void Dispose()
      {
         m_SkillPanel = m_UnlockPanel = null;
         m_LevelLabel = m_DetailLabel = m_UnlockDetailLabel = m_UnlockGoldLabel = null;
         m_Button = m_UnlockButton = null;
         m_UnlockSkillSprite = m_UnlockGoldSprite = null;
         if (m_OneUI != null)
         {
            m_OneUI.Reset();
         }
         m_OneUI = null;
      }

      /// <summary>
      /// Uses the owner's current save data to choose the visible view and fill in level, bonus
      /// text or unlock cost.
      /// </summary>
      public void SetupWithSkill(CGNSkillBase skill)
      {
         if (skill.IsEnabled(m_Owner.m_CurrentSaveData))
         {
            m_SkillPanel.m_GameObject.SetActive(true);
            m_UnlockPanel.m_GameObject.SetActive(false);

            int skilllevel = skill.GetSkillLevel(m_Owner.m_CurrentSaveData);
            // Levels below 12 show the number and 12 or above show the master string, e.g. 11
            // gives 11 and 12 gives the master string.
            m_LevelLabel.m_Component.text = skilllevel < 12 ? skilllevel.ToString() : CGNSkillBase.s_MasterLevelString;
            string briefstring = CLHSOutStringManager.s_Singleton.GetOutString(m_BriefString);
            // A null lookup becomes empty so the Replace calls below do not throw.
            if (briefstring == null)
            {
               briefstring = string.Empty;
            }
            briefstring = briefstring.Replace("\r\n", " ");
            // The /+200% fragment is removed first because it contains 0% and would otherwise be
            // rewritten by the next line, which puts in the bonus as bonus*100-100 truncated: a
            // bonus of 1.5 gives 50%.
            briefstring = briefstring.Replace("/+200%", string.Empty);
            briefstring = briefstring.Replace("0%", string.Format("{0}%", (int)(skill.GetMySkillBonus(m_Owner.m_CurrentSaveData) * 100 - 100)));
            m_DetailLabel.m_Component.text = briefstring;
         } //if (skill.IsEnabled(savedata))
         else
         {
            m_SkillPanel.m_GameObject.SetActive(false);
            m_UnlockPanel.m_GameObject.SetActive(true);

            m_UnlockButton.m_Component.isEnabled = true;
            string outstr = CLHSOutStringManager.s_Singleton.GetOutString(skill.m_UnlockMessage);
            // Unlock text shows the maximum bonus as a signed percentage, e.g. a maximum bonus of
            // 3.0 gives +200%.
            outstr = outstr.Replace("200%", string.Format("+{0}%", (int)(skill.GetMaxSkillBonus() * 100 - 100)));
            m_UnlockDetailLabel.m_Component.text = outstr;
            // A positive gold cost shows the money icon and amount; otherwise the cost is shown in
            // emblems.
            if (skill.m_UnlockGold > 0)
            {
               m_UnlockGoldSprite.m_Component.spriteName = "icon_money";
               m_UnlockGoldLabel.m_Component.text = skill.m_UnlockGold.ToString();
            }
            else
            {
               m_UnlockGoldSprite.m_Component.spriteName = "emblem";
               m_UnlockGoldLabel.m_Component.text = skill.m_UnlockEmblem.ToString();
            }
         }
      } //SetupWithSkill()
   } //CSkillUI

   /// <summary>
   /// One rank row of the skill lottery table: shows rank, prize as a result icon or a gold amount,
   /// remaining stock and a percentage, and animates them each frame in Update.
   /// </summary>
   private class CSkillLotteryRankOneUI : IDisposable
   {
      private CGNCharUI m_Owner;
      private CLHS3DObject m_OneUI;
      private UIPanel m_Panel;
      private CLHSUIComponent<UISprite> m_ResultSprite, m_GoldSprite, m_BGSprite, m_UpSprite, m_ExclamSprite;
      private CLHSUIComponent<UILabel> m_RankLabel, m_GoldLabel, m_RatioLabel, m_RemainLabel;
      private GameObject m_BoundaryEffect;

      public int m_Remain, m_Max;

      /// <summary>
      /// r, g and b are 0-255 channel values; the background uses half of each at alpha 0.5, so
      /// 255, 128, 0 gives about 0.5, 0.25, 0. Both highlight icons start hidden until SetRatio.
      /// </summary>
      public CSkillLotteryRankOneUI(CGNCharUI owner, CLHS3DObjectTemplate templ, GameObject panel, string name, int r, int g, int b, int rank, string resultspritename,
                                    int gold, int remain, int max, float y)
      {
         m_Owner = owner;

         if (m_OneUI == null)
         {
            m_OneUI = m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
         }
         m_OneUI.SetTemplate(templ);
         GameObject item = m_OneUI.m_Resource.m_GameObject;
         CLHSUtilFuncs.AttachToParentWithoutTransformChange(panel, item);
         CLHSNGUIFuncs.AddOrChangeALLGUIText(item, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);
         item.transform.localPosition = new Vector3(0, y, -5f);
         item.name = name;

         m_Panel = item.GetComponent<UIPanel>();
         m_ResultSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "Icon_Result");
         m_GoldSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "Icon_Gold");
         m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "LotteryRankOneBG");
         m_BGSprite.m_Component.color = new Color(r / 255.0f / 2.0f, g / 255.0f / 2.0f, b / 255.0f / 2.0f, 0.5f);
         m_UpSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "Icon_UP");
         m_ExclamSprite = CLHSUIComponent<UISprite>.CreateUIComponent(item, "Icon_Exclam");
         m_ExclamSprite.m_GameObject.SetActive(false);
         m_UpSprite.m_GameObject.SetActive(false);

         m_RankLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "RankingLabel");
         m_GoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "GoldValue");
         m_RatioLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "RatioLabel");
         m_RemainLabel = CLHSUIComponent<UILabel>.CreateUIComponent(item, "RemainLabel");
         m_BoundaryEffect = CLHSUtilFuncs.FindTransformRecursively(item.transform, "Effect_Rank").gameObject;

         m_RankLabel.m_Component.text = rank.ToString();
         m_RatioLabel.m_Component.text = string.Empty;

         // A non-empty result sprite name replaces the gold icon and amount; otherwise the gold
         // amount is shown.
         if (!string.IsNullOrEmpty(resultspritename))
         {
            m_ResultSprite.m_GameObject.SetActive(true);
            m_ResultSprite.m_Component.spriteName = resultspritename;
            m_GoldSprite.m_GameObject.SetActive(false);
            m_GoldLabel.m_GameObject.SetActive(false);
         }
         else
         {
            m_ResultSprite.m_GameObject.SetActive(false);
            m_GoldSprite.m_GameObject.SetActive(true);
            m_GoldLabel.m_GameObject.SetActive(true);
            m_GoldLabel.m_Component.text = gold.ToString();
         }

         // SetRemain runs last because it writes the remain label and boundary effect bound above.
         SetRemain(remain, max);
      }

      public void Dispose()
      {
         m_ResultSprite = m_GoldSprite = m_BGSprite = m_UpSprite = m_ExclamSprite = null;
         m_RankLabel = m_GoldLabel = m_RatioLabel = m_RemainLabel = null;
         m_BoundaryEffect = null;

         m_Panel = null;

         if (m_OneUI != null)
         {
            m_OneUI.Reset();
         }
         m_OneUI = null;
      }

      /// <summary>
      /// Meant to be called each frame; every animation is driven by the game clock, not by
      /// counting calls.
      /// </summary>
      public void Update()
      {
         float gametime = CGNGame.s_Singleton.m_Value.m_GameTime;

         {
            Color color = Color.white;

            // The exclamation icon, when visible, pulses at two cycles per second (sine of 4πt);
            // otherwise the up icon pulses once per second. SetRatio never shows both.
            if (m_ExclamSprite.m_GameObject.activeInHierarchy)
            {
               {
                  color.a = (float)Math.Sin(Math.PI * 4 * gametime) * 0.5f + 0.5f;
               }
               m_ExclamSprite.m_Component.color = color;
            }
            else if (m_UpSprite.m_GameObject.activeInHierarchy)
            {
               {
                  color.a = (float)Math.Sin(Math.PI * 2 * gametime) * 0.5f + 0.5f;
               }
               m_UpSprite.m_Component.color = color;
            }
         }

         // With m_Max <= 0 the stock effects below are skipped and the panel alpha is left as it
         // is.
         if (m_Max > 0)
         {
            // Starts at zero so a row with more than half its stock left stays at full alpha.
            float period = 0f;
            // Integer thresholds: with m_Max 10, remain 1-2 blinks every 0.5 s, 3-5 every 1 s,
            // 6-10 stays opaque, and 0 is held at 0.3 by the next check.
            if (m_Remain <= m_Max / 4)
            {
               period = 0.5f;
            }
            else if (m_Remain <= m_Max / 2)
            {
               period = 1;
            }

            if (m_Remain == 0)
            {
               m_Panel.alpha = 0.3f;
            }
            else if (period > 0)
            {
               // Blink alpha swings between 0.15 and 1.0: the sine is mapped to 0..1, scaled by
               // 0.85 and offset by 0.15, so the row never fully vanishes.
               m_Panel.alpha = ((float)Math.Sin(Math.PI * 2 / period * gametime) * 0.5f + 0.5f) * 0.85f + 0.15f;
            }
            else
            {
               m_Panel.alpha = 1;
            }

            Color color = Color.white;
            // Green and blue follow the remaining fraction, so the label fades from white at full
            // stock toward red at zero, e.g. 5 of 10 gives (1, 0.5, 0.5).
            color.g = color.b = (float)m_Remain / (float)m_Max;

            m_RemainLabel.m_Component.color = color;
         }
      }

      /// <summary>
      /// Stores the counts read by Update and writes the label: with max &lt;= 0 it shows -- and
      /// hides the boundary effect, otherwise remain/max such as 3/10.
      /// </summary>
      public void SetRemain(int remain, int max)
      {
         m_Remain = remain;
         m_Max = max;

         if (max <= 0)
         {
            m_RemainLabel.m_Component.text = "--";
            m_BoundaryEffect.SetActive(false);
         }
         else
         {
            m_RemainLabel.m_Component.text = string.Format("{0}/{1}", remain, max);
         }
      }

      /// <summary>
      /// Shows the ratio as a percent and at most one highlight: 300 or more gets the exclamation
      /// icon, 200-299 the up icon, below 200 neither; both are hidden first so a lower ratio
      /// clears an earlier icon.
      /// </summary>
      public void SetRatio(int ratio)
      {
         m_RatioLabel.m_Component.text = string.Format("{0}%", ratio);

         m_ExclamSprite.m_GameObject.SetActive(false);
         m_UpSprite.m_GameObject.SetActive(false);

         if (ratio >= 300)
         {
            m_ExclamSprite.m_GameObject.SetActive(true);
         }
         else if (ratio >= 200)
         {
            m_UpSprite.m_GameObject.SetActive(true);
         }
      }
   } //class CSkillLotteryRankOneUI
} //class CGNCharUI
