using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The item list of a shop: the shown items of one store whose category is listed, sorted by their
/// sort order, each as a tile made from its item's node prefab. The list is the snap view's
/// content when there is one (one item at a time), else the scroll view's.
/// </summary>
public class GameEngineShopPanel : MonoBehaviour
{
	public GameEngineScrollView scrollView;
	public GameEngineSnapScrollView snapScrollView;

	[System.NonSerialized]
	public GameEngineMenuManager menuManager;
	[System.NonSerialized]
	public GameEngineShopItemInterface menuShopInterface;
	public Action onItemsChanged;

	public string storeID;
	public string categories;

	GameEngineScrollView listView
	{
		get
		{
			return snapScrollView != null ? snapScrollView : scrollView;
		}
	}

	public void SelectStore(string storeID_)
	{
		storeID = storeID_;
	}

	/// <summary>
	/// Builds the tiles of the selected store for the comma-separated categories (all when empty).
	/// </summary>
	public void Rebuild(string categories_)
	{
		categories = categories_;
		Clean();

		GameEngineStore store = GameEngineSingleton<PlayerAccount>.Instance.GetStore(storeID);
		if (store != null)
		{
			foreach (GameEngineStoreItem storeItem in store.storeItems.Where(IsShown).OrderBy(s => s.itemDefinition.itemSortOrder).ToList())
			{
				GameObject node = Instantiate(storeItem.itemDefinition.prefabNodeItem, listView.content);
				GameEngineShopItem shopItem = node.GetComponent<GameEngineShopItem>();
				if (shopItem == null)
				{
					Destroy(node);
					continue;
				}
				shopItem.shopInterface = menuShopInterface;
				shopItem.SetStoreItem(storeItem);
			}
		}

		RebuildNavigation();
		listView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);
		OnItemsChanged();
	}

	bool IsShown(GameEngineStoreItem storeItem)
	{
		return storeItem.visible && storeItem.itemDefinition.prefabNodeItem != null && !storeItem.itemDefinition.DisabledByFilterRules() &&
			(string.IsNullOrEmpty(categories) || GameEngineMisc.CommaSeparatedStringMatches(categories, storeItem.itemDefinition.itemCategory));
	}

	/// <summary>
	/// Shows the current state (owned, fundable, uses, timers) on every tile.
	/// </summary>
	public void UpdateItems()
	{
		foreach (GameEngineShopItem shopItem in listView.content.GetComponentsInChildren<GameEngineShopItem>(true))
		{
			if (shopItem.storeItem != null)
			{
				shopItem.SetStoreItem(shopItem.storeItem);
			}
		}
		OnItemsChanged();
	}

	public void RebuildNavigation()
	{
		if (snapScrollView != null)
		{
			snapScrollView.RebuildContent();
		}
		listView.RebuildNavigation();
	}

	public void Clean()
	{
		GameEngineMisc.DestroyChildGameObjects(listView.content);
	}

	void OnItemsChanged()
	{
		if (onItemsChanged != null)
		{
			onItemsChanged();
		}
	}
}
