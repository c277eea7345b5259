using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The two scenes of the game as the host builds them, and the prefabs that code loads from
/// Resources. Only what reflection can't know is stated here.
/// </summary>
public static class Scenes
{
	/// <summary>Menus that belong to the level scene; Dialog is a prefab.</summary>
	static readonly string[] levelMenus = { "MenuPause", "MenuRecord", "MenuSummary", "MenuSummaryMultiplayer" };
	static readonly string[] prefabMenus = { "Dialog" };

	static RuntimeAnimatorController menuController;

	/// <summary>Idle, then Open and Closed states following the IsOpen bool, with the menu animation behaviours.</summary>
	public static RuntimeAnimatorController MenuController()
	{
		if (menuController == null)
		{
			menuController = new RuntimeAnimatorController();
			menuController.AddState("Idle")
				.AddState("Open", 0.25f, false, ScriptableObject.CreateInstance<GameEngineMenuAnimationBehaviourOpen>())
				.AddState("Closed", 0.25f, false, ScriptableObject.CreateInstance<GameEngineMenuAnimationBehaviourClose>())
				.AddCurve("Open", typeof(CanvasGroup), "alpha", 0f, 1f)
				.AddCurve("Closed", typeof(CanvasGroup), "alpha", 1f, 0f)
				.AddTransition("Idle", "Open", "IsOpen", true)
				.AddTransition("Closed", "Open", "IsOpen", true)
				.AddTransition("Open", "Closed", "IsOpen", false)
				.AddTransition("Closed", "Idle");
			UnityEngine.Object.DontDestroyOnLoad(menuController);
		}
		return menuController;
	}

