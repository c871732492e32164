/*
 * Shows a bonus-down multiplier as "x" plus its value, and keeps the settings so other code can
 * read back which bonus this panel shows.
 */
using UnityEngine;
using UnityEngine.UI;

//the script for respect panel
public class RespectBonusDownInfoPanel : MonoBehaviour
{
	public Text respectValueText;
	private BonusDownSettings bonusDownSettings;

	public void SetRespectValue(BonusDownSettings bonusSettings)
	{
		bonusDownSettings = bonusSettings;
		respectValueText.text = "x" + bonusSettings.value;
	}

	public BonusDownSettings GetBonusDownSettings()
	{
		return bonusDownSettings;
	}
}
