using UnityEngine;

//the script create the effect for increasing speed
public class ComboPool : BarPool
{
	/// <summary>
	/// Takes an element of the given id and applies the pool's ChangeBar settings.
	/// </summary>
	public void CreateBar(int id, GameObject Prefab)
	{
		CreateElement(Prefab, id);
		ChangeBar ();
	}
}
