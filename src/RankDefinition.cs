using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The rank table: xpForRank[i] is the XP total that reaches rank i + 1 (ascending, [0] = 0), and
/// the leagues group the ranks.
/// </summary>
[CreateAssetMenu(fileName = "New Rank Definition", menuName = "Zendator/Create Rank Definition")]
[Serializable]
public class RankDefinition : ScriptableObject
{
	public int[] xpForRank;
	public List<RankLeague> leagues;

	public int xpToRank(int xp)
	{
		int rank = 1;
		for (int i = 1; i < xpForRank.Length; i++)
		{
			if (xp >= xpForRank[i])
			{
				rank = i + 1;
			}
		}
		return rank;
	}

	/// <summary>
	/// At the last rank the progress stays full.
	/// </summary>
	public RankInfo GetRankInfo(int xp)
	{
		RankInfo rankInfo = new RankInfo();
		rankInfo.rank = xpToRank(xp);

		int xpRank = xpForRank[rankInfo.rank - 1];
		rankInfo.xpRelativeToRank = xp - xpRank;
		if (rankInfo.rank < xpForRank.Length)
		{
			rankInfo.xpRequiredForNextRank = xpForRank[rankInfo.rank] - xpRank;
			rankInfo.xpRequiredForNextRankPercent = Mathf.Clamp01((float)rankInfo.xpRelativeToRank / rankInfo.xpRequiredForNextRank);
		}
		else
		{
			rankInfo.xpRequiredForNextRank = 0;
			rankInfo.xpRequiredForNextRankPercent = 1f;
		}

		foreach (RankLeague league in leagues)
		{
			if (rankInfo.league == null || rankInfo.rank >= league.firstRank)
			{
				rankInfo.league = league;
			}
		}
		return rankInfo;
	}

	/// <summary>
	/// The tournament of the player's league ("League" + league name in the title data
	/// tournaments); null when the title data has none for it.
	/// </summary>
	public PlayerAccountTitleDataTournamentConfiguration GetTournamentForLeague()
	{
		PlayerAccountTitleData titleData = GameEngineSingleton<PlayerAccount>.Instance.titleData;
		if (titleData == null || titleData.Tournaments == null)
		{
			return null;
		}

		RankInfo rankInfo = GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
		FieldInfo field = typeof(PlayerAccountTitleDataTournamentsConfiguration).GetField("League" + rankInfo.league.name);
		if (field == null)
		{
			return null;
		}
		return field.GetValue(titleData.Tournaments) as PlayerAccountTitleDataTournamentConfiguration;
	}
}
