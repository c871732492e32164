/*
 * After the boots offer purchase, sets Speed and Mastery update data to 10 for each character,
 * flags BoughtBoots, then runs base success.
 */
using UnityEngine;

public class BootsOfferInAppHandler : InAppHandler
{
    void Start()
    {
        purchaseID = GameStats.bootsOfferID;
    }

    override protected void Success()
    {
        for (int i = 0; i < GameInfoParser.instance.GetCharacterCount(); i++)
        {
            GameStats.SetUpdateData(i, CharacterData.Speed, 10);
            GameStats.SetUpdateData(i, CharacterData.Mastery, 10);
        }

        GameStats.BoughtBoots = true;

        base.Success();
    }
}
