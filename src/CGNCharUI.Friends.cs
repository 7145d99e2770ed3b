/*
 * Drives the friend screens of the character UI: the friend ranking list, a multi-invite panel of
 * friends not yet using the app, a panel of reversing friends, and the gift, invite, friend-play
 * and like flows. ShowFriendUI chains the popups in order: multi-invite (tried once while
 * m_MultiInviteUIShown stays set), then reversing friends, then the paged friend panel. Closing
 * either popup calls ShowFriendUI again, which moves on to the next one. Gift, invite and
 * friend-play each open a yes/no box held in m_CharUIMessageBox, check the choice again when it is
 * answered, and start team manager coroutines whose results come back through the callbacks here.
 * Both popups reuse m_aRequestURLFriends to ask for portrait URLs, and FriendPicURLReceived sends
 * each arriving URL to whichever row shows that friend.
 */
using UnityEngine;
using TALDELOR;
using System;
using System.Collections.Generic;

public partial class CGNCharUI : IDisposable
{
	void BuildFriendList(List<CLHSSocialBase.CFriendInfo> friends)
	{
		CGNRankingManager.s_Singleton.m_Value.BuildRankingPlayers(friends);
	}

	/// <summary>
	/// Clears the portrait code and stores the URL on the ranking player so that the URL is used.
	/// Each of the three UI loops stops at its first row with the same raw social ID, so only one
	/// row per list is updated.
	/// </summary>
	void FriendPicURLReceived(CLHSSocialBase.CFriendInfo friendinfo)
	{
		CGNRankingPlayer player = CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.GetPlayerWithRawSocialID(friendinfo.m_RawSocialID);
		if(player != null)
		{
			player.m_PortraitCode = 0;
			player.m_PortraitURL = friendinfo.m_PortraitURL;
		}
		for(int i=0; i<m_FriendListUI.GetNumContents(); ++i)
		{
			CFriendListUI.CFriendOneUI ui = (CFriendListUI.CFriendOneUI)m_FriendListUI.GetContent(i);
			if(ui.m_Friend.m_RawSocialID == friendinfo.m_RawSocialID)
			{
				ui.m_Portrait.SetURL(friendinfo.m_PortraitURL);
				ui.m_Portrait.ShowTexture();
				break;
			}
		}
		for(int i=0; i<m_aMultiInviteUIs.Length; i++)
		{
			CMultiInviteFriendOneUI inviteui = m_aMultiInviteUIs[i];
			if(inviteui != null)
			{
				if(inviteui.m_Friend != null)
				{
					if(inviteui.m_Friend.m_RawSocialID == friendinfo.m_RawSocialID)
					{
						inviteui.m_Portrait.SetURL(friendinfo.m_PortraitURL);
						inviteui.m_Portrait.ShowTexture();
						break;
					}
				}
			}
		}
		for(int i=0; i<m_aReversingFriendUIs.Length; i++)
		{
			CReversingFriendOneUI reversingUI = m_aReversingFriendUIs[i];
			if(reversingUI != null)
			{
				if(reversingUI.m_Friend != null)
				{
					if(reversingUI.m_Friend.m_RawSocialID == friendinfo.m_RawSocialID)
					{
						reversingUI.m_Portrait.SetURL(friendinfo.m_PortraitURL);
						reversingUI.m_Portrait.ShowTexture();
						break;
					}
				}
			}
		}
	}

	public void CheckAllFriendsRankingChange()
	{
		if(m_FriendListUI != null)
		{
			m_FriendListUI.CheckAllRankingChange();
		}
	}

