/*
 * Keeps the local player's standings for four leagues and for a friends list, mirrors each list to
 * an encrypted local save file, and exchanges profile and score data with a ranking server through
 * form POST coroutines. SendMyRank names every list after the user index, can rebuild the league
 * lists offline from their saved files, then posts the profile and, on success, rebuilds the
 * league lists from the server's top-ranker arrays. Every rebuild runs InitRankings, Sort,
 * UpdateRankings and CheckRankChanges, and that last step saves the list. Saving goes through
 * ExportToRankingInfo, which turns live player objects into the CRankingOneInfo map that is
 * serialized. Friend requests carry at most 50 IDs each, and the friends list's own score for the
 * local player is a weighted sum of the four league scores.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Each instance registers itself as the shared singleton when constructed and clears that
/// registration in Dispose.
/// </summary>
public class CGNRankingManager : System.IDisposable
{
	public enum EType { LEAUGE_0_TOP, LEAUGE_1_TOP, LEAUGE_2_TOP, LEAUGE_3_TOP }	// 리그별 top 랭킹
	/// <summary>
	/// Filled by the constructor and reset by Dispose.
	/// </summary>
	public static TALDELOR.CLHSSingleton<CGNRankingManager> s_Singleton	= new TALDELOR.CLHSSingleton<CGNRankingManager>();

	/// <summary>
	/// Starts false; while false, GetPlayersInfo, GetPlayersScore and SendUserMessage end at once,
	/// and SendMyRank does not start the friends fetch.
	/// </summary>
	public static bool s_IsSocialEnabled = false;
	
	/// <summary>
	/// Set only in the constructor; the endpoint URLs below are built from it, so they are null
	/// until an instance has been created.
	/// </summary>
	private static string s_URL;

	private static string s_URL_SetMyInfo;
	private static string s_URL_GetFriendsInfo;
	private static string s_URL_GetFriendsScore;
	private static string s_URL_AddMyScore;
	private static string s_URL_SendMessage;
	
	// Encryption Utilities
	public TALDELOR.CLHSAES256 m_AES;
	
	// Current Players
	public CRankingList m_FriendsRankingList			= new CRankingList(string.Empty, true, true);
	
	/// <summary>
	/// League lists match players by numeric user index, and the local player is kept beside the
	/// list rather than added to it.
	/// </summary>
	public CRankingList m_League0TopRankingList		= new CRankingList(string.Empty, false, false);
	public CRankingList m_League1TopRankingList		= new CRankingList(string.Empty, false, false);
	public CRankingList m_League2TopRankingList		= new CRankingList(string.Empty, false, false);
	public CRankingList m_League3TopRankingList		= new CRankingList(string.Empty, false, false);

	/// <summary>
	/// Set to true only after AddMyScore gets a reply whose result is 0.
	/// </summary>
	public bool m_MyScoreAdded;
	
	/// <summary>
	/// One leaderboard. m_RankingPlayers holds live player objects, while m_RankingInfos (keyed by
	/// user index) and m_MyRankingInfo hold the flattened snapshot that is written to and read from
	/// the save file.
	/// </summary>
	public class CRankingList : TALDELOR.ILHSSerializable
	{
		/// <summary>
		/// Flat copy of one ranked player's display fields, in the form stored inside a
		/// CRankingList save file.
		/// </summary>
		public class CRankingOneInfo : TALDELOR.ILHSSerializable
		{
			/// <summary>
			/// Stays -1 until the entry is filled from a player or read from a file.
			/// </summary>
			public int m_Ranking = -1;
			public int m_RankingPoint;
			
			public int m_Level;
			public string m_Nickname = string.Empty;
			public string m_NickFont = string.Empty;
			public int m_PortraitCode;
			public string m_PortraitURL = string.Empty;
			public CRankingOneInfo()
			{
			}
			/// <summary>
			/// Returns an empty name; entries are written here only through the owning
			/// CRankingList's serializer.
			/// </summary>
			public string GetFullFileName(string name)
			{
				return string.Empty;
			}
			/// <summary>
			/// The same method reads and writes; the order of Add calls is the record layout, so
			/// reordering or inserting fields stops existing files from reading correctly.
			/// </summary>
			public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
			{
				ser
					.Add(ref m_Ranking)
					.Add(ref m_RankingPoint);
			
				ser
					.Add(ref m_Level)
					.Add(ref m_Nickname)
					.Add(ref m_NickFont)
					.Add(ref m_PortraitCode)
					.Add(ref m_PortraitURL);
	
				return true;
			}
			public void SetupWithRankingPlayer(CGNRankingPlayer player)
			{
				m_Ranking = player.m_CurrentRanking;
				// The encrypted point value is cast to a plain int for storage, and
				// _SetupTopRankersAndMyRank casts it back when the player is rebuilt.
				m_RankingPoint = (int)player.m_Point7;
				
				m_Level = player.m_Level;
				m_Nickname = player.m_Nickname;
				m_NickFont = player.m_NickFont;
				m_PortraitCode = player.m_PortraitCode;
				m_PortraitURL = player.m_PortraitURL;
			}
		};

		/// <summary>
		/// Used for log messages and passed to the load and save processors. SendMyRank sets it to
		/// the user index plus a suffix; for index 1234 and suffix "League0", GetFullFileName gives
		/// "SAVE/Ranking_1234League0.dat".
		/// </summary>
		string m_Name;
		/// <summary>
		/// True means players are matched by string ID, false by numeric user index.
		/// </summary>
		bool m_UseUserID;
		/// <summary>
		/// When true, UpdateMyPlayer appends a newly created local player to m_RankingPlayers.
		/// </summary>
		bool m_IMustInList;
	
		/// <summary>
		/// The local player. It can be an entry of m_RankingPlayers or a separate object, depending
		/// on m_IMustInList and on what AddPlayer merged.
		/// </summary>
		public CGNRankingPlayer				m_MyPlayer;
		public List<CGNRankingPlayer>		m_RankingPlayers = new List<CGNRankingPlayer>();
		public Dictionary<long, CRankingOneInfo>	m_RankingInfos = new Dictionary<long, CRankingOneInfo>();
		public CRankingOneInfo				m_MyRankingInfo = new CRankingOneInfo();

		public CRankingList(string name, bool useID, bool imustinlist)
		{
			m_Name = name;
			m_UseUserID = useID;
			m_IMustInList = imustinlist;
		}

		/// <summary>
		/// Four-byte marker passed to both the load and the save processor.
		/// </summary>
		private static byte[] s_FileHeader = new byte[]{(byte)'R', (byte)'A', (byte)'N', (byte)'K'};
		public string GetFullFileName(string name)
		{
			return string.Format("SAVE/Ranking_{0}.dat", name);
		}
		/// <summary>
		/// Loading reads a count, then that many index and entry pairs, then the local entry, and
		/// fills only m_RankingInfos; live players are rebuilt later by _SetupTopRankersAndMyRank.
		/// An exception while loading is reported, the framework's exception flag is cleared, and
		/// the method still returns true with whatever was read.
		/// </summary>
		public bool _Serialize_DontCall_(TALDELOR.CLHSSerializerBase ser)
		{
			if (ser.m_IsLoading)
			{
				try
				{
					long index = 0;
					m_RankingInfos.Clear();
					
					int numinfos = 0;
					ser.Add(ref numinfos);
					for (int i = 0; i < numinfos; i ++)
					{
						CRankingOneInfo info = new CRankingOneInfo();
						
						ser.Add(ref index);
						if (!ser.Serialize(ref info))
							return false;
						
						// A repeated index overwrites the earlier entry.
						m_RankingInfos[index] = info;
					}
	
					if(!ser.Serialize(ref m_MyRankingInfo))
						return false;
				}
				catch (Exception ex)
				{
					TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "Ranking Info {0} load failed: {1}", m_Name, ex.ToString());
					TALDELOR.CLHSThrowCommon.s_ExceptionThrowed = false;
				}
			}
			else
			{
				// Rebuilds the snapshot from the live players before writing. This also calls
				// UpdateMyPlayer, so the local entry carries the current save-data profile.
				ExportToRankingInfo();

				int count = m_RankingInfos.Count;
				ser.Add(ref count);
				
				foreach (KeyValuePair<long, CRankingOneInfo> pair in m_RankingInfos)
				{
					long index = pair.Key;
					CRankingOneInfo info = pair.Value;
					
					ser.Add(ref index);
					if (!ser.Serialize(ref info))
						return false;
				}

				// 나의 Ranking 정보 파일 저장
				if(!ser.Serialize(ref m_MyRankingInfo))
					return false;
			}
		
			return true;
		}
		
		public bool Load()
		{
			if (!TALDELOR.CLHSLoadProcessor.Load(s_FileHeader, m_Name, this, true, CGNSaveData.s_SaveDataAESKey, true))
				return false;
				
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Ranking data {0} Loading Finished", m_Name);
				
			return true;
		}
		public bool Save()
		{
			// The 1 is the format version handed to the save processor together with the header
			// and key.
			if (!TALDELOR.CLHSSaveProcessor.Save(s_FileHeader, 1, m_Name, this, true, CGNSaveData.s_SaveDataAESKey, true))
				return false;
				
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_NORMAL, "Ranking data {0} Saving Finished", m_Name);
			
			return true;
		}
		public void SetName(string name)
		{
			m_Name = name;
		}
		/// <summary>
		/// &amp;&amp; binds tighter than ||, so this reads as (ID mode and equal IDs) or (index
		/// mode and equal indices).
		/// </summary>
		public bool IsSamePlayer(CGNRankingPlayer p1, CGNRankingPlayer p2)
		{
			if (m_UseUserID && p1.m_ID == p2.m_ID || !m_UseUserID && p1.m_Index == p2.m_Index)
				return true;
				
			return false;
		}
		/// <summary>
		/// A player already present is updated in place, and the passed object is dropped. A player
		/// matching m_MyPlayer is added as the m_MyPlayer object itself, so that field and the list
		/// entry stay one object.
		/// </summary>
		public void AddPlayer(CGNRankingPlayer player)
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				CGNRankingPlayer curplayer = m_RankingPlayers[i];
				
				if (IsSamePlayer(curplayer, player))
				{
					curplayer.CopySocialAndRankingDataFrom(player);
					return;
				}
			}
			
			if (m_MyPlayer != null && IsSamePlayer(m_MyPlayer, player))
			{
				m_MyPlayer.CopySocialAndRankingDataFrom(player);
				m_RankingPlayers.Add(m_MyPlayer);
			}
			else
			{
				m_RankingPlayers.Add(player);
			}
		}
		
		/// <summary>
		/// Linear search; returns the first player with an equal ID, or null.
		/// </summary>
		public CGNRankingPlayer GetPlayer(string id)
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				if (m_RankingPlayers[i].m_ID == id)
					return m_RankingPlayers[i];
			}
			
			return null;
		}
		public CGNRankingPlayer GetPlayerWithRawSocialID(string id)
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				if (m_RankingPlayers[i].m_RawSocialID == id)
					return m_RankingPlayers[i];
			}
			
			return null;
		}
		public CGNRankingPlayer GetPlayer(long index)
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				if (m_RankingPlayers[i].m_Index == index)
					return m_RankingPlayers[i];
			}
			
			return null;
		}
		/// <summary>
		/// Looks up the local player with the same key type that IsSamePlayer uses for this list.
		/// </summary>
		CGNRankingPlayer  GetMyPlayerInList()
		{
			if (m_UseUserID)
				return GetPlayer(TALDELOR.CLHSCommonDatum.s_UID);
			else
				return GetPlayer(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex);
		}
		/// <summary>
		/// Finds or creates the local player, then overwrites its index and profile fields from
		/// save data. The score is left untouched. A new player gets m_RankingIndex equal to the
		/// current count, which is its position if it is appended.
		/// </summary>
		public CGNRankingPlayer	UpdateMyPlayer()
		{
			CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		
			if (m_MyPlayer == null)
			{
				m_MyPlayer = GetMyPlayerInList();
				
				if (m_MyPlayer == null)
				{
					// The user index and the UID are both given, so the object can be matched in
					// either mode.
					m_MyPlayer = new CGNRankingPlayer(this, TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex, TALDELOR.CLHSCommonDatum.s_UID);
					m_MyPlayer.m_UsingThisApp = true;

					if (m_IMustInList)
					{
						m_MyPlayer.m_RankingIndex = m_RankingPlayers.Count;
						AddPlayer(m_MyPlayer);
					}
				}
			}

			m_MyPlayer.m_Index = TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex;
			
			m_MyPlayer.m_Level = savedata.GetLevel();
			m_MyPlayer.m_Nickname = savedata.m_NickName;
			m_MyPlayer.m_NickFont = savedata.m_NickFont;
			m_MyPlayer.m_PortraitCode = savedata.m_PortraitCode;
			m_MyPlayer.m_PortraitURL = savedata.m_PortraitURL;
			m_MyPlayer.m_Power = (int)savedata.m_PowerLevel;
			m_MyPlayer.m_Agility = (int)savedata.m_AgilityLevel;
			
			return m_MyPlayer;
		}
		public void SetMyRankPoint(int pt)
		{
			// 점수 변경.
			CGNRankingPlayer myplayer = UpdateMyPlayer();
			
			// The plain int is converted to the encrypted type, and RandomEncrypt is called on the
			// stored value right after assignment.
			myplayer.m_Point7 = (TALDELOR.StrTALDELOREncryptedInt)pt;
			myplayer.m_Point7.RandomEncrypt();
		}

		/// <summary>
		/// Resets every listed player. The local player is reset separately when it is not in the
		/// list, which is the case for league lists.
		/// </summary>
		public void InitRankings()
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				m_RankingPlayers[i].InitRanking();
			}
	
			if (GetMyPlayerInList() == null)
			{
				UpdateMyPlayer();
				m_MyPlayer.InitRanking();
			}
		}
		public void UpdateRankings()
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				m_RankingPlayers[i].UpdateRanking();
			}
		}
		
		/// <summary>
		/// Adds 100,000,000 for players using the app and 1,000,000,000 for players with a nonzero
		/// index. An app user with an index and 500 points gets 1,100,000,500, so it sorts above a
		/// non-app friend with 900 points.
		/// </summary>
		int GetFriendPriority(CGNRankingPlayer p)
		{
			int priority = 0;
			
			if (p.m_UsingThisApp)
				priority += 100000000;

			if (p.m_Index != 0)
				priority += 1000000000;

			return priority;
		}
		public void Sort()
		{
			// Sorts in descending order of priority plus points.
			m_RankingPlayers.Sort((CGNRankingPlayer p1, CGNRankingPlayer p2) =>
			{
				int s1 = GetFriendPriority(p1) + (int)p1.m_Point7;
				int s2 = GetFriendPriority(p2) + (int)p2.m_Point7;			

				return s2 - s1;
			});
			
			// After sorting, each player's m_RankingIndex equals its list position.
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				m_RankingPlayers[i].m_RankingIndex = i;
			}
		}
		/// <summary>
		/// Players with index 0 or less are skipped; BuildRankingPlayers creates friends with index
		/// 0 until GetPlayersInfo fills it in. Players with the same index collapse into one entry.
		/// </summary>
		public void ExportToRankingInfo()
		{
			m_RankingInfos.Clear();
			for (int i = m_RankingPlayers.Count, j = 0; j < i; j ++)
			{
				CGNRankingPlayer player = m_RankingPlayers[j];
				
				if (player.m_Index <= 0)
					continue;
				
				CRankingOneInfo info = new CRankingOneInfo();

				info.SetupWithRankingPlayer(player);

				m_RankingInfos[player.m_Index] = info;
			}

			UpdateMyPlayer();
			m_MyRankingInfo.SetupWithRankingPlayer(m_MyPlayer);
		}
		/// <summary>
		/// Runs the change check for each player, and for the local player when it is outside the
		/// list, then saves. Every league rebuild therefore persists the list.
		/// </summary>
		public void CheckRankChanges()
		{
			for (int i = 0; i < m_RankingPlayers.Count; i ++)
			{
				m_RankingPlayers[i].CheckRankingChange();
			}
			
			if (GetMyPlayerInList() == null)
			{
				UpdateMyPlayer();
				m_MyPlayer.CheckRankingChange();
			}
			
			Save();
		}
	};

	public CGNRankingManager()
	{
		s_Singleton.Set(this);

		// This cipher encrypts nickname, portrait URL and score fields in requests and decrypts
		// the same fields in replies.
		m_AES = new TALDELOR.CLHSAES256("REPLACE_WITH_32_CHAR_AES_KEY_000");

		// Both branches use the same path under the server URL.
		if (CGNCommon.s_Edition == CGNCommon.EEdition.ED_CHINA)
		{						   
			s_URL = CGNCommon.s_ServerURL + "/sc/";
		}
		else
		{
			s_URL = CGNCommon.s_ServerURL + "/sc/";
		}
	
		s_URL_SetMyInfo = s_URL + "setrankinfo.php";
		s_URL_GetFriendsInfo = s_URL + "getfriendsinfo.php";
		s_URL_GetFriendsScore = s_URL + "getfriendspt7.php";
		s_URL_AddMyScore = s_URL + "updaterank2.php";
		s_URL_SendMessage = s_URL + "sendmessage.php";
	}

	public void Dispose()
	{
		s_Singleton.Reset();
	}

	/// <summary>
	/// Any game type other than leagues 1 to 3 maps to the league 0 list.
	/// </summary>
	public CRankingList GetRankingList(CGNStageBase.EGameType gametype)
	{
		switch (gametype)
		{
		case CGNStageBase.EGameType.GAME_LEAGUE1:	
			return m_League1TopRankingList;
		case CGNStageBase.EGameType.GAME_LEAGUE2:	
			return m_League2TopRankingList;
		case CGNStageBase.EGameType.GAME_LEAGUE3:	
			return m_League3TopRankingList;
		default:
			return m_League0TopRankingList;
		}
	}
	
	/// <summary>
	/// Replaces the friends list with the local player, if found, followed by up to 300 friends
	/// taken from the end of the input. With 350 friends, i runs from 349 down to 50.
	/// </summary>
	public void BuildRankingPlayers(List<TALDELOR.CLHSSocialBase.CFriendInfo> players)
	{
		// Done before the clear so the existing local player object stays in the rebuilt list.
		CGNRankingPlayer myplayer = GetMyPlayerFromFriendList();
		
		m_FriendsRankingList.m_RankingPlayers.Clear();
		
		if (myplayer != null)
			m_FriendsRankingList.AddPlayer(myplayer);
		
		int count = players.Count;
		const int maxfriends = 300;
		
		if (count > maxfriends) count = maxfriends;
		
		for (int i = players.Count - 1; i >= players.Count - count; i --)
		{
			// Index 0 marks a friend whose server index is not yet known; GetPlayersInfo fills it
			// in.
			CGNRankingPlayer player = new CGNRankingPlayer(m_FriendsRankingList, 0, players[i].m_ID);

			player.m_RawSocialID = players[i].m_RawSocialID;

			player.m_Nickname = players[i].m_Nickname;
			player.m_PortraitURL = players[i].m_PortraitURL;
			player.m_UsingThisApp = players[i].m_UsingThisApp;

			player.m_RankingIndex = m_FriendsRankingList.m_RankingPlayers.Count;
			
			// The friends list matches on ID, so a repeated friend ID updates the earlier entry
			// instead of adding a second one.
			m_FriendsRankingList.AddPlayer(player);
		}
	}
	/// <summary>
	/// Weights leagues 0 to 3 by 1, 5, 25 and 125. Scores of 10, 4, 2 and 1 give 10 + 20 + 50 + 125
	/// = 205. Each league list must already have m_MyPlayer, which _SetupTopRankersAndMyRank sets
	/// through SetMyRankPoint.
	/// </summary>
	void SetMyOverallScore()
	{
		int allscore = 
			(int)m_League0TopRankingList.m_MyPlayer.m_Point7
			+ (int)m_League1TopRankingList.m_MyPlayer.m_Point7 * 5
			+ (int)m_League2TopRankingList.m_MyPlayer.m_Point7 * 25
			+ (int)m_League3TopRankingList.m_MyPlayer.m_Point7 * 125;
		
		m_FriendsRankingList.SetMyRankPoint(allscore);
	}
	/// <summary>
	/// With ranks, rebuilds the list from server rows; with null, rebuilds it from the saved
	/// snapshot in m_RankingInfos. It then ranks the players, sets the local score and rank, and
	/// checks changes, which also saves the list.
	/// </summary>
	void _SetupTopRankersAndMyRank(CRankingList ranklist, object[] ranks, int pt7, int myrank)
	{
		if (ranks != null)
		{
			ranklist.m_RankingPlayers.Clear();
			
			for (int j = 0; j < ranks.Length; j ++)
			{
				// Each row is positional: index, encrypted nickname, font, encrypted portrait URL,
				// level, score.
				object[] playerinfo = (object[])ranks[j];
				
				// Going through ToString accepts the value whether the reader produced a number or
				// a string.
				long index = Convert.ToInt64(playerinfo[0].ToString());
				string nickname = (string)playerinfo[1];
				string nickfont = (string)playerinfo[2];
				string portraiturl = (string)playerinfo[3];
				int level = Convert.ToInt32(playerinfo[4].ToString());
				int score = Convert.ToInt32(playerinfo[5].ToString());
				
				// The ID is empty because league lists match players by index.
				CGNRankingPlayer rankedplayer = new CGNRankingPlayer(ranklist, index, string.Empty);
				
				rankedplayer.m_Index = index;
				rankedplayer.m_Nickname = m_AES.AESDecrypt256(nickname);
				rankedplayer.m_NickFont = nickfont;
				rankedplayer.m_PortraitURL = m_AES.AESDecrypt256(portraiturl);
				rankedplayer.m_Level = level;
				rankedplayer.m_Point7 = (TALDELOR.StrTALDELOREncryptedInt)score;

				ranklist.AddPlayer(rankedplayer);
				
			}
		}
		else
		{
			ranklist.m_RankingPlayers.Clear();

			foreach (KeyValuePair<long, CRankingList.CRankingOneInfo> pair in ranklist.m_RankingInfos)
			{
				CRankingList.CRankingOneInfo info = pair.Value;
				
				long index = pair.Key;
				
				CGNRankingPlayer rankedplayer = new CGNRankingPlayer(ranklist, index, string.Empty);
				
				rankedplayer.m_Index = index;
				rankedplayer.m_Nickname = info.m_Nickname;
				rankedplayer.m_NickFont = info.m_NickFont;
				rankedplayer.m_PortraitCode = info.m_PortraitCode;
				rankedplayer.m_PortraitURL = info.m_PortraitURL;
				rankedplayer.m_Level = info.m_Level;
				rankedplayer.m_Point7 = (TALDELOR.StrTALDELOREncryptedInt)info.m_RankingPoint;
				
				ranklist.AddPlayer(rankedplayer);
			}
		}
		
		ranklist.InitRankings();

		ranklist.Sort();

		ranklist.UpdateRankings();

		// Server data supplies the local score and rank; otherwise both come from the saved local
		// entry.
		if (ranks != null)
		{
			ranklist.SetMyRankPoint(pt7);
			ranklist.m_MyPlayer.m_CurrentRanking = myrank;
		}
		else
		{
			pt7 = ranklist.m_MyRankingInfo.m_RankingPoint;
			
			ranklist.SetMyRankPoint(pt7);
			ranklist.m_MyPlayer.m_CurrentRanking = ranklist.m_MyRankingInfo.m_Ranking;
		}
		
		ranklist.CheckRankChanges();
	}
	/// <summary>
	/// Null rebuilds all four leagues from their saved files. Otherwise "toprank", "PT7" and
	/// "total" are parallel arrays with one entry per league, and entries past the fourth are
	/// skipped. The league 0 list is shown in the UI afterwards.
	/// </summary>
	void SetupTopRankersAndMyRank(Dictionary<string, object> data)
	{
		if (data == null)
		{
			_SetupTopRankersAndMyRank(m_League0TopRankingList, null, 0, 0);
			_SetupTopRankersAndMyRank(m_League1TopRankingList, null, 0, 0);
			_SetupTopRankersAndMyRank(m_League2TopRankingList, null, 0, 0);
			_SetupTopRankersAndMyRank(m_League3TopRankingList, null, 0, 0);

			SetMyOverallScore();
			
			CGNCharUI.s_Singleton.m_Value.SetupRankingUI(m_League0TopRankingList, 0);

			return;
		}
		object[] ranksarr = (object[])data["toprank"];
		int[] pt7arr = (int[])data["PT7"];
		int[] totalarr = (int[])data["total"];
		
		for (int i = 0; i < ranksarr.Length; i ++)
		{
			CRankingList ranklist = null;
			
			switch (i)
			{
			case 0: ranklist = m_League0TopRankingList; break;
			case 1: ranklist = m_League1TopRankingList; break;
			case 2: ranklist = m_League2TopRankingList; break;
			case 3: ranklist = m_League3TopRankingList; break;
							
			default:
				continue;
			}

			_SetupTopRankersAndMyRank(ranklist, (object[])ranksarr[i], pt7arr[i], totalarr[i]);
		}
		
		SetMyOverallScore();
		
		CGNCharUI.s_Singleton.m_Value.SetupRankingUI(m_League0TopRankingList, 0);
	}
	void SetupMyWorldRank()
	{
		CGNCharUI.s_Singleton.m_Value.SetupMyWorldRanking();
	}
	
	/// <summary>
	/// Sets file names, optionally shows cached rankings first, then posts the profile. When
	/// rankings are requested and the reply succeeds, it rebuilds the leagues from the reply and
	/// may start the friends fetch.
	/// </summary>
	public IEnumerator SendMyRank(bool requestRankingAndFriendsinfo, bool nosendmydata)
	{
		// Names must be set before the Load calls below, because each list's file depends on its
		// name.
		m_FriendsRankingList.SetName(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + "Social");
		
		m_League0TopRankingList.SetName(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + "League0");
		m_League1TopRankingList.SetName(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + "League1");
		m_League2TopRankingList.SetName(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + "League2");
		m_League3TopRankingList.SetName(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex + "League3");

		if (requestRankingAndFriendsinfo)
		{
			m_League0TopRankingList.Load();
			m_League1TopRankingList.Load();
			m_League2TopRankingList.Load();
			m_League3TopRankingList.Load();
			
			SetupTopRankersAndMyRank(null);
			SetupMyWorldRank();
		}
				
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		
		CGNTeamManagerBase tman = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		
		string nickname, nickfont, portraiturl;
		int portraitcode;
		
		savedata.GetProfileForExport(out nickname, out nickfont, out portraitcode, out portraiturl);
			
		StringBuilder getParams = new StringBuilder();

		getParams.AppendFormat("uid={0}", TALDELOR.CLHSCommonDatum.s_UID);
		
		// With nosendmydata only the UID is sent. noranking is 0 when rankings are requested and 1
		// otherwise.
		if (!nosendmydata)
		{
			getParams.AppendFormat("&ix={0}", TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex);
			getParams.AppendFormat("&lv={0}", savedata.GetLevel());
			getParams.AppendFormat("&nn={0}", WWW.EscapeURL(m_AES.AESEncrypt256(nickname)));
			getParams.AppendFormat("&nnfont={0}", savedata.m_NickFont);
			getParams.AppendFormat("&pr={0}", savedata.m_PortraitCode);
			getParams.AppendFormat("&prurl={0}", WWW.EscapeURL(m_AES.AESEncrypt256(portraiturl)));
			getParams.AppendFormat("&str={0}", savedata.m_PowerLevel);
			getParams.AppendFormat("&agl={0}", savedata.m_AgilityLevel);
			getParams.AppendFormat("&noranking={0}", requestRankingAndFriendsinfo ? 0 : 1);
		}

		TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
		
		// Suspends until the POST coroutine finishes and postresult is filled.
		yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_SetMyInfo, getParams.ToString())));

		string resultGet = postresult.m_ResultStr.Trim();
		
		if(resultGet == null)
		{
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "My setrank is failed.");
			yield break;
		}
		
		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			
			if(!data.ContainsKey("result"))
			{
				TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "My setrank is failed.");
				yield break;
			}
			
			// A result of 0 means success; any other value is logged and the coroutine ends.
			int result = (int)data["result"];
			
			if (result != 0)
			{
				TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_ERROR, "My setrank is failed: {0}", result);
				yield break;
			}

			// Top ranker
			if (requestRankingAndFriendsinfo)
			{
				SetupTopRankersAndMyRank(data);
				SetupMyWorldRank();
				
				// Friend info is fetched only after a successful rank reply, and in its own
				// coroutine.
				if (s_IsSocialEnabled)
					TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(GetPlayersInfo()));
			}
		}
		catch (Exception excep)
		{
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in SendMyRank: {0}", excep.ToString());
		}
	}
	
	/// <summary>
	/// Looks up the local player by user index and, when found, stores it as the friends list's
	/// m_MyPlayer.
	/// </summary>
	public CGNRankingPlayer GetMyPlayerFromFriendList()
	{
		CGNRankingPlayer player = m_FriendsRankingList.GetPlayer(TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex);
		
		if (player != null)
		{
			m_FriendsRankingList.m_MyPlayer = player;
		}
		
		return player;
	}

	/// <summary>
	/// Loads the friends snapshot, then asks the server about app-using friends in windows of 50
	/// consecutive list entries. With 120 entries the windows are 0-49, 50-99 and 100-119. A window
	/// whose entries are all self or non-app users sends no request.
	/// </summary>
	public IEnumerator GetPlayersInfo()
	{
		if (!s_IsSocialEnabled)
			yield break;

		m_FriendsRankingList.Load();

		CGNTeamManagerBase tman = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		
		int numplayers = 0;
		
		for (int i = 0; i < m_FriendsRankingList.m_RankingPlayers.Count; i += numplayers)
		{
			numplayers = m_FriendsRankingList.m_RankingPlayers.Count - i;
			
			if (numplayers > 50) numplayers = 50;
			
			int addedplayers = 0;
			
			StringBuilder players = new StringBuilder();
			for (int j = 0; j < numplayers; j ++)
			{
				CGNRankingPlayer player = m_FriendsRankingList.m_RankingPlayers[i + j];
													
				if (player.m_ID == TALDELOR.CLHSCommonDatum.s_UID)
					continue;
					
				if (!player.m_UsingThisApp)
					continue;
									
				if (players.Length != 0)
					players.AppendFormat(",{0}", player.m_ID);
				else
					players.Append(player.m_ID.ToString());
					
				addedplayers ++;
			}
		
			if (addedplayers == 0)
				continue;

			StringBuilder getParams = new StringBuilder();
			
			getParams.AppendFormat("list={0}", players.ToString());
			
			// Shows a progress message for the length of the request and clears it afterwards.
			CGNGame.s_CustomLoadingProgressMsg = TALDELOR.CLHSOutStringManager.s_Singleton.GetOutString("ingetfriendsinfo");
		
			TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
			yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_GetFriendsInfo, getParams.ToString())));

			CGNGame.s_CustomLoadingProgressMsg = string.Empty;
			
			string resultGet = postresult.m_ResultStr.Trim();
			
			if(resultGet == null)
				yield break;
				
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				
				if(!data.ContainsKey("result"))
					yield break;
				
				int result = (int)data["result"];

				if (result != 0)
					yield break;
				
				object[] info = (object[])data["info"];
										
				if (info == null)
					yield break;
					
				for (int j = 0; j < info.Length; j ++)
				{
					Dictionary<string, object> playerinfo = (Dictionary<string, object>)info[j];
					
					// Matches by string ID. Filling m_Index here makes the friend eligible for
					// export and for GetPlayersScore.
					string id = (string)playerinfo["UID"];									
					
					if (string.IsNullOrEmpty(id))
						continue;
						
					CGNRankingPlayer player = m_FriendsRankingList.GetPlayer(id);
					
					if (player == null)
						continue;
					
					string levelstr = (string)playerinfo["LV"];

					player.m_Index = Convert.ToInt64((string)playerinfo["IX"]);
					// An empty level string becomes 0.
					player.m_Level = string.IsNullOrEmpty(levelstr) ? 0 : Convert.ToInt32(levelstr);
					player.m_Nickname = m_AES.AESDecrypt256((string)playerinfo["NN"]);
					player.m_NickFont = (string)playerinfo["NNFont"];
					player.m_PortraitCode = Convert.ToInt32((string)playerinfo["PR"]);
					player.m_PortraitURL = m_AES.AESDecrypt256((string)playerinfo["PRURL"]);
					player.m_Power = Convert.ToInt32((string)playerinfo["STR"]);
					player.m_Agility = Convert.ToInt32((string)playerinfo["AGL"]);
					
					player.SetOverallScore(playerinfo);
					
					player.m_UsingThisApp = true;
				}
			}
			catch (Exception excep)
			{
				TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in GetPlayersInfo: {0}", excep.ToString());
			}
		}

		// Ranks the list without CheckRankChanges, so nothing is saved here; the UI, if present,
		// runs its own change check.
		m_FriendsRankingList.InitRankings();
		m_FriendsRankingList.Sort();
		m_FriendsRankingList.UpdateRankings();

		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.CheckAllFriendsRankingChange();
		}
	}
	
	/// <summary>
	/// Unlike GetPlayersInfo, each request collects up to 50 eligible friends, and skipped entries
	/// do not count toward that limit. Only friends with a known index who use the app are
	/// eligible.
	/// </summary>
	public IEnumerator GetPlayersScore()
	{
		if (!s_IsSocialEnabled)
			yield break;
			
		CGNTeamManagerBase tman = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
		
		int i = 0;
						
		while (i < m_FriendsRankingList.m_RankingPlayers.Count)
		{
			StringBuilder players = new StringBuilder();
			
			int numplayers = 0;
			int j = 0;
			for (; j < m_FriendsRankingList.m_RankingPlayers.Count - i; j ++)
			{
			
				if (numplayers >= 50)
					break;
					
				CGNRankingPlayer player = m_FriendsRankingList.m_RankingPlayers[i + j];

				if (player.m_ID == TALDELOR.CLHSCommonDatum.s_UID)
					continue;
					
				if (player.m_Index == 0 || !player.m_UsingThisApp)
					continue;

				if (players.Length != 0)
					players.AppendFormat(",{0}", player.m_ID);
				else
					players.Append(player.m_ID.ToString());
			
				numplayers ++;
			}
			
			// Advances by the number of entries scanned, not the number added, so the next request
			// starts after the last entry examined.
			i += j;

			StringBuilder getParams = new StringBuilder();
			
			getParams.AppendFormat("list={0}", players.ToString());
			
			TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
			yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_GetFriendsScore, getParams.ToString())));

			string resultGet = postresult.m_ResultStr.Trim();
			
			if(resultGet == null)
				yield break;
				
			try
			{
				JsonReader reader = new JsonReader(resultGet);
				Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
				
				if(!data.ContainsKey("result"))
					yield break;
				
				int result = (int)data["result"];

				if (result != 0)
					yield break;
				
				object[] scores = (object[])data["info"];
										
				if (scores == null)
					yield break;
					
				for (j = 0; j < scores.Length; j ++)
				{
					Dictionary<string, object> score = (Dictionary<string, object>)scores[j];
					
					// Score replies are matched by numeric index, not by ID.
					long userindex = Convert.ToInt64((string)score["IX"]);
					
					CGNRankingPlayer player = m_FriendsRankingList.GetPlayer(userindex);
					
					if (player == null)
						continue;
					
					player.SetOverallScore(score);
				}
			}
			catch (Exception excep)
			{
				TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in GetPlayersScore: {0}", excep.ToString());
			}
		}

		m_FriendsRankingList.Sort();
		m_FriendsRankingList.UpdateRankings();
		
		if (CGNCharUI.s_Singleton.m_Value != null)
		{
			CGNCharUI.s_Singleton.m_Value.CheckAllFriendsRankingChange();
		}
	}
	
	/// <summary>
	/// Posts a finished game's score for one league: leagues 1 to 3 send codes 1 to 3, and
	/// everything else sends 0. The reply holds one top-ranker array with a scalar score and rank,
	/// and these rebuild only that league's list.
	/// </summary>
	public IEnumerator AddMyScore(CGNStageBase.EGameType gametype, int score, int level)
	{
		CRankingList ranklist = GetRankingList(gametype);
	
		int leaguecode = 0;

		switch (gametype)
		{
		case CGNStageBase.EGameType.GAME_LEAGUE1:	leaguecode = 1; break;
		case CGNStageBase.EGameType.GAME_LEAGUE2:	leaguecode = 2; break;
		case CGNStageBase.EGameType.GAME_LEAGUE3:	leaguecode =3; break;
		}

		CGNTeamManagerBase tman = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

		CGNRankingPlayer myplayer = ranklist.UpdateMyPlayer();

		StringBuilder getParams = new StringBuilder();
		
		getParams.AppendFormat("&uid={0}", TALDELOR.CLHSCommonDatum.s_UID);
		getParams.AppendFormat("&std={0}", leaguecode);
		getParams.AppendFormat("&ascore={0}", WWW.EscapeURL(m_AES.AESEncrypt256(score.ToString())));
		// The total is the new score plus the current stored points; 300 on top of 1200 sends
		// ascore "300" and tscore "1500", each encrypted and URL-escaped.
		getParams.AppendFormat("&tscore={0}", WWW.EscapeURL(m_AES.AESEncrypt256((score + (int)myplayer.m_Point7).ToString())));
		getParams.AppendFormat("&lv={0}", level);
		
		TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
		
		yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_AddMyScore, getParams.ToString())));

		string resultGet = postresult.m_ResultStr.Trim();
			
		if(resultGet == null)
			yield break;

		try
		{
			JsonReader reader = new JsonReader(resultGet);
			Dictionary<string, object> data = (Dictionary<string, object>)reader.Deserialize();
			
			if(!data.ContainsKey("result"))
				yield break;
			
			int result = (int)data["result"];

			if (result != 0)
				yield break;

			object[] ranks = (object[])data["toprank"];
			int pt7 = (int)data["PT7"];
			int myrank = (int)data["total"];

			// The league list is rebuilt and saved before the UI and the overall friends score are
			// refreshed.
			_SetupTopRankersAndMyRank(ranklist, ranks, pt7, myrank);
			
			CGNCharUI.s_Singleton.m_Value.SetupRankingUI(ranklist, 0);
					
			SetupMyWorldRank();
		
			SetMyOverallScore();
			
			m_MyScoreAdded = true;
		}
		catch (Exception excep)
		{
			TALDELOR.CLHSErrorManager.ShowMessage(TALDELOR.CLHSErrorManager.EType.MSG_EXCEPTION, "Exception is invoked in AddMyScore: {0}", excep.ToString());
		}
	}
	
	public void ResetMyScore()
	{
	}

	/// <summary>
	/// With a friend given, sends one message to that friend's ID. Otherwise it sends to app-using
	/// friends other than self in batches of up to 50, advancing as GetPlayersScore does. Replies
	/// are trimmed but not otherwise inspected.
	/// </summary>
	public IEnumerator SendUserMessage(CGNRankingPlayer friend, string msg, string url1, string url2)
	{
		if (!s_IsSocialEnabled)
			yield break;
			
		CGNTeamManagerBase tman = (CGNTeamManagerBase)TALDELOR.CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;

		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;

		// Null message or URL arguments become empty strings before escaping.
		string params1 = string.Format("sessionID={0}&userID={1}&nn={2}&nnfont={3}&msg={4}&url1={5}&url2={6}", TALDELOR.CLHSNetworkPlayerManagerBase.s_MySessionID, TALDELOR.CLHSNetworkPlayerManagerBase.s_MyUserIndex, WWW.EscapeURL(m_AES.AESEncrypt256(savedata.m_NickName)), savedata.m_NickFont, WWW.EscapeURL(msg ?? string.Empty), WWW.EscapeURL(url1 ?? string.Empty), WWW.EscapeURL(url2 ?? string.Empty));

		if (friend != null)
		{
			StringBuilder getParams = new StringBuilder();
			
			getParams.AppendFormat("{0}&flist={1}", params1, friend.m_ID);
			
			TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
			yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_SendMessage, getParams.ToString())));

			string resultGet = postresult.m_ResultStr.Trim();
		}
		else
		{
			int i = 0;
			while (i < m_FriendsRankingList.m_RankingPlayers.Count)
			{
				StringBuilder players = new StringBuilder();
				
				int numplayers = 0;
				int j = 0;
				for (; j < m_FriendsRankingList.m_RankingPlayers.Count - i; j ++)
				{
					if (numplayers >= 50)
						break;
						
					CGNRankingPlayer player = m_FriendsRankingList.m_RankingPlayers[i + j];

					if (player.m_ID == TALDELOR.CLHSCommonDatum.s_UID)
						continue;
					
					if (!player.m_UsingThisApp)
						continue;

					if (players.Length != 0)
						players.AppendFormat(",{0}", player.m_ID);
					else
						players.Append(player.m_ID);
				
					numplayers ++;
				}
			
				i += j;

				StringBuilder getParams = new StringBuilder();

				getParams.AppendFormat("{0}&flist={1}", params1, players.ToString());
				
				TALDELOR.CLHSNetwork.CWWWPostResult postresult = new TALDELOR.CLHSNetwork.CWWWPostResult();
				yield return TALDELOR.CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(TALDELOR.CLHSFrameworkBase.FrameworkCoroutine(tman.WWWPost(postresult, s_URL_SendMessage, getParams.ToString())));

				string resultGet = postresult.m_ResultStr.Trim();
			}
		}
	}
};
