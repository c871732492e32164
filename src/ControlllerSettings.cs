// The look sensitivity of the scene's player controls. It exists only in the scenes that have player
// controls; it starts from the saved GameStats values and the options slider changes it while it lives.
using UnityEngine;

public class ControlllerSettings : MonoBehaviour
{
	public static ControlllerSettings Instance { get; private set; }

	[SerializeField] private float sensitivityX = 0.5f;
	[SerializeField] private float sensitivityY = 0.5f;

	public float SensitivityX
	{
		get { return sensitivityX; }
	}

	public float SensitivityY
	{
		get { return sensitivityY; }
	}

	private void Awake()
	{
		Instance = this;
		sensitivityX = GameStats.GetSensitivityXVolume();
		sensitivityY = GameStats.GetSensitivityYVolume();
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void SetSensitivityX(float value)
	{
		sensitivityX = value;
	}

	public void SetSensitivityY(float value)
	{
		sensitivityY = value;
	}
}
