// Stand-in for the UniWebView plugin (no native web view here): a page is fetched with WWW, its text kept for the host to print.
using System.Collections;
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool toolBarShown = true;
	/// Whether the page is on screen (Show/Hide), and the text of the last page loaded (empty when it failed).
	public bool isShown { get; private set; }
	public string pageText { get; private set; }

	/// The result (OnLoadComplete) comes on a later frame.
	public void Load(string aUrl)
	{
		url = aUrl;
		StartCoroutine(_Load(aUrl));
	}

	IEnumerator _Load(string aUrl)
	{
		var www = new WWW(aUrl);
		yield return www;
		bool ok = string.IsNullOrEmpty(www.error);
		pageText = ok ? www.text : string.Empty;
		if (url == aUrl && OnLoadComplete != null)
			OnLoadComplete(this, ok, ok ? null : www.error);
	}

	public void Show()
	{
		isShown = true;
	}

	public void HideToolBar(bool animate)
	{
		toolBarShown = false;
	}
}

public class UniWebDemo : MonoBehaviour
{
	/// The demo shows a JavaScript alert in its page; here the alert's text is logged.
	public void ShowAlertInWebview(float time, bool first)
	{
		Debug.Log((first ? "First hit" : "Hit") + " of the target after " + time + " seconds");
	}
}
