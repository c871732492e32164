/*
 * Shows one bonus-up entry: its value as plain text and its sign and shine sprites at native size.
 * The settings are kept so GetBonusUpSettings can return them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RespectBonusUpInfoPanel : MonoBehaviour
{
	public Image respectSign;
	public Image respectShining;
	public Text respectValueText;
	private BonusUpSettings bonusUpSettings;

	public void SetRespectValue(BonusUpSettings bonusSettings)
	{
		bonusUpSettings = bonusSettings;
		respectValueText.text = "" + bonusSettings.value;
		respectSign.sprite = bonusSettings.sign;
		respectShining.sprite = bonusSettings.shining;
		respectSign.SetNativeSize();
		respectShining.SetNativeSize();
	}

	public BonusUpSettings GetBonusUpSettings()
	{
		return bonusUpSettings;
	}
}
