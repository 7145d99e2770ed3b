// Stand-in for Prime31's Google in-app billing plugin (no Play store here): billing is supported, but nothing is paid unless a test says so.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
	public string type = "inapp";
	public string title;
	public string price;
	public string description;
}

/// Answers come on a later frame through GoogleIABManager's events.
public static class GoogleIAB
{
	/// Only a test's own code sets this: then purchases succeed (and stay owned until consumed). Otherwise every purchase fails unpaid.
	public static bool s_TestPays;

	static bool s_Inited;
	static int s_Orders;
	static readonly Dictionary<string, GooglePurchase> s_Owned = new Dictionary<string, GooglePurchase>();
	static readonly Dictionary<string, string> s_Prices = new Dictionary<string, string>
	{
		{ "emblem10", "$0.99" }, { "emblem30", "$2.99" }, { "emblem50original", "$4.99" }, { "emblem50discount", "$2.49" },
		{ "emblem100", "$9.99" }, { "emblem100bonus", "$9.99" }, { "emblem390", "$29.99" }, { "emblem1350", "$99.99" },
	};

	/// <summary>
	/// publicKey is ignored, and billing is always reported as supported on a later frame; this
	/// stub never raises billingNotSupportedEvent.
	/// </summary>
	public static void init(string publicKey)
	{
		s_Inited = true;
		GoogleIABManager.Raise(() => GoogleIABManager.billingSupportedEvent?.Invoke());
	}

	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	/// The asked SKUs the store knows (by the price table), and the owned purchases among them.
	public static void queryInventory(string[] skus)
	{
		var purchases = new List<GooglePurchase>();
		var infos = new List<GoogleSkuInfo>();
		foreach (var sku in skus)
		{
			if (s_Prices.ContainsKey(sku))
				infos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = s_Prices[sku], description = sku });
			if (s_Owned.ContainsKey(sku))
				purchases.Add(s_Owned[sku]);
		}
		bool ok = s_Inited;
		GoogleIABManager.Raise(() =>
		{
			if (ok)
				GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, infos);
			else
				GoogleIABManager.queryInventoryFailedEvent?.Invoke("billing is not initialised");
		});
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		string error = !s_TestPays ? "not paid" : !s_Prices.ContainsKey(sku) ? "item unavailable" : s_Owned.ContainsKey(sku) ? "item already owned" : null;
		GooglePurchase purchase = null;
		if (error == null)
		{
			string json = string.Format("{{\"orderId\":\"TEST.{0}\",\"packageName\":\"\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0,\"developerPayload\":\"{3}\",\"purchaseToken\":\"token.{0}\"}}",
				++s_Orders, sku, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), developerPayload);
			// The signature is a Base64 SHA-256 hash of the JSON, not the store's RSA signature,
			// so it fails any check against the app's public key.
			purchase = s_Owned[sku] = new GooglePurchase { productId = sku, originalJson = json, signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json))) };
		}
		GoogleIABManager.Raise(() =>
		{
			if (error == null)
				GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
			else
				GoogleIABManager.purchaseFailedEvent?.Invoke(error);
		});
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		bool owned = s_Owned.Remove(sku, out purchase);
		GoogleIABManager.Raise(() =>
		{
			if (owned)
				GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase);
			else
				GoogleIABManager.consumePurchaseFailedEvent?.Invoke("item not owned: " + sku);
		});
	}
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	internal static void Raise(Action action)
	{
		Prime31.P31Dispatcher.Later(action);
	}
}
