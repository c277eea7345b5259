using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Linq;


// -----------------------------------------------------------------
// Includes the Wheel Of Fortune.
//
// Designed to be an item in and of itself, but nested within any
// other menu to show the wheel. When the wheel is final and happy
// the parent menu can continue if it desires
//
public class MenuWheelFortune : Menu
    {
        // The back button
        public Button buttonPrev;


        // Prefab needed to show dialogs
        public Dialog prefabDialog;


        // The spinning wheel!
        public WheelOfFortune wheelOfFurtune;
        


        // In app purchase itme name
       public GameEngineItemDefinition itemPurchasePremiumSpin;
      

      


        // Track if you spun using a free spin, if you did, give the option
        // to watch a video to spin again.
        public bool lastSpinWasFreeSpin;
                        

        // -----------------------------------------------------------------
        //
        public override void Awake()
        {
            base.Awake();
        }

        

        // -----------------------------------------------------------------
        //
        // A fresh open of this menu (not an on menu, which would be called when
        // any menu just goes on top of this menu on the stack... such as your
        // going to the store to buy an item)
        //
        public override void OnMenuOpen()
        {
            wheelOfFurtune.labelHeader.text = "幸运转盘";
            wheelOfFurtune.labelHeaderSmall.text = "每天都有免费的机会";
           

            wheelOfFurtune.InitWheel();

          
            

            UpdateAvailableSpin();

            // Don't show pop up when you didnt' spin
            lastSpinWasFreeSpin                                                         = false;
           

            // Must finish with the base::OnMenuOpen
            base.OnMenuOpen();
            
            // Fetches a rewarded video up front, so that IsRewardedVideoAvailable can be true by
            // the time the player tries to leave.
            GameEngineSingleton<GameEngineAds>.Instance.FetchRewardedVideo();

            // OnMenuClose is called right after opening, after the base open and the ad prefetch
            // have run.
            OnMenuClose();


        }

      

        public override void OnMenuOpened()
        {
            base.OnMenuOpened();

        }


        // -----------------------------------------------------------------
        //
        public void UpdateAvailableSpin()
        {
            PlayerAccountSpinConfiguration spin                                         = GameEngineSingleton<PlayerAccount>.Instance.SpinGetSpinnable();
            
            // When no spin is available, the wheel is configured with the premium configuration,
            // which presents the paid spin.
            if (spin == null)
            {
                spin                                                                    = GameEngineSingleton<PlayerAccount>.Instance.spinConfigurations.Premium;
            }

            wheelOfFurtune.Configure(spin);
        }



        // -----------------------------------------------------------------
        //
        public void PurchasePremiumSpin()
        {
            ShowPurchasingSpinner();

            // Whether the purchase succeeds or fails, the spinner is hidden and the wheel is
            // reconfigured. On success the spin configurations are first reloaded from the server
            // so the bought spin shows up.
            GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(itemPurchasePremiumSpin, 
                // Success
                delegate (GameEnginePurchaseItemResult result)
                {
                    GameEngineSingleton<PlayerAccount>.Instance.SpinUpdateConfigurations(
                        delegate ()
                        {
                            HideSpinner();
                            UpdateAvailableSpin();
                        },
                        delegate(GameEnginePlayerAccountErrorExecuteCloudScript error)
                        {
                            HideSpinner();
                            UpdateAvailableSpin();
                        });
            
                },

                // Error
                delegate (GameEnginePlayerAccountErrorPurchase error)
                {
                    HideSpinner();
                    UpdateAvailableSpin();
                });
        }

        // -----------------------------------------------------------------
        //
        public override void Update()
        {
            base.Update();
        }
        
        // -----------------------------------------------------------------
        //
        public override void UpdateAutoplay()
        {
            base.UpdateAutoplay();

            // Make sure to exit this menu every once and a while
            if (buttonPrev.IsActive() && buttonPrev.interactable && UnityEngine.Random.Range(0, 250) == 1)
                OnBackClicked();

            // Click the spin button every once in a while
            else if (wheelOfFurtune.buttonSpin.IsActive() && wheelOfFurtune.buttonSpin.interactable && UnityEngine.Random.Range(0, 200) == 1)
                wheelOfFurtune.PushClicked();
        }
        

        // -----------------------------------------------------------------
        //
        public void OnBackClicked()
        {
            OnLeave(null);
        }


        /// <summary>
        /// Leaving the wheel goes one of four ways. With a premium spin it cancels and leaves. With
        /// a regular spin it asks whether to give it up. After a free spin, when a video spin and
        /// an ad are both available, it offers the video. Otherwise it just leaves. A null menu
        /// means go back on the stack, and any other menu means show the game mode menu (see
        /// BackToMenu).
        /// </summary>
        public void OnLeave(Menu menu)
        {
            // If the palyer has a premium spin, just go back, don't ask if they want to spin
            if (wheelOfFurtune.spinConfiguration != null && wheelOfFurtune.spinConfiguration.CanSpin && wheelOfFurtune.spinConfiguration.Premium)
            {
                // Marks the pending premium spin as cancelled on the client only; no server call
                // is made for it.
                wheelOfFurtune.spinConfiguration.cancelled = true;
                BackToMenu(menu);
            }
            // Otherwise if the player had a reguar spin, give them the opportunity to take it before exiting
            else if (wheelOfFurtune.spinConfiguration != null && wheelOfFurtune.spinConfiguration.CanSpin)
            {
                GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

                Dialog dialog                                                           = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
                dialog.labelHeader.text                                                 = "放弃你的旋转";
                dialog.labelButtonLeft.text                                             = "放弃";
                dialog.labelButtonRight.text                                            = "旋转";
                dialog.labelTitle.text                                                  = "你确定你想错过获得免费物品的机会吗?".ToUpper();
                dialog.labelText.text                                                   = string.Empty;
                dialog.onCloseIsLeft                                                    = true;
                dialog.onLeftButton                                                     = OnMissSpin;
                dialog.onRightButton                                                    = OnSpin;
                // The menu is stored on the dialog so that OnMissSpin or OnSpin can still know
                // where to go once the player answers.
                dialog.initialSelectedGameObject                                        = dialog.panelButtonRight;
                dialog.userObject1                                                      = menu;
                menuManager.PushMenu(dialog);

                // Under autoplay a random answer is clicked after 1 to 3 seconds. Range(0, 100) >
                // 50 is true for 51..99, so giving up the spin is picked 49 times in 100.
                if (GameEngineSingleton<Autoplay>.Instance.isAutoplayActive)
                {
                    if (UnityEngine.Random.Range(0, 100) > 50)
                    {
                        dialog.Invoke("OnLeftButtonClicked", UnityEngine.Random.Range(1.0f, 3.0f));
                    }
                    else
                    {
                        dialog.Invoke("OnRightButtonClicked", UnityEngine.Random.Range(1.0f, 3.0f));
                    }
                }
            }
            // Otherwise if the player did a free spin, and a video is available, allow him to watch a video to
            // spin again
            else if (wheelOfFurtune.spinConfiguration != null && wheelOfFurtune.spinConfiguration.VideoSpinAvailable && lastSpinWasFreeSpin && GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable())
            {
              
              
                GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

                Dialog dialog                                                           = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
                dialog.labelHeader.text                                                 = "再试一次";
                dialog.labelButtonLeft.text                                             = "不, 谢谢";
                dialog.labelButtonRight.text                                            = "是, 观看视频";
                dialog.labelTitle.text                                                  = "旋转和赢得再次免费通过观看一个简短的视频!".ToUpper();
                dialog.labelText.text                                                   = string.Empty;
                dialog.onCloseIsLeft                                                    = true;
                // This dialog stays up after a click. WatchVideo and MissWatchVideo each pop it
                // themselves, and WatchVideo only does so once the video completes.
                dialog.dontCloseOnButtonClick                                           = true;
                dialog.onLeftButton                                                     = MissWatchVideo;
                dialog.onRightButton                                                    = WatchVideo;
                dialog.userObject1                                                      = menu;
                dialog.initialSelectedGameObject                                        = dialog.panelButtonRight;
                menuManager.PushMenu(dialog);

                // Autoplay always declines the video, so it never waits on an ad.
                if (GameEngineSingleton<Autoplay>.Instance.isAutoplayActive)
                    dialog.Invoke("OnLeftButtonClicked", UnityEngine.Random.Range(1.0f, 3.0f));
            }
            else
               BackToMenu(menu);
        }

        public void WatchVideo(Dialog dialog)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                 GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this, "WheelFortune",
                delegate ()
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Spin:WatchedVideo");
                    // The dialog is popped from inside the video completion callback. If the video
                    // never completes, the dialog stays open.
                    dialog.menuManager.PopMenu();
                    ShowSpinner();
                    
                    GameEngineSingleton<PlayerAccount>.Instance.SpinWatchedVideo(
                        delegate()
                        {
                            HideSpinner();
                            UpdateAvailableSpin();
                        },
                        delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
                        {
                            HideSpinner();
                            UpdateAvailableSpin();
                        });
                });
        }

        public void MissWatchVideo(Dialog dialog)
        {
            dialog.menuManager.PopMenu();
            
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Spin:MissWatchVideo");
            
            BackToMenu((Menu)dialog.userObject1, false);
        }
        

        public void OnSpin(Dialog dialog)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
            wheelOfFurtune.PushClicked(true);
        }

        public void OnMissSpin(Dialog dialog)
        {
            if (wheelOfFurtune.spinConfiguration != null && wheelOfFurtune.spinConfiguration.CanSpin)
            {
                wheelOfFurtune.spinConfiguration.cancelled                              = true;
                
                GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Spin:Miss");
                ShowSpinner();

                // Tells the server the regular spin was forfeited ("Reward" false). The player
                // leaves the menu whether the call succeeds or fails.
                GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("RewardSpin", new Dictionary<string, object>()
                    {
                        { "Reward",                 false },
                        { "Premium",                wheelOfFurtune.spinConfiguration.Premium }
                    },

                    delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
                    {
                        // The server may send back a refreshed spin configuration under "Spins".
                        // It is applied before leaving, so the next open reflects it.
                        if (resultArguments.ContainsKey("Spins"))
                            GameEngineSingleton<PlayerAccount>.Instance.SpinGotConfiguration(resultArguments["Spins"].ToString());
                        
                        HideSpinner();

                        BackToMenu((Menu)dialog.userObject1);
                    },

                    delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
                    {
                        HideSpinner();

                        BackToMenu((Menu)dialog.userObject1);
                    });
            }
            else
                BackToMenu((Menu)dialog.userObject1);
        }


        public void BackToMenu(Menu menu, bool playClick = true)
        {
            if (playClick)
                GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

            if (wheelOfFurtune == null)
            {
                Debug.LogError("Odd null reference, MenuWheelOfFortune::wheelOfFurtune");
            }
            else
            {
                wheelOfFurtune.Stop();
            }

            // Any non-null menu is used only as a signal; the code always goes to menuGameMode
            // instead of the menu that was passed in.
            if (menu == null)
                menuManager.BackMenu();
            else
                menuManager.ShowMenu(menuManager.menuGameMode);
        }
    }


