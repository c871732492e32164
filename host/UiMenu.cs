// The inspector values that the UI scene gives its panels (lists, counts, settings the code reads).
// Issue 6: loading, the menu (locations), missions and levels, settings, exit and notices, pause.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UIManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using static Host.Inspector;

namespace Host
{
	/// <summary>
	/// Builds the menu-side screens of the UI root: each helper takes a panel that already exists
	/// under the root, fills the inspector fields its code reads, gives its parts fixed object
	/// names, and adds the labels and buttons wired to the panel's own methods.
	/// </summary>
	public static class UiMenu
	{
		/// <summary>
		/// Runs while the UI root is built, after every panel exists and before PanelManager is
		/// added to the root.
		/// </summary>
		public static void Setup(Transform root)
		{
			// Uses the parser's GameInfo when both the parser and its asset exist, and otherwise
			// loads the "GameInfo" resource directly.
			GameInfo info = GameInfoParser.instance != null && GameInfoParser.instance.gameInfo != null ? GameInfoParser.instance.gameInfo : Resources.Load<GameInfo>("GameInfo");
			// The builders are registered first because Menu and Stage build a ModeBar here, and
			// every StageBar build asks for a LevelBar. A name must be registered before it is
			// built.
			EngineHook.RegisterPrefab("ModeBar", ModeBar);
			EngineHook.RegisterPrefab("LevelBar", LevelBar);
			EngineHook.RegisterPrefab("StageBar", StageBar);

			// One location button per entry of locationsInfo, in the same order. With three
			// locations the buttons are location0 to location2.
			Menu(Panel<MenuPanel>(root), info.locationsInfo.Select(l => l.name).ToList());
			Stage(Panel<StagePanel>(root));
			Loading(Panel<LoadingPanel>(root));
			Options(Panel<OptionsPanel>(root));
			// The exit dialog gets a fixed question and two buttons wired to the panel's own Exit
			// and Close.
			ExitPanel exit = Panel<ExitPanel>(root);
			Label(EngineHook.CreateUI("question", exit.transform), "Exit the game?");
			Button(exit.transform, "exitButton", exit.Exit);
			Button(exit.transform, "closeButton", exit.Close);
			// Of the two notice panels, only the no-internet one gets a close button. The waiting
			// panel shows just its message.
			NoInternetPanel noInternet = Panel<NoInternetPanel>(root);
			Label(EngineHook.CreateUI("message", noInternet.transform), "No internet connection");
			Button(noInternet.transform, "closeButton", noInternet.Close);
			Label(EngineHook.CreateUI("message", Panel<WaitingPanel>(root).transform), "Please wait");
			Pause(Panel<PausePanel>(root));
		}

