// Issue 9: results, double reward, roulette, characters, skins, trial character and the profile header,
// driven as the player does: the host's typed commands (click, escape, a tap on a named button).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using UIManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameHost;

namespace Game.Tests
{
	/// <summary>
	/// xUnit builds a new instance per test, but the game's statics are shared, so Dispose puts
	/// back the menu, no-trial state.
	/// </summary>
	public class ResultsTests : IDisposable
	{
		/// <summary>
		/// Collects what the host commands print; no test reads it.
		/// </summary>
		readonly StringWriter output = new StringWriter();

		/// <summary>The game's statics outlive a test: leave them as the first start leaves them (menu, no trial).</summary>
		public void Dispose()
		{
			GameStats.inMenu = true;
			GameStats.tryGame = 0;
			GameStats.tryCharacter = 0;
			GameStats.tryCharacterActive = false;
			Time.timeScale = 1f;
		}
		/// <summary>Starts on the menu (tutorial done) with the given respect, no offer due, no trial running.</summary>
		static void Boot(int respect = 0, bool internet = true)
		{
			// When an earlier Boot in the same test left a PanelManager, this waits until no
			// internet check is pending before starting again.
			if (PanelManager.Instance != null)
				Until(() => AMEvents.Internet.PendingChecks == 0);
			string save = Directory.CreateTempSubdirectory("game-save").FullName;
			// PayScores carries the starting respect; respect 100, for example, writes
			// "PayScores":100.
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"TutorialComplete\":1,\"PayScores\":" + respect + "}}");
			// A banner timer an hour ahead is what the summary calls no offer due.
			GameStats.TimerForAllBanner = DateTime.UtcNow.AddHours(1);
			GameStats.tryGame = 0;
			GameStats.tryCharacter = 0;
			GameStats.tryCharacterActive = false;
			GameHost.Start(save, 3f);
			// The URL is set after Start, so every later internet check in the test goes to the
			// online or the offline address.
			InternetManager.Instance.SetURL(internet ? GameHost.Online : GameHost.Offline);
		}

		void Run(string line)
		{
			// A new Commands object is used for each line, all writing to the same output.
			new Commands(output).Run(line);
		}

		static T Panel<T>() where T : Panel
		{
			return (T)PanelManager.Instance.GetPanel(typeof(T));
		}

		static string TextOf<T>(string name) where T : Panel
		{
			// First throws when no Text child has the name, so a missing label fails the test.
			return Panel<T>().GetComponentsInChildren<Text>().First(t => t.gameObject.name == name).text;
		}

		static bool Shown<T>(string name) where T : Panel
		{
			// GetComponentsInChildren skips inactive objects by default, so Shown is true only for
			// an active object.
			return Panel<T>().GetComponentsInChildren<Transform>().Any(t => t.gameObject.name == name);
		}

		/// <summary>What GamePanel does when a level of location 0, stage 0 ends: the result, then ResultPanel.</summary>
		static void FinishLevel(int level, bool win, int star)
		{
			GameStats.SetLevel(0, level);
			GameInfoParser.instance.SetCurrentWin(win);
			// A loss always records 0 stars, whatever star count is passed.
			GameInfoParser.instance.SetCurrentStar(win ? star : 0);
			PanelManager.Instance.OpenCooperativePanel(typeof(ResultPanel), PanelPosition.Last);
		}

		[Fact]
		public void AWinShowsStarsAddsRespectAndExperienceLevelsUpAndNextPlaysTheNextLevel()
		{
			Boot();
			GameInfoParser g = GameInfoParser.instance;
			// Starting one point short of level 1's total means the win levels up, leaving
			// GainExperience(1) - 1; with a total of 100 and a gain of 30, for example, 99 becomes
			// 129, which is level 2 with 29.
			GameStats.SetProfileExp(g.TotalExperience(1) - 1);
			int respect = g.GetModeRespect(0, 0, 1, 2);
			FinishLevel(1, true, 2);
			Assert.Equal("Completed", TextOf<ResultPanel>("result"));
			Assert.True(Shown<ResultPanel>("star2") && !Shown<ResultPanel>("star3") && Shown<ResultPanel>("nextButton") && !Shown<ResultPanel>("retryButton"));
			Assert.Equal(respect, GameStats.GetRespect());
			Assert.Equal(2, GameStats.GetProfileLevel());
			Assert.Equal(g.GainExperience(1) - 1, GameStats.GetProfileExp());
			Assert.Equal("lvlUp", AudioManager.Instance.LastPlayed.name);
			Assert.Equal(2, GameStats.GetStarForLevel(0, 0, 1));
			Assert.True(GameStats.GetAvailableLevel(0, 0, 2));
			EngineHook.Run(3f);
			// The gained-respect label is read only after 3 s of run time.
			Assert.Equal("+" + respect, TextOf<ResultPanel>("respectGained"));

			Run("tap nextButton");
			Assert.Equal(2, GameStats.GetLevel(0));
			Assert.False(GameStats.inMenu);
			Assert.True(Open(typeof(LoadingPanel)) && !Open(typeof(ResultPanel)));
		}

