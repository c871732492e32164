// The game's UI framework classes UIManager.PanelManager and UIManager.PanelPosition.
// PanelManager is the persistent singleton of the UI root: every Panel
// is a child of its GameObject, and a panel's GameObject is active only while the panel is open.
using System;
using System.Collections.Generic;
using TypeReferences;
using UnityEngine;

namespace UIManager
{
	/// <summary>Where an opened panel goes among the open ones: First = at the bottom (drawn under the
	/// others), Last = on top (drawn over the others, and the one Escape goes to).</summary>
	public enum PanelPosition
	{
		First,
		Last
	}

	public class PanelManager : MonoBehaviour
	{
		public static PanelManager Instance { get; private set; }

		/// <summary>Open panels, bottom first; the last one is on top.</summary>
		private readonly List<Panel> openPanels = new List<Panel>();

		private bool initialized;

		/// <summary>The ads manager, found once (its Instance searches the scene).</summary>
		private InterstitialManager ads;

		/// <summary>The open panels, bottom first (the last one is on top).</summary>
		public IList<Panel> OpenPanels
		{
			get { return openPanels.AsReadOnly(); }
		}

		private void Awake()
		{
			if (Instance != null && Instance != this)
			{
				// A scene loaded again brings its own UI root: the first one is kept.
				Destroy(gameObject);
				return;
			}
			Instance = this;

			Transform root = transform;
			while (root.parent != null)
				root = root.parent;
			DontDestroyOnLoad(root.gameObject);
		}

		private void Start()
		{
			if (Instance != this)
				return;
			Init();
		}

		private void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		/// <summary>Each frame, UpdatePanel of every open panel, bottom first.</summary>
		private void Update()
		{
			Panel[] panels = openPanels.ToArray();
			for (int i = 0; i < panels.Length; i++)
			{
				if (panels[i] != null && panels[i].active && openPanels.Contains(panels[i]))
					panels[i].Tick();
			}
			// The bottom banner follows the open panels (InterstitialInformation.panelsWithoutBanners) and its timers.
			if (ads == null)
				ads = InterstitialManager.Instance;
			if (ads != null)
				ads.SetBannerVisible();
		}

		/// <summary>Once: the panels that are not open are switched off (a panel's GameObject is active
		/// only while it is open).</summary>
		private void Init()
		{
			if (initialized)
				return;
			initialized = true;
			foreach (Panel panel in GetComponentsInChildren<Panel>(true))
			{
				if (!openPanels.Contains(panel))
					panel.gameObject.SetActive(false);
			}
		}

		/// <summary>The panel of that type among the children (open or not), or null.</summary>
		public Panel GetPanel(Type type)
		{
			if (type == null)
				return null;
			foreach (Panel panel in GetComponentsInChildren<Panel>(true))
			{
				if (panel.GetType() == type)
					return panel;
			}
			return null;
		}

		/// <summary>Replaces the screen: every open panel is closed (top first), then the panel is
		/// opened.</summary>
		public void OpenPanel(Type type, PanelPosition position)
		{
			Init();
			Panel panel = GetPanel(type);
			if (panel == null)
			{
				Debug.LogError("PanelManager: no panel " + type);
				return;
			}

			Panel[] open = openPanels.ToArray();
			openPanels.Clear();
			for (int i = open.Length - 1; i >= 0; i--)
				open[i].Close();

			Show(panel, position);
		}

		/// <summary>Opens the panel together with the open ones (on top for Last, at the bottom for
		/// First). A panel already open only moves to that place and is reviewed.</summary>
		public void OpenCooperativePanel(Type type, PanelPosition position)
		{
			Init();
			Panel panel = GetPanel(type);
			if (panel == null)
			{
				Debug.LogError("PanelManager: no panel " + type);
				return;
			}

			if (openPanels.Contains(panel))
			{
				openPanels.Remove(panel);
				Place(panel, position);
				panel.Review();
				return;
			}

			Show(panel, position);
		}

		/// <summary>Closes the panel if it is open. When it was the top one, the panel under it becomes
		/// the top one and is reviewed.</summary>
		public void ClosePanel(Type type)
		{
			Init();
			int index = -1;
			for (int i = 0; i < openPanels.Count; i++)
			{
				if (openPanels[i].GetType() == type)
				{
					index = i;
					break;
				}
			}
			if (index < 0)
				return;

			Panel panel = openPanels[index];
			bool wasTop = index == openPanels.Count - 1;
			openPanels.RemoveAt(index);
			panel.Close();

			if (wasTop && openPanels.Count > 0)
			{
				Panel top = openPanels[openPanels.Count - 1];
				if (top.active)
					top.Review();
			}
		}

		/// <summary>True while a panel of that type is open.</summary>
		public bool IsActivePanel(Type type)
		{
			for (int i = 0; i < openPanels.Count; i++)
			{
				if (openPanels[i].GetType() == type)
					return true;
			}
			return false;
		}

		public bool IsActivePanel(ClassTypeReference type)
		{
			return type != null && IsActivePanel(type.Type);
		}

		/// <summary>Escape / Back: EscapePanel of the top open panel.</summary>
		public void Escape()
		{
			if (openPanels.Count > 0)
				openPanels[openPanels.Count - 1].Escape();
		}

		private void Show(Panel panel, PanelPosition position)
		{
			// Listed before its hooks run, so a panel that its ShowPanel opens goes on top of it.
			Place(panel, position);
			panel.Open();
		}

		private void Place(Panel panel, PanelPosition position)
		{
			if (position == PanelPosition.First)
				openPanels.Insert(0, panel);
			else
				openPanels.Add(panel);
		}
	}
}
