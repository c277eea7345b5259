using System;
using UnityEngine;

/// <summary>
/// Scene facts on the way to a match: every character model a scene holds is rigged as
/// the level's models are; the quick game's league and team lists sit inside their scroll views;
/// the kit previews of the game settings are the models their dress changers dress.
/// </summary>
public static class FactsMatch
{
	public static void Prefabs()
	{
		SceneBuilder.onObjectMade -= Made;
		SceneBuilder.onObjectMade += Made;
	}

	/// <summary>
	/// A character model without a skeleton of its own gets the level's one; a teaching hint (swipe or
	/// touch) plays its finger animation.
	/// </summary>
	static void Made(GameObject go, Type type)
	{
		if (type == typeof(GameEngineAnimatedCharacter) && go.transform.Find("Pelvis") == null)
		{
			LevelScene.Rig(go.GetComponent<GameEngineAnimatedCharacter>(), "Kit");
		}
		if ((type == typeof(PanelTeachSwipe) || type == typeof(PanelTeachTouch)) && go.GetComponent<Animator>() == null)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.AddState("Idle").AddState("TeachFingerAnimation", 1f, true);
			go.AddComponent<Animator>().runtimeAnimatorController = controller;
		}
	}

	public static void Menu(SceneBuilder b)
	{
		MenuGameSettings settings = b.Get("MenuGameSettings").GetComponent<MenuGameSettings>();
		settings.changeDressLeft = Preview(b, settings, "Left", out settings.teamDressPreviewLeft, out settings.animatedCharacterLeft);
		settings.changeDressRight = Preview(b, settings, "Right", out settings.teamDressPreviewRight, out settings.animatedCharacterRight);
	}

	/// <summary>A menu's kit preview: the model shown in it and the dress changer that dresses that model.</summary>
	public static ChangeDress Preview(SceneBuilder b, Component menu, string side, out GameObject preview, out GameEngineAnimatedCharacter character)
	{
		preview = Scenes.Path(menu.transform, "teamDressPreview" + side).gameObject;
		character = (GameEngineAnimatedCharacter)b.Add(Scenes.Path(preview.transform, "animatedCharacter" + side).gameObject, typeof(GameEngineAnimatedCharacter));
		ChangeDress dress = (ChangeDress)b.Add(Scenes.Path(menu.transform, "changeDress" + side).gameObject, typeof(ChangeDress));
		dress.animatedCharacter = character;
		return dress;
	}

	public static void MenuFilled(SceneBuilder b)
	{
		MenuQuickGame quickGame = b.Get("MenuQuickGame").GetComponent<MenuQuickGame>();
		foreach (PanelTeamLeagueSelect select in new[] { quickGame.panelTeamLeagueSelectLeagueHome, quickGame.panelTeamLeagueSelectLeagueAway })
		{
			select.panelLeagueSelect.nodes = select.panelLeagueSelect.scrollView.content;
			select.panelTeamSelect.nodes = select.panelTeamSelect.scrollView.content;
		}
	}
}
