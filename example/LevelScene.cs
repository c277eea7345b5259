using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// The match scene "Level_Stadium1" as the engine loads it, and the character prefabs it uses. Only
/// what reflection can't know is stated: objects found by name, positions, physics shapes and
/// materials, array sizes, the stickman's animator states and events, and the ragdoll skeletons.
/// </summary>
public static class LevelScene
{
	static RuntimeAnimatorController stickController;
	static RuntimeAnimatorController overlayController;
	static HUD hud;
	static CameraMove cameraMove;

	/// <summary>The character models that GameProfile and CharacterDefinition refer to by name.</summary>
	public static void RegisterPrefabs()
	{
		Resources.Register("CharacterModelGoal", Character("CharacterModelGoal", "KitKeeper"));
		Resources.Register("CharacterModelField", Character("CharacterModelField", "KitField"));
		Resources.Register("Referee", Character("Referee", "KitReferee"));
		Resources.Register("Flitzer", Character("Flitzer", "SkinFlitzer"));
	}

	/// <summary>Adds the level's roots; Global comes first, since Ball and Stick read it in their Awake.</summary>
	public static void Build(SceneBuilder b)
	{
		SceneBuilder.arraySizes["Game.audioClipWhistle"] = 3;
		SceneBuilder.arraySizes["Game.audioClipCrowdWhistle"] = 2;
		SceneBuilder.arraySizes["HUD.hudPenaltiesResult1"] = 6;
		SceneBuilder.arraySizes["HUD.hudPenaltiesResult2"] = 6;
		SceneBuilder.arraySizes["Stadium.hiddenParts"] = 2;
		SceneBuilder.arraySizes["Tutorial.hintsTouch"] = 2;
		SceneBuilder.arraySizes["Tutorial.hintsController"] = 2;
		// The pause menu's match stats: one label per team.
		foreach (string stat in new[] { "Goals", "BallPossession", "ShotsOnGoal", "Passes", "PassesCompleted", "Corners", "Penalties" })
		{
			SceneBuilder.arraySizes["MenuPause.labelStats" + stat] = 2;
		}

		// The project's gravity: the game's ball flights are tuned to it (a pass's lift and speed land it on its target;
		// a ball stopped in the air drops instead of creeping down under Ball's jitter stop).
		Physics.gravity = new Vector3(0f, -40f, 0f);

		b.Root("Global", typeof(Global));
		b.Root("GameSynchronizer", typeof(GameSynchronizer));
		Game game = BuildGame(b);
		BuildHud(b);
		b.Root("Joypad", typeof(Joypad));
		b.Root("Tutorial", typeof(Tutorial));
		b.Root("Recorder", typeof(Recorder));
		BuildPitch(b);
		BuildBall(b);
		BuildStickman(b);
		BuildCameras(b, game);
		BuildStands(b);
	}

	/// <summary>
	/// Called after SceneBuilder.Finish: wires what the scene wires by hand (the replay slider seeks the recording, the
	/// hide-controls button's label), empties the camera's follow targets, which only code sets, and sets up the level's menus.
	/// </summary>
	public static void Finished()
	{
		MenuRecord menuRecord = hud.menuRecord;
		menuRecord.sliderPosition.onValueChanged.AddPersistentListener(new UnityAction<float>(menuRecord.PlaybackSeek));
		Child(hud.menuPause.buttonHide.transform, "Text", Vector3.zero).AddComponent<Text>();
		UnityEngine.Object.Destroy(cameraMove.follow);
		UnityEngine.Object.Destroy(cameraMove.transformTo.gameObject);
		cameraMove.follow = null;
		cameraMove.transformTo = null;
		// The coin header belongs to the menu scene; the level's menus show none, and animate while the game is paused.
		foreach (GameEngineMenu menu in new GameEngineMenu[] { hud.menuPause, hud.menuRecord, hud.prefabDialog })
		{
			menu.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
			if (menu.menuHeader != null)
			{
				UnityEngine.Object.Destroy(menu.menuHeader.gameObject);
				menu.menuHeader = null;
			}
		}
	}

