// Issue 3: the jobs of the engine stand-in, each through the game's own components, plus the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Host.Inspector;

namespace Game.Tests
{
	public class EngineJobsTests
	{
		// The stand-in's Screen reads GAME_SCREEN_WIDTH/HEIGHT once and caches them; a test drops the cache to vary them.
		static void SetScreen(string width, string height)
		{
			Environment.SetEnvironmentVariable("GAME_SCREEN_WIDTH", width);
			Environment.SetEnvironmentVariable("GAME_SCREEN_HEIGHT", height);
			foreach (string f in new[] { "s_Width", "s_Height" })
				typeof(Screen).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		// A canvas as the UI scene holds it, built on a screen of the given size: (scaler's match, reference resolution).
		static (float match, Vector2 reference) Canvas(int width, int height)
		{
			string width0 = Environment.GetEnvironmentVariable("GAME_SCREEN_WIDTH"), height0 = Environment.GetEnvironmentVariable("GAME_SCREEN_HEIGHT");
			SetScreen(width.ToString(), height.ToString());
			EngineHook.Reset();
			CanvasScaler scaler = null;
			EngineHook.Build(() =>
			{
				GameObject canvas = EngineHook.CreateUI("Canvas");
				scaler = canvas.AddComponent<CanvasScaler>();
				canvas.AddComponent<Aspects>();
				canvas.AddComponent<CanvasRedactor>().canvasScaler = scaler;
			});
			SetScreen(width0, height0);   // back to the run's own screen for the next reader
			return (scaler.matchWidthOrHeight, scaler.referenceResolution);
		}

		[Fact]
		public void TheUiFitsTheScreen()
		{
			Assert.Equal((1f, new Vector2(2436, 1125)), Canvas(2436, 1125));   // landscape iPhone X: match height
			Assert.Equal(0f, Canvas(1125, 2436).match);                         // portrait iPhone X: match width
			Assert.Equal((0f, new Vector2(2048, 1536)), Canvas(2048, 1536));   // landscape iPad: match width
			Assert.Equal((.5f, new Vector2(1920, 1080)), Canvas(1920, 1080));  // anything else: halfway

			EngineHook.Reset();
			Image image = null;
			EngineHook.Build(() =>
			{
				image = Host.Blanks.Create<Image>("Banner");
				Set(image.sprite, "m_Rect", new Rect(0, 0, 200, 100));
				image.gameObject.AddComponent<AspectRatioFitter>();
				image.gameObject.AddComponent<AspectRatioHelper>();
			});
			Assert.Equal(2f, image.GetComponent<AspectRatioFitter>().aspectRatio);
		}

		[Fact]
		public void AspectRulesSplitAtTheirThresholds()
		{
			// Aspects: only ratios strictly inside (2.15, 2.18) and (1.32, 1.34) are told apart; a portrait screen reverses the match.
			Assert.Equal(.5f, Canvas(2150, 1000).match);
			Assert.Equal(1f, Canvas(2160, 1000).match);
			Assert.Equal(1f, Canvas(1000, 1330).match);
			Assert.Equal(.5f, Canvas(1000, 1340).match);
			// CanvasRedactor: each bucket's upper bound is included; portrait always takes 4:3.
			Assert.Equal(new Vector2(2048, 1536), Canvas(1400, 1000).reference);
			Assert.Equal(new Vector2(1920, 1280), Canvas(1401, 1000).reference);
			Assert.Equal(new Vector2(1920, 1080), Canvas(1800, 1000).reference);
			Assert.Equal(new Vector2(2436, 1125), Canvas(1801, 1000).reference);
			Assert.Equal(new Vector2(2048, 1536), Canvas(1080, 1920).reference);
		}

		[Fact]
		public void PressedElementsChangeAndComeBack()
		{
			EngineHook.Reset();
			GameObject button = null; PressColor color = null; PressPosition position = null;
			EngineHook.Build(() =>   // as a scene: OnEnable takes the resting place that the layout set
			{
				button = EngineHook.CreateUI("Button");
				button.AddComponent<Image>();
				color = button.AddComponent<PressColor>();
				color.canvasGroup = button.AddComponent<CanvasGroup>();
				position = button.AddComponent<PressPosition>();
				position.delta = new Vector3(0, 10, 0);
				((RectTransform)button.transform).anchoredPosition3D = new Vector3(5, 50, 0);
			});
			EngineHook.Frame();
			Image image = button.GetComponent<Image>();
			RectTransform rect = (RectTransform)button.transform;
			PointerEventData pointer = new PointerEventData(null);
			color.OnPointerDown(pointer);
			position.OnPointerDown(pointer);
			position.OnPointerDown(pointer);   // a second down before an up does not push it further
			Assert.Equal(color.Pressed, image.color);
			Assert.Equal(.2f, button.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(new Vector3(5, 40, 0), rect.anchoredPosition3D);

			color.OnPointerUp(pointer);
			position.OnPointerUp(pointer);
			Assert.Equal(Color.white, image.color);
			Assert.Equal(1f, button.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(new Vector3(5, 50, 0), rect.anchoredPosition3D);
		}

		[Fact]
		public void LoadingLabelAndSpinnerAnimateAsFramesPass()
		{
			EngineHook.Reset();
			Text label = Host.Blanks.Create<Text>("Loading");
			label.text = "Loading";
			label.gameObject.AddComponent<NULoadingLabel>();
			NURotator spinner = Host.Blanks.Create<NURotator>("Spinner");
			spinner.SpeedVector = new Vector3(0, 0, 90);

			List<string> seen = new List<string>();
			for (int i = 0; i < 120; i++)
			{
				EngineHook.Frame();
				if (seen.Count == 0 || seen[seen.Count - 1] != label.text)
					seen.Add(label.text);
			}
			Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading...", "Loading", "Loading." }, seen.GetRange(0, 6));
			// 120 frames of 0.02 s at 90 degrees a second: 216 degrees about z.
			Assert.Equal(216f, spinner.transform.localEulerAngles.z, 1);
		}

		static BoxCollider Box(string name, Vector3 center, Vector3 size)
		{
			BoxCollider box = new GameObject(name).AddComponent<BoxCollider>();
			box.transform.position = center;
			box.size = size;
			return box;
		}

		static WallDetector Wall()
		{
			WallDetector wall = new GameObject("WallDetector").AddComponent<WallDetector>();
			wall.targetLayers = 1;   // Default
			return wall;
		}

		[Fact]
		public void WallAndCeilingAreSensed()
		{
			EngineHook.Reset();
			TopDetector top = Host.Blanks.Create<TopDetector>("TopDetector", null, false);
			top.halfExtents = new Vector3(.2f, .2f, .2f);
			Set(top, "mask", (LayerMask)1);
			Transform head = Get<Transform>(top, "boneHead");
			head.position = new Vector3(10, 1.7f, 0);
			EngineHook.Frame();
			Assert.False(top.IsCheck);
			BoxCollider ceiling = Box("Ceiling", new Vector3(10, 2f, 0), new Vector3(2, .5f, 2));
			EngineHook.Frame();
			Assert.True(top.IsCheck);
			ceiling.gameObject.SetActive(false);
			EngineHook.Frame();
			Assert.False(top.IsCheck);

			// With its own defaults (rays 0.3 apart, the same as its sensitivity): the face is measured horizontally.
			Box("Wall", new Vector3(0, 2, 2), new Vector3(4, 4, 1));   // 4 high, its face 1.5 ahead
			WallDetector wall = Wall();
			wall.Check();
			Assert.Equal(3f, wall.TopHeight, 2);   // the top ray, at 0.3 + 9 * 0.3
			Assert.True(wall.isCheck);
		}

		[Fact]
		public void WallDetectorTellsNoWallFromALowWall()
		{
			EngineHook.Reset();
			WallDetector wall = Wall();
			wall.Check();
			Assert.False(wall.isCheck);
			Assert.Equal(-1f, wall.TopHeight);   // nothing ahead

			BoxCollider low = Box("Low", new Vector3(0, 1, 2), new Vector3(4, 2, 1));   // 2 high: rays up to 1.8 hit
			wall.Check();
			Assert.False(wall.isCheck);
			Assert.Equal(1.8f, wall.TopHeight, 2);

			low.transform.position = new Vector3(0, .5f, 2);   // 1 high: six misses in a row end the scan as no wall
			low.size = new Vector3(4, 1, 1);
			wall.Check();
			Assert.Equal(-1f, wall.TopHeight);

			low.transform.position = new Vector3(0, 1.25f, 2);   // 2.5 high (rays up to 2.4 hit) with a taller wall 1 further back:
			low.size = new Vector3(4, 2.5f, 1);                  // the face ends at the first ray that jumps back
			Box("Behind", new Vector3(0, 2, 3), new Vector3(4, 4, 1));
			wall.Check();
			Assert.Equal(2.4f, wall.TopHeight, 2);
			Assert.False(wall.isCheck);
		}

		[Fact]
		public void AnObstacleAheadIsMeasuredAndTheGroundJustBeforeItKept()
		{
			EngineHook.Reset();
			GameObject body = new GameObject("Player");
			body.tag = "Player";
			body.layer = 8;   // the characters' layer, outside the scan's mask
			body.transform.position = new Vector3(0, 0, 10);
			ObjectDetector detector = body.AddComponent<ObjectDetector>();
			detector.character = body.AddComponent<Character>();
			detector.character.rb = body.AddComponent<Rigidbody>();
			detector.characterCollider = body.AddComponent<CapsuleCollider>();
			detector.objectDetectorSettings = ScriptableObject.CreateInstance<ObjectDetectorSettings>();
			// The ground and a box 1 high, its face 1.6 ahead, both end 0.05 left of the running line: the left side probe misses.
			Box("Ground", new Vector3(5, -.5f, 15), new Vector3(10.1f, 1, 20));
			Box("Box", new Vector3(5, .5f, 12.1f), new Vector3(10.1f, 1, 1));
			detector.Check();
			Assert.Equal(1f, detector.TopHeight, 2);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 11.5f), detector.targetHit.point) < .01f, "target: " + detector.targetHit.point);   // the last probe before the rise
		}

