using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of seasons, leagues and the world cup (job 7): their buttons in the game-mode menu,
/// the pages of the season menus inside their scroll views and the knock-out bracket nodes.
/// </summary>
public static class FactsSeason
{
	const string Divisions = "Content/MaximumContentArea/Content/Vertical/Top/Panel/Top/Empty/Divisions/";

	public static void Prefabs()
	{
		SceneBuilder.prefabComponents[typeof(PanelRoundTableEntry)] = new[] { typeof(LayoutElement), typeof(Image) };
		SceneBuilder.prefabComponents[typeof(PanelKnockoutNode)] = new[] { typeof(Image) };
	}

	public static void Menu(SceneBuilder b)
	{
		GameObject gameMode = b.Get("MenuGameMode");
		Button(b, gameMode, Divisions + "NodeSeasons", typeof(MenuButtonSeasons));
		MenuButtonLeagues leagues = (MenuButtonLeagues)Button(b, gameMode, Divisions + "NodeLeagues", typeof(MenuButtonLeagues));
		leagues.gameMode = GameMode.League;
		leagues.menu = gameMode.GetComponent<MenuGameMode>();
		leagues.scrollView = (GameEngineSnapScrollView)b.Add(Scenes.Path(leagues.transform, "scrollView").gameObject, typeof(GameEngineSnapScrollView));
		leagues.scrollView.content = Scenes.Path(leagues.scrollView.transform, "content").gameObject.AddComponent<RectTransform>();
		b.Add(Scenes.Path(leagues.scrollView.content, "NodeLiga").gameObject, typeof(GameModeLeagueNode));
		Button(b, gameMode, Divisions + "NodeWorldcup", typeof(MenuButtonWorldCup));
		b.Add(Scenes.Path(gameMode.transform, Divisions + "NodeWorldcup/LabelNodeTitle/LabelTitleSub").gameObject, typeof(Text));

		// The bracket's columns: last 16, quarter- and semi-finals of the left half, final, then the right half.
		MenuSeason season = b.Get("MenuSeason").GetComponent<MenuSeason>();
		season.panelSeasonInfoKnockout = Scenes.Path(season.transform, "panelSeasonInfoKnockout").gameObject.AddComponent<RectTransform>();
		int[] countPerRound = { 4, 2, 1, 1, 1, 2, 4 };
		for (int r = 0; r < countPerRound.Length; r++)
		{
			for (int i = 0; i < countPerRound[r]; i++)
			{
				GameObject node = new GameObject("PanelKnockoutNode_" + r + "." + i);
				node.transform.SetParent(season.panelSeasonInfoKnockout, false);
				b.Add(node, typeof(PanelKnockoutNode));
			}
		}
		season.panelSeasonInfoComplete = (PanelSeasonInfoComplete)b.Add(Scenes.Path(season.transform, "panelSeasonInfoComplete").gameObject, typeof(PanelSeasonInfoComplete));
		b.Add(Scenes.Path(season.panelSeasonInfoComplete.transform, "LabelSeasonCompleteHeader").gameObject, typeof(Text));
		MenuSeasonSelect select = b.Get("MenuSeasonSelect").GetComponent<MenuSeasonSelect>();
		select.panelSeasonComplete = (PanelSeasonInfoComplete)b.Add(Scenes.Path(select.transform, "panelSeasonComplete").gameObject, typeof(PanelSeasonInfoComplete));
		b.Add(Scenes.Path(select.panelSeasonComplete.transform, "LabelSeasonCompleteHeader").gameObject, typeof(Text));
	}

	static MenuButton Button(SceneBuilder b, GameObject gameMode, string path, Type type)
	{
		GameObject node = Scenes.Path(gameMode.transform, path).gameObject;
		b.Add(node, typeof(Button));
		MenuButton button = (MenuButton)b.Add(node, type);
		button.menuToOpen = b.Get("MenuSeasonSelect").GetComponent<MenuSeasonSelect>();
		return button;
	}