	static Game BuildGame(SceneBuilder b)
	{
		GameObject go = b.Root("Game", typeof(Game), typeof(AudioListener));
		Game game = go.GetComponent<Game>();
		game.networkManager = GameEngineSingleton<NetworkManager>.Instance;

		// Three atmospheres weighted 3, 1, 1.
		game.stadiumAtmospheres = new StadiumAtmosphere[3];
		string[] atmospheres = { "AtmosphereChant", "AtmosphereDrums", "AtmosphereSong" };
		for (int i = 0; i < 3; i++)
		{
			game.stadiumAtmospheres[i] = new StadiumAtmosphere { clip = Clip(atmospheres[i], 6f), priority = i == 0 ? 3 : 1 };
		}
		game.audioClipCrowdGoal = Clip("CrowdGoal", 4f);
		game.audioSourceGoal = Child(go.transform, "AudioSourceGoal", Vector3.zero).AddComponent<AudioSource>();
		game.audioSourceGoal.clip = game.audioClipCrowdGoal;
		game.audioSourceDance = Child(go.transform, "AudioSourceDance", Vector3.zero).AddComponent<AudioSource>();
		game.audioSourceDance.clip = Clip("DanceMusic", 8f);
		return game;
	}

	static void BuildHud(SceneBuilder b)
	{
		GameObject go = b.Root("HUD", typeof(HUD));
		go.AddComponent<RectTransform>();
		hud = go.GetComponent<HUD>();
		hud.LogoLeft = Logo(go.transform, "LogoLeft");
		hud.LogoRight = Logo(go.transform, "LogoRight");

		GameObject overlay = Child(go.transform, "PanelOverlay", Vector3.zero);
		overlay.AddComponent<RectTransform>();
		PanelOverlay panelOverlay = (PanelOverlay)b.Add(overlay, typeof(PanelOverlay));
		panelOverlay.imageTeamLogo = Logo(overlay.transform, "ImageTeamLogo");
		panelOverlay.animator = overlay.AddComponent<Animator>();
		panelOverlay.animator.runtimeAnimatorController = OverlayController();
		hud.panelOverlay = panelOverlay;

		// The swipe image starts below the screen and slides up over it.
		GameObject swipe = Child(go.transform, "SwipeImage", new Vector3(0f, -1200f, 0f));
		swipe.AddComponent<RectTransform>();
		swipe.AddComponent<Image>();
		hud.swipeImage = swipe.transform;
	}

	/// <summary>The ground (bounce 0.65), the goals with posts, bar and net, and the fences around the pitch.</summary>
	static void BuildPitch(SceneBuilder b)
	{
		GameObject lawn = b.Root("LawnPhysic");
		BoxCollider ground = lawn.AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(220f, 1f, 160f);
		ground.sharedMaterial = new PhysicMaterial("Lawn") { bounciness = 0.65f };

		b.Root("Stadium", typeof(Stadium));

		PhysicMaterial pole = new PhysicMaterial("Pole") { bounciness = 0.65f };
		PhysicMaterial net = new PhysicMaterial("Net");
		foreach (GoalPosition position in new[] { GoalPosition.Left, GoalPosition.Right })
		{
			float sign = position == GoalPosition.Right ? 1f : -1f;
			GameObject go = b.Root("Goal" + position, typeof(Goal));
			go.transform.position = new Vector3(54f * sign, 0f, 0f);
			go.GetComponent<Goal>().position = position;
			go.AddComponent<MeshRenderer>();
			// Posts stand just outside |z| 4.65 and the bar just above 3.6, so a ball inside them counts.
			Box(go.transform, "PoleLeft", new Vector3(0f, 2.03f, -5.1f), new Vector3(0.24f, 4.06f, 0.24f), pole, false);
			Box(go.transform, "PoleRight", new Vector3(0f, 2.03f, 5.1f), new Vector3(0.24f, 4.06f, 0.24f), pole, false);
			Box(go.transform, "Crossbar", new Vector3(0f, 4.06f, 0f), new Vector3(0.24f, 0.24f, 10.44f), pole, false);
			Box(go.transform, "Net", new Vector3(1.4f * sign, 1.9f, 0f), new Vector3(2.4f, 3.8f, 9.8f), net, true);
		}

		GameObject fences = b.Root("Fences");
		PhysicMaterial board = new PhysicMaterial("Board") { bounciness = 0.3f };
		Box(fences.transform, "FenceTop", new Vector3(0f, 1f, 40f), new Vector3(140f, 2f, 0.5f), board, false).tag = "Fence";
		Box(fences.transform, "FenceBottom", new Vector3(0f, 1f, -40f), new Vector3(140f, 2f, 0.5f), board, false).tag = "Fence";
		Box(fences.transform, "FenceLeft", new Vector3(-68f, 1f, 0f), new Vector3(0.5f, 2f, 80f), board, false).tag = "Fence";
		Box(fences.transform, "FenceRight", new Vector3(68f, 1f, 0f), new Vector3(0.5f, 2f, 80f), board, false).tag = "Fence";
	}

