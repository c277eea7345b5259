using System.Collections.Generic;
using PlayFab.ClientModels;

/// <summary>
/// An item as a store sells it: its definition and the store's price (the catalog price when the
/// store names none). Coins ("CN") and cash ("CA") are paid from the local wallet.
/// </summary>
public class GameEngineStoreItem
{
	public GameEngineStore store;
	public GameEngineItemDefinition itemDefinition;
	public GameEngineStoreItemPrices prices;
	// False when the store's custom data holds "Hidden": true; the shop then leaves the item out.
	public bool visible = true;

	public GameEngineStoreItem(GameEngineStore store_, StoreItem storeItem, GameEngineItemDefinition itemDefinition_)
	{
		Set(store_, storeItem, itemDefinition_);
	}

	/// <summary>
	/// A virtual currency price wins over the real-money price "RM", as in the catalog.
	/// </summary>
	public void Set(GameEngineStore store_, StoreItem storeItem, GameEngineItemDefinition itemDefinition_)
	{
		store = store_;
		itemDefinition = itemDefinition_;
		prices = itemDefinition.catalogPrices;
		visible = true;

		if (storeItem == null)
		{
			return;
		}

		if (storeItem.VirtualCurrencyPrices != null && storeItem.VirtualCurrencyPrices.Count > 0)
		{
			prices = new GameEngineStoreItemPrices();
			foreach (KeyValuePair<string, uint> price in storeItem.VirtualCurrencyPrices)
			{
				if (price.Key == "RM")
				{
					if (string.IsNullOrEmpty(prices.purchaseCurrencyID))
					{
						prices.purchaseCurrencyID = price.Key;
						prices.purchasePrice = (int)price.Value;
					}
					continue;
				}
				prices.purchaseCurrencyID = price.Key;
				prices.purchasePrice = (int)price.Value;
				prices.purchaseWithVirtualCurrency = true;
				break;
			}
		}

		IDictionary<string, object> customData = storeItem.CustomData as IDictionary<string, object>;
		object hidden;
		if (customData != null && customData.TryGetValue("Hidden", out hidden) && hidden != null && hidden.ToString().ToLowerInvariant() == "true")
		{
			visible = false;
		}
	}

	public bool IsPurchasableWithRealCurrency()
	{
		return prices != null && !prices.purchaseWithVirtualCurrency && prices.purchaseCurrencyID == "RM";
	}

	public bool IsPurchasableWithVirtualCurrency()
	{
		return prices != null && prices.purchaseWithVirtualCurrency;
	}

	/// <summary>
	/// Owned already and not stackable, so one more can't be bought.
	/// </summary>
	public bool IsMaxiumumOwned()
	{
		return !itemDefinition.isStackable && itemDefinition.unlocked;
	}

	/// <summary>
	/// The wallet holds the price; a real-money price is always fundable.
	/// </summary>
	public bool IsFundable()
	{
		if (!IsPurchasableWithVirtualCurrency())
		{
			return true;
		}
		return GetWalletBalance(prices.purchaseCurrencyID) >= prices.purchasePrice;
	}

	public bool CanPurchaseItem()
	{
		if (!itemDefinition.IsAvailable() || IsMaxiumumOwned())
		{
			return false;
		}
		return IsPurchasableWithRealCurrency() || (IsPurchasableWithVirtualCurrency() && IsFundable());
	}

	/// <summary>
	/// Coins and cash are kept in the local wallet; other currencies (energy) on the account.
	/// </summary>
	public static int GetWalletBalance(string currencyID)
	{
		if (currencyID == "CN")
		{
			return MyAdvertisementManager.GetMyCoins();
		}
		if (currencyID == "CA")
		{
			return MyAdvertisementManager.GetMyCash();
		}
		return GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currencyID);
	}
}
