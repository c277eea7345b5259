using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Outcome of a login; error is set when the login failed.
/// </summary>
public class GameEnginePlayerAccountLoginResult
{
	public bool newPlayerAccount;
	public GameEnginePlayerAccountError error;

	public GameEnginePlayerAccountLoginResult()
	{
	}

	public GameEnginePlayerAccountLoginResult(PlayFabError playFabError)
	{
		error = new GameEnginePlayerAccountError();
		error.playFabError = playFabError;
		error.errorMessage = playFabError != null ? playFabError.ErrorMessage : null;
	}

	/// <summary>
	/// The login was refused because this build is older than the title's minimum version.
	/// </summary>
	public bool IsInvalidVersion()
	{
		return error != null && error.playFabError != null && error.playFabError.Error == PlayFabErrorCode.VersionNotFound;
	}
}

public class GameEnginePlayerAccountErrorExecuteCloudScript : GameEnginePlayerAccountError
{
}

public class GameEnginePlayerAccountErrorPurchase : GameEnginePlayerAccountError
{
	public bool insufficientFunds;
}

/// <summary>
/// These result types have no fields; only success is conveyed.
/// </summary>
public class GameEnginePlayerAccountExecuteCloudScriptResult
{
}

public class GameEnginePlayerAccountAddZendatorIDResult
{
}

public class GameEnginePlayerAccountLogOutResult
{
}

public class GameEnginePlayerAccountSendRecoveryMailResult
{
}

public class GameEnginePlayerAccountGrantItemResult
{
}

public class GameEnginePurchaseItemResult
{
}

/// <summary>
/// Reply of the cloud script GetEventHistory: the event asked for and its past results.
/// </summary>
public class GameEnginePlayerAccountGetHistoryResult
{
	public string Event;
	public List<Dictionary<string, object>> History;
}

/// <summary>
/// Reply of the cloud script GetCombinedLeaderboard: the top of the board and the player's own row
/// with the next reset.
/// </summary>
public class GameEnginePlayerAccountGetCombinedLeadeboardResult
{
	public GetLeaderboardResult Leaderboard;
	public GetLeaderboardAroundPlayerResult Player;
}

public class GameEnginePlayerAccountLeaderboardEntry
{
	public string playerID;
	public string userDisplayName;
	public string avatarURL;
	public string countryCode;
	/// <summary>
	/// From 1 for the top row.
	/// </summary>
	public int position;
	public int value;
	/// <summary>
	/// The player's rank from the XP statistic; 0 when the profile has none.
	/// </summary>
	public int rank;
}

public class GameEnginePlayerAccountLeaderboardResults
{
	public List<GameEnginePlayerAccountLeaderboardEntry> entries;
	public GameEnginePlayerAccountLeaderboardEntry playerEntry;
	public DateTime? nextReset;
	public DateTime? timeCached;
}

public class GameEnginePlayerAccountFriendsListEntry
{
	public string playerID;
	public string facebookID;
	public string userDisplayName;
}

public class GameEnginePlayerAccountFriendsListResults
{
	public List<GameEnginePlayerAccountFriendsListEntry> entries;
}
