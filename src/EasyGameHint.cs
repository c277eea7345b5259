using UnityEngine;

/// <summary>
/// Hint panel for beginners, shown at each kickoff of an easy game played by one person until
/// the kickoff pass is made.
/// </summary>
public class EasyGameHint : MonoBehaviour
{
	private bool showInThisGame;

	/// <summary>
	/// Called once the match has set the number of players.
	/// </summary>
	public void Prepare()
	{
		GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
		showInThisGame = pp.gameSettingDifficultyLevel == 0 && pp.players == 1 && !pp.demo;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(showInThisGame);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
