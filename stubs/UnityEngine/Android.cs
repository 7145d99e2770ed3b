// Stand-in for UnityEngine's Android bridge and Handheld (engine not available here): java/util/Locale answers the language setting, other Java calls return defaults.
using System;

namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) { m_Class = className.Replace('.', '/'); }
		// The only Java the game needs answered: the default locale's language code (setting GAME_LANGUAGE, default en).
		object Answer(string member, Type t)
		{
			if (m_Class == "java/util/Locale")
			{
				string code = Application.LanguageCode;
				if (member == "getDefault" && t == typeof(AndroidJavaObject)) return new AndroidJavaObject("java/util/Locale");
				if (member == "getLanguage" || member == "toString") return code;
				if (member == "getCountry") return code.Contains("_") ? code.Substring(code.IndexOf('_') + 1) : "";
			}
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
		public T Call<T>(string method, params object[] args) { return (T)Answer(method, typeof(T)); }
		public void Call(string method, params object[] args) { }
		public T CallStatic<T>(string method, params object[] args) { return (T)Answer(method, typeof(T)); }
		public void CallStatic(string method, params object[] args) { }
		public T Get<T>(string field) { return (T)Answer(field, typeof(T)); }
		public T GetStatic<T>(string field) { return (T)Answer(field, typeof(T)); }
		public void Set<T>(string field, T value) { }
		public void SetStatic<T>(string field, T value) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public static class AndroidJNIHelper
	{
		public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) { return default(ArrayType); }
		public static bool debug { get; set; }
	}

	public static class Handheld
	{
		internal static bool s_Indicator;
		internal static AndroidActivityIndicatorStyle s_Style = AndroidActivityIndicatorStyle.DontShow;
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { s_Style = style; }
		public static int GetActivityIndicatorStyle() { return (int)s_Style; }
		public static void StartActivityIndicator() { s_Indicator = true; }
		public static void StopActivityIndicator() { s_Indicator = false; }
		public static void Vibrate() { }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
	}
}
