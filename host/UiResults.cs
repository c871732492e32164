// The inspector values that the UI scene gives its panels (lists, counts, settings the code reads).
// Issue 9: results, double reward, roulette, characters, skins, trial character and the profile header.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UIManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using static Host.Inspector;

namespace Host
{
	/// <summary>
	/// Builds the character, skin, trial, profile, roulette and result screens of the UI root. It
	/// fills the fields each panel reads and registers the pooled bar templates they use.
	/// </summary>
	public static class UiResults
	{
		public static void Setup(Transform root)
		{
			// Like the menu setup, this prefers the parser's GameInfo and falls back to the
			// "GameInfo" resource.
			GameInfo info = GameInfoParser.instance != null && GameInfoParser.instance.gameInfo != null ? GameInfoParser.instance.gameInfo : Resources.Load<GameInfo>("GameInfo");
			// The templates are registered before use: Character and TryCharacter build
			// DataInfoBar, and Bonus builds both reel bars.
			EngineHook.RegisterPrefab("DataInfoBar", () => Bar<DataInfoPanel>("DataInfoBar"));
			EngineHook.RegisterPrefab("RespectBonusUp", () => Named(Bar<RespectBonusUpInfoPanel>("RespectBonusUp"), "upReel"));
			EngineHook.RegisterPrefab("RespectBonusDown", () => Named(Bar<RespectBonusDownInfoPanel>("RespectBonusDown"), "downReel"));

			// One portrait page per entry of characterInfo.
			Character(Panel<CharacterPanel>(root), info.characterInfo.Count);
			// The swatch count is the largest number of skins any one character type has: 3 skins
			// of one type and 5 of another give 5 swatches. skinInfo must not be empty, because
			// Max throws InvalidOperationException on an empty sequence.
			Customize(Panel<CustomizePanel>(root), info.skinInfo.GroupBy(s => s.characterType).Max(g => g.Count()));
			TryCharacter(Panel<TryCharacterPanel>(root));
			// The profile header goes under MenuPanel, which the menu setup has already filled.
			Profile(Panel<MenuPanel>(root).transform);
			Bonus(Panel<BonusPanel>(root));
			BonusWin(Panel<BonusWinPanel>(root));
			Result(Panel<ResultPanel>(root));
		}

		/// <summary>The stat bars, one per character page; the pool lays them under itself.</summary>
		static void Character(CharacterPanel panel, int characters)
		{
			CharacterPanelInfo detail = Get<CharacterPanelInfo>(panel, "characterPanelInfo");
			Parts(detail, panel.transform);
			detail.name.gameObject.name = "characterName";
			Label(detail.selectedObject, "active");
			Label(detail.customizeObject, "customize");
			Label(detail.customizeAlert, "skin to buy");
			Label(detail.purchaseAlert, "can buy");
			detail.dataInfoPool.place = detail.dataInfoPool.transform;
			Set(panel, "dataPrefab", EngineHook.BuildPrefab("DataInfoBar"));
			// Character i gets a container named portrait{i} under the panel, holding that page's
			// parts. The page's button object takes the same name.
			var pages = new List<CharacterPanelInfos>();
			for (int i = 0; i < characters; i++)
			{
				var page = new CharacterPanelInfos();
				Parts(page, EngineHook.CreateUI("portrait" + i, panel.transform).transform);
				page.button.gameObject.name = "portrait" + i;
				pages.Add(page);
			}
			Set(panel, "charactersPanelInfos", pages);
		}

