/*
 * Wraps the Android Facebook plugin for login, profile and friends retrieval, invites, gift
 * bookkeeping, page-like checks and posting, and stores the results in fields inherited from
 * CLHSSocialBase. Init must be called first. Update then polls every frame and runs ProcessLogined
 * once the session has a valid access token. Login is asynchronous, and it opens the login dialog
 * only when no native session exists. After login the Graph requests chain: RequestGetMe fetches
 * the id and name, its handler fetches the picture, and that handler starts a two-phase friends
 * list that ends with FriendsListGot. A failed profile request reports LoginFailed and restarts
 * login.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

namespace TALDELOR
{
	public abstract class CLHSFacebookBase : CLHSSocialBase
	{
		public delegate void	PostResultFunc();

		/// <summary>
		/// Set once Init has run, even if the plugin threw and m_NotUsable was set; Update does
		/// nothing until then.
		/// </summary>
		public bool		m_InitCalled
		{
			get; private set;
		}

		string			m_AppID;
		string			m_AppURL;
		string			m_AppName;
		/// <summary>
		/// True when the current login opened the login dialog instead of reusing an existing
		/// session; Update passes it to ProcessLogined.
		/// </summary>
		bool			m_ChangePermission;

		string			m_ProcessingPageID;
		/// <summary>
		/// 1 while fetching friends who use the app and 2 while fetching invitable friends; it
		/// decides how RequestFriendsListHandler treats each reply.
		/// </summary>
		int				_FriendsListPhase;

		abstract public void Logined();
		abstract public void LoginFailed();
		abstract public void MyInfoGot();
		abstract public void FriendsListGot();
		abstract public void FriendPicURLGot( CLHSSocialBase.CFriendInfo friendinfo );
		abstract public void LikeForPageConfirmed( string pageid );
		abstract public void LikeForPageFailed( string pageid );

		public CLHSFacebookBase( string appid, string appurl, string appname )
		{
			m_AppID = appid;
			m_AppURL = appurl;
			m_AppName = appname;

			m_ChangePermission = false;

			m_InitCalled = false;
		}

		public void Init()
		{
			try
			{
				FacebookAndroid.init( false );

				// Without a valid session the subclass is told at once that login failed.
				if ( IsSessionValid() == false )
				{
					LoginFailed();
				}
			}
			catch
			{
				// Any failure in plugin init disables the wrapper, and the methods that check
				// m_NotUsable then return early.
				m_NotUsable = true;
			}

			m_InitCalled = true;
		}

		bool IsSessionValid()
		{
			// Needs both an open native session and a non-empty access token; IsSessionOpened
			// checks only the session.
			return FacebookAndroid.isSessionValid() && !string.IsNullOrEmpty( Facebook.instance.accessToken );
		}

		public bool IsSessionOpened()
		{
			return FacebookAndroid.isSessionValid();
		}

		bool HasString( List< object > strings, string str )
		{
			for ( int loop = 0 ; loop < strings.Count ; loop++ )
			{
				if ( ( string )strings[ loop ] == str )
					return true;
			}

			return false;
		}

		void ProcessLogined( bool changepermission )
		{
			// Clears the cached id and friends before notifying the subclass, then starts the
			// profile request chain.
			m_Logined = true;

			m_RawSocialID = string.Empty;
			m_Friends = null;

			Logined();
			
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Facebook logined." );
			RequestGetMe();
		}

		void _Login()
		{
			FacebookAndroid.loginWithReadPermissions( new string[] { "read_stream", "user_likes", "user_friends" } );
		}

		public void Login()
		{
			if ( m_NotUsable == true )
				return;

			// Already logged in with a valid token, so there is nothing to do.
			if ( IsSessionValid() == true && m_Logined == true )
				return;

			m_RawSocialID = string.Empty;
			m_Friends = null;
			m_Logined = false;

			// With an open native session no dialog is shown; Update completes the login once the
			// token is present.
			if ( FacebookAndroid.isSessionValid() == true )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Facebook Auto Loginning..." );

				m_ChangePermission = false;
			}
			else
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Facebook New Loginning..." );

				m_ChangePermission = true;

				_Login();
			}
		}

		public void Logout()
		{
			m_Logined = false;

			FacebookAndroid.logout();
		}

		public void SetupPostingPermission()
		{
			List< object >	permissions = FacebookAndroid.getSessionPermissions();

			bool	bChanged = false;

			// A null permission list counts as missing the publish permission.
			if ( permissions == null )
			{
				bChanged = true;
			}
			else
			{
				if ( HasString( permissions, "publish_actions" ) == false )
				{
					bChanged = true;
				}
			}

			// Publish permission is requested only when it is not already granted, so callers can
			// run this before every post.
			if ( bChanged == true )
				FacebookAndroid.reauthorizeWithPublishPermissions( new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Everyone );
		}

		public void Update()
		{
			if ( m_NotUsable == true || m_InitCalled == false )
				return;

			// Once logged in, Update stops checking; Logout and Relogin clear m_Logined, which
			// resumes the polling.
			if ( m_Logined == true )
				return;

			if ( IsSessionValid() == true )
			{
				ProcessLogined( m_ChangePermission );
			}
		}

		void Relogin()
		{
			m_Logined = false;
			m_ChangePermission = true;

			m_RawSocialID = string.Empty;
			m_Friends = null;

			// Clearing the token makes IsSessionValid false, so Update does not treat the old
			// session as logged in while the new dialog is open.
			Facebook.instance.accessToken = string.Empty;

			_Login();
		}

		void RequestMeDetailHandler( string error, object result )
		{
			if ( error != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Get me failed: {0}.", error );

				LoginFailed();

				Relogin();

				return;
			}

			// The casts expect a picture.data.url shape in the reply; a missing key or a different
			// type throws out of the handler.
			Dictionary< string, object > dicResult = ( Dictionary< string, object > )result;
			Dictionary< string, object > picdic = ( Dictionary< string, object > )dicResult[ "picture" ];
			Dictionary< string, object > picdatadic = ( Dictionary< string, object > )picdic[ "data" ];

			m_PicURL = ( string )picdatadic[ "url" ];

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Facebook My Picture URL: {0}", m_PicURL );

			MyInfoGot();

			RequestGetFriendList();
		}

		void RequestMeHandler( string error, object result )
		{
			if ( error != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Get me failed: {0}.", error );

				LoginFailed();

				Relogin();

				return;
			}

			Dictionary< string, object > dicResult = ( Dictionary< string, object > )result;

			m_RawSocialID = ( string )dicResult[ "id" ];
			m_Nickname = ( string )dicResult[ "name" ];

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Facebook ID: {0}, Nickname: {1}", m_RawSocialID, m_Nickname );

			List< object >	permissions = FacebookAndroid.getSessionPermissions();

			for ( int loop = 0 ; loop < permissions.Count ; loop++ )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Permission granted: {0}", ( string )permissions[ loop ] );
			}

			Dictionary< string, object >	getdic = new Dictionary< string, object >();

			// Only the picture field is requested, and RequestMeDetailHandler reads
			// picture.data.url from the reply.
			getdic[ "fields" ] = "picture";

			Facebook.instance.get( m_RawSocialID, getdic, RequestMeDetailHandler );
		}

		public bool RequestGetMe()
		{
			if ( m_NotUsable == true )
				return false;

			if ( m_Logined == false )
				return false;

			// Cleared so that only the id from this reply gets stored; the chain continues in
			// RequestMeHandler.
			m_RawSocialID = string.Empty;

			Facebook.instance.get( "me", RequestMeHandler );

			return true;
		}

		void RequestFriendsListHandler( string error, object result )
		{
			if ( error != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Get friends list failed: {0}.", error );

				// The subclass still receives FriendsListGot on error. The list is empty if phase
				// 1 failed, and holds the phase-1 friends if phase 2 failed.
				if ( m_Friends == null )
					m_Friends = new List< CFriendInfo >();

				FriendsListGot();

				return;
			}

			// Phase 1 starts a fresh list and phase 2 appends to it.
			if ( _FriendsListPhase == 1 )
			{
				m_Friends = new List< CFriendInfo >();
			}

			Dictionary< string, object > dicResult = ( Dictionary< string, object > )result;
			List< object >	listData = ( List< object > )dicResult[ "data" ];

			for ( int loop = 0 ; loop < listData.Count ; loop++ )
			{
				Dictionary< string, object >	friendinfo = ( Dictionary< string, object > )listData[ loop ];

				CFriendInfo	newinfo = new CFriendInfo();

				newinfo.m_RawSocialID = ( string )friendinfo[ "id" ];
				newinfo.m_ID = CLHSCommonDatum.GetUIDWithPlatform( CLHSCommonDatum.EPlatform.PF_FACEBOOK, newinfo.m_RawSocialID );
				newinfo.m_Nickname = ( string )friendinfo[ "name" ];

				// A friend entry may lack a picture, and then m_PortraitURL is left as CFriendInfo
				// sets it. RetrieveFriendsPicURLs fetches pictures only for friends whose URL is
				// null.
				if ( friendinfo.ContainsKey( "picture" ) == true )
				{
					Dictionary< string, object > picdic = ( Dictionary< string, object > )friendinfo[ "picture" ];
					Dictionary< string, object > picdatadic = ( Dictionary< string, object > )picdic[ "data" ];

					newinfo.m_PortraitURL = ( string )picdatadic[ "url" ];
				}

				// Friends from the first request are marked as app users and invitable friends
				// from the second are not.
				if ( _FriendsListPhase == 1 )
				{
					newinfo.m_UsingThisApp = true;
				}
				else
				{
					newinfo.m_UsingThisApp = false;
				}

				m_Friends.Add( newinfo );
			}

			// Example: phase 1 returning 3 friends and phase 2 returning 5 invitable friends gives
			// an 8-entry list, and FriendsListGot fires once, after phase 2.
			if ( _FriendsListPhase == 1 )
			{
				_FriendsListPhase = 2;

				Facebook.instance.get( "me/invitable_friends", RequestFriendsListHandler );
			}
			else
			{
				FriendsListGot();
			}
		}

		public bool RequestGetFriendList()
		{
			if ( m_NotUsable == true )
				return false;

			if ( m_Logined == false )
				return false;

			m_Friends = null;
			// Phase 1 makes the handler create a new list and chain on to the invitable-friends
			// request.
			_FriendsListPhase = 1;

			Facebook.instance.get( "me/friends", RequestFriendsListHandler );

			return true;
		}

		void RequestFriendDetailHandler( string error, object result )
		{
			if ( error != null )
			{
				// A failed picture request is ignored, and that friend keeps its previous URL.
				return;
			}

			Dictionary< string, object > dicResult = ( Dictionary< string, object > )result;

			string	id = ( string )dicResult[ "id" ];

			CLHSSocialBase.CFriendInfo	friendinfo = GetFriend( id );

			// Replies for friends no longer in the list, for example after a relogin cleared it,
			// are dropped.
			if ( friendinfo == null )
				return;

			Dictionary< string, object > picdic = ( Dictionary< string, object > )dicResult[ "picture" ];
			Dictionary< string, object > picdatadic = ( Dictionary< string, object > )picdic[ "data" ];
			
			string	pictureurl = ( string )picdatadic[ "url" ];

			friendinfo.m_PortraitURL = pictureurl;

			FriendPicURLGot( friendinfo );
		}

		public void RetrieveFriendsPicURLs( CLHSSocialBase.CFriendInfo[] friends )
		{
			Dictionary< string, object >	getdic = new Dictionary< string, object>();

			getdic[ "fields" ] = "picture";

			// Sends one Graph request per friend without a URL; each reply arrives separately
			// through RequestFriendDetailHandler.
			for ( int loop = 0 ; loop < friends.Length ; loop++ )
			{
				CLHSSocialBase.CFriendInfo	friendinfo = friends[ loop ];

				if ( friendinfo == null )
					continue;

				if ( friendinfo.m_PortraitURL != null )
					continue;

				Facebook.instance.get( friendinfo.m_RawSocialID, getdic, RequestFriendDetailHandler );
			}
		}

		public bool IsFriendInvitable( string friendid, int days )
		{
			DateTime datetime;

			// A friend who was never invited can always be invited.
			if ( CLHSSocialBase.s_FriendInviteRequests.TryGetValue( friendid, out datetime ) == false )
				return true;

			// A MinValue timestamp blocks invites whatever days is.
			if ( datetime == DateTime.MinValue )
				return false;

			// days picks the cooldown: 0 means none, 1 means once per calendar day and 7 once per
			// week, and any other value blocks. Example: with days 1, an invite sent yesterday
			// gives true and one sent today gives false.
			switch ( days )
			{
				case 0:
					return true;

				case 1:
					return ! CLHSUtilFuncs.IsSameDay( datetime, CLHSTime.GetCurrentDateTime() );

				case 7:
					return ! CLHSUtilFuncs.IsSameWeek( datetime, CLHSTime.GetCurrentDateTime() );
			}
			
			return false;
		}

		public void RequestInvite( string friendid, string title, string msg )
		{
			Dictionary< string, string >	dic = new Dictionary< string, string >();

			dic.Add( "app_id", m_AppID );
			dic.Add( "message", msg );
			dic.Add( "to", friendid );
			dic.Add( "title", title );
			dic.Add( "frictionless", "1" );
			dic.Add( "new_style_message", "1" );
			
			FacebookAndroid.showDialog( "apprequests", dic );

			// The time is recorded as soon as the dialog is requested; no result of the dialog is
			// checked here.
			SetInviteReqInfo( friendid, CLHSTime.GetCurrentDateTime() );
		}

		public void RequestSendMessage( string friendid, string title, string msg )
		{
			RequestInvite( friendid, title, msg );
		}

		public bool IsFriendGiftable( string friendid, int days )
		{
			DateTime datetime;

			// Uses the same cooldown rules as IsFriendInvitable, but with no MinValue block.
			if ( CLHSSocialBase.s_FriendGiftRequests.TryGetValue( friendid, out datetime ) == false )
				return true;

			switch ( days )
			{
				case 0:
					return true;

				case 1:
					return ! CLHSUtilFuncs.IsSameDay( datetime, CLHSTime.GetCurrentDateTime() );

				case 7:
					return ! CLHSUtilFuncs.IsSameWeek( datetime, CLHSTime.GetCurrentDateTime() );
			}

			return false;
		}

		public void RequestGift( string friendid )
		{
			CLHSSocialBase.CFriendInfo	frinedinfo = GetFriend( friendid );

			if ( frinedinfo == null )
				return;

			// Only records the gift time under the friend's raw id; no Facebook call is made here.
			SetGiftReqInfo( frinedinfo.m_RawSocialID, CLHSTime.GetCurrentDateTime() );
		}

		bool _RequestLikePageHandler( string error, object result )
		{
			if ( error != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Like page check Error: {0}", error );

				LikeForPageFailed( m_ProcessingPageID );

				return false;
			}

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Like page check OK" );

			Dictionary< string, object > dicResult = ( Dictionary< string, object > )result;
			List< object >	dataresult = ( List< object > )dicResult[ "data" ];

			// An empty data list means the query found no fan row for this user and page, and the
			// method returns false without calling either callback.
			if ( dataresult.Count > 0 )
			{
				Dictionary< string, object > likeresult = ( Dictionary< string, object > )dataresult[ 0 ];

				string pageid = likeresult[ "page_id" ].ToString();

				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Like for page {0} confirmed", pageid );

				LikeForPageConfirmed( pageid );

				return true;
			}

			return false;
		}

		void RequestPageLikeHandler( string error, object result )
		{
			// A confirmed like ends here, and any error has already been reported by the shared
			// handler.
			if ( _RequestLikePageHandler( error, result ) == true )
				return;

			if ( error != null )
			{
				return;
			}

			// The page is not liked yet, so it is opened for the user and checked again right away
			// with a handler that does not reopen it.
			Application.OpenURL( string.Format( "https://www.facebook.com/{0}", m_ProcessingPageID ) );

			RequestPageLikeCheck( m_ProcessingPageID, RequestLikePageCheckHandler );
		}

		void RequestLikePageCheckHandler( string error, object result )
		{
			if ( _RequestLikePageHandler( error, result ) == true )
				return;
		}

		void RequestPageLikeCheck( string pageid, System.Action< string, object > handler )
		{
			Dictionary< string, object >	getdic = new Dictionary< string, object>();

			// The query needs m_RawSocialID, which RequestGetMe fills after login. The handlers
			// read the page id back from m_ProcessingPageID, which holds the most recent request's
			// page.
			getdic[ "q" ] = string.Format( "SELECT uid, page_id FROM page_fan WHERE page_id={0} and uid={1}", pageid, m_RawSocialID );

			m_ProcessingPageID = pageid;

			Facebook.instance.get( "fql", getdic, handler );
		}

		public void RequestPageLike( string pageID )
		{
			RequestPageLikeCheck( pageID, RequestPageLikeHandler );
		}

		public void ProcessPostHandler( string error, object result, PostResultFunc successfunc, PostResultFunc failefunc )
		{
			if ( error != null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "Posting Error: {0}", error );

				failefunc();

				return;
			}

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_NORMAL, "Posting OK" );

			successfunc();
		}

		public void RequestPost( string message, string link, string linkname, System.Action< string, object > handler )
		{
			// Publish permission is requested first if it is missing.
			SetupPostingPermission();

			// An empty link falls back to the app's URL and name, and replaces any link name that
			// was passed in.
			if ( string.IsNullOrEmpty( link ) == true )
			{
				link = m_AppURL;
				linkname = m_AppName;
			}

			Facebook.instance.postMessageWithLink( message, link, linkname, handler );
		}

		public void RequestPostWithImage( string message, string link, string linkname, string imagelink, string caption, System.Action< string, object > handler )
		{
			SetupPostingPermission();

			if ( string.IsNullOrEmpty( link ) == true )
			{
				link = m_AppURL;
				linkname = m_AppName;
			}

			Facebook.instance.postMessageWithLinkAndLinkToImage( message, link, linkname, imagelink, caption, handler );
		}
	}
}
