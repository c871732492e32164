/*
 * Extends the one-time product tile with an upper-cased localized button label and two lines built
 * by inserting a colored "+100%" into localized templates.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizeSpace;

public class FullScreenOfferNonConsumableSubPanel : NonConsumableSubPanel
{
    public Text purchaseButtonText;
    [SerializeField]
    private Text moreMastery;
    [SerializeField]
    private Text moreSpeed;

    /// <summary>
    /// Rich-text string inserted at {0} of the MoreSpeed and MoreMastery templates.
    /// </summary>
    protected const string percent = "<color=#FFBD2BFF>+100%</color>";

    public override void ReviewPanel()
    {
        base.ReviewPanel();

        if (purchaseButtonText != null)
        {
            purchaseButtonText.text = Localizator.Instance.GetWord("GetTheCoolestShoes").ToUpper();
        }

        if (moreSpeed != null)
        {
            // string.Format needs the localized template to use {0} as its only placeholder.
            moreSpeed.text = string.Format(Localizator.Instance.GetWord("MoreSpeed"), percent);
        }

        if (moreMastery != null)
        {
            moreMastery.text = string.Format(Localizator.Instance.GetWord("MoreMastery"), percent);
        }
    }
}
