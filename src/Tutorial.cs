using UnityEngine;

/// <summary>
/// The tutorial's control hints: attack or defence hints by who has the ball, each for touch or
/// for a connected controller.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public GameObject panelAttack;
	public GameObject panelDefense;
	public GameObject[] hintsTouch;
	public GameObject[] hintsController;

	public void UpdateController()
	{
		bool controller = GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() > 0;
		foreach (GameObject hint in hintsTouch)
		{
			hint.SetActive(!controller);
		}
		foreach (GameObject hint in hintsController)
		{
			hint.SetActive(controller);
		}
	}

	public void SetMode(bool teamHasBall)
	{
		panelAttack.SetActive(teamHasBall);
		panelDefense.SetActive(!teamHasBall);
	}
}