	static void BuildBall(SceneBuilder b)
	{
		GameObject go = b.Root("Ball", typeof(Ball), typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer));
		go.transform.position = new Vector3(0f, Game.BALL_R, 0f);
		Rigidbody body = go.GetComponent<Rigidbody>();
		body.mass = 0.45f;
		body.drag = 0.3f;
		body.angularDrag = 1f;
		SphereCollider sphere = go.GetComponent<SphereCollider>();
		sphere.radius = Game.BALL_R;
		sphere.sharedMaterial = new PhysicMaterial("Ball") { bounciness = 0.65f };
		// Shadow and grass particles are placed in world space by the ball, not carried by it.
		Ball ball = go.GetComponent<Ball>();
		ball.shadow1 = b.Root("BallShadow").transform;
		ball.grasParticle = b.Root("GrasParticle").AddComponent<ParticleSystem>();
	}

	/// <summary>The template player the game copies for all 22, the referee and the pitch invader.</summary>
	static void BuildStickman(SceneBuilder b)
	{
		GameObject go = b.Root("Stickman", typeof(Stick), typeof(Animator), typeof(Rigidbody));
		go.GetComponent<Animator>().runtimeAnimatorController = StickController();
		Rigidbody body = go.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		Stick stick = go.GetComponent<Stick>();
		stick.visualParts = Child(go.transform, "VisualParts", Vector3.zero).transform;
		stick.shadow1 = Child(stick.visualParts, "Shadow", Vector3.zero).transform;
		stick.control = Child(stick.visualParts, "Control", new Vector3(0f, 0.01f, 0f)).transform;
		stick.control.gameObject.AddComponent<SpriteRenderer>();
		stick.control.localRotation = Quaternion.Euler(90f, 0f, 0f);
		stick.control.localScale = new Vector3(2.5f, 2.5f, 1f);
		stick.arrow = Child(stick.visualParts, "Arrow", new Vector3(0f, 0.02f, 0f)).transform;
		stick.arrow.gameObject.AddComponent<SpriteRenderer>();
		stick.arrow.localScale = new Vector3(4f, 4f, 1f);
	}

	/// <summary>The match camera and the fixed cameras; settings 1-5 of Game.ActivateCameraSetting move the main one.</summary>
	static void BuildCameras(SceneBuilder b, Game game)
	{
		GameObject main = b.Root("Main Camera", typeof(Camera), typeof(CameraMove));
		main.transform.position = new Vector3(0f, 151f, -55f);
		main.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
		main.GetComponent<Camera>().fieldOfView = 30f;
		game.mainCamera = main.GetComponent<Camera>();
		// Markers at the pitch's ends that stop the camera's sideways travel.
		cameraMove = main.GetComponent<CameraMove>();
		cameraMove.maxLeft = b.Root("CameraMaxLeft");
		cameraMove.maxLeft.transform.position = new Vector3(-66f, 0f, 0f);
		cameraMove.maxRight = b.Root("CameraMaxRight");
		cameraMove.maxRight.transform.position = new Vector3(66f, 0f, 0f);

		game.cameraCloseUp = Cam(b, "CameraCloseUp", new Vector3(0f, 2.5f, -6f), new Vector3(0f, 1.5f, 0f), 40f);
		game.cameraGoalLeft = Cam(b, "CameraGoalLeft", new Vector3(-40f, 8f, -22f), new Vector3(-54f, 1f, 0f), 40f);
		game.cameraGoalRight = Cam(b, "CameraGoalRight", new Vector3(40f, 8f, -22f), new Vector3(54f, 1f, 0f), 40f);
		game.cameraCenter = Cam(b, "CameraCenter", new Vector3(0f, 12f, -45f), new Vector3(0f, 0f, 0f), 40f);
		game.cameraFoul = Cam(b, "CameraFoul", new Vector3(0f, 4f, -9f), new Vector3(0f, 1f, 0f), 40f);
		game.cameraTopPlayers = Cam(b, "CameraTopPlayers", new Vector3(0f, 7f, -28f), new Vector3(0f, 5f, 0f), 40f);
		game.cameraTopPlayers.gameObject.SetActive(false);

		// Replay cameras look at the right goal; the game mirrors them for the other one.
		Vector3[] replay = { new Vector3(40f, 6f, -25f), new Vector3(64f, 4f, -12f), new Vector3(58f, 12f, 0f), new Vector3(30f, 3f, 15f) };
		game.camerasReplay = new Camera[replay.Length];
		for (int i = 0; i < replay.Length; i++)
		{
			game.camerasReplay[i] = Cam(b, "CameraReplay" + (i + 1), replay[i], new Vector3(50f, 1f, 0f), 35f);
			game.camerasReplay[i].gameObject.AddComponent<SaveTransformOnStart>();
		}

		GameObject intro = b.Root("CameraIntro", typeof(Camera), typeof(PlayableDirector));
		intro.transform.position = new Vector3(0f, 30f, -80f);
		intro.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
		intro.GetComponent<PlayableDirector>().duration = 6.0;
	}

	/// <summary>Crowds, flags, clouds and the intro's top-player cards.</summary>
	static void BuildStands(SceneBuilder b)
	{
		b.Root("SpectatorsTop");
		b.Root("SpectatorsBottom");
		b.Root("SpectatorsStart").transform.position = new Vector3(0f, 0f, -44f);
		foreach (string name in new[] { "FlagsParticlesTop", "FlagsParticlesBottom" })
		{
			GameObject flags = b.Root(name);
			flags.transform.position = new Vector3(0f, 6f, name.EndsWith("Top") ? 46f : -46f);
			flags.AddComponent<ParticleSystem>().Play();
		}
		foreach (string name in new[] { "TeamFlagLeft", "TeamFlagRight" })
		{
			GameObject flag = b.Root(name);
			flag.transform.position = new Vector3(name.EndsWith("Left") ? -20f : 20f, 0f, -20f);
			flag.AddComponent<SkinnedMeshRenderer>();
		}
		b.Root("Clouds");

		GameObject top = b.Root("TopPlayers");
		for (int i = 1; i <= 3; i++)
		{
			Card(top.transform, "CardLeft" + i, new Vector3(-6f * i, 2f, 0f));
			Card(top.transform, "CardRight" + i, new Vector3(6f * i, 2f, 0f));
		}
		Child(top.transform, "TitleBack", new Vector3(0f, 8f, 2f));
	}

	// --- the stickman's animator ---

	/// <summary>
	/// States named as Stick.AnimationState: the loops and actions entered by their trigger from any state, Stand by
	/// its trigger from any other state and by exit time from each action; the Play/CrossFade-only states (stand-ups,
	/// referee, dances, emotions) return to Stand by exit time. Stand carries the idle behaviour (int "Idle").
	/// </summary>
	public static RuntimeAnimatorController StickController()
	{
		if (stickController != null)
		{
			return stickController;
		}
		IdleStateMachineBehaviour idle = ScriptableObject.CreateInstance<IdleStateMachineBehaviour>();
		idle.parameterName = "Idle";
		idle.states = new[] { 0, 1, 2, 3, 4, 5, 6, 7 };
		RuntimeAnimatorController c = new RuntimeAnimatorController { name = "Stickman" };
		c.AddState("Stand", 2f, true, idle);

		string[] loops = { "Run", "JogBackward", "Walk" };
		foreach (string s in loops)
		{
			c.AddState(s, 0.8f, true);
		}
		// Actions entered by trigger, with their clip length in seconds.
		var actions = new (string name, float length)[]
		{
			("Kick", 0.8f), ("Header", 0.9f), ("FallRueck", 1.1f), ("ThrowIn", 1.4f), ("Tackle", 1.2f),
			("Stumble", 1.0f), ("BodyBlock", 1.2f), ("Slide", 1.0f), ("ChearJump", 0.8f)
		};
		foreach (var a in actions)
		{
			c.AddState(a.name, a.length);
		}
		// States entered only by Play or CrossFade.
		var played = new List<(string name, float length)>
		{
			("StandUpBack", 1.6f), ("StandUpFront", 1.6f), ("RefWhistle", 1.0f), ("RefShowCard", 2.5f),
			("Dancing1", 3f), ("Dancing2", 3f), ("Dancing3", 3f)
		};
		for (int i = 1; i <= 12; i++)
		{
			played.Add(("Emotion" + i, 2.5f));
		}
		foreach (var p in played)
		{
			c.AddState(p.name, p.length);
		}

		foreach (string s in loops)
		{
			c.AddTransition(null, s, s, null, 0.1f);
		}
		foreach (var a in actions)
		{
			c.AddTransition(null, a.name, a.name, null, 0.1f);
		}
		var notStand = new List<string>(loops);
		foreach (var a in actions)
		{
			notStand.Add(a.name);
			c.AddTransition(a.name, "Stand", null, null, 0.15f);
		}
		foreach (var p in played)
		{
			notStand.Add(p.name);
			c.AddTransition(p.name, "Stand", null, null, 0.15f);
		}
		foreach (string s in notStand)
		{
			c.AddTransition(s, "Stand", "Stand", null, 0.1f);
		}

		// The thrower lets go of the ball halfway through the throw; the referee holds up the card early in his clip.
		c.AddEvent("ThrowIn", 0.45f, "throwInReleaseBallEvent");
		c.AddEvent("RefShowCard", 0.3f, "RefShowCard");
		UnityEngine.Object.DontDestroyOnLoad(c);
		stickController = c;
		return c;
	}

	static RuntimeAnimatorController OverlayController()
	{
		if (overlayController == null)
		{
			overlayController = new RuntimeAnimatorController { name = "PanelOverlay" };
			overlayController.AddState("PanelOverlayShow", 0.5f).AddState("PanelOverlayHide", 0.5f);
			UnityEngine.Object.DontDestroyOnLoad(overlayController);
		}
		return overlayController;
	}

	// --- character prefabs ---

	/// <summary>
	/// A character model (unscaled, about 1.35 tall; Stick scales it by 1.45): a skinned mesh and a ragdoll skeleton of
	/// 11 bodies (75 kg) whose pelvis is the root, hands and feet below the elbows and knees. Feet sit at 0.069 so they
	/// end 0.1 above the ground; the head bone at 1.17 (1.7 scaled) decides which balls a player can take.
	/// </summary>
	static GameObject Character(string name, string material)
	{
		GameObject root = EngineHost.MakePrefab(new GameObject(name));
		Rig(root.AddComponent<GameEngineAnimatedCharacter>(), material);
		return root;
	}

	/// <summary>Gives a character its mesh and ragdoll skeleton (menu previews are rigged as the level's models).</summary>
	public static void Rig(GameEngineAnimatedCharacter c, string material)
	{
		GameObject root = c.gameObject;
		string name = root.name;
		SkinnedMeshRenderer mesh = Child(root.transform, name + "Mesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		mesh.sharedMaterial = new Material { name = material };

		Rigidbody pelvis = Bone(root.transform, "Pelvis", new Vector3(0f, 0.62f, 0f), 16f, Shape.Box, new Vector3(0.3f, 0.2f, 0.18f), Vector3.zero);
		pelvis.drag = 2f;
		Rigidbody leftHips = Bone(pelvis.transform, "LeftHips", new Vector3(-0.09f, -0.04f, 0f), 8.5f, Shape.Capsule, new Vector3(0.07f, 0.3f, 0f), new Vector3(0f, -0.13f, 0f));
		Rigidbody leftKnee = Bone(leftHips.transform, "LeftKnee", new Vector3(0f, -0.27f, 0f), 4f, Shape.Capsule, new Vector3(0.05f, 0.26f, 0f), new Vector3(0f, -0.12f, 0f));
		Transform leftFoot = Child(leftKnee.transform, "LeftFoot", new Vector3(0f, -0.241f, 0f)).transform;
		Rigidbody rightHips = Bone(pelvis.transform, "RightHips", new Vector3(0.09f, -0.04f, 0f), 8.5f, Shape.Capsule, new Vector3(0.07f, 0.3f, 0f), new Vector3(0f, -0.13f, 0f));
		Rigidbody rightKnee = Bone(rightHips.transform, "RightKnee", new Vector3(0f, -0.27f, 0f), 4f, Shape.Capsule, new Vector3(0.05f, 0.26f, 0f), new Vector3(0f, -0.12f, 0f));
		Transform rightFoot = Child(rightKnee.transform, "RightFoot", new Vector3(0f, -0.241f, 0f)).transform;
		Rigidbody spine = Bone(pelvis.transform, "MiddleSpine", new Vector3(0f, 0.2f, 0f), 20f, Shape.Box, new Vector3(0.32f, 0.3f, 0.18f), new Vector3(0f, 0.12f, 0f));
		Rigidbody head = Bone(spine.transform, "Head", new Vector3(0f, 0.35f, 0f), 6f, Shape.Sphere, new Vector3(0.11f, 0f, 0f), new Vector3(0f, 0.1f, 0f));
		Rigidbody leftArm = Bone(spine.transform, "LeftArm", new Vector3(-0.19f, 0.36f, 0f), 2.5f, Shape.Capsule, new Vector3(0.045f, 0.26f, 0f), new Vector3(0f, -0.12f, 0f));
		Rigidbody leftElbow = Bone(leftArm.transform, "LeftElbow", new Vector3(0f, -0.25f, 0f), 1.5f, Shape.Capsule, new Vector3(0.04f, 0.24f, 0f), new Vector3(0f, -0.11f, 0f));
		Transform leftHand = Child(leftElbow.transform, "LeftHand", new Vector3(0f, -0.23f, 0f)).transform;
		Rigidbody rightArm = Bone(spine.transform, "RightArm", new Vector3(0.19f, 0.36f, 0f), 2.5f, Shape.Capsule, new Vector3(0.045f, 0.26f, 0f), new Vector3(0f, -0.12f, 0f));
		Rigidbody rightElbow = Bone(rightArm.transform, "RightElbow", new Vector3(0f, -0.25f, 0f), 1.5f, Shape.Capsule, new Vector3(0.04f, 0.24f, 0f), new Vector3(0f, -0.11f, 0f));
		Transform rightHand = Child(rightElbow.transform, "RightHand", new Vector3(0f, -0.23f, 0f)).transform;

		c.bonePelvis = pelvis.transform;
		SetField(c, "boneLeftHips", leftHips.transform);
		SetField(c, "boneLeftKnee", leftKnee.transform);
		SetField(c, "boneLeftFoot", leftFoot);
		SetField(c, "boneRightHips", rightHips.transform);
		SetField(c, "boneRightKnee", rightKnee.transform);
		SetField(c, "boneRightFoot", rightFoot);
		SetField(c, "boneLeftArm", leftArm.transform);
		SetField(c, "boneLeftElbow", leftElbow.transform);
		SetField(c, "boneLeftHand", leftHand);
		SetField(c, "boneRightArm", rightArm.transform);
		SetField(c, "boneRightElbow", rightElbow.transform);
		SetField(c, "boneRightHand", rightHand);
		SetField(c, "boneMiddleSpine", spine.transform);
		SetField(c, "boneHead", head.transform);
		c.bodyPelvis = pelvis;
		c.bodyLeftHips = leftHips;
		c.bodyLeftKnee = leftKnee;
		c.bodyRightHips = rightHips;
		c.bodyRightKnee = rightKnee;
		c.bodyLeftArm = leftArm;
		c.bodyLeftElbow = leftElbow;
		c.bodyRightArm = rightArm;
		c.bodyRightElbow = rightElbow;
		c.bodyMiddleSpine = spine;
		c.bodyHead = head;
		c.transformLeftHand = leftHand;
		c.transformRightHand = rightHand;
		c.transformLeftFoot = leftFoot;
		c.transformRightFoot = rightFoot;
		c.meshRenderer = mesh;
		c.avatar = new Avatar { name = name + "Avatar" };
	}

	enum Shape { Box, Capsule, Sphere }

	/// <summary>A ragdoll part: kinematic, collider off (as GameEngineAnimatedCharacter.EnableAnimation leaves it).</summary>
	static Rigidbody Bone(Transform parent, string name, Vector3 localPosition, float mass, Shape shape, Vector3 size, Vector3 center)
	{
		GameObject go = Child(parent, name, localPosition);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		body.isKinematic = true;
		Collider collider;
		switch (shape)
		{
			case Shape.Box:
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.size = size;
				box.center = center;
				collider = box;
				break;
			case Shape.Capsule:
				CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
				capsule.radius = size.x;
				capsule.height = size.y;
				capsule.center = center;
				collider = capsule;
				break;
			default:
				SphereCollider sphere = go.AddComponent<SphereCollider>();
				sphere.radius = size.x;
				sphere.center = center;
				collider = sphere;
				break;
		}
		collider.enabled = false;
		return body;
	}

	// --- helpers ---

	/// <summary>A child object (parented before any component is added, so nothing wakes early).</summary>
	static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		go.SetActive(true);
		return go;
	}

	static GameObject Box(Transform parent, string name, Vector3 localPosition, Vector3 size, PhysicMaterial material, bool trigger)
	{
		GameObject go = Child(parent, name, localPosition);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.sharedMaterial = material;
		box.isTrigger = trigger;
		return go;
	}

	static Camera Cam(SceneBuilder b, string name, Vector3 position, Vector3 lookAt, float fieldOfView)
	{
		GameObject go = b.Root(name, typeof(Camera));
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(lookAt - position);
		Camera camera = go.GetComponent<Camera>();
		camera.fieldOfView = fieldOfView;
		return camera;
	}

	/// <summary>An image with the sprite loader on the same object (as TeamDefinition.SetTeamLogo expects).</summary>
	static Image Logo(Transform parent, string name)
	{
		GameObject go = Child(parent, name, Vector3.zero);
		go.AddComponent<RectTransform>();
		Image image = go.AddComponent<Image>();
		go.AddComponent<GameEngineSpriteResource>().image = image;
		return image;
	}

	static void Card(Transform parent, string name, Vector3 localPosition)
	{
		GameObject card = Child(parent, name, localPosition);
		card.AddComponent<SpriteRenderer>();
		Child(card.transform, "Name", new Vector3(0f, -1.5f, -0.1f)).AddComponent<TextMeshPro>();
	}

	static AudioClip Clip(string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
