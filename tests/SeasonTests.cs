/*
 * Season rules are checked two ways. The league test drives the whole app through sessions built
 * from ToLeague and ToFullTime. The other tests build a division of equal teams in memory with
 * Running, which stores the SeasonManager in the shared static field. They then play T0's matches
 * through Play, which gets the opponent from getOpponent and records the score with simuRound, and
 * check tables, knock-out ties and the season result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Seasons, leagues and the world cup through the start, and the season rules they rest on.
/// </summary>
public class SeasonTests : StartFixture
{
	/// <summary>The league: division, team, the hub.</summary>
	static readonly string[] ToLeague = After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonLeagues.OnClicked", "wait 2",
		"tap MenuSeasonSelect.OnNextClicked", "wait 2", "tap MenuSeasonTeamSelect.OnNextClicked", "wait 2");

	/// <summary>
	/// A match as a person plays it once it has kicked off: the button now and then (it also goes on after goal replays and
	/// half time) for longer than the shortest match lasts, then from the final stats back to the menu's match result.
	/// </summary>
	internal static readonly string[] ToFullTime = Enumerable.Range(0, 150).SelectMany(i => new[] { "press Button1", "wait 0.1", "press Button1 0", "wait 2" })
		.Concat(new[] { "tap MenuPause.OnBackToMenuClicked", "wait 5" }).ToArray();

	[Fact]
	public void ALeagueRoundChangesTheTableAndTheSeasonGoesOnInTheNextSession()
	{
		string first = Session(After(After(ToLeague, "screen", "tap MenuSeason.OnNextClicked", "wait 2", "tap PanelOptions.OnMatchTimeChanged 0",
			"tap MenuGameSettings.OnNextClicked", "wait 0.5", "screen"), After(ToFullTime, "screen", "tap MenuMatchResult.OnNextClicked", "wait 3", "screen")));
		// Each screen dump begins with "menu: ", so the split leaves the text before the first
		// dump at index 0 and the season hub at index 1.
		string[] screens = first.Split("menu: ");
		Assert.Contains("labelNextGame: 回合 1 / 14", screens[1]);
		Assert.Contains("labelTeam:   1. Riverside United", screens[1]);
		Assert.StartsWith("MenuPrepareMatch", screens[2]);

		// The player's team (Harbor City) played the round's match to full time; its result is in the table, and
		// the round's other games were simulated.
		Assert.StartsWith("MenuMatchResult", screens[3]);
		Assert.Contains("labelTeamNameLeft: Harbor City", screens[3]);
		Match score = Regex.Match(screens[3], "labelScore: (\\d+):(\\d+)");
		int goals = int.Parse(score.Groups[1].Value), against = int.Parse(score.Groups[2].Value);
		Assert.StartsWith("MenuSeason", screens[4]);
		Assert.Contains("labelNextGame: 回合 2 / 14", screens[4]);
		// Each \S+ skips a label's path. The row must show Harbor City ranked 1 to 8 with one game
		// and exactly the win, draw or loss its score implies, so a 2:1 expects Win 1, Draw 0,
		// Loss 0.
		Assert.Matches("labelTeam:   [1-8]\\. Harbor City\\s+\\S+labelGames: 1\\s+\\S+labelWin: " + (goals > against ? 1 : 0) + "\\s+\\S+labelDraw: "
			+ (goals == against ? 1 : 0) + "\\s+\\S+labelLoss: " + (goals < against ? 1 : 0), screens[4]);
		// No row may still show zero games, so the round's other pairings were simulated along
		// with the played match.
		Assert.DoesNotMatch("labelGames: 0", screens[4]);

		// The next session goes on with round 2; restart resets the season.
		string second = Session("wait 5", "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonLeagues.OnClicked", "wait 2", "screen",
			"tap MenuSeasonSelect.OnNextClicked", "wait 2", "tap MenuSeason.OnRestartSeasonClicked", "wait 1", "tap Dialog.OnRightButtonClicked", "wait 2", "screen",
			"tap MenuSeasonSelect.OnBackClicked", "wait 2", "screen");
		screens = second.Split("menu: ");
		Assert.Contains("panelSeasonNextRound/labelNextGame: 回合 2 / 14", screens[1]);
		Assert.StartsWith("MenuSeasonSelect", screens[2]);
		Assert.Contains("panelSeasonStart/panelStart/labelStartInfo", screens[2]);
		// Back on the division choice returns to the game modes.
		Assert.Matches("^(MenuGameMode|MenuNotificationPopup\\s+open: MenuGameMode)", screens[3]);
	}

	/// <summary>
	/// Shared by Running, Opponent and Play. Each Running call replaces it with a new manager, so
	/// every rules test calls Running before the others.
	/// </summary>
	static SeasonManager manager;

	/// <summary>A running season of teams T0.. (equal strength) with T0 the player's.</summary>
	static DivisionDefinition Running(int teams, int rounds, int koTeams, int bestOf, bool cup = false)
	{
		// Both resets come first so no season or server state from an earlier test carries into
		// this division.
		EngineHost.Reset();
		PlayFab.PlayFabStandInServer.Reset();
		DivisionDefinition division = ScriptableObject.CreateInstance<DivisionDefinition>();
		division.seasonID = "Test";
		division.rounds = rounds;
		division.KoTeams = koTeams;
		division.KoBestof = bestOf;
		division.isWorldcup = cup;
		division.teams = new List<TeamDefinition>();
		for (int i = 0; i < teams; i++)
		{
			TeamDefinition team = ScriptableObject.CreateInstance<TeamDefinition>();
			team.uniqueID = team.nameTeam_ = "T" + i;
			// Equal strengths and no players keep the teams alike, so only the scores given to
			// Play decide the tables.
			team.goal = team.defense = team.offense = 70;
			team.players = new PlayerDefinition[0];
			division.teams.Add(team);
		}
		// Unity runs no frame callbacks on an inactive object, so the manager changes only through
		// the calls below.
		GameObject go = new GameObject("SeasonManager");
		go.SetActive(false);
		manager = go.AddComponent<SeasonManager>();
		manager.SetSeasonTeam(division, null, division.teams[0]);
		manager.SetSeasonRunning(division, true);
		return division;
	}

	static TeamDefinition Opponent(DivisionDefinition division, out bool home, out bool final)
	{
		// getOpponent takes home and final by ref, so they are cleared first. The out parameters
		// return what it sets.
		home = false;
		final = false;
		return manager.getOpponent(division, division.teams[0], ref home, ref final);
	}

	static void Play(DivisionDefinition division, int goals, int goalsAgainst)
	{
		bool home, final;
		TeamDefinition opponent = Opponent(division, out home, out final);
		// The winner is Team1 when T0 scored more, Team2 when fewer, and NotSet on a draw. For
		// example, Play(division, 0, 3) passes Team2 with 0 and 3.
		manager.simuRound(division, division.teams[0], opponent, goals > goalsAgainst ? Game.Team.Team1 : goals < goalsAgainst ? Game.Team.Team2 : Game.Team.NotSet, goals, goalsAgainst);
	}

	[Fact]
	public void TheTableRanksByPointsThenGoalDifferenceAndTheLeagueEndsWithTheTable()
	{
		DivisionDefinition division = Running(2, 2, 0, 1);
		Play(division, 0, 3);
		List<TeamDefinition> table = manager.sortSeason(division, division.teams[0]);
		Assert.Equal(new[] { "T1", "T0" }, table.ConvertAll(t => t.uniqueID));
		Assert.Equal(new[] { 3, 0 }, table.ConvertAll(t => t.points));
		Assert.False(manager.isSeasonFinished(division));

		// Level on points: the goal difference (+2 against -2) keeps T1 ahead.
		Play(division, 1, 0);
		// After the 1:0 both teams have 3 points. T1's goal difference is 3 - 1 = +2 and T0's is 1
		// - 3 = -2, so T1 stays first.
		table = manager.sortSeason(division, division.teams[0]);
		Assert.Equal(new[] { "T1", "T0" }, table.ConvertAll(t => t.uniqueID));
		Assert.Equal(new[] { 3, 3 }, table.ConvertAll(t => t.points));
		string message = null;
		Assert.True(manager.isSeasonFinished(division));
		Assert.False(manager.DidWinSeason(division));
		Assert.Equal(2, manager.GetSeasonResult(division, ref message));
	}

	[Fact]
	public void TheKnockOutWinnerMeetsTheOtherTiesWinnerInTheFinalAndTheLoserFinishesThird()
	{
		// Four teams, no league rounds and single-match ties, so T0 meets T1 first.
		DivisionDefinition division = Running(4, 0, 4, 1);
		bool home, final;
		Assert.Equal("T1", Opponent(division, out home, out final).uniqueID);
		Assert.False(final);
		Play(division, 2, 1);

		TeamDefinition left = null, right = null;
		int winsLeft = 0, winsRight = 0;
		manager.loadSeasonKO(division, 2, 0, ref left, ref right, ref winsLeft, ref winsRight);
		Assert.Equal(new[] { "T0", "T1" }, new[] { left.uniqueID, right.uniqueID });
		Assert.Equal("2:1", manager.loadSeasonKOscores(division, 2, 0));
		TeamDefinition finalist = Opponent(division, out home, out final);
		Assert.True(final);
		// The final pairs T0 with the winner of the other tie, which was simulated between T2 and
		// T3.
		manager.loadSeasonKO(division, 3, 0, ref left, ref right, ref winsLeft, ref winsRight);
		Assert.Equal(new[] { "T0", finalist.uniqueID }, new[] { left.uniqueID, right.uniqueID });
		Assert.Contains(finalist.uniqueID, new[] { "T2", "T3" });

		// In a fresh identical season T0 loses its tie 0:1, and the season ends at once with
		// result 3.
		division = Running(4, 0, 4, 1);
		Play(division, 0, 1);
		string message = null;
		Assert.True(manager.isSeasonFinished(division));
		Assert.False(manager.DidWinSeason(division));
		Assert.Equal(3, manager.GetSeasonResult(division, ref message));
	}

	[Fact]
	public void ABestOfThreeTieNeedsTwoWinsWithTheSidesSwapped()
	{
		DivisionDefinition division = Running(2, 0, 2, 3);
		bool home, final;
		Opponent(division, out home, out final);
		Assert.True(home && final);
		// One win leaves the tie open. The second match against T1 is away, and the 2:0 gives T0
		// its second win and the title, result 1.
		Play(division, 1, 0);
		Assert.False(manager.isSeasonFinished(division));
		Assert.Equal("T1", Opponent(division, out home, out final).uniqueID);
		Assert.False(home);
		Play(division, 2, 0);
		string message = null;
		Assert.True(manager.DidWinSeason(division));
		Assert.Equal(1, manager.GetSeasonResult(division, ref message));
	}

	[Fact]
	public void ACupsGroupWinnerMeetsTheOtherGroupsRunnerUp()
	{
		// Eight teams in the cup layout, with three group rounds and a four-team knock-out; T0
		// wins each round 1:0.
		DivisionDefinition division = Running(8, 3, 4, 1, true);
		for (int round = 0; round < 3; round++)
		{
			Play(division, 1, 0);
		}
		int group = -1;
		List<TeamDefinition> table = manager.sortSeason_WMEM(division, division.teams[0], ref group);
		Assert.Equal(0, group);
		Assert.Equal("T0", table[0].uniqueID);
		Assert.True(manager.isKOPhase(division, division.teams[0]));
		bool home, final;
		// After three wins the knock-out has begun, and getOpponent pairs T0 with the team at
		// index 5 of the sorted table.
		Assert.Equal(table[5], Opponent(division, out home, out final));
	}
}
