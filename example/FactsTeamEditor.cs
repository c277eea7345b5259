using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of the team editor (jobs 8 and 9): its button in the game-mode menu and the parts of
/// MenuTeamEditor that reflection can't know.
/// </summary>
public static class FactsTeamEditor
{
	public static void Menu(SceneBuilder b)
	{
		GameObject node = new GameObject("NodeTeamEditor");
		node.transform.SetParent(b.Get("MenuGameMode").transform, false);
		b.Add(node, typeof(Button));
		MenuButtonTeamEditor button = (MenuButtonTeamEditor)b.Add(node, typeof(MenuButtonTeamEditor));
		button.menuToOpen = b.Get("MenuTeamEditor").GetComponent<MenuTeamEditor>();
	}

	public static void MenuFilled(SceneBuilder b)
	{
		MenuGameMode gameMode = b.Get("MenuGameMode").GetComponent<MenuGameMode>();
		MenuButtonTeamEditor button = gameMode.GetComponentInChildren<MenuButtonTeamEditor>(true);
		gameMode.menuButtons = gameMode.menuButtons.Concat(new MenuButton[] { button }).ToArray();
	}
}