// -----------------------------------------------------------------
// Display information about a bundle in a store.
//
public class OfferPurchasedNode : MonoBehaviour 
{ 
		// Display the item image here
		public Image image;
        

        // Cost of the offer
        public Text label;
        
      
      

		public OfferPurchasedNode()
		{
		}

		


		// -----------------------------------------------------------------
		//
		void Start()
		{
            
		}

		// -----------------------------------------------------------------
		//
		void Update()
		{
		}


}


// -----------------------------------------------------------------
// Manages the items to use for the animations of the confiure
// menu.
//
public class PanelConfigure : MonoBehaviour
    {
		// The next column image
        public Button buttonBoardNext;

		// The prev column button
        public Button buttonBoardPrev;

		// The next skater
        public Button buttonSkaterNext;

		// The prev skater
        public Button buttonSkaterPrev;

		// The player's skater
        public Text labelSkater;

		// The player's board
        public Text labelBoard;

		// The attributes to animate for the golfer
        public RectTransform panelAttributesGolfer;

        public RectTransform panelAttributesBag;

    }


// -----------------------------------------------------------------
// Contains dynamically created event collections based upon the
// server's TitleData.
//
public class PanelEventCollections : MonoBehaviour
{
    // The online challenges menu we are displaying events for
    public MenuOnlineChallenges menuOnlineChallenges;

