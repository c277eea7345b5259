using System;
using System.Collections.Generic;

/// <summary>
/// A collection of events from the title data. It runs until ResetNext (UTC), when the server
/// starts the next round; it may be locked until the player reaches a rank or holds some coins.
/// Its new and last played states are kept in storage by its name.
/// </summary>
public class GameEnginePlayerAccountTitleDataEventCollection
{
	/// <summary>
	/// A condition to open the collection: Family "Rank" (the player's rank) or "Coins" (the coin
	/// balance) must reach Value.
	/// </summary>
	public class LockRule
	{
		public string Family;
		public int Value;
	}

	public string Name;
	public DateTime? ResetNext;
	public bool Disabled;
	public bool HideLeaderboard;
	public bool HidePrizes;
	public List<LockRule> Locks;
	public List<EventConfiguration> EventConfigurations;

	/// <summary>
	/// Set while the local copy differs from the server's, so the next update replaces it.
	/// </summary>
	public bool hasChanged;

	/// <summary>
	/// Disabled by the title data, or without any enabled event.
	/// </summary>
	public bool IsDisabled()
	{
		if (Disabled || EventConfigurations == null)
		{
			return true;
		}

		foreach (EventConfiguration eventConfiguration in EventConfigurations)
		{
			if (!eventConfiguration.Disabled)
			{
				return false;
			}
		}
		return true;
	}

	public bool HasEventCollectionExpired()
	{
		return ResetNext.HasValue && ResetNext.Value <= DateTime.UtcNow;
	}

	public bool HasEventConfigurationExpired()
	{
		if (EventConfigurations != null)
		{
			foreach (EventConfiguration eventConfiguration in EventConfigurations)
			{
				if (eventConfiguration.HasExpired())
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool HasExpired()
	{
		return HasEventCollectionExpired() || HasEventConfigurationExpired();
	}

	/// <summary>
	/// The collection's own time has run out and the server has not sent the next round yet.
	/// </summary>
	public bool HasJustExpired()
	{
		return HasEventCollectionExpired();
	}

	/// <summary>
	/// Seconds until time (negative once passed), with the rest as "2 Days, 04:05:06" or
	/// "04:05:06"; without a time it never runs out.
	/// </summary>
	public double GetTimeUntilExpiration(DateTime? time, out string label)
	{
		if (!time.HasValue)
		{
			label = string.Empty;
			return double.MaxValue;
		}

		TimeSpan span = time.Value - DateTime.UtcNow;
		if (span.TotalSeconds <= 0d)
		{
			label = "00:00:00";
			return span.TotalSeconds;
		}

		label = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
		if (span.Days == 1)
		{
			label = "1 Day, " + label;
		}
		else if (span.Days > 1)
		{
			label = span.Days + " Days, " + label;
		}
		return span.TotalSeconds;
	}

	/// <summary>
	/// True with the first rule the player does not meet.
	/// </summary>
	public bool IsLocked(out LockRule lockRule)
	{
		lockRule = null;
		if (Locks == null)
		{
			return false;
		}

		foreach (LockRule rule in Locks)
		{
			int value = 0;
			switch (rule.Family)
			{
				case "Rank":
					value = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
					break;
				case "Coins":
					value = GameEngineStoreItem.GetWalletBalance("CN");
					break;
				default:
					continue;
			}

			if (value < rule.Value)
			{
				lockRule = rule;
				return true;
			}
		}
		return false;
	}

	string StorageKey(string state)
	{
		return "EventCollection_" + state + "_" + Name;
	}

	public bool IsNew()
	{
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(StorageKey("New"));
	}

	public void SetNew(bool isNew)
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(StorageKey("New"), isNew);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// Remembers the round the player played in.
	/// </summary>
	public void SetLastPlayedResetTime()
	{
		if (ResetNext.HasValue)
		{
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate(StorageKey("LastPlayedReset"), ResetNext.Value);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
		}
	}

	/// <summary>
	/// A new round has started since the player last played this collection.
	/// </summary>
	public bool IsNewerThanLastPlayedResetTime()
	{
		DateTime lastPlayed = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate(StorageKey("LastPlayedReset"), DateTime.MinValue);
		return lastPlayed != DateTime.MinValue && ResetNext.HasValue && ResetNext.Value > lastPlayed;
	}

	/// <summary>
	/// Takes over the reset times still ahead that the local title data knows for the same
	/// leaderboards, and asks the server for the others.
	/// </summary>
	public void SetCachedExpireTimeForEvents()
	{
		if (EventConfigurations == null)
		{
			return;
		}

		List<EventCollection> localCollections = GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections;
		foreach (EventConfiguration eventConfiguration in EventConfigurations)
		{
			if (localCollections != null)
			{
				foreach (EventCollection localCollection in localCollections)
				{
					if (localCollection.EventConfigurations == null)
					{
						continue;
					}
					foreach (EventConfiguration localConfiguration in localCollection.EventConfigurations)
					{
						if (localConfiguration.Leaderboard == eventConfiguration.Leaderboard && localConfiguration.resetTime.HasValue && !localConfiguration.HasExpired())
						{
							eventConfiguration.resetTime = localConfiguration.resetTime;
						}
					}
				}
			}

			if (!eventConfiguration.resetTime.HasValue)
			{
				eventConfiguration.UpdateLeaderboardResetTime();
			}
		}
	}
}
