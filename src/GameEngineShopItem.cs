using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tile of the shop that sells one store item; what happens on purchase is told to its
/// shopInterface (the hosting menu).
/// </summary>
public class GameEngineShopItem : MonoBehaviour
{
	[System.NonSerialized]
	public GameEngineStoreItem storeItem;

	public GameEngineShopItemInterface shopInterface;

	/// <summary>
	/// A null store item leaves the tile empty.
	/// </summary>
	public virtual void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		storeItem = storeItem_;
	}

	/// <summary>
	/// Confirming on the tile goes to its first active button, so a controller can buy from it.
	/// </summary>
	public void UpdateFocusable()
	{
		GameEngineFocusable focusable = GetComponent<GameEngineFocusable>();
		if (focusable == null)
		{
			return;
		}

		Selectable confirm = null;
		foreach (Button button in GetComponentsInChildren<Button>())
		{
			if (button.gameObject != gameObject && button.gameObject.activeInHierarchy && button.interactable)
			{
				confirm = button;
				break;
			}
		}
		focusable.SetNavigationConfirm(confirm);
	}

	/// <summary>
	/// Refreshes every tile of the shop panel this tile lies in (states change after a grant).
	/// </summary>
	public virtual void UpdateAllItems()
	{
		GameEngineShopPanel shopPanel = GetComponentInParent<GameEngineShopPanel>();
		if (shopPanel != null)
		{
			shopPanel.UpdateItems();
		}
		else if (storeItem != null)
		{
			SetStoreItem(storeItem);
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Purchases made with other parameters than the tile's own store item are announced here.
	/// </summary>
	public virtual void PurchaseOverride(GameEngineStoreItem overrideStoreItem)
	{
		GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseRequest(overrideStoreItem.itemDefinition.itemID);
	}
}
