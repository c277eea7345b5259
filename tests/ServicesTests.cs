using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The patch, app config and news feed, analytics and ads, and the debug overlay, from the start.
/// </summary>
public class ServicesTests : StartFixture
{
	[Fact]
	public void WithNoServerTheCachedAppConfigsNewsFeedIsTriedAndACachedPatchNamingANewerVersionBlocksLogin()
	{
		GameEnginePropertyList patch = new GameEnginePropertyList();
		patch.setString("Global/LatestVersion_Android", "1.2");
		patch.SaveToFile(Path.Combine(dataDir, "patch_v1.plist"), "PATCH_CACHE_KEY_PLACEHOLDER");
		GameEnginePropertyList appConfig = new GameEnginePropertyList();
		string image = new System.Uri(Path.Combine(dataDir, "missing", "cup.png")).AbsoluteUri;
		appConfig.LoadFromString("<plist><dict><key>Newsfeed</key><dict><key>Enabled</key><true/><key>ShowLocations</key><string>All</string>"
			+ "<key>Feeds</key><array><dict><key>Enabled</key><true/><key>Name</key><string>Cup</string><key>Link</key><string>https://example.com/cup</string>"
			+ "<key>ImageLocalFileNameLandscape</key><string>cup.png</string><key>ImageURLLandscape</key><string>" + image + "</string></dict></array></dict></dict></plist>");
		appConfig.SaveToFile(Path.Combine(dataDir, "appconfig_v1.plist"), "APPCONFIG_CACHE_KEY");

		string screen = Session("wait 5", "tap Dialog.OnRightButtonClicked", "wait 5", "screen");
		Assert.Contains("Patch: Failed to download patch", errors);
		Assert.Contains("AppConfig: Failed to download app config", errors);
		Assert.Contains("GameEngineNewsfeed: Downloading landscape newsfeed image " + image, errors);
		Assert.Contains("GameAnalytics: design:Newsfeed:Error:ImageFetchFailed:", errors);
		Assert.Contains("labelTitle: 请下载新版本 '1.2' 从商店", screen);
		// UPDATE leaves the dialog up and no login is tried: no policy, no player.
		Assert.Equal("menu: prefabDialog(Clone)", LastMenu(screen));
		Assert.DoesNotContain("接受", screen);
		Assert.DoesNotContain("GameAnalytics: dimension01", errors);
	}
}

/// <summary>In-process tests share the engine's one static world, so they run alone, one at a time.</summary>
[CollectionDefinition("In-process start", DisableParallelization = true)]
public class InProcessStart
{
}

/// <summary>The start run in this process, in its own data folder.</summary>
public abstract class InProcessFixture : System.IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
	readonly string previousDataDir = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");

	protected void Start()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		UnityEngine.EngineHost.Reset();
		// The engine's random numbers start alike whichever test ran before.
		UnityEngine.Random.InitState(12345);
		PlayFab.PlayFabStandInServer.Reset();
		GameAnalyticsSDK.GameAnalytics.recordedEvents.Clear();
		MyAdvertisementManager.adRequests.Clear();
		GameEngineMenu.anySpinnerActive = false;
		Program.Start();
	}

	/// <summary>Typed commands as the start runs them, a frame after each; what they print.</summary>
	protected static string Run(params string[] commands)
	{
		System.Text.StringBuilder output = new System.Text.StringBuilder();
		foreach (string c in commands)
		{
			string reply = Commands.Execute(c);
			if (reply != null)
			{
				output.AppendLine(reply);
			}
			UnityEngine.EngineHost.Frame();
		}
		return output.ToString();
	}

	public void Dispose()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", previousDataDir);
		if (Directory.Exists(dataDir))
		{
			Directory.Delete(dataDir, true);
		}
	}
}

