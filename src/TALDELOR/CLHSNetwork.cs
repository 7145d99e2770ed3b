using UnityEngine;
using System.Collections;

namespace TALDELOR
{
	public static class CLHSNetwork
	{
		public enum ELHSPacketType : byte
		{
			PACKET_BASICINFO = 1,
			PACKET_AUTOONOFF = 2,
		};

		//0~9는 모두 유저 식별자. 종류 하나 당 반드시 하나만 넘어가고, 생략하는것도 가능
		public enum ECommonPacketParam
		{
			PARAM_USERINDEX = 1,	//일련번호 유저 식별자, 가장 좋다
			PARAM_USERID,			//문자열 유저식별자, 속도가 다소 느리고 보안이슈가 있음. 일련번호가 도입되지 않을 때만 사용될 것
			PARAM_SESSIONID,		//유저가 로그인을 했을 때 얻어오는, 유저 인증에 사용될 수 있는 일련번호. 보안이 좀 더 높아진다
			PARAM_HWID,				//DSP 하드웨어 ID. 웹 서버에서는 사용되지 않음
			PARAM_COMMONINT1,		//정수식별자#1, 타입은 int
			PARAM_COMMONINT2,		//정수식별자#2, 타입은 int
			PARAM_COMMONEND=10,
		};

		/// <summary>
		/// Custom packet types start here, past the range kept for common parameters.
		/// </summary>
		public const int c_CustomPacketTypeStart = 20;
		public static int s_NumTry = 5;

		public class CWWWPostResult
		{
			public bool m_Result;
			public string m_ResultStr;
		}

		public static int s_NumWWWCalls { get; private set; }

		/// <summary>
		/// Coroutine that posts param as UTF-8, tried up to s_NumTry times; the result object is
		/// filled in only when the coroutine ends.
		/// </summary>
		public static IEnumerator WWWPost( CWWWPostResult resultvalue, string url, string param )
		{
			System.Text.Encoding Utf8Enc = System.Text.Encoding.UTF8;
			byte[] result = Utf8Enc.GetBytes( param );

			WWW www = null;
			for( int i = 0; i < s_NumTry; i++ )
			{
				www = new WWW( url, result );
				// s_NumWWWCalls counts requests still in flight, raised before the wait and
				// lowered after it.
				s_NumWWWCalls += 1;
				yield return www;
				s_NumWWWCalls -= 1;
				if( www.error == null )
				{
					resultvalue.m_Result = true;
					resultvalue.m_ResultStr = www.text;
					yield break;
				}
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "WWW {0} error: {1}", url, www.error );
			}
			// With every attempt failed, the last error is reported. If s_NumTry is zero or less,
			// www stays null and this line throws.
			resultvalue.m_Result = false;
			resultvalue.m_ResultStr = www.error;
		}

		public static System.Collections.IEnumerator WWWGet( CWWWPostResult resultvalue, string url )
		{
			WWW www = null;
			for( int i = 0; i < s_NumTry; i++ )
			{
				www = new WWW( url );
				s_NumWWWCalls += 1;
				yield return www;
				s_NumWWWCalls -= 1;
				if( www.error == null )
				{
					resultvalue.m_Result = true;
					resultvalue.m_ResultStr = www.text;
					yield break;
				}
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "WWW {0} error: {1}", url, www.error );
			}
			resultvalue.m_Result = false;
			resultvalue.m_ResultStr = www.error;
		}
	}
}
