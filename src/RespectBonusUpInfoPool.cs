using UnityEngine;

//create the panel with respect change animation
public class RespectBonusUpInfoPool : BarPool 
{
	/// <summary>
	/// Must follow CreateBar, as it uses the last taken element.
	/// </summary>
	public void ShowInfoPanel(BonusUpSettings bonusSettings)
	{
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<RespectBonusUpInfoPanel>().SetRespectValue(bonusSettings);	
	}
}