	/// <summary>
	/// Does nothing while the social session is closed or while any modal window is open, so a
	/// popup that is showing is never covered.
	/// </summary>
	void ShowFriendUI()
	{
		if(m_Facebook == null || !m_Facebook.IsSessionOpened())
		{
			return;
		}

		if(CLHSNGUIModalWindowBase.s_CurrentModalWindow != null)
		{
			return;
		}

		// The flag is set even when ShowMultiInviteUI finds no one to invite, so the automatic
		// multi-invite is tried only once while the flag stays set.
		if(!m_MultiInviteUIShown)
		{
			m_MultiInviteUIShown = true;
			ShowMultiInviteUI();
		}

		// The panel is active only when ShowMultiInviteUI found invitable friends. In that case
		// the reversing and friend panels wait until it is closed.
		if(!m_MultiInvitePanel.activeInHierarchy)
		{
			if(!CheckAndShowReversingFriends())
			{
				HideUIsForPopup();

				m_FriendPanel.SetActive(true);


				CGNRankingManager rankingmanager = CGNRankingManager.s_Singleton.m_Value;
				if(rankingmanager != null)
				{
					// A negative page means the list has not been set up yet. It opens on the page
					// with the local player, at 25 entries per page: ranking index 57 gives page
					// 2.
					if(m_FriendListUI.m_CurrentPage < 0)
					{
						CGNRankingPlayer player = rankingmanager.GetMyPlayerFromFriendList();
						if(player != null)
						{
							SetupFriendsUI(player.m_RankingIndex / 25);
						}
					}
				}
				else
				{
					// With no ranking manager there are no pages, so paging is turned off and each
					// effect follows its button's enabled state.
					m_FriendPreviousButton.m_Component.isEnabled = false;
					m_FriendNextButton.m_Component.isEnabled = false;
					m_FriendPreviousEffect.SetActive(m_FriendPreviousButton.m_Component.isEnabled);
					m_FriendNextEffect.SetActive(m_FriendNextButton.m_Component.isEnabled);
				}
			}
		}
	}

	/// <summary>
	/// Returns false, leaving the panel hidden, when there is no ranking manager or no invitable
	/// friend. Otherwise it fills the invite slots, asks for their portrait URLs, resets the invite
	/// counters and shows the panel over the other UIs.
	/// </summary>
	public bool ShowMultiInviteUI()
	{
		CGNRankingManager rankingmanager = CGNRankingManager.s_Singleton.m_Value;
		if(rankingmanager == null)
		{
			return false;
		}
		List<CGNRankingPlayer> multiinvitables = new List<CGNRankingPlayer>();
		for(int i=0; i<rankingmanager.m_FriendsRankingList.m_RankingPlayers.Count; ++i)
		{
			CGNRankingPlayer player = rankingmanager.m_FriendsRankingList.m_RankingPlayers[i];
			if(IsInvitable(player))
			{
				multiinvitables.Add(player);
			}
		}
		// All slots are hidden first, so a slot left over from an earlier call can't stay visible.
		// The later activeSelf loop relies on this to tell filled slots from empty ones.
		for(int i=0; i<m_aMultiInviteUIs.Length; i++)
		{
			m_aMultiInviteUIs[i].m_GameObject.SetActive(false);
		}

		if(multiinvitables.Count == 0)
		{
			return false;
		}

		if(multiinvitables.Count <= m_aMultiInviteUIs.Length)
		{
			for(int i=0; i<multiinvitables.Count; i++)
			{
				m_aMultiInviteUIs[i].SetFriend(multiinvitables[i]);
				m_aMultiInviteUIs[i].m_GameObject.SetActive(true);
				m_aMultiInviteUIs[i].m_CheckBox.value = false;
			}
		}
		else
		{
			// random choose
			for(int i=0; i<m_aMultiInviteUIs.Length; i++)
			{
				// Random.value can be exactly 1, so subtracting 0.01 keeps the index below Count:
				// with 5 candidates the product is at most 4.99, which truncates to 4. The chosen
				// candidate is removed, so no friend fills two slots.
				int index = (int)(UnityEngine.Random.value * (multiinvitables.Count - 0.01f));
				CGNRankingPlayer friend = multiinvitables[index];
				multiinvitables.RemoveAt(index);
				m_aMultiInviteUIs[i].SetFriend(friend);
				m_aMultiInviteUIs[i].m_GameObject.SetActive(true);
				m_aMultiInviteUIs[i].m_CheckBox.value = false;
			}
		}
		// The request array is index-aligned with the slots. Entries for hidden slots stay null,
		// so it must be at least as long as m_aMultiInviteUIs.
		for(int i=0; i<m_aRequestURLFriends.Length; i++)
		{
			m_aRequestURLFriends[i] = null;
		}
		for(int i=0; i<m_aMultiInviteUIs.Length; i++)
		{
			if(m_aMultiInviteUIs[i].m_GameObject.activeSelf)
			{
				m_aRequestURLFriends[i] = m_Facebook.GetFriend(m_aMultiInviteUIs[i].m_Friend.m_RawSocialID);
			}
		}
		m_Facebook.RetrieveFriendsPicURLs(m_aRequestURLFriends);

		m_NumInviteSuccess = m_NumInviteFail = 0;

		HideUIsForPopup();

		m_MultiInvitePanel.SetActive(true);

		return true;
	}

