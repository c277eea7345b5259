using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tie of the season's knock-out bracket; MenuSeason.BuildKnockout fills its logos, names and score.
/// </summary>
public class PanelKnockoutNode : MonoBehaviour
{
	public Image logoTeamLeft;
	public Text labelTeamLeft;
	public Image logoTeamRight;
	public Text labelTeamRight;
	public Text labelScore;
}