		/// <summary>One location button per location (the code indexes them by location), the location detail
		/// area with its start / free-run / VIP buttons, and the mission bars of the selected location.</summary>
		static void Menu(MenuPanel menu, List<string> locations)
		{
			// A one-entry music list holding MusicID.None.
			Set(menu, "musicID", new List<MusicID> { MusicID.None });
			Set(menu, "modePrefab", EngineHook.BuildPrefab("ModeBar"));
			// The existing stars text keeps its component and only takes the name totalStars.
			Get<Text>(menu, "starInformation").gameObject.name = "totalStars";
			// The menu's Shows draws each location button's selected mark and, through its respect
			// field, the respect total.
			Shows shows = menu.gameObject.AddComponent<Shows>();
			shows.respect = EngineHook.CreateUI("respect", menu.transform).AddComponent<Text>();
			var buttons = new List<LocationButtonInfo>();
			// Location i gets a button named location{i} with children location{i}.name, .stars,
			// .fill, .sign, .alert and .selected. An empty list leaves locationButtonsInfos empty.
			for (int i = 0; i < locations.Count; i++)
			{
				string n = "location" + i;
				Button button = EngineHook.CreateUI(n, menu.transform).AddComponent<Button>();
				// The Animator added to the button is the stateAnim that the Shows entry below
				// reads.
				var entry = new LocationButtonInfo { button = button, stateAnim = button.gameObject.AddComponent<Animator>() };
				Label(EngineHook.CreateUI(n + ".name", button.transform), locations[i]);
				entry.textProgress = EngineHook.CreateUI(n + ".stars", button.transform).AddComponent<Text>();
				entry.progress = EngineHook.CreateUI(n + ".fill", button.transform).AddComponent<Image>();
				entry.locationSign = EngineHook.CreateUI(n + ".sign", button.transform).AddComponent<Image>();
				entry.alert = Label(EngineHook.CreateUI(n + ".alert", button.transform), "mission to unlock");
				// Shows.Add hides the selected label at once. From then on it is drawn only while
				// the button's animator has Active set to true.
				shows.Add(entry.stateAnim, "Active", true, Label(EngineHook.CreateUI(n + ".selected", button.transform), "selected"));
				buttons.Add(entry);
			}
			Set(menu, "locationButtonsInfos", buttons);

			// The detail block's parts are first placed under the menu. The lines below rename
			// them and move some under the objects they belong with.
			LocationPanelInfo detail = Parts(Get<LocationPanelInfo>(menu, "locationInfo"), menu.transform);
			detail.icon.gameObject.name = "locationIcon";
			Transform container = detail.ButtonsContainer.transform;
			container.gameObject.name = "buttons";
			// startButton is replaced by a new button in the buttons container, and the existing
			// button-name text is moved under it.
			detail.startButton = Button(container, "startButton", menu.OpenStageScreen).gameObject;
			Under(detail.startButtonName, detail.startButton);
			// Label takes the button's object and returns it, so freeRunButton and vipButton hold
			// the labelled objects.
			detail.freeRunButton = Label(Button(container, "freeRunButton", menu.OpenFreeRunScreen).gameObject, "FREE RUN");
			detail.vipButton = Label(Button(container, "vipButton", menu.BuyClick).gameObject, "VIP");
			detail.stagesDiscription.gameObject.name = "locationCondition";
			// alertPhrase moves under the alert object and is named locationName, while the alert
			// object itself becomes locationSign.
			Under(detail.alertPhrase, detail.alert).gameObject.name = "locationName";
			detail.alert.name = "locationSign";
			detail.vipObject.name = "vipLocation";
			// The VIP block holds its purchase button calling BuyClickFromDepo, that button's
			// text, and the price object with its price text.
			Button vipPurchase = Button(detail.vipObject.transform, "vipPurchaseButton", menu.BuyClickFromDepo);
			Under(detail.purchaseButtonText, vipPurchase.gameObject).gameObject.name = "vipPurchaseText";
			// Passing false keeps the object's local position, rotation and scale rather than its
			// world placement.
			detail.priceObj.transform.SetParent(detail.vipObject.transform, false);
			Under(detail.price, detail.priceObj).gameObject.name = "vipPrice";
			detail.stageInfoPool.gameObject.name = "missions";
			// The pool's place is its own transform, as with every pool set up in this file.
			detail.stageInfoPool.place = detail.stageInfoPool.transform;

			// The shop button gets a ShopButton whose redAlert is a "new offers" label under it.
			Button shop = Button(menu.transform, "shopButton", menu.OpenShopScreen);
			Set(shop.gameObject.AddComponent<ShopButton>(), "redAlert", Label(EngineHook.CreateUI("shopAlert", shop.transform), "new offers"));
			// This loop runs last in Menu, so it reaches every button made above, inactive ones
			// included, but no button added to the menu afterwards. Each button gets a PressColor
			// with its own CanvasGroup and a PressPosition with a delta of 6 on y.
			foreach (Button button in menu.GetComponentsInChildren<Button>(true))
			{
				button.gameObject.AddComponent<PressColor>().canvasGroup = button.gameObject.AddComponent<CanvasGroup>();
				button.gameObject.AddComponent<PressPosition>().delta = new Vector3(0f, 6f, 0f);
			}
		}

