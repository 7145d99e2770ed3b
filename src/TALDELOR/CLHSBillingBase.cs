/*
 * Keeps a persistent queue of purchases awaiting confirmation and bridges the Google in-app
 * billing plugin's events to abstract hooks for a subclass. The constructor registers the
 * singleton, loads the saved queue and subscribes to store events. Completed purchases, and owned
 * purchases found by an inventory query, are appended as CBillingInfo entries.
 * ProcessUnconfirmedBillings hands the head entry to _ProcessConfirmBilling and sets a busy flag,
 * and the subclass answers through BillingIsConfirmed, BillingIsInvalid or BillingIsFailed. Save
 * runs after most queue changes so pending purchases outlast a restart.
 */
using System;
using System.Collections.Generic;


namespace TALDELOR
{
	public abstract class CLHSBillingBase : ILHSSerializable
	{
		public class CPurchasableItem
		{
			public string	m_ProductID;
			public string	m_Title;
			public string	m_Price;
			public string	m_Type;
			public string	m_Description;
		};
		/// <summary>
		/// Records one purchase; the outer serializer writes the bill type and item code, while
		/// this class writes only the signature and purchase data.
		/// </summary>
		public class CBillingInfo : ILHSSerializable
		{
			public enum EBillType
			{
				BILLTYPE_NONE = 0,
				BILLTYPE_ANDROID,
				BILLTYPE_IOS
			};

			public EBillType	m_BillType;
			public string		m_ItemCode;
			public string		m_Signature = string.Empty;
			public string		m_PurchaseData = string.Empty;

			public CBillingInfo(EBillType billtype, string itemcode)
			{
				m_BillType	= billtype;
				m_ItemCode	= itemcode;
			}

			public string GetFullFileName(string name) { return string.Empty; }
			public bool _Serialize_DontCall_(CLHSSerializerBase ser)
			{
				ser.Add(ref m_Signature)
					.Add(ref m_PurchaseData);

				// Data below version 2 has a further string after the purchase data; it is read,
				// or written as empty, and dropped so the following entries stay aligned.
				if(ser.m_Version < 2)
				{
					string transactioncode = string.Empty;
					ser.Add(ref transactioncode);
				}

				return true;
			}
		}

		public static	CLHSSingleton<CLHSBillingBase>	s_Singleton = new CLHSSingleton<CLHSBillingBase>();
		/// <summary>
		/// Starts false, so IsValid reports false until other code enables billing, even when an
		/// instance exists.
		/// </summary>
		public static	bool							s_Enabled = false;
		public			bool							m_BeingPurchase { get; protected set; }
		/// <summary>
		/// True while one queued entry is out for confirmation; it blocks new purchases and further
		/// processing until a Billing* callback clears it.
		/// </summary>
		public			bool							m_ProcessingUnconfirmed { get; private set; }

		private	string		m_PackageName;
		public List<CPurchasableItem>	m_PurchasableItems = new List<CPurchasableItem>();
		/// <summary>
		/// Purchases awaiting confirmation, oldest first; index 0 is the one being processed.
		/// </summary>
		public List<CBillingInfo> m_UnconfirmedBillingInfos = new List<CBillingInfo>();

		private static	byte[]	s_FileHeader = new byte[] { 0x42, 0x49, 0x4c, 0x4c };

		public 					CLHSBillingBase(string packagename, string publickey)
								{
									s_Singleton.Set(this);

									m_BeingPurchase = m_ProcessingUnconfirmed = false;
									m_PackageName = packagename;

									// Loading before subscribing means restored entries are
									// already queued before any store callback can add to the
									// queue.
									Load();

									GoogleIABManager.billingSupportedEvent				+= OnBillingSupported;
									GoogleIABManager.billingNotSupportedEvent			+= OnBillingNotSupported;
									GoogleIABManager.queryInventorySucceededEvent		+= OnQueryInventorySucceeded;
									GoogleIABManager.queryInventoryFailedEvent			+= OnQueryInventoryFailed;
									GoogleIABManager.purchaseCompleteAwaitingVerificationEvent	+= OnPurchaseCompleteAwaitingVerification;
									GoogleIABManager.purchaseSucceededEvent				+= OnPurchaseSucceeded;
									GoogleIABManager.purchaseFailedEvent				+= OnPurchaseFailed;
									GoogleIABManager.consumePurchaseSucceededEvent		+= OnConsumePurchaseSucceeded;
									GoogleIABManager.consumePurchaseFailedEvent			+= OnConsumePurchaseFailed;
									GoogleIAB.init(publickey);
									GoogleIAB.enableLogging(false);
									GoogleIAB.setAutoVerifySignatures(true);
								}

		public static bool		IsValid() { return (s_Singleton.m_Value != null) && (s_Enabled == true); }

