/*
 * Holds the client-side model of betting: a group owns a list of betting infos, and each info owns
 * its items with the player's own stake per item. The network layer fills these objects, and the
 * checks here decide whether the UI may offer a bet or a reward claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TALDELOR;
using Pathfinding.Serialization.JsonFx;

public class CGNBettingInfo
{
    public const int c_MaxBettingItems = 5;

    public CGNBettingGroup m_ParentGroup;
    public int m_ID;
    // -1: none, 0:preparing, 1:started, 2:closing, 3:result, 4:closed
    public int m_State;
    public int m_ResultIndex;
    public string m_Title;
    public string m_Detail;
    public bool m_Rewarded;
    public DateTime m_DueDate;
    public int m_TotalValue;
    public int m_MaxBetting;

    public class CBettingItem
    {
        public int m_Index;
        public string m_Name;
        public int m_MyBetting;
        public int m_Value;
        // 0.0 ~ 1.0
        public double m_Ratio;
    }
    public List<CBettingItem> m_BettingItems = new List<CBettingItem>();
    
    public CGNBettingInfo()
    {}

    /// <summary>
    /// Searches by the m_Index stored on the item, which the loader numbers from 1, not by list
    /// position; it returns null when no item has that index.
    /// </summary>
    public CBettingItem GetBettingItem(int index)
    {
        for(int a=0; a<m_BettingItems.Count; a++)
        {
            if(m_BettingItems[a].m_Index == index)
                return m_BettingItems[a];
        }
        return null;
    }
    /// <summary>
    /// Already rewarded or state below 3 gives false. In state 3 only a stake on the winning item
    /// counts; in later states any stake counts, so in state 4 a bet of 0, 5, 0 is still
    /// rewardable.
    /// </summary>
    public bool IsRewardable()
    {
        if(m_Rewarded)  return false;
        if(m_State < 3) return false;
        if(m_State == 3)
        {
            // Item indices start at 1, so a result index of 0 matches no item and is rejected
            // early.
            if(m_ResultIndex == 0) return false;
            CBettingItem bet = GetBettingItem(m_ResultIndex);
            if(bet == null)        return false;
            return bet.m_MyBetting > 0;
        }
        else
        {
            for(int loop = 0; loop < m_BettingItems.Count; ++loop)
                if(m_BettingItems[loop].m_MyBetting > 0) return true;
        }
        return false;
    }
    public bool IsBettable()
    {
        // Both conditions must hold: the due date must still lie ahead of the current time and the
        // state must be 1.
        return m_DueDate > CLHSTime.GetCurrentDateTime() && m_State == 1;
    }
}

public class CGNBettingGroup
{
    public int m_ID;
    public string m_Title;
    public string m_SpriteName;

    /// <summary>
    /// Filled from the group list response and then replaced with the real info count once
    /// GetBettingInfos loads the group.
    /// </summary>
    public int m_VisualNumBettingInfos;
    public List<CGNBettingInfo> m_BettingInfos = new List<CGNBettingInfo>();

    public CGNBettingGroup()
    {}

    /// <summary>
    /// Linear search by m_ID; returns null when the id is absent, and callers must handle that.
    /// </summary>
    public CGNBettingInfo GetBettingInfo(int id)
    {
        for(int a=0; a<m_BettingInfos.Count; a++)   
        {
            if(m_BettingInfos[a].m_ID == id)
                return m_BettingInfos[a];
        }
        return null;
    }
}
