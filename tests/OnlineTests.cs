using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The online match with a bet through the start, and the bet rules it rests on.
/// </summary>
public class OnlineTests : StartFixture
{
	[Fact]
	public void TheBetIsCheckedTheSearchWidensItsRulesAndLeavingCancelsIt()
	{
		// A player of rank 3, the title data's BattleLockRank, with 1000 coins in the wallet.
		environment["PLAYFAB_STANDIN_NEW_PLAYER_XP"] = "300";
		Wallet(1000, 0);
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

/// <summary>The bet's rules, and what follows a found opponent, in-process (the opponent played by the test).</summary>
[Collection("In-process start")]
public class OnlineInProcessTests : InProcessFixture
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

	/// <summary>After 10 s of searching with the bet of 100 the second rule hosts a room; a rank 4 player with Germany joins it.</summary>
	PhotonPlayer Joined()
	{
		System.Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP", "300");
		Start();
		PlayerPrefs.SetInt("MyCoins", 100);
		Run("wait 5");
		System.Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP", null);
		Run("tap Dialog.OnRightButtonClicked", "wait 2", "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonOnline.OnClicked", "wait 2",
			"tap GameEngineSnapScrollView.ScrollNext", "tap GameEngineSnapScrollView.ScrollNext", "tap MenuOnlineTeamSelect.OnNextClicked", "wait 2",
			"tap MenuOnlineMatch.OnNextClicked", "wait 12");
		Assert.NotNull(PhotonNetwork.room);
		PhotonPlayer opponent = new PhotonPlayer { ID = 2, NickName = "Samba10" };
		opponent.CustomProperties["Rank"] = 4;
		opponent.CustomProperties["Bet"] = 100;
		opponent.CustomProperties["Team"] = "GER";
		GameEngineSingleton<NetworkManager>.Instance.OnPhotonPlayerConnected(opponent);
		return opponent;
	}

	[Fact]
	public void AnOpponentJoiningTheHostedRoomIsChargedForAndPlayedInTurnsToTheResult()
	{
		PhotonPlayer opponent = Joined();
		NetworkManager network = GameEngineSingleton<NetworkManager>.Instance;
		string screen = Run("wait 0.5", "screen");
		Assert.Contains("playerNodeOpponent/labelPlayerName: Samba10", screen);
		Assert.Contains("playerNodeOpponent/labelTeamName: Germany", screen);

		// The fee is paid and the level starts; the master client (the host) has the first turn.
		Run("wait 6");
		Assert.Equal(900, PlayFab.PlayFabStandInServer.session.currency["CN"]);
		Game game = Global.global.game;
		GameSynchronizer sync = game.gameSynchronizer;
		Assert.True(game.isOnline && network.localPlayer.hasTurn && !sync.isMatchRunning);
		sync.OnNetworkRPC("GameSyncReady", null);
		for (int i = 0; i < 60 && network.localPlayer.hasTurn; i++)
		{
			Run("press Button1", "wait 0.1", "press Button1 0", "wait 1");
		}
		Assert.True(sync.isMatchRunning && sync.syncEndSent && network.opponentPlayer.hasTurn && network.localPlayer.timer < Defs.kOnlineMatchTime);

		// The opponent's turn comes as a stream of steps ending in a goal; once played back the turn is this side's again.
		float[] values = new float[game.sticks * 4 + 7];
		values[values.Length - 1] = 1f;
		for (int frame = 1; frame <= 120; frame++)
		{
			sync.OnNetworkRPC("GameSyncData", new object[] { frame / 60f, values, new int[game.sticks], "", 1f });
		}
		opponent.CustomProperties["Score"] = 1;
		sync.OnNetworkRPC("GameSyncEnd", new object[] { 2f, (int)Game.Out.OnlineGoal });
		Run("wait 4");
		Assert.True(network.localPlayer.hasTurn && sync.syncData.Count == 0);

		// The opponent's time is over; this side plays its time out and the result is the opponent's 1:0.
		sync.OnNetworkRPC("GameSyncTimeOver", null);
		sync.OnNetworkRPC("GameSyncFinalScore", new[] { 1, 2, 3, 2, 0 });
		for (int i = 0; i < 150 && game.endMatch == 0; i++)
		{
			Run("press Button1", "wait 0.1", "press Button1 0", "wait 1");
		}
		MatchResult result = GameEngineSingleton<GameProfile>.Instance.matchResults;
		Assert.True(game.endMatch != 0 && result.score[1] == 0 && result.score[2] == 1);
		Assert.NotNull(GameEngineSingleton<GameProfile>.Instance.multiplayerResult);
	}

	[Fact]
	public void AnOpponentGivingUpIsAWonMatchAndTheServerPaysTheWonBet()
	{
		PhotonPlayer opponent = Joined();
		// The opponent leaves the started level: the match ends as won, and the result screen pays both bets.
		Run("wait 6");
		GameEngineSingleton<NetworkManager>.Instance.OnPhotonPlayerDisconnected(opponent);
		string screen = Run("wait 12", "tap MenuPause.OnBackToMenuClicked", "wait 8", "screen");
		Assert.Contains("labelResult: 你赢的了比赛 / 对手放弃了", screen);
		Assert.Contains("panelPriceInfo/labelPrice: 200", screen);
		// The server books the win as the game sends it and pays the 200 after the fee of 100.
		Assert.Equal(1100, PlayFab.PlayFabStandInServer.session.currency["CN"]);
		Assert.Equal(1, PlayFab.PlayFabStandInServer.Stat(PlayFab.PlayFabStandInServer.session, "Wins"));
	}
}
