/// <summary>
/// Panel that pauses the game while it is shown. ShowPanel saves the current Time.timeScale and
/// sets it to 0, and HidePanel restores the saved value, so a show must come before a hide. Close
/// and escape play a tap and close it.
/// </summary>
public class PurchaseSuccessPanel : UIManager.Panel
{
    float currentTimeScale;
    public void Close()
	{
        AudioManager.Instance.PlayTap();
        UIManager.PanelManager.Instance.ClosePanel(typeof(PurchaseSuccessPanel)); 
    }
    public override void HidePanel()
    {
        base.HidePanel();
        UnityEngine.Time.timeScale = currentTimeScale;
    }
    public override void ShowPanel()
    {
        base.ShowPanel();
        currentTimeScale = UnityEngine.Time.timeScale;
        UnityEngine.Time.timeScale = 0;
    }
    public override void EscapePanel()
    {
        base.EscapePanel();
        Close();
    }
}
