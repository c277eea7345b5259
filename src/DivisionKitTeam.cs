/*
 * Plain data holder for one team's names and its logo, home kit and away kit URLs.
 */
using UnityEngine;

public class DivisionKitTeam
{
	public string TeamName;

	public string TeamShortName;

	public string TeamLogoURL;

	public string TeamHomeKitURL;

	public string TeamAwayKitURL;
}
