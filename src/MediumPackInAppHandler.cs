/*
 * On the medium gold pack purchase, adds GccParser's configured mediumPack to the player's
 * respect, reviews that amount, then runs base success.
 */
using UnityEngine;

public class MediumPackInAppHandler : InAppHandler {

	void Start()
    {
        purchaseID = GameStats.medium_gold_packID;
    }

    override protected void Success()
    {
        GameStats.SetRespect(GameStats.GetRespect() + GccParser.Instance.InappSettings.mediumPack);
        //рецензируем для количества респекта
        GameStats.RespectReview(GccParser.Instance.InappSettings.mediumPack);

        base.Success();
    }
}
