// The host's scene builders: each creates the GameObjects and components that a scene of the game holds,
// with their data assets from Resources.Load. Unity's scene files are not rebuilt; this is what they held.
using System;
using System.Collections.Generic;
using System.Linq;
using UIManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Scenes
	{
		public const string BootScene = "boot";

		static readonly string[] names = { BootScene, "loading", "Menu", "FREERUN_GAME_UI", "Game0", "Game1", "Game2", "Game3" };

		/// <summary>The connectivity page: the config server stand-in on this machine unless GAME_CONNECTIVITY_URL says otherwise.</summary>
		public static string ConnectivityUrl
		{
			get { return Environment.GetEnvironmentVariable("GAME_CONNECTIVITY_URL") ?? "http://127.0.0.1:5077/admin/files/check_connection.html"; }
		}

		/// <summary>Registers every scene and prefab builder.</summary>
		public static void Register()
		{
			EngineHook.SceneNames = names.ToList();
			EngineHook.RegisterScene(BootScene, BuildBoot);
			EngineHook.RegisterScene("loading", BuildLoading);
			EngineHook.RegisterScene("Menu", BuildMenu);
			EngineHook.RegisterScene("FREERUN_GAME_UI", () => Levels.BuildGame(true));
			for (int i = 0; i < 4; i++)
				EngineHook.RegisterScene("Game" + i, () => Levels.BuildGame(false));
			Levels.RegisterPrefabs();
		}

		/// <summary>Registers the builders and loads the boot scene, as the player does at start.</summary>
		public static void Boot()
		{
			Register();
			SceneManager.LoadScene(BootScene);
			EngineHook.Frame();
		}

		/// <summary>The boot scene: the persistent managers, the UI root, and PreloadSteam loading the loading scene.</summary>
		static void BuildBoot()
		{
			GameObject managers = new GameObject("Managers");
			managers.AddComponent<GDPR>();
			managers.AddComponent<GameInfoParser>().gameInfo = Resources.Load<GameInfo>("GameInfo");
			Inspector.Set(managers.AddComponent<GccParser>(), "information", Resources.Load<GCCInformation>("GCCInformation"));
			Inspector.Set(managers.AddComponent<InterstitialManager>(), "adsInformation", Resources.Load<InterstitialInformation>("InterstitialInformation"));
			Blanks.Fill(managers.AddComponent<AudioManager>());
			managers.AddComponent<CustomeSteamAchievement>();
			managers.AddComponent<ControlllerSettings>();
			managers.AddComponent<DesktopManager>();
			new GameObject("StoreManager").AddComponent<StoreManager>();
			new GameObject("InternetManager").AddComponent<InternetManager>().SetURL(ConnectivityUrl);
			managers.AddComponent<SimpleFpsCounter>();
			new GameObject("OSXHandler").AddComponent<OSXHandler>();
			BuildUI();
			new GameObject("PreloadSteam").AddComponent<PreloadSteam>().load = true;
		}

		/// <summary>The persistent UI root: PanelManager and every panel of the game, closed.</summary>
		public static void BuildUI()
		{
			if (PanelManager.Instance != null)
				return;
			GameObject root = EngineHook.CreateUI("UI");
			root.AddComponent<DontDestroy>();
			CanvasScaler scaler = root.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			root.AddComponent<Aspects>();
			root.AddComponent<CanvasRedactor>().canvasScaler = scaler;
			foreach (Type type in typeof(Panel).Assembly.GetTypes().Where(t => typeof(Panel).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Panel)).OrderBy(t => t.Name))
			{
				Component panel = Blanks.Create(type, type.Name, root.transform);
				panel.gameObject.SetActive(false);
			}
			UiMenu.Setup(root.transform);
			UiShop.Setup(root.transform);
			UiResults.Setup(root.transform);
			UiGame.Setup(root.transform);
			Blanks.DropReplaced();
			root.AddComponent<PanelManager>();
		}

		/// <summary>The loading scene: the UI, and LoadNextScene routing on to the menu or the tutorial.</summary>
		static void BuildLoading()
		{
			BuildUI();
			new GameObject("LoadNextScene").AddComponent<LoadNextScene>();
		}

		/// <summary>The menu scene: the UI, with LoadingPanel open when the scene starts with nothing on screen (a start
		/// straight into it from LoadNextScene).</summary>
		static void BuildMenu()
		{
			BuildUI();
			OpenOnStart.Add(typeof(LoadingPanel));
		}
	}

	/// <summary>What a scene's UI shows when it starts with nothing on screen: opens its panel once every object
	/// of the scene is awake.</summary>
	public class OpenOnStart : MonoBehaviour
	{
		public Type panel;

		public static void Add(Type panel)
		{
			new GameObject("OpenOnStart").AddComponent<OpenOnStart>().panel = panel;
		}

		void Start()
		{
			if (PanelManager.Instance.OpenPanels.Count == 0)
				PanelManager.Instance.OpenPanel(panel, PanelPosition.Last);
		}
	}
}