		[Fact]
		public void CompassArrowTurnsToItsTargetAndFades()
		{
			EngineHook.Reset();
			new GameObject("Player").tag = "Player";
			GameObject target = new GameObject("Checkpoint");
			target.transform.position = new Vector3(10, 0, 0);
			lookat arrow = null;
			EngineHook.Build(() =>
			{
				arrow = Host.Blanks.Create<lookat>("Arrow", null, false);
				arrow.obj = target.transform;
			});
			Material material = Get<Material>(arrow, "arrowMaterial");
			material.color = new Color(1, 1, 1, 0);
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				EngineHook.Run(1f);
				Assert.True(Vector3.Distance(Vector3.right, arrow.transform.forward) < .01f);
				Assert.InRange(material.color.a, .45f, .55f);   // half way in after 1 of 2 seconds

				UnityEngine.Object.Destroy(target);
				EngineHook.Run(.5f);
				Assert.InRange(material.color.a, .2f, .3f);
				Assert.True(Vector3.Distance(Vector3.right, arrow.transform.forward) < .01f);   // keeps its last aim
			}
			finally { Console.SetOut(console); }
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AnEffectStopsTheAnimatorsItPlays()
		{
			EngineHook.Reset();
			ParticleEffect effect = Host.Blanks.Create<ParticleEffect>("Effect", null, false);
			Animator animator = new GameObject("Flash").AddComponent<Animator>();
			effect.animatorState.Add(animator);
			effect.Play();
			Assert.True(effect.isPlaying());
			effect.Stop();
			Assert.False(animator.GetBool("Play"));
			Assert.False(effect.isPlaying());
		}

