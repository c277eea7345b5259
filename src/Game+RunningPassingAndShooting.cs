using System;
#if UNITY_EDITOR
using TMPro;
#endif
using Rewired;
#region Usings
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = System.Random;

#endregion

public partial class Game : MonoBehaviour
{
    //------------------------------------------------------------------------------------
    void RunNoBall(int who)
    {
        int s = -side;
        if (stick[who].team == Team.Team2)
            s = -s;

        int teamStart = (int) stick[who].team;
        int teamEnd = teamStart == 1 ? 11 : 0;

        float posX = stick[who].pos3d.x * s;
        float posZ = stick[who].pos3d.z;

        if (hasBall == -1 || stick[hasBall].team == stick[who].team)
            stick[who].defend = 0;

        bool jump = stick[who].role != Role.Goal && HasCtrl(who) && kickoff == 0;

        if (stick[who].role == Role.Goal && stick[who].timerEvalRun > 0.15f)
        {
            stick[who].timerEvalRun = 0;
            if (stick[who].goaljump == 0 && stick[who].standup == 0)
            {
                stick[who].runTo.x = stick[who].basePos.x;
                float x = Mathf.Abs(ball.x) <= 42 ? 0.3f : 0.6f;
                if (ball.z > 6)
                    stick[who].runTo.z = 6 * x;
                else
                if (ball.z < -6)
                    stick[who].runTo.z = -6 * x;
                else
                    stick[who].runTo.z = 0;
            }
        }
        else
        if (!jump && stick[who].role != Role.Goal && stick[who].timerEvalRun > 0.3f)
        {
            stick[who].timerEvalRun = 0;
            float ballX = ball.x * s;
            float ballZ = ball.z;
            bool teamHadBall = false, otherTeamHadBall = false;

            if (hadBall != -1)
            {
                teamHadBall = stick[who].team == stick[hadBall].team;
                otherTeamHadBall = !teamHadBall;
            }

            stick[who].dontWalk = false;

            const float DIV = 24;
            float toSub = 0;
            float runTo = 0;
            float random = RandomRange(0, 6);
            if (otherTeamHadBall)
            {
                random *= -1;

                if (stick[who].role == Role.Def)
                {
                    toSub = -36;
                    runTo = -24;
                }
                else if (stick[who].role == Role.Mid)
                {
                    toSub = -24;
                    runTo = -6;
                }
                else if (stick[who].role == Role.Off)
                {
                    toSub = -12;
                    runTo = 6;
                }
            }
            else if (teamHadBall)
            {
                if (stick[who].role == Role.Def)
                {
                    toSub = -36;
                    runTo = 0;
                }
                else if (stick[who].role == Role.Mid)
                {
                    random += 6;
                    toSub = -18;
                    runTo = 18;
                }
                else if (stick[who].role == Role.Off)
                {
                    random += 12;
                    toSub = -6;
                    runTo = HALFZ;
                }
            }

            int otherTeam = teamStart == 1 ? 2 : 1;
            bool haveMore = pp.matchResults.score[teamStart] > pp.matchResults.score[otherTeam];
            if (pp.matchResults.score[teamStart] < pp.matchResults.score[otherTeam])
            {
                if (teamHadBall)
                    random += 4.5f;
                else if (otherTeamHadBall && stick[who].role == Role.Off)
                    random += 6;
            }
            else if (haveMore & otherTeamHadBall)
            {
                random -= 3;
            }

            if (otherTeamHadBall | teamHadBall)
            {
                float runTo2 = posX + ballX / DIV * (runTo - toSub) + random;

                if (runTo2 > runTo)
                    runTo2 = runTo + random;

                if (runTo2 < toSub)
                    runTo2 = toSub + random;

                float cast = stick[who].runTo.x * s;

                if (teamHadBall &&
                    (cast < runTo2 - 6 || cast > runTo2 + 24) ||
                    otherTeamHadBall && (cast < runTo2 - 24 || cast > runTo2 + 6))
                    stick[who].runTo.x = runTo2 * s;
            }


            if (stick[who].role == Role.Off)
            {
                float highestX = 0;
                for (int i = teamEnd + 1; i < teamEnd + 5; i++)
                {
                    float x = stick[i].pos3d.x * s;
                    if (x > highestX)
                        highestX = x;
                }

                if (hasBall == -1 && ball.x * s > highestX)
                    highestX = 999;

                if (hadBall != -1 && stick[hadBall].team == stick[who].team)
                {
                    float x = stick[hadBall].pos3d.x * s;
                    if (x > highestX)
                        highestX = x;
                }

                if (stick[who].runTo.x * s > highestX)
                {
                    stick[who].runTo.x = (highestX - 0.6f) * s;
                }
            }

            if (distToBall(who) < 24)
            {
                const float DIV2 = 60;
                float toSub2 = stick[who].basePos.z - 9;
                float runTo2 = stick[who].basePos.z + 9;

                float runTo3 = posZ + ballZ / DIV2 * (runTo2 - toSub2);

                if (runTo3 > runTo2)
                    runTo3 = runTo2;

                if (runTo3 < toSub2)
                    runTo3 = toSub2;


                float cast = stick[who].runTo.z;
                if (cast < runTo3 - 3 || cast > runTo3 + 3)
                    stick[who].runTo.z = runTo3;
            }
            else
            {
                float cast = stick[who].runTo.z;
                float runToZ = stick[who].basePos.z + RandomRange(-1, 1) * 6 * 0.5f;
                if (cast < runToZ - 3 || cast > runToZ + 3)
                    stick[who].runTo.z = runToZ;
            }
        }


        if (jump)
        {
            if (joypad.joy.x != 0 || joypad.joy.y != 0)
            {
                float runToX = stick[who].pos3d.x + joypad.joy.x * 6 * 2.5f;
                float runToZ = stick[who].pos3d.z + joypad.joy.y * 6 * 2.5f;
                stick[who].runTo.Set(runToX, 0, runToZ);
                joyRunTo[joypad.currentJoypad] = new Vector2(stick[who].pos3d.x + joypad.joy.x * 6 * 0.25f,
                    stick[who].pos3d.z + joypad.joy.y * 6 * 0.25f);
            }
            else if (joyRunTo[joypad.currentJoypad].x != 0 || joyRunTo[joypad.currentJoypad].y != 0)
            {
                stick[who].runTo.Set(joyRunTo[joypad.currentJoypad].x, 0, joyRunTo[joypad.currentJoypad].y);
                stick[who].dontWalk = false;
            }
            else
            {
                stick[who].runTo = stick[who].pos3d;
            }
        }
    }

