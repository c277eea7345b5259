/*
 * Displays one team in the season team list: it loads the logo through the logo image's sprite
 * resource component, sets the name and the stats panel, and stores the team for later lookups.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSelectTeamNode : MonoBehaviour {
	public Image                imageTeamLogo;
	public Text                 labelTeamName;
	public PanelTeamStats       panelTeamStats;

	public TeamDefinition       teamDefinition;
	public Button               button;

	public void SetTeam (TeamDefinition team) {
		team.SetTeamLogo (imageTeamLogo.GetComponent<GameEngineSpriteResource> ());
		labelTeamName.text = team.nameTeam;
		panelTeamStats.SetTeamDefinition (team);
		teamDefinition = team;
	}

	public void Awake () {
	}
}
