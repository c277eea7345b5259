using UnityEngine;

/// <summary>
/// The team editor's team tab: the league list and the team list of the selected league.
/// </summary>
public class PanelEditTeams : MonoBehaviour
{
	public PanelTeamLeagueSelectLeague panelLeagueSelect;
	public PanelEditTeamSelect panelTeamSelect;
}
