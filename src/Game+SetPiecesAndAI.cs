using UnityEngine;

public partial class Game : MonoBehaviour
{
	void PrepareFreekick()
	{
		// The fouled team takes the kick: a foul by team 1 gives the free kick to team 2, and the
		// reverse.
		freekick = foul == 1 ? 2 : 1;

		// freekick = 1 or 2 team,
		// side = 1 or -1 for first or second half
		// foulPos = where the foul occured

		float facX = side * -1;
		// facX turns field x into the attacking direction of the kicking team, so the scaling
		// below can work in one frame for both teams and both halves.
		if (freekick == 2)
		{
			facX = -facX;
		}

		for (int n=0; n<sticks; n++)
		{
			stick[n].dontRun = false;
			stick[n].defend = 0;

			RunToBase(n);

			// temporary position all sticks on the opposite of foul position:
			// team1 and gk's special rule:
			if (stick[n].role != Role.Goal)
			{
				float xx;
				if ((int)stick[n].team == freekick)
				{
					// team1:
					// only 1 player and the goalkeeper can go on the foul position:
					xx = GameEngineMath.ScaleValueWithSourceClamped(foulPos.x * facX, -Game.HALFX, +Game.HALFX, -12, 51);
				}
				else
				{
					// team2:
					// def 6, mid 12, for 18 can go there:
					xx = GameEngineMath.ScaleValueWithSourceClamped(foulPos.x * facX, -Game.HALFX, +Game.HALFX, -((int)stick[n].role-1)*6, ((int)stick[n].role-1)*6*2);
				}

				// The scaled offset is in the kicker's frame; multiplying by facX brings it back
				// to field x before it is added to the base target.
				xx *= facX;
				stick[n].runTo.x += xx;

				float norun = (int)stick[n].team != freekick ? 1.5f : 1.0f;
				norun *= 6;
				// Pushes the stick 3 units at a time along the attack direction until it is at
				// least 6 units from the foul (9 for the defending team). There is no iteration
				// cap; the loop ends only because x keeps growing.
				while (distance(stick[n].runTo.x, stick[n].runTo.z, foulPos.x, foulPos.z) < norun)
				{
					stick[n].runTo.x += 3 * facX;
				}
			}
		}

		// ball on foul position:
		ball.Reset(foulPos.x, 0, foulPos.z);

		// take ball off the stick:
		// stick nearest to ball if it's not the goalkeeper and not the second foward:
		hasBall = 0;
		// Only outfield indices are searched: 1..7 for team 1 and 12..18 for team 2, so the
		// goalkeepers (0 and 11) and the rest of each team are never chosen. If none of these
		// sticks is active, hasBall stays 0.
		int firstplayer = freekick == 1 ? 1 : 12;
		float distxx = 999f;
		for (int n=firstplayer; n<firstplayer+7; n++)
		{
			if (stick[n].active)
			{
				float distx = distToBall(n);
				if (distx < distxx)
				{
					distxx = distx;
					hasBall = n;
				}
			}
		}

		// The taker waits 3 units behind the ball, on the side it will kick from.
		stick[hasBall].runTo.Set(foulPos.x - 3 * facX, 0, foulPos.z);
		hadBall = hasBall;
		SetCtrl(hasBall, true);

		// set counter attack stick:
		int countern = hasBall + 1;
		// For sticks 10 and 21, +1 would step past the team (or into the other team), so the stick
		// one below is used.
		if (hasBall == 10 || hasBall == 21)		// handle RC, don't send to wing (it could be a RC)
		{
			countern = hasBall - 1;
		}
		countern = CheckSticksAndRedCards(countern);	// find new countern if it's a RC
		// The counter stick is placed 0.6 units ahead of the ball and 6 units toward the middle in
		// z, so it is always on the inner side of the foul.
		stick[countern].runTo.Set(foulPos.x + 0.6f * facX, 0, foulPos.z >= 0 ? foulPos.z - 6 : foulPos.z + 6);

		// The trigger state is cleared only after it was read above to pick the kicking team and
		// positions.
		foul = 0;
		goal = out_ = 0;
		timer = 0;
		chearer = -1;
		PlayWhistle(Whistle.KickOff, Vector3.zero, isOnline ? 0.3f : 1);

		if (hud.panelOverlay.Visible())
		{
			Debug.Log("dbg--Game-PrepareFreekick");
			hud.panelOverlay.Close();
		}

		ResetGoals();
	}

