/*
 * Shows the total of a bonus pair: the up value times the down multiplier, so 50 and 3 give
 * "+150". The up bonus's sign and shine sprites are shown at native size, and GetRespectValue
 * returns that product.
 */
using UnityEngine;
using UnityEngine.UI;

public class RespectBonusInfoPanel : MonoBehaviour
{
	public Image respectSign;
	public Image respectShining;
	public Text respectValueText;
	private int respectValue;

	public void SetRespectValue(BonusUpSettings bonusUpSettings, BonusDownSettings bonusDownSettings)
	{
		respectValue = bonusUpSettings.value * bonusDownSettings.value;
		respectValueText.text = "+" + respectValue;
		respectSign.sprite = bonusUpSettings.sign;
		respectShining.sprite = bonusUpSettings.shining;
		// SetNativeSize resizes each image to its new sprite's pixel size, since sprites may
		// differ in size.
		respectSign.SetNativeSize();
		respectShining.SetNativeSize();
	}

	public int GetRespectValue()
	{
		return respectValue;
	}
}
