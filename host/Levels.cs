// The host's builders for the level scenes ("Game0".."Game3", "FREERUN_GAME_UI") and for the prefabs that
// GameInfo.json names (Character1..4 for the player, EnemyCharacter1..4 for the rival): what those scenes
// and prefabs held in the editor, built from plain boxes with their data assets from Resources.Load.
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

using static Host.Inspector;

namespace Host
{
	public static class Levels
	{
		/// <summary>Layer of the characters' capsules: outside every detector's mask.</summary>
		public const int CharacterLayer = 8;
		/// <summary>Layers of ladders, grids and round grids (their detectors' masks).</summary>
		public const int LadderLayer = 9, GridLayer = 10, RoundGridLayer = 11;
		/// <summary>Ignore Raycast: checkpoint and tutorial triggers, skipped by the detectors' rays.</summary>
		public const int TriggerLayer = 2;

		// ------------------------------------------------------------------ prefabs

		/// <summary>Registers a builder for every prefab name in GameInfo.json (its only GameObject fields are
		/// characterInfo[].prefab and enemyInfo[].prefab).</summary>
		public static void RegisterPrefabs()
		{
			for (int i = 1; i <= 4; i++)
			{
				string player = "Character" + i;
				string enemy = "EnemyCharacter" + i;
				EngineHook.RegisterPrefab(player, () => BuildCharacter(player, false));
				EngineHook.RegisterPrefab(enemy, () => BuildCharacter(enemy, true));
			}
		}

		/// <summary>A character: the root with the body, movement and state components, the detectors, the
		/// move children and the camera targets. The rival also gets AIController.</summary>
		public static GameObject BuildCharacter(string name, bool enemy)
		{
			GameObject root = new GameObject(name);
			// PutOnClothes reads the tag in Awake, so the prefab carries it.
			root.tag = enemy ? "Enemy" : "Player";
			root.layer = CharacterLayer;

			Rigidbody rb = root.AddComponent<Rigidbody>();
			CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
			capsule.height = 2f;
			capsule.radius = 0.3f;
			capsule.center = new Vector3(0f, 1f, 0f);
			Animator animator = root.AddComponent<Animator>();
			animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/CharacterController");

			PlayerObjectObserver observer = root.AddComponent<PlayerObjectObserver>();
			observer.characterAnimator = animator;
			observer.character = BuildBody(root, observer);
			BuildDetectors(root, observer, capsule);
			BuildAbilities(root, observer);
			BuildStates(root, observer);
			BuildCameraLink(root);
			BuildClothes(root);
			if (!enemy)
				BuildCompass(root);
			if (enemy)
			{
				AIController ai = root.AddComponent<AIController>();
				ai.playerObjectObserver = observer;
				observer.aiController = ai;
			}
			return root;
		}

		static Character BuildBody(GameObject root, PlayerObjectObserver observer)
		{
			Character character = root.AddComponent<Character>();
			character.playerObjectObserver = observer;
			character.head = Child(root, "Head", new Vector3(0f, 1.7f, 0f));
			Set(character, "groundLayers", (LayerMask)1);
			Set(character, "groundHalfExtents", new Vector3(0.2f, 0.05f, 0.2f));
			return character;
		}

		/// <summary>The obstacle scanners on the root and the box detectors as children (boneHead = the child).</summary>
		static void BuildDetectors(GameObject root, PlayerObjectObserver observer, CapsuleCollider capsule)
		{
			ObjectDetector objectDetector = root.AddComponent<ObjectDetector>();
			objectDetector.character = observer.character;
			objectDetector.characterCollider = capsule;
			objectDetector.objectDetectorSettings = Resources.Load<ObjectDetectorSettings>("ObjectDetectorSettings");
			observer.objectDetector = objectDetector;

			WallDetector wallDetector = root.AddComponent<WallDetector>();
			wallDetector.targetLayers = 1;
			// Its rays climb 0.3 apart (checkingHeight 3 / countHits 10), so two hits on one flat face are 0.3
			// apart: the face-jump tolerance must be above that or the face ends at the second ray.
			wallDetector.horizontalSensitivityChecker = 0.4f;
			observer.wallDetector = wallDetector;

			observer.bottomDetector = Detector(root, "BottomDetector", new Vector3(0f, 0f, 0f), new Vector3(0.2f, 0.05f, 0.2f));
			observer.topDetector = Detector(root, "TopDetector", new Vector3(0f, 1.9f, 0f), new Vector3(0.2f, 0.1f, 0.2f));
			observer.crouchDetector = Detector(root, "CrouchDetector", new Vector3(0f, 1.6f, 0.6f), new Vector3(0.25f, 0.3f, 0.6f));
			observer.abyssDetector = Detector(root, "AbyssDetector", new Vector3(0f, 0f, 1.2f), new Vector3(0.2f, 0.1f, 0.2f));

			observer.ladderDetector = LadderDetector(root, "LadderDetector", LadderLayer);
			observer.gridDetector = LadderDetector(root, "GridDetector", GridLayer);
			observer.roundGridDetector = LadderDetector(root, "RoundGridDetector", RoundGridLayer);
		}

