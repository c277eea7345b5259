/*
 * Sets up and drives one stickman football match in Unity. Awake clears the static replay flag and
 * sums atmosphere priorities. Start reads the selected game mode from the profile, builds the 22
 * players plus referee and flitzer, wires cameras, HUD, ad and controller callbacks, and registers
 * transforms with the static recorder. Update advances timers and, once the intro is over, runs a
 * fixed chain of per-frame steps. FixedUpdate dribbles the ball and, online, either sends sync
 * data or replays the opponent's. LateUpdate toggles the lower stand and moves the camera. Integer
 * fields such as goal, out_, start and the set-piece counters act as phase flags shared by all of
 * these.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public partial class Game : MonoBehaviour
{
	
	/// <summary>
	/// Static so PlayRecordableAudioClip can reach it without an instance; it is assigned in Start,
	/// so that method only works after a Game has started.
	/// </summary>
	public static Recorder recorder;
	
	private static string logText;
	
	public const float HALFX   = 54.0f;
	public const float HALFZ   = 30.0f;
	
	public const float BLOCKX  =  6.0f;
	public const float BLOCKZ  =  6.0f;
	
	public const float MAXXGOAL = 56.0f;
	public const float MAXX    = 64.4f;
	
	public const float MAXZ    = 37.8f;
	
	public const float BALL_R      =  0.335f;
	
	public const float GOALX  	   =  2.6f;
	public const float GOALY  	   =  3.6f;
	public const float GOALZ  	   =  4.65f;
	
	public const float HEADY       =  2.0f;
	public const float CHESTY      =  1.25f;
	
	public const float HEAD_R      =  0.5f;
	
	private Global global;
	
	private GameProfile pp;
	
	public HUD hud;
	
	/// <summary>
	/// Serialized, so the Inspector value can replace 22. CreateStickmen puts indices 0 to 10 in
	/// Team1 and the rest in Team2, so 22 gives eleven per side.
	/// </summary>
	public int sticks = 22;
	public Stick[] stick;
	
	public Stick referee;
	public Transform yellowCard;
	public Transform redCard;
	
	public Stick flitzer;
	
	public Ball ball;
	
	public Joypad joypad;
	
	public Stadium stadium;
	
	public int period;
	public bool overtime;
	public float[] timeTable = {0f, 45f, 90f, 105f, 120f};
	
	public float time;
	public float timeStep;
	public float calculatedDifficultyLevel;
	
	public int timeAdd;
	
	public int side;
	public int goal; // 0 == Game ; 1 == Goal ; 2 == Goal Animation ; 3 == Score Hold
	public int out_; // 0 == Game ; 1 == Out  ; 2 == Out Animation  ; 3 == Score Hold
	public int start;  // 0 == Game ; <> 0 == Kickoff trigger ; 2 == First pass, switch ON; 3 == wait1; 4 == wait2; 5 == wait3
	public int end;  // 0 == Game ; <> 0 == FullTime trigger
	public int endMatch;  // 0 == Game ; <> 0 == Show Title after match or parts of intro
	public Team won;

	public Vector3 outPos;
	public Vector3 foulPos;
	
	public float timer;
	public float timerSound;
	public float timerCloseUp;
	public float timerReplay;
	
	public int replayCount;
	
	public float life;
	
	public float timeSincePrepareKickoff;
	public int replay;
	public int replayCam;
	
	private bool skipIntro;
	public int intro;
	public int kickoff;
	public int goalkick;
	public int corner;
	public int freekick;
	public int throwin;
	public int penalty;
	public int penaltyStep;
	public int shootout;
	public int foul;
	
	/// <summary>
	/// Five slots, all set to -1 in Start, the same "no stick" value used by hasBall and the other
	/// stick-index fields below.
	/// </summary>
	public int[] hasCtrl;
	public float evalRun = 0;
	public float evalCtrl = 0;
	
	public float dribble;
	public float dribbleDistance;
	
	public float timeBall;
	public float goalieDelay;
	public int goalChearType;
	
	/// <summary>
	/// Three entries each, all zeroed in Start.
	/// </summary>
	public int[] teamSlides;
	public int[] teamRedCards;
	
	public Tutorial tutorial;
	
	public GameSynchronizer gameSynchronizer;
	public NetworkManager networkManager;	
	
	public bool isTutor = false;
	public bool isOnline = false;
	private bool isTutorFirstTime;
	
	private bool isFastGame;
	private bool isSpace;	
	private bool isShootout;
	private bool isSeason;
	private bool isMultiplayer;

	private bool isRecording;

	private bool header = false;
	private bool fallrueck = false;
	
	private int lastButtonPushed;
	private float lastButtonTime;
	
	/// <summary>
	/// Stick indices into the stick array; -1 stands for no stick.
	/// </summary>
	public int hasBall = -1;
	public int hadBall = -1;
	public int getBall = -1;
	public int lastTouch = -1;
	public int lastPass = -1;
	public int lastShot = -1;
	public int passTarget = -1;
	
	public int closeUpStick = -1;
	public int foulStick = -1;
	public int chearer = -1;
	
	private Vector2[] joyRunTo = new Vector2[5];
	
	/// <summary>
	/// One flag per team slot, filled in CreateStickmen; each chosen slot is marked once and never
	/// picked again.
	/// </summary>
	public bool[] useRandomSpecialCharacter = new bool[11];
	
	// throw-in
	private float throwinPassX;
	private float throwinPassZ;
	private int throwinPassTo;
	
	private string unlockAchievementAtNextKickoff;
	
	private int pauseCount;
	
	private int scoreWithoutShootout1;
	private int scoreWithoutShootout2;

	public Camera mainCamera;
	private CameraMove cameraMove;
	public Camera cameraCloseUp;
	public Camera cameraGoalLeft;
	public Camera cameraGoalRight;
	public Camera cameraCenter;
	public Camera cameraFoul;
	public Camera cameraTopPlayers;

	public Camera[] camerasReplay;
	public Camera[] extraCameras;

	private Camera cameraIntro;
	
	private int cameraSetting;
	private GameObject spectatorsTop;
	private GameObject spectatorsBottom;
	private Transform spectatorsStart;
	
	private ParticleSystem flagsParticlesTop;
	private ParticleSystem flagsParticlesBottom;

	private Goal[] goals;
	private GameObject teamFlagLeft;
	private GameObject teamFlagRight;

	private Transform topPlayersTransform;

	private List<Stick> topList1 = new List<Stick>();
	private List<Stick> topList2 = new List<Stick>();
	
	private List<Transform> cards = new List<Transform>();
	
	private float cameraShiftX = 0;
	
	private float[,] distanceTable;
	
	/// <summary>
	/// Static, so it survives a scene reload and is reset in Awake. While set, timers stop,
	/// FixedUpdate does nothing and LateUpdate only updates the spectators.
	/// </summary>
	public static bool playbackModeActive;
	
	/// <summary>
	/// Set in FixedUpdate: true while this client replays the opponent's sync data, false while it
	/// is the one sending.
	/// </summary>
	public bool syncPlaybackModeActive = false;
	
	private float timerPhysic;

	// sound

	[Header("Audio Clips")]
	public AudioClip audioClipCrowdExcite;
	
	public AudioClip[] audioClipWhistle;
	public AudioClip[] audioClipCrowdWhistle;
	public AudioClip audioClipWhistleEnd;
	
	public AudioClip audioClipCrowdGoal;
	public AudioClip audioClipCrowdAuuu;
	
	public StadiumAtmosphere[] stadiumAtmospheres;
	private int atmospheresMaxRandom;
	
	public AudioSource audioSourceGoal;
	public AudioSource audioSourceDance;

	// ads
	
	private const int distanceTableSize = 450;
	
	private bool showVideoHalftime;
	private bool showVideoEndgame;
	private bool showVideoHalftimeRewarded;
	private bool showVideoEndgameRewarded;
	
	private float timeBeforeAllowAudioCheer;
	
	private string videoTagHalftime;
	private string videoTagEndgame;
	
	private Vector2 playerDistanceHelper;
	
	private Team teamWithBall;
	
	private float crowdWhistleTimer;
	private int crowdWhistlesDone;
	
	public bool isGameRunningCached;
	
	private bool playerReadySent;
	
	private static int PASS_ = 10;
	private static int SHOT_ = 11;
	
	private bool userQuit;
	private bool skipIntroStep1;
	private Transform cardsTitle;
	private int tutorShown;
	
	/// <summary>
	/// Records the clip for replay and plays it, then forwards its name and volume to the
	/// synchronizer. The forward is skipped while the synchronizer's pending audio name contains
	/// "Goal", so a pending goal sound is not overwritten by a later clip.
	/// </summary>
	public static void PlayRecordableAudioClip(AudioClip clip, Vector3 pos, float volume=1f)
	{
		recorder.RecordAudioClip(clip, volume, 0);
		AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
		if (!string.IsNullOrEmpty(Global.@global.gameSynchronizer.syncAudioName) && Global.@global.gameSynchronizer.syncAudioName.Contains("Goal"))
		{
			return;
		}
		Global.@global.gameSynchronizer.AudioToSync(clip.name, volume);
	}
	
	/// <summary>
	/// Undoes the four subscriptions made in Start. A new delegate built from the same instance and
	/// method compares equal, so the removal matches the stored handler. The events are static and
	/// keep this object reachable until this runs.
	/// </summary>
	public void RemoveDelegates()
	{
		GameEngineAds.OnShowInterstitial -= new System.Action(this.OnShowInterstitial);
		GameEngineAds.OnHideInterstitial -= new System.Action(this.OnHideInterstitial);
		GameEngineInput.onControllerConnected -= new System.Action(this.OnControllerConnected);
		GameEngineInput.onControllerDisconnected -= new System.Action(this.OnControllerDisconnected);
	}
	
	// used for stopping the clock when showing ads.
	public void OnShowInterstitial()
	{
		// After the match (endMatch nonzero) the global pause is used. During play the HUD pause
		// path is used instead, and OnHideInterstitial does not resume in that case.
		if (endMatch != 0)
		{
			global.Pause();
		}
		else
		{
			hud.OnPauseClicked();
		}
	}
	
	// used for resuming the clock after showing ads.
	public void OnHideInterstitial()
	{
		if (endMatch != 0)
		{
			global.Resume();
		}
	}
	
	public void OnControllerConnected()
	{
		tutorial.UpdateController();
	}
	
	public void OnControllerDisconnected()
	{
		hud.ShowDialog("CONTROLLER DISCONNECTED", "Please reconnect the controller and press a button");
		// The controller state is refreshed after both connect and disconnect, so tutorial prompts
		// follow the current input device.
		tutorial.UpdateController();
	}
	
	public static bool IsPause()
	{
		// Only an exact zero counts as paused; a slowed time scale does not.
		return Time.timeScale == 0f;
	}
	
	private void Awake()
	{
		
		// Frees unused assets and forces a collection before the match builds its objects.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		
		global = Global.@global;
		// The static flag outlives a level left during a replay (restart, give up); a new match starts live.
		playbackModeActive = false;
		networkManager = GameEngineSingleton<NetworkManager>.Instance;
		gameSynchronizer = global.gameSynchronizer;
		
		// Sums the priorities of all atmospheres into one total for a later weighted pick;
		// priorities 3 and 1 give 4. Awake runs before Start, so the total is ready early.
		atmospheresMaxRandom = 0;
		for (int i = 0; i < stadiumAtmospheres.Length; ++i)
		{
			StadiumAtmosphere stadiumAtmosphere = stadiumAtmospheres[i];
			atmospheresMaxRandom += stadiumAtmosphere.priority;
		}
	}
	
	// Use this for initialization
	private void Start()
	{
		Debug.Log("sasa--"+"广告进入游戏Game--Start2隐藏指导界面字体:"+tutorial.transform.childCount);
		
		MyAdvertisementManager.OnShowBannerAds(false);
		MyAdvertisementManager.OnShowNativeAds(2);
		// The tutorial object is kept inactive here and again at the end of Start, until tutor
		// code needs it.
		OnShowChild(tutorial.transform);
		tutorial.gameObject.SetActive(false);
		
		pp = GameEngineSingleton<GameProfile>.Instance;
		pp.ResetCloudSettings();
		pp.matchResults.Reset();
		
		// GameObject.Find returns null when no object is named "Recorder", and calling
		// GetComponent on that throws. This assignment must happen before any recorded audio is
		// played.
		recorder = GameObject.Find("Recorder").GetComponent<Recorder>();
		recorder.game = this;
		
		GameEngineSingleton<GameEngine>.Initialize();
		GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
		
		// Paired one-to-one with the removals in RemoveDelegates.
		GameEngineAds.OnShowInterstitial += new System.Action(this.OnShowInterstitial);
		GameEngineAds.OnHideInterstitial += new System.Action(this.OnHideInterstitial);
		GameEngineInput.onControllerConnected += new System.Action(this.OnControllerConnected);
		GameEngineInput.onControllerDisconnected += new System.Action(this.OnControllerDisconnected);
		
		GameEngineSingleton<GameEngine>.Instance.location = "Game";
		
		hasCtrl = new int[] { -1, -1, -1, -1, -1 };
		
		teamSlides = new int[3] { 0, 0, 0 };
		teamRedCards = new int[3] { 0, 0, 0 };
		
		intro = 1;
		
		// With no team chosen, a fixed pairing is used. Team 1 wears dress 0 and team 2 wears
		// dress 1, the slots CreateStickmen treats as home and away.
		if (pp.selectedTeam1 == null)
		{
			pp.selectedTeam1 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("GER");
			pp.selectedTeam2 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("BRA");
			pp.selectedTeam1.selectedMaterialTeam1 = pp.selectedTeam1.materialDresses[0];
			pp.selectedTeam2.selectedMaterialTeam2 = pp.selectedTeam2.materialDresses[1];
		}
		
		isTutor = pp.selectedGameModeDefinition.gameMode == GameMode.Tutorial;
		// True until the tutorial reward is unlocked or cached offline.
		isTutorFirstTime = !((MenuManager)GameEngineMenuManager.menuManager).rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked;
		
		isFastGame = pp.selectedGameModeDefinition.gameMode == GameMode.FastGame
				|| pp.selectedGameModeDefinition.gameMode == GameMode.Event;
		
		// When set, the shootout path in Start replaces the kickoff and skips the intro.
		isShootout = pp.selectedGameModeDefinition.gameMode == GameMode.Shootout;
		
		isSeason = pp.selectedGameModeDefinition.gameMode == GameMode.Season
				|| pp.selectedGameModeDefinition.gameMode == GameMode.League
					|| pp.selectedGameModeDefinition.gameMode == GameMode.Worldcup;
		
		isOnline = pp.selectedGameModeDefinition.gameMode == GameMode.Online;
		
		// Always true here, so the recorder registration near the end of Start always runs.
		isRecording = true;
		
		if (isOnline)
		{
			// The master client takes the first turn and the opponent gets the other. FixedUpdate
			// uses this turn to decide who sends sync data and who plays it back.
			networkManager.localPlayer.hasTurn = networkManager.localPlayer.photonPlayer.IsMasterClient;
			networkManager.opponentPlayer.hasTurn = !networkManager.localPlayer.hasTurn;
			hud.playerInfoLeft.gameObject.SetActive(true);
			hud.playerInfoRight.gameObject.SetActive(true);
			hud.playerInfoLeft.SetPlayerDetails(null);
			hud.playerInfoRight.SetPlayerDetails(networkManager.opponentPlayer);
			hud.labelTime.gameObject.SetActive(false);
			skipIntroStep1 = true;
			
			GameEngineSingleton<NetworkManager>.Instance.ResumeMessageQueue();
		}
		else
		{
			hud.playerInfoLeft.gameObject.SetActive(false);
			hud.playerInfoRight.gameObject.SetActive(false);
			// Offline matches remove the synchronizer object at once. Later synchronizer use in
			// this class sits behind isOnline checks.
			DestroyImmediate(gameSynchronizer.gameObject);
		}
		
		// Two local players need a quick or fast game, at least two selected players and two
		// connected controllers. Demo leaves both teams to the AI with 0 players.
		if ((isFastGame || pp.selectedGameModeDefinition.gameMode == GameMode.QuickGame) && pp.selectedNumberOfPlayers >= 2 && GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
		{
			// Slot 0 of playersTeam is the first human and slot 1 the second; NotSet marks a slot
			// no human controls.
			pp.players = 2;
			pp.playersTeam[0] = Team.Team1;
			pp.playersTeam[1] = Team.Team2;
		}
		else if (pp.demo)
		{
			pp.players = 0;
			pp.playersTeam[0] = Team.NotSet;
			pp.playersTeam[1] = Team.NotSet;
		}
		else
		{
			pp.players = 1;
			pp.playersTeam[0] = Team.Team1;
			pp.playersTeam[1] = Team.NotSet;
		}
		
		// True only in the two-player branch above.
		isMultiplayer = pp.players > 1;
		
		pp.SendGameAnalytics("Play");
		
		// CreateStickmen fills stick, referee and flitzer. Start relies on them later for the sync
		// clips and the recorder registration.
		CreateStickmen();
		
		PreparePeriod();
		
		CalcStickmenAttributes();
		
		ball = GameObject.Find("Ball").GetComponent<Ball>();
		// The division's ball texture wins. Without one, the league of team 1 is tried. If neither
		// exists, the ball keeps its current texture.
		if (pp.selectedDivisionDefinition != null)
		{
			ball.SetTexture(pp.selectedDivisionDefinition.ballTexture);
		}
		else
		{
			DivisionDefinition divisionDefinition = GameEngineSingleton<TeamManager>.Instance.GetLeagueDefinitionForTeam(pp.selectedTeam1);
			if (divisionDefinition != null)
			{
				ball.SetTexture(divisionDefinition.ballTexture);
			}
		}
		
		goals = FindObjectsOfType<Goal>();
		
		cameraMove = mainCamera.GetComponent<CameraMove>();
		cameraMove.gameObject.SetActive(true);
		cameraMove.lerpFactor = 0.5f;
		
		// The main camera starts disabled, and the extra and replay cameras are disabled but left
		// on active objects. Later Start calls ActivateCameraSetting(1) to pick what renders.
		cameraMove.GetComponent<Camera>().enabled = false;
		
		extraCameras = new Camera[] { cameraCloseUp, cameraCenter, cameraFoul };
		
		foreach (Camera cam in extraCameras)
		{
			cam.enabled = false;
			cam.gameObject.SetActive(true);
		}
		
		foreach (Camera cam in camerasReplay)
		{
			cam.enabled = false;
			cam.gameObject.SetActive(true);
		}
		
		cameraIntro = GameObject.Find("CameraIntro").GetComponent<Camera>();
		cameraIntro.enabled = false;
		
		// && binds tighter than ||, so fast games always allow overtime, while season modes allow
		// it only in a knockout phase.
		overtime = isFastGame || isSeason && GameEngineSingleton<SeasonManager>.Instance.isKOPhase(pp.selectedDivisionDefinition, pp.selectedTeam1);
		
		stadium = FindObjectOfType<Stadium>();
		stadium.ShowHiddenParts(true);
		spectatorsTop    = GameObject.Find("SpectatorsTop");
		spectatorsBottom = GameObject.Find("SpectatorsBottom");
		spectatorsStart  = GameObject.Find("SpectatorsStart").transform;
		
		flagsParticlesTop    = GameObject.Find("FlagsParticlesTop").GetComponent<ParticleSystem>();
		flagsParticlesBottom = GameObject.Find("FlagsParticlesBottom").GetComponent<ParticleSystem>();
		
		GameEngineSingleton<GameEngineAudio>.Instance.audioListener = GetComponent<AudioListener>();
		GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.volume = 1f;
		
		logText = "";
		
		// Scales game minutes against the profile's match length. A match time of 10 gives 90 / 10
		// = 9.
		timeStep = 90f / pp.GetAbsoluteMatchTime();
		
		InitDistanceTable();
		
		hud.HidePlayerInfo(true, true);
		hud.ShowPenaltyScore(false);
		hud.ShowPanelTopBar(false);
		
		hud.panelEasyGameHint.Prepare();
		
		if (isOnline)
		{
			// Clips are keyed by their name, the same name PlayRecordableAudioClip passes to
			// AudioToSync, so a received name can be mapped back to a clip.
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallKick.name, ball.audioClipBallKick);
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallBounce.name, ball.audioClipBallBounce);
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallPole.name, ball.audioClipBallPole);
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallFence.name, ball.audioClipBallFence);
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallStop.name, ball.audioClipBallStop);
			gameSynchronizer.syncAudioClips.Add(ball.audioClipBallNet.name, ball.audioClipBallNet);
			
			gameSynchronizer.syncAudioClips.Add(referee.audioClipPain.name, referee.audioClipPain);
			
			gameSynchronizer.syncAudioClips.Add(audioClipCrowdExcite.name, audioClipCrowdExcite);
			gameSynchronizer.syncAudioClips.Add(audioClipCrowdAuuu.name, audioClipCrowdAuuu);
			gameSynchronizer.syncAudioClips.Add(audioClipCrowdGoal.name, audioClipCrowdGoal);
			
			gameSynchronizer.syncAudioClips.Add(audioClipWhistleEnd.name, audioClipWhistleEnd);
			foreach (AudioClip ac in audioClipWhistle)
			{
				gameSynchronizer.syncAudioClips.Add(ac.name, ac);
			}
		}
        else if (!isShootout)
		{
			PrepareKickoff();
		}
		else
		{
			// A shootout sets shootout to 1, which makes isSpecial true and keeps isGameRunning
			// false. Each stick is placed straight onto its run target with no walk-in.
			period = 5;
			
			PreparePenalty();
			hud.ShowPenaltyScore(true);
			
			shootout = 1;
			
			foreach (Stick st in this.stick)
			{
				st.basePos = st.pos3d = st.runTo;
			}
		}
		
		hud.gameObject.SetActive(true);
		hud.InitInfo();
		
		if (isShootout)
		{
			// Only a shootout sets skipIntro here; otherwise it keeps its default of false.
			skipIntro = true;
		}
		
		if (isTutor)
		{
			GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialStarted, null);
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("OfflineModeTutorialStarted", true);
		}
		
		teamFlagLeft  = GameObject.Find("TeamFlagLeft");
		teamFlagRight = GameObject.Find("TeamFlagRight");
		
		topPlayersTransform = GameObject.Find("TopPlayers").transform;
		topPlayersTransform.gameObject.SetActive(false);
		
		ActivateCameraSetting(1);
		
		if (skipIntro)
		{
			EndIntro();
			
			// Online, the client without the turn leaves stick positions as they are. Everyone
			// else snaps each stick to its base position.
			if (isOnline && !networkManager.localPlayer.hasTurn)
			{
			}
			else
			{
				foreach (Stick s3 in stick)
				{
					s3.pos3d = s3.basePos;
				}
			}
			
			teamFlagLeft.SetActive(false);
			teamFlagRight.SetActive(false);
		}
		
		hud.UpdateGameControlBlocking();
		
		if (isRecording)
		{
			// The ball records rotation and position. Every other object here is added with the
			// recorder's default flags. Each stick and the referee add their ragdoll bodies, root
			// transform and visual parts.
			recorder.AddObject(ball.transform,
							 RecordObject.RecordFlags.RecordRotation |
							 RecordObject.RecordFlags.RecordPosition
							 );
			recorder.AddObject(ball.shadow1.transform);
			recorder.AddObject(mainCamera.transform);
			
			for (int s = 0; s < sticks; s++)
			{
				foreach(Rigidbody r in stick[s].animatedCharacter.ragdollBodyParts)
				{
					recorder.AddObject(r.transform);
				}
				
				recorder.AddObject(stick[s].transform);
				recorder.AddObject(stick[s].visualParts);
			}
			
			foreach(Rigidbody r in referee.animatedCharacter.ragdollBodyParts)
			{
				recorder.AddObject(r.transform);
			}
			
			recorder.AddObject(referee.transform);
			recorder.AddObject(referee.visualParts);
		}	
		
		UpdateVideoState();
		
		tutorial.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clears all four ad flags and picks the tag pair for tutorial, energy-system or normal play.
	/// Each flag becomes true only if its ShouldShowInterstitial success callback runs, which also
	/// prefetches a rewarded video. The empty second callbacks leave the flags false.
	/// </summary>
	public void UpdateVideoState()
	{
		showVideoEndgame = false;
		showVideoHalftime = false;
		
		showVideoEndgameRewarded = false;
		showVideoHalftimeRewarded = false;
		
		if (isTutor)
		{
			videoTagEndgame = "EndgameTutorial";
			videoTagHalftime = "HalftimeTutorial";
		}
		else if (GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem())
		{
			videoTagEndgame = "EndgameEnergySystem";
			videoTagHalftime = "HalftimeEnergySystem";
		}
		else
		{
			videoTagEndgame = "Endgame";
			videoTagHalftime = "Halftime";
		}

		GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(videoTagEndgame,
			delegate (bool rewarded)
			{
				this.showVideoEndgameRewarded = rewarded;
				this.showVideoEndgame = true;
				GameEngineSingleton<GameEngineAds>.Instance.FetchRewardedVideo();
			},
			delegate ()
			{
			});
		 GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(videoTagHalftime,
			delegate (bool rewarded)
			{
				this.showVideoHalftimeRewarded = rewarded;
				this.showVideoHalftime = true;
				GameEngineSingleton<GameEngineAds>.Instance.FetchRewardedVideo();
			},
			delegate ()
			{
			});
	}
	
	
	public bool hideControls
	{
		get
		{
			// Controls are hidden during replay and for any nonzero intro step.
			return playbackModeActive || intro > 0;
		}
	}
	
	public bool ignoreControls
	{
		get
		{
			return !global.hud.isGameControlAllowed;
		}
	}
	
	private bool isSpecial
	{
		get
		{
			// True while any set-piece or foul counter is nonzero; a single active counter is
			// enough.
			return kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || foul != 0 || penalty != 0 || shootout != 0;
		}
	}
	
	private bool isGameRunning
	{
		get
		{
			// Open play needs no goal or out phase, no set piece and no replay. Update caches the
			// result once per frame in isGameRunningCached.
			return goal == 0 && out_ == 0 && !isSpecial && !playbackModeActive;
		}
	}
	
	void Update()
	{
		// Until the synchronizer reports the match running, the intro runs and PlayerReady is sent
		// once, guarded by playerReadySent. The frame then ends early unless either side has
		// disconnected, in which case it continues into the normal update below.
		if (isOnline && !gameSynchronizer.isMatchRunning)
		{
			if (intro != 0)
			{
				timer += deltaTime;
				joypad.showButton1 = true;
				DoIntro();
			}
			else if (!playerReadySent)
 			{
				playerReadySent = true;
				gameSynchronizer.PlayerReady();
			}
			
			if (gameSynchronizer.HasLocalPlayerDisconnected() || gameSynchronizer.HasOpponentDisconnected())
			{
			}
			else
				return;
		}
		
		if (!playbackModeActive)
		{
			// All match timers stop during replay. Automatic transform syncing is turned off;
			// LateUpdate syncs by hand when a stick changes to ragdoll.
			timer += deltaTime;
			timerSound += deltaTime;
			
			life += deltaTime;
			
			timeSincePrepareKickoff += deltaTime;
			
			Physics.autoSyncTransforms = false;
		}
		
		// The joystick appears only during a kickoff phase or shootout, with no goal, foul, full
		// time or overlay and no hidden-controls state. Buttons 2 and 3 follow the joystick.
		joypad.showJoyLeft = !hideControls && goal == 0 && foul == 0 && end == 0 && (start != 0 || shootout != 0) && !hud.panelOverlay.Visible();
		joypad.showButton1 = endMatch <= 3;
		joypad.showButtons2and3 = joypad.showJoyLeft;
		
		isGameRunningCached = isGameRunning;
		
		if (intro != 0)
		{
			DoIntro();
			if (isTutor && isTutorFirstTime)
			{
				// The first tutorial run hides button 1 during the intro, overriding the value set
				// above.
				joypad.showButton1 = false;
			}
		}
		else
		{
			if (isOnline)
			{
				// When GameOnline returns false, only the referee and the end-of-period checks run
				// this frame.
				if (GameOnline())
				{
				}
				else
				{
					UpdateReferee();
					EndPeriodAndGame();
					return;
				}
			}
			else
 			{
				GameStarters();
			}
			
			
			if (!playbackModeActive)
			{
				// These steps run in this fixed order every frame outside replay, after
				// GameStarters or GameOnline.
				if (isTutor)
				{
					ShowTutor();
				}
				
				CheckBall();
				ChangeControl();
				ShowPlayerInfo();
				HandlePenalty();
				UpdateSticks();
				UpdateReferee();
				UpdateTime();
				CheckCrowdWhistle();
				EndPeriodAndGame();
			}
		}
	}
	
	void FixedUpdate()
	{
		if (playbackModeActive)
		{
			return;
		}
		
		// The ball is dribbled each physics step, before any online sync.
		DribbleBall();
		
		if (isOnline && gameSynchronizer.isMatchRunning && endMatch == 0)
		{
			// The player with the turn sends sync data each physics step until syncEndSent is set.
			// The other client starts playback once and then advances it each step.
			if (networkManager.localPlayer.hasTurn)
			{
				if (!gameSynchronizer.syncEndSent)
				{
					gameSynchronizer.SendSyncData();
				}
				syncPlaybackModeActive = false;
			}
			else
			{
				if (!gameSynchronizer.syncPlayback)
					gameSynchronizer.StartSyncPlayback();
				gameSynchronizer.SyncPlayback();
				syncPlaybackModeActive = true;
			}
		}
	}
		
	public void LateUpdate()
	{
		// The lower stand and its flag particles are shown when the main camera is disabled or
		// when the start marker's screen y is below the top edge of the screen. Otherwise both are
		// hidden, and the particles are paused rather than stopped.
		var vec = mainCamera.WorldToScreenPoint(spectatorsStart.position);
		
		if (!mainCamera.enabled || vec.y < Screen.height)
		{
			spectatorsBottom.SetActive(true);
			if (flagsParticlesBottom.isPaused)
				flagsParticlesBottom.Play();
		}
		else
		{
			spectatorsBottom.SetActive(false);
			if (flagsParticlesBottom.isPlaying)
				flagsParticlesBottom.Pause();
		}
		
		if (playbackModeActive)
		{
			return;
		}
		
		// At most one sync per frame. Only the first flagged stick is cleared, so any other
		// flagged stick triggers another sync on a later frame.
		foreach (Stick st in stick)
		{
			if (st.switchedFromPhysicToRagdoll)
			{
				st.switchedFromPhysicToRagdoll = false;
				Physics.SyncTransforms();
				break;
			}
		}
		
		if (cameraMove != null)
		{
			// The camera is moved by game code only after the intro; LateUpdateCamera runs
			// whenever the main camera is enabled.
			if (intro == 0)
			{
				MoveCamera();
			}
			if (cameraMove.GetComponent<Camera>().enabled)
			{
				cameraMove.LateUpdateCamera();
			}
		}
	}

	/// <summary>
	/// Uses the scene object "Stickman" as stick 0 and as the template for every other figure. The
	/// referee and flitzer are cloned before the loop changes stick 0, so they copy its scene state
	/// and then get KI 99 and their own roles. The flitzer starts inactive.
	/// </summary>
	private void CreateStickmen()
	{
		// stickmen
		stick = new Stick[sticks];
		
		stick[0] = GameObject.Find("Stickman").GetComponent<Stick>();
		
		// create original referee
		referee = Instantiate<Stick>(stick[0]);
		referee.KI = 99;
		referee.role = Role.Referee;
		referee.speedAttribute = 0.8f;
		referee.name = "Referee";
		referee.doStand();
		
		// create a flitzer
		flitzer = Instantiate<Stick>(stick[0]);
		flitzer.KI = 99;
		flitzer.role = Role.Flitzer;
		flitzer.speedAttribute = 1.0f;
		flitzer.name = "Flitzer";
		flitzer.doStand();
		flitzer.gameObject.SetActive(false);
		
		if (!isTutor && !pp.selectedTeam2.isAlwaysUnlocked)
		{
			// The first pick draws from 8 to 10, since Random.Range with ints excludes the upper
			// bound; later picks draw from 0 to 10. Taken slots are redrawn, so specialNumber must
			// not exceed the 11 slots or the loop cannot finish.
			int specialNumber = pp.GetRandomSpecialCharactersAmount();
			for (int i = 0; i < specialNumber; ++i)
			{
				int j;
				do {
					j = UnityEngine.Random.Range(i == 0 ? 8 : 0, 11);
				} while (useRandomSpecialCharacter[j]);
				
				useRandomSpecialCharacter[j] = true;
			}
		}
		
		// create stickmen

		for (int i = 0; i < sticks; i++)
		{
			if (i != 0)
			{
				// Clones are made from stick 0 after its own fields were set in the first pass,
				// and every per-stick field is then overwritten below.
				stick[i] = Instantiate<Stick>(stick[0]);
			}
			
			// character number
			// id of this stickman
			stick[i].KI = i;
			
			// Staggers each stick's timers by 0.015 per index, for example 0.315 for stick 21.
			stick[i].life = i * 0.015f;
			stick[i].timerEvalRun = i * 0.015f;
			
			// team assignment Team.Team1 = 1, Team.Team2 = 2
			stick[i].team = i <= 10 ? Team.Team1 : Team.Team2;
			
			// 180 degree rotation for team2
			stick[i].rot3d = stick[i].team == Team.Team1 ? 0 : 180;
			
			// default Team: active
			stick[i].active = !isSpace && !isTutor;
			
			// activate players for special conditions (tutorial, space)
			if (isSpace)
			{
				// Ten sticks stay active in this case: 0, 2, 3, 8 and 9 from Team1 and 11, 13, 14,
				// 19 and 20 from Team2.
				switch (i)
				{
				case 0:
				case 2:
				case 3:
				case 8:
				case 9:
				case 11:
				case 13:
				case 14:
				case 19:
				case 20:
					stick[i].active = true;
					break;
				}
			}
			if (isTutor)
			{
				// The tutorial activates eight sticks: 5, 6, 8, 9 and 10 from Team1 and 11, 13 and
				// 14 from Team2.
				if (i == 5 || i == 6 || i == 8 || i == 9 || i == 10 || i == 11 || i == 13 || i == 14)
				{
					stick[i].active = true;
				}
			}
			
			// debug info
			stick[i].name = "Stickman/" + stick[i].team + "/KI:" + stick[i].KI;
			
			stick[i].doStand();
		}
		
		// Both teams' dresses are OR-ed into two flags. Dress 0 uses the team's home settings and
		// dress 1 its away settings. Dress 2 always marks dark and dress 5 always marks yellow,
		// because randomizeReferee is always true.
		bool yellowForReferee = false;
		bool darkForReferee = false;
		bool randomizeReferee = true;

		if (pp.selectedTeam1.selectedMaterialTeam1 == pp.selectedTeam1.materialDresses[0])
		{
			yellowForReferee |= pp.selectedTeam1.yellowUsedForHome;
			darkForReferee |= pp.selectedTeam1.darkUsedForHome;
		}
		else if (pp.selectedTeam1.selectedMaterialTeam1 == pp.selectedTeam1.materialDresses[1])
		{
			yellowForReferee |= pp.selectedTeam1.yellowUsedForAway;
			darkForReferee |= pp.selectedTeam1.darkUsedForAway;
		}
		else if (pp.selectedTeam1.selectedMaterialTeam1 == pp.selectedTeam1.materialDresses[2])
		{
			darkForReferee |= randomizeReferee;
		}
		else if (pp.selectedTeam1.selectedMaterialTeam1 == pp.selectedTeam1.materialDresses[5])
		{
			yellowForReferee |= randomizeReferee;
		}
		
		if (pp.selectedTeam2.selectedMaterialTeam2 == pp.selectedTeam2.materialDresses[0])
		{
			yellowForReferee |= pp.selectedTeam2.yellowUsedForHome;
			darkForReferee |= pp.selectedTeam2.darkUsedForHome;
		}
		else if (pp.selectedTeam2.selectedMaterialTeam2 == pp.selectedTeam2.materialDresses[1])
		{
			yellowForReferee |= pp.selectedTeam2.yellowUsedForAway;
			darkForReferee |= pp.selectedTeam2.darkUsedForAway;
		}
		else if (pp.selectedTeam2.selectedMaterialTeam2 == pp.selectedTeam2.materialDresses[2])
		{
			darkForReferee |= randomizeReferee;
		}
		else if (pp.selectedTeam2.selectedMaterialTeam2 == pp.selectedTeam2.materialDresses[5])
		{
			yellowForReferee |= randomizeReferee;
		}
		
		// select referee material color
		if (!yellowForReferee)
		{
			referee.SetMaterial(pp.refereeYellow);
		}
		else if (!darkForReferee)
		{
			referee.SetMaterial(pp.refereeGray);
		}
		else
		{
			referee.SetMaterial(pp.refereePink);
		}
		
		
		// Both cards hang from the referee's right hand at the same local offset and rotation, so
		// either shows in the same place. RefHideCard then starts the referee with no card
		// visible.
		yellowCard.SetParent(referee.animatedCharacter.transformRightHand);
		yellowCard.localPosition = new Vector3(0.157f, 0.033f, 0.086f);
		yellowCard.localRotation = Quaternion.Euler(0, 158, 79);
		
		redCard.SetParent(referee.animatedCharacter.transformRightHand);
		redCard.localPosition = new Vector3(0.157f, 0.033f, 0.086f);
		redCard.localRotation = Quaternion.Euler(0, 158, 79);
		
		referee.RefHideCard();
	}
}
