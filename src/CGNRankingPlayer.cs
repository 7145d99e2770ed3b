using System;
using System.Collections.Generic;
using TALDELOR;

// 랭킹 리스트의 한 사람: social identity, stats from the web service and the movement of the rank.
public class CGNRankingPlayer
{
	CGNRankingManager.CRankingList m_Owner;

	public long m_Index;
	public string m_ID;
	public string m_RawSocialID = string.Empty;
	public string m_Nickname = string.Empty;
	public string m_NickFont = string.Empty;
	public int m_PortraitCode;
	public string m_PortraitURL = string.Empty;
	public int m_Level;
	public int m_Power;
	public int m_Agility;
	public bool m_UsingThisApp;
	public StrTALDELOREncryptedInt m_Point7 = new StrTALDELOREncryptedInt(0);

	// 순위는 1부터, -1은 순위 없음
	public int m_CurrentRanking = -1;
	public int m_OldRankingBackup = -1;
	public int m_RankingIndex;
	public bool m_New;
	public int m_Diff;

	public CGNRankingPlayer(CGNRankingManager.CRankingList owner, long index, string id)
	{
		m_Owner = owner;
		m_Index = index;
		m_ID = id;
	}

	// The rank last saved with the owner's list is what the new rank is compared with.
	public void InitRanking()
	{
		CGNRankingManager.CRankingList.CRankingOneInfo info = null;
		if (this == m_Owner.m_MyPlayer)
		{
			info = m_Owner.m_MyRankingInfo;
		}
		else
		{
			m_Owner.m_RankingInfos.TryGetValue(m_Index, out info);
		}
		m_OldRankingBackup = info != null ? info.m_Ranking : -1;
	}

	// After the list is sorted: place in the list, from 1.
	public void UpdateRanking()
	{
		m_CurrentRanking = m_RankingIndex + 1;
	}

	public void CheckRankingChange()
	{
		m_New = m_OldRankingBackup < 0 && m_CurrentRanking >= 0;
		m_Diff = (m_New || m_CurrentRanking < 0) ? 0 : m_OldRankingBackup - m_CurrentRanking;
	}

	public void CopySocialAndRankingDataFrom(CGNRankingPlayer player)
	{
		m_RawSocialID = player.m_RawSocialID;
		m_Nickname = player.m_Nickname;
		m_NickFont = player.m_NickFont;
		m_PortraitCode = player.m_PortraitCode;
		m_PortraitURL = player.m_PortraitURL;
		m_UsingThisApp = player.m_UsingThisApp;
		m_Level = player.m_Level;
		m_Power = player.m_Power;
		m_Agility = player.m_Agility;
		m_Point7 = (int)player.m_Point7;
		m_Point7.RandomEncrypt();
	}

	// The friend's overall score: league points PT70..PT73 weighted 1, 5, 25, 125, as SetMyOverallScore weighs the player's own.
	public void SetOverallScore(Dictionary<string, object> info)
	{
		int score = 0;
		for (int league = 3; league >= 0; --league)
			score = score * 5 + Convert.ToInt32(info["PT7" + league].ToString());
		m_Point7 = score;
		m_Point7.RandomEncrypt();
	}

	// Up/down sprite and the size of the move, or "NEW" for a first rank; nothing for no rank.
	public static void CheckRankingChangeAndUpdateUI(int ranking, CLHSUIComponent<UILabel> label, CLHSUIComponent<UISprite> up, CLHSUIComponent<UISprite> down, bool isNew, int diff)
	{
		string text = ranking <= 0 ? string.Empty : isNew ? "NEW" : diff != 0 ? Math.Abs(diff).ToString() : string.Empty;
		label.m_Component.text = text;
		label.m_GameObject.SetActive(text.Length > 0);
		up.m_GameObject.SetActive(ranking > 0 && !isNew && diff > 0);
		down.m_GameObject.SetActive(ranking > 0 && !isNew && diff < 0);
	}
}
