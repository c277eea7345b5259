using System.Collections.Generic;

/// <summary>
/// One of the server's stores (named in the title data "Stores"): the items it sells at its prices.
/// </summary>
public class GameEngineStore
{
	public string storeID;
	public List<GameEngineStoreItem> storeItems;

	public GameEngineStoreItem GetStoreItem(string itemID)
	{
		foreach (GameEngineStoreItem storeItem in storeItems)
		{
			if (storeItem.itemDefinition.itemID == itemID)
			{
				return storeItem;
			}
		}
		return null;
	}

	/// <summary>
	/// Whether a shown item of the given categories (all when null) can be bought now with one of
	/// the given virtual currencies (any when null).
	/// </summary>
	public bool CanPurchaseAnyItemWithVirtualCurrency(List<string> categories = null, List<string> virtualCurrencies = null)
	{
		foreach (GameEngineStoreItem storeItem in storeItems)
		{
			if (!storeItem.visible || !storeItem.IsPurchasableWithVirtualCurrency())
			{
				continue;
			}
			if (categories != null && !categories.Contains(storeItem.itemDefinition.itemCategory))
			{
				continue;
			}
			if (virtualCurrencies != null && !virtualCurrencies.Contains(storeItem.prices.purchaseCurrencyID))
			{
				continue;
			}
			if (storeItem.CanPurchaseItem())
			{
				return true;
			}
		}
		return false;
	}
}