    // The prefab to crate event collections with
    public EventCollectionButton prefabEventCollectionButton;

    // True if we are currently in the middle of updating the event collections
    public bool isUpdating;

    // The scroll view to focus to
    public GameEngineScrollView scrollView;




    // -----------------------------------------------------------------
    // 
    public void Awake()
    {
        // Destroy all children events
        GameEngineMisc.DestroyChildGameObjects(transform);
    }

    

    // -----------------------------------------------------------------
    // Open this menu into view.
    public void OnMenuOpened()
    {
        // Update the details of the event collection every second
        InvokeRepeating("UpdateEventCollections", 0.5f, 0.5f);

        // Subscribe to the event where our title data changes.
        PlayerAccount.onEventCollectionsUpdated += BuildEventCollection;
    }


    // -----------------------------------------------------------------
    // Close this menu.
    public void OnMenuClose()
    {
        // Cancel refresh of eveng collections
        CancelInvoke("UpdateEventCollections");

        // Unsubscribe to the event where our title data changes.
        PlayerAccount.onEventCollectionsUpdated -= BuildEventCollection;
    }



    // -----------------------------------------------------------------
    // Find the first selectable event collection.
    public EventCollectionButton FindFirstSelectableEventCollection()
    {
        // Find the first selectable button in our list, this is our new default
        foreach (Transform t in transform)
        {
            // Every child is assumed to hold an EventCollectionButton; any other child throws
            // here. The same holds for the other loops over the children.
            EventCollectionButton eventCollectionButton = t.GetComponent<EventCollectionButton>();
            if (eventCollectionButton.IsSelectable())
            {
                return eventCollectionButton;
            }
        }
        return null;
    }

    

