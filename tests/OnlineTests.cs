using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 20 (online match with a bet) through the start, and the bet rules it rests on.
/// </summary>
public class OnlineTests : StartFixture
{
	[Fact]
	public void TheBetIsCheckedTheSearchWidensItsRulesAndLeavingCancelsIt()
	{
		// A player of rank 3, the title data's BattleLockRank, with the new account's 1000 coins.
		environment["PLAYFAB_STANDIN_NEW_PLAYER_XP"] = "300";
		string output = Session(After(LoggedIn, "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonOnline.OnClicked", "wait 2",
			// Brazil, the third team, is one that isn't locked.
			"tap GameEngineSnapScrollView.ScrollNext", "tap GameEngineSnapScrollView.ScrollNext", "tap MenuOnlineTeamSelect.OnNextClicked", "wait 2",
			"type PanelBet.inputBet 9000", "tap PanelBet.OnBetEndEdit", "tap MenuOnlineMatch.OnNextClicked", "wait 2", "screen",
			"tap MenuOutOfCoinsPopup.OnBackClicked", "wait 2", "tap PanelBet.OnPrevBetClicked", "tap MenuOnlineMatch.OnNextClicked", "wait 35", "screen",
			"tap MenuOnlineMatch.OnPrevClicked", "wait 3", "screen"));
		string[] screens = output.Split("menu: ");
		Assert.DoesNotContain("error:", output);

		// The typed bet is held to MaxEditBet; 5000 is more than the player has.
		Assert.StartsWith("MenuOutOfCoinsPopup", screens[1]);
		Assert.Contains("panelBet/inputBet: 5000", screens[1]);

		// The next possible bet down is 1000, which the player can pay: the search runs.
		Assert.Contains("playerNode/labelTeamName: Brazil", screens[2]);
		Assert.Contains("playerNode/labelBet/labelValue: 1,000", screens[2]);
		Assert.Contains("playerNodeOpponent/labelPlayerName: 搜索...", screens[2]);

		// Rank 3 within 2 for 10 s, then within 5 hosting a room for 10 s at a time, then anyone (title data MatchMaker).
		string[] photon = errors.Split('\n').Where(l => l.StartsWith("PhotonNetwork:")).Select(l => l.Trim()).ToArray();
		int narrow = System.Array.IndexOf(photon, "PhotonNetwork: JoinRandomRoom OnlineBattles [C0 >= 1 AND C0 <= 5]");
		int wider = System.Array.IndexOf(photon, "PhotonNetwork: JoinRandomRoom OnlineBattles [C0 >= -2 AND C0 <= 8]");
		int anyone = System.Array.IndexOf(photon, "PhotonNetwork: JoinRandomRoom OnlineBattles []");
		Assert.True(narrow == 0 && wider > narrow && anyone > wider, string.Join("\n", photon));
		Assert.Equal("PhotonNetwork: CreateRoom OnlineBattles for 2", photon[wider + 1]);
		Assert.Equal("PhotonNetwork: LeaveRoom", photon[wider + 2]);

		// Leaving disconnects and ends the search: back to the bet.
		Assert.Equal("PhotonNetwork: Disconnect", photon.Last());
		Assert.StartsWith("MenuOnlineMatch", screens[3]);
		Assert.Contains("panelBet/inputBet: 1000", screens[3]);
		Assert.DoesNotContain("搜索...", screens[3]);
	}
}

[CollectionDefinition("Online in-process", DisableParallelization = true)]
public class OnlineInProcess
{
}

/// <summary>The bet's rules, in-process (the engine is one static world, so these run alone).</summary>
[Collection("Online in-process")]
public class OnlineBetTests
{
	[Fact]
	public void TheBetDefaultsToTheLastPossibleBetStepsWithinThemAndATypedBetOnlyCountsWhereAllowed()
	{
		EngineHost.Reset();
		PlayFab.PlayFabStandInServer.Reset();
		PlayerAccountTitleDataOnlineBattles battles = GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles;
		battles.PossibleBets = new[] { 100, 250, 500 };
		battles.AllowEditBet = true;
		battles.MinEditBet = 50;
		battles.MaxEditBet = 800;
		PanelBet panel = new GameObject("PanelBet").AddComponent<PanelBet>();
		panel.inputBet = new GameObject("inputBet").AddComponent<InputField>();

		GameEngineSingleton<GameProfile>.Instance.selectedBet = 250;
		panel.SetDefaultBet();
		Assert.Equal(250, panel.bet);
		panel.OnNextBetClicked();
		panel.OnNextBetClicked();
		Assert.Equal(500, panel.bet);
		panel.inputBet.text = "10";
		panel.OnBetEndEdit();
		Assert.Equal("50", panel.inputBet.text);
		panel.OnPrevBetClicked();
		Assert.Equal(100, panel.bet);

		battles.AllowEditBet = false;
		panel.inputBet.text = "700";
		Assert.Equal(100, panel.bet);
		GameEngineSingleton<GameProfile>.Instance.selectedBet = 400;
		panel.SetDefaultBet();
		Assert.Equal(100, panel.bet);
	}
}
