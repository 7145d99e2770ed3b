// Stand-in for UnityEngine's Debug, SystemInfo, PlayerPrefs and platform enums (engine not available here): logs to stderr, a stable device id and prefs per user folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15, WP8Player = 20
	}
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		static void Write(string kind, object message) { Console.Error.WriteLine("[" + kind + "] " + message); }
		public static void Log(object message) { if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEBUG_LOG"))) Write("Log", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write("Exception", e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
	}

	public static class SystemInfo
	{
		/// <summary>Kept in the user folder, so a second start is the same device and another folder is another device.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "device_id.txt");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, id);
				return id;
			}
		}
		public static string deviceModel { get { return "Stand-in Android device"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "stand-in"; } }
		public static bool supportsVibration { get { return true; } }
	}

	/// <summary>Preferences kept in prefs.txt in the user folder (one key, tab, escaped value a line).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_File;
		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "prefs.txt");
				if (s_Values != null && s_File == file) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) { int t = line.IndexOf('\t'); if (t > 0) s_Values[line.Substring(0, t)] = Uri.UnescapeDataString(line.Substring(t + 1)); }
				return s_Values;
			}
		}
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return Get(key) ?? ""; }
		public static string GetString(string key, string def) { return Get(key) ?? def; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { int v; return int.TryParse(Get(key), out v) ? v : def; }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float def) { float v; return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + Uri.EscapeDataString(kv.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllLines(s_File, lines);
		}
		internal static void Reset() { s_Values = null; }
	}
}
