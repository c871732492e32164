/*
 * Gives the same reward as the boots offer but is matched on the expensive boots ID: Speed and
 * Mastery data of 10 for each character, BoughtBoots flagged, then base success.
 */
using UnityEngine;

public class ExpensiveBootsOfferInAppHandler : InAppHandler
{
    void Start()
    {
        purchaseID = GameStats.expensiveBootsOfferID;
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
