/*
 * Closes the add-time panel with a tap sound and an analytics event, whether from its button or
 * escape.
 */
using UIManager;
using UnityEngine;

public class AddTimePanel : UIManager.Panel
{
    public void Close()
    {
        AudioManager.Instance.PlayTap();
        Analytics.CloseAddTimePanel();
        PanelManager.Instance.ClosePanel(typeof(AddTimePanel));
    }

    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }
}
