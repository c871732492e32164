// The game's UI framework class UIManager.Panel:
// one screen or pop-up of the UI. PanelManager opens and closes it; the hooks below are what the subclasses
// override. The base hooks do nothing, so an override may or may not call them.
using System.Collections.Generic;
using UnityEngine;

namespace UIManager
{
	public class Panel : MonoBehaviour
	{
		private readonly List<SubPanel> subPanels = new List<SubPanel>();

		/// <summary>True from the moment PanelManager opens the panel until it closes it.</summary>
		public bool active { get; private set; }

		/// <summary>Called when the panel opens, after SubscribePanel and before ReviewPanel.</summary>
		public virtual void ShowPanel()
		{
		}

		/// <summary>Called when the panel closes, before UnsubscribePanel.</summary>
		public virtual void HidePanel()
		{
		}

		/// <summary>Redraws the panel: after ShowPanel, and again when the panel becomes the top one after
		/// the panel above it closes.</summary>
		public virtual void ReviewPanel()
		{
		}

		/// <summary>Called on the top open panel when the player presses Escape / Back.</summary>
		public virtual void EscapePanel()
		{
		}

		/// <summary>Called every frame while the panel is open.</summary>
		public virtual void UpdatePanel()
		{
		}

		protected virtual void SubscribePanel()
		{
		}

		protected virtual void UnsubscribePanel()
		{
		}

		// ---- driven by PanelManager ----

		/// <summary>Activates the GameObject, then SubscribePanel, ShowPanel, ReviewPanel, each followed by
		/// the same hook of the panel's sub-panels. Stops early if a hook closed the panel.</summary>
		internal void Open()
		{
			gameObject.SetActive(true);
			active = true;
			CollectSubPanels();

			SubscribePanel();
			for (int i = 0; i < subPanels.Count; i++)
				subPanels[i].Subscribe();
			if (!active)
				return;

			ShowPanel();
			for (int i = 0; i < subPanels.Count && active; i++)
				subPanels[i].Show();
			if (!active)
				return;

			Review();
		}

		/// <summary>HidePanel, then UnsubscribePanel (sub-panels after the panel each time), then the
		/// GameObject is deactivated.</summary>
		internal void Close()
		{
			if (!active)
				return;
			active = false;

			HidePanel();
			for (int i = 0; i < subPanels.Count; i++)
				subPanels[i].Hide();

			UnsubscribePanel();
			for (int i = 0; i < subPanels.Count; i++)
				subPanels[i].Unsubscribe();

			subPanels.Clear();
			gameObject.SetActive(false);
		}

		internal void Review()
		{
			ReviewPanel();
			for (int i = 0; i < subPanels.Count && active; i++)
				subPanels[i].ReviewPanel();
		}

		internal void Escape()
		{
			for (int i = 0; i < subPanels.Count && active; i++)
				subPanels[i].EscapePanel();
			if (active)
				EscapePanel();
		}

		internal void Tick()
		{
			UpdatePanel();
			for (int i = 0; i < subPanels.Count && active; i++)
				subPanels[i].UpdatePanel();
		}

		/// <summary>The sub-panels under this panel (inactive ones too) whose nearest panel above them is
		/// this one, in hierarchy order.</summary>
		private void CollectSubPanels()
		{
			subPanels.Clear();
			foreach (SubPanel sub in GetComponentsInChildren<SubPanel>(true))
			{
				if (OwnerOf(sub) == this)
					subPanels.Add(sub);
			}
		}

		private static Panel OwnerOf(SubPanel sub)
		{
			Transform t = sub.transform;
			while (t != null)
			{
				Panel p = t.GetComponent<Panel>();
				if (p != null)
					return p;
				t = t.parent;
			}
			return null;
		}
	}
}