		[Fact]
		public void ALossGivesHalfTheExperienceAndNoRespectRestartReplaysSettingsAndEscapeGoToTheMenu()
		{
			Boot();
			FinishLevel(1, false, 0);
			Assert.Equal("Failed", TextOf<ResultPanel>("result"));
			Assert.True(Shown<ResultPanel>("retryButton") && !Shown<ResultPanel>("nextButton") && !Shown<ResultPanel>("star1"));
			Assert.Equal(0, GameStats.GetRespect());
			// A loss gives half the level's experience, rounded by Mathf.RoundToInt; a gain of 25,
			// for example, gives 12.5, which rounds to 12.
			Assert.Equal(Mathf.RoundToInt(GameInfoParser.instance.GainExperience(1) / 2f), GameStats.GetProfileExp());
			Assert.False(GameStats.GetAvailableLevel(0, 0, 2));

			Run("click ResultPanel.OpenSettingsScreen");
			// Settings opens over the result screen, so both panels are open at once.
			Assert.True(Open(typeof(OptionsPanel)) && Open(typeof(ResultPanel)));
			PanelManager.Instance.ClosePanel(typeof(OptionsPanel));
			Run("tap retryButton");
			Assert.True(Open(typeof(LoadingPanel)));
			Assert.False(GameStats.inMenu);
			Assert.Equal(1, GameStats.GetLevel(0));

			FinishLevel(1, false, 0);
			// Escape on the result screen returns to the menu through the loading panel.
			Run("escape");
			Assert.True(GameStats.inMenu && Open(typeof(LoadingPanel)));
		}

		[Fact]
		public void TheDoubleRewardGivesTheRespectAndExperienceOnceMoreAndNothingOffline()
		{
			Boot();
			FinishLevel(1, true, 3);
			int respect = GameStats.GetRespect();
			int exp = GameStats.GetProfileExp();
			Run("tap doubleRewardButton");
			// The reward arrives asynchronously, so the test waits for respect to double; the
			// button is then hidden, and 2 more seconds add nothing.
			Until(() => GameStats.GetRespect() == 2 * respect);
			Assert.Equal(2 * exp, GameStats.GetProfileExp());
			Assert.False(Shown<ResultPanel>("doubleRewardButton"));
			EngineHook.Run(2f);
			Assert.Equal(2 * respect, GameStats.GetRespect());

			Boot(internet: false);
			FinishLevel(1, true, 3);
			respect = GameStats.GetRespect();
			Run("click ResultPanel.CallReward");
			Until(() => Open(typeof(NoInternetPanel)));
			EngineHook.Run(2f);
			// Offline, the reward call ends on the no-internet panel and respect stays as it was.
			Assert.Equal(respect, GameStats.GetRespect());
		}

		[Fact]
		public void TheRouletteOpensAfterTheAdSpinsToAPrizeOfTheSettingsAndCollectAddsIt()
		{
			Boot(respect: 100);
			Run("click MenuPanel.OpenRouletteScreen");
			Until(() => Open(typeof(BonusPanel)));
			Run("click BonusPanel.Activate");
			Assert.False(Shown<BonusPanel>("rouletteButton"));
			Until(() => Open(typeof(BonusWinPanel)));
			int up = GameStats.currentBonusUpSettings.value, down = GameStats.currentBonusDownSettings.value;
			Assert.Contains(up, new[] { 10, 25, 50, 100 });
			Assert.Contains(down, new[] { 1, 2, 3 });
			// The prize is the up value times the down multiplier; 25 with x3, for example, shows
			// "+75".
			Assert.Equal("+" + up * down, TextOf<BonusWinPanel>("prize"));
			Run("tap collectButton");
			Assert.Equal(100 + up * down, GameStats.GetRespect());
			// A second tap on collect adds nothing more.
			Run("tap collectButton");
			EngineHook.Run(2f);
			Assert.Equal(100 + up * down, GameStats.GetRespect());
			Assert.False(Open(typeof(BonusPanel)) || Open(typeof(BonusWinPanel)));
		}

