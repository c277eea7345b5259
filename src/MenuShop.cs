/*
 * Runs the shop menu: clicking a category node opens its store panel, rebuilds the item list and
 * refreshes the items-available badges of every node. Awake links the item panel back to this
 * menu, so purchases and shortfalls return through the shop item interface methods, which push a
 * reward popup or an out-of-coins popup. Account updates and relogin requests are subscribed in
 * OnMenuOpened, and offerwall hiding in OnMenuOpen; all three are removed in OnMenuClose or
 * OnMenuClosing. The currency codes CN, CA and EN map to the Coins, Cash and Energy categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuShop : Menu, GameEngineShopItemInterface
{
	public float fadeNodesDelay = 0.03f;

	public float fadeNodesTime = 0.2f;

	public ShopCategoryOverview shopCategoryOverview;

	public MenuOutOfCoinsPopup menuOutOfCoinsPopup;

	public GameEngineShopPanel showPanelItems;

	public Menu menuGameModeSelect;

	public Menu menuMain;

	public Text labelHeader;

	public Text labelHeaderSmall;

	public UnityEngine.UI.Button buttonBack;

	public GameEngineShopCategoryPanel prefabCategoryItem;

	public ShopCategoryNode selectedCategoryNode;

	public Dialog prefabDialog;

	/// <summary>
	/// Reset to false each time the menu starts opening; when it is true at purchase time, the
	/// reward popup's default button pops the popup and then goes back one menu.
	/// </summary>
	public bool doMenuBackAfterCollect;

	/// <summary>
	/// Gives the item panel the menu manager, this menu as its purchase callback target and
	/// OnItemsChanged as its change callback, then hooks a click handler onto every category node.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		showPanelItems.menuManager = menuManager;
		showPanelItems.menuShopInterface = this;
		showPanelItems.onItemsChanged = OnItemsChanged;
		foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
		{
		    // The node named ShopCategoryGamePass is deactivated and scaled to zero, but it still
		    // gets the click listener below.
		    if (node.gameObject.name.Equals("ShopCategoryGamePass"))
		    {
		        node.gameObject.SetActive(false);
		        node.transform.localScale=Vector3.zero;
		    }
			// The lambda captures the foreach variable; since C# 5 each iteration has its own
			// copy, so each button opens its own node.
			node.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>
			{
			    Debug.Log("dbg-切换界面-点击商店类型："+node.gameObject.name);
			    MyAdvertisementManager.OnShowNativeAds(MyAdvertisementManager.location.COINS_SELLER);
				GameEngineSingleton<GameEngineAudio>.Instance.Click();
				ShowCategoryFromNode(node);
				HideFreeMoney();
			});
		}
	}

	/// <summary>
	/// For each node that has a badge panel, the badge is hidden first and then shown if the
	/// account can buy any item of the node's store with cash virtual currency, or if any listed
	/// item has availableInSeconds of zero; e.g. nothing affordable but one ready item still shows
	/// the badge.
	/// </summary>
	public void UpdateCategories()
	{
		foreach (ShopCategoryNode shopCategoryNode in shopCategoryOverview.shopCategoryNodes)
		{
			
			if (shopCategoryNode.panelItemsAvailable != null)
			{
				shopCategoryNode.panelItemsAvailable.gameObject.SetActive(false);
				// The purchase check takes a list, so the single store ID is wrapped in a
				// one-element list.
				List<string> storeIDs = new List<string>();
				storeIDs.Add(shopCategoryNode.storeID);
				if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency(storeIDs))
				{
					shopCategoryNode.panelItemsAvailable.gameObject.SetActive(true);
				}
				if (shopCategoryNode.itemsForAvailableSign != null)
				{
					foreach (GameEngineItemDefinition gameEngineItemDefinition in shopCategoryNode.itemsForAvailableSign)
					{
						if (gameEngineItemDefinition.availableInSeconds == 0)
						{
							shopCategoryNode.panelItemsAvailable.gameObject.SetActive(true);
							// One ready item is enough to show the badge, so the scan stops.
							break;
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Activates the node's panel, copies its header texts, records it as selected, selects its
    /// store and rebuilds the panel, then refreshes every node's badge.
    /// </summary>
    public void ShowCategoryFromNode(ShopCategoryNode node, string categoryOverride = "")
    {
        node.shopPanel.gameObject.SetActive(true);
        labelHeader.text = node.headerText;
        labelHeaderSmall.text = node.headerTextSmall;
        selectedCategoryNode = node;
        node.shopPanel.SelectStore(node.storeID);
        // The condition means "override is empty": an empty override rebuilds from
        // node.categories, any other value replaces them, and a null override is passed on as
        // null.
        node.shopPanel.Rebuild((!(categoryOverride != string.Empty)) ? node.categories : categoryOverride);
        UpdateCategories();
    }

    public void ShowCategoryButtonFromNode(ShopCategoryNode node, bool visible)
    {
        node.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Shows every category button and opens each node whose comma-separated categories match; if
    /// several match, each opens in turn and the last one keeps the header and
    /// selectedCategoryNode.
    /// </summary>
    public void ShowCategoryFor(string category)
    {
        foreach (ShopCategoryNode shopCategoryNode in shopCategoryOverview.shopCategoryNodes)
        {
            ShowCategoryButtonFromNode(shopCategoryNode, visible: true);
            if (GameEngineMisc.CommaSeparatedStringMatches(shopCategoryNode.categories, category))
            {
                ShowCategoryFromNode(shopCategoryNode);
            }
        }
    }

    /// <summary>
    /// Matching nodes open with the override while their button visibility is left unchanged;
    /// buttons hidden here come back only when ShowCategoryFor runs, for example from
    /// OnMenuOpening.
    /// </summary>
    public void OnlyShowCategoryFor(string category, string categoryOverride = "")
    {
        foreach (ShopCategoryNode shopCategoryNode in shopCategoryOverview.shopCategoryNodes)
        {
            if (GameEngineMisc.CommaSeparatedStringMatches(shopCategoryNode.categories, category))
            {
                ShowCategoryFromNode(shopCategoryNode, categoryOverride);
            }
            else
            {
                ShowCategoryButtonFromNode(shopCategoryNode, visible: false);
            }
        }
    }

    /// <summary>
    /// An unknown code opens no category but still applies the sub-header and hides the free-cash
    /// label.
    /// </summary>
    public void ShowCurrency(string currency, string subHeaderText = null)
    {
        if (currency == "CN")
        {
            ShowCategoryFor("Coins");
        }
        else if (currency == "CA")
        {
            ShowCategoryFor("Cash");
        }
        else if (currency == "EN")
        {
            ShowCategoryFor("Energy");
        }
        // Set after the category opens so that it replaces the small header ShowCategoryFromNode
        // copied from the node.
        if (subHeaderText != null)
        {
            labelHeaderSmall.text = subHeaderText;
        }
        HideFreeMoney();
    }

	/// <summary>
	/// Opening the CharacterPack category through ShowCategoryFor also makes every category button
	/// visible again.
	/// </summary>
	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		doMenuBackAfterCollect = false;
		ShowCategoryFor("CharacterPack");
	}

	public override void OnMenuOpen()
	{
		GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.OpenedRewardMenu);
		base.OnMenuOpen();
		GameEngineAds.OnHideOfferwall += OnWillHideOfferwall;
	}

	public override void OnMenuClose()
	{
		// Removes the handlers added in OnMenuOpened and OnMenuOpen; the relogin handler is
		// removed in OnMenuClosing instead.
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= OnAccountInfoUpdated;
		GameEngineAds.OnHideOfferwall -= OnWillHideOfferwall;
		base.OnMenuClose();
	}

	public override void OnMenuClosed()
	{
		showPanelItems.Clean();
		base.OnMenuClosed();
	}

	public override void OnMenuClosing()
	{
		base.OnMenuClosing();
		GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
	}

	public void OnReLoginRequired()
	{
		// Relogs only when this menu is open, is the current menu and shows no spinner, so a
		// request arriving while another menu is on top or a spinner is showing is dropped.
		if (IsOpen && menuManager.CurrentMenu == this && !spinnerActive)
		{
			GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
		}
	}

	public override void OnMenuOpened()
	{
	    Debug.Log("dbg--MenuShop--OnMenuOpened");

		base.OnMenuOpened();
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += OnAccountInfoUpdated;
		GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
		notificationsEnabled = true;

	    // The free-cash label is hidden again after every open, as well as after category clicks
	    // and ShowCurrency.
	    HideFreeMoney();
	}

	public override void UpdateAutoplay()
	{
		base.UpdateAutoplay();
		// Random.Range with int bounds excludes the maximum, giving 0 to 99, so each autoplay
		// update has a 5 in 100 chance of pressing back.
		if (UnityEngine.Random.Range(0, 100) < 5)
		{
			OnBackClicked();
		}
	}

	public void OnAccountInfoUpdated()
	{
		showPanelItems.UpdateItems();
		UpdateCategories();
	}

	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.BackMenu();
	}

	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	public void SimulateReward(int type)
	{
	}

	/// <summary>
	/// Rewires controller navigation after the item list changes, and does nothing while the item
	/// panel is inactive.
	/// </summary>
	public void OnItemsChanged()
	{

		if (!showPanelItems.isActiveAndEnabled)
		{
			return;
		}
		showPanelItems.RebuildNavigation();
		// Walks the overview's direct children rather than shopCategoryNodes, and skips children
		// without a ShopCategoryNode component.
		foreach (Transform item in shopCategoryOverview.transform)
		{
			ShopCategoryNode categoryNode = item.GetComponent<ShopCategoryNode>();	
			if (categoryNode != null)
			{
				showPanelItems.scrollView.SetNavigationDown(categoryNode.transform, 0);
			}
		}
		if (selectedCategoryNode != null)
		{
			// Links up navigation from the first min(3, childCount) items to the selected node;
			// with 2 items both are linked, with 10 only the first three.
			for (int i = 0; i < Math.Min(3, showPanelItems.scrollView.content.childCount); i++)
			{
				showPanelItems.scrollView.SetNavigationUp(showPanelItems.scrollView.content.GetChild(i).transform, selectedCategoryNode.GetComponent<UnityEngine.UI.Selectable>());
			}
		}
		UpdateCategories();
	}

	public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
	{
	    Debug.Log("dbg--显示购买成功商品提示");

		RewardButton rewardButton = null;
		bool showAsBundle = false;

        // The callback captures the rewardButton variable rather than its value, so it sees
        // whatever the switch assigned by the time it runs; outside CharacterPack it stays null
        // and nothing is selected.
        menuManager.PushMenu(menuManager.menuRewardPopup, null, delegate
        {
            if (rewardButton != null)
            {
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = rewardButton.gameObject;
            }
        });

		// For example, Energy items of type Purchasable and every Pass item are shown as a bundle,
		// and CharacterPack adds a button that leads to the team editor's ChangePlayers tab.
		switch (item.storeItem.itemDefinition.itemCategory)
		{
		case "Coins":
		case "Cash":
			menuManager.menuRewardPopup.labelTitle.text = "购买成功!";
			menuManager.menuRewardPopup.labelDescription.text = "现在让我们在球员里买一些很棒的东西吧!";
			break;
		case "Energy":
			menuManager.menuRewardPopup.labelTitle.text = "新的 " + Defs.kEnergyNamePlural.ToUpper() + "!";
			menuManager.menuRewardPopup.labelDescription.text = "为下一场游戏做准备!";
			if (item.storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable)
			{
				showAsBundle = true;
			}
			break;
		case "Pass":
			menuManager.menuRewardPopup.labelTitle.text = "新的 " + item.storeItem.itemDefinition.itemName + "!";
			menuManager.menuRewardPopup.labelDescription.text = "为下一场游戏做准备!";
			showAsBundle = true;
			break;
		case "CharacterPack":
			menuManager.menuRewardPopup.labelTitle.text = "你获得了新的玩家";
			menuManager.menuRewardPopup.labelDescription.text = "让我们来玩下一个游戏吧!";
			rewardButton = menuManager.menuRewardPopup.AddButton("开放团队管理", delegate
			{
				GameEngineSingleton<GameEngineAudio>.Instance.Click();
				menuManager.PopMenu();
				menuManager.ShowMenu(menuManager.menuTeamEditor);
				menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
			});
			break;
		default:
			menuManager.menuRewardPopup.labelTitle.text = "恭喜你获得了";
			menuManager.menuRewardPopup.labelDescription.text = "让我们来玩下一个游戏吧!";
			break;
		}
		if (doMenuBackAfterCollect)
		{
			// Only when the flag is set is the popup's default button handler replaced, so the
			// collect press returns to the previous menu.
			menuManager.menuRewardPopup.buttonDefault.onClicked = MenuBackAfterCollect;
		}
		menuManager.menuRewardPopup.enableAnimation = false;
		if (showAsBundle)
		{
			// Puts the item's own ID at the front of its catalog bundle so the popup lists it with
			// its contents; List.Remove below drops the first occurrence, which is this inserted
			// one, so an ID already in the bundle stays.
			item.storeItem.itemDefinition._catalogItem.Bundle.BundledItems.Insert(0, item.storeItem.itemDefinition.itemID);
		}
		menuManager.menuRewardPopup.ShowPurchasedItem(item.storeItem.itemDefinition);
		if (showAsBundle)
		{
			item.storeItem.itemDefinition._catalogItem.Bundle.BundledItems.Remove(item.storeItem.itemDefinition.itemID);
		}
		// The bool cast uses Unity's object truth test, so a destroyed header is skipped as well
		// as a null one.
		if ((bool)MenuHeader._Instance)
		{
			MenuHeader._Instance.UpdateUserData();
		}
	}

	public void MenuBackAfterCollect(RewardButton rewardButton)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// The popup is popped first, so BackMenu then leaves the shop itself.
		menuManager.PopMenu();
		menuManager.BackMenu();
	}

	public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
	{
	    Debug.Log("dbg--购买商品需要的："+amount);

		menuManager.PushMenu(menuOutOfCoinsPopup);
		// The popup gets the shortfall, the price minus the current wallet balance; e.g. a price
		// of 500 with 320 coins shows 180.
		menuOutOfCoinsPopup.Show(currency, amount - GameEngineStoreItem.GetWalletBalance(currency), delegate
		{
			// Only CN, CA and EN have a branch; for any other code the callback does nothing.
			if (currency == "CN")
			{
			    ShowCurrency(currency, "INSUFFICIENT COINS");
			}
			else if (currency == "CA")
			{
			    ShowCurrency(currency, "INSUFFICIENT CASH");
			}
			else if (currency == "EN")
			{
			    ShowCurrency(currency, "INSUFFICIENT " + Defs.kEnergyNamePlural.ToUpper());
			}
		});
	}

	public Menu ShopItemInterfaceGetShopHostingMenu()
	{
		return this;
	}

	public void OnWillHideOfferwall()
	{
		// The outer test means the menu is open and the current menu is menuItems; the dialog is
		// pushed only if menuItems is also open.
		if (IsOpen && !(GameEngineMenuManager.menuManager.CurrentMenu != GameEngineMenuManager.menuManager.menuItems))
		{
			Dialog dialog = UnityEngine.Object.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
			dialog.labelHeader.text = "免费提供";
			dialog.labelButtonLeft.text = "获得它";
			dialog.labelTitle.text = "当你完成一项免费服务时，可能需要15分钟才能收到你的奖励。一旦你的奖励准备好了，你就会得到通知";
			// Makes the dialog single-button: the right button is hidden and has no handler, the
			// left button gets the first selection, and closing counts as the left choice.
			dialog.panelButtonRight.gameObject.SetActive(false);
			dialog.onRightButton = null;
			dialog.initialSelectedGameObject = dialog.panelButtonLeft;
			dialog.onCloseIsLeft= true;
			if (GameEngineMenuManager.menuManager.CurrentMenu == GameEngineMenuManager.menuManager.menuItems && GameEngineMenuManager.menuManager.menuItems.IsOpen)
			{
				GameEngineMenuManager.menuManager.PushMenu(dialog);
			}
		}
	}

    /// <summary>
    ///     隐藏免费现金
    /// </summary>
    private void HideFreeMoney()
    {
        // Looks up one fixed child path under this menu and returns if the label is absent;
        // otherwise the label is scaled to zero and deactivated. The path is looked up three
        // times, so renaming any object along it stops the hiding without an error.
        if (!transform.Find("Content/Content/Panel/ShopPanelItems/Panel/Scroll View/Viewport/Content (1)/CashOffer_FACEBOOK ACCOUNT/Content/Price/Label"))
        {
            return;
        }
        Debug.Log("dbg--MenuShop--OnMenuOpened免费现金");
        transform.Find("Content/Content/Panel/ShopPanelItems/Panel/Scroll View/Viewport/Content (1)/CashOffer_FACEBOOK ACCOUNT/Content/Price/Label").localScale = Vector3.zero;
        transform.Find("Content/Content/Panel/ShopPanelItems/Panel/Scroll View/Viewport/Content (1)/CashOffer_FACEBOOK ACCOUNT/Content/Price/Label").gameObject.SetActive(false);
    }
}
