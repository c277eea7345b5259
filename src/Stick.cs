/*
 * Drives one on-pitch character. When its role is assigned it builds the visual character for its
 * team slot. After that it keeps the logical position pos3d, the target runTo and the heading
 * rot3d in step with the transform, the animator and the ragdoll. FixedUpdate advances the timers
 * and runs the Anim state machine. Update decides whether the animator should run, then calls
 * Player (clamping and stamina), Position and, when on screen, Rotations and LookAt. LateUpdate
 * places the ground marker and arrow and stops finished kick particles. SetRole reads team and KI,
 * so both must be set before role is assigned.
 */
using UnityEngine;

using UnityEngine.UI ;
using UnityEngine.EventSystems ;
using UnityEngine.SceneManagement ;

using Rewired ;

using Facebook.Unity;

public partial class Stick : MonoBehaviour {
	/// <summary>
	/// Parent of the ground marker and arrow; DrawShadowsArrows moves it under the spine every
	/// frame, and SetRole parents the special-character particles to it.
	/// </summary>
	[Header("Assembling")]
	public Transform visualParts;
	public Transform shadow1;
	public Transform control;
	public Transform arrow;
	ParticleSystem specialCharacterRunParticleL;
	ParticleSystem specialCharacterRunParticleR;
	ParticleSystem specialCharacterKickParticle;

	/// <summary>
	/// True exactly when SetRole created particle prefabs, because the kick particle is only ever
	/// assigned together with both run particles.
	/// </summary>
	public bool isSpecialCharacter { get {
			return specialCharacterKickParticle != null;
	} }

	protected SpriteRenderer spriteRendererArrow;
	protected SpriteRenderer spriteRendererControl;

	protected Animator animator;
	protected SkinnedMeshRenderer skinnedMeshRenderer;
	[HideInInspector]
	public GameEngineAnimatedCharacter animatedCharacter;

	[Header("Configuration")]
	public PlayerDefinition playerDefinition;
	public CharacterDefinition characterDefinition;
	/// <summary>
	/// Used as the slot index: Team1 reads players[KI], Team2 reads players[KI - 11], and
	/// matchResults.playerResult is indexed by KI directly.
	/// </summary>
	public int KI;
	public Game.Team team;

	public string playerName;
	public int stat_goals, stat_shots, stat_cards;

	[HideInInspector]
	public bool playbackAnimatorWasEnabled;
	[HideInInspector]
	public bool playbackWasRagdoll;
	Game.Role _role;
	/// <summary>
	/// Every assignment calls SetRole, which instantiates a new character, even when the value is
	/// unchanged.
	/// </summary>
	public Game.Role role {
		get { return _role; }
		set { _role = value; SetRole (); }
	}

	public float speedAttribute;
	public float defendingAttribute;
	public float passingAttribute;
	public float shootingAttribute;
	public float goaltendingAttribute;
	public float staminaAttribute;
	/// <summary>
	/// Only raises the sprint drain rate in Player; recovery ignores it.
	/// </summary>
	public float staminaSpeedCorrection;
	public float fallrueckAttribute;