	void PrepareThrowin()
	{
		for (int n=0; n<sticks; n++)
		{
			stick[n].dontRun = false;
			stick[n].defend = 0;

			if (stick[n].role == Role.Goal)
			{
				RunToBase(n);
			}
			else
			{
				// random position in x axis according to match of ball and player position:
				// find distance between ball and my tactical x position:
				float tactx = outPos.x;
				// find the tactical position of my team's central countern attack stick:
				int countern = 6;			// first team counter attack stick
				if (stick[n].team == Team.Team2)
				{
					countern += 11;			// second team counter attack stick
				}
				// Shift that brings this team's central stick (6 or 17) level with the ball in x;
				// the whole team moves by the same amount. Example: ball at x=30 and base at x=0
				// gives 30, which is then capped below.
				tactx = outPos.x - stick[countern].basePos.x;

				// limit to very distant throwin: x = side 8 in 54, x = side 3 in 54/2:
				int limit = 8;
				// If the ball and the central stick are on the same half in x, the team is already
				// close, so the cap falls from 48 to 18 units.
				if ((outPos.x < 0 && stick[countern].basePos.x < 0) || (outPos.x > 0 && stick[countern].basePos.x > 0))	// if stick is on near side
				{
					limit = 3;			// lesser limit because already nearby ball
				}
				if (tactx > 6*limit)
				{
					tactx = 6*limit;
				}
				if (tactx < -6*limit)
				{
					tactx = -6*limit;
				}

				// the further stick away from ball the less the distance the stick runs to ball:
				if (stick[n].role == Role.Mid)
				{
					tactx *= 0.8f;
				}
				else if (stick[n].role == Role.Def)
				{
					tactx *= 0.7f;
				}

				// forward always to countern stick or to other team forwards:
				float tacty;
				// out_ 20 means team 1 throws and 21 means team 2 throws. The throwing team moves
				// 6 units toward the ball's sideline, and the other team moves 3 units away from
				// it.
				if ((stick[n].team == Team.Team1 && out_ == Outofkick.LeftThrowIn) ||
					(stick[n].team == Team.Team2 && out_ == Outofkick.RightThrowIn))
					tacty = 6;  // we throw, they are mid
				else
					tacty = -3; // we throw, we go back

				if (outPos.z < 0)
					tacty = -tacty;

				// (side 2 in 6):
				float radiusx = 2.4f;		// radius 0.08, d 0.16, for x side 2 in 6
				float xx = stick[n].basePos.x
					+ RandomRange(-1, 1) * radiusx + tactx;
				float zz = stick[n].basePos.z
					+ RandomRange(-1, 1) * radiusx + tacty;

				// limit for field edges in z axis:
				if (zz > HALFZ - 6)
				{
					zz -= 6;
				}
				else if (zz < -(HALFZ - 6))
				{
					zz += 6;
				}

				stick[n].runTo.Set(xx, 0, zz);
			}
		}

		// better player choosing:
		float ballx = outPos.x;
		// The throw-in point is fixed at z = ±36 on the side where the ball went out; the ball
		// itself is placed at 95% of that, just inside.
		float bally = outPos.z <= 0 ? -6 * 6 : 6 * 6;
		int firstplayer = out_ == Outofkick.LeftThrowIn ? 1 : 12;
		float distxx = 999f;
		// throwPlayer stays -1 if no stick in the searched range is active, and that index is then
		// used directly.
		int throwPlayer = -1;
		for (int n=firstplayer; n<firstplayer+7; n++)
		{
			if (stick[n].active)
			{
				float distx = distance(ballx, bally, stick[n].pos3d.x, stick[n].pos3d.z);
				if (distx < distxx)
				{
					distxx = distx;
					throwPlayer = n;
				}
			}
		}

		stick[throwPlayer].runTo.Set(ballx, 0, bally);

		// ball on sideline:
		ball.Reset(ballx, 0, bally * 0.95f);

		// take ball off the stick:
		hasBall = throwPlayer;
		hadBall = hasBall;
		SetCtrl(hasBall, true);

		// throwin keeps the out_ code (20 or 21), and SpecialAI reads that code to know who
		// throws.
		throwin = out_;
		goal = out_ = 0;
		timer = 0;

		ResetGoals();
	}

