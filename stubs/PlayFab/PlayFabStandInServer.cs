// Stand-in for the PlayFab service: an in-process server with accounts, economy, statistics, title data and friends, its accounts kept in the data folder (seed: PlayFabSeed.json).
// Sign-in tokens: a Facebook access token "fb-token-<facebookId>" and a Google server auth code "google-code-<googleId>" are valid, anything
// else is refused (FacebookAPIError / GoogleOAuthError). A store receipt is valid only when its signature is "stand-in-paid" (see ValidateReceipt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;

namespace PlayFab
{
	/// <summary>The server side of the PlayFab stand-in; its state is public so the host and tests can read and set it.</summary>
	public static partial class PlayFabStandInServer
	{
		/// <summary>One player account with everything PlayFab keeps for it.</summary>
		public class Account
		{
			public string id, username, password, email, deviceId, facebookId, googleId, displayName, avatarUrl, countryCode;
			public bool banned;
			public Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>(), readOnlyData = new Dictionary<string, UserDataRecord>();
			public Dictionary<string, int> currency = new Dictionary<string, int>();
			public Dictionary<string, DateTime> rechargeFrom = new Dictionary<string, DateTime>();
			public List<ItemInstance> inventory = new List<ItemInstance>();
			public Dictionary<string, int> stats = new Dictionary<string, int>();
			public Dictionary<string, DateTime> statPeriod = new Dictionary<string, DateTime>();
			public List<string> friends = new List<string>();
			public int[] spinTarget = new int[2];
			public DateTime videoSpinDay;
			public int interstitialCounter;
			public uint valueToDateUsd;
		}

		/// <summary>A refused call: the API layer hands its error to the caller's error callback.</summary>
		public class Fault : Exception
		{
			public PlayFabError error;
			public Fault(PlayFabError error) : base(error.ErrorMessage) { this.error = error; }
		}

