using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page of the main menu's daily game tile: one event's match with its fee, prize and XP.
/// </summary>
public class PanelDailyGame : MonoBehaviour
{
	public Text labelTeamHomeName;
	public Image imageTeamHomeLogo;
	public Text labelTeamAwayName;
	public Image imageTeamAwayLogo;
	public Text labelFee;
	public Text labelPrize;
	public Text labelXP;

	public EventConfiguration eventConfiguration;

	public void SetEventConfiguration(EventConfiguration eventConfiguration_)
	{
		eventConfiguration = eventConfiguration_;

		SetTeam(eventConfiguration.TeamHome, labelTeamHomeName, imageTeamHomeLogo);
		SetTeam(eventConfiguration.TeamAway, labelTeamAwayName, imageTeamAwayLogo);

		labelFee.text = eventConfiguration.Fee.ToString("N0");
		labelPrize.text = eventConfiguration.Prize.ToString("N0");
		labelXP.text = "+" + eventConfiguration.XP + " XP";
	}

	/// <summary>
	/// A team this client doesn't know shows its ID without a logo.
	/// </summary>
	void SetTeam(string uniqueID, Text labelName, Image imageLogo)
	{
		TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(uniqueID);
		if (team == null)
		{
			labelName.text = uniqueID;
			imageLogo.gameObject.SetActive(false);
			return;
		}

		labelName.text = team.nameTeam;
		imageLogo.gameObject.SetActive(true);
		team.SetTeamLogo(imageLogo.GetComponent<GameEngineSpriteResource>());
	}
}
