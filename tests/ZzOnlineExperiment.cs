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
			GameSynchronizer gs = game.gameSynchronizer;
			for (int i = 0; i < 60 && nm.localPlayer.hasTurn; i++) Run("press Button1", "wait 0.1", "press Button1 0", "wait 1");
			System.Console.Error.WriteLine("turn " + nm.localPlayer.hasTurn + " oppturn " + nm.opponentPlayer.hasTurn + " timer " + nm.localPlayer.timer + " opp timer " + nm.opponentPlayer.timer + " syncEnd " + gs.syncEndSent + " score " + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1]);
			// the opponent's turn: 3 seconds of frames then end by a goal
			int n = game.sticks * 4 + 7;
			for (int f = 1; f <= 180; f++)
			{
				float[] v = new float[n];
				for (int k = 0; k < game.sticks; k++) { v[k * 4] = k; v[k * 4 + 2] = f * 0.01f; }
				v[n - 1] = 1f;
				gs.OnNetworkRPC("GameSyncData", new object[] { f / 60f, v, new int[game.sticks], "", 1f });
				if (f % 60 == 0) Run("wait 1");
			}
			nm.opponentPlayer.score.Value = 1;
			gs.OnNetworkRPC("GameSyncEnd", new object[] { 3f, 42 });
			Run("wait 3");
			System.Console.Error.WriteLine("after opp turn: turn " + nm.localPlayer.hasTurn + " oppturn " + nm.opponentPlayer.hasTurn + " timer " + nm.localPlayer.timer + " opp timer " + nm.opponentPlayer.timer + " data " + gs.syncData.Count);
			gs.OnNetworkRPC("GameSyncTimeOver", null);
			gs.OnNetworkRPC("GameSyncFinalScore", new int[] { 1, 2, 3, 2, 0 });
			for (int i = 0; i < 120 && game && game.endMatch == 0; i++) Run("press Button1", "wait 0.1", "press Button1 0", "wait 1");
			System.Console.Error.WriteLine("end " + (game ? game.endMatch.ToString() : "gone") + " local timer " + nm.localPlayer.timer + " result " + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2] + " mp " + (GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null));
			System.Console.Error.WriteLine(Run("wait 15", "screen"));
		}
		System.Console.Error.WriteLine("COINS " + PlayFab.PlayFabStandInServer.session.currency["CN"]);
		System.Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_NEW_PLAYER_XP", null);
	}
}
