using UnityEngine;
using UnityEngine.Events;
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
		ListButtons(SceneBuilder.Prefab("ShopItem", typeof(ShopItemPurchasable)));
		ListButtons((GameObject)Resources.Load("ShopItemCurrency"));
	}

	public static void Menu(SceneBuilder b)
	{
		SceneBuilder.arraySizes["ShopCategoryOverview.shopCategoryNodes"] = categories.Length;
		SceneBuilder.arraySizes["WheelOfFortune.labelPies"] = 8;
		SceneBuilder.arraySizes["WheelOfFortune.imagePies"] = 8;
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
			Caption(node);
		}
		foreach (string root in new[] { "MenuShop", "MenuOutOfCoinsPopup", "MenuOfferPopup" })
		{
			ListButtons(b.Get(root));
		}
		MenuHallOfFame hall = b.Get("MenuHallOfFame").GetComponent<MenuHallOfFame>();
		hall.nodePanel = hall.scrollView.content;
		hall.nodeTrophyOverviewPanel = hall.scrollViewTrophyOverview.content;
		TrophyOverviewNode overview = hall.trophyOverviewNodePrefab;
		overview.gameObject.AddComponent<Button>().onClick.AddPersistentListener((UnityAction)overview.OnClicked);
		MenuRewardPopup rewardPopup = b.Get("MenuRewardPopup").GetComponent<MenuRewardPopup>();
		foreach (RewardButton button in new[] { rewardPopup.buttonDefault, rewardPopup.buttonPrefab })
		{
			button.GetComponent<Button>().onClick.AddPersistentListener((UnityAction)button.OnButtonClicked);
		}
		// A row's count label lies on its count badge; the row fades in with its UnlockNode animation.
		RuntimeAnimatorController reveal = new RuntimeAnimatorController();
		reveal.AddState("Idle").AddState("UnlockNode", 0.5f).AddCurve("UnlockNode", typeof(CanvasGroup), "alpha", 0f, 1f).AddEvent("UnlockNode", 1f, "AnimationDone");
		foreach (GameEngineRewardPopupNode node in new[] { rewardPopup.prefabRewardsNode, rewardPopup.prefabRewardsNodeCurrency })
		{
			node.labelCount.transform.SetParent(node.panelCount, false);
			node.panelContent = node.gameObject.AddComponent<CanvasGroup>();
			node.GetComponent<Animator>().runtimeAnimatorController = reveal;
		}
	}

	/// <summary>A category button shows its header as its caption.</summary>
	static void Caption(ShopCategoryNode node)
	{
		GameObject label = new GameObject("label");
		label.transform.SetParent(node.transform, false);
		label.AddComponent<Text>().text = node.headerText;
	}

	/// <summary>A tile lists its purchase, uses and owned buttons; its purchase button buys.</summary>
	static void ListButtons(GameObject go)
	{
		foreach (GameEngineShopItemPurchasable tile in go.GetComponentsInChildren<GameEngineShopItemPurchasable>(true))
		{
			tile.buttons = new[] { tile.buttonPurchase, tile.buttonConsumable, tile.buttonOwn };
			if (tile.buttonPurchase.GetComponent<Button>() == null)
			{
				tile.buttonPurchase.gameObject.AddComponent<Button>().onClick.AddPersistentListener((UnityAction)tile.OnPurchaseClicked);
			}
		}
	}
}
