/*
 * Keeps the signed-in player's account state on the client and routes the game's server work
 * through the GameEnginePlayerAccountPlayFab singleton: login and relogin checks, avatars, cloud
 * script calls, economy and purchases, leaderboards, friends, notifications, offers, event
 * collections, stores and an offline currency snapshot. Awake builds the caches and starts a
 * one-second LoginCheck loop, after which server callbacks write into userProfile, titleData and
 * the caches and raise the static events other code subscribes to. Many methods reach shared state
 * through GameEngineSingleton<PlayerAccount>.Instance rather than this, so they act on that
 * instance's fields. Purchases keep one pair of pending callbacks that the in-app store events
 * complete later, and PlayFab errors pass through FormatError, which also flags an invalid session
 * for IsReLoginRequired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

/**
 * Base classe for the Singleton player account class that
 * can be derived to override the entry points.
 */
[Prefab ("PlayerAccount")]
public abstract class GameEnginePlayerAccount<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T>
{
    public PlayerAccountProfile userProfile;        // Player account profile property

    public Sprite userDefaultProfilePicture;        // Sprite that will be used if no player user profile is set - avatar.

    public List<CatalogItem> catalogItems;          // List of all catalog items for the current title id.
    /// <summary>
    /// These events are static members of a generic class, so each closed type
    /// GameEnginePlayerAccount&lt;T&gt; has its own set, shared by every instance of that type; a
    /// subscriber must go through the same T that raises it. The On... methods below raise them one
    /// each and skip the call when nobody has subscribed.
    /// </summary>
    public static event System.Action onAccountInfoUpdated;
    public static event System.Action onInventoryUpdated;
    public static event Action<GameEngineOfferItem> onOfferChanged;
    public static event Action<int> onPredefinedOfferChanged;
    public static event System.Action onOfferReceived;
    public static event System.Action onRewardReceived;
    public static event System.Action onTitleDataReceived;
    public static event Action<GameEnginePlayerAccountNotification> onNotificationReceived;
    public static event System.Action onVirtualCurrencyChanged;
    public static event Action<GameEngineItemDefinition> onItemPurchased;
    public static event System.Action onPlayerLogin;
    public static event Action<GameEnginePlayerAccountLoginResult> onPlayerLoginWithResult;
    public static event System.Action onRewardAvailable;
    public static event System.Action onReLoginRequired;

    /// <summary>
    /// Set to true by FormatError when PlayFab answers with InvalidSessionTicket; IsSessionInValid,
    /// the ErrorOnInvalidState overloads and IsReLoginRequired read it to refuse further calls or
    /// ask for a relogin.
    /// </summary>
    public bool invalidSession = false;
    /// <summary>
    /// Makes ReportRelogin log and send only the first relogin reason; Login sets it back to false,
    /// so the first failure after a new login is reported again.
    /// </summary>
    bool reloginReasonReported = false;
    /// <summary>
    /// Checked first by IsReLoginRequired, ahead of connectivity, session state and session age.
    /// </summary>
    public bool invalidGameVersion = false;

    /// <summary>
    /// Local time of the last successful login; MinValue means no login yet, and IsReLoginRequired
    /// then skips the session-age test.
    /// </summary>
    public DateTime loginTime = DateTime.MinValue;
    /// <summary>
    /// Seconds after loginTime at which IsReLoginRequired reports LoginTimeExpired; with the
    /// default 30, LoginCheck flags a relogin on the first tick more than 30 seconds after login.
    /// </summary>
    public int loginSessionDurationInSeconds = 30;
    public string requiredGameVersion = "0.0.0";
    public string recommendedGameVersion = "0.0.0";
    /// <summary>
    /// Downloaded avatar sprites keyed by the URL exactly as the caller passed it, before escaping;
    /// filled by GetAvatarFromURL_ and read by GetAvatarFromURL.
    /// </summary>
    public Dictionary<string, Sprite> avatarCache;

    /// <summary>
    /// Configured currencies; InitializeCurrency copies them into dictCurrencyConfiguration and
    /// listPurchaseCurrencies, and the array order decides which entry
    /// GetCurrencyConfiguration(bundle) finds first.
    /// </summary>
    public GameEnginePlayerAccountCurrencyConfiguration [] currencyConfiguration;
    public Dictionary<string, GameEnginePlayerAccountCurrencyConfiguration> dictCurrencyConfiguration;
    /// <summary>
    /// Short names of every configured currency, used by CanPurchaseAnyItemWithCashVirtualCurrency
    /// as its currency filter.
    /// </summary>
    public List<string> listPurchaseCurrencies;

    /// <summary>
    /// Guard so only one GetEventCollections request runs at a time; UpdateEventCollections sets it
    /// and both its success and failure callbacks clear it.
    /// </summary>
    public bool isUpdatingEventCollections;

    /// <summary>
    /// A plain static delegate field rather than an event, so any code can assign or invoke it;
    /// UpdateEventCollections calls it after a changed server list has replaced the local one.
    /// </summary>
    public static System.Action onEventCollectionsUpdated;

    // DEBUG aid.
    public List<string> DEBUG_ExpireEvents;

    // purchase callback
    public Action<GameEnginePurchaseItemResult> purchaseItemSuccess;
    /// <summary>
    /// These two hold the callbacks of the single purchase in progress. SetPurchaseCallbacks
    /// overwrites both and PerformPurchaseCallback or PerformPurchaseCallbackFailed clears both, so
    /// a second purchase started before the first completes takes over the result of the first.
    /// </summary>
    public Action<GameEnginePlayerAccountErrorPurchase> purchaseItemFailed;

    // caching
    public Dictionary<string, GameEnginePlayerAccountLeaderboardResults> leaderboardCache;
    /// <summary>
    /// Per-leaderboard reset times filled by GetResetTime; a cached time still in the future is
    /// answered without a server call.
    /// </summary>
    public Dictionary<string, DateTime> leaderboardCacheResetTime;

    /// <summary>
    /// Player id that was logged in when Login was last called, captured before the PlayFab session
    /// is invalidated.
    /// </summary>
    public string lastLoggedInUserID = null;
    /// <summary>
    /// Receives status strings from LoginStatus, such as CONNECTING at the start of Login.
    /// </summary>
    public System.Action<string> onLoginStatusCallback;

    /// <summary>
    /// Both lists are recreated empty by GetTitleNews; titleNews is then filled from the news feed
    /// and playerNotifications by UpdateNotifications, which expects the list to exist already.
    /// </summary>
    public List<GameEnginePlayerAccountNotification> titleNews;
    public List<GameEnginePlayerAccountNotification> playerNotifications;
    public List<string> notificationShownInSession;

    /// <summary>
    /// Replaced with the Items singleton's current offer list on each UpdateOffers; the offer
    /// rotation and the next and previous lookups walk it in list order.
    /// </summary>
    public List<GameEngineOfferItem> availableOffers = new List<GameEngineOfferItem>();
    public List<GameEngineRewardItem> availableRewards = new List<GameEngineRewardItem>();
    /// <summary>
    /// Offer currently on the offer button, or null while no offer or a predefined offer is shown.
    /// </summary>
    public GameEngineOfferItem activeOffer;
    /// <summary>
    /// countPredefinedOffers is how many predefined offers exist, and nextPredefinedOfferIndex is
    /// the index of the next one OnPredefinedOfferSelected will show; the one on screen is
    /// therefore nextPredefinedOfferIndex - 1, as UpdateActiveOffer assumes.
    /// </summary>
    public int countPredefinedOffers;
    public int nextPredefinedOfferIndex;

    /// <summary>
    /// Stores by id, created by AddStore and filled asynchronously by UpdateStores.
    /// </summary>
    public List<GameEngineStore> stores;

    /// <summary>
    /// Title-wide configuration, replaced wholesale by TitleDataReceived and read for network
    /// rates, leaderboard max age, offer timing, store ids and event collections.
    /// </summary>
    public PlayerAccountTitleData titleData;

    /// <summary>
    /// Builds the caches and collections, hooks the in-app purchase results, starts Facebook when
    /// the build supports it, and only then begins the LoginCheck loop.
    /// </summary>
    public virtual void Awake()
    {
        // The own profile is constructed with true; GetPlayerProfile builds other players'
        // profiles with false.
        userProfile = new PlayerAccountProfile(true);
        catalogItems = new List<CatalogItem>();

        // The avatar cache, title data, currency tables, leaderboard caches, event hook and stores
        // are created before the purchase hooks and the LoginCheck loop start, so code that runs
        // later does not find them null.
        InitializeAvatarCache();
        InitializeTitleData();
        InitializeCurrency();
        InitializeLeaderboard();
        InitializeEvents();
        CreateStores();

        // Real-money purchases finish here rather than in PurchaseItem: the store raises these
        // events later, and OnValidatePurchaseSuccess or OnProductPurchaseFailed completes the
        // pending purchase callbacks.
        GameEngineInAppPurchase.productPurchasedEvent += OnValidatePurchaseSuccess;
        GameEngineInAppPurchase.productFailedEvent += OnProductPurchaseFailed;

        // Only initializes and activates the Facebook app here; any exception from the SDK is
        // swallowed so Awake still reaches the LoginCheck loop.
        if (GameEngine.buildConfiguration.isFacebookSDKSupported)
        {
            try
            {
                if (!Facebook.Unity.FB.IsInitialized)
                {
                    Facebook.Unity.FB.Init
                    (
                        delegate ()
                        {
                            if (Facebook.Unity.FB.IsInitialized)
                            {
                                Facebook.Unity.FB.ActivateApp();
                            }
                        }
                    );
                }
            } catch (Exception) { }
        }

        // Runs LoginCheck at once and then once per second for the life of this component, so a
        // relogin condition raises onReLoginRequired within about a second.
        InvokeRepeating("LoginCheck", 0.0f, 1.0f);

    }

    /// <summary>
    /// Reports no internet either when Unity sees no network or when the GameProfile singleton asks
    /// to simulate offline mode, so offline handling can be exercised on a connected device.
    /// </summary>
    public virtual bool InternetReachable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (GameEngineSingleton<GameProfile> .Instance.simulateOfflineMode)
        {
            return false;
        }

