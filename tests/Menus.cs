/*
 * Runs the app through scripted steps from the logged-in start and checks the outcome: mute and
 * quality options written to storage.plist, the header buttons' menus, and the game mode menu's
 * activity ticker, which is shown online and absent when logins are refused.
 */
using Xunit;

public class MenuTests : StartFixture
{
	[Fact]
	public void OptionsMuteAndQualityAreKept()
	{
		Session(After(LoggedIn, "tap MenuHeader.OnMenuOptions", "wait 2", "tap MenuOptions.OnAudioChanged false", "tap MenuOptions.OnQualityChanged 0", "wait 1"));
		string storage = System.IO.File.ReadAllText(System.IO.Path.Combine(dataDir, "storage.plist"));
		// The optional space accepts both <true/> and <true />.
		Assert.Matches("<key>MuteAllAudio</key>\\s*<true ?/>", storage);
		Assert.Matches("<key>QualityLevel</key>\\s*<integer>0</integer>", storage);
	}

	[Fact]
	public void HeaderButtonsOpenTheirMenus()
	{
		Assert.Equal("menu: MenuShop", LastMenu(Session(After(LoggedIn, "tap MenuHeader.OnShopClicked", "wait 2", "screen"))));
		Assert.Equal("menu: MenuOptions", LastMenu(Session(After(LoggedIn, "tap MenuHeader.OnMenuOptions", "wait 2", "screen"))));
	}

	[Fact]
	public void GameModeMenuShowsTheActivityTicker()
	{
		string screen = Session(After(ToGameMode, "screen"));
		Assert.Equal("menu: MenuGameMode", LastMenu(screen));
		Assert.Matches("activityLabel/labelText: .*(just won|just scored|reached)", screen);
	}

	[Fact]
	public void OfflineTheGameModeMenuHidesTheTicker()
	{
		environment["PLAYFAB_STANDIN_REFUSE_LOGINS"] = "1";
		// There is no LoggedIn prefix because with logins refused the start waits on a dialog, so
		// its left button is tapped first.
		string screen = Session("wait 5", "tap Dialog.OnLeftButtonClicked", "wait 3", "tap MenuMain.OnPlayClicked", "wait 2", "screen");
		Assert.Equal("menu: MenuGameMode", LastMenu(screen));
		Assert.DoesNotContain("activityLabel", screen);
	}
}