	[HideInInspector]
	public bool  active;
	[HideInInspector]
	public bool  isWoman;
	[HideInInspector]
	public bool  dontRun;
	[HideInInspector]
	public bool  dontMove;
	[HideInInspector]
	public bool  dontWalk;
	[HideInInspector]
	public bool  backwards;
	[HideInInspector]
	public bool  rotationFixed;
	[HideInInspector]
	public Vector3 basePos;
	[HideInInspector]
	public Vector3 pos3d;
	[HideInInspector]
	public Vector3 runTo;
	[HideInInspector]
	public Vector2 runDir;
	[HideInInspector]
	public Vector3 posShadow;
	[HideInInspector]
	public float rot3d;
	[HideInInspector]
	public float rot3dnow;
	[HideInInspector]
	public float rot3dspeed;
	[HideInInspector]
	public float curSpeed;
	[HideInInspector]
	public float interceptCnt;
	[HideInInspector]
	public float defend;
	[HideInInspector]
	public float sprint;
	[HideInInspector]
	public bool isSprinting;
	/// <summary>
	/// These counters act as exclusive action states: each do* method clears them all through
	/// resetStats before setting one, and Anim checks them in a fixed priority order.
	/// </summary>
	[HideInInspector]
	public int run;
	/// <summary>
	/// 1 while the ragdoll is falling, 2 while lying before standing up; any nonzero value makes
	/// isPhysics true.
	/// </summary>
	[HideInInspector]
	public int faint;
	[HideInInspector]
	public int standup;
	[HideInInspector]
	public int chearJump;
	[HideInInspector]
	public int dance;
	[HideInInspector]
	public int waitMs;
	[HideInInspector]
	public int trip;
	[HideInInspector]
	public int goaljump;
	[HideInInspector]
	public int pass;
	[HideInInspector]
	public int kick;
	[HideInInspector]
	public int throwin;
	[HideInInspector]
	public int slide;
	[HideInInspector]
	public int receive;
	[HideInInspector]
	public int jump;
	[HideInInspector]
	public int chear;
	[HideInInspector]
	public bool holdingBall;
	[HideInInspector]
	public int emotion;
	[HideInInspector]
	public int referee;
	/// <summary>
	/// Zeroed by resetStats and when a faint reaches the ground; Anim uses it to time jump arcs and
	/// to decide when an action may end.
	/// </summary>
	[HideInInspector]
	public float timer;
	[HideInInspector]
	public float timerEvalRun;
	[HideInInspector]
	public float timerEvalSprint;
	[HideInInspector]
	public float timerDribble;
	/// <summary>
	/// Never reset here; only drives the pulsing alpha of the pass-target marker.
	/// </summary>
	[HideInInspector]
	public float life;
	[HideInInspector]
	public float goaljumpHeight;
	[HideInInspector]
	public float distanceToBall;
	[HideInInspector]
	public float distanceToBallPrev;
	[HideInInspector]
	public bool doDribbleKick;
	[HideInInspector]
	public bool switchedFromPhysicToRagdoll;
	[HideInInspector]
	public bool poseMode;
	[HideInInspector]
	public bool isSelectable;
	Global global ;
	Ball ball ;
	Game game;
	[HideInInspector]
	public string gizmo;

	Vector3 scaleArrow ;
	Joypad joypad ;
	/// <summary>
	/// When nonzero, Position lets the Rigidbody decide x and z instead of copying pos3d to the
	/// transform.
	/// </summary>
	int colliding;
	/// <summary>
	/// Recomputed at the start of every Anim step from foot and head height, so branches can ease
	/// pos3d.y back toward the ground.
	/// </summary>
	float correctionY;
	[Header("Audio Clips")]
	public AudioClip audioClipGrunt1;
	public AudioClip audioClipGrunt2;
	public AudioClip audioClipGrunt3;
	public AudioClip audioClipPain;
	public AudioClip audioClipGrunt1girl;
	public AudioClip audioClipGrunt2girl;
	public AudioClip audioClipGrunt3girl;
	public AudioClip audioClipPaingirl;
	public AnimationState animationState;
	public AnimationState animationStateSendOnline;
	
	Shader origShader;
	
	/// <summary>
	/// arrow and control must be assigned in the inspector, because their SpriteRenderers are
	/// fetched here. speedAttribute is not defaulted, so it keeps its serialized value.
	/// </summary>
	private void Awake () {
		animator = GetComponent<Animator>() ;
		animationState = AnimationState.Unknown;
		spriteRendererArrow = arrow.GetComponent<SpriteRenderer> () ;
		spriteRendererControl = control.GetComponent<SpriteRenderer> () ;
		global = Global.global;
		game = global.game ;
		defendingAttribute = 0.75f;
		passingAttribute = 0.75f;
		shootingAttribute = 0.75f;
		goaltendingAttribute = 0.75f;
		staminaAttribute = 0.5f;
		fallrueckAttribute = 0.5f;
	}

	/// <summary>
	/// scaleArrow keeps the arrow's starting scale, because DrawShadowsArrows rebuilds the scale
	/// from it every frame. Sprint stamina starts full at 1.
	/// </summary>
	private void Start () {
		scaleArrow = arrow.transform.localScale ;
		ball = game.ball.GetComponent<Ball> ();
		joypad = game.joypad ;
		sprint = 1 ;
	}
	
	public bool isPhysics () {
		return faint != 0 ;
	}
	
	public bool IsConcentrated() {
		return game.isGameRunningCached || game.penalty!=0 ;
	}

	/// <summary>
	/// Step size used by CalcFactorWithDeltaTime to count how many 60 Hz frames a tick spans.
	/// </summary>
	private const float oneSixtieth = 1f / 60f;
	/// <summary>
	/// Indexed by dance, whose values are 1 to 3; slot 0 keeps index and value aligned.
	/// </summary>
	AnimationState[] danceAnims = new AnimationState[]
	{
		AnimationState.None, AnimationState.Dancing1, AnimationState.Dancing2, AnimationState.Dancing3
	};
	/// <summary>
	/// Indexed by emotion (1 to 12); doEmotion draws its random index from this length.
	/// </summary>
	AnimationState[] emotionAnims = new AnimationState[]
	{
		AnimationState.None, AnimationState.Emotion1, AnimationState.Emotion2, AnimationState.Emotion3, AnimationState.Emotion4,
		AnimationState.Emotion5, AnimationState.Emotion6, AnimationState.Emotion7, AnimationState.Emotion8,
		AnimationState.Emotion9, AnimationState.Emotion10, AnimationState.Emotion11, AnimationState.Emotion12
	};
	
