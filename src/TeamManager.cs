using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// Finds teams and keeps what the player changed on them (names, player names and numbers, the
/// deployed characters, videos watched for the unlock), saved under "Team_&lt;uniqueID&gt;" in
/// local storage and in the account's user data; the newer copy wins. Downloaded logos and kits
/// are files and are loaded from there.
/// </summary>
public class TeamManager : GameEngineSingleton<TeamManager>
{
	/// <summary>
	/// The saved part of a team.
	/// </summary>
	public class TeamSave
	{
		public long Saved;
		public string Name;
		public string Short;
		public int Videos;
		public List<PlayerSave> Players;
	}

	public class PlayerSave
	{
		public string Name;
		public int No;
		public string Character;
		public string Instance;
	}

	private Dictionary<string, long> savedTimes = new Dictionary<string, long>();

	/// <summary>
	/// Every team gets its players linked, its local save and its downloaded logo and kits.
	/// </summary>
	public void Awake()
	{
		foreach (TeamDefinition team in GetAllTeams())
		{
			team.LinkPlayers();
			ApplySave(team, GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(SaveKey(team), null), false);
			team.LoadCustomLogo(team.customLogoPath);
			team.LoadDressTextures();
		}
	}

	/// <summary>
	/// Null for a null or unknown ID.
	/// </summary>
	public TeamDefinition GetTeamByUniqueId(string uniqueID)
	{
		if (string.IsNullOrEmpty(uniqueID))
		{
			return null;
		}

		foreach (TeamDefinition team in GetAllTeams())
		{
			if (team.uniqueID == uniqueID)
			{
				return team;
			}
		}
		return null;
	}