		static Detector Detector(GameObject root, string name, Vector3 local, Vector3 halfExtents)
		{
			Transform t = Child(root, name, local);
			Detector detector = t.gameObject.AddComponent<Detector>();
			detector.halfExtents = halfExtents;
			Set(detector, "boneHead", t);
			Set(detector, "mask", (LayerMask)1);
			return detector;
		}

		static LadderDetector LadderDetector(GameObject root, string name, int layer)
		{
			LadderDetector detector = Child(root, name, new Vector3(0f, 1.2f, 0.4f)).gameObject.AddComponent<LadderDetector>();
			detector.mask = 1 << layer;
			return detector;
		}

		/// <summary>PlayerController with the movement abilities and one child per move (named like the move).</summary>
		static void BuildAbilities(GameObject root, PlayerObjectObserver observer)
		{
			AnimationControllerStates states = root.AddComponent<AnimationControllerStates>();
			states.playerObjectObserver = observer;
			observer.animationControllerStates = states;
			AnimationOverridesController overrides = root.AddComponent<AnimationOverridesController>();
			overrides.playerObjectObserver = observer;
			observer.animationOverridesController = overrides;

			PlayerController controller = root.AddComponent<PlayerController>();
			controller.playerObjectObserver = observer;
			controller.animationControllerStates = states;
			controller.moveAbility = Ability<MoveAbility>(root, observer);
			controller.crouchController = Ability<CrouchController>(root, observer);
			controller.climbAbility = Ability<ClimbingAbility>(root, observer);
			controller.climbingSide = Ability<ClimbingSide>(root, observer);
			controller.ladderAbility = Ability<LadderAbility>(root, observer);
			controller.gridAbility = Ability<GridAbility>(root, observer);
			controller.roundGridAbility = Ability<RoundGridAbility>(root, observer);

			BaseAnimation jump = Move(root, observer, "Jump", 0);
			jump.hasAction = true;
			jump.action = ActionEvents.Actions.JumpOnTheSpot;
			// The rival's ObjectDetector scans only for the player, so no move that needs an obstacle fits it;
			// its jump (AIController jumps within 1.5 m of a face) carries it over the box and onto the wall.
			if (root.tag == "Enemy")
				jump.velocity = new Vector3(0f, 7f, 3.5f);
			// The jump's variations: PlayerController picks one of the fitting moves of the same priority at random.
			List<BaseAnimation> high = new List<BaseAnimation> { jump };
			foreach (ActionEvents.Actions trick in new[] { ActionEvents.Actions.JumpTrick0, ActionEvents.Actions.JumpTrick1, ActionEvents.Actions.Dive })
			{
				BaseAnimation move = Move(root, observer, trick.ToString(), 0);
				move.hasAction = true;
				move.action = trick;
				move.velocity = jump.velocity;
				high.Add(move);
			}
			BaseAnimation vault = Move(root, observer, "Vault", 2);
			vault.needObstacle = true;
			vault.height = new Vector2(0.3f, 1.5f);
			vault.liftOverObstacle = true;
			BaseAnimation climb = Move(root, observer, "ClimbHigh", 3);
			climb.needObstacle = true;
			climb.height = new Vector2(1.5f, 3f);
			climb.velocity = Vector3.zero;
			BaseAnimation slide = Move(root, observer, "Slide", 0);
			slide.velocity = new Vector3(0f, 0f, 7f);
			slide.capsuleScale = 0.5f;
			slide.hasAction = true;
			slide.action = ActionEvents.Actions.Slide;
			high.Add(vault);
			high.Add(climb);
			controller.HighAnimationControllers = high.ToArray();
			controller.LowAnimationControllers = new[] { slide };
		}

		static T Ability<T>(GameObject root, PlayerObjectObserver observer) where T : Component
		{
			T ability = root.AddComponent<T>();
			Set(ability, "playerObjectObserver", observer);
			return ability;
		}

		static BaseAnimation Move(GameObject root, PlayerObjectObserver observer, string name, int priority)
		{
			BaseAnimation move = Child(root, name, Vector3.zero).gameObject.AddComponent<BaseAnimation>();
			move.playerObjectObserver = observer;
			move.baseAnimations = Resources.Load<BaseAnimations>("BaseAnimations/" + name);
			Set(move, "priority", priority);
			return move;
		}

