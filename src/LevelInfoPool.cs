/*
 * Pools the level buttons of one stage. ShowInfoPanel fills the most recently created button and
 * schedules ChangePage after 0.1 seconds. The static ReviewInfo event makes every enabled pool
 * schedule ChangePage again, but only when its stage is the stage selected in GameStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelInfoPool : BarPool
{
	public delegate void ReviewInformationDelegate();
	public static event ReviewInformationDelegate ReviewInformationEvent;
	private int currentStage;
	public void ShowInfoPanel(int location, int stage, int level)
	{
		// Remembered so that ChangePageIfSelected can compare it with the selected stage.
		currentStage = stage;
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<LevelInfoPanel>().ShowLevel(location, stage, level);
		StartReview();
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
		StartCoroutine (CallAction (ChangePageIfSelected, 0.1f));
	}
	private void StartReview()
	{
		StartCoroutine (CallAction (ChangePage, 0.1f));
	}

	private IEnumerator CallAction(System.Action action, float delay)
	{
		// A realtime wait, so the delay still ends while Time.timeScale is 0.
		yield return new WaitForSecondsRealtime (delay);
		if (action != null)
		{
			action ();
		}
	}
	private void ChangePageIfSelected()
	{
		if (GameStats.GetSelectStage(GameStats.GetLocation()) == currentStage)
		{
			ChangePage ();
		}
	}

	private void ChangePage()
	{
	}
}
