/*
 * Fills the most recently pooled object as a ModeInfoPanel stage header at full scale.
 */
using UnityEngine;

public class StageInfoPool : BarPool
{
	public void ShowInfoPanel(int location, int stage)
	{
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<ModeInfoPanel>().ShowMode(location, stage);
	}
}
