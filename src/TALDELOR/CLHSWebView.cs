using UnityEngine;

namespace TALDELOR
{
	/// <summary>
	/// 웹뷰: owns the UniWebView component of the page being shown, wires its events and tracks loading.
	/// </summary>
	public class CLHSWebView : MonoBehaviour
	{
		public UniWebView m_WebView;
		public bool m_IsLoading;

		// Creates the view when there is none; true when it was created now.
		public bool CheckWebView()
		{
			if(m_WebView != null)
			{
				return false;
			}
			m_WebView = gameObject.AddComponent<UniWebView>();
			SetupCallback();
			return true;
		}

		public void OpenURL(string url, bool show)
		{
			CheckWebView();
			m_IsLoading = true;
			m_WebView.Load(url);
			if(show)
			{
				m_WebView.Show();
			}
		}

		public void Close()
		{
			if(m_WebView == null)
			{
				return;
			}
			ClearCallback();
			Destroy(m_WebView);
			m_WebView = null;
			m_IsLoading = false;
		}

		// The derived view wires and unwires the three events it handles.
		protected virtual void SetupCallback() {}

		protected virtual void ClearCallback() {}

		protected virtual void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
		{
			Application.OpenURL(MakeURL(message));
		}

		protected virtual void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
		{
			m_IsLoading = false;
			if(!success)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Web page load failed: {0}", errorMessage);
			}
		}

		// The view is closed here, so it need not close itself.
		protected virtual bool OnWebViewShouldClose(UniWebView webView)
		{
			Close();
			return false;
		}

		// A page hands a link for the browser as uniwebview://host/path?args; it opens as http://host/path?args.
		protected string MakeURL(UniWebViewMessage message)
		{
			return "http://" + message.rawMessage.Substring(message.rawMessage.IndexOf("://") + 3);
		}
	}
}
