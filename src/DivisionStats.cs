using System;
using System.Collections.Generic;

/// <summary>
/// The stored state of one division's season: round (from 1), whether it runs, the player's team
/// and difficulty, the table in fixture order and the knock-out bracket. Kept in local storage and
/// sent to the account as it is (public fields only).
/// </summary>
[Serializable]
public class DivisionStats
{
	public int Round = 1;
	public bool Running;
	public string UserTeam;
	public int Difficulty = 1;
	public long Saved;
	public List<DivisionTeamStats> Teams = new List<DivisionTeamStats>();
	public List<DivisionMatchStats> KO = new List<DivisionMatchStats>();

	/// <summary>
	/// The team's table entry; a team outside the division gets an empty one.
	/// </summary>
	public DivisionTeamStats Team(TeamDefinition team)
	{
		int index = IndexOf(team);
		return index >= 0 ? Teams[index] : new DivisionTeamStats();
	}

	public int IndexOf(TeamDefinition team)
	{
		if (team == null)
		{
			return -1;
		}
		return Teams.FindIndex(t => t.ID == team.uniqueID);
	}
}

/// <summary>
/// A team's table entry: rank R and the rank before the last round LR, points P, games G, won W,
/// draws D, lost L, goals for GF and against GA. In a cup the rank is the one within the group.
/// </summary>
[Serializable]
public class DivisionTeamStats
{
	public string ID;
	public int R;
	public int LR;
	public int P;
	public int G;
	public int W;
	public int D;
	public int L;
	public int GF;
	public int GA;
}

/// <summary>
/// A knock-out tie of stage Stage (0 = first), number Index within it; Left and Right index the
/// teams (-1 while unknown). The tie is won by the first side to the wins needed; Scores lists the
/// games as "left:right".
/// </summary>
[Serializable]
public class DivisionMatchStats
{
	public int Stage;
	public int Index;
	public int Left = -1;
	public int Right = -1;
	public int WinsLeft;
	public int WinsRight;
	public int Games;
	public int Winner = -1;
	public string Scores = string.Empty;
}
