/*
 * Sets up and runs the match side of the Game class. Player attributes are derived once from team
 * ratings, difficulty and character bonuses; per-frame routines then detect goals, outs and pole
 * hits, pick camera framings, advance restarts and hand control between sticks. CheckBall turns
 * the ball's position into pending-event fields (goal, out_, closeUpStick). GameStarters reads
 * those fields together with timer and button presses and calls the matching Prepare method, while
 * MoveCamera reads the same fields to frame the scene. The code treats stick indices 0–10 as
 * Team1's roster slots and 11 upward as Team2's, and uses -1 in hasBall, hadBall, getBall,
 * lastTouch and lastShot to mean no stick.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Fills each stick's display name and attributes. For each team, a base value is rating / 100
    /// * 0.6 + difficulty. For example, difficulty level 2 (0.38) with a defense rating of 80 gives
    /// 0.48 + 0.38 = 0.86. Any difficulty level other than 1–3 keeps the 0.2 default.
    /// </summary>
    void CalcStickmenAttributes()
    {
        // These arrays are indexed by (int)stick.team, and only slots 1 and 2 are filled. Every
        // stick's team must therefore cast to 1 or 2; slot 0 stays at zero.
        var goaltending = new float[3];
        var defense = new float[3];
        var offense = new float[3];

        var difficulty = 0.2f;

        if (pp.gameSettingDifficultyLevel == 1)
            difficulty = 0.25f;
        if (pp.gameSettingDifficultyLevel == 2)
            difficulty = 0.38f;
        if (pp.gameSettingDifficultyLevel == 3)
            difficulty = 0.5f;

        goaltending[1] = pp.selectedTeam1.goal / 100f * 0.6f + difficulty;
        defense[1] = pp.selectedTeam1.defense / 100f * 0.6f + difficulty;
        offense[1] = pp.selectedTeam1.offense / 100f * 0.6f + difficulty;

        // In single-player, difficulty is shifted by the player's level only after Team1's values
        // are computed, so only Team2's values include it. calculatedDifficultyLevel adds the raw
        // level as a fraction: setting 2 with playerLevel 50 gives 2.5.
        if (pp.players == 1)
        {
            difficulty += GameEngineMath.ScaleValueWithSourceClamped(pp.playerLevel, 0, 100, -0.1f, 0.2f);
            calculatedDifficultyLevel = pp.gameSettingDifficultyLevel + pp.playerLevel / 100f;
        }
        else
        {
            calculatedDifficultyLevel = pp.gameSettingDifficultyLevel;
        }

        if (isSeason)
        {
            // In a season, the stored round for the selected division is set against the total
            // round count, including knockout games, to raise calculatedDifficultyLevel as the
            // season goes on.
            var roundProgress = GameEngineSingleton<SeasonManager>.Instance.storage.Division(pp.selectedDivisionDefinition).Round;
            var maxRounds = pp.selectedDivisionDefinition.rounds;

            // Knockout rounds use integer division, so best-of 2 and best-of 3 both give 1 + 1 = 2
            // games per stage. With 14 league rounds, 8 knockout teams and best-of 3, maxRounds is
            // 14 + 3 * 2 = 20.
            if (pp.selectedDivisionDefinition.KoTeams == 8)
            {
                maxRounds += 3 * (1 + pp.selectedDivisionDefinition.KoBestof / 2);
            }
            else if (pp.selectedDivisionDefinition.KoTeams == 16)
            {
                maxRounds += 4 * (1 + pp.selectedDivisionDefinition.KoBestof / 2);
            }

            // Progress is clamped to 0..1. At round 10 of 20, the level rises by 0.5 * 0.5 *
            // scale, which is 0.25 * scale.
            var seasonProgress = Mathf.Clamp((float)roundProgress / (float)maxRounds, 0, 1);

            float scale = pp.GetSeasonIncreaseDifficultyScale();
            calculatedDifficultyLevel += 0.5f * seasonProgress * scale;
        }

        goaltending[2] = pp.selectedTeam2.goal / 100f * 0.6f + difficulty;
        defense[2] = pp.selectedTeam2.defense / 100f * 0.6f + difficulty;
        offense[2] = pp.selectedTeam2.offense / 100f * 0.6f + difficulty;

        for (var i = 0; i < sticks; i++)
        {
            // The character definition comes from the match result at the same index, so
            // playerResult needs at least `sticks` entries.
            var cd = pp.matchResults.playerResult[i].characterDefinition;

            TeamDefinition teamRef = stick[i].team == Team.Team1 ? pp.selectedTeam1 : pp.selectedTeam2;

            // Maps the stick index to a roster slot: 0–10 map straight through, and 11 and above
            // subtract 11, so stick 14 reads slot 3.
            int index = (i > 10) ? (i - 11) : i;
            // Name priority is an individually set name (playerName_), then the item name of a
            // purchasable character, then the roster name.
            if (!string.IsNullOrEmpty(teamRef.players[index].playerName_))
            {
                // Online MP game, defined individually from network manager
                stick[i].playerName = teamRef.players[index].playerName_;
            }
            else if (cd.itemType == GameEngineItemDefinition.ItemType.Purchasable)
                stick[i].playerName = cd.itemName;
            else
                stick[i].playerName = teamRef.players[index].playerName;

            // The chosen name is uppercased and passed through Chinesizaiton, and the roster shirt
            // number is appended after a space.
            stick[i].playerName = Chinesizaiton(stick[i].playerName.ToUpper());
            stick[i].playerName = stick[i].playerName + " " + teamRef.players[index].no;

            stick[i].staminaAttribute = 0.5f;
            stick[i].fallrueckAttribute = 0.5f;
            
            // Defenders and midfielders take every attribute from their team's defense value, and
            // speed is 0.6 + value * 0.4. A value of 0.86 therefore gives a speed of 0.944.
            if ((stick[i].role == Role.Def) || (stick[i].role == Role.Mid))
            {
                stick[i].speedAttribute = 0.6f + defense[(int)stick[i].team] * 0.4f;
                stick[i].defendingAttribute = defense[(int)stick[i].team];
                stick[i].passingAttribute = defense[(int)stick[i].team];
                stick[i].shootingAttribute = defense[(int)stick[i].team];
            }
            else if (stick[i].role == Role.Off)
            {
                // Offensive sticks take the same formulas from their team's offense value.
                stick[i].speedAttribute = 0.6f + offense[(int)stick[i].team] * 0.4f;
                stick[i].defendingAttribute = offense[(int)stick[i].team];
                stick[i].passingAttribute = offense[(int)stick[i].team];
                stick[i].shootingAttribute = offense[(int)stick[i].team];
            }
            else
            {
                // Goaltenders have a predetermined 0.5 for stamina & fallrueck
                stick[i].speedAttribute = 0.6f + goaltending[(int)stick[i].team] * 0.4f;
                stick[i].defendingAttribute = goaltending[(int)stick[i].team];
                stick[i].passingAttribute = goaltending[(int)stick[i].team];
                stick[i].shootingAttribute = goaltending[(int)stick[i].team];
                // Only this branch assigns goaltendingAttribute directly; the skill bonus below is
                // added to it for every role.
                stick[i].goaltendingAttribute = goaltending[(int)stick[i].team];
            }

            // The profile's global game-speed shift is added before the character bonus, so it
            // applies to every stick alike.
            stick[i].speedAttribute += GameEngineSingleton<GameProfile>.Instance.GetGameSpeedShift();

            // Speed / Stamina are bonus to the current attributes
            var speedBonus = GameEngineMath.ScaleValueWithSourceClamped(cd.attributeSpeed.value, 0, 100, 0, 0.2f);
            // Each character stat from 0 to 100 is scaled into a bonus bounded by 0 and 0.2. The
            // speed bonus also raises stamina, and the skill bonus raises goaltending, defending
            // and passing together.
            var skillBonus = GameEngineMath.ScaleValueWithSourceClamped(cd.attributeSkill.value, 0, 100, 0, 0.2f);
            var shootBonus = GameEngineMath.ScaleValueWithSourceClamped(cd.attributeShoot.value, 0, 100, 0, 0.2f);

            stick[i].speedAttribute += speedBonus;
            stick[i].staminaAttribute += speedBonus;

            stick[i].goaltendingAttribute += skillBonus;
            stick[i].defendingAttribute += skillBonus;
            stick[i].passingAttribute += skillBonus;

            stick[i].shootingAttribute += shootBonus;
            // fallrueckAttribute ends up as a copy of the final shooting value, replacing the 0.5
            // set earlier for every role.
            stick[i].fallrueckAttribute = stick[i].shootingAttribute;

            // Derives staminaSpeedCorrection from the final speed, taking 0.5..1.2 as the source
            // range and 0..0.4 as the target.
            stick[i].staminaSpeedCorrection = GameEngineMath.ScaleValueWithSource(stick[i].speedAttribute, 0.5f, 1.2f, 0f, 0.4f);
        }
    }

    /// <summary>
    /// Forces the current ball holder into doFaint and clears possession. hadBall keeps the former
    /// holder so CheckBall can still record it as lastTouch, and the timer restarts. It does
    /// nothing when nobody holds the ball.
    /// </summary>
    public void TestPhysic()
    {
        if (hasBall != -1)
        {
            stick[hasBall].doFaint();

            getBall = -1;
            hadBall = hasBall;
            hasBall = -1;
            timer = 0f;
        }
    }
    
    /// <summary>
    /// Switches all match objects into or out of replay playback. On entry the recorder saves
    /// object state before sticks, referee and ball switch modes. On exit the state is restored
    /// first, so the objects switch back onto restored values. The flag is set last; Recording
    /// checks it.
    /// </summary>
    public void OnPlayback(bool playbackMode)
    {
        if (playbackMode)
        {
            // Save game objects in the next frame right after processing the keyframe
            recorder.SaveObjects();
            for (var i = 0; i < sticks; i++)
            {
                stick[i].OnPlayback(playbackMode);
            }
            referee.OnPlayback(playbackMode);
            ball.OnPlayback(playbackMode);
        }
        else
        {
            // Restore all objects first before overwriting with the keyframe
            recorder.RestoreObjects();
            for (var i = 0; i < sticks; i++)
            {
                stick[i].OnPlayback(playbackMode);
            }
            referee.OnPlayback(playbackMode);
            ball.OnPlayback(playbackMode);
        }
        playbackModeActive = playbackMode;
    }

    /// <summary>
    /// Adds one frame to the recorder only when isRecording is on, no playback is active, the game
    /// is not paused and life is above 0.5. isRecording is cleared by MoveCamera about two seconds
    /// into a goal celebration.
    /// </summary>
    public void Recording()
    {
        if (isRecording && !playbackModeActive && !IsPause() && life > 0.5f)
        {
            recorder.Record(time, deltaTime);
            recorder.RecordNextFrame();
        }
    }

    /// <summary>
    /// Runs in three stages: update the horizontal camera shift, choose a framing by event
    /// priority, then enable exactly one of the follow, close-up, center and foul cameras.
    /// </summary>
    void MoveCamera()
    {
        // invertedXFactor flips with side, so the drift direction follows the way the teams are
        // currently playing.
        var invertedXFactor = side * -1;

        var shiftTarget = 12f;

        if (kickoff != 0)
        {
            // During a kickoff the shift halves on each call, for example 8 → 4 → 2, pulling the
            // camera back to center.
            cameraShiftX *= 0.5f;
        }
        else if (goalkick != 0)
        {
            // During a goal kick this reads stick[hadBall], so hadBall must be a valid index here.
            // With a Team1 kicker and side 1, each call adds 2 * -1 * deltaTimeFactor, and the
            // result is clamped to ±18.
            cameraShiftX += (stick[hadBall].team != Team.Team1 ? -2f : 2f) * invertedXFactor * deltaTimeFactor;
            shiftTarget = 18f;
        }
        else if (hadBall != -1)
        {
            // Used to check hadBall's run direction
            if ((stick[hadBall].team == Team.Team1 && invertedXFactor > 0 && stick[hadBall].runDir.x < 0)
                || (stick[hadBall].team == Team.Team1 && invertedXFactor < 0 && stick[hadBall].runDir.x > 0))
            {
                // The shift shrinks sharply only when a Team1 holder runs against the direction
                // tied to invertedXFactor. Team2 holders always take the drift branch.
                cameraShiftX *= 0.25f;
            }
            else
            {
                // Open-play drift runs at a quarter of the goal-kick rate: 0.5 * deltaTimeFactor
                // per call toward the holder's attacking side.
                cameraShiftX += (stick[hadBall].team != Team.Team1 ? -1f : 1f) * invertedXFactor * deltaTimeFactor * 0.5f;
            }
        }

        // The limit is ±12 normally and ±18 while a goal kick is pending.
        cameraShiftX = UnityEngine.Mathf.Clamp(cameraShiftX, -shiftTarget, shiftTarget);

        // celebratingGoal means a goal is being celebrated in regular play, showCloseUp a close-up shot after
        // about 0.75 s, showMatchEnd end-of-match after 3 s, and showFoul a foul once the referee is within
        // 12 units of the spot.
        var celebratingGoal = goal != 0 && shootout == 0 && end == 0;
        var showCloseUp = end == 0 && closeUpStick != -1 && timerCloseUp > 0.75f;
        var showMatchEnd = end != 0 && timer > 3f;
        var showFoul = foul != 0 && timer > 1.4f && distToRunTo(referee) < 12f;

        // If goal we dont want to record the cameras - They should be able to be moved to closeUp eventually without repositioning normal camera
        isRecording = !celebratingGoal || timer <= 2f;

        // Online play overrides every other framing, including goal celebrations: the camera
        // always follows the ball on setting 1.
        if (isOnline)
        {
            ActivateCameraSetting(1);

            // When it is not the local player's turn, the shift halves on each call, keeping the
            // camera nearer to center.
            if (!networkManager.localPlayer.hasTurn)
            {
                cameraShiftX *= .5f;
            }

            cameraMove.Follow(ball.gameObject, 0, cameraShiftX, cameraMove.basePos.y, cameraMove.basePos.z);
        }
        else if (penalty != 0 || shootout != 0 || (int)won != 0)
        {
            // Penalties, shootouts and a decided winner follow the ball with zero horizontal
            // shift.
            ActivateCameraSetting(1);
            cameraMove.Follow(ball.gameObject, 0, 0f, cameraMove.basePos.y, cameraMove.basePos.z);
        }
        else if (celebratingGoal)
        {
            // The right goal camera is used when Team1 scores with side -1 or Team2 scores with
            // side 1; every other case uses the left one.
            var camera = ((goal != 1 || side != -1) && (goal != 2 || side != 1)) ? cameraGoalLeft : cameraGoalRight;
            cameraMove.TransformTo(camera.transform, 0f, 1f);
            cameraMove.lerpFactor = 0.25f;

            // If no shot was registered, the goal is credited to the last toucher.
            if (lastShot == -1)
            {
                lastShot = lastTouch;
            }

            // Stats are only incremented while no overlay is showing. Once the overlay has been
            // shown, later frames of the same celebration skip this block.
            if (!hud.panelOverlay.Visible() && lastShot != -1 && !isOnline)
            {
                // Compares the scorer's team number with goal (1 or 2). A match counts a shot and
                // a goal; a mismatch is an own goal.
                if ((int)stick[lastShot].team == goal)
                {
                    stick[lastShot].stat_shots++;
                    stick[lastShot].stat_goals++;
                    pp.matchResults.playerResult[lastShot].score++;

                    var teamdfn = goal == 1 ? pp.selectedTeam1 : pp.selectedTeam2;

                    hud.panelOverlay.Show(teamdfn, stick[lastShot].stat_goals + ". 本场比赛进球",
                            stick[lastShot].playerName, -1);
                }
                else
                {
                    // For an own goal the overlay shows the shooter's own team, which is the side
                    // opposite the scoring team, and the stick gets doEmotion(false).
                    var tmpTeamDfn = goal == 1 ? pp.selectedTeam2 : pp.selectedTeam1;
                    hud.panelOverlay.Show(tmpTeamDfn, "自己进球", stick[lastShot].playerName, -1);
                    stick[lastShot].doEmotion(false);
                }
            }
        }
        else if (closeUpStick != -1)
        {
            // The main timer is held at 0 throughout the close-up, and only timerCloseUp advances;
            // GameStarters ends the close-up from it.
            timerCloseUp += deltaTime;
            timer = 0;
            if (showCloseUp)
            {
                // The emotion is triggered only during the first second and only if the stick
                // shows none yet.
                if (timerCloseUp < 1 && stick[closeUpStick].emotion == Emotion.None)
                {
                    stick[closeUpStick].doEmotion(false);
                }

                if (!hud.panelOverlay.Visible() && !isOnline)
                {
                    stick[closeUpStick].stat_shots++;

                    var tmpTeamInfo = stick[closeUpStick].team == Team.Team1 ? pp.selectedTeam1 : pp.selectedTeam2;
                    hud.panelOverlay.Show(tmpTeamInfo,
                        stick[closeUpStick].stat_shots
                        + (stick[closeUpStick].stat_shots != 1 ? " 射中" : " 射中") + "在本场",
                        stick[closeUpStick].playerName, -1);
                }

                ActivateCameraSetting(1);
                if (cameraMove.follow != null)
                {
                    // The close-up camera tracks the shooter's x and starts 6 units behind in z,
                    // moving in by 0.35 per second. At timerCloseUp = 2 it sits 5.3 units behind.
                    cameraCloseUp.transform.position = new Vector3(stick[closeUpStick].pos3d.x, cameraCloseUp.transform.position.y, stick[closeUpStick].pos3d.z - 6 + timerCloseUp * 0.35f);
                }
            }
        }
        else if (showFoul)
        {
            // The foul camera sits halfway between the referee and the fouling stick in x, and 9
            // units behind the referee in z.
            cameraFoul.transform.position = new Vector3((referee.pos3d.x + stick[foulStick].pos3d.x) * 0.5f, cameraFoul.transform.position.y, referee.pos3d.z - 9f);
        }
        else if (out_ != 0 || throwin != 0 || corner != 0)
        {
            // For outs, throw-ins and corners, the ball's z sign selects setting 2 or 3; the shift
            // halves, and the camera follows the ball.
            if (ball.z > 0)
            {
                ActivateCameraSetting(2);
            }
            else
            {
                ActivateCameraSetting(3);
            }
            cameraShiftX *= 0.5f;
            cameraMove.lerpFactor = 0.25f;
            cameraMove.Follow(ball.gameObject, 0, cameraShiftX, cameraMove.basePos.y,
                cameraMove.basePos.z);
        }
        else if (kickoff != 0)
        {
            // Inside this branch kickoff is non-zero, so doLookat is set and the ball, not a
            // holder, is followed.
            ActivateCameraSetting(4);

            cameraMove.lerpFactor = 0.5f;
            cameraMove.doLookat = kickoff != 0;
            if (hasBall == -1 || kickoff != 0)
            {
                cameraMove.Follow(ball.gameObject, 0, cameraShiftX, cameraMove.basePos.y,
                    cameraMove.basePos.z);
            }
            else
            {
                cameraMove.Follow(stick[hasBall].gameObject, 0, cameraShiftX,
                    cameraMove.basePos.y, cameraMove.basePos.z);
            }
        }
        else
        {
            // Here kickoff is zero, so doLookat is cleared. A pending goal kick uses setting 5 and
            // open play uses setting 1, and the camera follows the holder when someone has the
            // ball.
            if (goalkick != 0)
            {
                ActivateCameraSetting(5);
            }
            else
            {
                ActivateCameraSetting(1);
            }

            cameraMove.lerpFactor = 0.5f;
            cameraMove.doLookat = kickoff != 0;
            if (hasBall == -1 || kickoff != 0)
            {
                cameraMove.Follow(ball.gameObject, 0, cameraShiftX, cameraMove.basePos.y,
                    cameraMove.basePos.z);
            }
            else
            {
                cameraMove.Follow(stick[hasBall].gameObject, 0, cameraShiftX,
                    cameraMove.basePos.y, cameraMove.basePos.z);
            }
        }

        // The close-up camera is suppressed during a goal celebration. The follow camera runs only
        // when none of the three special cameras is enabled.
        cameraCloseUp.enabled = showCloseUp && !celebratingGoal;
        cameraCenter.enabled = showMatchEnd;
        cameraFoul.enabled = showFoul;

        cameraMove.GetComponent<Camera>().enabled = !cameraCloseUp.enabled && !cameraCenter.enabled && !cameraFoul.enabled;
    }

    /// <summary>
    /// Applies a fixed camera preset. Repeating the current setting returns early, so basePos and
    /// orgRotation are rewritten only when the setting changes.
    /// </summary>
    public void ActivateCameraSetting(int setting)
    {
        if (cameraSetting == setting)
            return;

        cameraSetting = setting;

        // Each preset takes four floats: base x, y and z, then the pitch about the x axis in
        // degrees. Settings 0–5 exist, and any higher value indexes past the table.
        float[] cams = {
            0f, 0f, 0f, 0f,
            0f, 92f, -132f, 35,
            0f, 60f, -150f, 25,
            0f, 60f, -110f, 25,
            0f, 80, -110, 35,
            0f, 110, -155, 35
        };

        // For example, setting 2 reads entries 8–11, giving basePos (0, 60, -150) and a 25° pitch.
        cameraMove.basePos.x = cams[setting * 4];
        cameraMove.basePos.y = cams[setting * 4 + 1];
        cameraMove.basePos.z = cams[setting * 4 + 2];
        var rotation = UnityEngine.Vector3.zero;
        rotation.x = cams[setting * 4 + 3];
        cameraMove.orgRotation = UnityEngine.Quaternion.Euler(rotation);
    }
    
    /// <summary>
    /// Unity calls this on pause and resume. Only transitions into pause are counted.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            pauseCount++;
        }
    }

    /// <summary>
    /// Converts the ball's position into a pending goal or out-of-play state, and only while no
    /// goal, out, foul, end or throw-in is already pending. A pole hit is handled separately at the
    /// end.
    /// </summary>
    void CheckBall()
    {
        if (goal == 0 && out_ == 0 && foul == 0 && end == 0 && throwin == 0)
        {
            if (hadBall != -1)
            {
                // lastTouch follows the most recent holder and defaults to 0, so the
                // stick[lastTouch] lookups below always have a valid index.
                lastTouch = hadBall;
            }

            if (lastTouch == -1)
            {
                lastTouch = 0;
            }

            // |x| above 54.335 means the ball has crossed a goal line.
            if (Mathf.Abs(ball.x) > 54.335f)
            {
                // A goal needs |x| within 56.6 and both the current and the goal-line-crossing
                // positions inside GOALZ and GOALY. Missing any of these bounds makes it an out.
                if (Mathf.Abs(ball.x) <= 56.6f && Mathf.Abs(ball.posOverGoalLine.z) <= GOALZ && (Mathf.Abs(ball.z) <= GOALZ &&
                    (ball.posOverGoalLine.y <= GOALY && ball.y <= GOALY)))
                {
                    if (shootout == 0)
                    {
                        // goal is 1 when the ball crosses at x > 0 with side -1, or at x < 0 with
                        // side 1; every other crossing gives 2.
                        goal = (side == -1 && ball.x > 0 || side == 1 && ball.x < 0) ? 1 : 2;

                    }
                    else
                    {
                        // In a shootout, the goal is credited to the shooting team stored in
                        // penalty.
                        goal = penalty;
                    }

                    timerSound = 0;
                }
                else
                {
                    // Misses in a shootout set no out state.
                    if (shootout == 0)
                    {
                        // Side and ball sign pick the end, and the last toucher's team picks
                        // corner or goal kick. With side -1 and x > 0, a Team1 touch gives
                        // RightShoot and a Team2 touch gives LeftCorner.
                        if (side == -1 && ball.x > 0)
                        {
                            out_ = stick[lastTouch].team != Team.Team1
                                ? Outofkick.LeftCorner
                                : Outofkick.RightShoot;
                        }

                        if (side == -1 && ball.x < 0)
                        {
                            out_ = stick[lastTouch].team != Team.Team2
                                ? Outofkick.RightCorner
                                : Outofkick.LeftShoot;
                        }

                        if (side == 1 && ball.x < 0)
                        {
                            out_ = stick[lastTouch].team != Team.Team1
                                ? Outofkick.LeftCorner
                                : Outofkick.RightShoot;
                        }

                        if (side == 1 && ball.x > 0)
                        {
                            out_ = stick[lastTouch].team != Team.Team2
                                ? Outofkick.RightCorner
                                : Outofkick.LeftShoot;
                        }
                    }
                }

                // Corner overlays show the count from matchResults.corners plus one; LeftCorner
                // uses Team1's entry and RightCorner uses Team2's.
                if (out_ == Outofkick.LeftCorner || out_ == Outofkick.RightCorner)
                {
                    if (!hud.panelOverlay.Visible() && !isOnline)
                    {
                        var tmpTeamDef = out_ == Outofkick.LeftCorner ? pp.selectedTeam1 : pp.selectedTeam2;

                        hud.panelOverlay.Show(tmpTeamDef,
                            (pp.matchResults.corners[out_ == Outofkick.LeftCorner ? 1 : 2] + 1) + ". 拐角", " ", -1);
                    }
                }

                if (out_ == Outofkick.LeftShoot || out_ == Outofkick.RightShoot)
                {
                    // When a shot preceded the goal kick (offline), the shooter gets a close-up
                    // and out_ becomes the matching Keeper value. GameStarters later turns it back
                    // into a Shoot value.
                    if (lastShot != -1 && !isOnline)
                    {
                        closeUpStick = lastShot;
                        timerCloseUp = 0;
                        out_ = out_ == Outofkick.LeftShoot ? Outofkick.LeftKeeper : Outofkick.RightKeeper;
                    }
                }
            }

            // |z| above 30.335 is over a touch line. The throw-in goes to the team opposite the
            // last toucher, so a Team1 touch gives RightThrowIn, which GameStarters assigns to
            // Team2.
            if (ball.z > 30.335f || ball.z < -30.335f)
            {
                if (shootout == 0)
                {
                    out_ = stick[lastTouch].team != Team.Team1 ? Outofkick.LeftThrowIn : Outofkick.RightThrowIn;
                    if (!hud.panelOverlay.Visible() && !isOnline)
                    {
                        var tdfn = out_ == Outofkick.RightThrowIn ? pp.selectedTeam2 : pp.selectedTeam1;

                        hud.panelOverlay.Show(tdfn,
                            (pp.matchResults.throwin[out_ == Outofkick.RightThrowIn ? 2 : 1] + 1) +
                            ". 发界外球", " ", -1);
                    }

                    PlayRandomCrowdCheer(false);
                }
            }

            // With isSpace set, no out state is kept, so the block below runs only for goals.
            if (isSpace)
            {
                out_ = Outofkick.None;
            }

            if (out_ != 0 || goal != 0)
            {
                // Resetting the timer starts the wait that GameStarters measures before the
                // restart. outPos keeps the ball's ground position.
                timer = 0;

                outPos = new Vector3(ball.x, 0, ball.z);

                // Each stick independently gets a 50% chance of dontRun and a new target 6 units
                // along its run direction (skipped during penalties), and in 10% of cases stays
                // where it is.
                foreach (var st in stick)
                {
                    st.dontRun = RandomValue() < 0.5;
                    st.dontWalk = false;
                    st.defend = 0;

                    if (penalty == 0)
                    {
                        // runDir is two-dimensional, so its y component drives z movement.
                        st.runTo.x = st.pos3d.x + st.runDir.x * 6;
                        st.runTo.z = st.pos3d.z + st.runDir.y * 6;
                    }

                    if (RandomValue() < 0.1)
                    {
                        st.runTo = st.pos3d;
                    }
                }

                if (goal != 0)
                {
                    // Team1's score rises on goal 1 or penalty 1; otherwise goal 2 or penalty 2
                    // raises Team2's.
                    if (goal == 1 || penalty == 1)
                    {
                        pp.matchResults.score[1]++;
                    }
                    else if (goal == 2 || penalty == 2)
                    {
                        pp.matchResults.score[2]++;
                    }

                    // The goal sound is played locally, added to the replay recording and sent to
                    // the synchronizer under the crowd clip's name.
                    audioSourceGoal.PlayDelayed(0.2f);
                    recorder.RecordAudioClip(audioSourceGoal.clip, 1.0f);
                    gameSynchronizer.AudioToSync(audioClipCrowdGoal.name, 1.0f);

                    if (!isShootout && shootout == 0 && !isOnline)
                    {
                        // Play dance only for singleplayer modes
                        audioSourceDance.PlayDelayed(1f);
                    }
                }

                // A shot turned into a keeper close-up plays the crowd clip, which is also
                // recorded.
                if (out_ == Outofkick.LeftKeeper || out_ == Outofkick.RightKeeper)
                {
                    PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero);
                }
            }
        }

        // Pole hits are handled outside the pending-event guard, but only while the game runs.
        // Possession is cleared after crediting the holder as lastTouch.
        if (ball.hitPole && isGameRunning)
        {
            ball.hitPole = false;

            // Crowd booing
            PlayRecordableAudioClip(audioClipCrowdAuuu, Vector3.zero);

            if (hadBall != -1)
            {
                lastTouch = hadBall;
            }

            getBall = -1;
            hasBall = -1;
            hadBall = -1;
        }
    }

    /// <summary>
    /// Tests for the box at either end: |x| above about 35.7 and |z| below 19.56.
    /// </summary>
    bool In16er(Vector3 pos)
    {
        return Mathf.Abs(pos.x) > 35.699997f && Mathf.Abs(pos.z) < 19.56f;
    }

    /// <summary>
    /// Advances restarts after a pending event, checked each frame in sequence. The blocks are
    /// independent, so more than one can act in the same frame, and most end with joypad.Reset so
    /// one press isn't consumed twice.
    /// </summary>
    void GameStarters()
    {
        HasCtrl(hasBall, true);

        if (goal != 0 && end == 0)
        {
            // Only when both teams have human players is the start button limited to the scoring
            // team; otherwise NotSet is passed.
            var startButtonTeam = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
            {
                startButtonTeam = (Team)goal;
            }

            // After a goal, play continues after 15 s, or after 0.5 s on a start press, or after 3
            // s in demo mode. Outside shootouts this starts the replay.
            if (timer > 15 || timer > 0.5f && joypad.ButtonPushStart(0, true, startButtonTeam) ||
                pp.demo && timer > 3)
            {
                UnityEngine.Debug.Log("lordetec--Game-GameStarters");
             
                MyAdvertisementManager.OnShowNativeAds(10);
                
                joypad.Reset();
                if (shootout == 0)
                {
                    hud.panelOverlay.Close();

                    hud.PlaySwipeImage();
                    PrepareReplay();
                }
            }
        }

        if (replay != 0 && end == 0)
        {
            // timerReplay advances with Time.deltaTime rather than the game's own deltaTime, and
            // RestartReplay is called on every frame of the replay.
            timerReplay += Time.deltaTime;

            RestartReplay();

            var readyButtonTeam = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
            {
                readyButtonTeam = (Team)replay;
            }

            // The replay ends on a press by the scoring team after 0.5 s, or in demo mode after
            // Defs.replayTimeInSeconds, followed by a kickoff.
            if (timerReplay > 0.5f && joypad.ButtonPushStart(0, true, readyButtonTeam) ||
                pp.demo && timerReplay > Defs.replayTimeInSeconds)
            {
                UnityEngine.Debug.Log("lordetec--Game-GameStarters--PrepareKickoff");
                MyAdvertisementManager.OnShowNativeAds(10);
                
                joypad.Reset();
                EndReplay();
                hud.PlaySwipeImage();
                PrepareKickoff();
                
            }
        }

        if (out_ != 0 && end == 0)
        {
            // Throw-ins wait 2 s and other outs 3 s. A Keeper state with no close-up waits 0 s.
            var time = out_ != Outofkick.LeftThrowIn && out_ != Outofkick.RightThrowIn ? 3f : 2f;
            if (out_ == Outofkick.LeftKeeper || out_ == Outofkick.RightKeeper)
            {
                if (closeUpStick == -1)
                {
                    time = 0f;
                }
            }

            // Every Left value belongs to Team1 and every Right value to Team2; that team may skip
            // the wait with a start press.
            var kickingTeam = (out_ == Outofkick.LeftShoot || out_ == Outofkick.LeftKeeper ||
                out_ == Outofkick.LeftCorner
                || out_ == Outofkick.LeftThrowIn)
                ? Team.Team1
                : Team.Team2;

            if (timer > time || timer > 0.5f && joypad.ButtonPushStart(0, true, kickingTeam))
            {

                joypad.Reset();
                if (out_ == Outofkick.LeftShoot || out_ == Outofkick.RightShoot || out_ == Outofkick.LeftKeeper ||out_ == Outofkick.RightKeeper)
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试1");
                    // Keeper values go back to their Shoot counterparts before PrepareGoalkick
                    // runs.
                    if (out_ == Outofkick.LeftKeeper)
                    {
                        out_ = Outofkick.LeftShoot;
                    }
                    else if (out_ == Outofkick.RightKeeper)
                    {
                        out_ = Outofkick.RightShoot;
                    }

                    PrepareGoalkick();
                }
                else if (out_ == Outofkick.LeftCorner || out_ == Outofkick.RightCorner)
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters 2");
                    MyAdvertisementManager.OnShowNativeAds(10);
                    
                    hud.panelOverlay.Close();
                    PrepareCorner();
                }
                else if (out_ == Outofkick.LeftThrowIn || out_ == Outofkick.RightThrowIn)
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters 3");
                    MyAdvertisementManager.OnShowNativeAds(10);
                    
                    hud.panelOverlay.Close();
                    PrepareThrowin();
                }
            }
        }

        if (foul != 0 && end == 0)
        {
            // A foul resolves after 8 s, or on any start press after 5 s.
            if (timer > 8 || timer > 5 && joypad.ButtonPushStart(0, true,
                Team.NotSet))
            {
                referee.doStand();
                stick[foulStick].doStand();
                // A penalty needs the foul inside a box on the same half as the fouling stick's
                // base position; any other foul becomes a free kick.
                var isFoulOnCorrectSide = stick[foulStick].basePos.x < 0 && foulPos.x < 0
                                          || stick[foulStick].basePos.x > 0 && foulPos.x > 0;

                if (In16er(foulPos) && isFoulOnCorrectSide)
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试2");
                    // The penalty goes to the team that didn't foul: foul 1 gives penalty 2.
                    penalty = foul == 1 ? 2 : 1;
                    PreparePenalty();
                }
                else
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试3");
                    PrepareFreekick();
                }

                // A stick with two or more cards is deactivated.
                if (stick[foulStick].stat_cards >= 2)
                {
                    UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试4");
                    stick[foulStick].active = false;
                }

                referee.RefHideCard();
                hud.PlaySwipeImage();
                // foulStick is cleared only after every use above.
                foulStick = -1;
            }
        }

        // In the tutorial, a Team2 holder who reaches x < -36 triggers a new kickoff.
        if (isTutor && hadBall != -1 && stick[hadBall].team == Team.Team2 && ball.x < -36)
        {
            UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试5");
            PrepareKickoff();
        }

        // Setting timer to 1 makes this window one-shot: it sets start, whistles once, and is
        // false on the next frame.
        if (kickoff != 0 && timer >= 0.5f && timer < 1)
        {
            timer = 1;
            start = 1;
            joypad.ButtonReset(0, true);
            PlayWhistle(Game.Whistle.KickOff);
        }

        // From the second period on, a start press before the whistle moves every stick straight
        // to its run target.
        if (period > 1 && kickoff != 0 && start == 0 && joypad.ButtonPushStart(0, true, Team.NotSet))
        {
            UnityEngine.Debug.Log("lordetec--Game-GameStarters--测试6");
            joypad.Reset();
            foreach (var st in stick)
            {
                st.pos3d.x = st.runTo.x;
                st.pos3d.z = st.runTo.z;
            }
        }

        // While a set piece is pending and the ball holder is more than 0.6 from its run target,
        // the timer stays at 0.
        if ((kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || penalty != 0) && (distToRunTo(hasBall) > 0.6f))
        {
            // Reset the timer (basically never depleting)
            timer = 0;
        }
        
        if (kickoff != 0 || goalkick != 0 || corner != 0 || freekick != 0 || throwin != 0 || penalty != 0)
        {
            // Kickoffs block input for 1.5 s and other set pieces for 0.5 s. Demo,
            // computer-controlled holders and the time before start extend the block; after that,
            // demo, computer holders or more than 10 s set button1 to -1.
            var waitingTime = kickoff == 0 ? 0.5f : 1.5f;
            if (!pp.demo && timer <= waitingTime || pp.demo && timer < 2 || !HasCtrl(hasBall, true) && timer <= 2 || start == 0 && penalty == 0)
            {
                joypad.ButtonReset(0, false);
            }
            else if (pp.demo || !HasCtrl(hasBall, true) || timer > 10)
            {
                joypad.button1 = -1;
            }
        }
        
        if (closeUpStick != -1)
        {
            foreach (var st in stick)
            {
                // Other sticks that are not more than 6 units ahead of the close-up stick in z and
                // within 6 of its x get their run target pushed 6 units sideways, away from it.
                if (st.KI != closeUpStick && st.pos3d.z - 6 < stick[closeUpStick].pos3d.z && Mathf.Abs(st.runTo.x - stick[closeUpStick].pos3d.x) < 6)
                {
                    st.runTo.x += st.runTo.x >= stick[closeUpStick].pos3d.x ? 6 : -6;
                }
            }

            var teamOnTurn = Team.NotSet;
            if (HasPlayers(Team.Team1) && HasPlayers(Team.Team2))
            {
                teamOnTurn = stick[closeUpStick].team;
            }

            // The close-up ends after 5 s, on a press by the shooter's team after 0.5 s, or after
            // 3 s in demo mode. This also clears lastShot.
            if (timerCloseUp > 5 || timerCloseUp > 0.5f && joypad.ButtonPushStart(0, true, teamOnTurn) ||
                        pp.demo && timerCloseUp > 3)
            {
                joypad.Reset();
                stick[closeUpStick].doStand();
                timer = 0;
                closeUpStick = -1;
                lastShot = -1;

                UnityEngine.Debug.Log("lordetec--Game-GameStarters 4");
                MyAdvertisementManager.OnShowNativeAds(10);
                hud.panelOverlay.Close();
                hud.PlaySwipeImage();

            }
        }

        if (penalty != 0 && penaltyStep == 0)
        {
            joypad.ButtonReset(0, false);
            // Penalty 1 uses stick 11 as kicker and starts the keeper index at 10; penalty 2 uses
            // 0 and 21.
            var kickKi = penalty == 1 ? 11 : 0;
            var keeperKi = penalty == 1 ? 10 : 21;
            // Integer division truncates toward zero, so shootout 0 and 1 give offset 0 and
            // shootout 3 gives 1, moving the keeper to 9 or 20.
            keeperKi -= ((shootout - 1) / 2) % 5; // Distribute keeper position with team1/team2 per round
            if (distToRunTo(kickKi) < 0.6f && distToRunTo(keeperKi) < 0.6f)
            {
                penaltyStep = 1;
            }

            // The whistle plays in the frame both reach their spots. Until then the timer stays at
            // 0 and out_ is cleared on every frame.
            if (penaltyStep == 1) {
                PlayWhistle(Game.Whistle.KickOff);
            }
            timer = 0;
            out_ = Outofkick.None;
        }
    }
    
    /// <summary>
    /// Starts the referee's whistle animation, then plays the sound at the origin.
    /// </summary>
    void PlayWhistle(Whistle whistle, float volume = 1.0f)
    {
        referee.doRefWhistle();
        PlayWhistle(whistle, Vector3.zero, volume);
    }

    void PlayWhistle(Whistle whistle, Vector3 point, float volume = 1.0f)
    {
        // Every whistle clip goes through PlayRecordableAudioClip, so it also plays back in
        // replays.
        switch(whistle) {
            case Whistle.GameEnd:
                PlayRecordableAudioClip(audioClipWhistleEnd, point, volume);
                break;
            case Whistle.KickOff:
                PlayRecordableAudioClip(audioClipWhistle[0], point, volume);
                break;
            case Whistle.Intervention:
                // In the other 10% of cases, clip 0 (the kickoff whistle) is used.
                int whistleIndex = 0;
                if (GameEngineMath.GetRandomBool(90))
                {
                    int whistleLength = audioClipWhistle.Length;
                    // 90% of the time a random clip from index 1 up to the last one is played;
                    // Range excludes its upper bound.
                    whistleIndex = UnityEngine.Random.Range(1, whistleLength);
                }
                PlayRecordableAudioClip(audioClipWhistle[whistleIndex], point, volume);
                break;
        }
    }
    
    /// <summary>
    /// Moves each human player's control to the best stick of their team, but only on a short tap
    /// of button 1, no penalty, and the player not controlling the ball holder.
    /// </summary>
    void ChangeControl()
    {
        var pos = ball.transform.position;
        if (hasBall == -1)
        {
            // When the ball is loose, the target is the first preview point at steps 5, 10 … 55
            // that is no higher than the one before and below height 4; if none is found, the
            // target stays at the ball's current position.
            for (var i = 5; i < 60; i += 5)
            {
                if (ball.preview[i].y <= ball.preview[i - 1].y && ball.preview[i].y < 4)
                {
                    pos = ball.preview[i];
                    break;
                }
            }
        }
        // Players without an assigned team are skipped.
        for (var pj = 0; pj < pp.players; pj++)
        {
            if (pp.playersTeam[pj] == Team.NotSet)
                continue;

            // Check if current player doesn't have control
            if (hasCtrl[pj] != getBall)
            {
                joypad.currentJoypad = pj;

                var pass = false;
                // A tap counts as a pass request only if the press lasted between 0.0333 s and 0.5
                // s.
                if (start != 0 && joypad.ButtonPushEnd(1, false, Team.NotSet))
                {
                    // Check for click in a short time period
                    pass = joypad.buttonPressTime > 0.0333f && joypad.buttonPressTime < 0.5f;
                }
                // Check for press defense while team has control or not pressed and not penalty
                if (hasBall == hasCtrl[pj] || !pass || penalty != 0) continue;
                // Check for is goal opposed to ball direction
                Goal goal;
                // Chooses one of the two goals by side and goal position, then computes the angle
                // from the target point to it, which is used to rate defenders.
                if (side == -1)
                {
                    goal = goals[0].position == GoalPosition.Right ? goals[1] : goals[0];
                }
                else
                {
                    goal = goals[0].position == GoalPosition.Right ? goals[0] : goals[1];
                }
                var flightDirAngle = GameEngineMath.VectorToAngle(new Vector2(goal.gameObject.transform.position.x - pos.x, goal.gameObject.transform.position.z - pos.z), false);
                var joyAngle = GameEngineMath.VectorToAngle(joypad.joy, false);
                // The sign flips for Team2, so the "ahead of the ball" test below uses each team's
                // own direction.
                var inverseSideFactor = side * -1;

                if (pp.playersTeam[pj] == Team.Team2)
                {
                    inverseSideFactor = -inverseSideFactor;
                }

                var minDist = 999f;
                var ki = -1;

                // Only slots 1–10 and 12–21 are candidates; slots 0 and 11 are never selected
                // here.
                var layerBeginning = pp.playersTeam[pj] == Team.Team1 ? 0 : 11;
                for (var i = 1 + layerBeginning; i < 11 + layerBeginning; i++)
                {
                    if (stick[i].isSelectable && stick[i].active)
                    {
                        // During a pass request, sticks already controlled by another player are
                        // skipped.
                        if (pass && HasCtrl(i, false))
                        {
                            continue;
                        }

                        float dist;
                        if (hasBall != -1 || getBall != -1)
                        {
                            playerDistanceHelper.x = stick[i].pos3d.x - pos.x;
                            playerDistanceHelper.y = stick[i].pos3d.z - pos.z;
                            dist = playerDistanceHelper.magnitude;
                            // The opposing-team test uses the holder, or the stick about to get
                            // the ball when it is loose.
                            var getkick = hasBall == -1 ? getBall : hasBall;

                            if (stick[getkick].team != pp.playersTeam[pj])
                            {
                                var stickAngl = Mathf.Abs(GameEngineMath.VectorToAngle(new Vector2(pos.x - stick[i].pos3d.x, pos.z - stick[i].pos3d.z), false) - joyAngle);
                                if (stickAngl > 180)
                                {
                                    stickAngl = 360 - stickAngl;
                                }

                                // When the opponents have the ball, a stick ahead of it is
                                // penalised: +25 if 3 or more units away in x, otherwise ×1.5.
                                // With the joystick pushed, a factor of 1 to 3 is also applied,
                                // growing as the stick's direction moves away from the joystick's.
                                if (stick[i].pos3d.x * inverseSideFactor > pos.x * inverseSideFactor)
                                {
                                    if (Mathf.Abs(stick[i].pos3d.x - pos.x) >= 3)
                                    {
                                        dist += 25;
                                    }
                                    else
                                    {
                                        dist *= 1.5f;
                                    }
                                    if (joyAngle != 0)
                                    {
                                        dist *= GameEngineMath.ScaleValueWithSource(stickAngl, 0, 180, 1, 3);
                                    }
                                }
                                else
                                {
                                    // A stick behind the ball has its distance reduced when the
                                    // joystick points toward it and when it lies along the
                                    // direction to the goal chosen above, making it more likely to
                                    // be picked.
                                    var delayValue = 0f;
                                    if (joyAngle != 0 && stickAngl < 180)
                                    {
                                        delayValue += dist * GameEngineMath.ScaleValueInvertedWithSourceClamped(stickAngl, 0, 180, 0.15f, 0);
                                    }
                                    var dirAngl = GameEngineMath.VectorToAngle(new Vector2(stick[i].pos3d.x - pos.x, stick[i].pos3d.z - pos.z), false);
                                    var dirAngleFactor = Mathf.Abs(flightDirAngle - dirAngl);
                                    if (dirAngleFactor > 180)
                                    {
                                        dirAngleFactor = 360 - dirAngleFactor;
                                    }
                                    var deadArea = GameEngineMath.ScaleValueInvertedWithSourceClamped(dirAngleFactor, 0, 60, 0.3f, 0.1f);
                                    delayValue += dist * GameEngineMath.ScaleValueWithSourceClamped(dirAngleFactor, 0, 90, deadArea, 0);
                                    dist -= delayValue;
                                }
                            }
                            else if (stick[i].pos3d.x * inverseSideFactor < pos.x * inverseSideFactor + 6)
                            {
                                // When the player's own team has the ball, a stick not at least 6
                                // units past the ball gets HALFZ added.
                                dist += HALFZ;
                            }
                        }
                        else
                        {
                            // With no holder or receiver, plain distance decides.
                            dist = distance(stick[i].pos3d.x, stick[i].pos3d.z, pos.x, pos.z);
                        }

                        // The comparison is strict, so on equal scores the lower index wins.
                        if (dist < minDist)
                        {
                            minDist = dist;
                            ki = i;
                        }
                    }
                }

                if (ki != -1)
                {
                    SetCtrl(ki, pj, true);
                }

                if (pass)
                {
                    // After a pass request, button 0 is reset along with the switch.
                    joypad.ButtonReset(0, false);
                }
            }
        }
    }
    
    /// <summary>
    /// Updates the two player-info panels: the first argument pair targets Team1's side and the
    /// second Team2's.
    /// </summary>
    void  ShowPlayerInfo()
    {
        // Both panels are hidden before kickoff, after the end, and during close-ups, fouls,
        // replays and intros.
        if (start == 0 || end > 0 || closeUpStick != -1 || foulStick != -1 || replay > 0 || intro != 0)
        {
            hud.HidePlayerInfo(true, true);
            return;
        }

        // In demo mode, the holder (or receiver) appears on its own team's panel, and the other
        // panel is hidden.
        if (pp.demo)
        {
            var st = hadBall;
            if (hadBall == -1)
            {
                st = getBall;
            }

            if (st == -1 || stick[st].team != Team.Team1)
            {
                hud.HidePlayerInfo( true, false );
            }
            else
            {
                hud.ShowPlayerInfo(stick[st], null);
            }

            if (st == -1 || stick[st].team != Team.Team2)
            {
                hud.HidePlayerInfo( false, true);
            }
            else
            {
                hud.ShowPlayerInfo(null, stick[st]);
            }
        }
        else
        {
            // Player 0's controlled stick always fills the Team1 panel.
            if (hasCtrl[0] == -1)
            {
                hud.HidePlayerInfo(true, false);
            }
            else
            {
                hud.ShowPlayerInfo(stick[hasCtrl[0]], null);
            }

            // In single-player, the Team2 panel shows the holder or receiver only when it is a
            // Team2 stick.
            if (!isMultiplayer)
            {
                var st = hadBall;
                if (hadBall == -1)
                {
                   st = getBall;
                }

                if (st == -1 || stick[st].team != Team.Team2)
                {
                    hud.HidePlayerInfo(false, true);
                }
                else
                {
                    hud.ShowPlayerInfo(null, stick[st]);
                }
            }
            else
            {
                // In multiplayer, the Team2 panel shows the stick controlled by player 1.
                if (hasCtrl[1] == -1)
                {
                    hud.HidePlayerInfo(false, true);
                }
                else
                {
                    hud.ShowPlayerInfo(null, stick[hasCtrl[1]]);
                }
            }
        }
    }
}
