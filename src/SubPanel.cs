// The game's UI framework class UIManager.SubPanel:
// a part of a panel (a shop entry, the profile box, the add-time offer) with the same hooks as a Panel. It
// does not open on its own: the Panel it sits under runs its hooks right after its own ones.
using UnityEngine;

namespace UIManager
{
	public class SubPanel : MonoBehaviour
	{
		/// <summary>True while the panel holding it is open.</summary>
		public bool active { get; private set; }

		public virtual void ShowPanel()
		{
		}

		public virtual void HidePanel()
		{
		}

		public virtual void ReviewPanel()
		{
		}

		public virtual void EscapePanel()
		{
		}

		public virtual void UpdatePanel()
		{
		}

		protected virtual void SubscribePanel()
		{
		}

		protected virtual void UnsubscribePanel()
		{
		}

		// ---- driven by the Panel that holds it ----

		internal void Subscribe()
		{
			active = true;
			SubscribePanel();
		}

		internal void Show()
		{
			ShowPanel();
		}

		internal void Hide()
		{
			HidePanel();
		}

		internal void Unsubscribe()
		{
			UnsubscribePanel();
			active = false;
		}
	}
}