    // -----------------------------------------------------------------
    // Build the eventCollection items.
    public void BuildEventCollection()
    {
        // Reset the down button
        menuOnlineChallenges.buttonPrev.GetComponent<GameEngineFocusable>().down[0]                = null;

        // Clear tack of the last selected event collection and last event collection.
        // Last selected event collection is the one the player clicked on
        // last event collection is just the last one in the list (eg, the one at the top).
        // In a tie (only one is here), select lastPlayedEventCollection
        EventCollectionButton lastSelectedEventCollection                                     = null;
        EventCollectionButton lastEventCollection                                             = null;

        // Destroy all children events
        GameEngineMisc.DestroyChildGameObjects(transform);

        // Create new events
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections)
            {
                if (eventCollection.IsDisabled())
                    continue;

                // If an event collection has expired, a new one might be coming, so turn on the
                // inventory updater for the room to dtect the new inventory
                if (eventCollection.HasJustExpired())
                    menuOnlineChallenges.EnableInventoryFetchForReward();

                EventCollectionButton eventCollectionButton                                   
                                                                                            = Instantiate(prefabEventCollectionButton.gameObject, transform).GetComponent<EventCollectionButton>();
                eventCollectionButton.GetComponent<GameEngineFocusable>().SetNavigationRight(menuOnlineChallenges.scrollViewEvents.GetComponent<Selectable>());
                eventCollectionButton.panelEventCollections                                 = this;
                eventCollectionButton.SetEventCollection(eventCollection);

                // Update the collection name, players and timer details
                eventCollectionButton.UpdateEventCollection();

                // Navigate from first to up button on last
                if (lastEventCollection           == null)
                {
                    lastEventCollection                                                     = eventCollectionButton;
                    menuOnlineChallenges.buttonPrev.GetComponent<GameEngineFocusable>().down[0] 
                                                                                            = lastEventCollection.GetComponent<Selectable>();
                }

                // The first button whose key matches the last played collection is remembered so
                // that selection can return to it.
                if (lastSelectedEventCollection == null && GameEngineSingleton<GameProfile>.Instance.GetLastPlayedEventCollection() == eventCollection.uniqueKey)
                    lastSelectedEventCollection                                             = eventCollectionButton;
            }
        }

        // Selectability may have change, so update our selection
        if (lastSelectedEventCollection != null && lastSelectedEventCollection.IsSelectable())
        {
            lastSelectedEventCollection.OnSelect();
        }
        else if (lastEventCollection != null && lastEventCollection.IsSelectable())
        {
            lastEventCollection.OnSelect();
        }
        else
        {
            menuOnlineChallenges.OnEventCollectionSelect(null);
        }

        // Rebuild the scroll view
        scrollView.RebuildNavigation();
        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning);

        if (lastEventCollection != null)
        {
            lastEventCollection.GetComponent<GameEngineFocusable>().SetNavigationUp(menuOnlineChallenges.buttonPrev.GetComponent<Selectable>());
        }

        if (menuOnlineChallenges.selectedEventCollectionButton != null)
        {
            // This runs after the rebuild and scroll to the beginning, so the selected button
            // stays visible after the reset.
            scrollView.EnsureVisible(menuOnlineChallenges.selectedEventCollectionButton.gameObject);
        }
        if (menuOnlineChallenges.selectedEventCollectionButton != null)
        {
            menuOnlineChallenges.scrollViewEvents.GetComponent<GameEngineFocusable>().SetNavigationLeft(menuOnlineChallenges.selectedEventCollectionButton.GetComponent<Selectable>());
        }
        else
        {
            menuOnlineChallenges.scrollViewEvents.GetComponent<GameEngineFocusable>().SetNavigationLeft(null);
        }
    }


    // -----------------------------------------------------------------
    // Refresh all of our event collection timer displays.
    public void UpdateEventCollections()
    {
        EventCollectionButton firstEventCollectionButton                                    = null;

        foreach (Transform t in transform)
        {
            // Get the next event collection
            EventCollectionButton eventCollectionButton                                   
                                                                                            = t.GetComponent<EventCollectionButton>();
            
            // Save the first event collection
            if (firstEventCollectionButton == null)
            {
                firstEventCollectionButton                                                  = eventCollectionButton;
            }

            // Update it's timer
            eventCollectionButton.UpdateEventCollection();
        }

        // If select has changed (eg, hidden), find another one to select
        if (menuOnlineChallenges.selectedEventCollectionButton == null)
        {
            var cleanEventCollectionButton                                                  = FindFirstSelectableEventCollection();
            if (cleanEventCollectionButton != null)
            {
                cleanEventCollectionButton.OnSelect();
            }
        }
    }


    // -----------------------------------------------------------------
    // A new event collection was selected by the player.
    public void OnEventCollectionSelect(EventCollectionButton eventCollectionButton)
    {
        // Select the new one
        foreach (Transform t in transform)
        {
            EventCollectionButton eventCollectionButtonItem                               
                                                                                            = t.GetComponent<EventCollectionButton>();
            // Every other button is deselected. The passed button is left as it is, and a null
            // deselects them all.
            if (eventCollectionButtonItem == eventCollectionButton)
                continue;
            
            eventCollectionButtonItem.Select(false);
        }

        // Forward the message to the function that actually changes the window information
        menuOnlineChallenges.OnEventCollectionSelect(eventCollectionButton);
    }


    // -----------------------------------------------------------------
    // Called when our cross event down has been pressed, that equates to
    // navigating to the first selectable event collection
    public void OnEventCollectionSelectFirstSelectable()
    {
        foreach (Transform t in transform)
        {
            EventCollectionButton eventCollectionButton                                     
                                                                                            = t.GetComponent<EventCollectionButton>();
            // Navigate to first selectable in the order
            if (eventCollectionButton.IsSelectable())
            {
                eventCollectionButton.OnSelect();
                return;
            }
            else
            {
                // Unselectable buttons before the first selectable one are deselected on the way
                // through.
                eventCollectionButton.Select(false);
            }
        }

        // Notify we didn't have a selectable event collection, so close the events collection window
        menuOnlineChallenges.OnEventCollectionSelect(null);
    }
}


