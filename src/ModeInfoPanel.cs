/*
 * Shows a stage header: a localized "Mission" label with the stage number counted from 1, a fill
 * bar of earned over maximum stars, and "star x/y" text.
 */
using UnityEngine;
using UnityEngine.UI;


//the script for stage name and progress bar
using UnityEngine.UI.Extensions;

public class ModeInfoPanel : MonoBehaviour
{
	public Text stageName;
	public Image progress;
	public TextPic textProgress;
	public void ShowMode(int location, int stage)
	{
		stageName.text = LocalizeSpace.Localizator.Instance.GetWord("Mission") + " " + (stage + 1);

		// The float casts avoid integer division. For example, 6 of 9 stars gives a fillAmount of
		// about 0.667 instead of 0.
		progress.fillAmount = ((float)GameInfoParser.instance.GetStarFromStage(location, stage)/
			(float)GameInfoParser.instance.GetMaxStarFromStage(location, stage));
		textProgress.text = "star " + GameInfoParser.instance.GetStarFromStage(location, stage) + "/" + 
			GameInfoParser.instance.GetMaxStarFromStage(location, stage);
	}
}
