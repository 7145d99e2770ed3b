/*
 * Builds and keeps up to date the scrolling lists of the character screen: achievement rows,
 * betting rows, betting-group rows, and the per-item bet panels. Each list view makes one row per
 * data object from a shared template. It fills the row's labels once when the row is added, then
 * recolours every row's background in a separate pass from the selection and reward state. Row
 * clicks are first dropped while a modal window is open, then sent up to the owning list or to
 * CGNCharUI. Button presses go to event components on the owner, which map the pressed button back
 * to its data through the list's lookup methods.
 */
using UnityEngine;
using TALDELOR;

public partial class CGNCharUI : System.IDisposable
{
	private partial class CAchievementListUI : CLHSNGUIListView
	{
		/// <summary>
		/// One achievement row, which owns its panel and its UI wrappers. m_Achievement is assigned
		/// by the creating code after construction, and UpdateUIColor and the list's UpdateAllUIs
		/// read it, so it must be set before either runs.
		/// </summary>
		public class CAchievementOneUI : CLHSNGUIListContentBase
		{
			public CGNAchievementBase m_Achievement = null;

			private CAchievementListUI m_Owner = null;
			/// <summary>
			/// Row position in the owning list. It is compared against the owner's m_SelectedIndex
			/// to decide the selected look, and it is passed to UIClicked.
			/// </summary>
			private int m_IndexInList = 0;

			public CLHS3DObject m_Panel = null;
			public CLHSUIComponent<UISprite> m_Icon = null;
			public CLHSUIComponent<UILabel> m_NameLabel = null;
			public CLHSUIComponent<UILabel> m_TitleLabel = null;
			public CLHSUIComponent<UILabel> m_AwardLabel = null;
			public CLHSUIComponent<UILabel> m_GoldLabel = null;
			public CLHSUIComponent<UILabel> m_ItemsLabel = null;

			public CLHSUIComponent<UIButton> m_AwardButton = null;
			public CLHSUIComponent<UISprite> m_BGSprite = null;
			public CLHSUIComponent<UISprite> m_GoldSprite = null;
			public CLHSUIComponent<UISprite> m_ItemsSprite = null;
			public CLHSUIComponent<UISprite> m_ProgressBGSprite = null;
			public CLHSUIComponent<UILabel> m_ProgressLabel = null;

