using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial, the quick game, and pause, resume, restart and give up, through the start.
/// </summary>
public class MatchTests : StartFixture
{
	/// <summary>The quick game as a person picks it: Germany at home against Brazil, the shortest match time.</summary>
	internal static readonly string[] ToQuickGame = After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonQuickGame.OnClicked", "wait 2",
		"tap GameEngineSnapScrollView#panelTeamLeagueSelectLeagueHome/panelTeamSelect/scrollView.ScrollTo 6",
		"tap GameEngineSnapScrollView#panelTeamLeagueSelectLeagueAway/panelTeamSelect/scrollView.ScrollTo 2",
		"screen", "tap MenuQuickGame.OnNextClicked", "wait 2", "tap PanelOptions.OnMatchTimeChanged 0");

	/// <summary>Playing on as a person does, the button now and then (it also goes on after goal replays and half time), for that many turns.</summary>
	static string[] Play(int turns, params string[] then)
	{
		return Enumerable.Range(0, turns).SelectMany(i => new[] { "press Button1", "wait 0.1", "press Button1 0", "wait 2" }).Concat(then).ToArray();
	}

	[Fact]
	public void TheTutorialPlaysItsTeamsToTheEndThenTheModesMenuComesBackWithTheRewardUnlocked()
	{
		string[] s = Session(After(After(LoggedIn, "tap MenuMain.OnTutorialClicked", "wait 1", "screen"), Play(60, "screen", "tap MenuPause.OnBackToMenuClicked", "wait 5", "screen",
			"tap MenuGameMode.OnBackClicked", "wait 3", "screen"))).Split("menu: ");
		Assert.StartsWith("(none)", s[1]);
		Assert.Contains("HUD/labelTeamLeft: BLU", s[1]);
		Assert.Contains("HUD/labelTeamRight: RDT", s[1]);
		Assert.Contains("HUD/labelMatchInfo: 训练", s[1]);
		// One half, then the stats with the way back to the menu.
		Assert.StartsWith("MenuPause", s[2]);
		Assert.Contains("labelBack: 菜单", s[2]);
		Assert.StartsWith("MenuGameMode", s[3]);
		// Played: the main menu offers play and the settings.
		Assert.Equal(new[] { "buttonPlay", "buttonSettings" }, Buttons(s[4]));
		Assert.Contains("<key>ItemUnlocked.RewardPlayedTutorial</key>", System.IO.File.ReadAllText(System.IO.Path.Combine(dataDir, "storage.plist")));
	}

	[Fact]
	public void AQuickGameRunsToFullTimeAndItsResultShowsScoreStatsPrizeAndXpWithThePrizeInTheWallet()
	{
		string[] s = Session(After(After(ToQuickGame, "screen", "tap MenuGameSettings.OnNextClicked", "wait 1"), Play(140, "screen",
			"tap MenuPause.OnBackToMenuClicked", "wait 8", "screen", "tap MenuHeader.OnPlayerProfileClicked", "wait 2", "screen"))).Split("menu: ");
		Assert.StartsWith("MenuQuickGame", s[1]);
		string xp = Regex.Match(s[1], "MenuQuickGame/labelXP: \\+(\\d+)XP").Groups[1].Value;
		string offered = Regex.Match(s[1], "MenuQuickGame/panelPriceInfo/labelPrice: (\\d+)").Groups[1].Value;
		Assert.True(xp != "" && offered != "");
		Assert.StartsWith("MenuGameSettings", s[2]);
		Assert.Contains("labelTeamNameLeft: Germany", s[2]);
		Assert.Contains("labelTeamNameRight: Brazil", s[2]);

		// Full time: the stats, then the result with the same score, the prize offered for a win and the XP.
		Assert.StartsWith("MenuPause", s[3]);
		Match score = Regex.Match(s[3], "MenuPause/labelScore: (\\d+) - (\\d+)");
		Assert.True(score.Success);
		int goals = int.Parse(score.Groups[1].Value), against = int.Parse(score.Groups[2].Value);
		Assert.StartsWith("MenuMatchResult", s[4]);
		Assert.Contains("labelScore: " + goals + ":" + against, s[4]);
		Assert.Contains("resultStatGoals/labelLeft: " + goals, s[4]);
		Assert.Matches("resultStatPasses/labelLeft: [1-9]", s[4]);
		Assert.Contains("labelResult: " + (goals > against ? "你赢的了比赛" : goals == against ? "这是一个平局" : "你输了比赛"), s[4]);
		int prize = goals > against ? int.Parse(offered) : 0;
		Assert.Contains("panelPriceInfo/labelPrice: " + prize, s[4]);
		Assert.Contains("MenuHeader/labelCoins: " + prize, s[4]);
		Assert.StartsWith("MenuPlayerProfile", s[5]);
		Assert.Contains("labelXP: " + xp + " / 100", s[5]);
		Assert.Contains("panelProfile/labelCoins: " + prize, s[5]);
	}

	[Fact]
	public void PauseStopsTheMatchResumeGoesOnRestartReloadsItAndGivingUpReturnsToTheMenuWithTheLoss()
	{
		string[] s = Session(After(ToQuickGame, "tap MenuGameSettings.OnNextClicked", "wait 15", "tap HUD.OnPauseClicked", "wait 1", "screen", "wait 3", "screen",
			"tap MenuPause.OnResumeClicked", "wait 3", "screen", "tap HUD.OnPauseClicked", "wait 1", "tap MenuPause.OnRestartClicked", "wait 1", "screen",
			"wait 5", "tap HUD.OnPauseClicked", "wait 1", "tap MenuPause.OnBackToMenuClicked", "wait 5", "screen",
			"tap MenuHeader.OnPlayerProfileClicked", "wait 2", "screen")).Split("menu: ");
		string Clock(string screen) => Regex.Match(screen, "HUD/labelTime: (\\S+)").Groups[1].Value;
		Assert.StartsWith("MenuPause", s[2]);
		Assert.Contains("labelBack: 放弃", s[2]);
		Assert.Equal(Clock(s[2]), Clock(s[3]));
		Assert.StartsWith("(none)", s[4]);
		Assert.NotEqual(Clock(s[3]), Clock(s[4]));
		Assert.StartsWith("(none)", s[5]);
		Assert.Equal("0:00", Clock(s[5]));
		Assert.StartsWith("MenuMatchResult", s[6]);
		Assert.Contains("labelResult: 放弃", s[6]);
		Assert.Contains("panelPriceInfo/labelPrice: 0", s[6]);
		Assert.Contains("GameAnalytics: design:Game:QuickGame:GaveUp", errors);
		Assert.Contains("labelWonGames: 0 of 1 (0%)", s[7]);
	}

	[Fact]
	public void WithTwoControllersConnectedTwoPlayersPlayAQuickGameEachSideFromItsOwnController()
	{
		string[] s = Session(After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonQuickGame.OnClicked", "wait 2", "connect", "connect", "wait 0.5",
			"tap MenuQuickGame.On2PlayerButtonClicked", "wait 1", "screen", "tap MenuQuickGame.OnNextClicked", "wait 2", "tap MenuGameSettings.OnNextClicked", "wait 3",
			"press Button1 1 1", "wait 0.5", "press Button1 0 1", "wait 4", "screen", "press Button1 1 1", "wait 0.1", "press Button1 0 1", "wait 2", "screen",
			"press Button1", "wait 0.1", "press Button1 0", "wait 2", "screen")).Split("menu: ");
		string Player(string screen, string side) => Regex.Match(screen, "HUD/labelPlayer" + side + ": (.+)").Groups[1].Value;
		Assert.StartsWith("MenuQuickGame", s[1]);
		Assert.Contains("labelSmallHeader: 使用两个控制器进行比赛", s[1]);
		// Player 1's button switches the right team's player; the left team's kick-off waits for player 0's.
		Assert.NotEqual("", Player(s[2], "Right"));
		Assert.NotEqual(Player(s[2], "Right"), Player(s[3], "Right"));
		Assert.Equal(Player(s[2], "Left"), Player(s[3], "Left"));
		Assert.NotEqual(Player(s[3], "Left"), Player(s[4], "Left"));
	}
}

