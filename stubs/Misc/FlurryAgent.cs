// Stand-in for the Flurry analytics plugin (no analytics service here): sessions are recorded, nothing is sent or printed.
using System.Collections.Generic;

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public string m_ApiKey;
	public bool m_SessionStarted;
	public readonly List<string> m_Log = new List<string>();

	public void onStartSession(string apiKey)
	{
		m_ApiKey = apiKey;
		m_SessionStarted = true;
		m_Log.Add("start " + apiKey);
	}

	public void onEndSession()
	{
		m_SessionStarted = false;
		m_Log.Add("end");
	}
}