        return true;
    }

    #region GameEnginePlayerAccount User Account Info Handling

    /**
     * called by login result callback
     */ 
    public virtual void OnPlayerLoggedIn(GameEnginePlayerAccountLoginResult loginResult)
    {
        // Local clock time, compared with DateTime.Now in IsReLoginRequired to measure the session
        // age.
        this.loginTime = DateTime.Now;
    }

    /// <summary>
    /// Triggers the 'onAccountInfoUpdated' event that alerts all subscribers.
    /// </summary>
    public virtual void OnAccountInfoUpdated()
    {
        // Raised after economy updates, after statistics arrive in cloud script results and after
        // a new local avatar has been downloaded.
        if (onAccountInfoUpdated != null) onAccountInfoUpdated();
    }

    public virtual void OnInventoryUpdated()
    {
        if (onInventoryUpdated != null)
        {
            onInventoryUpdated();
        }
    }

    public virtual void OnOfferChanged(GameEngineOfferItem offer)
    {
        if (onOfferChanged != null)
        {
            onOfferChanged(offer);
        }
    }

    public virtual void OnPredefinedOfferChanged(int index)
    {
        if (onPredefinedOfferChanged != null)
        {
            onPredefinedOfferChanged(index);
        }
    }

    public virtual void OnOfferRecevied()
    {
        if (onOfferReceived != null)
        {
            onOfferReceived();
        }
    }

    public virtual void OnRewardReceived()
    {
        if (onRewardReceived != null)
        {
            onRewardReceived();
        }
    }

    public virtual void OnNotificationReceived(GameEnginePlayerAccountNotification notification)
    {
        if (onNotificationReceived != null)
        {
            onNotificationReceived(notification);
        }
    }

    public virtual void OnTitleDataReceived()
    {
        // The title data object is told first so its own state is ready before subscribers run;
        // one subscriber is EventsTitleDataReceived, added in InitializeEvents.
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null)
        {
            GameEngineSingleton<PlayerAccount>.Instance.titleData.OnTitleDataReceived();
        }

        if (onTitleDataReceived != null)
        {
            onTitleDataReceived();
        }
    }

    /// <summary>
    /// An publisher event that trigger when user need to invoke a relogin as login isn't valid anymore like
    /// connection reachability etc.
    /// </summary>
    public virtual void ReLoginRequired()
    {
        // LoginCheck calls this on every one-second tick while IsReLoginRequired stays true, so
        // subscribers can be called many times for one lost session.
        if (onReLoginRequired != null)
        {
            onReLoginRequired();
        }
    }

    public virtual void OnPlayerLogin(GameEnginePlayerAccountLoginResult result)
    {
        // Both forms are raised: the parameterless event first, then the one carrying the login
        // result.
        if (onPlayerLogin != null)
        {
            onPlayerLogin();
        }

        if (onPlayerLoginWithResult != null)
        {
            onPlayerLoginWithResult(result);
        }
    }

    /// <summary>
    /// Writes the given key and value to the player's public user data on the server.
    /// </summary>
    public virtual void UpdatePlayerData(string key, string value)
    {
        Debug.Log("lumo--更新玩家的数据：" + key + "值：" + value);
        // Unlike the dictionary overload, this one sends without checking the login state; the
        // pair is written with Public permission.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateUserData
        (
            new Dictionary<string, string>() { { key, value } },
            "Public"
        );
    }

    /// <summary>
    /// Writes the given data to the player's public user data on the server, if the player is logged in.
    /// </summary>
    public virtual void UpdatePlayerData(Dictionary<string, string> data, System.Action result = null, System.Action<PlayFabError> _error = null)
    {
        // When not logged in nothing is sent, and neither result nor _error is called.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateUserData(data, "Public", result, _error);
        }
    }

    public virtual string GetLocalUserData(string key, PlayerAccountProfile profile = null)
    {
        // Passing no profile reads the local player's own profile; another profile, such as one
        // from GetPlayerProfile, can be passed instead. Returns null when the key is absent.
        if (profile == null) profile = userProfile;

        if (profile.userData.ContainsKey(key))
        {
            return profile.userData[key];
        }
        return null;
    }

    public virtual string GetLocalReadOnlyUserData(string key, PlayerAccountProfile profile = null)
    {
        // Same lookup as GetLocalUserData, but over the read-only user data.
        if (profile == null) profile = userProfile;

        if (profile.userDataReadOnly.ContainsKey(key))
        {
            return profile.userDataReadOnly[key];
        }
        return null;
    }

    public virtual int GetPlayerStatisticValue(string key, int defaultValue, PlayerAccountProfile profile = null)
    {
        if (profile == null) profile = userProfile;

        int value;

        // A missing statistic returns defaultValue, so a caller passing 0 cannot tell an unset
        // statistic from a stored 0.
        if (profile.userStatistics.TryGetValue(key, out value))
        {
            return value;
        }

        return defaultValue;
    }

    public void UpdateAccountData(System.Action<GameEnginePlayerAccountUpdateAccountDataResult> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        // Refreshes userProfile from the server; the caller gets an empty result object or a
        // formatted error.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateAccountInfo(
            userProfile, 
            (result) =>
            {
                if (_result != null) _result(new GameEnginePlayerAccountUpdateAccountDataResult());
            }, 
            (error) => 
            {
                if (_error != null) _error(FormatError(error));
            });
        // The avatar download starts immediately, before the account info answer arrives, so it
        // uses the avatar URL from the profile as it is now.
        UpdateLocalUserAvatar();
    }

    #endregion

    #region Additional local economy data handling

    /// <summary>
    /// Null arguments mean that part is unchanged. A new inventory rebuilds item instances, rewards
    /// and offers; a new currency map also replaces the recharge times. The account-updated event
    /// and the offline snapshot run in every case.
    /// </summary>
    public virtual void UpdateLocalEconomy(List<ItemInstance> _userInventory, Dictionary<string, int> _userVirtualCurrency, Dictionary<string, VirtualCurrencyRechargeTime> _userVirtualCurrencyRechargeTimes)
    {
        if (_userInventory != null)
        {
            userProfile.userInventory = _userInventory;
            OnUserInventoryChanged();
        }

        if (_userVirtualCurrency != null)
        {
            userProfile.userVirtualCurrency = _userVirtualCurrency;
            // Recharge times are replaced together with the balances, even when the recharge-time
            // argument is null.
            userProfile.userVirtualCurrencyRechargeTimes = _userVirtualCurrencyRechargeTimes;
            OnVirtualCurrencyChanged();
        }

        OnAccountInfoUpdated();

        // Stores name, id and balances locally so offline mode has current values; it does nothing
        // while logged out.
        UpdateOfflineStorage();
    }

    #endregion

    #region Error handling

    /// <summary>
    /// Both single-argument overloads create a fresh base error and hand it to the two-argument
    /// forms, which also log it through HandleError.
    /// </summary>
    public virtual GameEnginePlayerAccountError FormatError(PlayFabError _error)
    {
        GameEnginePlayerAccountError error = new GameEnginePlayerAccountError();
        return FormatError(error, _error);
    }

    public virtual GameEnginePlayerAccountError FormatError (string errorMessage)
    {
        GameEnginePlayerAccountError error = new GameEnginePlayerAccountError();
        return FormatError(error, errorMessage);
    }

    public virtual GameEnginePlayerAccountError FormatError(GameEnginePlayerAccountError error, PlayFabError _error)
    {
        // Builds the message from PlayFab's text plus every detail list: for message Invalid input
        // with details Email: [bad, short] the result is Invalid input, a newline, then bad,
        // short. An empty message becomes Unknown Error before details are appended.
        string errorStr = _error.ErrorMessage;

        if (string.IsNullOrEmpty(errorStr))
        {
            errorStr = "Unknown Error";
        }

        if (_error.ErrorDetails != null)
        {
            foreach (var detail in _error.ErrorDetails)
            {
                errorStr += "\n" + string.Join(", ", detail.Value.ToArray());
            }
        }

        // The error object passed in is filled and returned, which is why callers can cast the
        // result back to the subclass they created, such as GameEnginePlayerAccountErrorPurchase.
        error.playFabError = _error;
        error.errorMessage = errorStr;

        // HandleError can strip the title id from errorMessage and logs the message.
        HandleError(error);

        // An invalid session ticket marks the session invalid, which afterwards blocks calls
        // through ErrorOnInvalidState and makes IsReLoginRequired report SessionExpired.
        if (_error.Error == PlayFabErrorCode.InvalidSessionTicket)
        {
            invalidSession = true;
        }

        return error;
    }

    public virtual GameEnginePlayerAccountError FormatError(GameEnginePlayerAccountError error, string errorMessage)
    {
        // Local failures such as missing login input have no PlayFab error, so playFabError is
        // left null.
        error.playFabError = null;
        error.errorMessage = errorMessage;

        HandleError(error);

        return error;
    }

    /// <summary>
    /// Each ErrorOnInvalidState overload returns true when the caller must stop: first when nobody
    /// is logged in, then when the session is marked invalid. They differ only in the error type
    /// given to the callback; this one builds a cloud-script error directly, without FormatError or
    /// logging.
    /// </summary>
    public virtual bool ErrorOnInvalidState (System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            if (_error != null) _error(new GameEnginePlayerAccountErrorExecuteCloudScript { errorMessage = "Player not logged in" });
            return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.IsSessionInValid())
        {
            if (_error != null) _error(new GameEnginePlayerAccountErrorExecuteCloudScript { errorMessage = "Invalid Session" });
            return true;
        }

        return false;
    }

    public virtual bool ErrorOnInvalidState(System.Action<GameEnginePlayerAccountError> _error)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            // The error goes through FormatError, so it is logged and cleaned of the title id.
            if (_error != null) _error(FormatError(GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GeneratePlayfabError("Player not logged in", PlayFabErrorCode.NotAuthenticated)));
            return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.IsSessionInValid())
        {
            if (_error != null) _error(FormatError(GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GeneratePlayfabError("Invalid session", PlayFabErrorCode.NotAuthenticated)));
            return true;
        }

        return false;
    }

    public virtual bool ErrorOnInvalidState(System.Action<PlayFabError> _error)
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            // Raw PlayFab errors are passed on without formatting or logging.
            if (_error != null) _error(GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GeneratePlayfabError("Player not logged in", PlayFabErrorCode.NotAuthenticated));
            return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.IsSessionInValid())
        {
            if (_error != null) _error(GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GeneratePlayfabError("Invalid session", PlayFabErrorCode.NotAuthenticated));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Silent form for periodic work that has no caller to inform.
    /// </summary>
    public virtual bool ErrorOnInvalidState()
    {
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.IsSessionInValid())
        {
            return true;
        }

        return false;
    }

    public virtual bool IsSessionInValid()
    {
        return invalidSession;
    }

    public virtual void HandleError(GameEnginePlayerAccountError error)
    {
        // Removes the title id from the message in all lower case and in all upper case: with a
        // title id of AB12, both ab12 and AB12 are removed, while a mixed-case Ab12 stays.
        if (error != null && error.errorMessage != null)
        {
            if (error.errorMessage.Contains(GameEngine.buildConfiguration.titleID.ToLower()))
            {
                error.errorMessage = error.errorMessage.Replace(GameEngine.buildConfiguration.titleID.ToLower(), string.Empty);
            }

            if (error.errorMessage.Contains(GameEngine.buildConfiguration.titleID.ToUpper()))
            {
                error.errorMessage = error.errorMessage.Replace(GameEngine.buildConfiguration.titleID.ToUpper(), string.Empty);
            }
        }

        Debug.Log ("GameEnginePlayerAccount: Error '" + error.errorMessage + "'");
    }

    #endregion

    #region Retrieve information about any player

    public virtual void GetPlayerProfile(string playerID, System.Action<PlayerAccountProfile> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        // A separate profile object receives the other player's account info, so userProfile is
        // untouched; _result gets that same object once the server answers.
        PlayerAccountProfile profile = new PlayerAccountProfile(false);
        profile.userPlayerAccountID = playerID;

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateAccountInfo(profile, (result) =>
        {
            if (_result != null) _result(profile);
        },
        (error) =>
        {
            if (_error != null) _error(FormatError(error));
        });
    }

    #endregion

    #region Load and update user pictures

    /// <summary>
    /// Builds JSON object text from string pairs. Values are inserted unquoted, so each must
    /// already be JSON text: key A with value 1 and key B with value "x" (quotes included) give
    /// {"A" : 1 , "B" : "x"}. Keys are quoted but not escaped.
    /// </summary>
    public string JSONDictionaryToJSONString(Dictionary<string, string> dict)
    {
        bool first = true;

        string jsonStr = "{";

        foreach (KeyValuePair<string, string> pair in dict)
        {
            // Empty or null values drop the whole pair, so their keys are absent from the output
            // rather than null.
            if (string.IsNullOrEmpty(pair.Value)) continue;

            // first keeps the separator off the first written pair, also when earlier pairs were
            // skipped.
            if (!first) jsonStr += " , ";
            jsonStr += "\"" + pair.Key + "\" : " + pair.Value;
            first = false;
        }

        jsonStr += "}";

        return jsonStr;
    }

    /// <summary>
    /// Called from Awake; the avatar methods assume avatarCache is set.
    /// </summary>
    public void InitializeAvatarCache()
    {
        avatarCache = new Dictionary<string, Sprite>();
    }

    /// <summary>
    /// Create the download URL for the local account facebook image type.
    /// </summary>
    public string GetLocalUserAvatarURL()
    {
        // Picks by linked account in a fixed order: Facebook first, then Google Play, then Game
        // Center, the last two both asking the GameEngineGameCenter singleton. Returns null when
        // none applies, which GetAvatarFromURL answers with a null sprite.
        if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
        {
            // The own Facebook avatar is requested as a 128 by 128 square.
            return "https://graph.facebook.com/" + GameEngineSingleton<PlayerAccount>.Instance.userProfile.FacebookID() + "/picture?type=square&width=128&height=128";
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsGooglePlayAccount())
        {
            return GameEngineSingleton<GameEngineGameCenter>.Instance.GetAvatarURL();
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsGameCenterAccount())
        {
            return GameEngineSingleton<GameEngineGameCenter>.Instance.GetAvatarURL();
        }

        return null;
    }

    public void SetLocalUserAvatarURL()
    {
        string url = GetLocalUserAvatarURL();

        // Sends the URL to PlayFab as the player's avatar URL; success needs no action and failure
        // is only logged.
        if (!string.IsNullOrEmpty(url))
        {
            UpdateAvatarUrlRequest request = new UpdateAvatarUrlRequest();
            request.ImageUrl = url;

            PlayFabClientAPI.UpdateAvatarUrl(request, null, (error) =>
            {
               Debug.LogError("SetUserAvatarURL: failed to update avatar URL");
            });
        }
    }

    /// <summary>
    /// Coroutine that downloads with the legacy WWW class, turns the texture into a sprite, caches
    /// it under the unescaped URL and always ends by calling _result, with null on a download error
    /// or a missing texture.
    /// </summary>
    public static IEnumerator GetAvatarFromURL_(string url, System.Action<Sprite> _result)
    {
        Sprite _sprite = null;
        Texture2D _texture = null;

        // The URL is escaped for the request only; the cache key stays the raw string, matching
        // the lookup in GetAvatarFromURL.
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("GetAvatarFromURL_: failed to download '" + url + "' with " + www.error);
        }
        else
        {
            _texture = www.texture;

            if (_texture != null)
            {
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                _sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2());

                if (_sprite != null)
                {
                    // Two downloads of the same URL can be running when a second request came
                    // before the first finished; this check keeps Add from throwing on the
                    // duplicate key.
                    if (!GameEngineSingleton<PlayerAccount>.Instance.avatarCache.ContainsKey(url))
                    {
                        GameEngineSingleton<PlayerAccount>.Instance.avatarCache.Add(url, _sprite);
                    }
                }
            }
        }

        if (_result != null) _result(_sprite);
    }

    /// <summary>
    /// Resolves in one of three ways: an empty URL answers null at once, a cached URL answers the
    /// cached sprite at once, and anything else starts a download whose callback runs in a later
    /// frame. Callers must therefore cope with both immediate and delayed callbacks.
    /// </summary>
    public static void GetAvatarFromURL(string url, System.Action<Sprite> _result)
    {
        if (string.IsNullOrEmpty(url))
        {
            if (_result != null) _result(null);
            return;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.avatarCache.ContainsKey(url))
        {
            if (_result != null) _result(GameEngineSingleton<PlayerAccount>.Instance.avatarCache[url]);
            return;
        }

        // The coroutine runs on the PlayerAccount singleton, so this static method needs no
        // MonoBehaviour of its caller.
        GameEngineSingleton<PlayerAccount>.Instance.StartCoroutine(GetAvatarFromURL_(url, _result));
    }

    public void UpdateLocalUserAvatar()
    {
        // Only a successful download changes the profile; a null sprite leaves the current picture
        // in place.
        GetAvatarFromURL(GetLocalUserAvatarURL(), delegate (Sprite sprite)
        {
            if (sprite != null)
            {
                // The same file name is read back by GetCachedProfilePicture and deleted by
                // LogOut.
                GameEngineMisc.SaveTextureToFile(sprite.texture, "profileImage.png");
                userProfile.userProfilePicture = sprite;

                OnAccountInfoUpdated();
            }
        });
    }

    public static void GetUserFacebookAvatar(string facebookID, System.Action<Sprite> _result)
    {
        // Asks for the large picture type, unlike the fixed 128 pixel square of the own avatar;
        // both share the same URL cache.
        GetAvatarFromURL("https://graph.facebook.com/" + facebookID + "/picture?type=large", _result);
    }

    /// <summary>
    /// Retrieve and gets cached profile picture from the persistant data path.
    /// </summary>
	public void GetCachedProfilePicture(GameEnginePlayerAccountProfile profile)
    {
        // Loads the image saved by UpdateLocalUserAvatar; when no file exists the profile keeps
        // its current picture.
        Texture2D tex = GameEngineMisc.LoadTextureFromFile("profileImage.png");

        if (tex != null)
        {
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());

            if (sprite != null)
            {
                profile.userProfilePicture = sprite;
            }
        }
    }

    #endregion

    #region Dynamic and generic cloud script execute

    /// <summary>
    /// Fills the standard arguments only where the caller did not set them, so caller values win; a
    /// null dictionary becomes a new one. Platform defaults to Android on every build.
    /// </summary>
    public virtual Dictionary<string, object> ExecuteCloudScriptBuildArguments (Dictionary<string, object> arguments)
    {
        if (arguments == null) arguments = new Dictionary<string, object>();

        #region Standard parameters

        if (!arguments.ContainsKey("Platform"))
        {
            arguments.Add("Platform", "Android");
        }

        if (!arguments.ContainsKey("GameVersion"))
        {
            arguments.Add("GameVersion", GameEngine.buildConfiguration.gameVersion.ToString());
        }

        if (!arguments.ContainsKey("IsGuest"))
        {
            arguments.Add("IsGuest", GameEngineSingleton<PlayerAccount>.Instance.IsGuest());
        }

        if (!arguments.ContainsKey("IsFacebook"))
        {
            arguments.Add("IsFacebook", GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount());
        }

        #endregion

        return arguments;
    }

    /// <summary>
    /// Applies state a cloud script chose to return: inventory with currency, user data, read-only
    /// data, statistics and notifications, each only when its key is present. Values arrive as JSON
    /// text and are deserialized into the PlayFab client result types.
    /// </summary>
    public virtual void ExecuteCloudScriptParseResultArguments (Dictionary<string, object> dictionary)
    {
        #region Extract finally arrived / updated data

        // We can always return the results of an update on an account, this 
        // helps us update our account details on the local client.

        if (dictionary.ContainsKey("UserInventory"))
        {
            GetUserInventoryResult storeFrontCall = JsonWrapper.DeserializeObject<GetUserInventoryResult>(dictionary["UserInventory"].ToString());
            // Goes through UpdateLocalEconomy, so inventory, balances, offers, rewards and the
            // offline snapshot refresh together.
            UpdateLocalEconomy(storeFrontCall.Inventory, storeFrontCall.VirtualCurrency, storeFrontCall.VirtualCurrencyRechargeTimes);
        }
        
        if (dictionary.ContainsKey("UserData"))
        {
            GetUserDataResult playerData = JsonWrapper.DeserializeObject<GetUserDataResult>(dictionary["UserData"].ToString());
            userProfile.UpdateLocalUserData(playerData.Data);
        }

        if (dictionary.ContainsKey("UserReadOnlyData"))
        {
            GetUserDataResult playerData = JsonWrapper.DeserializeObject<GetUserDataResult>(dictionary["UserReadOnlyData"].ToString());
            userProfile.UpdateLocalUserReadOnly(playerData.Data);
        }

        if (dictionary.ContainsKey("UserStatistics"))
        {
            List<StatisticValue> statisticValues = JsonWrapper.DeserializeObject<List<StatisticValue>>(dictionary["UserStatistics"].ToString());
            if (statisticValues != null)
            {
                foreach (StatisticValue value in statisticValues)
                {
                    // Statistics are merged by name: returned values overwrite, and statistics not
                    // returned stay as they were.
                    userProfile.userStatistics[value.StatisticName] = value.Value;
                }
            }

            // The account-updated event is raised even when the statistics list was null.
            GameEngineSingleton<PlayerAccount>.Instance.OnAccountInfoUpdated();
        }

        // A Notifications entry that is present but null is skipped.
        if (dictionary.ContainsKey("Notifications") && dictionary["Notifications"] != null)
        {
            UpdateNotifications(dictionary["Notifications"].ToString());
        }

        #endregion
    }

    //* Dynamic and generic call a cloud script method
	public void ExecuteCloudScript (string methodName, Dictionary<string, object> arguments_, System.Action<GameEnginePlayerAccountExecuteCloudScriptResult, Dictionary<string, object>> _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        Dictionary<string, object> arguments;

        if (arguments_ == null)
        {
            arguments = new Dictionary<string, object>();
        }
        else
        {
            // Make a copy if this argument dictionary since we might change its content.
            arguments = new Dictionary<string, object>(arguments_);
        }

        // Iteration starts at 0, and the same copied dictionary is reused for every round.
        this.ExecuteCloudScriptIterate<Dictionary<string, object>>(methodName, arguments, _result, _error, 0);
    }

    /// <summary>
    /// Same as the untyped overload, but the result is deserialized into the caller's type
    /// parameter, for example GameEnginePlayerAccountGetHistoryResult in GetEventHistory.
    /// </summary>
    public void ExecuteCloudScript<JSONObject> (string methodName, Dictionary<string, object> arguments_, System.Action<GameEnginePlayerAccountExecuteCloudScriptResult, JSONObject> _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        Dictionary<string, object> arguments;

        if (arguments_ == null)
        {
            arguments = new Dictionary<string, object>();
        }
        else
        {
            // Make a copy if this argument dictionary since we might change its content.
            arguments = new Dictionary<string, object>(arguments_);
        }

        this.ExecuteCloudScriptIterate<JSONObject>(methodName, arguments, _result, _error, 0);
    }

    /// <summary>
    /// Calls the named script; while its result holds an Iterate key it calls again with the same
    /// arguments and Iteration raised by one. Each round's data is applied locally, but only the
    /// last result reaches _result. Example: round 0 returns Iterate and round 1 does not, so the
    /// script runs twice and _result gets round 1.
    /// </summary>
    public void ExecuteCloudScriptIterate<JSONObject>(string methodName, Dictionary<string, object> arguments, System.Action<GameEnginePlayerAccountExecuteCloudScriptResult, JSONObject> _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error, int iteration)
    {
        // Overwrites the key each round, so the server sees 0, 1, 2 and so on.
        arguments["Iteration"] = iteration;

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.ExecuteCloudScript(methodName, arguments, delegate (ExecuteCloudScriptResult result)
        {
            // The cloud script logs are returned with every call, no matter if it had errors or not.
            // They are passed on to the client log.

            if (result.Logs != null)
            {
                foreach(LogStatement statement in result.Logs)
                {
                    Debug.LogWarning("ExecuteCloudScript (#" + iteration + ": " + methodName + "): " + statement.Message);
                }
            }

            // Script errors come back inside a successful response; they become a
            // CloudScriptAPIRequestError naming the method, are logged with stack and logs, and
            // are passed to _error.
            if (result.Error != null)
            {
                GameEnginePlayerAccountErrorExecuteCloudScript error = new GameEnginePlayerAccountErrorExecuteCloudScript();
                error.errorMessage = "Script Execution Error, " + result.Error.Error + " , " + result.Error.Message;
                error.playFabError = new PlayFabError();
                error.playFabError.Error = PlayFabErrorCode.CloudScriptAPIRequestError;
                error.playFabError.ErrorMessage = methodName +  "(), " + result.Error.Error;

                string logs = string.Empty;
                if (result.Logs != null)
                {
                    foreach (LogStatement statement in result.Logs)
                    {
                        logs = logs + statement.ToString() + "\n";
                    }
                }
                Debug.LogError ("GameEnginePlayerAccount: '" + methodName + "' Error '" + error.errorMessage + "'.\nStack: " + result.Error.StackTrace + "\nLogs: " + logs);

                if (_error != null)
                {
                    _error(error);
                }
            }
            else
            {
                // RESULTS //
                
                if (result.FunctionResult != null)
                {
                    string resultString = result.FunctionResult.ToString();

                    // FunctionResult is rendered to JSON text and deserialized into the requested
                    // type.
                    JSONObject resultArguments = JsonWrapper.DeserializeObject<JSONObject>(resultString);

                    // Only results that are a Dictionary<string, object> go through local parsing
                    // and the Iterate check; for other types the as-cast yields null and the
                    // result goes straight to _result.
                    var resultDictionary = resultArguments as Dictionary<string, object>;
                    if(resultDictionary != null)
                    {
                        ExecuteCloudScriptParseResultArguments(resultDictionary);

                        if (resultDictionary.ContainsKey("Iterate"))
                        {
                            ExecuteCloudScriptIterate<JSONObject>(methodName, arguments, _result, _error, iteration + 1);
                            return;
                        }
                    }
                    
                    if (_result != null)
                    {
                        _result(new GameEnginePlayerAccountExecuteCloudScriptResult(), resultArguments);
                    }
                }
                else
                {
                    // A script without a return value answers with the default of JSONObject,
                    // which is null for reference types.
                    if (_result != null) _result(new GameEnginePlayerAccountExecuteCloudScriptResult(), default(JSONObject));
                }
            }
        },
        delegate (PlayFabError error)
        {
            if (_error != null)
            {
                GameEnginePlayerAccountErrorExecuteCloudScript errorExecute = new GameEnginePlayerAccountErrorExecuteCloudScript();
                // Transport failures pass through FormatError, which fills and returns the same
                // object, so the cast back to the cloud-script error type holds.
                errorExecute = (GameEnginePlayerAccountErrorExecuteCloudScript)FormatError(errorExecute, error);
                _error(errorExecute);
            }
        });
    }

    #endregion

    #region Event collection

    /// <summary>
    /// Rebuilds the lookup dictionary and the short-name list from the configured array.
    /// </summary>
    public void InitializeCurrency()
    {
        listPurchaseCurrencies = new List<string>();
        dictCurrencyConfiguration = new Dictionary<string, GameEnginePlayerAccountCurrencyConfiguration>();

        foreach (GameEnginePlayerAccountCurrencyConfiguration configuration in currencyConfiguration)
        {
            // Dictionary.Add throws on a repeated short name, so each configured currency needs
            // its own short name.
            dictCurrencyConfiguration.Add(configuration.shortName, configuration);
            listPurchaseCurrencies.Add(configuration.shortName);
        }
    }

    public GameEnginePlayerAccountCurrencyConfiguration GetCurrencyConfiguration (string currencyCode)
    {
        // An unknown currency code returns null.
        if (dictCurrencyConfiguration.ContainsKey(currencyCode))
        {
            return dictCurrencyConfiguration[currencyCode];
        }

        return null;
    }

    public GameEnginePlayerAccountCurrencyConfiguration GetCurrencyConfiguration (Dictionary<string, uint> bundledCurrencies)
    {
        // Returns the first configuration, in array order, whose short name is in the bundle: for
        // a bundle holding the second and third configured currencies, the second is returned.
        foreach (GameEnginePlayerAccountCurrencyConfiguration configuration in currencyConfiguration)
        {
            if (bundledCurrencies.ContainsKey(configuration.shortName))
            {
                return configuration;
            }
        }

        return null;
    }

    public virtual void InitializeEvents()
    {
        // Subscribes to the static onTitleDataReceived event, so event collections refresh each
        // time title data arrives.
        onTitleDataReceived += EventsTitleDataReceived;
    }

    public virtual void EventsTitleDataReceived()
    {
        // Does nothing until title data carries event collections.
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            CancelInvoke("PeriodicallyUpdateExpiredEventCollections");
            // Restarts the expiry poll with EventsUpdateRate seconds as both first delay and
            // period; cancelling first keeps repeated title data from stacking timers.
            InvokeRepeating("PeriodicallyUpdateExpiredEventCollections", GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.EventsUpdateRate, GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.EventsUpdateRate);
            // Marking every local collection as changed makes EventCollectionChanged answer true
            // for any server collection, so the next server list is accepted even if it matches
            // the local one.
            DirtyAllEventCollections(true);
            UpdateEventCollections();
        }
    }

    public virtual void PeriodicallyUpdateExpiredEventCollections()
    {
        // The poll is skipped while logged out or with an invalid session.
        if (ErrorOnInvalidState()) 
        {
            return;
        }

        // Check local collections.
        bool needToCheckCollections = false;

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections)
            {
                // One expired collection is enough to ask the server; the loop does not stop
                // early.
                if (eventCollection.HasExpired())
                {
                    needToCheckCollections = true;
                }
            }
        }

        if (needToCheckCollections)
        {
            UpdateEventCollections();
        }
    }

    /// <summary>
    /// Determines whether local event collections (event invitations) have expired since last check.
    /// </summary>
    /// <returns><c>true</c> if this instance has any event collection expired; otherwise, <c>false</c>.</returns>
    public bool HasAnyEventCollectionExpired()
    {
        // Reads titleData directly, unlike the periodic check, and tests HasEventCollectionExpired
        // rather than HasExpired.
        if (titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in titleData.EventCollections)
            {
                if (eventCollection.HasEventCollectionExpired())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets helper for events to its children.
    /// </summary>
    public virtual void ParseEventCollections()
    {
        if (titleData.EventCollections != null)
        {
            // Every configuration gets a back-reference to its collection before the second pass
            // lets expired configurations update their leaderboard reset time.
            foreach (EventCollection eventCollection in titleData.EventCollections)
            {
                foreach (EventConfiguration eventConfig in eventCollection.EventConfigurations)
                {
                    eventConfig.eventCollection = eventCollection;
                }
            }

            // Post fix local collection of expirion of a events.
            foreach (EventCollection eventCollection in titleData.EventCollections)
            {
                foreach (EventConfiguration eventConfig in eventCollection.EventConfigurations)
                {
                    if (eventConfig.HasExpired()) eventConfig.UpdateLeaderboardResetTime();
                }
            }
        }
    }

    /// <summary>
    /// Answers if a incomming collection is differnt from the local title dates events.
    /// </summary>
    /// <returns><c>true</c> if it differs or is new, <c>false</c> otherwise.</returns>
    public bool EventCollectionChanged (EventCollection eventCollection)
    {
        // A server collection counts as changed when any local collection is still marked changed,
        // when no local collection has its name (it is then also marked new), or when a same-named
        // local one differs in ResetNext or in whether an event configuration has expired.
        bool hasMatch = false;

        foreach (EventCollection eventCollectionLocal in titleData.EventCollections)
        {
            // Any dirty local collection answers true at once, before names are compared.
            if (eventCollectionLocal.hasChanged)
            {
                return true;
            }

            if (eventCollection.Name == eventCollectionLocal.Name)
            {
                hasMatch = true;

                if (eventCollection.ResetNext != eventCollectionLocal.ResetNext)
                {
                    return true;
                }

                if (eventCollection.HasEventConfigurationExpired() != eventCollectionLocal.HasEventConfigurationExpired())
                {
                    return true;
                }
            }
        }

        // New ?
        if (!hasMatch) 
        {
            eventCollection.SetNew(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Answers if the incomming event collection differs from local title data events.
    /// </summary>
    /// <returns><c>true</c> if the event collection differs from local title, <c>false</c> otherwise.</returns>
    /// <param name="_eventCollections">Event collections.</param>
    public bool EventCollectionsChanged (List<EventCollection> _eventCollections)
    {
        // Returns true when an incoming collection changed or is new, or when a local collection
        // has no incoming counterpart by name; incoming collections that changed are flagged with
        // hasChanged.
        bool hasChanges = false;

        foreach (EventCollection eventCollection in _eventCollections)
        {
            // Remember existing reset times from local title data.
            eventCollection.SetCachedExpireTimeForEvents();

            if (EventCollectionChanged (eventCollection))
            {
                eventCollection.hasChanged = true;
                hasChanges = true;
            }
        }

        // Check if local collections has been removed ?
        foreach (EventCollection eventCollectionLocal in titleData.EventCollections)
        {
            // A local name missing from the server list means that collection was removed.
            bool hasMatch = false;

            foreach (EventCollection eventCollection in _eventCollections)
            {
                if (eventCollection.Name == eventCollectionLocal.Name)
                {
                    hasMatch = true;
                }
            }

            if (!hasMatch)
            {
                hasChanges = true;
            }
        }

        return hasChanges;
    }

    /// <summary>
    /// Called with true to force the next comparison to accept the server list, and with false once
    /// a list has been accepted.
    /// </summary>
    public void DirtyAllEventCollections(bool dirty)
    {
        if (titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in titleData.EventCollections)
            {
                eventCollection.hasChanged = dirty;
            }
        }
    }

    /// <summary>
    /// Gets the event collections from server.
    /// </summary>
    /// <param name="_success">Callback with the result arguments</param>
    /// <param name="_result">Callback if the call failed</param>
    public void GetEventCollections(System.Action<Dictionary<string, object>> _success, System.Action _result)
    {
        // Calls the cloud script GetEventCollections with no extra arguments; _success gets the
        // parsed result dictionary, null when the script returns nothing, and _result is called
        // without detail on any failure.
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("GetEventCollections", null, delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
        {
            _success(resultArguments);
        },
        delegate (GameEnginePlayerAccountErrorExecuteCloudScript error) 
        {
            _result();
        });
    }

    /// <summary>
    /// Runs in players account and will update event for matching collections in titleData. First
    /// player account collections are matched against titleData collections names, then the reset time
    /// is checked for each contains match, and if not matching the local is synched with the collection
    /// based of collection name.
    /// </summary>
    public void UpdateEventCollections()
    {
        // Returns early while logged out, with an invalid session, or while a request is already
        // running.
        if (ErrorOnInvalidState())
        {
            return;
        }

        if (isUpdatingEventCollections) 
        {
            return;
        }

        // set lock.
        isUpdatingEventCollections = true;
        Debug.Log("GameEnginePlayerAccountEvents: Updating collections...");

        GetEventCollections(delegate (Dictionary<string, object> result)
        {
            // The lock is released before the result is examined, so a failure during parsing does
            // not leave it set.
            isUpdatingEventCollections = false;

            if (result != null && result.ContainsKey("EventCollections"))
            {
                // The server list is parsed from the JSON text of the EventCollections entry.
                List<EventCollection> eventCollections = JsonWrapper.DeserializeObject<List<EventCollection>>(result ["EventCollections"].ToString());

                if (EventCollectionsChanged(eventCollections))
                {
                    // The whole local list is replaced, then back-references and expiry fixes are
                    // applied, subscribers are told, and finally the change flags on the new list
                    // are cleared.
                    titleData.EventCollections = eventCollections;
                    ParseEventCollections();

                    if (onEventCollectionsUpdated != null) onEventCollectionsUpdated();
                    DirtyAllEventCollections(false);
                }
            }
        },
        delegate ()
        {
			isUpdatingEventCollections = false;
        });
    }

    #endregion

    #region Purchases and Inventory Management

    /// <summary>
    /// Gets the items virtual currency balance count within the virtual currency pool.
    /// </summary>
    public virtual int GetVirtualCurrencyBalance(string currencyID, PlayerAccountProfile profile = null)
    {
        if (profile == null) profile = userProfile;
        // A profile without a currency map reports 0 for every currency, the same as an unknown
        // currency id.
        if (profile.userVirtualCurrency == null) return 0;

        if (profile.userVirtualCurrency.ContainsKey(currencyID))
        {
            return profile.userVirtualCurrency[currencyID];
        }

        return 0;
    }

    /// <summary>
    /// Check to see if you can afford this item. uses the virtual currency chosen for the item.
    /// </summary>
    /// <returns><c>true</c>, if item is fundable, <c>false</c> otherwise.</returns>
    /// <param name="item">Catalog Item</param>
    public virtual bool IsItemFundable (GameEngineItemDefinition item, GameEngineStoreItemPrices prices)
    {
        // Fundable when the balance is at least the price: balance 100 against price 100 is true,
        // balance 99 is false.
        int balance = GetVirtualCurrencyBalance (prices.purchaseCurrencyID);

        if (balance >= prices.purchasePrice)
        {
            return true;
        }

        return false;
    }

    public virtual bool IsFundable(string currency, int price)
    {
        int balance = GetVirtualCurrencyBalance(currency);

        if (balance >= price)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Grant the player the free item.
    /// </summary>
    public virtual void GrantItem(GameEngineItemDefinition item, System.Action<GameEnginePlayerAccountGrantItemResult> _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        // Stops with an error callback when logged out or when the session is invalid.
        if (ErrorOnInvalidState(_error))
        {
            Debug.Log("lumo--购买的结果1");
            return;
        }
        Debug.Log("lumo--购买的结果");

        // The grant runs as the cloud script GrantItem with the item id; the result object carries
        // nothing, and any state the script returns is applied by the cloud script result parsing.
        ExecuteCloudScript
        (
            "GrantItem", new Dictionary<string, object>() { { "Item", item.itemID } },
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
            {
                if (_result != null) 
                {
                    Debug.Log("lumo--购买的结果2");
                    _result(new GameEnginePlayerAccountGrantItemResult());
                }
            },
            delegate(GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                Debug.Log("lumo--购买的结果3");
                if (_error != null) _error(error);
            }
        );
    }

    public virtual void OnItemPurchased(GameEngineItemDefinition itemDefinition)
    {
        if (onItemPurchased != null)
        {
            onItemPurchased(itemDefinition);
        }
    }

    public virtual void OnVirtualCurrencyChanged()
    {
        if (onVirtualCurrencyChanged != null)
        {
            onVirtualCurrencyChanged();
        }
    }

    public virtual void OnRewardAvailable()
    {
        if (onRewardAvailable != null)
        {
            onRewardAvailable();
        }
    }

    /// <summary>
    /// Called when catalog items received.
    /// </summary>
    public virtual void OnCatalogItemsReceived()
    {
        // Added to catalog, assign the catalog keys to the static definitions.
        foreach (PlayFab.ClientModels.CatalogItem catalogItem in GameEngineSingleton<PlayerAccount>.Instance.catalogItems)
        {
            // Each catalog item updates the local definition with the same item id; items without
            // one are created from the catalog item's ItemClass name and registered with Items.
            GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(catalogItem.ItemId);

            // If we already have an instance for this, simply overwrite it with new information...
            if (item != null)
            {
                item.OnCatalogItemReceived(catalogItem);
            }
            else
            {
                // If the item is not predefined in lokal aset data, try to create an item based of the catalog item. 
                if (!string.IsNullOrEmpty(catalogItem.ItemClass))
                {
                    // CreateInstance takes the class name as a string; when no such class exists
                    // or it is not a GameEngineItemDefinition, the result is null and the item is
                    // skipped.
                    item = ScriptableObject.CreateInstance(catalogItem.ItemClass) as GameEngineItemDefinition;

                    if (item != null) 
                    {
                        GameEngineSingleton<Items>.Instance.AddItem(item);
                        item.OnCatalogItemReceived(catalogItem);
                    }
                }
            }
        }
    }

    public virtual void SetPurchaseCallbacks (System.Action<GameEnginePurchaseItemResult> _result, System.Action<GameEnginePlayerAccountErrorPurchase> _error)
    {
        purchaseItemSuccess = _result;
        purchaseItemFailed = _error;
    }

    public virtual void PerformPurchaseCallbackFailed(GameEnginePlayerAccountErrorPurchase error)
    {
        // The callback is copied to a local and both fields are cleared before it runs, so the
        // callback itself can start a new purchase without its new callbacks being wiped.
        Action<GameEnginePlayerAccountErrorPurchase> purchaseItemFailed_ = purchaseItemFailed;
        purchaseItemSuccess = null;
        purchaseItemFailed = null;

        if (purchaseItemFailed_ != null) purchaseItemFailed_(error);
    }

    public virtual void PerformPurchaseCallback(GameEnginePurchaseItemResult result)
    {
        Action<GameEnginePurchaseItemResult> purchaseItemSuccess_ = purchaseItemSuccess;
        purchaseItemSuccess = null;
        purchaseItemFailed = null;

        if (purchaseItemSuccess_ != null) purchaseItemSuccess_(result);
    }

    /// <summary>
    /// General Method for handling item purchase or redeeming. Item can be
    /// a unique item or static catalog item.
    /// </summary>
    public virtual void PurchaseItem(GameEngineStoreItem storeItem, System.Action<GameEnginePurchaseItemResult> _result, System.Action<GameEnginePlayerAccountErrorPurchase> _error)
    {
        Debug.Log("lumo--PlayerAccount--PurchaseItem:" + storeItem.itemDefinition.itemID +"价格："+ storeItem.prices);
        // Callbacks are stored rather than passed down because real-money purchases complete
        // later, through the store events handled in OnValidatePurchaseSuccess and
        // OnProductPurchaseFailed.
        SetPurchaseCallbacks(_result, _error);

        // The prices decide the route: a virtual-currency price buys through PlayFab right away,
        // anything else goes to the platform store.
        if (storeItem.prices.purchaseWithVirtualCurrency)
        {
            Debug.Log("lumo--购买1");
            // Just purchase the item with in game currency.
            PurchaseItemWithVirtualCurrency(storeItem.itemDefinition, storeItem.prices, storeItem);
        }
        else if (storeItem != null)
        {
            Debug.Log("lumo--购买2");
            // Purchase the item with real money.
            PurchaseItemWithRealCurrency(storeItem.itemDefinition, storeItem.prices, storeItem);
        }
        else
        {
            Debug.Log("lumo--购买3");
            PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), "Item is not purchasable"));
        }
    }

    /// <summary>
    /// General Method for handling item purchase or redeeming. Item can be
    /// a unique item or static catalog item.
    /// </summary>
    public virtual void PurchaseItem(GameEngineItemDefinition itemDefinition, System.Action<GameEnginePurchaseItemResult> _result, System.Action<GameEnginePlayerAccountErrorPurchase> _error)
    {
        SetPurchaseCallbacks(_result, _error);

        // This overload uses the definition's catalog prices and passes no store item.
        if (itemDefinition.catalogPrices.purchaseWithVirtualCurrency)
        {
            // Just purchase the item with in game currency.
            PurchaseItemWithVirtualCurrency(itemDefinition, itemDefinition.catalogPrices, null);
        }
        else if (itemDefinition != null)
        {
            // Purchase the item
            PurchaseItemWithRealCurrency(itemDefinition, itemDefinition.catalogPrices, null);
        }
        else
        {
            PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), "Item is not purchasable - no fit"));
        }
    }

    private void PurchaseItemWithVirtualCurrency (GameEngineItemDefinition itemDefinition, GameEngineStoreItemPrices prices, GameEngineStoreItem storeItem)
    {
        // PlayFab performs the purchase with the given prices and optional store item; on success
        // analytics records the spend and the caller is told, on failure an insufficient-funds
        // error is flagged before formatting.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.PurchaseItem(itemDefinition, prices, storeItem,
            delegate (PurchaseItemResult result)
            {
                // The price is reported as a negative change: a 50 coin item records -50 in that
                // currency.
                GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(-prices.purchasePrice, prices.purchaseCurrencyID, itemDefinition);

                // OnItemPurchased and the success callback run only while a success callback is
                // still pending.
                if (purchaseItemSuccess != null)
                {
                    GameEnginePurchaseItemResult purchaseResult = new GameEnginePurchaseItemResult();
                    OnItemPurchased(itemDefinition);
                    PerformPurchaseCallback(purchaseResult);
                }
            },
            delegate (PlayFabError error)
            {
                GameEnginePlayerAccountErrorPurchase errorPurchase = new GameEnginePlayerAccountErrorPurchase();

                if (error.Error == PlayFabErrorCode.InsufficientFunds)
                {
                    // Lets the caller tell a lack of funds apart from other purchase errors.
                    errorPurchase.insufficientFunds = true;
                }

                PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(errorPurchase, error));
            }
        );
    }

    private void PurchaseItemWithRealCurrency(GameEngineItemDefinition itemDefinition, GameEngineStoreItemPrices prices, GameEngineStoreItem storeItem)
    {
        // checkOnly is true so an active menu spinner cannot mask an expired session; the purchase
        // then fails with Session expired instead of opening the store.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, true))
        {
            Debug.Log("lumo--购买结果1");
            GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseFailed(itemDefinition.itemID, "Session already expired");

            PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), "Session expired"));
            return;
        }

        // Track the invoked purchase.
        if (itemDefinition != null && itemDefinition.itemID != null)
        {
            Debug.Log("lumo--购买结果2");
            // Writes a PlayFab player event for the started purchase with the item, its in-app
            // product id, the session play time and the current menu location.
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments.Add("Item", itemDefinition.itemID);
            arguments.Add("InAppItem", itemDefinition.GetInAppItem());
            arguments.Add("SessionTime", GameEngineSingleton<GameEngineStorage>.Instance.playedSecondsSession);
            GameEngineMenuManager.AddMenuLocationData(arguments);
            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_realmoney_purchase_invoked", arguments);
        }

        // Start the store purchase for the in-app item.
        string error = string.Empty;
        // PurchaseProduct only starts the store flow and fills error when it cannot; the outcome
        // arrives later through the purchase events subscribed in Awake.
        if (!GameEngineSingleton<GameEngineInAppPurchase>.Instance.PurchaseProduct (itemDefinition.GetInAppItem(), ref error))
        {
            Debug.Log("lumo--购买结果3");
            GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseFailed(itemDefinition.itemID, "Item is not purchasable: " + error);

            PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), "Item is not purchasable: " + error));
        }
        else
        {
            Debug.Log("lumo--购买结果4");
            // This event records that the store flow started, not that payment succeeded; the
            // final outcome is written through WritePurchaseEvent.
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments.Add("InAppItem", itemDefinition.GetInAppItem());
            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_realmoney_purchase_success", arguments);
        }
    }

    /// <summary>
    /// Writes the in app purchase event - either as successful purchase, or as failed purchase.
    /// </summary>
    /// <param name="success">If set to <c>true</c> success.</param>
    /// <param name="product">Product identifier.</param>
    /// <param name="reason">Optional reason.</param>
    public void WritePurchaseEvent (bool success, string product, string reason = null)
    {
        // No event is written while logged out or with an invalid session.
        if (ErrorOnInvalidState ())
        {
            return;
        }

        Dictionary<string, object> arguments = new Dictionary<string, object>();
        // Result is Success or Error, Reason is added only when given, and session time and menu
        // location are attached.
        arguments.Add("Item", product);

        if (success)
        {
            arguments.Add("Result", "Success");
        }
        else
        {
            arguments.Add("Result", "Error");
        }

        if (!string.IsNullOrEmpty(reason))
        {
            arguments.Add("Reason", reason);
        }

        arguments.Add("SessionTime", GameEngineSingleton<GameEngineStorage>.Instance.playedSecondsSession);
        GameEngineMenuManager.AddMenuLocationData(arguments);
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_realmoney_purchase_result", arguments);
    }

    /// <summary>
    /// Callback as a store purchase succeeded; validates the receipt.
    /// </summary>
    /// <param name="result">Store purchase result.</param>
    public void OnValidatePurchaseSuccess(GameEngineInAppPurchaseProductResult result)
    {
        GameEnginePurchaseItemResult purchaseResult = new GameEnginePurchaseItemResult();
        // The definition is looked up by the store product id so OnItemPurchased can report which
        // item was bought.
        GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByInAppItem(result.productId);

        // Also write a purchase event.
        WritePurchaseEvent(true, result.productId, "IAP Store item");

        // The receipt is validated on PlayFab before the purchase is confirmed or reported.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.ValidateReceipt(result,
            delegate ()
            {
                WritePurchaseEvent(true, result.productId, "Validate Success");

                // Remove the current purchase from the Unity IAP queue.
                GameEngineSingleton<GameEngineInAppPurchase>.Instance.ConfirmPurchase(result.product, result.productId);

                // Only after validation and confirmation is the item reported and the pending
                // success callback run.
                OnItemPurchased(item);
                PerformPurchaseCallback(purchaseResult);
            },
            delegate (PlayFabError error)
            {
                WritePurchaseEvent(false, result.productId, "Validate failed, " + error.Error.ToString());

                // Is this a validation error that we cant fix by re-purchase, then consume the purchase.
                if (
                    error.Error == PlayFabErrorCode.InvalidReceipt
                ||  error.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt
                ||  error.Error == PlayFabErrorCode.ReceiptAlreadyUsed
                ||  error.Error == PlayFabErrorCode.ReceiptCancelled
                ||  error.Error == PlayFabErrorCode.ReceiptContainsMultipleInAppItems
                ||  error.Error == PlayFabErrorCode.ReceiptDoesNotContainInAppItems
                ||  error.Error == PlayFabErrorCode.InvalidBundleID
                ||  error.Error == PlayFabErrorCode.InvalidVirtualCurrency
                ||  error.Error == PlayFabErrorCode.InvalidCurrencyCode
                ||  error.Error == PlayFabErrorCode.InvalidParams)
                {
                    // These errors will not succeed on a retry, so the purchase is confirmed to
                    // drop it from the store queue; after any other error it stays unconfirmed.
                    GameEngineSingleton<GameEngineInAppPurchase>.Instance.ConfirmPurchase(result.product, result.productId);
                }

                // The pending failure callback runs for every validation error, whether or not the
                // purchase was confirmed.
                PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), error));
            }
        );
    }

    public void OnProductPurchaseFailed (GameEngineInAppPurchaseProductResult result)
    {
        // Missing store error text becomes Unknown error, both in the written event and in the
        // failure callback.
        WritePurchaseEvent(false, result.productId, "IAP Store item, " + (!string.IsNullOrEmpty(result.error) ? result.error : "Unknown error"));

        PerformPurchaseCallbackFailed((GameEnginePlayerAccountErrorPurchase)FormatError(new GameEnginePlayerAccountErrorPurchase(), !string.IsNullOrEmpty(result.error) ? result.error : "Unknown error"));
    }

    /// <summary>
    /// Updates the user inventory to refresh virtual currency.
    /// </summary>
    public virtual void UpdateUserInventory()
    {
        // No callbacks are passed, so callers of this method are not told when the refresh ends.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateUserInvectory(null, null);
    }

    #endregion

    #region Gift Arcives and other TitleNews

    /// <summary>
    /// Checks for any notifications which should be shown to the user by executing
    /// the cloud script command 'CheckForNotifications', then calls the update callback.
    /// </summary>
    public virtual void CheckForNotifications(System.Action updateCallback)
    {
        // Logged-out calls return without running updateCallback.
        if (!IsUserLoggedIn()) return;

        ExecuteCloudScript(
            "CheckForNotifications",
            new Dictionary<string, object>(),
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
            {
                // updateCallback is invoked without a null check, so one must be supplied;
                // notifications the script returns are applied by the cloud script result parsing
                // before this runs. Script errors are ignored.
                updateCallback();
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
            });
    }

    public virtual void OnUserInventoryChanged()
    {
        string inventory = string.Empty;

        // Pass the gameplay items to self.
        GameEngineSingleton<Items>.Instance.RemoveAllInstances();

        // Item instances were all cleared just before and are rebuilt from the new inventory, so
        // items removed on the server disappear locally.
        foreach (ItemInstance item in userProfile.userInventory)
        {
            var definition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(item.ItemId);

            // Inventory entries without a local definition are skipped.
            if (definition == null)
            {
                continue;
            }
 
            inventory = GameEngineMisc.AddStringList(inventory, definition.itemName);
    
            definition.AddInstance(item);
        }

        // callback
        OnInventoryUpdated();

        // Additional updates.
        UpdateRewards();
        // Rewards and offers depend on owned items, so they are recalculated after the rebuild and
        // the inventory event.
        UpdateOffers();
    }

    public virtual void ConsumeItem(GameEngineItemInstance instance, System.Action _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.ConsumeItem(instance,
            delegate ()
            {
                if (_result != null) _result();
            },
            delegate(PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    public virtual void RewardGrantableItem(GameEngineItemInstance itemInstance, bool reward, System.Action _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        
    }

    #endregion

    #region Leaderboards

    public virtual void InitializeLeaderboard()
    {
        leaderboardCache = new Dictionary<string, GameEnginePlayerAccountLeaderboardResults>();
        leaderboardCacheResetTime = new Dictionary<string, DateTime>();
    }

    public virtual GameEnginePlayerAccountLeaderboardEntry BuildLeaderboardEntry (PlayerLeaderboardEntry _entry)
    {
        // build entry
        GameEnginePlayerAccountLeaderboardEntry entry = new GameEnginePlayerAccountLeaderboardEntry();

        // Avatar, first location's country code, player id and name come from the PlayFab
        // leaderboard row and its profile.
        entry.avatarURL = _entry.Profile.AvatarUrl;

        if (_entry.Profile.Locations != null && _entry.Profile.Locations.Count > 0)
        {
            entry.countryCode = _entry.Profile.Locations[0].CountryCode.ToString();
        }
        entry.playerID = _entry.PlayFabId;
        entry.userDisplayName = _entry.DisplayName;

        // A player without a display name is shown as a fixed prefix, an underscore and the player
        // id.
        if (string.IsNullOrEmpty(entry.userDisplayName))
        {
            entry.userDisplayName = "玩家" + "_" + entry.playerID;
        }

        // PlayFab positions start at 0, so first place becomes 1.
        entry.position = _entry.Position + 1;
        entry.value = _entry.StatValue;

        if (_entry.Profile != null && _entry.Profile.Statistics != null)
        {
            foreach (StatisticModel stat in _entry.Profile.Statistics)
            {
                // Only the XP statistic is used, converted into a rank through the GameProfile
                // rank definition.
                if (stat.Name == "XP")
                {
                    entry.rank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(stat.Value);
                    break;
                }
            }
        }

        return entry;
    }

    public virtual void GetCombinedLeaderboardEntries(string leaderboard, System.Action<GetLeaderboardResult, GetLeaderboardAroundPlayerResult> _result, System.Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error)
    {
        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        // One cloud script call returns both the top of the leaderboard and the rows around the
        // player, deserialized directly into the combined result type.
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript<GameEnginePlayerAccountGetCombinedLeadeboardResult>
        (
            "GetCombinedLeaderboard",
            new Dictionary<string, object>() { {"StatisticName", leaderboard} },
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, GameEnginePlayerAccountGetCombinedLeadeboardResult resultArguments)
            {
                if (_result != null) _result(resultArguments.Leaderboard, resultArguments.Player);
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (_error != null) _error((GameEnginePlayerAccountErrorExecuteCloudScript) error);
            }
        );
    }

    /// <summary>
    /// Drops the cache entry and starts a fresh download without callbacks; until it arrives,
    /// GetCachedLeaderboardEntries returns null for this leaderboard.
    /// </summary>
    public virtual void ClearAndUpdateLederboard(string leaderboard)
    {
        // Clear.
        if (leaderboardCache.ContainsKey(leaderboard))
        {
            leaderboardCache.Remove(leaderboard);
        }

        GetLeaderboardEntries(leaderboard, false, null, null);
    }

    /// <summary>
    /// Checks if a given leaderboards cache has expired.
    /// </summary>
    /// <returns><c>true</c>, if expired was caches, <c>false</c> otherwise.</returns>
    /// <param name="leaderboard">Leaderboard.</param>
    private bool CacheExpired (string leaderboard)
    {
        // A leaderboard without a cache entry or without a cache time never counts as expired.
        if (leaderboardCache.ContainsKey(leaderboard))
        {
            GameEnginePlayerAccountLeaderboardResults result = leaderboardCache[leaderboard];
            if (result.timeCached != null)
            {
                TimeSpan span = System.DateTime.UtcNow - result.timeCached.Value;
                // Expired means older than LeaderboardMaxAge seconds from the title network data:
                // with a max age of 300, a cache taken 301 seconds ago is expired.
                if (span.TotalSeconds > GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.LeaderboardMaxAge)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the cached (current scope) version of the leaderboard. This is useful for reading the leaderboard from the screen
    /// as the result returned may be manipulated live on the on the server, it would be a bad user experience to get ready
    /// set to re sort the screen while the user was reading the screen ;)
    /// 
    /// MAX AGE: set in the title data network settings; an expired cache triggers a refresh.
    /// </summary>
    /// <returns>The cached leaderboard entries.</returns>
    /// <param name="leaderboard">GameEnginePlayerAccountLeaderboards.LEADERBOARD name.</param>
    public virtual GameEnginePlayerAccountLeaderboardResults GetCachedLeaderboardEntries (string leaderboard)
    {
        // An expired entry is still returned at once while a refresh starts; the refresh stores a
        // new results object, so the one returned here is not updated.
        if (leaderboardCache.ContainsKey(leaderboard))
        {
            if (CacheExpired(leaderboard))
            {
                // old cache, refresh.
                GetLeaderboardEntries(leaderboard, false, null, null);
            }

            return leaderboardCache[leaderboard];
        }

        return null;
    }

    /// <summary>
    /// Retrieves the Leaderboard entries on the outside scope (all available) and cached it,
    /// this is only refreshed if the cache expires or if you remove to force refresh.
    /// </summary>
    /// <param name="leaderboard">Leaderboard name, try to use one of the GameEnginePlayerAccount.LEADERBOARD constants, so this is not miswritten.</param>
    /// <param name="useCachedVersion">If set to <c>true</c>, it reads from cache if there is any that has not expired.</param>
    /// <param name="_result">Success result</param>
    /// <param name="_error">Fail if any, no cached entry will be sent.</param>
    public virtual void GetLeaderboardEntries (string leaderboard, bool useCachedVersion, System.Action<GameEnginePlayerAccountLeaderboardResults> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        GameEnginePlayerAccountLeaderboardResults results = null;

        // return true (the cache) if we have no intention of updating it from server and there is any cache to read from.
        if (useCachedVersion && leaderboardCache.ContainsKey(leaderboard))
        {
            // An expired cache falls through to a server request even though the cached version
            // was asked for.
            if (CacheExpired(leaderboard))
            {
                useCachedVersion = false;
            }
            else
            {
                // There is a cached version, return that.
                results = leaderboardCache[leaderboard];

                if (_result != null) _result(results);
                return;
            }
        }

        // The test always passes here, since the cached path has already returned.
        if (results == null)
        {
            // Try lazy load on server.
            GetCombinedLeaderboardEntries (leaderboard,
                delegate (GetLeaderboardResult leaderboardResult, GetLeaderboardAroundPlayerResult playerResult)
                {
                    results = new GameEnginePlayerAccountLeaderboardResults();
                    results.entries = new List<GameEnginePlayerAccountLeaderboardEntry>();
                    results.nextReset = playerResult.NextReset;

                    // iterate entries
                    foreach (var entry in leaderboardResult.Leaderboard)
                    {
                        // Rows with a statistic value of 0 or less are left out of the entries.
                        if (entry.StatValue > 0) 
                        {
                            GameEnginePlayerAccountLeaderboardEntry resultEntry;
                            resultEntry = BuildLeaderboardEntry(entry);
                            results.entries.Add(resultEntry);
                        }
                    }

                    // iterate player
                    if (playerResult.Leaderboard != null && playerResult.Leaderboard.Count == 1)
                    {
                        // The player's own row is kept only when exactly one was returned and its
                        // value is above 0; otherwise playerEntry stays unset.
                        if (playerResult.Leaderboard[0].StatValue > 0) 
                        {
                            GameEnginePlayerAccountLeaderboardEntry resultPlayerEntry;
                            resultPlayerEntry = BuildLeaderboardEntry(playerResult.Leaderboard[0]);
                            results.playerEntry = resultPlayerEntry;
                        }
                    }

                    // Remove then Add replaces the entry, since Dictionary.Add throws on an
                    // existing key.
                    if (leaderboardCache.ContainsKey(leaderboard))
                    {
                        leaderboardCache.Remove(leaderboard);
                    }
                    
                    // UTC time, matching the UtcNow comparison in CacheExpired.
                    results.timeCached = System.DateTime.UtcNow;
                    leaderboardCache.Add(leaderboard, results);

                    if (_result != null) _result(results);
                }, 
                delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
                {
                    if (_error != null) _error(error);
                }
            );

            // The local avatar refresh starts with every server request, independent of its
            // result.
            UpdateLocalUserAvatar();
        }
    }

    /// <summary>
    /// Gets the cached reset time, if any, otherwise null.
    /// </summary>
    /// <returns>The cached reset time.</returns>
    public virtual DateTime? GetCachedResetTime (string leaderboard)
    {
        if (leaderboardCacheResetTime.ContainsKey(leaderboard))
        {
            return leaderboardCacheResetTime[leaderboard];
        }

        return null;
    }

    /// <summary>
    /// Gets the leaderboard reset time. A cached reset time is returned first; it is refreshed
    /// from the server once it has passed.
    /// </summary>
    /// <param name="leaderboard">Leaderboard.</param>
    public virtual void GetResetTime (string leaderboard, System.Action<DateTime?> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        // A cached reset time is reported at once; if it is still in the future nothing else
        // happens, otherwise a server request follows and _result can run a second time with the
        // fresh time.
        if (leaderboardCacheResetTime.ContainsKey(leaderboard))
        {
            DateTime resetTime = leaderboardCacheResetTime[leaderboard];

            if (_result != null) _result(resetTime);

            // if ExpireTime is after Now() - no need to update
            if (resetTime.CompareTo(System.DateTime.UtcNow) > 0)
            {
                return;
            }
        }

        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GetLeaderboardResetTime(leaderboard, 
            delegate (DateTime? result)
            {
                // A null server time leaves the cache unchanged but is still passed to _result.
                if (result != null)
                {
                    if (leaderboardCacheResetTime.ContainsKey(leaderboard))
                    {
                        leaderboardCacheResetTime.Remove(leaderboard);
                    }
                    leaderboardCacheResetTime.Add(leaderboard, result.Value);
                }

                if (_result != null) _result(result);
            }, 
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    #endregion

    #region Friends

    public virtual void GetFriendsList (System.Action<GameEnginePlayerAccountFriendsListResults> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        // The final true forces a fresh friends list from the server.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GetFriendsList (
            delegate (GetFriendsListResult result)
            {
                // The list is built only when someone wants the result.
                if (_result != null)
                {
                    GameEnginePlayerAccountFriendsListResults results = new GameEnginePlayerAccountFriendsListResults();
                    results.entries = new List<GameEnginePlayerAccountFriendsListEntry>();

                    foreach (var friend in result.Friends)
                    {
                        GameEnginePlayerAccountFriendsListEntry entry = new GameEnginePlayerAccountFriendsListEntry();
                        // The Facebook id is filled only for friends with Facebook info; missing
                        // names fall back to the prefix, underscore and id used for leaderboard
                        // entries.
                        entry.facebookID = friend.FacebookInfo != null ? friend.FacebookInfo.FacebookId : null;
                        entry.playerID = friend.FriendPlayFabId;
                        entry.userDisplayName = friend.TitleDisplayName;

                        if (string.IsNullOrEmpty(entry.userDisplayName))
                        {
                            entry.userDisplayName = "玩家" + "_" + entry.playerID;
                        }

                        results.entries.Add(entry);
                    }

                    _result(results);
                }
            },
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            },
            true // Force update.
        );
    }

    #endregion

    #region Event History

    public virtual void GetEventHistory (string eventID, System.Action<GameEnginePlayerAccountGetHistoryResult> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        // The history comes from the cloud script GetEventHistory and is handed back as
        // deserialized.
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript<GameEnginePlayerAccountGetHistoryResult>
        (
            "GetEventHistory",
            new Dictionary<string, object>() { {"Event", eventID} },
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, GameEnginePlayerAccountGetHistoryResult resultArguments)
            {
                if (_result != null) _result(resultArguments);
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (_error != null) _error(error);
            }
        );
    }

    #endregion

    #region Friend Management

    public virtual void AddFriend (string playerMatchString, System.Action _result = null, System.Action<PlayFabError> _error = null)
    {
        // PlayFab-level errors go to the caller unformatted; with a valid session the request is
        // handed to the PlayFab singleton.
        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.AddFriend(playerMatchString, _result, _error);
    }

    public virtual void RemoveFriend (string playerID, System.Action _result = null, System.Action<PlayFabError> _error = null)
    {
        if (ErrorOnInvalidState (_error))
        {
            return;
        }

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.RemoveFriend(playerID, _result, _error);
    }

    /// <summary>
    /// Brings up the interface to allow players to invite their Facebook friends how to play
    /// or download the game.
    /// </summary>
    public virtual void InviteFacebookFriends ()
    {
        // Opens the Facebook app-invite dialog with the invite and preview addresses from the
        // build configuration; the dialog result is not used.
        Facebook.Unity.FB.Mobile.AppInvite
        (
            new Uri(GameEngine.buildConfiguration.facebookInviteURL),
            new Uri(GameEngine.buildConfiguration.facebookInvitePreviewURL),
            delegate (Facebook.Unity.IAppInviteResult result)
            {

            }
        );
    }

    #endregion

    #region Login

    public void LoginStatus(string status)
    {
        if (onLoginStatusCallback != null)
        {
            onLoginStatusCallback(status);
        }
    }

    /// <summary>
    /// Logs in the user and syncs the offline storage on success.
    /// </summary>
    public virtual void Login(System.Action<GameEnginePlayerAccountLoginResult> _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        // Remembers which player was logged in before the old PlayFab session is dropped.
        lastLoggedInUserID = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.userProfile.userPlayerAccountID;

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.InvalidatePlayfabSession();

        // Allows the next relogin reason to be reported again for the new session.
        reloginReasonReported = false;

        LoginStatus("CONNECTING");

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.Login(
            delegate (LoginResult result)
            {
                GameEnginePlayerAccountLoginResult loginResult = new GameEnginePlayerAccountLoginResult();

                loginResult.newPlayerAccount = result.NewlyCreated;

                // Every login path here runs the same steps on success: record the login time,
                // upload offline currency use, then tell the caller.
                OnPlayerLoggedIn(loginResult);
                SyncOfflineStorage();

                if (_result != null) _result(loginResult);
            },
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    public virtual void LoginWithZendatorID(string userName, string password, System.Action<GameEnginePlayerAccountLoginResult> _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        // An empty user name or password fails locally with a formatted message and no server
        // call.
        if (string.IsNullOrEmpty(userName))
        {
            if (_error != null) _error(FormatError("Please specify a username"));
            return;
        }

        if (string.IsNullOrEmpty(password))
        {
            if (_error != null) _error(FormatError("No password provided"));
            return;
        }

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.LoginWithZendatorID(userName, password, 
            delegate (LoginResult result)
            {
                GameEnginePlayerAccountLoginResult loginResult = new GameEnginePlayerAccountLoginResult();

                loginResult.newPlayerAccount = result.NewlyCreated;

                OnPlayerLoggedIn(loginResult);
                SyncOfflineStorage();

                if (_result != null) _result(loginResult);
            },
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    public virtual void LoginWithFacebook (System.Action<GameEnginePlayerAccountLoginResult> _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        Debug.Log ("GameEnginePlayerAccount: LoginWithFacebook...");

        // Builds without Facebook support fail right away.
        if (!GameEngine.buildConfiguration.isFacebookSDKSupported)
        {
            if (_error != null) _error(FormatError("Facebook SDK not supported on this platform"));
            return;
        }

        // Initializes the SDK when needed, then logs in with Facebook and through it with PlayFab;
        // SDK exceptions are reported as an initialization failure.
        try
        {
            if (!Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.Init
                (
                    delegate ()
                    {
                        if (Facebook.Unity.FB.IsInitialized)
                        {
                            Facebook.Unity.FB.ActivateApp ();
                            FacebookLoginUser(true, _result, _error);
                        }
                        else
                        {
                            if (_error != null) _error(FormatError("Failed to initialize Facebook"));
                        }
                    }
                );
            }
            else
            {
                Facebook.Unity.FB.ActivateApp ();
                FacebookLoginUser(true, _result, _error);
            }
        } catch (Exception)
        {
            if (_error != null) _error(FormatError("Failed to initialize Facebook"));
        }
    }

    public virtual void LoginWithGooglePlay(System.Action<GameEnginePlayerAccountLoginResult> _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        Debug.Log ("GameEnginePlayerAccount: LoginWithGooglePlay...");

        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.LoginWithGooglePlay(true,
            delegate (LoginResult result)
            {
                GameEnginePlayerAccountLoginResult loginResult = new GameEnginePlayerAccountLoginResult();

                loginResult.newPlayerAccount = result.NewlyCreated;

                OnPlayerLoggedIn(loginResult);
                SyncOfflineStorage();

                if (_result != null) _result(loginResult);
            },
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    /// <summary>
    /// Refreshes a Facebook link without a PlayFab login: once the SDK is ready, a logged-out SDK
    /// asks the user to log in and then only reloads the avatar. Exceptions are swallowed.
    /// </summary>
    public virtual void UpdateFacebook()
    {
        if (GameEngine.buildConfiguration.isFacebookSDKSupported)
        {
            try
            {
                if (!Facebook.Unity.FB.IsInitialized)
                {
                    Facebook.Unity.FB.Init(
                        delegate ()
                        {
                            if (Facebook.Unity.FB.IsInitialized)
                            {
                                Facebook.Unity.FB.ActivateApp();

                                if (!Facebook.Unity.FB.IsLoggedIn)
                                {
                                    FacebookLoginUser(false, null, null);
                                }
                            }
                        }
                    );
                }
                else
                {
                    Facebook.Unity.FB.ActivateApp();

                    if (!Facebook.Unity.FB.IsLoggedIn)
                    {
                        FacebookLoginUser(false, null, null);
                    }
                }
            } catch (Exception) { }
        }
    }

    private void FacebookLoginUser(bool loginToPlayfab, System.Action<GameEnginePlayerAccountLoginResult> _result = null, System.Action<GameEnginePlayerAccountError> _error = null)
    {
        // Read permissions requested: public profile, email and friends list.
        List<string> permissions = new List<string>()
        {
            "public_profile",
            "email",
            "user_friends"
        };

        Facebook.Unity.FB.LogInWithReadPermissions(permissions, delegate (Facebook.Unity.ILoginResult facebookLoginResult)
        {
            // Success is judged by the SDK's logged-in state rather than the result object, so any
            // outcome that leaves the SDK logged out is reported as a cancel.
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                if (loginToPlayfab)
                {
                    // The current access token is what PlayFab receives to log in the Facebook
                    // account.
                    Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;

                    GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.LoginWithFacebook(token.TokenString, true,
                        delegate (LoginResult result)
                        {
                            GameEnginePlayerAccountLoginResult loginResult = new GameEnginePlayerAccountLoginResult();

                            loginResult.newPlayerAccount = result.NewlyCreated;

                            OnPlayerLoggedIn(loginResult);
                            SyncOfflineStorage();

                            if (_result != null) _result(loginResult);
                        },
                        delegate (PlayFabError error)
                        {
                            if (_error != null) _error(FormatError(error));
                        }
                    );
                }
                else
                {
                    // Without PlayFab login only the avatar is refreshed.
                    UpdateLocalUserAvatar();
                }
            }
            else
            {
                if (_error != null) _error(FormatError("User cancelled facebook login"));
            }
        }
        );
    }

    void FacebookInitCallback()
    {
    }

    private void AuthCallback(Facebook.Unity.ILoginResult result)
    {
    }

    #endregion

    #region Logout and Unlink methods

	public virtual void AddZendatorID(string userName, string password, string mail, System.Action<GameEnginePlayerAccountAddZendatorIDResult> _result, System.Action<GameEnginePlayerAccountError> _error)
	{
        // Adds a user name, password and mail to the current account through PlayFab; the result
        // object carries no data.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.AddZendatorID(userName, password, mail,
            delegate (AddUsernamePasswordResult result)
            {
                if (_result != null) _result(new GameEnginePlayerAccountAddZendatorIDResult());
            },
            delegate(PlayFabError error)
            {
                if (_error != null) _error (FormatError(error));
            }
        );
	}

    public virtual void LogOut(System.Action<GameEnginePlayerAccountLogOutResult> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        // The saved profile image is deleted first so the next account does not show it.
        GameEngineMisc.RemoveTexture("profileImage.png");

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Facebook.Unity.FB.LogOut();
        }

        // Unlink playfab user logged in on this device
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UnlinkDeviceID(
            delegate (LoginResult result)
            {
                // After the device is unlinked, offline currency use is uploaded or the offline
                // snapshot refreshed, then the caller is told.
                SyncOfflineStorage();
                if (_result != null) _result(new GameEnginePlayerAccountLogOutResult());
            },
            delegate (PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    #endregion

    #region Information about current user

    /// <summary>
    /// Determines whether the current player is logged in. isPlayfabIDValid is also checked to properly return false if this fails.
    /// </summary>
    /// <returns><c>true</c> if this instance is user logged in; otherwise, <c>false</c>.</returns>
    public virtual bool IsUserLoggedIn()
    {
        return GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.IsUserLoggedIn();
    }

    public void ReportRelogin (string reason)
    {
        // Reports only the first reason per login: a warning log, an analytics design event, a
        // PlayFab player event while still logged in, and the next login reason, so SessionExpired
        // becomes Relogin_SessionExpired.
        if (!reloginReasonReported)
        {
            reloginReasonReported = true;
            Debug.LogWarning ("GameEnginePlayerAccountLogin: " + reason);

            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Relogin:" + reason);

            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                Dictionary<string, object> arguments = new Dictionary<string, object>();
                arguments.Add("Reason", reason);
                GameEngineMenuManager.AddMenuLocationData(arguments);
                GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_relogin_required", arguments);
            }

            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.loginReason = "Relogin_" + reason;
        }
    }

    /// <summary>
    /// Determines whether the account needs to be relogged in - this could be an expiration of the connection, or an expiratino of the credentials.
    /// IMPORTANT: Should be checked before a user triggere actions are performed like purchase etc. This is so we can relogin before the 
    /// action, and then proceed with the action.
    /// </summary>
    /// <returns>Returns <c>false</c> if state is ok, otherwise <c>true</c>, unless a spinner is active and this is not only a check.</returns>
    public virtual bool IsReLoginRequired(bool photonMustBeConnected = false, bool checkOnly = false)
    {
        // Checks run in order: game version, internet, invalid session, session age, then the
        // network manager connection. A failing check reports its reason and returns true unless a
        // menu spinner is active and checkOnly is false; then the next check runs and the method
        // can still end with false.
        if (invalidGameVersion)
        {
            ReportRelogin("GameVersionChanged");
            if (!GameEngineMenu.IsAnySpinnerActive() || checkOnly) return true;
        }

        if (IsUserLoggedIn())
        {
            // Lost internet only matters while logged in.
            if (!InternetReachable())
            {
                ReportRelogin("InternetNotReachable");
                if (!GameEngineMenu.IsAnySpinnerActive() || checkOnly) return true;
            }
        }

        if (invalidSession)
        {
            ReportRelogin("SessionExpired");
            if (!GameEngineMenu.IsAnySpinnerActive() || checkOnly) return true;
        }

        if (loginTime != DateTime.MinValue)
        {
            // With loginSessionDurationInSeconds at 30, a login 31 seconds ago is expired.
            if ((DateTime.Now - loginTime).TotalSeconds > loginSessionDurationInSeconds)
            {
                if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
                {
                    ReportRelogin("LoginTimeExpired");
                    if (!GameEngineMenu.IsAnySpinnerActive() || checkOnly) return true;
                }
            }
        }

        #region PHOTON

        // Only callers that need the network manager connection ask for this check, and it applies
        // only when that manager is supported.
        if (photonMustBeConnected)
        {
            if (GameEngineSingleton<NetworkManager>.Instance.IsSupported())
            {
                // Only if we are connecting to photon - do we have to check if we have been disconnected from it - and report back to the caller that
                // relogin is required.

                if (!GameEngineSingleton<NetworkManager>.Instance.IsConnected())
                {
                    Debug.LogWarning ("GameEnginePlayerAccountLogin: Photon connection lost");
                    ReportRelogin("PhotonConnectionLost");
                    if (!GameEngineMenu.IsAnySpinnerActive() || checkOnly) return true;
                }
            }
        }
        #endregion

        return false;
    }

    public virtual void SendRecoveryMail(string mail, System.Action<GameEnginePlayerAccountSendRecoveryMailResult> _result, System.Action<GameEnginePlayerAccountError> _error)
    {
        // Sends an account recovery mail through PlayFab; the result object carries no data.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.SendRecoveryMail(mail, 
            delegate (SendAccountRecoveryEmailResult result)
            {
                if (_result != null) _result(new GameEnginePlayerAccountSendRecoveryMailResult());
            },
            delegate(PlayFabError error)
            {
                if (_error != null) _error(FormatError(error));
            }
        );
    }

    /// <summary>
    /// Returns true if current user is a guest account (device ID)
    /// </summary>
    /// <returns><c>true</c> if this instance is guest; otherwise, <c>false</c>.</returns>
    public bool IsGuest()
    {
        return GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.IsGuest();
    }

    #endregion

    #region Game Engine refresh methods

    public virtual void LoginCheck ()
    {
        // Check reconnect 
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
        {
            // Raised on every failing tick; ReportRelogin keeps logging to one report per login.
            ReLoginRequired();
        }
    }

    public virtual void OnApplicationPause(bool pause)
    {
        // Returning from pause checks at once instead of waiting for the next one-second tick.
        if (!pause)
        {
            LoginCheck();
        }
    }

    /// <summary>
    /// Invalidates the session - mostly used when relogin is required - then photon 
    /// needs to know that current session ID is not valid anymore.
    /// </summary>
    public void InvalidateSession()
    {
        // The same PlayFab session reset that Login performs before logging in again.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.InvalidatePlayfabSession();
    }

    public virtual void Relogin (GameEngineMenuManager menuManager, GameEngineMenu menu)
    {
        // The relogin is recorded as a player event only while still logged in, before the given
        // menu is shown.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            GameEngineMenuManager.AddMenuLocationData(arguments);
            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_relogin", arguments);
        }

        menuManager.ShowMenu(menu);
    }

    public virtual void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
    {

    }

    #endregion

    #region Notifcation Handling

    public void GetTitleNews()
    {
        // The shown-in-session list is created once and kept across calls.
        if (notificationShownInSession == null)
        {
            notificationShownInSession = new List<string>();
        }

        // Both lists start empty on every call, so player notifications are dropped as well as old
        // news until they are fetched again.
        titleNews = new List<GameEnginePlayerAccountNotification>();
        playerNotifications = new List<GameEnginePlayerAccountNotification>();

        // Get news
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GetTitleNews(
            delegate (GetTitleNewsResult result)
            {
                foreach (TitleNewsItem newsItem in result.News)
                {
                    // Each news body holds a notification as JSON; timestamp and id come from the
                    // news item itself.
                    GameEnginePlayerAccountNotification notification = JsonWrapper.DeserializeObject<GameEnginePlayerAccountNotification>(newsItem.Body);
                    notification.Timestamp = newsItem.Timestamp;
                    notification.Id = newsItem.NewsId;
                    notification.IsTitleNews = true;

                    // Plain notifications from the news feed become News; a missing sound or top
                    // header gets a default, the header being the app name in upper case followed
                    // by NEWS.
                    if (notification.Type == GameEnginePlayerAccountNotification.NotificationType.Notification)
                    {
                        notification.Type = GameEnginePlayerAccountNotification.NotificationType.News;
                    }

                    if (string.IsNullOrEmpty(notification.Sound))
                    {
                        notification.Sound = "News";
                    }

                    if (string.IsNullOrEmpty(notification.TopHeader))
                    {
                        notification.TopHeader = GameEngine.buildConfiguration.appName.ToUpper() + " NEWS";
                    }

                    // Notifications that fail initialization are dropped.
                    if (!notification.InitNotification())
                    {
                        continue;
                    }

                    // Add the news
                    titleNews.Add(notification);

                    // Inform the notification
                    if (notification.CanShowNotification())
                    {
                        // Only notifications allowed to show now raise the received event; the
                        // others stay in titleNews for the message center.
                        OnNotificationReceived(notification);
                    }
                }
            },
            delegate (PlayFabError error) 
            {

            }
        );
    }

    public bool HasNotificationWithID(string id)
    {
        // Ids are matched across player notifications and title news, so an id already in either
        // list is a duplicate.
        if (playerNotifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in playerNotifications)
            {
                if (notification.Id == id)
                {
                    return true;
                }
            }
        }

        if (titleNews != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in titleNews)
            {
                if (notification.Id == id)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first unread notification for given types. The notifications must be show on the receive events
    /// for it to be available through this method. First the custom notifications are asked for being shown, then the
    /// title news.
    /// </summary>
    /// <returns>The notification for types.</returns>
    /// <param name="type">Type.</param>
    public GameEnginePlayerAccountNotification GetNotificationForTypes (GameEnginePlayerAccountNotification.NotificationType type)
    {
        // Player notifications are searched before title news; a notification matches when its
        // Type shares at least one bit with type and it can be shown, and the first such one is
        // returned.
        if (playerNotifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in playerNotifications)
            {
                if ((notification.Type & type) == 0)
                {
                    continue;
                }

                if (notification.CanShowNotification())
                {
                    return notification;
                }
            }
        }

        if (titleNews != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in titleNews)
            {
                if ((notification.Type & type) == 0)
                {
                    continue;
                }

                if (notification.CanShowNotification())
                {
                    return notification;
                }
            }
        }

        return null;
    }

    public void UpdateNotifications(string notificatinosJSON)
    {
        // Merges the JSON list into playerNotifications: known ids are skipped, uninitializable
        // ones dropped, and showable ones raise the received event. playerNotifications must
        // already exist, which GetTitleNews ensures.
        var notifications = JsonWrapper.DeserializeObject<List<GameEnginePlayerAccountNotification>>(notificatinosJSON);

        foreach (GameEnginePlayerAccountNotification notification in notifications)
        {
            // Avoid duplicates
            if (HasNotificationWithID (notification.Id)) 
            {
                continue;
            }

            if (!notification.InitNotification())
            {
                continue;
            }

            // Add to our local notification list
            playerNotifications.Add(notification);

            // Inform the notification
            if (notification.CanShowNotification())
            {
                OnNotificationReceived(notification);
            }
        }
    }

    /// <summary>
    /// Raises the received event again for an existing notification when it may be shown now.
    /// </summary>
    public void UpdateNotification (GameEnginePlayerAccountNotification notification)
    {
        // Inform the notification
        if (notification.CanShowNotification())
        {
            OnNotificationReceived(notification);
        }
    }

    public void GetNotifications()
    {
        // Reads the Notifications key of the read-only user data and merges its JSON list; errors
        // are ignored.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GetUserReadOnlyData(new List<string>() { "Notifications" },
            delegate (Dictionary<string, UserDataRecord> userData)
            {
                if (userData.ContainsKey("Notifications"))
                {
                    UpdateNotifications(userData["Notifications"].Value.ToString());
                }
            },
            delegate (PlayFabError error) 
            {

            }
        );
    }

    /// <summary>
    /// True as soon as any unread notification can appear in the message center, checking player
    /// notifications first.
    /// </summary>
    public bool HasUnreadMessageCenterNotifications()
    {
        if (playerNotifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in playerNotifications)
            {
                if (notification.IsRead())
                {
                    continue;
                }

                if (notification.CanShowInMessageCenter())
                {
                    return true;
                }
            }
        }

        if (titleNews != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in titleNews)
            {
                if (notification.IsRead())
                {
                    continue;
                }

                if (notification.CanShowInMessageCenter())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Like HasUnreadMessageCenterNotifications, but read notifications count too.
    /// </summary>
    public bool HasMessageCenterContent()
    {
        if (playerNotifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in playerNotifications)
            {
                if (notification.CanShowInMessageCenter())
                {
                    return true;
                }
            }
        }

        if (titleNews != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in titleNews)
            {
                if (notification.CanShowInMessageCenter())
                {
                    return true;
                }
            }
        }

        return false;
    }

    public List<GameEnginePlayerAccountNotification> GetMessageCenterNotifications()
    {
        // Player notifications come before title news in the returned list.
        List<GameEnginePlayerAccountNotification> notifications = new List<GameEnginePlayerAccountNotification> ();
        if (playerNotifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in playerNotifications)
            {
                if (notification.CanShowInMessageCenter())
                {
                    notifications.Add (notification);
                }
            }
        }

        if (titleNews != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in titleNews)
            {
                if (notification.CanShowInMessageCenter())
                {
                    notifications.Add (notification);
                }
            }
        }

        return notifications;
    }
    #endregion

    #region Offers

    public void UpdateOffers()
    {
        // Refreshes the offer list, prepares each offer and drops the active offer, with a null
        // change event, when it is no longer available; if nothing is active afterwards the
        // rotation starts again.
        bool hadActiveOffer = false;

        availableOffers = GameEngineSingleton<Items>.Instance.GetAvailableOfferItems();

        foreach (GameEngineOfferItem offerItem in availableOffers)
        {
            if (offerItem == activeOffer)
            {
                hadActiveOffer = true;
            }

            // In case an item should be removed from an offer
            offerItem.Prepare();
        }
        
        if (activeOffer != null && !hadActiveOffer)
        {
            activeOffer = null;
            GameEngineSingleton<PlayerAccount>.Instance.OnOfferChanged(null);
        }
        
        SelectInitialOffer();
    }

    public int GetCountOffers(bool forOfferButton)
    {
        int i = 0;
        foreach (GameEngineOfferItem offerItem in availableOffers)
        {
            // Counts offers eligible either for the offer button or elsewhere, depending on
            // forOfferButton.
            if (offerItem.IsEgliable(forOfferButton))
            {
                i++;
            }
        }

        return i;
    }

    public GameEngineOfferItem GetPopupableOffer()
    {
        if (availableOffers == null)
        {
            return null;
        }

        foreach (GameEngineOfferItem item in availableOffers)
        {
            // Returns the first available offer that wants a popup, or null.
            if (item.ShouldPopup())
            {
                return item;
            }
        }

        return null;
    }

    public void SelectInitialOffer()
    {
        if (activeOffer == null)
        {
            SelectOffer();
        }
    }

    public void UpdateActiveOffer()
    {
        // Re-announces the current state: the active offer, else the predefined offer on screen,
        // else null. With 3 predefined offers and nextPredefinedOfferIndex 2, index 1 is
        // announced.
        if (activeOffer != null)
        {
            GameEngineSingleton<PlayerAccount>.Instance.OnOfferChanged(activeOffer);
            return;
        }
        else if (countPredefinedOffers > 0)
        {
            // Index 0 means no predefined offer has been shown yet.
            if (nextPredefinedOfferIndex > 0 && nextPredefinedOfferIndex <= countPredefinedOffers)
            {
                GameEngineSingleton<PlayerAccount>.Instance.OnPredefinedOfferChanged(nextPredefinedOfferIndex - 1);
                return;
            }
        }

        GameEngineSingleton<PlayerAccount>.Instance.OnOfferChanged(null);
    }

    public void OnPredefinedOfferSelected()
    {
        // Past the last predefined offer this does nothing; otherwise it shows the next one,
        // advances the index and restarts the switch timer.
        if (nextPredefinedOfferIndex < countPredefinedOffers)
        {
            // activeOffer is cleared because a predefined offer is now on the button.
            this.activeOffer = null;
            GameEngineSingleton<PlayerAccount>.Instance.OnPredefinedOfferChanged(nextPredefinedOfferIndex);
            nextPredefinedOfferIndex++;
            CancelInvoke("SwitchActiveOffer");
            // The timer repeats every OfferButtonSwitchDelay seconds; cancelling first keeps a
            // single SwitchActiveOffer timer running.
            InvokeRepeating("SwitchActiveOffer", GameEngineSingleton<PlayerAccount>.Instance.titleData.Offers.OfferButtonSwitchDelay, GameEngineSingleton<PlayerAccount>.Instance.titleData.Offers.OfferButtonSwitchDelay);
        }
    }

    public void OnOfferSelected(GameEngineOfferItem offer)
    {
        // Selecting the offer that is already active changes nothing, and the timer keeps its
        // phase.
        if (offer != activeOffer)
        {
            this.activeOffer = offer;
            GameEngineSingleton<PlayerAccount>.Instance.OnOfferChanged(offer);
            CancelInvoke("SwitchActiveOffer");
            InvokeRepeating("SwitchActiveOffer", GameEngineSingleton<PlayerAccount>.Instance.titleData.Offers.OfferButtonSwitchDelay, GameEngineSingleton<PlayerAccount>.Instance.titleData.Offers.OfferButtonSwitchDelay);
        }
    }

    public void SwitchActiveOffer()
    {
        SelectOffer();
    }

    private void SelectFirstElgiableOffer()
    {
        // Prefers the first offer eligible for the button; otherwise continues or restarts the
        // predefined sequence, and with no predefined offers announces null.
        foreach (GameEngineOfferItem item in availableOffers)
        {
            if (item.IsEgliable(true))
            {
                OnOfferSelected(item);
                return;
            }
        }

        if (nextPredefinedOfferIndex < countPredefinedOffers)
        {
            OnPredefinedOfferSelected();
        }
        else if (countPredefinedOffers > 0)
        {
            nextPredefinedOfferIndex = 0;
            OnPredefinedOfferSelected();
        }
        else
        {
            OnOfferSelected(null);
        }
    }

    public void SelectOffer()
    {
        // Rotation order: predefined offers first, then each eligible offer after the active one,
        // then back to the predefined ones. With two predefined offers and eligible A and B,
        // starting at index 0, the ticks show predefined 0, predefined 1, A, B, predefined 0 and
        // so on.
        if (nextPredefinedOfferIndex < countPredefinedOffers)
        {
            OnPredefinedOfferSelected();
            return;
        }

        bool found = false;
        
        // Predefined offers clear activeOffer, so after them the first eligible offer is taken.
        if (activeOffer == null)
        {
            SelectFirstElgiableOffer();
        }
        else
        {
            // Find next sec
            foreach (GameEngineOfferItem item in availableOffers)
            {
                if (found && item.IsEgliable(true))
                {
                    OnOfferSelected(item);
                    return;
                }

                if (item == activeOffer)
                {
                    found = true;
                }
            }
            
            // No eligible offer follows the active one, so the sequence wraps.
            nextPredefinedOfferIndex = 0;
            if (nextPredefinedOfferIndex < countPredefinedOffers)
            {
                OnPredefinedOfferSelected();
            }
            else
            {
                SelectFirstElgiableOffer();
            }
        }
    }

    /// <summary>
    /// Gets the Offer item after the given one, can be called directly by the user on
    /// scroll right etc.
    /// </summary>
    /// <returns>The next offer.</returns>
    /// <param name="offer_">Offer.</param>
    public GameEngineOfferItem GetNextOffer(GameEngineOfferItem offer_)
    {
        bool found = false;

        // Without a current offer the first eligible one is returned; otherwise the first eligible
        // after it, wrapping to the first eligible in the list, which can be offer_ itself.
        // Eligibility here uses IsEgliable(false), unlike the button rotation.
        if (offer_ == null)
        {
            foreach (GameEngineOfferItem item in availableOffers)
            {
                if (item.IsEgliable(false))
                {
                    return item;
                }
            }
        }
        else
        {
            foreach (GameEngineOfferItem item in availableOffers)
            {
                if (found && item.IsEgliable(false))
                {
                    return item;
                }

                if (item == offer_)
                {
                    found = true;
                }
            }
            
            foreach (GameEngineOfferItem item in availableOffers)
            {
                if (item.IsEgliable(false))
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the prev offer.
    /// </summary>
    /// <returns>The previous offer.</returns>
    /// <param name="offer_">Offer.</param>
    public GameEngineOfferItem GetPrevOffer(GameEngineOfferItem offer_)
    {
        bool found = false;

        if (availableOffers.Count > 0)
        {
            // Walks backward: with a null offer_ the last eligible offer is returned, otherwise
            // the first eligible one before offer_. If none is found the search wraps to the last
            // eligible offer in the list.
            for (int i = availableOffers.Count - 1; i >= 0; i--)
            {
                var item = availableOffers[i];

                if (item == offer_)
                {
                    found = true;
                }
                else {
                    if (item.IsEgliable(false))
                    {
                        if (offer_ == null || found) 
                        {
                            return item;
                        }
                    }
                }
            }

            for (int i = availableOffers.Count - 1; i >= 0; i--)
            {
                var item = availableOffers[i];

                if (item.IsEgliable(false))
                {
                    return item;
                }
            }
        }

        return null;
    }

    #endregion

    #region Offline Storage

    public void UpdateOfflineStorage()
    {
        // Snapshot only while logged in: display name, player id and one integer per currency,
        // then the storage is saved.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEnginePlayerAccountProfile profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("OfflineAccount_UserDispayName", profile.userDisplayName);
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("OfflineAccount_UserID", profile.userPlayerAccountID);

            foreach (KeyValuePair<string, int> currency in profile.userVirtualCurrency)
            {
                string shortName = currency.Key;
                int amount = currency.Value;
                GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("OfflineAccount_Currency_" + shortName, amount);
            }

            GameEngineSingleton<GameEngineStorage>.Instance.Save();
        }
    }

    public string GetOfflineUserDisplayName()
    {
        // Falls back to OFFLINE when no snapshot exists.
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("OfflineAccount_UserDispayName", "OFFLINE");
    }

    public int GetOfflineCurrency(string currency)
    {
        // A currency never stored offline starts at 100.
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("OfflineAccount_Currency_" + currency, 100);
    }

    public bool OfflineCoinUsage(string currency, int amount)
    {
        // Spends from the offline balance and adds the amount to a usage counter that
        // SyncOfflineStorage uploads later. With balance 100 and amount 30 the balance becomes 70
        // and usage grows by 30; an amount above the balance changes nothing and returns false.
        int balance = GetOfflineCurrency(currency);

        if (balance >= amount)
        {
            balance -= amount ;
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("OfflineAccount_Currency_" + currency, balance);
            GameEngineSingleton<GameEngineStorage>.Instance.plist.addInt("OfflineAccount_CurrencyUsage_" + currency, amount);

            GameEngineSingleton<PlayerAccount>.Instance.OnVirtualCurrencyChanged();

            GameEngineSingleton<GameEngineStorage>.Instance.Save();
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Uploads the offline currency usage, one Cloud Script call per currency that was used offline.
    /// </summary>
    public void SyncOfflineStorage()
    {
        bool spentOffline = false;

        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEnginePlayerAccountProfile profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;

            // Only currencies in the online balance map are checked for offline usage.
            foreach (KeyValuePair<string, int> currency in profile.userVirtualCurrency)
            {
                string shortName = currency.Key;
                int amount = currency.Value;
                int usage = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("OfflineAccount_CurrencyUsage_" + shortName, 0);

                if (usage > 0)
                {
                    // The counter is reset and saved before the upload starts, so the same usage
                    // is not sent twice.
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("OfflineAccount_CurrencyUsage_" + shortName, 0);
                    GameEngineSingleton<GameEngineStorage>.Instance.Save();
                }

                if (usage > 0)
                {
                    spentOffline = true;
                    // The AccountOffline script receives the amount and currency; on success the
                    // snapshot is rewritten from the updated balances.
                    ExecuteCloudScript
                    (
                        "AccountOffline",
                        new Dictionary<string, object>() {{ "Amount", usage}, { "Currency", shortName}},
                        delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
                        {
                            UpdateOfflineStorage();
                        },
                        delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
                        {

                        }
                    );
                }
            }
        }

        // Without offline spending the snapshot is refreshed at once.
        if (!spentOffline)
        {
            UpdateOfflineStorage();
        }
    }

    #endregion

    #region Reward Handlings

    /// <summary>
    /// Each channel is optional: a null analytics name skips the design event, a null PlayFab event
    /// name skips the player event.
    /// </summary>
    public void WriteRewardEvent(string analytics, string playfabEvent, string rewardItem)
    {
        if (analytics != null)
        {
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Reward:" + analytics + ":" + rewardItem);
        }

        if (playfabEvent != null)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments.Add("ItemID", rewardItem);
            GameEngineMenuManager.AddMenuLocationData(arguments);
            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent(playfabEvent, arguments);
        }
    }

    public void UpdateRewards()
    {
        // Any available reward raises the reward event.
        availableRewards = GameEngineSingleton<Items>.Instance.GetAvailableRewardItems();

        if (availableRewards != null && availableRewards.Count > 0)
        {
            GameEngineSingleton<PlayerAccount>.Instance.OnRewardReceived();
        }
    }

    public GameEnginePlayerAccountReward GetPopupableReward()
    {
        if (availableRewards == null)
        {
            return null;
        }

        // Returns the first reward instance whose custom data deserializes; instances without
        // custom data are skipped, and failing ones are logged and reported as
        // player_reward_invalid before the search goes on.
        foreach (GameEngineRewardItem item in availableRewards)
        {
            foreach (GameEngineItemInstance itemInstance in item.instances)
            {
                if (itemInstance.customData == null) 
                {
                    continue;
                }

                try
                {
                    // customData is turned into JSON with JSONDictionaryToJSONString, so its
                    // values must already be JSON text.
                    GameEnginePlayerAccountReward reward = PlayFabSimpleJson.DeserializeObject<GameEnginePlayerAccountReward>(GameEngineSingleton<PlayerAccount>.Instance.JSONDictionaryToJSONString(itemInstance.customData));
                    reward.itemInstance = itemInstance;
                    reward.itemDefinition = item;
                    return reward;
                }

                catch (Exception e)
                {
                    if (item.instances != null && item.instances.Count > 0)
                    {
                        Debug.LogError("InvalidReward(" + e.ToString() + "): " + itemInstance.instanceId + ", data: " + item.instances[0].customData);
                    }
                    else
                    {
                        Debug.LogError("InvalidReward(" + e.ToString() + "): " + itemInstance.instanceId + ", data: no data");
                    }

                    WriteRewardEvent("RewardInvalid", "player_reward_invalid", itemInstance.instanceId);
                }
            }
        }

        return null;
    }

    #endregion

    #region Purchasable stores and items

    public void CreateStores()
    {
        stores = new List<GameEngineStore>();
    }

    /// <summary>
    /// Returns the existing store for a known id, otherwise creates, registers and returns an empty
    /// one, so each id appears once.
    /// </summary>
    public GameEngineStore AddStore (string storeId)
    {
        // Return if we already have this store.
        foreach (GameEngineStore store in stores)
        {
            if (store.storeID == storeId)
            {
                return store;
            }
        }

        // Create new store.
        GameEngineStore newStore = new GameEngineStore();
        newStore.storeID = storeId;
        newStore.storeItems = new List<GameEngineStoreItem>();
        stores.Add (newStore);

        return newStore;
    }

    public void UpdateCatalog (System.Action success = null, System.Action<GameEnginePlayerAccountError> _error = null, System.Action<string> _storeUpdated = null)
    {
        // After the catalog arrives, stores are refreshed and the catalog is merged into item
        // definitions before success runs; store contents arrive later, per store, through
        // _storeUpdated.
        GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.UpdateCatalogItems(delegate ()
        {
            UpdateStores(_storeUpdated);
            GameEngineSingleton<PlayerAccount>.Instance.OnCatalogItemsReceived();
            if (success != null) success();
        },
        delegate (PlayFabError error)
        {
            if (_error != null) _error(FormatError(error));
        });
    }

    public void UpdateStores (System.Action<string> _storeUpdated = null)
    {
        // One request per store id in title data; each store's item list is emptied before its
        // request, so it stays empty until the answer comes.
        foreach (string storeID in GameEngineSingleton<PlayerAccount>.Instance.titleData.Stores)
        {
            GameEngineStore store = AddStore(storeID);
            store.storeItems = new List<GameEngineStoreItem>();

            GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.GetStore(
                store.storeID, 
                delegate (GetStoreItemsResult resultStore) 
                {
                    foreach (StoreItem storeItem in resultStore.Store)
                    {
                        string itemId = storeItem.ItemId;

                        // Locate definition
                        GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemId);

                        // Ignore stores not found in bundle.
                        if (itemDefinition == null)
                        {
                            // Store items without a local definition are left out with a warning.
                            Debug.LogWarning("GameEnginePlayerAccount: Store item '" + itemId + "' for store '" + store.storeID + "' not available in game client");
                            continue;
                        }

                        // See if it exists patch or apply
                        GameEngineStoreItem currentStoreItem = store.GetStoreItem (itemId);
                        
                        // Items already in the list are updated in place; new ones are added.
                        if (currentStoreItem == null) 
                        {
                            currentStoreItem = new GameEngineStoreItem (store, storeItem, itemDefinition);
                            store.storeItems.Add (currentStoreItem);
                        }
                        else
                        {
                            currentStoreItem.Set (store, storeItem, itemDefinition);
                        }
                    }

                    // _storeUpdated fires once per store that answered; a failed store only logs.
                    if (_storeUpdated != null)
                    {
                        _storeUpdated (store.storeID);
                    }
                }, delegate(PlayFabError error) 
                {
                    Debug.LogWarning("GameEnginePlayerAccount: Store '" + store.storeID + "' not available");
                }
            );
        }
    }

    /// <summary>
    /// Determines whether this instance [can purchase any item with virtual currency] defined in the store or storeIds.
    /// </summary>
    /// <returns><c>true</c> if this instance can purchase] any item with virtual currency the specified storeIds virtualCurrencies; otherwise, <c>false</c>.</returns>
    /// <param name="storeIds">Store identifiers.</param>
    /// <param name="virtualCurrencies">Virtual currencies.</param>
    public bool CanPurchaseAnyItemWithVirtualCurrency (List<string> storeIds = null, List<string> virtualCurrencies = null)
    {
        // A null storeIds checks every store; the answer is true at the first store where an item
        // can be bought with the given currencies.
        bool canPurchase = false;

        foreach (GameEngineStore store in stores)
        {
            if (storeIds != null)
            {
                if (!storeIds.Contains(store.storeID))
                {
                    continue;
                }
            }

            if (store.CanPurchaseAnyItemWithVirtualCurrency(null, virtualCurrencies))
            {
                Debug.Log ("purchasable in store: " + store.storeID);
                return true;
            }
        }

        return canPurchase;
    }

    /// <summary>
    /// Determines whether this instance [can purchase any item with cash virtual currency] defined in the store or storeIds.
    /// </summary>
    /// <returns><c>true</c> if this instance can purchase] any item with cash virtual currency the specified storeIds; otherwise, <c>false</c>.</returns>
    /// <param name="storeIds">Store identifiers.</param>
    public bool CanPurchaseAnyItemWithCashVirtualCurrency (List<string> storeIds = null)
    {
        bool canPurchase = false;

        foreach (GameEngineStore store in stores)
        {
            if (storeIds != null)
            {
                if (!storeIds.Contains(store.storeID))
                {
                    continue;
                }
            }

            // Same search, limited to the configured currencies in listPurchaseCurrencies.
            if (store.CanPurchaseAnyItemWithVirtualCurrency(null, listPurchaseCurrencies))
            {
                return true;
            }
        }

        return canPurchase;
    }

    public GameEngineStore GetStore (string storeID)
    {
        Debug.Log( "lumo--GetStore商店商店ID:" + storeID + "此商店是否为空：" + (stores == null));
        // Returns the store with the id or null; unlike AddStore it never creates one.
        foreach (GameEngineStore store in stores)
        {
            if (store.storeID == storeID)
            {
                return store;
            }
        }

        return null;
    }

    #endregion

    #region Title Data

    public virtual void InitializeTitleData()
    {
        titleData = new PlayerAccountTitleData();
    }

    public void TitleDataReceived (Dictionary<string, string> titleData_)
    {
        // Every title data value must be JSON text, since JSONDictionaryToJSONString inserts it
        // unquoted, and empty values are dropped. This replaces titleData without raising
        // onTitleDataReceived; OnTitleDataReceived does that.
        titleData = JsonWrapper.DeserializeObject<PlayerAccountTitleData>(this.JSONDictionaryToJSONString(titleData_));
    }

    /// <summary>
    /// Adds the given count to the local virtual currency balance.
    /// </summary>
    public void SetVirtualCurrencyBalance(string currencyID, int count = 0, PlayerAccountProfile profile = null)
    {
        if (profile == null) profile = userProfile;
        if (profile.userVirtualCurrency == null) return;
        // Adds count rather than assigning it: a balance of 50 with a count of 20 gives 70, and
        // the default 0 leaves it unchanged. Reading the indexer throws KeyNotFoundException for a
        // currency not in the map.
        profile.userVirtualCurrency[currencyID] += count;
        Debug.Log("lumo--获得的玩家信息：" + currencyID + "数量：" + profile.userVirtualCurrency[currencyID]);
    }

    #endregion
}
