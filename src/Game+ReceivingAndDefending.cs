/*
 * Per-frame ball-contest logic for the match: it moves players toward predicted ball positions,
 * resolves goalkeeper catches and parries, pass receptions, interceptions and slide tackles
 * (including foul calls), and picks which defender closes on the ball carrier and when players
 * sprint. Ownership lives in shared indices (getBall for the player sent to fetch the ball,
 * hasBall/hadBall for the current and previous holder, lastPass, lastShot, lastTouch), and each
 * handover resets timeBall and evalRun. Ball positions are read from ball.preview, a sampled
 * flight path scanned in steps of five. The stick array holds both teams, indices 0–10 and 11–21.
 * Kickoff placement and flag textures are set up here too.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using Random = UnityEngine.Random;

public partial class Game : MonoBehaviour
{
	//
	private void RunReceive(int who)
	{
	int a, c, idx;
	bool found;
	float playerDistance, minDist;
	bool handUp;
	bool found2 = false;

	//
	a = -side;
	if(stick[who].team == Game.Team.Team2)
	{
		a = -a;
	}

	//get ball?
	if(out_ == 0)
	{
		minDist = 999.0f;
		idx = -1;
		for(c = 0; c < 60; c += 5)
		{
			// Scores each sampled ball position; the lowest score picks the sample the fetching
			// player runs to. Samples higher than 3 get a +6 penalty, so reachable low balls are
			// preferred.
			playerDistance = distance(stick[getBall].pos3d.x, stick[getBall].pos3d.z, ball.preview[c].x, ball.preview[c].z);
			if(ball.preview[c].y > 3.0f)
			{
				playerDistance += 6.0f; //anticipate
			}
			if(stick[getBall].role == Game.Role.Goal)
			{
				if(Mathf.Abs(ball.preview[c].x) > Game.HALFX || playerDistance < 1.5f)
				{
					idx = c - 1;
					break;
				}
			}
			else
			{
				//
				float ndx = Mathf.Abs(stick[getBall].pos3d.x - ball.preview[c].x);
				float ndz = Mathf.Abs(stick[getBall].pos3d.z - ball.preview[c].z);
				// Sideways offset costs ten times as much. Example: a sample 2 away in x and 1 in
				// z scores about 2.24 + 10 = 12.24.
				playerDistance += ndz * 10.0f;
				if((ball.preview[c].x * a) < (stick[getBall].pos3d.x * a) &&
					ndx > ndz &&
					ball.speed > 15.0f)
				{
					playerDistance += 6.0f;
				}
				if(playerDistance < minDist)
				{
					minDist = playerDistance;
					idx = c;
				}
			}
		}
		if(stick[getBall].role == Game.Role.Goal)
		{
			// goalieDelay delays the keeper's reaction; it counts down only while this branch
			// runs.
			goalieDelay -= deltaTime;
			if(goalieDelay <= 0.0f && idx >= 0)
			{
				if(stick[getBall].goaljump == 0)
				{
					stick[getBall].runTo.Set(ball.preview[idx].x, 0.0f, ball.preview[idx].z);
					stick[getBall].dontWalk = true;
					float goalieX = 1.2f;
					stick[getBall].runTo.x = Mathf.Clamp(
						stick[getBall].runTo.x,
						-Game.HALFX + goalieX,
						Game.HALFX - goalieX
					);
					stick[getBall].runTo.z = Mathf.Clamp(stick[getBall].runTo.z, -6.0f, 6.0f);
					// Early samples (below index 20) mean the ball arrives soon, so the keeper may
					// dive. Example: difficulty 1 and goaltending 0.5 give a dive chance of 0.5 +
					// 0.2 + 0.15 = 0.85. The dive height uses the predicted height on a dive,
					// otherwise the current ball height, scaled by 0.8–1.2 and capped at 0.75 *
					// GOALY.
					if(idx < 20)
					{
						bool goJump;
						goJump = RandomValue() < (0.5f + calculatedDifficultyLevel * 0.2f) + stick[who].goaltendingAttribute * 0.3f;
						stick[getBall].doGoalJump(Mathf.Min(Game.GOALY * 0.75f, ((goJump) ? ball.preview[idx].y : ball.y) * RandomRange(0.8f, 1.2f)));
					}
				}
			}
			if(distToBall(getBall) < 1.2f && ball.y < (1.2f * 3.6f))
			{
				// Contact counts if the keeper is not mid-jump, the jump is nearly over, or a hand
				// is within 0.72 of the ball's height.
				if(stick[who].goaljump == 0 || stick[who].timer <= 0.1f)
				{
					found2 = true;
				}
				else
				{
				handUp = (
					(Mathf.Abs(ball.y - stick[who].animatedCharacter.transformLeftHand.position.y) < (0.2f * 3.6f)) ||
					(Mathf.Abs(ball.y - stick[who].animatedCharacter.transformRightHand.position.y) < (0.2f * 3.6f))
					);
				if(handUp)
				{
					found2 = true;
				}
				}
				// A catch needs a slow ball (under 35) or a goaltending-based roll, plus a ball
				// below GOALY; otherwise a touched ball is parried.
				if((ball.speed < (50.0f * 0.7f) || (RandomValue() < (stick[who].goaltendingAttribute * 0.5f))) &&
					ball.y < Game.GOALY && found2)
				{
					ball.accX = ball.accY = ball.accZ = 0.0f;
					getBall = -1;
					lastPass = -1;
					lastShot = -1;
					hasBall = hadBall = who;
					SetCtrl(hasBall, true);
				}
				else
				if(found2)
				{
				float xy1;
				float xy2;

				xy1 = RandomRange(-0.2f, 0.2f) * 1.0f;
				xy2 = RandomRange(-0.3f, 0.3f) * 1.0f;

				// Good parries (chance goaltending * 0.85) reverse and damp x while pushing z
				// outward by the sign of ball.z, or send the ball down; one in four instead tips
				// it upward with accY of 17–19. Weak parries keep x pointing forward and only slow
				// or deflect the ball.
				if(RandomValue() < (stick[who].goaltendingAttribute * 0.85f))
				{
				if(RandomValue() < 0.75f)
				{
				if(RandomValue() < 0.5f)
				{
					ball.accX *= -0.25f + xy1;
					ball.accZ = Mathf.Abs(ball.accX * 0.5f) * Mathf.Sign(ball.z) + RandomRange(-2.0f, 2.0f);
					ball.accY *= 1.2f + RandomRange(-0.2f, 0.2f);
				}
				else
				{
					ball.accX *= -0.25f + xy1;
					ball.accZ = Mathf.Abs(ball.accX) * RandomRange(-1.0f, 1.0f);
					ball.accY = -Mathf.Abs(ball.accX) + RandomRange(-2.0f, 2.0f);
				}
				}
				else
				{
					ball.accX *= 0.2f;
					ball.accZ *= 0.2f;
					ball.accY = 17.0f + RandomRange(0.0f, 2.0f);
				}
				}
				else
				{
				if(RandomValue() < (stick[who].goaltendingAttribute * 0.8f))
				{
					ball.accZ = Mathf.Abs(ball.accX * 0.5f) * Mathf.Sign(ball.z) + RandomRange(-2.0f, 2.0f);
					ball.accX *= 0.2f + xy1;
				}
				else
				{
				if(RandomValue() < 0.5f)
				{
					ball.accX *= 0.25f + xy1;
					ball.accZ *= 0.25f + xy1;
					ball.accY *= 1.2f + RandomRange(-0.2f, 0.2f);
				}
				else
				{
					ball.accX *= 0.5f + xy2;
					ball.accZ *= 0.5f + xy2;
					ball.accY = -Mathf.Abs(ball.accX) + RandomRange(-0.2f, 0.2f);
				}
				}
				}
				if(stick[who].goaljump == 0)
				{
					if(stick[who].receive == 0)
					{
						stick[who].doReceive(false, true);
					}
				}
				lastTouch = who;
				getBall = -1;
				hasBall = hadBall = -1;
				}
				// Reached after a catch or a parry, since both clear getBall; it resets the
				// human's button state and the possession timers and ends this frame's receive
				// logic.
				if(getBall == -1)
				{
					if(HasCtrl(who, true))
					{
						joypad.ButtonReset(0, false);
					}
				PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
				timeBall = 0.0f;
				evalRun = 0.0f;
				return;
				}
			}
		}
		else
		{
			// Outfield receivers run to the chosen sample and may not walk when it is among the
			// first 20 samples.
			stick[getBall].runTo.Set(ball.preview[idx].x, 0.0f, ball.preview[idx].z);
			stick[getBall].dontWalk = ((idx < 20));
			//
			if(stick[getBall].receive == 0 && stick[getBall].kick == 0)
			{
				found = false;
				idx = 0;
				// The lookahead window grows for headers (15) and for fallrueck (30). The loop
				// stops before index 0, so the current ball position is never tested.
				c = (header == false) ? 10 : ((fallrueck == false) ? 15 : 30);
				for(; c > 0 && found == false; c -= 5)
				{
					if(distance(
						stick[getBall].pos3d.x,
						stick[getBall].pos3d.z,
						ball.preview[c].x,
						ball.preview[c].z) < 1.2f
					)
					{
						found = true;
						idx = c;
					}
				}
				if(header == true && HasCtrl(getBall, true) == true && found == false)
				{
					// A human can trigger the header with a button press even without a close
					// sample; idx then stays 0, so tall and mid come from the current preview.
					found = joypad.ButtonPushStart(0, false, Game.Team.NotSet);
				}
				if(found == true)
				{
					bool tall = (ball.preview[idx].y > 2.5f);
					bool mid = (ball.preview[idx].y > 0.9375f);
					if(ball.y < 2.0f && header == true)
					{
						// A header is dropped when the ball is already below 2, and a normal
						// receive is done instead.
						header = fallrueck = false;
					}
					if(header == true)
					{
						stick[getBall].doKick(header, fallrueck);
						lastShot = getBall;
					}
					else
					{
						stick[getBall].doReceive(tall, mid);
					}
				}
			}
			//
			if(stick[who].distanceToBall < 1.2f && stick[who].distanceToBall < stick[who].distanceToBallPrev &&
				ball.y < stick[getBall].animatedCharacter.bodyHead.transform.position.y + 0.5f && stick[getBall].receive > 0)
			{
				if(stick[getBall].jump > 0)
				{
					ball.accX = ball.accY = ball.accZ = 0.0f;
				}
				else
				{
					ball.accX *= -0.1f;
					ball.accY = 0.0f;
					ball.accZ *= -0.1f;
				}
				if(stick[getBall].role != Game.Role.Goal)
				{
					pp.matchResults.passesCompleted[(int)stick[getBall].team]++;
				}
				PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
				getBall = -1;
				lastPass = hadBall;
				lastShot = -1;
				hasBall = hadBall = who;
				timeBall = 0.0f;
				evalRun = 0.0f;
				SetCtrl(hasBall, true);
			}
		}
	}
	}

	//
	private void CheckGoalLine(int who)
	{
	int a, i;

	//
	a = (int)Mathf.Sign(ball.x);
	// Only players in the same x-half as the ball react to a shot on goal.
	if(a != Mathf.Sign(stick[who].pos3d.x))
	{
		return;
	}

	if(stick[who].receive != 0)
	{
		return;
	}

	//
	i = -1;
	for(int i1 = 0; i1 < 60; i1 += 5)
	{
		// Looks for the first sample within 3 of the end line, with |z| under 5.58 and below
		// GOALY, and targets the sample before it.
		if(Mathf.Abs(ball.preview[i1].x) > (Game.HALFX - 3.0f) &&
			Mathf.Abs(ball.preview[i1].z) < 5.58f &&
			ball.preview[i1].y < Game.GOALY)		//das geht ins tor
		{
			i = i1 - 1;
			break;
		}
	}

	//
	if(i >= 0)
	{
		stick[who].runTo.Set(ball.preview[i].x, 0.0f, ball.preview[i].z);
		// A sample below index 10 means an imminent arrival; the player becomes the fetcher only
		// if no one is assigned yet.
		if(i < 10 && getBall == -1)
		{
			getBall = who;
		}
	}
	}

	//ball coming -> intercept
	private void Intercept(int who)
	{
	int a;
	float thresh;

	a = (int)stick[who].team;

	// Skips the ball owner, teammates of the owner, and short slow flights (flyTime ≤ 0.25 and
	// speed under 40).
	if(hasBall == who ||
		(hasBall != -1 &&
		stick[who].team == stick[hasBall].team) ||
		(ball.flyTime <= (2.0f / 8.0f) && ball.speed < 40.0f))
	{
		return;
	}

	//
	thresh = 1.2f;
	// A player waiting at its target gets a wider reach as the ball idles. Example: timeBall 3
	// gives 1.2 + 3 * 0.6 = 3.0.
	if(distToRunTo(who) < 0.6f && timeBall > 2.0f)
	{
		thresh += timeBall * 6.0f * 0.1f;
	}
	// interceptCnt measures how long the player has stayed within reach; it falls back once the
	// player is out of reach.
	if(distToBall(who) <= thresh)
	{
		stick[who].interceptCnt += deltaTime;
	}
	else
	{
		if(stick[who].interceptCnt > 0.0f)
		{
			stick[who].interceptCnt -= deltaTime;
		}
	}
	//
	if (hasBall == -1 && hadBall != -1) {
		if (stick[who].slide != 0) {
			if (stick[hadBall].CanRun() || stick[hadBall].pass != 0) {
				if (dist2Sticks(who, hadBall) <= 1.2f) {
					stick[hadBall].doTrip(true);
				}
			}
		}
	}
	//
	if (distToBall(who) <= 1.2f ||
	(hasBall != -1 &&
	dist2Sticks(who, hasBall) <= 1.2f)) {
	if(ball.y < (stick[who].animatedCharacter.bodyHead.transform.position.y + 0.5f))
	{
	// No contact in three cases: a goalkeeper holding the ball near its line in the first 5
	// seconds; a goalkeeper's ball that has flown under 1 second; or a slow ball held by someone
	// while this player is not sliding, not defending, and interceptCnt is below (3 - difficulty)
	// * 0.0333, for example 0.0666 at difficulty 1.
	if(
		(hasBall != -1 && stick[hasBall].role == Game.Role.Goal && Mathf.Abs(stick[hasBall].pos3d.x) >= Game.HALFX - (3.0f * 4.0f) && timeBall < 5.0f) ||
		(hadBall != -1 && stick[hadBall].role == Game.Role.Goal && ball.flyTime < (2.0f * 0.5f)) ||
		(hasBall != -1 && ball.speed < 40.0f && stick[who].slide == 0)
		&&
		stick[who].defend == 0.0f && stick[who].interceptCnt < ((3 - calculatedDifficultyLevel) * 0.0333f))
	{
	return;
	}
	if(hasBall != -1)
	{
		if(stick[hasBall].kick == 0 && stick[hasBall].pass == 0)
		{
		// A slide makes the carrier faint and counts toward the team's slide total; any other
		// contact trips the carrier.
		if(stick[who].slide != 0)
		{
			stick[hasBall].doFaint();
			teamSlides[a] += 1;
		}
		else
		{
			stick[hasBall].doTrip(true);
		}
		PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
		//
		if((stick[who].slide != 0 && stick[who].role != Game.Role.Goal) &&
			isTutor == false && isOnline == false && teamRedCards[(int)stick[who].team] <= 8)
		{
		bool badSlide;
		bool noFoul;

		//
		badSlide = true;
		// noFoul is true when the ball is on the same x-side as the slider's base position.
		noFoul = ((stick[who].basePos.x < 0.0f && ball.transform.position.x < 0.0f) ||
			(stick[who].basePos.x > 0.0f && ball.transform.position.x > 0.0f));
		// A slide where In16er holds and the ball is on the slider's side always stays a foul.
		// Elsewhere it is a foul only when the slide limit is reached and the ball is not deep in
		// the slider's half, unless the team has 2 or more red cards and this player is already
		// carded.
		if(In16er(ball.transform.position) == false || noFoul == false)
		{
		bool maxSlides;
		bool stealBall1;

		maxSlides = (teamSlides[a] >= pp.GetSlideFoulLimit());
		stealBall1 = (
			(stick[who].basePos.x < 0.0f && ball.transform.position.x > -12.0f * 2.0f) ||
			(stick[who].basePos.x > 0.0f && ball.transform.position.x < 12.0f * 2.0f));
		if(maxSlides == false || stealBall1 == false)
		{
			badSlide = false;
		}
		if(teamRedCards[a] >= 2 && stick[who].stat_cards > 0)
		{
			badSlide = false;
		}
		}
		if(badSlide == true)
		{
		// Recording the foul resets the slide count and raises the limit through pp.
		foul = a;
		foulStick = who;
		foulPos = ball.transform.position;
		timer = 0.0f;
		teamSlides[a] = 0;
		pp.IncreaseSlideFoulLimit();
		}
		}
		}
	}
	//Ball bekommen?
	if((ball.speed < 40.0f && stick[who].receive == 0) || stick[who].role == Game.Role.Goal)
	{
	// Taking the ball needs an existing holder, an assigned fetcher, or a ball still approaching;
	// the ball is stopped and pulled back to ±53.33 if past HALFX.
	if (hasBall != -1 || getBall != -1 || stick[who].distanceToBall < stick[who].distanceToBallPrev) {
	bool tall, mid;

	if (stick[who].slide == 0) {
		tall = (ball.y > 2.5f);
		mid = (ball.y > 0.9375f);
		stick[who].doReceive(tall, mid);
	}
	ball.accY = ball.accZ = ball.accX = 0.0f;
	if(ball.x >= Game.HALFX)
	{
		ball.x = 53.33f;
	}
	if(ball.x <= -Game.HALFX)
	{
		ball.x = -53.33f;
	}
	
	// A sliding player only knocks the ball loose and gains no possession.
	if(stick[who].slide == 0)
	{
		getBall = -1;
		lastPass = -1;
		lastShot = -1;
		hasBall = hadBall = who;
		SetCtrl(hasBall, true);
		if(HasCtrl(who, true) && stick[who].role == Game.Role.Goal)
		{
			joypad.ButtonReset(0, false);
		}
	} else {
		getBall = -1;
		hasBall = hadBall = -1;
		if(HasCtrl(who, true))
		{
			joypad.ButtonReset(0, false);
		}
	}
	if (stick[who].slide == 0) {
	PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
	}
	}
	}
	else
	{	//Ball kommt mit hohem Tempo
	// A fast ball from an opponent is blocked by a non-sliding player: the ball bounces back at
	// about 10–30% x speed with a steeper rise.
	if(stick[who].slide == 0 && hadBall != -1 && stick[hadBall].team != stick[who].team)
	{
		float xy1;

		stick[who].doFaint();
		xy1 = RandomRange(-1.0f, 1.0f) / 10.0f;
		ball.accX *= -0.2f + xy1;
		ball.accZ *= 0.2f;
		ball.accY *= 1.2f;
		lastTouch = who;
		getBall = -1;
		hasBall = hadBall = -1;
		PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
		}
	}
	timeBall = 0.0f;
	evalRun = 0.0f;
	if(stick[who].defend != 0.0f)
	{
		if(HasCtrl(who, true))
		{
			joypad.ButtonReset(0, false);
		}
		stick[who].defend = 0.0f;
	}
	return;
	}
	}
	if(hasBall != -1)
	{
	if(HasCtrl(who, true) == false && stick[who].role != Game.Role.Goal)
	{
	// AI outfield players try a tackle with chance defendingAttribute * 0.03 per call.
	if(RandomValue() < stick[who].defendingAttribute * 0.03f)	//tackle?
	{
	float rf;
	float dx;

	rf = RandomValue();
	// Lower difficulty cancels the attempt: 66% of the time at 0.5 or below, 33% between 0.5 and
	// 1.5, and never above.
	if(!((calculatedDifficultyLevel <= (0.5f) && rf < (0.66f)) ||
		(calculatedDifficultyLevel > (0.5f) && calculatedDifficultyLevel < (3.0f * 0.5f) && rf < (0.33f))))
	{
		dx = dist2Sticks(who, hasBall);
		// A slide starts only at a gap of 3 to 3.84. The target leads the carrier by 1.8 along
		// runDir.x and 0.72 along runDir.y, which maps to z.
		if(stick[who].CanRun() && ball.y < (Game.GOALY * 0.9f) && dx > 0.5f * 6.0f && dx < 0.64f * 6.0f)
		{
			stick[who].runTo.Set(
				stick[hasBall].pos3d.x + stick[hasBall].runDir.x * 1.0f * 6.0f * 0.3f,
				0.0f,
				stick[hasBall].pos3d.z + stick[hasBall].runDir.y * 1.0f * 6.0f * 0.12f
				);
				stick[who].doSlide();
				return;
			}
		}
	}
	}
	else
	{
	if(hasBall != -1 && HasCtrl(who, true))
	{
		if(joypad.ButtonPush(2, false, Game.Team.NotSet) && stick[who].CanRun())
		{
			stick[who].runTo.Set(
				stick[hasBall].pos3d.x + stick[hasBall].runDir.x * 1.0f * 6.0f * 0.3f,
				0.0f,
				stick[hasBall].pos3d.z + stick[hasBall].runDir.y * 1.0f * 6.0f * 0.12f
				);
			stick[who].doSlide();
			joypad.ButtonReset(0, false);
		}
	}
	}
	}
	}

	//
	private void GoForBall()
	{
	int a, b, e;
	int c, g;
	float x0, z0, bdist, ndist;
	float x1, z1, mdist, speedRatio;

	//get ball ?
	mdist = 999.0f;
	b = 0;
	c = 0;
	// Finds the nearest runnable player per team to preview[0]. Human-controlled players are
	// skipped, except indices 0 and 11. With no runnable player, index 0 or 11 stays chosen.
	for(a = 0; a < 11; a++)
	{
		if(stick[a].CanRun())
		{
		if(a == 0 || HasCtrl(a, true) == false)
		{
		ndist = distance(stick[a].pos3d.x, stick[a].pos3d.z, ball.preview[c].x, ball.preview[c].z);
		if(ndist < mdist)
		{
			mdist = ndist;
			b = a;
		}
		}
		}
	}
	//
	bdist = 999.0f;
	e = 0;
	g = 0;
	for(a = 11; a < 22; a++)
	{
		if(stick[a].CanRun())
		{
		if(a == 11 || HasCtrl(a, true) == false)
		{
		ndist = distance(stick[a].pos3d.x, stick[a].pos3d.z, ball.preview[g].x, ball.preview[g].z);
		if(ndist < bdist)
		{
			bdist = ndist;
			e = a;
		}
		}
		}
	}
	//
	if(stick[b].role == Game.Role.Goal && mdist > bdist)
	{
		b = -1;
	}
	if(stick[e].role == Game.Role.Goal && bdist > mdist)
	{
		e = -1;
	}
	speedRatio = ball.speed / 70.0f;
	x0 = ball.preview[c].x; z0 = ball.preview[c].z;
	x1 = ball.preview[g].x; z1 = ball.preview[g].z;
	if(b != -1)
	{
		// The current fetcher is dropped when speed / 70 exceeds its curSpeed, so it is not sent
		// here.
		if(b == getBall && stick[b].role != Game.Role.Goal && speedRatio > stick[b].curSpeed)
		{
			b = -1;
		}
	}
	if(e != -1)
	{
		if(e == getBall && stick[e].role != Game.Role.Goal && speedRatio > stick[e].curSpeed)
		{
			e = -1;
		}
	}
	// Targets at or beyond |x| 55.08 are ignored.
	if(b != -1 && Mathf.Abs(x0) < 55.08f)
	{
		stick[b].runTo.Set(x0, 0.0f, z0);
		stick[b].dontWalk = true;
	}
	if(e != -1 && Mathf.Abs(x1) < 55.08f)
	{
		stick[e].runTo.Set(x1, 0.0f, z1);
		stick[e].dontWalk = true;
	}
	}

	//
	private void Defend()
	{
	int a, b, c, d;
	float x0, x1;
	float dmin;
	float dist, thr;
	bool test;

	stick[hasBall].defend = 0.0f;

	if(stick[hasBall].role == Game.Role.Goal &&
		Mathf.Abs(stick[hasBall].pos3d.x) > (Game.HALFX - 12.0f) &&
		timeBall < 5.0f)
	{
		return;
	}

	//verteidigen
	dmin = 999.0f;
	b = -1;
	// c is the defending team's first index: 11 when Team1 holds the ball, else 0. d is the same
	// direction sign as in RunReceive.
	c = 0;
	if(stick[hasBall].team == Game.Team.Team1)
	{
		c = 11;
	}
	d = -side;
	if(stick[hasBall].team == Game.Team.Team2)
	{
		d = -d;
	}
	x1 = stick[hasBall].pos3d.x * d;
	// Near either end, the defending team's index-0 player tracks the carrier's z at 75%, clamped
	// to ±GOALY, and keeps its own x.
	if(Mathf.Abs(ball.x) > Game.HALFX - 6.0f)
	{
		stick[c].runTo.Set(stick[c].pos3d.x, 0.0f, Mathf.Clamp(stick[hasBall].pos3d.z * 0.75f, -Game.GOALY, Game.GOALY));
	}
	for(a = 1; a < 11; a++)
	{
		if(stick[c + a].CanRun())
		{
		x0 = stick[c + a].pos3d.x * d;
		// Prefers the nearest outfield defender within 18 units ahead of the carrier along d; if
		// none, the nearest one anywhere, with test set.
		if(x0 >= x1 && x0 <= (x1 + (3.0f * 6.0f)))
		{
			dist = dist2Sticks(hasBall, c + a);
			if(dist < dmin)
			{
				dmin = dist;
				b = c + a;
			}
		}
		}
	}
	test = false;
	if(b == -1)
	{
		for(a = 1; a < 11; a++)
		{
			if(stick[c + a].CanRun())
			{
			dist = dist2Sticks(hasBall, c + a);
			if(dist <= dmin)
			{
				dmin = dist;
				b = c + a;
			}
			}
		}
		test = true;
	}
	// A human defender presses only while button 1 is held; on release, defend is cleared for
	// indices 0–10.
	if(HasCtrl(b, true))
	{
		if(joypad.ButtonPush(1, false, Game.Team.NotSet) == false)
		{
		for(a = 0; a < 11; a++)
		{
			stick[a].defend = 0.0f;
		}
		return;
		}
	}
	else
	{
		if(b == -1)
		{
			return;
		}
		// A newly chosen AI defender clears every defend value and may wait: 5 seconds in the
		// tutorial, while timeBall is under 2 - difficulty, on a difficulty-based roll, or on an
		// attribute-based roll.
		if(stick[b].defend == 0.0f)
		{
			for(a = 0; a < 22; a++)
			{
				stick[a].defend = 0.0f;
			}
			if(stick[b].role != Game.Role.Goal)
			{
				if(isTutor == true && timeBall < (5.0f))
				{
					return;
				}
				if (timeBall < (2.0f - calculatedDifficultyLevel) ||
				RandomValue() < ((3.0f / 4.0f) - calculatedDifficultyLevel * 0.5f))
				{
					return;
				}
				if(RandomRange(0.0f, 4.0f) > GameEngineMath.ScaleValueWithSourceClamped(stick[b].defendingAttribute, 0.5f, 1.2f, 1.0f, 4.0f))
				{
					return;
				}
			}
		}
	}
	//
	thr = 1.0f;
	if(stick[b].role == Game.Role.Def)
	{
		thr = 1.2f;
	}
	if(stick[b].role == Game.Role.Mid)
	{
		thr = 1.1f;
	}
	thr *= pp.GetDefendTimeScale();
	// defend builds up over time at a rate set by role (Def 1.2, Mid 1.1, else 1.0), the defend
	// time scale from pp, and defendingAttribute mapped into 0.9–2.5.
	stick[b].defend += GameEngineMath.ScaleValueWithSourceClamped(stick[b].defendingAttribute, 0.5f, 1.2f, 0.9f, 2.5f) * thr * deltaTime;
	thr = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel, 0.0f, 1.5f, 0.5f, 0.0f);
	if(stick[b].defend > thr)
	{
		float x = stick[b].pos3d.x;
		// Past thr the defender matches the carrier's z. Past thr + 1, or when the fallback search
		// was used, it also moves to 3 units beyond the carrier along d, closing to 0.3 past thr +
		// 2, clamped to HALFX - 0.54.
		if(stick[b].defend > thr + 1.0f || test == true)
		{
			float yxz;

			yxz = (stick[b].defend <= thr + 2.0f && test == false) ? 0.5f : 0.05f;
			x = Mathf.Min(Game.HALFX - 0.54f, Mathf.Max(-Game.HALFX + 0.54f, stick[hasBall].pos3d.x + ((float)6) * d * yxz));
		}
		stick[b].runTo.Set(
			x,
			0.0f,
			stick[hasBall].pos3d.z
			);
	}
	}

	//
	private void DoSprint(int who)
	{
	// Humans sprint while button 3 is held (if CanStartSprint allows it); releasing the button
	// stops the sprint.
	if(HasCtrl(who, true))
	{
		if(joypad.ButtonPush(3, false, Game.Team.NotSet) && stick[who].CanStartSprint())
		{
			stick[who].isSprinting = true;
		}
		if(!joypad.ButtonPush(3, false, Game.Team.NotSet))
		{
			if(stick[who].isSprinting)
			{
				stick[who].isSprinting = false;
			}
		}
	}
	else
	{
		if(stick[who].CanStartSprint())
		{
		if(stick[who].role != Game.Role.Goal)
		{
			bool cond;

			// AI sprints are decided once per window: timerEvalSprint set to 1.0 leaves the
			// 0.1–0.999 range, so the roll does not repeat every frame.
			cond = (stick[who].timerEvalSprint > 0.1f && stick[who].timerEvalSprint < 0.999f);
			if(who != hasBall && hasBall != -1 && stick[who].defend != 0.0f && cond)
			{
				stick[who].timerEvalSprint = 1.0f;
				// An active defender copies a sprinting carrier with chance defendingAttribute /
				// 3. The carrier sprints with chance staminaAttribute / 3 and sets evalRun to
				// 0.333.
				if(stick[hasBall].isSprinting && RandomRange(0.0f, 3.0f) < stick[who].defendingAttribute)
				{
					stick[who].isSprinting = true;
				}
			}
			else
			{
			if(who == hasBall && cond)
			{
				stick[who].timerEvalSprint = 1.0f;
				if(RandomRange(0.0f, 3.0f) < stick[who].staminaAttribute)
				{
					stick[who].isSprinting = true;
					evalRun = 0.333f;
				}
			}
			}
		}
		}
	}
	}

	//
	private void NextStep(ref int state)
	{
		// Each step change also restarts the shared timer, so per-step waits start from zero.
		state += 1;
		timer = 0.0f;
	}

	//
	private void PrepareStartup()
	{
	float x, z;

	Debug.Log("dbg--Game--PrepareStartup");

	for(int a = 0; a < 11; a++)
	{
		// Lines up the teams at z ≈ -6: Team1 from x -19.2 toward -4.2 in steps of 1.5, Team2
		// mirrored, with small jitter. runTo equals the position, so each player stands still.
		x = -3.2f + a * 0.25f;
		x += RandomRange(-0.02f, 0.02f);
		x *= 6.0f;
		z = -1.0f;
		z += RandomRange(-0.03f, 0.03f);
		z *= 6.0f;
		stick[a +	0].pos3d.Set(x, 0.0f, z);
		x = 3.2f - a * 0.25f;
		x += RandomRange(-0.02f, 0.02f);
		x *= 6.0f;
		z = -1.0f;
		z += RandomRange(-0.03f, 0.03f);
		z *= 6.0f;
		stick[a + 11].pos3d.Set(x, 0.0f, z);
		stick[a +	0].runTo = stick[a +	0].pos3d;
		stick[a + 11].runTo = stick[a + 11].pos3d;
		///
		stick[a +  0].doStand();
		stick[a + 11].doStand();
	}
	//
	referee.pos3d.Set(RandomRange(-0.02f, 0.02f) * 6.0f, 0.0f, (-1.0f + RandomRange(-0.03f, 0.03f)) * 6.0f);
	referee.runTo = referee.pos3d;

	// The ball starts 0.3 in x and 1.2 in z behind the referee.
	ball.Reset(referee.pos3d.x - 0.3f, 0.0f, referee.pos3d.z - 1.2f);
	}

	//
	public void OnTeamLogoLoaded()
	{
		// Each flag mesh gets the HUD sprite texture only when that team is selected and its
		// sprite exists.
		if (pp.selectedTeam1 != null && hud.spriteResourceTeamFlagLeft.image.sprite != null)
			teamFlagLeft.GetComponent<SkinnedMeshRenderer>().material.mainTexture = hud.spriteResourceTeamFlagLeft.image.sprite.texture;

		if (pp.selectedTeam2 != null && hud.spriteResourceTeamFlagRight.image.sprite != null)
			teamFlagRight.GetComponent<SkinnedMeshRenderer>().material.mainTexture = hud.spriteResourceTeamFlagRight.image.sprite.texture;
	}
}