		/// <summary>One swatch per skin of a character.</summary>
		static void Customize(CustomizePanel panel, int skins)
		{
			SkinPanelInfo detail = Get<SkinPanelInfo>(panel, "skinPanelInfo");
			Parts(detail, panel.transform);
			Label(detail.alert, "can buy");
			var swatches = new List<SkinPanelInfos>();
			// Swatch i gets a container and button both named skin{i}, plus the labels "worn i"
			// and "viewing i", e.g. "worn 0" and "viewing 0".
			for (int i = 0; i < skins; i++)
			{
				var swatch = new SkinPanelInfos();
				Parts(swatch, EngineHook.CreateUI("skin" + i, panel.transform).transform);
				swatch.button.gameObject.name = "skin" + i;
				Label(swatch.accept, "worn " + i);
				Label(swatch.selected, "viewing " + i);
				swatches.Add(swatch);
			}
			Set(panel, "skinPanelInfos", swatches);
		}

		static void TryCharacter(TryCharacterPanel panel)
		{
			TryCharacterPanelInfo detail = Get<TryCharacterPanelInfo>(panel, "characterPanelInfo");
			Parts(detail, panel.transform);
			detail.name.gameObject.name = "characterName";
			detail.dataInfoPool.place = detail.dataInfoPool.transform;
			// The trial screen gets its own DataInfoBar, built again from the same registered
			// template.
			Set(panel, "dataPrefab", EngineHook.BuildPrefab("DataInfoBar"));
			Button(panel.transform, "tryButton", panel.TryCharacter);
			Button(panel.transform, "closeButton", panel.Close);
		}

		/// <summary>The profile header sits at the top of the menu screen (a sub-panel: MenuPanel runs its hooks).</summary>
		static void Profile(Transform menu)
		{
			// A header already under the menu is kept, so running this again adds no second one.
			if (menu.GetComponentInChildren<ProfileInformationSubPanel>(true) != null)
				return;
			ProfileInformationSubPanel profile = Blanks.Create<ProfileInformationSubPanel>("ProfileHeader", menu);
			Text exp = EngineHook.CreateUI("profileExp", profile.transform).AddComponent<Text>();
			// experienceCount is an array holding a single text.
			Set(profile, "experienceCount", new[] { exp });
			Get<Text>(profile, "level").gameObject.name = "profileLevel";
			Label(Get<GameObject>(profile, "vip"), "VIP");
			Label(Get<GameObject>(profile, "alert"), "can buy");
		}

		/// <summary>The two reels: nine slots each, the middle one (slot 4) at the origin where the prize is read.</summary>
		static void Bonus(BonusPanel panel)
		{
			CommonBonusSettings common = Get<CommonBonusSettings>(panel, "commonBonusSettings");
			common.rouletteButton = Button(panel.transform, "rouletteButton", panel.Activate).gameObject;
			common.backButton = Button(panel.transform, "backButton", panel.CloseRouletteScreen).gameObject;
			// With slots spaced by delay, startValue = -4 × 100 = -400 puts slot 0 at -400 and
			// slot 4 at -400 + 4 × 100 = 0.
			float delay = 100f;

			CommonBonusUpSettings up = Get<CommonBonusUpSettings>(panel, "commonBonusUpSettings");
			up.respectBonusInfoPool = Blanks.Create<RespectBonusUpInfoPool>("upReel", panel.transform);
			up.respectBonusInfoPool.place = up.respectBonusInfoPool.transform;
			up.respectBonusPrefab = EngineHook.BuildPrefab("RespectBonusUp");
			up.startValue = -4 * delay;
			up.delay = delay;
			// The four prize weights add up to 40 + 30 + 20 + 10 = 100.
			up.bonusSettings = new List<BonusUpSettings>
			{
				new BonusUpSettings { value = 10, probability = 40 },
				new BonusUpSettings { value = 25, probability = 30 },
				new BonusUpSettings { value = 50, probability = 20 },
				new BonusUpSettings { value = 100, probability = 10 },
			};

			CommonBonusDownSettings down = Get<CommonBonusDownSettings>(panel, "commonBonusDownSettings");
			down.respectBonusInfoPool = Blanks.Create<RespectBonusDownInfoPool>("downReel", panel.transform);
			down.respectBonusInfoPool.place = down.respectBonusInfoPool.transform;
			down.respectBonusPrefab = EngineHook.BuildPrefab("RespectBonusDown");
			down.startValue = -4 * delay;
			down.delay = delay;
			// The three weights add up to 60 + 30 + 10 = 100.
			down.bonusSettings = new List<BonusDownSettings>
			{
				new BonusDownSettings { value = 1, probability = 60 },
				new BonusDownSettings { value = 2, probability = 30 },
				new BonusDownSettings { value = 3, probability = 10 },
			};
		}

