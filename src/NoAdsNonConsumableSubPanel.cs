/*
 * One-time product tile whose button label is looked up in GccParser's ads button text by the
 * current language and then upper-cased.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizeSpace;

public class NoAdsNonConsumableSubPanel : NonConsumableSubPanel
{
    public Text purchaseButtonText;

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (purchaseButtonText != null)
        {
            purchaseButtonText.text = GccParser.Instance.AdsButtonText[Localizator.Instance.CurrentLanguage].ToUpper();
        }
    }
}
