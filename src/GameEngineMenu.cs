/*
 * Base component for a full-screen UI menu whose opening and closing are driven by an Animator
 * bool named "IsOpen". Animator state behaviours call the underscore-prefixed _OnMenu* methods,
 * which run the virtual OnMenu* hooks first and then the matching public Action callbacks.
 * Starting to open blocks input, resets alpha, asks the ads singleton about an interstitial and
 * subscribes to PlayerAccount events. Finishing the open restores input and focuses a selectable,
 * while the closing hooks unsubscribe and the closed hook deactivates the object. A per-menu
 * loading spinner blocks input and can time out in Update, and notification popups are pushed
 * through MenuManager only while this menu is open, current and has notifications enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameEngineMenu : MonoBehaviour {

    /// <summary>
    /// Holds the "IsOpen" bool that drives transitions; DisableMenuAnimator switches it off between
    /// transitions.
    /// </summary>
    protected Animator _animator;
    [HideInInspector] public CanvasGroup _canvasGroup;
    [Header("Open Parameters")]
    public float openDelayTime;
    public bool openImmediateAndSkipAnimation;
    /// <summary>
    /// Alpha applied to the canvas group when opening starts and again after closing; the
    /// skip-animation path sets it to 1 instead.
    /// </summary>
    public float initialCanvasAlpha;
    public AudioClip audioClipOpen;
    [Header("Menu Properties")]
    public bool dontShowNewsFeed;
    public string location;
    public MenuHeader menuHeader;
    [Header("Focus")]
    public List<Selectable> initialSelectables;
    public GameObject initialSelectedGameObject;
    [Header("Notifications")]
    [EnumFlag("Notifications Allowed")] public GameEnginePlayerAccountNotification.NotificationType notificationsAllowed;

    [HideInInspector] public GameEngineMenu previousMenu = null;
    /// <summary>
    /// Saved by DisableNavigation and reselected by EnableNavigation.
    /// </summary>
    [HideInInspector] public GameObject lastSelectedGameObject = null;
    /// <summary>
    /// Set by EnableNavigation and cleared in the next LateUpdate, so it stays true only until
    /// then.
    /// </summary>
    [HideInInspector] public bool navigationJustEnabled = false;
    [HideInInspector] public bool menuDidOpen = false;
    [HideInInspector] public bool spinnerActive = false;
    [HideInInspector] public GameEnginePanelSpinner panelSpinner;
    
    /// <summary>
    /// Seconds left before Update hides the spinner; zero or negative means no timeout, and
    /// ShowSpinner's default is -1.
    /// </summary>
    float spinnerTimeout;

    public System.Action onMenuOpen;
    public System.Action onMenuOpened;
    public System.Action onMenuClose;
    public System.Action onMenuClosed;

    [HideInInspector] public bool IsClosing = false;
    /// <summary>
    /// Both close flags are set by _OnMenuClose and _OnMenuClosed and reset when IsOpen changes to
    /// true, so they show whether the latest close has reached each stage.
    /// </summary>
    [HideInInspector] public bool onMenuCloseCalled = false;
    [HideInInspector] public bool onMenuClosedCalled = false;

    /// <summary>
    /// Backing field for notificationsEnabled; the setter forces it back to false when the menu is
    /// not open.
    /// </summary>
    [SerializeField, ReadOnly] bool _notificationsEnabled = false;

    public MenuManager menuManager;

    private bool showCloudInterstitial;

    /// <summary>
    /// Static and shared by every menu: ShowSpinner on any menu sets it, and HideSpinner on any
    /// menu clears it.
    /// </summary>
    public static bool anySpinnerActive;

    /// <summary>
    /// Seconds since OnMenuOpening reset it; Update adds each frame's delta.
    /// </summary>
    [HideInInspector] public float timeSinceOpenMenu;

    public static bool IsAnySpinnerActive()
    {
        return GameEngineMenu.anySpinnerActive;
    }

    public bool IsOpen
    {
        get
        {
            // Reads false when the animator is missing or not initialized, so it can be queried
            // before Awake has run.
            return _animator != null && _animator.isInitialized ? _animator.GetBool("IsOpen") : false;
        }
        set
        {
            // Skip path: the animator is enabled just long enough to store the bool, then the open
            // hooks run directly with alpha forced to 1 instead of waiting for animation events.
            if (openImmediateAndSkipAnimation) { 
                _animator.enabled = true;
                _animator.SetBool("IsOpen", value);
                _animator.enabled = false;
                if (value == true) {
                    OnMenuOpen();
                    _canvasGroup.alpha = 1f;
                    OnMenuOpened();
                } else {
                    // Closing re-enables the animator and jumps straight to the "Closed" state
                    // rather than animating toward it.
                    _animator.enabled = true;
                    _animator.Play("Closed");
                }
            }
            else
            {
                // Only a real change wakes the animator and cancels a pending DisableMenuAnimator;
                // otherwise a queued disable could stop the new transition.
                if (value != _animator.GetBool("IsOpen"))
                {
                    _animator.enabled = true;
                    CancelInvoke("DisableMenuAnimator");
                    
                    if (value == true) {
                        // Reopening clears both close flags so they describe only the coming
                        // close.
                        onMenuClosedCalled = false;
                        onMenuCloseCalled = false;
                    }
                }

                _animator.SetBool("IsOpen", value);
            }
        }
    }

    public bool notificationsEnabled {
        get {
            return _notificationsEnabled;
        }
        set {
            _notificationsEnabled = value;
            // Enabling is refused on a closed menu; on an open one it refreshes account
            // notifications and at once tries to show one.
            if (_notificationsEnabled == true) {
                if (IsOpen == false) {
                    _notificationsEnabled = false;
                    return;
                }
                NotificationsUpdate();
                NotificationShow();
            }
        }
    }

    // unity methods

    public virtual void Awake () {
        _animator = this.GetComponent<Animator>();
        _canvasGroup = this.GetComponent<CanvasGroup>();

        // The menu starts inactive, fully transparent and non-interactive until opened.
        this.gameObject.SetActive(false);

        _canvasGroup.alpha = 0f;
        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
        RectTransform rt = this.GetComponent<RectTransform> ();
        // Stretches the menu over its parent with zero offsets and anchorMax of (1,1).
        rt.offsetMin = new Vector2(0.0f, 0.0f);
        rt.offsetMax = new Vector2 (0.0f, 0.0f);
        rt.anchoredPosition = new Vector2 (0.0f, 0.0f);
        rt.anchorMax = new Vector2 (1.0f, 1.0f);
        // Requires a scene object named "MenuManager" that carries a MenuManager component.
        menuManager = GameObject.Find ("MenuManager").GetComponent<MenuManager> ();
    }

    public virtual void Start () {
        
    }

    public virtual void Update () {
        // global menu time
        timeSinceOpenMenu += Time.deltaTime;

        if (panelSpinner != null) {
            // Only a positive timeout counts down; for example, a timeout of 3 hides the spinner
            // after about 3 seconds of frames, while -1 keeps it until HideSpinner.
            if (spinnerTimeout > 0f) {
                spinnerTimeout -= Time.deltaTime;
                if (spinnerTimeout <= 0f) {
                    HideSpinner();
                }
            }
        }
    }

    public virtual void UpdateAutoplay () {
    }

    public virtual void LateUpdate () {
        // The autoplay hook runs only while autoplay is active and considers this menu
        // interactable.
        if (GameEngineSingleton<Autoplay>.Instance.isAutoplayActive && GameEngineSingleton<Autoplay>.Instance.IsMenuInteractable(this, true)) {
            UpdateAutoplay();
        }

        if (navigationJustEnabled == true) {
            navigationJustEnabled = false;
        }
    }

    // virtual functions for menu opening and closing via MenuManager

    public virtual void OnMenuOpening () {
        // Notifications stay off during the open transition, and the menu timer restarts from
        // zero.
        notificationsEnabled = false;
        timeSinceOpenMenu = 0f;
    }

    public virtual void OnMenuClosing () {
        // Removes the same five handlers that OnMenuOpen adds, so a closing menu stops reacting to
        // account events.
        PlayerAccount.onInventoryUpdated -= OnInventoryUpdated;
        PlayerAccount.onOfferReceived -= OnOfferReceived;
        PlayerAccount.onRewardReceived -= OnRewardReceived;
        PlayerAccount.onNotificationReceived -= OnNotificationReceived;
        PlayerAccount.onSpinWheelConfigurationReceived -= OnSpinWheelConfigurationReceived;

        notificationsEnabled = false;
    }

    public virtual void OnMenuOpen () {
        
        // Input stays blocked until OnMenuOpened turns it back on.
        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;

        System.GC.Collect();

        _canvasGroup.alpha = initialCanvasAlpha;
        // The callback can arrive later, so it rechecks that the menu is still active, open and
        // not closing before showing the ad.
        GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(location, delegate (bool rewarded) {
            if (isActiveAndEnabled && IsOpen && !IsClosing)
            {
                GameEngineSingleton<GameEngineAds>.Instance.ShowInterstitial(location);
            }
        });

        if (menuHeader != null) {
            menuHeader.UpdateHeader();
            menuHeader.OnMenuOpen();
        }

        // These subscriptions pair with the removals in OnMenuClosing; each open needs a matching
        // close, or handlers accumulate.
        PlayerAccount.onInventoryUpdated += OnInventoryUpdated;
        PlayerAccount.onOfferReceived += OnOfferReceived;
        PlayerAccount.onRewardReceived += OnRewardReceived;
        PlayerAccount.onNotificationReceived += OnNotificationReceived;
        PlayerAccount.onSpinWheelConfigurationReceived += OnSpinWheelConfigurationReceived;
    }

    public virtual void OnMenuOpened() {

        // A zero-delay Invoke turns the animator off on a later frame; the IsOpen setter cancels
        // it if a new transition starts first.
        Invoke("DisableMenuAnimator", 0f);

        // An empty or null location leaves the engine's current location unchanged.
        if (string.IsNullOrEmpty(location) == false) {
            GameEngineSingleton<GameEngine>.Instance.location = location;
        }

        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
        if (!this.dontShowNewsFeed) {
            Debug.Log("haha--显示NewsFeed外链");
        }

        FocusInitialSelectable();
    }

    public virtual void OnMenuClose () {
        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;

        if (menuHeader != null) {
            menuHeader.OnMenuClose();
        }
    }

    public virtual void OnMenuClosed() {
        this.gameObject.SetActive(false);

        // Restores the starting alpha so the next open begins from initialCanvasAlpha.
        _canvasGroup.alpha = initialCanvasAlpha;
    }


    // focus handling

    public void FocusInitialSelectable () {
        // Selects the first entry that is non-null and that GameEngineFocusable.IsSelectable
        // accepts; with no list or no qualifying entry, it falls back to
        // initialSelectedGameObject.
        if (initialSelectables == null || initialSelectables.Count == 0) {
            GameEngineSingleton<GameEngineInput>.Instance.Select(initialSelectedGameObject);
        } else {
            foreach (Selectable selectable in initialSelectables) {
                if (selectable != null && GameEngineFocusable.IsSelectable(selectable) == true) {
                    GameEngineSingleton<GameEngineInput>.Instance.Select(selectable.gameObject);
                    return;
                }
            }
        }
        GameEngineSingleton<GameEngineInput>.Instance.Select(initialSelectedGameObject);
    }

    // menu animations
    private void DisableMenuAnimator() {
        _animator.enabled = false;
    }

    public virtual void DisableNavigation ()
	{
	    // Remembers the selection, then sets every child focusable's Button navigation to None
	    // after saving its mode; Navigation is a struct, so it is copied, edited and assigned
	    // back.
	    lastSelectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;
		GameEngineFocusable[] focusables = GetComponentsInChildren<GameEngineFocusable> ();
		if (focusables != null) {
			foreach (GameEngineFocusable focusable in focusables) {
				Button button = focusable.GetComponent<Button> ();
				if (button != null) {
					focusable.savedNavigation = button.navigation.mode;
					Navigation navigation = button.navigation;
					navigation.mode = Navigation.Mode.None;
					button.navigation = navigation;
					focusable.disableNavigation = true;
				}
			}
		}
	}

	public virtual void EnableNavigation ()
	{
		GameEngineFocusable[] focusables = GetComponentsInChildren<GameEngineFocusable> ();
		if (focusables != null) {
			foreach (GameEngineFocusable focusable in focusables) {
				Button button = focusable.GetComponent<Button> ();
				if (button != null) {
					Navigation navigation = button.navigation;
					// Restores the mode saved by DisableNavigation, so the two calls must be
					// paired in that order.
					navigation.mode = focusable.savedNavigation;
					button.navigation = navigation;
					focusable.disableNavigation = false;
				}
			}
		}

		// Reselects what was focused when navigation was disabled, if anything was.
		if (lastSelectedGameObject != null) {
			GameEngineSingleton<GameEngineInput>.Instance.Select (lastSelectedGameObject);
		}
        navigationJustEnabled = true;
    }

	public virtual void OnMenuPop (GameEngineMenu popedMenu = null)
	{
	}

	public virtual void OnMenuPoped (GameEngineMenu popedMenu = null)
	{
		// When a notification popup is popped back to this menu, tries to show the next pending
		// notification.
		if (NotificationIsMenu(popedMenu) == true) {
			NotificationShow ();
		}
	}

	public virtual void OnMenuPush ()
	{

	}

	public virtual void OnMenuPushed ()
	{
	}

	public virtual void SkipOpenAnimation()
	{

	}
    // menu animation events

    public void _OnMenuOpen () {
        // The virtual hook runs before the external callback, and the same order holds for the
        // other three event methods.
        OnMenuOpen ();
        if (onMenuOpen != null) {
            onMenuOpen();
        }
    }

    public void _OnMenuClosed () {
        // Clearing IsClosing here marks the end of a close; OnMenuClosed then deactivates the
        // object.
        IsClosing = false;
        onMenuClosedCalled = true;
        OnMenuClosed ();
        if (onMenuClosed != null) {
            onMenuClosed();
        }
    }

    public void _OnMenuClose () {
        onMenuCloseCalled = true;
        OnMenuClose ();
        if (onMenuClose != null) {
            onMenuClose();
        }
    }

    public void _OnMenuOpened () {
        OnMenuOpened ();
        if (onMenuOpened != null) {
            onMenuOpened ();
        }
    }

    

    // focus

    public void AddInitialSelectable (Selectable selectable) {
        if (selectable == null) {
            return;
        }
	    if (initialSelectables == null) {
			initialSelectables = new List<Selectable>();
		}
        // The list is created on first use and duplicates are allowed.
        initialSelectables.Add(selectable);
    }

    public void RemoveInitialSelectable (Selectable selectable) {
        if (selectable == null) {
            return;
        }
		if (initialSelectables == null) {
			return;
		}
        // Remove drops only the first matching entry.
        if (initialSelectables.Contains(selectable) == true) {
            initialSelectables.Remove(selectable);
        }
    }

    // loading spinner

    public virtual void ShowSpinner (string text = null, float timeout = -1f) {
		// Input is blocked and the timeout reset even when a spinner already exists; in that case
		// only the label changes.
		_canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
        spinnerTimeout = timeout;
        if (panelSpinner != null) {
            if (text != null) {
                panelSpinner.labelText.text = text;
            }
            return;
        } else {
            // Loads the "GameEnginePanelSpinner" prefab from Resources and parents it under this
            // menu, keeping its local layout.
            GameObject prefabPanelSpinner = GameObject.Instantiate(Resources.Load("GameEnginePanelSpinner"), this.transform, false) as GameObject;
            panelSpinner = prefabPanelSpinner.GetComponent<GameEnginePanelSpinner>();
            if (text != null) {
                panelSpinner.labelText.text = text;
            }
        }

        anySpinnerActive = true;
    }

    public virtual void ShowPurchasingSpinner(string text = null)
    {
        ShowSpinner("PROCESSING...");
    }

	public virtual void UpdateSpinner (string text = null, float timeout = -1f) {
        if (panelSpinner != null) {
            if (text != null) {
                panelSpinner.labelText.text = text;
            }
            // A timeout of -1 keeps the current countdown.
            if (timeout != -1f) {
                spinnerTimeout = timeout;
            }
        }
    }

    public virtual void HideSpinner() 
    {
        if (panelSpinner == null) {
            return;
        }
	    // Destroying the spinner re-enables input and clears the shared static flag.
	    _canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
        Destroy (panelSpinner.gameObject);
        panelSpinner = null;
        anySpinnerActive = false;
    }

    public bool IsInteractable () {
        // Requires the object to be active in the hierarchy, its canvas group to be interactable
        // and no spinner to be showing.
        return (this.gameObject.activeInHierarchy && _canvasGroup.interactable == true && IsSpinnerActive() == false);
    }

    public virtual bool IsSpinnerActive () {
        return (panelSpinner != null);
    }

    // menu audio

    public void OnMenuAudioAnimationEvent () {
        // Plays the open clip once through the audio singleton; it does nothing when no clip is
        // assigned.
        if (audioClipOpen == null) {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipOpen, true, 1f);
    }

    // networking events

    public virtual void OnNetworkConnected () {
        
    }

    public virtual void OnNetworkConnectedMaster () {

    }

    public virtual void OnNetworkDisconnected () {
        
    }

    public virtual void OnNetworkConnectFailed (DisconnectCause cause) {
        
    }

    public virtual void OnNetworkLobbyJoined (string name) {

    }

    public virtual void OnNetworkLobbyStatisticsUpdated () {

    }

    public virtual void OnNetworkRoomJoinRandomFailed (int errorCode) {

    }

    public virtual void OnNetworkRoomJoinFailed (int errorCode) {

    }

    public virtual void OnNetworkRoomJoined () {

    }

    public virtual void OnNetworkPlayerJoined (NetworkPlayer player) {

    }

    public virtual void OnNetworkPlayerDisconnected (NetworkPlayer player) {

    }

    // chat networking events

    public virtual void OnChatGetMessages(string channelName, string[] senders, object[] messages) {

    }

    public virtual void OnChatPrivateMessage(GameEngineChatMessage chatMessage) {

    }

    public virtual void OnChatConnected() {

    }

    public virtual void OnChatOnlineStatusChanged(GameEngineChatFriend friend) {
        
    }

    // raw networking events

    public virtual void OnNetworkRPC(string message, object param) {

    }

    // revenge

    public virtual void StartRevenge () {

    }

    public virtual void RequestedRevenge (NetworkPlayer player) {
        
    }

    // notifications

    public bool NotificationIsShown() {
        if (menuManager != null) {
            // The challenge request popup is null-checked, but the other three popups must be
            // assigned on the manager.
            if (menuManager.menuChallengeRequest != null && menuManager.menuChallengeRequest.IsOpen == true) {
                return true;
            }
            if (menuManager.menuNotificationPopup.IsOpen == true) {
                return true;
            }
            if (menuManager.menuOfferPopup.IsOpen == true) {
                return true;
            }
            if (menuManager.menuRewardPopup.IsOpen == true) {
                return true;
            }
        }
        return false;
    }

    public bool NotificationIsMenu(GameEngineMenu menu) {
        if (menuManager == null) {
            return false;
        }

        if (menu == menuManager.menuNotificationPopup) {
            return true;
        }
        if (menu == menuManager.menuChallengeRequest) {
            return true;
        }
        if (menu == menuManager.menuOfferPopup) {
            return true;
        }
        if (menu == menuManager.menuRewardPopup) {
            return true;
        }

        return false;
    }

    public void NotificationsUpdate() {
        GameEngineSingleton<PlayerAccount>.Instance.CheckNotifications();
    }

    public bool NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType notificationType) {
        if (menuManager == null) {
            return false;
        }

        // Masks the type against the allowed flags; for example, with only Offer and Reward
        // allowed, asking about Challenge gives 0 and returns false.
        if ((notificationsAllowed & notificationType) == 0) { // '|' means OR where '&' means and
            return false;
        }

        // Any open popup blocks new ones, so at most one notification popup is up at a time.
        if (menuManager.menuChallengeRequest != null && menuManager.menuChallengeRequest.IsOpen == true) {
            return false;
        }
        if (menuManager.menuNotificationPopup.IsOpen == true) {
            return false;
        }
        if (menuManager.menuOfferPopup.IsOpen == true) {
            return false;
        }
        if (menuManager.menuRewardPopup.IsOpen == true) {
            return false;
        }

        return true;
    }

    public virtual bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType) {
        // The base version ignores the type and reports only the enabled flag.
        return notificationsEnabled;
    }

    public virtual bool NotificationShowChallengeRequest() {
        if (NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Challenge) == false) {
            return false;
        }
        GameEngineChallengeRequest challengeRequest = GameEngineSingleton<NetworkManager>.Instance.GetChallengeRequest();
        if (challengeRequest != null) {
            // The popup is pushed only if it accepts the request.
            if (menuManager.menuChallengeRequest.SetChallengeRequest(challengeRequest) == true) {
                menuManager.PushMenu(menuManager.menuChallengeRequest);
                return true;
            }
        }
        return false;
    }

    public virtual bool NotificationShowNotification() {
        GameEnginePlayerAccountNotification notification = GameEngineSingleton<PlayerAccount>.Instance.GetNotificationForTypes(notificationsAllowed);
        // When MyAdvertisementManager.isMyGame is true, no popup is shown even if a notification
        // is pending.
        if (MyAdvertisementManager.isMyGame)
        {
            Debug.Log("haha--显示通知");
            return false;
        }
        if (notification == null) {
            return false;
        }
        if (NotificationIsTypeAllowed(notification.Type) == false) {
            return false;
        }
        menuManager.PushMenu(menuManager.menuNotificationPopup);
        menuManager.menuNotificationPopup.ShowNotification(notification);
        return true;
    }

    public virtual bool NotificationShowOffer()
    {
        if (NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Offer) == false) {
            return false;
        }
        GameEngineOfferItem offer = GameEngineSingleton<PlayerAccount>.Instance.GetPopupableOffer();
        if (offer == null) {
            return false;
        }
        menuManager.PushMenu(menuManager.menuOfferPopup);
        menuManager.menuOfferPopup.ShowOffer(offer, false);
        return true;
    }
    public virtual bool NotificationShowReward() {
        if (NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Reward) == false) {
            return false;
        }
        GameEnginePlayerAccountReward reward = GameEngineSingleton<PlayerAccount>.Instance.GetPopupableReward();
        if (reward == null) {
            return false;
        }
        menuManager.PushMenu(menuManager.menuRewardPopup);
        menuManager.menuRewardPopup.ShowReward(reward);
        return true;
    }

    public bool NotificationShowWheel() {
        Debug.Log("haha--显示大转盘--menuWheel");
        return false;
    }

    public bool NotificationShow() {
        // Guards: enabled, open, managed and currently on top of the menu stack.
        if (notificationsEnabled == false) {
            return false;
        }
        if (IsOpen == false) {
            return false;
        }
        if (menuManager == null) {
            return false;
        }
        if (menuManager.CurrentMenu != this) {
            return false;
        }

        // Tries notification, reward, offer, wheel, then challenge; the first one that pushes a
        // popup ends the call, so each call shows at most one.
        if (NotificationShowNotification() == true) {
            return true;
        }
        if (NotificationShowReward() == true) {
            return true;
        }
        if (NotificationShowOffer() == true) {
            return true;
        }
        if (NotificationShowWheel() == true) {
            return true;
        }
        if (NotificationShowChallengeRequest() == true) {
            return true;
        }
        return false;
    }

    public virtual void OnInventoryUpdated() {
        // Each account event simply retries NotificationShow, whose guards drop it unless this
        // menu is current and has notifications enabled.
        NotificationShow();
    }

    public virtual void OnOfferReceived() {
        NotificationShow();
    }

    public virtual void OnRewardReceived() {
        NotificationShow();
    }

    public virtual void OnNotificationReceived(GameEnginePlayerAccountNotification notification) {
        NotificationShow();
    }

    public virtual void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest_) {
        NotificationShow();
    }

    public virtual void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest_) {

    }

    public virtual void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest_, string reason) {

    }

    public virtual void OnSpinWheelConfigurationReceived() {
        NotificationShow();
    }

    public virtual void OnMatchPropertiesReceived() {

    }

    public virtual void OnLeftRoom () {

    }
}
