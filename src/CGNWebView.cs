/*
 * Hooks a UniWebView to the game: SetupCallback and ClearCallback add and remove the same three
 * handlers. A message from the page becomes a URL that is logged and opened through
 * Application.OpenURL. Closing the managed view also closes the character UI's web notice.
 */
using UnityEngine;
using TALDELOR;

public class CGNWebView : CLHSWebView
{
	protected override void SetupCallback()
	{
		m_WebView.OnReceivedMessage += OnReceivedMessage;
		m_WebView.OnLoadComplete += OnLoadComplete;
		m_WebView.OnWebViewShouldClose += OnWebViewShouldClose;
	}
	
	protected override void ClearCallback()
	{
		m_WebView.OnReceivedMessage -= OnReceivedMessage;
		m_WebView.OnLoadComplete -= OnLoadComplete;
		m_WebView.OnWebViewShouldClose -= OnWebViewShouldClose;
	}
	
	protected override void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		string url = MakeURL(message);
		CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Open URL from Web: {0}", url);
		Application.OpenURL(url);
	}
	
	protected override bool OnWebViewShouldClose(UniWebView webView)
	{
		CGNCharUI charUI = CGNCharUI.s_Singleton.m_Value;
		if (webView == m_WebView) {
			bool ret = base.OnWebViewShouldClose(webView);
			charUI.CloseWebNotice();
			return ret;
		}
		else {
			return base.OnWebViewShouldClose(webView);
		}
	}
}