	void PreparePenalty()
	{
		Debug.Log("dbg--Game--PreparePenalty");
		int facSide = 1;

		if (foul != 0) // freekick penalty: outside penalty area
		{
			// penalty = 1 or 2 team,
			// side = 1 or -1 for first or second half
			// foulPos = where the and foul occured

			penalty = foul == 1 ? 2 : 1;
			// facSide mirrors every x target so the penalty is taken at the goal the taking team
			// attacks in this half.
			if (penalty == 1 && side == 1)
			{
				facSide = -1;
			}
			if (penalty == 2 && side == -1)
			{
				facSide = -1;
			}

			for (int n=0; n<sticks; n++)
			{
				if (stick[n].role != Role.Goal)
				{
					// all players base for half second for def:
					float adist = Mathf.Abs(stick[n].runTo.z) >= 9 ? 5.8f : 5.1f;
					if ((int)stick[n].team == penalty && stick[n].role == Role.Def)
					{
						adist = 4;
					}
					// random x position 0.09 from 0:
					stick[n].runTo.x = (6*adist + RandomRange(-1, 1) * 6 * 0.09f) * facSide;
				}
			}
		}
		else	// common penalty
		{
			// Shootout or plain penalty: odd periods give the kick to team 1. The two teams line
			// up on either side of the centre line (z ±4.5 and beyond) with small random jitter.
			penalty = period % 2 == 1 ? 1 : 2;		// penalty = 1 team, side = 1 or -1 for first or second half

			for (int n=0; n<11; n++)
			{
				// 0.10 is normal distance between each stick
				stick[n + 0].runTo.Set(28.2f + n * 6 * 0.1f + RandomRange(-1, 1) * 6 * 0.1f, 0, +4.5f + n * 6 * 0.19f + RandomRange(-1, 1) * 6 * 0.05f);
				stick[n + 11].runTo.Set(28.2f + n * 6 * 0.1f + RandomRange(-1, 1) * 6 * 0.1f, 0, -4.5f - n * 6 * 0.19f + RandomRange(-1, 1) * 6 * 0.05f);
			}
		}

		int goaly = penalty == 1 ? 11 : 0;
		int pener = penalty == 1 ? 10 : 21;
		// A different kicker for each shootout round. Example: shootout 1 or 2 gives an offset of
		// 0 (stick 10), 3 or 4 gives 1 (stick 9), and after five rounds it starts over.
		pener -= ((shootout - 1) / 2 % 5);
		pener = CheckSticksAndRedCards(pener);

		// Penalty spot at x=42. The kicker waits 4.8 units behind it and the keeper stands at
		// 52.8, on the goal line.
		stick[pener].runTo.Set(37.2f * facSide, 0, 0);
		stick[goaly].runTo.Set(52.8f * facSide, 0, 0);

		// ball on penalty point:
		ball.Reset(42 * facSide, 0, 0);

		for (int n=0; n<sticks; n++)
		{
			stick[n].dontRun = false;
			stick[n].defend = 0;
		}

		// take ball off the stick:
		hasBall = pener;
		hadBall = hasBall;
		lastShot = pener;
		SetCtrl(pener, true);
		// Both the kicker and the opposing keeper get control, so each can take input during the
		// penalty.
		SetCtrl(goaly, true);

		foul = 0;
		goal = out_ = 0;
		timer = 0;
		penaltyStep = 0;
		chearer = -1;
		if (hud.panelOverlay.Visible())
		{
			Debug.Log("dbg--Game-PreparePenalty");
			hud.panelOverlay.Close();
		}
		ResetGoals();
	}

	void PrepareReplay()
	{
		Debug.Log("dbg--Game--PrepareReplay");
		// The goal code is kept in replay while goal is cleared, so the match logic does not see
		// the goal again during playback. EndReplay restores it from replay.
		replay = goal;
		replayCount = 0;
		goal = out_ = 0;
		timer = timerReplay = 0;
		isRecording = false;
		hud.StartRecordMenuWithoutControls();
		hud.panelTopBar.SetActive(false);
		hud.zendatorTV.SetActive(true);
		ResetGoals();
	}

	void EndReplay()
	{
		goal = replay;
		replay = 0;
		timer = timerReplay = 0;
		hud.menuRecord.OnCloseClicked();
		hud.panelTopBar.SetActive(true);
		hud.zendatorTV.SetActive(false);
		foreach (Camera cam in camerasReplay)
		{
			cam.enabled = false;
		}
	}

	void RestartReplay()
	{
		if (!hud.menuRecord.autoplayBack)
		{
			replayCount++;
			// Even replay counts play one way and odd counts the other, so replays alternate.
			hud.menuRecord.PlaybackLastSeconds(Defs.replayTimeInSeconds, replayCount % 2 == 0);
			hud.menuRecord.Play();

			cameraMove.GetComponent<Camera>().enabled = false;
			foreach (Camera cam in extraCameras)
			{
				cam.enabled = false;
			}

			foreach (Camera cam in camerasReplay)
			{
				cam.enabled = false;
			}

			// Camera poses are saved for one direction of play. When the scoring team attacked the
			// other way, x and yaw are mirrored so the same camera still looks at the right goal.
			bool mirror = (side == -1 && replay == 2) || (side == 1 && replay == 1);	// when playing on opposite direction

			Vector3 pos = camerasReplay[replayCam].GetComponent<SaveTransformOnStart>().position;
			Vector3 rot = camerasReplay[replayCam].GetComponent<SaveTransformOnStart>().rotation;
			if (mirror)
			{
				pos.x *= -1;
				rot.y *= -1;
			}
			camerasReplay[replayCam].transform.position = pos;
			camerasReplay[replayCam].transform.rotation = Quaternion.Euler(rot);
			camerasReplay[replayCam].enabled = true;
			// Jumps ahead 1–3 cameras, wrapping around, so the next replay never uses the same
			// camera again.
			replayCam += Random.Range(1, 4);
			if (replayCam >= camerasReplay.Length)
			{
				replayCam -= camerasReplay.Length;
			}

			ResetGoals();
		}
	}

