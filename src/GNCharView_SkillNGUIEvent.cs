/*
 * Forwards skill and skill-lottery clicks from NGUI to the character UI singleton through an event
 * queue. The queue is updated in FixedUpdate and cleared on pause or destroy, and clicks arriving
 * while the character UI is missing are dropped.
 */
using UnityEngine;
using TALDELOR;

public class GNCharView_SkillNGUIEvent : MonoBehaviour {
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
    public void OnSkillClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.SkillClicked, (object)UIButton.current.gameObject);
        }
    }
    public void OnLotteryClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.SkillLotteryClicked);
        }
    }
    /// <summary>
    /// The three enter buttons share SkillLotteryEnterClicked and differ only in the integer
    /// passed: 1, 3 or 10.
    /// </summary>
    public void OnLotteryEnter1Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.SkillLotteryEnterClicked, 1);
        }
    }
    public void OnLotteryEnter3Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.SkillLotteryEnterClicked, 3);
        }
    }
    public void OnLotteryEnter10Click()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(CGNCharUI.s_Singleton.m_Value.SkillLotteryEnterClicked, 10);
        }
    }
    /// <summary>
    /// The close button queues the FromEvent variant of the close handler.
    /// </summary>
    public void OnLotteryCloseClick()
    {
        if (CGNCharUI.s_Singleton.m_Value != null)
        {
            m_Queue.Add(
                CGNCharUI.s_Singleton.m_Value.SkillLotteryCloseClickedFromEvent);
        }
    }
}
