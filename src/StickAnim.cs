/*
 * The animation state machine of Stick. Anim, called each FixedUpdate, serves the first active
 * action in this order: faint, trip, slide, goal jump, stand-up, receive, kick variants, pass,
 * cheer jump, dance, throw-in, wait, emotion or referee, and otherwise walking and running. Each
 * branch moves pos3d along runDir by curSpeed, shapes jump arcs as a sine over timer, and calls
 * doStand once the matching animator state has finished. The do* methods start actions: they clear
 * all counters and timer through resetStats, set one counter and request an animator state through
 * SetAnimationState. That call hashes enum names through a shared cache and triggers, plays or
 * crossfades the state.
 */
using UnityEngine;

using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class Stick : MonoBehaviour
{
	/// <summary>
	/// GetHash hashes ToString(), so names must match the animator's state and trigger names.
	/// Values 1 to 13 are the triggers ResetTriggers clears, with End as the stop marker.
	/// </summary>
	public enum AnimationState
	{
		Unknown = -999,
		/*  Physics  */     Faint = -998,
		/*  Dance    */     Dancing = -997,
		/*  Dance 1  */     Dancing1 = -996,
		/*  Dance 2  */     Dancing2 = -995,
		/*  Dance 3  */     Dancing3 = -994,
		/*  Emotion  */     Emotion = -993,
		/*  Emotion 1*/     Emotion1 = -992,
		/*  Emotion 2*/     Emotion2 = -991,
		/*  Emotion 3*/     Emotion3 = -990,
		/*  Emotion 4*/     Emotion4 = -989,
		/*  Emotion 5*/     Emotion5 = -988,
		/*  Emotion 6*/     Emotion6 = -987,
		/*  Emotion 7*/     Emotion7 = -986,
		/*  Emotion 8*/     Emotion8 = -985,
        /*  Emotion 9*/     Emotion9 = -984,
        /*  Emotion 10*/    Emotion10 = -983,
        /*  Emotion 11*/    Emotion11 = -982,
        /*  Emotion 12*/    Emotion12 = -981,
		/*  Stand Up*/      StandUpBack = -980,
		/*  Stand Up*/      StandUpFront = -979,
		/*  Ref      */     RefWhistle = -978,
		/*  Ref Card */     RefShowCard = -977,

        None = 0, Stand = 1, Run = 2, JogBackward = 3, Walk = 4, Kick = 5, Header = 6, FallRueck = 7, ThrowIn = 8, Tackle = 9, Stumble = 10, BodyBlock = 11, Slide = 12,
        ChearJump = 13, End = 14
    }

	/// <summary>
	/// The cache lives on the global object and is keyed by the enum value. TryGetValue leaves 0 on
	/// a miss, so 0 means not cached yet.
	/// </summary>
	int GetHash(AnimationState anim) {
		int hash = 0;
		global.animationHashes.TryGetValue((int)anim, out hash);
		if (hash == 0) {
			hash = Animator.StringToHash (anim.ToString ());
			global.animationHashes.Add ((int)anim, hash);
		}
		return hash;
	}
	
	bool IsAnimationRunning(AnimationState state) {
		return IsAnimationRunning (GetHash (state));
	}

	/// <summary>
	/// With the check on, a state other than the recorded animationState counts as not running
	/// unless a transition is under way. While timer is below 0.3 any state reports running. After
	/// that the layer-0 short name hash decides.
	/// </summary>
	bool IsAnimationRunning(int animHash, bool checkAnimationState=true) {
		if (checkAnimationState && !animator.IsInTransition (0) && GetHash(animationState) != animHash) {
			return false;
		}

		// HACK: fix after animator transition bug
		if (timer < 0.3f) {
			return true;
		}

		return animator.GetCurrentAnimatorStateInfo(0).shortNameHash == animHash;
	}
	
	public float AnimatorGetCurrentAnimatorStateInfoNormalizedTime() {
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	public bool AnimatorIsInTransition() {
		return animator.IsInTransition(0);
	}

	/// <summary>
	/// Walks the enum from 1 (Stand) up to End (14), clearing each trigger so a stale one cannot
	/// fire later.
	/// </summary>
	void ResetTriggers() {
		if (animator != null) {
			int i = 1;
			while (true) {
				AnimationState state = (AnimationState)i++;
				if (state == AnimationState.End) {
					break;
				}
				animator.ResetTrigger (GetHash(state));
			}
		}
	}

	/// <summary>
	/// Stand and Faint go through their do* methods for the ragdoll side effects. Other states jump
	/// straight in with Play and leave animationState unchanged.
	/// </summary>
	public void SetAnimationStateFromOnline(AnimationState newState) {
		ResetTriggers ();
		if (newState == AnimationState.Stand) {
			doStand ();
		} else if (newState == AnimationState.Faint) {
			doFaint ();
		} else {
			animator.Play (GetHash(newState), 0);
		}
	}

	/// <summary>
	/// Does nothing when the state is unchanged, so callers that need a re-trigger set
	/// animationState to None first. StandUp, Header and FallRueck both trigger and Play at once.
	/// BodyBlock mirrors when param is 1. Dancing and Emotion crossfade to the variant picked by
	/// dance or emotion, so those must be set beforehand.
	/// </summary>
	void SetAnimationState (AnimationState newState, int param=0) {
		if (animationState != newState && animator != null) {
			animationState = newState;
            animationStateSendOnline = animationState;
			ResetTriggers ();

			switch (animationState) {
				case AnimationState.StandUpBack:
				case AnimationState.StandUpFront:
				case AnimationState.Header:
				case AnimationState.FallRueck:
					animator.SetTrigger (GetHash(animationState));
					animator.Play (GetHash(animationState), 0);
					break;
				case AnimationState.BodyBlock:
					animator.SetBool ("MirrorBodyBlock", param == 1);
					animator.SetTrigger (GetHash(animationState));
					break;
				case AnimationState.RefWhistle:
					animator.CrossFadeInFixedTime (GetHash(animationState), 0.1f, 0);
					break;
				case AnimationState.RefShowCard:
					animator.CrossFadeInFixedTime (GetHash(animationState), 0.2f, 0);
					break;
				case AnimationState.Dancing:
					animator.CrossFadeInFixedTime (GetHash(danceAnims [dance]), 0.1f, 0);
					break;
				case AnimationState.Emotion:
					animator.CrossFadeInFixedTime (GetHash(emotionAnims [emotion]), 0.1f, 0);
					break;
				default:
					animator.SetTrigger (GetHash(animationState));
					break;
			}
		}
	}
	
	/// <summary>
	/// Raises value to the number of 1/60 steps in deltaTime, making decay frame-rate independent.
	/// At 1/60 the loop never runs and value is returned; at 1/30 (dt about 0.0323) it runs once,
	/// giving value squared. The 0.001 margin keeps float drift from adding a step.
	/// </summary>
	float CalcFactorWithDeltaTime (float value) {
		float dt = Game.deltaTime - 0.001f;
		float valueResult = value;
		for (float a = oneSixtieth; a < dt; a += oneSixtieth) {
			valueResult *= value;
		}
		return valueResult;
	}
	
	void Anim () {
		// Lift needed so the lowest foot sits at 0.1. When the head is below 0.5 the head is
		// lifted to 0.5 instead.
		correctionY = -Mathf.Min (animatedCharacter.transformLeftFoot.position.y, animatedCharacter.transformRightFoot.position.y) + 0.1f;
		if (animatedCharacter.bodyHead.transform.position.y < 0.5f) {
			correctionY = 0.5f - animatedCharacter.bodyHead.transform.position.y;
		} 
		// Per-tick distance; branches that change curSpeed recompute it before moving.
		float roh = curSpeed * (Game.deltaTimeFactor);
		
		if (receive != 0) {
			isSprinting = false;
		}
		// Receiving cancels a sprint; sprint running plays 1.2 times faster.
		animator.SetFloat ("RunAnimMultiplier", (isSprinting) ? 1.2f : 1.0f);
		backwards = false;

		// Falling (faint 1) coasts with 0.95 decay per 60 Hz frame while forces push the knees
		// forward and the head and pelvis back as the pelvis rises. It lands when the head drops
		// below 0.5 or after 5 (keepers 2), then stands up 0.5 later.
		if (faint != 0) {
			if (faint == 1) {
				pos3d.x += runDir.x * roh;
				pos3d.z += runDir.y * roh;
				
				curSpeed *= CalcFactorWithDeltaTime (0.95f); 
				if (animatedCharacter.bodyPelvis.velocity.y > 0) {
					float randomForce = 500f + Random.Range (-50f, 50f);
					animatedCharacter.bodyLeftKnee.AddForce (runDir.x * randomForce, randomForce * -0.2f, runDir.y * randomForce);
					randomForce = 500f + Random.Range (-50f, 50f);
					animatedCharacter.bodyRightKnee.AddForce (runDir.x * randomForce, randomForce * -0.2f, runDir.y * randomForce);
					animatedCharacter.bodyHead.AddForce (runDir.x * -randomForce, randomForce * 0.5f, runDir.y * -randomForce);
					animatedCharacter.bodyPelvis.AddForce (runDir.x * -randomForce, 0f, runDir.y * -randomForce);
				} else {
					// additional force against gravity
					float invGravity = -3000f;
					animatedCharacter.bodyPelvis.AddForce(0f, invGravity, 0f);
				}
				
				if (animatedCharacter.bodyHead.transform.position.y < 0.5f || timer > ((this.role!=Game.Role.Goal) ? 5f : 2.0f)) {
					faint = 2;
					timer = 0;
				}
			} else if (faint == 2 && timer > 0.5f) {
				doStandUp ();		
			}
		} else if (trip > 0) {
			// Tackle trip: a hop peaking at 1.4 at 0.2 with 0.92 decay. Stumble: a crawl at 0.05
			// toward the point doTrip set behind the stick.
			if (trip == 1) {
				if (timer <= 0.5f) {
					float piTimer = timer / 0.4f * ((float)Mathf.PI);
					float jump = 1.4f;
					pos3d.y = Mathf.Sin (piTimer) * jump;
				} else {
					pos3d.y += correctionY * 0.5f;
				}
				curSpeed *= CalcFactorWithDeltaTime (0.92f);
				
			} else if (trip == 2) {
				curSpeed = 0.05f;
				pos3d.y += correctionY * 0.5f;
			}
			
			roh = curSpeed * (Game.deltaTimeFactor);
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			
			if (!IsAnimationRunning(AnimationState.Tackle) && !IsAnimationRunning(AnimationState.Stumble)) {
				doStand ();
			}
		} else if (slide > 0) {
			// Runs once, because slide++ moves past 1. It heads toward runTo at 0.3 with the
			// heading turned 70° off, then dips to -0.3 over the first 0.5.
			if (slide == 1) {
				runDir.Set(runTo.x-pos3d.x, runTo.z-pos3d.z) ;
				runDir.Normalize () ;
				curSpeed = 0.3f ;
				SetRot3d (runTo);
				rot3d-=70f ;
				slide++;
			}
			
			if (timer <= 0.5f) {
				float piTimer = timer / 1f * ((float)Mathf.PI);
				float jump = -0.3f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			} else {
				pos3d.y += correctionY * 0.5f;
			}
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			
			curSpeed *= CalcFactorWithDeltaTime (0.95f);
			if (!IsAnimationRunning(AnimationState.Slide)) {
				slide = 0;
			}
		}
		else if (goaljump>0) {
			// Speed is distance·0.0333 capped at 0.25: 6 units gives 0.2, while 9 would give 0.3
			// and is capped. Sideways x movement is halved.
			if (goaljump == 1) {
				runDir.Set(runTo.x - pos3d.x, runTo.z - pos3d.z) ;
				float targetDistance = runDir.magnitude ;
				runDir.Normalize () ;
				curSpeed = targetDistance * 0.0333f;
				if (curSpeed > 0.25f) {
					curSpeed = 0.25f;
				}
				goaljump++;
			}
			if (timer <= 0.5f) {
				// BodyBlock is replayed after 0.1 if it is not running. The arc peaks at
				// goaljumpHeight at 0.225.
				if (timer > 0.1f && !IsAnimationRunning(AnimationState.BodyBlock)) {
					animator.Play (GetHash(AnimationState.BodyBlock), 0);
				}
				float piTimer = timer / 0.45f * ((float)Mathf.PI);
				pos3d.y = Mathf.Sin (piTimer) * goaljumpHeight;
			} else {
				curSpeed *= CalcFactorWithDeltaTime(0.92f);
				pos3d.y += correctionY * 0.5f;
				if (pos3d.y < -0.2f) {
					pos3d.y = -0.2f;
				}
			}
			roh = curSpeed * (Game.deltaTimeFactor);
			pos3d.x += runDir.x * roh * 0.5f;
			pos3d.z += runDir.y * roh;
			if (timer > 0.5f && !IsAnimationRunning(AnimationState.BodyBlock)) {
				goaljump = 0;
			}
		} else if (standup != 0) {
			// Eases up with a floor of 0.1 and stands once both stand-up animations are over after
			// 0.5.
			pos3d.y += correctionY * 0.5f;
			if (pos3d.y < 0.1f) {
				pos3d.y = 0.1f;
			}
			if (timer > 0.5f && !IsAnimationRunning(AnimationState.StandUpBack) && !IsAnimationRunning(AnimationState.StandUpFront)) {
				doStand();
			}
		} else if (receive > 0) {
			// Stops the stick if it is faster than ball.speed/70: for a ball speed of 14 that
			// limit is 0.2. The check is skipped when the limit is 0.1 or less.
			float maxSpeedFactor = ball.speed / 70f;
			if (maxSpeedFactor > 0.1f && curSpeed > maxSpeedFactor) {
				curSpeed = 0.0f;
			}
			if (jump != 0) {
				float piTimer = timer / 0.5f * ((float)Mathf.PI);
				float jump = 1.5f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			}
			// Movement is blocked per axis outside |x| 52.65 and |z| 29.25.
			if (Mathf.Abs (pos3d.x) < 52.65) {
				pos3d.x += runDir.x * roh;
			}
			if (Mathf.Abs (pos3d.z) < 29.25) {
				pos3d.z += runDir.y * roh;
			}
			if (ball.y < 1.25f) {
				// Ends once the ball is below 1.25, after 0.3, or 0.5 when jumping.
				if ((jump == 0 && timer > 0.3f) || (jump != 0 && timer > 0.5f)) {
					doStand ();
				}
			}
			
		} else if (kick == 1) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			
			curSpeed *= CalcFactorWithDeltaTime (0.95f);
			
			if (timer <= 0.5f) {
				float piTimer = timer / 0.5f * ((float)Mathf.PI);
				float jump = 1.0f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			} else {
				pos3d.y += correctionY * 0.5f;
			}
			
			if (timer > 0.5f && !IsAnimationRunning(AnimationState.Kick)) {
				doStand ();
			}
		} else if (kick == 2) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			curSpeed *= CalcFactorWithDeltaTime (0.75f);
			if (timer >= 0.1f && timer <= 0.6f) {
				float piTimer = ((timer-0.1f) / 0.5f) * ((float)Mathf.PI);
				float jump = 2.0f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			} else {
				pos3d.y = 0;
			}
			if (timer > 0.6f && !IsAnimationRunning(AnimationState.Header)) {
				doStand ();
			}
		} else if (kick == 3) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			curSpeed *= CalcFactorWithDeltaTime (0.75f);
			// Turns toward 180 on the positive-x half and 0 on the other half.
			if (pos3d.x > 0) {
				rot3d = 180;
			} else {
				rot3d = 0;
			}
			if (timer >= 0.1f && timer <= 0.7f) {
				float piTimer = ((timer-0.1f) / 0.6f) * ((float)Mathf.PI);
				float jump = 2.0f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			} else {
				pos3d.y += correctionY * 0.5f;
			}
			if (timer > 0.8f && !IsAnimationRunning(AnimationState.FallRueck)) {
				doStand ();
			}
		} else if (pass > 0) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			curSpeed *= CalcFactorWithDeltaTime (0.95f);
			if (!IsAnimationRunning(AnimationState.Kick)) {
				doStand ();
			}
		} else if (chearJump != 0) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			
			curSpeed = 0.025f;
			if (timer > 0.1f && timer <= 0.6f) {
				float piTimer = ((timer-0.1f) / 0.5f) * ((float)Mathf.PI);
				float jump = 1.5f;
				pos3d.y = Mathf.Sin (piTimer) * jump;
			} else {
				pos3d.y = 0;
			}
			if (timer > 0.6f && !IsAnimationRunning(AnimationState.ChearJump)) {
				doStand ();
			}
		} else if (dance != 0) {
			pos3d.y += correctionY * 0.5f;
			
			bool stillDancing = false;
			// animationState holds Dancing, not the variant, so the state check is turned off and
			// every dance hash is tested.
			foreach(var danceAnimation in this.danceAnims) {
				stillDancing |= IsAnimationRunning(GetHash(danceAnimation), false);
			}
			if (timer > 0.5f && !stillDancing) {
				doStand ();
			}
		} else if (throwin != 0) {
			pos3d.x += runDir.x * roh;
			pos3d.z += runDir.y * roh;
			
			curSpeed = 0.08f;
			// Stage 2 comes from the release animation event; the throw-in ends once the stick is
			// more than 6 from the ball.
			if (throwin == 2 && game.distToBall(this) > 6) {
				throwin = 0;
			}
		} else if (waitMs != 0) {
			// timer·100 is compared, so waitMs 50 ends after a timer of 0.5.
			if (timer *100 > waitMs) {
				waitMs = 0;
			}
		} else if (emotion != 0 || referee != 0) {
			pos3d.y = 0;
			runTo = pos3d;
			// Only the whistle (referee 1) ends by itself; cards and emotions hold until another
			// action starts.
			if (referee == 1 && !IsAnimationRunning(GetHash(AnimationState.RefWhistle), false)) {
				doStand ();
			}
		} else {
			pos3d.y += correctionY * 0.5f;
			if (pos3d.y < 0) {
				pos3d.y = 0;
			}
			
			// Walking and running: moves only beyond 0.3 from the target. Base speeds are walk
			// 0.1, run 0.2, sprint 0.25 and backwards 0.15.
			runDir.Set(runTo.x-pos3d.x, runTo.z-pos3d.z) ;
			runDir.Normalize () ;
			
			float distanceToTarget = game.distToRunTo (this);
			if (distanceToTarget > 0.3f && !dontMove) {
				float roh2 = 0.2f;
				if (isSprinting) {
					roh2 = 0.25f;
				}
				if (dontRun && !dontWalk) {
					if (!IsAnimationRunning(AnimationState.Walk)) {
						animationState = AnimationState.None;
					}
					SetAnimationState (AnimationState.Walk);
					roh2 = 0.1f;
				} else {
					// Jogging backwards applies when off the ball, not sprinting, in open play,
					// moving mostly along x and away from the ball. Non-referees also need the
					// ball more than 12 away in x and within 12 in z.
					backwards = game.hasBall != KI && !isSprinting && game.end == 0 && game.isGameRunningCached && Mathf.Abs(runDir.x) > 0.9f && !(Mathf.Sign(runDir.x) == Mathf.Sign (ball.x - pos3d.x));
					if (role != Game.Role.Referee) {
						backwards &= Mathf.Abs(ball.x - pos3d.x) > 12 && Mathf.Abs(ball.z - pos3d.z) < 12;
					}
					
					if (backwards) {
						if (!IsAnimationRunning(AnimationState.JogBackward)) {
							animationState = AnimationState.None;
						}
						SetAnimationState (AnimationState.JogBackward);
						roh2 = 0.15f;
					} else {
						if (!IsAnimationRunning(AnimationState.Run)) {
							animationState = AnimationState.None;
						}
						SetAnimationState (AnimationState.Run);
					}
				}
				// Blends one fifth toward the target speed: with speedAttribute 1 and a base of
				// 0.2, speed goes 0, 0.04, 0.072 and so on.
				curSpeed = (speedAttribute * roh2 + curSpeed * 4f) / 5f;
				roh = curSpeed * (Game.deltaTimeFactor);
				pos3d.x += runDir.x * roh;
				pos3d.z += runDir.y * roh;
				
				// Snaps onto runTo once the speed exceeds the remaining distance.
				if (curSpeed > distanceToTarget) {
					pos3d = runTo;
				}
				doRun ();
			}
			else
			{
				doStand ();
				run = 0;
				curSpeed = 0;
			}
		}
	}
