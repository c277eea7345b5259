/*
 * Event settings covering teams, length, difficulty, fee, prizes, XP and promotion text. A minimum
 * rank can lock the event on top of the base lock rules.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventConfiguration : GameEnginePlayerAccountTitleDataEventConfiguration
{
	public string TeamHome;

	public string TeamAway;

	public int Minutes;

	public int Difficulty;

	public int Fee;

	public int Prize;

	public int XP;

	public int LockRank;

	public List<int> Prizes;

	public string UniqueID;

	public string PromotionText = string.Empty;

	public EventConfiguration()
	{
		
	}

	public override bool IsLocked()
	{
		if (base.IsLocked())
		{
			return true;
		}

		// A LockRank of 0 or less turns the rank check off. For example, LockRank 5 with profile
		// rank 3 locks the event.
		if (LockRank > 0 && LockRank > GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank)
		{
			return true;
		}

		return false;
	}

	public string uniqueKey
	{
		get {
			return UniqueID;
		}
	}

}
