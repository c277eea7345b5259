using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// An item of the game: the asset holds its own data, the server catalog item of the same ID fills
/// in prices, bundle content and custom data, and the player's inventory adds the owned instances.
/// </summary>
[Serializable]
public class GameEngineItemDefinition : ScriptableObject
{
	/// <summary>
	/// None: not sold nor granted as such, e.g. a default character or a game mode.
	/// </summary>
	public enum ItemType
	{
		None,
		Purchasable,
		OfferWall,
		RechargeGrantable,
		FacebookLike,
		FacebookAccount,
		TwitterLike,
		RateApp,
		VideoWatch
	}

	[Header("Item")]
	public string itemID;
	public string itemName;
	public string itemInfo;
	[Multiline]
	public string itemDescription;
	public string itemCategory;
	public int itemSortOrder;
	public ItemType itemType;
	public Sprite itemSprite;
	public Sprite itemSpriteBackground;
	public List<GameEngineItemAttribute> attributes;

	[Header("Store")]
	public string inAppItem;
	public string purchaseHint;
	public string consumableCountTemplate;
	public string consumablePurchaseCountTemplate;
	public bool omitSpinUpdate;
	public UploadTitleDataType catalogUpload;
	public GameObject prefabNodeItem;
	public GameEngineRewardPopupNode rewardPopupNodePrefab;
	public string itemAnalyticsType;
	public string itemAnalyticsName;

	[Header("Reward")]
	public RewardConditionType rewardCondition;
	public int rewardConditionCount = 1;

	[NonSerialized]
	public bool configurationReceived;
	[NonSerialized]
	public bool isStackable;
	[NonSerialized]
	public CatalogItem _catalogItem;
	[NonSerialized]
	public Dictionary<string, object> itemCustomStoreData;
	[NonSerialized]
	public Dictionary<string, uint> bundledVirtualCurrencies;
	[NonSerialized]
	public GameEngineStoreItemPrices catalogPrices = new GameEngineStoreItemPrices();
	[NonSerialized]
	public List<GameEngineItemInstance> instances = new List<GameEngineItemInstance>();

	public int instancesCount
	{
		get
		{
			return instances.Count;
		}
	}

	/// <summary>
	/// Owned now: the inventory holds at least one instance.
	/// </summary>
	public bool unlocked
	{
		get
		{
			return instancesCount > 0;
		}
	}

	/// <summary>
	/// Owned now, or seen owned (or unlocked by a reward) before, so the state holds while offline.
	/// </summary>
	public bool unlockedOrOfflineCacheUnlocked
	{
		get
		{
			return unlocked || GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(OfflineCacheKey(), false);
		}
	}

	/// <summary>
	/// Seconds until the item can be taken: -1 while the catalog has not configured it or a filter
	/// rule disables it, 0 when it can be taken now. A recharging grantable item counts down
	/// "RechargeSeconds" (catalog custom data) from its latest grant.
	/// </summary>
	public int availableInSeconds
	{
		get
		{
			if (!configurationReceived || DisabledByFilterRules())
			{
				return -1;
			}

			if (itemType != ItemType.RechargeGrantable)
			{
				return 0;
			}

			int rechargeSeconds = 0;
			object value;
			if (itemCustomStoreData != null && itemCustomStoreData.TryGetValue("RechargeSeconds", out value))
			{
				int.TryParse(value.ToString(), out rechargeSeconds);
			}

			DateTime? lastGrant = null;
			foreach (GameEngineItemInstance instance in instances)
			{
				if (instance.purchaseDate.HasValue && (!lastGrant.HasValue || instance.purchaseDate.Value > lastGrant.Value))
				{
					lastGrant = instance.purchaseDate;
				}
			}

			if (!lastGrant.HasValue)
			{
				return 0;
			}

			double seconds = (lastGrant.Value.AddSeconds(rechargeSeconds) - DateTime.UtcNow).TotalSeconds;
			return seconds > 0 ? (int)Math.Ceiling(seconds) : 0;
		}
	}

	public bool IsAvailable()
	{
		return availableInSeconds >= 0;
	}

