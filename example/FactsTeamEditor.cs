using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of the team editor: its button among the game-mode menu's buttons, the
/// character tile prefab of the change-players shop, and the parts of MenuTeamEditor that reflection can't know.
/// </summary>
public static class FactsTeamEditor
{
	public static void Prefabs()
	{
		SceneBuilder.arraySizes["PanelTeachTouch.images"] = 1;
		// A character tile lists its own three buttons; the owned count shows inside the owned area.
		ShopItemCharacter tile = SceneBuilder.Prefab("ShopItemCharacter", typeof(ShopItemCharacter)).GetComponent<ShopItemCharacter>();
		tile.buttons = new[] { tile.buttonPurchase, tile.buttonConsumable, tile.buttonOwn };
		tile.labelOwnCount.transform.SetParent(tile.areaOwn, false);
	}

	public static void Menu(SceneBuilder b)
	{
		MenuTeamEditor editor = b.Get("MenuTeamEditor").GetComponent<MenuTeamEditor>();
		SceneBuilder.arraySizes["MenuTeamEditor.playerNodes"] = 11;
		SceneBuilder.fieldComponents["PanelEditTeamNode.imageLogo"] = new[] { typeof(GameEngineSpriteResource) };
		editor.panelChangePlayers = (PanelChangePlayers)b.Add(Child(editor.transform, "panelChangePlayers"), typeof(PanelChangePlayers));
		Teach(b, editor.panelChangePlayers.transform, typeof(PanelTeachSwipe));
		editor.buttonDeployPlayer = (Button)b.Add(Child(editor.transform, "buttonDeployPlayer"), typeof(Button));
		Teach(b, editor.buttonDeployPlayer.transform, typeof(PanelTeachTouch));
	}

	public static void MenuFilled(SceneBuilder b)
	{
		MenuGameMode gameMode = b.Get("MenuGameMode").GetComponent<MenuGameMode>();
		MenuButtonTeamEditor button = gameMode.GetComponentInChildren<MenuButtonTeamEditor>(true);
		if (!gameMode.menuButtons.Contains(button))
		{
			gameMode.menuButtons = gameMode.menuButtons.Concat(new MenuButton[] { button }).ToArray();
		}

		MenuTeamEditor editor = b.Get("MenuTeamEditor").GetComponent<MenuTeamEditor>();
		foreach (PanelTeamLeagueSelectLeague leagues in new[] { editor.panelEditTeams.panelLeagueSelect, editor.panelEditLeagues.panelLeagueSelect })
		{
			leagues.nodes = leagues.scrollView.content;
			if (leagues.GetComponent<GameEngineFocusable>() == null)
			{
				leagues.gameObject.AddComponent<GameEngineFocusable>();
			}
		}
		foreach (PlayerNodeSmall player in editor.playerNodes)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.AddState("Idle").AddState("PlayerDeploy", 0.5f).AddTransition("PlayerDeploy", "Idle");
			player.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
		}
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A teaching hint (finger) child; FactsMatch gives it the animator it plays.</summary>
	static void Teach(SceneBuilder b, Transform parent, Type hint)
	{
		b.Add(Child(parent, hint.Name), hint);
	}
}
