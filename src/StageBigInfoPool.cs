/*
 * Builds the large stage pages in a vertical scroll snap. ShowInfoPanel fills the most recent
 * pooled object as a StageInfoPanel and adds it to the scroll view. ReviewInfo makes every enabled
 * pool scroll to the selected stage of the current location.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

//create the big panel
public class StageBigInfoPool : BarPool
{
	public VerticalScrollSnap verticalScrollSnap;
	public delegate void ReviewInformationDelegate();
	public static event ReviewInformationDelegate ReviewInformationEvent;


	public void ShowInfoPanel(int location, int stage)
	{
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<StageInfoPanel>().ShowStage(location, stage);
		verticalScrollSnap.AddChild (Bar);
	} 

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
		if (verticalScrollSnap != null)
		{
			// Page index runs opposite to stage index. With 5 missions and selected stage 1, the
			// view goes to page 5 - 1 - 1 = 3.
			verticalScrollSnap.ChangePage(GameInfoParser.instance.Locations[GameStats.GetLocation()].missionsInfo.Count - 1 - GameStats.GetSelectStage(GameStats.GetLocation()));
		}
	}
}
