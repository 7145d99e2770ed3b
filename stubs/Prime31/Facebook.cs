// Stand-in for Prime31's Facebook plugin for Android (no device, no Facebook here): sign-in and Graph answers from a settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Pathfinding.Serialization.JsonFx;

public enum FacebookSessionDefaultAudience
{
	Everyone = 3,
}

/// Sign-in succeeds on a later frame with the user of the settings file (see Prime31.Facebook.Settings); the session lasts for the run.
public static class FacebookAndroid
{
	static bool s_SessionValid;
	static readonly List<object> s_Permissions = new List<object>();

	public static void init(bool printKeyHash = false)
	{
	}

	public static bool isSessionValid()
	{
		return s_SessionValid;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Prime31.P31Dispatcher.Later(() =>
		{
			s_SessionValid = true;
			Grant(permissions);
			Prime31.Facebook.instance.accessToken = "stand-in-token-" + Prime31.Facebook.Settings["id"];
		});
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Prime31.P31Dispatcher.Later(() => Grant(permissions));
	}

	public static void logout()
	{
		s_SessionValid = false;
		s_Permissions.Clear();
		Prime31.Facebook.instance.accessToken = string.Empty;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>(s_Permissions);
	}

	/// Dialogs (app requests) report nothing back here; they are recorded.
	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Prime31.Facebook.s_Dialogs.Add(dialogType + ":" + string.Join("&", options.Select(x => x.Key + "=" + x.Value)));
	}

	static void Grant(string[] permissions)
	{
		foreach (var p in permissions)
			if (!s_Permissions.Contains(p))
				s_Permissions.Add(p);
	}
}

namespace Prime31
{
	/// Graph calls answered from the settings file, on a later frame, with the objects the plugin's JSON parser gives
	/// (Dictionary<string,object>, List<object>). Needs a session token, as the real Graph does.
	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();
		public static readonly List<string> s_Dialogs = new List<string>();
		public static readonly List<string> s_Posts = new List<string>();
		static Dictionary<string, object> s_Settings;

		public string accessToken = string.Empty;

		/// FACEBOOK_SETTINGS, else stubs/Prime31/facebook.json under the repository root (the folder holding Game.slnx):
		/// { "id", "name", "picture", "likes": [page ids as strings], "friends": [{ "id", "name", "picture", "installed": bool }] }.
		/// A picture without "://" is a path under the repository root, given out as a file:// URL.
		public static Dictionary<string, object> Settings
		{
			get
			{
				if (s_Settings == null)
				{
					string path = Environment.GetEnvironmentVariable("FACEBOOK_SETTINGS");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(RepoRoot(), "stubs", "Prime31", "facebook.json");
					s_Settings = (Dictionary<string, object>)new JsonReader(File.ReadAllText(path)).Deserialize();
				}
				return s_Settings;
			}
		}

		public void get(string graphPath, Action<string, object> completionHandler)
		{
			get(graphPath, null, completionHandler);
		}

		public void get(string graphPath, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string error = null;
			object result = null;
			if (string.IsNullOrEmpty(accessToken))
				error = "An active access token must be used to query information about the current user.";
			else if (graphPath == "me")
				result = new Dictionary<string, object> { { "id", Settings["id"] }, { "name", Settings["name"] } };
			else if (graphPath == "me/friends" || graphPath == "me/invitable_friends")
			{
				var data = new List<object>();
				foreach (Dictionary<string, object> f in (object[])Settings["friends"])
					if ((bool)f["installed"] == (graphPath == "me/friends"))
						data.Add(new Dictionary<string, object> { { "id", f["id"] }, { "name", f["name"] }, { "picture", Picture(f) } });
				result = new Dictionary<string, object> { { "data", data } };
			}
			else if (graphPath == "fql")
			{
				var page = Regex.Match(parameters != null && parameters.ContainsKey("q") ? parameters["q"].ToString() : string.Empty, @"page_id=(\d+)").Groups[1].Value;
				var data = new List<object>();
				if (Array.IndexOf((object[])Settings["likes"], page) >= 0)
					data.Add(new Dictionary<string, object> { { "uid", Settings["id"] }, { "page_id", page } });
				result = new Dictionary<string, object> { { "data", data } };
			}
			else
			{
				var who = graphPath == (string)Settings["id"] ? Settings : null;
				foreach (Dictionary<string, object> f in (object[])Settings["friends"])
					if ((string)f["id"] == graphPath)
						who = f;
				if (who == null)
					error = "(#803) Some of the aliases you requested do not exist: " + graphPath;
				else
					result = new Dictionary<string, object> { { "id", who["id"] }, { "picture", Picture(who) } };
			}
			P31Dispatcher.Later(() => completionHandler(error, result));
		}

		public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
		{
			postMessageWithLinkAndLinkToImage(message, link, linkName, null, null, completionHandler);
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			s_Posts.Add(message + " | " + link + " | " + linkName + " | " + linkToImage + " | " + caption);
			var result = new Dictionary<string, object> { { "id", Settings["id"] + "_" + s_Posts.Count } };
			P31Dispatcher.Later(() => completionHandler(null, result));
		}

		static Dictionary<string, object> Picture(Dictionary<string, object> who)
		{
			string url = (string)who["picture"];
			if (!url.Contains("://"))
				url = new Uri(Path.Combine(RepoRoot(), url)).AbsoluteUri;
			return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", url }, { "is_silhouette", false } } } };
		}

		static string RepoRoot() { return Path.GetDirectoryName(UnityEngine.Application.dataPath); }
	}
}