		[Fact]
		public void LadderBoundsArePlacedOrHiddenOnEnable()
		{
			EngineHook.Reset();
			GameObject ladder = new GameObject("Ladder");
			ladder.SetActive(false);   // enabled below, once its inspector values are in
			LadderBound bounds = ladder.AddComponent<LadderBound>();
			Host.Blanks.Fill(bounds);
			Transform top = new GameObject("Top").transform, bottom = new GameObject("Bottom").transform;
			top.SetParent(ladder.transform, false); bottom.SetParent(ladder.transform, false);
			top.localPosition = new Vector3(1, 9, 1);
			object topBound = Get<object>(bounds, "topBound"), bottomBound = Get<object>(bounds, "bottomBound");
			Set(topBound, "bound", top);
			Set(topBound, "position", 3.5f);
			Set(bottomBound, "bound", bottom);
			Set(bottomBound, "active", false);

			ladder.SetActive(true);
			Assert.Equal(new Vector3(0, 3.5f, 0), top.localPosition);
			Assert.Equal(new Vector3(2, .04f, 2), top.localScale);
			Assert.False(bottom.gameObject.activeSelf);

			ladder.SetActive(false);
			Set(topBound, "active", false);
			Set(bottomBound, "active", true);
			ladder.SetActive(true);
			Assert.False(top.gameObject.activeSelf);
			Assert.True(bottom.gameObject.activeSelf);
			Assert.Equal(new Vector3(0, .6f, 0), bottom.localPosition);
		}
	}
}