	/// <summary>An Animator with an idle state and one state that a trigger plays once.</summary>
	static void Animated(GameObject go, string state, string trigger)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddState("Idle").AddState(state).AddTransition(null, state, trigger).AddTransition(state, "Idle");
		go.AddComponent<Animator>().runtimeAnimatorController = controller;
	}

	public static void Register()
	{
		// Controller navigation: scroll views and buttons carry a GameEngineFocusable, buttons an Image.
		SceneBuilder.prefabComponents[typeof(GameEngineScrollView)] = new[] { typeof(GameEngineFocusable) };
		SceneBuilder.prefabComponents[typeof(GameEngineSnapScrollView)] = new[] { typeof(GameEngineFocusable) };
		SceneBuilder.prefabComponents[typeof(Button)] = new[] { typeof(GameEngineFocusable), typeof(Image) };
		// The difficulty and match time choices are buttons; fading price labels carry a CanvasGroup.
		foreach (string choice in new[] { "Easy", "Medium", "Hard", "Pro", "MatchTime2", "MatchTime4", "MatchTime6", "MatchTime8", "MatchTime16" })
		{
			SceneBuilder.fieldComponents["PanelOptions.image" + choice] = new[] { typeof(Button) };
		}
		SceneBuilder.fieldComponents["PanelPriceInfo.labelPrice"] = new[] { typeof(CanvasGroup) };
		// The menus go back to the game mode choice.
		SceneBuilder.fieldObjects["menuGameModeSelect"] = "MenuGameMode";
		SceneBuilder.Prefab("GameEngineAnalytics", typeof(GameEngineAnalytics));
		SceneBuilder.Prefab("ShopItemCurrency", typeof(ShopItemPurchasableCurrency));
		SceneBuilder.Prefab("GameEnginePanelSpinner", typeof(GameEnginePanelSpinner));
		LevelScene.RegisterPrefabs();
		Facts("Prefabs", null);
		SceneManager.RegisterScene("Menu", BuildMenu);
		SceneManager.RegisterScene("Level_Stadium1", BuildLevel);
	}

	static IEnumerable<Type> GameTypes()
	{
		return typeof(GameProfile).Assembly.GetTypes();
	}

	/// <summary>The RectTransform of a panel (a panel carries one in a scene).</summary>
	public static RectTransform Rect(Component c)
	{
		return c.GetComponent<RectTransform>() ?? c.gameObject.AddComponent<RectTransform>();
	}

	/// <summary>Makes the children along a path such as "a/b/c" that code finds by name.</summary>
	public static Transform Path(Transform root, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform child = root.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.SetParent(root, false);
			}
			root = child;
		}
		return root;
	}

	static void BuildMenu()
	{
		if (Resources.Load("PlayerAccount") == null)
		{
			SceneBuilder.Prefab("PlayerAccount", typeof(PlayerAccount));
		}
		SceneBuilder b = new SceneBuilder();
		b.Root("GameProfile", typeof(GameProfile));
		b.Root("MenuManager", typeof(MenuManager));
		b.Root("MenuHeader", typeof(MenuHeader));
		foreach (Type t in GameTypes().Where(t => typeof(GameEngineMenu).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType
			&& !levelMenus.Contains(t.Name) && !prefabMenus.Contains(t.Name) && !GameTypes().Any(o => o.BaseType == t)).OrderBy(t => t.Name))
		{
			b.Root(t.Name, t);
		}
		Path(b.Get("MenuOptions").transform, "Content/Content/Content/PanelOptions/Panel/GraphicsQuality");
		AddMenuButtons(b);
		Facts("Menu", b);
		b.Finish();
		// After a match the main menu hands over to the menu the game returns to.
		MenuMain main = b.Get("MenuMain").GetComponent<MenuMain>();
		main.backToMenus = new Menu[] { b.Get("MenuGameMode").GetComponent<Menu>(), b.Get("MenuMatchResult").GetComponent<Menu>() };
		// The main menu's buttons, which it hides and shows by the tutorial's state.
		main.buttons = new[] { main.buttonPlay, main.buttonAutoPlay, main.buttonMoreGames, main.buttonSettings, main.buttonTutorial };
		Facts("MenuFilled", b);
		MenuHeader header = b.Get("MenuHeader").GetComponent<MenuHeader>();
		Animated(header.flareImage.gameObject, "CoinFlareAnimation", "Flare");
		Animated(header.spinImage.gameObject, "SpinAnimation", "Spin");
		Animated(header.imageMessages.gameObject, "ScaleUpAnimation", "ScaleUp");
	}

	/// <summary>The game mode menu's buttons: node name, button class, the menu it opens, where it sits.</summary>
	static readonly string[,] menuButtons =
	{
		{ "NodeTutorial", "MenuButtonTutorial", null, "Bottom" },
		{ "NodeQuickGame", "MenuButtonQuickGame", "MenuQuickGame", "Bottom" },
		{ "NodeOnline", "MenuButtonOnline", "MenuOnlineTeamSelect", "Bottom" },
		{ "NodeTeamEditor", "MenuButtonTeamEditor", "MenuTeamEditor", "Bottom" },
		{ "NodeShop", "MenuButtonShop", "MenuShop", "Bottom" },
		{ "NodeRanking", "MenuButtonRanking", "MenuLeaderboard", "Bottom" },
		{ "NodeHallOfFame", "MenuButtonHallOfFame", "MenuHallOfFame", "Bottom" },
		{ "NodeFreeCoins", "MenuButtonFreeCoins", null, "Bottom" },
		{ "NodeDailyGame", "MenuButtonDailyGame", "MenuOnlineChallenges", "Bottom" },
		{ "NodeWorldcup", "MenuButtonWorldCup", "MenuSeasonSelect", "Top" },
		{ "NodeSeasons", "MenuButtonSeasons", "MenuSeasonSelect", "Top" },
		{ "NodeLeagues", "MenuButtonLeagues", "MenuSeasonSelect", "Top" },
	};

	static void AddMenuButtons(SceneBuilder b)
	{
		Transform gameMode = b.Get("MenuGameMode").transform;
		for (int i = 0; i < menuButtons.GetLength(0); i++)
		{
			string parent = menuButtons[i, 3] == "Top" ? "Content/MaximumContentArea/Content/Vertical/Top/Panel/Top/Empty/Divisions" : "Content/MaximumContentArea/Content/Vertical/Bottom/Bottom";
			GameObject node = Path(gameMode, parent + "/" + menuButtons[i, 0]).gameObject;
			b.Add(node, typeof(Button));
			node.AddComponent<CanvasGroup>();
			Path(node.transform, "LabelNodeTitle").gameObject.AddComponent<Text>();
			MenuButton button = (MenuButton)b.Add(node, GameTypes().First(t => t.Name == menuButtons[i, 1]));
			if (menuButtons[i, 2] != null)
			{
				button.menuToOpen = b.Get(menuButtons[i, 2]).GetComponent<Menu>();
			}
		}
		b.Get("MenuGameMode").GetComponentInChildren<MenuButtonLeagues>(true).gameMode = GameMode.League;
	}

	/// <summary>
	/// The scene facts of each area live in example/Facts*.cs: static methods Prefabs(), Menu(b) (before
	/// the Menu scene is filled), MenuFilled(b) (after) and Level(b) (before the level is filled), each called when present.
	/// </summary>
	static void Facts(string step, SceneBuilder b)
	{
		foreach (Type t in typeof(Scenes).Assembly.GetTypes().Where(t => t.Name.StartsWith("Facts")).OrderBy(t => t.Name))
		{
			System.Reflection.MethodInfo m = t.GetMethod(step);
			if (m != null)
			{
				m.Invoke(null, b == null ? new object[0] : new object[] { b });
			}
		}
	}

	static void BuildLevel()
	{
		SceneBuilder b = new SceneBuilder();
		LevelScene.Build(b);
		b.Root("MenuManager", typeof(MenuManager));
		foreach (string name in levelMenus)
		{
			b.Root(name, GameTypes().First(t => t.Name == name));
		}
		Facts("Level", b);
		b.Finish();
		LevelScene.Finished();
	}
}
