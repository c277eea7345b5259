using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online match's protocol over NetworkManager's RPCs. The side holding the turn streams its
/// players, ball and sounds each physics step until the turn ends (a goal, a stoppage, a lost ball
/// or its time running out); the other side plays the stream back, seen from its end of the pitch,
/// and takes the turn once the end of it has been played. Readiness, time over, final scores and
/// leaving are announced the same way.
/// </summary>
public class GameSynchronizer : MonoBehaviour, INetworkManagerListener
{
	/// <summary>
	/// One received step of the opponent's turn, or the end of the turn.
	/// </summary>
	public class SyncFrame
	{
		public float time;
		// Per stick its x, y, z and heading, then the ball's x, y, z and rotation x, y, z, w.
		public float[] values;
		public int[] animations;
		public string audioName;
		public float audioVolume;
		public bool end;
		public Game.Out reason;
	}

	private const string rpcReady = "GameSyncReady";
	private const string rpcData = "GameSyncData";
	private const string rpcEnd = "GameSyncEnd";
	private const string rpcTimeOver = "GameSyncTimeOver";
	private const string rpcFinalScore = "GameSyncFinalScore";
	private const string rpcLeave = "GameSyncLeave";

	// The opponent's pitch is this side's turned half way round.
	private static readonly Quaternion mirror = Quaternion.Euler(0f, 180f, 0f);

	public bool isMatchRunning;
	public bool syncEndSent;
	public bool syncPlayback;
	public string syncAudioName = string.Empty;
	public Dictionary<string, AudioClip> syncAudioClips = new Dictionary<string, AudioClip>();
	public List<SyncFrame> syncData = new List<SyncFrame>();
	public float maxSyncTimeReceived;

	/// <summary>
	/// How long TrySummary waits for the opponent's final score.
	/// </summary>
	public float summaryTimeout = 5f;

	private float syncAudioVolume = 1f;
	private float sendTime;
	private float playbackTime;
	private bool leftGame;
	private bool opponentLeft;
	private bool finalScoreReceived;
	private bool listening;
	private float summaryWaitUntil;
	private bool summaryDone;
	private bool localDropped;

	private NetworkManager networkManager
	{
		get { return GameEngineSingleton<NetworkManager>.Instance; }
	}

	private void Start()
	{
		networkManager.AddListener(this);
		listening = true;
	}

	private void OnDestroy()
	{
		if (listening)
		{
			networkManager.RemoveListener(this);
		}
	}

	private void Update()
	{
		if (summaryWaitUntil != 0f && !summaryDone)
		{
			TrySummary(false);
		}
	}

	public void PlayerReady()
	{
		networkManager.localPlayer.isReady = true;
		networkManager.SendRPC(rpcReady, null, PhotonTargets.Others);
		isMatchRunning = networkManager.opponentPlayer.isReady;
	}

	public bool HasLocalPlayerDisconnected()
	{
		return leftGame || !networkManager.IsConnected();
	}

	public bool HasOpponentDisconnected()
	{
		NetworkPlayer opponent = networkManager.opponentPlayer;
		return opponentLeft || opponent == null || opponent.connectionState == GameEngineNetworkPlayer.ConnectionState.Disconnected;
	}

	/// <summary>
	/// Sends this physics step of the turn with the sound asked for since the last one.
	/// </summary>
	public void SendSyncData()
	{
		Game game = Global.global.game;
		sendTime += Time.deltaTime;
		float[] values = new float[game.sticks * 4 + 7];
		int[] animations = new int[game.sticks];
		for (int i = 0; i < game.sticks; i++)
		{
			Stick stick = game.stick[i];
			values[i * 4] = stick.pos3d.x;
			values[i * 4 + 1] = stick.pos3d.y;
			values[i * 4 + 2] = stick.pos3d.z;
			values[i * 4 + 3] = stick.rot3dnow;
			animations[i] = (int)stick.animationStateSendOnline;
			stick.animationStateSendOnline = Stick.AnimationState.None;
		}
		int b = game.sticks * 4;
		Transform ball = game.ball.transform;
		values[b] = ball.position.x;
		values[b + 1] = ball.position.y;
		values[b + 2] = ball.position.z;
		values[b + 3] = ball.rotation.x;
		values[b + 4] = ball.rotation.y;
		values[b + 5] = ball.rotation.z;
		values[b + 6] = ball.rotation.w;
		networkManager.SendRPC(rpcData, new object[] { sendTime, values, animations, syncAudioName, syncAudioVolume }, PhotonTargets.Others);
		syncAudioName = string.Empty;
	}

	public void StartSyncPlayback()
	{
		syncPlayback = true;
		playbackTime = 0f;
	}

