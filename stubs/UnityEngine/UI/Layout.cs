// Stand-in for Unity's UnityEngine.UI CanvasScaler, AspectRatioFitter and layout groups (engine not rebuilt):
// only the members the game calls. The values are kept; no layout is computed (nothing is drawn).

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

		[SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] private float m_MatchWidthOrHeight = 0f;

		public ScaleMode uiScaleMode
		{
			get { return m_UiScaleMode; }
			set { m_UiScaleMode = value; }
		}

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}

		/// <summary>0 matches width, 1 matches height; kept between 0 and 1.</summary>
		public float matchWidthOrHeight
		{
			get { return m_MatchWidthOrHeight; }
			set { m_MatchWidthOrHeight = Mathf.Clamp01(value); }
		}
	}

	public class AspectRatioFitter : MonoBehaviour
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

		[SerializeField] private AspectMode m_AspectMode = AspectMode.None;
		[SerializeField] private float m_AspectRatio = 1f;

		public AspectMode aspectMode
		{
			get { return m_AspectMode; }
			set { m_AspectMode = value; }
		}

		public float aspectRatio
		{
			get { return m_AspectRatio; }
			set { m_AspectRatio = value; }
		}
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