			public CAchievementOneUI(CAchievementListUI owner, int index, CLHS3DObjectTemplate templ)
			{
				m_Owner = owner;
				m_IndexInList = index;

				// The panel comes from the 3D object manager three owners up, and the template
				// gives it its game object, where every named child below is looked up.
				m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
				m_Panel.SetTemplate(templ);

				GameObject templGameObject = m_Panel.m_Resource.m_GameObject;
				m_Icon = CLHSUIComponent<UISprite>.CreateUIComponent( templGameObject, "AchieveIcon" );
				m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "AchieveNameLabel" );
				m_TitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "AchieveSpecLabel", true );
				// The award button's click goes only to the event component's
				// OnAchievementAwardClick. It is not in the listener list below, so pressing it
				// does not select the row; the handler finds the achievement again through
				// GetAchievementWithObject.
				m_AwardButton = CLHSUIComponent<UIButton>.CreateUIComponent( templGameObject, "RecieveButton", true );
				m_AwardButton.m_Component.onClick.Add(new EventDelegate( m_Owner.m_Owner.m_AchievementEvent.GetComponent<GNCharViewNGUIEvent>(), "OnAchievementAwardClick"));
				m_AwardLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "RecieveLabel" );
				m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent( templGameObject, "AchieveOneBG" );
				m_ProgressBGSprite = CLHSUIComponent<UISprite>.CreateUIComponent( templGameObject, "ProgressBG" );
				m_ProgressLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "ProgressLabel" );

				m_GoldSprite = CLHSUIComponent<UISprite>.CreateUIComponent( templGameObject, "GoldIcon" );
				m_GoldLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "GoldLabel" );
				m_ItemsSprite = CLHSUIComponent<UISprite>.CreateUIComponent( templGameObject, "ItemIcon" );
				m_ItemsLabel = CLHSUIComponent<UILabel>.CreateUIComponent( templGameObject, "ItemLabel" );

				CLHSNGUIFuncs.AddOrChangeALLGUIText( templGameObject, m_Owner.m_ListViewCamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );

                CGNCommon.ChangeLangAtlas(templGameObject);

				// The root and each visible child get the same row click handler, so a click on
				// any of them selects the row.
				AddEventListenerComponent( templGameObject );
				AddEventListenerComponent( m_Icon );
				AddEventListenerComponent( m_NameLabel );
				AddEventListenerComponent( m_TitleLabel );
				AddEventListenerComponent( m_BGSprite );
				AddEventListenerComponent( m_ProgressBGSprite );
				AddEventListenerComponent( m_ProgressLabel );
			}

			/// <summary>
			/// Background sprite names shared by all achievement rows; UpdateUIColor picks one of
			/// the three.
			/// </summary>
			private static string s_BGDefaultSpriteName = "Friend_ListOne_01";
			private static string s_BGSelectedSpriteName = "Friend_ListOne_02";
            private static string s_BGAwardableSpriteName = "Friend_ListOne_03";

			/// <summary>
			/// Reuses an existing UIEventListener on the object or adds one. onClick is assigned
			/// rather than added to, so any earlier handler on that object is replaced.
			/// </summary>
			private void AddEventListenerComponent( GameObject gobj )
			{
				UIEventListener uiel = gobj.GetComponent<UIEventListener>();

				if( null == uiel )
					uiel = gobj.AddComponent<UIEventListener>();

				uiel.onClick = OnClick;
			}

			/// <summary>
			/// Null wrappers are skipped, so a child that came back null causes no exception here.
			/// </summary>
			private void AddEventListenerComponent<T>( CLHSUIComponent<T> comp ) where T : Component
			{
				if( null == comp )
					return;

				AddEventListenerComponent( comp.m_GameObject );
			}

            /// <summary>
            /// The award button's delegates are cleared so the event component no longer holds this
            /// row. The panel is reset before its reference is dropped.
            /// </summary>
            public override void Dispose()
			{
				base.Dispose();

				m_AwardButton.m_Component.onClick.Clear();

				m_Icon = null;
                m_NameLabel = m_TitleLabel = m_AwardLabel = m_GoldLabel = null;
                m_BGSprite = m_GoldSprite = m_ItemsSprite = null;
                m_ItemsLabel = null;

                m_ProgressBGSprite = null;
                m_ProgressLabel = null;

				m_Achievement = null;

				m_Panel.Reset();
				m_Panel = null;
			}

			/// <summary>
			/// Priority is selected, then awardable, then default. For example, a selected row with
			/// remaining awards still shows the selected sprite. A negative m_SelectedIndex means
			/// no selection, so it never matches.
			/// </summary>
			public void UpdateUIColor()
			{
				if( ( 0 <= m_Owner.m_SelectedIndex ) && ( m_Owner.m_SelectedIndex == m_IndexInList ) )
				{
					m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
				}
                else if( m_Achievement.m_CurrentData.m_RemainedAwardCount > 0 )
                {
                    m_BGSprite.m_Component.spriteName = s_BGAwardableSpriteName;
                }
                else
				{
					m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;
				}
			}

			/// <summary>
			/// Clicks are ignored while any modal window is open. Otherwise the click selects this
			/// row through the owner.
			/// </summary>
			private void OnClick(GameObject go)
			{
				if( null != CLHSNGUIModalWindowBase.s_CurrentModalWindow )
					return;

				m_Owner.UIClicked( m_IndexInList );
			}

			public override GameObject GetContentGameObject()
			{
				return m_Panel.m_Resource.m_GameObject;
			}
		}

		/// <summary>
		/// Refreshes every achievement row's visibility, progress text and background. Each row
		/// must already have m_Achievement set.
		/// </summary>
		public void UpdateAllUIs()
		{
            for( int i = 0; i < m_Contents.Count; i++ )
			{
				CAchievementOneUI achui = ( CAchievementOneUI )m_Contents[i];
				CGNAchievementBase ach = achui.m_Achievement;

                bool bShowAward = ach.m_CurrentData.m_RemainedAwardCount > 0;

                // The icon and award button show only while awards remain to be collected.
                achui.m_Icon.m_GameObject.SetActive( bShowAward );
                achui.m_AwardButton.m_GameObject.SetActive( bShowAward );
                // The progress background is shown exactly when the award button was just hidden,
                // and the progress label follows the background. So a row shows either the award
                // button or progress, never both.
                achui.m_ProgressBGSprite.m_GameObject.SetActive( !achui.m_AwardButton.m_GameObject.activeSelf );
                achui.m_ProgressLabel.m_GameObject.SetActive(achui.m_ProgressBGSprite.m_GameObject.activeSelf);

				string progressString = null;

				// When the target can no longer be reached, the label shows the localized reached
				// text in green instead of numbers.
				if( !ach.IsTargetReachable() )
				{
					progressString = "[80FF80]" + TALDELOR.CLHSOutStringManager.s_Singleton.GetOutString( "achievementreached" );
				}
				else
				{
					string colorString;

					int current = ach.GetCurrentProgress();
					int target = ach.m_TargetScore;
					// The colour comes from the ratio of progress to target. For example, 3 of 10
					// gives 0.3, which falls in the 0.25 to 0.5 band and selects grey. 8 of 10
					// gives 0.8 and selects green.
					float rate = (float)current / (float)target;

					if( rate < 0.25f )
					{
						colorString = "FF0000";
					}
					else if( rate < 0.5f )
					{
						colorString = "808080";
					}
					else if( rate < 0.75f )
					{
						colorString = "FFFFFF";
					}
					else
					{
						colorString = "80FF80";
					}
                    // ArabicSupport: color tags are not supported.
                    if (CLHSCommonDatum.s_CurrentLanguage == SystemLanguage.Arabic)
                    {
                        progressString = string.Format("{0}/{1}", current, target);
                    }
                    else
                    {
                        // The numbers are wrapped in NGUI colour tags. Only the current value is
                        // tinted, and white is restored for the slash and the target, as in
                        // "[FF0000]1[FFFFFF]/10".
                        progressString = string.Format("[{0}]{1}[FFFFFF]/{2}", colorString, current, target);
                    }
				}

				achui.m_ProgressLabel.m_Component.text = progressString;

				// The background is set last, after the visibility and text for this row.
				achui.UpdateUIColor();
			}
		}

		/// <summary>
		/// Returns null when no row exists at the index, which is also how GetSelectedAchievement
		/// reports no selection.
		/// </summary>
		public CGNAchievementBase GetAchievement( int index )
		{
			CAchievementOneUI achui = ( CAchievementOneUI )GetContent( index );
			return ( null != achui ) ? achui.m_Achievement : null;
		}

		/// <summary>
		/// Matches by the award button's game object, so the award click handler can recover the
		/// achievement it belongs to. Returns null if no row owns that object.
		/// </summary>
		public CGNAchievementBase GetAchievementWithObject( Object obj )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CAchievementOneUI achui = ( CAchievementOneUI )m_Contents[i];
                if (achui.m_AwardButton.m_GameObject == obj)
					return achui.m_Achievement;
			}

			return null;
		}

		public CGNAchievementBase GetSelectedAchievement()
		{
			return GetAchievement( m_SelectedIndex );
		}

		/// <summary>
		/// Linear search by achievement name. Returns the first row that matches, or null.
		/// </summary>
		public CAchievementOneUI FindAchievementUI(string achname )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CAchievementOneUI achui = ( CAchievementOneUI )m_Contents[i];
				if(achui.m_Achievement.m_Name == achname)
					return achui;
			}

			return null;
		}

		/// <summary>
		/// The previous row is fetched before the base call changes m_SelectedIndex. Both the row
		/// losing and the row gaining selection then repaint; the null checks cover an index that
		/// has no row.
		/// </summary>
		public override void ChangeSelectedIndex(int index)
		{
			CAchievementOneUI prevachui = ( CAchievementOneUI )GetContent( m_SelectedIndex );
			base.ChangeSelectedIndex(index);

			if( null != prevachui )
				prevachui.UpdateUIColor();

			CAchievementOneUI curachui = ( CAchievementOneUI )GetContent( m_SelectedIndex );
			if( null != curachui )
				curachui.UpdateUIColor();
		}

		/// <summary>
		/// Plays the click sound with the saved effect volume and then moves the selection to the
		/// clicked row.
		/// </summary>
		public void UIClicked( int indexinlist )
		{
			CLHSSoundObject sobj = null;
			CLHSSoundObject.PlaySound( ref sobj, m_Owner.m_Owner.m_SoundManager, "sound/game/button/maket_click" ,
				CGNSaveData.s_EffectVolume, false, false, 0f, 0f );

			ChangeSelectedIndex(indexinlist);
		}
	}

    private class CBettingListUI : CLHSNGUIListView
    {
        /// <summary>
        /// One betting row. m_BettingInfo is assigned by AddBetting after the row is added, and
        /// UpdateUIColor dereferences it, so colours are applied only after that.
        /// </summary>
        public class CBettingOneUI : CLHSNGUIListContentBase
        {
            private CBettingListUI m_Owner = null;
            /// <summary>
            /// Row position in the list, compared against the owner's m_SelectedIndex to decide the
            /// selected look.
            /// </summary>
            public int m_IndexInList = 0;

            public CGNBettingInfo m_BettingInfo = null;

            public CLHS3DObject m_Panel = null;
            public CLHSUIComponent<UILabel> m_TitleLabel = null;
            public CLHSUIComponent<UILabel> m_TotalValue = null;
            public CLHSUIComponent<UILabel> m_ResultLabel = null;

            public CLHSUIComponent<UIButton> m_DetailButton = null;
            public CLHSUIComponent<UISprite> m_BGSprite = null;

            public CBettingOneUI(CBettingListUI owner, int index, CLHS3DObjectTemplate templ)
            {
                m_Owner = owner;
                m_IndexInList = index;

                m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
                m_Panel.SetTemplate(templ);

                GameObject templGameObject = m_Panel.m_Resource.m_GameObject;
                m_TitleLabel = CLHSUIComponent<UILabel>.CreateUIComponent(templGameObject, "BettingTitleLabel");
                m_TotalValue = CLHSUIComponent<UILabel>.CreateUIComponent(templGameObject, "TotalValueLabel");
                m_ResultLabel = CLHSUIComponent<UILabel>.CreateUIComponent(templGameObject, "ResultLabel");
                m_DetailButton = CLHSUIComponent<UIButton>.CreateUIComponent(templGameObject, "BettingButton");
                // The detail button calls the betting event component's OnBettingDetailClick.
                // Unlike the achievement award button, it also gets the row listener below.
                m_DetailButton.m_Component.onClick.Add(new EventDelegate(m_Owner.m_Owner.m_BettingEvent.GetComponent<GNCharView_BettingEvent>(), "OnBettingDetailClick"));
                m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent(templGameObject, "BettingOneBG");

                CLHSNGUIFuncs.AddOrChangeALLGUIText(templGameObject, m_Owner.m_ListViewCamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont);

                CGNCommon.ChangeLangAtlas(templGameObject);

                // Every listed part, including the detail button, gets the row OnClick, so a click
                // anywhere on the row takes the same path.
                AddEventListenerComponent(templGameObject);
                AddEventListenerComponent(m_TitleLabel);
                AddEventListenerComponent(m_TotalValue);
                AddEventListenerComponent(m_ResultLabel);
                AddEventListenerComponent(m_DetailButton);
                AddEventListenerComponent(m_BGSprite);
            }

            /// <summary>
            /// Background sprites shared by all betting rows. The fourth marks a betting that is
            /// still open.
            /// </summary>
            private static string s_BGDefaultSpriteName = "Friend_ListOne_01";
            private static string s_BGSelectedSpriteName = "Friend_ListOne_02";
            private static string s_BGRewardableSpriteName = "Friend_ListOne_03";
            private static string s_BGBettableSpriteName = "Friend_ListOne_04";

            private void AddEventListenerComponent(GameObject gobj)
            {
                UIEventListener uiel = gobj.GetComponent<UIEventListener>();

                if (null == uiel)
                    uiel = gobj.AddComponent<UIEventListener>();

                uiel.onClick = OnClick;
            }

            private void AddEventListenerComponent<T>(CLHSUIComponent<T> comp) where T : Component
            {
                if (null == comp)
                    return;

                AddEventListenerComponent(comp.m_GameObject);
            }

            /// <summary>
            /// Clears the detail button's delegates before dropping it, then resets and releases
            /// the panel.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();

                m_DetailButton.m_Component.onClick.Clear();
                m_DetailButton = null;

                m_TitleLabel = m_TotalValue = m_ResultLabel = null;
                m_BGSprite = null;

                m_BettingInfo = null;

                m_Panel.Reset();
                m_Panel = null;
            }

            public void UpdateUIColor()
            {
                // True when at least one item in this betting has a positive amount placed by the
                // player.
                bool mybetting = false;

                for (int i = 0; i < m_BettingInfo.m_BettingItems.Count; i++)
                {
                    if (m_BettingInfo.m_BettingItems[i].m_MyBetting > 0)
                    {
                        mybetting = true;
                        break;
                    }
                }

                // Priority is selected, then unrewarded with a stake of the player's, then open
                // (result index 0), then default. An open betting the player has staked on
                // therefore shows the rewardable sprite, not the bettable one.
                if ((0 <= m_Owner.m_SelectedIndex) && (m_Owner.m_SelectedIndex == m_IndexInList))
                {
                    m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
                }
                else if (!m_BettingInfo.m_Rewarded && mybetting)
                {
                    m_BGSprite.m_Component.spriteName = s_BGRewardableSpriteName;
                }
                else if (m_BettingInfo.m_ResultIndex == 0)
                {
                    m_BGSprite.m_Component.spriteName = s_BGBettableSpriteName;
                }
                else
                {
                    m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;
                }

                // Copies the chosen background onto the detail button's normal sprite, so the
                // button matches the row's state.
                m_DetailButton.m_Component.normalSprite = m_BGSprite.m_Component.spriteName;
            }

            /// <summary>
            /// Blocked while a modal window is open. It plays the click sound and hands the detail
            /// button's object to CGNCharUI, which can map it back to this row through
            /// GetBettingOneUIWithObject. Selection is not changed here.
            /// </summary>
            private void OnClick(GameObject go)
            {
                if (null != CLHSNGUIModalWindowBase.s_CurrentModalWindow)
                    return;

				CLHSSoundObject sobj = null;
				CLHSSoundObject.PlaySound( ref sobj, m_Owner.m_Owner.m_Owner.m_SoundManager, "sound/game/button/maket_click" ,
					CGNSaveData.s_EffectVolume, false, false, 0f, 0f );

                m_Owner.m_Owner.BettingDetailClicked(m_DetailButton.m_GameObject);
            }

            public override GameObject GetContentGameObject()
            {
                return m_Panel.m_Resource.m_GameObject;
            }
        }

        protected CGNCharUI m_Owner;
        /// <summary>
        /// Row template, loaded once in the constructor and shared by every row created in
        /// AddBetting.
        /// </summary>
        protected CLHS3DObjectTemplate m_OneUITemplate;

        public CBettingListUI(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param)
            : base(name, uicamera, param)
        {
            m_Owner = owner;
            m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject(oneuiname);
        }

        /// <summary>
        /// Creates a row, appends it, and fills its text. The new row's index is the content count
        /// before AddContent, so it equals its position in the list.
        /// </summary>
        private void AddBetting(CGNBettingInfo betting)
        {
            CLHSOutStringManager outstrmgr = CLHSOutStringManager.s_Singleton;

            CBettingOneUI bettingui = new CBettingOneUI(this, m_Contents.Count, m_OneUITemplate);
            AddContent(bettingui);
            bettingui.m_BettingInfo = betting;

            string totalvalue;

            // Totals of one million or more are divided by 1000000 and get an M suffix, totals of
            // 1000 or more are divided by 1000 and get a K suffix, and smaller totals print as
            // they are. For example, 999 shows as "999".
            if (betting.m_TotalValue >= 1000000)
            {
                totalvalue = string.Format("{0}M", betting.m_TotalValue / 1000000);
            }
            else if (betting.m_TotalValue >= 1000)
            {
                totalvalue = string.Format("{0}K", betting.m_TotalValue / 1000);
            }
            else
            {
                totalvalue = betting.m_TotalValue.ToString();
            }

           
            string result;

            // A negative result index means cancelled, zero means still open, and a positive index
            // names the winning item, shown in yellow. "--" appears if that item can't be found.
            if (betting.m_ResultIndex < 0)
            {
                result = CLHSOutStringManager.s_Singleton.GetOutString("canceled");
            }
            else if (betting.m_ResultIndex == 0)
            {
                result = CLHSOutStringManager.s_Singleton.GetOutString("inbetting");
            }
            else
            {
                CGNBettingInfo.CBettingItem item = betting.GetBettingItem(betting.m_ResultIndex);

                if (null == item)
                    result = "--";
                else
                {
                    result = string.Format("[FFFF80]{0}", item.m_Name);
                }
            }

            bettingui.m_TitleLabel.m_Component.text = betting.m_Title;
            bettingui.m_TotalValue.m_Component.text = totalvalue;
            bettingui.m_ResultLabel.m_Component.text = result;

            // Runs after the labels are filled, on the whole row's game object.
            CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(bettingui.GetContentGameObject());
        }

        /// <summary>
        /// Rebuilds the list in three passes, so rows are ordered: resolved but not yet rewarded,
        /// then still open, then resolved and rewarded. The three conditions exclude each other and
        /// together cover every case, so each betting in the group gets exactly one row. Cancelled
        /// bettings have a non-zero index and fall into the first or last pass.
        /// </summary>
        public void Setup(CGNBettingGroup group)
        {
            ClearContents();

            for (int i = 0; i < group.m_BettingInfos.Count; i++)
            {
                CGNBettingInfo betting = group.m_BettingInfos[i];

                if (betting.m_ResultIndex != 0 && !betting.m_Rewarded)
                {
                    AddBetting(betting);
                }
            }

            for (int i = 0; i < group.m_BettingInfos.Count; i++)
            {
                CGNBettingInfo betting = group.m_BettingInfos[i];

                if (betting.m_ResultIndex == 0)
                {
                    AddBetting(betting);
                }
            }

            for (int i = 0; i < group.m_BettingInfos.Count; i++)
            {
                CGNBettingInfo betting = group.m_BettingInfos[i];

                if (betting.m_ResultIndex != 0 && betting.m_Rewarded)
                {
                    AddBetting(betting);
                }
            }

            // Text, atlas and AddContentsEnded are applied only after every row exists. Colours
            // come last, because UpdateUIColor needs each row's m_BettingInfo.
            AddOrChangeALLGUITextForListView();

            CGNCommon.ChangeLangAtlas(m_MasterGameObject);

            AddContentsEnded();

            UpdateAllUIs();
        }

        /// <summary>
        /// Repaints every row's background. It relies on each row's m_BettingInfo being set.
        /// </summary>
        public void UpdateAllUIs()
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingOneUI bettingui = (CBettingOneUI)m_Contents[i];
                bettingui.UpdateUIColor();
            }
        }

        public CGNBettingInfo GetBettingInfo( int index )
        {
            CBettingOneUI bettingui = ( CBettingOneUI )GetContent( index );
            return ( null != bettingui ) ? bettingui.m_BettingInfo : null;
        }



        /// <summary>
        /// Compares by reference with the detail button's game object. This is the way back from a
        /// clicked button to its row; it returns null if no row matches.
        /// </summary>
        public CBettingOneUI GetBettingOneUIWithObject(object obj)
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingOneUI bettingui = (CBettingOneUI)m_Contents[i];
                if ((object)bettingui.m_DetailButton.m_GameObject == obj)
                    return bettingui;
            }

            return null;
        }

        public CGNBettingInfo GetSelectedBettingInfo()
        {
            return GetBettingInfo(m_SelectedIndex);
        }

        /// <summary>
        /// Linear search by betting ID. Returns the first matching row, or null.
        /// </summary>
        public CBettingOneUI FindBettingUI(int id)
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingOneUI bettingui = (CBettingOneUI)m_Contents[i];
                if (bettingui.m_BettingInfo.m_ID == id)
                    return bettingui;
            }

            return null;
        }

        /// <summary>
        /// Captures the previous row before the base call changes m_SelectedIndex, so both the old
        /// and the new row repaint. The null checks handle an index that has no row.
        /// </summary>
        public override void ChangeSelectedIndex(int index)
        {
            CBettingOneUI prevbettingui = (CBettingOneUI)GetContent(m_SelectedIndex);
            base.ChangeSelectedIndex(index);

            if (null != prevbettingui)
                prevbettingui.UpdateUIColor();

            CBettingOneUI curbettingui = (CBettingOneUI)GetContent(m_SelectedIndex);
            if (null != curbettingui)
                curbettingui.UpdateUIColor();
        }
    }


	/// <summary>
	/// Panel for one bet item inside a betting's detail view. It is created hidden from a template
	/// game object, and Setup fills and shows it.
	/// </summary>
	private class CBetItemOneUI : System.IDisposable
	{
		private CGNCharUI m_Owner = null;

		public GameObject m_MasterObject = null;

		public CGNBettingInfo.CBettingItem m_BetItem = null;

		public CLHSUIComponent<UILabel> m_NameLabel = null;
		public CLHSUIComponent<UILabel> m_RatioLabel = null;
		public CLHSUIComponent<UILabel> m_ValueLabel = null;
		public CLHSUIComponent<UILabel> m_ValueInputLabel = null;
		public CLHSUIComponent<UILabel> m_RegistButtonLabel = null;
		public CLHSUIComponent<UIButton> m_RegistButton = null;
		public CLHSUIComponent<UIInput> m_ValueInput = null;

		/// <summary>
		/// Clones the template and stacks it by index: the local y is 10 minus 31 per index. Index
		/// 0 sits at 10 and index 2 at -52.
		/// </summary>
		public CBetItemOneUI(CGNCharUI owner, GameObject parent, GameObject templ, int index)
		{
			m_Owner = owner;

			m_MasterObject = (GameObject)Object.Instantiate(templ);

			Vector3 lp = m_MasterObject.transform.localPosition;
			lp.y = 10 - (index * 31);
			m_MasterObject.transform.localPosition = lp;

			{
				m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_MasterObject, "NameLabel" );
				m_RatioLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_MasterObject, "RatioLabel" );
				m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent(m_MasterObject, "ValueLabel");
				m_ValueInputLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_MasterObject, "ValueInputLabel" );
				m_RegistButtonLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_MasterObject, "RegistLabel" );
				m_RegistButton = CLHSUIComponent<UIButton>.CreateUIComponent( m_MasterObject, "RegistButton" );
				m_ValueInput = CLHSUIComponent<UIInput>.CreateUIComponent( m_MasterObject, "ValueInput" );
			}

			// Attached to the parent after the local position is set. The anchors and GUI text are
			// then bound to the owner's UI camera.
			CLHSUtilFuncs.AttachToParentWithoutTransformChange( parent, m_MasterObject ); 
			CLHSNGUIFuncs.SetUICameraToAllAnchors( m_MasterObject, m_Owner.m_UICamera.GetComponent<UICamera>() );

			CLHSNGUIFuncs.AddOrChangeALLGUIText( m_MasterObject, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );
		    CGNCommon.ChangeLangAtlas(m_MasterObject);

			// Starts hidden, so the panel appears only after a Setup call that finds its item.
			m_MasterObject.SetActive( false );
		}

        /// <summary>
        /// The wrappers are dropped and the cloned game object is destroyed through a ref, which
        /// lets the helper also clear m_MasterObject.
        /// </summary>
        public void Dispose()
        { 
            m_NameLabel = m_RatioLabel = m_ValueLabel = m_ValueInputLabel = m_RegistButtonLabel = null;

            m_RegistButton = null;
            m_ValueInput = null;

            m_BetItem = null;

            CLHSUtilFuncs.DestroyGameObject(ref m_MasterObject);
        }

		/// <summary>
		/// Looks up the item by index. If none exists, the panel is hidden and left unfilled, and
		/// m_BetItem is left null.
		/// </summary>
		public void Setup( CGNBettingInfo betinfo, int itemindex )
		{
			m_BetItem = betinfo.GetBettingItem( itemindex );

			if( null == m_BetItem )
			{
				m_MasterObject.SetActive( false );
				return;
			}

			m_NameLabel.m_Component.text = m_BetItem.m_Name;
			// The ratio is cut to two decimals by scaling, truncating to long and dividing back.
			// For example, 1.237 becomes 123, which shows as 1.23. A negative ratio shows "--".
			m_RatioLabel.m_Component.text = ( m_BetItem.m_Ratio >= 0 ) ? string.Format( "{0}", (long)(m_BetItem.m_Ratio * 100) / 100d )
                : "--";
			// The read-only amount label is shown and the input field is hidden, showing the
			// player's current stake on this item.
			m_ValueLabel.m_GameObject.SetActive( true );
			m_ValueLabel.m_Component.text = m_BetItem.m_MyBetting.ToString();
			m_ValueInput.m_GameObject.SetActive( false );

			// The register button is enabled only while the betting reports itself bettable. The
			// button's state then chooses between the localized bet text and "--".
			m_RegistButton.m_Component.isEnabled = betinfo.IsBettable();

			CLHSOutStringManager outstrs = CLHSOutStringManager.s_Singleton; 

			if( m_RegistButton.m_Component.isEnabled )
			{
				m_RegistButtonLabel.m_Component.text = outstrs.GetOutString( "bet" );
			}
			else
			{
				m_RegistButtonLabel.m_Component.text = "--";
			}

			m_MasterObject.SetActive( true );
		}
	}

    private partial class CBettingGroupListUI : CLHSNGUIListView
    {
        public partial class CBettingGroupOneUI : CLHSNGUIListContentBase
        {
            /// <summary>
            /// Owning group list; it supplies the selected index used when this row repaints.
            /// </summary>
            private CBettingGroupListUI m_Owner = null;
            private int m_IndexInList = 0;

            /// <summary>
            /// Group whose title and visible game count this row shows, assigned by AddBettingGroup
            /// after the row is added.
            /// </summary>
            public CGNBettingGroup m_BettingGroup = null;

            public CLHS3DObject m_Panel = null;
            public CLHSUIComponent<UILabel> m_TitleLabel = null;
            public CLHSUIComponent<UILabel> m_GamesLabel = null;

            public CLHSUIComponent<UIButton> m_GroupButton = null;
            public CLHSUIComponent<UISprite> m_BGSprite = null;
        }

        protected CGNCharUI m_Owner;
        protected CLHS3DObjectTemplate m_OneUITemplate;

        public CBettingGroupListUI(CGNCharUI owner, string name, string oneuiname, UICamera uicamera, CParam param)
            : base(name, uicamera, param)
        {
            m_Owner = owner;
            // Loads the shared row template once; every group row is created from it.
            m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject(oneuiname);
        }

        /// <summary>
        /// Appends a row for the group, with its title and the number taken from
        /// m_VisualNumBettingInfos as the game count, then applies the out-string substitution to
        /// the row.
        /// </summary>
        private void AddBettingGroup(CGNBettingGroup betgroup)
        {
            CLHSOutStringManager outstrmgr = CLHSOutStringManager.s_Singleton;

            CBettingGroupOneUI bettingui = new CBettingGroupOneUI(this, m_Contents.Count, m_OneUITemplate);
            AddContent(bettingui);
            bettingui.m_BettingGroup = betgroup;

            bettingui.m_TitleLabel.m_Component.text = betgroup.m_Title;
            bettingui.m_GamesLabel.m_Component.text = betgroup.m_VisualNumBettingInfos.ToString();

            CLHSNGUIFuncs.ChangeAllStringsWithOutStrings(bettingui.GetContentGameObject());
        }

        /// <summary>
        /// Rebuilds one row per group of the betting system singleton, in that collection's order.
        /// It then runs the same finishing steps as the betting list, with colours applied last.
        /// </summary>
        public void Setup()
        {
            CGNBettingSystem bettsys = CGNBettingSystem.s_Singleton.m_Value;

            ClearContents();

            for (int i = 0; i < bettsys.m_BettingGroups.Count; i++)
            {
                AddBettingGroup(bettsys.m_BettingGroups[i]);
            }

            AddOrChangeALLGUITextForListView();

            CGNCommon.ChangeLangAtlas(m_MasterGameObject);

            AddContentsEnded();

            UpdateAllUIs();
        }

        /// <summary>
        /// Calls UpdateUIColor on every group row after the rows are built or the state changes.
        /// </summary>
        public void UpdateAllUIs()
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingGroupOneUI bettingui = (CBettingGroupOneUI)m_Contents[i];
                bettingui.UpdateUIColor();
            }
        }

        /// <summary>
        /// Returns null when there is no row at the index, which is how GetSelectedBettingGroup
        /// reports no selection.
        /// </summary>
        public CGNBettingGroup GetBettingGroup(int index)
        {
            CBettingGroupOneUI grpui = (CBettingGroupOneUI)GetContent(index);
            return (null != grpui) ? grpui.m_BettingGroup : null;
        }

        /// <summary>
        /// Compares by reference with each row's group button object, to find the group behind a
        /// clicked button. Returns null if none matches.
        /// </summary>
        public CGNBettingGroup GetBettingGroupWithObject(object obj)
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingGroupOneUI bettingui = (CBettingGroupOneUI)m_Contents[i];
                if ((object)bettingui.m_GroupButton.m_GameObject == obj)
                    return bettingui.m_BettingGroup;
            }

            return null;
        }

        public CGNBettingGroup GetSelectedBettingGroup()
        {
            return GetBettingGroup(m_SelectedIndex);
        }

        /// <summary>
        /// Linear search by group ID. Returns the first matching row, or null.
        /// </summary>
        public CBettingGroupOneUI FindBettingGroupUI(int id)
        {
            for (int i = 0; i < m_Contents.Count; i++)
            {
                CBettingGroupOneUI bettingui = (CBettingGroupOneUI)m_Contents[i];
                if (bettingui.m_BettingGroup.m_ID == id)
                    return bettingui;
            }

            return null;
        }

        /// <summary>
        /// Fetches the old row before the base call moves m_SelectedIndex, so both the deselected
        /// and the newly selected row repaint.
        /// </summary>
        public override void ChangeSelectedIndex(int index)
        {
            CBettingGroupOneUI prevbettingui = (CBettingGroupOneUI)GetContent(m_SelectedIndex);
            base.ChangeSelectedIndex(index);

            if (null != prevbettingui)
                prevbettingui.UpdateUIColor();

            CBettingGroupOneUI curbettingui = (CBettingGroupOneUI)GetContent(m_SelectedIndex);
            if (null != curbettingui)
                curbettingui.UpdateUIColor();
        }
    }


}
