/*
 * Connects purchases to an Android Java payment plugin through static calls, and drives the
 * pending and confirming flags from Update. Init must run first, because it creates the shared
 * class handle that AddProduct, PurchaseItem and Update call into. PurchaseItem starts an order.
 * The plugin later calls OnResultReceived, which pulls the result array and, depending on EType,
 * reports success directly, only clears the busy flag, or polls a web server until
 * WebCheckSuccessed, WebCheckFailed or a 10-second timeout. OnErrorReceived is the common failure
 * exit: it clears all three busy flags and passes a negative code to the subclass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALDELOR
{
	public abstract class CLHSCYPAYBilling : CLHSBillingBase
	{
		public class CCYPAYItem : CPurchasableItem
		{
			public class CItemOne
			{
				public string m_Title;
				public string m_CountryCode;
				public string m_Currency;
				public double m_Value;
			}
			public List<CItemOne>	m_ItemOnes = new List<CItemOne>();
		}

		public enum EType
		{
			CHECK_CLIENT = 1,
			CHECK_WEBSERVER,
			CHECK_GAMESERVER,
		}

		/// <summary>
		/// Static, so all instances share it; it stays null until Init runs, and calls made before
		/// then throw.
		/// </summary>
		static private AndroidJavaClass	m_AndroidClass;

		private bool	m_Web_IsConfirming;
		/// <summary>
		/// Countdown to the next web recheck; a non-positive value means no recheck is scheduled.
		/// </summary>
		private float	m_Web_CheckingTimer = -1.0f;
		private int		m_Web_LastEmblem;

		/// <summary>
		/// Total time spent confirming with the web server; Update fails the purchase with code -10
		/// once it reaches 10 seconds.
		/// </summary>
		private float	m_Web_TotalCheckingTimer = 0.0f;

		abstract protected string GetUserID();
		abstract protected void PurchaseSucceeded(string orderid,
																							string cyorderid,
																							int state,
																							double amount,
																							string currency,
																							double rate);
		abstract protected void PurchaseConfirmedByWeb(string itemcode);
		abstract public void PurchaseFailed(int code);

		public CLHSCYPAYBilling( EType type ) : base( string.Empty, string.Empty )
		{
			m_Type = type;
			m_LastOrderPending = false;
		}

		static public void Init( string secret, string gobjname )
		{
			AndroidJavaClass	unityclass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			AndroidJavaObject	activity = unityclass.GetStatic< AndroidJavaObject >( "currentActivity" );

			m_AndroidClass = new AndroidJavaClass( "com.popcorninteractive.cypayplugin.Main" );

			m_AndroidClass.CallStatic( "Init", activity, secret, gobjname );
		}

		public EType m_Type
		{
			get; private set;
		}

		public bool m_LastOrderPending
		{
			get; private set;
		}

		void CheckToWebServer()
		{
			if ( m_Type != EType.CHECK_WEBSERVER )
				return;

			m_Web_IsConfirming = true;
			// Clears any scheduled recheck, so Update waits for the server's reply instead of
			// sending again.
			m_Web_CheckingTimer = -1.0f;

			LHSCYPAY.s_Singleton.m_Value.CheckToServer( GetUserID() );
		}

		public void AddProduct( string id, string title, string ccode,
														string currency, double price )
		{
			// One item exists per product id and holds one CItemOne per country and currency
			// variant; the displayed price comes from the first variant added, e.g. currency "USD"
			// and price 1.99 give "USD 1.99".
			CCYPAYItem item = ( CCYPAYItem )GetPurchasableItem( id );

			if ( item == null )
			{
				item = new CCYPAYItem();

				item.m_ProductID = id;
				item.m_Title = title;
				item.m_Price = string.Format( "{0} {1:F2}", currency, price );

				m_PurchasableItems.Add( item );
			}

			CCYPAYItem.CItemOne	itemone = new CCYPAYItem.CItemOne();

			itemone.m_Title = title;
			itemone.m_CountryCode = ccode;
			itemone.m_Currency = currency;
			itemone.m_Value = price;

			item.m_ItemOnes.Add( itemone );

			// Every variant is also registered with the plugin, including repeated calls for the
			// same id.
			m_AndroidClass.CallStatic( "AddProduct", id, title, ccode, currency, price );
		}

		public override void RetrieveStoreList( string[] storelist )
		{
			StoreListBuilt();
		}

		public override bool PurchaseItem( string itemcode )
		{
			// Returns false while another purchase is in progress. Otherwise it returns true even
			// when the plugin refuses the order; that refusal is reported through OnErrorReceived
			// with code -2.
			if ( m_BeingPurchase == true )
				return false;

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Payment start." );

			m_BeingPurchase = true;

			if ( m_AndroidClass.CallStatic< bool >( "Order", GetUserID(), itemcode ) == false )
			{
				OnErrorReceived( -2 );
			}

			return true;
		}

		void GetCurrentPaymentResultInfo()
		{
			try
			{
				AndroidJavaObject	strarray = m_AndroidClass.CallStatic< AndroidJavaObject >( "GetCurrentPaymentResultInfo" );

				// A zero raw JNI pointer means the plugin returned no array, reported as -1.
				if ( strarray.GetRawObject().ToInt32() == 0 )
				{
					OnErrorReceived( -1 );
					return;
				}

				string[]	results = AndroidJNIHelper.ConvertFromJNIArray< string[] >( strarray.GetRawObject() );

				// Seven fields are read by position below, so a shorter array is reported as -3.
				if ( results.Length < 7 )
				{
					OnErrorReceived( -3 );
					return;
				}

				string orderid = results[ 0 ];
				string cyorderid = results[ 1 ];
				string tranid = results[ 2 ];
				int state = Convert.ToInt32( results[ 3 ] );
				double amount = Convert.ToDouble( results[ 4 ] );
				string currency = results[ 5 ];
				double rate = Convert.ToDouble( results[ 6 ] );

				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Payment info: [{0}] [{1}] [{2}] [{3}] [{4}] [{5}] [{6}]",
																			orderid, cyorderid, tranid, state, amount, currency, rate );

				// State 3 means the order is still processing. Update then calls CheckCurrentOrder
				// every frame until a later result or error clears m_LastOrderPending.
				if ( state == 3 )
				{
					CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Being process..." );

					m_LastOrderPending = true;
				}
				else
				{
					m_LastOrderPending = false;

					if ( m_Type == EType.CHECK_WEBSERVER )
					{
						CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Payment success. checking to webserver." );

						// Reset here and not in CheckToWebServer, so rechecks keep counting toward
						// the same 10-second limit.
						m_Web_TotalCheckingTimer = 0.0f;

						CheckToWebServer();
					}
					else if ( m_Type == EType.CHECK_CLIENT )
					{
						CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Payment success." );

						m_BeingPurchase = false;

						PurchaseSucceeded( cyorderid, tranid, state, amount, currency, rate );
					}
					else
					{
						CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Payment success." );

						m_BeingPurchase = false;
					}
				}
			}
			catch ( Exception e )
			{
				// Any exception here, such as a non-numeric state or amount, becomes code -4.
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_EXCEPTION, "CYPAY: Exception is occured in GetCurrentPaymentResultInfo: {0}.", e.ToString() );
				OnErrorReceived( -4 );
			}
		}

		public void OnResultReceived()
		{
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Result received." );

			GetCurrentPaymentResultInfo();
		}

		public void OnErrorReceived( int code )
		{
			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, "CYPay: Error received: {0}.", code );

			m_Web_IsConfirming = m_LastOrderPending = m_BeingPurchase = false;

			PurchaseFailed( code );
		}

		public virtual void Update()
		{
			if ( m_Web_IsConfirming == true )
			{
				m_Web_TotalCheckingTimer += CLHSTime.s_DeltaTime;

				if ( m_Web_TotalCheckingTimer >= 10.0f )
				{
					OnErrorReceived( -10 );
					return;
				}

				// Counts down only after WebCheckSuccessed has scheduled a recheck, and asks the
				// server again once the timer crosses zero. Example: a timer of 1.0 with
				// 0.3-second frames goes 0.7, 0.4, 0.1, -0.2, so the recheck runs on the fourth
				// frame.
				if ( m_Web_CheckingTimer > 0.0f )
				{
					m_Web_CheckingTimer -= CLHSTime.s_DeltaTime;

					if ( m_Web_CheckingTimer <= 0.0f )
					{
						CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Rechecking..." );
						CheckToWebServer();
					}
				}
			}

			if ( m_LastOrderPending == true )
			{
				m_AndroidClass.CallStatic( "CheckCurrentOrder" );
			}
		}

		public void WebCheckSuccessed( string itemcode )
		{
			// An empty item code means the server has not confirmed yet, so a recheck is scheduled
			// one second later instead of finishing.
			if ( string.IsNullOrEmpty( itemcode ) == true )
			{
				m_Web_CheckingTimer = 1.0f;
				return;
			}

			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_DEBUG, "CYPay: Web check success: {0}.", itemcode );

			m_Web_IsConfirming = m_LastOrderPending = m_BeingPurchase = false;

			PurchaseConfirmedByWeb( itemcode );
		}

		public void WebCheckFailed()
		{
			OnErrorReceived( -5 );
		}

		protected override void _ProcessConfirmBilling( CBillingInfo billinfo )
		{
		}

		protected override void StoreListBuilt()
		{

		}
		
		protected override void PurchaseSucceeded( string itemcode )
		{

		}

		protected override void PurchaseFailed( string error )
		{

		}

		protected override void UnprocessedItemsArePresent()
		{

		}
	}
}
