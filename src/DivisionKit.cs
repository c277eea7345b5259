/*
 * Plain data holder for a league's name, logo and ball URLs, and its teams keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;

public class DivisionKit
{
	public string LeagueName;

	public string LeagueLogoURL;

	public string LeagueBallURL;

	public Dictionary<string, DivisionKitTeam> Teams;
}
