// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUIStyle, GUIStyleState, FontStyle) and Gizmos
// (engine not rebuilt): only the members the game calls. Nothing is drawn: the calls keep their values, and the
// labels of the last frame's OnGUI stay readable for the host.

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		private GUIStyleState m_Normal = new GUIStyleState();

		public GUIStyleState normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public static class GUI
	{
		public static int depth { get; set; }

		/// <summary>Not drawn: a visible text (not empty, not fully transparent) is kept for this frame (EngineHook.GuiLabels).</summary>
		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (!string.IsNullOrEmpty(text) && style.normal.textColor.a > 0f)
				EngineHook.s_GuiLabels.Add(text);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}
}
