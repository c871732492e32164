/*
 * On the start offer purchase, marks every skin bought for character 0 and sets its Speed, Mastery
 * and Tricks update data to 5. It then closes the welcome offer panel if a panel manager exists
 * and runs base success.
 */
using UnityEngine;
using UIManager;

public class StartOfferInAppHandler : InAppHandler
{
    void Start()
    {
        purchaseID = GameStats.startOfferID;
    }

    override protected void Success()
    {
        for (int i = 0; i < GameInfoParser.instance.GetSkinCount(); i++)
        {
           GameStats.SetBoughtSkin(0, i, true);
        }

        GameStats.SetUpdateData(0, CharacterData.Speed, 5);
        GameStats.SetUpdateData(0, CharacterData.Mastery, 5);
        GameStats.SetUpdateData(0, CharacterData.Tricks, 5);

        if (PanelManager.Instance)
        {
            PanelManager.Instance.ClosePanel(typeof(WelcomeOfferPanel));
        }
        base.Success();
    }
}
