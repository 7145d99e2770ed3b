// Stand-in for UnityEngine's Debug, SystemInfo and platform enums (engine not available here): logs to stderr, a release or development build, a stable device id per user folder.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, Android = 11
	}
	public enum SystemLanguage
	{
		Arabic = 1, Chinese = 6, English = 10, French = 14, German,
		Indonesian = 20, Italian, Japanese, Korean, Portuguese = 28,
		Russian = 30, Spanish = 34, Thai = 36, Turkish, Vietnamese = 39
	}

	public static class Debug
	{
		/// <summary>A development build when the setting DEVELOPMENT_BUILD is set; a release build by default.</summary>
		public static bool isDebugBuild { get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD")); } }
		static void Write(string kind, object message) { Console.Error.WriteLine("[" + kind + "] " + message); }
		public static void Log(object message) { if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEBUG_LOG"))) Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception e) { Write("Exception", e); }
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
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }
	}
}
