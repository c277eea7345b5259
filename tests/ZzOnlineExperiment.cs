using System.IO;
using System.Linq;
using Xunit;

[Collection("Online in-process")]
public class ZzOnlineExperiment
{
	static string Run(params string[] commands)
	{
		System.Text.StringBuilder output = new System.Text.StringBuilder();
		foreach (string c in commands)
		{
			string reply = Commands.Execute(c);
			if (reply != null) output.AppendLine(reply);
			UnityEngine.EngineHost.Frame();
		}
		return output.ToString();
	}

	[Fact]
	public void Experiment()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-exp-" + System.Guid.NewGuid().ToString("N"));
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		System.Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP", "300");
		UnityEngine.EngineHost.Reset();
		PlayFab.PlayFabStandInServer.Reset();
		Program.Start();
		Run("wait 5", "tap Dialog.OnRightButtonClicked", "wait 2", "tap MenuMain.OnPlayClicked", "wait 2", "tap MenuButtonOnline.OnClicked", "wait 2",
			"tap GameEngineSnapScrollView.ScrollNext", "tap GameEngineSnapScrollView.ScrollNext", "tap MenuOnlineTeamSelect.OnNextClicked", "wait 2",
			"tap MenuOnlineMatch.OnNextClicked", "wait 12");
		System.Console.Error.WriteLine("ROOM " + (PhotonNetwork.room != null));
		PhotonPlayer opp = new PhotonPlayer { ID = 2, NickName = "Samba10" };
		opp.CustomProperties["Rank"] = 4;
		opp.CustomProperties["Bet"] = 100;
		opp.CustomProperties["Team"] = "GER";
		opp.CustomProperties["Country"] = "BR";
		opp.CustomProperties["PlayFabId"] = "5A3F0000000000A2";
		NetworkManager nm = GameEngineSingleton<NetworkManager>.Instance;
		nm.OnPhotonPlayerConnected(opp);
		System.Console.Error.WriteLine(Run("wait 0.5", "screen"));
		System.Console.Error.WriteLine("PROPS " + (nm.matchProperties == null ? "null" : string.Join(",", nm.matchProperties.Select(kv => kv.Key + "=" + kv.Value))));
		System.Console.Error.WriteLine(Run("wait 6", "screen"));
		Game game = Global.global != null ? Global.global.game : null;
		System.Console.Error.WriteLine("GAME " + (game != null) + " online " + (game ? game.isOnline.ToString() : "-"));
		if (game)
		{
			System.Console.Error.WriteLine("turn " + nm.localPlayer.hasTurn + " running " + game.gameSynchronizer.isMatchRunning + " timer " + nm.localPlayer.timer);
			game.gameSynchronizer.OnNetworkRPC("GameSyncReady", null);
			Run("wait 10");
			System.Console.Error.WriteLine("turn " + nm.localPlayer.hasTurn + " running " + game.gameSynchronizer.isMatchRunning + " timer " + nm.localPlayer.timer + " opp timer " + nm.opponentPlayer.timer);
			for (int i = 0; i < 30; i++) Run("press Button1", "wait 0.1", "press Button1 0", "wait 2");
			System.Console.Error.WriteLine("turn " + nm.localPlayer.hasTurn + " running " + game.gameSynchronizer.isMatchRunning + " timer " + nm.localPlayer.timer + " opp timer " + nm.opponentPlayer.timer + " syncEnd " + game.gameSynchronizer.syncEndSent);
		}
		System.Console.Error.WriteLine("COINS " + PlayFab.PlayFabStandInServer.session.currency["CN"]);
		System.Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP", null);
	}
}