		public string			GetFullFileName(string name) { return string.Format("Billing.info", name); }
		public bool				_Serialize_DontCall_(CLHSSerializerBase ser)
								{ 
									// Both branches share one layout: entry count, then for each
									// entry the bill type as int, the item code and the entry's
									// own fields. Example: one Android entry writes 1, 1, its item
									// code, signature and purchase data.
									if( ser.m_IsLoading == true )
									{
										int count = 0;
										ser.Add(ref count);
										for( int ii = 0; ii < count; ii++ )
										{
											int billtypeint = 0;
											ser.Add(ref billtypeint);

											string itemcode = null;
											ser.Add(ref itemcode);

											CBillingInfo billinfo = new CBillingInfo((CBillingInfo.EBillType)billtypeint, itemcode);
											// A failing entry aborts the whole load; entries read
											// before it remain in the queue.
											if( billinfo._Serialize_DontCall_(ser) == false )
												return false;

											m_UnconfirmedBillingInfos.Add(billinfo);
										}

										CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "{0} Unconfirmed Purchases are loaded", m_UnconfirmedBillingInfos.Count);
									}
									else
									{
										int count = m_UnconfirmedBillingInfos.Count;
										ser.Add(ref count);

										for( int ii = 0; ii < count; ii++ )
										{
											CBillingInfo billinfo = m_UnconfirmedBillingInfos[ii];

											int billtypeint = (int)billinfo.m_BillType;
											ser.Add(ref billtypeint);

											string itemcode = billinfo.m_ItemCode;
											ser.Add(ref itemcode);

											if( billinfo._Serialize_DontCall_(ser) == false )
												return false;
										}
									}

									return true;
								}

		public bool				Load() { try
								{
									return CLHSLoadProcessor.Load(s_FileHeader, CLHSCommonDatum.s_UID, this, true);
								}
								catch(Exception ex)
								{
									CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Unconfirmed billing load failed: {0}", ex.ToString());
									// Load returns false instead of propagating the exception, so
									// the constructor carries on.
									CLHSThrowCommon.s_ExceptionThrowed = false;
									return false; 
								} }
		public bool				Save() { return CLHSSaveProcessor.Save(s_FileHeader, 2, CLHSCommonDatum.s_UID, this, true ); }
		public virtual void		RetrieveStoreList(string[] storelist)
								{ GoogleIAB.queryInventory(storelist); }
		/// <summary>
		/// Linear search by product ID; returns the first match, or null when none matches or no
		/// inventory query has filled the list yet.
		/// </summary>
		public CPurchasableItem		GetPurchasableItem(string itemcode)
		{
			for( int ii = 0; ii < m_PurchasableItems.Count; ii++ )
				if( m_PurchasableItems[ii].m_ProductID == itemcode )
					return m_PurchasableItems[ii];
			return null;
		}
		private void			ConsumeProduct(string productid) { GoogleIAB.consumeProduct(productid); }
		public virtual bool		PurchaseItem(string itemcode)
								{
									// Only one purchase at a time, and none while a queued entry
									// is being confirmed; the caller gets false and no store call
									// is made.
									if( m_BeingPurchase == true || m_ProcessingUnconfirmed == true )
										return false;

									m_BeingPurchase = true;
									CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Purchasing item {0}.", itemcode);
									GoogleIAB.purchaseProduct(itemcode);

									return true;
								}

		public void				PurchaseAndroidCompleted(string itemcode, string purchasedata, string signature) {
									CBillingInfo billinfo = new CBillingInfo(CBillingInfo.EBillType.BILLTYPE_ANDROID, itemcode);
									billinfo.m_Signature = signature;
									billinfo.m_PurchaseData = purchasedata;
									m_UnconfirmedBillingInfos.Add(billinfo);
									// Saved before confirmation starts so the purchase is kept on
									// disk if confirmation never finishes.
									Save();
									ProcessUnconfirmedBillings();
								}

		public void				PurchaseIOSCompleted(string itemcode, string transactioncode, string receipt) {
									CBillingInfo billinfo = new CBillingInfo(CBillingInfo.EBillType.BILLTYPE_IOS, itemcode);
									// iOS reuses the Android fields: the receipt goes into
									// m_Signature and the transaction code into m_PurchaseData.
									billinfo.m_Signature = receipt;
									billinfo.m_PurchaseData = transactioncode;
									m_UnconfirmedBillingInfos.Add(billinfo);
									Save();
									ProcessUnconfirmedBillings();
								}