		static void BonusWin(BonusWinPanel panel)
		{
			Get<Text>(panel, "respectValueText").gameObject.name = "prize";
		}

		/// <summary>Win shows Next, a loss Retry; Menu, Settings and the reward buttons are wired as the scene does.</summary>
		static void Result(ResultPanel panel)
		{
			// Both the win and the lose tune are MusicID.None.
			Set(panel, "winMusic", MusicID.None);
			Set(panel, "loseMusic", MusicID.None);
			ResultCommonPanel common = Get<ResultCommonPanel>(panel, "resultCommonPanel");
			Parts(common, panel.transform);
			common.resultName.gameObject.name = "result";
			// winButton and loseButton each hold one button: nextButton calls ResumeGame and
			// retryButton calls RestartGame. restartButton below also calls RestartGame.
			common.winButton = new[] { Button(panel.transform, "nextButton", panel.ResumeGame).gameObject };
			common.loseButton = new[] { Button(panel.transform, "retryButton", panel.RestartGame).gameObject };
			Button(panel.transform, "restartButton", panel.RestartGame);
			Button(panel.transform, "menuButton", panel.OpenMenuScreen);
			Button(panel.transform, "settingsButton", panel.OpenSettingsScreen);
			Label(common.winAlert, "can buy");
			Label(common.loseAlert, "can buy");
			common.winColor = Color.green;
			common.loseColor = Color.red;
			// Exactly three result stars, star1 to star3, each a "*" label under the panel.
			common.starObj = new GameObject[3];
			for (int i = 0; i < common.starObj.Length; i++)
				common.starObj[i] = Label(EngineHook.CreateUI("star" + (i + 1), panel.transform), "*");

			// The double-reward block gets fresh texts for gained experience and respect, a
			// doubleRewardButton calling CallReward, and a vipButton calling BuyClick.
			ResultCountPanel counts = Get<ResultCountPanel>(panel, "doublePanel");
			counts.XPbonus = EngineHook.CreateUI("experienceGained", panel.transform).AddComponent<Text>();
			counts.Respectbonus = EngineHook.CreateUI("respectGained", panel.transform).AddComponent<Text>();
			counts.doubleRewardButton = Button(panel.transform, "doubleRewardButton", panel.CallReward).gameObject;
			counts.vipButton = Button(panel.transform, "vipButton", panel.BuyClick).gameObject;

			NewLevelPanel level = Get<NewLevelPanel>(panel, "newLevelPanel");
			Parts(level, panel.transform);
			// These names are the same ones the profile header's texts receive in Profile.
			level.expValue.gameObject.name = "profileExp";
			level.levelValue.gameObject.name = "profileLevel";
		}

		// ---- shared helpers ----

		/// <summary>A prefab template: a pool element (Employment marks it busy/free) with its view's parts.</summary>
		static GameObject Bar<T>(string name) where T : Component
		{
			// Blanks creates the view under the given name, and Employment is added beside it.
			T view = Blanks.Create<T>(name);
			view.gameObject.AddComponent<Employment>();
			return view.gameObject;
		}

		/// <summary>A reel's bar shows its prize under the reel's name in `look`.</summary>
		static GameObject Named(GameObject bar, string name)
		{
			// Only the first Text found, inactive ones included, takes the reel's name. Any other
			// texts in the bar keep theirs.
			bar.GetComponentInChildren<Text>(true).gameObject.name = name;
			return bar;
		}
	}
}
