// Starts the game for a test the way the host does: a save folder of the test's own, the engine reset,
// the host's scene builders, the boot scene. Tests share the engine's static state, so they run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using Host;
using UIManager;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class GameHost
	{
		/// <summary>Starts the game on a new save (or the given one) and runs it, once the boot scene has handed on, for
		/// the given time.</summary>
		public static string Start(string saveDir = null, float seconds = 0f)
		{
			saveDir = Boot(saveDir);
			Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Scenes.BootScene);
			EngineHook.Run(seconds);
			return saveDir;
		}

		/// <summary>The start up to the boot scene's first frame.</summary>
		public static string Boot(string saveDir = null)
		{
			saveDir = saveDir ?? Directory.CreateTempSubdirectory("game-save").FullName;
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
			// A panel left open would stay subscribed to the game's static events after the reset.
			if (PanelManager.Instance != null)
				foreach (Panel open in PanelManager.Instance.OpenPanels.ToArray())
					PanelManager.Instance.ClosePanel(open.GetType());
			EngineHook.Reset();
			ResetStatics();
			Scenes.Boot();
			return saveDir;
		}

		/// <summary>A new start of the program for the statics that route the first screens: the loading screen's
		/// first show goes to the menu.</summary>
		static void ResetStatics()
		{
			typeof(LoadingPanel).GetField("startScene", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			GameStats.inMenu = false;
		}

		static string online;

		/// <summary>A connectivity page on this machine, answering "ok", for the internet check.</summary>
		public static string Online
		{
			get
			{
				if (online != null)
					return online;
				int port = FreePort();
				HttpListener web = new HttpListener();
				web.Prefixes.Add("http://127.0.0.1:" + port + "/");
				web.Start();
				new Thread(() =>
				{
					while (true)
					{
						HttpListenerContext c = web.GetContext();
						byte[] body = System.Text.Encoding.UTF8.GetBytes("<html><body>ok</body></html>");
						c.Response.OutputStream.Write(body, 0, body.Length);
						c.Response.Close();
					}
				}) { IsBackground = true }.Start();
				return online = "http://127.0.0.1:" + port + "/check_connection.html";
			}
		}

		/// <summary>A page on this machine that nothing answers.</summary>
		public static readonly string Offline = "http://127.0.0.1:" + FreePort() + "/check_connection.html";

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Lets frames pass (and a real-time HTTP check answer) until the condition holds.</summary>
		public static void Until(Func<bool> done)
		{
			for (int i = 0; i < 400 && !done(); i++)
			{
				EngineHook.Run(0.05f);
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		public static bool Open(Type panel)
		{
			return PanelManager.Instance.IsActivePanel(panel);
		}

		public static void Has(string expected, string look)
		{
			Assert.True(look.Contains(expected), "expected \"" + expected + "\" on screen:\n" + look);
		}

		/// <summary>What the host's quit command does: saves and ends.</summary>
		public static void Quit()
		{
			EngineHook.SaveAndQuit();
		}
	}
}
