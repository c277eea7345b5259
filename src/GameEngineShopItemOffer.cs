/*
 * Drives a shop tile for offers that are not bought: offerwall, social likes, app rating, video,
 * account link and a timed recharge grant. SetStoreItem sets which of the tile and its buttons are
 * visible for the item's type. OnButtonClicked sends a tap to the handler of the first visible
 * button. Handlers either grant the item through PlayerAccount, change the local balance through
 * MyAdvertisementManager, or report a purchase straight to the shop interface. Several steps are
 * scheduled by method name with Invoke or InvokeRepeating, so those names must stay in step with
 * the methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemOffer : GameEngineShopItem
{
    [Header("Purchase Button")]
    public GameEngineShopItemPurchasableButton buttonVideo;
    public GameEngineShopItemPurchasableButton buttonLikeFacebook;
    public GameEngineShopItemPurchasableButton buttonTwitter;
    public GameEngineShopItemPurchasableButton buttonRate;
    public GameEngineShopItemPurchasableButton buttonOfferwall;
    public GameEngineShopItemPurchasableButton buttonLinkFacebook;
    public GameEngineShopItemPurchasableButton buttonGrantable;
    /// <summary>
    /// Every entry is switched off near the start of SetStoreItem, before the type rules below turn
    /// any back on.
    /// </summary>
    public GameEngineShopItemPurchasableButton[] buttons;
    /// <summary>
    /// Shows the item's bundled virtual currencies and is hidden when the item has none.
    /// </summary>
    public GameEnginePlayerAccountCurrencyLabelRepresentation price;

    public override void SetStoreItem(GameEngineStoreItem storeItem_)
    {
        // The base call runs first so that storeItem holds the new item before any check below
        // reads it.
        base.SetStoreItem(storeItem_);

        // Visibility is set again by many later steps, so the last SetActive call that runs for
        // the item's type decides whether the tile shows.
        if (!storeItem.itemDefinition.configurationReceived)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        foreach (var b in buttons)
        {
            b.gameObject.SetActive(false);
        }
        // An unavailable item is hidden here, but a later branch for its type can turn the tile
        // back on, as the account-link branch does when the media flag is non-zero.
        if (!storeItem.itemDefinition.IsAvailable())
        {
            this.gameObject.SetActive(false);
        }

        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.OfferWall)
        {
            // On Android TV the whole tile is hidden; elsewhere only the offerwall button is
            // turned off, and the tile keeps the state set above.
            if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                buttonOfferwall.gameObject.SetActive(false);
            }
        }


        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.RechargeGrantable)
        {
            this.gameObject.SetActive(false);
            buttonGrantable.gameObject.SetActive(false);
            // Fills the hint once now, then refreshes it every half second through the method
            // named UpdateRechargeTime.
            UpdateRechargeGrantable();
            InvokeRepeating("UpdateRechargeTime", 0.5f, 0.5f);
        }


        // A null list and an empty list are both treated as having no price.
        if (storeItem.itemDefinition.bundledVirtualCurrencies == null || storeItem.itemDefinition.bundledVirtualCurrencies.Count == 0)
        {
            price.gameObject.SetActive(false);
        }
        else
        {
            price.gameObject.SetActive(true);
            price.SetVirtualCurrency(storeItem.itemDefinition.bundledVirtualCurrencies);
        }

        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.OfferWall)
        {
            this.gameObject.SetActive(false);
            // For offerwall items the price text is replaced by a fixed prefix and 100000
            // formatted with the current culture's group separators, such as 100,000. This runs
            // after SetVirtualCurrency, so it overwrites that text.
            int gold = 100000;
            price.labelValue.text = "达到 " + gold.ToString("N0");
        }

        // Runs after the price is set and before the social, video and account branches below
        // change visibility again.
        UpdateFocusable();

        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.FacebookLike)
        {
            this.gameObject.SetActive(false);
            buttonLikeFacebook.gameObject.SetActive(false);
        }
        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.FacebookAccount)
        {
            // The account-link tile and button are shown only when OnGetMediaFlag returns a
            // non-zero value. Of the type branches, this is the only one that turns the tile back
            // on.
            if (MyAdvertisementManager.OnGetMediaFlag() == 0)
            {
                this.gameObject.SetActive(false);

                buttonLinkFacebook.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
                buttonLinkFacebook.gameObject.SetActive(true);
            }


        }
        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.TwitterLike)
        {
            this.gameObject.SetActive(false);
            buttonTwitter.gameObject.SetActive(false);
        }
        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.RateApp)
        {
            this.gameObject.SetActive(false);
            buttonRate.gameObject.SetActive(false);
        }
        if (storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.VideoWatch)
        {
            this.gameObject.SetActive(false);
            buttonVideo.gameObject.SetActive(false);
        }


        // Whatever the branches above set, these three buttons end hidden for every item type, and
        // the link button also ends hidden whenever the media flag is 0.
        this.buttonLikeFacebook.gameObject.SetActive(false);
        this.buttonTwitter.gameObject.SetActive(false);
        this.buttonVideo.gameObject.SetActive(false);
        if (MyAdvertisementManager.OnGetMediaFlag() == 0)
        {
            this.buttonLinkFacebook.gameObject.SetActive(false);
        }


    }

    public void OnGranted(GameEnginePlayerAccountGrantItemResult result)
    {
        // Hides the spinner shown by OnFacebookLike, OnTwitterLike or OnRateApp, then reports the
        // item to the shop as purchased.
        shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
        ShowPurchase();
    }

    public void OnGrantError(GameEnginePlayerAccountError error)
    {
        
        // Only hides the spinner; the error is neither shown nor logged.
        shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
    }

    public virtual void UpdateRechargeGrantable()
    {
        // availableInSeconds works as a three-way state: -1 gives the unavailable hint, 0 gives
        // the collect hint, and any other value gives a countdown.
        int seconds = storeItem.itemDefinition.availableInSeconds;

        if (seconds == -1)
        {
            buttonGrantable.labelHint.text = "无法使用";
            return;
        }

        if (seconds == 0)
        {
            buttonGrantable.labelHint.text = "收集";
            return;
        }

        // Only TimeSpan's hour, minute and second components, each padded to two digits, go into
        // the text. So 3725 seconds shows 01:02:05, and any whole days are left out.
        System.TimeSpan timespan = System.TimeSpan.FromSeconds(seconds);

        buttonGrantable.labelHint.text = "下一次" + "\n" + timespan.Hours.ToString("00") + ":" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00");
    }

    public virtual void UpdateRechargeTime()
    {
        // Target of the half-second InvokeRepeating started in SetStoreItem; it only re-renders
        // the hint.
        UpdateRechargeGrantable();
    }

    public virtual void OnGrantableItem()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Until the countdown reaches 0, a click plays the sound and does nothing else.
        if (storeItem.itemDefinition.availableInSeconds == 0)
        {
            // Items are refreshed before the purchase is reported to the shop interface.
            UpdateAllItems();
            ShowPurchase();
        }
    }

    public virtual void OnWatchVideo()
    {
        Debug.Log("lordetec--商店界面--观看视频");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // OnVideoWatched runs at once after the click, so the purchase is reported within the same
        // call.
        OnVideoWatched();
    }

    public virtual void OnVideoWatched()
    {
        Debug.Log("lordetec--商店--视频观看成功");
        ShowPurchase();
    }

    public virtual void OnOfferwall()
    {
        Debug.Log("lordetec--ShopItem--OnOfferwall");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // OnOfferwallComplete is passed as the completion callback. Separately, WillHideOfferwall
        // is invoked by name on the ads object after 3 seconds, whether or not the offerwall has
        // completed.
        GameEngineSingleton<GameEngineAds>.Instance.ShowOfferwall(OnOfferwallComplete);
        GameEngineSingleton<GameEngineAds>.Instance.Invoke("WillHideOfferwall", 3.0f);
    }

    public virtual void OnOfferwallComplete(string currencyID, string currencyName, int amount)
    {
        Debug.Log("lordetec--OnOfferwallComplete " + currencyID + "," + currencyName + "," + amount);

        // Forwards the reported currency and amount to the cloud script OfferwallCompleted. Both
        // the result and error callbacks are empty, so the outcome is not acted on here.
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("OfferwallCompleted",
            new Dictionary<string, object>() {
                    { "CurrencyName", currencyName },
                    { "CurrencyID", currencyID },
                    { "Amount", amount }
            }, (result, resultArguments) => { }, error => { });
    }



    public virtual void OnFacebookLike()
    {
        Debug.Log("lordetec--ShopItem--OnFacebookLike");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The currency is recorded in analytics before the grant is requested, so it is recorded
        // even if the grant fails.
        GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
        shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);

        // Items are refreshed by name after 3 seconds, independent of when OnGranted or
        // OnGrantError runs.
        Invoke("UpdateAllItems", 3.0f);
    }

    public virtual void OnTwitterLike()
    {
        Debug.Log("lordetec--ShopItem--OnTwitterLike");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
        shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);

        Invoke("UpdateAllItems", 3.0f);
    }

    public virtual void OnRateApp()
    {
        Debug.Log("lordetec--ShopItem--OnRateApp");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
        shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
        // Asks for the app rating right after requesting the grant, without waiting for OnGranted.
        GameEngineSingleton<GameEngine>.Instance.AskToRateApp(true);

        
        Invoke("UpdateAllItems", 3.0f);
    }

    public void OnFacebookLink()
    {
        Debug.Log("lordetec--ShopItem--OnFacebookLink");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Adds 3 through AddMyCash without a grant request. It then refreshes the header now and
        // again after 2 seconds through RefreshUserData.
        MyAdvertisementManager.OnShowVideoAds();
        MyAdvertisementManager.AddMyCash(3);

        if (MenuHeader._Instance)
        {
            Debug.Log("lordetec--金币的数量是：" + MyAdvertisementManager.GetMyCoins());
            MenuHeader._Instance.UpdateUserData();
        }
      
        Invoke("RefreshUserData", 2.0f);
    }
    public void OnButtonClicked()
    {
        Debug.Log("lordetec--ShopItem--ShopItemOffer：" + storeItem.itemDefinition.itemType);

        // Exactly one handler runs: the first active button in this fixed order wins, so a tile
        // with several active buttons acts as the earliest one.
        if (buttonVideo.gameObject.activeSelf)
        {
            OnWatchVideo();
        }
        else if (buttonOfferwall.gameObject.activeSelf)
        {
            OnOfferwall();
        }
        else if (buttonLikeFacebook.gameObject.activeSelf)
        {
            OnFacebookLike();
        }
        else if (buttonTwitter.gameObject.activeSelf)
        {
            OnTwitterLike();
        }
        else if (buttonRate.gameObject.activeSelf)
        {
            OnRateApp();
        }
        else if (buttonLinkFacebook.gameObject.activeSelf)
        {
            OnFacebookLink();
        }
        else if (buttonGrantable.gameObject.activeSelf)
        {
            //仅仅针对奖金
            if (storeItem.itemDefinition.availableInSeconds == 0)
            {
                OnGrantableItem();
            }

        }

    }

    public void ShowPurchase()
    {
        // OnGranted, OnGrantableItem and OnVideoWatched all report success through this call,
        // passing this tile.
        shopInterface.ShopItemInterfaceOnItemPurchased(this);
    }

    void RefreshUserData()
    {
        // The header singleton may be absent or destroyed, and Unity's object check then skips the
        // refresh.
        if (MenuHeader._Instance)
        {
            Debug.Log("lordetec--金币的数量是：" + MyAdvertisementManager.GetMyCoins());
            MenuHeader._Instance.UpdateUserData();
        }

    }

}
