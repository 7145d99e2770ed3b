/*
 * Shows one page of the world ranking as a scrolling NGUI list, with one row object per ranker
 * built from a shared template. Setup fills a page of at most 100 rows, sets the owner's previous
 * and next buttons, and refreshes row colours and rank-change markers. Rows report clicks back to
 * the list, which plays a sound and moves the selection. The local player, the selected row and
 * friends each get their own background sprite, and lookups find a row by ranker ID, raw social ID
 * or user index.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region WorldRankingListUI
    public class CWorldRankingListUI : CLHSNGUIListView
    {
        /// <summary>
        /// Page size: the number of rows per page and the step between page start indices.
        /// </summary>
        public const int c_NumShowingRankers = 100;

        protected CGNCharUI m_Owner;
        public CGNRankingManager.CRankingList m_RankingList;
        protected CLHS3DObjectTemplate m_OneUITemplate;

        /// <summary>
        /// -1 until the first Setup; afterwards the zero-based page on screen, never negative.
        /// </summary>
        public int m_CurrentPage = -1;

        public CWorldRankingListUI(CGNCharUI owner, string name,
            string oneuiname, UICamera uicamera,
            CLHSNGUIListView.CParam param)
            : base(name, uicamera, param)
        {
            m_Owner = owner;
            // The row template is loaded once here and shared by every row this list creates.
            m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject(oneuiname);
        }

        void AddRanker(CGNRankingPlayer ranker)
        {
            // The row's list index is the content count before it is added, so rows are numbered
            // 0, 1, 2 in insertion order.
            CRankingOneUI oneui = new CRankingOneUI(this, m_Contents.Count, ranker, m_OneUITemplate);
            AddContent(oneui);
        }

        public void Setup(CGNRankingManager.CRankingList rankinglist, int page)
        {
            m_RankingList = rankinglist;

            // Old rows are cleared and the selection reset to -1 before refilling, so no stale
            // index refers to the new page.
            ClearContents();
            ChangeSelectedIndex(-1);

            // A negative page is treated as the first page.
            if (page < 0)
            {
                page = 0;
            }

            // setup
            int startindex = page * c_NumShowingRankers;
            // Example: page 2 starts at index 200 and takes players 200 to 299, or fewer when the
            // list ends earlier; a page past the end adds no rows.
            int num = 0;
            for (int i = startindex;
                i < rankinglist.m_RankingPlayers.Count;
                ++i)
            {
                if (num >= c_NumShowingRankers)
                {
                    break;
                }

                CGNRankingPlayer cur = rankinglist.m_RankingPlayers[i];
                AddRanker(cur);

                num++;
            }

            // These steps run once every row of the page has been added.
            AddOrChangeALLGUITextForListView();
            CGNCommon.ChangeLangAtlas(m_MasterGameObject);
            AddContentsEnded();

            // save page
            m_CurrentPage = page;

            // isenable
            int maxpage = (rankinglist.m_RankingPlayers.Count - 1) / c_NumShowingRankers;
            // maxpage is the last zero-based page: with 250 players it is (250 - 1) / 100 = 2, so
            // Next is disabled on page 2; with an empty list it is -1 / 100 = 0 in integer
            // division, so both buttons are disabled.
            m_Owner.m_RankerPreviousButton.m_Component.isEnabled = (m_CurrentPage > 0);
            m_Owner.m_RankerNextButton.m_Component.isEnabled = (m_CurrentPage < maxpage);

            UpdateAllUIs();

            // Each row's up, down and change markers are set from its ranker's new flag and diff.
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];
                oneui.CheckRankingChange();
            }

            m_VerticalScrollBar.value = 0;
        }

        /// <summary>
        /// Re-picks every row's background sprite from the current selection, the local user index
        /// and the friends list.
        /// </summary>
        public void UpdateAllUIs()
        {
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];
                oneui.UpdateUIColor();
            }
        }

        /// <summary>
        /// Gives null when GetContent yields no row for index.
        /// </summary>
        public CGNRankingPlayer GetRanker(int index)
        {
            CRankingOneUI oneui = (CRankingOneUI)GetContent(index);
            if (oneui == null)
            {
                return null;
            }

            return oneui.m_Ranker;
        }

        public CGNRankingPlayer GetSelectedRanker()
        {
            return GetRanker(m_SelectedIndex);
        }

        public CRankingOneUI GetSelectedUI()
        {
            CRankingOneUI oneui = (CRankingOneUI)GetContent(m_SelectedIndex);
            return oneui;
        }

        /// <summary>
        /// Linear search over the current page only; a ranker on another page is not found and null
        /// is returned.
        /// </summary>
        public CRankingOneUI FindRakingUI(string rankerid)
        {
            // 검색
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];

                if (oneui.m_Ranker.m_ID == rankerid)
                {
                    return oneui;
                }
            }

            return null;
        }

        /// <summary>
        /// Same page-only search, matching the raw social ID instead.
        /// </summary>
        public CRankingOneUI FindRakingUIWithRawID(string rawid)
        {
            // 검색
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];

                if (oneui.m_Ranker.m_RawSocialID == rawid)
                {
                    return oneui;
                }
            }

            return null;
        }

        public CRankingOneUI FindRakingUI(long userindex)
        {
            // User index 0 never matches; null is returned without searching.
            if (userindex == 0)
            {
                return null;
            }

            // 검색
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];

                if (oneui.m_Ranker.m_Index == userindex)
                {
                    return oneui;
                }
            }

            return null;
        }

        /// <summary>
        /// Both the previously selected and the newly selected rows re-pick their background, so
        /// the highlight moves and the old row falls back to its own, friend or default sprite.
        /// </summary>
        public override void ChangeSelectedIndex(int index)
        {
            // get old one
            CRankingOneUI oldselectedone = (CRankingOneUI)GetContent(m_SelectedIndex);

            // change
            base.ChangeSelectedIndex(index);

            // refresh ui
            if (oldselectedone != null)
            {
                oldselectedone.UpdateUIColor();
            }

            CRankingOneUI newselectedone = (CRankingOneUI)GetContent(m_SelectedIndex);

            if (newselectedone != null)
            {
                newselectedone.UpdateUIColor();
            }
        }

        /// <summary>
        /// Called by a row's OnClick with that row's list index.
        /// </summary>
        public void UIClicked(int indexinlist)
        {
            CLHSSoundObject soundobj = null;
            CLHSSoundObject.PlaySound(ref soundobj, m_Owner.m_Owner.m_SoundManager,
                "sound/game/button/maket_click",
                CGNSaveData.s_EffectVolume, false, false, 0, 0);

            ChangeSelectedIndex(indexinlist);
        }

        /// <summary>
        /// Refreshes only the local player's row on this page, found by CLHSCommonDatum.s_UID;
        /// nothing happens when that player is not on the page.
        /// </summary>
        public void UpdateMyPlayer()
        {
            CRankingOneUI oneui = FindRakingUI(CLHSCommonDatum.s_UID);
            if (oneui != null)
            {
                oneui.UpdateFromRankerData();
            }
        }

        /// <summary>
        /// Renumbers rows by their current position before refreshing, so m_IndexInList matches the
        /// content order that selection and clicks use.
        /// </summary>
        public void UpdateRankers()
        {
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                CRankingOneUI oneui = (CRankingOneUI)m_Contents[i];
                oneui.m_IndexInList = i;
                oneui.UpdateFromRankerData();
            }
        }

        /// <summary>
        /// One ranking row: a 3D object made from the list's template, whose labels, portrait,
        /// background and rank-change markers mirror one CGNRankingPlayer.
        /// </summary>
        public class CRankingOneUI : CLHSNGUIListContentBase
        {
            CWorldRankingListUI m_Owner;
            /// <summary>
            /// Position in the list, used for selection and background choice; UpdateRankers can
            /// rewrite it.
            /// </summary>
            public int m_IndexInList;

            public CGNRankingPlayer m_Ranker;

            public CLHS3DObject m_Panel;
            public CLHSUIComponent<UISprite> m_Icon;
            public CLHSUIComponent<UITexture> m_IconTexture;
            public CLHSNGUIPortrait m_Portrait;

            public GameObject m_ScoreGroup;

            public CLHSUIComponent<UILabel> m_NameLabel;
            public CLHSUIComponent<UILabel> m_LevelLabel;
            public CLHSUIComponent<UILabel> m_ScoreLabel;
            public CLHSUIComponent<UILabel> m_RankingLabel;

            public CLHSUIComponent<UISprite> m_BGSprite;

            public CLHSUIComponent<UILabel> m_ChangeLabel;
            public CLHSUIComponent<UISprite> m_DownSprite;
            public CLHSUIComponent<UISprite> m_UpSprite;

            public CRankingOneUI(CWorldRankingListUI owner, int index,
                CGNRankingPlayer ranker, CLHS3DObjectTemplate templ)
            {
                m_Owner = owner;
                m_IndexInList = index;
                m_Ranker = ranker;

                // The row's object comes from the game's 3D object manager, reached three owners
                // up, and Dispose calls Reset on it.
                m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
                m_Panel.SetTemplate(templ);
                GameObject gobj = m_Panel.m_Resource.m_GameObject;

                m_Icon = CLHSUIComponent<UISprite>.CreateUIComponent(gobj, "PlayerIcon");
                m_IconTexture = CLHSUIComponent<UITexture>.CreateUIComponent(gobj, "PlayerIconTexture");

                CGNTeam.SetupPortraitSprite(m_Icon.m_Component, ranker.m_PortraitCode, ranker.m_PortraitURL);
                m_Portrait = new CLHSNGUIPortrait(CGNGame.s_Singleton.m_Value, m_Icon.m_Component,
                    m_IconTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait);

                m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, "PlayerNameLabel");
                m_LevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, "LevelLabel");
                m_ScoreLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, "PlayerScoreLabel");
                m_RankingLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, "RankingLabel");

                m_ScoreGroup = CLHSUtilFuncs.FindTransformRecursively(gobj.transform, "PlayerScoreGroup").gameObject;

                m_NameLabel.m_Component.text = m_Ranker.m_Nickname;

                // Font and camera, then language atlas and out-strings, are applied to the whole
                // row.
                CLHSNGUIFuncs.AddOrChangeALLGUIText(gobj,
                    m_Owner.m_ListViewCamera.GetComponent<UICamera>(),
                    CLHSNGUIFuncs.s_CurrentGUIFont);
                CGNCommon.ChangeLangAtlas(gobj);
                CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(gobj);

                CLHSNGUIFuncs.AddRenderQueueForAllParticles(gobj, 1000);

                // Runs after the shared font pass, so the ranker's own nickname font is the one
                // left on the label.
                CLHSNGUIFuncs.SetupLabelFont(m_NameLabel.m_Component, m_Ranker.m_NickFont);

                m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent(gobj, "PlayerOneBG");

                m_ChangeLabel = CLHSUIComponent<UILabel>.CreateUIComponent(gobj, "ChangeLabel");
                m_UpSprite = CLHSUIComponent<UISprite>.CreateUIComponent(gobj, "Upward");
                m_DownSprite = CLHSUIComponent<UISprite>.CreateUIComponent(gobj, "Downward");

                // Rank-change markers start hidden; CheckRankingChange decides which of them to
                // show.
                m_ChangeLabel.m_GameObject.SetActive(false);
                m_UpSprite.m_GameObject.SetActive(false);
                m_DownSprite.m_GameObject.SetActive(false);

                // The row object and five of its widgets share one click handler, so a click on
                // any of them selects the row.
                AddEventListenerComponent(gobj);
                AddEventListenerComponent(m_Icon);
                AddEventListenerComponent(m_IconTexture);
                AddEventListenerComponent(m_NameLabel);
                AddEventListenerComponent(m_ScoreLabel);
                AddEventListenerComponent(m_BGSprite);

                UpdateFromRankerData();
            }

            /// <summary>
            /// Background sprites for a default, selected, own and friend row, chosen in
            /// UpdateUIColor.
            /// </summary>
            static string s_BGDefaultSpriteName = "Rank_ListOne_01";
            static string s_BGSelectedSpriteName = "Rank_ListOne_02";
            static string s_BGMySpriteName = "Rank_ListOne_03";
            static string s_FriendSpriteName = "Rank_ListOne_04";

            /// <summary>
            /// An existing listener is reused, so calling this twice on one object replaces onClick
            /// instead of adding a second listener.
            /// </summary>
            void AddEventListenerComponent(GameObject gobj)
            {
                UIEventListener el = gobj.GetComponent<UIEventListener>();
                if (el == null)
                {
                    el = gobj.AddComponent<UIEventListener>();
                }
                el.onClick = OnClick;
            }

            void AddEventListenerComponent<T>(CLHSUIComponent<T> comp) where T : UnityEngine.Component
            {
                if (comp == null)
                {
                    return;
                }

                AddEventListenerComponent(comp.m_GameObject);
            }

            /// <summary>
            /// Drops widget and ranker references after the base dispose, then resets and releases
            /// the row's 3D object.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();

                m_Icon = null;
                m_IconTexture = null;
                m_ScoreGroup = null;
                m_NameLabel = m_LevelLabel = m_ScoreLabel = null;
                m_RankingLabel = null;
                m_BGSprite = null;
                m_ChangeLabel = null;
                m_UpSprite = m_DownSprite = null;
                m_Ranker = null;

                m_Panel.Reset();
                m_Panel = null;
            }

            /// <summary>
            /// Priority order: the local player's row shows the own sprite even when selected; then
            /// the selected row, then rankers found in the friends ranking list, then the default.
            /// </summary>
            public void UpdateUIColor()
            {
                if (m_Ranker.m_Index == CLHSNetworkPlayerManagerBase.s_MyUserIndex)
                {
                    m_BGSprite.m_Component.spriteName = s_BGMySpriteName;
                }
                else if (m_Owner.m_SelectedIndex >= 0 && m_Owner.m_SelectedIndex == m_IndexInList)
                {
                    m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
                }
                else if (CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.GetPlayer(m_Ranker.m_Index) != null)
                {
                    m_BGSprite.m_Component.spriteName = s_FriendSpriteName;
                }
                else
                {
                    m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;
                }
            }

            public void UpdateFromRankerData()
            {
                CGNTeam.SetupPortraitSprite(
                    m_Icon.m_Component, m_Ranker.m_PortraitCode, m_Ranker.m_PortraitURL);
                m_Portrait.SetURL(m_Ranker.m_PortraitURL);

                // Portrait code 0 shows the texture loaded from the URL; any other code shows the
                // sprite.
                if (m_Ranker.m_PortraitCode == 0)
                {
                    m_Portrait.ShowTexture();
                }
                else
                {
                    m_Portrait.ShowSprite();
                }

                m_NameLabel.m_Component.text = m_Ranker.m_Nickname;
                m_LevelLabel.m_Component.text = m_Ranker.m_Level.ToString();
                m_ScoreLabel.m_Component.text = m_Ranker.m_Point7.ToString();
                m_RankingLabel.m_Component.text = m_Ranker.m_CurrentRanking.ToString();
            }

            /// <summary>
            /// Markers are set only here, from the current rank, the new flag and the diff, not in
            /// UpdateFromRankerData.
            /// </summary>
            public void CheckRankingChange()
            {
                CGNRankingPlayer.CheckRankingChangeAndUpdateUI(
                    m_Ranker.m_CurrentRanking,
                    m_ChangeLabel,
                    m_UpSprite,
                    m_DownSprite,
                    m_Ranker.m_New,
                    m_Ranker.m_Diff);
            }

            /// <summary>
            /// Clicks are ignored while a modal window is open.
            /// </summary>
            void OnClick(GameObject go)
            {
                if (CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
                {
                    return;
                }

                m_Owner.UIClicked(m_IndexInList);
            }

            public override GameObject GetContentGameObject()
            {
                return m_Panel.m_Resource.m_GameObject;
            }
        }
    }
    #endregion
}
