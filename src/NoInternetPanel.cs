/*
 * Dismissable notice panel: both its close button and the escape action play a tap and close it.
 */
using UnityEngine;

public class NoInternetPanel : UIManager.Panel
{
    public void Close()
	{ 
		AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.ClosePanel(typeof(NoInternetPanel)); 
    }
    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }
}
