/*
 * Fills three stat labels from a team and can also show per-stat bonuses taken from the team's
 * deltas for the given players, which may be null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeamStats : MonoBehaviour {
	public Text                       labelGoalValue;
	public Text                       labelDefValue;
	public Text                       labelOffValue;
	public Text                       labelGoalDiff;
	public Text                       labelDefDiff;
	public Text                       labelOffDiff;

	public bool                       showDiff = true;
	
	public void SetTeamDefinition (TeamDefinition teamDefinition, PlayerDefinition[] playerDefinition = null) {
		labelGoalValue.text = string.Empty + teamDefinition.goal;
		labelDefValue.text  = string.Empty + teamDefinition.defense;
		labelOffValue.text  = string.Empty + teamDefinition.offense;
		// The three deltas are summed only to decide whether to show them. For example, goal 2,
		// offense 0 and defense 1 sum to 3, so the labels read +2, +1 and +0. A sum of zero or
		// less hides all three, and so does showDiff set to false.
		int diffValue = teamDefinition.GetStatsDeltaGoal (playerDefinition) + teamDefinition.GetStatsDeltaOffense (playerDefinition) + teamDefinition.GetStatsDeltaDefense (playerDefinition);
		if ( diffValue > 0 && showDiff ) {
			labelGoalDiff.gameObject.SetActive (true);
			labelDefDiff.gameObject.SetActive (true);
			labelOffDiff.gameObject.SetActive (true);
			labelGoalDiff.text = "+" + teamDefinition.GetStatsDeltaGoal(playerDefinition);
			labelDefDiff.text =  "+" + teamDefinition.GetStatsDeltaDefense(playerDefinition);
			labelOffDiff.text =  "+" + teamDefinition.GetStatsDeltaOffense(playerDefinition);
		} else {
			labelGoalDiff.gameObject.SetActive (false);
			labelDefDiff.gameObject.SetActive (false);
			labelOffDiff.gameObject.SetActive (false);
		}
	}

}