	public void FixedUpdate () {
		// && binds tighter than ||, so during sync playback only the referee and fainting
		// characters keep simulating, and normal playback stops everything.
		if (Game.playbackModeActive || game.syncPlaybackModeActive && role!=Game.Role.Referee && faint==0) {
			return;
		}
		if (poseMode) {
			return;
		}


		// Timers advance before Anim so the state machine sees the elapsed time including this
		// tick.
		timer += Game.deltaTime;
		timerEvalRun += Game.deltaTime;
		timerEvalSprint += Game.deltaTime;
		life += Game.deltaTime;
		Anim ();
	}
	
	// Update is called once per frame
	public void Update () {
		if (Game.playbackModeActive) {
			return;
		}
		if (poseMode) {
			return;
		}
		
		// Screen position is used below only to decide whether animating this character is worth
		// the cost.
		Vector3 v = game.mainCamera.WorldToScreenPoint (transform.position);

		// The animator stays on if the camera is off, this is the close-up stick, it lies within
		// the screen width plus a 5% margin (for a width of 1920, x from -96 to 2016), the ball is
		// beyond |x| 27 and the stick is above the bottom edge, or it is the keeper on the ball's
		// half.
		bool animatorShouldBeActive = game.mainCamera.enabled==false 
			|| KI == game.closeUpStick
			|| (v.x > -Screen.width*0.05f && v.x < Screen.width*1.05f)
			|| (Mathf.Abs(ball.x) > 27 && v.y > 0)
			|| (role == Game.Role.Goal && Mathf.Sign(ball.x) == Mathf.Sign(pos3d.x));

		var enabled = animator.enabled;
		// Ragdoll and playback force the animator off. Rebind on a toggle resets the animator to
		// its default state.
		animator.enabled = Game.playbackModeActive || animatedCharacter.isRagdoll ? false : animatorShouldBeActive;
		isSelectable = animator.enabled;
		if (enabled != animator.enabled) {
			animator.Rebind();
		}
		          
		// Intro, close-up and foul scenes get full skinning and shadows. Otherwise one-bone
		// skinning without shadows is used, set only once because of the else-if check.
		if (game.intro != 0 || game.closeUpStick != -1|| game.foulStick != -1) {
			skinnedMeshRenderer.quality = SkinQuality.Auto;
			skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		} else if (skinnedMeshRenderer.quality != SkinQuality.Bone1) {
			skinnedMeshRenderer.quality = SkinQuality.Bone1;
			skinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}

		// Player clamps pos3d and runTo before Position writes them to the transform. Rotation
		// work is skipped for characters off screen.
		Player ();
		Position ();
		if (animatorShouldBeActive) {
			Rotations ();
			LookAt ();
		}
	}

	public void LateUpdate() {
		// The marker is updated for every client. Online, the kick-particle cleanup below only
		// runs for the local player who has the turn.
		DrawShadowsArrows ();
		if (game.isOnline && !game.networkManager.localPlayer.hasTurn) {
			return;
		}

		if (specialCharacterKickParticle != null && specialCharacterKickParticle.gameObject.activeSelf) {
			// The kick effect ends once the ball bounces, a goal is scored or another stick has
			// the ball; the ball trail is restored at that point.
			if (ball.bounce || game.goal!=0 || (game.hasBall != -1 && game.hasBall!=KI)) {
				specialCharacterKickParticle.gameObject.SetActive(false);
				ball.hideTrail = false;
			}
		}
	}
	
