using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A purchasable tile of this game: the item's picture, name and info above the buttons. Without a
/// store item the tile is hidden.
/// </summary>
public class ShopItemPurchasable : GameEngineShopItemPurchasable
{
	public Image imageItem;
	public Text labelName;
	public Text labelInfo;

	public override void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		if (storeItem_ == null)
		{
			storeItem = null;
			CancelInvoke("UpdateExpireTime");
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		base.SetStoreItem(storeItem_);

		GameEngineItemDefinition item = storeItem.itemDefinition;
		if (imageItem != null && item.itemSprite != null)
		{
			imageItem.sprite = item.itemSprite;
		}
		if (labelName != null)
		{
			labelName.text = item.itemName;
		}
		if (labelInfo != null)
		{
			labelInfo.text = item.itemInfo;
		}
	}
}
