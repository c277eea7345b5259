using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class EventsTests : StartFixture
{
	/// <summary>Game mode menu, the daily game tile, past the events screen's welcome panel.</summary>
	static readonly string[] EventsScreen = After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "screen", "tap MenuButtonDailyGame.OnClicked", "wait 2",
		"tap MenuOnlineChallenges.OnNextClicked", "wait 2");

	[Fact]
	public void EventsScreenListsTheTitleDataCollectionsWithTimersLocksPrizesAndLeaderboard()
	{
		string screen = Session(After(EventsScreen, "screen", "tap MenuOnlineChallenges.OnNextClicked", "wait 2", "screen", "tap MenuOutOfCoinsPopup.OnBackClicked", "wait 1",
			"tap MenuOnlineChallenges.OnEventPrizesClicked", "wait 2", "screen",
			"tap MenuOnlineChallenges.OnLeaderboardClicked", "wait 2", "screen"));
		// The daily game tile pages through the enabled events, the weekend one (fee 500) included.
		Assert.Contains("NodeDailyGame/scrollView/content/prefabDailyGame(Clone)/labelFee: 500", screen);
		Assert.Contains("labelEventName: WEEKEND CHALLENGE", screen);
		Assert.Matches(@"labelEventTime: \d\d:\d\d:\d\d", screen);
		Assert.Contains("labelLockedRank: 排行 2", screen);
		Assert.Contains("prefabPrizeMoney(Clone)/labelName: KaiserFranz", screen);
		Assert.Contains("prefabLeaderboardEntry(Clone)/labelName: Samba10", screen);
		// A fresh install's wallet (0 coins, the server's account 1000) is refused the first event's fee of 100 and stays at 0.
		Assert.Contains("menu: MenuOutOfCoinsPopup", screen);
		Assert.Contains("MenuHeader/labelCoins: 0", screen.Substring(screen.LastIndexOf("menu:")));
	}

	[Fact]
	public void AnEventIsRefusedWhenShortOrEnteredWithItsFeeOncePlayedToItsPrizeAndShownAsPlayed()
	{
		// 150 coins in the wallet (the server's account has 1000): the second daily cup event (fee 200) is refused; the first
		// (fee 100, prize 300 for a win) is checked on entering, charged when its match starts and played to full time.
		Wallet(150, 0);
		string[] s = Session(After(After(EventsScreen, "tap MenuOnlineChallenges.SelectNextEvent", "wait 1", "tap MenuOnlineChallenges.OnNextClicked", "wait 2", "screen",
			"tap MenuOutOfCoinsPopup.OnBackClicked", "wait 1", "tap MenuOnlineChallenges.SelectPrevEvent", "wait 1", "tap MenuOnlineChallenges.OnNextClicked", "wait 2",
			"tap MenuGameSettings.OnNextClicked"), After(SeasonTests.ToFullTime, "screen", "tap MenuMatchResult.OnNextClicked", "wait 3", "screen"))).Split("menu: ");
		Assert.StartsWith("MenuOutOfCoinsPopup", s[2]);

		// The result shows the event's prize for a win, none otherwise; back on the events screen the played event shows its result.
		Assert.StartsWith("MenuMatchResult", s[3]);
		Assert.Contains("labelTeamNameLeft: Germany", s[3]);
		Match score = Regex.Match(s[3], "labelScore: (\\d+):(\\d+)");
		int prize = int.Parse(score.Groups[1].Value) > int.Parse(score.Groups[2].Value) ? 300 : 0;
		Assert.Contains("panelPriceInfo/labelPrice: " + prize, s[3]);
		Assert.StartsWith("MenuOnlineChallenges", s[4]);
		Assert.Single(Regex.Matches(s[4], "prefabEventNode\\(Clone\\)/panelPlayed/labelPlayedRank"));
		// The fee was charged once, the prize paid into the wallet.
		Assert.Contains("MenuHeader/labelCoins: " + (50 + prize), s[4]);
		Assert.Contains("\"MyCoins\":\"i:" + (50 + prize) + "\"", File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.json")));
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