		/// <summary>
		/// Handles one entry at a time. While busy it returns at once. When idle with a non-empty
		/// queue it marks busy and passes the head to the subclass. With an empty queue it only
		/// saves.
		/// </summary>
		public void				ProcessUnconfirmedBillings() {
									if(m_ProcessingUnconfirmed == true)
										return;

									if( m_UnconfirmedBillingInfos.Count > 0 )
									{
										m_ProcessingUnconfirmed = true;
										_ProcessConfirmBilling(m_UnconfirmedBillingInfos[0]);
									}
									Save();
								}
		/// <summary>
		/// The subclass must end each call with BillingIsConfirmed, BillingIsInvalid or
		/// BillingIsFailed, or the busy flag stays set and no further entry is processed.
		/// </summary>
		protected abstract void	_ProcessConfirmBilling(CBillingInfo billinfo);
		public void				BillingIsConfirmed(CBillingInfo billinfo)
								{
									// Remove matches by reference because CBillingInfo defines no
									// Equals, so pass the instance given to
									// _ProcessConfirmBilling. Example: with three entries queued,
									// confirming the first removes it and the recursive call
									// starts the second.
									m_UnconfirmedBillingInfos.Remove(billinfo);
									Save();
									m_ProcessingUnconfirmed = false;

									ProcessUnconfirmedBillings();
								}
		public void				BillingIsInvalid(CBillingInfo billinfo)
								{
									// Works like a confirmation: the entry is dropped and the next
									// one starts.
									m_UnconfirmedBillingInfos.Remove(billinfo);
									Save();
									m_ProcessingUnconfirmed = false;

									ProcessUnconfirmedBillings();
								}
		public void				BillingIsFailed(CBillingInfo billinfo)
								{
									// The entry stays at the head of the queue and is retried by
									// the next ProcessUnconfirmedBillings call.
									m_ProcessingUnconfirmed = false;
								}

		protected abstract void	StoreListBuilt();
		protected abstract void	PurchaseSucceeded(string itemcode);
		protected abstract void PurchaseFailed(string error);
		protected abstract void UnprocessedItemsArePresent();

		// event hadlers
		private void			OnBillingSupported() { CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Billing is supported."); }
		private void			OnBillingNotSupported(string error) { CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Billing is not supported: {0}.", error); }
		/// <summary>
		/// Rebuilds the store list from the returned SKUs, then queues and consumes each purchase
		/// the store still reports as owned.
		/// </summary>
		private void			OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus){ m_PurchasableItems.Clear();

																								for( int ii = 0; ii < skus.Count; ii++ )
																								{
																									CPurchasableItem item = new CPurchasableItem();
																									GoogleSkuInfo skuinfo = skus[ii];
																									item.m_ProductID = skuinfo.productId;
																									item.m_Type = skuinfo.type;
																									item.m_Title = skuinfo.title;
																									item.m_Price = skuinfo.price;
																									item.m_Description = skuinfo.description;

																									m_PurchasableItems.Add(item);
																								}

																								for( int ii = 0; ii < purchases.Count; ii++ )
																								{
																									GooglePurchase purchase = purchases[ii];

																									CBillingInfo billinfo = new CBillingInfo(CBillingInfo.EBillType.BILLTYPE_ANDROID, purchase.productId);
																									billinfo.m_Signature = purchase.signature;
																									billinfo.m_PurchaseData = purchase.originalJson;
																									// These additions reach disk with the next Save, not
																									// in this method.
																									m_UnconfirmedBillingInfos.Add(billinfo);

																									ConsumeProduct(purchase.productId);

																									CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Unprocessed items: {0} {1}", purchase.productId, purchase.signature);
																								}

																								// Called once for the whole batch, before
																								// StoreListBuilt.
																								if(purchases.Count > 0)
																									UnprocessedItemsArePresent();

																								CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Store list is made({0} items)", m_PurchasableItems.Count);
																								StoreListBuilt();
																							}
		private void			OnQueryInventoryFailed(string error) { CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Query inventory is failed: {0}.", error); }
		/// <summary>
		/// Only clears the in-flight flag; queuing happens in OnPurchaseSucceeded.
		/// </summary>
		private void			OnPurchaseCompleteAwaitingVerification(string purchaseData, string signature) { m_BeingPurchase = false;
																				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Billing Verification awaiting");
																			}
		private void			OnPurchaseSucceeded(GooglePurchase purchase) { m_BeingPurchase = false;
																				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Billing item {0} is completed.", purchase.productId);

																				// Order: consume on the store, notify the subclass,
																				// then queue and save the purchase for confirmation.
																				ConsumeProduct(purchase.productId);
																				PurchaseSucceeded(purchase.productId);

																				PurchaseAndroidCompleted(purchase.productId, purchase.originalJson, purchase.signature);
																			}
		private void			OnPurchaseFailed(string error) { m_BeingPurchase = false;
																CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Purchase failed: {0}.", error);
																PurchaseFailed(error);
															}
		private void			OnConsumePurchaseSucceeded(GooglePurchase purchase) { CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_NORMAL, "Consume item {0} is completed.", purchase.productId); }
		private void			OnConsumePurchaseFailed(string error) { CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Consume failed: {0}.", error); }
	}
}
