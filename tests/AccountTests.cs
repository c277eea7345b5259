/*
 * Each test runs the game with a list of scripted steps (tap, type, click, wait, screen) and then
 * checks the output it prints. Steps are strung together with After, starting from the shared
 * LoggedIn or LoginMenu lists. Session returns the output as text, and Screens splits it at each
 * "menu: " marker, so the printout of each "screen" step can be checked by index. A few tests also
 * look at the last menu shown or at the storage file in the data folder.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Account, sign-in, profiles, friends and the message center, through the start.</summary>
public class AccountTests : StartFixture
{
	/// <summary>
	/// Starts from the logged-in steps, opens the profile and taps the link-account action. The
	/// tests that use it then type into MenuLoginZendator's inputs, so this is the login menu they
	/// start from.
	/// </summary>
	static readonly string[] LoginMenu = After(LoggedIn, "tap MenuHeader.OnPlayerProfileClicked", "wait 2", "tap MenuPlayerProfile.OnLinkZendatorID", "wait 2");

	/// <summary>The screens printed, in order.</summary>
	static string[] Screens(string output)
	{
		// Skip(1) drops the text before the first marker, and Split removes the markers
		// themselves, so each screen begins with its menu name. That is why
		// StartsWith("MenuPlayerProfile") can match. For example, "x menu: A1 menu: B2" gives ["A1
		// ", "B2"].
		return output.Split("menu: ").Skip(1).ToArray();
	}

	static string ProfileId(string screen)
	{
		// Groups[1] is the run of word characters after "ID: ". When the label is missing,
		// Regex.Match fails and the value comes back empty.
		return Regex.Match(screen, @"panelProfile/labelPlayerAccountID: ID: (\w+)").Groups[1].Value;
	}

	[Fact]
	public void TheRegisteredAccountIsKeptForTheNextStartLogOutAndLogInAgainWithWrongAndEmptyPasswordRefusedAndRecoveryMailSent()
	{
		// Registered by a player of rank 3; the next start, on the same data folder, finds the account by the device and by its name.
		environment["PLAYFAB_STANDIN_NEW_PLAYER_XP"] = "300";
		string first = Session(After(LoginMenu,
			"tap MenuLoginZendator.OnShowRegisterPanel", "type MenuLoginZendator.inputRegisterUserName alice",
			"type MenuLoginZendator.inputRegisterPassword secret12", "type MenuLoginZendator.inputRegisterEMail alice@example.com",
			"tap MenuLoginZendator.OnRegister", "wait 3", "screen"));
		// The variable is removed before the second Session, so only the first start's new player
		// gets 300 XP. The rank 3 seen in s[1] therefore comes from the registered account, and
		// the new device account in s[2] is rank 1.
		environment.Remove("PLAYFAB_STANDIN_NEW_PLAYER_XP");
		// s[0] is the only screen of the first session, and s[1] to s[6] come from the second.
		// They are, in order: the profile after restart, after unlinking, after the wrong
		// password, after the empty password (the type step has no text), after the recovery mail,
		// and after the correct login.
		string[] s = Screens(first).Concat(Screens(Session("wait 5", "tap MenuHeader.OnPlayerProfileClicked", "wait 2", "screen",
			"tap MenuPlayerProfile.OnUnlinkZendatorID", "wait 5", "screen",
			"tap MenuPlayerProfile.OnLinkZendatorID", "wait 2", "type MenuLoginZendator.inputLoginUserName alice",
			"type MenuLoginZendator.inputLoginPassword wrong", "tap MenuLoginZendator.OnLogin", "wait 2", "screen",
			"type MenuLoginZendator.inputLoginPassword", "tap MenuLoginZendator.OnLogin", "wait 1", "screen",
			"tap MenuLoginZendator.OnShowForgotPasswordPaneFl", "type MenuLoginZendator.inputForgotPasswordEMail alice@example.com",
			"tap MenuLoginZendator.OnSend", "wait 0.5", "screen", "wait 1",
			"type MenuLoginZendator.inputLoginPassword secret12", "tap MenuLoginZendator.OnLogin", "wait 5", "screen"))).ToArray();
		// This ID is the account made by registering. Later screens are compared with it to tell
		// whether they show that account or a fresh device account.
		string registered = ProfileId(s[0]);
		Assert.Contains("panelProfile/labelUserName: alice", s[0]);
		Assert.Equal(registered, ProfileId(s[1]));
		Assert.Contains("panelProfile/rankStatus/labelRank: 3", s[1]);
		// Logged out, the device gets a new account of rank 1.
		Assert.Contains("labelSubTitle: 登录以保存", s[2]);
		Assert.NotEqual(registered, ProfileId(s[2]));
		Assert.Contains("panelProfile/rankStatus/labelRank: 1", s[2]);
		Assert.Contains("labelStatusLogin: Invalid username or password", s[3]);
		Assert.Contains("labelStatusLogin: No password provided", s[4]);
		Assert.Contains("labelStatusForgotPassword: 恢复邮件发送", s[5]);
		// A good login leaves the login menu and goes back to the profile screen, this time
		// showing the registered ID, name and rank.
		Assert.StartsWith("MenuPlayerProfile", s[6]);
		Assert.Equal(registered, ProfileId(s[6]));
		Assert.Contains("panelProfile/labelUserName: alice", s[6]);
		Assert.Contains("panelProfile/rankStatus/labelRank: 3", s[6]);
	}

	[Fact]
	public void FacebookAndGooglePlayLogInsLinkTheAccountTheyFind()
	{
		// Unlinks and reopens the login menu, so each later provider login starts from a
		// logged-out device rather than from the previous provider's account.
		string[] again = { "tap MenuPlayerProfile.OnUnlinkZendatorID", "wait 5", "tap MenuPlayerProfile.OnLinkZendatorID", "wait 2" };
		// The nesting yields five screens in order. s[0] is the device account before any login.
		// s[1] follows Facebook, s[2] the first Google Play login, s[3] the second Facebook login
		// and s[4] the second Google Play login.
		string[] s = Screens(Session(After(LoginMenu, After(After(After(new[] { "screen", "tap MenuLoginZendator.OnLoginFacebook", "wait 5", "screen" },
			After(again, "tap MenuLoginZendator.OnLoginGooglePlay", "wait 5", "screen")),
			After(again, "tap MenuLoginZendator.OnLoginFacebook", "wait 5", "screen")),
			After(again, "tap MenuLoginZendator.OnLoginGooglePlay", "wait 5", "screen")))));
		string facebook = ProfileId(s[1]), google = ProfileId(s[2]);
		// The Facebook login keeps the device's existing account ID. s[1] has no labelSubTitle,
		// which the logged-out profile in the first test shows.
		Assert.Equal(ProfileId(s[0]), facebook);
		Assert.DoesNotContain("labelSubTitle", s[1]);
		Assert.Contains("panelProfile/labelUserName: Google Player", s[2]);
		Assert.NotEqual(facebook, google);
		// Logging in again with each provider returns the same account it found the first time,
		// while the two providers' accounts stay different.
		Assert.Equal(facebook, ProfileId(s[3]));
		Assert.Equal(google, ProfileId(s[4]));
	}

	[Fact]
	public void OwnProfileShowsTheServersStatsAndAnotherPlayersProfileAddsThemAsFriend()
	{
		// Logs in as the kaiser account. s[0] is its own profile, s[1] the popup for the tapped
		// leaderboard entry, s[2] that popup after adding the friend, and s[3] the friends menu.
		string[] s = Screens(Session(After(LoginMenu, "type MenuLoginZendator.inputLoginUserName kaiser",
			"type MenuLoginZendator.inputLoginPassword kaiser123", "tap MenuLoginZendator.OnLogin", "wait 5", "screen",
			"tap MenuHeader.OnGameCenterClicked", "wait 3", "tap LeaderboardEntry.OnClicked", "wait 2", "screen",
			"click buttonAddAsFriend", "wait 2", "screen", "tap MenuPlayerProfilePopup.OnBackClicked", "tap MenuHeader.OnFriendsClicked", "wait 3", "screen")));
		Assert.Contains("panelProfile/labelUserName: KaiserFranz", s[0]);
		// 61 wins of 91 games is 61/91 ≈ 0.670, shown as 67%.
		Assert.Contains("labelWonGames: 61 of 91 (67%)", s[0]);
		Assert.Contains("labelGoals: 190", s[0]);
		Assert.Contains("panelProfile/rankStatus/labelRank: 18", s[0]);
		Assert.Contains("MenuPlayerProfilePopup/panelProfile/labelUserName: LongBall", s[1]);
		Assert.Contains("labelAddFriends: 加为好友", s[1]);
		Assert.Contains("labelAddFriends: 现在的好友", s[2]);
		Assert.StartsWith("MenuFriends", s[3]);
		Assert.Contains("labelName: LongBall", s[3]);
	}

	[Fact]
	public void FriendsAddedByIdAndEmailAreListedOfflineAndRemoved()
	{
		// Adds three friends: one by ID, one by e-mail, and an address that matches no user. The
		// first screen is taken after all three; then the entry at index 0 is removed.
		string[] s = Screens(Session(After(LoggedIn, "tap MenuHeader.OnFriendsClicked", "wait 2",
			"tap MenuFriends.OnAddNewFriend", "type MenuFriends.inputUsername 5A3F0000000000A1", "tap MenuFriends.OnAddNewFriendSearch", "wait 2",
			"tap MenuFriends.OnAddNewFriend", "type MenuFriends.inputUsername samba@example.com", "tap MenuFriends.OnAddNewFriendSearch", "wait 2",
			"tap MenuFriends.OnAddNewFriend", "type MenuFriends.inputUsername nobody@example.com", "tap MenuFriends.OnAddNewFriendSearch", "wait 2", "screen",
			"click buttonRemove 0", "wait 2", "screen")));
		// \s+ can cross line breaks but .* cannot. So KaiserFranz's name, its challenge label and
		// Samba10's name must appear on lines that follow one another, in the order the two were
		// added.
		Assert.Matches("labelName: KaiserFranz\\s+.*labelChallenge: 邀请\\s+.*labelName: Samba10", s[0]);
		Assert.Contains("labelMessage: 未找到用户", s[0]);
		// Removing index 0 takes out KaiserFranz, the first one added, and leaves Samba10 in the
		// list.
		Assert.DoesNotContain("KaiserFranz", s[1]);
		Assert.Contains("labelName: Samba10", s[1]);
	}

	[Fact]
	public void TheGameModeMenuPopsUpTheNotificationsByThemselvesAndLogInOpensTheLoginMenu()
	{
		string output = Session(After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "screen", "tap MenuNotificationPopup.OnBackClicked", "wait 2", "screen",
			"tap MenuNotificationPopup.OnActionClicked", "wait 2", "screen"));
		string[] s = Screens(output);
		// Tapping play first shows the notification popup by itself. The later screens show that
		// going back brings up the next notification, the one with the LOG IN action.
		Assert.StartsWith("MenuNotificationPopup", s[0]);
		Assert.Contains("MenuNotificationPopup/labelHeader: WELCOME", s[0]);
		Assert.Contains("MenuNotificationPopup/labelAction: LOG IN", s[1]);
		// LastMenu is compared with the whole marker line, so the last menu shown after the LOG IN
		// action must be the login menu.
		Assert.Equal("menu: MenuLoginZendator", LastMenu(output));
	}

	[Fact]
	public void MessageCenterListsNotificationsAndNewsAndAnOpenedOneRunsItsActionAndIsRead()
	{
		string output = Session(After(LoggedIn, "tap MenuHeader.OnMessageClicked", "wait 2", "screen",
			"click prefabNewsEntry(Clone) 1", "wait 2", "screen", "tap MenuNotificationPopup.OnActionClicked", "wait 2", "screen"));
		string[] s = Screens(output);
		Assert.Contains("labelTitle: SAVE YOUR PROGRESS", s[0]);
		Assert.Contains("labelTitle: NEW SEASON", s[0]);
		Assert.Contains("MenuNotificationPopup/labelHeader: SAVE YOUR PROGRESS", s[1]);
		Assert.Equal("menu: MenuLoginZendator", LastMenu(output));
		// After it is opened, the notification is saved as read in the plist: the key
		// Notification_Read_SaveProgress followed by a true element.
		Assert.Matches("Notification_Read_SaveProgress</key>\\s*<true", System.IO.File.ReadAllText(System.IO.Path.Combine(dataDir, "storage.plist")));
	}
}