	/// <summary>
	/// Builds the visual character for this slot. A Team2 opponent in an offline single-player game
	/// gets its default or a random special character. In other modes Team2, like Team1, uses the
	/// character from the player definition. If nothing is found the character falls back by role.
	/// The final scale is 1.45 times the size factor; for example, 1.1 gives 1.595.
	/// </summary>
	void SetRole () {
		// The animator is off while the avatar is swapped, and is re-enabled and rebound once the
		// new character exists.
		animator.enabled = false;
		TeamDefinition teamDefinition = null;
		GameProfile gameProfile = GameEngineSingleton<GameProfile> .Instance;
		if (team == Game.Team.Team1) {
			teamDefinition = gameProfile.selectedTeam1;
		} else if (team == Game.Team.Team2) {
			teamDefinition = gameProfile.selectedTeam2;
		}
		
		GameEngineAnimatedCharacter gameEngineAnimatedCharacter = null;
		float characterSizeFactor = 1;
		ParticleSystem particleL = null;
		ParticleSystem particleR = null;
		ParticleSystem particleKick = null;
		if (team == Game.Team.Team1) {
			if (KI < teamDefinition.players.Length) {
				playerDefinition = teamDefinition.players [KI];
				if (playerDefinition != null) {
					characterDefinition = playerDefinition.characterDefinition;
					gameEngineAnimatedCharacter = playerDefinition.characterDefinition.prefabAnimatedCharacter;
					characterSizeFactor = playerDefinition.characterSizeFactor;
					if (playerDefinition.characterDefinition.prefabRunParticle != null && playerDefinition.characterDefinition.prefabKickParticle != null) {
						particleL = Instantiate(playerDefinition.characterDefinition.prefabRunParticle);
						particleR = Instantiate(playerDefinition.characterDefinition.prefabRunParticle);
						particleKick = Instantiate(playerDefinition.characterDefinition.prefabKickParticle);
					}
					gameProfile.matchResults.playerResult [KI].playerDefinition = playerDefinition;
					gameProfile.matchResults.playerResult [KI].characterDefinition = playerDefinition.characterDefinition;
				}
			}
		} else if (team == Game.Team.Team2) {
			// Team2 slots start at KI 11, so KI 11 reads players[0].
			int teamPlayer = KI - 11;
			if (teamPlayer < teamDefinition.players.Length) {
				playerDefinition = teamDefinition.players [teamPlayer];
				if (playerDefinition != null) {

					gameProfile.matchResults.playerResult [KI].playerDefinition = playerDefinition;

					// With several local players or online, Team2 keeps the chosen character;
					// otherwise the offline opponent picks a random special or its default
					// character.
					if (gameProfile.players > 1 || game.isOnline) {
						characterDefinition = playerDefinition.characterDefinition;
						gameEngineAnimatedCharacter = characterDefinition.prefabAnimatedCharacter;
						characterSizeFactor = playerDefinition.characterSizeFactor;
						gameProfile.matchResults.playerResult [KI].characterDefinition = playerDefinition.characterDefinition;
					} else {
						if (game.useRandomSpecialCharacter[teamPlayer]) {
							characterDefinition = GetRandomSpecialCharacterDefinition(teamDefinition, playerDefinition);
						}
						else {
							characterDefinition = playerDefinition.defaultCharacterDefinition;
						}

						gameEngineAnimatedCharacter = characterDefinition.prefabAnimatedCharacter;
						characterSizeFactor = playerDefinition.defaultCharacterSizeFactor;
						gameProfile.matchResults.playerResult [KI].characterDefinition = characterDefinition;
					}

					if (characterDefinition!=null && characterDefinition.prefabRunParticle != null && characterDefinition.prefabKickParticle != null) {
						particleL = Instantiate(characterDefinition.prefabRunParticle);
						particleR = Instantiate(characterDefinition.prefabRunParticle);
						particleKick = Instantiate(characterDefinition.prefabKickParticle);
					}
				}
			}
		}

		// Reached for slots past the players array, null entries, or sticks outside both teams. A
		// referee gets a random definition from the list.
		if (gameEngineAnimatedCharacter == null) {
			if (role == Game.Role.Referee) {
				gameEngineAnimatedCharacter = gameProfile.refereeDefinitions [Random.Range (0, gameProfile.refereeDefinitions.Count)];
			} else if (role == Game.Role.Flitzer) {
				gameEngineAnimatedCharacter = gameProfile.flitzerDefinition;
			} else if (role == Game.Role.Goal) {
				gameEngineAnimatedCharacter = gameProfile.defaultCharacterDefinitionGoal [0].prefabAnimatedCharacter;
			} else {
				gameEngineAnimatedCharacter = gameProfile.defaultCharacterDefinitionField [0].prefabAnimatedCharacter;
			}
		}
		// A size factor of zero counts as unset and is treated as normal size.
		if (characterSizeFactor == 0) {
			characterSizeFactor = 1;
		}
		animatedCharacter = gameEngineAnimatedCharacter.InstantiateCharacter (transform, null, transform.position, transform.rotation, GetComponent<Animator> ());

		float factor = 1.45f * characterSizeFactor;
		animatedCharacter.transform.localScale = new Vector3(factor, factor, factor);

		// Every transform in the hierarchy takes this object's layer and stops receiving shadows.
		// Children directly under a foot, hand or head bone, matched by name, are hidden. Field
		// players get their team material. skinnedMeshRenderer ends up as the last skinned
		// renderer found.
		Transform[] t = base.gameObject.GetComponentsInChildren <Transform>();
		foreach (Transform tt in t) {
			tt.gameObject.layer = base.gameObject.layer;
			if (tt.parent != null) {
				if (tt.parent.name == gameEngineAnimatedCharacter.transformLeftFoot.name || tt.parent.name == gameEngineAnimatedCharacter.transformRightFoot.name || tt.parent.name == gameEngineAnimatedCharacter.transformLeftHand.name || tt.parent.name == gameEngineAnimatedCharacter.transformRightHand.name || tt.parent.name == gameEngineAnimatedCharacter.bodyHead.transform.name) {
					tt.gameObject.SetActive (false);

				}
			}

			MeshRenderer mr = tt.GetComponent<MeshRenderer> ();
			if (mr != null) {
				mr.receiveShadows = false;
			}

			SkinnedMeshRenderer smr = tt.GetComponent<SkinnedMeshRenderer> ();
			if (smr != null) {
				skinnedMeshRenderer = smr;
				smr.receiveShadows = false;
				if (role != Game.Role.Goal) {
					if (team == Game.Team.Team1) {
						smr.material = gameProfile.selectedTeam1.selectedMaterialTeam1;
					} else if (team == Game.Team.Team2) {
						smr.material = gameProfile.selectedTeam2.selectedMaterialTeam2;
					}
				}
			}
		}

		animator.avatar = animatedCharacter.avatar;

		animator.enabled = true ;
		animator.Rebind();
		// The UnityEngine.Object bool conversion is false for a null definition, which leaves
		// isWoman unchanged.
		if ((bool)teamDefinition) {
			isWoman = teamDefinition.isWoman;
		}

		specialCharacterRunParticleL = particleL;
		specialCharacterRunParticleR = particleR;
		specialCharacterKickParticle = particleKick;
		// The three particle systems exist together or not at all, so checking the left run
		// particle covers all of them. They start stopped and the kick effect stays hidden until
		// doKick.
		if (specialCharacterRunParticleL != null) {
			specialCharacterRunParticleL.transform.parent = visualParts;
			specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			specialCharacterRunParticleR.transform.parent = visualParts;
			specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			specialCharacterKickParticle.transform.parent = visualParts;
			specialCharacterKickParticle.gameObject.SetActive(false);
		}
	}
	
