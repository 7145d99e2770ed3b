using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TALDELOR
{
	/// <summary>
	/// URL에서 Texture들을 구해오는 기능을 제공하는 클래스.
	/// </summary>
	public class CLHSURLImageManager : IDisposable
	{
		/// <summary>
		/// The constructor registers each new instance as the singleton, and Dispose resets it.
		/// </summary>
		public static CLHSSingleton<CLHSURLImageManager> s_Singleton = new CLHSSingleton<CLHSURLImageManager>();

		Dictionary<string, Texture2D> m_Pictures = new Dictionary<string,Texture2D>();
		List<CResultTexture> m_ResultTextureQueue = new List<CResultTexture>();

		public CLHSURLImageManager()
		{
			s_Singleton.Set(this);
		}

		public static bool IsValidURL(string url)
		{
			if( string.IsNullOrEmpty(url) )
				return false;
			// This is a substring test, not an extension check, so "a.png?x=1" and "/img.jpgs/y"
			// both pass. Case is ignored.
			if( url.IndexOf(".jpg", StringComparison.OrdinalIgnoreCase)<0 &&
				url.IndexOf(".png", StringComparison.OrdinalIgnoreCase)<0 )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// This is a lossy mapping: "\" and "/" both become "_2F". Because the result is only a
		/// cache key that is hashed again in GetImageFileName, collisions here share one cache
		/// entry.
		/// </summary>
		public static string EncodeFileURL(string url)
		{
			string str = url;
			str = str.Replace("/", "_2F");
			str = str.Replace("\\", "_2F");
			str = str.Replace(":", "_3A");
			str = str.Replace(".", "_2E");

			return str;
		}

		//---------------------------
		#region Queue & Process path for multiple images

		/// <summary>
		/// 큐잉되는 텍스쳐
		/// </summary>
		public class CResultTexture
		{
			public string m_URL;
			public Texture2D m_Texture;

			public delegate void ImageGetFunc(CResultTexture rtexture);
			public ImageGetFunc OnImageGet;
		}

		/// <summary>
		/// 게임 데이타 경로에 캐시(혹은 기타 특별 경로)로 있는 텍스쳐 파일을 얻은 Texture에 담아 얻는다.
		/// </summary>
		/// <returns>캐시된 파일이 얻어지면(실패와 무관) true</returns>
		bool CheckTexture(out Texture2D texture, string fileurl)
		{
			// 1. Memory first
			if( m_Pictures.TryGetValue(fileurl, out texture) )
				return true;

			// 2. File cache second
			string filename = GetImageFileName(fileurl);
			if( System.IO.File.Exists(filename) )
			{
				// The whole file is read into memory in one call. A file longer than int.MaxValue
				// bytes would overflow the cast below.
				System.IO.FileStream fs = System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				byte[] data = new byte[fs.Length];
				fs.Read(data, 0, (int)fs.Length);
				fs.Close();

				try
				{
					// A 4x4 placeholder is created first. LoadImage replaces its size and pixels
					// with the decoded image.
					texture = new Texture2D(4, 4);
					texture.LoadImage(data);
					m_Pictures[fileurl] = texture;
				}
				catch
				{
					// Fail over
					m_Pictures[fileurl] = null;
				}
				// The method returns true whenever the file exists, even if decoding failed.
				// Callers then stop without downloading, and texture may hold a placeholder or
				// null.
				return true;
			}
			return false;
		}

		/// <summary>
		/// 텍스쳐를 구한다. 캐시가 사용 가능하면 사용하고 아니면 (후에 캐싱을 위해) 파일 형식으로 캐싱해둔다.
		/// </summary>
		protected IEnumerator GetOrLoadTexture(CResultTexture result)
		{
			// reset result
			result.m_Texture = null;

			// An invalid URL leaves m_Texture null and ends without a request. The caller still
			// runs the callback.
			if( !IsValidURL(result.m_URL) )
			{
				yield break;
			}

			string fileurl = EncodeFileURL(result.m_URL);
			// A memory or file hit ends the coroutine here, so an existing PNG is never
			// overwritten by a fresh download.
			if( CheckTexture(out result.m_Texture, fileurl) )
			{
				// Fail over by checked func
				yield break;
			}

			// Load from WWW
			WWW www = new WWW(result.m_URL);
			yield return www;

			// Check texture
			Texture2D texture = new Texture2D(4, 4);
			// On a failed download nothing is cached in memory or on disk, so the same URL is
			// fetched again on its next request.
			if( !string.IsNullOrEmpty(www.error) || !texture.LoadImage(www.bytes) )
			{
				// Fail over
				yield break;
			}

			// Save Png file
			System.IO.Directory.CreateDirectory(string.Format("{0}URLImage", CLHSSerializerBase.s_TempDataDir));
			string fullname = GetImageFileName(fileurl);
			byte[] bytes = texture.EncodeToPNG();
			System.IO.FileStream fs = new System.IO.FileStream(fullname, System.IO.FileMode.Create);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
			bw.Write(bytes);
			bw.Close();
			fs.Close();

			// Cache in memory
			m_Pictures[fileurl] = texture;

			// Return a new texture
			result.m_Texture = texture;
		}

		/// <summary>
		/// The callback runs synchronously for invalid or cached URLs. Only a cache miss is
		/// deferred until ProcessQueue runs.
		/// </summary>
		public void QueueURLTexture(CResultTexture rtexture)
		{
			if( !IsValidURL(rtexture.m_URL) )
			{
				rtexture.m_Texture = null;
				if( rtexture.OnImageGet!=null )
					rtexture.OnImageGet(rtexture);
				return;
			}

			string fileurl = EncodeFileURL(rtexture.m_URL);
			// 1. Memory or file cache
			if( CheckTexture(out rtexture.m_Texture, fileurl) )
			{
				if( rtexture.OnImageGet!=null )
					rtexture.OnImageGet(rtexture);
				return;
			}
			// 2. Add into queue for later
			m_ResultTextureQueue.Add(rtexture);
		}

		/// <summary>
		/// 선입선출 방식으로 이미지를 얻는다. 호출할때마다 순차적으로 얻고 호출이 완결되면 순차적으로 콜백이 불린다.
		/// </summary>
		public IEnumerator ProcessQueue(MonoBehaviour behavior)
		{
			// Requests queued while this loop is running are also served, in FIFO order, because
			// the count is checked each pass.
			while( m_ResultTextureQueue.Count>0 )
			{
				CResultTexture rtexture = m_ResultTextureQueue[0];
				// The request is removed before it is awaited, so a QueueURLTexture call made from
				// a callback cannot see it twice.
				m_ResultTextureQueue.RemoveAt(0);

				yield return behavior.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(GetOrLoadTexture(rtexture), false));

				// The callback runs whether the load succeeded or not. Receivers must check
				// m_Texture for null.
				if( rtexture.OnImageGet!=null )
					rtexture.OnImageGet(rtexture);
			}
		}
		#endregion

		public void Dispose()
		{
			m_Pictures.Clear();
			m_ResultTextureQueue.Clear();
			s_Singleton.Reset();
		}

		public static string GetImageFileName(string fileurl)
		{
			// Hashing the encoded URL gives a fixed-length file name that is free of path
			// characters.
			string md5 = CLHSAES256.GetMD5Hash(fileurl);
			string filename = string.Format("{0}URLImage/{1}.png", CLHSSerializerBase.s_TempDataDir, md5);
			return filename;
		}
	}
}