// -----------------------------------------------------------------
// A panel that describes trick spins, with the spin it is described
// it is displayed and the number of spins.
//
public class PanelInfoTrick : MonoBehaviour
    {
        // Number of spins to complete this trick, and what the player should do to accomplish it
        public Text label;

        // States that are activated based upon the spins in the trick
        public Image imageUp,
                     imageUpRight,
                     imageRight,
                     imageDownRight,
                     imageDown,
                     imageDownLeft,
                     imageLeft,
                     imageUpLeft,
                     imageUpThenUpLeft,
                     imageUpThenUpRight,
                     imageDownThenDownLeft,
                     imageDownThenDownRight;

        // -----------------------------------------------------------------
        //
        public virtual void Clean()
        {
           
        }
    }


// -----------------------------------------------------------------
// Shows a leaderboard and the player's score related to the leaderboard
//
public class PanelLeaderboard : MonoBehaviour
{
    // Prefab to display the leaderboard entries with
    public LeaderboardEntry prefabLeaderboardEntry;

    // What to display when the player has no rank
    public LeaderboardEntry playerEntry;

    // The scroll view to display all of this content
    public GameEngineScrollView scrollView;

    // The rect area of the scroll view
    public ScrollRect scrollRect;

    // The player profile popup to display when someone on the leaderboard is clicked
    public MenuPlayerProfilePopup menuProfilePopup;

    // If set, when the timer where the leaderboard refets
    public System.DateTime? nextReset = null;

    // The winner, the player with the top scrore
    public string topPlayerName = null;