		[Fact]
		public void TheReelsHoldPrizesAtTheirSettingsOddsAndSpinToTheEndWhileTheGameIsPaused()
		{
			Boot();
			// The arrays are sized so each value indexes them directly: up values reach 100 and
			// down values reach 3.
			int[] ups = new int[101], downs = new int[4];
			for (int i = 0; i < 100; i++)
			{
				PanelManager.Instance.OpenCooperativePanel(typeof(BonusPanel), PanelPosition.Last);
				foreach (RespectBonusUpInfoPanel bar in Panel<BonusPanel>().GetComponentsInChildren<RespectBonusUpInfoPanel>())
					ups[bar.GetBonusUpSettings().value]++;
				foreach (RespectBonusDownInfoPanel bar in Panel<BonusPanel>().GetComponentsInChildren<RespectBonusDownInfoPanel>())
					downs[bar.GetBonusDownSettings().value]++;
				PanelManager.Instance.ClosePanel(typeof(BonusPanel));
			}
			// The host's weights: 40, 30, 20, 10 for 10, 25, 50, 100 up; 60, 30, 10 for x1, x2, x3 down; 900 bars each.
			Assert.All(new[] { (10, .4), (25, .3), (50, .2), (100, .1) }, w => Assert.InRange(ups[w.Item1] / 900.0, w.Item2 - .05, w.Item2 + .05));
			Assert.All(new[] { (1, .6), (2, .3), (3, .1) }, w => Assert.InRange(downs[w.Item1] / 900.0, w.Item2 - .05, w.Item2 + .05));

			PanelManager.Instance.OpenCooperativePanel(typeof(BonusPanel), PanelPosition.Last);
			// With time scale 0, the spin must still reach the win panel.
			Time.timeScale = 0f;
			Run("click BonusPanel.Activate");
			Until(() => Open(typeof(BonusWinPanel)));
		}

		[Fact]
		public void CharactersCompareStatsBuyWithRespectOrOpenTheShopSelectAndStart()
		{
			Boot(respect: 1600);
			PanelManager.Instance.OpenPanel(typeof(CharacterPanel), PanelPosition.Last);
			Run("click CharacterPanel.SetPage 2");
			Assert.Equal("Rico", TextOf<CharacterPanel>("characterName"));
			DataInfoPanel speed = Panel<CharacterPanel>().GetComponentsInChildren<DataInfoPanel>().First();
			Assert.Equal("2/10", speed.textProgress.text);
			// Green longer than the base bar and no red shows Rico's speed compared against the
			// current character as higher.
			Assert.True(speed.progressGreen.fillAmount > speed.progress.fillAmount && speed.progressRed.fillAmount == 0f);
			Run("tap mainButton");
			// 1600 respect does not buy page 2, so the main button opens the shop, or the
			// no-internet panel when offline.
			Assert.True(Open(typeof(ShopPanel)) || Open(typeof(NoInternetPanel)));
			Assert.False(GameStats.GetBoughtCharacter(2));
			PanelManager.Instance.ClosePanel(typeof(ShopPanel));
			PanelManager.Instance.ClosePanel(typeof(NoInternetPanel));

			Run("click CharacterPanel.SetPage 1");
			Run("tap mainButton");
			Assert.True(GameStats.GetBoughtCharacter(1));
			Assert.Equal(1, GameStats.GetCharacter());
			// 1600 - 100 shows that page 1's character costs 1500 here.
			Assert.Equal(100, GameStats.GetRespect());
			Run("click CharacterPanel.SetPage 0");
			speed = Panel<CharacterPanel>().GetComponentsInChildren<DataInfoPanel>().First();
			// Now that character 1 is owned, page 0's speed is compared against it and shows red.
			Assert.True(speed.progressRed.fillAmount > speed.progress.fillAmount && speed.progressGreen.fillAmount == 0f);
			Assert.Equal(3, Panel<CharacterPanel>().GetComponentsInChildren<DataInfoPanel>().Length);
			Run("tap portrait0");
			Assert.Equal(0, GameStats.GetCharacter());
			Run("tap mainButton");
			Assert.True(Open(typeof(LoadingPanel)) && !GameStats.inMenu);
		}

