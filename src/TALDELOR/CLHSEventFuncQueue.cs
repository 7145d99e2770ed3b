/*
 * Defers callbacks of several signatures into a first-in-first-out list and runs them later
 * through Update or ProcessOne. Each entry holds one delegate and up to two boxed parameters.
 * Every queue registers itself in a static list, so ClearAllQueues can empty all of them; Dispose
 * empties this queue and unregisters it. Update drains the queue in order but stops while a
 * network call counter is above zero. ProcessOne removes the head entry even when its callback
 * throws, and passes the exception to CLHSThrowCommon.Set.
 */
using System.Collections.Generic;


namespace TALDELOR
{
	public class CLHSEventFuncQueue : System.IDisposable
	{
		public delegate void	VoidFunction();
		public delegate void	BoolFunction(bool data);
		public delegate void	IntFunction(int data);
		public delegate void	Vector2Function(UnityEngine.Vector2 data);
		public delegate void	StringFunction(string data);
		public delegate void	ObjectFunction(object data);
		public delegate void	MessageBoxFunction(UnityEngine.GameObject gobj, CLHSUIDialog.EModalResult mresult);

		/// <summary>
		/// Each Add overload sets just one delegate field. ProcessOne calls the first non-null one
		/// in the order void, bool, int, Vector2, string, object, message box. An entry whose
		/// delegate is null runs nothing but is still removed.
		/// </summary>
		private class CQueueOne
		{
			public VoidFunction		m_VoidFunction;
			public BoolFunction		m_BoolFunction;
			public IntFunction		m_IntFunction;
			public Vector2Function	m_Vector2Function;
			public StringFunction	m_StringFunction;
			public ObjectFunction	m_ObjectFunction;
			public MessageBoxFunction	m_MessageBoxFunction;

			public object			m_Param1=null;
			public object			m_Param2=null;
		
			public CQueueOne()
			{
			}
		}

		private List< CQueueOne > m_Queue=new List< CQueueOne >();


		/// <summary>
		/// A queue stays referenced from this list until Dispose, so a queue that is never disposed
		/// keeps being cleared by ClearAllQueues.
		/// </summary>
		private static List<CLHSEventFuncQueue> s_Queues=new List<CLHSEventFuncQueue>();
		public static void ClearAllQueues()
		{
			for(int i=0;i<s_Queues.Count;i++)
				s_Queues[i].ClearQueue();
		}

		public CLHSEventFuncQueue()
		{
			for(int i=0;i<s_Queues.Count;i++)
			{
				if(s_Queues[i]==this)
					return;
			}
			s_Queues.Add(this);
		}
		public void Dispose()
		{
			ClearQueue();
			s_Queues.Remove(this);
		}

		public void ClearQueue()
		{
			m_Queue.Clear();
		}

		
		private CQueueOne _Add()
		{
			CQueueOne one=new CQueueOne();
			m_Queue.Add(one);
			return one;
		}
		
		
		public void Add(VoidFunction func)
		{
			CQueueOne one=_Add();
			one.m_VoidFunction=func;
		}
		public void Add(BoolFunction func, bool param)
		{
			CQueueOne one=_Add();
			one.m_BoolFunction=func;
			// Value-type parameters are boxed into m_Param1 and unboxed with the matching exact
			// type in ProcessOne.
			one.m_Param1=param;
		}
		public void Add(IntFunction func, int param)
		{
			CQueueOne one=_Add();
			one.m_IntFunction=func;
			one.m_Param1=param;
		}
		public void Add(Vector2Function func, UnityEngine.Vector2 param)
		{
			CQueueOne one=_Add();
			one.m_Vector2Function=func;
			one.m_Param1=param;
		}
		public void Add(StringFunction func, string param)
		{
			CQueueOne one=_Add();
			one.m_StringFunction=func;
			one.m_Param1=param;
		}
		public void Add(ObjectFunction func, object param)
		{
			CQueueOne one=_Add();
			one.m_ObjectFunction=func;
			one.m_Param1=param;
		}
		public void Add(MessageBoxFunction func, UnityEngine.GameObject gobj, CLHSUIDialog.EModalResult mresult)
		{
			CQueueOne one=_Add();
			one.m_MessageBoxFunction=func;
			one.m_Param1=gobj;
			one.m_Param2=mresult;
		}
		
		public void Update()
		{
			while(m_Queue.Count>0)
			{
				// The counter is checked before each entry, so a callback that starts a network
				// call stops the draining. The entries left over wait for a later Update.
				if(CLHSNetwork.s_NumWWWCalls>0)
					break;
				ProcessOne();
			}
		}
		public void	ProcessOne()
		{
			if(m_Queue.Count==0)
				return;
			try{
				// The head entry is only read here and removed afterwards, so any entry a callback
				// adds goes behind the entries already queued.
				CQueueOne	one=m_Queue[0];
				if(one.m_VoidFunction!=null)
					one.m_VoidFunction();
				else if(one.m_BoolFunction!=null)
					one.m_BoolFunction((bool)one.m_Param1);
				else if(one.m_IntFunction!=null)
					one.m_IntFunction((int)one.m_Param1);
				else if(one.m_Vector2Function!=null)
					one.m_Vector2Function((UnityEngine.Vector2)one.m_Param1);
				else if(one.m_StringFunction!=null)
					one.m_StringFunction((string)one.m_Param1);
				else if(one.m_ObjectFunction!=null)
					one.m_ObjectFunction(one.m_Param1);
				else if(one.m_MessageBoxFunction!=null)
					one.m_MessageBoxFunction((UnityEngine.GameObject)one.m_Param1, (CLHSUIDialog.EModalResult)(int)one.m_Param2);
			}
			catch(System.Exception e)
			{
				CLHSThrowCommon.Set(e);
			}
			// The count is checked again because the callback may have emptied the queue, for
			// example through ClearAllQueues.
			if(m_Queue.Count>0)
				m_Queue.RemoveAt(0);	//작업실패하더라도 한개 있던거는 지우도록...
		}
	}
}