	/// <summary>
	/// The quick game league the team plays in (its ball is used in a match without a division);
	/// else any division holding it.
	/// </summary>
	public DivisionDefinition GetLeagueDefinitionForTeam(TeamDefinition team)
	{
		DivisionDefinition found = null;
		foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			if (division.teams != null && division.teams.Contains(team))
			{
				if (division.isQuickGameEligible)
				{
					return division;
				}
				if (found == null)
				{
					found = division;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// A team is locked until the player has watched the videos its division asks for (title data
	/// Divisions VideoLockCountPerTeam); the teams pass (NoAdsTeams) unlocks every team.
	/// </summary>
	public bool IsTeamLocked(TeamDefinition team)
	{
		return VideosToUnlock(team) > 0;
	}

	public string GetUnlockString(TeamDefinition team)
	{
		int videos = VideosToUnlock(team);
		return "观看 " + videos + " 个视频解锁";
	}

	public void WatchedVideo(TeamDefinition team)
	{
		team.videosWatched++;
		GameEngineSingleton<PlayerAccount>.Instance.UpdateVideoWatchedPerTeam(team);
	}

	/// <summary>
	/// A character was deployed: the deployed counts are rebuilt from all rosters.
	/// </summary>
	public void OnPlayerDeployed()
	{
		GameEngineSingleton<PlayerAccount>.Instance.UpdateDeployedPlayers();
	}

	public void SaveTeam(TeamDefinition team)
	{
		string json = SaveLocal(team);
		GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(new Dictionary<string, string>() { { SaveKey(team), json } });
	}

	/// <summary>
	/// Saves the teams in one account update (callers send at most 10, the server's limit); done
	/// runs when it is answered, or at once when not logged in.
	/// </summary>
	public void SaveTeams(List<TeamDefinition> teams, Action done)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		foreach (TeamDefinition team in teams)
		{
			data[SaveKey(team)] = SaveLocal(team);
		}

		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			if (done != null)
			{
				done();
			}
			return;
		}

		GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(data,
			delegate ()
			{
				if (done != null)
				{
					done();
				}
			},
			delegate (PlayFab.PlayFabError error)
			{
				if (done != null)
				{
					done();
				}
			});
	}

	/// <summary>
	/// Takes the account's copy of each team when it is newer than the local one, then resolves
	/// the bought characters again, as the inventory is known now.
	/// </summary>
	public void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
	{
		foreach (TeamDefinition team in GetAllTeams())
		{
			UserDataRecord record;
			if (userData != null && userData.TryGetValue(SaveKey(team), out record) && record != null)
			{
				if (ApplySave(team, record.Value, true))
				{
					GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(SaveKey(team), record.Value);
				}
			}

			foreach (PlayerDefinition player in team.players)
			{
				if (!string.IsNullOrEmpty(player.instanceID_))
				{
					player.instanceID = player.instanceID_;
				}
			}
		}
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// Runs once for an account from before the video locks: the teams it had saved stay
	/// unlocked.
	/// </summary>
	public void UpdateUnlockTeamsOnce(Dictionary<string, UserDataRecord> userData)
	{
		if (userData == null)
		{
			return;
		}

		foreach (TeamDefinition team in GetAllTeams())
		{
			if (userData.ContainsKey(SaveKey(team)) && IsTeamLocked(team))
			{
				team.videosWatched += VideosToUnlock(team);
				SaveTeam(team);
			}
		}
	}

	private int VideosToUnlock(TeamDefinition team)
	{
		if (team == null || team.isAlwaysUnlocked)
		{
			return 0;
		}

		PlayerAccount playerAccount = GameEngineSingleton<PlayerAccount>.Instance;
		if (playerAccount.HasNoAdsTeams() || playerAccount.titleData == null || playerAccount.titleData.Divisions == null)
		{
			return 0;
		}

		return Mathf.Max(0, playerAccount.GetDivisionVideoLockCountPerTeam(team) - team.videosWatched);
	}

	private List<TeamDefinition> GetAllTeams()
	{
		List<TeamDefinition> teams = new List<TeamDefinition>(GameEngineSingleton<GameProfile>.Instance.teamDefinitions);
		foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			if (division.teams == null)
			{
				continue;
			}

			foreach (TeamDefinition team in division.teams)
			{
				if (team != null && !teams.Contains(team))
				{
					teams.Add(team);
				}
			}
		}
		return teams;
	}

	private string SaveKey(TeamDefinition team)
	{
		return "Team_" + team.uniqueID;
	}

	private string SaveLocal(TeamDefinition team)
	{
		TeamSave save = new TeamSave();
		save.Saved = DateTime.UtcNow.Ticks;
		save.Name = team.nameTeamEdited_;
		save.Short = team.nameShortEdited_;
		save.Videos = team.videosWatched;
		save.Players = new List<PlayerSave>();
		foreach (PlayerDefinition player in team.players)
		{
			PlayerSave playerSave = new PlayerSave();
			playerSave.Name = player.playerName_;
			playerSave.No = player.no_;
			playerSave.Character = player.defaultCharacterDefinition != null ? player.defaultCharacterDefinition.itemID : null;
			playerSave.Instance = player.instanceID_;
			save.Players.Add(playerSave);
		}

		string json = JsonWrapper.SerializeObject(save);
		savedTimes[team.uniqueID] = save.Saved;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(SaveKey(team), json);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		return json;
	}

	/// <summary>
	/// Puts a saved team on the definition; with onlyNewer a save not newer than the one applied
	/// is skipped. A character ID the game does not know leaves the player's character as it is.
	/// </summary>
	private bool ApplySave(TeamDefinition team, string json, bool onlyNewer)
	{
		if (string.IsNullOrEmpty(json))
		{
			return false;
		}

		TeamSave save;
		try
		{
			save = JsonWrapper.DeserializeObject<TeamSave>(json);
		}
		catch (Exception e)
		{
			Debug.LogWarning("TeamManager: invalid save of " + team.uniqueID + ": " + e.Message);
			return false;
		}

		long applied;
		if (save == null || (onlyNewer && savedTimes.TryGetValue(team.uniqueID, out applied) && save.Saved <= applied))
		{
			return false;
		}
		savedTimes[team.uniqueID] = save.Saved;

		team.nameTeamEdited_ = save.Name;
		team.nameShortEdited_ = save.Short;
		team.videosWatched = save.Videos;

		if (save.Players != null)
		{
			for (int i = 0; i < save.Players.Count && i < team.players.Length; i++)
			{
				PlayerDefinition player = team.players[i];
				PlayerSave playerSave = save.Players[i];
				player.playerName_ = playerSave.Name;
				player.no_ = playerSave.No;

				CharacterDefinition character = FindCharacter(playerSave.Character);
				if (character != null)
				{
					player.defaultCharacterDefinition = character;
				}
				player.instanceID_ = playerSave.Instance;
			}
		}
		return true;
	}

	private CharacterDefinition FindCharacter(string itemID)
	{
		if (string.IsNullOrEmpty(itemID))
		{
			return null;
		}

		foreach (CharacterDefinition character in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
		{
			if (character.itemID == itemID)
			{
				return character;
			}
		}
		return null;
	}
}
