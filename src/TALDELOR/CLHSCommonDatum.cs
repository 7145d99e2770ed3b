/*
 * Holds process-wide settings shared as static state: the UI language, landscape screen size and
 * ratio, a platform-prefixed user ID, an MD5 hasher and an expiry time. SetupCommonDatum is the
 * entry point: it reads the Android default locale, then calls SetupScreenDatum, MakeUID and
 * SetupMD5 in that order, and it must run before ComputeMD5String, which needs the hasher, and
 * before anything that reads s_UID. GetPlatformPrefix and GetPlatformFromUserID are inverse tables
 * between platforms and four-character user ID prefixes, so a prefix added to one must be added to
 * the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

namespace TALDELOR
{	
	public class CLHSCommonDatum 
	{
		public enum EPlatform
		{
			// don't add at the end of the list!
			PF_UNKNOWN = 0,
			PF_ID = 1,
			PF_WINDOWS = 2,
			PF_OSX = 3,
			PF_ANDROID = 4,
			PF_IPHONE = 5,
			PF_WINM = 6,
			PF_WINWEB = 7,
			PF_OSXWEB = 8,
			PF_WINEDITOR = 9,
			PF_OSXEDITOR = 10,
			PF_KAKAO = 11,
			PF_LINE = 12,
			PF_FACEBOOK = 13,
			PF_VTC = 14,
			PF_NAVERBAND = 15,
			
			/// <summary>
			/// Kept far from the real platform values, and mapped to the prefix "&lt;BT&gt;".
			/// </summary>
			PF_DUMMYBOT = 1000000,
		}
		
		private static float _ScreenRatio;		//screen ratio
		private static Rect _FullScreenRect;	//full screen Rect

		public static SystemLanguage s_CurrentLanguage = SystemLanguage.English;
        public static bool s_SimplefiedChinese = false;

        public static float s_GlobalScale = 100;

        public static Texture2D s_BlackTexture = null;

		public static DateTime s_ExpiringTime = DateTime.MinValue;

		private static Dictionary<string, int> s_NameIndexMap;

		public static string s_HardwareID { get; private set; }
        public static string s_UID { get; private set; }
		public static MD5CryptoServiceProvider s_MD5Hash { get; private set; }
		/// <summary>
		/// Read by CLHSAvlList.AddObject to decide whether to scan for duplicates.
		/// </summary>
		public static readonly bool s_ListContainCheck = false;
	
		public static float s_ScreenRatio
		{
			get { return _ScreenRatio; }
		}
		
		public static Rect s_FullScreenRect
		{
			get { return _FullScreenRect; }
		}
		
		public static void SetupScreenDatum()
		{
			int nWidth = Screen.width;
			int nHeight = Screen.height;

			// Forces landscape by swapping the sides, so a 1080x1920 portrait screen gives a
			// 1920x1080 rect and a ratio of 1920/1080, about 1.78.
			if ( nWidth < nHeight )
			{
				nWidth = Screen.height;
				nHeight = Screen.width;
			}

            _FullScreenRect = new Rect(0, 0, nWidth, nHeight);
			_ScreenRatio = (float)nWidth / (float)nHeight;

            Debug.Log(string.Format("Screen Size: {0} {1}", nWidth, nHeight));
		}

		public static void SetupCommonDatum()
		{	
			AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
			String lang = defaultLocale.Call<String>("getLanguage");
			
			Debug.Log ("LANG: " + lang);
			
			// Only these exact codes select Chinese; any other value falls back to Unity's system
			// language, and s_SimplefiedChinese is then left as it was.
			if (lang == "zh" || lang == "zh_CN")
			{
				s_CurrentLanguage = SystemLanguage.Chinese;
	            s_SimplefiedChinese = true;
			}
			else if (lang == "zh_TW")
			{
				s_CurrentLanguage = SystemLanguage.Chinese;
	            s_SimplefiedChinese = false;
			}
			else
			{
				s_CurrentLanguage = Application.systemLanguage;
			}
			
			SetupScreenDatum();
			MakeUID();
            SetupMD5();
			
        	s_BlackTexture = CLHSUtilFuncs.LoadResource<Texture2D>("Common/black");
			
			// Reads s_UID, so it relies on MakeUID having run just above.
			string checkstr = s_UID;
			int randomSeed = 0;
			// Adds every window of four consecutive UID characters packed into one int; in the
			// default unchecked context the sum wraps on overflow, and a UID shorter than four
			// characters adds nothing.
			for (int i = 0; i < checkstr.Length - 3; ++i) 
			{
				randomSeed += checkstr[i] + (checkstr[i + 1] << 8) + (checkstr[i + 2] << 16) + (checkstr[i + 3] << 24);
			}
			
			// The current millisecond (0 to 999) is added so seeds differ between runs on the same
			// device.
			UnityEngine.Random.seed = (DateTime.Now.Millisecond + randomSeed);
		}

        public static void SetupMD5()
        {
                s_MD5Hash = new MD5CryptoServiceProvider();
        }

		private static string GetPlatformPrefix(EPlatform platform)
		{
			switch(platform)
			{
				case EPlatform.PF_ID: return "ID__";
				case EPlatform.PF_WINDOWS: return "_WP_";
				case EPlatform.PF_OSX: return "_OP_";
				case EPlatform.PF_ANDROID: return "_AD_";
				case EPlatform.PF_IPHONE: return "_IP_";
				case EPlatform.PF_WINEDITOR: return "_WE_";
				case EPlatform.PF_OSXEDITOR: return "_OE_";
				case EPlatform.PF_WINWEB: return "_WW_";
				case EPlatform.PF_OSXWEB: return "_OW_";
				case EPlatform.PF_KAKAO: return "_KK_";
				case EPlatform.PF_LINE: return "_LI_";
				case EPlatform.PF_FACEBOOK: return "_FB_";
				case EPlatform.PF_VTC: return "_VT_";
				case EPlatform.PF_NAVERBAND: return "_NB_";

				case EPlatform.PF_DUMMYBOT: return "<BT>";
			}

			// PF_UNKNOWN and PF_WINM have no prefix; since concatenating null in C# adds nothing,
			// callers then get the bare id.
			return null;
		}

		public static void MakeUID()
		{
			EPlatform platform;
			switch(Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					platform = EPlatform.PF_IPHONE;
					break;
					
				case RuntimePlatform.WindowsEditor:
					platform = EPlatform.PF_WINEDITOR;
					break;

				case RuntimePlatform.OSXEditor:
					platform = EPlatform.PF_OSXEDITOR;
					break;
					
				case RuntimePlatform.WindowsPlayer:
					platform = EPlatform.PF_WINDOWS;
					break;

				case RuntimePlatform.OSXPlayer:
					platform = EPlatform.PF_OSX;
					break;
					
				case RuntimePlatform.Android:
					platform = EPlatform.PF_ANDROID;
					break;

				case RuntimePlatform.WindowsWebPlayer:
					platform = EPlatform.PF_WINWEB;
					break;

				case RuntimePlatform.OSXWebPlayer:
					platform = EPlatform.PF_OSXWEB;
					break;

				// Only the eight runtime platforms above are accepted; anything else throws,
				// leaving s_UID unset.
				default:
					throw new CLHSThrowCommon("Unsupported platform");
			}

			s_HardwareID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
			s_UID = GetPlatformPrefix(platform) + s_HardwareID;
		}

		public static EPlatform GetPlatformFromUserID(string userid)
		{
			// Requires at least five characters, so a prefix with no id after it is reported as
			// PF_UNKNOWN.
			if(string.IsNullOrEmpty(userid) || userid.Length<5)
				return EPlatform.PF_UNKNOWN;

			string prefix = userid.Substring(0, 4);
			switch(prefix)
			{
				case "ID__": return EPlatform.PF_ID;
				case "_WP_": return EPlatform.PF_WINDOWS;
				case "_OP_": return EPlatform.PF_OSX;
				case "_AD_": return EPlatform.PF_ANDROID;
				case "_IP_": return EPlatform.PF_IPHONE;
				case "_WE_": return EPlatform.PF_WINEDITOR;
				case "_OE_": return EPlatform.PF_OSXEDITOR;
				case "_WW_": return EPlatform.PF_WINWEB;
				case "_OW_": return EPlatform.PF_OSXWEB;
				case "_KK_": return EPlatform.PF_KAKAO;
				case "_LI_": return EPlatform.PF_LINE;
				case "_FB_": return EPlatform.PF_FACEBOOK;
				case "_VT_": return EPlatform.PF_VTC;
				case "_NB_": return EPlatform.PF_NAVERBAND;

				case "<BT>": return EPlatform.PF_DUMMYBOT;
			}

			return EPlatform.PF_UNKNOWN;
		}

		public static void MakeUIDWithPlatform(EPlatform platform, string id)
		{
			s_UID = GetUIDWithPlatform(platform, id);
		}

		public static string GetUIDWithPlatform(EPlatform platform, string id)
		{
			return GetPlatformPrefix(platform) + id;
		}

		public static void SetUID(string id)
		{
            s_UID = id;
        }
		
		public static bool IsExpired()
		{
			// DateTime.MinValue means no expiry is set; otherwise the time is compared against
			// CLHSTime's offset UTC clock.
			if(s_ExpiringTime != DateTime.MinValue &&
			   CLHSTime.GetCurrentDateTime() > s_ExpiringTime)
				return true;

			return false;
		}

        public static string ComputeMD5String(string input)
        {
                    // Hashes the UTF-8 bytes of input; s_MD5Hash is null until SetupMD5 has run.
                    return CLHSUtilFuncs.GetBytesString(s_MD5Hash.ComputeHash(Encoding.UTF8.GetBytes(input)));
        }
	}
}
