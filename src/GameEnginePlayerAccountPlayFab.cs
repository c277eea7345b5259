/*
 * Wraps the PlayFab client API for one player: logging in by Android device ID, username and
 * password, Facebook or Google Play, linking those identities, and reading or writing account
 * data, economy, items, friends, leaderboards and store receipts. Each login passes PrepareLogin,
 * then hands its outcome to PerformPlayerLogin, which runs the PlayerLogin CloudScript and
 * continues into CompletePlayerLogin. That step loads the full combined info, stops on a build
 * older than the title's minimum version, fills userProfile through ReceivedAccountInfo and ends
 * in PlayerMaintenance, which reports success. Failures go to OnLoginError and the caller's error
 * callback; most other methods send one request and forward its outcome.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// Game engine singleton, handles the player account through PlayFab
/// </summary>
[Prefab]
public class GameEnginePlayerAccountPlayFab : GameEngineSingleton<GameEnginePlayerAccountPlayFab> 
{
	// MEMBERS
	public PlayerAccountProfile userProfile;
	public string debugDeviceID = string.Empty;
	/// <summary>
	/// When not empty, this replaces the fixed prefix plus PlayFabId default in GetDisplayUserName.
	/// Any Facebook, Google Play, Game Center, title display name or username found on the account
	/// still takes precedence over it.
	/// </summary>
	public string autoPlayClientID = string.Empty;
	/// <summary>
	/// Sent as LoginReason to the PlayerLogin CloudScript. PerformPlayerLogin reads it and then
	/// overwrites it with "Manual relogin", so only the first login after Awake reports "AppStart".
	/// For example, the start-up login sends AppStart and a later Facebook login sends Manual
	/// relogin.
	/// </summary>
	public string loginReason = "AppStart";
	
	// INITIALIZATION
	public void Awake()
	{
		// Resetting here makes the first login of this component's life report AppStart again.
		loginReason = "AppStart";
		// The profile is fetched from PlayerAccount's userProfile, and every login and update
		// method in this class writes into this field.
		userProfile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;
	}

	/// <summary>
	/// Returns the Android id of the device.
	/// </summary>
	/// <returns></returns>
	private string GetDeviceID()
	{
		string deviceID;
		// Reaches the running Unity activity through the Java bridge and asks Settings.Secure for
		// ANDROID_ID via its content resolver. Login, AddDeviceID and UnlinkDeviceID all send the
		// value this method returns.
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
		AndroidJavaClass secure = new AndroidJavaClass ("android.provider.Settings$Secure");
		deviceID =  secure.CallStatic<string>("getString", contentResolver, "android_id");

		return deviceID;
	}

	// LOGIN METHODS
	private bool PrepareLogin(Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		// The offline simulation flag makes every login fail before any network call. The error
		// goes to PlayerAccount through OnLoginError and to the caller, and false tells the login
		// method to stop.
		if(GameEngineSingleton<GameProfile>.Instance.simulateOfflineMode)
		{
			PlayFabError error = new PlayFabError();
			error.ErrorMessage = "Offline simulation active";
			OnLoginError(error);
			if(_error != null) _error(error);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Builds the info request attached to logins and profile loads. Account info is always
	/// requested. allInfos adds currency, statistics, user and read-only data, inventory, title
	/// data and the player profile, with lifetime spend in USD enabled so ReceivedAccountInfo can
	/// read TotalValueToDateInUSD. Login requests pass false and leave the full load to
	/// CompletePlayerLogin.
	/// </summary>
	public GetPlayerCombinedInfoRequestParams GetPlayerCombinedInfoParameters(bool allInfos = false)
	{
		GetPlayerCombinedInfoRequestParams parameters = new GetPlayerCombinedInfoRequestParams ();
		parameters.GetUserAccountInfo = true;

		if(allInfos)
		{
			parameters.GetUserVirtualCurrency = true;
			parameters.GetPlayerStatistics = true;
			parameters.GetUserData = true;
			parameters.GetUserReadOnlyData = true;
			parameters.GetUserInventory = true;
			parameters.GetTitleData = true;
			parameters.GetPlayerProfile = true;
			parameters.ProfileConstraints = new PlayerProfileViewConstraints();
			parameters.ProfileConstraints.ShowTotalValueToDateInUsd = true;
		}

		return parameters;
	}

	public void Login(Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		if(PrepareLogin(_result, _error) == false) return;

		LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest();
		request.TitleId = GameEngine.buildConfiguration.titleID;
		// CreateAccount makes PlayFab create a new account when this device ID is not yet linked
		// to one, so a first start produces a guest account instead of an error.
		request.CreateAccount = true;
		request.AndroidDeviceId = GetDeviceID();
		request.InfoRequestParameters = GetPlayerCombinedInfoParameters(false);

		// Both outcomes go to PerformPlayerLogin, which branches on whether its error argument is
		// null.
		PlayFabClientAPI.LoginWithAndroidDeviceID(request, result => {
			PerformPlayerLogin(_result, result, _error, null);
		}, error => {
			PerformPlayerLogin(_result, null, _error, error);
		});
	}

	/// <summary>
	/// Logs in with a PlayFab username and password. The request sets no CreateAccount, so unknown
	/// credentials end in an error.
	/// </summary>
	public void LoginWithZendatorID(string userName, string password, Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		if(PrepareLogin(_result, _error) == false) return;

		LoginWithPlayFabRequest request = new LoginWithPlayFabRequest();
		request.TitleId = GameEngine.buildConfiguration.titleID;
		request.Username = userName;
		request.Password = password;
		request.InfoRequestParameters = GetPlayerCombinedInfoParameters(false);

		PlayFabClientAPI.LoginWithPlayFab(request, result => {
			PerformPlayerLogin(_result, result, _error, null);
			// Runs after PerformPlayerLogin has only started its asynchronous chain. Force-linking
			// this device ID to the account means a later device-ID Login reaches this account.
			AddDeviceID();
		}, error => {
			PerformPlayerLogin(_result, null, _error, error);
		});
	}

	public void LoginWithFacebook(string accessToken, bool createAccount, Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		if(PrepareLogin(_result, _error) == false) return;

		LoginWithFacebookRequest request = new LoginWithFacebookRequest();
		request.TitleId = GameEngine.buildConfiguration.titleID;
		request.AccessToken = accessToken;
		request.InfoRequestParameters = GetPlayerCombinedInfoParameters(false);

		PlayFabClientAPI.LoginWithFacebook(request, result => {
			PerformPlayerLogin(_result, result, _error, null);
			AddDeviceID();
		}, error => {
			// When Facebook has no PlayFab account yet and the caller allows creation, the
			// Facebook identity is linked to the account the client is currently signed in to. The
			// link step then retries this login with createAccount false, so a second
			// AccountNotFound ends as an error instead of looping.
			if (error.Error == PlayFabErrorCode.AccountNotFound 
			    && createAccount) {
                LinkFacebookAccount(accessToken, _result, _error);
			} else
				PerformPlayerLogin(_result, null, _error, error);
		});
	}

	public void LoginWithGooglePlay(bool createAccount, Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		if(PrepareLogin(_result, _error) == false) return;

		// The server auth code comes from GameEngineGameCenter asynchronously. The PlayFab request
		// is built only inside its success delegate, so nothing is sent to PlayFab when no code is
		// obtained.
		GameEngineSingleton<GameEngineGameCenter>.Instance.GetGooglePlayAccessToken
		(
			delegate(string token)
			{
				LoginWithGoogleAccountRequest request = new LoginWithGoogleAccountRequest();
				request.TitleId = GameEngine.buildConfiguration.titleID;
				request.ServerAuthCode = token;
				request.InfoRequestParameters = GetPlayerCombinedInfoParameters(false);
				
				PlayFabClientAPI.LoginWithGoogleAccount(request, result => {
					PerformPlayerLogin(_result, result, _error, null);
					AddDeviceID();
				}, error => {
	                // This uses the same fallback as Facebook: the Google identity is linked to
	                // the signed-in account, then the login runs again with createAccount false.
	                if (error.Error == PlayFabErrorCode.AccountNotFound 
	                    && createAccount) {
	                    // link user with google play games account
						Debug.Log("GameEnginePlayerAccount: Google Play account not found. Linking...");
						LinkGooglePlayAccount(_result, _error);
	                } else
						PerformPlayerLogin(_result, null, _error, error);
				});
			},
			delegate(string errorToken)
			{
				// A token failure is wrapped as a GoogleOAuthError that carries the returned text,
				// so callers receive it the same way as a PlayFab login error.
				PlayFabError error = new PlayFabError();
				error.Error = PlayFabErrorCode.GoogleOAuthError;
				error.ErrorMessage = errorToken;
				PerformPlayerLogin(_result, null, _error, error);
			}
		);
	}

	/// <summary>
	/// Requests its own server auth code rather than reusing the login's, then links the Google
	/// account to the current session. ForceLink takes the Google identity over even if another
	/// account holds it.
	/// </summary>
	private void LinkGooglePlayAccount(Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		Debug.Log("GameEnginePlayerAccount: Trying to link with Google Play Account...");

		GameEngineSingleton<GameEngineGameCenter>.Instance.GetGooglePlayAccessToken
		(
			delegate(string token)
			{
				LinkGoogleAccountRequest request = new LinkGoogleAccountRequest();
				request.ServerAuthCode = token;
				request.ForceLink = true;

				PlayFabClientAPI.LinkGoogleAccount(request, result => {
					Debug.Log("GameEnginePlayerAccount: Link Google Play account");
					AddDeviceID();
					// On success the method logs in through Google again with createAccount false,
					// and that login ends in PerformPlayerLogin on either outcome.
					LoginWithGooglePlay(false, _result, _error);
				}, error => {
					// Link failures skip PerformPlayerLogin and are reported directly through
					// OnLoginError and the caller.
					OnLoginError(error);
					if(_error != null) _error(error);
				});
			},
			delegate(string errorToken)
			{
				PlayFabError error = new PlayFabError();
				error.Error = PlayFabErrorCode.GoogleOAuthError;
				error.ErrorMessage = errorToken;
				OnLoginError(error);
				if(_error != null) _error(error);
			}
		);

	}
	
	private void LinkFacebookAccount(string accessToken, Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		Debug.Log("GameEnginePlayerAccount: Trying to link with Facebook Account...");

		LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
		request.AccessToken = accessToken;
		// ForceLink moves the Facebook identity to this account even if another account already
		// holds it.
		request.ForceLink = true;

		PlayFabClientAPI.LinkFacebookAccount(request, result =>
		{
			Debug.Log("GameEnginePlayerAccount: Linked Facebook account");
			// The device is also linked before logging in again, so afterwards device login and
			// Facebook login lead to the same account.
			AddDeviceID();
			LoginWithFacebook(accessToken, false, _result, _error);
		}, error => {
			OnLoginError(error);
			if(_error != null) _error(error);
		});
	}

	/// <summary>
	/// Copies a combined-info payload into the given profile. For the local user only, it also
	/// starts follow-up work: syncing the name and Facebook ID, updating the avatar, raising change
	/// events, fetching notifications and running a one-time team unlock. It returns true on every
	/// path, so CompletePlayerLogin continues into PlayerMaintenance once this returns.
	/// </summary>
	private bool ReceivedAccountInfo(PlayerAccountProfile profile, GetPlayerCombinedInfoResultPayload payload)
	{
		profile.userAccountInfo = payload.AccountInfo;
		profile.userVirtualCurrency = payload.UserVirtualCurrency;
		profile.userVirtualCurrencyRechargeTimes = payload.UserVirtualCurrencyRechargeTimes;
		profile.userInventory = payload.UserInventory;
		// A missing lifetime spend counts as 0; otherwise the USD total is cast to int.
		if(payload.PlayerProfile.TotalValueToDateInUSD != null)
			profile.userValueToDate = (int)payload.PlayerProfile.TotalValueToDateInUSD;
		else
			profile.userValueToDate = 0;

		if(payload.PlayerStatistics != null)
		{
			foreach(StatisticValue statisticValue in payload.PlayerStatistics)
			{
				// Statistics are written by name into the existing dictionary, so names absent
				// from this payload keep their earlier values rather than being removed.
				profile.userStatistics[statisticValue.StatisticName] = statisticValue.Value;
			}
		}
		if(payload.UserData != null)
		{
			profile.UpdateLocalUserData(payload.UserData);
		}
		if(payload.UserReadOnlyData != null)
		{
			profile.UpdateLocalUserReadOnly(payload.UserReadOnlyData);
		}
		// The resolved display name is computed before the local-user block so that the check
		// below can compare it with the name stored on the title.
		profile.userDisplayName = GetDisplayUserName(profile);
		if(profile.isLocalUser)
		{
			GameEngineSingleton<PlayerAccount>.Instance.OnTitleDataReceived();
			// When the title's display name is empty or differs from the resolved one, the
			// resolved name is pushed to the server with no callbacks. For example, a title name
			// holding an old username, compared with a Facebook full name, triggers an update.
			if (string.IsNullOrEmpty(profile.userAccountInfo.TitleInfo.DisplayName) || profile.userAccountInfo.TitleInfo.DisplayName != profile.userDisplayName) {
				SetUserDisplayName(profile.userDisplayName, null, null);
			}
			if(profile.IsFacebookAccount())
			{
				// The Facebook ID is mirrored into user data only when it is missing or has
				// changed, so an unchanged ID causes no write on login.
				if(!profile.userData.ContainsKey("FacebookID") || profile.userData["FacebookID"] != profile.userAccountInfo.FacebookInfo.FacebookId)
				{
					SetUserFacebookID(profile);
				}
			}
			GameEngineSingleton<PlayerAccount>.Instance.SetLocalUserAvatarURL();
			GameEngineSingleton<PlayerAccount>.Instance.UpdateLocalUserAvatar();

			if(userProfile.IsFacebookAccount())
			{
				GameEngineSingleton<PlayerAccount>.Instance.UpdateFacebook();
			}

			// These change events fire after the profile fields above are filled, so listeners
			// read the new inventory, currency and account info.
			GameEngineSingleton<PlayerAccount>.Instance.OnUserInventoryChanged();
			GameEngineSingleton<PlayerAccount>.Instance.OnVirtualCurrencyChanged();
			GameEngineSingleton<PlayerAccount>.Instance.OnAccountInfoUpdated();

			GameEngineSingleton<PlayerAccount>.Instance.GetNotifications();

			GameEngineSingleton<PlayerAccount>.Instance.OnUserDataReceived(payload.UserData, payload.UserReadOnlyData);

	     	// UseEnergySystem acts as a once-per-account marker. The team unlock runs only while
	     	// the key is absent from user data, and the key is written right after, so later
	     	// logins that receive it skip the unlock.
	     	if (profile.userData.ContainsKey("UseEnergySystem") == false) {
					GameEngineSingleton<TeamManager>.Instance.UpdateUnlockTeamsOnce(payload.UserData);
       			}
				
			GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData("UseEnergySystem", "true");
		}
		
		return true;
	}

	/// <summary>
	/// Do maintenance to player account after login. Expect an input for count, 
	/// and cloudscript should run one time per count value to handle multiple execution.
	/// </summary>
	/// <param name="loginResult">Login result.</param>
	/// <param name="_result">Result.</param>
	private void PlayerMaintenance(LoginResult loginResult, Action<LoginResult> _result, int count = 0)
	{
		// Calls the PlayerMaintenance CloudScript with the current Count. While the script answers
		// with Again true, the method calls itself with Count plus one. For example, answers of
		// true, true and false run the script with Count 0, 1 and 2, and the method finishes after
		// the third run.
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("PlayerMaintenance",
		                                                               new Dictionary<string, object>{{ "Count", count }},
		                                                               delegate(GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> arguments) {

			// The loop continues only when Again is present and parses as true. Null arguments, a
			// missing key or false end it, and text that is not true or false makes bool.Parse
			// throw.
			if(arguments != null && arguments.ContainsKey("Again") && bool.Parse(arguments["Again"].ToString()) == true) {
				PlayerMaintenance(loginResult, _result, count + 1);
				return;
			}

			// Only the final round reports the login to PlayerAccount, NetworkManager and the
			// caller.
			GameEngineSingleton<PlayerAccount>.Instance.OnPlayerLogin(new GameEnginePlayerAccountLoginResult());
			GameEngineSingleton<NetworkManager>.Instance.PlayerAccountChanged();
			if(_result != null) _result(loginResult);
        }, delegate(GameEnginePlayerAccountErrorExecuteCloudScript errorRequest) {
			// A failed script still completes the login the same way, so a maintenance error does
			// not stop the login from being reported as successful.
			GameEngineSingleton<PlayerAccount>.Instance.OnPlayerLogin(new GameEnginePlayerAccountLoginResult());
			GameEngineSingleton<NetworkManager>.Instance.PlayerAccountChanged();
			if(_result != null) _result(loginResult);
		});
		
	}

	private void CompletePlayerLogin(LoginResult loginResult, Action<LoginResult> _result, Action<PlayFabError> _error)
	{
		// get account info
		GetPlayerCombinedInfoRequest requestAccount = new GetPlayerCombinedInfoRequest ();
		// Uses the PlayFabId that PerformPlayerLogin stored on userProfile, so this method must
		// run after that assignment.
		requestAccount.PlayFabId = userProfile.userPlayerAccountID;
		requestAccount.InfoRequestParameters = GetPlayerCombinedInfoParameters (true);

		GameEngineSingleton<PlayerAccount>.Instance.LoginStatus("LOADING PROFILE");

		PlayFabClientAPI.GetPlayerCombinedInfo(requestAccount, 
		 	resultGetAccount => {  
			// Title data is handed to PlayerAccount first because the version check below reads
			// its Version entries.
			GameEngineSingleton<PlayerAccount>.Instance.TitleDataReceived(resultGetAccount.InfoResultPayload.TitleData);
			// Both version strings are parsed with System.Version, which throws on text that is
			// not a dotted number.
			Version minimumVersion = new Version(GameEnginePlayerAccountAppSpecificData<string>.GetValue(GameEngineSingleton<PlayerAccount>.Instance.titleData.Version.MinimumRequiredGameVersion, "0.0.0"));
			Version currentVersion = new Version(GameEngine.buildConfiguration.gameVersion);
			GameEngineSingleton<PlayerAccount>.Instance.recommendedGameVersion = GameEnginePlayerAccountAppSpecificData<string>.GetValue(GameEngineSingleton<PlayerAccount>.Instance.titleData.Version.RecommendedGameVersion, "0.0.0");
			GameEngineSingleton<PlayerAccount>.Instance.invalidGameVersion = false;
					
			// Version.CompareTo returns -1 when the build is older than the minimum. For example,
			// build 1.2.0 against minimum 1.3.0 gives -1: the code sets invalidGameVersion,
			// records the required version and ends the login with a VersionNotFound error before
			// any profile data is applied. Equal or newer builds continue.
			if (currentVersion.CompareTo(minimumVersion) == -1) {
				GameEngineSingleton<PlayerAccount>.Instance.invalidGameVersion = true;
				GameEngineSingleton<PlayerAccount>.Instance.requiredGameVersion = GameEnginePlayerAccountAppSpecificData<string>.GetValue(GameEngineSingleton<PlayerAccount>.Instance.titleData.Version.MinimumRequiredGameVersion, "0.0.0");
				Debug.LogWarning("GameEnginePlayerAccountPlayfab: Local version " + GameEngine.buildConfiguration.gameVersion + " lower than minimum version " + GameEnginePlayerAccountAppSpecificData<string>.GetValue(GameEngineSingleton<PlayerAccount>.Instance.titleData.Version.MinimumRequiredGameVersion, "0.0.0"));
				PlayFabError error = new PlayFabError();
				error.Error = PlayFabErrorCode.VersionNotFound;
				error.ErrorMessage = "Invalid game version";
				OnLoginError(error);
				if(_error != null) _error(error);
				return;
	      	
	      	}
			// The catalog refresh is started without waiting for it, and the profile is filled
			// right after.
			GameEngineSingleton<PlayerAccount>.Instance.UpdateCatalog(null, null, null);
			if(ReceivedAccountInfo(userProfile, resultGetAccount.InfoResultPayload))
			{
				// Pending store purchases are processed only at this point, once the login has
				// passed the version check and the profile is filled, and before the maintenance
				// step reports success.
				GameEngineSingleton<GameEngineInAppPurchase>.Instance.ProcessPendingPurchases();
				PlayerMaintenance(loginResult, _result, 0);
			}
		}, error => {
			OnLoginError(error);
			if(_error != null) _error(error);
		});
	}
	
	/// <summary>
	/// Shared end point of every PlayFab login call. With an error it only reports failure.
	/// Otherwise it records the PlayFabId, resets the profile, requests news and runs the
	/// PlayerLogin CloudScript, whose success continues into CompletePlayerLogin.
	/// </summary>
	private void PerformPlayerLogin(Action<LoginResult> _result, LoginResult loginResult, Action<PlayFabError> _error, PlayFabError loginError) 
	{
		if (loginError != null)
		{
			OnLoginError(loginError);
			if(_error != null) _error(loginError);
			return;
		}

		// invalidSession is cleared as soon as PlayFab accepts the login.
		GameEngineSingleton<PlayerAccount>.Instance.invalidSession = false;

		userProfile.userPlayerAccountID = loginResult.PlayFabId;
		userProfile.Reset();

		GameEngineSingleton<PlayerAccount>.Instance.GetTitleNews();
		// The reason is captured before loginReason is overwritten, so this call sends the old
		// value and every later call sends Manual relogin.
		string reason = loginReason;
		loginReason = "Manual relogin";
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("PlayerLogin",
		                                                               new Dictionary<string, object>{{"DeviceModel", SystemInfo.deviceModel}, 
				{ "OS", SystemInfo.operatingSystem},
				{"LoginReason", reason }},
		                                                               delegate(GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultsArgs) {
									// Push notifications are relinked to the new account before
									// the profile load starts.
									GameEngineSingleton<GameEnginePushNotification>.Instance.RelinkPlayerAccount();
	                                 				CompletePlayerLogin(loginResult, _result, _error);
		                                                               }, delegate(GameEnginePlayerAccountErrorExecuteCloudScript error) {
			OnLoginError(error.playFabError);
			if(_error != null) 
				_error(error.playFabError);
		});
	}

	/// <summary>
	/// Sets the state to invalid session in playfab
	/// </summary>
	public void InvalidatePlayfabSession() 
	{
		// Re-initialises the SDK's HTTP layer and sets its auth key to null, dropping the session
		// credentials held there.
		PlayFab.Internal.PlayFabHttp.InitializeHttp();
		PlayFab.Internal.PlayFabHttp.SetAuthKey(null);
	}

	private void OnLoginError(PlayFabError error)
	{
		ShowErrorMessage("OnLoginError", error);

		// Every login failure reaches PlayerAccount as a login result built from the error,
		// through the same channel PlayerMaintenance uses to report success.
		GameEngineSingleton<PlayerAccount>.Instance.OnPlayerLogin(new GameEnginePlayerAccountLoginResult(error));
	}

	public bool IsUserLoggedIn()
	{
		// All three conditions must hold: a profile exists, its account info has a PlayFabId, and
		// the PlayFab client reports a live session.
		if(userProfile == null) return false;
		if(userProfile.userAccountInfo == null || string.IsNullOrEmpty(userProfile.userAccountInfo.PlayFabId)) return false;
		if(PlayFabClientAPI.IsClientLoggedIn() == false) return false;
		return true;
	}

	/// <summary>
	/// Reloads the full combined info for any profile and reapplies it through ReceivedAccountInfo.
	/// When the profile is the local one, this includes the local-user side effects.
	/// </summary>
	public void UpdateAccountInfo(PlayerAccountProfile profile, Action<GetPlayerCombinedInfoResult> _result, Action<PlayFabError> _error)
	{
		// get account info
		GetPlayerCombinedInfoRequest requestAccount = new GetPlayerCombinedInfoRequest ();
		
		requestAccount.PlayFabId = profile.userPlayerAccountID;
		requestAccount.InfoRequestParameters = GetPlayerCombinedInfoParameters(true);
		
		PlayFabClientAPI.GetPlayerCombinedInfo(requestAccount, 
		 	resultGetAccount => {   
				ReceivedAccountInfo(profile, resultGetAccount.InfoResultPayload);
					if(_result != null) _result(resultGetAccount);
			}, error => {
				ShowErrorMessage("UpdateAccountInfo", error);
				if(_error != null) _error(error);
			});
	}
	
	public void UpdateUserEconomy(PlayerAccountProfile profile, Action<GetPlayerCombinedInfoResult> _result, Action<PlayFabError> _error)
	{
		// get account info
		GetPlayerCombinedInfoRequest requestAccount = new GetPlayerCombinedInfoRequest ();
		requestAccount.PlayFabId = profile.userPlayerAccountID;
		// Only currency and inventory are requested, and the result goes to
		// PlayerAccount.UpdateLocalEconomy rather than directly into the profile.
		requestAccount.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams ();
		requestAccount.InfoRequestParameters.GetUserVirtualCurrency = true;
		requestAccount.InfoRequestParameters.GetUserInventory = true;
		
		PlayFabClientAPI.GetPlayerCombinedInfo(requestAccount, 
		 	resultGetAccount => {  
			    GameEngineSingleton<PlayerAccount>.Instance.UpdateLocalEconomy(resultGetAccount.InfoResultPayload.UserInventory, resultGetAccount.InfoResultPayload.UserVirtualCurrency, resultGetAccount.InfoResultPayload.UserVirtualCurrencyRechargeTimes);
				if(_result != null) _result(resultGetAccount);
        }, error => {
			        ShowErrorMessage("UpdateUserEconomy", error);
				if(_error != null) _error(error);
			});
	}

	public void UpdateUserInvectory(Action<GetUserInventoryResult> _result, Action<PlayFabError> _error)
	{
		GetUserInventoryRequest request = new GetUserInventoryRequest();
		
		PlayFabClientAPI.GetUserInventory(request, 
		 	resultGetUserInventory => {   
				Debug.Log ("UpdateUserInventory: -> ReceviedInventory");
				// Null is passed for currency and recharge times because this request returns only
				// inventory.
				GameEngineSingleton<PlayerAccount>.Instance.UpdateLocalEconomy(resultGetUserInventory.Inventory, null, null);
				if(_result != null) _result(resultGetUserInventory);
			}, error => {
				ShowErrorMessage("UpdateUserInvectory", error);
				if(_error != null) _error(error);
			});
	}


	public void GetTitleData(Action<Dictionary<string, string>> _result, Action<PlayFabError> _error)
	{
		GetTitleDataRequest request = new GetTitleDataRequest();

		// Only the Data dictionary of the response is handed back.
		PlayFabClientAPI.GetTitleData(request, result => {
			if(_result != null) _result(result.Data);
		}, error => {
			ShowErrorMessage("GetTitleData", error);
			if(_error != null) _error(error);
		});
	}

	public void GetUserData(List<string> Keys, Action<Dictionary<string, UserDataRecord>> _result, Action<PlayFabError> _error)
	{
		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = Keys;

		PlayFabClientAPI.GetUserData(request, userData => {
			if(_result != null) _result(userData.Data);
		}, error => {
			ShowErrorMessage("GetUserData", error);
			if(_error != null) _error(error);
		});
	}

	public void GetUserReadOnlyData(List<string> Keys, Action<Dictionary<string, UserDataRecord>> _result, Action<PlayFabError> _error)
	{
		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = Keys;
		
		PlayFabClientAPI.GetUserReadOnlyData(request, userData => {
			if(_result != null) _result(userData.Data);
		}, error => {
			ShowErrorMessage("GetUserReadOnlyData", error);
			if(_error != null) _error(error);
		});
	}

	/// <summary>
	/// Adds a username, password and email to the signed-in account. On success the username
	/// becomes the display name. Whether that rename succeeds or fails, the account info is
	/// reloaded and the caller receives the AddUsernamePassword result, because the credentials
	/// were already stored.
	/// </summary>
	public void AddZendatorID(string userName, string password, string mail, Action<AddUsernamePasswordResult> _result, Action<PlayFabError> _error)
	{
		Debug.Log ("GameEnginePlayerAccount:Add Zendator ID...");
		AddUsernamePasswordRequest request = new AddUsernamePasswordRequest();
		request.Email = mail;
		request.Username = userName;
		request.Password = password;
		
		PlayFabClientAPI.AddUsernamePassword(request, result => {
			Debug.Log("GameEnginePlayerAccount: zendator ID added");
			userProfile.userDisplayName = userName;
			SetUserDisplayName(userProfile.userDisplayName, displayName => {
				UpdateAccountInfo(userProfile, null, null);
				if(_result != null) _result(result);
			}, _ => {
				UpdateAccountInfo(userProfile, null, null);
				if(_result != null) _result(result);
				});
		}, error => {
			ShowErrorMessage("AddZendatorID", error);
			if(_error != null) _error(error);
		});
	}
	
	/// <summary>
	/// Force-links this device ID to the signed-in account. Both callbacks are null, so a failure
	/// is not reported; after a success, a device-ID Login reaches this account.
	/// </summary>
	public void AddDeviceID()
	{
		LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest();
		request.AndroidDeviceId = GetDeviceID();
		request.ForceLink = true;

		PlayFabClientAPI.LinkAndroidDeviceID(request, null, null);
	}

	/// <summary>
	/// After the device is unlinked, Login runs with CreateAccount true, so the device gets a new
	/// account instead of the one it left.
	/// </summary>
	public void UnlinkDeviceID(Action<LoginResult> result, Action<PlayFabError> error)
	{
		UnlinkAndroidDeviceIDRequest request = new UnlinkAndroidDeviceIDRequest();
		request.AndroidDeviceId = GetDeviceID();
		
		PlayFabClientAPI.UnlinkAndroidDeviceID(request, _result => {
			Login(result, error);
		}, _error => {
		ShowErrorMessage("UnlinkDeviceID", _error);
			if(error != null) error(_error);
		});
	}
	
	private void SetLocalVirtualCurrencyBalance(string currencyID, int balance)
	{
		// Changes only the local copy and raises the change event; the server balance is not
		// touched here.
		userProfile.userVirtualCurrency[currencyID] = balance;
		GameEngineSingleton<PlayerAccount>.Instance.OnVirtualCurrencyChanged();
	}
	
	/// <summary>
	/// Returns true when it has raised an error, so callers stop on true. The caller's callback
	/// runs before the warning is logged.
	/// </summary>
	public bool ErrorIfNotLoggedIn(string methodName, Action<PlayFabError> _error)
	{
		if(PlayFabClientAPI.IsClientLoggedIn() == false) 
		{
			PlayFabError error = new PlayFabError();
			error.ErrorMessage = "No user logged in";
			error.Error = PlayFabErrorCode.NotAuthenticated;
			if(_error != null) _error(error);
			ShowErrorMessage(methodName, error);
			return true;
		}
		
		return false;
	}

	// HANDLE CLOUDSCRIPT

	public void ExecuteCloudScript(string methodName, Dictionary<string, object> arguments, 
	                                Action<ExecuteCloudScriptResult> _result, Action<PlayFabError> _error)
	{
		if(ErrorIfNotLoggedIn("ExecuteCloudScript", _error) == true) return;

		// The arguments pass through PlayerAccount first, and the dictionary it returns is the one
		// sent.
		arguments = GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScriptBuildArguments(arguments);
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest() {
			FunctionName = methodName,
			FunctionParameter = arguments,
			GeneratePlayStreamEvent = true
		};

		if(GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			// Debug builds run the latest uploaded CloudScript revision instead of the live one.
			request.RevisionSelection = CloudScriptRevisionOption.Latest;
		}

		PlayFabClientAPI.ExecuteCloudScript(request, result => {
			if(_result != null) _result(result);
		}, 
		error => {
			if(_error != null) _error(error);
			ShowErrorMessage("ExecuteCloudScript", error);
		});
	}

	private void ShowErrorMessage(string message, PlayFabError error)
	{
		Debug.LogWarning(message + ": " + error.ErrorMessage);
	}

	public void UpdateUserData(Dictionary<string, string> updates, string permission = "Public", Action _result = null, Action<PlayFabError> _error = null)
	{
		UpdateUserDataRequest request = new UpdateUserDataRequest();
		request.Data = updates;
		// Enum.Parse throws for a permission string that names no UserDataPermission member,
		// before anything is stored or sent.
		request.Permission = (UserDataPermission) Enum.Parse(typeof(UserDataPermission), permission);
		// The local user data is updated before the request and kept even if the request fails, so
		// the profile reads the new values immediately.
		foreach(KeyValuePair<string, string> pair in updates)
		{
			userProfile.userData[pair.Key] = pair.Value;
		}
		PlayFabClientAPI.UpdateUserData(request,  result => {
			if(_result != null) _result();
		}, error => {
			if(_error != null) _error(error);
			ShowErrorMessage("UpdateUserData", error);
		});
	}

	public void SendRecoveryMail(string mail, Action<SendAccountRecoveryEmailResult> _result, Action<PlayFabError> _error)
	{
		SendAccountRecoveryEmailRequest request = new SendAccountRecoveryEmailRequest();
		request.TitleId = GameEngine.buildConfiguration.titleID;
		request.Email = mail;

		PlayFabClientAPI.SendAccountRecoveryEmail(request, result => {
			if(_result != null) _result(result);
		}, error => {
			ShowErrorMessage("SendRecoveryMail (" + mail + ")", error);
			if(_error != null) _error (error);
		});
	}

	public void SetUserFacebookID(PlayerAccountProfile profile)
	{
		if(profile.IsFacebookAccount())
		{
			Dictionary<string, string> updates = new Dictionary<string, string>();
			// Prefixing string.Empty turns the ID into a string, giving an empty string when the
			// ID is null.
			updates.Add ("FacebookID", string.Empty + profile.userAccountInfo.FacebookInfo.FacebookId);
			UpdateUserData(updates);
		}
	}

	public void SetUserDisplayName(string displayName, Action<string> _result = null, Action<PlayFabError> _error = null)
	{
		// The VerifyUserDisplayName CloudScript checks the name first. If its answer carries a
		// DisplayName that differs, that value replaces the requested one and a warning is logged.
		// The resulting name is then set as the title display name, and the local name and the
		// callback receive it only after the server accepts it.
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("VerifyUserDisplayName",
		 new Dictionary<string, object>{{"DisplayName", displayName }},
		delegate(GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments) {
			if(resultArguments != null) {
				if(resultArguments.ContainsKey("DisplayName")) {
					if(displayName != resultArguments["DisplayName"].ToString()) Debug.LogWarning("SetUserDisplayName: '" + displayName + "' forced to '" + resultArguments["DisplayName"]);
					displayName = resultArguments["DisplayName"].ToString();
				}
			}

			UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest();
			request.DisplayName = displayName;
			PlayFabClientAPI.UpdateUserTitleDisplayName(request, resultUpdate => {
				GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName = displayName;
					if(_result != null) _result(displayName);
			}, errorUpdate => {
				ShowErrorMessage("SetUserDisplayName", errorUpdate);
				if(_error != null) _error(errorUpdate);
			});
		}, error => {
				// A failed check stops here: the name is not set and nothing is logged.
				if(_error != null) _error(error.playFabError);
		});
	}

	// ITEM ACTIONS
	public void UpdateCatalogItems(Action _result, Action<PlayFabError> _error)
	{
		if(ErrorIfNotLoggedIn("UpdateCatalogItems", _error) == true) return;

		GetCatalogItemsRequest request = new GetCatalogItemsRequest();
		// Catalog version 1.0 is fixed here and in GetStore, and the result replaces
		// PlayerAccount.catalogItems as a whole.
		request.CatalogVersion = "1.0";
		PlayFabClientAPI.GetCatalogItems(request, result => {
			GameEngineSingleton<PlayerAccount>.Instance.catalogItems = result.Catalog;
			_result();
		}, error => {
			ShowErrorMessage("UpdateCatalogItems", error);
			if(_error != null) _error(error);
		});
	}

	public virtual void ConsumeItem(GameEngineItemInstance instance, Action _result, Action<PlayFabError> _error)
	{
		// The local instance is consumed before the server call and is not restored if the call
		// fails. On success the inventory is reloaded from the server.
		instance.itemDefinition.ConsumeInstance(instance);

		ConsumeItemRequest request = new ConsumeItemRequest();
		request.ConsumeCount = 1;
		request.ItemInstanceId = instance.instanceId;
		PlayFabClientAPI.ConsumeItem(request, result => {
			UpdateUserInvectory(null, null);
			if(_result != null) _result();
		}, error => {
			if(_error != null) _error(error);
			ShowErrorMessage("ConsumeItem", error);
		});
	}
	
	public virtual void PurchaseItem(GameEngineItemDefinition item, GameEngineStoreItemPrices prices, GameEngineStoreItem storeItem, Action<PurchaseItemResult> _result, Action<PlayFabError> _error)
	{
		Debug.Log ("dev-GameEnginePlayerAccountPlayFab-购买产品PurchaseItem:" + prices.purchasePrice);
		PurchaseItemRequest request = new PurchaseItemRequest();
		request.ItemId = item.itemID;
		request.VirtualCurrency = prices.purchaseCurrencyID;
		request.Price = prices.purchasePrice;
		if(storeItem != null) request.StoreId = storeItem.store.storeID;
		
		// The unit prices of the granted items are summed and taken off the local balance at once.
		// For example, two items at 50 each from a balance of 300 leave 200. UpdateUserEconomy
		// then reloads the server's balance and inventory, and the caller's result fires whether
		// that refresh succeeds or not.
		PlayFabClientAPI.PurchaseItem(request, result => {
			if(result.Items.Count > 0)
			{
				int spentCurrencyAmount = 0;
				foreach(ItemInstance itemInstance in result.Items)
				{
					spentCurrencyAmount += (int) itemInstance.UnitPrice;

					GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemInstance.ItemId);
					// Instances whose item ID has no local definition are skipped.
					if(itemDefinition != null) itemDefinition.AddInstance(itemInstance);
				}
				Debug.Log("dev-GameEnginePlayerAccountPlayFab-购买产品价格："+spentCurrencyAmount + "ID:" + prices.purchaseCurrencyID);
				if(spentCurrencyAmount > 0)
				{
					SetLocalVirtualCurrencyBalance(prices.purchaseCurrencyID, GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(prices.purchaseCurrencyID) - spentCurrencyAmount);
				}
			}

			UpdateUserEconomy(userProfile, resultUpdateAccountInfo => {
				if(_result != null) {
					Debug.Log("dev-GameEnginePlayerAccountPlayFab-购买更新用户信息");
					_result(result);
				}
			}, errorUpdateAccountInfo => {
				if(_result != null) _result(result);
			});
		}, error => {
			Debug.Log ("dev-GameEnginePlayerAccountPlayFab-购买失败PurchaseItem");
			if(_error != null) _error(error);
			ShowErrorMessage("PurchaseItem", error);
		});
	}

	public virtual void ValidateReceipt(GameEngineInAppPurchaseProductResult productResult, Action _result, Action<PlayFabError> _error)
	{
		// Unlike ErrorIfNotLoggedIn, this check also requires loaded account info, and it logs
		// nothing.
		if(IsUserLoggedIn() == false)
		{
			PlayFabError error = new PlayFabError();
			error.ErrorMessage = "User not logged in";
			error.Error = PlayFabErrorCode.NotAuthenticated;
			if(_error != null) _error(error);
			return;
		}
		if(GameEngineSingleton<GameEngineDevice>.Instance.platform == GameEngineDevice.Platform.Android) {
			ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest();
			// The receipt is a JSON wrapper with Store and Payload. On Android the Payload is
			// itself JSON holding the purchase json and its signature, and both are sent for
			// validation.
			var wrapper = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(productResult.product.receipt);
			if (wrapper != null)
			{
				var store = (string)wrapper["Store"];
				var payload = (string)wrapper["Payload"];
				var details = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(payload);
				if(details != null && details.ContainsKey("json"))
				{
					request.ReceiptJson = (string)details["json"];
				}
				if(details != null && details.ContainsKey("signature"))
				{
					request.Signature = (string)details["signature"];
				}
				request.CurrencyCode = productResult.product.metadata.isoCurrencyCode;
				// The localized price is sent in hundredths, and the cast truncates any remaining
				// fraction; for example, 4.99 becomes 499.
				request.PurchasePrice = (uint) (productResult.product.metadata.localizedPrice * 100);
			} else
			{
				// An unparsable receipt is only logged. The request is still sent with its fields
				// unset, and PlayFab's answer decides the outcome.
				Debug.Log("GameEnginePlayerAccountPlayFab: Invalid receipt");
			}
			
			PlayFabClientAPI.ValidateGooglePlayPurchase(request, result => {
				// After validation the purchase is recorded in analytics and the account info is
				// reloaded, so the granted items and currency reach the profile.
				GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(productResult.productId);
					GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(item, null);
						GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseSuccess(productResult, request.ReceiptJson, request.Signature);
				UpdateAccountInfo(userProfile, null, null);
				if(_result != null) _result();
			}, error => {
				if(_error != null) _error(error);
				ShowErrorMessage("ValidateReceipt", error);
			});
		}
		else if(GameEngineSingleton<GameEngineDevice>.Instance.platform == GameEngineDevice.Platform.iOS) 
		{
			ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest();
			
			var wrapper = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(productResult.product.receipt);
			if (wrapper != null)
			{
				var store = (string)wrapper["Store"];
				var payload = (string)wrapper["Payload"];
				// On iOS the Payload string is sent unchanged as the receipt data.
				request.ReceiptData = payload;
				request.CurrencyCode = productResult.product.metadata.isoCurrencyCode;
				request.PurchasePrice = (int) (productResult.product.metadata.localizedPrice * 100);
			} else
			{
				Debug.Log("GameEnginePlayerAccountPlayFab: Invalid receipt");
			}
			
			PlayFabClientAPI.ValidateIOSReceipt(request, result => {
				GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(productResult.productId);
					GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(item, null);
						GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseSuccess(productResult, request.ReceiptData, null);
				UpdateAccountInfo(userProfile, null, null);
				if(_result != null) _result();
			}, error => {
				// A receipt that PlayFab reports as already used is tried again as a restore with
				// the same payload. A successful restore is handled exactly like a fresh
				// validation.
				if(error.Error == PlayFabErrorCode.ReceiptAlreadyUsed)
				{
					RestoreIOSPurchasesRequest restoreRequest = new RestoreIOSPurchasesRequest();

					wrapper = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(productResult.product.receipt);
					if (wrapper != null)
					{
						var store = (string)wrapper["Store"];
						var payload = (string)wrapper["Payload"];
						restoreRequest.ReceiptData = payload;
					} else
					{
						Debug.Log("GameEnginePlayerAccountPlayFab: Invalid receipt to try to restore");
					}

					PlayFabClientAPI.RestoreIOSPurchases(restoreRequest, resultRestore => {
						GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(productResult.productId);
							GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(item, null);
								GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseSuccess(productResult, request.ReceiptData, null);
						UpdateAccountInfo(userProfile, null, null);
						if(_result != null) _result();
					}, errorRestore => {
						if(_error != null) _error(errorRestore);
						ShowErrorMessage("ValidateReceiptRestore", errorRestore);
					});
				} else {
					if(_error != null) _error(error);
					ShowErrorMessage("ValidateReceipt", error);
				}
			});
		}
		else
		{
			// Platforms other than Android and iOS get an InvalidPlatform error, and no request is
			// sent.
			Debug.Log("ValidateReceipt: Platform not supported");
			PlayFabError error = new PlayFabError();
			error.ErrorMessage = "Unsupported platform";
			error.Error = PlayFabErrorCode.InvalidPlatform;
			if(_error != null) _error(error);
			ShowErrorMessage("ValidateReceipt", error);
		}
	}

	public bool IsGuest()
	{
		// A guest is any profile that PlayerAccountProfile does not report as a registered
		// account.
		return userProfile.IsRegisteredAccount() == false;
	}

	private string GetDisplayUserName(PlayerAccountProfile profile)
	{
		// The default is a fixed prefix plus the PlayFabId, replaced by autoPlayClientID when that
		// is set. The branches below then take the first available of: the Facebook full name; for
		// the local user, the signed-in Google Play or Game Center player name; the title display
		// name; the username.
		string userName = "玩家_" + profile.userAccountInfo.PlayFabId;

		if(string.IsNullOrEmpty(autoPlayClientID) == false)
		{
			userName = autoPlayClientID;
		}

		if(profile.userAccountInfo != null && profile.userAccountInfo.FacebookInfo != null && string.IsNullOrEmpty(profile.userAccountInfo.FacebookInfo.FullName) == false)
		{
			userName = profile.userAccountInfo.FacebookInfo.FullName;
		} else if(profile.userAccountInfo != null && profile.isLocalUser && profile.userAccountInfo.GoogleInfo != null && string.IsNullOrEmpty(profile.userAccountInfo.GoogleInfo.GoogleId) == false && GameEngineSingleton<GameEngineGameCenter>.Instance.IsAuthenticated() && string.IsNullOrEmpty(GameEngineSingleton<GameEngineGameCenter>.Instance.GetLocalPlayerName()) == false)
		{
			userName = GameEngineSingleton<GameEngineGameCenter>.Instance.GetLocalPlayerName();
		}
		else if(profile.userAccountInfo != null && profile.isLocalUser && profile.userAccountInfo.GameCenterInfo != null && string.IsNullOrEmpty(profile.userAccountInfo.GameCenterInfo.GameCenterId) == false && GameEngineSingleton<GameEngineGameCenter>.Instance.IsAuthenticated() && string.IsNullOrEmpty(GameEngineSingleton<GameEngineGameCenter>.Instance.GetLocalPlayerName()) == false)
		{
			userName = GameEngineSingleton<GameEngineGameCenter>.Instance.GetLocalPlayerName();
		}
		else if(string.IsNullOrEmpty(profile.userAccountInfo.TitleInfo.DisplayName) == false)
		{
			userName = profile.userAccountInfo.TitleInfo.DisplayName;
		}
		else if(string.IsNullOrEmpty(profile.userAccountInfo.Username) == false)
		{
			userName = profile.userAccountInfo.Username;
		}

		return userName;
	}

	
	public void ParseCommonResultParameters()
	{
	}
	
	public void GetLeaderboardResetTime(string leaderboard, Action<DateTime?> _result, Action<PlayFabError> _error)
	{
		GetLeaderboardRequest request = new GetLeaderboardRequest();
		// Only NextReset is read, so a single entry is enough.
		request.MaxResultsCount = 1;
		request.StatisticName = leaderboard;
		
		PlayFabClientAPI.GetLeaderboard(request, result => {
			if(_result != null) _result(result.NextReset);
		}, error => {
			if(_error != null) _error(error);
			ShowErrorMessage("GetLeaderboardResetTime", error);
		});
	}
	
	public void GetFriendsList(Action<GetFriendsListResult> _result, Action<PlayFabError> _error, bool reauthenticateFacebookIfRequired = true)
	{
		GetFriendsListRequest request = new GetFriendsListRequest();
		request.IncludeFacebookFriends = true;
		PlayFabClientAPI.GetFriendsList(request, result => {
			if(_result != null) _result(result);
		}, error => {
			// On a Facebook API error for a Facebook account, the player logs in through Facebook
			// once more. The list is then fetched with reauthenticateFacebookIfRequired false, so
			// a second failure is reported instead of looping.
			if(error.Error == PlayFabErrorCode.FacebookAPIError)
			{
				if(reauthenticateFacebookIfRequired && userProfile.IsFacebookAccount())
				{
					GameEngineSingleton<PlayerAccount>.Instance.LoginWithFacebook(delegate(GameEnginePlayerAccountLoginResult resultFacebookLogin) {
						GetFriendsList(_result, _error, false);
					}, delegate(GameEnginePlayerAccountError errorFacebookLogin) {
						// If the re-login fails, the caller gets the original friends-list error,
						// not the login error.
						if(_error != null) _error(error);
						ShowErrorMessage("GetFriendsList(FacebookAuthenticate)", error);
					});
					return;
				}
			}
			if(_error != null) _error(error);
			ShowErrorMessage("GetFriendsList", error);
		});
	}
	
	public void RemoveFriend(string playerID, Action _result = null, Action<PlayFabError> _error = null)
	{
		RemoveFriendRequest request = new RemoveFriendRequest();
		request.FriendPlayFabId = playerID;
		
		PlayFabClientAPI.RemoveFriend(request, result => {
			if(_result != null) _result();
		}, error => {
			if(_error != null) _error (error);
			ShowErrorMessage("RemoveFriend", error);
		});
	}
	
	public void AddFriend(string playerMatchString, Action _result = null, Action<PlayFabError> _error = null) 
	{
		// An empty or null string does nothing, and neither callback runs.
		if(string.IsNullOrEmpty(playerMatchString) == false)
		{
			AddFriendRequest request = new AddFriendRequest();
			request.FriendPlayFabId = playerMatchString;
			
			PlayFabClientAPI.AddFriend(request, result => {
				if(_result != null) _result();
			}, error => {
				// When the first request fails, the same string is retried as the friend's email.
				// Only the second failure reaches the caller's error callback.
				request = new AddFriendRequest();
				request.FriendEmail = playerMatchString;
				
				PlayFabClientAPI.AddFriend(request, result => {
					if(_result != null) _result();
				}, error2 => {
					if(_error != null) _error(error2);
					ShowErrorMessage("AddFriend", error);
				});
			});
		}
	}

	public void GetStore(string storeID, Action<GetStoreItemsResult> _result, Action<PlayFabError> _error)
	{
		GetStoreItemsRequest request = new GetStoreItemsRequest();
		request.CatalogVersion = "1.0";
		request.StoreId = storeID;
		PlayFabClientAPI.GetStoreItems(request, result => {
			_result(result);
		}, error => {
			if(_error != null) _error(error);
			ShowErrorMessage("GetStore", error);
		});
	}
	
	public void GetTitleNews(Action<GetTitleNewsResult> _result, Action<PlayFabError> _error)
	{
		GetTitleNewsRequest request = new GetTitleNewsRequest();
		// Asks for up to 100 news items.
		request.Count = 100;
		PlayFabClientAPI.GetTitleNews(request, result => {
			_result(result);
		}, error => {
			if(_error != null) _error(error);
			ShowErrorMessage("GetTitleNews", error);
		});
	}

	public void WritePlayerEvent(string eventName, Dictionary<string, object> dict)
	{
		// Both callbacks are null, so the outcome of the event write is not observed.
		PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest {EventName = eventName, Body = dict}, null, null);
	}

	public PlayFabError GeneratePlayfabError(string message, PlayFabErrorCode errorCode )
	{
		// Builds an error object the same way the inline checks above do, without logging or
		// reporting it.
		PlayFabError error = new PlayFabError();
		error.ErrorMessage = message;
		error.Error = errorCode;
		return error;
	}
}
