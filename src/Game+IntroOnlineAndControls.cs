/*
 * Runs the pre-match intro, the per-frame turn logic of an online match, and the bookkeeping that
 * binds controller slots to players. The intro is a step machine driven by the `intro` counter and
 * the shared `timer`: it plays the intro camera timeline, then shows up to three top players per
 * team on cards, then hands over to kickoff through EndIntro. Online play alternates turns between
 * the two sides; GameOnline counts down each side's clock and ends the match on time-out or
 * disconnect, and ResetForChangeTurn prepares the restart when the turn passes. Distance helpers
 * read a precomputed lookup table, so InitDistanceTable must run before any of them.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Called repeatedly while an intro is running; each step is a separate `if`, not an `else if`,
	/// so a step that advances `intro` lets the next step's block run in the same call. A skip at
	/// step 2 can therefore pass through steps 3 and 4 in one frame.
	/// </summary>
	private void DoIntro()
	{
		// Step 1 runs once: it fixes every stick's facing, sets the two team flags and starts the
		// intro timeline.
		if (intro == 1) {
			PrepareStartup();
			foreach (Stick st in this.stick) {
				st.rot3d = (st.rot3dnow = 90f);
				st.rotationFixed = true;
			}
			// A custom logo texture goes straight onto the flag material; otherwise the default
			// logo path is loaded through the HUD sprite resource, which calls OnTeamLogoLoaded
			// when it finishes.
			if (pp.selectedTeam1 != null) {
				if (pp.selectedTeam1.customLogo != null) {
					teamFlagLeft.GetComponent<SkinnedMeshRenderer>().material.mainTexture = pp.selectedTeam1.customLogo.texture;
				} else {
					hud.spriteResourceTeamFlagLeft.spritePath = pp.selectedTeam1.logoDefaultPath;
					hud.spriteResourceTeamFlagLeft.onCompleted = OnTeamLogoLoaded;
				}
			}
			if (pp.selectedTeam2 != null) {
				if (pp.selectedTeam2.customLogo != null) {
					teamFlagRight.GetComponent<SkinnedMeshRenderer>().material.mainTexture = pp.selectedTeam2.customLogo.texture;
				} else {
					hud.spriteResourceTeamFlagRight.spritePath = pp.selectedTeam2.logoDefaultPath;
					hud.spriteResourceTeamFlagRight.onCompleted = OnTeamLogoLoaded;
				}
			}
			cameraMove.Follow(ball.gameObject, 0f, 0f, cameraMove.basePos.y, cameraMove.basePos.z, 0f);
			cameraMove.GetComponent<Camera>().enabled = false;
			cameraIntro.enabled = true;
			cameraIntro.GetComponent<PlayableDirector>().Play();
			NextStep(ref intro);
			// Setting userQuit here makes the step-2 exit condition below true in this same call,
			// so the timeline is stopped as soon as it starts.
			if (skipIntroStep1) {
				userQuit = true;
			}
		}
		// For the first second of the intro, presses are cleared so a button still held from the
		// menu does not count as a skip.
		if (intro <= 1 && timer < 1f) {
			joypad.ButtonReset(0, true);
		}
		if (intro == 2) {
			// The skip press is refused only in a first-time tutorial whose profile does not allow
			// skipping it.
			if (joypad.ButtonPush(0, true, Team.NotSet) && (!isTutor || !isTutorFirstTime || GameEngineSingleton<GameProfile>.Instance.AllowSkipFirstTutorial())) {
				joypad.ButtonReset(0, true);
				userQuit = true;
				timer = 1f;
			}
		}
		bool timelinePlaying = cameraIntro.GetComponent<PlayableDirector>().state == PlayState.Playing;
		// `&&` binds tighter than `||`, so userQuit alone is enough to leave step 2; otherwise it
		// waits until more than 2 seconds have passed and the timeline has stopped playing.
		if (intro == 2 && timer > 2f && !timelinePlaying || userQuit) {
			teamFlagRight.SetActive(false);
			teamFlagLeft.SetActive(false);
			cameraIntro.GetComponent<PlayableDirector>().Stop();
			cameraIntro.enabled = false;
			cameraTopPlayers.gameObject.SetActive(true);
			topPlayersTransform.gameObject.SetActive(true);
			// Indices 0 to 10 are read as the left team and 11 to 21 as the right, so `stick` must
			// hold at least 22 entries; only special characters qualify for a card.
			for (int i = 0; i < 11; i++) {
				if (stick[i].isSpecialCharacter) {
					topList1.Add(stick[i]);
				}
			}
			// The lambda names its arguments (y, x) and returns x minus y, so the list is sorted
			// by speed plus shooting, highest first. Example: sums of 1.5 and 1.2 give (1.5 - 1.2)
			// * 100 = 30, so the 1.5 player comes first; differences under 0.01 truncate to 0 and
			// count as ties.
			topList1.Sort((Stick y, Stick x) => (int)((float)((x.speedAttribute + x.shootingAttribute) - (y.speedAttribute + y.shootingAttribute)) * 100f));
			// Keeps the three best; a team with fewer special characters keeps all of them,
			// possibly none.
			while (topList1.Count > 3) {
				topList1.RemoveAt(topList1.Count - 1);
			}
			for (int j = 11; j < 22; j++) {
				if (stick[j].isSpecialCharacter) {
					topList2.Add(stick[j]);
				}
			}
			topList2.Sort((Stick y, Stick x) => (int)((float)((x.speedAttribute + x.shootingAttribute) - (y.speedAttribute + y.shootingAttribute)) * 100f));
			while (topList2.Count > 3) {
				topList2.RemoveAt(topList2.Count - 1);
			}
			userQuit = false;
			NextStep(ref intro);
		}
		// Step 3 builds the card display: every stick is hidden below the pitch in pose mode and
		// drawn with the shader taken from the first goal's material.
		if (intro == 3) {
			hud.ShowPanelTopBar(true);
			foreach (Stick st in stick) {
				st.transform.SetY(-10f);
				st.poseMode = true;
				st.visualParts.gameObject.SetActive(false);
				st.SetShader(goals[0].GetComponent<MeshRenderer>().material.shader);
			}
			// Pass k = 1 fills the left cards and k = 2 the right cards, so `cards` gets
			// CardLeft1..3 at indices 0 to 2 and CardRight1..3 at indices 3 to 5.
			for (int k = 1; k <= 2; k++) {
				int cardNumber = 0;
				for (cardNumber = 1; cardNumber <= 3; cardNumber++) {
					Transform card = topPlayersTransform.Find((k != 1) ? ("CardRight" + cardNumber) : ("CardLeft" + cardNumber));
					cards.Add(card);
				}
				cardsTitle = topPlayersTransform.Find("TitleBack");
				cardNumber = 0;
				// The chosen players are written onto cards in rank order starting at that side's
				// first index; cardNumber counts them so that cards with no player are hidden
				// below.
				int cardIndex = (k != 1) ? 3 : 0;
				foreach (Stick topPlayer in (k != 1) ? topList2 : topList1) {
					topPlayer.transform.localScale = new Vector3(2.25f, 2.25f, 2.25f);
					topPlayer.animatedCharacter.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
					Component card = cards[cardIndex++];
					card.GetComponent<SpriteRenderer>().sprite = topPlayer.characterDefinition.itemSpriteBackground;
					card.GetComponentInChildren<TextMeshPro>().text = topPlayer.playerName;
					cardNumber++;
				}
				if (k == 1) {
					cards[0].gameObject.SetActive(cardNumber >= 1);
					cards[1].gameObject.SetActive(cardNumber >= 2);
					cards[2].gameObject.SetActive(cardNumber >= 3);
				} else if (k == 2) {
					cards[3].gameObject.SetActive(cardNumber >= 1);
					cards[4].gameObject.SetActive(cardNumber >= 2);
					cards[5].gameObject.SetActive(cardNumber >= 3);
				}
			}
			// Each card and the title are moved away and tweened back to where they were over 0.75
			// seconds: the title starts at (0, 2, 35), and a card at x = 4 starts at (12, 2, -35).
			Vector3 position = cardsTitle.position;
			cardsTitle.transform.position = new Vector3(0f, 2f, 35f);
			iTween.MoveTo(cardsTitle.gameObject, position, 0.75f);
			foreach (Transform card in cards) {
				position = card.position;
				card.transform.position = new Vector3(position.x * 3f, 2f, -35f);
				iTween.MoveTo(card.gameObject, position, 0.75f);
			}
			PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1f);
			NextStep(ref intro);
		}
		// Step 4 runs every frame and keeps each top player 7 units up and 3.5 units in front of
		// its card's current position, so the players follow the cards while they slide in.
		if (intro == 4) {
			for (int l = 1; l <= 2; l++) {
				int cardIndex = (l != 1) ? 3 : 0;
				foreach (Stick topPlayer in (l != 1) ? topList2 : topList1) {
					Transform card = cards[cardIndex++];
					topPlayer.transform.position = new Vector3(card.position.x, 7f, card.position.z - 3.5f);
				}
			}
		}
		// With no special characters on either side there is nothing to show, so the card step
		// ends at once.
		if (intro == 4 && topList1.Count == 0 && topList2.Count == 0) {
			userQuit = true;
		}
		// The 0.1-second guard stops the press that skipped step 2 from also ending this step.
		if (intro == 4 && timer > 0.1f && joypad.ButtonPush(0, true, Team.NotSet)) {
			joypad.ButtonReset(0, true);
			userQuit = true;
		}
		// The card display ends after 10 seconds, or after 999 in a debug build, unless the user
		// skips first.
		if (intro == 4 && (timer > (!pp.isDebugBuild ? 10f : 999f) || userQuit)) {
			joypad.ButtonReset(0, true);
			EndIntro();
			foreach (Stick st in stick) {
				st.transform.localScale = new Vector3(1f, 1f, 1f);
				st.animatedCharacter.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				st.poseMode = false;
				st.visualParts.gameObject.SetActive(true);
				st.SetOriginalShader();
			}
			// On a skip each stick is snapped to its run target, so no one is seen running into
			// position.
			if (userQuit) {
				foreach (Stick st in stick) {
					st.pos3d = st.runTo;
				}
			}
		}
	}

	/// <summary>
	/// Clears the intro state, sets up the kickoff and swaps from the intro cameras to the match
	/// camera with its first camera setting.
	/// </summary>
	private void EndIntro()
	{
		intro = 0;
		timer = 0f;
		// Online, only the side holding the turn prepares the kickoff; the other side sets every
		// stick's target depth to its current depth so no one runs along that axis.
		if (isOnline) {
			if (networkManager.localPlayer.hasTurn) {
				PrepareKickoffOnline();
			} else {
				foreach (Stick st in this.stick) {
					st.runTo.z = st.pos3d.z;
				}
			}
		} else if (shootout == 0) {
			// A shootout starts with the penalty Start has already prepared, not with a kickoff.
			PrepareKickoff();
		}
		GameObject.Find("Clouds").SetActive(false);
		stadium.ShowHiddenParts(false);
		topPlayersTransform.gameObject.SetActive(false);
		cameraIntro.GetComponent<PlayableDirector>().Stop();
		cameraIntro.enabled = false;
		cameraTopPlayers.gameObject.SetActive(false);
		cameraMove.GetComponent<Camera>().enabled = true;
		cameraMove.lerpFactor = 0.5f;
		ActivateCameraSetting(1);
		foreach (Stick st in stick) {
			st.dontRun = false;
			st.rotationFixed = false;
		}
		spectatorsTop.SetActive(false);
		flagsParticlesTop.gameObject.SetActive(false);
		spectatorsBottom.SetActive(true);
		hud.PlaySwipeImage();
		hud.ShowPanelTopBar(true);
	}

	/// <summary>
	/// Counts up once, after half a second of `timer`; later calls leave tutorShown unchanged.
	/// </summary>
	private void ShowTutor()
	{
		if (tutorShown == 0 && timer > 0.5f) {
			tutorShown++;
		}
	}

	/// <summary>
	/// Per-frame online logic. Returns false when the match is not running or the local player may
	/// not act this frame, and true when play should go on, including after the match has ended.
	/// </summary>
	private bool GameOnline()
	{
		// Movement and button controls are shown only while the local player holds the turn, has
		// not finished and controls are not hidden.
		joypad.showJoyLeft = (!hideControls && networkManager.localPlayer.hasTurn && !networkManager.localPlayer.hasFinished);
		joypad.showButton1 = joypad.showJoyLeft;
		joypad.showButtons2and3 = joypad.showJoyLeft;
		// Slot 1 of the match results is the local player and slot 2 the opponent: the local score
		// is published to the network value, and the opponent's network value is copied back.
		networkManager.localPlayer.score.Value = pp.matchResults.score[1];
		pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
		// A disconnect is reported once, while endMatch is still 0: the give-up flag is set, the
		// whistle played and the final statistics sent.
		if (gameSynchronizer.HasLocalPlayerDisconnected() && endMatch == 0) {
			pp.matchResults.score[1] = networkManager.localPlayer.score.Value;
			pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
			pp.matchResults.didGiveUp = true;
			PlayWhistle(Whistle.GameEnd, 1f);
			gameSynchronizer.TimeOver();
			gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
		}
		if (gameSynchronizer.HasOpponentDisconnected() && endMatch == 0) {
			pp.matchResults.score[1] = networkManager.localPlayer.score.Value;
			pp.matchResults.score[2] = networkManager.opponentPlayer.score.Value;
			pp.matchResults.didGiveUpRemote = true;
			PlayWhistle(Whistle.GameEnd, 1f);
			gameSynchronizer.TimeOver();
			gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
		}
		// The match ends when both players have finished or either side has disconnected; the
		// endMatch guard makes this setup run only once.
		if (networkManager.localPlayer.hasFinished && networkManager.opponentPlayer.hasFinished || gameSynchronizer.HasLocalPlayerDisconnected() || gameSynchronizer.HasOpponentDisconnected()) {
			if (endMatch == 0) {
				ball.fixedPos = Vector3.zero;
				end = 1;
				endMatch = 1;
				period = 2;
				timer = 0f;
				networkManager.localPlayer.hasTurn = true;
				networkManager.opponentPlayer.hasTurn = true;
				syncPlaybackModeActive = false;
				gameSynchronizer.TrySummary(false);
			}
		}
		if (!gameSynchronizer.isMatchRunning) {
			return false;
		}
		start = 1;
		if (endMatch != 0) {
			return true;
		}
		// The opponent's clock runs only once more than 1 unit of sync time has been received;
		// timers drop by deltaTimeFactor per frame, about 60 per second, and are clamped at zero.
		if (networkManager.opponentPlayer.hasTurn && gameSynchronizer.maxSyncTimeReceived > 1f) {
			networkManager.opponentPlayer.timer -= 1f * deltaTimeFactor;
		}
		if (networkManager.opponentPlayer.timer < 0f) {
			networkManager.opponentPlayer.timer = 0f;
		}
		// Past this point the local player holds the turn, so the team computed below is always
		// team 1.
		if (!networkManager.localPlayer.hasTurn || networkManager.localPlayer.hasFinished) {
			hud.HidePlayerInfo(true, true);
			return false;
		}
		if (networkManager.localPlayer.hasTurn && !gameSynchronizer.syncEndSent) {
			networkManager.localPlayer.timer -= 1f * deltaTimeFactor;
		}
		if (networkManager.localPlayer.timer < 0f) {
			networkManager.localPlayer.timer = 0f;
		}
		// When the local clock reaches zero the turn is closed: the whistle plays, the final score
		// is sent and the sync is ended with the time-up reason.
		if (networkManager.localPlayer.timer <= 0f && !networkManager.localPlayer.hasFinished) {
			PlayWhistle(Whistle.GameEnd, 1f);
			gameSynchronizer.TimeOver();
			gameSynchronizer.SendFinalScore(networkManager.localPlayer.score.Value, pp.matchResults.shotsOnGoal[1], pp.matchResults.passes[1], pp.matchResults.passesCompleted[1], pp.matchResults.corners[1]);
			gameSynchronizer.SendSyncEnd(Out.OnlineTimeup);
		}
		HasCtrl(hasBall, true);
		Team team = (Team)((!networkManager.localPlayer.hasTurn) ? 2 : 1);
		// If a stick of the other team has gained the ball during the local turn, play stops, the
		// ball is reset where it is and an intervention whistle plays.
		if (out_ == 0 && hasBall != -1 && stick[hasBall].team != team) {
			out_ = 40;
			timer = 0f;
			ball.Reset(ball.x, ball.y, ball.z);
			PlayWhistle(Whistle.Intervention, 1f);
		}
		if (out_ == Outofkick.LeftCorner && timer > 0.8f) {
			PrepareCorner();
			TeleportHasball();
		}
		// One second after a goal or an out, the turn's sync is closed with that reason.
		if ((goal != 0 && timer > 1f) || (out_ != 0 && timer > 1f)) {
			gameSynchronizer.SendSyncEnd((Out)((goal != 0) ? 42 : out_));
		}
		if (kickoff != 0 && timer < 0.5f) {
			joypad.Reset();
		}
		// Jumping timer to 1 makes this window fire only once per kickoff, so the whistle is not
		// repeated.
		if (kickoff != 0 && timer >= 0.5f && timer < 1f) {
			timer = 1f;
			start = 1;
			joypad.ButtonReset(0, true);
			PlayWhistle(Whistle.KickOff, 0.3f);
		}
		// During any set piece, presses are cleared for the first 1.5 seconds; after 5 seconds, or
		// 3 in demo mode, button1 is set to -1.
		if (kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || penalty != 0) {
			if (timer <= 1.5f) {
				joypad.ButtonReset(0, true);
			} else if ((pp.demo && timer > 3f) || (!pp.demo && timer > 5f)) {
				joypad.button1 = -1;
			}
		}
		return true;
	}

	/// <summary>
	/// Called when the turn passes. If the local player takes the turn, it prepares the restart
	/// that matches the reason; otherwise it only shows the waiting state.
	/// </summary>
	public void ResetForChangeTurn(Out reasonTurnChange)
	{
		// Each panel is turned off and then set, so one that stays active is disabled and enabled
		// again.
		hud.panelTurnPlay.gameObject.SetActive(false);
		hud.panelTurnPlay.gameObject.SetActive(networkManager.localPlayer.hasTurn);
		hud.panelTurnWait.gameObject.SetActive(false);
		hud.panelTurnWait.gameObject.SetActive(!networkManager.localPlayer.hasTurn);
		// With no explicit reason the restart is taken from the last out: a Corner2 becomes a
		// Goalkick1 restart and a Goalkick2 becomes a kickoff through NotSet.
		if (networkManager.localPlayer.hasTurn && reasonTurnChange == Out.OnlineNoTurnChange) {
			reasonTurnChange = (Out)out_;
			if (reasonTurnChange == Out.Corner2) {
				reasonTurnChange = Out.Goalkick1;
			}
			if (reasonTurnChange == Out.Goalkick2) {
				reasonTurnChange = Out.NotSet;
			}
		}
		// The stop state is cleared before the Prepare call, which sets its own state afresh.
		out_ = (goal = (foul = 0));
		kickoff = (goalkick = (corner = (throwin = 0)));
		ball.fixedPos = Vector3.zero;
		if (networkManager.localPlayer.hasTurn) {
			if (pp.isDebugBuild) {
				Log(reasonTurnChange.ToString(), true);
			}
			gameSynchronizer.ResetSync();
			gameSynchronizer.AudioToSync(string.Empty, 1f);
			// Any reason not listed in these branches falls through to a free kick.
			if (reasonTurnChange == Out.NotSet || reasonTurnChange == Out.OnlineGoal) {
				PrepareKickoffOnline();
			} else if (reasonTurnChange == Out.Goalkick1 || reasonTurnChange == Out.Goalkick2) {
				PrepareGoalkickOnline();
			} else if (reasonTurnChange == Out.Corner1 || reasonTurnChange == Out.Corner2) {
				PrepareCornerOnline();
			} else if (reasonTurnChange == Out.Throwin1 || reasonTurnChange == Out.Throwin2) {
				PrepareThrowInOnline();
			} else {
				PrepareFreekickOnline();
			}
			Global.global.hud.playerInfoRight.speechBubble.Hide();
		} else {
			// The waiting side shows a speech bubble with a duration of 999.
			Global.global.hud.playerInfoRight.speechBubble.Show("看我玩!", 999f);
		}
	}

	/// <summary>
	/// Moves every stick to its run target on the ground plane at once; only x and z are copied, so
	/// height is kept.
	/// </summary>
	private void Teleport()
	{
		foreach (Stick st in this.stick) {
			st.pos3d.x = st.runTo.x;
			st.pos3d.z = st.runTo.z;
			st.transform.position = st.pos3d;
		}
	}

	private void TeleportHasball()
	{
		if (hasBall == -1) {
			return;
		}
		Stick carrier = this.stick[hasBall];
		carrier.pos3d.x = carrier.runTo.x;
		carrier.pos3d.z = carrier.runTo.z;
		carrier.transform.position = carrier.pos3d;
	}

	private void PrepareKickoffOnline()
	{
		goal = 0;
		PrepareKickoff();
		Teleport();
	}

	/// <summary>
	/// The foul spot is the ball's position, clamped to x in [-48, HALFZ] and z in [-24, 24]; a
	/// ball at z = 30 gives a spot at z = 24.
	/// </summary>
	private void PrepareFreekickOnline()
	{
		foul = 2;
		foulPos = ball.transform.position;
		foulPos.x = Mathf.Clamp(foulPos.x, -48f, Game.HALFZ);
		foulPos.z = Mathf.Clamp(foulPos.z, -24f, 24f);
		PrepareFreekick();
	}

	private void PrepareGoalkickOnline()
	{
		out_ = Outofkick.LeftShoot;
		PrepareGoalkick();
	}

	private void PrepareCornerOnline()
	{
		out_ = Outofkick.LeftCorner;
		outPos = ball.transform.position;
		PrepareCorner();
		TeleportHasball();
	}

	/// <summary>
	/// The throw-in spot is the ball's position with x clamped to [-51, 51], so a ball at x = 55 is
	/// taken in at x = 51; only the ball carrier is teleported.
	/// </summary>
	private void PrepareThrowInOnline()
	{
		out_ = Outofkick.LeftThrowIn;
		outPos = ball.transform.position;
		outPos.x = Mathf.Clamp(outPos.x, -51f, 51f);
		PrepareThrowin();
		TeleportHasball();
	}

	/// <summary>
	/// Scales per-frame steps to a 60 fps baseline: 1 at 60 fps and 2 at 30 fps.
	/// </summary>
	public static float deltaTimeFactor
	{
		get
		{
			return Game.deltaTime * 60f;
		}
	}

	public static float deltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}

	public float distToRunTo(Stick stick)
	{
		return distance(stick.pos3d.x, stick.pos3d.z, stick.runTo.x, stick.runTo.z);
	}

	private float distToRunTo(int who)
	{
		if (who == -1) {
			return 0f;
		}
		return distToRunTo(stick[who]);
	}

	public float dist2Sticks(Stick who, Stick check)
	{
		return distance(who.pos3d.x, who.pos3d.z, check.pos3d.x, check.pos3d.z);
	}

	private float dist2Sticks(int who, int check)
	{
		return dist2Sticks(stick[who], stick[check]);
	}

	public float distToBall(int who)
	{
		return distToBall(stick[who]);
	}

	public float distToBall(Stick who)
	{
		return distance(who.pos3d.x, who.pos3d.z, ball.x, ball.z);
	}

	public float distToPos(Stick who, Vector3 pos)
	{
		return distance(who.pos3d.x, who.pos3d.z, pos.x, pos.z);
	}

	/// <summary>
	/// Cell [i, j] holds the length of (i * 0.1, j * 0.1), so distances are looked up in 0.1-unit
	/// steps instead of computed with a square root.
	/// </summary>
	private void InitDistanceTable()
	{
		distanceTable = new float[distanceTableSize, distanceTableSize];
		for (int i = 0; i < distanceTableSize; i++) {
			for (int j = 0; j < distanceTableSize; j++) {
				distanceTable[i, j] = new Vector2(i * 0.1f, j * 0.1f).magnitude;
			}
		}
	}

	/// <summary>
	/// Both offsets are truncated to 0.1-unit cells, so results round down: dx = 3.04 and dz = 4.0
	/// give cells 30 and 40 and a distance of 5.0. distanceTable must be at least 450 cells on each
	/// side.
	/// </summary>
	public float distance(float x1, float z1, float x2, float z2)
	{
		int maxCell = 449;
		int cellX = Mathf.Min((int)(Mathf.Abs(x1 - x2) * 10f), maxCell);
		int cellZ = Mathf.Min((int)(Mathf.Abs(z1 - z2) * 10f), maxCell);
		// Once x reaches the last cell, z is forced to it too, so the result is the table's
		// largest value, about 63.5; a large z with a small x is not forced this way.
		if (cellX == maxCell) {
			cellZ = maxCell;
		}
		return distanceTable[cellX, cellZ];
	}

	public float RandomRange(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	public float RandomValue()
	{
		return UnityEngine.Random.value;
	}

	/// <summary>
	/// Keeps a rolling log of about 20 lines. Each call adds one line, prefixed with the time since
	/// the level loaded unless addTime is false.
	/// </summary>
	public static void Log(string txt, bool addTime = true)
	{
		Game.logText += ((!addTime) ? string.Empty : Time.timeSinceLevelLoad.ToString()) + ": " + txt + "\n";
		int lineCount = 0;
		int newlinePos = 0;
		// Counts newlines after the first character; since a new entry ends with one, the count
		// equals the number of entries.
		while (newlinePos != -1) {
			newlinePos = Game.logText.IndexOf('\n', newlinePos + 1);
			if (newlinePos != -1) {
				lineCount++;
			}
		}
		// Only the oldest line is dropped per call, which is enough because each call adds exactly
		// one.
		if (lineCount > 20) {
			Game.logText = Game.logText.Substring(Game.logText.IndexOf('\n') + 1);
		}
	}

	public void SwipeOverScreenBottomToTop(float time, Transform image)
	{
		StartCoroutine(ImageSlideDown(image, time));
	}

	/// <summary>
	/// Gives the stick to the first of the four controller slots whose team matches its team.
	/// Nothing changes if who is -1, in demo mode, if the stick is already controlled or if no slot
	/// matches.
	/// </summary>
	private void SetCtrl(int who, bool resetJoy = true)
	{
		if (resetJoy) {
			joypad.buttonPressTime = 0f;
		}
		if (who == -1 || pp.demo || CtrlUsed(who)) {
			return;
		}
		int slot = -1;
		for (int i = 0; i < 4; i++) {
			if (pp.playersTeam[i] == stick[who].team) {
				slot = i;
				break;
			}
		}
		if (slot == -1) {
			return;
		}
		SetCtrl(who, slot, resetJoy);
	}

	/// <summary>
	/// evalCtrl is reset even when the stick is already controlled and the slot is left unchanged.
	/// </summary>
	private void SetCtrl(int who, int player, bool resetJoy = true)
	{
		if (resetJoy) {
			joyRunTo[player] = Vector2.zero;
			joypad.buttonPressTime = 0f;
		}
		if (who == -1 || pp.demo) {
			return;
		}
		evalCtrl = 0f;
		if (CtrlUsed(who)) {
			return;
		}
		hasCtrl[player] = who;
	}

	/// <summary>
	/// Assigns candidates in order, each to the first still-unfilled slot of its team. A copy of
	/// the slot teams is marked NotSet as slots fill, so with two team-1 slots, candidates 3 and 5
	/// of team 1 take slots 0 and 1.
	/// </summary>
	private void SetCtrls(params int[] candidates)
	{
		Team[] slotTeams = new Team[pp.playersTeam.Length];
		pp.playersTeam.CopyTo(slotTeams, 0);
		foreach (int who in candidates) {
			if (!CtrlUsed(who)) {
				for (int j = 0; j < slotTeams.Length; j++) {
					if (stick[who].team == slotTeams[j]) {
						hasCtrl[j] = who;
						slotTeams[j] = Team.NotSet;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans all four slots, whatever team they hold.
	/// </summary>
	private bool CtrlUsed(int who)
	{
		for (int i = 0; i < 4; i++) {
			if (hasCtrl[i] == who) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when a slot held by a player team controls the stick. currentJoypad is set to that
	/// slot, or to 4 when none matches.
	/// </summary>
	public bool HasCtrl(int check, bool setCurrentJoypad = true)
	{
		if (setCurrentJoypad) {
			joypad.currentJoypad = 4;
		}
		if (check == -1) {
			return false;
		}
		for (int i = 0; i < 4; i++) {
			if (pp.playersTeam[i] != Team.NotSet && hasCtrl[i] == check) {
				if (setCurrentJoypad) {
					joypad.currentJoypad = i;
				}
				return true;
			}
		}
		return false;
	}

	public bool HasPlayers(Team team)
	{
		for (int i = 0; i < 4; i++) {
			if (pp.playersTeam[i] == team) {
				return true;
			}
		}
		return false;
	}

	public Stick HasBall()
	{
		if (hasBall == -1) {
			return null;
		}
		return stick[hasBall];
	}

	public static void Swap<T>(ref T lhs, ref T rhs)
	{
		T t = lhs;
		lhs = rhs;
		rhs = t;
	}

	/// <summary>
	/// Unsigned angle, from 0 to 180 degrees, between the directions from the stick to two points
	/// on the ground plane; the y arguments are z coordinates.
	/// </summary>
	public static float angleDiff(Stick stick, float point1x, float point1y, float point2x, float point2y)
	{
		return Vector2.Angle(new Vector2(point1x - stick.pos3d.x, point1y - stick.pos3d.z), new Vector2(point2x - stick.pos3d.x, point2y - stick.pos3d.z));
	}

	/// <summary>
	/// Negated atan2 in degrees: a point straight along +z from the stick gives -90.
	/// </summary>
	public static float angle(Stick stick, float x, float z)
	{
		return -57.29578f * Mathf.Atan2(z - stick.pos3d.z, x - stick.pos3d.x);
	}

	static Game()
	{
		Game.logText = string.Empty;
		Game.PASS_ = 1;
		Game.SHOT_ = 2;
	}
	/// <summary>
	/// Replaces known English strings with fixed Chinese text; any string not listed is returned
	/// unchanged, and two inputs can yield the same text.
	/// </summary>
	private string Chinesizaiton(string regionText)
	{
		if (regionText.Equals("STICKIESTA")) {
			regionText = "宁静";
		}
		if (regionText.Equals("STICKVA")) {
			regionText = "卡瓦";
		}
		if (regionText.Equals("STICKENSIO")) {
			regionText = "恩西奥";
		}
		if (regionText.Equals("STICKFON")) {
			regionText = "门将";
		}
		if (regionText.Equals("STICKILLAS")) {
			regionText = "大力士";
		}
		if (regionText.Equals("NEUSTICK")) {
			regionText = "巨星";
		}
		if (regionText.Equals("TE STICK")) {
			regionText = "大前锋";
		}
		if (regionText.Equals("LOASTICK")) {
			regionText = "命运之神";
		}
		if (regionText.Equals("CESTICK")) {
			regionText = "超护神";
		}
		if (regionText.Equals("STICKREGAS")) {
			regionText = "进取家";
		}
		if (regionText.Equals("LEMSTICK")) {
			regionText = "操控者";
		}
		if (regionText.Equals("LUISTICK")) {
			regionText = "超级巨星";
		}
		if (regionText.Equals("STICKBERG")) {
			regionText = "恶魔守卫";
		}
		if (regionText.Equals("ÖSTICK")) {
			regionText = "领导者";
		}
		if (regionText.Equals("STICKE")) {
			regionText = "埃托奥";
		}
		if (regionText.Equals("STICKELLINI")) {
			regionText = "贝里尼";
		}
		if (regionText.Equals("STICKUETA")) {
			regionText = "佑塔";
		}
		if (regionText.Equals("STICKRATTI")) {
			regionText = "拉蒂";
		}
		if (regionText.Equals("STICKUCCI")) {
			regionText = "尤茨";
		}
		if (regionText.Equals("STICK DE BRU")) {
			regionText = "布鲁塞尔";
		}
		if (regionText.Equals("MODERISTICK")) {
			regionText = "潮流";
		}
		if (regionText.Equals("KROSTICK")) {
			regionText = "克罗";
		}
		if (regionText.Equals("STICKHAM")) {
			regionText = "哈姆";
		}
		if (regionText.Equals("RAMSTICK")) {
			regionText = "朗庞";
		}
		if (regionText.Equals("STICKANE")) {
			regionText = "阿纳";
		}
		if (regionText.Equals("STICKELO")) {
			regionText = "埃洛";
		}
		if (regionText.Equals("STICKSEN")) {
			regionText = "珊";
		}
		if (regionText.Equals("ALSTICK")) {
			regionText = "艾尔";
		}
		if (regionText.Equals("Bournemouth")) {
			regionText = "波茅斯";
		}
		if (regionText.Equals("TOP PLAYER")) {
			regionText = "顶级玩家";
		}
		if (regionText.Equals("STICKMELS")) {
			regionText = "么拉斯";
		}
		if (regionText.Equals("STICKINHO")) {
			regionText = "尹浩";
		}
		if (regionText.Equals("Sticklaba")) {
			regionText = "顽固的人";
		}
		if (regionText.Equals("VALSTICK")) {
			regionText = "预言家";
		}
		if (regionText.Equals("ARNATOSTICK")) {
			regionText = "得分手";
		}
		if (regionText.Equals("ROBBSTICK")) {
			regionText = "奈利手";
		}
		if (regionText.Equals("STICKFORD")) {
			regionText = "创造家";
		}
		if (regionText.Equals("IMBRAMOSTICK")) {
			regionText = "控球手";
		}
		if (regionText.Equals("BENSTICKMA")) {
			regionText = "技能手";
		}
		if (regionText.Equals("CLEANING THE STADIUM....")) {
			regionText = "";
		}
		if (regionText.Equals("BALSTICK")) {
			regionText = "传球手";
		}
		if (regionText.Equals("INSTICKNE")) {
			regionText = "领导者";
		}
		if (regionText.Equals("STICKUAIN")) {
			regionText = "连投手";
		}
		if (regionText.Equals("STICKARDI")) {
			regionText = "防护手";
		}
		if (regionText.Equals("STICKEZ")) {
			regionText = "怪人";
		}
		if (regionText.Equals("Stickman CRC")) {
			regionText = "坚守球员";
		}
		if (regionText.Equals("Amazing defender")) {
			regionText = "神奇的后卫";
		}
		if (regionText.Equals("STICKLABA")) {
			regionText = "奇人";
		}
		if (regionText.Equals("STICKLAH")) {
			regionText = "前锋";
		}
		if (regionText.Equals("ABAMESTICK")) {
			regionText = "超速手";
		}
		if (regionText.Equals("STICKUERO")) {
			regionText = "能量手";
		}
		if (regionText.Equals("GRIZSTICK")) {
			regionText = "出色家";
		}
		if (regionText.Equals("STICKUAREZ")) {
			regionText = "最佳玩家";
		}
		if (regionText.Equals("LAWANDSTICK")) {
			regionText = "控制者";
		}
		if (regionText.Equals("STICKBALA")) {
			regionText = "卓越家";
		}
		if (regionText.Equals("ROONSTICK")) {
			regionText = "顶尖玩家";
		}
		if (regionText.Equals("CAWANSTICK")) {
			regionText = "勇猛玩家";
		}
		if (regionText.Equals("STICKARD")) {
			regionText = "天才玩家";
		}
		if (regionText.Equals("KANSTICK")) {
			regionText = "机器人";
		}
		if (regionText.Equals("MADONSTICK")) {
			regionText = "麦当";
		}
		if (regionText.Equals("STICKMAR")) {
			regionText = "超能者";
		}
		if (regionText.Equals("STICKALDO")) {
			regionText = "投手";
		}
		if (regionText.Equals("MESTICK")) {
			regionText = "神秘人";
		}
		if (regionText.Equals("STICKANOVIC")) {
			regionText = "出色家";
		}
		if (regionText.Equals("STICKLAK")) {
			regionText = "超防守";
		}
		if (regionText.Equals("STICK DE GEE")) {
			regionText = "绝技";
		}
		return regionText;
	}

	/// <summary>
	/// Walks the whole hierarchy under the parent depth-first, logging each child's name and
	/// calling ForeachAllComponent on it.
	/// </summary>
	private void OnShowChild(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++) {
			Debug.Log("父对象的名字是" + parent.name + "子对象的名字是" + parent.GetChild(i).name);
			OnShowChild(parent.GetChild(i));
			ForeachAllComponent(parent.GetChild(i));
		}
	}
}