	/// <summary>
	/// Walks 9 points along the joystick direction from the passer. Returns the first teammate that
	/// can run and is near a point, or -1 if none is found. The first pass uses a tight radius (2.4
	/// at step 1) and the second a wider one (3 at step 1), so close, well-aimed targets win.
	/// </summary>
	int StickOnUserPassline(int who)
	{
		Vector2 joy = joypad.joy;
		joy.Normalize();
		float bottom = 3;
		float pitch = 1.2f * 0.1f;      // if 1.2 meters away in any direction
		float alert = 1.2f;             // does pass
		float alert2 = 3;               // other passing
		for (int passType=0; passType<2; passType++)
		{
			float x = stick[who].pos3d.x;
			float z = stick[who].pos3d.z;
			for (int i=1; i<10; i++)
			{
				x += joy.x * (bottom + i * pitch);
				z += joy.y * (bottom + i * pitch);
				float passRadius = passType == 0 ? alert + alert * i : alert2 * i;
				int team = stick[who].team == Team.Team1 ? 0 : 11;
				for (int n=team; n<11+team; n++)
				{
					if (n != who && stick[n].CanRun())
					{
						if (distance(x, z, stick[n].pos3d.x, stick[n].pos3d.z) < passRadius)
						{
							return n;
						}
					}
				}
			}
		}
		return -1;
	}

	void RunToBase(int who, bool forceSet = false)
	{
		// base position randomizing:
		float radius = 3;
		// Keepers and online games use exact base positions, so online play gets no random
		// offsets.
		if (stick[who].role == Role.Goal || isOnline)
		{
			radius = 0;
		}
		float xx = stick[who].basePos.x + RandomRange(-1, 1) * radius;
		float zz = stick[who].basePos.z + RandomRange(-1, 1) * radius;

		// The target is only reset when it is more than 6 units away from the new spot, so small
		// jitter does not make sticks twitch every frame.
		if (forceSet || Mathf.Abs(stick[who].runTo.x - xx) > 6 || Mathf.Abs(stick[who].runTo.z - zz) > 6)
		{
			stick[who].runTo.Set(xx, 0, zz);
		}
	}

	void CheckCrowdWhistle()
	{
		if (isGameRunningCached)
		{
			// crowd whistle about:
			if (hadBall != -1)
			{
				Team team = stick[hadBall].team;
				if (team == teamWithBall)
				{
					crowdWhistleTimer += Time.deltaTime;
				}
				else
				{
					teamWithBall = team;
					crowdWhistleTimer = 0;
				}
				// do crowd stuff about already being W long time on only x team:
				if (crowdWhistleTimer > 20 + crowdWhistlesDone * 3.5f && (stick[hadBall].role == Role.Def || stick[hadBall].role == Role.Goal))
				{
					// play the crowd whistle sound:
					int clip = Random.Range(0, audioClipCrowdWhistle.Length);
					PlayRecordableAudioClip(audioClipCrowdWhistle[clip], Vector3.zero, 1);
					crowdWhistleTimer = 0;
					crowdWhistlesDone++;
					return;  // already done big whistle, skip
				}
			}
		}
		else
		{
			crowdWhistleTimer = 0;
		}
	}

