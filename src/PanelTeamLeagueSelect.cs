/*
 * Holds references to the league picker and team picker sub-panels.
 */
using UnityEngine;

public class PanelTeamLeagueSelect : MonoBehaviour {
	public PanelTeamLeagueSelectLeague            panelLeagueSelect;
	public PanelTeamLeagueSelectTeam              panelTeamSelect;
}
