using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene facts of the events screen, the daily game tile and the leaderboards:
/// which objects the lists are made of and which panels are the screen's views.
/// </summary>
public static class FactsEvents
{
	public static void Prefabs()
	{
		// List entries are buttons with their navigation; a collection tile tints its own image, an event card fades by its rect.
		SceneBuilder.prefabComponents[typeof(EventCollectionButton)] = new[] { typeof(Image), typeof(Button), typeof(GameEngineFocusable) };
		SceneBuilder.prefabComponents[typeof(LeaderboardEntry)] = new[] { typeof(Button), typeof(GameEngineFocusable) };
		SceneBuilder.prefabComponents[typeof(RankingNode)] = new[] { typeof(Button), typeof(GameEngineFocusable) };
		SceneBuilder.prefabComponents[typeof(PanelEventNode)] = new[] { typeof(RectTransform) };
		// One sprite per match time slot (2, 4, 6, 8, 16 minutes) and per difficulty.
		SceneBuilder.arraySizes["PanelEventNode.spriteTime"] = 5;
		SceneBuilder.arraySizes["PanelEventNode.spriteDifficulty"] = 4;
	}

	public static void Menu(SceneBuilder b)
	{
		// The collection tiles are the content of their scroll view (the panel clears its children on waking).
		MenuOnlineChallenges events = b.Get("MenuOnlineChallenges").GetComponent<MenuOnlineChallenges>();
		events.panelEvents = Scenes.Path(events.transform, "panelEvents").gameObject.AddComponent<RectTransform>();
		GameEngineScrollView collections = (GameEngineScrollView)b.Add(Scenes.Path(events.panelEvents, "scrollViewCollections").gameObject, typeof(GameEngineScrollView));
		collections.content = Scenes.Path(collections.transform, "content").gameObject.AddComponent<RectTransform>();
		events.panelEventCollections = (PanelEventCollections)b.Add(collections.content.gameObject, typeof(PanelEventCollections));
		events.panelEventCollections.scrollView = collections;
	}

	public static void MenuFilled(SceneBuilder b)
	{
		// The views of the events screen: prizes and leaderboard, each with its button.
		MenuOnlineChallenges events = b.Get("MenuOnlineChallenges").GetComponent<MenuOnlineChallenges>();
		events.panelViews = new[] { Scenes.Rect(events.panelEventPrizes), Scenes.Rect(events.panelLeaderboard) };
		events.buttonViews = new[] { events.buttonEventPrizes, events.buttonLeaderboard };
		// An event card's result (goal difference, rank, prize won) lies on its played panel, shown once the event is played.
		PanelEventNode node = events.prefabEventNode;
		foreach (Component label in new Component[] { node.labelPlayedGoalDifference, node.labelPlayedRank, node.labelPlayedPrizeMoney })
		{
			label.transform.SetParent(node.panelPlayed, false);
		}

		// The daily game tile sits in the game mode menu and scrolls while that menu is open.
		MenuGameMode gameMode = b.Get("MenuGameMode").GetComponent<MenuGameMode>();
		MenuButtonDailyGame daily = gameMode.GetComponentInChildren<MenuButtonDailyGame>(true);
		daily.menu = gameMode;
		daily.activityLabel.transform.SetParent(daily.panelTicker, false);
		if (!gameMode.menuButtons.Contains(daily))
		{
			gameMode.menuButtons = gameMode.menuButtons.Concat(new MenuButton[] { daily }).ToArray();
		}
	}
}
