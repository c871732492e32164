// The host's typed commands: look, click, tap, slide, escape, input, press, release, wait, quit (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UIManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public class Commands
	{
		readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		public bool Done
		{
			get { return EngineHook.QuitRequested; }
		}

		public void Run(string line)
		{
			// At most three parts: the command, its first argument, and the rest of the line with
			// its inner spaces kept, so a click argument may hold several words.
			string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return;
			switch (parts[0])
			{
				case "look": Look(); break;
				// Every command except look, escape and quit needs its first argument, and input
				// and slide also need a second. Each command that acts on the UI is followed by
				// one EngineHook.Frame.
				case "click": Click(parts[1], parts.Length > 2 ? parts[2] : null); EngineHook.Frame(); break;
				// Invariant culture, so "0.5" parses as one half whatever the machine's locale.
				case "input": Luminosity.IO.InputHostHook.SetAxis(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture)); break;
				case "press": Luminosity.IO.InputHostHook.Press(parts[1]); break;
				case "release": Luminosity.IO.InputHostHook.Release(parts[1]); break;
				// The button number counts from 1 and defaults to the first match.
				case "tap": Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 1); EngineHook.Frame(); break;
				case "slide": Slide(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture)); EngineHook.Frame(); break;
				case "escape": PanelManager.Instance.Escape(); EngineHook.Frame(); break;
				case "wait": EngineHook.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
				case "quit": Quit(); break;
				default: output.WriteLine("unknown command: " + parts[0]); break;
			}
		}

		public void Quit()
		{
			// Saves when no quit has been requested yet, or when one was requested but this object
			// has not saved. Once this object has saved for a requested quit, further calls do
			// nothing.
			if (!EngineHook.QuitRequested || !saved)
			{
				saved = true;
				EngineHook.SaveAndQuit();
			}
		}

		bool saved;

		/// <summary>Prints the open panels, their visible texts, active buttons and the methods a button can call.</summary>
		public void Look()
		{
			if (PanelManager.Instance == null)
			{
				output.WriteLine("(no UI)");
				return;
			}
			output.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			CanvasScaler scaler = PanelManager.Instance.GetComponent<CanvasScaler>();
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "screen: {0}x{1}, canvas reference {2}x{3}, match {4}",
				Screen.width, Screen.height, scaler.referenceResolution.x, scaler.referenceResolution.y, scaler.matchWidthOrHeight));
			foreach (string label in EngineHook.GuiLabels)
				output.WriteLine("gui: " + label);
			foreach (Panel panel in PanelManager.Instance.OpenPanels)
			{
				output.WriteLine("[" + panel.GetType().Name + "]");
				foreach (Text text in panel.GetComponentsInChildren<Text>())
				{
					if (text.enabled && !string.IsNullOrEmpty(text.text))
						output.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " "));
				}
				List<string> buttons = panel.GetComponentsInChildren<Button>().Where(b => b.enabled).Select(b => b.gameObject.name).ToList();
				if (buttons.Count > 0)
					output.WriteLine("  buttons: " + string.Join(", ", buttons));
				// Only the panel type's own public instance methods with the shape a button can
				// call: void and at most one parameter. Property accessors and operators
				// (IsSpecialName) and virtual methods are left out. Distinct merges overloads that
				// print the same, e.g. two "Select(Int32)".
				List<string> clicks = panel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length <= 1 && !m.IsSpecialName && !m.IsVirtual)
					.Select(m => m.Name + (m.GetParameters().Length == 1 ? "(" + m.GetParameters()[0].ParameterType.Name + ")" : ""))
					.Distinct().ToList();
				if (clicks.Count > 0)
					output.WriteLine("  click: " + string.Join(", ", clicks));
			}
		}

		/// <summary>Does what a button wired to Type.Method does: calls the public method on the component of
		/// that type that is on screen (an open panel's, or any active one).</summary>
		public void Click(string target, string arg)
		{
			// The target must hold a dot. Splitting at the last one takes the method name as the
			// part after it.
			int dot = target.LastIndexOf('.');
			string typeName = target.Substring(0, dot);
			string methodName = target.Substring(dot + 1);
			Component component = FindOnScreen(typeName);
			if (component == null)
			{
				output.WriteLine(typeName + " is not on screen");
				return;
			}
			// Unlike Look, this also finds inherited methods. The first one with that name and
			// arity wins: no argument means parameterless, one argument means a single parameter.
			MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
			if (method == null)
			{
				output.WriteLine("no button calls " + target + (arg == null ? "" : " with an argument"));
				return;
			}
			// Invoke takes null arguments for a parameterless method.
			object[] args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
			method.Invoke(component, args);
		}

		/// <summary>A tap on the n-th active button of that name on screen (top panel first), as the player does on a
		/// button that the scene wires to a private method or to a pool element.</summary>
		public void Tap(string name, int number)
		{
			List<Button> buttons = OnScreen<Button>().Where(b => b.enabled && b.gameObject.name == name).ToList();
			if (number < 1 || number > buttons.Count)
				output.WriteLine("no button " + name + " " + number + " on screen");
			else
			{
				// What Unity's event system delivers for a tap: pointer down, pointer up, then the click.
				Component[] parts = buttons[number - 1].GetComponents<Component>();
				PointerEventData pointer = new PointerEventData(EventSystem.current);
				foreach (IPointerDownHandler down in parts.OfType<IPointerDownHandler>())
					down.OnPointerDown(pointer);
				foreach (IPointerUpHandler up in parts.OfType<IPointerUpHandler>())
					up.OnPointerUp(pointer);
				// onClick is invoked directly, so the button's interactable state is not checked.
				buttons[number - 1].onClick.Invoke();
			}
		}

		/// <summary>Drags the slider of that name on screen to the value.</summary>
		public void Slide(string name, float value)
		{
			Slider slider = OnScreen<Slider>().FirstOrDefault(s => s.gameObject.name == name);
			if (slider == null)
				output.WriteLine("no slider " + name + " on screen");
			else
				slider.value = value;
		}

		static IEnumerable<T> OnScreen<T>() where T : Component
		{
			// Reversed so the most recently opened panel, the one on top, is searched first.
			return PanelManager.Instance.OpenPanels.Reverse().SelectMany(p => p.GetComponentsInChildren<T>());
		}

		static object Convert(string value, Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, value, true);
			if (type == typeof(string))
				return value;
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static Component FindOnScreen(string typeName)
		{
			if (PanelManager.Instance != null)
			{
				// Open panels first, top first. A component matches by its short type name, and
				// the first match wins.
				foreach (Panel panel in PanelManager.Instance.OpenPanels.Reverse())
				{
					foreach (Component c in panel.GetComponentsInChildren<Component>())
					{
						if (c.GetType().Name == typeName)
							return c;
					}
				}
			}
			// After that, any active object. Panels are skipped here, so a panel is only found
			// while it is open.
			foreach (GameObject go in EngineHook.AllObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c.GetType().Name == typeName && !(c is Panel))
						return c;
				}
			}
			return null;
		}
	}
}
