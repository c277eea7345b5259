using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A league tile of the leagues button on the game mode menu: logo, name and the state of its season.
/// </summary>
public class GameModeLeagueNode : MonoBehaviour
{
	public DivisionDefinition divisionDefinition;
	public Image imageLogo;
	public Text labelName;
	public Text labelState;

	/// <summary>
	/// Shows the league as it is now (a customised name or logo, a lock, the running round).
	/// </summary>
	public void OnUpdate()
	{
		if (divisionDefinition == null)
		{
			return;
		}

		SeasonManager seasonManager = GameEngineSingleton<SeasonManager>.Instance;

		imageLogo.sprite = divisionDefinition.logo;
		labelName.text = divisionDefinition.seasonName.ToUpper();

		if (seasonManager.isSeasonLocked(divisionDefinition))
		{
			labelState.text = seasonManager.getUnlockString(divisionDefinition);
		}
		else if (seasonManager.isSeasonFinished(divisionDefinition))
		{
			labelState.text = "赛季结束";
		}
		else if (seasonManager.isSeasonRunning(divisionDefinition))
		{
			labelState.text = "回合 " + seasonManager.storage.Division(divisionDefinition).Round;
		}
		else
		{
			labelState.text = (divisionDefinition.info ?? string.Empty).ToUpper();
		}
	}
}
