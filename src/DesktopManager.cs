// Tells the camera whether the game runs with mobile (touch) or desktop controls. Set per build in the
// scene; false (desktop) by default.
using UnityEngine;

public class DesktopManager : MonoBehaviour
{
	public static DesktopManager instance;

	[SerializeField] private bool isMobile;

	public bool IsMobile
	{
		get { return isMobile; }
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