	public bool IsRunParticleActive() {
		return specialCharacterRunParticleL != null && specialCharacterRunParticleL.isEmitting;
	}
	
	/// <summary>
	/// Play is skipped while already emitting, so the effect does not restart. Stop lets live
	/// particles fade instead of clearing them.
	/// </summary>
	public void ActivateRunParticle(bool active) {
		if (specialCharacterRunParticleL == null) {return;}
		if (active) {
			if (!specialCharacterRunParticleL.isEmitting) {
				specialCharacterRunParticleL.Play(true);
				specialCharacterRunParticleR.Play(true);
			}
		} else {
			specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}
	}
	
	public bool IsKickParticleActive() {
		return specialCharacterKickParticle != null && specialCharacterKickParticle.gameObject.activeSelf ;
	}
	
	public void ActivateKickParticle(bool active) {
		if (specialCharacterKickParticle == null) {return;}
		specialCharacterKickParticle.gameObject.SetActive(active);
	}

	/// <summary>
	/// Maps the role to a special-character category and to the matching team rating. The average
	/// of playerLevel and that rating is passed to the scaling helper with a source range of 30 to
	/// 80 and a target range of 0.4 times maxIndex to maxIndex. The truncated result is the
	/// exclusive upper bound of the integer Random.Range. With no special characters maxIndex is -1
	/// and the default character is used.
	/// </summary>
	private CharacterDefinition GetRandomSpecialCharacterDefinition (TeamDefinition teamDefinition, PlayerDefinition playerDefinition)
	{
		string toppType = string.Empty;
		int toppValue = 0;
		switch (this.role) {
		case Game.Role.Goal:
			toppType = "Goal";
			toppValue = teamDefinition.goal;
			break;
		case Game.Role.Def:
		case Game.Role.Mid:
			toppType = "Midfield";
			toppValue = teamDefinition.defense;
			break;
		case Game.Role.Off:
			toppType = "Strike";
			toppValue = teamDefinition.offense;
			break;
		}

		CharacterDefinition characterDefinition = null;
		int maxIndex = GameEngineSingleton<GameProfile> .Instance.GetSpecialCharacterCount (toppType) - 1;
		if (maxIndex != -1) {
			int maxRange = (int)GameEngineMath.ScaleValueWithSourceClamped ((GameEngineSingleton<GameProfile> .Instance.playerLevel + toppValue) * 0.5f, 30, 80, maxIndex * 0.4f, maxIndex);
			int levelIndex = Random.Range (0, maxRange);

			characterDefinition = GameEngineSingleton<GameProfile> .Instance.GetSpecialCharacter (toppType, levelIndex);
		}

		// use default character if no special character is found
		if (characterDefinition == null) {
			characterDefinition = playerDefinition.defaultCharacterDefinition;
		}

		return characterDefinition;
	}
	