	void SpecialAI(int who)
	{
		HasCtrl(hasBall, true);

		// facSide is the attacking direction of the stick's own team. Team 2 attacks the other
		// way, so its sign is flipped.
		int facSide = -side;

		if (stick[who].team == Team.Team2)	// need turn counter for team 2 because
		{									// each team has own facSide in special case
			facSide = -facSide;
		}

		// first stick of own team:
		int fixteam = (int)stick[who].team;
		int first1 = fixteam == 1 ? 0 : 11;

		// kickoff:
		if (who == hasBall && joypad.ButtonPushEnd() && kickoff != 0)
		{
			// kickoff = 1 or 2 team pass to sticks 8 or 19
			int passTo;
			passTo = kickoff == 1 ? 8 : 19;
			passTo = CheckSticksAndRedCards(passTo);

			ball.PassTo(stick[passTo].pos3d.x, stick[passTo].pos3d.z, 1);
			pp.matchResults.passes[(int)stick[hasBall].team]++;
			stick[hasBall].doPass();

			kickoff = 0;
			getBall = passTo;
			hadBall = hasBall;
			hasBall = -1;
			header = fallrueck = false;
			SetCtrl(getBall, joypad.currentJoypad, true);
			joypad.ButtonReset();
			hud.panelEasyGameHint.Hide();
			return;
		}

		// goal kick:
		else if (who == hasBall && goalkick != 0 &&
				(joypad.ButtonPushEnd() || lastButtonPushed != 0))
		{
			// The first button release is latched into lastButtonPushed and lastButtonTime, so the
			// kick can finish on later frames while the taker walks to the ball. Button 1 means
			// pass and any other button means a long kick.
			if (lastButtonPushed == 0)
			{
				lastButtonPushed = joypad.ButtonPushEnd(1) ? 1 : 2;
				lastButtonTime = joypad.buttonPressTime;
			}

			// remove stick from game during ball wait:
			stick[hasBall].runTo = new Vector3(ball.x, 0, ball.z);

			hadBall = hasBall;
			// The kick only happens once the taker is within 0.6 units of the ball in x. Until
			// then this branch returns each frame and waits.
			if (Mathf.Abs(stick[hasBall].pos3d.x - ball.x) < 0.6f)
			{
				// who will get the ball?
				int passTo = hasBall;
				if (HasCtrl(hasBall, true))
				{
					// find nearest stick in pass range == ball sticks are in low range 0 .. 0.6f
					if (lastButtonPushed == 2)
					{
						passTo = -1;
					}
					else
					{
						passTo = StickOnUserPassline(who);
					}
				}
				else
				{
					if (RandomValue() < 0.5f)
					{
						passTo = -1;
					}
					else
					{
						// Picks a random active outfielder of the kicking team (indices 1–10 or
						// 12–21). This keeps looping while none of them is active.
						do
						{
							passTo = (int)RandomRange(0f, 9.99f) + (goalkick == 1 ? 1 : 12);	// no gk
						} while (passTo == hasBall || !stick[passTo].active);
					}
				}

				if (passTo != -1)
				{
					float power = 0.9f + RandomRange(0, 0.2f);
					if (HasCtrl(hasBall, true))
					{
						// max pass power 1, extra pass power 0.5, 4..20f is power range
						float tapPower = Mathf.Min(0.5f, lastButtonTime / 0.666f * 0.5f);
						power += tapPower;
					}
					else
					{
						power += RandomRange(0, 0.5f);
					}

					ball.PassTo(stick[passTo].pos3d.x, stick[passTo].pos3d.z, power, true);
					pp.matchResults.passes[(int)stick[hasBall].team]++;
				}
				else
				{
					float shot = 1.3f;
					if (HasCtrl(hasBall, true))
					{
						// rect 0..6f distance of middle of field to edge:

						// add 0.1f sidewards power even when sidwards positions of joy is 0:
						float fix = 0; // fix centralization  middle = 0, right > 0.5, left < -0.5
						// With no stick input a small offset is added toward the middle, so a long
						// kick is never aimed straight ahead along the touchline.
						if (joypad.joy.x == 0 && joypad.joy.y == 0)
						{
							fix = ball.x >= 0 ? -0.1f : 0.1f;
						}

						float xx = ball.x + (joypad.joy.x + fix) * 6 * 6;
						float zz = ball.z + joypad.joy.y * 6 * 6;

						// max pass power 1, extra pass power 0.5, 4..20f is power range
						float charge = Mathf.Min(0.5f, lastButtonTime / 0.666f * 0.5f);
						shot += charge;

						ball.PassHigh(xx, zz, shot);
					}
					else
					{
						shot += RandomRange(0, 0.5f);
						ball.PassHigh(0, RandomRange(-1, 1) * HALFZ * 0.75f, shot);	// -HALFZ .. +HALFZ
					}
				}

				stick[hasBall].doPass();

				goalkick = 0;
				lastButtonPushed = 0;

				getBall = passTo;
				hadBall = hasBall;
				hasBall = -1;
				header = fallrueck = false;
				SetCtrl(getBall, joypad.currentJoypad, true);
				joypad.ButtonReset();
			}
			return;
		}

		// corner:
		else if (who == hasBall && corner != 0 &&
				(joypad.ButtonPushEnd() || lastButtonPushed != 0))
		{
			if (lastButtonPushed == 0)
			{
				lastButtonPushed = joypad.ButtonPushEnd(1) ? 1 : 2;
				lastButtonTime = joypad.buttonPressTime;
			}

			// corner 10 is team 1 and 11 is team 2. The user decides a header with button 2; the
			// AI chooses one 75% of the time.
			if ((corner == Outofkick.LeftCorner && joypad.ButtonPushEnd(2)) ||
					(corner == Outofkick.RightCorner && RandomValue() < 0.75f))
				header = true;

			// remove stick from game during ball wait:
			stick[hasBall].runTo = new Vector3(ball.x, 0, ball.z);

			hadBall = hasBall;
			if (distToBall(hasBall) < 0.6f)
			{
				// who will get the ball?
				int passTo = hasBall;
				if (header)
				{
					// find center defender in penalty area 16 .. 21
					float distx = 999f;
					// Among indices 5–10 of the attacking team, picks the stick nearest the centre
					// in z that is already more than 36 units up the pitch. If none fits, passTo
					// stays the taker.
					for (int n = first1+5; n <= first1+10; n++)
					{
						if (stick[n].active)
						{
							float centerness = Mathf.Abs(stick[n].pos3d.z);
							// check wheter he is the central player and in attack position
							if (centerness < distx && stick[n].pos3d.x * facSide > 36)
							{
								distx = centerness;
								passTo = n;
								header = true;
								fallrueck = RandomValue() < stick[n].fallrueckAttribute * 0.7f;
							}
						}
					}
				}
				else
				{
					if (HasCtrl(hasBall, true))
					{
						// find nearest stick in pass range == ball sticks are in low range 0 .. 0.6f
						passTo = StickOnUserPassline(who);
						if (passTo != -1 && Mathf.Abs(stick[passTo].pos3d.z) < 18)
						{
							header = true;
							fallrueck = RandomValue() < 0.5f;
						}
					}
					else
					{
						// get random stick:
						do
						{
							passTo = (int)RandomRange(0f, 5.99f) + (corner == Outofkick.LeftCorner ? 5 : 16);
						} while (passTo == hasBall || !stick[passTo].active);   // 16+5 or 5
					}
				}

				if (passTo != -1)
				{
					float dist = dist2Sticks(hasBall, passTo);
					dist *= 0.25f;

					// passing attribute:
					float heavyPass = 1.5f - stick[who].passingAttribute;

					float xx = stick[passTo].pos3d.x + RandomRange(-1, 1) * dist * heavyPass;
					float zz = stick[passTo].pos3d.z + RandomRange(-1, 1) * dist * heavyPass;

					// Receivers far out wide get a ground pass; those near the centre get a cross
					// to head.
					if (Mathf.Abs(stick[passTo].pos3d.z) > 15)
					{
						ball.PassTo(xx, zz, 0.7f + RandomRange(0, 0.2f), true);
					}
					else
					{
						ball.PassHeader(xx, zz, fallrueck);
					}
					pp.matchResults.passes[(int)stick[hasBall].team]++;
				}
				else
				{
					// add 0.1f power when sidwards positions of joy is 0:
					float fix = 0;  // fix centralization  middle = 0, right > 0.5, left < -0.5
					if (joypad.joy.x == 0 && joypad.joy.y == 0)
					{
						fix = ball.z >= 0 ? -0.1f : 0.1f;
					}

					float xx = stick[hasBall].pos3d.x + joypad.joy.x * 6 * 3;
					float zz = stick[hasBall].pos3d.z + (joypad.joy.y + fix) * 6 * 3;

					ball.PassTo(xx, zz, 0.7f + RandomRange(0, 0.2f), true);
				}

				stick[hasBall].doPass();

				pp.matchResults.corners[(int)stick[hasBall].team]++;

				corner = 0;
				lastButtonPushed = 0;

				getBall = passTo;
				hadBall = hasBall;
				hasBall = -1;
				SetCtrl(getBall, joypad.currentJoypad, true);
				joypad.ButtonReset();
			}
			return;
		}

		// freekick:
		else if (who == hasBall && freekick != 0 &&
				(joypad.ButtonPushEnd() || lastButtonPushed != 0))
		{
			if (lastButtonPushed == 0)
			{
				lastButtonPushed = joypad.ButtonPushEnd(1) ? 1 : 2;
				lastButtonTime = joypad.buttonPressTime;
			}

			// remove stick from game during ball wait:
			stick[hasBall].runTo = new Vector3(ball.x, 0, ball.z);

			hadBall = hasBall;
			if (Mathf.Abs(stick[hasBall].pos3d.x - ball.x) < 0.6f)
			{
				// who will get the ball?
				int passTo = hasBall;
				if (HasCtrl(hasBall, true))
				{
					// find nearest stick in pass range == ball sticks are in low range 0 .. 0.6f
					if (lastButtonPushed == 2)
					{
						passTo = -1;
					}
					else
					{
						passTo = StickOnUserPassline(who);
					}
				}
				else
				{
					if (RandomValue() < 0.25f)
					{
						passTo = -1;
					}
					else
					{
						// find sture:
						int first2 = freekick == 1 ? 1 : 12;
						float distx = 999f;
						for (int n=first2; n<first2+10; n++)
						{
							if (n != hasBall && stick[n].active)
							{
								float dist = distToBall(n);
								// The AI skips anyone within 6 units of the ball and picks the
								// nearest teammate beyond that.
								if (dist > 6 && dist < distx)
								{
									distx = dist;
									passTo = n;
								}
							}
						}
					}
				}

				if (passTo != -1)
				{
					float power = 0.9f + RandomRange(0, 0.2f);
					if (HasCtrl(hasBall, true))
					{
						// max pass power 1, extra pass power 0.5, 4..20f is power range
						float charge = Mathf.Min(0.5f, lastButtonTime / 0.666f * 0.5f);
						power += charge;
					}
					else
					{
						power += RandomRange(0, 0.2f);
					}

					ball.PassTo(stick[passTo].pos3d.x, stick[passTo].pos3d.z, power);
				}
				else
				{
					float shot = 1.3f;
					if (HasCtrl(hasBall, true))
					{
						// rect 0..6f distance of middle of field to edge:

						// add 0.1f sidewards power even when sidwards positions of joy is 0:
						float fix = 0;  // fix centralization   middle = 0, right > 0.5, left < -0.5
						if (joypad.joy.x == 0 && joypad.joy.y == 0)
						{
							fix = ball.x >= 0 ? -0.1f : 0.1f;
						}

						float xx = ball.x + (joypad.joy.x + fix) * 6 * 6;
						float zz = ball.z + joypad.joy.y * 6 * 6;

						// max pass power 1, extra pass power 0.5, 4..20f is power range
						float charge = Mathf.Min(0.5f, lastButtonTime / 0.666f * 0.5f);
						shot += charge;

						ball.PassHigh(xx, zz, shot);
					}
					else
					{
						shot += RandomRange(0, 0.5f);
						ball.PassHigh(ball.x + 12*facSide, ball.z + RandomRange(-1, 1) * 6, shot);
					}
				}

				pp.matchResults.passes[(int)stick[hasBall].team]++;
				pp.matchResults.freekicks[(int)stick[hasBall].team]++;

				stick[hasBall].doPass();

				freekick = 0;
				lastButtonPushed = 0;

				getBall = passTo;
				hadBall = hasBall;
				hasBall = -1;
				SetCtrl(getBall, joypad.currentJoypad, true);
				joypad.ButtonReset();
			}
			return;
		}

		// throwin:
		else if (who == hasBall && throwin != 0 && throwin != 24 &&
			distToBall(hasBall) < 1.98f)
		{
			// fix ball exactly into hands:
			ball.fixedPos = new Vector3((stick[hasBall].animatedCharacter.transformLeftHand.position.x +
				stick[hasBall].animatedCharacter.transformRightHand.position.x) * 0.5f,
				ball.y,
				(stick[hasBall].animatedCharacter.transformLeftHand.position.z +
				stick[hasBall].animatedCharacter.transformRightHand.position.z) * 0.5f * 0.98f); // fix sideline ball z
			ball.fixedHeight = (stick[hasBall].animatedCharacter.transformLeftHand.position.y +
				stick[hasBall].animatedCharacter.transformRightHand.position.y) * 0.5f;

			// While a throw is pending, the ball is fixed between the thrower's hands each frame.
			// z is taken to 98% so the ball stays just inside the sideline.
			if (throwin == Outofkick.LeftThrowIn || throwin == Outofkick.RightThrowIn)
			{
				stick[hasBall].holdingBall = true;
			}
		}

		if (who == hasBall && throwin != 0 &&
				(joypad.ButtonPushEnd() || lastButtonPushed != 0))
		{
			if (lastButtonPushed == 0)
			{
				lastButtonPushed = joypad.ButtonPushEnd(1) ? 1 : 2;
				lastButtonTime = joypad.buttonPressTime;
				throwinPassTo = 0;

				if (HasCtrl(hasBall, true))
				{
					// find nearest stick in pass range == ball sticks are in low range 0 .. 0.6f
					throwinPassTo = StickOnUserPassline(who);
				}
				else
				{
					// find sture: but not too far away:
					float dist = 999;
					float maxdist = 4;      // max 4m distance
					// Each time round, the allowed distance grows by 0.1, so the loop ends even if
					// no teammate is near. It still needs at least one other active stick in the
					// range.
					while (dist > 6 * maxdist)
					{
						throwinPassTo = hasBall;
						while (throwinPassTo == hasBall || !stick[throwinPassTo].active)
						{
							throwinPassTo = (int)RandomRange(0f, 9.99f) + (throwin != Outofkick.LeftThrowIn ? 12 : 1);    // no first forward
						}
						dist = dist2Sticks(hasBall, throwinPassTo);
						maxdist += 0.1f;    // try until found in 4 m distance
					}
				}

				if (throwinPassTo != -1)
				{
					throwinPassX = stick[throwinPassTo].pos3d.x;
					throwinPassZ = stick[throwinPassTo].pos3d.z;
				}
				else
				{
					// add 0.1f power when sidewards positions of joy is 0:
					float fix = 0;  // fix centralization or ball graphics is displayed not in the center so left or right need more joy pad
					if (joypad.joy.x == 0 && joypad.joy.y == 0)
					{
						fix = ball.z >= 0 ? -0.1f : 0.1f;
					}
					throwinPassX = stick[hasBall].pos3d.x + joypad.joy.x * 6 * 3;
					throwinPassZ = stick[hasBall].pos3d.z + (joypad.joy.y + fix) * 6 * 3;

					// make sure ball goes inside the field
					if (Mathf.Abs(throwinPassX) > HALFX)
					{
						throwinPassX = 0;
					}
					else if (Mathf.Abs(throwinPassZ) > HALFZ)
					{
						throwinPassZ = 0;
					}
				}

				// stick runs for 2 seconds and then return or wait at the last base position:
				stick[hasBall].runTo.x += (new Vector2(throwinPassX - stick[hasBall].pos3d.x, throwinPassZ - stick[hasBall].pos3d.z)).normalized.x * 6 * 1;    // 2 m forward
				stick[hasBall].runTo.z = (stick[hasBall].pos3d.z >= 0 ? 6 : -6) * 5.2f;     // 4 m behind
				stick[hasBall].doThrowin();
				stick[hasBall].holdingBall = false;
			}

			// The ball leaves only when the throw animation reports phase 2. throwin then becomes
			// 24, which blocks new input until the ball is in the field and the animation ends.
			if (stick[hasBall].throwin == 2)
			{
				ball.PassTo(throwinPassX, throwinPassZ, 0.7f + RandomRange(0, 0.2f), false, false);

				pp.matchResults.passes[(int)stick[hasBall].team]++;
				pp.matchResults.throwin[(int)stick[hasBall].team]++;

				getBall = throwinPassTo;
				hadBall = hasBall;
				hasBall = -1;
				throwin = 24;
				header = fallrueck = false;
				SetCtrl(getBall, joypad.currentJoypad, true);
				joypad.ButtonReset();
			}
			return;
		}

		if (throwin == 24)
		{
			if (Mathf.Abs(ball.z) < HALFZ && stick[hadBall].throwin == 0)
			{
				throwin = 0;
				lastButtonPushed = 0;   // fix button bug on throwin
			}
			return;
		}
		else if (penalty == 1 && timer < 0.5f)
			joypad.ButtonReset();

		// penalty:
		if (who == hasBall && penalty != 0 && penaltyStep == 1 &&
				(joypad.ButtonPushEnd() || lastButtonPushed != 0))
		{
			if (lastButtonPushed == 0)
			{
				lastButtonPushed = joypad.ButtonPushEnd(1) ? 1 : 2;
				lastButtonTime = joypad.buttonPressTime;
			}

			// remove stick from game during ball wait:
			stick[hasBall].runTo = new Vector3(ball.x, 0, ball.z);

			hadBall = hasBall;
			if (distToBall(hasBall) < 0.6f)
			{
				penaltyStep = 2;
				bool shot = true;
				float power = 0.7f;
				float aimZ;

				pp.matchResults.penalties[(int)stick[who].team]++;

				if (HasCtrl(hasBall, true))
				{
					if (lastButtonPushed == 1)
					{
						shot = false;
					}

					// max pass power 1, extra pass power 0.5, 4.9..HALFZ is power range
					float charge = Mathf.Min(0.8f, lastButtonTime / 0.666f * 0.8f);
					power += charge;

					aimZ = (joypad.joy.y * 1.2f + RandomRange(-1, 1) * 0.2f) * GOALZ;
				}
				else
				{
					if (RandomValue() < 0.3f)	// 3/10 chance for passing penalty :)
					{
						shot = false;
					}

					if (RandomRange(0, 1.5f) < stick[who].shootingAttribute)		// big shooting attribute: higher chance to hit goal
					{
						aimZ = 4.185f;
						if (RandomValue() > 0.5f)
						{
							aimZ = -aimZ;
						}
					}
					else
					{
						aimZ = GOALZ * RandomRange(-1, 1);
					}

					power += 0.2f + RandomRange(0, 0.5f);
				}

				bool section = false;										// section shot
				// A strong shot is aimed 1.5 times wider and, if it is a shot, gets 1.75 times the
				// vertical acceleration.
				if (power > 1.3f)
				{
					aimZ *= 1.5f;
					section = shot;
				}

				// Aims at the goal line on the side of the ball, whichever half it is.
				facSide = ball.x >= 0 ? 1 : -1;
				if (shot)
				{
					ball.ShotTo(Game.HALFX*facSide, aimZ, power, false, false);
					if (section)
					{
						ball.accY *= 1.75f;
					}
					stick[hasBall].doKick(false, false);
					lastShot = hasBall;
				}
				else
				{
					ball.PassTo(Game.HALFX*facSide, aimZ, power);
					stick[hasBall].doPass();
				}

				getBall = -1;
				hadBall = hasBall;
				hasBall = -1;
				joypad.buttonPressTime = 0;
				lastButtonPushed = 0;

				int gk = penalty == 1 ? 11 : 0;

				if (HasCtrl(gk, true))
				{
					aimZ = Mathf.Min(joypad.joy.y, 1) * GOALZ;
				}
				else
				{
					bool mid = false;
					// A soft AI pass aimed near the middle makes the AI keeper stay central.
					// Otherwise the dive goes left 40% of the time, right 40%, and stays near the
					// centre 20%.
					if (power < 0.8f && Mathf.Abs(aimZ) < 0.96f && !shot)		// target is almost mid
					{
						mid = true;
					}

					aimZ = (0.5f + RandomRange(0, 0.5f)) * GOALZ;
					float ai = RandomValue();
					if (mid)
					{
						aimZ = 0;
					}
					else if (ai < 0.4f)
					{
						aimZ = -aimZ;
					}
					else if (ai > 0.6f)
					{
						aimZ = aimZ;
					}
					else
					{
						aimZ *= 0.2f;
					}
				}
				stick[gk].runTo.z = aimZ;

				stick[gk].doGoalJump(GOALY * RandomRange(0.25f, 0.75f));		// keeper dive for penalty
			}
		}
	}

	void GameAI(int who)
	{
		int passTo = 0;

		stick[who].distanceToBallPrev = stick[who].distanceToBall;
		stick[who].distanceToBall = distToBall(who);

		if (who != hasBall && who != getBall)
		{
			RunNoBall(who);
		}

		if (who == hasBall)
		{
			passTo = RunWithBall(who);
		}

		if (who == hasBall)
		{
			DoShotPass(who, passTo);
		}

		if (header && who == getBall)
		{
			DoHeaderShot(who);
		}

		if (who == getBall)
		{
			RunReceive(who);
		}

		if (getBall == -1 && hasBall == -1 && hadBall != who)
		{
			if (stick[who].role == Role.Goal)
			{
				CheckGoalLine(who);
			}
		}

		if (stick[who].CanRun())
		{
			DoSprint(who);
		}
	}
}