	/// <summary>
	/// Seconds left on the owned instance that expires last; 0 when nothing owned expires.
	/// </summary>
	public int ExpiresInSeconds()
	{
		double seconds = 0;
		foreach (GameEngineItemInstance instance in instances)
		{
			if (instance.expiration.HasValue)
			{
				seconds = Math.Max(seconds, (instance.expiration.Value - DateTime.UtcNow).TotalSeconds);
			}
		}
		return (int)seconds;
	}

	/// <summary>
	/// Uses left over all owned consumable instances.
	/// </summary>
	public int RemainingUses()
	{
		int uses = 0;
		foreach (GameEngineItemInstance instance in instances)
		{
			if (instance.remainingUses.HasValue)
			{
				uses += instance.remainingUses.Value;
			}
		}
		return uses;
	}

	/// <summary>
	/// Uses one purchase grants (the catalog's consumable usage count), 1 for other items.
	/// </summary>
	public int GetPurchasableCount()
	{
		if (_catalogItem != null && _catalogItem.Consumable != null && _catalogItem.Consumable.UsageCount.HasValue)
		{
			return (int)_catalogItem.Consumable.UsageCount.Value;
		}
		return 1;
	}

	/// <summary>
	/// Catalog custom data "Platforms" lists the platforms the item is offered on; elsewhere it is
	/// disabled. Without the key the item is offered everywhere.
	/// </summary>
	public bool DisabledByFilterRules()
	{
		object platforms;
		if (itemCustomStoreData != null && itemCustomStoreData.TryGetValue("Platforms", out platforms) && platforms != null)
		{
			return !GameEngineMisc.CommaSeparatedStringMatches(platforms.ToString(), GameEngineSingleton<GameEngineDevice>.Instance.platformReadableName);
		}
		return false;
	}

	public bool HasBundleContent()
	{
		return _catalogItem != null && _catalogItem.Bundle != null &&
			((_catalogItem.Bundle.BundledItems != null && _catalogItem.Bundle.BundledItems.Count > 0) ||
			(_catalogItem.Bundle.BundledVirtualCurrencies != null && _catalogItem.Bundle.BundledVirtualCurrencies.Count > 0));
	}

	public bool HasContainerContent()
	{
		return _catalogItem != null && _catalogItem.Container != null &&
			((_catalogItem.Container.ItemContents != null && _catalogItem.Container.ItemContents.Count > 0) ||
			(_catalogItem.Container.VirtualCurrencyContents != null && _catalogItem.Container.VirtualCurrencyContents.Count > 0));
	}

	/// <summary>
	/// The store product ID of a real-money item: inAppItem, or the item ID when none is set.
	/// </summary>
	public string GetInAppItem()
	{
		return string.IsNullOrEmpty(inAppItem) ? itemID : inAppItem;
	}

	/// <summary>
	/// Takes over the server's view of the item. A definition made from the catalog alone gets its
	/// ID and name from it.
	/// </summary>
	public virtual void OnCatalogItemReceived(CatalogItem catalogItem)
	{
		_catalogItem = catalogItem;
		configurationReceived = true;

		if (string.IsNullOrEmpty(itemID))
		{
			itemID = catalogItem.ItemId;
			name = catalogItem.ItemId;
		}
		if (!string.IsNullOrEmpty(catalogItem.DisplayName))
		{
			itemName = catalogItem.DisplayName;
		}
		if (!string.IsNullOrEmpty(catalogItem.Description))
		{
			itemDescription = catalogItem.Description;
		}
		isStackable = catalogItem.IsStackable;

		bundledVirtualCurrencies = null;
		if (catalogItem.Bundle != null && catalogItem.Bundle.BundledVirtualCurrencies != null)
		{
			bundledVirtualCurrencies = catalogItem.Bundle.BundledVirtualCurrencies;
		}
		else if (catalogItem.Container != null && catalogItem.Container.VirtualCurrencyContents != null)
		{
			bundledVirtualCurrencies = catalogItem.Container.VirtualCurrencyContents;
		}

		// A virtual currency price wins over the real-money price "RM".
		catalogPrices = new GameEngineStoreItemPrices();
		if (catalogItem.VirtualCurrencyPrices != null)
		{
			foreach (KeyValuePair<string, uint> price in catalogItem.VirtualCurrencyPrices)
			{
				if (price.Key == "RM")
				{
					if (string.IsNullOrEmpty(catalogPrices.purchaseCurrencyID))
					{
						catalogPrices.purchaseCurrencyID = price.Key;
						catalogPrices.purchasePrice = (int)price.Value;
					}
					continue;
				}
				catalogPrices.purchaseCurrencyID = price.Key;
				catalogPrices.purchasePrice = (int)price.Value;
				catalogPrices.purchaseWithVirtualCurrency = true;
				break;
			}
		}

		itemCustomStoreData = null;
		if (!string.IsNullOrEmpty(catalogItem.CustomData))
		{
			try
			{
				itemCustomStoreData = JsonWrapper.DeserializeObject<Dictionary<string, object>>(catalogItem.CustomData);
			}
			catch (Exception e)
			{
				Debug.LogWarning("GameEngineItemDefinition: invalid custom data for " + itemID + ": " + e.Message);
			}
		}

		ParseAttributes();
	}