		/// <summary>The stage screen: the location view, the selected level's view and the locked level's view
		/// (each shown by its animator's Active flag), the mission pages and their level bars.</summary>
		static void Stage(StagePanel panel)
		{
			// This Shows serves the three views below and the respect total of the stage screen.
			Shows shows = panel.gameObject.AddComponent<Shows>();
			shows.respect = EngineHook.CreateUI("respect", panel.transform).AddComponent<Text>();
			Get<Text>(panel, "starInformation").gameObject.name = "totalStars";
			// stagePredab is the field name the panel reads, and it takes a StageBar template.
			Set(panel, "modePrefab", EngineHook.BuildPrefab("ModeBar"));
			Set(panel, "stagePredab", EngineHook.BuildPrefab("StageBar"));

			// Each view is the object of one of the panel's animators. Its whole subtree is drawn
			// only while that animator's Active flag is true.
			Transform locationView = View(panel, shows, "locationAnimator", "locationView");
			// The location block's name, icon, star texts and mission pool all move into the
			// location view.
			StagesPanelInfo location = Parts(Get<StagesPanelInfo>(panel, "locationInfo"), panel.transform);
			Under(location.name, locationView).gameObject.name = "locationName";
			Under(location.icon, locationView);
			Under(location.stagesName, locationView).gameObject.name = "locationStars";
			Under(location.stagesFillerStar, locationView);
			Under(location.stageInfoPool, locationView).gameObject.name = "missions";
			location.stageInfoPool.place = location.stageInfoPool.transform;
			// Both the location view's play button and the level view's play button call
			// OpenGameScreen.
			location.playButton = Button(locationView, "playButton", panel.OpenGameScreen).gameObject;

			Transform levelView = View(panel, shows, "levelAnimator", "levelView");
			MissionPanelInfo level = Parts(Get<MissionPanelInfo>(panel, "levelInfo"), panel.transform);
			Under(level.name, levelView).gameObject.name = "levelName";
			Under(level.discription, levelView).gameObject.name = "levelDescription";
			Under(level.condition, levelView).gameObject.name = "levelCondition";
			level.star = Stars(levelView, "levelStar");
			level.playButton = Button(levelView, "playLevelButton", panel.OpenGameScreen).gameObject;
			// The back buttons of the level view and of the locked view both call UnSelectLevel.
			Button(levelView, "backButton", panel.UnSelectLevel);

			Transform lockedView = View(panel, shows, "lockedLevelAnimator", "lockedLevelView");
			LevelBlockPanelInfo locked = Parts(Get<LevelBlockPanelInfo>(panel, "levelBlockInfo"), panel.transform);
			Under(locked.name, lockedView).gameObject.name = "lockedLevelName";
			Under(locked.discription, lockedView).gameObject.name = "lockedLevelDescription";
			// A locked level offers only two actions: an unlock through CallReward and a way back.
			locked.rewardButton = Label(Button(lockedView, "rewardButton", panel.CallReward).gameObject, "unlock for an ad");
			Button(lockedView, "lockedBackButton", panel.UnSelectLevel);

			// The mission pages pool keeps itself as place and is handed the VerticalScrollSnap
			// added to its own object.
			StageBigInfoPool pages = Get<StageBigInfoPool>(panel, "stageBigInfoPool");
			pages.gameObject.name = "missionPages";
			pages.place = pages.transform;
			pages.verticalScrollSnap = pages.gameObject.AddComponent<VerticalScrollSnap>();
			Button(panel.transform, "menuButton", panel.OpenMenuScreen);
		}

		/// <summary>
		/// Renames the animator's object after the view and registers that whole object with Shows
		/// under Active true. It returns the transform so the caller can nest the view's parts
		/// under it.
		/// </summary>
		static Transform View(StagePanel panel, Shows shows, string animatorField, string name)
		{
			Animator animator = Get<Animator>(panel, animatorField);
			animator.gameObject.name = name;
			shows.Add(animator, "Active", true, animator.gameObject);
			return animator.transform;
		}

		/// <summary>A mission's name and star progress (the small bar in the menu and on the stage screen).</summary>
		static GameObject ModeBar()
		{
			// The bar is a pooled element: Employment sits beside ModeInfoPanel, and the bar's two
			// texts get fixed names.
			ModeInfoPanel mode = Blanks.Create<ModeInfoPanel>("ModeBar");
			mode.gameObject.AddComponent<Employment>();
			mode.stageName.gameObject.name = "missionName";
			mode.textProgress.gameObject.name = "missionStars";
			return mode.gameObject;
		}

		/// <summary>A mission page: its name and stars, the unlock part (price, button) shown while the mission is
		/// not bought, and its level bars.</summary>
		static GameObject StageBar()
		{
			// newStage holds the unlock part and oldStage the level bars. The unlock button calls
			// the panel's Buy, and the button text and both price texts move under the unlock
			// part.
			StageInfoPanel stage = Blanks.Create<StageInfoPanel>("StageBar");
			stage.gameObject.AddComponent<Employment>();
			stage.modeInfo.stageName.gameObject.name = "missionName";
			stage.modeInfo.textProgress.gameObject.name = "missionStars";
			stage.newStage.name = "lockedMission";
			Button buy = Button(stage.newStage.transform, "unlockButton", stage.Buy);
			Under(stage.buttonText, buy.gameObject).gameObject.name = "unlockText";
			Under(stage.priceRespect, stage.newStage).gameObject.name = "priceRespect";
			Under(stage.priceStar, stage.newStage).gameObject.name = "priceStar";
			stage.oldStage.name = "levels";
			Under(stage.levelInfoPool, stage.oldStage).gameObject.name = "levelBars";
			stage.levelInfoPool.place = stage.levelInfoPool.transform;
			// Every StageBar build also builds its own LevelBar template, so each mission page
			// holds a separate one.
			stage.levelPrefab = EngineHook.BuildPrefab("LevelBar");
			Label(stage.alert, "can unlock").name = "missionAlert";
			return stage.gameObject;
		}