	public static void MenuFilled(SceneBuilder b)
	{
		MenuGameMode gameMode = b.Get("MenuGameMode").GetComponent<MenuGameMode>();
		MenuButtonLeagues leagues = gameMode.GetComponentInChildren<MenuButtonLeagues>(true);
		gameMode.menuButtons = gameMode.menuButtons.Concat(new MenuButton[] { gameMode.GetComponentInChildren<MenuButtonSeasons>(true), leagues, gameMode.GetComponentInChildren<MenuButtonWorldCup>(true) }).ToArray();
		GameProfile profile = b.Get("GameProfile").GetComponent<GameProfile>();
		leagues.GetComponentInChildren<GameModeLeagueNode>(true).divisionDefinition = profile.GetLeagueDefinitions().FirstOrDefault();

		// The lists of divisions and teams are the pages of their snap scroll views.
		MenuSeasonSelect select = b.Get("MenuSeasonSelect").GetComponent<MenuSeasonSelect>();
		select.panelSeasonSelectSeason.nodes = select.panelSeasonSelectSeason.scrollView.content;
		select.panelSeasonStart.labelVideo.transform.SetParent(select.panelSeasonStart.panelVideo, false);
		select.panelSeasonStart.labelStartInfo.transform.SetParent(select.panelSeasonStart.panelStart, false);
		select.panelSeasonInfos = new RectTransform[] { Rect(select.panelSeasonStart), Rect(select.panelSeasonNextRound), Rect(select.panelSeasonComplete) };
		MenuSeasonTeamSelect teamSelect = b.Get("MenuSeasonTeamSelect").GetComponent<MenuSeasonTeamSelect>();
		teamSelect.panelSeasonSelectTeam.nodes = teamSelect.panelSeasonSelectTeam.scrollView.content;

		// The season hub's pages: next game, table, bracket, complete, reset.
		MenuSeason season = b.Get("MenuSeason").GetComponent<MenuSeason>();
		season.panelSeasonInfos = new RectTransform[] { Rect(season.panelSeasonInfoNextGame), season.panelSeasonInfoRoundTable, season.panelSeasonInfoKnockout, Rect(season.panelSeasonInfoComplete), season.panelSeasonInfoReset };
		foreach (RectTransform page in season.panelSeasonInfos)
		{
			page.SetParent(season.scrollViewPanelSeasonInfos.content, false);
		}
		season.panelRoundTableContent.SetParent(season.panelSeasonInfoRoundTable, false);

		// On the way to the match: the option images are buttons, the fee and prize labels fade.
		foreach (string menu in new[] { "MenuGameSettings", "MenuSeasonTeamSelect" })
		{
			PanelOptions options = b.Get(menu).GetComponentInChildren<PanelOptions>(true);
			foreach (Image image in new[] { options.imageEasy, options.imageMedium, options.imageHard, options.imagePro, options.imageMatchTime2, options.imageMatchTime4, options.imageMatchTime6, options.imageMatchTime8, options.imageMatchTime16 })
			{
				Need<Button>(image);
			}
		}
		foreach (string menu in new[] { "MenuGameSettings", "MenuPrepareMatch" })
		{
			PanelFeePrizeInfo feePrize = b.Get(menu).GetComponentInChildren<PanelFeePrizeInfo>(true);
			Need<CanvasGroup>(feePrize.panelFeeInfo.labelPrice);
			Need<CanvasGroup>(feePrize.panelPrizeInfo.labelPrice);
		}
	}

	static void Need<T>(Component c) where T : Component
	{
		if (c.GetComponent<T>() == null)
		{
			c.gameObject.AddComponent<T>();
		}
	}

	/// <summary>The panel's RectTransform (a panel carries one in a scene).</summary>
	static RectTransform Rect(Component c)
	{
		return c.GetComponent<RectTransform>() ?? c.gameObject.AddComponent<RectTransform>();
	}
}
