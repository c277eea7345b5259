using UnityEngine;

/// <summary>
/// Scene facts of the online match with a bet: the searching opponent's placeholder
/// pictures, the kit preview character of the team choice, and its lists inside their scroll views;
/// and of the match's debug overlay.
/// </summary>
public static class FactsOnline
{
	public static void Prefabs()
	{
		SceneBuilder.arraySizes["PanelPlayerNode.searchPics"] = 4;
	}

	public static void Menu(SceneBuilder b)
	{
		// The kit preview: ChangeDress dresses the model shown in it.
		MenuOnlineTeamSelect select = b.Get("MenuOnlineTeamSelect").GetComponent<MenuOnlineTeamSelect>();
		select.changeDress = FactsMatch.Preview(b, select, "", out select.teamDressPreview, out select.animatedCharacter);
	}

	/// <summary>
	/// The level carries the frame-rate display with its test menus and the frame limiter (both remove
	/// themselves outside debug builds); a debug build also carries the performance panel.
	/// </summary>
	public static void Level(SceneBuilder b)
	{
		b.Root("FPSDisplay", typeof(FPSDisplay), typeof(FPSLimiter));
		if (GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			b.Root("GameEnginePerformanceDebug", typeof(GameEnginePerformanceDebug));
		}
	}

	public static void MenuFilled(SceneBuilder b)
	{
		PanelTeamLeagueSelect home = b.Get("MenuOnlineTeamSelect").GetComponent<MenuOnlineTeamSelect>().panelTeamLeagueSelectLeagueHome;
		home.panelLeagueSelect.nodes = home.panelLeagueSelect.scrollView.content;
		home.panelTeamSelect.nodes = home.panelTeamSelect.scrollView.content;
	}
}
