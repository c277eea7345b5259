/// <summary>
/// A currency pack tile (shop, out-of-coins popup): it also shows the currency the pack holds.
/// </summary>
public class ShopItemPurchasableCurrency : ShopItemPurchasable
{
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelContent;

	public override void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		base.SetStoreItem(storeItem_);

		if (storeItem == null || labelContent == null)
		{
			return;
		}

		if (storeItem.itemDefinition.bundledVirtualCurrencies != null && storeItem.itemDefinition.bundledVirtualCurrencies.Count > 0)
		{
			labelContent.gameObject.SetActive(true);
			labelContent.SetVirtualCurrency(storeItem.itemDefinition.bundledVirtualCurrencies);
		}
		else
		{
			labelContent.gameObject.SetActive(false);
		}
	}
}
