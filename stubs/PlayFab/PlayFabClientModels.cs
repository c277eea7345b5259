// Stand-in for the PlayFab SDK: the client request and result models (PlayFab.ClientModels) the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	// ---- accounts and login ----
	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserAccountInfo, GetUserVirtualCurrency, GetPlayerStatistics, GetUserData, GetUserReadOnlyData, GetUserInventory, GetTitleData, GetPlayerProfile;
		public PlayerProfileViewConstraints ProfileConstraints;
	}
	public class PlayerProfileViewConstraints { public bool ShowTotalValueToDateInUsd; }
	public class LoginWithAndroidDeviceIDRequest { public string TitleId, AndroidDeviceId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class LoginWithPlayFabRequest { public string TitleId, Username, Password; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class LoginWithFacebookRequest { public string TitleId, AccessToken; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class LoginWithGoogleAccountRequest { public string TitleId, ServerAuthCode; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class LoginResult { public string PlayFabId, SessionTicket; public bool NewlyCreated; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
	public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
	public class LinkFacebookAccountResult { }
	public class LinkGoogleAccountRequest { public string ServerAuthCode; public bool? ForceLink; }
	public class LinkGoogleAccountResult { }
	public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? ForceLink; }
	public class LinkAndroidDeviceIDResult { }
	public class UnlinkAndroidDeviceIDRequest { public string AndroidDeviceId; }
	public class UnlinkAndroidDeviceIDResult { }
	public class AddUsernamePasswordRequest { public string Email, Username, Password; }
	public class AddUsernamePasswordResult { public string Username; }
	public class SendAccountRecoveryEmailRequest { public string TitleId, Email; }
	public class SendAccountRecoveryEmailResult { }
	public class UpdateAvatarUrlRequest { public string ImageUrl; }
	public class EmptyResponse { }
	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

	public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class GetPlayerCombinedInfoResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
	public class GetPlayerCombinedInfoResultPayload
	{
		public UserAccountInfo AccountInfo;
		public Dictionary<string, int> UserVirtualCurrency;
		public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
		public List<ItemInstance> UserInventory;
		public PlayerProfileModel PlayerProfile;
		public List<StatisticValue> PlayerStatistics;
		public Dictionary<string, UserDataRecord> UserData, UserReadOnlyData;
		public Dictionary<string, string> TitleData;
	}
	public class UserAccountInfo
	{
		public string PlayFabId, Username;
		public UserTitleInfo TitleInfo;
		public UserFacebookInfo FacebookInfo;
		public UserGoogleInfo GoogleInfo;
		public UserGameCenterInfo GameCenterInfo;
	}
	public class UserTitleInfo { public string DisplayName, AvatarUrl; }
	public class UserFacebookInfo { public string FacebookId, FullName; }
	public class UserGoogleInfo { public string GoogleId, GoogleName, GoogleEmail; }
	public class UserGameCenterInfo { public string GameCenterId; }
	public class PlayerProfileModel
	{
		public string PlayerId, DisplayName, AvatarUrl;
		public List<LocationModel> Locations;
		public List<StatisticModel> Statistics;
		public uint? TotalValueToDateInUSD;
	}
	/// <summary>CountryCode is kept as its ISO code text (the game only reads it through ToString()).</summary>
	public class LocationModel { public string CountryCode; }
	public class StatisticModel { public string Name; public int Value; }
	public class StatisticValue { public string StatisticName; public int Value; public uint Version; }

	// ---- user data and title data ----
	public enum UserDataPermission { Private, Public }
	public class UserDataRecord { public string Value; public DateTime LastUpdated; public UserDataPermission? Permission; }
	public class GetUserDataRequest { public List<string> Keys; public string PlayFabId; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; public uint DataVersion; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; public List<string> KeysToRemove; public UserDataPermission? Permission; }
	public class UpdateUserDataResult { public uint DataVersion; }
	public class GetTitleDataRequest { public List<string> Keys; }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }
	public class GetTitleNewsRequest { public int? Count; }
	public class GetTitleNewsResult { public List<TitleNewsItem> News; }
	public class TitleNewsItem { public string NewsId, Title, Body; public DateTime Timestamp; }

	// ---- economy ----
	public class VirtualCurrencyRechargeTime { public int RechargeMax, SecondsToRecharge; public DateTime RechargeTime; }
	public class ItemInstance
	{
		public string ItemId, ItemInstanceId, ItemClass, CatalogVersion, DisplayName, UnitCurrency;
		public DateTime? PurchaseDate, Expiration;
		public int? RemainingUses, UsesIncrementedBy;
		public uint UnitPrice;
		public List<string> BundleContents;
		public Dictionary<string, string> CustomData;
	}
	public class CatalogItem
	{
		public string ItemId, ItemClass, CatalogVersion, DisplayName, Description, CustomData, ItemImageUrl;
		/// <summary>Prices per currency code; "RM" is the real-money price in cents.</summary>
		public Dictionary<string, uint> VirtualCurrencyPrices;
		public List<string> Tags;
		public CatalogItemConsumableInfo Consumable;
		public CatalogItemContainerInfo Container;
		public CatalogItemBundleInfo Bundle;
		public bool IsStackable;
	}
	public class CatalogItemConsumableInfo { public uint? UsageCount, UsagePeriod; public string UsagePeriodGroup; }
	public class CatalogItemContainerInfo { public string KeyItemId; public List<string> ItemContents, ResultTableContents; public Dictionary<string, uint> VirtualCurrencyContents; }
	public class CatalogItemBundleInfo { public List<string> BundledItems, BundledResultTables; public Dictionary<string, uint> BundledVirtualCurrencies; }
	public class StoreItem { public string ItemId; public Dictionary<string, uint> VirtualCurrencyPrices; public object CustomData; }
	public class GetCatalogItemsRequest { public string CatalogVersion; }
	public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
	public class GetStoreItemsRequest { public string CatalogVersion, StoreId; }
	public class GetStoreItemsResult { public string CatalogVersion, StoreId; public List<StoreItem> Store; }
	public class GetUserInventoryRequest { }
	public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; public Dictionary<string, VirtualCurrencyRechargeTime> VirtualCurrencyRechargeTimes; }
	public class ConsumeItemRequest { public string ItemInstanceId; public int ConsumeCount; }
	public class ConsumeItemResult { public string ItemInstanceId; public int RemainingUses; }
	public class PurchaseItemRequest { public string ItemId, VirtualCurrency, StoreId, CatalogVersion; public int Price; }
	public class PurchaseItemResult { public List<ItemInstance> Items; }
	public class ValidateGooglePlayPurchaseRequest { public string ReceiptJson, Signature, CurrencyCode; public uint? PurchasePrice; }
	public class ValidateGooglePlayPurchaseResult { }
	public class ValidateIOSReceiptRequest { public string ReceiptData, CurrencyCode; public int PurchasePrice; }
	public class ValidateIOSReceiptResult { }
	public class RestoreIOSPurchasesRequest { public string ReceiptData; }
	public class RestoreIOSPurchasesResult { }

	// ---- leaderboards and friends ----
	public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; public DateTime? NextReset; public int Version; }
	public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; public DateTime? NextReset; public int Version; }
	public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int Position, StatValue; public PlayerProfileModel Profile; }
	public class GetFriendsListRequest { public bool? IncludeFacebookFriends; }
	public class GetFriendsListResult { public List<FriendInfo> Friends; }
	public class FriendInfo { public string FriendPlayFabId, Username, TitleDisplayName; public UserFacebookInfo FacebookInfo; public PlayerProfileModel Profile; }
	public class AddFriendRequest { public string FriendPlayFabId, FriendEmail; }
	public class AddFriendResult { public bool Created; }
	public class RemoveFriendRequest { public string FriendPlayFabId; }
	public class RemoveFriendResult { }

	// ---- cloud script and events ----
	public enum CloudScriptRevisionOption { Live, Latest, Specific }
	public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public bool? GeneratePlayStreamEvent; public CloudScriptRevisionOption? RevisionSelection; }
	public class ExecuteCloudScriptResult { public string FunctionName; public int Revision; public object FunctionResult; public List<LogStatement> Logs; public ScriptExecutionError Error; }
	public class LogStatement
	{
		public string Level, Message;
		public object Data;
		/// <summary>
		/// Gives "Level: Message" here; the SDK's LogStatement keeps the default ToString.
		/// </summary>
		public override string ToString() { return Level + ": " + Message; }
	}
	public class ScriptExecutionError { public string Error, Message, StackTrace; }
	public class WriteClientPlayerEventRequest { public string EventName; public Dictionary<string, object> Body; public DateTime? Timestamp; }
	public class WriteEventResponse { public string EventId; }
}