	/// <summary>
	/// Shows at most as many reversing friends as there are slots, then clears the whole list. Any
	/// extra entries are dropped, and a later ShowFriendUI call moves on to the friend panel.
	/// </summary>
	bool CheckAndShowReversingFriends()
	{
		if(m_ReversingFriends.Count == 0)
		{
			return false;
		}
		for(int i=0; i<m_aReversingFriendUIs.Length; i++)
		{
			m_aReversingFriendUIs[i].m_GameObject.SetActive(false);
		}
		for(int i=0; i<m_ReversingFriends.Count; i++)
		{
			if(i >= m_aReversingFriendUIs.Length)
			{
				break;
			}
			m_aReversingFriendUIs[i].SetFriend(m_ReversingFriends[i]);
			m_aReversingFriendUIs[i].m_GameObject.SetActive(true);
		}
		// Uses the same request array as the multi-invite panel, cleared and then filled by slot
		// index.
		for(int i=0; i<m_aRequestURLFriends.Length; i++)
		{
			m_aRequestURLFriends[i] = null;
		}
		for(int i=0; i<m_aReversingFriendUIs.Length; i++)
		{
			if(m_aReversingFriendUIs[i].m_GameObject.activeSelf)
			{
				m_aRequestURLFriends[i] = m_Facebook.GetFriend(m_aReversingFriendUIs[i].m_Friend.m_RawSocialID);
			}
		}
		m_Facebook.RetrieveFriendsPicURLs(m_aRequestURLFriends);

		HideUIsForPopup();

		m_ReversingFriendPanel.SetActive(true);

		m_ReversingFriends.Clear();
		return true;
	}

	public void FriendUIOutClicked()
	{
		m_FriendPanel.SetActive(false);
		PopupClosed();
	}

	/// <summary>
	/// Applies the current selection again and then redraws every row, so button states follow any
	/// change to gift or invite info.
	/// </summary>
	void RefreshFriendUI()
	{
		m_FriendListUI.ChangeSelectedIndex(m_FriendListUI.m_SelectedIndex);
		m_FriendListUI.UpdateAllUIs();
	}

	/// <summary>
	/// Maps the message-block check result to an int for the callback: -1 for a failed check, 1 for
	/// blocked, 0 for not blocked.
	/// </summary>
	public void CheckMessageBlockFailed(CGNRankingPlayer player, OnCheckMessageBlock onresult)
	{
		if(onresult != null)
		{
			onresult(player, -1);
		}
	}

	public void CheckMessageBlockSuccess(CGNRankingPlayer player, OnCheckMessageBlock onresult, bool block)
	{
		if(onresult != null)
		{
			onresult(player, (block?1:0));
		}
	}

	/// <summary>
	/// A friend can receive a gift only if they use the app, are not the local user, and m_Facebook
	/// reports the friend as giftable.
	/// </summary>
	bool IsGiftable(CGNRankingPlayer player)
	{
		if(player == null)
		{
			return false;
		}
		if(!player.m_UsingThisApp)
		{
			return false;
		}
		if(player.m_Index == CLHSNetworkPlayerManagerBase.s_MyUserIndex)
		{
			return false;
		}
		if(m_Facebook == null)
		{
			return false;
		}

		if(!m_Facebook.IsFriendGiftable(player.m_RawSocialID, 1))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drops the reference once the failure box is closed, so DestroyCharUIMessageBox will not act
	/// on it again.
	/// </summary>
	void SocialFailResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
	}

