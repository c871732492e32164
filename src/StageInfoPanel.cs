/*
 * Shows one stage: its header through ModeInfoPanel, its locked or unlocked look, a purchase
 * alert, localized price and button texts, and one level button per level from its LevelInfoPool.
 * A stage counts as bought once it is owned or the total star count reaches its star price, and
 * ShowStage saves that. Buy spends respect to unlock the stage, selects its first level and fires
 * the review events of level panels, level pools, the big stage pool and stage panels. Without
 * enough respect it opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;

//script for an stage panel(small both types) actions: review, show, buy
public class StageInfoPanel : MonoBehaviour
{
	public delegate void ReviewInformationDelegate();
	public static event ReviewInformationDelegate ReviewInformationEvent;
	public ModeInfoPanel modeInfo;
	public GameObject newStage;
	public GameObject oldStage;
	public LevelInfoPool levelInfoPool;
	public GameObject levelPrefab;
	public Text buttonText;
	public Text priceRespect;
	public Text priceStar;
	public GameObject alert;
	/// <summary>
	/// The last stage given to ShowStage. Review and Buy act on it.
	/// </summary>
	private int currentStage = 0;

	private void OnEnable()
	{
		ReviewInformationEvent += Review;
	}

	private void OnDisable()
	{
		ReviewInformationEvent -= Review;
	}

	public static void ReviewInfo()
	{
		if (ReviewInformationEvent != null)
		{
			ReviewInformationEvent();
		}
	}

	private void Review()
	{
		ShowStage(GameStats.GetLocation(), currentStage);
	}
	public void ShowStage(int location, int stage)
	{
		modeInfo.ShowMode(location, stage);
		// Reaching the star price unlocks the stage without spending respect, and writes it into
		// GameStats so it stays bought.
		if (GameStats.GetBoughtStage(location, stage) || GameInfoParser.instance.GetStar() >= GameInfoParser.instance.GetStageStarPrice(location, stage))
		{
			GameStats.SetBoughtStage(location, stage, true);
			oldStage.SetActive(true);
			newStage.SetActive(false);
		}
		else
		{
			// The locked state keeps oldStage visible and adds newStage over it.
			oldStage.SetActive(true);
			newStage.SetActive(true);
		}

		alert.SetActive(GameInfoParser.instance.CanBoughtStage(location, stage));
		// Existing level buttons are deactivated first, so the loop below reuses them instead of
		// piling up new ones on each redraw.
		levelInfoPool.DestroyAllBars();

		for (int j = 0; j < GameInfoParser.instance.Locations[location].missionsInfo[stage].levelsInfo.Count; j++)
		{
			// CreateBar with id 0 reuses or instantiates a button, and ShowInfoPanel then fills
			// that same button through the pool's Bar field, so these two calls must stay paired.
			levelInfoPool.CreateBar(0, levelPrefab);
			levelInfoPool.ShowInfoPanel(location, stage, j);
		}

		priceRespect.text = GameInfoParser.instance.GetStageStringPriceRespect(location, stage);
		priceStar.text = (LocalizeSpace.Localizator.Instance.GetWord("Earn") + " " + GameInfoParser.instance.GetStageStringPriceStar(location, stage)).ToUpper();
		buttonText.text = (LocalizeSpace.Localizator.Instance.GetWord("Unblock mission") + " " + (stage + 1)).ToUpper();
		currentStage = stage;
		
		// Fired after currentStage is set, so every level pool that matches the selected stage
		// schedules its refresh.
		LevelInfoPool.ReviewInfo ();
	}

	public void Buy()
	{
		AudioManager.Instance.PlayTap();
		if (GameStats.GetRespect() >= GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage))
		{
			GameStats.SetBoughtStage(GameStats.GetLocation(), currentStage, true);
			Analytics.Menu_Unlock_Stage(currentStage);
			GameStats.SetRespect(GameStats.GetRespect() - GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage));
			GameStats.RespectReview(-GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage));
			// After buying, the stage's first level, index 0, becomes both the selected level and
			// the current one.
			GameStats.SetSelectStage(GameStats.GetLocation(), currentStage);
			GameStats.SetSelectLevel(GameStats.GetLocation(), 0);
			GameStats.SetStage(GameStats.GetLocation(), currentStage);
			GameStats.SetLevel(GameStats.GetLocation(), 0);
			GameStats.SetIsSelectedLevel(GameStats.GetLocation(), true);
			LevelInfoPanel.ReviewInfo();
			LevelInfoPool.ReviewInfo();
			StageBigInfoPool.ReviewInfo();
			// Redraws every enabled stage panel, including this one, now that the stage is
			// unlocked.
			ReviewInfo ();
		}
		else
		{
			OpenShopScreen();
		}
	}
		
	public void OpenShopScreen()
	{
		if (!GameInfoParser.instance.gameInfo.paid)
		{
			if (GenericSingletonClass<StoreManager>.Instance.isInitialized)
			{
				ShopSuccess();
			}
			else
			{
				InternetFail();
			}
			// Logged whether the shop panel or the no-internet panel opened, but skipped when
			// gameInfo.paid is set.
			Analytics.Open_Shop("StagePanel");
		}
	}

	private void ShopSuccess()
	{
		Analytics.Menu_Shop();
		GameStats.NumberOfShopSubPanel = 1;
		UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), UIManager.PanelPosition.Last);
		// Opening the shop also starts buying the large gold pack, tagged "Stage".
		GenericSingletonClass<StoreManager>.Instance.Buy(GameStats.large_gold_packID, "Stage");
	}

	private void InternetFail()
	{
		UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), UIManager.PanelPosition.Last);
	}
}
