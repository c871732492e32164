// Issue 7 (play a level) and issue 5's level-controller job: each job run with the host's typed commands on the
// host's level scenes and prefabs; then the rules those jobs rest on (stars, extra time, lose on time).
// A body is put at a spot of the track (as if it had run there) where the run itself is not the job.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cinemachine;
using Host;
using UIManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	public class PlayTests
	{
		/// <summary>
		/// Shared output of the typed commands; Look clears it before each look.
		/// </summary>
		readonly StringWriter screen = new StringWriter();
		Commands commands;

		/// <summary>
		/// Sends the lines in order as typed commands; "wait" lines among them let play time pass.
		/// </summary>
		void Run(params string[] lines)
		{
			foreach (string line in lines)
				commands.Run(line);
		}

		string Look()
		{
			screen.GetStringBuilder().Clear();
			commands.Run("look");
			return screen.ToString();
		}

		/// <summary>A fresh save: the tutorial level with GamePanel open and control given.</summary>
		void Tutorial(string ints = null)
		{
			string dir = Directory.CreateTempSubdirectory("game-save").FullName;
			// With null, no prefs file is written and the save starts new. Callers pass the inside
			// of the ints object, with no leading comma, unlike MenuTests' fragments.
			if (ints != null)
				File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"ints\":{" + ints + "}}");
			// A new start of the program: no key held, no game counted towards the try-character offer.
			foreach (string axis in new[] { "Vertical", "Horizontal", "LookHorizontal", "LookVertical" })
				Luminosity.IO.InputHostHook.SetAxis(axis, 0f);
			Luminosity.IO.InputHostHook.Release("Jump");
			Luminosity.IO.InputHostHook.Release("Crouch");
			GameStats.tryGame = 0;
			// Runs before Start so that handlers left by destroyed objects are gone before the new
			// scenes subscribe.
			DropDestroyedHandlers();
			GameHost.Start(dir, 3f);
			commands = new Commands(screen);
		}

		/// <summary>A panel left open when an earlier test's engine was reset stays subscribed to the level's static
		/// events (a new process starts without them): its handlers are dropped.</summary>
		static void DropDestroyedHandlers()
		{
			// Only the static fields of these three types are scanned; any of them that holds a
			// delegate has its invocation list filtered.
			foreach (Type type in new[] { typeof(ModelManager), typeof(PlayerController), typeof(InAppHandler) })
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				{
					// Null fields and fields that are not delegates fail the pattern and are
					// skipped.
					if (!(field.GetValue(null) is Delegate handlers))
						continue;
					// A Unity object compares equal to null once destroyed, so those handlers are
					// removed. Handlers with no Unity target stay. Delegate.Remove returns a new
					// list, or null once the list is empty, and that result is written back.
					foreach (Delegate d in handlers.GetInvocationList())
						if (d.Target is UnityEngine.Object o && o == null)
							handlers = Delegate.Remove(handlers, d);
					field.SetValue(null, handlers);
				}
		}

		/// <summary>From the menu, the first mission's level behind that level button (8: checkpoint run with a
		/// rival, 9: a 60 s time race), until GamePanel opens.</summary>
		void Level(int button)
		{
			// The tutorial is done and levels 1 and 2 of mission 0 are open, so the game starts in
			// the menu and both level buttons lead to play.
			Tutorial("\"TutorialComplete\":1,\"Location0Stage0Level1Available\":1,\"Location0Stage0Level2Available\":1");
			PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
			StartLevel(button);
		}

		/// <summary>From the menu on screen, that level, until GamePanel opens.</summary>
		void StartLevel(int button)
		{
			Run("click MenuPanel.OpenStageScreen");
			Run("tap levelButton " + button);
			// The short wait lets the level selection settle before the start button is clicked.
			Run("wait 0.2", "click StagePanel.OpenGameScreen");
			// Waits up to 600 frames for GamePanel without asserting; a level that never opens
			// fails at the test's own checks.
			for (int i = 0; i < 600 && !PanelManager.Instance.IsActivePanel(typeof(GamePanel)); i++)
				EngineHook.Frame();
		}

		static Transform Player { get { return ModelManager.instance.CharacterTransform(); } }
		static GamePanel Game { get { return (GamePanel)PanelManager.Instance.GetPanel(typeof(GamePanel)); } }
		static T Get<T>(object target, string field) { return Inspector.Get<T>(target, field); }
		/// <summary>
		/// The time left is GamePanel's non-public currentTime, so tests can read it and
		/// Inspector.Set can force it.
		/// </summary>
		static float TimeLeft { get { return Get<float>(Game, "currentTime"); } }
		/// <summary>Puts the body at that spot of the running line, at rest, and lets a few frames pass.</summary>
		static void Put(Transform body, float z, float x = 0f)
		{
			// Only z and the sideways x are chosen; height 0, identity rotation and zero velocity
			// put the body at rest on the ground line.
			body.position = new Vector3(x, 0f, z);
			body.rotation = Quaternion.identity;
			body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			// The 0.1 s lets the game react to the new spot. Clocks keep running during it, which
			// the ranges in later checks allow for.
			EngineHook.Run(0.1f);
		}

		/// <summary>Puts the body on the next active checkpoint (the level's first active one).</summary>
		static void TakeNextCheckPoint(Transform body)
		{
			// Only the checkpoint's z is used, so the body lands at x 0 on the running line at
			// that depth.
			Put(body, ModelManager.instance.activeCheckPoints()[0].position.z);
		}

		static string State(Transform body) { return body.GetComponent<Character>().CharState.ToString(); }

		[Fact]
		public void LevelStartShowsTheLevelThenGoAndTheCountdownStartsAtTheEndOfTheStartAnimation()
		{
			// Level 9 is the 60 s race: the round text and a full timer show during the start, and
			// control is not yet given.
			Level(9);
			Run("input Vertical 1");
			Has("roundText: Level 3", Look());
			Has("timerText: 01:00:00", Look());
			// Vertical is already held, yet the controller stays inactive until the start sequence
			// ends.
			Assert.False(Get<bool>(Player.GetComponent<PlayerController>(), "active"));
			Run("wait 1.6");
			Has("roundText: Go!", Look());
			Assert.True(Player.GetComponent<StartState>().IsPlaying);
			Has("timerText: 01:00:00", Look());
			// Three seconds on, the player has control and the countdown has run, but for no more
			// than 5 s of it.
			Run("wait 3");
			Assert.True(Get<bool>(Player.GetComponent<PlayerController>(), "active"));
			Assert.InRange(TimeLeft, 55f, 59.9f);

			// A restart waits for the start sequence and the player's first move again.
			Run("input Vertical 0", "click GamePanel.OpenPauseScreen", "click PausePanel.RestartGame", "wait 6");
			Assert.True(Get<bool>(Player.GetComponent<PlayerController>(), "active"));
			Has("timerText: 01:00:00", Look());
		}

		[Fact]
		public void HoldingVerticalRunsAtTheCharactersSpeedHorizontalAndLookTurnAndReleasingStops()
		{
			Tutorial();
			// The first second lets the body reach speed; the next must cover 3.5 to 5 units of z.
			Run("input Vertical 1", "wait 1");
			float z = Player.position.z;
			Run("wait 1");
			Assert.InRange(Player.position.z - z, 3.5f, 5f);
			Run("input Horizontal 1", "wait 0.5");
			// A yaw strictly between 1 and 179 degrees means the body turned right.
			Assert.InRange(Player.eulerAngles.y, 1f, 179f);
			Run("input Horizontal 0", "input LookHorizontal -1");
			float yaw = Player.eulerAngles.y;
			Run("wait 0.2");
			Assert.NotEqual(yaw, Player.eulerAngles.y);
			// 0.3 s lets the body come to rest; after that it must move less than 0.01 in a
			// second.
			Run("input LookHorizontal 0", "input Vertical 0", "wait 0.3");
			Vector3 at = Player.position;
			Run("wait 1");
			Assert.True(Vector3.Distance(at, Player.position) < 0.01f);
		}

		[Fact]
		public void JumpAndCrouchPickTheMoveThatFitsTheObstacleAndClimbATallWall()
		{
			Tutorial();
			List<string> moves = new List<string>();
			PlayerController.ChangeAnimationEventHandler log = (who, prev, move) => moves.Add(move);
			PlayerController.onChangeAnimation += log;
			// Tutorial track spots: from z 33 a jump clears the low box past 37.5, from 49 a
			// crouch slides under the ceiling past 56.5, and from 70 a held jump climbs the wall.
			Put(Player, 33f);
			Run("input Vertical 1", "wait 0.7", "press Jump", "wait 0.3", "release Jump", "wait 1.5");
			Assert.True(Player.position.z > 37.5f, "over the low box: " + Player.position);
			Put(Player, 49f);
			Run("wait 0.4", "press Crouch", "wait 0.2", "release Crouch", "wait 1.5");
			Assert.True(Player.position.z > 56.5f, "under the ceiling: " + Player.position);
			Put(Player, 70f);
			Run("wait 0.6", "press Jump");
			// The climb begins some frames after the press, so up to 100 frames are run until the
			// state reads Climb.
			for (int i = 0; i < 100 && State(Player) != "Climb"; i++)
				EngineHook.Frame();
			Assert.Equal("Climb", State(Player));
			Run("release Jump", "wait 2.5");
			Assert.True(Player.position.y > 1.8f && Player.position.z > 72f, "on the wall: " + Player.position);
			PlayerController.onChangeAnimation -= log;
			// Exactly these three moves, in this order; any extra move in between fails the test.
			Assert.Equal(new[] { "Vault", "Slide", "ClimbHigh" }, moves.ToArray());
		}

		[Fact]
		public void TheRivalRunsTheLevelUnderItsAiAndTakesCheckpoints()
		{
			// In 18 s the rival's AI must pass the box beyond z 38 and take at least two
			// checkpoints, and the panel must show its count out of 5.
			Level(8);
			Transform rival = ModelManager.instance.EnemyTransform();
			Assert.NotNull(rival.GetComponent<AIController>());
			Run("wait 18");
			Assert.True(rival.position.z > 38f, "past the box: " + rival.position);
			Assert.True(GameStats.GetEnemyCurrentCheckPoint() >= 2);
			Has("checkPointText: " + GameStats.GetEnemyCurrentCheckPoint() + "/5", Look());
		}

		[Fact]
		public void ACheckpointAddsItsTimeCountsAndMovesTheMiniMapAndBigMapMarkers()
		{
			Tutorial();
			Run("input Vertical 1", "wait 1");
			// A checkpoint adds 5 s, but the clock runs through Put's 0.1 s. The gain is therefore
			// about 4.9, inside 4.5 to 5.
			float left = TimeLeft;
			TakeNextCheckPoint(Player);
			Assert.InRange(TimeLeft - left, 4.5f, 5f);
			string look = Look();
			Has("checkPointText: 1/5", look);
			Has("addTimerText: +5 sec", look);
			List<MiniMapGenerator> markers = Get<List<MiniMapGenerator>>(Game, "checkPoints");
			// After one checkpoint is taken, the mini-map markers must match the remaining active
			// checkpoints one for one, in order.
			Assert.Equal(ModelManager.instance.activeCheckPoints(), markers.ConvertAll(m => m.globalPoint));

			Level(8);
			// Four seconds let the start sequence end before the body is moved.
			Run("wait 4");
			TakeNextCheckPoint(Player);
			Has("checkPointText: 1/5", Look());
			BigMapGenerator bigMap = Get<BigMapGenerator>(Game, "bigMapGenerator");
			List<MapGenerator> bigMarkers = Get<List<MapGenerator>>(bigMap, "checkPoints");
			Assert.Equal(ModelManager.instance.activeCheckPoints(), bigMarkers.ConvertAll(m => m.globalPoint));
		}

		[Fact]
		public void TheLevelControllerRaisesTheCheckpointEventsAsTheBodyReachesEachAndGamePanelWinsOnTheLast()
		{
			Tutorial();
			Run("input Vertical 1");
			int reached = 0, timed = 0, removed = 0, added = 0, star = -1;
			Action onReach = () => reached++, onTime = () => timed++;
			Action<Transform> onRemove = t => removed++, onAdd = t => added++;
			Action<int> onWin = s => star = s;
			ModelManager.AddCheckPointEvent += onReach;
			ModelManager.AddCheckPointTimeEvent += onTime;
			ModelManager.RemoveCheckPointTranformEvent += onRemove;
			ModelManager.AddCheckPointTranformEvent += onAdd;
			ModelManager.WinEvent += onWin;
			// Five takes, one per checkpoint of the tutorial level.
			for (int i = 0; i < 5; i++)
				TakeNextCheckPoint(Player);
			ModelManager.AddCheckPointEvent -= onReach;
			ModelManager.AddCheckPointTimeEvent -= onTime;
			ModelManager.RemoveCheckPointTranformEvent -= onRemove;
			ModelManager.AddCheckPointTranformEvent -= onAdd;
			ModelManager.WinEvent -= onWin;
			Assert.Equal(5, reached);
			// Each checkpoint raises the time, remove and add events once. The fifth also wins,
			// with 3 stars.
			Assert.Equal(new[] { 5, 5, 5 }, new[] { timed, removed, added });
			Assert.Equal(3, star);
		}

		[Fact]
		public void EachMoveReachesTrickChangeWhichAddsTheMasteryBonus()
		{
			Tutorial();
			Run("input Vertical 1", "wait 1");
			// The bonus for a new move is read from GamePanel before the move.
			float bonus = Get<float>(Game, "timeBonus");
			Assert.True(bonus > 0f);
			float left = TimeLeft;
			Run("press Jump");
			// Only one frame passes between press and release, so the gain is the bonus minus at
			// most a frame or two of countdown, under 0.05 s.
			EngineHook.Frame();
			Run("release Jump");
			Assert.True(TimeLeft - left > bonus - 0.05f && TimeLeft - left <= bonus, bonus + " " + (TimeLeft - left));
			Has("addTimerText: +" + bonus.ToString("f2") + " sec", Look());
		}

		[Fact]
		public void RepeatingAMoveAddsNoMasteryBonus()
		{
			Tutorial();
			List<string> moves = new List<string>();
			PlayerController.ChangeAnimationEventHandler log = (who, prev, move) => moves.Add(move);
			PlayerController.onChangeAnimation += log;
			// The first slide spends the move. 1.5 s later the same move again must bring no
			// bonus, so the time left only falls.
			Run("press Crouch", "wait 0.1", "release Crouch", "wait 1.5");
			float left = TimeLeft;
			Run("press Crouch");
			EngineHook.Frame();
			Run("release Crouch");
			PlayerController.onChangeAnimation -= log;
			Assert.Equal(new[] { "Slide", "Slide" }, moves.ToArray());
			Assert.True(TimeLeft < left, left + " " + TimeLeft);
		}

		[Fact]
		public void TheLastCheckpointWinsSavesTheTimePlaysTheWinStateAndOpensTheResult()
		{
			Level(9);
			Run("input Vertical 1", "wait 5");
			for (int i = 0; i < 5; i++)
				TakeNextCheckPoint(Player);
			// After level 9's five checkpoints the body plays its win state, the time left is
			// saved for location 0, mission 0, level 2, and 3 stars are given.
			Assert.True(Player.GetComponent<WinState>().IsPlaying);
			Assert.Equal(TimeLeft, GameStats.GetCurrentTimeFromLevel(0, 0, 2));
			Assert.Equal(3, GameInfoParser.instance.GetCurrentStar());
			// The result panel opens 2.1 s after the win.
			Run("wait 2.1");
			Has("result: Completed", Look());
		}

		[Fact]
		public void TheRivalTakingItsLastCheckpointLosesAndPlaysItsWinState()
		{
			Level(8);
			Run("wait 4");
			Transform rival = ModelManager.instance.EnemyTransform();
			for (int i = 0; i < 5; i++)
				TakeNextCheckPoint(rival);
			// The rival's last checkpoint takes control away from the player.
			Assert.False(Get<bool>(Player.GetComponent<PlayerController>(), "active"));
			Assert.True(rival.GetComponent<WinState>().IsPlaying);
			Run("wait 2.1");
			Has("result: Failed", Look());
		}

		[Fact]
		public void ANewLevelCountsTheCheckpointsLeftWithoutTheLastRoundsRival()
		{
			Level(8);
			// After the rival takes two checkpoints and the player goes back to the menu, level 9
			// must show 6, a count without the previous round's rival.
			Has("allCheckPoint: 11", Look());
			Run("wait 4");
			for (int i = 0; i < 2; i++)
				TakeNextCheckPoint(ModelManager.instance.EnemyTransform());
			Run("click GamePanel.OpenPauseScreen", "click PausePanel.OpenMenuScreen", "wait 5");
			StartLevel(9);
			Has("allCheckPoint: 6", Look());
		}

		[Fact]
		public void ALevelWithNoMusicForItsModeStarts()
		{
			Tutorial("\"TutorialComplete\":1,\"Location0Stage0Level2Available\":1");
			PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
			// GamePanel's music list is replaced by a single CheckpointRun entry, so level 9's
			// mode has no music. The start sequence must still reach Go!.
			Inspector.Set(Game, "gameMusic", new List<GameMusicGenerator> { new GameMusicGenerator { gameMode = GameMode.CheckpointRun } });
			StartLevel(9);
			Run("wait 1.6");
			Has("roundText: Go!", Look());
		}

		[Fact]
		public void AtZeroTheExtraTimeOfferAddsTheLevelsTimeAndPlayGoesOnOrDecliningLoses()
		{
			Level(9);
			Run("input Vertical 1", "wait 5", "input Vertical 0");
			// With 0.05 s left, the next 0.1 s runs the clock out and opens the extra time offer
			// instead of losing.
			Inspector.Set(Game, "currentTime", 0.05f);
			Run("wait 0.1");
			Assert.True(Open(typeof(AddTimePanel)));
			// While the offer is open, no result appears and GamePanel stays ready.
			Run("wait 1");
			Assert.False(Open(typeof(ResultPanel)));
			Assert.True(Get<bool>(Game, "ready"));
			Run("tap rewardButton");
			Until(() => !Open(typeof(AddTimePanel)));
			Run("wait 1");
			// The reward adds the level's 15 s; after the 1 s wait, about 14 s remain (13.5 to
			// 14.5).
			Has("addTimerText: +15 sec", Look());
			Assert.InRange(TimeLeft, 13.5f, 14.5f);
			Run("wait 3");
			Assert.False(Open(typeof(ResultPanel)));

			Level(9);
			Run("input Vertical 1", "wait 5");
			Inspector.Set(Game, "currentTime", 0.05f);
			// Declining with closeButton ends the run as Failed once 2.1 s have passed.
			Run("wait 0.1", "tap closeButton", "wait 2.1");
			Has("result: Failed", Look());
		}

		[Fact]
		public void AFreshSavePlaysTheTutorialWithItsHintsInOrderAndFinishingMarksItComplete()
		{
			Tutorial();
			// A fresh save plays in the tutorial scene, with stage 0's first hint active and the
			// tutorial not complete.
			Assert.Equal("FREERUN_GAME_UI", SceneManager.GetActiveScene().name);
			Assert.False(GameStats.GetTutorialComplete());
			Assert.True(TutorialSettings.instance.stages[0].element[0].activeSelf);
			Run("input Vertical 1", "wait 0.2");
			// Each stage trigger shows its hint, which stays until the player does what it shows.
			List<int> stages = new List<int>();
			// Answers pair with the trigger spots by index. The first Horizontal answer steers
			// right and the second steers left.
			string[] answers = { "Horizontal", "Horizontal", "Jump", "Crouch", "Jump" };
			float[] triggers = { 6f, 18f, 31f, 47f, 66f };
			for (int i = 0; i < triggers.Length; i++)
			{
				Put(Player, triggers[i]);
				stages.Add(GameStats.GetTutorialStage());
				// The stage read after each Put is the one whose hint must show; it must hide once
				// the answer has been given for 0.1 s.
				Assert.True(TutorialSettings.instance.stages[stages[i]].element[0].activeSelf);
				Run(answers[i] == "Horizontal" ? "input Horizontal " + (i == 0 ? 1 : -1) : "press " + answers[i]);
				Run("wait 0.1");
				Run(answers[i] == "Horizontal" ? "input Horizontal 0" : "release " + answers[i]);
				Assert.False(TutorialSettings.instance.stages[stages[i]].element[0].activeSelf);
				// A checkpoint is taken after each answer; the fifth finishes the tutorial.
				TakeNextCheckPoint(Player);
			}
			// The last trigger shows stage 3's hint again, not a new stage.
			Assert.Equal(new[] { 1, 2, 3, 4, 3 }, stages.ToArray());
			Assert.True(GameStats.GetTutorialComplete());
			Run("wait 2.1");
			Has("result: Completed", Look());
		}

		[Fact]
		public void FreeRunHasNoTimerOrTargetAndEndsFromThePauseMenu()
		{
			Tutorial("\"TutorialComplete\":1");
			PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
			Run("click MenuPanel.OpenFreeRunScreen", "wait 4");
			Assert.Equal("Game0", SceneManager.GetActiveScene().name);
			// Free run hides the timer panel and activates no checkpoint.
			Assert.False(Get<TimerPanelInfo>(Game, "timerPanelInfo").timerPanel.activeSelf);
			Assert.Empty(ModelManager.instance.activeCheckPoints());
			Run("input Vertical 1", "wait 3");
			Assert.True(Player.position.z > 10f);
			Run("click GamePanel.OpenPauseScreen", "click PausePanel.OpenMenuScreen", "wait 4");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void TheCameraFollowsTheRunPullsInNearAWallBehindAndOrbitsWhenIdle()
		{
			Tutorial();
			CinemachineVirtualCamera vcam = UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>();
			CinemachineTransposer body = vcam.GetComponent<CinemachineTransposer>();
			// The virtual camera follows the point named by the player's CameraLink.
			Assert.Equal(Player.GetComponent<CameraLink>().follow, vcam.Follow);
			Run("input Vertical 1", "wait 2");
			// While running, the transposer's offset settles within 0.2 of (0, 1, -4).
			Assert.True(Vector3.Distance(body.m_FollowOffset, new Vector3(0f, 1f, -4f)) < 0.2f, body.m_FollowOffset.ToString());
			Run("input Vertical 0");
			Put(Player, 78.5f);
			Run("wait 1");
			// Standing at z 78.5, the wall behind must pull the offset's z in past -2.
			Assert.True(body.m_FollowOffset.z > -2f, "pulled in by the wall behind: " + body.m_FollowOffset);
			// After 5 more idle seconds, the offset still changes over a second while its
			// horizontal length stays 3 to 4.1, which is an orbit about the body.
			Run("wait 5");
			Vector3 a = body.m_FollowOffset;
			Run("wait 1");
			Assert.NotEqual(a, body.m_FollowOffset);
			Assert.InRange(new Vector2(body.m_FollowOffset.x, body.m_FollowOffset.z).magnitude, 3f, 4.1f);

			Transform chase = Player.Find("ChaseView");
			// The chase view must be 9.9 to 12 from the body.
			Assert.InRange(Vector3.Distance(chase.position, Player.position), 9.9f, 12f);
			lookat compass = Player.GetComponentInChildren<lookat>();
			Assert.Same(ModelManager.instance.activeCheckPoints()[0], compass.obj);
			Vector3 aim = compass.obj.position - compass.transform.position;
			// The compass aims at the first active checkpoint, within 30 degrees on the horizontal
			// plane.
			Assert.True(Vector3.Angle(compass.transform.forward, new Vector3(aim.x, 0f, aim.z)) < 30f);
		}

		[Fact]
		public void ThePlayerAndTheRivalWearTheirSkinsAndBoughtBootsShowTheSneakers()
		{
			Level(8);
			Assert.Same(GameInfoParser.instance.GetSkinMaterial((Characters)GameStats.GetCharacter(), (Skins)GameStats.GetSkin(GameStats.GetCharacter())),
				Player.GetComponent<PutOnClothes>().meshRenderer.material);
			// The rival wears Character2 in Skin1, whatever the player's own choice.
			Assert.Same(GameInfoParser.instance.GetSkinMaterial(Characters.Character2, Skins.Skin1),
				ModelManager.instance.EnemyTransform().GetComponent<PutOnClothes>().meshRenderer.material);
			Transform sneaker = Player.Find("SneakerLeft");
			Assert.False(sneaker.gameObject.activeSelf);
			GameStats.BoughtBoots = true;
			// ReviewInformation is called after the flag is set, and it is what shows the sneaker.
			InAppHandler.ReviewInformation();
			Assert.True(sneaker.gameObject.activeSelf);
		}

		[Fact]
		public void SteamProgressCountsThePlayersSlidesAndJumpsWithTheirTricksInTheTutorialSceneAndSavesThemAtQuit()
		{
			Tutorial();
			List<string> moves = new List<string>();
			PlayerController.ChangeAnimationEventHandler log = (who, prev, move) => moves.Add(move);
			PlayerController.onChangeAnimation += log;
			// One slide, then six jumps 1.5 s apart. Some jumps come out as tricks or dives, and
			// every one of them counts as a jump.
			Run("press Crouch", "wait 0.1", "release Crouch", "wait 1.5");
			for (int i = 0; i < 6; i++)
				Run("press Jump", "wait 0.1", "release Jump", "wait 1.5");
			PlayerController.onChangeAnimation -= log;
			// Quit saves the counts, so PlayerPrefs is read only after it.
			GameHost.Quit();
			Assert.Equal(new[] { "Slide" }, moves.Take(1));
			Assert.Equal(6, moves.Skip(1).Count(m => m == "Jump" || m == "JumpTrick0" || m == "JumpTrick1" || m == "Dive"));
			Assert.Contains(moves, m => m != "Jump" && m != "Slide");
			Assert.Equal(1, PlayerPrefs.GetInt("Achievement_SlideCount"));
			Assert.Equal(6, PlayerPrefs.GetInt("Achievement_JumpCount"));
		}

		[Fact]
		public void SteamProgressCountsASlideOnceAfterTheLoadingSceneLedBackToTheTutorial()
		{
			Tutorial();
			// GamePanel is closed and the loading scene is loaded directly; with the tutorial
			// unfinished, it leads back to the tutorial scene.
			PanelManager.Instance.ClosePanel(typeof(GamePanel));
			SceneManager.LoadScene("loading");
			EngineHook.Frame();
			Until(() => SceneManager.GetActiveScene().name == "FREERUN_GAME_UI");
			Run("wait 3", "press Crouch", "wait 0.1", "release Crouch", "wait 1.5");
			GameHost.Quit();
			// The slide is counted once, even though the tutorial scene was entered twice.
			Assert.Equal(1, PlayerPrefs.GetInt("Achievement_SlideCount"));
		}

		// ------------------------------------------------------------------ rules

		[Fact]
		public void StarsComeFromTheTimeLeftTheLeadOverTheRivalOrTheCheckpointsTaken()
		{
			Tutorial();
			// For a 90 s level, 36 = 0.4 * 90 gives 3 stars and 35.9 gives 2, while 9 = 0.1 * 90
			// gives 1 and 8.9 gives 0.
			GameInfoParser stars = GameInfoParser.instance;
			// Shares of the level: 0.1, 0.25 and 0.4 for one, two and three stars.
			Assert.Equal(new[] { 3, 3, 2, 1, 0 }, new[] { 90f, 36f, 35.9f, 9f, 8.9f }.Select(t => stars.StarForWinFromTime(t, 90f)));
			// With 5 as the first argument, 0 and 3 give 3 stars, 3.5 gives 2, 4.5 gives 1, and
			// 4.6 gives none.
			Assert.Equal(new[] { 3, 3, 2, 1, 0 }, new[] { 0f, 3f, 3.5f, 4.5f, 4.6f }.Select(e => stars.starForWinFromEnemy(5f, e)));
			// Out of 5, 2.1 checkpoints give 3 stars, 2 give 2, 1 gives 1, and 0.5 gives none.
			Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { 2.1f, 2f, 1f, 0.5f }.Select(c => stars.starForWinFromCheckPoint(c, 5f)));
		}

		[Fact]
		public void TimeRunningOutAfterTheOfferWasUsedLosesWithNoStarAndKeepsTheBestTime()
		{
			Level(9);
			// A best time of 20 s is saved before the run so the test can check that a loss keeps
			// it.
			GameStats.SetCurrentTimeFromLevel(0, 0, 2, 20f);
			Run("input Vertical 1", "wait 5");
			// With the offer marked as spent, running out of time loses at once, with no offer
			// shown.
			Inspector.Set(Game, "usedAddTime", true);
			Inspector.Set(Game, "currentTime", 0.05f);
			Run("wait 0.1");
			Assert.False(Open(typeof(AddTimePanel)));
			Assert.False(Get<bool>(Player.GetComponent<PlayerController>(), "active"));
			Assert.False(GameInfoParser.instance.GetCurrentWin());
			Assert.Equal(0, GameInfoParser.instance.GetCurrentStar());
			// The loss writes no time: the saved 20 s remains.
			Assert.Equal(20f, GameStats.GetCurrentTimeFromLevel(0, 0, 2));
		}
	}
}