		static void BuildStates(GameObject root, PlayerObjectObserver observer)
		{
			State<StartState>(root, observer, "Start");
			State<WinState>(root, observer, "Win");
			State<LoseState>(root, observer, "Lose");
		}

		static void State<T>(GameObject root, PlayerObjectObserver observer, string data) where T : StateController
		{
			T state = root.AddComponent<T>();
			state.playerObjectObserver = observer;
			Set(state, "baseAnimations", Resources.Load<BaseAnimations>("BaseAnimations/" + data));
		}

		/// <summary>The camera's follow and look-at targets and the minimap camera looking down on the character.</summary>
		static void BuildCameraLink(GameObject root)
		{
			CameraLink link = root.AddComponent<CameraLink>();
			link.follow = Child(root, "CameraFollow", Vector3.zero);
			link.lookAt = Child(root, "CameraLookAt", new Vector3(0f, 1.5f, 0f));
			link.head = root.GetComponent<Character>().head;
			Transform mini = Child(root, "MiniMapCamera", new Vector3(0f, 30f, 0f));
			mini.localRotation = Quaternion.Euler(90f, 0f, 0f);
			Camera cam = mini.gameObject.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 20f;
			link.miniMapCam = cam;
		}

		/// <summary>The compass arrow over the player's head (its target is the level's to hand on), and a chase view
		/// that follows the character.</summary>
		static void BuildCompass(GameObject root)
		{
			lookat compass = Child(root, "Compass", new Vector3(0f, 2.4f, 0f)).gameObject.AddComponent<lookat>();
			Set(compass, "arrowMaterial", new Material { name = "Arrow" });
			FollowCharacter chase = Child(root, "ChaseView", Vector3.zero).gameObject.AddComponent<FollowCharacter>();
			Set(chase, "target", root.transform);
			Set(chase, "rotationDamping", 3f);
			Set(chase, "heightDamping", 2f);
		}

