/*
 * Builds the paged friend-ranking list of the character screen, its row widgets, the picture grids
 * for multi-invite and overtaking friends, and the selectable special-option cells. Setup(page)
 * rebuilds the rows from the friends ranking list, sets the page buttons, asks the social layer
 * for picture URLs of the shown friends, then colours each row and shows its rank change. A click
 * on any part of a row goes through OnClick and UIClicked to ChangeSelectedIndex, which recolours
 * the old and new rows and enables the owner's gift and play buttons for the selected friend.
 * CheckAllRankingChange fills the owner's m_ReversingFriends list, which the reversing-friend
 * cells display.
 */
using UnityEngine;

using TALDELOR;


public partial class CGNCharUI : System.IDisposable
{

	public partial class CFriendListUI : CLHSNGUIListView
	{
		/// <summary>
		/// Stays -1 until the first Setup; afterwards it holds the page last passed to Setup,
		/// clamped to at least 0.
		/// </summary>
		public int m_CurrentPage = -1;

		public CFriendListUI( CGNCharUI owner,
			string name, string oneuiname, UICamera uicamera, CLHSNGUIListView.CParam param )
			: base( name, uicamera, param )
		{
			m_Owner = owner;
			// The row template is loaded once here and shared by every row that AddFriend creates.
			m_OneUITemplate = CLHS3DObjectTemplate.GetOrLoadObject( oneuiname );
		}

		private void AddFriend( CGNRankingPlayer friend )
		{
			// The current content count becomes the row's list index, so rows are numbered 0, 1, 2
			// in the order they are added.
			var one = new CFriendOneUI( this, m_Contents.Count, friend, m_OneUITemplate );
			AddContent( one );
		}

		public void Setup( int page )
		{
			var rankingmanager = CGNRankingManager.s_Singleton.m_Value;
			
			// The rows are cleared before the selection is reset, so ChangeSelectedIndex finds no
			// old row to recolour and turns the gift and play buttons off.
			ClearContents();
			ChangeSelectedIndex( -1 );

			if( page < 0 ) page = 0;

			int numcount = 0;
			// With, for example, 5 rows per page and 12 players, page 2 starts at 10 and shows
			// players 10 and 11. A page past the end adds no rows and still becomes m_CurrentPage.
			int start = page * c_NumShowingFriends;
			for( int i = start; i < rankingmanager.m_FriendsRankingList.m_RankingPlayers.Count; i++ )
			{
				if( numcount >= c_NumShowingFriends ) break;
				
				var friend = rankingmanager.m_FriendsRankingList.m_RankingPlayers[ i ];
				AddFriend( friend );
				numcount++;
			}

			AddOrChangeALLGUITextForListView();
			CGNCommon.ChangeLangAtlas( m_MasterGameObject );

			AddContentsEnded();
			m_CurrentPage = page;

			// Integer division gives the last page index: 12 players and 5 per page give 11 / 5 =
			// 2. With no players, -1 / 5 truncates to 0, so the next button is off on page 0.
			int lastPage = ( rankingmanager.m_FriendsRankingList.m_RankingPlayers.Count - 1 ) / c_NumShowingFriends;
			m_Owner.m_FriendPreviousButton.m_Component.isEnabled = ( m_CurrentPage > 0 );
			m_Owner.m_FriendNextButton.m_Component.isEnabled = ( m_CurrentPage < lastPage );

			m_Owner.m_FriendPreviousEffect.SetActive( m_Owner.m_FriendPreviousButton.m_Component.isEnabled );
			m_Owner.m_FriendNextEffect.SetActive( m_Owner.m_FriendNextButton.m_Component.isEnabled );


			// Every slot is cleared first, so slots past the number of rows on this page keep no
			// friend from the previous page. The array must have at least as many slots as there
			// are rows on the page.
			for( int i = 0; i < m_Owner.m_aRequestURLFriends.Length; i++ )
				m_Owner.m_aRequestURLFriends[ i ] = null;
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				m_Owner.m_aRequestURLFriends[ i ] = m_Owner.m_Facebook.GetFriend( one.m_Friend.m_RawSocialID );
			}
			m_Owner.m_Facebook.RetrieveFriendsPicURLs( m_Owner.m_aRequestURLFriends );