/// <summary>
/// Playing and the replay, and the match rules they rest on, in a level built by the start in this process.
/// </summary>
[Collection("In-process start")]
public class MatchInProcessTests : InProcessFixture
{
	static GameProfile Profile => GameEngineSingleton<GameProfile>.Instance;

	/// <summary>The quick game's way to the level in the given mode, the intro skipped; the kick-off about to be taken.</summary>
	Game Level(GameMode mode = GameMode.QuickGame, bool demo = false, bool debugBuild = false)
	{
		Start();
		Profile.isDebugBuild = debugBuild;
		Run(MatchTests.ToQuickGame);
		Profile.selectedGameModeDefinition = Profile.GetGameModeDefinition(mode);
		Profile.demo = demo;
		Run("tap MenuGameSettings.OnNextClicked", "wait 3", "press Button1", "wait 0.5", "press Button1 0");
		Game game = Global.global.game;
		Until(() => game.intro == 0, 5);
		return game;
	}

	/// <summary>Runs frames until done, at most for the given seconds.</summary>
	static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
		{
			EngineHost.Frame();
		}
		Assert.True(done());
	}

	static bool Running(Game game)
	{
		return game.start != 0 && game.goal == 0 && game.out_ == 0 && game.kickoff + game.goalkick + game.corner + game.freekick + game.throwin + game.foul + game.penalty == 0;
	}

	[Fact]
	public void TheUsersPlayerPassesRunsShootsAndSlidesFromTheInput()
	{
		Game game = Level();
		// The kick-off: the user's player holds the ball until the button passes it.
		Until(() => game.start != 0 && game.timer > 1.6f, 10);
		Assert.Equal(game.hasBall, game.hasCtrl[0]);
		Run("press Button1", "wait 0.1", "press Button1 0");
		Until(() => game.kickoff == 0, 2);
		Assert.Equal(1, Profile.matchResults.passes[1]);

		// The receiver runs where the stick points, then shoots.
		Until(() => game.hasBall != -1 && game.hasBall == game.hasCtrl[0], 3);
		Stick runner = game.stick[game.hasBall];
		float x = runner.pos3d.x;
		Run("axis Horizontal 1", "wait 1");
		Assert.True(runner.pos3d.x > x + 4);
		Assert.Equal(runner.KI, game.hasBall);
		Run("press Button2", "wait 0.3", "press Button2 0", "axis Horizontal 0", "wait 0.2");
		Assert.Equal(runner.KI, game.lastShot);
		Assert.NotEqual(runner.KI, game.hasBall);

		// Once the other team has the ball, the second button slides into it.
		Until(() => game.hasBall > 10 && Running(game), 30);
		Stick defender = game.stick[game.hasCtrl[0]];
		Run("press Button2", "wait 0.1", "press Button2 0");
		Assert.NotEqual(0, defender.slide);
	}

	[Fact]
	public void AWonMatchPaysItsPrizeIntoTheWalletOnTheResultScreen()
	{
		// The debug build's simulated win ends the match with Germany ahead.
		Game game = Level(debugBuild: true);
		Run("gui Sim Win");
		Until(() => game.endMatch >= 4, 20);
		string screen = Run("tap MenuPause.OnBackToMenuClicked", "wait 8", "screen");
		Assert.Contains("labelResult: 你赢的了比赛", screen);
		Assert.Contains("panelPriceInfo/labelPrice: 120", screen);
		Assert.Contains("MenuHeader/labelCoins: 120", screen);
		Assert.Equal(120, MyAdvertisementManager.GetMyCoins());
	}

	[Fact]
	public void TheReplayPlaysTheRecordingBackSeeksRewindsAndSlowsDownThenTheMatchGoesOn()
	{
		Game game = Level(demo: true);
		Until(() => Running(game), 15);
		// Five seconds of play; where the ball was after each frame.
		System.Collections.Generic.List<Vector3> places = new System.Collections.Generic.List<Vector3>();
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Frame();
			places.Add(game.ball.transform.position);
		}
		float time = game.time;

		Run("tap HUD.OnRecordClicked");
		Recorder recorder = GameObject.Find("Recorder").GetComponent<Recorder>();
		Assert.True(Game.playbackModeActive && Global.global.hud.menuRecord.IsOpen);
		int last = recorder.PlaybackSize();
		Run("tap Slider#sliderPosition.set_value " + (last - 120));
		Assert.True((places[places.Count - 121] - game.ball.transform.position).magnitude < 0.01f);
		Run("tap MenuRecord.Play", "wait 1");
		Assert.InRange(recorder.PlaybackPosition(), last - 65, last - 55);
		Run("tap MenuRecord.PlayRewind", "wait 1");
		Assert.InRange(recorder.PlaybackPosition(), 55, 65);
		// The last two seconds in slow motion: half as many frames a second.
		Run("tap MenuRecord.PlaybackLastSeconds 2 true", "wait 1");
		Assert.InRange(recorder.PlaybackPosition(), last - 95, last - 85);
		Assert.Equal(time, game.time);

		// Closed, the match goes on from where it was.
		Run("tap MenuRecord.OnCloseClicked");
		Assert.False(Game.playbackModeActive);
		Assert.True((places[places.Count - 1] - game.ball.transform.position).magnitude < 1f);
		Run("wait 1");
		Assert.True(game.time > time);

		// Restarted from the pause menu during a replay, the match plays again from its start.
		Run("tap HUD.OnRecordClicked", "tap HUD.OnPauseClicked", "wait 0.5", "tap MenuPause.OnRestartClicked", "wait 3", "press Button1", "wait 0.5", "press Button1 0");
		game = Global.global.game;
		Until(() => Running(game) && game.time > 0, 20);
	}

	[Fact]
	public void BallsOutOfPlayAreThrownInCorneredAndKickedOutOfGoalThenPlayGoesOn()
	{
		Game game = Level(demo: true);
		Until(() => Running(game) && game.hasBall != -1, 15);

		// Over the touchline off Brazil: Germany's throw-in, released by the thrower's animation.
		Out(game, 10f, 31f, 12);
		Until(() => game.throwin != 0, 4);
		Until(() => Running(game) && Mathf.Abs(game.ball.z) < 30f, 10);
		Assert.Equal(1, Profile.matchResults.throwin[1]);

		// Over Brazil's goal line (Germany attacks to the right in the first half) off Brazil: Germany's corner.
		Out(game, 56f, 15f, 12);
		Until(() => game.corner != 0, 5);
		Until(() => Running(game), 10);
		Assert.Equal(1, Profile.matchResults.corners[1]);

		// Over the same line off Germany: Brazil's goal kick.
		Out(game, 56f, -15f, 3);
		Until(() => game.goalkick != 0, 5);
		Until(() => Running(game), 10);
		Assert.Equal(0, Profile.matchResults.score[1] + Profile.matchResults.score[2]);
	}

	/// <summary>The ball leaves the pitch there, last touched by that player.</summary>
	static void Out(Game game, float x, float z, int lastTouch)
	{
		Until(() => Running(game), 20);
		game.hasBall = game.getBall = -1;
		game.hadBall = lastTouch;
		game.lastShot = -1;
		game.ball.Reset(x, Game.BALL_R, z);
	}

	[Fact]
	public void AFoulIsWhistledAndCardedAndRestartedAndASecondCardSendsThePlayerOffForAPenalty()
	{
		Game game = Level(demo: true);
		Until(() => Running(game) && game.hasBall != -1, 15);

		// A German defender's slide foul in midfield: yellow, then a free kick for Brazil.
		Foul(game, 3, new Vector3(-20f, 0f, 5f));
		Until(() => game.yellowCard.gameObject.activeInHierarchy, 15);
		Assert.Equal(1, game.stick[3].stat_cards);
		Until(() => game.freekick != 0, 8);
		// Brazil's free kick is passed to one of Brazil's outfield players.
		Until(() => game.freekick == 0, 10);
		Assert.InRange(game.getBall, 12, 21);
		Until(() => Running(game), 10);
		Assert.Equal(1, Profile.matchResults.freekicks[2]);

		// His second, in his own box: red, off the pitch, and a penalty.
		Foul(game, 3, new Vector3(-45f, 0f, 5f));
		Until(() => game.redCard.gameObject.activeInHierarchy, 15);
		Assert.Equal(1, game.teamRedCards[1]);
		Until(() => game.penalty != 0, 8);
		Assert.Equal(2, game.penalty);
		Assert.False(game.stick[3].active);
		Until(() => Running(game), 15);
		Assert.Equal(1, Profile.matchResults.penalties[2]);
	}

	/// <summary>The foul as the slide rule records it (Game.Intercept).</summary>
	static void Foul(Game game, int offender, Vector3 at)
	{
		Until(() => Running(game), 20);
		game.foul = (int)game.stick[offender].team;
		game.foulStick = offender;
		game.foulPos = at;
		game.timer = 0f;
	}

	[Fact]
	public void AFastGameLevelAtFullTimeGoesIntoExtraTimeAndThenPenaltiesThatEndIt()
	{
		Game game = Level(GameMode.FastGame, demo: true, debugBuild: true);
		Assert.True(game.overtime);
		foreach (int period in new[] { 1, 2, 3, 4 })
		{
			Until(() => Running(game) && game.period == period, 20);
			Profile.matchResults.score[1] = Profile.matchResults.score[2] = 1;
			Run("gui End Period");
			Until(() => game.end != 0, 2);
			Assert.Equal(0, game.endMatch);
		}
		// After the fourth period the shootout decides: the winner gets one goal on top of the level score.
		Until(() => game.shootout != 0, 15);
		Assert.Equal(5, game.period);
		Until(() => game.endMatch != 0, 120);
		Assert.Equal(3, Profile.matchResults.score[1] + Profile.matchResults.score[2]);
	}

	[Fact]
	public void TheShootoutModeStartsWithPenaltiesAndEndsWithAWinner()
	{
		Game game = Level(GameMode.Shootout, demo: true);
		Assert.Equal(5, game.period);
		Assert.NotEqual(0, game.shootout);
		Until(() => game.endMatch != 0, 120);
		Assert.NotEqual(Game.Team.NotSet, game.won);
		Assert.Equal(1, Math.Abs(Profile.matchResults.score[1] - Profile.matchResults.score[2]));
	}
}