    // The latest result shown for the player's own entry; null until its click handler is added
    private GameEnginePlayerAccountLeaderboardResults playerEntryResult = null;


    // -----------------------------------------------------------------
    //
    public void Awake()
    {
        // Nuke initial sprites
        playerEntry.imageCountry.sprite = null;
        // Cleared on wake so that UpdateLeaderboard hides these images until real data sets them.
        playerEntry.imageProfile.sprite = null;
        playerEntry.labelName.text                                                  = string.Empty;
        playerEntry.rankStatus.imageRank.sprite = null;
    }


    // -----------------------------------------------------------------
    // Show the leaderboard entries of the given leaderboard result.
    public void UpdateLeaderboardFromEntries(GameEnginePlayerAccountLeaderboardResults result, LeaderboardEntry _prefabLeaderboardEntry, bool scrollToTop = true)
    {
        nextReset                                                                   = result.nextReset;

        if (result.playerEntry != null)
        {
            playerEntry.labelRank.text                                              = string.Empty + result.playerEntry.position;
            playerEntry.labelName.text                                              = string.Empty + result.playerEntry.userDisplayName;

            // Setup for player's score
            if (playerEntry.labelCurrency != null)
            {
                // "CN" is the virtual currency code shown for the value. The score text is only
                // used when there is no currency label.
                playerEntry.labelCurrency.SetVirtualCurrency("CN", result.playerEntry.value);
            }
            // Default to score
            else if (playerEntry.labelScore != null)
            {
                playerEntry.labelScore.text                                         = string.Empty + result.playerEntry.value.ToString("N0");
            }


            playerEntry.country                                                     = result.playerEntry.countryCode;

            playerEntry.avatarURL                                                   = result.playerEntry.avatarURL;
            
            // The player's rank comes from the local account XP, not from the leaderboard result.
            RankInfo rankInfo                                                                        = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

            playerEntry.rankStatus.SetRank(rankInfo);

            playerEntry.UpdateProfile(result.playerEntry);
            // The click handler is added once to the player entry and reads the latest result.
            if (playerEntryResult == null)
            {
                playerEntry.onClicked                                                   += delegate ()
                    {
                        menuProfilePopup.playerID = playerEntryResult.playerEntry.playerID;
                        GameEngineMenuManager.menuManager.PushMenu(menuProfilePopup);
                    };
            }
            playerEntryResult                                                           = result;
        }
           

        foreach (GameEnginePlayerAccountLeaderboardEntry leaderboardEntry in result.entries)
        {
            LeaderboardEntry entry                                                  = null;
            entry                                                                   = Instantiate(_prefabLeaderboardEntry.gameObject, scrollRect.content).GetComponent<LeaderboardEntry>();
            entry.labelRank.text                                                    = string.Empty + leaderboardEntry.position;
            entry.labelName.text                                                    = string.Empty + leaderboardEntry.userDisplayName;

            // Setup for player's score
            if (entry.labelCurrency != null)
            {
                entry.labelCurrency.SetVirtualCurrency("CN", leaderboardEntry.value);
            }
            // Default to score
            else if (entry.labelScore != null)
            {
                entry.labelScore.text                                               = string.Empty + leaderboardEntry.value.ToString("N0");
            }

            entry.avatarURL                                                         = leaderboardEntry.avatarURL;
            entry.country                                                           = leaderboardEntry.countryCode;

            // Leaderboard entries include the rank structure if the player has one
            if (entry.rankStatus != null) 
            {// Player has no rank at all
                // A rank of 0 means the player has no rank, so the whole rank block is hidden.
                if (leaderboardEntry.rank == 0)
                {
                    entry.rankStatus.gameObject.SetActive(false);
                }
                // Player has a rank, populate it
                else
                {// Show the rank icon
                    entry.rankStatus.imageRank.gameObject.SetActive(true);
                    entry.rankStatus.SetRank(leaderboardEntry.rank);
                }
            }
            // Update the profile information of this entry
            entry.UpdateProfile(leaderboardEntry);

            // The top player name is set only when a position 1 entry is present; otherwise it
            // stays null from UpdateLeaderboard.
            if (leaderboardEntry.position == 1)
                topPlayerName                                                       = leaderboardEntry.userDisplayName;

            entry.onClicked                                                         += delegate ()
                {
                    menuProfilePopup.playerID = leaderboardEntry.playerID;
                    GameEngineMenuManager.menuManager.PushMenu(menuProfilePopup);
                };
        }

        if (scrollToTop)
        {
            scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning);
        }
    }
    

    // -----------------------------------------------------------------
    // Update the UI of this leaderboard.
    public void UpdateLeaderboard(Menu menu, string statistic, LeaderboardEntry _prefabLeaderboardEntry, bool useCachedVersion, bool scrollToTop, System.Action _result)
    {
        if (_prefabLeaderboardEntry == null)
        {
            _prefabLeaderboardEntry                                                 = prefabLeaderboardEntry;
        }

        // These are reset before the request, so they stay null if the request fails.
        nextReset                                                                   = null;
        topPlayerName                                                               = null;

        // Destroy all of the children
        GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform);

        playerEntry.labelRank.text                                                  = "---";

        // Setup for player's score
        if (playerEntry.labelCurrency != null)
        {
            playerEntry.labelCurrency.SetVirtualCurrency("CN", 0);
        }
        // Default to score
        else
        {
            // Unlike UpdateLeaderboardFromEntries, this assumes labelScore exists whenever there
            // is no currency label.
            playerEntry.labelScore.text                                             = string.Empty;
        }

        // Update the player entry
        if (playerEntry.imageCountry.sprite == null)
            playerEntry.imageCountry.gameObject.SetActive(false);
        

        if (playerEntry.imageProfile.sprite == null)
            playerEntry.imageProfile.gameObject.SetActive(false);
        

        if (playerEntry.rankStatus.imageRank.sprite == null)
            playerEntry.rankStatus.imageRank.gameObject.SetActive(false);
        
        
        GameEngineSingleton<PlayerAccount>.Instance.GetLeaderboardEntries(statistic, useCachedVersion,
            // Success
            delegate (GameEnginePlayerAccountLeaderboardResults result)
            {
                // The entries are cleared again when the result arrives. That is in case another
                // update added entries while this request was still pending.
                GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform);
                UpdateLeaderboardFromEntries(result, _prefabLeaderboardEntry, scrollToTop);

                if (_result!=null)
                {
                    _result();
                }
            },

            // Error
            delegate (GameEnginePlayerAccountError error)
            {
                // The callback runs on failure as well, so callers always hear back, but they
                // cannot tell success from failure.
                if (_result != null)
                {
                    _result();
                }
            });
    }
}