			// Row colours are set only after the picture request is sent, and rank-change markers
			// are shown last, for the rows of this page only.
			UpdateAllUIs();

			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				one.CheckRankingChange();
			}
		}

		public void UpdateAllUIs()
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				one.UpdateUIColor();
			}
		}

		public CGNRankingPlayer GetFriend( int index )
		{
			// GetContent returns null for an index with no row, such as -1 when nothing is
			// selected, so this yields null in that case.
			CFriendOneUI one = (CFriendOneUI)GetContent( index );
			return( ( one != null )? one.m_Friend: null );
		}

		public CGNRankingPlayer GetSelectedFriend()
		{
			return GetFriend( m_SelectedIndex );
		}
		public CFriendOneUI GetSelectedUI()
		{
			return (CFriendOneUI)GetContent( m_SelectedIndex );
		}

		/// <summary>
		/// Matches on the friend's string ID and returns the first matching row, or null.
		/// </summary>
		public CFriendOneUI FindFriendUI( string friendid )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				if( one.m_Friend.m_ID == friendid ) return one;
			}
			
			return null;
		}

		/// <summary>
		/// Matches on the raw social ID, the same ID Setup uses to look up each friend's social
		/// entry.
		/// </summary>
		public CFriendOneUI FindFriendUIWithRawID( string rawid )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				if( one.m_Friend.m_RawSocialID == rawid ) return one;
			}

			return null;
		}

		public CFriendOneUI FindFriendUI( long userindex )
		{
			// UpdateFromFriendData treats a user index of 0 as having no game data, so several
			// rows could carry 0; such a search returns null instead of the first of them.
			if( userindex == 0 ) return null;

			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				if( one.m_Friend.m_Index == userindex ) return one;
			}

			return null;
		}

		public override void ChangeSelectedIndex( int index )
		{
			// The old row is read before the base call changes m_SelectedIndex; without it the
			// previously selected row would keep its selected colour.
			CFriendOneUI saveoldone = (CFriendOneUI)GetContent( m_SelectedIndex );

			base.ChangeSelectedIndex( index );

			if( saveoldone != null )
			{
				saveoldone.UpdateUIColor();
			}

			CFriendOneUI one = (CFriendOneUI)GetContent( m_SelectedIndex );
			if( one != null )
			{
				one.UpdateUIColor();

				m_Owner.m_GiftButton.m_Component.isEnabled = m_Owner.IsGiftable( one.m_Friend );
				// Only the selected row's invite button is re-evaluated here. When nothing is
				// selected, the row invite buttons are left as they are.
				one.m_InviteButton.m_Component.isEnabled = m_Owner.IsInvitable( one.m_Friend );
				m_Owner.m_FriendPlayButton.m_Component.isEnabled = m_Owner.IsPlayableFriend( one.m_Friend );
			}
			else
			{
				m_Owner.m_GiftButton.m_Component.isEnabled = false;
				m_Owner.m_FriendPlayButton.m_Component.isEnabled = false;
			}
			// The gift effect follows whatever state the gift button ended up in, in both
			// branches.
			m_Owner.m_GiftEffect.SetActive( m_Owner.m_GiftButton.m_Component.isEnabled );
		}

		public void UIClicked( int indexinlist )
		{
			CLHSSoundObject sound = null;
			CLHSSoundObject.PlaySound( ref sound, m_Owner.m_Owner.m_SoundManager,
				"sound/game/button/maket_click", CGNSaveData.s_EffectVolume, false, false, 0f, 0f );

			ChangeSelectedIndex( indexinlist );
		}

		public void UpdateMyPlayer()
		{
			// Finds the local player's row by matching s_UID against the friend's string ID;
			// nothing happens if the player is not on the current page.
			CFriendOneUI one = FindFriendUI( CLHSCommonDatum.s_UID );
			if( one != null )
			{
				one.UpdateFromFriendData();
			}
		}

		public void UpdateFriends()
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];

				// List indices are rewritten to match each row's position, since UpdateUIColor and
				// OnClick rely on m_IndexInList.
				one.m_IndexInList = i;
				one.UpdateFromFriendData();
			}
		}

		public void CheckAllRankingChange()
		{
			var rankingmanager = CGNRankingManager.s_Singleton.m_Value;

			// The rank changes are computed before the comparison below, which reads
			// m_OldRankingBackup and m_CurrentRanking.
			rankingmanager.m_FriendsRankingList.CheckRankChanges();

			m_Owner.m_ReversingFriends.Clear();
			var me = rankingmanager.GetMyPlayerFromFriendList();

			if( me == null ) return;
			// A negative old ranking means there is no earlier ranking of the player to compare
			// with, so no friend is reported.
			if( me.m_OldRankingBackup < 0 ) return;

			for( int i = 0; i < rankingmanager.m_FriendsRankingList.m_RankingPlayers.Count; i++ )
			{
				CGNRankingPlayer one = rankingmanager.m_FriendsRankingList.m_RankingPlayers[ i ];

				if( one.m_CurrentRanking < 0 ) continue;
				// Friends whose old ranking number was already smaller than the player's are
				// skipped; a friend with no old ranking is not skipped by this test.
				if( one.m_OldRankingBackup >= 0 && me.m_OldRankingBackup > one.m_OldRankingBackup ) continue;

				// A friend is added when their current ranking number is smaller than the
				// player's. Example: the player went from 3 to 4 and a friend from 5 to 3, so 4 >
				// 3 adds the friend. A friend that went from 1 to 2 was skipped above because 3 >
				// 1. The player's own entry never passes, since its ranking equals itself.
				if( me.m_CurrentRanking > one.m_CurrentRanking )
				{
					m_Owner.m_ReversingFriends.Add( one );
				}
			}

			// The list is always filled, but it is shown only while the friend panel is active in
			// the hierarchy.
			if( m_Owner.m_FriendPanel.activeInHierarchy )
			{
				m_Owner.CheckAndShowReversingFriends();
			}
		}

		public CFriendOneUI GetContainsOneUI( GameObject gobj )
		{
			for( int i = 0; i < m_Contents.Count; i++ )
			{
				CFriendOneUI one = (CFriendOneUI)m_Contents[ i ];
				// Maps an invite button GameObject back to its row by reference comparison,
				// returning the first match or null.
				if( one.m_InviteButton.m_GameObject == gobj ) return one;
			}

			return null;
		}

		#region OneUI

		/// <summary>
		/// One row of the friend list, built from the shared template: it holds the friend's data,
		/// the row's widgets, its position in the list, and the click wiring that reports back to
		/// the list.
		/// </summary>
		public class CFriendOneUI : CLHSNGUIListContentBase
		{
			CFriendListUI m_Owner;
			public int m_IndexInList;
			public CGNRankingPlayer m_Friend;
			public CLHS3DObject m_Panel;
			public CLHSUIComponent<UISprite> m_Icon;
			public CLHSUIComponent<UITexture> m_IconTexture;
			public CLHSNGUIPortrait m_Portrait;

			public GameObject m_ScoreGroup;
			public GameObject m_InviteEffect;

			public CLHSUIComponent<UILabel> m_NameLabel;
			public CLHSUIComponent<UILabel> m_LevelLabel;
			public CLHSUIComponent<UILabel> m_ScoreLabel;
			public CLHSUIComponent<UILabel> m_RankingLabel;

			public CLHSUIComponent<UISprite> m_BGSprite;
			public CLHSUIComponent<UIButton> m_InviteButton;
			public CLHSUIComponent<UILabel> m_ChangeLabel;
			public CLHSUIComponent<UISprite> m_DownSprite;
			public CLHSUIComponent<UISprite> m_UpSprite;

			private static string s_BGDefaultSpriteName = "Friend_ListOne_01";
			private static string s_BGSelectedSpriteName = "Friend_ListOne_02";
			private static string s_BGMySpriteName = "Friend_ListOne_03";
			private static string s_GiftInvitableSpriteName = "Friend_ListOne_04";

			public CFriendOneUI( CFriendListUI owner, int index, CGNRankingPlayer friend, CLHS3DObjectTemplate templ )
			{
				m_Owner = owner;
				m_IndexInList = index;
				m_Friend = friend;
				
				m_Panel = m_Owner.m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
				m_Panel.SetTemplate( templ );

				GameObject gobj = m_Panel.m_Resource.m_GameObject;
				m_Icon = CLHSUIComponent<UISprite>.CreateUIComponent( gobj, "FriendIcon" );
				m_IconTexture = CLHSUIComponent<UITexture>.CreateUIComponent( gobj, "FriendIconTexture" );

				// The portrait sprite is set up before the portrait object is created, and
				// UpdateFromFriendData at the end of the constructor sets it up again.
				CGNTeam.SetupPortraitSprite( m_Icon.m_Component, friend.m_PortraitCode, friend.m_PortraitURL );

				m_Portrait = new CLHSNGUIPortrait( CGNGame.s_Singleton.m_Value, m_Icon.m_Component, m_IconTexture.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait );

				m_NameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, "FriendNameLabel" );
				m_LevelLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, "LevelLabel" );
				m_ScoreLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, "FriendScoreLabel" );
				m_RankingLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, "RankingLabel" );

				m_ScoreGroup = TALDELOR.CLHSUtilFuncs.FindTransformRecursively( gobj.transform, "FriendScoreGroup" ).gameObject;

				m_InviteButton = CLHSUIComponent<UIButton>.CreateUIComponent( gobj, "InviteButton" );
				m_InviteEffect = TALDELOR.CLHSUtilFuncs.FindTransformRecursively( gobj.transform, "Effect_invitefreegold" ).gameObject;

				m_NameLabel.m_Component.text = m_Friend.m_Nickname;
				// Every row's invite button is bound to the same handler on the owner's friend
				// event object; GetContainsOneUI can map a button back to its row.
				m_InviteButton.m_Component.onClick.Add( new EventDelegate( m_Owner.m_Owner.m_FriendEventObject.GetComponent<GNCharViewNGUIEvent>(), "OnInviteClick" ) );

				CLHSNGUIFuncs.AddOrChangeALLGUIText( gobj, m_Owner.m_ListViewCamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );
				CGNCommon.ChangeLangAtlas( gobj );
				CLHSNGUIFuncs.ChangeAllStringsWithOutStrings( gobj );

				CLHSNGUIFuncs.AddRenderQueueForAllParticles( gobj, 1000 );

				CLHSNGUIFuncs.SetupLabelFont( m_NameLabel.m_Component, m_Friend.m_NickFont );


				m_BGSprite = CLHSUIComponent<UISprite>.CreateUIComponent( gobj, "FriendOneBG" );
				m_ChangeLabel = CLHSUIComponent<UILabel>.CreateUIComponent( gobj, "ChangeLabel" );
				m_UpSprite = CLHSUIComponent<UISprite>.CreateUIComponent( gobj, "Upward" );
				m_DownSprite = CLHSUIComponent<UISprite>.CreateUIComponent( gobj, "Downward" );
				

				// Rank-change markers start hidden; CheckRankingChange decides which ones to show
				// after Setup.
				m_ChangeLabel.m_GameObject.SetActive( false );
				m_UpSprite.m_GameObject.SetActive( false );
				m_DownSprite.m_GameObject.SetActive( false );


				// Listeners go on the panel root and on the icon, texture, name, score and
				// background widgets, so a click on any of them selects the row.
				AddEventListenerComponent( gobj );
				AddEventListenerComponent<UISprite>( m_Icon );
				AddEventListenerComponent<UITexture>( m_IconTexture );
				AddEventListenerComponent<UILabel>( m_NameLabel );
				AddEventListenerComponent<UILabel>( m_ScoreLabel );
				AddEventListenerComponent<UISprite>( m_BGSprite );

				UpdateFromFriendData();
			}

			private void AddEventListenerComponent( GameObject gobj )
			{
				UIEventListener listener = gobj.GetComponent<UIEventListener>();
				if( listener == null ) listener = gobj.AddComponent<UIEventListener>();
				// The handler is assigned, not added, so calling this twice on the same object
				// does not stack handlers. An existing UIEventListener is reused.
				listener.onClick = OnClick;
			}
			private void AddEventListenerComponent<T>( CLHSUIComponent<T> comp ) where T: UnityEngine.Component
			{
				if( comp == null ) return;
				AddEventListenerComponent( comp.m_GameObject );
			}

			public override void Dispose()
			{
				base.Dispose();

				// The invite button's click list is cleared so the shared event handler is no
				// longer attached to this row's button.
				m_InviteButton.m_Component.onClick.Clear();
				m_Icon = null;
				m_IconTexture = null;

				m_ScoreGroup = m_InviteEffect = null;

				m_NameLabel = m_LevelLabel = m_ScoreLabel = m_RankingLabel = null;
				m_BGSprite = null;
				m_InviteButton = null;
				m_ChangeLabel = null;
				m_UpSprite = m_DownSprite = null;

				m_Friend = null;

				// The panel is reset before its reference is dropped; GetContentGameObject must
				// not be called after Dispose.
				m_Panel.Reset();
				m_Panel = null;
			}

			public void UpdateUIColor()
			{
				// The checks go in priority order: the local player's row always gets its own
				// background, even when it is selected; then the selected row; then friends who
				// can be gifted or invited; then the default.
				if( m_Friend.m_Index == CLHSNetworkPlayerManagerBase.s_MyUserIndex )
				{
					m_BGSprite.m_Component.spriteName = s_BGMySpriteName;
				}
				else if( m_Owner.m_SelectedIndex >= 0 && m_Owner.m_SelectedIndex == m_IndexInList )
				{
					m_BGSprite.m_Component.spriteName = s_BGSelectedSpriteName;
				}
				else if( m_Owner.m_Owner.IsGiftable( m_Friend ) || m_Owner.m_Owner.IsInvitable( m_Friend ) )
				{
					m_BGSprite.m_Component.spriteName = s_GiftInvitableSpriteName;
				}
				else
				{
					m_BGSprite.m_Component.spriteName = s_BGDefaultSpriteName;
				}
			}

			public void UpdateFromFriendData()
			{
				CGNTeam.SetupPortraitSprite( m_Icon.m_Component, m_Friend.m_PortraitCode, m_Friend.m_PortraitURL );
				m_Portrait.SetURL( m_Friend.m_PortraitURL );

				// A portrait code of 0 shows the URL texture; any other code shows the sprite set
				// up above.
				if( m_Friend.m_PortraitCode == 0 )
				{
					m_Portrait.ShowTexture();
				}
				else
				{
					m_Portrait.ShowSprite();
				}

				m_NameLabel.m_Component.text = m_Friend.m_Nickname;

				// A user index of 0 means no game data: the label shows "--" if the friend uses
				// the app and stays empty otherwise. The score label below follows the same rule,
				// and the ranking label uses a negative ranking instead.
				m_LevelLabel.m_Component.text = ( m_Friend.m_Index != 0 )? m_Friend.m_Level.ToString(): ( ( m_Friend.m_UsingThisApp )? "--": string.Empty );
				m_ScoreLabel.m_Component.text = ( m_Friend.m_Index != 0 )? m_Friend.m_Point7.ToString(): ( ( m_Friend.m_UsingThisApp )? "--": string.Empty );
				m_RankingLabel.m_Component.text = ( m_Friend.m_CurrentRanking >= 0 )? m_Friend.m_CurrentRanking.ToString(): ( ( m_Friend.m_UsingThisApp )? "--": string.Empty );

				m_ScoreGroup.SetActive( m_Friend.m_UsingThisApp );

				// The invite button is visible only for friends not using the app, and its effect
				// follows whether the button is enabled.
				m_InviteButton.m_GameObject.SetActive( !m_Friend.m_UsingThisApp );
				m_InviteButton.m_Component.isEnabled = m_Owner.m_Owner.IsInvitable( m_Friend );
				m_InviteEffect.SetActive( m_InviteButton.m_Component.isEnabled );
			}

			public void CheckRankingChange()
			{
				CGNRankingPlayer.CheckRankingChangeAndUpdateUI(
					m_Friend.m_CurrentRanking,
					m_ChangeLabel,
					m_UpSprite,
					m_DownSprite,
					m_Friend.m_New, m_Friend.m_Diff );
			}

			void OnClick( GameObject go )
			{
				// Clicks are ignored while a modal window is open.
				if( CLHSNGUIModalWindowBase.s_CurrentModalWindow != null ) return;

				m_Owner.UIClicked( m_IndexInList );
			}

			public override GameObject GetContentGameObject()
			{
				return m_Panel.m_Resource.m_GameObject;
			}
		}

		#endregion
	}

	/// <summary>
	/// One picture-and-name cell of the multi-invite panel, created from a template GameObject and
	/// laid out in a grid by its index.
	/// </summary>
	class CMultiInviteFriendOneUI : System.IDisposable
	{
		private CGNCharUI m_Owner;
		private int m_Index;

		public CGNRankingPlayer m_Friend;

		public GameObject m_GameObject;
		public UIToggle m_CheckBox;

		public TALDELOR.CLHSNGUIPortrait m_Portrait;
		public TALDELOR.CLHSUIComponent<UILabel> m_NicknameLabel;

		public CMultiInviteFriendOneUI( CGNCharUI owner, int index, GameObject templ )
		{
			m_Owner = owner;
			m_Index = index;

			m_GameObject = (GameObject)Object.Instantiate( templ );
			CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_Owner.m_MultiInvitePanel, m_GameObject );
			CLHSNGUIFuncs.AddOrChangeALLGUIText( m_GameObject, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );

			// The toggle is read from the cell root, so the template must carry a UIToggle there.
			m_CheckBox = m_GameObject.GetComponent<UIToggle>();

			var tex = CLHSUIComponent<UITexture>.CreateUIComponent( m_GameObject, "PortraitTexture" );
			var sprite = CLHSUIComponent<UISprite>.CreateUIComponent( m_GameObject, "PortraitSprite" );
			m_Portrait = new CLHSNGUIPortrait( CGNGame.s_Singleton.m_Value, sprite.m_Component, tex.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait );

			m_NicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_GameObject, "Nickname" );

			Vector3 pos = m_GameObject.transform.localPosition;
			// The cells form a grid of five columns 90 apart and rows 105 apart. Index 7 gives x =
			// -180 + 2 * 90 = 0 and y = 120 - 1 * 105 = 15.
			pos.x = -180 + ( index % 5 ) * 90;
			pos.y = 120 - ( index / 5 ) * 105;
			
			m_GameObject.transform.localPosition = pos;
		}

		public void SetFriend( CGNRankingPlayer friend )
		{
			m_Friend = friend;
			// As in the friend rows, a portrait code of 0 shows the URL texture and any other code
			// shows the sprite.
			m_Portrait.SetURL( m_Friend.m_PortraitURL );

			if( m_Friend.m_PortraitCode == 0 )
			{
				m_Portrait.ShowTexture();
			}
			else
			{
				m_Portrait.ShowSprite();
			}

			CLHSNGUIFuncs.SetupLabelFont( m_NicknameLabel.m_Component, friend.m_NickFont );
			m_NicknameLabel.m_Component.text = friend.m_Nickname;
		}


		public void Dispose()
		{
			m_CheckBox = null;
			m_Portrait = null;
			m_NicknameLabel = null;

			// The GameObject is passed by reference so the helper can destroy it through the field
			// itself.
			CLHSUtilFuncs.DestroyGameObject( ref m_GameObject );
		}
	}

	/// <summary>
	/// One picture-and-name cell for a friend from the owner's overtaking-friend list, laid out in
	/// a grid on the reversing-friend panel.
	/// </summary>
	class CReversingFriendOneUI : System.IDisposable
	{
		private CGNCharUI m_Owner;
		private int m_Index;

		public CGNRankingPlayer m_Friend;

		public GameObject m_GameObject;

		public CLHSNGUIPortrait m_Portrait;
		public TALDELOR.CLHSUIComponent<UILabel> m_NicknameLabel;

		public CReversingFriendOneUI( CGNCharUI owner, int index, GameObject templ )
		{
			m_Owner = owner;
			m_Index = index;

			m_GameObject = (GameObject)Object.Instantiate( templ );
			CLHSUtilFuncs.AttachToParentWithoutTransformChange( m_Owner.m_ReversingFriendPanel, m_GameObject );
			CLHSNGUIFuncs.AddOrChangeALLGUIText( m_GameObject, m_Owner.m_UICamera.GetComponent<UICamera>(), CLHSNGUIFuncs.s_CurrentGUIFont );

			var tex = CLHSUIComponent<UITexture>.CreateUIComponent( m_GameObject, "PortraitTexture" );
			var sprite = CLHSUIComponent<UISprite>.CreateUIComponent( m_GameObject, "PortraitSprite" );
			m_Portrait = new CLHSNGUIPortrait( CGNGame.s_Singleton.m_Value, sprite.m_Component, tex.m_Component, CGNGame.s_Singleton.m_Value.m_DefaultPortrait );

			m_NicknameLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_GameObject, "Nickname" );

			Vector3 pos = m_GameObject.transform.localPosition;
			// Four columns 96 apart and rows 110 apart. Index 5 gives x = -144 + 1 * 96 = -48 and
			// y = 70 - 1 * 110 = -40.
			pos.x = -144 + ( index % 4 ) * 96;
			pos.y = 70 - ( index / 4 ) * 110;
			
			m_GameObject.transform.localPosition = pos;
		}

		public void SetFriend( CGNRankingPlayer friend )
		{
			m_Friend = friend;

			m_Portrait.SetURL( m_Friend.m_PortraitURL );

			if( m_Friend.m_PortraitCode == 0 )
			{
				m_Portrait.ShowTexture();
			}
			else
			{
				m_Portrait.ShowSprite();
			}

			CLHSNGUIFuncs.SetupLabelFont( m_NicknameLabel.m_Component, friend.m_NickFont );
			m_NicknameLabel.m_Component.text = friend.m_Nickname;
		}


		public void Dispose()
		{
			m_Portrait = null;
			m_NicknameLabel = null;

			CLHSUtilFuncs.DestroyGameObject( ref m_GameObject );
		}
	}

	public partial class CSpecialOneUI : System.IDisposable
	{
		/// <summary>
		/// A selectable option cell built from a 3D object template: a check box styled with the
		/// given sprite, a gold or emblem value, optional count and number labels, and an effect
		/// that starts hidden.
		/// </summary>
		CGNCharUI m_Owner;

		public CLHS3DObject m_OneUI;

		public CLHSUIComponent<UIToggle> m_CheckBox;
		public CLHSUIComponent<UILabel> m_NumLabel;
		public CLHSUIComponent<UILabel> m_ValueLabel;
		public CLHSUIComponent<UILabel> m_CountLabel;

		public CLHSIndexedString m_DetailString;

		public GameObject m_GoldGroup;
		public GameObject m_CountGroup;

		public ParticleRenderer m_Effect;

		public CLHSUIComponent<UISprite> m_EventSprite;

		public CSpecialOneUI( CGNCharUI owner, CLHS3DObjectTemplate templ, GameObject panel,
			string name, string spritename, string detail, float x, float y, int val, bool emblem )
		{
			m_Owner = owner;

			// oneui
			if( m_OneUI == null ) m_OneUI = m_Owner.m_Owner.m_3DObjectManager.Create3DObject();
			m_OneUI.SetTemplate( templ );
			CLHSUtilFuncs.AttachToParentWithoutTransformChange( panel, m_OneUI.m_Resource.m_GameObject );
			m_OneUI.m_Resource.m_GameObject.transform.localPosition = new Vector3( x, y, 0 );
			m_OneUI.m_Resource.m_GameObject.name = name;

			//check
			m_CheckBox = CLHSUIComponent<UIToggle>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "Check" );
			m_CheckBox.m_GameObject.transform.localPosition = new Vector3( 0, 0, -1 );
			m_CheckBox.m_Component.value = false;
			// All cells share one UIToggle group, which NGUI treats as a radio group, so checking
			// one cell unchecks the others.
			m_CheckBox.m_Component.group = c_SkillLotteryRank5Gold;

			// The handler method is looked up by name, so the name argument must match an
			// "On<name>Activate" method on GNCharViewNGUIEvent.
			m_CheckBox.m_Component.onChange.Add( new EventDelegate( m_Owner.m_SpecialEventGameObject.GetComponent<GNCharViewNGUIEvent>(), "On" + name + "Activate" ) );

			m_CheckBox.m_GameObject.GetComponent<UIButton>().normalSprite = spritename;
			var sprites = m_CheckBox.m_GameObject.GetComponentsInChildren<UISprite>( true );
			for( int i = 0; i < sprites.Length; i++ )
			{
				// Every sprite under the check box, hidden ones included, gets the option sprite;
				// the child named "Checkmark" is sized 66 and all others 55.
				sprites[ i ].spriteName = spritename;
				if( sprites[ i ].name == "Checkmark" )
				{
					sprites[ i ].width = 66;
					sprites[ i ].height = 66;
				}
				else
				{
					sprites[ i ].width = 55;
					sprites[ i ].height = 55;
				}
			}

			var trs = CLHSUtilFuncs.FindTransformRecursively( m_OneUI.m_Resource.m_GameObject.transform, "GoldGroup" );
			// GoldGroup is optional here and becomes null if missing, but SetService uses it
			// without a null check.
			m_GoldGroup = ( trs != null )? trs.gameObject: null;

			//count
			var trs2 = CLHSUtilFuncs.FindTransformRecursively( m_OneUI.m_Resource.m_GameObject.transform, "CountGroup" );
			m_CountGroup = ( trs2 != null )? trs2.gameObject: null;
			if( m_CountGroup != null ) m_CountGroup.SetActive( false );

			m_NumLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "Num", true );

			//val
			var goldsprite = CLHSUIComponent<UISprite>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "gold_sprite" );
			goldsprite.m_Component.spriteName = ( emblem )? "emblem": "icon_money";
			m_ValueLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "Value" );
			m_ValueLabel.m_Component.text = val.ToString();

			//count
			m_CountLabel = CLHSUIComponent<UILabel>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "Label", true );

			//event
			m_EventSprite = CLHSUIComponent<UISprite>.CreateUIComponent( m_OneUI.m_Resource.m_GameObject, "Event_sprite" );

			//effect
			m_Effect = m_OneUI.m_Resource.m_GameObject.GetComponentInChildren<ParticleRenderer>();
			if( m_Effect != null ) m_Effect.gameObject.SetActive( false );

			CLHSNGUIFuncs.AddOrChangeALLGUIText(
				m_OneUI.m_Resource.m_GameObject,
				m_Owner.m_UICamera.GetComponent<UICamera>(),
				CLHSNGUIFuncs.s_CurrentGUIFont );

			// The detail text is stored through an implicit conversion from string to
			// CLHSIndexedString.
			m_DetailString = detail;
		}

		public void Dispose()
		{
			m_GoldGroup = m_CountGroup = null;
			m_NumLabel = m_ValueLabel = m_CountLabel = null;
			m_CheckBox = null;
			m_Effect = null;
			m_EventSprite = null;

			// The 3D object is reset only if it exists, so calling Dispose twice does not fail on
			// the null reference.
			if( m_OneUI != null ) m_OneUI.Reset();
			m_OneUI = null;
		}

		public void SetNumber( int num )
		{
			// Does nothing when the cell has no "Num" label.
			if( m_NumLabel != null )
			{
				m_NumLabel.m_Component.text = num.ToString();
			}
		}

		public void SetService( CGNShopService service )
		{
			// The test is on the exact type, so a subclass of CGNShopCountableService takes the
			// gold branch. Whichever group is shown is visible only if the check box object is
			// active itself, and both groups must exist.
			if( service.GetType() == typeof( CGNShopCountableService ) )
			{
				m_GoldGroup.SetActive( false );
				m_CountGroup.SetActive( m_CheckBox.m_GameObject.activeSelf );
			}
			else
			{
				m_GoldGroup.SetActive( m_CheckBox.m_GameObject.activeSelf );
				m_CountGroup.SetActive( false );
			}
		}
	}
}
