/*
 * Drives a shop tile for items bought with coins, cash or real money. SetStoreItem rebuilds the
 * tile from the current store item: it chooses among the own, purchase and consumable buttons and
 * recreates the attribute rows. For expiring items it also starts a half-second countdown that
 * rebuilds the buttons when time runs out. OnPurchaseClicked settles character unlocks and packs
 * against local coin and cash balances, and passes other items to a native Android billing call.
 * PurchaseOverride is the account-backed purchase path, and each successful path refreshes the
 * tile and reports it to the shop interface.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPurchasable : GameEngineShopItem
{
    [Header("Purchase Button")]
    public GameEngineShopItemPurchasableButton buttonPurchase;
    public GameEngineShopItemPurchasableButton buttonConsumable;
    public GameEngineShopItemPurchasableButton buttonOwn;
    /// <summary>
    /// Every entry is hidden at the start of UpdateButtons.
    /// </summary>
    public GameEngineShopItemPurchasableButton[] buttons;
    public Button buttonArea;
    [Header("Attributes")]
    public RectTransform panelAttributes;
    /// <summary>
    /// Instantiated once for each displayed attribute under panelAttributes, and it must carry a
    /// GameEngineShopItemPanelAttribute component.
    /// </summary>
    public GameEngineShopItemPanelAttribute panelAttributePrefab;
    [Header("Lock")]
    public RectTransform panelLocked;
    public Text labelLockedText;
    /// <summary>
    /// Alpha given to the purchase button when the item can neither be bought nor funded.
    /// </summary>
    public float buttonPurchaseFadeIfNotFundable = 0.5f;

    public override void SetStoreItem(GameEngineStoreItem storeItem_)
    {
        base.SetStoreItem(storeItem_);

        if (panelLocked != null)
        {
            panelLocked.gameObject.SetActive(false);
        }
            

        // Stops any countdown left from the previous item before UpdateButtons decides whether to
        // start a new one.
        CancelInvoke("UpdateExpireTime");
        UpdateButtons();
        // Rows are created before UpdateAttributes runs, because UpdateAttributes skips a panel
        // that has no children.
        CreateAttributes();
        UpdateAttributes();
        UpdateFocusable();
    }

    void UpdateAttributes()
    {
        if (panelAttributes == null || panelAttributes.transform.childCount == 0 || storeItem == null)
        {
            return;
        }

        foreach (Transform t in panelAttributes.transform)
        {
            // Every child must carry a GameEngineShopItemPanelAttribute component for this call to
            // reach it.
            t.GetComponent<GameEngineShopItemPanelAttribute>().UpdateValue();
        }
    }

    public void CreateAttributes()
    {
        if (panelAttributes == null)
        {
            return;
        }

        // remove existing
        GameEngineMisc.DestroyChildGameObjects(panelAttributes);

        if (storeItem.itemDefinition.attributes != null)
        {
            foreach (var attribute in storeItem.itemDefinition.attributes)
            {
                // Attributes marked not to display get no row.
                if (attribute.display == false)
                {
                    continue;
                }

                GameObject g = Instantiate(panelAttributePrefab.gameObject, panelAttributes.transform);
                g.GetComponent<GameEngineShopItemPanelAttribute>().SetAttribute(attribute, storeItem.itemDefinition);
            }
        }     
    }

    public virtual void UpdateButtons()
    {
        foreach (var b in buttons)
        {
            b.gameObject.SetActive(false);
        }

        // The own button is settled first, and the purchase button is considered only when the own
        // button is missing or stayed hidden.
        EnableOwningButton();


        if (!buttonOwn ||!buttonOwn.gameObject.activeSelf)
        {
            EnablePurchaseButton();
        }

        // SetUses and then SetExpire can both use the consumable button. When an expiry countdown
        // exists, it writes its text over the uses text.
        SetUses();
        SetExpire();

        // The purchase hint fills the consumable button only if neither the uses text nor the
        // expiry text has taken it.
        if (buttonConsumable != null && buttonConsumable.labelHint != null && 
            buttonConsumable.gameObject.activeSelf == false && 
            string.IsNullOrEmpty(storeItem.itemDefinition.purchaseHint) == false)
        {
            buttonConsumable.gameObject.SetActive(true);
            buttonConsumable.labelHint.text = storeItem.itemDefinition.purchaseHint;
        }
    }

    public void EnableOwningButton()
    {

        // Shown only when the item cannot be bought and is already at its maximum owned count.
        if (!storeItem.CanPurchaseItem() && storeItem.IsMaxiumumOwned() && buttonOwn != null)
        {
             buttonOwn.gameObject.SetActive(true);
            buttonOwn.labelHint.text = "你的";
        }
    }

    public void EnablePurchaseButton()
    {
        // Alpha, hint and price are reset first, because the same button is reused from one item
        // to the next.
        if (buttonPurchase.canvasGroup != null)
        {
            buttonPurchase.canvasGroup.alpha = 1.0f;
        }

        if (buttonPurchase.labelHint != null)
        {
            buttonPurchase.labelHint.gameObject.SetActive(false);
        }

        if (buttonPurchase.price != null)
        {
            buttonPurchase.price.gameObject.SetActive(false);
        }

        // Real-currency pricing wins; the virtual price is shown only for items that cannot be
        // bought with real currency.
        if (storeItem.IsPurchasableWithRealCurrency() && buttonPurchase.price != null)
        {
            buttonPurchase.price.SetRealCurrencyForInApp(storeItem.itemDefinition.GetInAppItem());
            buttonPurchase.price.gameObject.SetActive(true);
        }
        else
        if (storeItem.IsPurchasableWithVirtualCurrency() && buttonPurchase.price != null)
        {
            buttonPurchase.price.SetVirtualCurrency(storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
            buttonPurchase.price.gameObject.SetActive(true);
        }

        if (buttonPurchase.price.gameObject.activeSelf)
        {
            // When a count template is set, #COUNT# becomes the purchasable count, so x#COUNT#
            // with a count of 5 reads x5.
            string template = storeItem.itemDefinition.consumablePurchaseCountTemplate;

            if (string.IsNullOrEmpty(template) == false)
            {
                template = template.Replace("#COUNT#", System.String.Empty + storeItem.itemDefinition.GetPurchasableCount());
                buttonPurchase.labelHint.text = template;
                buttonPurchase.labelHint.gameObject.SetActive(true);
            }
        }

        // Outcome: a purchasable item shows the button at full alpha, a locked one shows the lock
        // panel instead, an unfundable one shows the button faded, and any other case leaves it
        // hidden.
        if (storeItem.CanPurchaseItem())
        {
            buttonPurchase.gameObject.SetActive(true);
        }
        else
        {
            if (IsLocked() == true)
            {
                if (panelLocked != null)
                {
                    panelLocked.gameObject.SetActive(true);
                }
            }
            else
            {
                if (!storeItem.IsFundable())
                {
                    if (buttonPurchase.canvasGroup != null)
                    {
                        buttonPurchase.canvasGroup.alpha = buttonPurchaseFadeIfNotFundable;
                    }

                    buttonPurchase.gameObject.SetActive(true);
                }
            }
           
        }    
    }

    public virtual bool IsLocked()
    {
        // Subclasses can override this to send unbuyable items to the lock panel.
        return false;
    }

    public void SetExpire()
    {
        // Renders once at once, then cancels any existing repetition before starting a new one, so
        // only one half-second countdown runs per tile.
        if (storeItem.itemDefinition.ExpiresInSeconds() > 0)
        {
            UpdateExpireTime();
            CancelInvoke("UpdateExpireTime");
            InvokeRepeating("UpdateExpireTime", 0.5f, 0.5f);

        }
    }

    public void SetUses()
    {
        if (buttonConsumable == null || buttonConsumable.labelHint == null)
        {
            return;
        }

        // The button and its price are hidden before the check, so an item with no uses left ends
        // this step with the button hidden.
        buttonConsumable.gameObject.SetActive(false);
        buttonConsumable.price.gameObject.SetActive(false);

        if (storeItem.itemDefinition.RemainingUses() > 0)
        {
            buttonConsumable.gameObject.SetActive(true);

            string template = storeItem.itemDefinition.consumableCountTemplate;

            if (string.IsNullOrEmpty(template))
            {
                // With no template the label is just the number, so 3 remaining uses reads 3.
                template = "#COUNT#";
            }

            template = template.Replace("#COUNT#", System.String.Empty + storeItem.itemDefinition.RemainingUses());

            buttonConsumable.labelHint.text = template;
            buttonConsumable.labelHint.gameObject.SetActive(true);
        }
    }

    public void UpdateExpireTime()
    {
        if (buttonConsumable == null || buttonConsumable.labelHint == null)
        {
            return;
        }

        // The button is hidden first and is shown again only in the positive branch.
        buttonConsumable.gameObject.SetActive(false);

        int seconds = storeItem.itemDefinition.ExpiresInSeconds();

        if (seconds > 0)
        {
            System.TimeSpan timespan = System.TimeSpan.FromSeconds(seconds);


            // The branches differ only in the day part: more than one day prints the day count,
            // exactly one day prints a fixed one-day prefix, and under one day there is no day
            // part. For example, 180000 seconds gives 2 days and 02:00:00.
            if (timespan.Days>1)
            {
                buttonConsumable.labelHint.text = "倒计时" + "\n" + timespan.Days.ToString() + " 天, " + timespan.Hours.ToString("00") + ":" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00");
            }
             else if (timespan.Days == 1)
            {
                buttonConsumable.labelHint.text = "倒计时"+"\n"+ "1 天, " + timespan.Hours.ToString("00") + ":" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00");
            }
            else
            {
                buttonConsumable.labelHint.text = "倒计时" + "\n" + timespan.Hours.ToString("00") + ":" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00");
            }

            buttonConsumable.labelHint.gameObject.SetActive(true);
            buttonConsumable.gameObject.SetActive(true);

            // Non-stackable items keep the own button hidden while the countdown runs.
            if (storeItem.itemDefinition.isStackable == false)
            {
                buttonOwn.gameObject.SetActive(false);
            }

        }
        else
        {
            // When time has run out, the repetition stops and the buttons are rebuilt. SetExpire
            // inside UpdateButtons does not restart it, because the expiry is no longer positive.
            CancelInvoke("UpdateExpireTime");
            UpdateButtons();
        }
        
    }


    public override void Update()
    {
        base.Update();
    }

    public override void UpdateAllItems()
    {
        base.UpdateAllItems();
    }
    
    public void OnProductPurchaseSuccess(string productId)
    {
        // Billing callbacks are filtered by item ID, so only the tile for that product hides the
        // spinner; success and failure are handled the same way here.
        if (productId == storeItem.itemDefinition.itemID)
        {
            shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
        }
    }

    public void OnProductPurchaseFailed(string productId)
    {
        if (productId == storeItem.itemDefinition.itemID)
        {
            shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
        }
    }

    
    public virtual void OnPurchaseClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        Debug.Log("lordetec--购买产品的对象:"+ gameObject.name+ "lordetec--购买产品的ID:" + storeItem.itemDefinition.itemID+ "购买的ID类型:"+ storeItem.prices.purchaseCurrencyID + "价格：" + storeItem.prices.purchasePrice);

        // Character unlocks are settled locally: CN compares against GetMyCoins and CA against
        // GetMyCash. Each of those currency branches returns, so only other currency IDs fall
        // through to the checks below.
        if (storeItem.itemDefinition.itemID.Contains("CharacterGoal")|| storeItem.itemDefinition.itemID.Contains("CharacterMidfield") || storeItem.itemDefinition.itemID.Contains("CharacterStrike"))
        {
            //派系解锁
            if (storeItem.prices.purchaseCurrencyID == "CN") {

                if (MyAdvertisementManager.GetMyCoins() >= storeItem.prices.purchasePrice)
                {
                    MyAdvertisementManager.AddMyCoins(-storeItem.prices.purchasePrice);
                    // The PlayerPrefs int keyed by the item ID counts purchases. GetInt returns 0
                    // for a missing key, so the first purchase stores 1.
                    PlayerPrefs.SetInt(storeItem.itemDefinition.itemID, PlayerPrefs.GetInt(storeItem.itemDefinition.itemID) + 1);
                    // The tile is rebuilt after the balance changes and before the purchase is
                    // reported, so the shop sees the updated state.
                    SetStoreItem(storeItem);
                    shopInterface.ShopItemInterfaceOnItemPurchased(this);

                    if (MenuHeader._Instance) {
                       
                        MenuHeader._Instance.UpdateUserData();
                       
                    }

                }
                else
                {
                    Debug.Log("lordetec--金币不足");
                    shopInterface.ShopItemInterfaceOnInsufficientFunds(this, storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
                }

                return;
            }
            if (storeItem.prices.purchaseCurrencyID == "CA") {
                Debug.Log("lordetec--现金数量：" + MyAdvertisementManager.GetMyCash());
                if (MyAdvertisementManager.GetMyCash() >= storeItem.prices.purchasePrice)
                {
                    MyAdvertisementManager.AddMyCash(-storeItem.prices.purchasePrice);
                    PlayerPrefs.SetInt(storeItem.itemDefinition.itemID, PlayerPrefs.GetInt(storeItem.itemDefinition.itemID) + 1);
                    SetStoreItem(storeItem);
                    shopInterface.ShopItemInterfaceOnItemPurchased(this);

                    if (MenuHeader._Instance)
                    {

                        MenuHeader._Instance.UpdateUserData();

                    }
                }
                else
                {
                    Debug.Log("lordetec--现金不足");
                    shopInterface.ShopItemInterfaceOnInsufficientFunds(this, storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
                }

                return;

            }

        }


        // Character packs follow the same pattern without the PlayerPrefs count. Their CA branch
        // checks userProfile.cash on PlayerAccount while deducting through AddMyCash.
        if (storeItem.itemDefinition.itemID.Contains("CharacterPack"))
        {//character pack
            if (storeItem.prices.purchaseCurrencyID == "CN")
            {

                if (MyAdvertisementManager.GetMyCoins() >= storeItem.prices.purchasePrice)
                {
                    MyAdvertisementManager.AddMyCoins(-storeItem.prices.purchasePrice);
                    SetStoreItem(storeItem);
                    shopInterface.ShopItemInterfaceOnItemPurchased(this);
                    if (MenuHeader._Instance)
                    {
                       
                        MenuHeader._Instance.UpdateUserData();
                    }

                }
                else
                {
                    Debug.Log("lordetec--金币不足");
                    shopInterface.ShopItemInterfaceOnInsufficientFunds(this, storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
                }

                return;
            }
            if (storeItem.prices.purchaseCurrencyID == "CA")
            {
                Debug.Log("lordetec--现金数量：" + GameEngineSingleton<PlayerAccount>.Instance.userProfile.cash);
                if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.cash >= storeItem.prices.purchasePrice)
                {
                    MyAdvertisementManager.AddMyCash(-storeItem.prices.purchasePrice);
                    SetStoreItem(storeItem);
                    shopInterface.ShopItemInterfaceOnItemPurchased(this);
                    if (MenuHeader._Instance)
                    {
                      
                        MenuHeader._Instance.UpdateUserData();
                    }

                }
                else
                {
                    Debug.Log("lordetec--现金不足");
                    shopInterface.ShopItemInterfaceOnInsufficientFunds(this, storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
                }

                return;

            }

        }




        // Remaining items reach Android billing only when MyGameManagerController.instance exists;
        // otherwise the click has no further effect.
        if (MyGameManagerController.instance != null) {

            // Both static strings are set on the Java helper class before payNew is called, so
            // they are in place when it runs.
            new AndroidJavaClass("org.roid.purchase.PurchaseHelper").SetStatic<string>("purchaseObject", "MyGameManagerController");
            new AndroidJavaClass("org.roid.purchase.PurchaseHelper").SetStatic<string>("purchaseFunction", "PurchaseProductsSuccessful");

            AndroidJavaClass activityClass = new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager");
            // payNew receives only the item ID.
            activityClass.CallStatic("payNew", new object[] { storeItem.itemDefinition.itemID});

        }

    }


    // When purchsing with real currency override base
    // because we need to override the parameters we send
    // to purchase with, because of the in-app products
    public override void PurchaseOverride(GameEngineStoreItem overrideStoreItem)
    {
        Debug.Log("lordetec--ShopItemPurchasable--PurchaseOverride:" + overrideStoreItem.itemDefinition.itemID + "购买的ID:" + overrideStoreItem.prices.purchaseCurrencyID + "价格：" + overrideStoreItem.prices.purchasePrice);

        base.PurchaseOverride(overrideStoreItem);

        // The purchasing spinner stays up until one of the two callbacks hides it.
        shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowPurchasingSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(overrideStoreItem, result => {

            // On success the tile is rebuilt from its own storeItem, not from overrideStoreItem,
            // and then the purchase is reported.
            SetStoreItem(storeItem);
            shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
            shopInterface.ShopItemInterfaceOnItemPurchased(this);

        }, 

        error =>
        {
            shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
        
            // Only insufficient funds is reported to the shop, using the override item's prices;
            // other errors just hide the spinner.
            if (error.insufficientFunds == true)
            {
                shopInterface.ShopItemInterfaceOnInsufficientFunds(this, overrideStoreItem.prices.purchaseCurrencyID, overrideStoreItem.prices.purchasePrice);
            }
        });

    }

   public string GetCharacterName() {

        // Returns the item ID unchanged.
        return this.storeItem.itemDefinition.itemID;
    }


  private void OnPurchaseProducts() {

        // Does the same refresh, report and header update as a successful local purchase, without
        // changing any balance.
        Debug.Log("lordetec--GameEngineShopItemPurchaseable--OnPurchaseProducts购买商品成功==" + storeItem.itemDefinition.itemID);
        SetStoreItem(storeItem);
        shopInterface.ShopItemInterfaceOnItemPurchased(this);


        if (MenuHeader._Instance)
        {
            
            MenuHeader._Instance.UpdateUserData();

          
        }

    }



}