/// <summary>What a session can't set or see: a debug build, and what the ad and analytics stand-ins were asked.</summary>
[Collection("In-process start")]
public class ServicesInProcessTests : InProcessFixture
{
	static readonly string[] ToQuickGame = { "wait 5", "tap Dialog.OnRightButtonClicked", "wait 2", "tap MenuMain.OnPlayClicked", "wait 2",
		"tap MenuButtonQuickGame.OnClicked", "wait 2", "tap MenuQuickGame.OnNextClicked", "wait 2", "tap MenuGameSettings.OnNextClicked", "wait 5" };

	/// <summary>Plays on, pressing the button at every stoppage as a player would, until the interstitial tag changes.</summary>
	static string PlayUntilInterstitialAsked(Game game)
	{
		string before = GameEngineSingleton<GameEngineAds>.Instance.requestedTagInterstitial;
		for (int i = 0; i < 300 && game && GameEngineSingleton<GameEngineAds>.Instance.requestedTagInterstitial == before; i++)
		{
			Run("press Button1", "wait 0.1", "press Button1 0", "wait 2");
		}
		return GameEngineSingleton<GameEngineAds>.Instance.requestedTagInterstitial;
	}

	[Fact]
	public void MenusAndMatchesSendAnalyticsAndTheInterstitialsAskedForAtHalfTimeAndTheEndAreNotShown()
	{
		Start();
		// The title asks for an interstitial at every chance.
		PlayFab.PlayFabStandInServer.seed["InterstitialEvery"] = 1;
		Run("wait 5", "tap Dialog.OnRightButtonClicked", "wait 2", "tap MenuHeader.OnWheelClicked", "wait 2", "tap WheelOfFortune.PushClicked", "wait 15",
			"tap MenuHeader.OnHomeClicked", "wait 2");
		Assert.Contains("dimension01:Guest", GameAnalyticsSDK.GameAnalytics.recordedEvents);
		Assert.Contains("design:Spin:Free", GameAnalyticsSDK.GameAnalytics.recordedEvents);

		Run(ToQuickGame.Skip(3).ToArray());
		Game game = Global.global.game;
		Assert.Contains("design:Game:QuickGame:Play", GameAnalyticsSDK.GameAnalytics.recordedEvents);
		Assert.Equal("HalftimeEnergySystem", PlayUntilInterstitialAsked(game));
		float time = game.time;
		Run("wait 10");
		Assert.Equal(2, game.period);
		Assert.True(game.time > time && !Global.global.isPaused);
		Assert.Equal("EndgameEnergySystem", PlayUntilInterstitialAsked(game));
		Assert.DoesNotContain("video", MyAdvertisementManager.adRequests);
	}

	[Fact]
	public void ADebugBuildsOverlayOffersDemoAndEndsPeriodsAndMatchesWonOrLost()
	{
		Start();
		// A debug build: what a development build's GameProfile says.
		GameEngineSingleton<GameProfile>.Instance.isDebugBuild = true;
		GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
		string screen = Run(ToQuickGame.Append("screen").ToArray());
		foreach (string button in new[] { "[Demo ( )]", "[End Period]", "[Sim Win]", "[Sim Loose]" })
		{
			Assert.Contains("gui: " + button, screen);
		}
		Assert.Contains("GameEnginePerformanceDebug/labelVSync: 同步", screen);
		Game game = Global.global.game;

		// The first half ends at once; the second starts after the break.
		Run("gui End Period", "wait 10", "press Button1", "wait 0.1", "press Button1 0", "wait 3");
		Assert.Equal(2, game.period);
		Assert.Equal(0, game.end);

		// Demo: the computer plays both sides.
		Run("gui Demo", "wait 1");
		Assert.True(profile.demo);
		Assert.Contains("gui: [Demo (o)]", Run("screen"));

		Run("gui Sim Win", "wait 10");
		Assert.NotEqual(0, game.endMatch);
		Assert.True(profile.matchResults.score[1] > profile.matchResults.score[2]);

		Run("gui Restart", "wait 5");
		game = Global.global.game;
		Run("gui Sim Loose", "wait 10");
		Assert.NotEqual(0, game.endMatch);
		Assert.True(profile.matchResults.score[1] < profile.matchResults.score[2]);
	}
}
