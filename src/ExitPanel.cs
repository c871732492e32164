/*
 * Confirms leaving the app: Exit calls Application.Quit, while Close and the escape key only
 * dismiss this panel.
 */
using UIManager;
using UnityEngine;

public class ExitPanel : Panel
{
    public void Close()
    {
        AudioManager.Instance.PlayTap();
        PanelManager.Instance.ClosePanel(typeof(ExitPanel));
    }

    public void Exit()
    {
        AudioManager.Instance.PlayTap();
        Application.Quit();
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }

}
