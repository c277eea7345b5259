/*
 * Runs the match flow around play: each update moves the sticks and the referee, advances the
 * clock, and handles penalties, the end of periods, goal kicks, corners and kickoffs. The shared
 * fields goal, out_, end, endMatch, period, shootout, penalty, timer and timerSound work as a
 * state machine across the methods. UpdateTime sets end (and endMatch when the match is over) once
 * a period's time has run out. EndPeriodAndGame then counts end up, runs the end-of-period scene,
 * and after a button press calls PreparePeriod followed by PrepareKickoff or PreparePenalty. Each
 * Prepare method places the ball, hands it to a chosen stick through hasBall, hadBall and SetCtrl,
 * and clears goal, out_ and timer. CheckSticksAndRedCards swaps an inactive stick index for the
 * nearest active teammate.
 */
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Works only once a penalty is under way (penalty nonzero, penaltyStep at least 2) and counts
    /// penaltyStep up on each call. It detects a keeper hold, resolves a shootout kick, ends an
    /// ordinary penalty, and in a shootout sets up the next kick.
    /// </summary>
    private void HandlePenalty()
    {
        if (penalty != 0 && penaltyStep >= 2)
        {
            penaltyStep++;

            // The defending keeper is index 11 when penalty is 1 and index 0 otherwise;
            // PreparePeriod gives indices 0 and 11 the Goal role.
            int stick_ = (penalty == 1) ? 11 : 0;

            bool hold = false;

            // The ball counts as held when it is within 0.48 of the keeper in x and within 1.5 in
            // z.
            if ((hold == false) && Mathf.Abs(stick[stick_].pos3d.x - ball.x) < 0.48f && Mathf.Abs(stick[stick_].pos3d.z - ball.z) < 1.5f)
            {
                // If the ball is still moving outward (x and accX have the same sign), its
                // acceleration is reversed and cut to a fifth, so accX 10 becomes -2 and the ball
                // bounces back toward the pitch.
                if ((ball.x > 0 && ball.accX > 0) || (ball.x < 0 && ball.accX < 0))
                {
                    ball.accX *= -0.2f;
                }

                hold = true;

                // chearer is -1 until the kick has been resolved, and it is set just below, so the
                // stop sound plays once per kick.
                if (chearer == -1)
                {
                    PlayRecordableAudioClip(ball.audioClipBallStop, Vector3.zero, Defs.kVolumeBallStop);
                }
            }

            if ((chearer == -1) && shootout != 0)
            {
                // The shootout kick is resolved on the first of these: the ball has flown for 1, a
                // goal, a hold, the ball is out, or ball.x is past 54.335. After that, chearer is
                // no longer -1 and this block is skipped for the rest of the kick.
                if ((ball.flyTime >= 1 || goal != 0 || hold || out_ != 0 || ball.x > 54.335f))
                {
                    if (goal == 0)
                    {
                        PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1);
                        out_ = 30;
                    }

                    // (shootout - 1) / 2 is the round index: shootout 1 and 2 give 0, and 3 and 4
                    // give 1.
                    hud.SetPenaltyResult(penalty, goal != 0, (shootout - 1) / 2);

                    if (goal != 0)
                    {
                        chearer = lastShot;
                    }
                    else
                    {
                        chearer = (penalty == 1) ? 11 : 0;
                    }

                    timer = 0;

                    if (stick[chearer].role != Role.Goal)
                    {
                        if (shootout != 0)
                        {
                            RunToBase(chearer, false);
                        }
                        else
                        {
                            stick[chearer].runTo.z -= 12;

                            for (int i = 0; i < sticks; i++)
                            {
                                if (goal != 0 && (int)stick[i].team == penalty && stick[i].role != Role.Goal)
                                {
                                    stick[i].runTo = stick[chearer].pos3d;
                                    stick[i].runTo.z -= 6;
                                }
                                else
                                {
                                    RunToBase(i, false);
                                }
                            }
                        }
                    }
                }
            }

            // In an ordinary penalty, play resumes once the ball has flown for 1, hit a pole or
            // been held. The joypad is reset so the penalty input does not carry into open play.
            if (shootout == 0)
            {
                if ((ball.flyTime >= 1 || ball.hitPole || hold))
                {
                    joypad.Reset();
                    penalty = 0;
                }
            }

            // The next shootout kick is prepared once the ball has flown for more than 2.8. period
            // and shootout both go up, so period stays at 5 or above and UpdateTime keeps running
            // its shootout check.
            if (shootout != 0 && ball.flyTime > 2.8f)
            {
                period++;
                shootout++;
                PreparePenalty();
            }
        }
    }

    /// <summary>
    /// Picks a celebration spot from a grid: the column comes from the role's integer value minus 2
    /// and the row from KI % 4, with up to 1.2 of random jitter each way. For example, role value 3
    /// and KI 5 give x = 33 + 3.6 = 36.6 and z = -24 + 5.4 = -18.6 before jitter. A sign of -1 then
    /// moves the spot to x ≈ -36.6.
    /// </summary>
    private void SetDancePosition(Stick stick, float sign)
    {
        float posX = 33;
        float posZ = -24;

        int i = (int)stick.role - 2;

        stick.runTo.x = posX + i * 6 * 0.6f;
        stick.runTo.z = posZ + (stick.KI % 4) * 6 * 0.9f;

        stick.runTo.x += Random.Range(-1f, 1f) * 6 * 0.2f;
        stick.runTo.z += Random.Range(-1f, 1f) * 6 * 0.2f;

        // UpdateSticks passes the sign of ball.x, so the spot lies on the same half as the ball.
        stick.runTo.x *= sign;
    }

    /// <summary>
    /// Runs once per update for every stick. Inactive sticks are parked, and the rest either
    /// celebrate, react to a goal, or get GameAI/SpecialAI plus Intercept. Afterwards the team-wide
    /// GoForBall or Defend runs.
    /// </summary>
    void UpdateSticks()
    {
        // passTarget is cleared on each update and is set again only when the stick with the ball
        // is under controller control and no penalty is running.
        passTarget = -1;

        if (HasCtrl(hasBall, true) && penalty == 0)
        {
            passTarget = StickOnUserPassline(hasBall);
        }

        // A nonzero fixedPos marks the ball as pinned. After an out or a goal it is released with
        // 20 times its direction as acceleration. fixedPos is then cleared on every update.
        if (ball.fixedPos != Vector3.zero)
        {
            if ((out_ != 0 || goal != 0))
            {
                ball.SetAcceleration(ball.dir.x * 20, 0, ball.dir.z * 20);
            }
        }

        ball.fixedPos = Vector3.zero;

        for (int KI = 0; KI < sticks; KI++)
        {
            stick[KI].doDribbleKick = false;

            // Inactive sticks stand in a parked row. x steps by 2.1 per index from -21.84, and the
            // table entry shifts each stick by 0.12 per unit. For KI 0 (entry 4) this gives x =
            // -22.32 and z = -35.52, with z shifted by 2.1 in tutor mode and by -2.1 in space
            // mode.
            if (stick[KI].active == false)
            {
                int[] table = { 4, 1, 8, 3, 6, 3, 7, 2, 9, 5, 4, 8, 3, 7, 1, 4, 6, 2, 9, 5, 2, 3, 0, 0, 0 };
                stick[KI].pos3d.x = -21.84f + KI * 6 * 0.35f - table[KI] * 6 * 0.02f;
                stick[KI].pos3d.z = -36 + table[KI] * 6 * 0.02f + (isTutor ? 2.1f : isSpace ? -2.1f : 0);

                // runTo is set to the current position so a parked stick does not walk off.
                stick[KI].runTo = stick[KI].pos3d;
                stick[KI].doStand();
            }
            else if (intro == 0)
            {
                // Priority order: a resolved kick's celebrant cheers with 10% chance per update;
                // otherwise after a goal the teams react; otherwise, while the period is running,
                // the normal AI runs.
                if (chearer != -1)
                {
                    if (KI == chearer && RandomValue() < 0.1f)
                    {
                        stick[KI].doChear(0);
                    }
                }
                else if (goal != 0)
                {
                    // The excite sound is tied to KI 0 and resets timerSound, so it fires once per
                    // pass and at most every 4 timerSound units.
                    if (KI == 0 && timerSound > 4)
                    {
                        timerSound = 0;
                        PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1);
                    }

                    stick[KI].dontRun = false;

                    // goal holds the scoring team's number, which is compared to the integer team
                    // value, so only the scorers' outfield sticks dance.
                    if ((int)stick[KI].team == goal && stick[KI].role != Role.Goal)
                    {
                        // timer is below 0.1 only just after the goal, so each dancer chooses its
                        // spot once.
                        if (timer < 0.1f)
                        {
                            SetDancePosition(stick[KI], Mathf.Sign(ball.x));
                        }

                        // With goalChearType 0, sticks within 6 of their spot jump with a 3.5%
                        // chance per update. Other types start a cheer of kind 1, 2 or 3 (the
                        // integer Random.Range excludes 4) once within 0.6.
                        if (goalChearType == 0)
                        {
                            if (distToRunTo(KI) < 6 && RandomValue() < 0.035f)
                            {
                                stick[KI].doChearJump();
                            }
                        }
                        else
                        {
                            if (distToRunTo(KI) < 0.6f)
                            {
                                stick[KI].doChear(Random.Range(1, 4));
                            }
                        }
                    }
                    else
                    {
                        // Everyone else walks back. A non-keeper heads to a z halfway toward its
                        // base plus 15, so a base z of -20 becomes 5.
                        stick[KI].dontRun = true;
                        stick[KI].dontWalk = false;

                        if (timer < 0.1f)
                        {
                            stick[KI].defend = 0;
                            RunToBase(KI, false);

                            if (stick[KI].role != Role.Goal)
                            {
                                stick[KI].runTo.z = stick[KI].runTo.z * 0.5f + 15;
                            }
                        }
                    }
                }
                else if (end == 0)
                {
                    // SpecialAI runs even while the ball is out; GameAI runs only while out_ is 0.
                    if (isSpecial)
                    {
                        SpecialAI(KI);
                    }
                    else if (out_ == 0)
                    {
                        GameAI(KI);
                    }
                    // Intercept runs only for sticks that are not busy with any of the listed
                    // actions.
                    if (!isSpecial && stick[KI].faint == 0 && stick[KI].trip == 0 && stick[KI].standup == 0 &&
                        stick[KI].goaljump == 0 && stick[KI].pass == 0 && stick[KI].kick == 0 && stick[KI].throwin == 0)
                    {
                        Intercept(KI);
                    }
                }
            }
        }

        // A loose ball (hasBall -1) sends sticks after it; an owned ball triggers defending.
        if (!isSpecial && out_ == 0 && goal == 0 && end == 0 && hasBall == -1)
        {
            GoForBall();
        }

        if (!isSpecial && out_ == 0 && goal == 0 && end == 0 && hasBall != -1)
        {
            Defend();
        }
    }

    /// <summary>
    /// Returns who unchanged when it is -1 or active. Otherwise it searches the same team's
    /// outfield indices (1–10 or 12–21, so the keepers are skipped) for the active stick nearest
    /// the ball, leaving out hasBall and getBall. If none qualifies, the inactive index is
    /// returned.
    /// </summary>
    private int CheckSticksAndRedCards(int who)
    {
        if (who != -1)
        {
            if (stick[who].active == false)
            {
                //Stick replacement

                int firstStick = (stick[who].team == Team.Team1) ? 1 : 12;
                // 999 serves as the starting value, so the first real distance found replaces it.
                float minDist = 999;

                for (int i = firstStick; i < firstStick + 10; i++)
                {
                    if (stick[i].active == true && i != who && i != hasBall && i != getBall)
                    {
                        float dist = distToBall(i);

                        if (dist < minDist)
                        {
                            minDist = dist;
                            who = i;
                        }
                    }
                }
            }
        }

        return who;
    }

    void UpdateReferee()
    {
        // Once the period is over, the referee heads for the fixed point (6, 0, 6).
        if (end != 0)
        {
            referee.runTo.Set(6, 0, 6);
        }
        else
        {
            // The foul scene is driven by timer. The whistle fires in the 0.5–1 window, and timer
            // then jumps to 1 so it does not repeat.
            if (foul != 0 && foulStick != -1)
            {
                Stick foul_ = stick[foulStick];

                if (timer > 0.5f && timer < 1)
                {
                    PlayWhistle(Whistle.Intervention, 1);
                    timer = 1;
                }

                // Every stick is frozen where it stands. Others within 11.94 in x of the fouling
                // stick are pushed 12 further away on their own side, so one at x 5 next to a foul
                // at x 0 moves to 17.
                for (int i = 0; i < stick.Length; i++)
                {
                    stick[i].runTo = stick[i].pos3d;

                    if (stick[i].KI != foulStick && Mathf.Abs(stick[i].runTo.x - foul_.pos3d.x) < 6 * 1.99f)
                    {
                        stick[i].runTo.x += stick[i].runTo.x >= foul_.pos3d.x ? 12 : -12;
                    }
                }

                foul_.runTo = foul_.pos3d;

                referee.dontRun = false;
                referee.runTo = foul_.pos3d;
                referee.runTo.x += 2.4f;

                // Until the referee is within 0.6 of the spot 2.4 to the right of the foul, timer
                // is held at 1.5, so the card steps wait for his arrival.
                if (distToRunTo(referee) > 0.6f)
                {
                    if (timer > 1.5f)
                    {
                        timer = 1.5f;
                    }
                }
                else
                {
                    foul_.rot3d = 45;
                    referee.rot3d = 135;

                    // The card step runs once in the 2–2.5 window because timer then jumps to 2.5.
                    // A stick's second card (stat_cards >= 2) shows the red variant and raises its
                    // team's red-card count.
                    if (timer > 2 && timer < 2.5f)
                    {
                        stick[foulStick].stat_cards++;

                        bool redCard = stick[foulStick].stat_cards >= 2;
                        referee.doRefShowCard(redCard);
                        if (redCard)
                        {
                            teamRedCards[(int)stick[foulStick].team]++;
                        }
                        timer = 2.5f;
                        PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1);
                    }
                    else if (timer > 4 && timer < 4.5f)
                    {
                        foul_.doEmotion(true);

                        timer = 4.5f;

                        if (UnityEngine.Random.Range(0, 100) > 25)
                        {
                            PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero, 1);
                            PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1);
                        }
                        else
                        {
                            int clipIndex = UnityEngine.Random.Range(0, audioClipCrowdWhistle.Length);
                            AudioClip audioClip = audioClipCrowdWhistle[clipIndex];
                            PlayRecordableAudioClip(audioClip, Vector3.zero, 1);
                        }

                        // The overlay is shown only if none is already visible. foul 1 selects
                        // team 1's definition, and the label depends on whether this is the
                        // stick's first card.
                        if (!hud.panelOverlay.Visible())
                        {
                            TeamDefinition td = (foul == 1) ? pp.selectedTeam1 : pp.selectedTeam2;
                            if (stick[foulStick].stat_cards == 1)
                            {
                                hud.panelOverlay.Show(td, "黄牌", stick[foulStick].playerName, -1f);
                            }
                            else
                            {
                                hud.panelOverlay.Show(td, "红牌", stick[foulStick].playerName, -1f);
                            }
                        }
                    }
                }
            }
            else
            {
                Vector3 to = Vector3.zero;

                // During a penalty the referee stands at x ±45 on the ball's side, at z 12.
                if (penalty != 0)
                {
                    to.x = (ball.x >= 0) ? 45 : -45;
                    to.z = 12;
                }
                else
                {
                    // When offline, not running and with no free kick, the target is the referee's
                    // own position, so he stays put.
                    if (isGameRunningCached == false && freekick == 0 && isOnline == false)
                    {
                        to = referee.pos3d;
                    }
                    else
                    {
                        // Near the centre (|x| < 12) the referee follows the ball's x. Farther out
                        // he trails it by 6 toward the centre, clamped to ±33: ball.x 50 gives 44
                        // and then 33, and -20 gives -14.
                        if (Mathf.Abs(ball.x) < 6 * 2)
                        {
                            to.x = ball.x;
                        }
                        else
                        {
                            to.x = Mathf.Clamp((ball.x <= 0) ? ball.x + 6 : ball.x - 6, -33, 33);
                        }

                        // The target x is not allowed to move past the referee's current x toward
                        // the side where the last possessor's base x lies.
                        if (hadBall != -1)
                        {
                            if (stick[hadBall].basePos.x < 0 && to.x < referee.pos3d.x)
                            {
                                to.x = referee.pos3d.x;
                            }
                            if (stick[hadBall].basePos.x > 0 && to.x > referee.pos3d.x)
                            {
                                to.x = referee.pos3d.x;
                            }
                        }

                        // The referee keeps 12 away from the ball in z: ball.z up to 15 puts him
                        // 12 beyond it (ball.z 10 → 22), and farther out 12 short of it (ball.z 20
                        // → 8).
                        to.z = (ball.z <= 6 * 2.5f) ? ball.z + 6 * 2 : ball.z - 6 * 2;
                    }
                }

                // runTo changes only when the target is more than 6 away, and the referee stops
                // running within 6, so small ball moves don't make him jitter.
                float dist = distance(referee.pos3d.x, referee.pos3d.z, to.x, to.z);

                if (dist > 6)
                {
                    referee.runTo = to;
                }

                referee.dontRun = dist < 6;
            }
        }
    }

    void UpdateTime()
    {
        // This counts down in seconds; PlayRandomCrowdCheer waits until it reaches zero.
        timeBeforeAllowAudioCheer -= Time.deltaTime;

        // Possession is counted per update for the team of the last possessor, but only between
        // the start and the end of a period.
        if (hadBall != -1 && start > 0 && end == 0)
        {
            pp.matchResults.ballPossession[(int)stick[hadBall].team]++;
        }

        if (isOnline)
        {
            pp.matchResults.ballPossession[2] = pp.matchResults.ballPossession[1];
        }

        if (start == 0 || end != 0 || shootout != 0 || IsPause() || (isTutor == true && isTutorFirstTime == false) || isOnline == true)
        {
            time = time;
        }
        else
            if (isGameRunning)
        {
            // In play the clock gains timeStep per update, and otherwise 1, both scaled by
            // deltaTimeFactor. The limits below are minutes × 60 × 60, so 45 minutes is 162000.
            time += timeStep * deltaTimeFactor;
        }
        else
        {
            time += (1) * deltaTimeFactor;
        }

        // The first half is checked only while someone has the ball. The first crossing of 45
        // minutes sets timeAdd to 1–4 added minutes, and the next crossing of 45 + timeAdd ends
        // the half. Tutor mode instead moves straight to period 2.
        if (period == 1 && end == 0 &&
            time >= (45 + timeAdd) * 60 * 60 && hasBall != -1)
        {
            if (isTutor)
            {
                period = 2;
                timeAdd = 1;
                overtime = false;
            }
            else
            {
                if (timeAdd == 0)
                {
                    timeAdd = (int)(period + RandomRange(0, 3.99f));
                }
                else
                {
                    end = 1;
                    timer = 0;

                    kickoff = goalkick = corner = freekick = throwin = foul = penalty = 0;

                    // The clock is snapped to the exact limit so the shown time stops at the end
                    // of the added minutes.
                    time = (45 + timeAdd) * 60 * 60;

                    PlayWhistle(Whistle.GameEnd, 1);
                }
            }
        }

        // Because && binds tighter than ||, tutor mode in period 2 meets this condition without
        // any time check. Added time is 2–5 minutes in period 2 and 1–2 minutes in periods 3 and
        // 4.
        if (period >= 2 && period <= 4 && end == 0 &&
            time >= (timeTable[period] + timeAdd) * 60 * 60 && hasBall != -1 || isTutor && period == 2 && end == 0)
        {
            if (timeAdd == 0)
            {
                if (period == 2)
                {
                    timeAdd = (int)(period + RandomRange(0, 3.99f));
                }
                else
                {
                    timeAdd = (int)(1 + RandomRange(0, 1.99f));
                }
            }

            else
            {
                end = 1;
                timer = 0;
                timerSound = 0;

                kickoff = goalkick = corner = freekick = throwin = foul = penalty = 0;

                if (isTutor == false)
                {
                    time = (timeTable[period] + timeAdd) * 60 * 60;
                }

                // The match ends (endMatch 1) without overtime, or when period 2 or 4 finishes
                // with unequal scores. Otherwise only the whistle sounds and EndPeriodAndGame
                // starts the next period.
                if (overtime == false || (period == 2 && pp.matchResults.score[1] != pp.matchResults.score[2]) ||
                    (period == 4 && pp.matchResults.score[1] != pp.matchResults.score[2]))
                {
                    PlayWhistle(Whistle.GameEnd, 1);
                    endMatch = 1;
                }
                else
                {
                    PlayWhistle(Whistle.GameEnd, 1);
                }
            }
        }

        //overtime & penalty

        if (period >= 5)
        {
            // Shootout outcomes are checked only after a kick has set goal or out_; HandlePenalty
            // sets out_ on a miss.
            if (goal != 0 || out_ != 0)
            {
                bool shortenQuitShootout = false;

                if (shootout >= 6 && shootout <= 9)
                {
                    // These are the kicks each team has left in the first five rounds. For
                    // shootout 7, team 1 has 5 − 4 = 1 and team 2 has 5 − 3 = 2, so a 3–0 lead for
                    // team 1 (3 > 0 + 2) ends the shootout early.
                    int score1 = 5 - (shootout + 1) / 2;
                    int score2 = 5 - (shootout) / 2;

                    if (pp.matchResults.score[1] > pp.matchResults.score[2] + score2 ||
                        pp.matchResults.score[2] > pp.matchResults.score[1] + score1)
                    {
                        shortenQuitShootout = true;
                    }
                }

                // Past the first five rounds, the shootout ends only on an even count with unequal
                // scores, so each round is completed.
                if (((shootout >= 10 && shootout % 2 == 0) || shortenQuitShootout) && pp.matchResults.score[1] != pp.matchResults.score[2])
                {
                    PlayRecordableAudioClip(audioClipWhistleEnd, Vector3.zero, 1);
                    shootout = 0;
                    end = 1;
                    penalty = 0;
                    penaltyStep = 0;
                    timer = 0;

                    timerSound = 0;

                    endMatch = 1;

                    if (pp.matchResults.score[1] > pp.matchResults.score[2])
                    {
                        won = Team.Team1;
                    }
                    else
                    {
                        won = Team.Team2;
                    }

                    // The final score returns to the pre-shootout totals plus one for the winner:
                    // a 2–2 match won 5–4 on kicks is stored as 3–2.
                    pp.matchResults.score[1] = scoreWithoutShootout1 + ((won == Team.Team1) ? 1 : 0);
                    pp.matchResults.score[2] = scoreWithoutShootout2 + ((won == Team.Team2) ? 1 : 0);
                }

                ball.hitPole = false;
            }
        }

        if (end == 0)
        {
            // Each timerSound window fires once, because the increment pushes timerSound past the
            // window; it is reset after 30.
            if (timerSound > 5 && timerSound < 6)
            {
                timerSound++;
                PlayRandomCrowdCheer();
            }
            else if (timerSound > 20 && timerSound < 21)
            {
                timerSound++;
                PlayRandomCrowdCheer();
            }
            else if (timerSound > 30)
            {
                timerSound = 0;
            }
        }
    }

    /// <summary>
    /// Makes a weighted random pick: rand falls in [0, atmospheresMaxRandom), and the first clip
    /// whose running priority total reaches rand plays. With priorities 3 and 5, rand 0–3 selects
    /// the first and 4–7 the second. Further cheers are then blocked for the clip's length unless
    /// force is set.
    /// </summary>
    void PlayRandomCrowdCheer(bool force = false)
    {
        if (force || timeBeforeAllowAudioCheer <= 0)
        {
            int rand = UnityEngine.Random.Range(0, atmospheresMaxRandom);
            int currentRange = 0;
            for (int i = 0; i < stadiumAtmospheres.Length; i++)
            {
                StadiumAtmosphere audio = stadiumAtmospheres[i];
                currentRange += audio.priority;
                if (rand <= currentRange)
                {
                    PlayRecordableAudioClip(audio.clip, Vector3.zero, 1);
                    timeBeforeAllowAudioCheer = audio.clip.length;
                    break;
                }
            }
        }
    }

    void EndPeriodAndGame()
    {
        // The winner is decided once, because endMatch is raised to 2 right away; equal scores
        // give Team.NotSet. Season results are recorded and saved at this step.
        if (endMatch == 1)
        {
            endMatch++;

            if (pp.matchResults.score[1] > pp.matchResults.score[2])
            {
                won = Team.Team1;
            }
            else if (pp.matchResults.score[2] > pp.matchResults.score[1])
            {
                won = Team.Team2;
            }
            else
            {
                won = Team.NotSet;
            }

            if (won != Team.NotSet)
            {
                audioSourceGoal.PlayDelayed(0.5f);
            }

            if (isSeason)
            {
                SeasonManager.Instance.simuRound(pp.selectedDivisionDefinition, pp.selectedTeam1, pp.selectedTeam2, won,
                    pp.matchResults.score[1], pp.matchResults.score[2]);

                SeasonManager.Instance.SaveDivision(pp.selectedDivisionDefinition);
            }

            hud.ShowPauseButton(false);
        }

        // The next step waits until timer passes 1, then disconnects and optionally shows the
        // end-game ad.
        if (endMatch == 2 && timer > 1)
        {
            endMatch++;
            NetworkManager.Instance.Disconnect();
            if (showVideoEndgame == true)
            {
                GameEngineAds.Instance.ShowInterstitial(videoTagEndgame);
            }
        }

        if (endMatch == 3)
        {
            // && binds tighter than ||: stats appear after timer 6, or after a start press once
            // timer has passed 2.
            if (timer > 6 || joypad.ButtonPushStart(0, true, Team.NotSet) && timer > 2)
            {
                joypad.Reset();

                endMatch++;

                hud.ShowStatsAfterGame();
            }
        }

        if (end != 0)
        {
            // end counts updates since the period ended and is used below to stagger the walk-off.
            end++;

            if (timerSound > 3)
            {
                timerSound = 0;
                PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero, 1);
            }
        }

        if (isOnline == false)
        {
            if (period == 1 && end != 0)
            {
                // end is 2 on the first pass after UpdateTime set it to 1. If team 1 leads by 3 or
                // more at half-time, the flitzer object is activated at a fixed point.
                if (end == 2)
                {
                    if (pp.matchResults.score[1] - pp.matchResults.score[2] >= 3)
                    {
                        flitzer.pos3d = new Vector3(-36, 0, -43.8f);
                        flitzer.runTo = new Vector3(30, 0, 6);
                        flitzer.gameObject.SetActive(true);
                        PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1);
                    }
                }
                else if (flitzer.gameObject.activeSelf == true)
                {
                    // When the flitzer reaches its target, x is mirrored and z is chosen at
                    // random. After timer passes 4, the referee runs to its position.
                    if (distToRunTo(flitzer) < 0.6f)
                    {
                        flitzer.runTo.x *= -1;
                        flitzer.runTo.z = Random.Range(-18f, 6f);
                        PlayRecordableAudioClip(audioClipCrowdGoal, Vector3.zero, 1);
                    }

                    if (timer > 4)
                    {
                        referee.dontRun = false;
                        referee.runTo = flitzer.pos3d;
                    }
                }
            }

            if (period >= 1 && end != 0 && endMatch == 0)
            {
                // Between periods (endMatch 0), play continues after 10 in demo mode, or on a
                // start press once timer passes 1 (or 6 while the flitzer is active).
                if ((pp.demo && timer > 10) || (timer > (flitzer.gameObject.activeSelf == false ? 1f : 6f) && joypad.ButtonPushStart(0, true, Team.NotSet)))
                {
                    joypad.Reset();

                    flitzer.gameObject.SetActive(false);

                    if (period == 1 || (overtime && period == 2))
                    {
                        if (showVideoHalftime && GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Online)
                        {
                            GameEngineAds.Instance.ShowInterstitial(videoTagHalftime);
                        }
                    }

                    // PreparePeriod raises period. Up to period 4 a kickoff follows; beyond that
                    // the shootout begins at shootout 1 and the current scores are saved for the
                    // final recount.
                    PreparePeriod();

                    if (period <= 4)
                    {
                        PrepareKickoff();
                    }
                    else
                    {
                        PreparePenalty();
                        hud.ShowPenaltyScore(true);

                        shootout = 1;
                        scoreWithoutShootout1 = pp.matchResults.score[1];
                        scoreWithoutShootout2 = pp.matchResults.score[2];
                    }

                    end = 0;
                    start = 0;
                }
            }
        }

        if (end != 0)
        {
            // Possession is cleared while the period is over.
            getBall = -1;
            hasBall = -1;
            hadBall = -1;

            for (int KI = 0; KI < sticks; KI++)
            {
                if (stick[KI].active)
                {
                    stick[KI].defend = 0;

                    if (period == 1 || stick[KI].team != won)
                    {
                        stick[KI].dontRun = true;
                        stick[KI].dontWalk = false;
                        // Sticks leave one by one, once end passes 15 + role × 10 + KI × 10. With
                        // a role value of 0, KI 0 leaves at 16 and KI 11 at 126.
                        if (end > 15 + (int)stick[KI].role * 10 + KI * 10)
                        {
                            if (isSpace == false)
                            {
                                // Sticks near the centre line (|x| < 6) head to z −60, others to z
                                // −33, each offset by KI × 1.5. Space mode lines them up in a row
                                // instead.
                                if (Mathf.Abs(stick[KI].pos3d.x) < 6)
                                {
                                    stick[KI].runTo.Set(0, 0, -60 - KI * 6 * 0.25f);
                                }
                                else
                                {
                                    stick[KI].runTo.Set(0, 0, -33 - KI * 6 * 0.25f);
                                }
                            }
                            else
                            {
                                stick[KI].runTo.Set(-6 * 1.82f + KI * 6 * 0.18f, 0, -6 * 2.34f);
                            }
                        }
                    }
                    else
                    {
                        // After the match, the winning team runs to spots derived from the sine of
                        // the stick index. A spot is chosen only while life is above 1, and life
                        // is then set to 0.
                        if (period >= 2 && won != Team.NotSet)
                        {
                            stick[KI].dontRun = false;

                            if (stick[KI].team == won)
                            {
                                if (stick[KI].life > 1)
                                {
                                    stick[KI].life = 0;

                                    stick[KI].runTo.Set(
                                        Mathf.Sin(stick[KI].KI) * 6 * 0.75f,
                                        0,
                                        -6 + Mathf.Sin(stick[KI].KI * 1.2f) * 6 * 0.75f);
                                }

                                if (RandomValue() < 0.035f)
                                {
                                    stick[KI].doChear(0);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances period and places both teams for it. Team 1 holds indices 0–10 and team 2 holds
    /// 11–21, with slot i sharing a formation entry across both teams.
    /// </summary>
    void PreparePeriod()
    {
        if (period != 0)
        {
            intro = 0;
        }

        // The array holds an (x, z) pair per slot: slot i uses entries i*2 and i*2+1. positions
        // refers to this same array.
        float[] roles = { 0, 0, -6 * 5.5f, -32 * 0.6f, -6 * 6, -6, -6 * 6, 6, -6 * 5.5f, 32 * 0.6f, -6 * 3.5f, -6 * 2.8f, -6 * 3, 0, -6 * 3.5f, 6 * 2.8f, -6, -6 * 2.5f, -6, 0, -6, 6 * 2.5f };

        roles[0] = -6 * (isSpace ? 8.7f : 8.8f);

        float[] positions = roles;

        Role[] sticksRole = {
            Role.Goal,
            Role.Def,
            Role.Def,
            Role.Def,
            Role.Def,
            Role.Mid,
            Role.Mid,
            Role.Mid,
            Role.Off,
            Role.Off,
            Role.Off
        };

        if (period <= 4)
        {
            // The clock starts the new period at timeTable indexed by the period that just ended.
            time = timeTable[period] * 60 * 60;
        }

        period++;

        // side is -1 in odd periods and 1 in even ones, which mirrors the formation each period.
        side = (period % 2 == 1) ? -1 : 1;

        joypad.Reset();

        timeAdd = 0;

        for (int i = 0; i < 11; i++)
        {
            // These are the starting positions before the walk to the formation: team 1 at x
            // 14.22, team 2 at x −14.22, each in a column stepping 1.2 in z. Space mode uses its
            // own layout in period 1.
            stick[i].pos3d.Set(6 * 2.37f, 0, -33 - i * 6 * 0.2f);
            stick[i + 11].pos3d.Set(-6 * 2.37f, 0, -36 - i * 6 * 0.2f);

            if (isSpace && period == 1)
            {
                stick[i].pos3d.Set(6 * (-0.36f - i * 0.09f), 0, i * 6 * 0.2f);
                stick[i + 11].pos3d.Set(6 * (0.36f + i * 0.09f), 0, -i * 6 * 0.2f);
            }


            // Keepers (slots 0 and 11) get no jitter; everyone else gets up to ±2.4.
            float deviation = 3 * 0.8f;

            if (i == 0 || i == 11)
            {
                deviation = 0;
            }

            // Roles are assigned only in period 1, and later periods keep them.
            if (period == 1)
            {
                stick[i].role = sticksRole[i];
                stick[i + 11].role = sticksRole[i];
            }

            // side2 equals side, and sign is its negative. With side −1 and slot entry (p, q),
            // team 1 targets (p, −q) and team 2 targets (−p, q), so the teams mirror each other in
            // both axes.
            float side2 = side != -1 ? 1 : -1;
            float sign = -side2;

            stick[i].runTo.Set(-positions[i * 2] * side + RandomRange(-1, 1) * deviation, 0,
                (positions[i * 2 + 1] + RandomRange(-1, 1) * deviation) * side2);

            stick[i + 11].runTo.Set(positions[i * 2] * side + RandomRange(-1, 1) * deviation, 0,
                (positions[i * 2 + 1] + RandomRange(-1, 1) * deviation) * sign);

            stick[i].basePos.Set(-positions[i * 2] * side, 0, positions[i * 2 + 1] * side2);
            stick[i + 11].basePos.Set(positions[i * 2] * side, 0, positions[i * 2 + 1] * sign);

            // Online, team 2's base z is flipped.
            if (isOnline)
            {
                stick[i + 11].basePos.z *= -1;
            }
        }
    }

    void PrepareKickoff()
    {
        Debug.Log("dbg--Game--PrepareKickoff");
        audioSourceDance.Stop();
        timeSincePrepareKickoff = 0;

        // A pending achievement is unlocked once here and then cleared.
        if (!string.IsNullOrEmpty(unlockAchievementAtNextKickoff))
        {
            GameEngineSingleton<GameEngineGameCenter>.Instance.UnlockAchievement(unlockAchievementAtNextKickoff);
            unlockAchievementAtNextKickoff = string.Empty;
        }

        // Every stick is sent to its base. After a goal, each one is moved there at once instead
        // of walking.
        for (int i = 0; i < sticks; i++)
        {
            stick[i].doStand();
            stick[i].dontRun = false;
            stick[i].defend = 0;
            RunToBase(i, true);

            if (goal != 0)
            {
                stick[i].pos3d.Set(stick[i].runTo.x, 0, stick[i].runTo.z);
            }
        }

        float sign = side * -1;

        // Team 1 kicks off when there was no goal and side is −1, when team 2 scored (goal 2), or
        // in tutor mode. Team 2 kicks off in the mirror cases. Inactive kicker, support and
        // midfield indices are replaced first.
        if ((goal == 0 && side == -1) || (goal == 2 || isTutor))
        {
            int player = CheckSticksAndRedCards(9);
            int support = CheckSticksAndRedCards(8);

            // The kicker stands 0.6 from the centre spot, toward its own half, at z 1.2.
            stick[player].runTo.Set(0.6f * sign, 0, 1.2f);

            stick[support].runTo.Set(-6 * 1.8f * sign, 0, stick[8].basePos.z >= 0 ? 6 : -6);

            int mid1 = CheckSticksAndRedCards(20);
            int mid2 = CheckSticksAndRedCards(19);

            stick[mid1].runTo.Set(6 * 2.5f * sign, 0, 0);

            if (isSpace)
            {
                stick[mid1].runTo.Set(6 * 3.5f * sign, 0, 6 * 0.5f);
                stick[mid2].runTo.Set(6 * 3.7f * sign, 0, -6 * 0.7f);
            }

            hasBall = player;
            hadBall = hasBall;
            getBall = -1;

            kickoff = 1;
            SetCtrl(hasBall, true);
        }
        else if ((goal == 0 && side == 1) || goal == 1)
        {
            int player = CheckSticksAndRedCards(20);
            int support = CheckSticksAndRedCards(19);

            stick[player].runTo.Set(-0.6f * sign, 0, 1.2f);
            stick[support].runTo.Set(6 * 1.8f * sign, 0, stick[19].basePos.z >= 0 ? 6 : -6);

            int mid1 = CheckSticksAndRedCards(9);
            int mid2 = CheckSticksAndRedCards(8);

            stick[mid1].runTo.Set(-6 * 2.5f * sign, 0, 0);

            if (isSpace)
            {
                stick[mid1].runTo.Set(-6 * 3.5f * sign, 0, 6 * 0.5f);
                stick[mid2].runTo.Set(-6 * 3.7f * sign, 0, -6 * 0.7f);
            }

            hasBall = player;
            hadBall = hasBall;
            getBall = -1;

            kickoff = 2;
            SetCtrl(hasBall, true);
        }

        // The controlled-stick slots are cleared before each team's set is reassigned.
        hasCtrl = new int[5] { -1, -1, -1, -1, -1 };

        SetCtrls(9, 8, 10, 7);
        SetCtrls(20, 21, 19, 18);

        ball.Reset(0, 0, 0);

        // All set-piece and penalty state is cleared so the kickoff starts clean.
        goal = 0;
        out_ = 0;
        goalkick = corner = freekick = throwin = foul = 0;
        penalty = penaltyStep = 0;
        replay = 0;
        timer = 0;

        if (pp.isDebugBuild)
        {
            FPSDisplay fps = FindObjectOfType<FPSDisplay>();
            if (fps)
            {
                fps.ResetAvgFPSCounter();
            }
        }

        // The integer Random.Range gives 0–3; UpdateSticks handles 0 with jumps and any other
        // value with cheers.
        goalChearType = Mathf.Clamp(UnityEngine.Random.Range(0, 4), 0, 3);

        referee.pos3d = referee.runTo = new Vector3(1.2f, 0, 15);

        ResetGoals();

        hud.panelEasyGameHint.Show();

        if (hud.panelOverlay.Visible())
        {
            Debug.Log("dbg--Game-PrepareKickoff2");
            hud.panelOverlay.Close();
        }
    }

    void ResetGoals()
    {
        goals[0].Reset();
        goals[1].Reset();
    }

    /// <summary>
    /// Moves everyone to base and gives the ball to the keeper on the side given by out_.
    /// </summary>
    void PrepareGoalkick()
    {
        for (int i = 0; i < sticks; i++)
        {
            stick[i].dontRun = false;
            stick[i].defend = 0;
            RunToBase(i, false);
        }

        float sign = side * -1;

        // The ball goes 7.2 to the side of the centre line where it went out.
        float posZ = (outPos.z <= 0 ? -6 : 6) * 1.2f;

        if (out_ == Outofkick.LeftShoot)
        {
            ball.Reset(-48 * sign, 0, posZ);
            stick[0].runTo.Set(-53.4f * sign, 0, posZ * 0.9f);

            hasBall = 0;
            hadBall = hasBall;
            SetCtrl(hasBall, true);
        }
        else if (out_ == Outofkick.RightShoot)
        {
            ball.Reset(48 * sign, 0, posZ);
            stick[11].runTo.Set(53.4f * sign, 0, posZ * 0.9f);

            hasBall = 11;
            hadBall = hasBall;
            SetCtrl(hasBall, true);
        }

        // goalkick must copy out_ before out_ is cleared below.
        goalkick = out_;

        goal = 0;
        out_ = 0;
        timer = 0;
        chearer = -1;

        ResetGoals();
    }

    void PrepareCorner()
    {
        // sign is flipped for a right corner so that the offsets below push sticks toward that
        // corner's end.
        float sign = side * -1;

        if (out_ == Outofkick.RightCorner)
        {
            sign = -sign;
        }

        for (int i = 0; i < sticks; i++)
        {
            stick[i].dontRun = false;
            stick[i].defend = 0;
            if (stick[i].role == Role.Goal)
            {
                RunToBase(i, false);
            }
            else
            {
                float offsetX = 0;

                // Team 1 on a left corner and team 2 on a right corner shift far (51, 57 or 48 by
                // role), while the other team shifts less (12, 18 or 18).
                if (stick[i].team == Team.Team1 && out_ == Outofkick.LeftCorner || stick[i].team == Team.Team2 && out_ == Outofkick.RightCorner)
                {
                    if (stick[i].role == Role.Def)
                    {
                        offsetX = 6 * 8.5f * sign;
                    }

                    if (stick[i].role == Role.Mid)
                    {
                        offsetX = 6 * 9.5f * sign;
                    }

                    if (stick[i].role == Role.Off)
                    {
                        offsetX = 6 * 8 * sign;
                    }
                }

                if (stick[i].team == Team.Team1 && out_ == Outofkick.RightCorner || stick[i].team == Team.Team2 && out_ == Outofkick.LeftCorner)
                {
                    if (stick[i].role == Role.Def)
                    {
                        offsetX = 6 * 2 * sign;
                    }

                    if (stick[i].role == Role.Mid)
                    {
                        offsetX = 6 * 3 * sign;
                    }

                    if (stick[i].role == Role.Off)
                    {
                        offsetX = 6 * 3 * sign;
                    }
                }

                float deviation = 3 * 0.8f;
                float x = stick[i].basePos.x + RandomRange(-1, 1) * deviation + offsetX;
                // z is pulled to three quarters of the base value, toward the middle, with ±2.4
                // jitter.
                float z = stick[i].basePos.z * 0.75f + RandomRange(-1, 1) * deviation;
                stick[i].runTo.Set(x, 0, z);
            }
        }

        // The corner spot is 29.4 from the centre line, on the side where the ball went out.
        float posZ = (outPos.z <= 0 ? -6 : 6) * 4.9f;

        // The kicker is chosen from index 8 or 10 by outPos (8 or 9 in space mode), plus 11 on a
        // right corner. The stick three indices lower is also replaced if inactive, then moved out
        // by 1.2 in x and 1.5 in z.
        int id = posZ <= 0 ? 10 : 8;

        if (outPos.x < 0)
        {
            id = posZ <= 0 ? 8 : 10;
        }

        if (isSpace)
        {
            id = posZ <= 0 ? 8 : 9;
        }

        if (out_ == Outofkick.RightCorner)
        {
            id = id + 11;
        }

        int idFix = id - 3;

        id = CheckSticksAndRedCards(id);
        idFix = CheckSticksAndRedCards(idFix);

        stick[idFix].runTo.x *= 1.2f;
        stick[idFix].runTo.z *= 1.5f;

        // sign is recomputed because it was flipped above for a right corner; the ball then goes
        // to x ±53.4.
        sign = side * -1;

        if (out_ == Outofkick.LeftCorner)
        {
            ball.Reset(53.4f * sign, 0, posZ);

            stick[id].runTo.Set(54.6f * sign, 0, posZ * 1.1f);

            hasBall = id;
            hadBall = hasBall;
            SetCtrl(hasBall, true);

            // A second stick on the other team is put under control, with the index chosen by
            // which side of the centre line the corner is on.
            SetCtrl((posZ >= 0) ? 14 : 13, true);
        }
        else if (out_ == Outofkick.RightCorner)
        {
            ball.Reset(-53.4f * sign, 0, posZ);

            stick[id].runTo.Set(-54.6f * sign, 0, posZ * 1.1f);

            hasBall = id;
            hadBall = hasBall;
            SetCtrl(hasBall, true);

            SetCtrl((posZ >= 0) ? 3 : 2, true);
        }

        // corner must copy out_ before out_ is cleared below.
        corner = out_;

        goal = 0;
        out_ = 0;
        timer = 0;
        chearer = -1;

        ResetGoals();
    }
}
