using Xunit;

public class EventsTests : StartFixture
{
	/// <summary>Game mode menu, the daily game tile, past the events screen's welcome panel.</summary>
	static readonly string[] EventsScreen = After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "screen", "tap MenuButtonDailyGame.OnClicked", "wait 2",
		"tap MenuOnlineChallenges.OnNextClicked", "wait 2");

	[Fact]
	public void EventsScreenListsTheTitleDataCollectionsWithTimersLocksPrizesAndLeaderboard()
	{
		string screen = Session(After(EventsScreen, "screen", "tap MenuOnlineChallenges.OnEventPrizesClicked", "wait 2", "screen",
			"tap MenuOnlineChallenges.OnLeaderboardClicked", "wait 2", "screen"));
		// The daily game tile pages through the enabled events, the weekend one (fee 500) included.
		Assert.Contains("NodeDailyGame/scrollView/content/prefabDailyGame(Clone)/labelFee: 500", screen);
		Assert.Contains("labelEventName: WEEKEND CHALLENGE", screen);
		Assert.Matches(@"labelEventTime: \d\d:\d\d:\d\d", screen);
		Assert.Contains("labelLockedRank: 排行 2", screen);
		Assert.Contains("prefabPrizeMoney(Clone)/labelName: KaiserFranz", screen);
		Assert.Contains("prefabLeaderboardEntry(Clone)/labelName: Samba10", screen);
	}

	[Fact]
	public void AnEventFeeIsRefusedWhenShortAndChargedOnceWhenItsMatchStarts()
	{
		// 150 coins: the second daily cup event (fee 200) is refused; the first (fee 100) is checked on entering and
		// charged when its match starts - charged twice, the match would be refused and the events screen shown again.
		environment["PLAYFAB_STANDIN_NEW_PLAYER_CN"] = "150";
		string screen = Session(After(EventsScreen, "tap MenuOnlineChallenges.SelectNextEvent", "wait 1", "tap MenuOnlineChallenges.OnNextClicked", "wait 2", "screen",
			"tap MenuOutOfCoinsPopup.OnBackClicked", "wait 1", "tap MenuOnlineChallenges.SelectPrevEvent", "wait 1", "tap MenuOnlineChallenges.OnNextClicked", "wait 2",
			"tap MenuGameSettings.OnNextClicked", "wait 8", "screen"));
		Assert.Contains("menu: MenuOutOfCoinsPopup", screen);
		Assert.Equal("menu: (none)", LastMenu(screen));
	}

	[Fact]
	public void LeaderboardShowsTheServerRankingsTheOwnRowAndOpensAPlayersProfile()
	{
		environment["PLAYFAB_STANDIN_NEW_PLAYER_XP"] = "1000";
		string screen = Session(After(LoggedIn, "tap MenuHeader.OnGameCenterClicked", "wait 3", "screen", "click prefabRankingNode(Clone) 3", "wait 2", "screen",
			"tap LeaderboardEntry.OnClicked", "wait 2", "screen"));
		Assert.Contains("labelResetTime: 顶级选手将获得奖品", screen);
		Assert.Contains("prefabLeaderboardEntry(Clone)/labelName: KaiserFranz", screen);
		// The experience ranking: 1000 XP is fifth behind four of the server's players.
		Assert.Contains("playerEntry/labelRank: 5", screen);
		Assert.Equal("menu: MenuPlayerProfilePopup", LastMenu(screen));
		Assert.Contains("panelProfile/labelPlayerAccountID: ID: 5A3F0000000000A", screen);
	}
}
