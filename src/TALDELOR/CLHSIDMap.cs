/*
 * Dictionary keyed by each object's GetID(); AddIDObject throws on a duplicate ID, and GetIDObject
 * returns default(T) when the ID is absent.
 */
using System.Collections.Generic;


namespace TALDELOR
{
	public class CLHSIDMap<T> : Dictionary<uint, T> where T : ILHSIDObject
	{		
		public T GetIDObject(uint data)
		{
			T obj;

			if(TryGetValue(data, out obj))
				return obj;
			
			return default(T);
		}
		
		public void AddIDObject(T obj)
		{
			Add(obj.GetID(), obj);
		}
		
		/// <summary>
		/// Removes only when the stored entry is this very instance, so a stale object cannot evict
		/// a newer one with the same ID; ID 0 is never removed.
		/// </summary>
		public void Remove(T obj)
		{
			uint nID = obj.GetID();			
			if(nID == 0)
				return;

			T refObj;
			if(!TryGetValue(nID, out refObj))
				return;

			if(object.ReferenceEquals(refObj, obj))
				Remove(nID);
		}
	}
}
