/*
 * One league logo in the league picker. The isSelected setter tints the logo with colorSelected or
 * colorNotSelected, so setting that property is what changes the look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelTeamLeagueSelectLeagueNode : MonoBehaviour {
	public Image                imageLeagueLogo;

	public DivisionDefinition   divisionDefinition;
	public Button               button;
	public Color                colorSelected    = Color.white;
	public Color                colorNotSelected = new Color( 0.6f, 0.6f, 0.6f, 1.0f );

	private bool                _isSelected;
	public bool                 isSelected {
		get {
			return _isSelected;
		}
		set {
			_isSelected = value;
			if ( _isSelected ) {
				imageLeagueLogo.color = colorSelected;
			} else { 
				imageLeagueLogo.color = colorNotSelected;
			}
		}
	}

	public void SetLeague (DivisionDefinition league) {
		imageLeagueLogo.sprite = league.logo;
		divisionDefinition = league;
	}

	public void Awake () {
		// Applies the unselected tint as soon as the node is created, before SetLeague runs.
		isSelected = false;
	}

	public void UpdateNode () {
		// divisionDefinition must already have been set by SetLeague.
		imageLeagueLogo.sprite = divisionDefinition.logo;
	}
}