	/// <summary>
	/// Plays the received steps up to the playback clock, which never runs ahead of the data.
	/// </summary>
	public void SyncPlayback()
	{
		playbackTime = Mathf.Min(playbackTime + Time.deltaTime, maxSyncTimeReceived);
		while (syncData.Count > 0 && syncData[0].time <= playbackTime)
		{
			SyncFrame frame = syncData[0];
			syncData.RemoveAt(0);
			if (frame.end)
			{
				EndOfTurnPlayed(frame.reason);
				return;
			}
			PlayFrame(frame);
		}
	}

	/// <summary>
	/// Sets the sound sent with the next step; an empty name clears it.
	/// </summary>
	public void AudioToSync(string audioName, float volume)
	{
		syncAudioName = audioName;
		syncAudioVolume = volume;
	}

	public void TimeOver()
	{
		NetworkPlayer local = networkManager.localPlayer;
		local.timer = 0f;
		local.timeOver = true;
		local.hasFinished = true;
		networkManager.SendRPC(rpcTimeOver, null, PhotonTargets.Others);
	}

	public void SendFinalScore(int score, int shots, int passes, int passesCompleted, int corners)
	{
		networkManager.SendRPC(rpcFinalScore, new int[] { score, shots, passes, passesCompleted, corners }, PhotonTargets.Others);
	}

	/// <summary>
	/// Puts the match's result in the profile once the opponent's final score is in, the opponent
	/// is gone, the wait has run out or force is set; until then Update tries again.
	/// </summary>
	public void TrySummary(bool force)
	{
		if (summaryDone)
		{
			return;
		}
		if (summaryWaitUntil == 0f)
		{
			summaryWaitUntil = Time.realtimeSinceStartup + summaryTimeout;
			// Taken now, before the end of the match disconnects on purpose.
			localDropped = HasLocalPlayerDisconnected() && !leftGame;
		}
		if (!force && !finalScoreReceived && !HasOpponentDisconnected() && Time.realtimeSinceStartup < summaryWaitUntil)
		{
			return;
		}
		summaryDone = true;
		GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
		pp.matchResults.score[1] = networkManager.localPlayer.score.Value;
		if (!finalScoreReceived)
		{
			pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
		}
		pp.multiplayerResult = new MultiplayerResult();
		pp.multiplayerResult.refundableDisconnect = localDropped;
	}

	/// <summary>
	/// Ends the local turn. The turn passes to the opponent, or, once the opponent has finished or
	/// gone, stays here and goes on from the stoppage.
	/// </summary>
	public void SendSyncEnd(Game.Out reason)
	{
		if (syncEndSent)
		{
			return;
		}
		syncEndSent = true;
		networkManager.SendRPC(rpcEnd, new object[] { sendTime, (int)reason }, PhotonTargets.Others);
		Game game = Global.global.game;
		if (networkManager.opponentPlayer.hasFinished || HasOpponentDisconnected())
		{
			game.ResetForChangeTurn(Game.Out.OnlineNoTurnChange);
			return;
		}
		networkManager.localPlayer.hasTurn = false;
		networkManager.opponentPlayer.hasTurn = true;
		game.ResetForChangeTurn(reason);
	}

	/// <summary>
	/// Starts a turn afresh: nothing sent, nothing received, no playback.
	/// </summary>
	public void ResetSync()
	{
		syncEndSent = false;
		syncPlayback = false;
		sendTime = 0f;
		playbackTime = 0f;
		maxSyncTimeReceived = 0f;
		syncData.Clear();
	}

	/// <summary>
	/// Leaves the match room after delay seconds, telling the opponent first if asked.
	/// </summary>
	public void LeaveGame(float delay, bool notifyOpponent)
	{
		leftGame = true;
		if (notifyOpponent)
		{
			networkManager.SendRPC(rpcLeave, null, PhotonTargets.Others);
		}
		if (delay > 0f)
		{
			Invoke("LeaveRoom", delay);
		}
		else
		{
			LeaveRoom();
		}
	}

	private void LeaveRoom()
	{
		networkManager.LeaveRoom();
	}

