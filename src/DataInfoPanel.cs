/*
 * Fills one stat row for a character and a stat type: the stat's name, "value/max" text, and three
 * stacked fill bars that compare the given character with the one currently chosen in GameStats.
 * It stays subscribed to InAppHandler's review event and redraws itself from the stored character
 * and type when that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

//the script for char's characteristics panel
public class DataInfoPanel : MonoBehaviour
{
	public Text dataName;
	public Image progressGreen;
	public Image progress;
	public Image progressRed;
	public Text textProgress;
	/// <summary>
	/// Remembered, with currentType, so the parameterless ShowMode can redraw after an in-app
	/// event.
	/// </summary>
	private int currentCharacter;
	private CharacterData currentType;

	public void ShowMode(int character, CharacterData type)
	{
		currentCharacter = character;
		currentType = type;

		dataName.text = GameInfoParser.instance.GetNameDataFromCharacter(type);
		textProgress.text = "" + GameInfoParser.instance.GetDataFromCharacter(character, type) + "/" + GameInfoParser.instance.GetMaxLevelDataFromCharacter(type);
	
	// set the progress marker
		if (GameInfoParser.instance.GetProgressDataFromCharacter(GameStats.GetCharacter(), type)
		    > GameInfoParser.instance.GetProgressDataFromCharacter(character, type))
		{
			// The current character is higher here, so red shows its value behind the given
			// character's bar. For example, current 0.8 and given 0.5 give red 0.8, normal 0.5,
			// green 0.
			progressRed.fillAmount = GameInfoParser.instance.GetProgressDataFromCharacter(GameStats.GetCharacter(), type);
			progress.fillAmount = GameInfoParser.instance.GetProgressDataFromCharacter(character, type);
			progressGreen.fillAmount = 0;
		}
		else
			if (GameInfoParser.instance.GetProgressDataFromCharacter(GameStats.GetCharacter(), type)
			    < GameInfoParser.instance.GetProgressDataFromCharacter(character, type))
		{
			// The given character is higher here: the normal bar shows the current value and green
			// extends to the given one. For example, 0.4 and 0.7 give normal 0.4 and green 0.7.
			progressRed.fillAmount = 0;
			progress.fillAmount = GameInfoParser.instance.GetProgressDataFromCharacter(GameStats.GetCharacter(), type);
			progressGreen.fillAmount = GameInfoParser.instance.GetProgressDataFromCharacter(character, type);
		}
		else
		{
			// Equal values show only the normal bar.
			progressRed.fillAmount = 0;
			progress.fillAmount = GameInfoParser.instance.GetProgressDataFromCharacter(character, type);
			progressGreen.fillAmount = 0;
		}
		// Unsubscribing before subscribing keeps repeated ShowMode calls from attaching the
		// handler more than once.
		UnSubscribe ();
		Subscribe ();
	}

	private void OnDestroy()
	{
		UnSubscribe ();
	}
	private void Subscribe()
	{
		InAppHandler.ReviewInformationInAppEvent += ShowMode;
	}

	private void UnSubscribe()
	{
		InAppHandler.ReviewInformationInAppEvent -= ShowMode;
	}

	private void ShowMode()
	{
		ShowMode (currentCharacter, currentType);
	}
}
