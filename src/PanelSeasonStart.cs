/*
 * Shows either a start panel or a locked-season video panel for one division.
 * SetDivisionDefinition stores the division, fills the start text and calls UpdatePanel.
 * UpdatePanel asks the season manager whether the division is locked and switches which panel is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonStart : MonoBehaviour {
	
	public RectTransform panelStart;
	public RectTransform panelVideo;
	public Text labelVideo;
	public Text labelStartInfo;

	public DivisionDefinition divisionDefinition;

	public void SetDivisionDefinition( DivisionDefinition _divisionDefinition ) {
		divisionDefinition = _divisionDefinition;
		labelStartInfo.text = OnChinesization(divisionDefinition.seasonInfo);
		Debug.Log ("qa--PanelSeason--SetDivisionDefinition:"+divisionDefinition.seasonInfo);
		UpdatePanel ();
	}

	public void UpdatePanel() {
		// Nothing happens until a division has been set.
		if (divisionDefinition == null) {
			return;
		}
		if (GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked (divisionDefinition)) {
			panelVideo.gameObject.SetActive (true);
			panelStart.gameObject.SetActive (false);
			labelVideo.text = GameEngineSingleton<SeasonManager>.Instance.getUnlockString (divisionDefinition);
			Debug.Log ("qa--PanelSeason--labelVideo:"+labelVideo.text);
		} else {
			panelVideo.gameObject.SetActive (false);
			panelStart.gameObject.SetActive (true);
			labelStartInfo.text = OnChinesization(divisionDefinition.seasonInfo);
			Debug.Log ("qa--PanelSeason--labelStartInfo:"+labelStartInfo.text);
		}
	}

	public bool IsLocked () {
		return false;
	}

	/// <summary>
	/// Swaps one exact English season text for a fixed localized string and returns any other text
	/// unchanged; text must not be null because Equals is called on it.
	/// </summary>
	private string OnChinesization(string text){
		if(text.Equals("PLAY THE REAL 2018 RUSSIA WORLD CUP")){
			text = "开始游戏";
		}
		return text;
	}
}
