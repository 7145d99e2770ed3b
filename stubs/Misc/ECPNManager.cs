// Stand-in for the Easy Cross-Platform Push Notifications manager (no push service here): registration is only recorded.
using UnityEngine;

public class ECPNManager : MonoBehaviour
{
	/// Set by the game to the player's user index; a device registers under it.
	public static string s_UserID = "0";

	public string m_DeviceToken;
	public string m_RegisteredUserID;
	public bool m_Registered;

	public void RequestDeviceToken()
	{
		m_DeviceToken = "stand-in-token-" + SystemInfo.deviceUniqueIdentifier;
		m_RegisteredUserID = s_UserID;
		m_Registered = true;
	}

	public void RequestUnregisterDevice()
	{
		m_Registered = false;
		m_RegisteredUserID = null;
	}
}