	/// <summary>
	/// Any nonzero result, including -1 from a failed check, takes the blocked path. That path
	/// stores the current time as the gift request time, shows the failure box and redraws the
	/// list.
	/// </summary>
	void CheckMessageBlockForGift(CGNRankingPlayer player, int block)
	{
		if(block == 0)
		{
			// The gift request is made first and the server gift follows through
			// OnProcessGiftSuccess. On this path the gift button stays disabled.
			m_Facebook.RequestGift(player.m_RawSocialID);
			OnProcessGiftSuccess(player.m_RawSocialID);
		}
		else
		{
			m_Facebook.SetGiftReqInfo(player.m_RawSocialID, CLHSTime.GetCurrentDateTime());
			OnProcessGiftFailed(player.m_RawSocialID, "TALDELOR", "facebookmsgerror_targetmsgblocked");
			RefreshFriendUI();
		}
	}

	/// <summary>
	/// The selected friend is read and checked again on Yes, because the state may have changed
	/// while the box was open. The gift button is disabled before the block check so the gift can't
	/// be sent twice.
	/// </summary>
	void GiftMessageBoxResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			CGNRankingPlayer player = m_FriendListUI.GetSelectedFriend();
			if(!IsGiftable(player))
			{
				return;
			}

			m_GiftButton.m_Component.isEnabled = false;

			CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
			CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.CheckMessageBlock(player, CheckMessageBlockForGift), false));
		}
	}

	/// <summary>
	/// Opens a yes/no box with the selected friend's nickname in the localized text.
	/// m_ConvertToOutString is false because the text is already localized.
	/// </summary>
	public void GiftClicked()
	{
		// show check box
		CGNRankingPlayer player = m_FriendListUI.GetSelectedFriend();
		if(!IsGiftable(player))
		{
			return;
		}

		DestroyCharUIMessageBox();

		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = GetUICamera();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 250f;
		param.m_FontSize = 16;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_YesButton = true;
		param.m_NoButton = true;
		param.m_ConvertToOutString = false;

		string message = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"query_gift");
		message = message.Replace("{}", player.m_Nickname);
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, GiftMessageBoxResult);
	}

	/// <summary>
	/// If the friend isn't in the friends ranking list, nothing is sent to the server and the list
	/// is not redrawn.
	/// </summary>
	void OnProcessGiftSuccess(string id)
	{
		CGNRankingPlayer player = CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.GetPlayerWithRawSocialID(id);
		if(player == null)
		{
			return;
		}
		RefreshFriendUI();
		CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.SendGift(player), false));
	}
	/// <summary>
	/// Enables the gift button again and always shows the fixed failure key, which is converted
	/// because m_ConvertToOutString is true. The id, status and msg arguments are not used.
	/// </summary>
	void OnProcessGiftFailed(string id, string status, string msg)
	{
		m_GiftButton.m_Component.isEnabled = true;
		
		string message = "facebookmsgerror_msgfailed";
		DestroyCharUIMessageBox();

		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = GetUICamera();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 200f;
		param.m_Color = Color.red;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		param.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, SocialFailResult);
	}
	/// <summary>
	/// Finds the player by ranking index rather than raw ID, stores the date the server gave, and
	/// redraws the list.
	/// </summary>
	public void GiftRejectedBecauseDate(long index, DateTime date)
	{
		if(m_Facebook == null)
		{
			return;
		}
		CGNRankingPlayer player = CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.GetPlayer(index);
		if(player == null)
		{
			return;
		}
		m_Facebook.SetGiftReqInfo(player.m_RawSocialID, date);
		RefreshFriendUI();
	}

	/// <summary>
	/// Only a player with index 0 who doesn't use the app, has a non-empty raw social ID and is
	/// reported invitable by m_Facebook can be invited.
	/// </summary>
	bool IsInvitable(CGNRankingPlayer player)
	{
		if(player == null)
		{
			return false;
		}
		if(player.m_Index != 0 || player.m_UsingThisApp)
		{
			return false;
		}

		if(String.IsNullOrEmpty(player.m_RawSocialID))
		{
			return false;
		}
		if(m_Facebook == null)
		{
			return false;
		}

		if(!m_Facebook.IsFriendInvitable(player.m_RawSocialID, 1))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The invite button of the row is disabled, then the social invite and the server invite start
	/// together. The server's answer arrives later through the Invite result methods below.
	/// </summary>
	void InviteResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			CGNRankingPlayer player = m_FriendListUI.GetSelectedFriend();
			if(!IsInvitable(player))
			{
				return;
			}
			CFriendListUI.CFriendOneUI ui = m_FriendListUI.GetSelectedUI();
			if(ui != null)
			{
				ui.m_InviteButton.m_Component.isEnabled = false;
			}

			ProcessInvite(player.m_RawSocialID);
			OnProcessInviteSuccess(player.m_RawSocialID);
		}
	}

	/// <summary>
	/// Selects the row that holds the pressed button, so that InviteResult's GetSelectedFriend
	/// returns the same friend later. A button found in no row is ignored.
	/// </summary>
	public void InviteClicked(System.Object obj)
	{
		GameObject uibtn = ((UIButton)obj).gameObject;
		CFriendListUI.CFriendOneUI ui = m_FriendListUI.GetContainsOneUI(uibtn);
		if(ui == null)
		{
			return;
		}
		m_FriendListUI.ChangeSelectedIndex(ui.m_IndexInList);

		if(!IsInvitable(ui.m_Friend))
		{
			return;
		}

		DestroyCharUIMessageBox();

		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = GetUICamera();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 250f;
		param.m_FontSize = 16;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_YesButton = true;
		param.m_NoButton = true;
		param.m_ConvertToOutString = false;

		string message = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"query_invite");
		message = message.Replace("{}", ui.m_Friend.m_Nickname);
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, InviteResult);
	}

	void ProcessInvite(string rawid)
	{
		if(m_Facebook == null)
		{
			return;
		}
		
		CLHSOutStringManager outstrmgr = CLHSOutStringManager.s_Singleton;
		string title = outstrmgr.GetOutString((CLHSIndexedString)"invitetitle");
		string message = outstrmgr.GetOutString((CLHSIndexedString)"invitemessage");
		m_Facebook.RequestInvite(rawid, title, message);
	}

	/// <summary>
	/// Redraws the list and, if m_Facebook knows the friend, sends the server an invite with the
	/// friend's raw and stored IDs plus the local nickname and font from the save data.
	/// </summary>
	void OnProcessInviteSuccess(string id)
	{
		RefreshFriendUI();

		CLHSSocialBase.CFriendInfo info = m_Facebook.GetFriend(id);
		if(info == null)
		{
			return;
		}
		
		CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
		CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.InviteFriend(id, info.m_ID, savedata.m_NickName, savedata.m_NickFont), false));
	}

	/// <summary>
	/// Only acts while the multi-invite panel is open, so a single invite from the friend list ends
	/// here. Otherwise it invites the next checked friend, or closes the panel when none is left.
	/// </summary>
	void CheckMultiInviteAfterServer(string rawid)
	{
		if(!m_MultiInvitePanel.activeInHierarchy)
		{
			return;
		}
		if(!_InviteNextFriend(rawid))
		{
			MultiInviteCloseClicked();
		}
	}

	/// <summary>
	/// Stores the date the server gave as the invite request time, redraws, counts the attempt as a
	/// failure and moves the multi-invite chain on.
	/// </summary>
	public void InviteRejectedBecauseDate(string rawid, DateTime datetime)
	{
		if(m_Facebook == null)
		{
			return;
		}
		m_Facebook.SetInviteReqInfo(rawid, datetime);
		RefreshFriendUI();

		m_NumInviteFail++;
		CheckMultiInviteAfterServer(rawid);
	}
	public void InviteRejectedBecauseAlreadyExists(string rawid)
	{
		if(m_Facebook == null)
		{
			return;
		}
		
		// DateTime.MinValue is stored as the invite request time for a friend the server already
		// has.
		m_Facebook.SetInviteReqInfo(rawid, DateTime.MinValue);
		RefreshFriendUI();
		
		m_NumInviteFail++;
		CheckMultiInviteAfterServer(rawid);
	}

	/// <summary>
	/// Counts a success and moves the multi-invite chain on. Like the other Invite result methods,
	/// it does nothing while m_Facebook is null.
	/// </summary>
	public void InviteSuccess(string rawid)
	{
		if(m_Facebook == null)
		{
			return;
		}

		m_NumInviteSuccess++;
		CheckMultiInviteAfterServer(rawid);
	}

	public void InviteFailed(string rawid)
	{
		if(m_Facebook == null)
		{
			return;
		}

		m_NumInviteFail++;
		CheckMultiInviteAfterServer(rawid);
	}

	/// <summary>
	/// 0 sends the friend-play message and goes on to the match. Any other value, including -1 from
	/// a failed check, enables the button again and shows the failure box.
	/// </summary>
	void CheckMessageBlockForFriendPlay(CGNRankingPlayer player, int block)
	{
		if(block == 0)
		{
			if(m_Facebook != null)
			{
				CLHSSocialBase.CFriendInfo info = m_Facebook.GetFriend(player.m_RawSocialID);
				if(info != null)
				{
					CLHSOutStringManager outstrmgr = CLHSOutStringManager.s_Singleton;
					string title = outstrmgr.GetOutString((CLHSIndexedString)"friendplaytitle");
					string message = outstrmgr.GetOutString((CLHSIndexedString)"friendplaymessage");
					
					m_Facebook.RequestSendMessage(info.m_RawSocialID, title, message);
					OnProcessFriendPlayMessageSuccess(info.m_RawSocialID);
				}
			}
		}
		else
		{
			m_FriendPlayButton.m_Component.isEnabled = true;

			OnProcessFriendPlayMessageFailed(player.m_RawSocialID, "TALDELOR", "facebookmsgerror_targetmsgblocked");
		}
	}

	/// <summary>
	/// Reads the player without a null check, so callers must pass a non-null player, as both
	/// callers here do.
	/// </summary>
	public bool IsPlayableFriend(CGNRankingPlayer player)
	{
		if(!player.m_UsingThisApp)
		{
			return false;
		}
		if(player.m_Index == CLHSNetworkPlayerManagerBase.s_MyUserIndex)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks the selection again on Yes and disables the button until the block check answers.
	/// </summary>
	void FriendPlayGuideResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		
		if(result != CLHSUIDialog.EModalResult.MR_YES)
		{
			return;
		}
		
		CGNRankingPlayer player = m_FriendListUI.GetSelectedFriend();
		if(player == null)
		{
			return;
		}
		
		if(!IsPlayableFriend(player))
		{
			return;
		}
		
		m_FriendPlayButton.m_Component.isEnabled = false;
		
		CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.CheckMessageBlock(player, CheckMessageBlockForFriendPlay), false));
	}

	public void FriendPlayClicked()
	{
		CGNRankingPlayer player = m_FriendListUI.GetSelectedFriend();
		if(player == null)
		{
			return;
		}

		if(!IsPlayableFriend(player))
		{
			return;
		}
		
		m_GameSelectBilling = 0;
		
		DestroyCharUIMessageBox();
		
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_UICamera.GetComponent<UICamera>();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 250f;
		param.m_FontSize = 16;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_YesButton = true;
		param.m_NoButton = true;
		param.m_ConvertToOutString = false;

		string message = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"friendplayguide");
		message = message.Replace("{}", player.m_Nickname);

		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, FriendPlayGuideResult);
	}

	/// <summary>
	/// Enables the button again and, if the friend is in the friends ranking list, closes the
	/// friend panel. It stores a friend match with this player in the battle framework before
	/// GoMainTitle is called.
	/// </summary>
	void OnProcessFriendPlayMessageSuccess(string id)
	{
		m_FriendPlayButton.m_Component.isEnabled = true;
		CGNRankingPlayer player = CGNRankingManager.s_Singleton.m_Value.m_FriendsRankingList.GetPlayerWithRawSocialID(id);
		if(player == null)
		{
			return;
		}
		FriendUIOutClicked();
		
		m_Owner.m_GoBattle = true;
		CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_CreatingGameType = CGNStageBase.EGameType.GAME_FRIENDMATCH;
		CGNGame.s_Singleton.m_Value.m_BattleModeFramework.m_PlayingFriend = player;
		m_Owner.GoMainTitle(true);
	}
	/// <summary>
	/// Like OnProcessGiftFailed, always shows the fixed failure key, and the arguments are not
	/// used.
	/// </summary>
	void OnProcessFriendPlayMessageFailed(string id, string status, string msg)
	{
		m_FriendPlayButton.m_Component.isEnabled = true;

		string message = "facebookmsgerror_msgfailed";
		DestroyCharUIMessageBox();

		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = GetUICamera();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 200f;
		param.m_Color = Color.red;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		param.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, SocialFailResult);
	}

	public void FriendPreviousClicked()
	{
		SetupFriendsUI(m_FriendListUI.m_CurrentPage - 1);
	}

	public void FriendNextClicked()
	{
		SetupFriendsUI(m_FriendListUI.m_CurrentPage + 1);
	}

	public void LikeClicked()
	{
	}

	/// <summary>
	/// Tells the server about the like through a coroutine. pageid is not passed on.
	/// </summary>
	public void LikeForPageConfirmed(string pageid)
	{
		CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(teammanager.SendLike(), false));
	}

	void LikePageFailedMsgFunc(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
	}

	/// <summary>
	/// Shows the localized like_page_failed box, and LikePageFailedMsgFunc clears the reference
	/// when it closes.
	/// </summary>
	public void LikeForPageFailed(string pageid)
	{
		DestroyCharUIMessageBox();

		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = m_UICamera.GetComponent<UICamera>();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 200f;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_ConfirmButton = true;
		param.m_ConvertToOutString = true;
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage("like_page_failed", param, LikePageFailedMsgFunc);
	}

	public void AlreadyLiked()
	{
		m_LikeButton.m_GameObject.SetActive(false);
	}

	public void ProcessLikeSent()
	{
		m_LikeButton.m_GameObject.SetActive(false);
	}

	#region MultiInvite
	/// <summary>
	/// Walks the checked, active slots in order. With an empty id it invites the first one and
	/// returns true. Otherwise it skips slots up to the one whose raw ID matches, then invites the
	/// next checked slot. For example, with A, C and D checked and id C, it invites D. It returns
	/// false when no checked slot comes after id, or when id matches no checked slot.
	/// </summary>
	bool _InviteNextFriend(string id)
	{
		for(int i=0; i<m_aMultiInviteUIs.Length; i++)
		{
			if(m_aMultiInviteUIs[i].m_GameObject.activeInHierarchy && m_aMultiInviteUIs[i].m_CheckBox.value)
			{
				string rawid = m_aMultiInviteUIs[i].m_Friend.m_RawSocialID;
				if(string.IsNullOrEmpty(id))
				{
					ProcessInvite(rawid);
					OnProcessMultiInviteSuccess(rawid);
					return true;
				}
				else if(id == rawid)
				{
					id = null;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Yes disables the multi-invite button and starts the chain with the first checked friend. If
	/// none is left, the panel closes at once.
	/// </summary>
	void MultiInviteResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		if(result == CLHSUIDialog.EModalResult.MR_YES)
		{
			m_MultiInviteButton.m_Component.isEnabled = false;
			CGNSaveData savedata = CGNGame.s_Singleton.m_Value.m_SaveData;
			CGNTeamManagerBase teammanager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value as CGNTeamManagerBase;
			if(!_InviteNextFriend(null))
			{
				MultiInviteCloseClicked();
			}
 		}
	}

	/// <summary>
	/// Builds the confirmation text from the first checked friend's nickname and the count of the
	/// others: with 3 checked, {num} becomes 2. With nothing checked, no box opens.
	/// </summary>
	public void MultiInviteClicked()
	{
		if(m_Facebook == null)
		{
			return;
		}

		string friendnickname = null;
		int otherfriendcount = 0;
		for(int i=0; i<m_aMultiInviteUIs.Length; i++)
		{
			if(m_aMultiInviteUIs[i].m_GameObject.activeInHierarchy && m_aMultiInviteUIs[i].m_CheckBox.value)
			{
				if(friendnickname == null)
				{
					friendnickname = m_aMultiInviteUIs[i].m_Friend.m_Nickname;
				}
				else
				{
					otherfriendcount++;
				}
			}
		}
		if(friendnickname == null)
		{
			return;
		}

		DestroyCharUIMessageBox();
		
		CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
		param.Init();
		param.m_UICamera = GetUICamera();
		param.m_Z = -100.0f;
		param.m_Width = 350f;
		param.m_Height = 250f;
		param.m_FontSize = 16;
		param.m_Color = Color.green;
		param.m_Modal = true;
		param.m_YesButton = true;
		param.m_NoButton = true;
		param.m_ConvertToOutString = false;

		string message = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"query_multiinvite");
		message = message.Replace("{}", friendnickname).Replace("{num}", otherfriendcount.ToString());
		m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, MultiInviteResult);
	}

	void OnProcessMultiInviteSuccess(string id)
	{
		OnProcessInviteSuccess(id);
	}

	/// <summary>
	/// Runs after the failure count has been acknowledged. It closes the panel and calls
	/// ShowFriendUI, which goes on to reversing friends or the friend list.
	/// </summary>
	void MultiInviteCloseResult(CLHSUIDialog.EModalResult result)
	{
		m_CharUIMessageBox = null;
		m_MultiInvitePanel.SetActive(false);
		PopupClosed();
		ShowFriendUI();
	}

	/// <summary>
	/// With at least one failure, shows a confirm box first. Every '0' character in the localized
	/// text is replaced by the failure count, so a count of 3 turns "0" into "3".
	/// </summary>
	public void MultiInviteCloseClicked()
	{
		if(m_NumInviteFail > 0)
		{
			DestroyCharUIMessageBox();
			
			CLHSNGUIMessageBox.StrParam param = new CLHSNGUIMessageBox.StrParam();
			param.Init();
			param.m_UICamera = m_UICamera.GetComponent<UICamera>();
			param.m_Z = -100.0f;
			param.m_Width = 350f;
			param.m_Height = 200f;
			param.m_FontSize = 16;
			param.m_Color = new Color(1.0f, 0.5f, 0.5f, 1.0f);
			param.m_Modal = true;
			param.m_ConfirmButton = true;
			param.m_ConvertToOutString = false;
			
			string message = CLHSOutStringManager.s_Singleton.GetOutString((CLHSIndexedString)"multiinvitefail");
			message = message.Replace("0", m_NumInviteFail.ToString());
			m_CharUIMessageBox = CLHSNGUIMessageBox.ShowMessage(message, param, MultiInviteCloseResult);
		}
		else
		{
			m_MultiInvitePanel.SetActive(false);
			PopupClosed();
			ShowFriendUI();
		}
	}
	#endregion

	#region ReversingFriend

	/// <summary>
	/// Because CheckAndShowReversingFriends cleared its list, ShowFriendUI goes on to the friend
	/// panel unless new reversing friends were added.
	/// </summary>
	public void ReversingFriendCloseClicked()
	{
		m_ReversingFriendPanel.SetActive(false);
		PopupClosed();
		ShowFriendUI();
	}
	#endregion
}
