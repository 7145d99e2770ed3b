/*
 * Keeps the player's mail in a static list and a separate static list of indices of global mails
 * already rewarded. The nested CLoadSaver writes and reads the whole mail list as one file with a
 * MAIL header and version 2. Each mail serializes its fields in a fixed order and stores the
 * sender nickname and custom message as AES-encrypted text. After each mail is loaded, its image
 * URLs are either parsed as sprite references or queued for download. The shared cipher is created
 * only by the CLoadSaver constructor, so one must exist before any mail is serialized.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
public class CLHSMail : ILHSSerializable
{
	/// <summary>
	/// Created lazily by the first CLoadSaver, then shared by every mail's encrypt and decrypt
	/// calls.
	/// </summary>
	private static CLHSAES256 s_AES256;
	public static List<int>	s_RewardedGlobalMails = new List<int>();
	/// <summary>
	/// A load replaces the whole mailbox and a save writes the whole mailbox.
	/// </summary>
	public static List<CLHSMail> s_Mails = new List<CLHSMail>();
	public long m_SenderUserIndex;
	public long m_MailID;
	public DateTime m_Date;
	public string m_SenderNickname;
	public string m_SenderNickFont;
	public string m_Message;
	public string[] m_Parameters;
	public string m_CustomMessage;

	public class CLoadSaver : ILHSSerializable
	{
		private string m_FileName;
		public CLoadSaver(string fname)
		{
			m_FileName = fname;
			if ( CLHSMail.s_AES256 == null )
			{
				CLHSMail.s_AES256 = new CLHSAES256("YOUR-32-BYTE-AES-KEY-PLACEHOLDER");
			}
		}

		private static byte[] s_FileHeader = new byte[]{(byte)'M', (byte)'A', (byte)'I', (byte)'L'};
		/// <summary>
		/// Ignores its argument and returns the file name given to the constructor.
		/// </summary>
		public string	GetFullFileName(string name) { return m_FileName; }
		public bool	_Serialize_DontCall_(CLHSSerializerBase ser)
		{
			if ( ser.m_IsLoading )
			{
				// Cleared first so that a load replaces the list instead of adding to it.
				// AddMail's duplicate-ID check is not applied on this path.
				CLHSMail.s_Mails.Clear();

				int numMails = 0;
				ser.Add(ref numMails);
				for ( int i=0; i<numMails; ++i )
				{
					CLHSMail mail = new CLHSMail();
					// A failing mail stops the load, leaving only the mails read before it in the
					// list.
					if (!ser.Serialize(ref mail) ) return false;
					mail.CheckURLAndSpriteAtlas();
					CLHSMail.s_Mails.Add(mail);
				}
			}
			else
			{
				int numMails = CLHSMail.s_Mails.Count;
				ser.Add(ref numMails);
				for ( int i=0; i<numMails; ++i )
				{
					CLHSMail mail = CLHSMail.s_Mails[i];
					if (!ser.Serialize(ref mail) ) return false;
				}
			}
		
			return true;
		}

		static public CLoadSaver Load(string fname)
		{
			CLoadSaver cs = new CLoadSaver(fname);

			if ( !CLHSLoadProcessor.Load(s_FileHeader, string.Empty, cs, true) )
				return null;

			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Mail Loading Finished");
			return cs;
		}


		static public bool	Save(string fname)
		{
			CLoadSaver cs = new CLoadSaver(fname);

			// Version 2 is what tells the mail serializer to expect the encrypted custom message
			// on the next load.
			if ( !CLHSSaveProcessor.Save(s_FileHeader, 2, string.Empty, cs, true) )
				return false;

			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Mail Saving Finished");
			return true;
		}
	} // CLoadSaver	

	public string	GetFullFileName(string name) { return string.Empty; }
	public bool	_Serialize_DontCall_(CLHSSerializerBase ser)
	{
		// The read and write order below must match exactly. When loading, this stays empty until
		// the Add chain fills it with the stored encrypted text. When saving, a null nickname is
		// encrypted as an empty string.
		string encryptsendernick = string.Empty;
		if ( !ser.m_IsLoading )
		{
			encryptsendernick = s_AES256.AESEncrypt256(string.IsNullOrEmpty(m_SenderNickname) ? string.Empty : m_SenderNickname );			
		}
		ser.Add(ref m_SenderUserIndex)
		   .Add(ref m_MailID)
		   .Add(ref encryptsendernick)
		   .Add(ref m_SenderNickFont)
		   .Add(ref m_Message);
		if ( ser.m_IsLoading )
		{
			// Decryption must come after the Add chain, because only then does the variable hold
			// the text that was read.
			m_SenderNickname = s_AES256.AESDecrypt256(encryptsendernick);			
		}
		ser.SerializeYMD(ref m_Date);
		ser.AddArray(ref m_Parameters);
		// Only the two image URLs and the sprite names and ratios are stored. Textures and UIAtlas
		// references are rebuilt by CheckURLAndSpriteAtlas after loading.
		ser.Add(ref m_Image1.m_URL)
		   .Add(ref m_Image2.m_URL);
		ser.Add(ref m_Sprite1AtlasName)
		   .Add(ref m_Sprite1Name)
		   .Add(ref m_Sprite1Ratio);
		ser.Add(ref m_Sprite2AtlasName)
		   .Add(ref m_Sprite2Name)
		   .Add(ref m_Sprite2Ratio);
		
		if ( ser.m_IsLoading )
		{
			// Files older than version 2 have no custom message, so m_CustomMessage keeps whatever
			// value it already had.
			if ( ser.m_Version >= 2)
			{
				string encryptcustommessage = string.Empty;
				ser.Add(ref encryptcustommessage);
				m_CustomMessage = s_AES256.AESDecrypt256(encryptcustommessage);			
			}
		}
		else
		{
			string encryptcustommessage = s_AES256.AESEncrypt256(string.IsNullOrEmpty(m_CustomMessage) ? string.Empty : m_CustomMessage );			
			ser.Add(ref encryptcustommessage);
		}

		return true;
	}
	public CLHSURLImageManager.CResultTexture	m_Image1 = new CLHSURLImageManager.CResultTexture();
	public CLHSURLImageManager.CResultTexture	m_Image2 = new CLHSURLImageManager.CResultTexture();
	public string m_Sprite1AtlasName, m_Sprite1Name;
	/// <summary>
	/// Runtime-only field that is not serialized; it is filled from m_Sprite1AtlasName.
	/// </summary>
	public UIAtlas m_Sprite1Atlas;
	public float m_Sprite1Ratio;
	public string m_Sprite2AtlasName, m_Sprite2Name;
	public UIAtlas m_Sprite2Atlas;
	public float m_Sprite2Ratio;
	
	static public bool IsRewarded(int index)
	{
		for ( int i=0;i<s_RewardedGlobalMails.Count;++i)
		{
			if ( s_RewardedGlobalMails[i] == index )
				return true;
		}
		return false;
	}

	static public CLHSMail GetMail(long mid)
	{
		for ( int i=0;i<s_Mails.Count;++i )
		{
			CLHSMail lm = s_Mails[i];
			if ( lm.m_MailID == mid )
				return lm;
		}
		return null;
	}

	public void	CheckURLAndSpriteAtlas()
	{
		if ( !string.IsNullOrEmpty(m_Image1.m_URL) && !CheckSpriteURL(out m_Sprite1AtlasName, out m_Sprite1Name, out m_Sprite1Ratio, m_Image1.m_URL)  )
		{
			CLHSURLImageManager.s_Singleton.m_Value.QueueURLTexture(m_Image1);
		}
		if ( !string.IsNullOrEmpty(m_Image2.m_URL) && !CheckSpriteURL(out m_Sprite2AtlasName, out m_Sprite2Name, out m_Sprite2Ratio, m_Image2.m_URL) )
		{
			CLHSURLImageManager.s_Singleton.m_Value.QueueURLTexture(m_Image2);
		}
		if ( !string.IsNullOrEmpty(m_Sprite1AtlasName) && m_Sprite1Atlas == null )
		{
			GameObject obj = Resources.Load(m_Sprite1AtlasName, typeof(GameObject)) as GameObject;
			// If the prefab is missing or has no UIAtlas, the field stays null, so a later call
			// tries again.
			m_Sprite1Atlas = ( obj != null ) ? obj.GetComponent<UIAtlas>() : null;
		}

		if ( !string.IsNullOrEmpty(m_Sprite2AtlasName) && m_Sprite2Atlas == null )
		{
			GameObject obj = Resources.Load(m_Sprite2AtlasName, typeof(GameObject)) as GameObject;
			m_Sprite2Atlas = ( obj != null ) ? obj.GetComponent<UIAtlas>() : null;
		}
	}

	static public bool CheckSpriteURL(out string atlas, out string sprname, out float ratio, string url)
	{
		atlas = sprname = string.Empty;
		ratio = 0.0f;
		if ( url.Substring(0,6) != "spr://")
			return false;
		string[] sprdata = url.Split(',');
		if ( sprdata.Length < 4 )
			return true;
		atlas = sprdata[1];
		sprname = sprdata[2];
		// Convert.ToSingle uses the invariant culture here, so the decimal separator does not
		// depend on the device locale.
		ratio = Convert.ToSingle(sprdata[3], System.Globalization.CultureInfo.InvariantCulture);
		return true;
	}

	/// <summary>
	/// Keeps the first mail with a given ID and silently drops later ones.
	/// </summary>
	static public void	AddMail(CLHSMail mail)
	{
		for ( int i=0;i<s_Mails.Count; ++i)
		{
			if ( s_Mails[i].m_MailID == mail.m_MailID )
				return;
		}
		s_Mails.Add(mail);
	}
	//	보상받는 우편물은 서버에서 대부분 바로 지워버리므로, 보상받았는지 서버로 물어볼곳이 없다. 따라서 로컬에서 관리해준다
	static public void AddRewarded(int index)
	{
		if ( IsRewarded(index) ) // 이미 보상받았으면 목록에 등록할 필요 없다.
			return;
		
		s_RewardedGlobalMails.Add(index);
	}
};

}
