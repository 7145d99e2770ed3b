/*
 * Forwards betting-panel clicks to the character UI singleton by queuing its handlers instead of
 * calling them inside the NGUI event. The queue is updated on every FixedUpdate and emptied when
 * the application pauses or the object is destroyed, which drops any clicks still pending. A
 * handler is queued only while the character UI exists.
 */
using UnityEngine;
using TALDELOR;

public class GNCharView_BettingEvent : MonoBehaviour {
	private CLHSEventFuncQueue m_Queue = new CLHSEventFuncQueue();
	// Use this for initialization
	public void Start () {
	}
    public void FixedUpdate()
    {
		m_Queue.Update();
    }
	public void OnApplicationPause(bool paused) {
		m_Queue.ClearQueue();
	}
	public void OnDestroy() {
		m_Queue.ClearQueue();
	}
    public void OnBettingDetailClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            // The clicked button's game object is captured now, since NGUI sets UIButton.current
            // only while it dispatches the click.
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BettingDetailClicked, (object)UIButton.current.gameObject);
        }
    }
    public void OnBettingGroupDetailClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BettingGroupDetailClicked, (object)UIButton.current.gameObject);
        }
    }
    public void OnBettingCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BettingCloseClicked);
        }
    }
    public void OnBettingGroupCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BettingGroupCloseClicked);
        }
    }
    public void OnBetItemRegistClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BetItemRegistClicked, (object)UIButton.current);
        }
    }
    public void OnBettingItemValueSubmitted()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            // Passes the submitting UIInput, captured while NGUI's current input is still set.
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BetItemValueSubmitted, (object)UIInput.current);
        }
    }
    public void OnBettingRewardClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.BettingRewardClicked);
        }
    }
}
