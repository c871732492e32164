/*
 * On the small gold pack purchase, adds GccParser's configured smallPack to respect, reviews that
 * amount, then runs base success.
 */
using UnityEngine;

public class SmallPackInAppHandler : InAppHandler
{
    void Start()
    {
        purchaseID = GameStats.small_gold_packID;
    }

    override protected void Success()
    {
        GameStats.SetRespect(GameStats.GetRespect() + GccParser.Instance.InappSettings.smallPack);
        GameStats.RespectReview(GccParser.Instance.InappSettings.smallPack);

        base.Success();
    }
}
