using System;
using System.Collections.Generic;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money purchases of the profile's in-app items through the store's billing (HMS, reached
/// through the Android bridge). The store answers a paid or failed purchase by message to this object.
/// A bought product stays pending until the game server has validated it and ConfirmPurchase is
/// called; pending ones are reported again after the next login.
/// </summary>
public class GameEngineInAppPurchase : GameEngineSingleton<GameEngineInAppPurchase>
{
	public static event Action<GameEngineInAppPurchaseProductResult> productPurchasedEvent;
	public static event Action<GameEngineInAppPurchaseProductResult> productFailedEvent;

	List<string> pendingProductIds = new List<string>();
	List<Product> pendingProducts = new List<Product>();

	/// <summary>
	/// Starts the store's purchase; false, with the reason in error, when it can't start. The
	/// outcome comes later through productPurchasedEvent.
	/// </summary>
	public bool PurchaseProduct(string productId, ref string error)
	{
		if (string.IsNullOrEmpty(productId) || GameEngineSingleton<Items>.Instance.GetItemDefinitionByInAppItem(productId) == null)
		{
			error = "Unknown product " + productId;
			return false;
		}
		AndroidJavaClass purchaseHelper = new AndroidJavaClass("org.roid.purchase.PurchaseHelper");
		purchaseHelper.SetStatic<string>("purchaseObject", gameObject.name);
		purchaseHelper.SetStatic<string>("purchaseFunction", "OnStorePurchased");
		new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager").CallStatic("payNew", new object[] { productId });
		return true;
	}

	/// <summary>
	/// Buys the in-app item at this place in the profile's list.
	/// </summary>
	public void PurchaseProduct(int index)
	{
		List<GameEngineItemDefinition> items = GameEngineSingleton<GameProfile>.Instance.inappDefinitions;
		string productId = items != null && index >= 0 && index < items.Count && items[index] != null ? items[index].GetInAppItem() : null;
		string error = "No product " + index;
		if (productId == null || !PurchaseProduct(productId, ref error))
		{
			if (productFailedEvent != null)
			{
				GameEngineInAppPurchaseProductResult result = new GameEngineInAppPurchaseProductResult();
				result.productId = productId;
				result.error = error;
				productFailedEvent(result);
			}
		}
	}

	public void ConfirmPurchase(Product product, string productId)
	{
		int index = pendingProducts.IndexOf(product);
		if (index < 0)
		{
			index = pendingProductIds.IndexOf(productId);
		}
		if (index >= 0)
		{
			pendingProducts.RemoveAt(index);
			pendingProductIds.RemoveAt(index);
		}
	}

	public void ProcessPendingPurchases()
	{
		for (int i = 0; i < pendingProducts.Count; i++)
		{
			ReportPurchased(pendingProductIds[i], pendingProducts[i]);
		}
	}

	/// <summary>
	/// The store's answer: JSON with the productId and, for a paid product, the purchase data (json)
	/// with its signature, else the error.
	/// </summary>
	void OnStorePurchased(string answer)
	{
		Dictionary<string, object> store = JsonWrapper.DeserializeObject<Dictionary<string, object>>(answer);
		string productId = (string)store["productId"];
		if (store.ContainsKey("error"))
		{
			if (productFailedEvent != null)
			{
				GameEngineInAppPurchaseProductResult result = new GameEngineInAppPurchaseProductResult();
				result.productId = productId;
				result.error = (string)store["error"];
				productFailedEvent(result);
			}
			return;
		}
		decimal price = 0m;
		GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByInAppItem(productId);
		if (item != null && item.catalogPrices != null && item.catalogPrices.purchaseCurrencyID == "RM")
		{
			// Real-money prices are kept in cents.
			price = item.catalogPrices.purchasePrice / 100m;
		}
		// The Payload is the store's answer, which holds json and signature.
		string receipt = JsonWrapper.SerializeObject(new Dictionary<string, object> { { "Store", "HMS" }, { "TransactionID", Guid.NewGuid().ToString("N") }, { "Payload", answer } });
		Product product = new Product(new ProductMetadata("USD", price), receipt);
		pendingProductIds.Add(productId);
		pendingProducts.Add(product);
		ReportPurchased(productId, product);
	}

	void ReportPurchased(string productId, Product product)
	{
		if (productPurchasedEvent != null)
		{
			GameEngineInAppPurchaseProductResult result = new GameEngineInAppPurchaseProductResult();
			result.productId = productId;
			result.product = product;
			productPurchasedEvent(result);
		}
	}
}
