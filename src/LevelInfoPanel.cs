/*
 * Drives one level button of a stage. ShowLevel fills the mode name, colour, icon and earned
 * stars, and sets the "Available" and "Select" animator flags from GameStats. Select handles a tap
 * in one of three ways: it chooses the level, buys the stage with respect, or opens the shop. Each
 * enabled panel listens to a static review event, so ReviewInfo makes all of them recompute their
 * flags from the stage and level that ShowLevel stored. After a change, Select also fires the
 * review events of LevelInfoPool, StageInfoPanel and StageBigInfoPool, so the rest of the menu
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

//level panel's script
public class LevelInfoPanel : MonoBehaviour
{

	public delegate void ReviewInformationDelegate();
	/// <summary>
	/// Static, so one ReviewInfo call reaches every enabled panel at once.
	/// </summary>
	public static event ReviewInformationDelegate ReviewInformationEvent;
	public Image levelIcon;
	public Animator selector;
	public Text modeName;
	public Image modeNameBackgroundColor;
	private int currentLevel;
	private int currentStage;
	public GameObject[] star = new GameObject[3];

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
		// Review reads the location from GameStats, not the one given to ShowLevel. Its select
		// flag also leaves out the SelectableLocation check that ShowLevel applies.
		bool buttonAvailable = GameStats.GetBoughtStage(GameStats.GetLocation(), currentStage) && GameStats.GetAvailableLevel(GameStats.GetLocation(), currentStage, currentLevel);
		bool buttonSelected = GameStats.GetIsSelectedLevel(GameStats.GetLocation()) && GameStats.GetSelectLevel(GameStats.GetLocation()) == currentLevel && GameStats.GetSelectStage(GameStats.GetLocation()) == currentStage;

		selector.SetBool("Available", buttonAvailable);
		selector.SetBool("Select", buttonSelected );
	}
	public void ShowLevel(int location, int stage, int level)
	{
		modeName.text = GameInfoParser.instance.GetModeName(location, stage, level).ToUpper();
		modeNameBackgroundColor.color = GameInfoParser.instance.GetModeColor(location, stage, level);

		bool buttonAvailable = GameStats.GetBoughtStage(location, stage) && GameStats.GetAvailableLevel(location, stage, level);
		// A level shows as selected only when its location allows selection, a level is marked
		// selected there, and both the stage and level indexes match.
		bool buttonSelected = GameInfoParser.instance.SelectableLocation(location) && GameStats.GetIsSelectedLevel(location) && 
			GameStats.GetSelectLevel(location) == level && GameStats.GetSelectStage(location) == stage;

		selector.SetBool("Available", buttonAvailable);
		selector.SetBool("Select", buttonSelected);


		//set stars
		for (int j = 0; j < star.Length; j++)
		{
			// Star j is shown while j is below the earned count. For example, 2 stars earned shows
			// stars 0 and 1 and hides star 2.
			star[j].SetActive(j < GameStats.GetStarForLevel(location, stage, level));
		}


		levelIcon.sprite = GameInfoParser.instance.GetModeBigIcon(location, stage, level);
		// Stored because Review and Select take no parameters.
		currentLevel = level;
		currentStage = stage;
	}

	public void Select()
	{
		if (AudioManager.Instance)
		{
			AudioManager.Instance.PlayTap();
		}
		// An owned stage with an available level selects that level and also makes it the current
		// play stage and level. An owned stage whose level is not yet available only records the
		// selection. A stage that is not owned is bought with respect, or the shop opens.
		if (GameStats.GetBoughtStage(GameStats.GetLocation(), currentStage))
		{
			if (GameStats.GetAvailableLevel(GameStats.GetLocation(), currentStage, currentLevel))
			{
				// Tapping the level that is already selected changes nothing.
				if (!(GameStats.GetIsSelectedLevel(GameStats.GetLocation())	&& GameStats.GetSelectLevel(GameStats.GetLocation()) == currentLevel && GameStats.GetSelectStage(GameStats.GetLocation()) == currentStage))
				{
					GameStats.SetSelectStage(GameStats.GetLocation(), currentStage);
					GameStats.SetSelectLevel(GameStats.GetLocation(), currentLevel);
					GameStats.SetStage(GameStats.GetLocation(), currentStage);
					GameStats.SetLevel(GameStats.GetLocation(), currentLevel);
					Analytics.Menu_Choose_Level();
					GameStats.SetIsSelectedLevel(GameStats.GetLocation(), true);
					ReviewInfo();
					LevelInfoPool.ReviewInfo();
				}
			}
			else
			{
				// Here only the selection is stored. SetStage and SetLevel are not called, so the
				// current stage and level stay as they were.
				Debug.Log("Previous Level");
				if (!(GameStats.GetIsSelectedLevel(GameStats.GetLocation()) && 
					GameStats.GetSelectLevel(GameStats.GetLocation()) == currentLevel && GameStats.GetSelectStage(GameStats.GetLocation()) == currentStage))
				{
					GameStats.SetSelectStage(GameStats.GetLocation(), currentStage);
					GameStats.SetSelectLevel(GameStats.GetLocation(), currentLevel);
					Analytics.Menu_Choose_Level();
					GameStats.SetIsSelectedLevel(GameStats.GetLocation(), true);
					ReviewInfo();
					LevelInfoPool.ReviewInfo();
				}
			}
		}
		else
		{
			// For example, respect 500 and price 300 mark the stage bought, set respect to 200 and
			// pass -300 to RespectReview.
			if (GameStats.GetRespect() >= GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage))
			{
				GameStats.SetBoughtStage(GameStats.GetLocation(), currentStage, true);
				Analytics.Menu_Unlock_Stage(currentStage);
				GameStats.SetRespect(GameStats.GetRespect() - GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage));
				GameStats.RespectReview(-GameInfoParser.instance.GetStagePrice(GameStats.GetLocation(), currentStage));
				ReviewInfo();
				LevelInfoPool.ReviewInfo();
				StageInfoPanel.ReviewInfo();
			}
			else
			{
				OpenShopScreen();
			}	
		}

		// Runs after every tap, whatever branch was taken, so the big stage view scrolls to the
		// selected stage.
		StageBigInfoPool.ReviewInfo();
	}

	public void OpenShopScreen()
	{
		// Nothing opens when gameInfo.paid is set.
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
		}
	}

	private void ShopSuccess()
	{
		Analytics.Menu_Shop();
		GameStats.NumberOfShopSubPanel = 1;
		UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(ShopPanel), UIManager.PanelPosition.Last);
		// Besides opening the shop panel, this at once starts buying the large gold pack, tagged
		// "Stage".
		GenericSingletonClass<StoreManager>.Instance.Buy(GameStats.large_gold_packID, "Stage");
	}

	private void InternetFail()
	{
		UIManager.PanelManager.Instance.OpenCooperativePanel(typeof(NoInternetPanel), UIManager.PanelPosition.Last);
	}
}
