using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TALDELOR
{
	//Cross Promotion Manager
	public class CLHSVelveLorCrossPromotion
	{
		private MonoBehaviour m_Behavior;
		
		//List to promotion of Database.
		public List<CGameInfo> m_GameInfos = new List<CGameInfo>();

		public delegate void Callback_GetList(bool success);
		public delegate void Callback_GetReward(bool success, int reward);
		public delegate void Callback_Clicked(bool success, CGameInfo gameinfo);

		//URL for building with Server to use cross promotion
		private static string s_APIURL = "http://crosspromo.example:9696/Client/";

		
		//address of icon image for cross promotion
		private static string s_IconURL = "http://www.crosspromo.example/Icon/";

		//is this development server?
		public static bool s_IsDev = true;

		private static char[] s_BigSplitter = { '|' };
		private static char[] s_SmallSplitter = { '&' };

		public static void Log(string msg, params object[] args)
		{
			Debug.Log(string.Format("VelveLorCrossPromotion: {0}", string.Format(msg, args)));
		}

		public static void LogError(string msg, params object[] args)
		{
			Debug.LogError(string.Format("VelveLorCrossPromotion Error: {0}", string.Format(msg, args)));
		}
		public string m_SecureKey { get; private set; }
		public string m_AppKey { get; private set; }
		
		//initailize cross promotion (on unity)
		public void Init(MonoBehaviour behavior, string appkey)
		{
			m_Behavior = behavior;
			m_AppKey = appkey;
			#if UNITY_EDITOR
			#elif UNITY_ANDROID
			try
			{
				AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass cls_Main = new AndroidJavaClass("com.velvelor.crosspromotion.Main");
				m_SecureKey = cls_Main.CallStatic<string>("GetSecureKey", activity);
				Log("SecureKey received: {0}", !string.IsNullOrEmpty(m_SecureKey));
			}
			catch(Exception e)
			{
				LogError("Init failed: {0}", e.ToString());
			}
			#endif
		}
		
		bool CheckKeys()
		{
			bool valid = !string.IsNullOrEmpty(m_SecureKey) && !string.IsNullOrEmpty(m_AppKey);
			if(!valid)
			{
				LogError("Invalid keys");
			}
			return valid;
		}
		
		void AddCommonParams(WWWForm form)
		{
			form.AddField("UserKey", m_SecureKey);
			form.AddField("AppKey", m_AppKey);
			form.AddField("Dev", s_IsDev ? "0" : "1");
		}

		//get cross promoted game
		public CGameInfo GetGameInfo(int index)
		{
			if(index < 0 || index >= m_GameInfos.Count)
			{
				return null;
			}
			return m_GameInfos[index];
		}
		
		bool GetResultCode(out int result, string str)
		{
			try
			{
				result = Convert.ToInt32(str);
			}
			catch
			{
				LogError("Invalid result: {0}", str);
				result = 0;
				return false;
			}
			
			return true;
		}

		//bring the promotion games from the server
		public IEnumerator GetList(Callback_GetList callback)
		{
			m_GameInfos.Clear();
			if(!CheckKeys())
			{
				callback(false);
				yield break;
			}
			
			WWWForm form = new WWWForm();
			AddCommonParams(form);
			WWW www = new WWW(s_APIURL + "GetList.aspx", form);
			yield return www;
			
			if(www.error != null)
			{
				LogError(www.error);
				callback(false);
				yield break;
			}
			
			string data = www.text;
			if(string.IsNullOrEmpty(data))
			{
				LogError("GetList is null");
				callback(false);
				yield break;
			}
			Log("GetList Result: {0}", data);
			
			string[] results = data.Split(s_BigSplitter);
			int resultcode;
			if(!GetResultCode(out resultcode, results[0]))
			{
				callback(false);
				yield break;
			}
			
			if(resultcode == 0)
			{
				LogError("GetList failed: Server is in maintenance.");
				callback(false);
				yield break;
			}
			
			if(results.Length < 2)
			{
				Log("No game list received");
				callback(true);
				yield break;
			}
			
			for(int i = 1; i < results.Length; ++i)
			{
				string[] infos = results[i].Split(s_SmallSplitter);
				if(string.IsNullOrEmpty(results[i]))
				{
					continue;
				}
				
				if(infos.Length < 5)
				{
					LogError("Invalid Game Info: {0}", results[i]);
					continue;
				}
				
				CGameInfo gameinfo = new CGameInfo();
				gameinfo.m_Name = infos[0];
				gameinfo.m_AppKey = infos[1];
				gameinfo.m_ImageURL = string.Format("{0}{1}", s_IconURL, infos[2]);
				gameinfo.m_Detail = infos[3];
				try
				{
					gameinfo.m_Cost = Convert.ToInt32(infos[4]);
				}
				catch
				{
					LogError("Invalid cost of {0}: {1}", gameinfo.m_Name, infos[4]);
					gameinfo.m_Cost = 100;
				}
				
				m_GameInfos.Add(gameinfo);
			}
			
			Log("Game list received: {0}", m_GameInfos.Count);
			callback(true);
		}

		//get a market link for target cross promotion game packge(=pName there is)
		public IEnumerator Clicked(CGameInfo gameinfo, Callback_Clicked callback)
		{
			if(!CheckKeys())
			{
				callback(false, gameinfo);
				yield break;
			}
			
			WWWForm form = new WWWForm();
			AddCommonParams(form);
			form.AddField("DestAppKey", gameinfo.m_AppKey);
			WWW www = new WWW(s_APIURL + "Click.aspx", form);
			yield return www;
			
			if(www.error != null)
			{
				LogError(www.error);
				callback(false, gameinfo);
				yield break;
			}
			
			string data = www.text;
			if(string.IsNullOrEmpty(data))
			{
				LogError("Clicked is null");
				callback(false, gameinfo);
				yield break;
			}
			Log("Clicked Result: {0}", data);
			
			string[] results = data.Split(s_BigSplitter);
			int resultcode;
			if(!GetResultCode(out resultcode, results[0]))
			{
				callback(false, gameinfo);
				yield break;
			}
			
			if(resultcode == 0)
			{
				LogError("Clicked failed: Server is in maintenance.");
				callback(false, gameinfo);
				yield break;
			}
			
			if(results.Length < 2)
			{
				Log("No Clicked result.");
				callback(true, gameinfo);
				yield break;
			}
			
			gameinfo.m_MarketURL = results[1];

			//click hit is succeeded, return to cross promoted app inform to open a market link
			Log("Clicked {0} success.", gameinfo.m_Name);
			callback(true, gameinfo);
		}

		//get a cros promotion reward
		private IEnumerator _GetReward(int rewardcode, Callback_GetReward callback)
		{
			if(!CheckKeys())
			{
				callback(false, 0);
				yield break;
			}
			
			WWWForm form = new WWWForm();
			AddCommonParams(form);
			form.AddField("RewardClear", rewardcode);
			WWW www = new WWW(s_APIURL + "GetReward.aspx", form);
			yield return www;
			
			if(www.error != null)
			{
				LogError(www.error);
				callback(false, 0);
				yield break;
			}
			
			string data = www.text;
			if(string.IsNullOrEmpty(data))
			{
				LogError("GetReward is null");
				callback(false, 0);
				yield break;
			}
			Log("GetReward Result: {0}", data);
			
			string[] results = data.Split(s_BigSplitter);
			int resultcode;
			if(!GetResultCode(out resultcode, results[0]))
			{
				callback(false, 0);
				yield break;
			}
			
			if(resultcode == 0)
			{
				LogError("GetReward failed: Server is in maintenance.");
				callback(false, 0);
				yield break;
			}
			
			if(results.Length < 2)
			{
				Log("No GetReward result.");
				callback(true, 0);
				yield break;
			}
			
			try
			{
				int reward = Convert.ToInt32(results[1]);
				Log("GetReward: {0}", reward);
				callback(true, reward);
			}
			catch
			{
				LogError("Invalid reward: {0}", results[1]);
				callback(false, 0);
			}
		}
		
		//when get a reward from cross prmotion game, use this method
		public IEnumerator GetReward(Callback_GetReward callback)
		{
			yield return m_Behavior.StartCoroutine(_GetReward(0, callback));
		}

		//When the game have finished to canculate reward, use this method for renewal to database
		public IEnumerator RewardProcessed(Callback_GetReward callback)
		{
			yield return m_Behavior.StartCoroutine(_GetReward(1, callback));
		}

		//Cross promotion app infomation in datebase to the class management
		public class CGameInfo
		{
			public string m_Name;
			public string m_AppKey;
			public string m_ImageURL;
			public string m_Detail;
			public int m_Cost;
			public string m_MarketURL;
		}
	}
}
