/*
 * Receives main title NGUI events and calls straight into the main title framework without
 * queuing. The reset and one-round handlers act only in debug builds, where SceneIsLoaded keeps
 * their widgets.
 */
using UnityEngine;
using TALDELOR;

public class GNMainTitleNGUIEvent : MonoBehaviour {
	// Use this for initialization
	public void Start () {
	}
    public void OnSinglePlayClick()
    {
        CGNMainTitleFramework.GoSinglePlay();
    }
    /// <summary>
    /// Passes NGUI's current button so MultiPlayClicked can match it against the four league
    /// buttons.
    /// </summary>
    public void OnMultiPlayClick()
    {
        CGNGame.s_Singleton.m_Value.m_MainTitleFramework.MultiPlayClicked(UIButton.current);
    }
    public void OnFriendPlayClick()
    {
        CGNGame.s_Singleton.m_Value.m_MainTitleFramework.FriendMatchClicked(true);
    }
    public void OnTutorialFriendMatchCloseClick()
    {
        CGNGame.s_Singleton.m_Value.m_MainTitleFramework.TutorialFriendMatchCloseClicked();
    }
    public void ResetButtonClick()
    {
        if(Debug.isDebugBuild)
        {
            CGNTeamManagerBase tman = (CGNTeamManagerBase)CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
            CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(tman.ResetSex(), false));
        }
    }
    /// <summary>
    /// Copies the toggle state into s_1Rounds, which the title reads when it is next built.
    /// </summary>
    public void OneRoundActivated()
    {
        if(Debug.isDebugBuild)
        {
            CGNMainTitleFramework.s_1Rounds = UIToggle.current.value;
        }
    }
}
