using UnityEngine.Purchasing;

/// <summary>
/// What the store reports about one in-app product: the product with its receipt when bought, or
/// the error when the purchase failed.
/// </summary>
public class GameEngineInAppPurchaseProductResult
{
	/// <summary>
	/// How the product is reported to analytics: the analytics type of the item it sells.
	/// </summary>
	public class ProductDefinition
	{
		public string productTypeTag;
	}

	public string productId;
	public Product product;
	public string error;

	public ProductDefinition productDefinition
	{
		get
		{
			ProductDefinition definition = new ProductDefinition();
			GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByInAppItem(productId);
			definition.productTypeTag = item != null ? item.itemAnalyticsType : null;
			return definition;
		}
	}
}
