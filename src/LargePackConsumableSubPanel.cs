/*
 * Consumable tile that, after the base price review, also shows "+" followed by the formatted
 * large-pack amount from the in-app settings.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizeSpace;

public class LargePackConsumableSubPanel : ConsumableSubPanel
{
    public Text bonusText;

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (bonusText != null)
        {
            bonusText.text = "+" + GameInfoParser.instance.CurrencyFormat(GccParser.Instance.InappSettings.largePack);
        }
    }
}
