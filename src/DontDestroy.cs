/*
 * Marks its GameObject to survive scene loads each time it is enabled.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour 
{
	void OnEnable()
	{
		DontDestroyOnLoad(gameObject);
	}
}