    int RunWithBall(int who)
    {
        int s = -side;
        if (stick[who].team == Team.Team2)
            s = -s;

        Team teamW = stick[who].team;
        int teamStart = teamW == Team.Team1 ? 0 : 11;
        int teamEnd = teamW == Team.Team1 ? 11 : 0;

        float posX = stick[who].pos3d.x * s;
        float posZ = stick[who].pos3d.z;

        bool jump = stick[hasBall].receive == 0 && stick[hasBall].kick == 0 &&
                    (stick[hasBall].goaljump == 0) && HasCtrl(who);


        const int COMPLETED = 0;
        int doPass = COMPLETED;

        timeBall += deltaTime;
        stick[hasBall].dontWalk = true;

        if (!jump && stick[hasBall].receive == 0 && stick[hasBall].kick == 0 && stick[hasBall].standup == 0 &&
            stick[hasBall].trip == 0)
        {
            evalRun -= deltaTime;

            bool eval = RandomValue() <= stick[who].shootingAttribute * 0.25f;
            float distMin = 6 * ((eval ? 5 * 0.7f : 5) + RandomValue());

            if (stick[hasBall].role == Role.Goal)
            {
                if (timeBall > 1.5f || timeBall > 0.5f && Mathf.Abs(posX) < 48)
                {
                    if (RandomValue() < 0.5f)
                        doPass = PASS_;
                    else
                        doPass = SHOT_;
                }
            }
            else
            {
                if (evalRun <= 0)
                {
                    if (timeBall > 0.5f && posX > distMin &&
                        (posX < 51 && Mathf.Abs(posZ) < 18 ||
                         Mathf.Abs(posZ) < 6) && !stick[hasBall].isSprinting)
                    {
                        doPass = SHOT_;
                    }
                    else if (timeBall > 0.5f && (Mathf.Abs(stick[teamEnd].pos3d.x) < 45 ||
                                                 Mathf.Abs(stick[teamEnd].pos3d.z) > 6) &&
                             !stick[hasBall].isSprinting)
                    {
                        doPass = SHOT_;
                    }
                    else if (RandomValue() * (int) stick[hasBall].role * 1 < timeBall && !stick[hasBall].isSprinting)
                    {
                        for (int i = teamStart; i < teamStart + 11; i++)
                        {
                            if (i != who && stick[i].active && stick[i].pos3d.x * s > posX)
                            {
                                doPass = PASS_;
                                break;
                            }
                        }

                        if (posX >= 42 && Mathf.Abs(posZ) > 18)
                        {
                            doPass = PASS_;
                        }
                    }
                    else if (timeBall > 0.5f && posX > 51 && !stick[hasBall].isSprinting)
                    {
                        doPass = PASS_;
                    }
                    else
                    {
                        if (calculatedDifficultyLevel <= 2)
                        {
                            evalRun = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel, 0, 1.5f, 1f, 0.33f);
                        }
                        else
                        {
                            float x = GameEngineMath.ScaleValueInvertedWithSourceClamped(calculatedDifficultyLevel, 2f, 4f, 0.30f, 0.10f);
                            evalRun = x;
                        }

                        stick[hasBall].timerEvalSprint = 0;
                        int[] doEval =
                        {
                            30, 0,
                            29, 5,
                            29, -5,
                            26, 10,
                            26, -10,
                            22, 15,
                            22, -15,
                            17, 21,
                            17, -21,
                            10, 27,
                            10, -27,
                            0, 30,
                            0, -30,
                            -(22), 15,
                            -(22), -15,
                            -(30), 0,
                            999, 999,
                        };
                        if (posX > HALFZ)
                        {
                            float x = 0.5f;
                            if (posX > 42)
                                x = 1;

                            if (posZ > 0)
                                x *= -1;

                            for (int i = 0; doEval[i] != 999; i += 2)
                            {
                                float xx = doEval[i];
                                float yy = doEval[i + 1];
                                doEval[i] = (int) (Mathf.Cos(x) * xx + Mathf.Sin(x) * yy);
                                doEval[i + 1] = (int) (Mathf.Sin(x) * xx + Mathf.Cos(x) * yy);
                            }
                        }
                        else
                        {
                            float runDirectionY = (int) (stick[hasBall].runDir.y * 6 * 0.25f);
                            for (int i = 0; doEval[i] != 999; i += 2)
                            {
                                if (posZ > 0)
                                {
                                    doEval[i + 1] -= (int) runDirectionY;
                                    doEval[i + 1] *= -1;
                                }
                                else
                                {
                                    doEval[i + 1] += (int) runDirectionY;
                                }
                            }
                        }

                        bool rnd11 = false;

                        if ((stick[hasBall].role == Role.Def && posX > 12) ||
                            (stick[hasBall].role == Role.Mid && posX > 24) ||
                            (stick[hasBall].role == Role.Off && posX > 42))
                        {
                            rnd11 = true;
                        }

                        int i2 = -1;
                        for (int i = 0; doEval[i] != 999; i += 2)
                        {
                            float x = doEval[i + 0] * 6 * 0.033f;
                            float y = doEval[i + 1] * 6 * 0.033f;

                            if (rnd11 && doEval[i + 0] > 17)
                                continue;

                            if (!(Mathf.Abs(posX + x) > 51 || Mathf.Abs(posZ + y) > HALFZ - 3))
                            {
                                float closest = 999;
                                for (int j = teamEnd; j < teamEnd + 11; j++)
                                {
                                    if (stick[j].active)
                                    {
                                        float dist1 = distance(posX + x, posZ + y, stick[j].pos3d.x * s,
                                            stick[j].pos3d.z);
                                        if (dist1 < closest && dist2Sticks(hasBall, j) > dist1)
                                            closest = dist1;
                                    }
                                }

                                if (closest > 4.2f)
                                {
                                    i2 = i;
                                    break;
                                }
                            }
                        }

                        if (i2 != -1)
                        {
                            float distToOpp = 0;
                            float distToOppRight = 999;
                            float distToOppLeft = 999;
                            float center = -6 * (calculatedDifficultyLevel * 0.25f);
                            float maxXRel = 6 * (1f / 4 + calculatedDifficultyLevel * 0.25f);
                            for (int j = teamEnd + 1; j < teamEnd + 11; j++)
                            {
                                if (stick[j].active)
                                {
                                    float x = stick[j].pos3d.x * s - posX;
                                    if (x > center && x < maxXRel)
                                    {
                                        float distToMe = stick[hasBall].pos3d.z - stick[j].pos3d.z;
                                        if (distToMe < 0 && Mathf.Abs(distToMe) < distToOppRight)
                                            distToOppRight = Mathf.Abs(distToMe);

                                        if (distToMe > 0 && distToMe < distToOppLeft)
                                            distToOppLeft = distToMe;
                                    }
                                }
                            }

                            if (distToOppRight < distToOppLeft && distToOppRight < 6)
                                distToOpp = -6;
                            else if (distToOppLeft < distToOppRight && distToOppLeft < 6)
                                distToOpp = 6;

                            distToOpp *= GameEngineMath.ScaleValueWithSourceClamped(calculatedDifficultyLevel, 0, 3, .5f, 3f);
                            stick[hasBall].runTo.Set(((stick[hasBall].pos3d.x + doEval[i2] * s * 6 * 0.1f)),
                                0.0f,
                                (stick[hasBall].pos3d.z + doEval[i2 + 1] * 6 * 0.1f) + distToOpp);
                            stick[hasBall].runTo.z = Mathf.Clamp(stick[hasBall].runTo.z, -HALFZ, HALFZ);
                        }
                        else
                        {
                            doPass = PASS_;
                        }
                    }
                }
            }

            if (stick[hasBall].role == Role.Goal)
                if (stick[hasBall].goaljump == 0)
                    if (!HasCtrl(hasBall) && evalRun < 0)
                        stick[hasBall].runTo.Set(stick[hasBall].pos3d.x + 6 * s, 0, stick[hasBall].pos3d.z);
        }


