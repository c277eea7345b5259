/*
 * Shows a popup when the player lacks enough of a currency and offers real-money bundles of it.
 * Show picks the cash or coins store, scans its visible, unfiltered items sold for real money, and
 * chooses two: the smallest bundle that covers the needed amount and the bundle with the largest
 * amount. These fill the two purchasable slots, which report purchases back through the shop-item
 * interface implemented here. A purchase closes this popup and opens the reward popup; the
 * free-coins button closes it and runs the callback given to Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameEngineOutOfCoinsPopup : Menu, GameEngineShopItemInterface
{
    public Text labelTitle;
    public Text labelHeader;
    public Text labelDescription;

    public GameEngineRewardPopupNodeCurrency prefabRewardsNodeCurrency;
    public RectTransform panelJust;
    public RectTransform panelBest;

    public ShopItemPurchasableCurrency itemJust;
    public ShopItemPurchasableCurrency itemBest;

    public string currency;

    /// <summary>
    /// Callback stored by Show and run by OnFreeCoinsClicked after the popup is popped; it may be
    /// null.
    /// </summary>
    Action onShowShop;

    public override void Awake()
    {
        base.Awake();
    }

    public void Show(string _currency, int amount, System.Action _onShowShop)
    {
        GameEngineStoreItem bestFit = null;
        GameEngineStoreItem bestPossible = null;
        GameEngineStore virtualCurrencyStore;

        onShowShop = _onShowShop;
        currency = _currency;

        // Only the exact code "CA" selects the cash store, and any other code falls back to coins,
        // while the bundle lookups below still use the code as passed.
        if (currency == "CA")
        {
            this.labelTitle.text = "现金不足";
            this.labelHeader.text = "";
            virtualCurrencyStore = GameEngineSingleton<PlayerAccount>.Instance.GetStore("Cash");
        }
        else
        {
            this.labelTitle.text = "金币不足";
            this.labelHeader.text = "";
            virtualCurrencyStore = GameEngineSingleton<PlayerAccount>.Instance.GetStore("Coins");
        }

        List<GameEngineStoreItem> tmpStoreItemCollection = new List<GameEngineStoreItem>();
        foreach (GameEngineStoreItem item in virtualCurrencyStore.storeItems)
        {
            tmpStoreItemCollection.Add(item);
        }
        foreach (GameEngineStoreItem item in tmpStoreItemCollection)
        {
            if (item.itemDefinition.prefabNodeItem != null && !item.itemDefinition.DisabledByFilterRules() && item.visible)
            {
                if (item.IsPurchasableWithRealCurrency() && item.itemDefinition.bundledVirtualCurrencies.Count > 0)
                {
                    // The bundle's amount of the requested currency, read as an int; only bundles
                    // with a positive amount take part in either pick.
                    int itemCurrencyVal = (int)item.itemDefinition.bundledVirtualCurrencies[currency];
                    if (itemCurrencyVal > 0)
                    {
                        // The first qualifying item seeds both picks, so the comparisons below
                        // always have a current value to read.
                        if (bestFit == null)
                        {
                            bestFit = item;
                        }

                        if (bestPossible == null)
                        {
                            bestPossible = item;
                        }

                        if (itemCurrencyVal > (int)bestPossible.itemDefinition.bundledVirtualCurrencies[currency])
                        {
                            bestPossible = item;
                        }

                        // bestFit moves to a covering item that is smaller than the current pick,
                        // or to any covering item while the current pick still falls short. With
                        // amount 120 and bundles 100, 200, 500: 100 seeds it, 200 replaces it
                        // because 100 < 120, and 500 does not because 500 > 200, leaving 200. If
                        // no bundle reaches the amount, bestFit stays the first qualifying item.
                        int bestFitVal = (int)bestFit.itemDefinition.bundledVirtualCurrencies[currency];
                        if (itemCurrencyVal >= amount && (itemCurrencyVal < bestFitVal || bestFitVal < amount))
                        {
                            bestFit = item;
                        }
                    }
                }
            }
        }

        // When one bundle is both the fit and the largest, or no item qualified and both picks are
        // null, only the just-enough panel is shown.
        if (bestFit == bestPossible)
        {
            panelBest.gameObject.SetActive(false);
            panelJust.gameObject.SetActive(true);
        }
        else
        {
            panelJust.gameObject.SetActive(true);
            panelBest.gameObject.SetActive(true);
        }

        this.itemJust.SetStoreItem(bestFit);
        this.itemBest.SetStoreItem(bestPossible);

        // Both slots call back into this popup when their item is purchased.
        itemJust.shopInterface = this;
        itemBest.shopInterface = this;
    }
    
    public override void OnMenuOpening()
    {
        base.OnMenuOpening();
        
        // Clears text when the menu opens; Show also writes labelTitle, so the title survives only
        // if Show runs after this hook.
        this.labelTitle.text = string.Empty;
        this.labelDescription.text = string.Empty;
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
    }

    public void OnFreeCoinsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        this.menuManager.PopMenu();
        if (onShowShop != null)
        {
            onShowShop();
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        this.menuManager.PopMenu();
    }

    public void OnItemClicked(ShopItemPurchasable item)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }
    
    #region GameEngineShopItemInterface implementation

    public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
    {
        // Pops this popup before pushing the reward popup, so the reward popup takes its place.
        this.menuManager.PopMenu();
        this.menuManager.PushMenu(this.menuManager.menuRewardPopup);

        // The item's category picks the reward title and description; categories other than
        // "Coins" and "Cash" get generic text.
        switch (item.storeItem.itemDefinition.itemCategory)
        {
            case "Coins":
                this.menuManager.menuRewardPopup.labelTitle.text = "购买金币成功!";
                this.menuManager.menuRewardPopup.labelDescription.text = "你应该拥有足够的金币";
                break;
            case "Cash":
                this.menuManager.menuRewardPopup.labelTitle.text = "购买现金成功!";
                this.menuManager.menuRewardPopup.labelDescription.text = "你应该拥有足够的现金";
                break;
            default:
                this.menuManager.menuRewardPopup.labelTitle.text = "恭喜你你获得了";
                this.menuManager.menuRewardPopup.labelDescription.text = "让我们来玩下一个游戏吧!";
                break;
        }

        this.menuManager.menuRewardPopup.enableAnimation = false;
        this.menuManager.menuRewardPopup.ShowPurchasedItem(item.storeItem.itemDefinition);
    }

    public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
    {
    }

    public Menu ShopItemInterfaceGetShopHostingMenu()
    {
        return this;
    }

    #endregion
}
