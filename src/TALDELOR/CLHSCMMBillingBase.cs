/*
 * Keeps a registry of billable items keyed by index code and tracks at most one purchase awaiting
 * its result. Awake publishes the instance through a static singleton holder and then asks the
 * subclass to register its items via AddBillingInfo. OnDestroy and OnApplicationQuit clear that
 * holder. PurchaseItem marks an item as in progress, and the native result callback reports to the
 * subclass and frees the in-progress slot for the next purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public abstract class CLHSCMMBillingBase : MonoBehaviour
	{
		public class CBillingInfo
		{
			public string	m_IndexCode;
			public string	m_Title;
		}

		public string	m_AppID;
		public string	m_AppKey;

		private List<CBillingInfo> m_BillingInfos = new List<CBillingInfo>();
		/// <summary>
		/// Non-null while a purchase awaits its native result; null means a new purchase may start.
		/// </summary>
		private CBillingInfo m_CurrentProcessingBillInfo;

		abstract protected void RegisterBillingInfos();
		abstract protected void PurchaseSuccess( CBillingInfo billinfo );
		abstract protected void PurchaseFailed( CBillingInfo billinfo, string detail );

		static public CLHSSingleton< CLHSCMMBillingBase > s_Singleton = new CLHSSingleton< CLHSCMMBillingBase >();

		public void Awake()
		{
			s_Singleton.Set( this );

			m_CurrentProcessingBillInfo = null;

			RegisterBillingInfos();
		}

		public void OnApplicationQuit()
		{
			OnDestroy();
		}

		public void OnDestroy()
		{
			if ( s_Singleton.m_Value == null )
				return;

			s_Singleton.Reset();
		}

		public void AddBillingInfo( string indexcode, string title )
		{
			// Duplicate codes are ignored, so the first title registered for a code is the one
			// kept.
			if ( GetBillingInfo( indexcode ) != null )
				return;

			CBillingInfo newinfo = new CBillingInfo();

			newinfo.m_IndexCode = indexcode;
			newinfo.m_Title = title;

			m_BillingInfos.Add( newinfo );
		}

		public CBillingInfo GetBillingInfo( string indexcode )
		{
			for ( int loop = 0 ; loop < m_BillingInfos.Count ; loop++ )
			{
				if ( m_BillingInfos[ loop ].m_IndexCode == indexcode )
					return m_BillingInfos[ loop ];
			}

			return null;
		}

		public void PurchaseItem( CBillingInfo billinfo )
		{
			// A second request made while one is pending gets the detail "inprocessing" and does
			// not replace the pending item.
			if ( m_CurrentProcessingBillInfo != null )
			{
				PurchaseFailed( billinfo, "inprocessing" );
				return;
			}

			m_CurrentProcessingBillInfo = billinfo;
		}

		public void OnCMMBillingInitResult( string result )
		{
			Debug.Log( "CMMBilling : Init result: " + result );
		}

		public void OnCMMBillingPurchaseResult( string result )
		{
			if ( m_CurrentProcessingBillInfo == null )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "CMMBilling: Purchase fail: Current processing billinfo is null" );
				PurchaseFailed( null, string.Empty );
				return;
			}

			try
			{
				Debug.Log( "CMMBilling : BillingResult: " + result );
				// The result is read as pipe-separated text; a missing second field or a
				// non-integer in it throws and lands in the catch.
				String[] msgs = result.Split( '|' );
				Debug.Log( msgs[ 0 ] );
				int messagecode = int.Parse( msgs[ 1 ] );

				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "CMMBilling: Purchase {0} fail: {1}", m_CurrentProcessingBillInfo.m_IndexCode, msgs[ 0 ].ToString() );
				PurchaseFailed( m_CurrentProcessingBillInfo, msgs[ 0 ].ToString() );
			}
			catch ( Exception e )
			{
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "CMMBilling: Purchase {0} fail: {1}", m_CurrentProcessingBillInfo.m_IndexCode, e.ToString() );
			}

			// Reached from both the try and the catch paths, so the slot is freed even when
			// parsing fails.
			m_CurrentProcessingBillInfo = null;
		}
	}
}