	public void SetMaterial (Material material) {
		SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer> ();
		smr.material = material ;
	}
	
	/// <summary>
	/// Must run before SetOriginalShader, which restores the shader recorded here.
	/// </summary>
	public void SetShader (Shader shader) {
		origShader = skinnedMeshRenderer.material.shader;
		GetComponentInChildren<SkinnedMeshRenderer> ().material.shader = shader ;
	}
	
	public void SetOriginalShader () {
		skinnedMeshRenderer.sharedMaterial.shader = origShader;
	}
	
	/// <summary>
	/// Non-referees are kept within x ±56 near the centre line (|z| below 4.65) and ±64.4
	/// elsewhere. Keeper targets are kept within ±53.19. While a match is on, z is limited to
	/// ±37.8.
	/// </summary>
	public void Player () {
		if (role != Game.Role.Referee) {
			if (Mathf.Abs(pos3d.z) < 4.65f) {
				pos3d.x = Mathf.Clamp (pos3d.x, -(44+12), (44+12));
				runTo.x = Mathf.Clamp (runTo.x, -(44+12), (44+12));	
			} else {
				pos3d.x = Mathf.Clamp (pos3d.x, -(47.6f+16.8f), (47.6f+16.8f));
				runTo.x = Mathf.Clamp (runTo.x, -(47.6f+16.8f), (47.6f+16.8f));
			}
		}
		if (role == Game.Role.Goal) {
			runTo.x = Mathf.Clamp (runTo.x, -(47.6f+5.59f), (47.6f+5.59f));
		}
		if (game.start != 0 && game.end == 0) {
			pos3d.z = Mathf.Clamp (pos3d.z, -37.8f, 37.8f);
			runTo.z = Mathf.Clamp (runTo.z, -37.8f, 37.8f);	
		}

		// With staminaAttribute at its default 0.5 and no correction, sprint drains 0.015 per
		// deltaTimeFactor unit, so it empties in about 67 units. It recovers 0.005 per unit, so a
		// refill takes 200. Running dry ends the sprint, and CanStartSprint needs 0.5 again.
		if (isSprinting) {
			sprint -= 0.015f * Game.deltaTimeFactor * (1.5f - staminaAttribute + staminaSpeedCorrection);
			if (sprint <= 0) {
				sprint = 0;
				isSprinting = false;
			}
		} else {
			sprint += 0.005f * Game.deltaTimeFactor * (1.5f - staminaAttribute);
			if (sprint > 1.0f) {
				sprint = 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Normally pos3d is the position. While colliding, the Rigidbody supplies x and z and is
	/// pushed along runDir at 10. A controlled stick with no stick input then drops its target so
	/// it stops. In ragdoll the pelvis becomes pos3d. Run particles follow the feet, and the kick
	/// effect sits at the ball's previous position.
	/// </summary>
	public void Position () {
		if (!animatedCharacter.isRagdoll) {
			if (colliding == 0) {
				transform.position = pos3d;
			}
			else {
				transform.position = new Vector3 (transform.position.x, pos3d.y, transform.position.z);
				pos3d = new Vector3 (GetComponent<Rigidbody> ().position.x, pos3d.y, GetComponent<Rigidbody> ().position.z);
				GetComponent<Rigidbody> ().velocity = new Vector3 (runDir.x * 10, 0, runDir.y * 10);
				
				if (game.HasCtrl (KI, true)) {
					if (joypad.joy.x == 0 && joypad.joy.y == 0) {
						runTo = pos3d;
					}
				}
			}

		}
		else {
			pos3d = animatedCharacter.bodyPelvis.position;
		}

		if (specialCharacterRunParticleL != null) {
			specialCharacterRunParticleL.transform.position = animatedCharacter.transformLeftFoot.position;
			specialCharacterRunParticleR.transform.position = animatedCharacter.transformRightFoot.position;
			specialCharacterKickParticle.transform.position = ball.pos3dPrev;
		}

		// Online, the previous ball position is refreshed here each frame.
		if (game.isOnline) {
			ball.pos3dPrev = ball.transform.position;
		}
	}
	
	/// <summary>
	/// First unwraps rot3dnow to within 180° of rot3d: for example, 350 against 10 becomes -10. It
	/// then turns by rot3dspeed times deltaTimeFactor, or snaps once the remaining gap is smaller.
	/// </summary>
	public void Rotations () {
		while (Mathf.Abs(rot3dnow-rot3d) > 180 && rot3dnow > 0) {
			rot3dnow -= 360 ;
		}
		while (Mathf.Abs(rot3dnow-rot3d) > 180 && rot3dnow < 0) {
			rot3dnow += 360 ;
		}
		float rotSpeedFactored = rot3dspeed * Game.deltaTimeFactor ;
		if (Mathf.Abs (rot3dnow - rot3d) >= rotSpeedFactored) {
			rot3dnow += rot3dnow < rot3d ? rotSpeedFactored : -rotSpeedFactored ;
		} else {
			rot3dnow = rot3d;
		}
		
		if (!animatedCharacter.isRagdoll) {
			// The +90 offsets the model's facing. Pitch eases 10% per frame toward a 15° lean
			// while sprinting.
			animatedCharacter.transform.rotation = Quaternion.Euler (Mathf.Lerp(animatedCharacter.transform.eulerAngles.x, (isSprinting)?15:0, 0.1f), rot3dnow + 90, 0);
		}
	}
	
	/// <summary>
	/// runTo.y is flattened on every call. During physics, standing up, jumps, trips and slides the
	/// heading is left alone. Otherwise the character faces the ball by default. A goal jump faces
	/// the origin, dance and emotion face (0, 0, -90), and jogging backwards faces against runDir
	/// so the back leads. Running and throw-ins face runTo.
	/// </summary>
	public void LookAt () {
		runTo.y = 0;
		if (isPhysics () || standup != 0 || chearJump != 0 || trip != 0 || slide != 0) {
			return;
		}
		Vector3 to = ball.transform.position ;

		if (goaljump != 0) {
			to.Set (0f, 0f, 0f) ;
		}	else if (dance != 0 || emotion != 0) {
			to.Set (0f, 0f, -90f) ;
		}	else if (backwards) {
			to.Set (pos3d.x - runDir.x, 0f, pos3d.z - runDir.y) ;
		}	else if (run != 0 || throwin != 0 || isPhysics ()) {
			to.Set (runTo.x, 0f, runTo.z) ;
		}

		SetRot3d (to);
	}

	public void SetRot3d (Vector3 lookAt) {
		if (rotationFixed) { return;}
		// 57.29578 is degrees per radian. The sign flip means a target straight toward +z gives
		// rot3d = -90.
		rot3d = -57.29578f * Mathf.Atan2 (lookAt.z - pos3d.z, lookAt.x - pos3d.x);
	}
	
	/// <summary>
	/// Projects the spine onto the ground at y 0.01 for the marker. The control ring shows for the
	/// controlled stick or the pass target only during open play with no goal, replay, close-up or
	/// foul scene.
	/// </summary>
	public void DrawShadowsArrows () {
		posShadow = animatedCharacter.bodyMiddleSpine.transform.position;
		posShadow.y = 0.01f;
		visualParts.position = posShadow;

		GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
		bool hasCtrl = game.HasCtrl(KI, true);
		spriteRendererControl.enabled = (hasCtrl || KI == game.passTarget) && !gameProfile.demo && (game.start != 0 || game.shootout!=0) &&
					game.end == 0 && game.goal == 0 && game.closeUpStick == -1 && game.replay == 0 && game.foulStick == -1;
		spriteRendererArrow.enabled = spriteRendererControl.enabled && hasCtrl;
		// With several local players, the colour follows joypad.currentJoypad (0 to 3); a single
		// player gets white.
		if (gameProfile.players > 1 && hasCtrl) {
			if (joypad.currentJoypad == 0) {
				spriteRendererArrow.color = Color.red;
				spriteRendererControl.color = Color.red;
			}
			if (joypad.currentJoypad == 1) {
				spriteRendererArrow.color = Color.blue;
				spriteRendererControl.color = Color.blue;
			}
			if (joypad.currentJoypad == 2) {
				spriteRendererArrow.color = Color.green;
				spriteRendererControl.color = Color.green;
			}
			if (joypad.currentJoypad == 3) {
				spriteRendererArrow.color = Color.yellow;
				spriteRendererControl.color = Color.yellow;
			}
		}
		else {
			spriteRendererArrow.color = Color.white;
			spriteRendererControl.color = Color.white;
		}
		if (game.kickoff != 0) {
			if (KI == game.passTarget && gameProfile.players == 1) {
				spriteRendererControl.enabled = false;
			}
			spriteRendererArrow.enabled = false;
		}
		if (game.isOnline) {
			if (!game.networkManager.localPlayer.hasTurn || game.out_==GameOutType.OnlineAiAllTime) {
				spriteRendererControl.enabled = spriteRendererArrow.enabled = false;
			}
		}

		// The pass target's alpha pulses between 0 and 0.8 as 0.4 + 0.4·sin(life·20); the others
		// get a steady 0.4.
		if (spriteRendererControl.enabled) {
			if (KI == game.passTarget) {
				spriteRendererControl.color = new Color(spriteRendererControl.color.r, spriteRendererControl.color.g,
				                         spriteRendererControl.color.b, 0.4f + Mathf.Sin(life * 20) * 0.4f);
			}
			else {
				spriteRendererControl.color = new Color(spriteRendererControl.color.r, spriteRendererControl.color.g,
				                                        spriteRendererControl.color.b, 0.4f);
			}
		}
		if (spriteRendererArrow.enabled) {
			// Default arrow heading is 0 or 180 depending on the side this team attacks. In a
			// shootout with penalty 2 it depends on being keeper. Stick input overrides it:
			// pushing straight up (x 0, y 1) gives -90.
			float jli = (((game.side == -1 && team == Game.Team.Team1) || (game.side == 1 && team == Game.Team.Team2)) ? 0 : 180);
			if (game.shootout!=0) {
				if (game.penalty==2) {
					jli = (role!=Game.Role.Goal ? 0 : 180);
				}
			}
			if (joypad.joy.x != 0 || joypad.joy.y != 0) {
				jli = (float) 57.29578 * Mathf.Atan2 (joypad.joy.x, joypad.joy.y) - 90;
			}
			// Holding button 0 stretches the arrow by buttonPressTime·6, capped at 4 after about
			// 0.67. The width also narrows by up to 3 as the heading nears 90°.
			float oval = 0 ;
			if (joypad.ButtonPush (0, false)) {
				oval = Mathf.Min (4, joypad.buttonPressTime * 6);
			}
			arrow.rotation = Quaternion.Euler (90, jli, 0);
			arrow.localScale = new Vector3 (
			                                   scaleArrow.x - Mathf.Abs (Mathf.Sin (jli * Mathf.Deg2Rad) * 3f) + oval,

			                                   scaleArrow.y - oval, 1f);
		}



		if (specialCharacterRunParticleL != null) {
			if (game.isOnline && !game.networkManager.localPlayer.hasTurn) {
				return;
			}

			// Run particles play during the first 1.0 of timeBall while this stick last had the
			// ball in open play. After that they stop emitting.
			if (game.hadBall==KI && !specialCharacterRunParticleL.isEmitting && game.timeBall<1.0f && game.isGameRunningCached) {
				specialCharacterRunParticleL.Play(true);
				specialCharacterRunParticleR.Play(true);
			} else if ((game.hadBall!=KI || game.timeBall>1.0f || !game.isGameRunningCached)) {
				specialCharacterRunParticleL.Stop(true, ParticleSystemStopBehavior.StopEmitting);
				specialCharacterRunParticleR.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
		}
	}

	/// <summary>
	/// Must be called in pairs: entering playback saves ragdoll and animator state and switches to
	/// animation mode, and leaving restores both.
	/// </summary>
	public void OnPlayback(bool playbackMode) {
		if (playbackMode) {
			playbackWasRagdoll = animatedCharacter.isRagdoll;
			playbackAnimatorWasEnabled = GetComponent<Animator>().enabled;
			if (animatedCharacter.isRagdoll) {
				animatedCharacter.EnableAnimation ();
			}
			GetComponent<Animator>().enabled = false;
		}
		else {
			if (playbackWasRagdoll) {
				animatedCharacter.EnableRagdoll ();
			}
			GetComponent<Animator> ().enabled = playbackAnimatorWasEnabled;
		}
	}

	public void RefShowCard () {
		// referee 2 is yellow; doRefShowCard uses 3 for red, which falls to the else branch.
		if (referee == 2) {
			game.yellowCard.gameObject.SetActive (true);
		} else {
			game.redCard.gameObject.SetActive (true);
		}
		animatedCharacter.bonePelvis.gameObject.SetActive (true);
	}

	public void RefHideCard () {
		game.yellowCard.gameObject.SetActive (false);
		game.redCard.gameObject.SetActive (false);
		// bonePelvis stays active while the ragdoll is on.
		if (!animatedCharacter.isRagdoll) {
			animatedCharacter.bonePelvis.gameObject.SetActive (false);
		}
	}
}
