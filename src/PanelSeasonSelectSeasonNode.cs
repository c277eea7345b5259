/*
 * Displays one division in the season list: its logo, upper-cased season name and info, and an XP
 * bonus label. It also keeps the division so lists can match nodes back to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSelectSeasonNode : MonoBehaviour {
	public Image                        imageDivisionLogo;
	public Text                         labelDivisionName;
	public Text                         labelDivisionDetail;
	public Text                         labelXP;

	public DivisionDefinition           divisionDefinition;
	public Button                       button;

	public void SetDivision (DivisionDefinition division, int xp) {
		imageDivisionLogo.sprite = division.logo;
		labelDivisionName.text   = division.seasonName.ToUpper ();
		labelDivisionDetail.text = division.info.ToUpper ();
		// For an xp of 150 the label reads +150XP.
		labelXP.text             = "+" + xp + "XP";
		divisionDefinition = division;
	}

	public void Awake () {
	}
}
