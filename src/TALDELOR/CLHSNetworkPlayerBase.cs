/*
 * Holds a network player's user index, session ID and network ID, which stays -1 until assigned.
 * On Dispose it tells the manager singleton, if there is one, to remove the player.
 */
using UnityEngine;
using System;

namespace TALDELOR
{
	public abstract class CLHSNetworkPlayerBase : IDisposable
	{
		public int m_NetworkID;
		public long m_SessionID;
		public long m_UserIndex { get; private set; }

		public CLHSNetworkPlayerBase( long userindex )
		{
			m_UserIndex = userindex;
			m_NetworkID = -1;
		}

		public virtual void Dispose()
		{
			var manager = CLHSNetworkPlayerManagerBase.s_Singleton.m_Value;
			if( manager != null )
				manager.PlayerIsRemoved( this );
		}
	}
}
