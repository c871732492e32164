/*
 * On the large gold pack purchase, adds GccParser's configured largePack to the player's respect,
 * reviews that amount, then runs base success.
 */
using UnityEngine;

public class LargePackInAppHandler: InAppHandler
{

    void Start()
    {
        purchaseID = GameStats.large_gold_packID;
    }

    override protected void Success()
    {
        GameStats.SetRespect(GameStats.GetRespect() + GccParser.Instance.InappSettings.largePack);
        //рецензируем для количества респекта
        GameStats.RespectReview(GccParser.Instance.InappSettings.largePack);

        base.Success();
    }
}
