/*
 * Exposes one player's progress and wallet values. Most figures are read on each access from
 * PlayerAccount statistics or currency balances for this profile, while coins and cash come from
 * local PlayerPrefs. Rank is derived from the XP statistic through the game profile's rank
 * definition. UpdateLocalUserReadOnly must run before DidPlayEvent, since it builds the
 * finished-event list that DidPlayEvent searches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using PlayFab.Internal;
using Facebook;

public class PlayerAccountProfile : GameEnginePlayerAccountProfile {
	/// <summary>
	/// Unique IDs of events this player has finished, rebuilt on each read-only data update.
	/// </summary>
	public List<string> finishedEvents;

	public PlayerAccountProfile(bool _isLocalUser = false) : base(_isLocalUser) {
	}

	public int xp {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("XP", 0, this);
		}
	}

	public int rank {
		get {
			// Recomputed from xp on every read, so it follows the current XP statistic without
			// being stored.
			return GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(xp).rank;
		}
	}

	public int coins {
		get {
			return PlayerPrefs.GetInt("MyCoins");
		}
		set {
			PlayerPrefs.SetInt("MyCoins", PlayerPrefs.GetInt("MyCoins") + value);
			if (MenuHeader._Instance) MenuHeader._Instance.UpdateUserData();
		}
	}

	public int cash {
		get {
			return PlayerPrefs.GetInt("MyCash");
		}
		set {
			PlayerPrefs.SetInt("MyCash", PlayerPrefs.GetInt("MyCash") + value);
		}
	}

	public int energy {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("EN", this);
		}
	}

	public int winsTotal {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("Wins", 0, this);
		}
	}

	public int wonTournaments {
		get {
			// Total of weekly, daily and league tournament wins; for example 2, 1 and 0 give 3.
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("WonWeeklyTournaments", 0, this) +
				GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("WonDailyTournaments", 0, this) +
					GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("WonLeagueTournaments", 0, this) ;
		}
	}

	public int wonEvents {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("WonEvents", 0, this);
		}
	}

	public int goals {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("Goals", 0, this);
		}
	}

	public int losesTotal {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("Loses", 0, this);
		}
	}

	public int wonCoinsTotal {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("WonCoinsTotal", 0, this);
		}
	}

	public int gamesPlayed {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.GetPlayerStatisticValue("GamesPlayed", 0, this);
		}
	}


	public override void UpdateLocalUserReadOnly(Dictionary<string, UserDataRecord> _userReadOnlyData) {
		base.UpdateLocalUserReadOnly(_userReadOnlyData);

		// Reset before the lookup so a profile with no stored finished events ends with an empty
		// list rather than the entries of an earlier update.
		finishedEvents = new List<string>();

		string userLocalDataString = GameEngineSingleton<PlayerAccount>.Instance.GetLocalReadOnlyUserData("FinishedEventsUniqueID", this);

		if (userLocalDataString != null) {
			// The stored value is a JSON array of event ID strings.
			finishedEvents = JsonWrapper.DeserializeObject<List<string>>(userLocalDataString);
		}
	}

	public bool DidPlayEvent(string uniqueEventID) {
		// Linear scan comparing IDs with string equality, so matching is case-sensitive.
		foreach (string i in finishedEvents) {
			if (i == uniqueEventID) {
				return true;
			}
		}
		return false;
	}

}
