using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of the shop, reward popup, wheel of fortune, hall of fame and offer popup: the shop's
/// category buttons and their inspector values, the tile prefabs, which buttons a tile lists, and the
/// components the prefabs carry.
/// </summary>
public static class FactsShop
{
	/// <summary>The shop's category buttons: object name, store, categories, headers.</summary>
	static readonly string[][] categories =
	{
		new[] { "ShopCategoryCharacterPack", "CharacterPack", "CharacterPack", "球员礼包", "新球员加入你的球队" },
		new[] { "ShopCategoryCoins", "Coins", "Coins", "金币", "购买金币" },
		new[] { "ShopCategoryCash", "Cash", "Cash", "现金", "购买现金" },
		new[] { "ShopCategoryEnergy", "Energy", "Energy", "体力", "购买体力" },
		new[] { "ShopCategoryGamePass", "Pass", "Pass", "通行证", "购买通行证" },
	};

	public static void Prefabs()
	{
		SceneBuilder.prefabComponents[typeof(ShopCategoryNode)] = new[] { typeof(Button) };
		SceneBuilder.prefabComponents[typeof(RewardButton)] = new[] { typeof(Button), typeof(GameEngineKeyHandler) };
		SceneBuilder.prefabComponents[typeof(GameEngineRewardPopupNode)] = new[] { typeof(Animator) };
		SceneBuilder.prefabComponents[typeof(GameEngineRewardPopupNodeCurrency)] = new[] { typeof(Animator) };
		SceneBuilder.prefabComponents[typeof(RewardPopupDivision)] = new[] { typeof(Animator) };
		ListButtons(SceneBuilder.Prefab("ShopItem", typeof(ShopItemPurchasable)));
		ListButtons((GameObject)Resources.Load("ShopItemCurrency"));
	}

	public static void Menu(SceneBuilder b)
	{
		SceneBuilder.arraySizes["ShopCategoryOverview.shopCategoryNodes"] = categories.Length;
	}

	public static void MenuFilled(SceneBuilder b)
	{
		MenuShop shop = b.Get("MenuShop").GetComponent<MenuShop>();
		shop.showPanelItems.snapScrollView = null;
		for (int i = 0; i < categories.Length; i++)
		{
			ShopCategoryNode node = shop.shopCategoryOverview.shopCategoryNodes[i];
			node.name = categories[i][0];
			node.storeID = categories[i][1];
			node.categories = categories[i][2];
			node.headerText = categories[i][3];
			node.headerTextSmall = categories[i][4];
			node.shopPanel = shop.showPanelItems;
		}
		foreach (string root in new[] { "MenuShop", "MenuOutOfCoinsPopup" })
		{
			ListButtons(b.Get(root));
		}
	}

	/// <summary>A tile lists its purchase, uses and owned buttons.</summary>
	static void ListButtons(GameObject go)
	{
		foreach (GameEngineShopItemPurchasable tile in go.GetComponentsInChildren<GameEngineShopItemPurchasable>(true))
		{
			tile.buttons = new[] { tile.buttonPurchase, tile.buttonConsumable, tile.buttonOwn };
		}
	}
}
