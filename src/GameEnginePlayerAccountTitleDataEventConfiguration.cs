using System;

/// <summary>
/// One event of a collection. Its results go to its leaderboard, and the event runs out when that
/// leaderboard resets.
/// </summary>
public class GameEnginePlayerAccountTitleDataEventConfiguration
{
	public bool Disabled;
	public string Leaderboard;

	/// <summary>
	/// The next reset of the leaderboard (UTC), once the server has told it.
	/// </summary>
	public DateTime? resetTime;

	public EventCollection eventCollection;

	public bool HasExpired()
	{
		return resetTime.HasValue && resetTime.Value <= DateTime.UtcNow;
	}

	public void UpdateLeaderboardResetTime()
	{
		if (string.IsNullOrEmpty(Leaderboard))
		{
			return;
		}

		GameEngineSingleton<PlayerAccount>.Instance.GetResetTime(Leaderboard, delegate (DateTime? time)
		{
			resetTime = time;
		}, null);
	}

	/// <summary>
	/// An event is locked while its collection is.
	/// </summary>
	public virtual bool IsLocked()
	{
		GameEnginePlayerAccountTitleDataEventCollection.LockRule lockRule;
		return eventCollection != null && eventCollection.IsLocked(out lockRule);
	}
}
