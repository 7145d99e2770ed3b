/*
 * Pairs a Unity GameObject with one component of type T found on it. Static factories build the
 * pair, and when a lookup fails they either return null or throw CLHSThrowCommon, as allownull
 * chooses. A lookup goes from name to GameObject, then to GetComponent<T>: the name is searched
 * recursively under gobj, or scene-wide with GameObject.Find when gobj is null. Only after both
 * steps succeed is a wrapper made, through a CreateFunc delegate. CLHSUIComponent passes its own
 * CreateFunc so the same lookup yields its subclass, then adds the CLHSSubComponentManager found
 * on that GameObject.
 */
using UnityEngine;

namespace TALDELOR
{
	///////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	public class CLHSGOComponent<T> where T : Component
	{
		public GameObject m_GameObject;
		public T m_Component;
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		protected delegate CLHSGOComponent<T> CreateFunc();
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		private static CLHSGOComponent<T> CreateGOComponent()
		{
			return new CLHSGOComponent<T>();
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		private static CLHSGOComponent<T> _CreateGOComponent(GameObject gobj, CLHSGOComponent<T>.CreateFunc func, bool allownull)
		{
			T comp = gobj.GetComponent<T>();
			if (comp == null)
			{
				if (allownull) return null;
				throw new CLHSThrowCommon("GOComponent " + typeof(T).ToString() + " of " + gobj.name + " not found.");
			}
			
			// The factory delegate supplies the empty wrapper so a subclass can get instances of
			// its own type. The wrapper is created only after the component is found, so a failed
			// lookup never leaves a half-filled object.
			CLHSGOComponent<T> newcomp = func();
			newcomp.m_GameObject = gobj;
			newcomp.m_Component = comp;
			return newcomp;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		protected static CLHSGOComponent<T> _CreateGOComponentOfGameObject(GameObject gobj, string name, CLHSGOComponent<T>.CreateFunc func, bool allownull)
		{
			// Searches below gobj's transform for a descendant named name; a missing child is
			// reported before any component lookup happens.
			Transform childgobj = CLHSUtilFuncs.FindTransformRecursively(gobj.transform, name);
			if (childgobj == null)
			{
				if (allownull) return null;
				throw new CLHSThrowCommon("Child GOObject " + name + " of " + gobj.name + " not found.");
			}
			return _CreateGOComponent(childgobj.gameObject, func, allownull);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		protected static CLHSGOComponent<T> _CreateGOComponent(string name, CLHSGOComponent<T>.CreateFunc func, bool allownull)
		{
			// With no parent given, the name is looked up across the scene by GameObject.Find.
			GameObject gobj = GameObject.Find(name);
			if (gobj == null)
			{
				if (allownull) return null;
				throw new CLHSThrowCommon("GOObject " + name + " not found.");
			}
			return _CreateGOComponent(gobj, func, allownull);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public static CLHSGOComponent<T> CreateGOComponent(GameObject gobj, string name)
		{
			// Defaults allownull to false, so a missing object or component throws instead of
			// returning null.
			return CreateGOComponent(gobj, name, false);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public static CLHSGOComponent<T> CreateGOComponent(GameObject gobj, string name, bool allownull)
		{
			if (gobj != null)
			{
				// CreateGOComponent here binds to the private parameterless overload, the only one
				// matching CreateFunc, so the result is a plain CLHSGOComponent<T>.
				return _CreateGOComponentOfGameObject(gobj, name, CreateGOComponent, allownull);
			}
			else
			{
				return _CreateGOComponent(name, CreateGOComponent, allownull);
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	public class CLHSUIComponent<T> : CLHSGOComponent<T> where T : Component
	{
		public CLHSSubComponentManager m_SubComponentManager;
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		private static CLHSGOComponent<T> CreateUIComponent()
		{
			// Typed as the base class to fit CreateFunc; the downcasts in CreateUIComponent(gobj,
			// name, allownull) rely on this being the factory passed.
			return new CLHSUIComponent<T>();
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public static CLHSUIComponent<T> CreateUIComponent(GameObject gobj, string name)
		{
			return CreateUIComponent(gobj, name, false);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public static CLHSUIComponent<T> CreateUIComponent(GameObject gobj, string name, bool allownull)
		{
			CLHSUIComponent<T> newcomp;
			if (gobj != null)
			{
				// The cast holds because CreateUIComponent is the factory; a null from allownull
				// passes through the cast unchanged.
				newcomp = (CLHSUIComponent<T>)_CreateGOComponentOfGameObject(gobj, name, CreateUIComponent, allownull);
			}
			else
			{
				newcomp = (CLHSUIComponent<T>)_CreateGOComponent(name, CreateUIComponent, allownull);
			}
			
			if (newcomp != null)
			{
				// Read from the same GameObject as m_Component; stays null if that object has no
				// CLHSSubComponentManager.
				newcomp.m_SubComponentManager = newcomp.m_GameObject.GetComponent<CLHSSubComponentManager>();
			}
			
			return newcomp;
		}
		
	}
}
