// Issue 6: start to the menu, locations, missions and levels, play from the menu, settings, exit and notices,
// pause; each job run with the host's typed commands and read back through `look`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UIManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Collects everything the commands write. Its text keeps growing across commands until
		/// Look clears it, so any other read of it would also hold the output of earlier commands.
		/// </summary>
		StringWriter screen = new StringWriter();
		/// <summary>
		/// Stays null until a test starts the game, then is replaced on each start. StartInMenu
		/// makes it after the menu is up; the first test makes it right after Boot so that Look can
		/// read the loading panel.
		/// </summary>
		Commands commands;

		/// <summary>Starts on a save whose tutorial is done (plus the given int prefs) and waits for the menu; the
		/// offer that the first menu shows on top is closed.</summary>
		void StartInMenu(string ints = "")
		{
			// Nothing here waits for MenuPanel: the tests that follow count on the 3 seconds run
			// after the boot scene hands on being enough for the loading scene to route the save
			// to the menu.
			GameHost.Start(FinishedTutorial(ints), 3f);
			commands = new Commands(screen);
			// The tests that follow expect taps and Escape to reach MenuPanel, so the offer opened
			// over the first menu is closed by type.
			PanelManager.Instance.ClosePanel(typeof(FullScreenOfferPanel));
		}

		/// <summary>A new save whose tutorial is done, plus the given int prefs.</summary>
		static string FinishedTutorial(string ints)
		{
			string dir = Directory.CreateTempSubdirectory("game-save").FullName;
			// The fragment is spliced in raw after TutorialComplete:1, so callers pass text that
			// begins with a comma. For example, ,"PayScores":250 gives
			// {"ints":{"TutorialComplete":1,"PayScores":250}}.
			File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"ints\":{\"TutorialComplete\":1" + ints + "}}");
			return dir;
		}

		string Look()
		{
			// The buffer is cleared first so the returned text is this look's output alone.
			screen.GetStringBuilder().Clear();
			commands.Run("look");
			return screen.ToString();
		}

		[Fact]
		public void AFinishedTutorialStartsInTheMenuWithLocationsStarsAndRespectAndAFreshSaveInTheTutorial()
		{
			// A save with no prefs file has no finished tutorial, so the game lands in the
			// tutorial scene instead of the menu.
			GameHost.Start(seconds: 3f);
			Assert.Equal("FREERUN_GAME_UI", SceneManager.GetActiveScene().name);

			// The boot scene hands on to the loading scene, which routes to the menu; the loading text's dots grow.
			GameHost.Boot(FinishedTutorial(",\"PayScores\":250"));
			// Made before the hand-off so that Look can already read LoadingPanel while it is
			// showing.
			commands = new Commands(screen);
			List<string> scenes = new List<string>();
			Action<Scene, Scene> changed = (from, to) => scenes.Add(to.name);
			// The handler is subscribed before any frame runs, so the recorded list begins with
			// the loading scene. It is removed again before the asserts.
			SceneManager.activeSceneChanged += changed;
			Until(() => Open(typeof(LoadingPanel)));
			string loading = Look();
			EngineHook.Run(0.4f);
			// Only the first line holding "loading: " is compared between two looks taken 0.4 s
			// apart; its dots must have changed in that time.
			Assert.NotEqual(loading.Split('\n').First(l => l.Contains("loading: ")), Look().Split('\n').First(l => l.Contains("loading: ")));
			Until(() => Open(typeof(MenuPanel)));
			EngineHook.Run(0.5f);
			SceneManager.activeSceneChanged -= changed;
			// Only the first two scene changes are checked: from boot to loading, and from loading
			// to the menu.
			Assert.Equal(new[] { "loading", "Menu" }, scenes.Take(2));
			string look = Look();
			// A 1920x1080 screen falls in the 16:9 bucket, so the canvas takes that reference and
			// the halfway match.
			Has("screen: 1920x1080, canvas reference 1920x1080, match 0.5", look);
			Has("gui: FPS: 50 (50-50)", look);
			Has("location0.name: Downtown", look);
			// Each location shows 18 stars and the total is 90; on a new save every count is 0.
			Has("location3.stars: star 0/18", look);
			Has("totalStars: star 0/90", look);
			// The 250 comes from the PayScores pref written into the save.
			Has("respect: 250", look);
			Has("location0.selected: selected", look);
		}

		[Fact]
		public void LocationButtonsSelectShowTheStateAndASecondTapGoesOnOrAsksForVip()
		{
			// Only mission 1 of location 1 is made available; location 2 gets no pref and needs
			// VIP.
			StartInMenu(",\"Location1Stage0Level1Available\":1");
			commands.Run("tap location2");
			// A first tap only selects the location: the selected location becomes 2 while the
			// current one stays 0.
			Assert.Equal(2, GameStats.GetSelectLocation());
			Assert.Equal(0, GameStats.GetLocation());
			string look = Look();
			Has("locationCondition: Get the VIP pack to open this location", look);
			Has("vipPrice:", look);
			Assert.DoesNotContain("startButtonName", look);

			// A second tap on the VIP location starts the purchase path. Once every internet check
			// is done, no waiting panel may remain and VIP must stay unbought. NoInternetPanel is
			// closed so it does not cover the next taps.
			commands.Run("tap location2");
			Until(() => AMEvents.Internet.PendingChecks == 0);
			Assert.False(Open(typeof(WaitingPanel)));
			Assert.Equal(0, GameStats.GetBoughtPurchase(GameStats.VipID));
			PanelManager.Instance.ClosePanel(typeof(NoInternetPanel));

			// An open location becomes current on its first tap. A second tap on the current
			// location opens StagePanel.
			commands.Run("tap location1");
			Assert.Equal(1, GameStats.GetLocation());
			look = Look();
			Has("locationName: Harbor", look);
			Has("startButtonName: START", look);
			commands.Run("tap location1");
			Assert.True(Open(typeof(StagePanel)));
			Has("priceRespect: respect 1 500", Look());
		}

		[Fact]
		public void MissionsAndLevelsSelectUnlockWithRespectOrAnAdAndEscapeToTheMenu()
		{
			StartInMenu();
			// Without an available level, the stage button leads to LoadingPanel instead of
			// StagePanel.
			commands.Run("click MenuPanel.OpenStageScreen");
			Assert.True(Open(typeof(LoadingPanel)));

			// A new start on a new save, with a level available and 600 respect to spend.
			StartInMenu(",\"Location0Stage0Level1Available\":1,\"PayScores\":600");
			commands.Run("click MenuPanel.OpenStageScreen");
			Assert.True(Open(typeof(StagePanel)));
			commands.Run("tap levelButton 8");
			// The 0.2 s lets the selection settle before GameStats and the panel are read.
			EngineHook.Run(0.2f);
			Assert.Equal(1, GameStats.GetSelectLevel(0));
			string look = Look();
			Has("levelName: CHECKPOINT RUN", look);
			Has("levelCondition: Best lead over the rival", look);

			commands.Run("click StagePanel.UnSelectLevel");
			Has("locationName: DOWNTOWN", Look());

			// Buying mission 2 costs 500 respect: 600 - 500 leaves the 100 checked next.
			commands.Run("tap unlockButton 2");
			Assert.True(GameStats.GetBoughtStage(0, 1));
			Assert.Equal(100, GameStats.GetRespect());
			Has("respect: 100", Look());
			// With 100 respect, mission 3 is not bought. Either the shop or the no-internet notice
			// may open, so both are accepted and both are closed.
			commands.Run("tap unlockButton 1");
			Assert.False(GameStats.GetBoughtStage(0, 2));
			Assert.True(Open(typeof(ShopPanel)) || Open(typeof(NoInternetPanel)));
			PanelManager.Instance.ClosePanel(typeof(ShopPanel));
			PanelManager.Instance.ClosePanel(typeof(NoInternetPanel));

			commands.Run("tap levelButton 5");
			Has("lockedLevelName: CHECKPOINT RUN", Look());
			// The reward does not arrive on the same frame, so frames run until level 1 of mission
			// 1 turns available.
			commands.Run("click StagePanel.CallReward");
			Until(() => GameStats.GetAvailableLevel(0, 1, 1));
			Has("levelName: CHECKPOINT RUN", Look());

			// 1100 respect is enough for mission 3, so tapping levelButton 1 buys it and its
			// unlock label goes away.
			GameStats.SetRespect(1100);
			commands.Run("tap levelButton 1");
			Assert.True(GameStats.GetBoughtStage(0, 2));
			Assert.DoesNotContain("UNLOCK MISSION 3", Look());

			commands.Run("escape");
			Assert.True(Open(typeof(MenuPanel)));
		}

		[Fact]
		public void FreeRunFromTheMenuLoadsTheLocationsLevelAndOpensGamePanel()
		{
			// Both location prefs point to location 1, so free run loads that location's level
			// scene, Game1.
			StartInMenu(",\"CurrentLocation\":1,\"SelectLocation\":1");
			commands.Run("click MenuPanel.OpenFreeRunScreen");
			Assert.True(Open(typeof(LoadingPanel)));
			Has("logo: PARKOUR", Look());
			EngineHook.Run(4f);
			Assert.Equal("Game1", SceneManager.GetActiveScene().name);
			Assert.True(GameStats.GetFreeRunMode());
			Assert.True(Open(typeof(GamePanel)), Look());
		}

		[Fact]
		public void SettingsShowTheSavedValuesApplyAndSaveASlideOpenThePolicyAndClose()
		{
			StartInMenu();
			// The volume is changed after start and must show when the panel opens. The music
			// volume stays at its 0.5 default.
			GameStats.SetSoundVolume(0.4f);
			commands.Run("click MenuPanel.OpenSettingsScreen");
			string look = Look();
			Has("soundSlider.value: 0.4", look);
			Has("musicSlider.value: 0.5", look);
			Transform options = PanelManager.Instance.GetPanel(typeof(OptionsPanel)).transform;
			// When no offers version is known, the label must be empty.
			Assert.Equal(GccParser.Instance.OffersVersion ?? "", options.Find("configVersion").GetComponent<UnityEngine.UI.Text>().text);

			commands.Run("slide musicSlider 0.3");
			Assert.Equal(0.3f, GameStats.GetMusicVolume(), 3);
			// The music source is a non-public field, read by reflection, so the test can check
			// that the slide reached the playing audio as well as GameStats.
			AudioSource music = (AudioSource)typeof(AudioManager).GetField("musicSource", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(AudioManager.Instance);
			Assert.Equal(0.3f, music.volume, 3);
			commands.Run("slide sensitivityXSlider 0.8");
			Assert.Equal(0.8f, GameStats.GetSensitivityXVolume(), 3);

			commands.Run("click OptionsPanel.OpenURL");
			// The link is recorded by EngineHook, so the test compares the URL instead of opening
			// a browser.
			Assert.Equal(AMEvents.Policy.GetPrivacyUrl(), EngineHook.LastOpenedUrl);
			commands.Run("click OptionsPanel.CloseSettingsScreen");
			Assert.False(Open(typeof(OptionsPanel)));
			commands.Run("click MenuPanel.OpenSettingsScreen");
			// Escape must close the settings in the same way as the close button, leaving
			// MenuPanel open.
			commands.Run("escape");
			Assert.False(Open(typeof(OptionsPanel)));
			Assert.True(Open(typeof(MenuPanel)));
		}

		[Fact]
		public void ExitAsksFirstAndAFailedInternetCheckSwapsWaitingForNoInternet()
		{
			// Port 9 on this machine is meant to give no answer. The variable is cleared in
			// finally even if the start throws, and it is already cleared before BuyClick, yet the
			// check is still expected to fail.
			Environment.SetEnvironmentVariable("GAME_CONNECTIVITY_URL", "http://127.0.0.1:9/none");
			try
			{
				StartInMenu();
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_CONNECTIVITY_URL", null);
			}
			commands.Run("click MenuPanel.BuyClick");
			// Right after the click, either panel may be on top, depending on whether the check
			// has failed yet.
			Assert.True(Open(typeof(WaitingPanel)) || Open(typeof(NoInternetPanel)));
			Until(() => AMEvents.Internet.PendingChecks == 0);
			Assert.False(Open(typeof(WaitingPanel)));
			Has("message: No internet connection", Look());
			commands.Run("click NoInternetPanel.Close");
			Assert.False(Open(typeof(NoInternetPanel)));

			commands.Run("click MenuPanel.Exit");
			Has("question: Exit the game?", Look());
			commands.Run("click ExitPanel.Close");
			Assert.False(Open(typeof(ExitPanel)));
			// Closing the question keeps the game running; only ExitPanel.Exit sets Done.
			Assert.False(commands.Done);
			commands.Run("click MenuPanel.Exit");
			commands.Run("click ExitPanel.Exit");
			Assert.True(commands.Done);
		}

		[Fact]
		public void PauseShowsTheModeStopsTimeAndResumeRestartSettingsAndMenuWork()
		{
			StartInMenu();
			commands.Run("click MenuPanel.OpenFreeRunScreen");
			EngineHook.Run(4f);
			commands.Run("click GamePanel.OpenPauseScreen");
			Assert.Equal(0f, Time.timeScale);
			string look = Look();
			Has("modeName: Free run", look);
			Has("modeDescription: Run the location freely", look);
			commands.Run("click PausePanel.OpenSettingsScreen");
			Assert.True(Open(typeof(OptionsPanel)));
			commands.Run("escape");
			commands.Run("click PausePanel.ResumeGame");
			Assert.False(Open(typeof(PausePanel)));
			Assert.Equal(1f, Time.timeScale);

			commands.Run("click GamePanel.OpenPauseScreen");
			commands.Run("click PausePanel.RestartGame");
			Assert.True(Open(typeof(LoadingPanel)));
			EngineHook.Run(4f);
			Assert.Equal("Game0", SceneManager.GetActiveScene().name);
			Assert.True(Open(typeof(GamePanel)));

			GameStats.SetFreeRunMode(false);
			commands.Run("click GamePanel.OpenPauseScreen");
			Assert.Contains("modeName: " + GameInfoParser.instance.GetModeName(0, GameStats.GetStage(0), GameStats.GetLevel(0)), Look());
			commands.Run("click PausePanel.OpenMenuScreen");
			EngineHook.Run(4f);
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.True(Open(typeof(MenuPanel)));
		}
	}
}