// -----------------------------------------------------------------
// Contains all information about downloading of the SDK components from the auxiliary server.
//
public class Patch : GameEngineSingleton<Patch> 
{
    
    // -----------------------------------------------------------------
    //
    public GameEnginePropertyList plist
	{
	    // Each property reads straight from the GameEnginePatch singleton and keeps no copy of its
	    // own.
	    get							{ return GameEngineSingleton<GameEnginePatch>.Instance.plist; }
	}


	// -----------------------------------------------------------------
	//
	public bool isDownloading
	{
	    get							{ return GameEngineSingleton<GameEnginePatch>.Instance.isDownloading; }
	}


	// -----------------------------------------------------------------
	//
	public bool hasDownloaded
	{
	    get							{ return GameEngineSingleton<GameEnginePatch>.Instance.hasDownloaded; }
	}

}


// -----------------------------------------------------------------
// Manages a node in the store overview. Each node represents a store.
//
public class ShopCategoryNode : MonoBehaviour
{
    // Store the item is about
    public RectTransform panelItemsAvailable;

    



    
    // The store associated with this node
    public GameEngineShopPanel shopPanel;



    // Name of stores to navigate to
    public string categories;

    // Name of store to navigate to
    public string storeID;

    
    // Name of a header to show before navigating to this store
    public string headerText;
    public string headerTextSmall;

    public List<GameEngineItemDefinition> itemsForAvailableSign;


}


// -----------------------------------------------------------------
// 
// Overview of items and their categories that can be purchased in the shop.
//
public class ShopCategoryOverview : MonoBehaviour
{
	// Each node represents a store
	public ShopCategoryNode[] shopCategoryNodes;


	private void Awake()
	{
	}
}


// -----------------------------------------------------------------
// Display all the characters that could be used in a team.
// 
public class ShopItemCharacter : ShopItemPurchasable {



  // The area that represents the player can deploy this character.
  public RectTransform areaOwn;

  // The area that represents the player has this character deployed.
  public RectTransform areaDeployed;

  public ParticleSystem particleOwn;

  // The label showing how many options the character has as own.
  public Text labelOwnCount;