	/// <summary>
	/// Reads the shared custom data keys: "Category", "ItemType" (a member name), "SortOrder",
	/// "InAppItem" and "Attributes" (attribute name to value; a known attribute keeps its display
	/// flag).
	/// </summary>
	public virtual void ParseAttributes()
	{
		if (itemCustomStoreData == null)
		{
			return;
		}

		object value;
		if (itemCustomStoreData.TryGetValue("Category", out value) && value != null)
		{
			itemCategory = value.ToString();
		}
		ItemType type;
		if (itemCustomStoreData.TryGetValue("ItemType", out value) && value != null && Enum.TryParse(value.ToString(), out type))
		{
			itemType = type;
		}
		if (itemCustomStoreData.TryGetValue("SortOrder", out value) && value != null)
		{
			int.TryParse(value.ToString(), out itemSortOrder);
		}
		if (itemCustomStoreData.TryGetValue("InAppItem", out value) && value != null)
		{
			inAppItem = value.ToString();
		}
		if (itemCustomStoreData.TryGetValue("Attributes", out value) && value is IDictionary<string, object>)
		{
			if (attributes == null)
			{
				attributes = new List<GameEngineItemAttribute>();
			}
			foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
			{
				GameEngineItemAttribute attribute = attributes.Find(a => a.name == pair.Key);
				if (attribute == null)
				{
					attribute = new GameEngineItemAttribute();
					attribute.name = pair.Key;
					attributes.Add(attribute);
				}
				float.TryParse(Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out attribute.value);
			}
		}
	}

	/// <summary>
	/// The catalog entry this definition would be uploaded as.
	/// </summary>
	public virtual CatalogItem GetCatalogItem(string catalogVersion)
	{
		CatalogItem catalogItem = new CatalogItem();
		catalogItem.ItemId = itemID;
		catalogItem.ItemClass = GetType().Name;
		catalogItem.CatalogVersion = catalogVersion;
		catalogItem.DisplayName = itemName;
		catalogItem.Description = itemDescription;
		catalogItem.IsStackable = isStackable;
		if (itemCustomStoreData != null)
		{
			catalogItem.CustomData = JsonWrapper.SerializeObject(itemCustomStoreData);
		}
		if (catalogPrices != null && !string.IsNullOrEmpty(catalogPrices.purchaseCurrencyID))
		{
			catalogItem.VirtualCurrencyPrices = new Dictionary<string, uint>() { { catalogPrices.purchaseCurrencyID, (uint)catalogPrices.purchasePrice } };
		}
		return catalogItem;
	}

	/// <summary>
	/// Adds an inventory instance; an owned item is also remembered for offline use.
	/// </summary>
	public void AddInstance(ItemInstance itemInstance)
	{
		instances.Add(new GameEngineItemInstance(this, itemInstance));
		SetOfflineCacheUnlocked();
	}

	/// <summary>
	/// One use of the instance is spent; the instance goes when no use is left.
	/// </summary>
	public void ConsumeInstance(GameEngineItemInstance instance)
	{
		if (instance.remainingUses.HasValue && instance.remainingUses.Value > 1)
		{
			instance.remainingUses = instance.remainingUses.Value - 1;
			return;
		}
		instances.Remove(instance);
	}

	public void RemoveAllInstances()
	{
		instances.Clear();
	}

	public void SetOfflineCacheUnlocked()
	{
		if (!GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(OfflineCacheKey(), false))
		{
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(OfflineCacheKey(), true);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
		}
	}

	private string OfflineCacheKey()
	{
		return "ItemUnlocked." + itemID;
	}
}
