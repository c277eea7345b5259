using System;
using UnityEngine;

/// <summary>
/// Where an XP total stands: the rank (from 1), its league and the progress to the next rank.
/// </summary>
public class RankInfo
{
	public int rank;
	public RankLeague league;
	public int xpRelativeToRank;
	public int xpRequiredForNextRank;
	public float xpRequiredForNextRankPercent;
}

/// <summary>
/// A league of ranks, from firstRank up to the next league's first rank; its name also names the
/// league tournament ("League" + name) in the title data.
/// </summary>
[Serializable]
public class RankLeague
{
	public string name;
	public Sprite sprite;
	public int firstRank = 1;
}
