/*
 * Runs the main menu and the startup flow behind it. On opening it compares the build version with
 * the latest version in the patch plist, and either shows a forced-update dialog or logs in
 * through PlayerAccount, whose static events are subscribed in OnMenuOpen and OnMenuOpened and
 * removed in RemoveDelegates. A failed login offers retry or offline play. A successful login
 * checks the recommended version and may show the privacy policy, and OnPlayerReady finally
 * reveals the buttons. After a game, OnMenuOpening can jump straight to the menu named in
 * GameProfile.returnToMenuAfterGame.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using PlayFab;
using System;

public class MenuMain : Menu
{
    private const string PRIVACY_POLICY_URL = "http://www.studio-site.example/privacy-policy";

    private bool firstShow = true;
    public Dialog prefabDialog;
    public Dialog prefabDialogScroll;
    public GameEngineMoreGamesMenu menuMoreGames;

    public MenuGameMode menuGameMode;
    public Background background;
    /// <summary>
    /// OnMenuOpening looks for a return-after-game target among these, matching each GameObject
    /// name against GameProfile.returnToMenuAfterGame.
    /// </summary>
    public Menu[] backToMenus;
    public Button buttonPlay;
    public Button buttonAutoPlay;
    public Button buttonMoreGames;
    public Button buttonSettings;
    public Button buttonTutorial;
    public bool quitDialogOpen;
    public bool loginAfterDisconnect;
    public Text labelVersion;
    /// <summary>
    /// UpdateButtons(false) hides all of these as a group; the show path activates the named button
    /// fields one by one instead of using this array.
    /// </summary>
    public Button[] buttons;
    public Animator animator;
    /// <summary>
    /// UpdateButtons reads its unlocked state (or its offline-cache state) to choose between the
    /// full menu and the tutorial button alone.
    /// </summary>
    public GameEngineItemDefinition rewardPlayedTutorial;
    public RectTransform panelPrivacyPolicyHint;

    /// <summary>
    /// GameEngine and GameEnginePatch are initialized before base.Awake, so their singletons exist
    /// for the base class and for OnMenuOpened, which reads the patch plist.
    /// </summary>
    public override void Awake()
    {
        GameEngineSingleton<GameEngine>.Initialize();
        GameEngineSingleton<GameEnginePatch>.Initialize();

        base.Awake();
        
        GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
        GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.volume = 1;

        background.ShowBlurred(false);
        background.ShowMainMenu(true);
        panelPrivacyPolicyHint.gameObject.SetActive(false);
    }

    /// <summary>
    /// With show false, every entry in buttons is hidden and the method returns. With show true,
    /// the full menu (play, settings, and autoplay when it can be enabled) appears if the tutorial
    /// reward is unlocked or the profile does not force the first tutorial; otherwise only the
    /// tutorial button is shown. The more-games button is set inactive when more games are
    /// supported and the device is not Android TV, and is left as it is otherwise.
    /// </summary>
    public void UpdateButtons(bool show)
    {
        if (!show)
        {
            foreach (Button button in buttons)
            {
                button.gameObject.SetActive(false);
            }

            return;
        }

        if (rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked || !GameEngineSingleton<GameProfile>.Instance.GetForceFirstTutorial())
        {
            if (GameEngine.buildConfiguration.moreGamesSupported && !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
            {
                buttonMoreGames.gameObject.SetActive(false);
            }

            if (GameEngineSingleton<Autoplay>.Instance.canAutoplayBeEnabled)
            {
                buttonAutoPlay.gameObject.SetActive(true);
            }

            buttonPlay.gameObject.SetActive(true);
            buttonSettings.gameObject.SetActive(true);
        }
        else
        {
            buttonTutorial.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The buttons start hidden here; only OnPlayerReady shows them again, after the login flow or
    /// offline play.
    /// </summary>
    public override void OnMenuOpening()
    {
        ActivityTicker.InializeActivityTicker();

        GameEngineSingleton<NetworkManager>.Instance.SetBackgroundTimeOut(60.0f);
        UpdateButtons(false);

        background.ShowInlay(true);
        base.OnMenuOpening();

        background.ShowMainMenu(true);

        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

        // Any value other than the empty string, null included, enters this branch. The field is
        // cleared whether or not a menu matches, so the jump happens at most once per game.
        if (gameProfile.returnToMenuAfterGame != string.Empty)
        {
            foreach (Menu menu in backToMenus)
            {
                if (menu.name == gameProfile.returnToMenuAfterGame)
                {
                    if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
                    {
                        GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;
                    }

                    // On a match, the background and this menu are hidden and the method returns
                    // before anything else runs. The offerwall is unpaused only for a logged-in
                    // user.
                    gameProfile.returnToMenuAfterGame = null;
                    background.ShowMainMenu(false);
                    menuManager.ShowMenu(menu);
                    gameObject.SetActive(false);
                    return;
                }
            }

            gameProfile.returnToMenuAfterGame = null;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();

        background.ShowBlurred(false);
        background.ShowInlay(false);
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
		Debug.Log("trace--MenuMain--OnMenuOpen打开主界面");
        MyGameManagerController mgc = MyGameManagerController.GetInstance();
        labelVersion.text = "版本 " + GameEngine.buildConfiguration.gameVersion;

        // These are static events; RemoveDelegates removes them again and is called from
        // OnMenuClosing and OnTutorialClicked.
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLoginWithResult += OnPlayerLoginWithResult;
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

    /// <summary>
    /// A login counts as failed when no user is logged in or the result carries an error. The
    /// failure path passes no DisconnectCause.
    /// </summary>
    public void OnPlayerLoginWithResult(GameEnginePlayerAccountLoginResult result)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || result.error != null)
        {
			Debug.Log("trace--MenuMain--服务器连接失败");
            OnConnectionFailed(result, null);
        }
        else
        {
			Debug.Log("trace--MenuMain--服务器连接成功");

            OnConnectionSuccess();
        }
    }

    /// <summary>
    /// Sends analytics design events for a failed login. An invalid version is reported alone,
    /// tagged with the required version. Otherwise a result error is reported as Banned, as the
    /// PlayFab error code, as the error message, or as Unknown, taking the first that applies, and
    /// a cause adds a second event. Example: a result with AccountBanned plus a cause yields
    /// Login:Failed:Banned and Login:Failed: followed by the cause.
    /// </summary>
    public void LogLoginError(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause)
    {
        if (result != null && result.IsInvalidVersion())
        {
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:RequiredVersion_" + GameEngineSingleton<PlayerAccount>.Instance.requiredGameVersion);
            return;
        }

        if ((result != null) || cause.HasValue)
        {
            if (result != null && result.error != null)
            {
                if (result.error.playFabError != null && result.error.playFabError.Error == PlayFabErrorCode.AccountBanned)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:Banned");
                }
                else if (result.error.playFabError != null)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + result.error.playFabError.Error);
                }
                else if (result.error.errorMessage != null)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + result.error.errorMessage);
                }
                else
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:Unknown");
                }
            }

            if (cause.HasValue)
            {
                GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + cause);
            }
        }
    }

    /// <summary>
    /// An invalid version gets the forced-update dialog. Any other failure gets a dialog offering
    /// offline play (left) or another attempt (right). The right button is selected first and also
    /// handles closing. In both cases the offerwall is paused.
    /// </summary>
    public void OnConnectionFailed(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause)
    {
        LogLoginError(result, cause);

        HideSpinner();

        if (result != null && result.IsInvalidVersion())
        {
            ShowInvalidVersion(GameEngineSingleton<PlayerAccount>.Instance.requiredGameVersion);
        }
        else
        {
            Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

            dialog.labelHeader.text = "没有网络连接";
            dialog.labelButtonLeft.text = "离线玩";
            dialog.labelButtonRight.text = "再试一次";
            dialog.labelTitle.text = "你的网络连接比平时慢或者不工作。";

            // One colored rich-text line is appended for a result error and another for a cause;
            // the color tags enclose no text.
            if ((result != null) || cause.HasValue)
            {
                if (result != null && result.error != null)
                {
                    dialog.labelTitle.text += "\n<color=red></color>";
                }

                if (cause.HasValue)
                {
                    dialog.labelTitle.text += "\n<color=yellow></color>";
                }
            }

            dialog.labelText.text = string.Empty;
            dialog.onRightButton = OnLoginTryAgain;
            dialog.onLeftButton = OnPlayOffline;
            dialog.initialSelectedGameObject = dialog.panelButtonRight;
            dialog.onCloseIsRight = true;

            // A banned account keeps the same dialog and callbacks and only replaces the texts, so
            // retry and offline play are still wired.
            if (result != null && result.error != null && result.error.playFabError != null && result.error.playFabError.Error == PlayFabErrorCode.AccountBanned)
            {
                dialog.labelHeader.text = "您的帐户已被禁止";
                dialog.labelButtonLeft.text = "离线玩";
                dialog.labelButtonRight.text = "再试一次";
                dialog.labelTitle.text = "祝您玩的愉快";
            }

            menuManager.PushMenu(dialog);
           
            // Under autoplay the dialog presses retry by itself after a random delay of 2 to 4
            // seconds, so automated runs do not wait on it.
            if (GameEngineSingleton<Autoplay>.Instance.isAutoplayActive)
            {
                dialog.Invoke("OnRightButtonClicked", UnityEngine.Random.Range(2.0f, 4.0f));
            }
        }

        GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = true;
    }

    /// <summary>
    /// Each autoplay update tries to enable autoplay and, if that succeeds, opens the game-mode
    /// menu the way a play click does.
    /// </summary>
    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();
        OnAutoPlayClicked();
    }

    /// <summary>
    /// Uses a System.Version comparison. Example: build 1.2.0 against recommended 1.10.0 is older
    /// (minor 2 &lt; 10), CompareTo returns -1, and the update dialog appears. An equal or newer
    /// build goes straight to OnVersionOk. The update button leaves the dialog open after opening
    /// the store, and Skip continues through OnVersionOk.
    /// </summary>
    public void OnConnectionSuccess()
    {
        HideSpinner();

        string requiredVersion = GameEngineSingleton<PlayerAccount>.Instance.recommendedGameVersion;
        Version required = new Version(requiredVersion);

        if (new Version(GameEngine.buildConfiguration.gameVersion).CompareTo(required) == -1)
        {
            Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

            dialog.labelHeader.text = "新版本可用";
            dialog.labelButtonRight.text = "更新";
            dialog.labelButtonLeft.text = "跳过";
            dialog.labelTitle.text = "请下载新版本'" + requiredVersion + "'从商店里";
            dialog.labelText.text = string.Empty;
            dialog.onRightButton = OnDownloadNewVersion;
            dialog.onLeftButton = OnVersionOk;
            dialog.initialSelectedGameObject = dialog.panelButtonRight;
            dialog.dontCloseOnRightClick = true;

            menuManager.PushMenu(dialog);
        }
        else
        {
            OnVersionOk(null);
        }
    }

    /// <summary>
    /// For a logged-in user, this unpauses the offerwall and sets the privacy hint from title data
    /// (always hidden on Android TV). It then shows the policy if title data asks for it and the
    /// plist holds no acceptance for this policy version, in which case OnPlayerReady later runs
    /// from the policy's accept button. Otherwise it goes straight to OnPlayerReady.
    /// </summary>
    public void OnVersionOk(Dialog dialog)
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;

            if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
            {
                panelPrivacyPolicyHint.gameObject.SetActive(false);
            }
            else
            {
                panelPrivacyPolicyHint.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.ShowHint);
            }

            // The storage key carries the policy version, for example PolicyAccepted_Version3 for
            // version 3, so a new policy version is asked for again.
            if (GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Show && !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version))
            {
                ShowPolicy();
                return;
            }
        }

        OnPlayerReady(null);
    }

    /// <summary>
    /// When acceptance is mandatory, the left button declines and the middle button opens the
    /// policy page without closing the dialog. Otherwise the left button opens the page without
    /// closing and there is no decline. Accept (right, also used for closing) calls OnPlayerReady
    /// with the dialog, which stores the acceptance.
    /// </summary>
    public void ShowPolicy()
    {
        Dialog dialog = Instantiate(prefabDialogScroll.gameObject).GetComponent<Dialog>();

        dialog.labelHeader.text =" 隐私权政策";
        dialog.labelButtonRight.text = "接受";

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.MustAccept)
        {
            dialog.labelButtonLeft.text = "不接受";
            dialog.labelButtonMiddle.text = "了解更多";
            dialog.onMiddleButton = (Dialog) =>
                {
                    Application.OpenURL(PRIVACY_POLICY_URL);
                };
            dialog.onLeftButton = OnDontAccept;
            dialog.dontCloseOnMiddleClick = true;
        }
        else
        {
            dialog.labelButtonLeft.text = "了解更多";
            dialog.onLeftButton = (Dialog) =>
                {
                    Application.OpenURL(PRIVACY_POLICY_URL);
                };
            dialog.dontCloseOnLeftClick = true;
        }

        dialog.labelTitle.text = GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Text;
        dialog.labelText.text = string.Empty;
        dialog.onRightButton = OnPlayerReady;
        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.onCloseIsRight = true;

        menuManager.PushMenu(dialog, null, () =>
            {
                // A normalized vertical position of 1 is the top, so the policy text opens at its
                // beginning.
                dialog.scrollRect.verticalNormalizedPosition = 1.0f;
            });
    }

    /// <summary>
    /// Declining opens a notice whose OK button reopens ShowPolicy, so the player returns to the
    /// policy dialog until accepting.
    /// </summary>
    public void OnDontAccept(Dialog dialog = null)
    {
        Dialog _dialog = Instantiate(prefabDialogScroll.gameObject).GetComponent<Dialog>();

        _dialog.labelHeader.text = "隐私政策";
        _dialog.labelButtonRight.text = "确定";
        _dialog.labelTitle.text = "您必须接受隐私政策，才能玩" + GameEngine.buildConfiguration.appName;

        _dialog.onRightButton = (_dialog_) =>
            {
                ShowPolicy();
            };
        _dialog.initialSelectedGameObject = _dialog.panelButtonRight;
        _dialog.onCloseIsRight = true;

        menuManager.PushMenu(_dialog);
    }

    /// <summary>
    /// A non-null dialog means the call came from the policy accept button, so only then is
    /// acceptance for the current policy version stored; OnVersionOk passes null. Notifications are
    /// enabled only once the MenuManager's tutorial reward is unlocked. Push registration runs on
    /// every call, and the ShowButtons animation reveals the buttons.
    /// </summary>
    public void OnPlayerReady(Dialog dialog = null)
    {
		Debug.Log("trace--MainMenu--OnPlayerReady");
        if (dialog != null)
        {
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version, true);
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;
        }

        if (((MenuManager) GameEngineMenuManager.menuManager).rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked)
        {
            notificationsEnabled = true;
        }

        GameEngineSingleton<GameEnginePushNotification>.Instance.RegisterPushNotifications();
        UpdateButtons(true);
        animator.Play("ShowButtons");
    }

    /// <summary>
    /// Pauses the offerwall and turns notifications off during the attempt; OnVersionOk and
    /// OnPlayerReady may turn them back on. The result arrives through onPlayerLoginWithResult, and
    /// progress text through onLoginStatusCallback.
    /// </summary>
    public void TryLogin()
    {
        GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = true;
        ShowSpinner("CONNECTING...");
        notificationsEnabled = false;
        GameEngineSingleton<PlayerAccount>.Instance.Login(null, null);
    }

    public void OnLoginTryAgain(Dialog dialog)
    {
        TryLogin();
    }

    /// <summary>
    /// The session is invalidated and the invalidSession flag is then cleared, after which the flow
    /// continues as if the version check had passed.
    /// </summary>
    public void OnPlayOffline(Dialog dialog)
    {
		Debug.Log("trace--MainMenu--OnPlayOffline");
        GameEngineSingleton<PlayerAccount>.Instance.InvalidateSession();
        GameEngineSingleton<PlayerAccount>.Instance.invalidSession = false;
        OnVersionOk(null);
    }

    /// <summary>
    /// Unlike the recommended-version dialog, this one assigns no skip action and stays open after
    /// a button click.
    /// </summary>
    public void ShowInvalidVersion(string requiredVersion)
    {
		Debug.Log("trace--ShowInvalidVersion新版本");
        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

        dialog.labelHeader.text = "新版本可用";
        dialog.labelButtonRight.text = "UPDATE";
        dialog.labelTitle.text = "请下载新版本 '" + requiredVersion + "' 从商店";
        dialog.labelText.text = string.Empty;
        dialog.onRightButton = OnDownloadNewVersion;
        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.dontCloseOnButtonClick = true;

        menuManager.PushMenu(dialog);
    }

    /// <summary>
    /// The patch plist key is Global/LatestVersion_ followed by the platform name. It falls back to
    /// the build version, so a missing entry compares equal and login goes ahead. Example: build
    /// 1.4 against a patched 1.5 shows the update dialog, and TryLogin is not called.
    /// </summary>
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        GameEngineSingleton<PlayerAccount>.Instance.onLoginStatusCallback += OnLoginStatusCallback;

        Version currentPatchVersion = new Version(GameEngineSingleton<GameEnginePatch>.Instance.plist.getString("Global/LatestVersion_" + GameEngineSingleton<GameEngineDevice>.Instance.platformReadableName, GameEngine.buildConfiguration.gameVersion));

        if (new Version(GameEngine.buildConfiguration.gameVersion).CompareTo(currentPatchVersion) == -1)
        {
            ShowInvalidVersion(currentPatchVersion.ToString());
        }
        else
        {
            TryLogin();
        }
    }

    /// <summary>
    /// Removing a handler that is not subscribed leaves a C# delegate unchanged, so repeated calls
    /// have no further effect.
    /// </summary>
    public void RemoveDelegates()
    {
        GameEngineSingleton<PlayerAccount>.Instance.onLoginStatusCallback -= OnLoginStatusCallback;

        GameEnginePlayerAccount<PlayerAccount>.onPlayerLoginWithResult -= OnPlayerLoginWithResult;
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();
        background.ShowBlurred(true);
        
        RemoveDelegates();
    }

    /// <summary>
    /// Progress text from PlayerAccount replaces the spinner text, with an ellipsis added.
    /// </summary>
    public void OnLoginStatusCallback(string status)
    {
        ShowSpinner(status + "...");
    }

    public void OnDownloadNewVersion(Dialog dialog)
    {
		Debug.Log("trace-DownLoadNewVer-打开外部链接");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        string url = GameEngine.buildConfiguration.appStoreURL;

        if (url == null || url == string.Empty)
        {
            return;
        }

        if (Application.isEditor && url.Contains("market://"))
        {
            url = url.Replace("market://", "https://play.google.com/store/apps/");
        }

        Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(url));
    }

    public void OnMoreGamesClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PushMenu(menuMoreGames);
    }

    public void OnSettingsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuOptions, null, null, null, null);
    }

    public void OnPlayClicked()
    {
		Debug.Log("trace--MenuMain--OnPlayClicked点击开始游戏");
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
       
        menuManager.ShowMenu(menuGameMode);
    }

    /// <summary>
    /// Delegates are removed before the game starts. StartTutorial stores MenuGameMode as the
    /// return target, which OnMenuOpening later matches against backToMenus.
    /// </summary>
    public void OnTutorialClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        RemoveDelegates();
        ((MenuManager) MenuManager.menuManager).StartTutorial("MenuGameMode");
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    /// <summary>
    /// Calls a static exit method on a Java bridge class with the current Unity activity, so
    /// quitting goes through Android code rather than OnQuit.
    /// </summary>
    public void OnAskQuit()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        AndroidJavaClass au = new AndroidJavaClass("org.roid.sharp.ILBridge");
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        au.CallStatic("exit", jo);
    }

    public void OnQuit(Dialog dialog)
    {
        quitDialogOpen = false;
        Application.Quit();
    }

    public void OnQuitCancel(Dialog dialog)
    {
        quitDialogOpen = false;
    }

    public void OnAutoPlayClicked()
    {
        if (GameEngineSingleton<Autoplay>.Instance.EnableAutoplay())
        {
            OnPlayClicked();
        }
    }

    /// <summary>
    /// Retries login only while this menu is open, on top, and has a logged-in user; otherwise the
    /// event is ignored.
    /// </summary>
    public void OnReLoginRequired()
    {
        if (IsOpen && menuManager.CurrentMenu == this && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            notificationsEnabled = false;
            TryLogin();
        }
    }

    public void OnPrivacyPolicyClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Application.OpenURL( PRIVACY_POLICY_URL);
    }

    /// <summary>
    /// Does the same as the Dialog overload without the log line. The dialog callbacks bind to the
    /// overload that takes a Dialog, because that is the one matching the delegate signature.
    /// </summary>
    void OnPlayOffline()
    {
        GameEngineSingleton<PlayerAccount>.Instance.InvalidateSession();
        GameEngineSingleton<PlayerAccount>.Instance.invalidSession = false;
        OnVersionOk(null);
    }
}
