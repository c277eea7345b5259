// Stand-in for the PlayFab SDK: PlayFabClientAPI, PlayFabError and the HTTP layer, answered by the in-process PlayFabStandInServer.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Unknown, ServiceUnavailable, InvalidParams, NotAuthenticated, InvalidSessionTicket, AccountNotFound, AccountBanned,
		InvalidUsernameOrPassword, UsernameNotAvailable, EmailAddressNotAvailable, InvalidEmailAddress, NameNotAvailable,
		LinkedAccountAlreadyClaimed, AccountAlreadyLinked, AccountNotLinked, FacebookAPIError, GoogleOAuthError,
		InsufficientFunds, WrongVirtualCurrency, WrongPrice, ItemNotFound, NoRemainingUses, StoreNotFound,
		UsersAlreadyFriends, CloudScriptAPIRequestError, VersionNotFound, InvalidPlatform, InvalidReceipt,
		NoMatchingCatalogItemForReceipt, ReceiptAlreadyUsed, ReceiptCancelled, ReceiptContainsMultipleInAppItems,
		ReceiptDoesNotContainInAppItems, InvalidBundleID, InvalidVirtualCurrency, InvalidCurrencyCode
	}

	/// <summary>An error answer of the PlayFab API.</summary>
	public class PlayFabError
	{
		/// <summary>
		/// Every error starts at 400 here; in the SDK HttpCode is the status code of the HTTP
		/// answer.
		/// </summary>
		public int HttpCode = 400;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;

		public string GenerateErrorReport()
		{
			string report = ErrorMessage;
			if (ErrorDetails != null)
			{
				foreach (var detail in ErrorDetails) report += "\n" + detail.Key + ": " + string.Join(", ", detail.Value);
			}
			return report;
		}
	}

	/// <summary>The client API: each call is answered by the stand-in server and its callback runs on a later frame, as an HTTP answer would.</summary>
	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn() { return PlayFabStandInServer.session != null; }

		static void Call<TResult>(Func<TResult> handler, Action<TResult> onSuccess, Action<PlayFabError> onError)
		{
			PlayFabStandInServer.Enqueue(() =>
			{
				TResult result = default(TResult);
				PlayFabError error = null;
				try
				{
					// The answer crosses the "wire" as JSON, so the game never shares objects with the server's state.
					result = PlayFabSimpleJson.DeserializeObject<TResult>(PlayFabSimpleJson.SerializeObject(handler()));
				}
				catch (PlayFabStandInServer.Fault fault)
				{
					error = fault.error;
				}
				if (error != null) { if (onError != null) onError(error); }
				else if (onSuccess != null) onSuccess(result);
			});
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LoginWithAndroidDeviceID(r), ok, err); }
		public static void LoginWithPlayFab(LoginWithPlayFabRequest r, Action<LoginResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LoginWithPlayFab(r), ok, err); }
		public static void LoginWithFacebook(LoginWithFacebookRequest r, Action<LoginResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LoginWithFacebook(r), ok, err); }
		public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest r, Action<LoginResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LoginWithGoogleAccount(r), ok, err); }
		public static void LinkFacebookAccount(LinkFacebookAccountRequest r, Action<LinkFacebookAccountResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LinkFacebookAccount(r), ok, err); }
		public static void LinkGoogleAccount(LinkGoogleAccountRequest r, Action<LinkGoogleAccountResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LinkGoogleAccount(r), ok, err); }
		public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest r, Action<LinkAndroidDeviceIDResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.LinkAndroidDeviceID(r), ok, err); }
		public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest r, Action<UnlinkAndroidDeviceIDResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.UnlinkAndroidDeviceID(r), ok, err); }
		public static void AddUsernamePassword(AddUsernamePasswordRequest r, Action<AddUsernamePasswordResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.AddUsernamePassword(r), ok, err); }
		public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest r, Action<SendAccountRecoveryEmailResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.SendAccountRecoveryEmail(r), ok, err); }
		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest r, Action<EmptyResponse> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.UpdateAvatarUrl(r), ok, err); }
		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.UpdateUserTitleDisplayName(r), ok, err); }
		public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r, Action<GetPlayerCombinedInfoResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetPlayerCombinedInfo(r), ok, err); }
		public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetUserData(r, false), ok, err); }
		public static void GetUserReadOnlyData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetUserData(r, true), ok, err); }
		public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.UpdateUserData(r), ok, err); }
		public static void GetTitleData(GetTitleDataRequest r, Action<GetTitleDataResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetTitleData(r), ok, err); }
		public static void GetTitleNews(GetTitleNewsRequest r, Action<GetTitleNewsResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetTitleNews(r), ok, err); }
		public static void GetCatalogItems(GetCatalogItemsRequest r, Action<GetCatalogItemsResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetCatalogItems(r), ok, err); }
		public static void GetStoreItems(GetStoreItemsRequest r, Action<GetStoreItemsResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetStoreItems(r), ok, err); }
		public static void GetUserInventory(GetUserInventoryRequest r, Action<GetUserInventoryResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetUserInventory(r), ok, err); }
		public static void ConsumeItem(ConsumeItemRequest r, Action<ConsumeItemResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.ConsumeItem(r), ok, err); }
		public static void PurchaseItem(PurchaseItemRequest r, Action<PurchaseItemResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.PurchaseItem(r), ok, err); }
		/// <summary>
		/// CurrencyCode and PurchasePrice are not passed on here, whereas the SDK sends them to
		/// PlayFab with the receipt.
		/// </summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r, Action<ValidateGooglePlayPurchaseResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.ValidateReceipt(r.ReceiptJson, r.Signature, true, new ValidateGooglePlayPurchaseResult()), ok, err); }
		/// <summary>
		/// CurrencyCode and PurchasePrice are dropped here as well.
		/// </summary>
		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest r, Action<ValidateIOSReceiptResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.ValidateReceipt(r.ReceiptData, null, true, new ValidateIOSReceiptResult()), ok, err); }
		public static void RestoreIOSPurchases(RestoreIOSPurchasesRequest r, Action<RestoreIOSPurchasesResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.ValidateReceipt(r.ReceiptData, null, false, new RestoreIOSPurchasesResult()), ok, err); }
		public static void GetLeaderboard(GetLeaderboardRequest r, Action<GetLeaderboardResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetLeaderboard(r), ok, err); }
		public static void GetFriendsList(GetFriendsListRequest r, Action<GetFriendsListResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.GetFriendsList(r), ok, err); }
		public static void AddFriend(AddFriendRequest r, Action<AddFriendResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.AddFriend(r), ok, err); }
		public static void RemoveFriend(RemoveFriendRequest r, Action<RemoveFriendResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.RemoveFriend(r), ok, err); }
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest r, Action<ExecuteCloudScriptResult> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.ExecuteCloudScript(r), ok, err); }
		public static void WritePlayerEvent(WriteClientPlayerEventRequest r, Action<WriteEventResponse> ok, Action<PlayFabError> err) { Call(() => PlayFabStandInServer.WritePlayerEvent(r), ok, err); }
	}
}

namespace PlayFab.Internal
{
	/// <summary>The SDK's HTTP layer: a component that delivers the pending answers once per frame, and holds the session key.</summary>
	public class PlayFabHttp : UnityEngine.MonoBehaviour
	{
		public static void InitializeHttp()
		{
			PlayFabStandInServer.EnsureRunner();
		}

		public static void SetAuthKey(string authKey)
		{
			// Only clearing is used by the game: the session ends and later calls answer NotAuthenticated.
			if (authKey == null) PlayFabStandInServer.session = null;
		}

		void Update()
		{
			PlayFabStandInServer.Pump();
		}
	}
}
