/*
 * Runs the example program through the team editor, one process per session, with each test's
 * sessions sharing a single data folder. A first session buys, deploys or downloads, and a later
 * session, started with only a wait, checks what stayed in that folder. Command lists are built
 * from reusable step arrays that Steps joins into one sequence. The assertions search the printed
 * screens and the files written to the data folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Squad management and customising from URLs, through the start.</summary>
public class TeamEditorTests : StartFixture
{
	/// <summary>The team editor as the game-mode menu opens it.</summary>
	static readonly string[] OpenEditor = { "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonTeamEditor.OnClicked", "wait 2" };
	/// <summary>The striker's slot selected in the editor.</summary>
	static readonly string[] StrikerSlot = { "tap PlayerNodeSmall#playerNodes9.OnClicked", "wait 1" };

	static string[] Steps(params string[][] parts)
	{
		// Joins the step arrays in the order given, so a session's commands read as a chain of
		// named stages.
		return parts.SelectMany(p => p).ToArray();
	}

	string DataFile(string name)
	{
		// Every session of a test writes to this same folder, which is what lets a later session
		// see what an earlier one saved.
		return Path.Combine(dataDir, name);
	}

	[Fact]
	public void ACharacterIsBoughtWithCoinsDeployedKeptAfterARestartAndTooFewCoinsOpenTheUnpaidPacks()
	{
		Wallet(2000, 0);

		string first = Session(Steps(LoggedIn, OpenEditor, StrikerSlot, new[] {
			"tap MenuTeamEditor.OnChangePlayerNodeClicked", "wait 1", "screen",
			"tap MenuTeamEditor.OnChangePlayerClicked", "wait 1",
			"tap GameEngineSnapScrollView#snapScrollView.ScrollNext", "tap MenuTeamEditor.OnChangePlayerNodeClicked", "wait 1",
			"tap ShopItemPurchasableCurrency#itemJust.OnPurchaseClicked", "wait 2", "screen" }));
		// Splitting at the last "menu:" separates the screens printed before the final screen from
		// that final screen.
		string bought = first.Substring(0, first.LastIndexOf("menu:"));
		string outOfCoins = first.Substring(first.LastIndexOf("menu:"));
		// The wallet starts at 2,000 and shows 500 after the purchase, so the first character cost
		// 1,500.
		Assert.Contains("labelCoins: 500", bought);
		Assert.Contains("labelOwnCount: 1", bought);
		Assert.Equal("menu: MenuOutOfCoinsPopup", LastMenu(first));
		// The wallet (500) is 1,500 short of the second character (2,000): the smallest pack that covers it is 5,000.
		Assert.Contains("itemJust/buttonPurchase/price/labelValue: $3.99", outOfCoins);
		Assert.Contains("labelCoins: 500", outOfCoins);

		// This session starts without the login steps, so whatever it shows comes from the saved
		// data.
		string again = Session(Steps(new[] { "wait 5" }, OpenEditor, StrikerSlot, new[] { "screen" }));
		Assert.Contains("labelName: 闪电前锋", again);
		// If the 1,500 price appears nowhere on this screen, the purchase was not offered again
		// after the restart.
		Assert.DoesNotContain("labelValue: 1,500", again);
		// The bought character's id must be stored in storage.plist, not only in the wallet file.
		Assert.Contains("CharacterStrike01", File.ReadAllText(DataFile("storage.plist")));
	}

	[Fact]
	public void ACharacterDeployedOverAnotherLeavesTheReplacedCharacterItsOwnNameAndInfo()
	{
		Wallet(5000, 0);
		string[] buyAndDeploy = { "tap MenuTeamEditor.OnChangePlayerNodeClicked", "wait 1", "tap MenuTeamEditor.OnChangePlayerClicked", "wait 1" };

		// Buys and deploys one character, scrolls to the next one and deploys it into the same
		// striker slot, then leaves the editor and reopens it on that slot.
		string output = Session(Steps(LoggedIn, OpenEditor, StrikerSlot, buyAndDeploy, new[] { "tap GameEngineSnapScrollView#snapScrollView.ScrollNext" }, buyAndDeploy,
			new[] { "tap MenuTeamEditor.OnBackClicked", "wait 2" }, OpenEditor, StrikerSlot, new[] { "screen" }));
		Assert.Contains("labelName: 闪电前锋", output);
		Assert.Contains("labelInfo: 速度飞快", output);
	}

	[Fact]
	public void LogoKitsBallAndLeagueConfigurationAreDownloadedFromTypedUrlsShownAndReset()
	{
		string web = Path.Combine(dataDir, "web");
		Directory.CreateDirectory(web);
		string png = Path.Combine(web, "image.png");
		File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
		string kit = Path.Combine(web, "kit.json");
		File.WriteAllText(kit, "{\"LeagueName\":\"Kit League\",\"Teams\":{\"USA\":{\"TeamName\":\"Kit States\"}}}");
		// Each download is four steps: open the edit target, type the URL, start the download and
		// wait.
		Func<string, string, string[]> download = (edit, url) => new[] { "tap MenuTeamEditor." + edit, "type PanelDownload.inputURL " + url, "tap MenuTeamEditor.OnDownloadImage", "wait 1" };
		// A file URI lets the download read the image written above.
		string image = new Uri(png).AbsoluteUri;

		string first = Session(Steps(LoggedIn, OpenEditor, new[] { "tap MenuTeamEditor.OnEditTeamClicked" },
			download("OnTeamLogoEdit", image), download("OnDownloadHomeDress", image), download("OnDownloadAwayDress", image),
			new[] { "tap MenuTeamEditor.OnEditLeagueClicked" }, download("OnLeagueLogoEdit", image), download("OnLeagueBallEdit", image),
			download("OnDownloadLeagueConfiguration", new Uri(kit).AbsoluteUri), new[] { "screen", "tap MenuTeamEditor.OnEditTeamClicked", "screen", "tap MenuTeamEditor.OnEditLeagueClicked" },
			download("OnLeagueBallEdit", new Uri(Path.Combine(web, "missing.png")).AbsoluteUri), new[] { "screen" }));
		Assert.Contains("panelEditLeagues/inputName: Kit League", first);
		Assert.Contains("prefabPanelEditTeamNode(Clone)/inputName: Kit States", first);
		// This title is the failure dialog from the missing.png download.
		Assert.Contains("labelTitle: Failed to download image", first);
		string[] saved = { "TeamLogoDress_ARG_Home.png", "TeamLogoDress_ARG_Away.png", "DivisionLogoPath_WorldCup.png", "DivisionBallPath_WorldCup.png" };
		Assert.All(saved, f => Assert.True(File.Exists(DataFile(f)), f));
		// Only one team logo file may exist, whatever name it is saved under.
		Assert.Single(Directory.GetFiles(dataDir, "TeamLogoPath_*.png"));

		string again = Session(Steps(new[] { "wait 5" }, OpenEditor, new[] { "tap MenuTeamEditor.OnEditTeamClicked", "screen", "tap MenuTeamEditor.OnResetTeamClicked",
			"tap MenuTeamEditor.OnEditLeagueClicked", "tap MenuTeamEditor.OnResetLeagueClicked", "screen" }));
		// This screen is printed before the reset, so the downloaded team name has survived the
		// restart.
		Assert.Contains("inputName: Kit States", again);
		// After the league reset, the last screen shows the default league name again.
		Assert.Contains("panelEditLeagues/inputName: 世界杯", again.Substring(again.LastIndexOf("menu:")));
		// Resetting the team and the league deletes every downloaded image file.
		Assert.All(saved, f => Assert.False(File.Exists(DataFile(f)), f));
		Assert.Empty(Directory.GetFiles(dataDir, "TeamLogoPath_*.png"));
	}
}