		/// <summary>Test switch: every login is refused (ServiceUnavailable) while it is set; a start begins with it set when PLAYFAB_STANDIN_REFUSE_LOGINS=1.</summary>
		public static bool refuseLogins;
		public static List<Account> accounts;
		/// <summary>The account of the client's current session; null when logged out.</summary>
		public static Account session;
		public static JsonObject seed, titleData;
		public static List<CatalogItem> catalog;
		public static Dictionary<string, List<StoreItem>> stores;
		public static List<TitleNewsItem> news;
		/// <summary>Player events written by the client: {PlayFabId, EventName, Body, Timestamp}.</summary>
		public static List<JsonObject> playerEvents;
		/// <summary>Addresses that an account recovery mail was sent to.</summary>
		public static List<string> recoveryMails;
		public static HashSet<string> usedReceipts;
		static Random random;
		static long nextId;
		static readonly List<Action> queue = new List<Action>();
		static PlayFabHttp runner;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly DateTime epochMonday = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Forgets the session and loads the seed again, with the accounts kept in the data folder (the seed's players in a new folder).</summary>
		public static void Reset()
		{
			seed = (JsonObject)PlayFabSimpleJson.Parse(ReadSeed());
			titleData = (JsonObject)seed["TitleData"];
			catalog = PlayFabSimpleJson.DeserializeObject<List<CatalogItem>>(seed["Catalog"].ToString());
			// The seed's offers run only when PLAYFAB_STANDIN_OFFERS is 1, so that their popup doesn't interrupt other sessions.
			if (Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_OFFERS") != "1") catalog.RemoveAll(i => i.ItemClass == "GameEngineOfferItem");
			stores = PlayFabSimpleJson.DeserializeObject<Dictionary<string, List<StoreItem>>>(seed["Stores"].ToString());
			news = new List<TitleNewsItem>();
			foreach (JsonObject n in (JsonArray)seed["News"])
			{
				news.Add(new TitleNewsItem { NewsId = Str(n, "NewsId"), Title = Str(n, "Title"), Body = n["Body"].ToString(), Timestamp = (DateTime)PlayFabSimpleJson.ToObject(n["Timestamp"], typeof(DateTime)) });
			}
			accounts = new List<Account>();
			session = null;
			refuseLogins = Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_REFUSE_LOGINS") == "1";
			playerEvents = new List<JsonObject>();
			recoveryMails = new List<string>();
			usedReceipts = new HashSet<string>();
			random = new Random(1);
			nextId = 0x5A3F000000001000;
			queue.Clear();
			if (Load()) return;
			foreach (JsonObject p in (JsonArray)seed["Players"])
			{
				Account a = NewAccount();
				a.id = Str(p, "Id");
				a.displayName = Str(p, "DisplayName");
				a.username = Str(p, "Username");
				a.password = Str(p, "Password");
				a.email = Str(p, "Email");
				a.countryCode = Str(p, "Country") ?? a.countryCode;
				foreach (var s in (JsonObject)p["Statistics"]) AddStat(a, s.Key, Convert.ToInt32(s.Value, Inv));
			}
		}

		/// <summary>The server's state (accounts, the next id, the used receipts), kept in the data folder between starts.</summary>
		static string StateFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayFabStandIn.json"); } }

		/// <summary>Takes the state kept by an earlier start; false in a new data folder, which the seed's players fill.</summary>
		static bool Load()
		{
			if (!File.Exists(StateFile)) return false;
			JsonObject state = (JsonObject)PlayFabSimpleJson.Parse(File.ReadAllText(StateFile));
			accounts = (List<Account>)PlayFabSimpleJson.ToObject(state["Accounts"], typeof(List<Account>));
			nextId = Convert.ToInt64(state["NextId"], Inv);
			usedReceipts = new HashSet<string>((List<string>)PlayFabSimpleJson.ToObject(state["UsedReceipts"], typeof(List<string>)));
			return true;
		}

		/// <summary>Writes the state to the data folder (after each frame that answered calls).</summary>
		static void Save()
		{
			File.WriteAllText(StateFile, PlayFabSimpleJson.SerializeObject(new JsonObject { { "Accounts", accounts }, { "NextId", nextId }, { "UsedReceipts", usedReceipts } }));
		}

		static string ReadSeed()
		{
			var assembly = typeof(PlayFabStandInServer).Assembly;
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (name.EndsWith("PlayFabSeed.json")) using (var reader = new StreamReader(assembly.GetManifestResourceStream(name))) return reader.ReadToEnd();
			}
			return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayFabSeed.json"));
		}

		// ---- delivery: answers wait for the next frame, as HTTP answers do ----
		public static void Enqueue(Action answer)
		{
			if (accounts == null) Reset();
			EnsureRunner();
			queue.Add(answer);
		}

		public static void EnsureRunner()
		{
			if (runner == null)
			{
				var go = new UnityEngine.GameObject("PlayFabHttp");
				runner = go.AddComponent<PlayFabHttp>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
		}

		/// <summary>Delivers the answers that were pending when it was called (the runner calls it once per frame).</summary>
		public static void Pump()
		{
			bool answered = queue.Count > 0;
			for (int n = queue.Count; n > 0 && queue.Count > 0; n--)
			{
				Action answer = queue[0];
				queue.RemoveAt(0);
				answer();
			}
			if (answered) Save();
		}

		// ---- helpers ----
		static DateTime Now { get { return DateTime.UtcNow; } }

		static Fault Fail(PlayFabErrorCode code, string message, string detailKey = null)
		{
			// As PlayFab answers a bad parameter: a general message, the specific one in the details.
			var error = new PlayFabError { Error = code, ErrorMessage = detailKey != null ? "Invalid input parameters" : message };
			if (detailKey != null) error.ErrorDetails = new Dictionary<string, List<string>> { { detailKey, new List<string> { message } } };
			return new Fault(error);
		}

		static Account Session()
		{
			if (session == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
			return session;
		}

		static Account Find(Func<Account, bool> match) { return accounts.FirstOrDefault(match); }

		static bool Same(string a, string b) { return !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		static string Str(JsonObject o, string key) { object v; return o != null && o.TryGetValue(key, out v) && v != null ? v.ToString() : null; }

		static int Int(JsonObject o, string key, int fallback = 0)
		{
			object v;
			if (o == null || !o.TryGetValue(key, out v) || v == null || v is JsonObject || v is JsonArray) return fallback;
			return v is string ? int.Parse((string)v, Inv) : Convert.ToInt32(v, Inv);
		}

		static bool Bool(JsonObject o, string key) { object v; return o != null && o.TryGetValue(key, out v) && v != null && Convert.ToBoolean(v, Inv); }

		static string NewId() { return (nextId++).ToString("X16"); }

		static Account NewAccount()
		{
			var a = new Account { id = NewId(), countryCode = Str(seed, "CountryCode") };
			foreach (var c in (JsonObject)seed["Currencies"])
			{
				a.currency[c.Key] = Int((JsonObject)c.Value, "Initial");
				a.rechargeFrom[c.Key] = Now;
			}
			a.spinTarget[0] = random.Next(PiesOf(false).Count);
			a.spinTarget[1] = random.Next(PiesOf(true).Count);
			if (seed.ContainsKey("Notifications")) SetData(a.readOnlyData, "Notifications", seed["Notifications"].ToString());
			accounts.Add(a);
			return a;
		}

		static void SetData(Dictionary<string, UserDataRecord> data, string key, string value, UserDataPermission permission = UserDataPermission.Private)
		{
			if (value == null) data.Remove(key);
			else data[key] = new UserDataRecord { Value = value, LastUpdated = Now, Permission = permission };
		}

		// ---- time periods: statistics and event collections reset every so many hours, counted from a Monday 00:00 UTC ----
		static DateTime PeriodStart(double hours)
		{
			double periods = Math.Floor((Now - epochMonday).TotalHours / hours);
			return epochMonday.AddHours(periods * hours);
		}

		static double ResetHours(string statistic)
		{
			JsonObject resets = (JsonObject)seed["StatisticResets"];
			object v;
			return statistic != null && resets.TryGetValue(statistic, out v) ? Convert.ToDouble(v, Inv) : 0;
		}

		static DateTime? NextReset(string statistic)
		{
			double hours = ResetHours(statistic);
			if (hours <= 0) return null;
			return PeriodStart(hours).AddHours(hours);
		}

		static void ExpireStat(Account a, string name)
		{
			double hours = ResetHours(name);
			if (hours <= 0) return;
			DateTime period = PeriodStart(hours);
			DateTime last;
			if (a.statPeriod.TryGetValue(name, out last) && last != period) a.stats.Remove(name);
			a.statPeriod[name] = period;
		}

		public static int Stat(Account a, string name)
		{
			ExpireStat(a, name);
			int value;
			return a.stats.TryGetValue(name, out value) ? value : 0;
		}

		public static void AddStat(Account a, string name, int delta)
		{
			if (string.IsNullOrEmpty(name)) return;
			a.stats[name] = Stat(a, name) + delta;
		}

		static List<StatisticValue> Statistics(Account a)
		{
			foreach (string name in a.stats.Keys.ToList()) ExpireStat(a, name);
			return a.stats.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList();
		}

		// ---- virtual currency, with the seed's recharge (RechargeMax, RechargeRate per day) ----
		static JsonObject CurrencyConfig(string code) { object v; return ((JsonObject)seed["Currencies"]).TryGetValue(code, out v) ? (JsonObject)v : null; }

		static void Recharge(Account a, string code)
		{
			JsonObject config = CurrencyConfig(code);
			int max = Int(config, "RechargeMax"), rate = Int(config, "RechargeRate");
			if (max <= 0 || rate <= 0 || !a.currency.ContainsKey(code)) return;
			double secondsPerUnit = 86400.0 / rate;
			if (a.currency[code] >= max) { a.rechargeFrom[code] = Now; return; }
			int gained = (int)((Now - a.rechargeFrom[code]).TotalSeconds / secondsPerUnit);
			if (gained <= 0) return;
			a.currency[code] = Math.Min(max, a.currency[code] + gained);
			a.rechargeFrom[code] = a.currency[code] >= max ? Now : a.rechargeFrom[code].AddSeconds(gained * secondsPerUnit);
		}

		public static int Balance(Account a, string code)
		{
			Recharge(a, code);
			int value;
			return code != null && a.currency.TryGetValue(code, out value) ? value : 0;
		}

		public static void AddCurrency(Account a, string code, int amount)
		{
			if (CurrencyConfig(code) == null) throw Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Unknown virtual currency " + code);
			a.currency[code] = Balance(a, code) + amount;
		}

		static Dictionary<string, int> Currencies(Account a)
		{
			foreach (string code in a.currency.Keys.ToList()) Recharge(a, code);
			return new Dictionary<string, int>(a.currency);
		}

		static Dictionary<string, VirtualCurrencyRechargeTime> RechargeTimes(Account a)
		{
			var times = new Dictionary<string, VirtualCurrencyRechargeTime>();
			foreach (string code in a.currency.Keys.ToList())
			{
				JsonObject config = CurrencyConfig(code);
				int max = Int(config, "RechargeMax"), rate = Int(config, "RechargeRate");
				if (max <= 0 || rate <= 0) continue;
				bool full = Balance(a, code) >= max;
				DateTime next = full ? Now : a.rechargeFrom[code].AddSeconds(86400.0 / rate);
				times[code] = new VirtualCurrencyRechargeTime { RechargeMax = max, RechargeTime = next, SecondsToRecharge = (int)Math.Ceiling((next - Now).TotalSeconds) };
			}
			return times;
		}

		// ---- inventory ----
		static List<ItemInstance> Inventory(Account a)
		{
			a.inventory.RemoveAll(i => i.Expiration != null && i.Expiration < Now);
			return a.inventory;
		}

		static CatalogItem CatalogItemFor(string itemId) { return catalog.FirstOrDefault(c => c.ItemId == itemId); }

		/// <summary>Grants a catalog item: its bundled currencies and items are granted too. A bundle of currencies only is not kept in the inventory.</summary>
		public static List<ItemInstance> Grant(Account a, string itemId, string unitCurrency = null, uint unitPrice = 0)
		{
			CatalogItem item = CatalogItemFor(itemId);
			if (item == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Item " + itemId + " not found in the catalog");
			var granted = new List<ItemInstance>();
			CatalogItemBundleInfo bundle = item.Bundle;
			if (bundle != null && bundle.BundledVirtualCurrencies != null)
			{
				foreach (var c in bundle.BundledVirtualCurrencies) AddCurrency(a, c.Key, (int)c.Value);
			}
			if (bundle != null && bundle.BundledItems != null)
			{
				foreach (string contained in bundle.BundledItems) granted.AddRange(Grant(a, contained));
			}
			int? uses = item.Consumable != null && item.Consumable.UsageCount != null ? (int?)item.Consumable.UsageCount : null;
			ItemInstance instance = item.IsStackable ? Inventory(a).FirstOrDefault(i => i.ItemId == itemId) : null;
			if (instance != null)
			{
				instance.RemainingUses = (instance.RemainingUses ?? 1) + (uses ?? 1);
				instance.UsesIncrementedBy = uses ?? 1;
			}
			else
			{
				instance = new ItemInstance { ItemId = itemId, ItemInstanceId = NewId(), ItemClass = item.ItemClass, CatalogVersion = item.CatalogVersion, DisplayName = item.DisplayName, PurchaseDate = Now, RemainingUses = uses };
				if (item.Consumable != null && item.Consumable.UsagePeriod != null) instance.Expiration = Now.AddSeconds((double)item.Consumable.UsagePeriod);
				bool onlyCurrencies = bundle != null && bundle.BundledVirtualCurrencies != null && bundle.BundledVirtualCurrencies.Count > 0 && (bundle.BundledItems == null || bundle.BundledItems.Count == 0) && item.Consumable == null && item.Container == null;
				if (!onlyCurrencies) a.inventory.Add(instance);
			}
			instance.UnitCurrency = unitCurrency;
			instance.UnitPrice = unitPrice;
			instance.BundleContents = granted.Count > 0 ? granted.Select(i => i.ItemId).ToList() : null;
			granted.Insert(0, instance);
			return granted;
		}

		static GetUserInventoryResult InventoryResult(Account a)
		{
			return new GetUserInventoryResult { Inventory = Inventory(a), VirtualCurrency = Currencies(a), VirtualCurrencyRechargeTimes = RechargeTimes(a) };
		}

		// ---- accounts and login ----
		static UserAccountInfo AccountInfo(Account a)
		{
			var info = new UserAccountInfo { PlayFabId = a.id, Username = a.username };
			info.TitleInfo = new UserTitleInfo { DisplayName = a.displayName, AvatarUrl = a.avatarUrl };
			if (a.facebookId != null) info.FacebookInfo = new UserFacebookInfo { FacebookId = a.facebookId };
			if (a.googleId != null) info.GoogleInfo = new UserGoogleInfo { GoogleId = a.googleId };
			return info;
		}

		static PlayerProfileModel Profile(Account a)
		{
			// Every field is filled whatever the request's ProfileConstraints say, whereas PlayFab
			// returns a profile field, TotalValueToDateInUSD among them, only when its Show flag
			// is set; Statistics holds XP alone.
			return new PlayerProfileModel
			{
				PlayerId = a.id, DisplayName = a.displayName, AvatarUrl = a.avatarUrl, TotalValueToDateInUSD = a.valueToDateUsd,
				Locations = new List<LocationModel> { new LocationModel { CountryCode = a.countryCode } },
				Statistics = new List<StatisticModel> { new StatisticModel { Name = "XP", Value = Stat(a, "XP") } }
			};
		}

		/// <summary>The records asked for; another player's data shows only its public records.</summary>
		static Dictionary<string, UserDataRecord> Filter(Account a, Dictionary<string, UserDataRecord> data, List<string> keys)
		{
			return data.Where(d => (keys == null || keys.Count == 0 || keys.Contains(d.Key)) && (a == session || d.Value.Permission == UserDataPermission.Public)).ToDictionary(d => d.Key, d => d.Value);
		}

		static GetPlayerCombinedInfoResultPayload Payload(Account a, GetPlayerCombinedInfoRequestParams p)
		{
			var payload = new GetPlayerCombinedInfoResultPayload();
			if (p == null) return payload;
			if (p.GetUserAccountInfo) payload.AccountInfo = AccountInfo(a);
			if (p.GetUserVirtualCurrency) { payload.UserVirtualCurrency = Currencies(a); payload.UserVirtualCurrencyRechargeTimes = RechargeTimes(a); }
			if (p.GetUserInventory) payload.UserInventory = Inventory(a);
			if (p.GetPlayerProfile) payload.PlayerProfile = Profile(a);
			if (p.GetPlayerStatistics) payload.PlayerStatistics = Statistics(a);
			if (p.GetUserData) payload.UserData = Filter(a, a.data, null);
			if (p.GetUserReadOnlyData) payload.UserReadOnlyData = Filter(a, a.readOnlyData, null);
			if (p.GetTitleData) payload.TitleData = TitleDataStrings(null);
			return payload;
		}

		static void CheckLoginAllowed()
		{
			if (refuseLogins) throw Fail(PlayFabErrorCode.ServiceUnavailable, "The service is currently unavailable (login refused by the stand-in)");
		}

		static LoginResult Login(Account a, bool created, GetPlayerCombinedInfoRequestParams p)
		{
			if (a.banned) throw Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
			session = a;
			return new LoginResult { PlayFabId = a.id, SessionTicket = a.id + "-" + NewId(), NewlyCreated = created, InfoResultPayload = Payload(a, p) };
		}

		public static LoginResult LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r)
		{
			CheckLoginAllowed();
			if (string.IsNullOrEmpty(r.AndroidDeviceId)) throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required", "AndroidDeviceId");
			Account a = Find(x => x.deviceId == r.AndroidDeviceId);
			bool created = a == null && r.CreateAccount == true;
			if (created) { a = NewAccount(); a.deviceId = r.AndroidDeviceId; NewPlayerXP(a); NewPlayerCoins(a); NewPlayerReward(a); }
			if (a == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			return Login(a, created, r.InfoRequestParameters);
		}

		/// <summary>Test switch: a new device account starts with PLAYFAB_STANDIN_NEW_PLAYER_XP experience (a player who has ranked up).</summary>
		static void NewPlayerXP(Account a)
		{
			int xp;
			if (int.TryParse(Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP"), out xp)) AddStat(a, "XP", xp);
		}

		/// <summary>Test switch: a new device account starts with PLAYFAB_STANDIN_NEW_PLAYER_CN coins instead of the seed's.</summary>
		static void NewPlayerCoins(Account a)
		{
			int coins;
			if (int.TryParse(Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_CN"), out coins)) a.currency["CN"] = coins;
		}

		/// <summary>Test switch: with PLAYFAB_STANDIN_REWARDS=1 a new device account finds the seed's welcome reward in its inventory, its custom data
		/// holding the reward as JSON values (Id, Title, Description, Button, Currency, Items), as a server script grants one; off by default so
		/// that its popup doesn't interrupt other sessions.</summary>
		static void NewPlayerReward(Account a)
		{
			if (Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_REWARDS") != "1") return;
			JsonObject reward = (JsonObject)seed["WelcomeReward"];
			a.inventory.Add(new ItemInstance { ItemId = Str(reward, "ItemId"), ItemInstanceId = NewId(), ItemClass = "GameEngineRewardItem", PurchaseDate = Now,
				CustomData = ((JsonObject)reward["CustomData"]).ToDictionary(v => v.Key, v => PlayFabSimpleJson.SerializeObject(v.Value)) });
		}

		public static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest r)
		{
			CheckLoginAllowed();
			Account a = Find(x => Same(x.username, r.Username));
			if (a == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			if (a.password != r.Password) throw Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
			return Login(a, false, r.InfoRequestParameters);
		}

		static string TokenId(string token, string prefix, PlayFabErrorCode code)
		{
			if (token == null || !token.StartsWith(prefix) || token.Length == prefix.Length) throw Fail(code, "The sign-in token was refused");
			return token.Substring(prefix.Length);
		}

		public static LoginResult LoginWithFacebook(LoginWithFacebookRequest r)
		{
			CheckLoginAllowed();
			string facebookId = TokenId(r.AccessToken, "fb-token-", PlayFabErrorCode.FacebookAPIError);
			Account a = Find(x => x.facebookId == facebookId);
			bool created = a == null && r.CreateAccount == true;
			if (created) { a = NewAccount(); a.facebookId = facebookId; }
			if (a == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			return Login(a, created, r.InfoRequestParameters);
		}

		public static LoginResult LoginWithGoogleAccount(LoginWithGoogleAccountRequest r)
		{
			CheckLoginAllowed();
			string googleId = TokenId(r.ServerAuthCode, "google-code-", PlayFabErrorCode.GoogleOAuthError);
			Account a = Find(x => x.googleId == googleId);
			bool created = a == null && r.CreateAccount == true;
			if (created) { a = NewAccount(); a.googleId = googleId; }
			if (a == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			return Login(a, created, r.InfoRequestParameters);
		}

		/// <summary>Links an outside id to the session's account; with forceLink it is taken from any other account holding it.</summary>
		static void Link(Func<Account, string> get, Action<Account, string> set, string id, bool forceLink)
		{
			Account a = Session();
			Account other = Find(x => x != a && get(x) == id);
			if (other != null && !forceLink) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Another user is already linked to this account");
			if (get(a) != null && get(a) != id && !forceLink) throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked");
			if (other != null) set(other, null);
			set(a, id);
		}

		public static LinkFacebookAccountResult LinkFacebookAccount(LinkFacebookAccountRequest r)
		{
			string facebookId = TokenId(r.AccessToken, "fb-token-", PlayFabErrorCode.FacebookAPIError);
			Link(x => x.facebookId, (x, v) => x.facebookId = v, facebookId, r.ForceLink == true);
			return new LinkFacebookAccountResult();
		}

		public static LinkGoogleAccountResult LinkGoogleAccount(LinkGoogleAccountRequest r)
		{
			string googleId = TokenId(r.ServerAuthCode, "google-code-", PlayFabErrorCode.GoogleOAuthError);
			Link(x => x.googleId, (x, v) => x.googleId = v, googleId, r.ForceLink == true);
			return new LinkGoogleAccountResult();
		}

		public static LinkAndroidDeviceIDResult LinkAndroidDeviceID(LinkAndroidDeviceIDRequest r)
		{
			if (string.IsNullOrEmpty(r.AndroidDeviceId)) throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required", "AndroidDeviceId");
			Link(x => x.deviceId, (x, v) => x.deviceId = v, r.AndroidDeviceId, r.ForceLink == true);
			return new LinkAndroidDeviceIDResult();
		}

		public static UnlinkAndroidDeviceIDResult UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest r)
		{
			Account a = Session();
			if (a.deviceId == null || (r.AndroidDeviceId != null && r.AndroidDeviceId != a.deviceId)) throw Fail(PlayFabErrorCode.AccountNotLinked, "No Android device is linked to this account");
			a.deviceId = null;
			return new UnlinkAndroidDeviceIDResult();
		}

		public static AddUsernamePasswordResult AddUsernamePassword(AddUsernamePasswordRequest r)
		{
			Account a = Session();
			if (a.username != null) throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a username");
			if (r.Username == null || r.Username.Length < 3 || r.Username.Length > 20) throw Fail(PlayFabErrorCode.InvalidParams, "Username must be between 3 and 20 characters", "Username");
			if (r.Password == null || r.Password.Length < 6 || r.Password.Length > 100) throw Fail(PlayFabErrorCode.InvalidParams, "Password must be between 6 and 100 characters", "Password");
			if (r.Email == null || r.Email.IndexOf('@') < 1 || r.Email.IndexOf('.', r.Email.IndexOf('@')) < 0) throw Fail(PlayFabErrorCode.InvalidParams, "Email address is not valid", "Email");
			if (Find(x => Same(x.username, r.Username)) != null) throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
			if (Find(x => Same(x.email, r.Email)) != null) throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
			a.username = r.Username;
			a.password = r.Password;
			a.email = r.Email;
			return new AddUsernamePasswordResult { Username = a.username };
		}

		public static SendAccountRecoveryEmailResult SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest r)
		{
			// No mail is sent and TitleId is not checked: the address is only added to
			// recoveryMails, where PlayFab mails a recovery link.
			if (Find(x => Same(x.email, r.Email)) == null) throw Fail(PlayFabErrorCode.InvalidEmailAddress, "No account with this email address", "Email");
			recoveryMails.Add(r.Email);
			return new SendAccountRecoveryEmailResult();
		}

		public static EmptyResponse UpdateAvatarUrl(UpdateAvatarUrlRequest r)
		{
			Session().avatarUrl = r.ImageUrl;
			return new EmptyResponse();
		}

		public static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r)
		{
			Account a = Session();
			if (r.DisplayName == null || r.DisplayName.Length < 3 || r.DisplayName.Length > 25) throw Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters", "DisplayName");
			if (Find(x => x != a && x.displayName == r.DisplayName) != null) throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
			a.displayName = r.DisplayName;
			return new UpdateUserTitleDisplayNameResult { DisplayName = a.displayName };
		}

		// ---- player data ----
		static Account Target(string playFabId)
		{
			Account a = Session();
			if (string.IsNullOrEmpty(playFabId) || playFabId == a.id) return a;
			Account other = Find(x => x.id == playFabId);
			if (other == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			return other;
		}

		public static GetPlayerCombinedInfoResult GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r)
		{
			Account a = Target(r.PlayFabId);
			return new GetPlayerCombinedInfoResult { PlayFabId = a.id, InfoResultPayload = Payload(a, r.InfoRequestParameters) };
		}

		public static GetUserDataResult GetUserData(GetUserDataRequest r, bool readOnly)
		{
			Account a = Target(r.PlayFabId);
			return new GetUserDataResult { Data = Filter(a, readOnly ? a.readOnlyData : a.data, r.Keys) };
		}

		public static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest r)
		{
			Account a = Session();
			if (r.Data != null)
			{
				foreach (var d in r.Data) SetData(a.data, d.Key, d.Value, r.Permission ?? UserDataPermission.Private);
			}
			if (r.KeysToRemove != null)
			{
				foreach (string key in r.KeysToRemove) a.data.Remove(key);
			}
			// DataVersion stays 0 here and in GetUserDataResult, whereas PlayFab returns the
			// player's data version, which grows with each update; PlayFab's limits on key count
			// and value size are not checked either.
			return new UpdateUserDataResult();
		}

		// ---- title data, news, catalog and stores ----
		/// <summary>Title data values as PlayFab stores them: JSON text. Event collections get their next reset time filled in.</summary>
		static Dictionary<string, string> TitleDataStrings(List<string> keys)
		{
			RefreshEventCollections();
			return titleData.Where(t => keys == null || keys.Count == 0 || keys.Contains(t.Key)).ToDictionary(t => t.Key, t => PlayFabSimpleJson.SerializeObject(t.Value));
		}

		static JsonArray RefreshEventCollections()
		{
			object collections;
			if (!titleData.TryGetValue("EventCollections", out collections) || !(collections is JsonArray)) return new JsonArray();
			foreach (JsonObject collection in (JsonArray)collections)
			{
				double hours = Int(collection, "ResetHours");
				if (hours > 0) collection["ResetNext"] = PeriodStart(hours).AddHours(hours);
			}
			return (JsonArray)collections;
		}

		public static GetTitleDataResult GetTitleData(GetTitleDataRequest r)
		{
			return new GetTitleDataResult { Data = TitleDataStrings(r.Keys) };
		}

		public static GetTitleNewsResult GetTitleNews(GetTitleNewsRequest r)
		{
			return new GetTitleNewsResult { News = news.OrderByDescending(n => n.Timestamp).Take(r.Count ?? 10).ToList() };
		}

		public static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest r)
		{
			// CatalogVersion is ignored and the one loaded catalog always comes back, whereas
			// PlayFab returns the named catalog version, or the primary one when none is given.
			return new GetCatalogItemsResult { Catalog = catalog };
		}

		public static GetStoreItemsResult GetStoreItems(GetStoreItemsRequest r)
		{
			if (r.StoreId == null || !stores.ContainsKey(r.StoreId)) throw Fail(PlayFabErrorCode.StoreNotFound, "Store " + r.StoreId + " not found");
			return new GetStoreItemsResult { CatalogVersion = r.CatalogVersion, StoreId = r.StoreId, Store = stores[r.StoreId] };
		}

		// ---- economy ----
		public static GetUserInventoryResult GetUserInventory(GetUserInventoryRequest r)
		{
			return InventoryResult(Session());
		}

		public static ConsumeItemResult ConsumeItem(ConsumeItemRequest r)
		{
			Account a = Session();
			ItemInstance instance = Inventory(a).FirstOrDefault(i => i.ItemInstanceId == r.ItemInstanceId);
			if (instance == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Item instance not found");
			int uses = instance.RemainingUses ?? 1;
			if (r.ConsumeCount < 1 || uses < r.ConsumeCount) throw Fail(PlayFabErrorCode.NoRemainingUses, "Not enough uses remaining");
			uses -= r.ConsumeCount;
			if (uses <= 0) a.inventory.Remove(instance);
			else instance.RemainingUses = uses;
			return new ConsumeItemResult { ItemInstanceId = instance.ItemInstanceId, RemainingUses = uses };
		}

		public static PurchaseItemResult PurchaseItem(PurchaseItemRequest r)
		{
			Account a = Session();
			CatalogItem item = CatalogItemFor(r.ItemId);
			if (item == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Item " + r.ItemId + " not found");
			Dictionary<string, uint> prices = item.VirtualCurrencyPrices;
			if (r.StoreId != null)
			{
				if (!stores.ContainsKey(r.StoreId)) throw Fail(PlayFabErrorCode.StoreNotFound, "Store " + r.StoreId + " not found");
				StoreItem storeItem = stores[r.StoreId].FirstOrDefault(s => s.ItemId == r.ItemId);
				if (storeItem == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Item " + r.ItemId + " is not in store " + r.StoreId);
				prices = storeItem.VirtualCurrencyPrices;
			}
			uint price;
			if (r.VirtualCurrency == "RM" || prices == null || !prices.TryGetValue(r.VirtualCurrency ?? "", out price)) throw Fail(PlayFabErrorCode.WrongVirtualCurrency, "The item cannot be bought with " + r.VirtualCurrency);
			if (price != r.Price) throw Fail(PlayFabErrorCode.WrongPrice, "The price is " + price);
			if (Balance(a, r.VirtualCurrency) < price) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
			AddCurrency(a, r.VirtualCurrency, -(int)price);
			return new PurchaseItemResult { Items = Grant(a, r.ItemId, r.VirtualCurrency, price) };
		}

		/// <summary>
		/// Server-side receipt check: the receipt is JSON {productId, orderId, signature}; the signature (or the Google one sent beside it) must be
		/// "stand-in-paid", the product a catalog item, and each order is granted once.
		/// </summary>
		public static T ValidateReceipt<T>(string receipt, string signature, bool grant, T result)
		{
			Account a = Session();
			JsonObject json = null;
			try { json = PlayFabSimpleJson.Parse(receipt) as JsonObject; } catch (FormatException) { }
			if (json == null) throw Fail(PlayFabErrorCode.InvalidReceipt, "The receipt could not be read");
			if ((signature ?? Str(json, "signature")) != "stand-in-paid") throw Fail(PlayFabErrorCode.InvalidReceipt, "The receipt signature is not valid");
			CatalogItem item = CatalogItemFor(Str(json, "productId"));
			if (item == null) throw Fail(PlayFabErrorCode.NoMatchingCatalogItemForReceipt, "No catalog item matches the receipt");
			string order = Str(json, "orderId") ?? Str(json, "transactionId");
			if (!grant) return result;
			if (order == null || !usedReceipts.Add(order)) throw Fail(PlayFabErrorCode.ReceiptAlreadyUsed, "The receipt was already used");
			uint cents = 0;
			if (item.VirtualCurrencyPrices != null) item.VirtualCurrencyPrices.TryGetValue("RM", out cents);
			Grant(a, item.ItemId, "RM", cents);
			a.valueToDateUsd += cents;
			return result;
		}

		// ---- leaderboards and friends ----
		static PlayerLeaderboardEntry Entry(Account a, string statistic, int position)
		{
			return new PlayerLeaderboardEntry { PlayFabId = a.id, DisplayName = a.displayName, Position = position, StatValue = Stat(a, statistic), Profile = Profile(a) };
		}

		static List<Account> Board(string statistic)
		{
			foreach (Account a in accounts) ExpireStat(a, statistic);
			return accounts.Where(a => a.stats.ContainsKey(statistic)).OrderByDescending(a => a.stats[statistic]).ThenBy(a => a.id).ToList();
		}

		public static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest r)
		{
			Session();
			List<Account> board = Board(r.StatisticName);
			int count = Math.Min(r.MaxResultsCount ?? 10, 100);
			var entries = new List<PlayerLeaderboardEntry>();
			for (int i = Math.Max(0, r.StartPosition); i < board.Count && entries.Count < count; i++) entries.Add(Entry(board[i], r.StatisticName, i));
			double hours = ResetHours(r.StatisticName);
			// Version counts reset periods since epochMonday, so it is large from the first call,
			// whereas PlayFab numbers a statistic's versions from its first one.
			return new GetLeaderboardResult { Leaderboard = entries, NextReset = NextReset(r.StatisticName), Version = hours > 0 ? (int)((Now - epochMonday).TotalHours / hours) : 0 };
		}

		public static GetFriendsListResult GetFriendsList(GetFriendsListRequest r)
		{
			// IncludeFacebookFriends is ignored, so only friends added through AddFriend are
			// listed, whereas PlayFab can also list the player's Facebook friends who play the
			// title.
			var friends = new List<FriendInfo>();
			foreach (string id in Session().friends)
			{
				Account f = Find(x => x.id == id);
				if (f == null) continue;
				friends.Add(new FriendInfo { FriendPlayFabId = f.id, Username = f.username, TitleDisplayName = f.displayName, Profile = Profile(f), FacebookInfo = f.facebookId != null ? new UserFacebookInfo { FacebookId = f.facebookId } : null });
			}
			return new GetFriendsListResult { Friends = friends };
		}

		public static AddFriendResult AddFriend(AddFriendRequest r)
		{
			Account a = Session();
			Account f = Find(x => (r.FriendPlayFabId != null && x.id == r.FriendPlayFabId) || Same(x.email, r.FriendEmail));
			if (f == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
			if (f == a) throw Fail(PlayFabErrorCode.InvalidParams, "You cannot add yourself as a friend");
			if (a.friends.Contains(f.id)) throw Fail(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
			a.friends.Add(f.id);
			return new AddFriendResult { Created = true };
		}

		public static RemoveFriendResult RemoveFriend(RemoveFriendRequest r)
		{
			if (!Session().friends.Remove(r.FriendPlayFabId)) throw Fail(PlayFabErrorCode.AccountNotFound, "This player is not a friend");
			return new RemoveFriendResult();
		}

		public static WriteEventResponse WritePlayerEvent(WriteClientPlayerEventRequest r)
		{
			string id = NewId();
			playerEvents.Add(new JsonObject { { "EventId", id }, { "PlayFabId", Session().id }, { "EventName", r.EventName }, { "Body", PlayFabSimpleJson.Parse(PlayFabSimpleJson.SerializeObject(r.Body)) }, { "Timestamp", r.Timestamp ?? Now } });
			return new WriteEventResponse { EventId = id };
		}
	}
}
