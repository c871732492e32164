// Issue 5: the UI framework as the game uses it: screens, pop-ups on top, Escape to the top panel.
using System.IO;
using Host;
using UIManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PanelFrameworkTests
	{
		[Fact]
		public void OpenPanelReplacesTheScreenAndACooperativePanelStaysOnTopUntilClosed()
		{
			GameHost.Start(seconds: 0.1f);
			PanelManager panels = PanelManager.Instance;
			panels.OpenPanel(typeof(OptionsPanel), PanelPosition.Last);
			// Opening a screen replaces the one before: OptionsPanel stops being active and its
			// object is switched off.
			panels.OpenPanel(typeof(MenuPanel), PanelPosition.Last);
			Assert.False(panels.IsActivePanel(typeof(OptionsPanel)));
			Assert.False(panels.GetPanel(typeof(OptionsPanel)).gameObject.activeSelf);

			// A cooperative panel opens over MenuPanel with both active, and a second of frames
			// does not close it.
			panels.OpenCooperativePanel(typeof(ExitPanel), PanelPosition.Last);
			Assert.True(panels.IsActivePanel(typeof(MenuPanel)) && panels.IsActivePanel(typeof(ExitPanel)));
			EngineHook.Run(1f);
			Assert.True(panels.IsActivePanel(typeof(ExitPanel)));

			// Escape closes only the top panel, which leaves MenuPanel as the last entry of
			// OpenPanels.
			new Commands(TextWriter.Null).Run("escape");
			Assert.False(panels.IsActivePanel(typeof(ExitPanel)));
			Assert.True(panels.IsActivePanel(typeof(MenuPanel)));
			Assert.Same(panels.GetPanel(typeof(MenuPanel)), panels.OpenPanels[panels.OpenPanels.Count - 1]);
		}

		[Fact]
		public void EscapeFromTheMenuOpensTheExitQuestionAndExitEndsTheGame()
		{
			GameHost.Start(seconds: 0.1f);
			PanelManager.Instance.OpenPanel(typeof(MenuPanel), PanelPosition.Last);
			Commands commands = new Commands(TextWriter.Null);
			// Escape with nothing above the menu asks the exit question instead of leaving.
			commands.Run("escape");
			Assert.True(PanelManager.Instance.IsActivePanel(typeof(ExitPanel)));
			commands.Run("click ExitPanel.Exit");
			Assert.True(commands.Done);
		}
	}
}
