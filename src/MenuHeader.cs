/*
 * Drives the menu header bar: it shows coins, cash, the player name, picture and XP rank, a
 * tournament countdown and an offer timer, plus badge panels for spins, coin offers, unread
 * messages and affordable shop items. Awake subscribes to purchase, app-config and account events,
 * and most of these funnel into UpdateHeader, which refreshes the labels and then sets the
 * interactivity and tint of the header buttons depending on MyAdvertisementManager.isMyGame and
 * the login state. OnMenuOpen starts two repeating timers, UpdateAvailability every second and
 * UpdatePeriodically every half second, and only OnMenuClose cancels them, so the two calls must
 * be paired. FadeInPanel and FadeOutPanel only set flags and a target, and Update then eases both
 * canvas groups' alpha toward that target every frame. OnDestroy removes exactly the handlers
 * Awake added.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;
using Facebook.Unity;
using TMPro;

public class MenuHeader : MonoBehaviour
{
    /// <summary>
    /// When this item's unlockedOrOfflineCacheUnlocked is false, UpdateHeader greys out the shop
    /// button and makes it non-interactable.
    /// </summary>
    public GameEngineItemDefinition rewardPlayedTutorial;
    public UnityEngine.UI.Button[] buttonsHeader;
    /// <summary>
    /// UpdateHeader makes every button here non-interactable and grey while the user is logged out,
    /// and interactable and white otherwise.
    /// </summary>
    public UnityEngine.UI.Button[] buttonsHeaderDisabledOfflineMode;
    public UnityEngine.UI.Button buttonLeaderboards;//这个是用来放游戏联赛的按钮
    public UnityEngine.UI.Button buttonHome;//这个是用来放游戏主场景的按钮
    public UnityEngine.UI.Button buttonFriends;//这个是用来放朋友界面的按钮
    public UnityEngine.UI.Button buttonWheel;//这个是用来放转盘的按钮
    public UnityEngine.UI.Button buttonCoins;//这个是用来放金币界面的按钮
    public UnityEngine.UI.Button buttonShop;//这个是用来放游戏商店的按钮
    public UnityEngine.UI.Button buttonLogo;
    public UnityEngine.UI.Button buttonMessages;//这个是用来放游戏消息的按钮
    public UnityEngine.UI.Button buttonOffer;
    public UnityEngine.UI.Button buttonNoAds;//这个是用来放去广告按钮的
    /// <summary>
    /// Shown only while the active offer reports a remaining time and does not hide its timer.
    /// OnOfferChanged copies its anchors, pivot, position and colour from the offer's
    /// rectTimeLabel.
    /// </summary>
    public UnityEngine.UI.Text labelOfferTimeLeft;
    public UnityEngine.UI.Image imageMessages;
    public UnityEngine.AudioClip clipMessage;
    public UnityEngine.UI.Image flareImage;//用来放游戏内代币照片的
    public UnityEngine.UI.Image spinImage;//用来放游戏内转盘照片的
    public Dialog prefabDialog;
    public UnityEngine.UI.Text labelUserName;//盛放玩家ID的文本框
    public RankStatus rankStatus;//盛放ID等级的文本框
    public UnityEngine.UI.Text labelCoins;//盛放玩家金币数目的文本框
    public UnityEngine.UI.Text labelCash;//盛放玩家现金数目的文本框
    public UnityEngine.UI.Image imageProfilePicture;//盛放玩家头像的文本框
    public UnityEngine.CanvasGroup canvasOffersPanel;//这个是存放积分墙的
    public UnityEngine.CanvasGroup canvasHeaderPanel;
    public UnityEngine.CanvasGroup canvasHeaderPanelTop;
    /// <summary>
    /// Granted to the account by the callback that OnWatchVideo hands to the rewarded-video call.
    /// </summary>
    public GameEngineItemDefinition itemFreeCoinsVideo;//这个变量是存储广告的
    /// <summary>
    /// UpdateXP sizes the fill to this frame's width minus 4, multiplied by the progress fraction
    /// toward the next rank.
    /// </summary>
    public UnityEngine.RectTransform xpBarFrame;
    public UnityEngine.RectTransform xpBarFill;
    /// <summary>
    /// A nonzero value replaces the account's XP in UpdateXP. OnTestIncreaseXP seeds it from the
    /// real XP and then adds 25 on each call.
    /// </summary>
    public int forceXPTest;

    /// <summary>
    /// The two fade flags are set by FadeOutPanel and FadeInPanel. While either flag is true,
    /// Update lerps both canvas groups toward targetAlpha. ShowPanel and HidePanel clear both
    /// flags.
    /// </summary>
    public bool shouldFadeOut;
    public bool shouldFadeIn = true;
    public bool shouldDisable;
    public bool shouldEnable = true;
    public float targetAlpha = 1.0f;

    public UnityEngine.RectTransform panelCoinOfferAvailable;
    public UnityEngine.RectTransform panelSpinAvailable;//这儿指的应该是转盘功能可以使用
    public UnityEngine.UI.Text labelSpinAvailable;//这个是用来盛放转盘物件的存量数量的
    public UnityEngine.RectTransform panelShopItemAvailable;//这儿指的是游戏内购买物品充足时
    public UnityEngine.RectTransform panelMessageAvailable;//这儿指的是游戏内消息的告知
    /// <summary>
    /// The coin-offer badge lights up if at least one of these items has availableInSeconds equal
    /// to 0.
    /// </summary>
    public List<GameEngineItemDefinition> itemsCoinOffers;
    public List<GameEngineItemDefinition> itemsSpins;

    public UnityEngine.RectTransform panelTournaments;
    public UnityEngine.UI.Text labelResetTime;
    public UnityEngine.UI.Text labelTournamentName;
    /// <summary>
    /// Once chosen, this tournament is kept across ticks, because UpdateTournaments assigns it only
    /// while it is null, preferring the weekly tournament over the daily one.
    /// </summary>
    public PlayerAccountTitleDataTournamentConfiguration activeTournament;
    public UnityEngine.UI.HorizontalLayoutGroup layoutCoins;
    public UnityEngine.UI.HorizontalLayoutGroup layoutCash;

    public static bool showingLeaderboard = true;
    /// <summary>
    /// This is set at the end of Awake, so it stays null until a header has awoken, and each later
    /// Awake overwrites it.
    /// </summary>
    public static MenuHeader _Instance;

    public void Awake()
    {
        Debug.Log("haha--顶部菜单栏隐藏buttonLeaderboards--buttonnoads--buttonOffer");
        // The engine is initialized before anything else here touches the engine singletons.
        GameEngineSingleton<GameEngine>.Initialize();

        // Each subscription here has a matching removal in OnDestroy. The four account events
        // below all route to OnPlayerLogin, which rebuilds the whole header.
        GameEngineInAppPurchase.productPurchasedEvent += OnProductPurchased;
        GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onVirtualCurrencyChanged += OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated += OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onOfferChanged += OnOfferChanged;
        GameEnginePlayerAccount<PlayerAccount>.onPredefinedOfferChanged += OnPredefinedOfferChanged;
        // The leaderboard, offer and wheel buttons start hidden, and the two offer handlers keep
        // the leaderboard and offer buttons hidden afterward.
        buttonLeaderboards.gameObject.SetActive(false);
        buttonOffer.gameObject.SetActive(false);
        buttonWheel.gameObject.SetActive(false);
        // This runs once right away, so the badges are correct before any menu opens and starts
        // the repeating timer.
        UpdateAvailability();

        GameEngineSingleton<PlayerAccount>.Instance.UpdateActiveOffer();

        _Instance = this;
    }

    /// <summary>
    /// Refreshes only the countdown label. ExpireTimeLeft returns whether time remains and gives
    /// the formatted text through its out parameter. With no active offer, the label is left as it
    /// was. This runs every half second through UpdatePeriodically.
    /// </summary>
    public void UpdateOffer()
    {
        GameEngineOfferItem offerItem = GameEngineSingleton<PlayerAccount>.Instance.activeOffer;
        if (offerItem == null)
        {
            return;
        }
        string t;

        if (offerItem.ExpireTimeLeft(out t) == true && offerItem.hideButtonTimer == false)
        {
            labelOfferTimeLeft.gameObject.SetActive(true);
            labelOfferTimeLeft.text = t;
        }
        else
        {
            labelOfferTimeLeft.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The index is not read. Any predefined-offer change simply hides the leaderboard and offer
    /// buttons.
    /// </summary>
    public void OnPredefinedOfferChanged(int index)
    {
        buttonLeaderboards.gameObject.SetActive(false);
        buttonOffer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The offer argument is not read; the account's current activeOffer is used instead. With no
    /// active offer, the method returns before touching the label layout. Otherwise it swaps the
    /// button sprite, refreshes the timer text and then restyles the label.
    /// </summary>
    public void OnOfferChanged(GameEngineOfferItem offer)
    {
        GameEngineOfferItem offerItem = GameEngineSingleton<PlayerAccount>.Instance.activeOffer;
        if (offerItem == null)
        {
            buttonOffer.gameObject.SetActive(false);
            return;
        }
        else
        {
            buttonLeaderboards.gameObject.SetActive(false);
            buttonOffer.gameObject.SetActive(false);
            buttonOffer.GetComponent<Image>().sprite = offerItem.spriteButtonImage;
            UpdateOffer();
        }
        labelOfferTimeLeft.rectTransform.anchorMin = offerItem.rectTimeLabel.anchorMin;
        labelOfferTimeLeft.rectTransform.anchorMax = offerItem.rectTimeLabel.anchorMax;
        labelOfferTimeLeft.rectTransform.pivot = offerItem.rectTimeLabel.pivot;
        // The anchored position comes from the offer's rectTimeLabel.position field.
        labelOfferTimeLeft.rectTransform.anchoredPosition = offerItem.rectTimeLabel.position;
        labelOfferTimeLeft.color = offerItem.rectTimeLabel.colorText;
    }

    /// <summary>
    /// Returns silently, with no click sound, when there is no active offer or it reports itself
    /// not eligible.
    /// </summary>
    public void OnOfferClicked()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.activeOffer == null)
        {
            return;

        }
        if (GameEngineSingleton<PlayerAccount>.Instance.activeOffer.IsEgliable() == false)
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The popup is pushed onto the menu stack first, and only then filled with the offer.
        GameEngineMenuManager.menuManager.PushMenu(GameEngineMenuManager.menuManager.menuOfferPopup, null);
        GameEngineMenuManager.menuManager.menuOfferPopup.ShowOffer(GameEngineSingleton<PlayerAccount>.Instance.activeOffer);


    }

    public void OnPlayerLogin()
    {
        UpdateHeader();
    }
    public void OnAppConfigDownloaded()
    {
        UpdateHeader();
    }

    /// <summary>
    /// Coin and cash figures come from MyAdvertisementManager, not from the account. The "N0"
    /// format adds group separators with no decimals, so 1234567 becomes "1,234,567" under a
    /// culture using commas.
    /// </summary>
    public void UpdateUserData()
    {
        layoutCoins.SetLayoutHorizontal();
        layoutCash.SetLayoutHorizontal();
        labelCoins.text = MyAdvertisementManager.GetMyCoins().ToString("N0");
        labelCoins.color = Color.black;
        labelCash.text = MyAdvertisementManager.GetMyCash().ToString("N0");
        labelCash.color = Color.black;
        labelCash.resizeTextForBestFit = true;
        // The name label gets the same fixed text whether or not the user is logged in.
        labelUserName.text = "玩家";
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == false)
        {
            labelUserName.text = "玩家";
        }
        labelCoins.text = MyAdvertisementManager.GetMyCoins().ToString("N0");
        labelCash.text = MyAdvertisementManager.GetMyCash().ToString("N0");
        // The horizontal layouts are recalculated again after the label text is set, so that the
        // groups account for the new text widths.
        layoutCoins.SetLayoutHorizontal();
        layoutCash.SetLayoutHorizontal();
        imageProfilePicture.sprite = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture;
        UpdateXP();
        labelCoins.resizeTextForBestFit = true;
    }

    /// <summary>
    /// Looks up the rank for the current or forced XP and updates the rank widget. It then rebuilds
    /// the header layout so that xpBarFrame.rect reflects the current layout before the fill is
    /// sized.
    /// </summary>
    public void UpdateXP()
    {
        int xp = GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp;

        if (forceXPTest != 0)
        {
            xp = forceXPTest;
        }

        RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(xp);

        rankStatus.SetRank(rankInfo);

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        // For example, a frame 204 wide at 0.5 progress gives a fill width of (204 - 4) * 0.5 =
        // 100.
        xpBarFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (xpBarFrame.rect.width - 4) * rankInfo.xpRequiredForNextRankPercent);
    }

    /// <summary>
    /// If the real XP is 300, the first call sets forceXPTest to 300 and then 325, and the next
    /// call gives 350. With a real XP of 0, the first call yields 25.
    /// </summary>
    public void OnTestIncreaseXP()
    {
        if (forceXPTest == 0)
        {
            forceXPTest = GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp;
        }
        forceXPTest += 25;
        UpdateUserData();
    }

    /// <summary>
    /// The label shows MyAdvertisementManager's coin count; the coins argument has no effect on the
    /// text.
    /// </summary>
    public void SetCoinsLabel(int coins)
    {
        labelCoins.text = MyAdvertisementManager.GetMyCoins().ToString("N0");
        layoutCoins.SetLayoutHorizontal();
    }
    /// <summary>
    /// As with SetCoinsLabel, the cash argument has no effect on the text shown.
    /// </summary>
    public void SetCashLabel(int cash)
    {
        labelCash.text = MyAdvertisementManager.GetMyCash().ToString("N0");
        layoutCash.SetLayoutHorizontal();
    }

    /// <summary>
    /// Snaps the panels fully visible and refreshes the badges immediately, because the first
    /// repeat only fires after one second.
    /// </summary>
    public void OnMenuOpen()
    {
        Debug.Log("haha--顶部菜单栏--每周联赛金币现金等");
        ShowPanel();

        UpdateAvailability();

        // InvokeRepeating looks methods up by name, so renaming UpdateAvailability or
        // UpdatePeriodically stops these timers without any error. Opening twice without closing
        // schedules each timer twice.
        InvokeRepeating("UpdateAvailability", 1.0f, 1.0f);
        InvokeRepeating("UpdatePeriodically", 0.5f, 0.5f);
        UpdateTournaments();

        buttonFriends.gameObject.SetActive(false);
        if (GameEngine.buildConfiguration.HasFriendSupport == false)
        {
            buttonFriends.gameObject.SetActive(false);
        }
    }

    public void OnMenuClose()
    {
        // CancelInvoke with a name stops every pending repeat of that method, including any
        // duplicates.
        CancelInvoke("UpdateAvailability");
        CancelInvoke("UpdatePeriodically");
    }

    public void UpdatePeriodically()
    {
        UpdateTournaments();
        UpdateOffer();
    }

    /// <summary>
    /// Decides whether the tournament panel shows, and fills in its name and countdown. The panel
    /// is hidden when there is no title data, no tournament is marked ShowInHeader, the reset time
    /// is null, or the reset time has passed. In the last case, the title data is asked to update
    /// its reset times, and the next half-second tick re-reads resetTime.
    /// </summary>
    public void UpdateTournaments()
    {
        var show = true;
        var needsTitleDataUpdate = false;

        if (activeTournament == null)
        {
            // Only titleData and Tournaments are null-checked here. WeeklyTournament is read
            // directly, and so is DailyTournament when the weekly one is not shown.
            if (GameEngineSingleton<PlayerAccount>.Instance.titleData == null || GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments == null)
            {
                show = false;
            }
            else if (GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.WeeklyTournament.ShowInHeader == true)
            {
                activeTournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.WeeklyTournament;
            }
            else if (GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.DailyTournament.ShowInHeader == true)
            {
                activeTournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.DailyTournament;
            }
        }

        if (activeTournament == null)
        {
            show = false;
        }

        if (show == true)
        {
            var resetTime = activeTournament.resetTime;

            if (resetTime.HasValue == false)
            {
                show = false;
            }
            else
            {
                var difference = resetTime.Value - System.DateTime.UtcNow;

                // This compares the nullable reset time with the current UTC time, using UTC on
                // both sides.
                if (resetTime > System.DateTime.UtcNow)
                {

                    // A difference of 0 days, 5 h, 7 m, 9 s shows "05:07:09". A difference of 1
                    // day, 2 h, 3 m, 4 s takes the else branch and shows the day count, the fixed
                    // day text, then "02:03:04".
                    if (difference.Days == 0)
                    {
                        labelResetTime.text = string.Empty + difference.Hours.ToString("D2") + ":" + difference.Minutes.ToString("D2") + ":" + difference.Seconds.ToString("D2") + string.Empty;
                    }
                    else
                    {
                        labelResetTime.text = string.Empty + difference.Days.ToString("D1") + "天," + difference.Hours.ToString("D2") + ":" + difference.Minutes.ToString("D2") + ":" + difference.Seconds.ToString("D2") + string.Empty;
                    }
                }
                else
                {
                    needsTitleDataUpdate = true;
                }

                // The name is set even when the reset time has passed, but the panel stays hidden
                // in that case.
                labelTournamentName.text = activeTournament.ShortName;
            }
        }

        if (show == true && needsTitleDataUpdate == false)
        {
            panelTournaments.gameObject.SetActive(true);
        }
        else
        {
            panelTournaments.gameObject.SetActive(false);
        }

        if (needsTitleDataUpdate == true)
        {
            GameEngineSingleton<PlayerAccount>.Instance.titleData.UpdateResetTimes();
        }
    }

    /// <summary>
    /// Refreshes the user data first, then picks one of three branches. With isMyGame set, it
    /// enables and whitens everything and returns early after its own layout rebuild. When logged
    /// out, it dims the top panel to 0.3 alpha and blocks input to it. When logged in, it repeats
    /// the isMyGame styling.
    /// </summary>
    public void UpdateHeader()
    {
        UpdateUserData();
        if (MyAdvertisementManager.isMyGame)
        {
            canvasHeaderPanelTop.interactable = true;
            canvasHeaderPanelTop.blocksRaycasts = true;
            canvasHeaderPanelTop.alpha = 1;
            buttonOffer.interactable = true;
            // ColorBlock is a struct, so the copy is edited and then assigned back to each button;
            // editing buttonLeaderboards.colors in place would change nothing.
            var colors = buttonLeaderboards.colors;
            colors.normalColor = Color.white;
            colors.disabledColor = Color.white;
            foreach (var button in buttonsHeaderDisabledOfflineMode)
            {
                button.interactable = true;
                button.colors = colors;
            }
            // This check runs after the whitening loop, so the shop stays grey and disabled even
            // if it is listed among the offline-mode buttons. Outside that list, nothing in this
            // method sets it interactable again.
            if (rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked == false)
            {
                colors = buttonShop.colors;
                colors.normalColor = new Color(0.57f, 0.57f, 0.57f, 1);
                colors.disabledColor = new Color(0.57f, 0.57f, 0.57f, 1);
                buttonShop.interactable = false;
                buttonShop.colors = colors;
            }
            GameEngineSingleton<PlayerAccount>.Instance.HasNoAds();
            GameEngineSingleton<PlayerAccount>.Instance.HasNoAdsEnergy();
            buttonNoAds.gameObject.SetActive(false);
            LayoutRebuilder.ForceRebuildLayoutImmediate(canvasHeaderPanelTop.GetComponent<RectTransform>());
            return;
        }
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == false)
        {
            buttonNoAds.gameObject.SetActive(false);
            canvasHeaderPanelTop.interactable = false;
            canvasHeaderPanelTop.blocksRaycasts = false;
            // Setting interactable and blocksRaycasts to false makes the dimmed top panel ignore
            // taps as well as look faded.
            canvasHeaderPanelTop.alpha = 0.3f;

            var colors = buttonLeaderboards.colors;
            colors.normalColor = new Color(0.57f, 0.57f, 0.57f, 1);
            colors.disabledColor = new Color(0.57f, 0.57f, 0.57f, 1);

            foreach (var button in buttonsHeaderDisabledOfflineMode)
            {
                button.interactable = false;
                button.colors = colors;
            }
            // The offline currency values are passed in, but as SetCoinsLabel and SetCashLabel
            // show, the labels still display MyAdvertisementManager's figures.
            SetCoinsLabel(GameEngineSingleton<PlayerAccount>.Instance.GetOfflineCurrency("CN"));
            SetCashLabel(GameEngineSingleton<PlayerAccount>.Instance.GetOfflineCurrency("CA"));
        }
        else
        {
            canvasHeaderPanelTop.interactable = true;
            canvasHeaderPanelTop.blocksRaycasts = true;
            canvasHeaderPanelTop.alpha = 1;
            buttonOffer.interactable = true;
            var colors = buttonLeaderboards.colors;
            colors.normalColor = Color.white;
            colors.disabledColor = Color.white;
            foreach (var button in buttonsHeaderDisabledOfflineMode)
            {
                button.interactable = true;
                button.colors = colors;
            }
            if (rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked == false)
            {
                colors = buttonShop.colors;
                colors.normalColor = new Color(0.57f, 0.57f, 0.57f, 1);
                colors.disabledColor = new Color(0.57f, 0.57f, 0.57f, 1);
                buttonShop.interactable = false;
                buttonShop.colors = colors;
            }
            GameEngineSingleton<PlayerAccount>.Instance.HasNoAds();
            GameEngineSingleton<PlayerAccount>.Instance.HasNoAdsEnergy();
            buttonNoAds.gameObject.SetActive(false);
        }
        // The top panel's layout is rebuilt at once so that button visibility and interactivity
        // changes take effect in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(canvasHeaderPanelTop.GetComponent<RectTransform>());
    }

    /*显示选项框*/
    public void OnMenuOptions()
    {
        /*声音*/
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        /*显示菜单界面*/
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuOptions);
    }

    /// <summary>
    /// Opens the items menu at its "Energy" category.
    /// </summary>
    public void OnNoAdsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.ShowCategoryFor("Energy");
    }

    /// <summary>
    /// The dialog is not read; this always requests product index 0.
    /// </summary>
    public void OnPurchase(Dialog dialog)
    {
        GameEngineSingleton<GameEngineInAppPurchase>.Instance.PurchaseProduct(0);
    }

    public void OnGameCenterClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuLeaderboard);
    }

    public void OnDestroy()
    {
        GameEngineInAppPurchase.productPurchasedEvent -= OnProductPurchased;
        GameEngineAppConfig.appConfigDownloadedEvent -= OnAppConfigDownloaded;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onVirtualCurrencyChanged -= OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated -= OnPlayerLogin;
        GameEnginePlayerAccount<PlayerAccount>.onOfferChanged -= OnOfferChanged;
        GameEnginePlayerAccount<PlayerAccount>.onPredefinedOfferChanged -= OnPredefinedOfferChanged;
    }

    /// <summary>
    /// Any purchase result, successful or not, triggers a full header refresh.
    /// </summary>
    public void OnProductPurchased(GameEngineInAppPurchaseProductResult result)
    {
        UpdateHeader();
    }

    /// <summary>
    /// With isMyGame set, profile taps do nothing, not even the click sound.
    /// </summary>
    public void OnPlayerProfileClicked()
    {
        if (MyAdvertisementManager.isMyGame)
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuPlayerProfile);
    }

    /// <summary>
    /// The click sound plays even when there is no current menu. CurrentMenu must be a Menu or
    /// null, because the explicit cast throws otherwise.
    /// </summary>
    public void OnWatchVideo()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Menu currentMenu = (Menu)GameEngineMenuManager.menuManager.CurrentMenu;
        if (currentMenu != null)
        {
            // The grant runs only when the ads singleton invokes this callback, not when
            // ShowRewardedVideo returns.
            GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(currentMenu, "Header", delegate ()
            {
                GameEngineSingleton<PlayerAccount>.Instance.GrantItem(itemFreeCoinsVideo, null, null);
            });
        }
    }

    public void OnAddCoinsClicked()
    {
        Debug.Log("sasa--OnAddCoinsClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.ShowCurrency("CN");
    }

    public void OnAddCashClicked()
    {
        Debug.Log("sasa--OnAddCashClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.ShowCurrency("CA");
    }

    /// <summary>
    /// Input is cut off immediately, while the alpha only eases down over the following frames in
    /// Update.
    /// </summary>
    public void FadeOutPanel(float alpha = 0.0f)
    {
        shouldFadeOut = true;
        shouldFadeIn = false;
        targetAlpha = alpha;
        canvasOffersPanel.interactable = false;
        canvasOffersPanel.blocksRaycasts = false;
        canvasHeaderPanel.interactable = false;
        canvasHeaderPanel.blocksRaycasts = false;
        buttonOffer.interactable = false;
    }

    /// <summary>
    /// Both panels snap to alpha 0 and accept input at once. Update then raises them toward the
    /// target, defaulting to fully opaque.
    /// </summary>
    public void FadeInPanel(float alpha = 1.0f)
    {
        shouldFadeIn = true;
        shouldFadeOut = false;
        targetAlpha = alpha;
        canvasOffersPanel.blocksRaycasts = true;
        canvasOffersPanel.interactable = true;
        canvasOffersPanel.alpha = 0.0f;
        canvasHeaderPanel.blocksRaycasts = true;
        canvasHeaderPanel.interactable = true;
        canvasHeaderPanel.alpha = 0.0f;
        buttonOffer.interactable = true;
    }

    /// <summary>
    /// Makes both panels fully visible and interactive with no fade, clearing any fade already in
    /// progress.
    /// </summary>
    public void ShowPanel()
    {
        shouldFadeIn = false;
        shouldFadeOut = false;
        targetAlpha = 1.0f;
        canvasOffersPanel.blocksRaycasts = true;
        canvasOffersPanel.interactable = true;
        canvasOffersPanel.alpha = 1.0f;
        canvasHeaderPanel.blocksRaycasts = true;
        canvasHeaderPanel.interactable = true;
        canvasHeaderPanel.alpha = 1.0f;
        buttonOffer.interactable = true;
    }

    /// <summary>
    /// Sets the given alpha instantly, with no easing, and disables input on both panels.
    /// </summary>
    public void HidePanel(float alpha = 0.0f)
    {
        shouldFadeIn = false;
        shouldFadeOut = false;
        targetAlpha = alpha;
        canvasOffersPanel.blocksRaycasts = false;
        canvasOffersPanel.interactable = false;
        canvasOffersPanel.alpha = alpha;
        canvasHeaderPanel.blocksRaycasts = false;
        canvasHeaderPanel.interactable = false;
        canvasHeaderPanel.alpha = alpha;
        buttonOffer.interactable = false;
    }


    /// <summary>
    /// Each frame, the easing closes a deltaTime * 4 share of the remaining gap. At 60 fps that is
    /// about 6.7%, so from 0 toward 1 the alpha reaches about 0.067 after one frame. The approach
    /// only nears the target asymptotically, and the flags stay set until another panel method
    /// clears them.
    /// </summary>
    public void Update()
    {
        if (shouldFadeOut == true)
        {
            canvasHeaderPanel.alpha = Mathf.Lerp(canvasHeaderPanel.alpha, targetAlpha, Time.deltaTime * 4.0f);
            canvasOffersPanel.alpha = Mathf.Lerp(canvasOffersPanel.alpha, targetAlpha, Time.deltaTime * 4.0f);
        }
        if (shouldFadeIn == true)
        {
            canvasHeaderPanel.alpha = Mathf.Lerp(canvasHeaderPanel.alpha, targetAlpha, Time.deltaTime * 4.0f);
            canvasOffersPanel.alpha = Mathf.Lerp(canvasOffersPanel.alpha, targetAlpha, Time.deltaTime * 4.0f);
        }
        CheckActivateCoinFlare();
        CheckActivateSpinTurn();
        // In Unity, the Android back button arrives as KeyCode.Escape. The current activity is
        // fetched from UnityPlayer and passed to the bridge class's static exit method.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidJavaClass jbSDK = new AndroidJavaClass("org.roid.sharp.ILBridge");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jbSDK.CallStatic("exit", jo);
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so this fires with a 1 in 400 chance per frame,
    /// about every 6.7 seconds at 60 fps. It does not retrigger while the flare state is already
    /// playing. Each flare gets a random offset of up to ±10 x and ±3 y, and a speed between 1 and
    /// 1.25.
    /// </summary>
    void CheckActivateCoinFlare()
    {
        if (flareImage != null)
        {
            if (Random.Range(0, 400) == 0)
            {
                Animator animator = flareImage.GetComponent<Animator>();
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("CoinFlareAnimation") == false)
                {
                    flareImage.transform.localPosition = new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-3.0f, 3.0f), 0);
                    animator.speed = Random.Range(1.0f, 1.25f);
                    animator.SetTrigger("Flare");
                }
            }
        }
    }

    /// <summary>
    /// Fires with a 1 in 1500 chance per frame, about every 25 seconds at 60 fps, and is skipped
    /// while the spin state is playing.
    /// </summary>
    void CheckActivateSpinTurn()
    {
        if (spinImage != null)
        {
            if (Random.Range(0, 1500) == 0)
            {
                Animator animator = spinImage.GetComponent<Animator>();
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("SpinAnimation") == false)
                {
                    animator.SetTrigger("Spin");
                }
            }
        }
    }

    public void OnFriendsClicked()
    {
        Debug.Log("sasa-MenuHeader-OnFriendsClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuFriends);
    }

    public void OnWheelClicked()
    {
        Debug.Log("sasa-MenuHeader-OnWheelClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuWheel);
    }

    /// <summary>
    /// This does the same as OnAddCoinsClicked, opening the items menu on the "CN" currency.
    /// </summary>
    public void OnCoinOfferClicked()
    {
        Debug.Log("sasa-MenuHeader-OnCoinOfferClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.ShowCurrency("CN");
    }

    /// <summary>
    /// Every badge is hidden first and then re-enabled only if its condition holds, so a logged-out
    /// user sees none of them. This runs every second while the menu is open.
    /// </summary>
    public void UpdateAvailability()
    {
        //This will be called to update all availble features
        panelShopItemAvailable.gameObject.SetActive(false);
        panelCoinOfferAvailable.gameObject.SetActive(false);
        panelSpinAvailable.gameObject.SetActive(false);
        panelMessageAvailable.gameObject.SetActive(false);
        buttonMessages.gameObject.SetActive(false);
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == true)
        {
            // The loop does not stop early; one available pack is enough to show the badge.
            foreach (GameEngineItemDefinition pack in itemsCoinOffers)
            {
                if (pack.availableInSeconds == 0)
                {
                    panelCoinOfferAvailable.gameObject.SetActive(true);
                }
            }
            int availableSpinTurn = 0, spinTurns = 0;
            if (GameEngineSingleton<PlayerAccount>.Instance.SpinCanSpin(out availableSpinTurn, out spinTurns))
            {
                panelSpinAvailable.gameObject.SetActive(true);
                // SpinCanSpin fills both counts through out parameters, and the label shows their
                // sum, so 1 available turn plus 2 extra turns shows "3".
                labelSpinAvailable.text = string.Empty + (availableSpinTurn + spinTurns);
            }
            if (GameEngineSingleton<PlayerAccount>.Instance.HasMessageCenterContent() == true)
            {
                buttonMessages.gameObject.SetActive(false);
            }
            if (GameEngineSingleton<PlayerAccount>.Instance.HasUnreadMessageCenterNotifications() == true)
            {
                panelMessageAvailable.gameObject.SetActive(true);
            }
            if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency() == true)
            {
                panelShopItemAvailable.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the items menu at its "CharacterPack" category.
    /// </summary>
    public void OnShopClicked()
    {
        Debug.Log("sasa-MenuHeader-OnShopClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.ShowCategoryFor("CharacterPack");
    }
    public void OnHomeClicked()
    {
        Debug.Log("sasa-MenuHeader-OnHomeClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuMain);
    }

    public void OnMessageClicked()
    {
        Debug.Log("sasa-MenuHeader-OnMessageClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuMessageCenter);
    }

    /// <summary>
    /// Restarts the message icon's ScaleUp trigger and plays the message sound on every call,
    /// whatever the animator's current state.
    /// </summary>
    public void AnimateAddMessageCenter()
    {
        Animator animator = imageMessages.GetComponent<Animator>();
        animator.ResetTrigger("ScaleUp");
        animator.SetTrigger("ScaleUp");
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(clipMessage);
    }
}
