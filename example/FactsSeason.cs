using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of seasons, leagues and the world cup: their buttons in the game-mode menu,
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
		// The season, league and world cup buttons are the scene's (Scenes.AddMenuButtons); the league tile holds its league.
		GameObject gameMode = b.Get("MenuGameMode");
		MenuButtonLeagues leagues = gameMode.GetComponentInChildren<MenuButtonLeagues>(true);
		leagues.menu = gameMode.GetComponent<MenuGameMode>();
		leagues.scrollView = (GameEngineSnapScrollView)b.Add(Scenes.Path(leagues.transform, "scrollView").gameObject, typeof(GameEngineSnapScrollView));
		leagues.scrollView.content = Scenes.Path(leagues.scrollView.transform, "content").gameObject.AddComponent<RectTransform>();
		b.Add(Scenes.Path(leagues.scrollView.content, "NodeLiga").gameObject, typeof(GameModeLeagueNode));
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
		select.panelSeasonInfos = new RectTransform[] { Scenes.Rect(select.panelSeasonStart), Scenes.Rect(select.panelSeasonNextRound), Scenes.Rect(select.panelSeasonComplete) };
		MenuSeasonTeamSelect teamSelect = b.Get("MenuSeasonTeamSelect").GetComponent<MenuSeasonTeamSelect>();
		teamSelect.panelSeasonSelectTeam.nodes = teamSelect.panelSeasonSelectTeam.scrollView.content;

		// The season hub's pages: next game, table, bracket, complete, reset.
		MenuSeason season = b.Get("MenuSeason").GetComponent<MenuSeason>();
		season.panelSeasonInfos = new RectTransform[] { Scenes.Rect(season.panelSeasonInfoNextGame), season.panelSeasonInfoRoundTable, season.panelSeasonInfoKnockout, Scenes.Rect(season.panelSeasonInfoComplete), season.panelSeasonInfoReset };
		foreach (RectTransform page in season.panelSeasonInfos)
		{
			page.SetParent(season.scrollViewPanelSeasonInfos.content, false);
		}
		season.panelRoundTableContent.SetParent(season.panelSeasonInfoRoundTable, false);
	}
}
