// Stand-in for UnityEngine's WWW and WWWForm (engine not available here): HTTP over HttpClient, local paths and file:// read from disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		sealed class Reply { public int m_Code; public string m_Reason; public byte[] m_Body; }
		/// <summary>
		/// A request slower than this 60-second client timeout ends with an error in this stub.
		/// Unity's WWW has no timeout of its own.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<WWW> s_Pending = new List<WWW>();
		byte[] m_Bytes = new byte[0];
		string m_Error;
		bool m_Done;
		Task<Reply> m_Task;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			string local = LocalPath(url);
			if (local != null)
			{
				if (File.Exists(local)) m_Bytes = File.ReadAllBytes(local);
				else m_Error = "Couldn't open file " + local;
				m_Done = true;
				return;
			}
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string k = h.Key.ToString(), v = Convert.ToString(h.Value);
					if (k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null) req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(v);
					else req.Headers.TryAddWithoutValidation(k, v);
				}
			m_Task = Task.Run(async () =>
			{
				using (HttpResponseMessage resp = await s_Client.SendAsync(req))
				{
					Reply r = new Reply { m_Code = (int)resp.StatusCode, m_Reason = resp.ReasonPhrase, m_Body = await resp.Content.ReadAsByteArrayAsync() };
					return r;
				}
			});
			lock (s_Pending) s_Pending.Add(this);
		}
		static string LocalPath(string url)
		{
			if (url.StartsWith("jar:", StringComparison.Ordinal)) url = url.Substring(4);
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring(7));
			return url.Contains("://") ? null : url;
		}
		void Complete()
		{
			if (m_Done) return;
			m_Done = true;
			lock (s_Pending) s_Pending.Remove(this);
			if (!m_Task.IsCompleted) { m_Error = "Request timeout"; return; }
			if (m_Task.IsFaulted || m_Task.IsCanceled)
			{
				Exception e = m_Task.Exception == null ? null : m_Task.Exception.GetBaseException();
				m_Error = e == null ? "Request canceled" : e.Message;
				return;
			}
			Reply r = m_Task.Result;
			m_Bytes = r.m_Body;
			if (r.m_Code < 200 || r.m_Code >= 300) m_Error = r.m_Code + " " + r.m_Reason;
		}
		// The frame loop calls this first in each frame, so a request made in one frame is complete in the next.
		internal static void WaitPending()
		{
			WWW[] all;
			lock (s_Pending) all = s_Pending.ToArray();
			foreach (WWW w in all) { try { w.m_Task.Wait(TimeSpan.FromSeconds(90)); } catch (AggregateException) { } w.Complete(); }
		}

		public bool isDone { get { if (!m_Done && m_Task.IsCompleted) Complete(); return m_Done; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Texture2D texture { get { if (!isDone || m_Error != null) return null; Texture2D t = new Texture2D(2, 2); t.LoadImage(m_Bytes); return t; } }
		/// <summary>
		/// Dispose does nothing in this stub, so a pending request keeps running and stays in the
		/// pending list. Unity's Dispose releases the request.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder m_Data = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (m_Data.Length > 0) m_Data.Append('&');
			m_Data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Data.ToString()); } }
		public Hashtable headers { get { Hashtable h = new Hashtable(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; } }
	}
}