#region DoAnims
	/// <summary>
	/// Clears every action counter and the timer; holdingBall and isSprinting are left as they are.
	/// </summary>
	public void resetStats() {
		run = faint = standup = receive = jump = pass = kick = trip = slide = goaljump = throwin = chear = dance = chearJump = waitMs = emotion = referee = 0 ;
		timer = 0;
	}
	
	public bool CanRun () {
		// The local active shadows the field, hence this.active.
		bool active = true;
		return faint == 0 && standup == 0 && receive == 0 &&
			jump == 0 && pass == 0 && kick == 0 && trip == 0 &&
				slide == 0 && goaljump == 0 && this.active == active;
	}
	
	public bool CanStartSprint () {
		return !isSprinting && sprint >= 0.5f;
	}
	
	/// <summary>
	/// Ignored while fainting. Restores animation mode if ragdoll is on and forces Stand to
	/// retrigger.
	/// </summary>
	public void doStand () {
		if (isPhysics ()) {
			return;
		}
		resetStats ();
		rot3dspeed = 10f ;
		if (animatedCharacter!=null && animatedCharacter.isRagdoll) {
			animatedCharacter.EnableAnimation();
		}
		animationState = AnimationState.None; // force anim
		SetAnimationState (AnimationState.Stand);

	}
	
	/// <summary>
	/// Returns early while already running, so timer keeps counting.
	/// </summary>
	public void doRun () {
		if (run != 0) {
			return ;
		}
		resetStats ();
		run = 1;
		if (animatedCharacter.isRagdoll) {
			animatedCharacter.EnableAnimation();
		}
	}
	
	/// <summary>
	/// Type 0 is a jump; any other type indexes danceAnims, so only 1 to 3 are valid.
	/// </summary>
	public void doChear (int type) {
		if (type == 0) {
			doChearJump ();
		} else {
			doDance (type);
		}
	}
	
	public void doDance (int type) {
		if (dance != 0) {
			return ;
		}
		
		resetStats ();
		
		dance = type ;
		SetAnimationState (AnimationState.Dancing, dance);
	}
	
	public void doEmotion (bool onlyAngry) {
		if (emotion != 0) {
			return ;
		}
		
		resetStats ();
		
		if (onlyAngry) {
			// Entries are emotionAnims indices; the integer Random.Range excludes its upper bound.
			int[] emotions = new int[] { 1, 2, 5, 6, 10, 12 };
			emotion = emotions [Random.Range(0, emotions.Length)];
		}
		else {
			emotion = Random.Range(1, this.emotionAnims.Length);
		}
		SetAnimationState (AnimationState.Emotion);
	}
	public void doRefWhistle () {
		resetStats ();
		referee = 1;
		SetAnimationState (AnimationState.RefWhistle);
	}

	public void doRefShowCard (bool red) {
		resetStats ();
		referee = red ? 3 : 2;
		SetAnimationState (AnimationState.RefShowCard);
	}
	
	public void doChearJump () {
		if (chearJump != 0 || isPhysics() || !CanRun()) {
			return ;
		}
		resetStats ();
		chearJump = 1;
		// Adds a random turn of up to ±360°.
		rot3d += game.RandomRange (-360f, 360f) ;
		SetAnimationState (AnimationState.ChearJump);
	}
	
	public void doFaint () {
		if (isPhysics ()) {
			return;
		}
		resetStats ();
		faint = 1;
		if (!isWoman) {
			Game.PlayRecordableAudioClip(audioClipPain, new Vector3 (0, 0, 0), 1f);
		} else {
			Game.PlayRecordableAudioClip(audioClipPaingirl, new Vector3 (0, 0, 0), 1f);
		}
		// Falls toward a point 10 acceleration steps ahead of the ball while facing the point 10
		// steps behind it.
		runTo = new Vector3(ball.x + ball.accX * 10, 0, ball.z + ball.accZ * 10);
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize ();
		Vector3 to = new Vector3 (ball.x - ball.accX * 10, 0, ball.z - ball.accZ * 10);
		SetRot3d (to);
		rot3dnow = rot3d;
		animatedCharacter.EnableRagdoll ();
		// Offline the pelvis is launched 25 along runDir and 120 up. Online only the vertical push
		// is kept and ground speed is zeroed.
		if (!game.isOnline) {
			curSpeed = speedAttribute * 0.33f * 1;
			animatedCharacter.bodyPelvis.velocity = new Vector3(runDir.x * 25, 120, runDir.y * 25);
		} else {
			curSpeed = 0;
			animatedCharacter.bodyPelvis.velocity = new Vector3(0, 120, 0);
		}
        // Only the online copy is set to Faint; animationState keeps its previous value.
        animationStateSendOnline = AnimationState.Faint;
	}
	
	public void doStandUp () {
		if (standup > 0) {
			return;
		}
		resetStats ();
		standup = 1;
		switchedFromPhysicToRagdoll = true;
		if (animator.enabled == false) {
			
			Vector3 newRotationForward = animatedCharacter.bodyPelvis.transform.forward;
			
			Quaternion newRotation;
			// Pelvis forward with y ≥ 0 picks the back stand-up, otherwise the front one. The
			// flattened pelvis up axis gives the facing.
			if (newRotationForward.y >= 0) {
				Vector3 lookDirection = -animatedCharacter.bodyPelvis.transform.up;
				lookDirection.y = 0;
				newRotation = Quaternion.LookRotation (lookDirection, Vector3.up);
				SetAnimationState (AnimationState.StandUpBack);
			} else {
				Vector3 lookDirection = animatedCharacter.bodyPelvis.transform.up;
				lookDirection.y = 0;
				newRotation = Quaternion.LookRotation (lookDirection, Vector3.up);
				SetAnimationState (AnimationState.StandUpFront);
			}
			
			newRotationForward = newRotation.eulerAngles;
			
			animatedCharacter.transform.rotation = newRotation;
			transform.position = pos3d;
			// The -90 cancels the +90 that Rotations adds.
			rot3d = rot3dnow = newRotationForward.y - 90;
			
			animatedCharacter.EnableAnimation ();
			
		} else {
			SetAnimationState (AnimationState.StandUpBack);
		}
	}

	public void throwInReleaseBallEvent() {
		// Called from the throw animation; lets Anim end the throw-in once the stick is far enough
		// from the ball.
		throwin = 2;
	}

	public void doThrowin () {
		if (throwin > 0) return ;
		resetStats () ;
		throwin = 1;
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize ();
		SetAnimationState (AnimationState.ThrowIn);
	}

	public void doPass () {
		if (pass > 0) return ;
		resetStats () ;
		pass = 1 ;
		SetAnimationState (AnimationState.Kick);
	}

	public void doKick (bool header=false, bool fallRueck=false) {
		if (kick > 0) return ;
		resetStats () ;
		// fallRueck only matters when header is true; without header it is always a normal kick.
		if (!header) {
			kick = 1 ;
			SetAnimationState (AnimationState.Kick);
			curSpeed *= 1.5f ;
		} else if (fallRueck) {
			kick = 3 ;
			SetAnimationState (AnimationState.FallRueck);
			curSpeed *= 1.25f ;
		} else if (header) {
			kick = 2 ;
			SetAnimationState (AnimationState.Header);
			curSpeed *= 1.25f ;
		}
		if (specialCharacterKickParticle != null) {
			specialCharacterKickParticle.gameObject.SetActive (true);
			ball.hideTrail = true;
		}	
	}
	
	public void doGoalJump (float jumpHeight) {
		if (goaljump > 0) {
			return;
		}
		resetStats ();
		goaljump = 1;
		goaljumpHeight = jumpHeight;
		int flip = 0;
		// Mirrored when the target z lies further along +z on the negative-x half, or along -z on
		// the positive-x half.
		if ((pos3d.x < 0 && runTo.z > pos3d.z) || (pos3d.x > 0 && runTo.z < pos3d.z)) {
			flip = 1;
		}
		animationState = AnimationState.None; // force trigger animation
		SetAnimationState (AnimationState.BodyBlock, flip);
	}
	
	public void doReceive (bool dojump, bool jumpLow) {
		if (receive > 0) return ;
		resetStats () ;
		receive = 1 ;
		// Only dojump sets jump and the arc; jumpLow plays the same animation without leaving the
		// ground.
		if (dojump) {
			jump = 1 ;
			// use previous speed to modify start speed of jump
			curSpeed *= 0.75f;
            SetAnimationState (AnimationState.ChearJump);
		} else if (jumpLow) {
            SetAnimationState (AnimationState.ChearJump);
		}
	}

	public void doTrip (bool randomType = true) {

		if (trip > 0) return ;
		
		resetStats () ;
		float r = Random.value ;
		// A third of trips are tackles; randomType false always stumbles, with the target set 6
		// units behind along runDir.
		if (!randomType) {
			r = 1f;
		}
		if (r < .33f) {
			trip = 1 ;
		} else {
			trip = 2 ;
			runTo = new Vector3 (
			                     pos3d.x - runDir.x * 6,
			                     0,
			                     pos3d.z - runDir.y * 6);
			runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
			runDir.Normalize ();
		}
		if (trip == 1) {
			SetAnimationState (AnimationState.Tackle);
		} else if (trip==2) {
			SetAnimationState (AnimationState.Stumble);
		}
	}
	
	public void doSlide () {
		if (slide > 0) return ;
		resetStats () ;
		slide = 1;
		SetAnimationState (AnimationState.Slide);
	}
	
	
#endregion

}