		/// <summary>The skinned body PutOnClothes dresses, and the sneakers SneakersEffect shows once bought.</summary>
		static void BuildClothes(GameObject root)
		{
			PutOnClothes clothes = root.AddComponent<PutOnClothes>();
			clothes.meshRenderer = Child(root, "Body", Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
			Blanks.Fill(clothes);

			SneakersEffect sneakers = root.AddComponent<SneakersEffect>();
			List<GameObject> pair = new List<GameObject>
			{
				Child(root, "SneakerLeft", new Vector3(-0.1f, 0f, 0f)).gameObject,
				Child(root, "SneakerRight", new Vector3(0.1f, 0f, 0f)).gameObject
			};
			Set(sneakers, "sneakers", pair);
		}

		// ------------------------------------------------------------------ level scene

		/// <summary>A level scene: the UI root, a track of boxes with obstacles and checkpoints, the cameras, the
		/// tutorial hints (and its stage triggers in the tutorial scene) and the level's ModelManager.</summary>
		public static void BuildGame(bool tutorial)
		{
			Scenes.BuildUI();
			BuildTrack();
			List<CheckPoint> checkPoints = BuildCheckPoints();
			VirtualCameraManager cameras = BuildCameras();
			BuildTutorial(tutorial);
			BuildModelManager(checkPoints, cameras);
			// The free-run scene is entered straight from the boot scene (LoadNextScene), not through
			// LoadingPanel, so its own UI shows the game screen; Game0..3 get it from LoadingPanel.
			if (tutorial)
				new GameObject("OpenOnStart").AddComponent<OpenOnStart>().panel = typeof(GamePanel);
		}

		/// <summary>Ground along +Z walled on both sides and, on the running line, a low box to vault (z 36), a
		/// ceiling 1.2 above the ground to slide under (z 52..56) and a wall 1.83 high to climb onto (z 72..78)
		/// with a ladder at its left end (its rails reach 0.8 above the top, so the climber leaves it above the
		/// ledge; LadderBound places its top and bottom bounds). The wall's height sits just above a step of
		/// WallDetector's rays (0.3 + 0.3 n), which ClimbingAbility takes as the ledge height.</summary>
		static void BuildTrack()
		{
			Box("Ground", new Vector3(0f, -0.5f, 145f), new Vector3(20f, 1f, 310f));
			Box("LowBox", new Vector3(0f, 0.5f, 36.5f), new Vector3(20f, 1f, 1f));
			Box("Ceiling", new Vector3(0f, 2.2f, 54f), new Vector3(20f, 2f, 4f));
			Box("Wall", new Vector3(0f, 0.915f, 75f), new Vector3(20f, 1.83f, 6f));
			BoxCollider ladder = Box("Ladder", new Vector3(-8f, 1.3f, 71.8f), new Vector3(2f, 2.6f, 0.4f));
			ladder.isTrigger = true;
			ladder.gameObject.layer = LadderLayer;
			LadderBound bounds = ladder.gameObject.AddComponent<LadderBound>();
			foreach (string end in new[] { "topBound", "bottomBound" })
			{
				LadderBound.Bound bound = new LadderBound.Bound();
				Set(bound, "bound", Child(ladder.gameObject, end, Vector3.zero));
				Set(bound, "position", end == "topBound" ? 1.3f : -1.3f);
				Set(bounds, end, bound);
			}
			Box("SideLeft", new Vector3(-10.5f, 2f, 145f), new Vector3(1f, 4f, 310f));
			Box("SideRight", new Vector3(10.5f, 2f, 145f), new Vector3(1f, 4f, 310f));
		}

		static BoxCollider Box(string name, Vector3 center, Vector3 size)
		{
			GameObject go = new GameObject(name);
			go.transform.position = center;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			return box;
		}

		/// <summary>Checkpoint spots: trigger boxes on Ignore Raycast, two on the free run before the obstacles,
		/// one after each obstacle, two more further on.</summary>
		static List<CheckPoint> BuildCheckPoints()
		{
			float[] spots = { 12f, 26f, 44f, 62f, 84f, 100f, 115f };
			List<CheckPoint> result = new List<CheckPoint>();
			for (int i = 0; i < spots.Length; i++)
				result.Add(Trigger("CheckPoint" + i, spots[i]).AddComponent<CheckPoint>());
			return result;
		}

		static GameObject Trigger(string name, float z)
		{
			BoxCollider box = Box(name, new Vector3(0f, 1.5f, z), new Vector3(20f, 3f, 1f));
			box.isTrigger = true;
			box.gameObject.layer = TriggerLayer;
			return box.gameObject;
		}

		/// <summary>The Cinemachine virtual camera with VirtualCameraManager and its CameraSettings asset; the main
		/// camera rides on it (Cinemachine's brain does that in Unity).</summary>
		static VirtualCameraManager BuildCameras()
		{
			GameObject rig = new GameObject("VirtualCameraManager");
			GameObject vcam = new GameObject("CM vcam");
			vcam.transform.SetParent(rig.transform, false);
			CinemachineVirtualCamera virtualCamera = vcam.AddComponent<CinemachineVirtualCamera>();
			vcam.AddComponent<CinemachineTransposer>();

			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.transform.SetParent(vcam.transform, false);
			main.AddComponent<Camera>();

			VirtualCameraManager manager = rig.AddComponent<VirtualCameraManager>();
			Set(manager, "cinemachineVirtualCamera", virtualCamera);
			Set(manager, "cameraSettings", Resources.Load<CameraSettings>("CameraSettings"));
			return manager;
		}

		/// <summary>TutorialSettings with one hint per stage (0 run, 1 turn right, 2 turn left, 3 jump, 4 crouch;
		/// stage 0 doubles as the idle hint GamePanel shows in every level); in the tutorial scene also the
		/// triggers that move it to its next stage ahead of each part of the track.</summary>
		static void BuildTutorial(bool tutorial)
		{
			GameObject root = new GameObject("TutorialSettings");
			string[] hints = { "HintRun", "HintTurnRight", "HintTurnLeft", "HintJump", "HintCrouch" };
			TutorialSettings.TutorialStagesObject[] stages = new TutorialSettings.TutorialStagesObject[hints.Length];
			for (int i = 0; i < hints.Length; i++)
			{
				GameObject hint = Child(root, hints[i], Vector3.zero).gameObject;
				hint.SetActive(false);
				stages[i] = new TutorialSettings.TutorialStagesObject { element = new[] { hint } };
			}
			root.AddComponent<TutorialSettings>().stages = stages;

			if (!tutorial)
				return;
			float[] spots = { 6f, 18f, 31f, 47f, 66f };
			int[] stageOf = { 1, 2, 3, 4, 3 };
			for (int i = 0; i < spots.Length; i++)
			{
				TutorialNextStage next = Trigger("TutorialStage" + stageOf[i] + "_" + i, spots[i]).AddComponent<TutorialNextStage>();
				next.stage = stageOf[i];
				next.active = true;
			}
		}

		static void BuildModelManager(List<CheckPoint> checkPoints, VirtualCameraManager cameras)
		{
			GameObject level = new GameObject("ModelManager");
			ModelManager model = level.AddComponent<ModelManager>();
			model.playerStartPoint = Child(level, "PlayerStart", Vector3.zero);
			model.enemyStartPoint = Child(level, "EnemyStart", new Vector3(2f, 0f, 0f));
			model.checkPoints = checkPoints;
			model.countActiveCheckPoints = 3;
			model.virtualCameraManager = cameras;
		}

		// ------------------------------------------------------------------ helpers

		static Transform Child(GameObject parent, string name, Vector3 local)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = local;
			return go.transform;
		}
	}
}
