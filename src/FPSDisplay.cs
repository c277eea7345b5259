/*
 * Debug overlay that shows a smoothed and an average frame rate plus ball, difficulty and turn
 * state, in a label at the top left. It also shows two draggable windows of test buttons: restart
 * the scene, force match results, or trigger shots, feints and fouls. Update feeds the frame
 * counters that OnGUI reads. The buttons write straight into the shared Game and GameProfile
 * state. The component destroys itself outside debug builds.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class FPSDisplay : MonoBehaviour
{
	/// <summary>
	/// Exponentially smoothed frame time. It starts at 0, which gives an infinite rate that the 99
	/// cap in OnGUI absorbs.
	/// </summary>
	float deltaTime = 0.0f;
	private Game game;
	/// <summary>
	/// Running totals for the average since Start or ResetAvgFPSCounter. Seeding them with one
	/// frame keeps the division in OnGUI away from zero.
	/// </summary>
	int totalFrames;
	float totalTime;
	
	
	/// <summary>
	/// A zero width means the window is not placed yet, so OnGUI sizes it on its first draw.
	/// </summary>
	Rect testRect1;
	Rect testRect2;
	public bool hideTestMenu;
	/// <summary>
	/// Selects the next Test Net preset, cycling 0, 1, 2 and back to 0.
	/// </summary>
	int testNet;
	
	void Start()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			Destroy(this);
			return;
		}
		
		game = Global.global.game;
		totalFrames=1;
		totalTime=Time.deltaTime;
	}
	
	void Update()
	{
		// Moves 10% toward the latest frame time. For example, 0.020 followed by a 0.030 frame
		// becomes 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		totalFrames++;
		totalTime+=Time.deltaTime;
	}
	
	public void ResetAvgFPSCounter()
	{
		totalFrames=1;
		totalTime=Time.deltaTime;
	}
	
	void OnGUI ()
	{
		if (GameEngineSingleton<GameProfile>.Instance.presentationMode)
		{
			return;
		}
		
		float w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h);
		style.alignment = TextAnchor.UpperLeft;
		// Font size follows screen height: 1080 px gives 36.
		style.fontSize = (int)(h * 2 / 60);
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float fps = 1.0f / deltaTime;
		if (fps > 99) fps = 99;
		// The average is frames over accumulated time. The turn field shows "-" when there is no
		// local player, and the last field is the sync queue length.
		string text = string.Format("{0:0.} fps, {1:0.} avg, getball: {2}, hasball: {3}, hadball: {4}, level: {5}, calcLevel: {6:0.000}, hasTurn: {7}, list: {8}", fps, totalFrames / totalTime, Global.global.game.getBall, Global.global.game.hasBall, Global.global.game.hadBall, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, Global.global.game.calculatedDifficultyLevel, Global.global.game.networkManager.localPlayer == null ? "-" : Global.global.game.networkManager.localPlayer.hasTurn.ToString(), Global.global.game.gameSynchronizer.syncData.Count);
		GUI.Label(rect, text, style);
		
		// Hiding only skips the windows; the stats label is still drawn each frame.
		if (hideTestMenu) return;
		
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild) return;
		if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) return;
		
		// Each shared skin style gets font size height/35 every frame, e.g. 30 at 1080 px.
		GUIStyle mystyle = GUI.skin.button;
		mystyle.fontSize = (int) (h / 35.0f);
		GUI.skin.button = mystyle;
		mystyle = GUI.skin.toggle;
		mystyle.fontSize = (int) (h / 35.0f);
		GUI.skin.toggle = mystyle;
		mystyle = GUI.skin.label;
		mystyle.fontSize = (int) (h / 35.0f);
		GUI.skin.label = mystyle;
		
		bool firstTime = testRect1.width == 0;
		// Layout is scaled from a 600 px tall screen. At 1200 px, scaleY is 2, so windows are 320
		// by 80 and the second sits flush with the right edge.
		float scaleY = h / 600.0f;
		float width = 160.0f;
		if (testRect1.width == 0) testRect1 = new Rect(0, 1 * scaleY, width * scaleY, 40 * scaleY);
		if (testRect2.width == 0) testRect2 = new Rect(w - width * scaleY, 120 * scaleY, width * scaleY, 40.0f * scaleY);
		
		// Storing the returned rect keeps wherever the user dragged the window. The window IDs 101
		// and 102 must stay distinct.
		testRect1 = GUILayout.Window(101, testRect1, TestWindow1, "Testmenu1");
		testRect2 = GUILayout.Window(102, testRect2, TestWindow2, "Testmenu2");
	}
	
	void TestWindow1(int windowId)
	{
		GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
		
		Game game = Global.global.game;
		Ball ball = game.ball;
		
		if (GUILayout.Button("Hide")) hideTestMenu = true;
		if (GUILayout.Button("Restart"))
		{
			// Online matches reset both players' timers to the match length and clear their turn,
			// ready, finished and time-over flags before the reload.
			if (game.isOnline)
			{
				var networkManager = GameEngineSingleton<NetworkManager>.Instance;
				networkManager.localPlayer.timer = Defs.kOnlineMatchTime;
				networkManager.opponentPlayer.timer = Defs.kOnlineMatchTime;
				networkManager.localPlayer.hasTurn = false;
				networkManager.localPlayer.isReady = false;
				networkManager.localPlayer.hasFinished = false;
				networkManager.localPlayer.timeOver = false;
				networkManager.opponentPlayer.hasTurn = false;
				networkManager.opponentPlayer.isReady = false;
				networkManager.opponentPlayer.hasFinished = false;
				networkManager.opponentPlayer.timeOver = false;
			}
			
			// Detaches the game's delegates, then reloads the currently active scene.
			game.RemoveDelegates();
			SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
		}
		if (GUILayout.Button("Recorder")) game.hud.ShowRecordMenu();
		if (GUILayout.Button("Demo (" + (profile.demo ? "o" : " ") + ")"))
		{
			// Demo mode switches to zero human players and puts player one on Team1 instead of
			// Team2.
			profile.demo = !profile.demo;
			profile.players = profile.demo ? 0 : 1;
			profile.playersTeam[0] = profile.demo ? Game.Team.Team1 : Game.Team.Team2;
		}
		if (GUILayout.Button("Remove 8"))
		{
			// Deactivates sticks 1–4 and 14–21, twelve in all.
			game.stick[1].active = false;
			game.stick[2].active = false;
			game.stick[3].active = false;
			game.stick[4].active = false;
			game.stick[14].active = false;
			game.stick[15].active = false;
			game.stick[16].active = false;
			game.stick[17].active = false;
			game.stick[18].active = false;
			game.stick[19].active = false;
			game.stick[20].active = false;
			game.stick[21].active = false;
		}
		if (GUILayout.Button("Overtime (" + (game.overtime ? "o" : " ") + ")")) game.overtime = !game.overtime;
		if (GUILayout.Button("End Period"))
		{
			// Sets game time just past the current period's table entry scaled by 3600.
			game.timeAdd = 1;
			game.time = (game.timeTable[game.period] + 0.9f) * 3600.0f;
		}
		if (GUILayout.Button("Flitzer"))
		{
			profile.matchResults.score[1] = 3;
			profile.matchResults.score[2] = 0;
			game.timeAdd = 1;
			game.time = (game.timeTable[game.period] + 0.9f) * 3600.0f;
		}
		if (GUILayout.Button("Sim Win"))
		{
			game.timeAdd = 1;
			game.period = 2;
			profile.matchResults.score[2] = Random.Range(0, 5);
			// Integer Random.Range excludes its max. score[2] gets 0–4 and score[1] gets 1–4 more,
			// so score[1] always leads, e.g. 2 against 5.
			profile.matchResults.score[1] = profile.matchResults.score[2] + Random.Range(1, 5);
			game.time = (game.timeTable[game.period] * 2 + 0.9f) * 3600.0f;
			// All 22 player results get a random score of 0–9.
			for (int i = 0; i < 22; ++i)
			{
				GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score = Random.Range(0, 10);
			}
		}
		if (GUILayout.Button("Sim Loose"))
		{
			game.timeAdd = 1;
			game.period = 2;
			profile.matchResults.score[1] = Random.Range(0, 5);
			// Mirror of Sim Win: score[2] always leads score[1] by 1–4.
			profile.matchResults.score[2] = profile.matchResults.score[1] + Random.Range(1, 5);
			game.time = (game.timeTable[game.period] * 2 + 0.9f) * 3600.0f;
			for (int i = 0; i < 22; ++i)
			{
				GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score = Random.Range(0, 10);
			}
		}
		// The disconnect button appears only for a logged-in user.
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			if (GUILayout.Button("NW Disconnect"))
			{
				GameEngineSingleton<NetworkManager>.Instance.Disconnect();
			}
		}
	}
	
	void TestWindow2(int windowId)
	{
		GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
		
		Game game = Global.global.game;
		Ball ball = game.ball;
		
		if (GUILayout.Button("Shoot Out"))
		{
			// Needs a last possessor; with hadBall at -1 the button does nothing.
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			// Targets stick 11 for a Team1 shooter, otherwise stick 0.
			Stick s2 = game.stick[s1.team == Game.Team.Team1 ? 11 : 0];
			s1.doKick();
			ball.ShotTo(s2.pos3d.x, 19.5f, 2.5f, false, true);
			// Marks s2 as receiver and s1 as last possessor and shooter, with no one holding the
			// ball.
			game.getBall = s2.KI;
			game.hadBall = s1.KI;
			game.lastShot = s1.KI;
			game.hasBall = -1;
		}
		if (GUILayout.Button("Corner"))
		{
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			// Uses the opposite indices from Shoot Out: 0 for a Team1 shooter, otherwise 11.
			Stick s2 = game.stick[s1.team == Game.Team.Team1 ? 0 : 11];
			s1.doKick();
			ball.ShotTo(s2.pos3d.x, 19.5f, 2.0f, false, false);
			game.getBall = s2.KI;
			game.hadBall = s1.KI;
			game.lastShot = s1.KI;
			game.hasBall = -1;
		}
		if (GUILayout.Button("Shoot Goal"))
		{
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			Stick s2 = game.stick[s1.team == Game.Team.Team1 ? 11 : 0];
			s1.doKick();
			// Aims randomly at +3.72 or -3.72. The last flag is true when the ball and target lie
			// on opposite sides of x = 0.
			ball.ShotTo(s2.pos3d.x, Random.value < 0.5 ? 3.72f : -3.72f, 2.0f, false, Mathf.Sign(ball.x) != Mathf.Sign(s2.pos3d.x));
			game.getBall = s2.KI;
			game.hadBall = s1.KI;
			game.lastShot = s1.KI;
			game.hasBall = -1;
			// The target stick runs to z 24 and jumps, with a one-second goalie delay.
			s2.runTo.Set(s2.pos3d.x, 0, 24.0f);
			s2.doGoalJump(0.72f);
			game.goalieDelay = 1.0f;
		}
		if (GUILayout.Button("Test Net"))
		{
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			Stick s2 = game.stick[s1.team == Game.Team.Team1 ? 11 : 0];
			// Unit sign multiplier applied to the preset x offsets.
			float s = 1;
			s1.doKick();
			if (testNet == 0)
			{
				ball.Reset(54.0f, 5.4f, 0.0f);
				// Pushes the reset ball position to the physics engine before the shot is
				// computed.
				Physics.SyncTransforms();
				ball.ShotTo(54.0f + 3 * s, 0.0f, 0.1f, false, false);
				testNet ++;
			}
			else if (testNet == 1)
			{
				ball.Reset(48.0f * s, 0.0f, -18.0f);
				Physics.SyncTransforms();
				ball.ShotTo(54.0f + 3.6f * s, 0.0f, 1.5f, false, false);
				testNet ++;
			}
			else if (testNet == 2)
			{
				ball.Reset(0, 0.5f, 0);
				Physics.SyncTransforms();
				ball.ShotTo(54.0f + 6 * s, 0, 1.9f, false, true);
				testNet = 0;
			}
			game.getBall = s2.KI;
			game.hadBall = s1.KI;
			game.lastShot = s1.KI;
			game.hasBall = -1;
			s2.runTo.Set(s2.pos3d.x, 0, 24.0f);
			s2.doGoalJump(0.72f);
			game.goalieDelay = 1.0f;
		}
		if (GUILayout.Button("Faint"))
		{
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			s1.doFaint();
			// Clears the receiver, moves hasBall into hadBall and restarts the game timer.
			game.getBall = -1;
			game.hadBall = game.hasBall;
			game.hasBall = -1;
			game.timer = 0;
		}
		if (GUILayout.Button("Foul"))
		{
			if (game.hadBall == -1) return;
			Stick s1 = game.stick[game.hadBall];
			s1.doFaint();
			// A Team1 fouler gives foul 2, otherwise 1.
			game.foul = s1.team == Game.Team.Team1 ? 2 : 1;
			game.foulStick = s1.team == Game.Team.Team1 ? 13 : 2;
			game.foulPos = ball.transform.position;
			game.timer = 0;
			// find opponent near ball for sim
			int index = 0;
			// Searches sticks 1–10 when foul is 1, otherwise 12–21, for the active one closest to
			// the ball. If none is active, index stays 0.
			int start = game.foul == 1 ? 1 : 12;
			float mind = 999;
			for (int i = start; i < start + 10; ++i)
			{
				if (!game.stick[i].active) continue;
				float d = game.distToBall(i);
				if (d < mind)
				{
					mind = d;
					index = i;
				}
			}
			// Replaces the preset foulStick with the nearest stick found.
			game.foulStick = index;
		}
	}
}
