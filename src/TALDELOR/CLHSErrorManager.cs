/*
 * Routes messages through one shared instance of an abstract error manager: each constructor call
 * makes the new instance the static target. ShowMessage adds a call stack for warnings and above,
 * prefixes a timestamp, either buffers the line in m_Message or writes it to the log file at once,
 * and then passes it to the subclass's _ShowMessage. LogMessage is a separate path that only
 * forwards to the s_MessageFunc delegate and does nothing when none is set.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Diagnostics;

namespace TALDELOR
{
	public abstract class CLHSErrorManager
	{
	
		public enum EType
		{
			MSG_DEBUG = 0,
			MSG_NORMAL = 1,
			MSG_WARNING = 2,
			/// <summary>
			/// Implicitly 3; MSG_EXCEPTION is 4.
			/// </summary>
			MSG_ERROR,			
			MSG_EXCEPTION,
		}


		private static CLHSErrorManager _ErrorManager;
		public static CLHSErrorManager s_ErrorManager
		{
			get
			{
				return _ErrorManager;
			}
		}
		
		public static bool	s_LogAppend = false;
		public static bool	s_MessageToFileImmediatly = false;

		protected System.IO.StreamWriter	m_MessageFileWriter = null;
		public static string s_LogFileName = "Message.txt";

		public delegate void MessageFunc( CLHSErrorManager.EType type, string str );
		public static MessageFunc s_MessageFunc = null;

	
		protected abstract void _ShowMessage(CLHSErrorManager.EType type, string msg);
		public abstract void ReportMessage();

		public string m_Message = string.Empty;

		public static void ShowMessage(CLHSErrorManager.EType type, string msg, params object[] args)
		{
			// string.Format throws FormatException when msg has a placeholder with no matching
			// argument.
			ShowMessage(type, string.Format(msg, args));
		}

		public static void ShowMessage(CLHSErrorManager.EType type, string msg)
		{
			// Messages are dropped silently until some subclass instance has been constructed.
			if (_ErrorManager == null)
			{
				return;
			}

			string message = String.Empty;
			string stackMessage = String.Empty;
			
			if ( type != EType.MSG_NORMAL && type != EType.MSG_DEBUG )
			{
				StackTrace st = new StackTrace(true);
				// Starts at frame 2, skipping the first two frames above the trace, and stops at
				// the first missing frame or at frame 99.
				for(int i=2; i<100; i++)
				{
					StackFrame s = st.GetFrame(i);
					if(s == null)
						break;
					
					MethodBase m = s.GetMethod();
					ParameterInfo[] p = m.GetParameters();
					string pString = String.Empty;
					
					for(int j=0; j<p.Length; j++)
					{
						pString += p[j].ToString();
						
						if(j != p.Length-1)
							pString += ", ";
					}
					
					stackMessage += string.Format("{0}.{1}({2}) - {3}, {4}\r\n", m.DeclaringType.ToString(), m.Name, pString, s.GetFileName(), s.GetFileLineNumber());
				}
			}
			
			switch(type)
			{
				case EType.MSG_DEBUG:	
				case EType.MSG_NORMAL:
					message = msg;					
					break;				
					
				case EType.MSG_WARNING:
					message = string.Format("Warning: {0}\r\nStack:\r\n{1}", msg, stackMessage);					
					break;
					
				case EType.MSG_ERROR:
					message = string.Format("ERROR: {0}\r\nStack:\r\n{1}", msg, stackMessage);					
					break;
					
				case EType.MSG_EXCEPTION:
					message = string.Format("[[CRITICAL]]: {0}\r\nStack:\r\n{1}", msg, stackMessage);					
					break;
			}

			string newmsg = string.Format("[{0}] {1}\r\n", System.DateTime.Now.ToString(),  message);
			// In immediate mode m_Message holds only this line while it is written, then is
			// emptied; otherwise lines pile up in m_Message until ReportMessage or
			// ReportMessageToFile handles them.
			if (s_MessageToFileImmediatly)
			{
				_ErrorManager.m_Message = newmsg;
				_ErrorManager.ReportMessageToFile();
				_ErrorManager.m_Message = string.Empty;
			}
			else
			{
				_ErrorManager.m_Message += newmsg;
			}
			
			// Call virtual MessageBox
			_ErrorManager._ShowMessage(type, message);
		}
		
		public static void LogMessage(CLHSErrorManager.EType type, string msg, params object[] args)
		{
			LogMessage(type, string.Format(msg, args));
		}
		
		public static void LogMessage(CLHSErrorManager.EType type, string msg)
		{
			if (s_MessageFunc != null)
			{
				s_MessageFunc(type, msg);
			}
		}
	
		public CLHSErrorManager()
		{
			_ErrorManager = this;
		}
		
		/// <summary>
		/// The static reference is cleared only while it still points at this instance, so a newer
		/// instance stays in place.
		/// </summary>
		~CLHSErrorManager() 
		{
			if( m_MessageFileWriter != null )
				m_MessageFileWriter.Close();
			
			m_MessageFileWriter = null;
			
			if (_ErrorManager == this)
				_ErrorManager = null;
		}
		
        public void ReportMessageToFile()
        {
        	if (m_MessageFileWriter == null)	
			{
	        	// Opened once and reused; s_LogAppend decides whether an existing log file is kept
	        	// or overwritten, and AutoFlush pushes each Write straight to disk.
	        	m_MessageFileWriter = new System.IO.StreamWriter(CLHSSerializerBase.s_TempDataDir + s_LogFileName, s_LogAppend);
	        	if (m_MessageFileWriter != null)
	        	{
		        	m_MessageFileWriter.AutoFlush = true;
	        	}
        	}
        	
        	// Writes all of m_Message but does not clear it.
        	if (m_MessageFileWriter != null)
	        	m_MessageFileWriter.Write(m_Message);
		}
	}
}
