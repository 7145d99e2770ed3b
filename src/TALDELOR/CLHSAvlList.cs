/*
 * Keeps a stack of reusable objects of type T. AddObject resets an object and pushes it,
 * CreateObject pops the most recently added one or builds a new one through the create delegate
 * when the stack is empty, and Clear disposes and drops everything held.
 */
using System;
using System.Collections.Generic;


namespace TALDELOR
{
	public class CLHSAvlList<T> where T : ILHSAvlObject
	{
		public delegate T CreateFunction(object param);
		
		private List<T> m_AvlList = new List<T>();
		private CreateFunction m_CreateFunction = null;

		private bool m_IsClearing = false;
		
		public CLHSAvlList()
		{
		}

		public CLHSAvlList(CreateFunction createFunc)
		{
			if (createFunc == null)
				throw new CLHSThrowCommon("No Create Function");
			
			// The += here and in SetCreateFunction appends to a multicast delegate, so with
			// several functions registered all of them run and CreateObject returns the last one's
			// result.
			m_CreateFunction += createFunc;
		}
		
		public void SetCreateFunction(CreateFunction func)
		{
			m_CreateFunction += func;
		}

		public void AddObject(T obj)
		{
			obj.Reset();

			// During Clear, an object returned here, for example from inside its own Dispose, is
			// reset but not kept, so the list is not changed while Clear walks it.
			if (!m_IsClearing)
			{
				// s_ListContainCheck is a static readonly false, so this linear duplicate scan
				// stays off unless that value changes.
				if (CLHSCommonDatum.s_ListContainCheck && m_AvlList.Contains(obj))
					throw new CLHSThrowCommon("AvlList AddObject");

				m_AvlList.Add(obj);
			}
		}

		public T CreateObject(object param = null)
		{
			if (m_AvlList.Count == 0)
			{
				if (m_CreateFunction == null)
					throw new CLHSThrowCommon("No Create Function");
					
				return m_CreateFunction(param);
			}

			T obj = m_AvlList[m_AvlList.Count - 1];
			m_AvlList.RemoveAt(m_AvlList.Count - 1);

			return obj;
		}

		public void Clear()
		{
			m_IsClearing = true;

			for(int i=0; i<m_AvlList.Count; i++)
				m_AvlList[i].Dispose();

			m_AvlList.Clear();

			m_IsClearing = false;
		}
	}
}
