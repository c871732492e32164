/*
 * Shows the player's profile summary: the avatar of the selected character and skin, level,
 * experience progress, plus VIP and alert markers. ReviewPanel runs ReviewInapp and then
 * ProfileReview. Between SubscribePanel and UnsubscribePanel, ReviewInapp is also attached to the
 * in-app information event, so the VIP and alert markers refresh on their own. The profile button
 * opens the character panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UIManager;

public class ProfileInformationSubPanel : SubPanel
{
    [SerializeField]
    private Text[] experienceCount;

    [SerializeField]
    private Image avatar;

    [SerializeField]
    private Text level;

    [SerializeField]
    private Image experienceCountFill;

    [SerializeField]
    private Text bonusExperienceCount;

    [SerializeField]
    private GameObject vip;

    [SerializeField]
    private GameObject alert;

    [SerializeField]
    private Button profileButton;

    protected override void SubscribePanel()
    {
        base.SubscribePanel();
        InAppHandler.ReviewInformationInAppEvent += ReviewInapp;

        if (profileButton != null)
        {
            profileButton.onClick.AddListener(OpenCharacterScreen);
        }
    }

    protected override void UnsubscribePanel()
    {
        base.UnsubscribePanel();
        InAppHandler.ReviewInformationInAppEvent -= ReviewInapp;

        if (profileButton != null)
        {
            profileButton.onClick.RemoveAllListeners();
        }
    }

    public override void ReviewPanel()
    {
        base.ReviewPanel();
        ReviewInapp();
        ProfileReview();
    }

    void ReviewInapp()
    {
        if (vip != null)
        {
            // VIP marker is visible when the bought count for the VIP ID is above zero.
            vip.SetActive(GameStats.GetBoughtPurchase(GameStats.VipID) > 0);
        }

        if (alert != null)
        {
            alert.SetActive(GameInfoParser.instance.CanBoughtSkinOrCharacter());
        }
    }

    void ProfileReview()
    {
        int character = GameStats.GetCharacter();
        // Skin belonging to the currently selected character.
        int skin = GameStats.GetSkin(GameStats.GetCharacter());

        int level = GameStats.GetProfileLevel();
        int exp = GameStats.GetProfileExp();


        // Experience total for the current level, used as the denominator of the progress.
        int expMax = GameInfoParser.instance.TotalExperience(level);

        if (avatar != null)
        {
            avatar.sprite = GameInfoParser.instance.GetSkinIcon((Characters)character, (Skins)skin);
            avatar.SetNativeSize();

            // Native size is divided by 3; for example, a 300x240 sprite ends up 100x80.
            avatar.gameObject.GetComponent<RectTransform>().sizeDelta /= 3f;
        }

        if (this.level != null)
        {
            // The local variable level shadows the field, hence this.level.
            this.level.text = level + string.Empty;
        }

        for (int i = 0; i < experienceCount.Length; i++)
        {
            if (experienceCount[i] != null)
            {
                // For example, exp 40 and expMax 100 give "40/100".
                experienceCount[i].text = exp + "/" + expMax;
            }
        }

        if (experienceCountFill != null)
        {
            // The cast to float avoids integer division: 40 / 100f gives 0.4 instead of 0.
            experienceCountFill.fillAmount = exp / (float)expMax;
        }
    }

    void OpenCharacterScreen()
    {
        PanelManager.Instance.OpenPanel(typeof(CharacterPanel),PanelPosition.Last);
        Analytics.CharacterScreen_Show();
    }
}
