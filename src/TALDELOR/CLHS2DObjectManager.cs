/*
 * Tracks 2D objects and their anim infos, each kind on an active list plus a CLHSAvlList that
 * CreateObject takes entries from and AddObject gives them back to. The create calls move an entry
 * onto the active list. UpdateAll2DObjects runs every active object and hands disabled ones back,
 * then hands back each anim info whose object is now disabled.
 */
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public class CLHS2DObjectManager
	{
		CLHSFrameworkBase m_Owner;

		CLHSAvlList<CLHS2DObject> m_Avl2DObjects;
		CLHSFastList<CLHS2DObject> m_Running2DObjects;

		CLHSAvlList<CLHS2DAnimInfo> m_Avl2DAnimInfos;
		CLHSFastList<CLHS2DAnimInfo> m_Using2DAnimInfos;

		public CLHS2DObjectManager ( CLHSFrameworkBase owner )
		{
			m_Owner = owner;
			m_Running2DObjects = new CLHSFastList<CLHS2DObject>();
			m_Using2DAnimInfos = new CLHSFastList<CLHS2DAnimInfo>();

			m_Avl2DObjects = new CLHSAvlList<CLHS2DObject>();
			// Registers the callbacks that construct new entries: objects are bound to this
			// manager, anim infos to the framework owner.
			m_Avl2DObjects.SetCreateFunction( Create2DObjectFunc );
			m_Avl2DAnimInfos = new CLHSAvlList<CLHS2DAnimInfo>();
			m_Avl2DAnimInfos.SetCreateFunction( Create2DAnimInfoFunc );
		}

		public CLHSSpriteManager GetSpriteManager ()
		{
			return m_Owner.m_SpriteManager;
		}

		CLHS2DObject Create2DObjectFunc ( object obj )
		{
			return new CLHS2DObject( this );
		}

		CLHS2DAnimInfo Create2DAnimInfoFunc ( object obj )
		{
			return new CLHS2DAnimInfo( m_Owner );
		}

		public CLHS2DObject Create2DObject ()
		{
			CLHS2DObject obj = m_Avl2DObjects.CreateObject();
			AddRunningList(obj);
			return obj;
		}

		public CLHS2DAnimInfo Create2DAnimInfo ()
		{
			CLHS2DAnimInfo info = m_Avl2DAnimInfos.CreateObject();
			AddUsingAnimList( info );
			return info;
		}

		protected void AddRunningList ( CLHS2DObject obj )
		{
			// The duplicate check runs only while CLHSCommonDatum.s_ListContainCheck is set.
			// Setting m_Enabled keeps the object on the active list until it is false after an
			// update.
			if ( CLHSCommonDatum.s_ListContainCheck && m_Running2DObjects.Contains(obj) ) {
				throw new CLHSThrowCommon("2DObj AddRunning List");
			}

			m_Running2DObjects.Add( obj );
			obj.m_Enabled = true;
		}

		protected void AddUsingAnimList ( CLHS2DAnimInfo info )
		{
			if ( CLHSCommonDatum.s_ListContainCheck && m_Using2DAnimInfos.Contains(info) ) {
				throw new CLHSThrowCommon("2DAnim AddRunning List");
			}

			m_Using2DAnimInfos.Add(info);
		}

		public void Clear ( bool notClearRunning2DObjects )
		{
			m_Avl2DObjects.Clear();
			m_Avl2DAnimInfos.Clear();

			// Passing true keeps both active lists and only empties the CLHSAvlList stores; false
			// also disposes and drops every active anim info and object.
			if ( !notClearRunning2DObjects ) {
				foreach ( CLHS2DAnimInfo anim in m_Using2DAnimInfos ) anim.Dispose();
				m_Using2DAnimInfos.Clear();

				foreach ( CLHS2DObject obj in m_Running2DObjects ) obj.Dispose();
				m_Running2DObjects.Clear();
			}
		}

		void _Remove2DObject ( int index )
		{
			CLHS2DObject obj = m_Running2DObjects[index];
			m_Running2DObjects.RemoveFastAt( index );
			m_Avl2DObjects.AddObject( obj );
		}

		void _Remove2DAnimInfo ( int index )
		{
			CLHS2DAnimInfo info = m_Using2DAnimInfos[index];
			m_Using2DAnimInfos.RemoveFastAt( index );
			m_Avl2DAnimInfos.AddObject( info );
		}

		public void UpdateAll2DObjects ()
		{
			// Walking from the end means removing index i only disturbs entries already visited,
			// so none is skipped.
			for ( int i = m_Running2DObjects.Count-1; i >= 0; i-- ) {
				CLHS2DObject obj = m_Running2DObjects[i];
				obj.Update();

				if ( !obj.m_Enabled ) {
					_Remove2DObject(i);
				}
			}

			// Runs after the object pass, so anim infos of objects disabled this frame are handed
			// back in the same call.
			for ( int i = m_Using2DAnimInfos.Count-1; i >= 0; i-- ) {
				CLHS2DAnimInfo info = m_Using2DAnimInfos[i];

				if ( !info.m_2DObject.m_Enabled ) {
					_Remove2DAnimInfo( i );
				}
			}
		}

		public delegate void ProcessFunction ( CLHS2DObject obj );
		public void RunProcess ( ProcessFunction func )
		{
			for ( int i = m_Running2DObjects.Count-1; i >= 0; i-- ) {
				func( m_Running2DObjects[i] );
			}
		}
	}
}
