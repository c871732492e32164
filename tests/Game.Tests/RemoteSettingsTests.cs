// Issue 4: remote settings, internet check, consent and tutorial hints, through the game's own code as the host
// boots it, with the config server stand-in started in-process on the port that app_config.json names, and down.
// The GCC start-up state is static in src (GCCStaticData.one_call, update_version, listProvider,
// GCCconfigsHandler.balancer_config): NewLaunch sets it (public fields, no reflection needed) as a new launch has it,
// before and after each test and before each new launch.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using Luminosity.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RemoteSettingsTests : IDisposable
	{
		static readonly string Out = AppContext.BaseDirectory;
		static readonly int Port = new Uri((string)Read(Path.Combine(Out, "StreamingAssets", "app_config.json"))["acs"]["main_acs_domain"]).Port;
		/// <summary>
		/// Server-down expectations are read from this shipped file, not written as fixed values,
		/// so they follow whatever data ships with the build.
		/// </summary>
		static readonly JsonNode Bundled = Read(Path.Combine(Out, "StreamingAssets", "default_storage_config.json"));
		/// <summary>
		/// Null whenever no server is running; StartServer sets it and StopServer closes and clears
		/// it.
		/// </summary>
		HttpListener server;

		public RemoteSettingsTests() => NewLaunch();

		public void Dispose()
		{
			// Closing the listener first frees the port for the next test's StartServer.
			StopServer();
			NewLaunch();
			// Clears the axes and presses a test set, so held input does not carry into the next
			// test.
			InputHostHook.Clear();
		}

		static JsonNode Read(string path) => JsonNode.Parse(File.ReadAllText(path));

		/// <summary>The GCC statics as a new process has them.</summary>
		static void NewLaunch()
		{
			// Each field goes back to its launch value, so the next GameHost.Start runs the whole
			// fetch-and-parse path again instead of finding the previous start's result.
			GCCStaticData.one_call = false;
			GCCStaticData.update_version = string.Empty;
			GCCStaticData.listProvider.Clear();
			GCCconfigsHandler.balancer_config = string.Empty;
			GCCconfigsHandler.jsonNode = null;
		}

		/// <summary>The server on the shipped data, offers at version 7 with Ads.Period 33 and a few plain parameters;
		/// the balance as given.</summary>
		void StartServer(Action<JsonNode> balance = null)
		{
			// A fresh temporary directory per call keeps the edited copies away from the shipped
			// files under data.
			string dir = Directory.CreateTempSubdirectory("gcc-data").FullName;
			JsonNode offers = Read(Path.Combine(Out, "data", "offers.json"));
			// Version 7 and the plain parameters are what the first test reads back through
			// GccParser and the GetParam lookups; Count 12 also separates the server copy from the
			// bundled one, where the lookup gives 0.
			offers["version"] = "7";
			offers["config"]["Ads"]["Period"] = 33;
			offers["config"]["Count"] = 12;
			offers["config"]["Rate"] = 0.25;
			offers["config"]["On"] = true;
			offers["config"]["Title"] = "Run";
			File.WriteAllText(Path.Combine(dir, "offers.json"), offers.ToJsonString());
			JsonNode balanceJson = Read(Path.Combine(Out, "data", "balance.json"));
			// The callback edits the parsed balance in place before it is written; with no
			// callback the shipped balance is served unchanged.
			balance?.Invoke(balanceJson);
			File.WriteAllText(Path.Combine(dir, "balance.json"), balanceJson.ToJsonString());
			// The server serves the two written files from dir on the port the game's config
			// names.
			server = ConfigServer.Program.Start(Port, dir);
		}

		void StopServer()
		{
			// The null-conditional lets Dispose run for tests that never started a server.
			server?.Close();
			server = null;
		}

		[Fact]
		public void RemoteSettingsComeFromTheServerAndAreSavedOrFromTheBundledFileWhenItIsDown()
		{
			// The server is started before GameHost.Start so the boot-time fetch reaches it.
			StartServer();
			GameHost.Start();
			Assert.Equal("7", GccParser.Instance.OffersVersion);
			Assert.Equal(33f, GccParser.Instance.AdsSettings.period);
			// The raw answer from the server is what gets saved under default_storage_configs.
			Assert.Equal(GCCconfigsHandler.postRequestResult, PlayerPrefs.GetString("default_storage_configs"));
			Assert.Equal(12, GCCconfigsHandler.GetParamToInt("offers", "Count"));
			Assert.Equal(0.25f, GCCconfigsHandler.GetParamFloat("offers", "Rate"));
			Assert.True(GCCconfigsHandler.GetParamBool("offers", "On"));
			Assert.Equal("Run", GCCconfigsHandler.GetParamToString("offers", "Title"));
			// The server serves balance.json unedited, so the array length must match the shipped
			// file.
			Assert.Equal(Read(Path.Combine(Out, "data", "balance.json"))["config"]["MissionsPrice"].AsArray().Count,
				GCCconfigsHandler.GetParamJSONArray("balance", "MissionsPrice").Count);

			StopServer();
			// Only the statics are reset; the asserts below expect the bundled file's values, not
			// anything saved by the first start.
			NewLaunch();
			GameHost.Start();
			Assert.Equal((string)Bundled["offers"]["version"], GccParser.Instance.OffersVersion);
			Assert.Equal((float)Bundled["offers"]["config"]["Ads"]["Period"], GccParser.Instance.AdsSettings.period);
			Assert.Equal((string)Bundled["balance"]["version"], GccParser.Instance.ConfigurationVersion);
		}

		[Fact]
		public void WhenTheServerIsDownTheSavedCopyIsUsedUntilAnAppUpdateDropsIt()
		{
			StartServer();
			// Start returns the save location; passing it to later starts makes them launches of
			// the same install.
			string save = GameHost.Start();
			GameHost.Quit();
			StopServer();

			// The same save, a new launch with the server down: the saved answer.
			NewLaunch();
			GameHost.Start(save);
			// The load state reads "error" because the fetch failed, yet version 7 and Count 12
			// still come back, from the copy the first launch saved.
			Assert.Equal("error", GCCconfigsHandler.default_storage_configs_load);
			Assert.Equal("7", GccParser.Instance.OffersVersion);
			Assert.Equal(12, GCCconfigsHandler.GetParamToInt("offers", "Count"));

			// After an app update the saved copy is dropped: the bundled file.
			PlayerPrefs.SetString("vers_app", Application.version + ".old");
			GameHost.Quit();
			NewLaunch();
			GameHost.Start(save);
			Assert.Equal((string)Bundled["offers"]["version"], GccParser.Instance.OffersVersion);
			// 0 is the lookup default for a parameter that is absent, so the saved Count of 12 has
			// been dropped.
			Assert.Equal(0, GCCconfigsHandler.GetParamToInt("offers", "Count"));
		}

		[Fact]
		public void AMissingParameterOrProviderGivesTheLookupsDefault()
		{
			// No server is started here, so these lookups run against the bundled config.
			GameHost.Start();
			Assert.True(GCCconfigsHandler.GetParamJSONArray("balance", "MissionsPrice").Count > 0);
			Assert.Equal(0, GCCconfigsHandler.GetParamToInt("balance", "NoSuchParam"));
			Assert.Equal(0f, GCCconfigsHandler.GetParamFloat("balance", "NoSuchParam"));
			Assert.False(GCCconfigsHandler.GetParamBool("offers", "NoSuchParam"));
			// The string lookup's default is the literal "error", not null or empty.
			Assert.Equal("error", GCCconfigsHandler.GetParamToString("offers", "NoSuchParam"));
			Assert.Equal(0, GCCconfigsHandler.GetParamJSONArray("balance", "NoSuchParam").Count);
			// An unknown provider gives the same defaults as an unknown parameter, for both the
			// int and the array lookups.
			Assert.Equal(0, GCCconfigsHandler.GetParamToInt("noSuchProvider", "InApp"));
			Assert.Equal(0, GCCconfigsHandler.GetParamJSONArray("noSuchProvider", "MissionsPrice").Count);
		}

		[Fact]
		public void ABalanceNamingAGameModeThisBuildDoesNotKnowIsStillAppliedToTheEnd()
		{
			// The extra NewMode entry must be skipped: parsing still finishes and only the two
			// known modes remain, in this order.
			StartServer(balance => balance["config"]["RespectForGame"]["NewMode"] = new JsonArray(1, 2, 3, 4));
			GameHost.Start();
			Assert.True(GccParser.Instance.isInitialized);
			Assert.Equal(new[] { GameMode.TimeRace, GameMode.CheckpointRun }, GccParser.Instance.RespectForGameSettings.Select(m => m.modeName));
		}

		[Fact]
		public void AnInternetManagerAskedForBeforeItsAwakeIsTheOneKeptAcrossScenes()
		{
			EngineHook.Reset();
			InternetManager manager = null, asked = null;
			// Instance is read in the same Build step as AddComponent, which by the test's name is
			// before the manager's Awake; the asserts check that this early answer is the object
			// that survives the scene load.
			EngineHook.Build(() =>
			{
				manager = new GameObject("InternetManager").AddComponent<InternetManager>();
				asked = InternetManager.Instance;
			});
			EngineHook.RegisterScene("next", () => { });
			UnityEngine.SceneManagement.SceneManager.LoadScene("next");
			// One frame lets the scene change take effect before the checks.
			EngineHook.Frame();
			Assert.Same(manager, asked);
			// This uses != rather than Assert.NotNull because Unity's overloaded operator reports
			// a destroyed object as null.
			Assert.True(manager != null);
			Assert.Same(manager, InternetManager.Instance);
		}

		/// <summary>Asks the InternetManager and runs frames until it answers: true success, false fail.</summary>
		static bool? Ask(bool waitForAnswer = true)
		{
			bool? answer = null;
			InternetManager.Instance.InternetRequest(() => answer = true, () => answer = false);
			// The wait is at most 500 frames with 10 ms sleeps, roughly 5 s; with waitForAnswer
			// false it returns only what the callbacks set during the call itself, or null.
			for (int i = 0; waitForAnswer && answer == null && i < 500; i++)
			{
				EngineHook.Frame();
				Thread.Sleep(10);
			}
			return answer;
		}

		[Fact]
		public void InternetCheckSucceedsWhenThePageAnswersAndFailsWhenItDoesNot()
		{
			GameHost.Start();
			// A zero delay makes each Ask start a real check, where otherwise the last result
			// would be reused.
			InternetManager.Instance.SetDelayBeforeRequest(0f);
			StartServer();
			Assert.True(Ask());
			StopServer();
			Assert.False(Ask());
		}

		[Fact]
		public void TwoCallersAskingWhileTheCheckIsPendingBothGetItsAnswer()
		{
			GameHost.Start();
			StartServer();
			bool? first = null, second = null;
			// Both requests are made before any frame runs, so the second one arrives while the
			// first check is still pending.
			InternetManager.Instance.InternetRequest(() => first = true, () => first = false);
			InternetManager.Instance.InternetRequest(() => second = true, () => second = false);
			GameHost.Until(() => first != null && second != null);
			Assert.True(first);
			Assert.True(second);
		}

		[Fact]
		public void WithinItsDelayTheInternetCheckAnswersAtOnceFromTheLastResult()
		{
			GameHost.Start();
			// With a 2 s delay, the first Ask makes a real check and fails because no server is up
			// yet.
			InternetManager.Instance.SetDelayBeforeRequest(2f);
			Assert.False(Ask());
			StartServer();
			// The server is up now, but inside the delay the old false comes back at once and no
			// check is queued.
			Assert.False(Ask(waitForAnswer: false));
			Assert.Equal(0, AMEvents.Internet.PendingChecks);

			// 2100 ms is past the 2 s delay, so this Ask checks again and succeeds.
			Thread.Sleep(2100);
			Assert.True(Ask());
			StopServer();
			// The server is down, but the cached true is still returned without a new check.
			Assert.True(Ask(waitForAnswer: false));
			Assert.Equal(0, AMEvents.Internet.PendingChecks);
		}

		[Fact]
		public void ConsentFlowStartsOnceAtBootAndThePolicyShowsASecondLater()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			// Counts the captured log lines that contain the text, so repeated messages can be
			// told apart.
			Func<string, int> count = text => log.ToString().Split('\n').Count(line => line.Contains(text));
			try
			{
				GameHost.Boot();
				Assert.Equal(1, count("GDPR consent flow started"));
				// At 0.9 s no policy line has appeared; the extra 0.2 s brings the total to 1.1 s,
				// past one second, when exactly one appears.
				EngineHook.Run(0.9f);
				Assert.Equal(0, count("privacy policy"));
				EngineHook.Run(0.2f);
				Assert.Equal(1, count("privacy policy: " + AMEvents.Policy.GetPrivacyUrl()));
				// Three more seconds bring no second consent start and no second policy line.
				EngineHook.Run(3f);
				Assert.Equal(1, count("GDPR consent flow started"));
				Assert.Equal(1, count("privacy policy"));
			}
			finally
			{
				// Restored in finally so a failed assert does not leave Console pointed at the
				// test's writer.
				Console.SetOut(console);
			}
		}

		[Fact]
		public void TutorialShowsEachStagesHintEasesTimeAndClosesItOnItsInput()
		{
			GameHost.Start(seconds: 1f);
			TutorialSettings tutorial = TutorialSettings.instance;
			// The index of the first stage whose first element is active, or -1 when no hint is
			// shown.
			Func<int> shown = () => Array.FindIndex(tutorial.stages, s => s.element[0].activeSelf);
			Assert.Equal(0, shown());
			InputHostHook.SetAxis("Vertical", 1f);
			EngineHook.Run(0.1f);
			InputHostHook.SetAxis("Vertical", 0f);
			Assert.Equal(-1, shown());

			GameObject player = GameObject.FindWithTag("Player");
			Action[] close =
			{
				() => InputHostHook.SetAxis("Horizontal", 1f),
				() => InputHostHook.SetAxis("Horizontal", -1f),
				() => InputHostHook.Press("Jump"),
				() => InputHostHook.Press("Crouch"),
			};
			// Stages 1 to 4 each pair a trigger with close[stage - 1], the input that dismisses
			// that stage's hint.
			for (int stage = 1; stage <= 4; stage++)
			{
				TutorialNextStage next = UnityEngine.Object.FindObjectsOfType<TutorialNextStage>().First(t => t.stage == stage);
				next.currentTimescale = 0.5f; // the host's triggers keep 1; a scene's slow-down makes the easing visible
				// Moving the player onto the trigger's position is what fires the stage.
				player.transform.position = next.transform.position;
				EngineHook.Run(0.1f);
				Assert.Equal(stage, GameStats.GetTutorialStage());
				Assert.Equal(stage, shown());
				// After 0.1 s the time scale sits strictly between 0.5 and 1, so it is eased down
				// rather than set in one step; 1.2 s later it reaches 0.5.
				Assert.InRange(Time.timeScale, 0.51f, 0.99f);
				EngineHook.Run(1.2f);
				Assert.Equal(0.5f, Time.timeScale, 3);

				close[stage - 1]();
				EngineHook.Run(0.1f);
				// Cleared after each close, so a held axis or press cannot dismiss the next
				// stage's hint.
				InputHostHook.Clear();
				Assert.Equal(-1, shown());
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(stage, GameStats.GetTutorialStage());
			}
		}
	}
}
