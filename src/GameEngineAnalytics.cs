/*
 * Singleton wrapper around the GameAnalytics SDK that puts each send behind the same checks.
 * disableAnalytics stops everything, debugAnalytics adds local logs, and editor runs without
 * sendAnalyticsInEditorMode or debug builds stop just before the SDK call. Purchase results also
 * write a record to PlayerAccount before that editor/debug check, so those records are kept when
 * SDK sending is off. Currency changes become source or sink resource events by sign, with item
 * name and type resolved through fallbacks, and custom dimensions are cached so repeated identical
 * values are not sent again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

[Prefab("")]
public class GameEngineAnalytics : GameEngineSingleton<GameEngineAnalytics>
{
	public GameAnalytics gameAnalyticsPrefab;
	/// <summary>
	/// Set in Awake only for non-debug builds and left null in debug builds.
	/// </summary>
	GameAnalytics gameAnalytics;
	/// <summary>
	/// Last value accepted for each dimension, which SetCustomDimension compares against to drop
	/// repeats; each starts as an empty string.
	/// </summary>
	string customDimension01 = string.Empty;
	string customDimension02 = string.Empty;
	string customDimension03 = string.Empty;

	/// <summary>
	/// Non-debug builds require gameAnalyticsPrefab to be assigned, because its GameObject is
	/// cloned before the SDK is initialized; debug builds skip SDK setup.
	/// </summary>
	public void Awake()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			gameAnalytics = UnityEngine.Object.Instantiate<GameObject>(gameAnalyticsPrefab.gameObject).GetComponent<GameAnalytics>();
			GameAnalytics.Initialize();
			return;
		}
		gameAnalytics = null;
	}

	/// <summary>
	/// The product id is swapped for the item name when Items knows the id, and that name is used
	/// only in the SDK business event. The PlayerAccount record and the design event keep the raw
	/// id.
	/// </summary>
	public void PurchaseSuccess(GameEngineInAppPurchaseProductResult purchaseResult, string receipt, string signature = null)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		string product = purchaseResult.productId;
		GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(product);
		if (itemDefinition != null)
		{
			product = itemDefinition.itemName;
		}
		if (GameEngineSingleton<GameProfile>.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: PurchaseSuccess for " + product);
		}

        GameEngineSingleton<PlayerAccount>.Instance.WritePurchaseEvent(true, purchaseResult.productId, "IAP, Success");

        if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            return;
        }
        // localizedPrice is a decimal in major units; multiplying by 100 and casting to int gives
        // minor units, for example 4.99 becomes 499 and 4.999 truncates to 499.
        GameAnalytics.NewBusinessEventGooglePlay(purchaseResult.product.metadata.isoCurrencyCode, (int)(purchaseResult.product.metadata.localizedPrice * new decimal(100)), purchaseResult.productDefinition.productTypeTag, product, "Shop", receipt, signature);
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Purchase:Success:" + purchaseResult.productId);
    }

	public void PurchaseFailed(string product, string reason)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		GameEngineSingleton<PlayerAccount>.Instance.WritePurchaseEvent(false, product, "IAP, " + reason);
		if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			return;
		}
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Purchase:Failed:" + reason + ":" + product);
	}

	public void PurchaseRequest(string product)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			return;
		}
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Purchase:Request:" + product);
	}

	/// <summary>
	/// The name is taken from itemName, then item.itemAnalyticsName, then item.itemName, then
	/// "Unspecified" with a warning. The type follows the same pattern with itemType,
	/// itemAnalyticsType, itemCategory and "Unspecified".
	/// </summary>
	public void VirtualCurrencyChanged(int amount, string currency, GameEngineItemDefinition item = null, string itemType = null, string itemName = null)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		string resolvedItemName = itemName;
		if (string.IsNullOrEmpty(resolvedItemName))
		{
			if (item != null)
			{
				resolvedItemName = item.itemAnalyticsName;
				if (string.IsNullOrEmpty(resolvedItemName))
				{
					resolvedItemName = item.itemName;
				}
			}
			if (string.IsNullOrEmpty(resolvedItemName))
			{
				Debug.LogWarning("GameEngineAnalytics: UseVirtualCurrency, itemName = null");
				resolvedItemName = "Unspecified";
			}
		}
		string resolvedItemType = itemType;
		if (string.IsNullOrEmpty(resolvedItemType))
		{
			if (item != null)
			{
				resolvedItemType = item.itemAnalyticsType;
				if (string.IsNullOrEmpty(resolvedItemType))
				{
					resolvedItemType = item.itemCategory;
				}
			}
			if (string.IsNullOrEmpty(resolvedItemType))
			{
				Debug.LogWarning("GameEngineAnalytics: UseVirtualCurrency, itemType = null");
				resolvedItemType = "Unspecified";
			}
		}
		if (GameEngineSingleton<GameProfile>.Instance.debugAnalytics)
		{
			Debug.Log(string.Concat(new object[]
			{
				"GameEngineAnalytics: VirtualCurrencyChanged for ",
				currency,
				" ",
				amount,
				" type: ",
				resolvedItemType,
				", item: ",
				resolvedItemName
			}));
		}
		if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			Debug.Log("dev--VirtualCurrencyChanged5：" + amount);
			return;
		}
        Debug.Log("dev--VirtualCurrencyChanged：" + currency+"数量："+amount+"--TE2X:"+resolvedItemType+"--TEX:"+resolvedItemName);
        // The sign picks the flow and the magnitude is sent. Positive amounts are Source, while
        // zero and negative amounts are Sink; for example, -50 is sent as Sink 50.
        GameAnalytics.NewResourceEvent((amount > 0) ? GameAnalyticsSDK.GAResourceFlowType.Source : GameAnalyticsSDK.GAResourceFlowType.Sink,  currency, Math.Abs(amount), resolvedItemType, resolvedItemName);
	}

	/// <summary>
	/// Reports every bundled currency of a purchased item as a change. The uint amount is cast to
	/// int unchecked, so values above int.MaxValue become negative and are sent as sinks.
	/// </summary>
	public void AddVirtualCurrency(GameEngineItemDefinition purchasedItem, string itemType = null)
	{
		if (purchasedItem != null && purchasedItem.bundledVirtualCurrencies != null)
		{
			foreach (KeyValuePair<string, uint> bundledCurrency in purchasedItem.bundledVirtualCurrencies)
			{
				string currency = bundledCurrency.Key;
				uint amount = bundledCurrency.Value;
				Debug.Log("dev--购买产品："+ purchasedItem.itemID+ "value:"+(int)amount+ "KEY:"+currency);
				GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged((int)amount, currency, purchasedItem, null, null);
			}
		}
	}

	/// <summary>
	/// Indexes outside 1 to 3 are ignored. The cache is updated before the disable and editor
	/// checks, so a value set while sending is off counts as sent, and a later identical call never
	/// reaches the SDK.
	/// </summary>
	public void SetCustomDimension(int index, string value)
	{
		if (index < 1 || index > 3)
		{
			return;
		}
		switch (index)
		{
		case 1:
			if (customDimension01 == value)
			{
				return;
			}
			customDimension01 = value;
			break;
		case 2:
			if (customDimension02 == value)
			{
				return;
			}
			customDimension02 = value;
			break;
		case 3:
			if (customDimension03 == value)
			{
				return;
			}
			customDimension03 = value;
			break;
		}

		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		if (GameEngineSingleton<GameProfile>.Instance.debugAnalytics)
		{
			Debug.Log(string.Concat(new object[]
			{
				"GameEngineAnalytics: SetCustomDimension",
				index,
				" -> ",
				value
			}));
		}
        if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            return;
        }

        switch (index)
        {
        case 1:
            GameAnalytics.SetCustomDimension01(value);
            break;
        case 2:
            GameAnalytics.SetCustomDimension02(value);
            break;
        case 3:
            GameAnalytics.SetCustomDimension03(value);
            break;
        }
        
    }
	/// <summary>
	/// Paths are colon-separated, as the purchase methods build them, for example
	/// "Purchase:Request:" followed by the product id.
	/// </summary>
	public void DesignEvent(string path)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		if (GameEngineSingleton<GameProfile>.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: DesignEvent: " + path);
		}
		if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
		    return;
		}
        GameAnalytics.NewDesignEvent(path);
	}

	/// <summary>
	/// Same checks as the path-only overload, with value passed to the SDK alongside the path.
	/// </summary>
	public void DesignEvent(string path, float value)
	{
		if (GameEngineSingleton<GameProfile>.Instance.disableAnalytics)
		{
			return;
		}
		if (GameEngineSingleton<GameProfile>.Instance.debugAnalytics)
		{
			Debug.Log(string.Concat(new object[]
			{
				"GameEngineAnalytics: DesignEvent: ",
				path,
				" -> ",
				value
			}));
		}
        if ((Application.isEditor && !GameEngineSingleton<GameProfile>.Instance.sendAnalyticsInEditorMode) || GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            return;
        }
        GameAnalytics.NewDesignEvent(path, value);
	}
}
