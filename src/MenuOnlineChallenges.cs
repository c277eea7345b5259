/*
 * Drives a menu where the player picks an event collection, scrolls through its enabled events,
 * views prizes or a leaderboard, and starts a match. Opening the menu clears the selection, then
 * either shows a welcome panel or builds the collections. Choosing a collection rebuilds the
 * scrolling event nodes, and the scroll view's page-change callback sets the selected event and
 * node. VerifySelection runs after each view change and uses that shared selection to decide which
 * of the next and view buttons are interactable. Starting an event goes through PrepareStartEvent,
 * whose callbacks fill the GameProfile singleton and open game settings, show the out-of-coins
 * popup, or relogin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class MenuOnlineChallenges : Menu
{
    public GameModeDefinition gameModeDefinition;

    public Menu menuGameSettings;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public PanelFeePrizeInfo panelFeePrizeInfo;
    public Text menuHeaderText;

    public PanelEventNode prefabEventNode;
    public PanelEventCollections panelEventCollections;

    /// <summary>
    /// Selection state shared by the page-change handler, VerifySelection and the start path;
    /// OnMenuOpening clears all four fields each time the menu opens.
    /// </summary>
    [HideInInspector]
    public EventConfiguration selectedEventConfiguration;
    [HideInInspector]
    public PanelEventNode selectedEventConfigurationNode;
    [HideInInspector]
    public EventCollection selectedEventCollection;
    [HideInInspector]
    public EventCollectionButton selectedEventCollectionButton;
    public GameEngineSnapScrollView scrollViewEvents;

    public Button buttonNext;
    public Button buttonPrev;
    public Button buttonEventPrizes;
    public Button buttonLeaderboard;
    public Button buttonTeamEditor;

    public RectTransform panelEvents;
    public Transform panelEventSelect;
    public RectTransform panelWelcome;

    public Dialog prefabDialog;

    /// <summary>
    /// Overlay panels; CloseViews hides the first active one, and opening prizes or the leaderboard
    /// hides all of them first.
    /// </summary>
    public RectTransform[] panelViews;

    public PanelEventInfo panelEventPrizes;
    public PanelEventCollectionInfo panelEventCollectionInfo;
    public PanelLeaderboard panelLeaderboard;
    public LeaderboardEntry prefabLeaderboardEntry;

    public GameEngineChallengeRequest challengeRequest;

    public GameEngineFocusable focusableHeaderEventPrizes;
    public GameEngineFocusable focusableHeaderLeaderboard;

    /// <summary>
    /// VerifySelection toggles the visibility and interactability of these buttons together;
    /// buttonLeaderboard and buttonEventPrizes are then disabled separately when the collection
    /// hides them.
    /// </summary>
    public Button[] buttonViews;

    public Text textLeaderboard;

    public Button[] buttonsSimulate;

    /// <summary>
    /// Guards EnableInventoryFetchForReward so the 10-second repeating fetch is scheduled at most
    /// once; it is reset on open and in Cleanup.
    /// </summary>
    public bool inventoryFetchEnabled = false;
    /// <summary>
    /// Cleared whenever the prize or leaderboard panel is opened.
    /// </summary>
    FriendEntry autoPlayChallengeEntry;

    public MenuPlayerProfilePopup menuProfilePopup;

    public override void Awake()
    {
        base.Awake();

        buttonLeaderboard.gameObject.SetActive(false);
        buttonLeaderboard.transform.localScale = Vector3.zero;

        buttonEventPrizes.gameObject.SetActive(false);
        buttonEventPrizes.transform.localScale = Vector3.zero;

        Debug.Log("dbg--每日游戏界面打开--隐藏排行榜");

        panelEventCollections.menuOnlineChallenges = this;

        // Each page snap of the scroll view reports the page to OnEventSelected, which is how the
        // selected event changes.
        scrollViewEvents.onPageChange += OnEventSelected;

        foreach (RectTransform pv in panelViews)
        {
            pv.gameObject.SetActive(false);
        }
        panelWelcome.gameObject.SetActive(false);
        panelEvents.gameObject.SetActive(true);
        panelFeePrizeInfo.gameObject.SetActive(false);
    }


    /// <summary>
    /// Hides the event list and every view panel and button; VerifySelection then finds the welcome
    /// panel active and enables only buttonNext.
    /// </summary>
    void ShowWelcome()
    {
        panelWelcome.gameObject.SetActive(true);
        panelEvents.gameObject.SetActive(false);
        buttonTeamEditor.gameObject.SetActive(false);
        foreach (RectTransform pv in panelViews)
        {
            pv.gameObject.SetActive(false);
        }
        foreach (Button bv in buttonViews)
        {
            bv.gameObject.SetActive(false);
        }
        VerifySelection("CONTINUE", string.Empty);
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // With the selection cleared, VerifySelection keeps play disabled until a page is reported
        // again.
        selectedEventCollection = null;
        selectedEventCollectionButton = null;
        selectedEventConfiguration = null;
        selectedEventConfigurationNode = null;

        inventoryFetchEnabled = false;

        GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;

        foreach (Button button in buttonsSimulate)
        {
            // The simulate buttons are visible only in debug builds.
            button.gameObject.SetActive(GameEngineSingleton<GameProfile>.Instance.isDebugBuild);
        }
    }  

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        panelEventCollections.OnMenuOpened();
        // When the account needs a relogin, the menu is not built and Relogin takes over with the
        // main menu as destination; the stats timer below is still started.
        if (SanityCheck() == false)
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }
        else
        {
            // The welcome panel appears only when no collection has been played and no challenge
            // request is pending; otherwise collections are built and CloseViews resets the
            // buttons.
            if (GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEventCollection() == null && challengeRequest == null)
            {
                ShowWelcome();
            }
            else
            {
                BuildEventCollections();
                CloseViews();
            }

            // Input focus moves to buttonNext only if VerifySelection left it interactable.
            if (buttonNext.interactable)
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;

            notificationsEnabled = true;
            // Subscribed only on the sane path; Cleanup unsubscribes.
            GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
        }

        // Every 2.5 s, after a first 2.5 s delay, UpdateEventStats refreshes the selected node;
        // Invoke finds the method by this name string, so it must match.
        InvokeRepeating("UpdateEventStats", 2.5f, 2.5f);
    }

    /// <summary>
    /// Passes false to the node's UpdateLeaderboard, unlike the page-change handler, which uses the
    /// default argument.
    /// </summary>
    public void UpdateEventStats()
    {
        if (selectedEventConfigurationNode != null)
           selectedEventConfigurationNode.UpdateLeaderboard(false);
    }

    public void BuildEventCollections()
    {
        panelWelcome.gameObject.SetActive(false);
        panelEvents.gameObject.SetActive(true);
        panelEventCollections.BuildEventCollection();

        buttonTeamEditor.gameObject.SetActive(true);
    }

    /// <summary>
    /// A null button clears the collection selection; otherwise the button is selected, stored and
    /// saved as last played. The nodes are kept and only the views are closed when a selection
    /// already exists, the collection is unchanged, no challenge request is pending and the
    /// selected configuration's uniqueKey equals the collection's.
    /// </summary>
    public void OnEventCollectionSelect(EventCollectionButton eventCollectionButton)
    {
        if (eventCollectionButton != null)
        {
            bool toggleOff = false;
            if (selectedEventCollection != null && selectedEventConfiguration != null)
            {
                if (selectedEventConfiguration.uniqueKey == eventCollectionButton.eventCollection.uniqueKey &&
                    eventCollectionButton.eventCollection.hasChanged == false && challengeRequest == null)
                    toggleOff = true;
            }

            eventCollectionButton.Select(true);
            selectedEventCollection = eventCollectionButton.eventCollection;
            selectedEventCollectionButton = eventCollectionButton;

            GameEngineSingleton<GameProfile>.Instance.SetLastPlayedEventCollection(selectedEventCollection);

            if (toggleOff)
            {
                CloseViews();
                return;
            }
        }
        else
        {
            selectedEventCollectionButton = null;
            selectedEventCollection = null;
        }

        // BuildEventNodes does not set the selected node itself; that happens in OnEventSelected
        // when the scroll view reports a page.
        CloseViews();

        BuildEventNodes();
    }

    public void ChallengeRequest()
    {

    }

    /// <summary>
    /// True when no relogin is required.
    /// </summary>
    bool SanityCheck()
    {
        return GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false) == false;
    }

    /// <summary>
    /// Stops both repeating invokes by name and unsubscribes from the relogin event, so a closed
    /// menu stops polling and reacting.
    /// </summary>
    public void Cleanup()
    {
        panelEventCollections.OnMenuClose();
        CancelInvoke("UpdateEventStats");
        CancelInvoke("FetchInventoryForReward");
        inventoryFetchEnabled = false;
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        Cleanup();
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();
    }

    /// <summary>
    /// Instantiates one node per enabled configuration of the selected collection. panelNodeIndex
    /// is 1-based over enabled entries only, and index holds the 0-based page of the last played
    /// event, so disabled entries do not shift it. Example: A disabled, then B and C with C last
    /// played, gives B index 1 and C index 2, and the view scrolls to page 1.
    /// </summary>
    public void BuildEventNodes()
    {
        panelEventSelect.gameObject.SetActive(true);

        GameEngineMisc.DestroyChildGameObjects(scrollViewEvents.content, true, true, true);

        int index = 0;
        // Old children are destroyed before this check, so a null collection leaves the list
        // empty.
        if (selectedEventCollection == null)
            return;
        int skip = 0;

        int rank = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
        foreach (EventConfiguration config in selectedEventCollection.EventConfigurations)
        {
            if (config.Disabled == false)
            {
                GameObject go = (GameObject)Instantiate(prefabEventNode.gameObject);
                PanelEventNode e = go.GetComponent<PanelEventNode>();
                e.menuOnlineChallenges = this;
                e.panelNodeIndex = skip+1;
                e.eventConfiguration = config;
                e.viewport = scrollViewEvents.GetComponent<ScrollRect>().viewport;

                e.transform.SetParent(scrollViewEvents.content, false);

                e.isLocked = config.IsLocked();

                // A last-played match counts only when this collection is the last played one;
                // without a match, index stays 0 and the first page is shown.
                if (selectedEventCollection.uniqueKey == GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEventCollection() &&
                    config.uniqueKey == GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEvent(selectedEventCollection))
                {
                    index = skip;
                }

                ++skip;

                // Locked nodes get no click listener; clicking an unlocked node acts like pressing
                // buttonNext while that button is active and interactable.
                if (e.isLocked == false)
                {
                    e.buttonEventNode.onClick.AddListener(() =>
                    {
                        if (buttonNext.IsActive() && buttonNext.interactable == true) OnNextClicked();
                        return;
                    });
                }
            }
        }

        // RebuildContent runs after every node is parented, so ScrollTo can address the new pages.
        scrollViewEvents.RebuildContent();
        scrollViewEvents.ScrollTo(index);
    }

    /// <summary>
    /// Ignored while closed, for a null page, or when the page is the node already selected, which
    /// avoids refetching on repeated callbacks. A page without a PanelEventNode clears the node but
    /// keeps the previous configuration, so VerifySelection then disables play.
    /// </summary>
    public void OnEventSelected(int index, Transform selectedPage)
    {
        if (IsOpen && selectedPage != null)
        {
            if (selectedEventConfigurationNode == selectedPage.GetComponent<PanelEventNode>())
                return;

            // Hidden first, so the panel stays off when the page has no node.
            panelFeePrizeInfo.gameObject.SetActive(false);

            selectedEventConfigurationNode = selectedPage.GetComponent<PanelEventNode>();

            if (selectedEventConfigurationNode != null)
            {
                selectedEventConfiguration = selectedPage.GetComponent<PanelEventNode>().eventConfiguration;
                selectedEventConfigurationNode.Refresh();

                selectedEventConfigurationNode.UpdateLeaderboard();

                panelFeePrizeInfo.panelPrizeInfo.SetPrice(selectedEventConfigurationNode.eventConfiguration.Prize);
                panelFeePrizeInfo.panelFeeInfo.SetPrice(selectedEventConfigurationNode.eventConfiguration.Fee);
                panelFeePrizeInfo.gameObject.SetActive(true);
            }

            if (selectedEventConfiguration != null)
              GameEngineSingleton<GameProfile>.Instance.SetLastPlayedEvent(selectedEventCollection, selectedEventConfiguration);

            VerifySelection("PLAY", "WAITING...");
        }
    }
 

    public void OnShowRewardsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuItems);
    }

    /// <summary>
    /// Sets buttonNext and the view buttons from the state, checked in this order. With the welcome
    /// panel active, only buttonNext is enabled. A missing selection or a locked node disables
    /// everything. An event already played enables the views but not play. Otherwise the views are
    /// enabled, and play is enabled unless the leaderboard or prize panel is open. In the last two
    /// cases the collection's HideLeaderboard and HidePrizes flags disable their buttons.
    /// </summary>
    void VerifySelection(string ok, string locked)
    {
        if (buttonNext == null)
            return;
        // View buttons are made visible first; only the welcome case hides them again.
        foreach (Button bv in buttonViews)
        {
            bv.gameObject.SetActive(true);
        }

        if(panelWelcome.gameObject.activeSelf)
        {
            buttonNext.interactable = true;
            foreach (Button bv in buttonViews)
            {
                bv.gameObject.SetActive(false);
            }
            return;
        }

        if (selectedEventConfiguration == null || selectedEventCollection == null || selectedEventConfigurationNode == null)
        {
            buttonNext.interactable = false;
            foreach (Button bv in buttonViews)
            {
                bv.interactable = false;
            }
            return;
        }

        if (selectedEventConfigurationNode.isLocked)
        {
            buttonNext.interactable = false;
            foreach (Button bv in buttonViews)
            {
                bv.interactable = false;
            }
            return;
        }

 
        if (selectedEventConfigurationNode.didPlay)
        {
            buttonNext.interactable = false;
            foreach (Button bv in buttonViews)
            {
                bv.interactable = true;
            }
            if (selectedEventCollection.HideLeaderboard)
                buttonLeaderboard.interactable = false;
            if (selectedEventCollection.HidePrizes)
                buttonEventPrizes.interactable = false;
            return;
        }

        foreach (Button bv in buttonViews)
        {
            bv.interactable = true;
        }

        if (panelLeaderboard.gameObject.activeSelf)
        {
            buttonNext.interactable = false;
        }
        else if (panelEventPrizes.gameObject.activeSelf)
        {
            buttonNext.interactable = false;
        }
        else
        {
            buttonNext.interactable = true;
        }

        if (selectedEventCollection != null)
        {
            if (selectedEventCollection.HideLeaderboard)
                buttonLeaderboard.interactable = false;
            if (selectedEventCollection.HidePrizes)
                buttonEventPrizes.interactable = false;
        }
    }

    /// <summary>
    /// Hides only the first active panel, restores the event list and view buttons, and returns
    /// true; with none active it returns false. Both paths end in VerifySelection, so the next and
    /// back buttons close one overlay per press.
    /// </summary>
    public bool CloseViews()
    {
        foreach (RectTransform pv in panelViews)
        {
            if (pv.gameObject.activeSelf)
            {
                pv.gameObject.SetActive(false);
                panelEventSelect.gameObject.SetActive(true);
                foreach (Button bv in buttonViews)
                {
                    bv.gameObject.SetActive(true);
                }
                VerifySelection("PLAY", "WAITING...");
                return true;
            }
        }
        VerifySelection("PLAY", "WAITING...");
        return false;
    }

    /// <summary>
    /// Works in stages: from the welcome panel it builds the collections, an open overlay is
    /// closed, and the selected event starts only when no overlay is open.
    /// </summary>
    public void OnNextClicked()
    {
        Debug.Log("dbg--每日奖励--NextClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (panelWelcome.gameObject.activeSelf)
        {
            BuildEventCollections();
            return;
        }
        foreach (RectTransform pv in panelViews)
        {
            if (CloseViews())
            {
                return;
            }
        }
        StartSelectedEvent();
    }

    /// <summary>
    /// Needs both a collection and a configuration; the spinner stays up until one of the three
    /// callbacks hides it.
    /// </summary>
    public void StartSelectedEvent()
    {
        if (selectedEventCollection == null || selectedEventConfiguration == null)
        {
            return;
        }
        ShowSpinner();
        GameEngineSingleton<PlayerAccount>.Instance.PrepareStartEvent(selectedEventConfiguration, false, OnReadyToStartEvent, OnInsufficientCoins, OnError);
    }

    public void OnEventCollectionInfoClicked(EventCollection eventCollection)
    {
    }

    /// <summary>
    /// Toggles the prize panel. A second press closes it and restores the event list; otherwise the
    /// list and all panelViews are hidden and the panel is filled from the selected configuration.
    /// </summary>
    public void OnEventPrizesClicked()
    {
        Debug.Log("dbg--每日游戏--EvenPrizesCliked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (panelEventPrizes.gameObject.activeSelf)
        {
            panelEventPrizes.gameObject.SetActive(false);
            panelEventSelect.gameObject.SetActive(true);
            return;
        }
        autoPlayChallengeEntry = null;

        panelEventSelect.gameObject.SetActive(false);
        foreach (RectTransform pv in panelViews)
        {
            pv.gameObject.SetActive(false);
        }
        panelEventPrizes.gameObject.SetActive(true);
        panelEventPrizes.SetEventConfiguration(selectedEventConfiguration);
        panelEventPrizes.UpdateLeaderboard();
    }

    /// <summary>
    /// Only open panels that belong to the selected event are refreshed, so updates for other nodes
    /// are dropped.
    /// </summary>
    public void LeaderboardUpdated(PanelEventNode eventNode, bool scrollToTop = true)
    {
        if (eventNode.eventConfiguration == selectedEventConfiguration)
        {
            if (panelEventPrizes.gameObject.activeSelf)
            {
                panelEventPrizes.UpdateLeaderboard();
            }
            if (panelLeaderboard.gameObject.activeSelf)
            {
                RebuildLeaderboard(scrollToTop);
            }
        }
    }

    /// <summary>
    /// Toggles the leaderboard panel in the same way as the prize panel, rebuilding it on each
    /// open.
    /// </summary>
    public void OnLeaderboardClicked()
    {
        Debug.Log("dbg--每日游戏--OnLeaderboardClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (panelLeaderboard.gameObject.activeSelf)
        {
            panelLeaderboard.gameObject.SetActive(false);
            panelEventSelect.gameObject.SetActive(true);
            return;
        }
        autoPlayChallengeEntry = null;

        panelEventSelect.gameObject.SetActive(false);
        foreach (RectTransform pv in panelViews)
        {
            pv.gameObject.SetActive(false);
        }

        panelLeaderboard.gameObject.SetActive(true);

        RebuildLeaderboard();
    }

    /// <summary>
    /// Success callback of PrepareStartEvent; it does nothing if the menu closed meanwhile. While a
    /// notification is shown, it retries itself after a second. Once clear, it writes the selection
    /// into GameProfile as a one-player home match, marks the collection as not new and opens game
    /// settings.
    /// </summary>
    public void OnReadyToStartEvent()
    {
        HideSpinner();
        if (IsOpen)
        {
            if(NotificationIsShown())
            {
                Invoke("OnReadyToStartEvent", 1.0f);
                return;
            }
            GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = gameModeDefinition;
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = selectedEventConfiguration;
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedEventConfigurationNode.teamHome;
            GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = selectedEventConfigurationNode.teamAway;
            GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            // Cancels every invoke on this component, including the stats timer and any pending
            // retry.
            CancelInvoke();

            selectedEventCollection.SetNew(false);
            selectedEventCollection.SetLastPlayedResetTime();

            menuManager.ShowMenu(menuGameSettings);
        }
    }

    /// <summary>
    /// The popup shows the shortfall, requiredCoins minus the "CN" wallet balance: 500 required
    /// with 320 held shows 180. Its callback opens the items menu on that currency.
    /// </summary>
    public void OnInsufficientCoins(int requiredCoins)
    {
        HideSpinner();
        if (IsOpen)
        {
            menuManager.PushMenu(menuOutOfCoinsPopup);

            menuOutOfCoinsPopup.Show("CN", requiredCoins - GameEngineStoreItem.GetWalletBalance("CN"), delegate
            {
                menuManager.ShowMenu(menuManager.menuItems);
                menuManager.menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
            });
        }
    }

    /// <summary>
    /// Back first leaves the welcome panel into the collections, then closes overlays one per
    /// press, and only then returns to the game mode menu.
    /// </summary>
    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (panelWelcome.gameObject.activeSelf)
        {
            BuildEventCollections();
            return;
        }
        foreach (RectTransform pv in panelViews)
        {
            if (CloseViews())
            {
                return;
            }
        }
        BackToMenu(menuManager.menuGameMode, false);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (panelWelcome.gameObject.activeSelf)
        {
            BackToMenu(menuManager.menuGameMode, false);
        }
        foreach (RectTransform pv in panelViews)
        {
            CloseViews();
        }
        BackToMenu(menuManager.menuGameMode, false);
    }

    /// <summary>
    /// Cancels every invoke before leaving; with relogin, the destination goes to Relogin instead
    /// of being shown directly.
    /// </summary>
    void BackToMenu(Menu menu, bool relogin)
    {
        SaveSelection();
        CancelInvoke();
        if(relogin)
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menu);
            return;
        }
        menuManager.ShowMenu(menu);
    }

    public void OnOptionsClicked()
    {
        Debug.Log("dbg--每日奖励--OnOptionsClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }   

    public void SaveSelection()
    {
    }

    /// <summary>
    /// Error callback of PrepareStartEvent. Besides hiding the spinner, it acts only when a relogin
    /// is required: it stops invokes and relogs toward the main menu.
    /// </summary>
    public void OnError()
    {
        HideSpinner();
        if(GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false))
        {
            CancelInvoke();
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }
    }

    /// <summary>
    /// Schedules UpdateUserInventory every 10 s after a 10 s delay; repeat calls are ignored until
    /// Cleanup clears the flag.
    /// </summary>
    public void EnableInventoryFetchForReward ()
    {
        if (inventoryFetchEnabled) return;
        Debug.Log("MenuOnlineChallenge: Enable Inventory fetch...");
        inventoryFetchEnabled = true;
        InvokeRepeating("FetchInventoryForReward", 10, 10);
    }

    public void FetchInventoryForReward()
    {
        GameEngineSingleton<PlayerAccount>.Instance.UpdateUserInventory();
    }

    /// <summary>
    /// A loading text and spinner stay visible until the panel's completion callback. When the list
    /// has an entry, that callback links navigation both ways between the leaderboard header and
    /// the first entry.
    /// </summary>
    public void RebuildLeaderboard(bool scrollToTop = true)
    {
        ShowSpinner();
        textLeaderboard.gameObject.SetActive(true);
        textLeaderboard.text = "加载排行榜...";
        panelLeaderboard.UpdateLeaderboard(this, selectedEventConfiguration.Leaderboard, prefabLeaderboardEntry, true, scrollToTop, () =>
        {
            HideSpinner();
            if(panelLeaderboard.scrollRect.content.childCount > 0)
            {
                focusableHeaderLeaderboard.GetComponent<GameEngineFocusable>().SetNavigationDown(panelLeaderboard.scrollRect.content.GetChild(0).GetComponent<Selectable>());
                panelLeaderboard.scrollRect.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(focusableHeaderLeaderboard.GetComponent<Selectable>());
            }
            textLeaderboard.gameObject.SetActive(false);
        });
    }

    private void AutoPlayChallengeFriend()
    {
        if(autoPlayChallengeEntry != null)
        {
            if(IsInteractable() && IsOpen)
            {
                PointerEventData data = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(autoPlayChallengeEntry.buttonChallenge.gameObject, data, ExecuteEvents.submitHandler);
            }
        }
    }

    /// <summary>
    /// Acts only when this menu is open and current and the account still needs a relogin; it then
    /// relogs toward the main menu through BackToMenu.
    /// </summary>
    public void OnReLoginRequired () 
    {
        if(IsOpen && 
            menuManager.CurrentMenu == this && 
            SanityCheck() == false)
        {
            BackToMenu(menuManager.menuMain, true);
        }
    }

    /// <summary>
    /// Selection changes arrive through onPageChange, not from these methods.
    /// </summary>
    public void SelectPrevEvent()
    {
        scrollViewEvents.ScrollPrev(false);
    }

    public void SelectNextEvent()
    {
        scrollViewEvents.ScrollNext(false);
    }

    /// <summary>
    /// Preselects the home team of the selected event when there is one, then opens the team editor
    /// on its player tab.
    /// </summary>
    public void OnTeamManagerClicked()
    {
        Debug.Log("dbg--每日游戏挑战--OnTeamManagerClicked");

        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        if (selectedEventConfigurationNode != null)
        {
            menuManager.menuTeamEditor.Select(selectedEventConfigurationNode.teamHome);
        }
        
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }
}