		/// <summary>A level button: its mode name, stars, and the selector's Available / Select states.</summary>
		static GameObject LevelBar()
		{
			// The whole bar is one button calling Select.
			LevelInfoPanel level = Blanks.Create<LevelInfoPanel>("LevelBar");
			level.gameObject.AddComponent<Employment>();
			Button(level.transform, "levelButton", level.Select);
			level.modeName.gameObject.name = "levelMode";
			level.star = Stars(level.transform, "levelStar");
			Shows shows = level.gameObject.AddComponent<Shows>();
			// Two rules read the selector animator. levelLocked is drawn while Available is false,
			// and levelSelected while Select is true. An available, unselected level therefore
			// shows neither.
			shows.Add(level.selector, "Available", false, Label(EngineHook.CreateUI("levelLocked", level.transform), "locked"));
			shows.Add(level.selector, "Select", true, Label(EngineHook.CreateUI("levelSelected", level.transform), "selected"));
			return level.gameObject;
		}

		/// <summary>
		/// The loading screen holds a logo text with an image child, an animated "loading" label, a
		/// spinner and the mode description block.
		/// </summary>
		static void Loading(LoadingPanel panel)
		{
			GameObject logo = Label(Get<GameObject>(panel, "logo"), "PARKOUR");
			GameObject logoImage = EngineHook.CreateUI("logoImage", logo.transform);
			// The image gets a new empty Sprite named logo, and the AspectRatioFitter fits it
			// inside the logo object.
			logoImage.AddComponent<Image>().sprite = new Sprite { name = "logo" };
			logoImage.AddComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.FitInParent;
			logoImage.AddComponent<AspectRatioHelper>();
			Label(Get<GameObject>(panel, "loading"), "loading").AddComponent<NULoadingLabel>();
			GameObject spinner = EngineHook.CreateUI("spinner", panel.transform);
			spinner.AddComponent<Image>();
			// The spinner's NURotator gets a speed vector of -180 on z and zero on the other axes.
			spinner.AddComponent<NURotator>().SpeedVector = new Vector3(0f, 0f, -180f);
			GameObject about = Get<GameObject>(panel, "gameInfoDiscription");
			// The mode's name, description and icon move under the gameInfoDiscription object.
			ModeInfo mode = Parts(Get<ModeInfo>(panel, "modeInfo"), panel.transform);
			Under(mode.name, about).gameObject.name = "modeName";
			Under(mode.discription, about).gameObject.name = "modeDescription";
			Under(mode.icon, about);
		}

		/// <summary>The sliders call the panel's change handlers (as the scene wires them) and show their value.</summary>
		static void Options(OptionsPanel panel)
		{
			Shows shows = panel.gameObject.AddComponent<Shows>();
			// Each slider calls its panel handler on change and gets a value text that Shows
			// refreshes.
			Slider(shows, Get<Slider>(panel, "musicSlider"), panel.OnMusicValueChange);
			Slider(shows, Get<Slider>(panel, "soundSlider"), panel.OnSoundValueChange);
			Slider(shows, Get<Slider>(panel, "sensitivityXSlider"), panel.OnSensivityXValueChange);
			Get<Text>(panel, "configVersion").gameObject.name = "configVersion";
			GameObject policy = Label(Get<GameObject>(panel, "policyText"), "Privacy policy");
			// The policy label becomes a button that calls OpenURL.
			policy.AddComponent<Button>().onClick.AddListener(panel.OpenURL);
			Button(panel.transform, "closeButton", panel.CloseSettingsScreen);
		}

		/// <summary>
		/// The listener is added in code alongside any the slider already has. The value text is
		/// named after the slider plus .value, e.g. musicSlider.value.
		/// </summary>
		static void Slider(Shows shows, Slider slider, UnityAction<float> onChange)
		{
			slider.onValueChanged.AddListener(onChange);
			shows.Value(slider, EngineHook.CreateUI(slider.gameObject.name + ".value", slider.transform).AddComponent<Text>());
		}

