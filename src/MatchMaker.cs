using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Searches an opponent by the title data's match maker rules, taken in order. A rule joins a
/// random room whose host's value of Type ("Rank" or "Bet"; any other type takes anyone) lies
/// within Range of the player's own, for Time seconds (-1: for good) before the next, wider rule
/// follows. When no room is found, a hosting rule opens a room of its own and waits hostingTime
/// seconds (0: for good) for someone to join before it searches again; otherwise the search tries
/// again a second later.
/// </summary>
public class MatchMaker
{
	public const string lobbyName = "OnlineBattles";
	public const float retryDelay = 1f;

	private List<PlayerAccountTitleDataMatchMakerRule> rules;
	private int ruleIndex;
	private float ruleStartTime;
	private bool joining;
	private bool hosting;
	private float hostingStartTime;
	private float nextJoinTime = -1f;

	public MatchMaker()
	{
		PlayerAccountTitleDataMatchMaker matchMaker = GameEngineSingleton<PlayerAccount>.Instance.titleData.MatchMaker;
		if (matchMaker != null && matchMaker.Rules != null && matchMaker.Rules.Count > 0)
		{
			rules = matchMaker.Rules;
		}
		else
		{
			// Without rules anyone is taken, hosting in turn with searching.
			PlayerAccountTitleDataMatchMakerRule anyone = new PlayerAccountTitleDataMatchMakerRule();
			anyone.isHosting = true;
			anyone.hostingTime = 20f;
			rules = new List<PlayerAccountTitleDataMatchMakerRule>() { anyone };
		}
		ruleIndex = 0;
		ruleStartTime = Time.time;
	}

	public PlayerAccountTitleDataMatchMakerRule rule
	{
		get
		{
			return rules[ruleIndex];
		}
	}

	/// <summary>
	/// The next step of the search: called when the connection to the master server is up, and
	/// after a random join that found no room.
	/// </summary>
	public void Iterate()
	{
		UpdateRule();
		hosting = false;

		if (joining)
		{
			joining = false;
			if (rule.isHosting)
			{
				Host();
			}
			else
			{
				nextJoinTime = Time.time + retryDelay;
			}
			return;
		}

		Join();
	}

	/// <summary>
	/// Called every frame while searching.
	/// </summary>
	public void Update()
	{
		if (nextJoinTime >= 0f && Time.time >= nextJoinTime)
		{
			nextJoinTime = -1f;
			UpdateRule();
			Join();
		}

		if (hosting && rule.hostingTime > 0f && Time.time - hostingStartTime >= rule.hostingTime && GameEngineSingleton<NetworkManager>.Instance.CountPlayers() < 2)
		{
			// Back to the master server, which calls Iterate again.
			hosting = false;
			if (PhotonNetwork.room != null)
			{
				GameEngineSingleton<NetworkManager>.Instance.LeaveRoom();
			}
			else
			{
				Join();
			}
		}
	}

	void UpdateRule()
	{
		while (ruleIndex < rules.Count - 1 && rule.Time >= 0 && Time.time - ruleStartTime >= rule.Time)
		{
			ruleStartTime += rule.Time;
			ruleIndex++;
		}
	}

	TypedLobby Lobby()
	{
		TypedLobby lobby = new TypedLobby();
		lobby.Name = lobbyName;
		lobby.Type = LobbyType.SqlLobby;
		return lobby;
	}

	void Join()
	{
		NetworkManager networkManager = GameEngineSingleton<NetworkManager>.Instance;
		if (!networkManager.IsConnectedAndReady())
		{
			nextJoinTime = Time.time + retryDelay;
			return;
		}

		networkManager.PublishLocalPlayer();
		joining = true;
		networkManager.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, Lobby(), Filter(), null);
	}

	void Host()
	{
		NetworkManager networkManager = GameEngineSingleton<NetworkManager>.Instance;
		networkManager.PublishLocalPlayer();

		RoomOptions roomOptions = new RoomOptions();
		roomOptions.CustomRoomProperties = new Hashtable();
		roomOptions.CustomRoomProperties["C0"] = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
		roomOptions.CustomRoomProperties["C1"] = GameEngineSingleton<GameProfile>.Instance.selectedBet;
		roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0", "C1" };

		hosting = true;
		hostingStartTime = Time.time;
		networkManager.CreateRoom(null, 2, Lobby(), roomOptions);
	}

	/// <summary>
	/// The lobby's SQL filter for the rule: the host's rank (C0) or bet (C1) within the range
	/// around the player's own.
	/// </summary>
	string Filter()
	{
		string column;
		int value;
		switch (rule.Type)
		{
			case "Rank":
				column = "C0";
				value = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
				break;
			case "Bet":
				column = "C1";
				value = GameEngineSingleton<GameProfile>.Instance.selectedBet;
				break;
			default:
				return null;
		}

		int low = value + (rule.Range != null && rule.Range.Length > 0 ? rule.Range[0] : 0);
		int high = value + (rule.Range != null && rule.Range.Length > 1 ? rule.Range[1] : 0);
		return column + " >= " + low + " AND " + column + " <= " + high;
	}
}