		[Fact]
		public void SkinsPreviewWearABoughtOneBuyWithRespectOrOpenTheShop()
		{
			Boot(respect: 500);
			PanelManager.Instance.OpenPanel(typeof(CustomizePanel), PanelPosition.Last);
			Run("tap skin2");
			// Tapping an unbought skin only previews it: the selected skin is 2 while the worn
			// skin stays 0.
			Assert.Equal(2, GameStats.GetSelectSkin(0));
			Assert.Equal(0, GameStats.GetSkin(0));
			Run("tap mainButton");
			Assert.True(Open(typeof(ShopPanel)) || Open(typeof(NoInternetPanel)));
			Assert.False(GameStats.GetBoughtSkin(0, 2));
			PanelManager.Instance.ClosePanel(typeof(ShopPanel));
			PanelManager.Instance.ClosePanel(typeof(NoInternetPanel));

			Run("tap skin1");
			Run("tap mainButton");
			Assert.True(GameStats.GetBoughtSkin(0, 1));
			Assert.Equal(1, GameStats.GetSkin(0));
			// 500 - 100 shows that skin 1 costs 400 here.
			Assert.Equal(100, GameStats.GetRespect());
			Run("tap skin0");
			Run("tap skin0");
			Assert.Equal(0, GameStats.GetSkin(0));
			Run("tap skin1");
			Run("tap skin1");
			Assert.Equal(1, GameStats.GetSkin(0));
			Run("escape");
			Assert.True(Open(typeof(CharacterPanel)));

			Run("click CharacterPanel.OpenCustomizeScreen");
			Run("tap mainButton");
			Assert.True(Open(typeof(LoadingPanel)));
			Func<PutOnClothes> player = () => EngineHook.AllObjects.Select(go => go.GetComponent<PutOnClothes>()).FirstOrDefault(c => c != null && c.gameObject.tag == "Player");
			// Until waits for the level to load and a Player-tagged PutOnClothes to exist;
			// Assert.Same then requires that exact material object.
			Until(() => player() != null);
			Assert.Same(GameInfoParser.instance.GetSkinMaterial(Characters.Character1, Skins.Skin2), player().meshRenderer.material);
		}

		[Fact]
		public void TheTrialCharacterPlaysOneRunFreeThenIsOfferedForRespect()
		{
			Boot(respect: 2000);
			int turn = GameInfoParser.instance.CurrentNumberOfGame();
			// tryGame one below CurrentNumberOfGame makes this finish the turn on which the trial
			// is offered.
			GameStats.tryGame = turn - 1;
			FinishLevel(0, true, 3);
			Run("click ResultPanel.ResumeGame");
			Assert.True(Open(typeof(TryCharacterPanel)));
			int trial = GameInfoParser.instance.NextNotBoughtCharacter();
			Assert.Equal(GameInfoParser.instance.GetCharacterName(trial), TextOf<TryCharacterPanel>("characterName"));
			Run("click TryCharacterPanel.TryCharacter");
			Assert.True(Open(typeof(LoadingPanel)));
			Assert.Equal(trial, GameStats.GetCharacter());
			// The trial run uses the character without buying it.
			Assert.False(GameStats.GetBoughtCharacter(trial));

			FinishLevel(1, true, 3);
			Assert.True(Open(typeof(TryCharacterPanel)));
			int respect = GameStats.GetRespect();
			// After the trial run, the same call buys the character at its price and keeps it
			// selected.
			Run("click TryCharacterPanel.TryCharacter");
			Assert.True(GameStats.GetBoughtCharacter(trial));
			Assert.Equal(respect - GameInfoParser.instance.GetCharacterPrice(trial), GameStats.GetRespect());
			Assert.Equal(trial, GameStats.GetCharacter());
			Assert.False(Open(typeof(TryCharacterPanel)));
		}

		[Fact]
		public void DecliningTheTrialPlaysTheLevelWithTheOwnCharacter()
		{
			Boot();
			GameStats.tryGame = GameInfoParser.instance.CurrentNumberOfGame() - 1;
			FinishLevel(0, true, 3);
			Run("click ResultPanel.ResumeGame");
			Assert.True(Open(typeof(TryCharacterPanel)));
			// Declining with escape loads the level with character 0, resets tryGame and leaves
			// time at normal speed.
			Run("escape");
			Assert.True(Open(typeof(LoadingPanel)) && !Open(typeof(TryCharacterPanel)));
			Assert.Equal(0, GameStats.GetCharacter());
			Assert.Equal(0, GameStats.tryGame);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheProfileHeaderShowsLevelExperienceVipAndAlertAndOpensTheCharacters()
		{
			Boot(respect: 400);
			GameStats.SetProfileLevel(2);
			GameStats.SetProfileExp(150);
			GameStats.AddBoughtPurchase(GameStats.VipID);
			// The header is read after OptionsPanel has opened and closed over the menu, once
			// level 2, 150 exp and the VIP purchase are set.
			PanelManager.Instance.OpenCooperativePanel(typeof(OptionsPanel), PanelPosition.Last);
			PanelManager.Instance.ClosePanel(typeof(OptionsPanel));
			Assert.Equal("2", TextOf<MenuPanel>("profileLevel"));
			Assert.Equal("150/" + GameInfoParser.instance.TotalExperience(2), TextOf<MenuPanel>("profileExp"));
			Assert.True(Shown<MenuPanel>("vip") && Shown<MenuPanel>("alert"));
			Run("tap profileButton");
			Assert.True(Open(typeof(CharacterPanel)));
		}
	}
}
