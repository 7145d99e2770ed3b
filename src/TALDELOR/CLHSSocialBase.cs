/*
 * Keeps a social account's login flags, profile fields and friend list. GetFriend finds friends by
 * raw social ID. Friend invite and gift request times live in static dictionaries, so every
 * instance shares them.
 */
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHSSocialBase
	{
		public class	CFriendInfo
		{
			public string	m_RawSocialID;
			public string	m_ID;
			public string	m_OtherID;
			public string	m_Nickname;
			public string	m_PortraitURL;
			public bool		m_UsingThisApp;
		}
		
		public	CLHSSocialBase()
		{
			m_Logined = false;
			m_NotUsable = false;
		}
		
		public List<CFriendInfo>	m_Friends{ get; protected set; }
		
		/// <summary>
		/// Maps a friend ID to the time of its last invite request. It is static, so the entries
		/// outlive any single instance. The Set methods below write through the indexer, so a
		/// repeated ID overwrites its earlier time.
		/// </summary>
		public static Dictionary<string, DateTime>	s_FriendInviteRequests = new Dictionary<string, DateTime>();
		public static Dictionary<string, DateTime>	s_FriendGiftRequests = new Dictionary<string, DateTime>();
		
		public static bool	s_ImmediateChangeID = false;
		
		public bool m_NotUsable{get; protected set;}
		public bool m_Logined{get; protected set;}
		public string	m_RawSocialID{get; protected set;}
		public string	m_OtherID{get; protected set;}
		public string m_Nickname{get; protected set;}
		public string m_PicURL{get; protected set;}
		
		public void		SetInviteReqInfo( string friendid, DateTime datetime )
		{
			s_FriendInviteRequests[ friendid ] = datetime;
		}
		
		public void		SetGiftReqInfo( string friendid, DateTime datetime )
		{
			s_FriendGiftRequests[ friendid ] = datetime;
		}

		/// <summary>
		/// Linear search by m_RawSocialID that returns the first match, or null if none matches.
		/// m_Friends must already be assigned, because nothing in this class creates it.
		/// </summary>
		public CFriendInfo GetFriend( string id )
		{
			for (int i=0; i<m_Friends.Count; i++)
			{
				if (m_Friends[i].m_RawSocialID == id)
				{
					return m_Friends[i];
				}
			}
			
			return null;
		}
	}
}
