// Stand-in for the Unity UI Extensions scroll snaps: only what src/ calls (VerticalScrollSnap.AddChild and
// ChangePage, HorizontalScrollSnap.GoToScreen), plus CurrentPage to read the page shown. Pages are the
// children of the snap's own transform; nothing scrolls on screen, the current page is what changes.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public class VerticalScrollSnap : MonoBehaviour
	{
		private int currentPage;

		/// <summary>The page shown, 0-based.</summary>
		public int CurrentPage
		{
			get { return currentPage; }
		}

		/// <summary>Adds the object as the last page.</summary>
		public void AddChild(GameObject go)
		{
			go.transform.SetParent(transform, false);
		}

		/// <summary>Goes to the page; a page outside 0..pages-1 is ignored.</summary>
		public void ChangePage(int page)
		{
			if (page >= 0 && page < transform.childCount)
			{
				currentPage = page;
			}
		}
	}

	public class HorizontalScrollSnap : MonoBehaviour
	{
		private int currentPage;

		/// <summary>The page shown, 0-based.</summary>
		public int CurrentPage
		{
			get { return currentPage; }
		}

		/// <summary>Goes to the screen; a screen outside 0..pages-1 is ignored.</summary>
		public void GoToScreen(int screenIndex)
		{
			if (screenIndex >= 0 && screenIndex < transform.childCount)
			{
				currentPage = screenIndex;
			}
		}
	}
}