  private bool deployed_;


    // -----------------------------------------------------------------
    //
    // Update this item with the associated store item.
    public override void SetStoreItem(GameEngineStoreItem storeItem_)
    {
        base.SetStoreItem(storeItem_);
        
        UpdateContent();
    }
    
    

    // -----------------------------------------------------------------
    // Displays the amount of the own box, if available.
    public void UpdateContent()
    {
        // The cast assumes every store item shown by this node is a CharacterDefinition. Any other
        // item type throws an InvalidCastException here.
        var ownableCount                                                        = ((CharacterDefinition)storeItem.itemDefinition).myDeployableCount;
        // Display the character is owned
        if (ownableCount > 0)
        {
          areaOwn.gameObject.SetActive(true);
          labelOwnCount.text                                                    = string.Empty + ownableCount;
        }
        // Hide the character for ownership, if not fully owned
        else
        {
            areaOwn.gameObject.SetActive(false);
        }

    }

    

    // -----------------------------------------------------------------
    //
    public override void UpdateButtons()
    {
            base.UpdateButtons();

        // Show owned area
        if (deployed)
        {
            areaDeployed.gameObject.SetActive(true);
            buttonPurchase.gameObject.SetActive(false);
        
        }
        // Show buy area
        else
        {
          areaDeployed.gameObject.SetActive(false);
          buttonPurchase.gameObject.SetActive(true);
        }

    }


    // -----------------------------------------------------------------
    //
    // Determines if this listing has been marked as quipped.
    public bool deployed
    {
        get
        {
            // The deployed flag is keyed per item and per team-editor page mode, for example item
            // "A" on page mode 2 reads "A_2_deployed". The getter re-reads PlayerPrefs on every
            // access and refreshes deployed_, so deployed_ only reflects storage after a get or a
            // set.
            deployed_                                                           = PlayerPrefs.GetInt(storeItem.itemDefinition.itemID+ "_" + MenuTeamEditor._Instance.pagemode + "_deployed") != 0;
            return deployed_;
        }

        set
        {
            if (value)
            {
                // Deploying takes one from the owned count stored under the bare item ID before
                // the flag is set. Nothing here stops that count going below zero, and setting
                // true twice takes two.
                PlayerPrefs.SetInt(storeItem.itemDefinition.itemID, PlayerPrefs.GetInt(storeItem.itemDefinition.itemID) - 1);
                PlayerPrefs.SetInt(storeItem.itemDefinition.itemID + "_" + MenuTeamEditor._Instance.pagemode + "_deployed", 1);
            }
            else
            {
                // Clearing the flag gives nothing back to the owned count, so a deploy followed by
                // an undeploy leaves the count one lower.
                PlayerPrefs.SetInt(storeItem.itemDefinition.itemID + "_" + MenuTeamEditor._Instance.pagemode + "_deployed", 0);
            }

            // UpdateButtons reads deployed again, which re-reads PlayerPrefs, so the PlayerPrefs
            // writes have to come before these refresh calls.
            deployed_                                                           = value;
            UpdateButtons();
            UpdateContent();
        }
    }


    // -----------------------------------------------------------------
    // The player clicked on the purchase button for this item.
    public override void OnPurchaseClicked()
    {
        // This checks the cached deployed_ rather than the property. It only blocks the purchase
        // once something has read or set deployed on this instance.
        if (deployed_)
        {
            return;
        }
        Debug.Log("devlog--开始购买人物1");
        // Allow purchase
        base.OnPurchaseClicked();
         // Refresh the UI of this item
       UpdateContent();
        UpdateButtons();
        

        // 刷新统计属性
        if(MenuTeamEditor._Instance!=null)
        {
            MenuTeamEditor._Instance.UpdateChangePlayerSelectedCharacterStat(null);
        }

    }

    /// <summary>
    /// Same as OnPurchaseClicked, but runs the callback straight after the base purchase call and
    /// before the UI refresh. It does not refresh the team editor stats.
    /// </summary>
    public  void OnPurchaseClicked(Action action)
    {
        if (deployed_)
        {
            return;
        }
        Debug.Log("devlog--开始购买人物2");
        // Allow purchase
        base.OnPurchaseClicked();
       // The callback runs as soon as base.OnPurchaseClicked returns. It is not tied to the
       // purchase actually finishing, and a null action throws here.
       action();
        // Refresh the UI of this item
        UpdateContent();
        UpdateButtons();
    }

   
}
