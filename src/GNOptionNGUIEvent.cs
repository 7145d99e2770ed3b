/*
 * Queues the back button as an escape through the event queue and saves a timestamped screenshot
 * when the camera button is pressed.
 */
using UnityEngine;
using TALDELOR;

public class GNOptionNGUIEvent : MonoBehaviour {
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
	public void OnBackClick() {
		m_Queue.Add(CLHSFrameworkBase.EscapeClicked);
	}
    public void OnCameraClick() {
		System.DateTime dtime = System.DateTime.Now;
		// Milliseconds are padded to three digits, so 7 ms becomes 007; the year is padded to four
		// digits and the other fields to two.
		string filename = string.Format("FinalDuelScreenShots/{0}_{1:D4}{2:D2}{3:D2}_{4:D2}{5:D2}{6:D2}_{7:d3}",
			"FinalDuel", dtime.Year, dtime.Month, dtime.Day, dtime.Hour, dtime.Minute, dtime.Second, dtime.Millisecond);
        StartCoroutine(ScreenshotManager.Save(filename));
    }
}
