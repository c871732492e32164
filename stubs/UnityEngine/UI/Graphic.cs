// Stand-in for Unity's UnityEngine.UI.Graphic / MaskableGraphic (engine not rebuilt): only the members the
// game calls. Nothing is drawn; the values set are kept for whoever reads them (the host's look, tests).

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