	/// <summary>
	/// The opponent's team 1 is this side's team 2, so stick i plays stick i + 11 and every place is
	/// turned round the centre spot.
	/// </summary>
	private void PlayFrame(SyncFrame frame)
	{
		Game game = Global.global.game;
		float[] v = frame.values;
		for (int i = 0; i < game.sticks; i++)
		{
			Stick stick = game.stick[(i + game.sticks / 2) % game.sticks];
			stick.pos3d = new Vector3(-v[i * 4], v[i * 4 + 1], -v[i * 4 + 2]);
			stick.rot3d = v[i * 4 + 3] + 180f;
			Stick.AnimationState animation = (Stick.AnimationState)frame.animations[i];
			if (animation != Stick.AnimationState.None && animation != Stick.AnimationState.Unknown)
			{
				stick.SetAnimationStateFromOnline(animation);
			}
		}
		int b = game.sticks * 4;
		game.ball.transform.position = new Vector3(-v[b], v[b + 1], -v[b + 2]);
		game.ball.transform.rotation = mirror * new Quaternion(v[b + 3], v[b + 4], v[b + 5], v[b + 6]);
		game.ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		AudioClip clip;
		if (!string.IsNullOrEmpty(frame.audioName) && syncAudioClips.TryGetValue(frame.audioName, out clip))
		{
			Game.recorder.RecordAudioClip(clip, frame.audioVolume);
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, frame.audioVolume);
		}
	}

	/// <summary>
	/// The opponent's turn has been played to its end: the turn comes here, unless this side has
	/// finished and the opponent plays on alone with a new stream.
	/// </summary>
	private void EndOfTurnPlayed(Game.Out reason)
	{
		playbackTime = 0f;
		maxSyncTimeReceived = 0f;
		foreach (SyncFrame frame in syncData)
		{
			if (frame.end)
			{
				break;
			}
			maxSyncTimeReceived = Mathf.Max(maxSyncTimeReceived, frame.time);
		}
		if (networkManager.localPlayer.hasFinished)
		{
			return;
		}
		networkManager.localPlayer.hasTurn = true;
		networkManager.opponentPlayer.hasTurn = false;
		Global.global.game.ResetForChangeTurn(reason);
	}

	public void OnNetworkRPC(string message, object param)
	{
		NetworkPlayer opponent = networkManager.opponentPlayer;
		switch (message)
		{
			case rpcReady:
				// A side that was ready first answers once, in case its own message came before the
				// opponent's scene was listening.
				bool firstReady = !opponent.isReady;
				opponent.isReady = true;
				if (firstReady && networkManager.localPlayer.isReady)
				{
					networkManager.SendRPC(rpcReady, null, PhotonTargets.Others);
				}
				isMatchRunning = networkManager.localPlayer.isReady;
				break;
			case rpcData:
			{
				object[] data = (object[])param;
				SyncFrame frame = new SyncFrame();
				frame.time = (float)data[0];
				frame.values = (float[])data[1];
				frame.animations = (int[])data[2];
				frame.audioName = (string)data[3];
				frame.audioVolume = (float)data[4];
				syncData.Add(frame);
				maxSyncTimeReceived = Mathf.Max(maxSyncTimeReceived, frame.time);
				break;
			}
			case rpcEnd:
			{
				object[] data = (object[])param;
				SyncFrame frame = new SyncFrame();
				frame.time = (float)data[0];
				frame.end = true;
				frame.reason = (Game.Out)(int)data[1];
				syncData.Add(frame);
				maxSyncTimeReceived = Mathf.Max(maxSyncTimeReceived, frame.time);
				break;
			}
			case rpcTimeOver:
				opponent.timer = 0f;
				opponent.timeOver = true;
				opponent.hasFinished = true;
				break;
			case rpcFinalScore:
			{
				// Slot 2 of the match results is always the opponent.
				int[] values = (int[])param;
				MatchResult results = GameEngineSingleton<GameProfile>.Instance.matchResults;
				results.score[2] = values[0];
				results.shotsOnGoal[2] = values[1];
				results.passes[2] = values[2];
				results.passesCompleted[2] = values[3];
				results.corners[2] = values[4];
				finalScoreReceived = true;
				break;
			}
			case rpcLeave:
				opponentLeft = true;
				break;
		}
	}

	public void OnNetworkConnected()
	{
	}

	public void OnNetworkConnectedMaster()
	{
	}

	public void OnNetworkDisconnected()
	{
	}

	public void OnNetworkConnectFailed(DisconnectCause cause)
	{
	}

	public void OnNetworkLobbyJoined(string name)
	{
	}

	public void OnNetworkLobbyStatisticsUpdated()
	{
	}

	public void OnLeftRoom()
	{
	}

	public void OnNetworkRoomJoinRandomFailed(int errorCode)
	{
	}

	public void OnNetworkRoomJoinFailed(int errorCode)
	{
	}

	public void OnNetworkRoomJoined()
	{
	}

	public void OnNetworkPlayerJoined(NetworkPlayer player)
	{
	}

	public void OnNetworkPlayerDisconnected(NetworkPlayer player)
	{
	}

	public void OnChatConnected()
	{
	}

	public void OnChatGetMessages(string channelName, string[] senders, object[] messages)
	{
	}

	public void OnChatPrivateMessage(GameEngineChatMessage chatMessage)
	{
	}

	public void OnChatOnlineStatusChanged(GameEngineChatFriend friend)
	{
	}

	public void OnMatchPropertiesReceived()
	{
	}

	public void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest)
	{
	}

	public void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest)
	{
	}

	public void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest, string reason)
	{
	}
}
