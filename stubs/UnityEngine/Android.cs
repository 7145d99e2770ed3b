// Stand-in for UnityEngine's Android bridge and Handheld (engine not available here): java/util/Locale answers the language setting, other Java calls return defaults.
using System;

namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { Small = 2 }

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
		public T CallStatic<T>(string method, params object[] args) { return (T)Answer(method, typeof(T)); }
		public void CallStatic(string method, params object[] args) { }
		public T GetStatic<T>(string field) { return (T)Answer(field, typeof(T)); }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public static class AndroidJNIHelper
	{
		public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) { return default(ArrayType); }
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}
