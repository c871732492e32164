using UnityEngine;

//create the panel with respect change animation
public class RespectBonusDownInfoPool : BarPool 
{
	/// <summary>
	/// Must follow CreateBar, as it uses the last taken element.
	/// </summary>
	public void ShowInfoPanel(BonusDownSettings bonusSettings)
	{
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<RespectBonusDownInfoPanel>().SetRespectValue(bonusSettings);	
	}
}
