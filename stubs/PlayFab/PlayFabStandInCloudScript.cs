// Stand-in for the title's PlayFab CloudScript: each function the game calls, computed from its arguments and the server's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab
{
	public static partial class PlayFabStandInServer
	{
		public static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest r)
		{
			Account a = Session();
			JsonObject args = PlayFabSimpleJson.Parse(PlayFabSimpleJson.SerializeObject(r.FunctionParameter)) as JsonObject ?? new JsonObject();
			var result = new ExecuteCloudScriptResult { FunctionName = r.FunctionName, Revision = 1, Logs = new List<LogStatement>() };
			try
			{
				result.FunctionResult = Run(a, r.FunctionName, args);
			}
			catch (Fault fault)
			{
				result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = fault.error.ErrorMessage, StackTrace = "at handlers." + r.FunctionName };
			}
			return result;
		}

		/// <summary>Runs one handler; an unknown function answers an empty object.</summary>
		static JsonObject Run(Account a, string function, JsonObject args)
		{
			var reply = new JsonObject();
			switch (function)
			{
				case "PlayerLogin":
					playerEvents.Add(new JsonObject { { "EventId", NewId() }, { "PlayFabId", a.id }, { "EventName", "player_logged_in" }, { "Body", args }, { "Timestamp", Now } });
					break;
				case "PlayerMaintenance":
					// Accounts made before a currency was added to the seed get its starting amount.
					foreach (var c in (JsonObject)seed["Currencies"])
					{
						if (!a.currency.ContainsKey(c.Key)) { a.currency[c.Key] = Int((JsonObject)c.Value, "Initial"); a.rechargeFrom[c.Key] = Now; }
					}
					return With(a, reply, "UserInventory");
				case "VerifyUserDisplayName":
					reply["DisplayName"] = VerifiedName(a, Str(args, "DisplayName"));
					break;
				case "GetEventCollections":
					reply["EventCollections"] = RefreshEventCollections();
					break;
				case "GrantItem":
					// Free items are granted; a priced one only with the tag "Grantable". The game's own reward items that the
					// catalog does not list are kept as plain inventory entries.
					CatalogItem item = CatalogItemFor(Str(args, "Item"));
					bool priced = item != null && item.VirtualCurrencyPrices != null && item.VirtualCurrencyPrices.Values.Any(p => p > 0);
					if (priced && (item.Tags == null || !item.Tags.Contains("Grantable"))) throw Fail(PlayFabErrorCode.InvalidParams, "Item " + item.ItemId + " is not free to grant");
					if (item != null) Grant(a, item.ItemId);
					else GrantUncatalogued(a, Str(args, "Item"), "Reward");
					return With(a, reply, "UserInventory");
				case "CheckForNotifications":
					UserDataRecord notifications;
					if (a.readOnlyData.TryGetValue("Notifications", out notifications)) reply["Notifications"] = PlayFabSimpleJson.Parse(notifications.Value);
					break;
				case "GetCombinedLeaderboard":
					string statistic = Str(args, "StatisticName");
					List<Account> board = Board(statistic);
					var player = new GetLeaderboardAroundPlayerResult { Leaderboard = new List<PlayerLeaderboardEntry>(), NextReset = NextReset(statistic) };
					if (board.Contains(a)) player.Leaderboard.Add(Entry(a, statistic, board.IndexOf(a)));
					reply["Leaderboard"] = GetLeaderboard(new GetLeaderboardRequest { StatisticName = statistic, MaxResultsCount = 100 });
					reply["Player"] = player;
					break;
				case "GetEventHistory":
					string eventId = Str(args, "Event");
					reply["Event"] = eventId;
					reply["History"] = new JsonArray();
					((JsonArray)reply["History"]).AddRange(History(a).Where(h => Str((JsonObject)h, "Event") == eventId));
					break;
				case "AccountOffline":
					// Currency spent while offline is taken from the balance, never below zero.
					string offlineCurrency = Str(args, "Currency");
					AddCurrency(a, offlineCurrency, -Math.Min(Math.Max(0, Int(args, "Amount")), Balance(a, offlineCurrency)));
					return With(a, reply, "UserInventory");
				case "PrepareStartEvent":
					return PrepareStartEvent(a, args, reply);
				case "StartMatch":
					return StartMatch(a, args, reply);
				case "FinishedMatch":
					return FinishedMatch(a, args, reply);
				case "UpdateDivision":
					SetData(a.readOnlyData, "Division_" + Str(args, "DivisionName"), Str(args, "DivisionData"));
					return With(a, reply, "UserReadOnlyData");
				case "UpdateSpins":
					reply["Spins"] = Spins(a);
					break;
				case "UpdateSpinsVideoWatched":
					// One extra free spin a day for a watched video.
					if (a.videoSpinDay != Now.Date) { a.videoSpinDay = Now.Date; AddCurrency(a, "SF", 1); }
					reply["Spins"] = Spins(a);
					return With(a, reply, "UserInventory");
				case "RewardSpin":
					bool premium = Bool(args, "Premium");
					string spinCurrency = premium ? "SP" : "SF";
					if (Balance(a, spinCurrency) <= 0) throw Fail(PlayFabErrorCode.InsufficientFunds, "No spin available");
					AddCurrency(a, spinCurrency, -1);
					JsonArray pies = PiesOf(premium);
					int target = a.spinTarget[premium ? 1 : 0];
					if (Bool(args, "Reward") && target < pies.Count) GrantReward(a, Str((JsonObject)pies[target], "Type"), Int((JsonObject)pies[target], "Value"));
					a.spinTarget[premium ? 1 : 0] = random.Next(pies.Count);
					reply["Spins"] = Spins(a);
					return With(a, reply, "UserInventory", "UserStatistics");
				case "ShouldShowInterstitial":
					bool show = !HasNoAds(a, false) && ++a.interstitialCounter >= Int(seed, "InterstitialEvery", 3);
					reply["Show"] = show;
					reply["Rewarded"] = false;
					UnityEngine.Debug.Log("CloudScript: ShouldShowInterstitial " + Str(args, "Tag") + ": Show " + show);
					break;
				case "DidShowInterstitial":
					a.interstitialCounter = 0;
					break;
				case "ConsumeReward":
					return ConsumeReward(a, args, reply);
				case "OfferwallCompleted":
					if (Int(args, "Amount") > 0) AddCurrency(a, Str(args, "CurrencyID"), Int(args, "Amount"));
					return With(a, reply, "UserInventory");
			}
			return reply;
		}

		/// <summary>Adds the account data the client takes over from any reply (GameEnginePlayerAccount.ExecuteCloudScriptParseResultArguments).</summary>
		static JsonObject With(Account a, JsonObject reply, params string[] parts)
		{
			foreach (string part in parts)
			{
				if (part == "UserInventory") reply[part] = InventoryResult(a);
				if (part == "UserStatistics") reply[part] = Statistics(a);
				if (part == "UserReadOnlyData") reply[part] = new GetUserDataResult { Data = a.readOnlyData };
			}
			return reply;
		}

		static string VerifiedName(Account a, string name)
		{
			name = new string((name ?? a.displayName ?? "").Where(ch => ch >= ' ').ToArray()).Trim();
			if (name.Length < 3) name = "玩家_" + a.id;
			if (name.Length > 25) name = name.Substring(0, 25);
			if (Find(x => x != a && x.displayName == name) != null) name = (name.Length > 20 ? name.Substring(0, 20) : name) + "_" + a.id.Substring(12);
			return name;
		}

		/// <summary>NoAds and the NoAdsTemporarly passes end the ads; with energy set, NoAdsEnergy counts too.</summary>
		static bool HasNoAds(Account a, bool energy)
		{
			return Inventory(a).Any(i => i.ItemId == "NoAds" || i.ItemId.StartsWith("NoAdsTemporarly") || (energy && i.ItemId == "NoAdsEnergy"));
		}

		/// <summary>Grants a reward: a currency code, "XP", or a catalog item id (amount times).</summary>
		static void GrantReward(Account a, string type, int amount)
		{
			if (CurrencyConfig(type) != null) AddCurrency(a, type, amount);
			else if (type == "XP") AddStat(a, "XP", amount);
			else for (int i = 0; i < Math.Max(1, amount); i++) Grant(a, type);
		}

		static JsonArray PiesOf(bool premium) { return (JsonArray)((JsonObject)seed["Spins"])[premium ? "Premium" : "Free"]; }

		static JsonObject Spins(Account a)
		{
			var spins = new JsonObject();
			foreach (bool premium in new[] { false, true })
			{
				spins[premium ? "Premium" : "Free"] = new JsonObject
				{
					{ "Target", a.spinTarget[premium ? 1 : 0] }, { "Premium", premium },
					{ "CanSpin", Balance(a, premium ? "SP" : "SF") > 0 }, { "VideoSpinAvailable", !premium && a.videoSpinDay != Now.Date },
					{ "Pies", PiesOf(premium) }
				};
			}
			return spins;
		}

		static JsonObject EventConfiguration(string uniqueId)
		{
			foreach (JsonObject collection in RefreshEventCollections())
			{
				foreach (JsonObject configuration in (collection["EventConfigurations"] as JsonArray) ?? new JsonArray())
				{
					if (uniqueId != null && Str(configuration, "UniqueID") == uniqueId) return configuration;
				}
			}
			return null;
		}

		static JsonObject PrepareStartEvent(Account a, JsonObject args, JsonObject reply)
		{
			// The fee comes from the event's title data when the event is known there. Entering only checks the funds:
			// the fee is charged once, by StartMatch when the event's match starts (the client sends it the fee).
			JsonObject configuration = EventConfiguration(Str(args, "Event"));
			int fee = Int(configuration, "Fee", Int(args, "Fee"));
			string currency = Str(args, "Currency") ?? "CN";
			if (Balance(a, currency) < fee)
			{
				reply["InsufficientFunds"] = true;
				return reply;
			}
			reply["DisableDisconnectRefunds"] = Bool(configuration, "DisableDisconnectRefunds");
			return With(a, reply, "UserInventory");
		}

		/// <summary>Energy is spent unless the title data turns the system off, the player owns a NoAds or NoAdsEnergy pass, or a running item tagged "UnlimitedEnergy".</summary>
		static bool UsesEnergy(Account a)
		{
			return !Bool(titleData.ContainsKey("GameConfiguration") ? titleData["GameConfiguration"] as JsonObject : null, "DisableEnergySystem") && !HasNoAds(a, true) &&
				!Inventory(a).Any(i => CatalogItemFor(i.ItemId)?.Tags?.Contains("UnlimitedEnergy") == true);
		}

		static JsonObject StartMatch(Account a, JsonObject args, JsonObject reply)
		{
			int games = Stat(a, "GamesPlayed");
			// The player's level (0-100) follows the share of matches won; the game tunes the computer's play with it.
			reply["PlayerLevel"] = games == 0 ? 30 : Math.Min(100, 20 + 60 * Stat(a, "Wins") / games);
			int fee = Math.Max(0, Int(args, "Fee")), energy = Math.Max(0, Int(args, "Energy"));
			string currency = Str(args, "Currency") ?? "CN";
			if (Balance(a, currency) < fee)
			{
				reply["InsufficientFunds"] = true;
				return reply;
			}
			if (energy > 0 && UsesEnergy(a))
			{
				if (Balance(a, "EN") < energy)
				{
					reply["InsufficientEnergy"] = true;
					return reply;
				}
				AddCurrency(a, "EN", -energy);
			}
			AddCurrency(a, currency, -fee);
			return With(a, reply, "UserInventory");
		}

		static JsonArray History(Account a)
		{
			UserDataRecord record;
			return a.readOnlyData.TryGetValue("EventHistory", out record) ? (JsonArray)PlayFabSimpleJson.Parse(record.Value) : new JsonArray();
		}

		static JsonObject FinishedMatch(Account a, JsonObject args, JsonObject reply)
		{
			int score1 = Int(args, "Score1"), score2 = Int(args, "Score2"), prize = Math.Max(0, Int(args, "PriceMoney")), xp = Math.Max(0, Int(args, "XP"));
			// Booked as the game sends it: Result is its MatchResultReason (0 win, 1 draw, 2 loss), which counts a give-up by either side
			// whatever the score; PriceMoney is paid as sent, a win's prize or the bet refunded after a disconnect (sent as a loss).
			int result = Int(args, "Result");
			bool won = result == 0, lost = result == 2;
			AddStat(a, "GamesPlayed", 1);
			AddStat(a, won ? "Wins" : lost ? "Loses" : "Draws", 1);
			AddStat(a, "Goals", score1);
			if (prize > 0) AddCurrency(a, "CN", prize);
			if (won && prize > 0) AddStat(a, "WonCoinsTotal", prize);
			int divisionPrize = Bool(args, "DivisionFinished") ? Math.Max(0, Int(args, "DivisionFinishedPrize")) : 0;
			if (divisionPrize > 0) { AddCurrency(a, "CN", divisionPrize); AddStat(a, "WonCoinsTotal", divisionPrize); }
			if (xp > 0)
			{
				AddStat(a, "XP", xp);
				// The tournaments rank the XP won in their period; a league tournament counts only for the player's league.
				JsonObject tournaments = titleData.ContainsKey("Tournaments") ? titleData["Tournaments"] as JsonObject : null;
				foreach (var tournament in tournaments ?? new JsonObject())
				{
					if (tournament.Key.StartsWith("League") && tournament.Key != "League" + Str(args, "League")) continue;
					AddStat(a, Str(tournament.Value as JsonObject, "StatisticName"), xp);
				}
			}
			string eventId = Str(args, "EventUniqueID");
			if (eventId != null)
			{
				AddStat(a, Str(args, "Leaderboard"), won ? 3 : lost ? 0 : 1);
				if (won) AddStat(a, "WonEvents", 1);
				UserDataRecord record;
				var finished = a.readOnlyData.TryGetValue("FinishedEventsUniqueID", out record) ? PlayFabSimpleJson.DeserializeObject<List<string>>(record.Value) : new List<string>();
				if (!finished.Contains(eventId)) finished.Add(eventId);
				SetData(a.readOnlyData, "FinishedEventsUniqueID", PlayFabSimpleJson.SerializeObject(finished));
				JsonArray history = History(a);
				history.Add(new JsonObject { { "Event", eventId }, { "Score1", score1 }, { "Score2", score2 }, { "Won", won }, { "Date", Now } });
				if (history.Count > 50) history.RemoveAt(0);
				SetData(a.readOnlyData, "EventHistory", history.ToString());
			}
			JsonObject trophies = args.ContainsKey("Trophies") ? args["Trophies"] as JsonObject : null;
			// A trophy's unlock info names the totals it needs (Goals, Wins, WinsDaily); Master lacks no other trophy.
			foreach (var trophy in trophies ?? new JsonObject())
			{
				JsonObject info = trophy.Value as JsonObject;
				if (Int(info, "Goals") <= Stat(a, "Goals") && Int(info, "Wins") <= Stat(a, "Wins") && Int(info, "WinsDaily") <= Stat(a, "WonEvents") && Int(info, "Lack") <= 0) GrantTrophy(a, trophy.Key);
			}
			return With(a, reply, "UserStatistics", "UserInventory", "UserReadOnlyData");
		}

		/// <summary>Trophies are stackable; one that the catalog does not list is kept as a plain inventory entry.</summary>
		static void GrantTrophy(Account a, string trophy)
		{
			if (CatalogItemFor(trophy) != null) Grant(a, trophy);
			else GrantUncatalogued(a, trophy, "Trophy");
		}

		static void GrantUncatalogued(Account a, string itemId, string itemClass)
		{
			if (string.IsNullOrEmpty(itemId)) throw Fail(PlayFabErrorCode.ItemNotFound, "No item given");
			ItemInstance instance = Inventory(a).FirstOrDefault(i => i.ItemId == itemId);
			if (instance != null) instance.RemainingUses = (instance.RemainingUses ?? 1) + 1;
			else a.inventory.Add(new ItemInstance { ItemId = itemId, ItemInstanceId = NewId(), ItemClass = itemClass, PurchaseDate = Now });
		}

		static JsonObject ConsumeReward(Account a, JsonObject args, JsonObject reply)
		{
			ItemInstance instance = Inventory(a).FirstOrDefault(i => i.ItemInstanceId == Str(args, "ItemInstanceID"));
			if (instance == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Reward not found");
			string value;
			// The reward's custom data holds JSON: Currency {code: amount} and Items [itemId].
			if (!Bool(args, "NoRedeem") && instance.CustomData != null && instance.CustomData.TryGetValue("Currency", out value))
			{
				foreach (var c in (JsonObject)PlayFabSimpleJson.Parse(value)) GrantReward(a, c.Key, Convert.ToInt32(c.Value, CultureInfo.InvariantCulture));
			}
			if (!Bool(args, "NoRedeem") && instance.CustomData != null && instance.CustomData.TryGetValue("Items", out value))
			{
				foreach (object id in (JsonArray)PlayFabSimpleJson.Parse(value)) Grant(a, id.ToString());
			}
			a.inventory.Remove(instance);
			return With(a, reply, "UserInventory", "UserStatistics");
		}
	}
}
