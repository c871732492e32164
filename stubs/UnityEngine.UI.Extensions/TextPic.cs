// Stand-in for the Unity UI Extensions TextPic (a Text with inline icons): only used as a Text by src/
// (ModeInfoPanel sets its text). No icons are drawn.
namespace UnityEngine.UI.Extensions
{
	public class TextPic : Text
	{
	}
}
