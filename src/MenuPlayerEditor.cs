/*
 * Player editor screen that fills eleven player nodes from selectedTeam when opening and keeps
 * Next enabled.
 */
using UnityEngine.UI;

public class MenuPlayerEditor : Menu
{
	public Menu menuGameModeSelect;

	public Menu menuGameSettings;

	public Button buttonNext;

	public TeamDefinition selectedTeam;

	public PlayerNodeSmall[] playerNodes;

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		BuildPlayerNodes();
		VerifySelection();
	}

	public override void OnMenuClose()
	{
		base.OnMenuClose();
	}

	private void BuildPlayerNodes()
	{
		// Needs at least 11 entries in both playerNodes and selectedTeam.players; with fewer, the
		// indexing throws.
		for (int i = 0; i < 11; i++)
		{
			playerNodes[i].SetPlayer(selectedTeam.players[i]);
		}
	}

	public void OnPlayerSelected(PlayerNodeSmall playerNodeSmall)
	{
		GameEngineAudio.Instance.Click();
	}

	private void VerifySelection()
	{
		buttonNext.interactable = true;
	}

	public void OnNextClicked()
	{
		// Next simply returns to the previous menu, the same as Back.
		OnBackClicked();
	}

	public void OnBackClicked()
	{
		GameEngineAudio.Instance.Click();
		menuManager.BackMenu();
	}
}
