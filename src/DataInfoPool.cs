using UnityEngine;

//Create the infoPanel - char's characteristics panel
public class DataInfoPool : BarPool
{
	/// <summary>
	/// Must follow CreateBar, since it styles the element that call took.
	/// </summary>
	public void ShowInfoPanel(int character, CharacterData type)
	{
		Bar.transform.localScale = Vector3.one;
		Bar.GetComponent<DataInfoPanel>().ShowMode(character, type);
	}
}