        if (isGameRunningCached && stick[hasBall].role == Role.Goal && stick[hasBall].goaljump != 0)
        {
            ball.fixedPos = new Vector3(
                ((stick[hasBall].animatedCharacter.transformLeftHand.position.x +
                  stick[hasBall].animatedCharacter.transformRightHand.position.x) / 2),
                ball.y,
                ((stick[hasBall].animatedCharacter.transformLeftHand.position.z +
                  stick[hasBall].animatedCharacter.transformRightHand.position.z) / 2) * 0.98f);

            ball.fixedHeight = (stick[hasBall].animatedCharacter.transformLeftHand.position.y +
                                stick[hasBall].animatedCharacter.transformRightHand.position.y) / 2;
        }


        if (jump)
        {
            if ((joypad.joy.x != 0 || joypad.joy.y != 0 || joypad.ButtonPushStart()) &&
                !joypad.ButtonPushAfterStart())
            {
                float runToX = stick[who].pos3d.x + joypad.joy.x * 6 * 2.5f;
                float runToZ = stick[who].pos3d.z + joypad.joy.y * 6 * 2.5f;
                stick[who].runTo.Set(runToX, 0, runToZ);

                float buttonPress = joypad.ButtonPush() ? 108 : 3;
                joyRunTo[joypad.currentJoypad] = new Vector2(
                    stick[who].pos3d.x + joypad.joy.x * buttonPress,
                    stick[who].pos3d.z + joypad.joy.y * buttonPress);
            }
            else if (joyRunTo[joypad.currentJoypad].x != 0 || joyRunTo[joypad.currentJoypad].y != 0)
            {
                stick[who].runTo.Set(joyRunTo[joypad.currentJoypad].x, 0, joyRunTo[joypad.currentJoypad].y);
                stick[who].dontWalk = false;
            }
            else
            {
                stick[who].runTo = stick[who].pos3d;
            }
        }
        return doPass;
    }

    void DribbleBall()
    {
        if (isGameRunning && hasBall != -1)
        {
            if (stick[hasBall].run != 0 || stick[hasBall].receive != 0 || stick[hasBall].pass != 0 ||
                stick[hasBall].kick != 0)
            {
                if (stick[hasBall].receive != 0)
                {
                    dribble = stick[hasBall].jump == 0 ? 0.1f * Mathf.PI : 0;
                    dribbleDistance = 0.12f * 6;
                }
                else
                {
                    if (dribble <= Mathf.PI)
                    {
                        dribble += 0.12f * deltaTimeFactor;
                        if (dribble > 0.455f)
                        {
                            stick[hasBall].doDribbleKick = false;
                        }
                        else
                        {
                            stick[hasBall].doDribbleKick = true;
                        }
                    }
                    else if (stick[hasBall].run != 0)
                    {
                        dribble -= Mathf.PI;
                        dribbleDistance = RandomRange(0.12f, 0.16f) * 6;

                        if (stick[hasBall].curSpeed > 0.1f)
                        {
                            PlayRecordableAudioClip(ball.audioClipBallKick, Vector3.zero, 0.75f * 0.5f);
                        }
                    }
                }

                float cast = !stick[hasBall].isSprinting ? 1.0f : 1.5f;
                float cast2 = 0.5f;
                if (Mathf.Abs(Mathf.DeltaAngle(stick[hasBall].rot3dnow, stick[hasBall].rot3d)) > 45
                    && stick[hasBall].receive == 0)
                {
                    cast = 0.25f;
                    dribble = 0;
                    cast2 = 0.85f;
                    stick[hasBall].doDribbleKick = false;
                }

                float x = 0.6f * cast + (Mathf.Sin(dribble) * dribbleDistance) * cast;
                float dx = stick[hasBall].pos3d.x + Mathf.Cos(stick[hasBall].rot3d * Mathf.Deg2Rad) * x;
                float dz = stick[hasBall].pos3d.z - Mathf.Sin(stick[hasBall].rot3d * Mathf.Deg2Rad) * x;

                ball.fixedPos.Set(Mathf.Lerp(ball.x, dx, cast2), ball.y, Mathf.Lerp(ball.z, dz, cast2));
                ball.fixedHeight = 0;
                if (stick[hasBall].role == Role.Goal)
                    if (Mathf.Abs(ball.fixedPos.z) < GOALZ)
                        ball.fixedPos.x = Mathf.Clamp(ball.fixedPos.x, -HALFX, HALFX);
                return;
            }
        }

        if (isGameRunningCached && hasBall != -1 &&
            stick[hasBall].run == 0 &&
            ball.accPrev.magnitude > 1)
        {
            ball.SetAcceleration(0, 0, 0);
        }
    }

    void DoShotPass(int who, int doPass)
    {
        int s = -side;
        if (stick[who].team == Team.Team2)
            s = -s;

        int teamStart = (int) stick[who].team;
        int teamEnd = teamStart == 1 ? 0 : 11;

        float posX = stick[who].pos3d.x * s;
        float posZ = stick[who].pos3d.z;

        if (HasCtrl(hasBall))
        {
            //goes beyond fixed update, so the state is known after 1 frame
            doPass = 0;
            if (joypad.ButtonPushEnd() && stick[hasBall].CanRun())
            {
                if (joypad.ButtonPushEnd(1))
                {
                    doPass = PASS_;
                }
                else if (joypad.ButtonPushEnd(2))
                {
                    doPass = SHOT_;
                }

                joypad.ButtonReset();
            }

            if (joypad.lastButtonPushed == 1 || joypad.lastButtonPushed == 2)
            {
                if (joypad.timeSinceLastButtonPushed <= 1)
                {
                    if (lastPass != -1 && lastPass != hasBall)
                    {
                        if (stick[lastPass].team == stick[hasBall].team)
                        {
                            if (joypad.lastButtonPushed == 1)
                            {
                                doPass = PASS_;
                            }
                            else if (joypad.lastButtonPushed == 2)
                            {
                                doPass = SHOT_;
                            }

                            if (joypad.lastButtonPushed != 0)
                                joypad.buttonPressTime = joypad.lastButtonPressTime;
                        }
                    }

                    joypad.ButtonReset();
                }
            }
        }

        if (doPass == SHOT_ && stick[hasBall].kick == 0)
        {
            stick[hasBall].doKick(ball.y > GOALX);
            lastShot = hasBall;
        }
        else
        if (stick[hasBall].kick != 0 && stick[hasBall].timer > 0.1f)
        {
            float x = HALFX * s;
            float z;
            if (HasCtrl(hasBall))
            {
                z = Mathf.Clamp(joypad.joy.y * 1.5f, -1, 1) * GOALZ * 0.9f;
            }
            else
            {
                if (RandomRange(0, 1.5f) < stick[who].shootingAttribute)
                {
                    z = GOALZ * 0.9f;
                    if (posZ < 0)
                        z = -z;

                    if (RandomValue() > 0.7f)
                        z = -z;
                }
                else
                {
                    z = GOALZ * RandomRange(-1, 1);
                }
            }

            float dist = distance(stick[hasBall].pos3d.x, stick[hasBall].pos3d.z, x, z);
            dist *= 1f / 10;
            float p = 0.8f + timeBall * 1;
            float p2 = 0.7f + stick[who].shootingAttribute * 0.7f;

            if (p > p2)
                p = p2;

            if (HasCtrl(hasBall))
            {
                float y = Mathf.Min(0.5f , joypad.buttonPressTime / 0.666f * 0.5f);
                p += y;
            }
            else
                p += Mathf.Clamp(timeBall * 0.25f, 0, 0.5f);

            float casted = (1.5f - stick[who].shootingAttribute) * p;
            bool notShoot = false;
            if (teamStart == 1)
            {
                if ((stick[hasBall].runDir.x < -0.1f && side < 0) || (stick[hasBall].runDir.x > 0.1f && side > 0))
                    notShoot = true;
            }

            if (teamStart == 2)
            {
                if ((stick[hasBall].runDir.x > -0.1f && side < 0) || (stick[hasBall].runDir.x < 0.1f && side > 0))
                    notShoot = true;
            }

            if (Mathf.Abs(ball.x - x) < 36)
            {
                if (notShoot)
                    p *= 0.75f;

                bool isGoalKickPenalty = false;
                float eval = (Mathf.Abs(ball.x - x) - 18) / 42;
                if (p > 1.2f && RandomValue() < eval)
                {
                    isGoalKickPenalty = true;
                }

                ball.ShotTo(x, z + RandomRange(-1, 1) * dist * casted, p, false, isGoalKickPenalty);
                pp.matchResults.shotsOnGoal[(int) stick[hasBall].team]++;
                
                PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero);

                int teamEnd2 = teamStart == 1 ? 11 : 0;
                getBall = teamEnd2;
                hadBall = hasBall;
                hasBall = -1;
                if (Mathf.Abs(ball.x) > 42)
                {
                    goalieDelay = 0;
                }
                else
                {
                    goalieDelay = 0.1f + RandomValue() *
                                  (1.3f - stick[who].goaltendingAttribute) *
                                  0.25f;
                    if (RandomValue() > 0.95f)
                        goalieDelay += 0.1f;
                }
            }
            else
            {
                float jx = s;
                float jy = RandomRange(0, 0.75f);
                if (HasCtrl(hasBall))
                {
                    jx = joypad.joy.x;
                    jy = joypad.joy.y;
                    if (joypad.joy.x == 0 && joypad.joy.y == 0)
                    {
                        jx = s;
                    }
                }

                float kickx = stick[hasBall].pos3d.x + jx * 6 * 5.5f;
                float kickz = stick[hasBall].pos3d.z + jy * 6 * 5.5f;

                ball.PassHigh(kickx, kickz, p);
                getBall = -1;
                hadBall = hasBall;
                hasBall = -1;
            }
        }

        if (doPass == PASS_ && hasBall != -1)
        {
            int eval = -1;
            header = fallrueck = false;
            if (stick[hasBall].pos3d.x * s > 24 && Mathf.Abs(stick[hasBall].pos3d.z) > 18)
            {
                bool cast = (stick[hasBall].pos3d.z < 0 && joypad.joy.y > 0.5f) ||
                            (stick[hasBall].pos3d.z > 0 && joypad.joy.y < -0.5f);
                if (!HasCtrl(hasBall) | cast)
                {
                    float closest = 999;
                    for (int i = teamEnd + 5; i <= teamEnd + 10; i++)
                        if (i != hasBall)
                        {
                            if (stick[i].active)
                            {
                                float value = Mathf.Abs(stick[i].pos3d.z);
                                if (value < closest && stick[i].pos3d.x * s > 36)
                                {
                                    closest = value;
                                    eval = i;
                                    header = true;
                                    fallrueck = RandomValue() < 0.5f;
                                }
                            }
                        }
                }
            }

            if (eval == -1 && HasCtrl(hasBall))
                eval = StickOnUserPassline(who);
            else if (eval == -1)
            {
                float closestWayAsPossible = 999;
                float closestWayAsPossible2 = 0;
                bool get = (RandomValue() <= stick[who].passingAttribute * 0.5f &&
                            stick[hasBall].role != Role.Off);
                for (int i = teamEnd + 1; i < teamEnd + 11; i++)
                    if (i != who)
                    {
                        if (stick[i].active)
                        {
                            if ((stick[hasBall].role == Role.Off || (stick[i].role >= stick[hasBall].role)) | get)
                            {
                                if (stick[i].pos3d.x * s >= posX)
                                {
                                    float eval2 = dist2Sticks(who, i);
                                    if (!get && eval2 < closestWayAsPossible && eval2 > 4.5f)
                                    {
                                        closestWayAsPossible = eval2;
                                        eval = i;
                                    }
                                    else if (get && eval2 > closestWayAsPossible2 && eval2 < 48)
                                    {
                                        closestWayAsPossible2 = eval2;
                                        eval = i;
                                    }
                                }
                            }
                        }
                    }

                if (eval == -1)
                {
                    closestWayAsPossible = 999;
                    for (int i = teamEnd + 1; i < teamEnd + 11; i++)
                        if (i != who && stick[i].active && stick[i].role <= 1 + stick[hasBall].role)
                        {
                            float eval2 = dist2Sticks(who, i);
                            if (eval2 < closestWayAsPossible)
                            {
                                closestWayAsPossible = eval2;
                                eval = i;
                            }
                        }
                }
            }


            stick[hasBall].doPass();

            float y = Mathf.Min(0.75f, joypad.buttonPressTime / 0.666f * 0.75f);

            if (eval != -1)
            {
                float dist = dist2Sticks(hasBall, eval);
                dist *= 1f / 4;
                float p = 0.4f + timeBall * 1;
                float p2 = 0.6f + stick[who].passingAttribute * 0.5f;
                if (stick[hasBall].role == Role.Goal)
                    p2 = 0.7f;
                if (p > p2)
                    p = p2;
                float casted = (1.5f - stick[who].passingAttribute);

                if (HasCtrl(hasBall))
                {
                    casted = Mathf.Clamp(casted * 0.6f, 0.25f, 0.75f);
                    p += y;
                }
                else
                    p += Mathf.Clamp(timeBall * 0.25f, 0, 0.5f);

                float fxs = 0;
                if (!header)
                {
                    fxs = (dist) * s * 2.5f / p;
                    if (Mathf.Abs(ball.x - stick[eval].pos3d.x) < Mathf.Abs(ball.z - stick[eval].pos3d.z))
                        fxs *= 0.25f;

                    fxs = Mathf.Clamp(fxs, -12, 12);
                }

                if (!header)
                    ball.PassTo(stick[eval].pos3d.x + RandomRange(-1, 1) * (dist) * casted + fxs,
                        stick[eval].pos3d.z + RandomRange(-1, 1) * (dist) * casted, p, false, true);
                else
                    ball.PassHeader(stick[eval].pos3d.x + RandomRange(-1, 1) * (dist) * casted + fxs,
                        stick[eval].pos3d.z + RandomRange(-1, 1) * (dist) * casted, fallrueck);

                pp.matchResults.passes[(int) stick[hasBall].team]++;
            }
            else
            {
                float p = 0.7f + RandomRange(0, 0.2f);
                float jx;
                float jy;
                if (HasCtrl(hasBall))
                {
                    jx = ball.x + joypad.joy.x * 6 * 3;
                    jy = ball.z + joypad.joy.y * 6 * 3;
                    p += y;
                }
                else
                {
                    jx = stick[hasBall].pos3d.x + 6 * s;
                    jy = RandomRange(-1, 1) * 6 * (1f / 4);
                    p += RandomRange(0, 0.5f);
                }

                ball.PassTo(jx, jy, p, false, true);
            }

            getBall = eval;
            hadBall = hasBall;
            hasBall = -1;
            SetCtrl(getBall, joypad.currentJoypad);
        }
    }


    void DoHeaderShot(int who)
    {
        int s = -side;
        if (stick[who].team == Team.Team2)
            s = -s;

        int teamStart = (int) stick[who].team;
        
        Vector3 pos3d = stick[who].pos3d;

        float posX = pos3d.x;
        float posZ = pos3d.z;
        
        if(distToBall(who) < 1.2f)
        {
            float footY = stick[who].animatedCharacter.transformRightFoot.position.y;
            float headY = stick[who].animatedCharacter.bodyHead.transform.position.y + 0.5f;

            if ((stick[who].kick == 2 && ball.y > headY - 0.5f && ball.y < headY + 0.5f && stick[who].timer > 0.3f) ||
                   (stick[who].kick == 3 && ball.y > footY - 0.5f && ball.y < footY + 0.5f && stick[who].timer > 0.4f))
            {
                float x = HALFX * s;
                float z;

                if (HasCtrl(who))
                {
                    z = Mathf.Clamp(joypad.joy.y*1.75f , -1, 1) * GOALZ * 0.9f;
                }
                else
                {
                    if (RandomRange(0, 1.5f) < stick[who].shootingAttribute)
                    {
                        z = GOALZ * 0.9f;
                        if (posZ < 0)
                            z = -z;

                        if (RandomValue() > 0.7f)
                            z = -z;
                    }
                    else
                        z = GOALZ * RandomRange(-1, 1);
                }



                float p;
                p = z;

                bool isGoalKickPenalty;
                isGoalKickPenalty = RandomRange(0, 1.3f) < stick[who].shootingAttribute;

                ball.ShotTo(x, p, !fallrueck ? 1.2f : 1.6f, isGoalKickPenalty, false);
                pp.matchResults.shotsOnGoal[(int) stick[who].team]++;
                
                PlayRecordableAudioClip(audioClipCrowdExcite, Vector3.zero);

                int teamEnd = teamStart == 1 ? 11 : 0;
                getBall = teamEnd;
                hadBall = who;
                hasBall = -1;
                goalieDelay = 0.1f + RandomValue() *
                              (1.3f - stick[who].goaltendingAttribute) *
                              0.25f;

                if (RandomValue() > 0.95f)
                {
                    goalieDelay += 0.1f;
                }

                header = fallrueck = false;
            }
        }

        if (ball.flyTime > 1 && ball.bounce)
            header = fallrueck = false;
    }
}
