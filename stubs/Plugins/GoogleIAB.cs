// Stand-in for the Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// Billing is supported but answers unpaid: no purchase succeeds and the inventory holds no purchase,
// unless a test's own call puts one there.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;

	public string purchaseToken;

	public override string ToString()
	{
		return this.productId + " " + this.purchaseToken;
	}
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;

	internal static void Raise(Action callback)
	{
		PluginEvents.Later(callback);
	}

	internal static void BillingSupported() { Raise(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
	internal static void PurchaseFailed(string error) { Raise(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }); }
	internal static void ConsumeSucceeded(GooglePurchase p) { Raise(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
	internal static void ConsumeFailed(string error) { Raise(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }
	internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { Raise(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }); }
}

public static class GoogleIAB
{
	// Purchases owned but not yet consumed; empty unless a test adds one itself.
	public static readonly List<GooglePurchase> TestOwnedPurchases = new List<GooglePurchase>();

	/// <summary>
	/// Billing is always reported as supported, whatever key is given, where the real plug-in
	/// answers from the device's billing service.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	/// <summary>
	/// Every purchase fails here without reaching the store, where the real plug-in opens Google
	/// Play's purchase flow.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.PurchaseFailed("unpaid: " + sku);
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			skuInfos.Add(new GoogleSkuInfo { productId = sku });
		}
		GoogleIABManager.InventoryQueried(new List<GooglePurchase>(TestOwnedPurchases), skuInfos);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = TestOwnedPurchases.Find(p => p.productId == sku);
		if (owned == null)
		{
			GoogleIABManager.ConsumeFailed("not owned: " + sku);
			return;
		}
		TestOwnedPurchases.Remove(owned);
		GoogleIABManager.ConsumeSucceeded(owned);
	}
}