		static void Pause(PausePanel panel)
		{
			// Unlike on the loading screen, the pause screen's mode parts stay where Parts put
			// them and are only renamed.
			ModeInfo mode = Parts(Get<ModeInfo>(panel, "modeInfo"), panel.transform);
			mode.name.gameObject.name = "modeName";
			mode.discription.gameObject.name = "modeDescription";
			mode.icon.gameObject.name = "modeIcon";
			Button(panel.transform, "resumeButton", panel.ResumeGame);
			Button(panel.transform, "restartButton", panel.RestartGame);
			Button(panel.transform, "menuButton", panel.OpenMenuScreen);
			Button(panel.transform, "settingsButton", panel.OpenSettingsScreen);
		}

		// ---- shared helpers ----

		static GameObject[] Stars(Transform parent, string name)
		{
			// Always three stars, named after the prefix with 1 to 3 (levelStar1 to levelStar3),
			// each a "*" label under parent.
			GameObject[] stars = new GameObject[3];
			for (int i = 0; i < stars.Length; i++)
				stars[i] = Label(EngineHook.CreateUI(name + (i + 1), parent), "*");
			return stars;
		}

		/// <summary>Moves a part under another object of the screen (as the scene nests it).</summary>
		static T Under<T>(T part, GameObject parent) where T : Component
		{
			return Under(part, parent.transform);
		}

		/// <summary>
		/// The part keeps its local transform values under the new parent. It is returned so the
		/// caller can rename it in the same statement.
		/// </summary>
		static T Under<T>(T part, Transform parent) where T : Component
		{
			part.transform.SetParent(parent, false);
			return part;
		}
	}

	/// <summary>What the scene's animation clips and slider art do on screen: an object drawn while an animator
	/// flag has the given value, and a slider's value printed beside it. Runs after each frame's Update.</summary>
	public class Shows : MonoBehaviour
	{
		/// <summary>
		/// One drawing rule: target is drawn while the animator's bool parameter equals value.
		/// </summary>
		[System.Serializable]
		public class Flag
		{
			public Animator animator;
			public string parameter;
			public bool value;
			public GameObject target;
		}

		/// <summary>
		/// Pairs a slider with the text that prints its value.
		/// </summary>
		[System.Serializable]
		public class SliderText
		{
			public Slider slider;
			public Text text;
		}

		/// <summary>
		/// Entries are only ever added. Each Shows keeps its own lists and checks all of them every
		/// frame.
		/// </summary>
		public List<Flag> flags = new List<Flag>();
		public List<SliderText> sliders = new List<SliderText>();
		/// <summary>The respect counter of the screen (its widget is not among the game's scripts).</summary>
		public Text respect;

		/// <summary>
		/// The target is hidden at once and stays hidden until a LateUpdate finds the flag at the
		/// expected value.
		/// </summary>
		public void Add(Animator animator, string parameter, bool value, GameObject target)
		{
			flags.Add(new Flag { animator = animator, parameter = parameter, value = value, target = target });
			Draw(target, false);
		}

		/// <summary>Hides or shows what is drawn under the object (its texts and buttons) and leaves the objects
		/// active, as an animation clip fading a view does: the pools under it keep working.</summary>
		static void Draw(GameObject target, bool shown)
		{
			// Passing true includes the target itself and its inactive children. Only Graphic and
			// Selectable behaviours are switched, so Animators, pools and other scripts keep
			// running.
			foreach (Behaviour b in target.GetComponentsInChildren<Behaviour>(true))
				if (b is Graphic || b is Selectable)
					b.enabled = shown;
		}

		public void Value(Slider slider, Text text)
		{
			sliders.Add(new SliderText { slider = slider, text = text });
		}

		/// <summary>
		/// Example: a rule on Available with value false hides its target while GetBool returns
		/// true, and draws it once GetBool returns false.
		/// </summary>
		void LateUpdate()
		{
			foreach (Flag f in flags)
				Draw(f.target, f.animator.GetBool(f.parameter) == f.value);
			foreach (SliderText s in sliders)
				s.text.text = s.slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			// Only screens that set respect print it. The LevelBar's Shows leaves it null and
			// skips this step.
			if (respect != null)
				respect.text = GameStats.GetRespect().ToString();
		}
	}
}
