using System.Collections.Generic;
using UnityEngine;

//The script for the sneakers effect
public class SneakersEffect : MonoBehaviour
{
	[SerializeField] private List<GameObject> sneakers = new List<GameObject>();
	/// <summary>
	/// Sets the initial state, and in-app events refresh it while the object is enabled.
	/// </summary>
	private void Start()
	{
		SneakersReview();
	}

	//activate the sneakers effect if the player buy In-Game
	private void SneakersReview()
	{
		for (int i = 0; i < sneakers.Count; i++)
		{
			if (sneakers[i] != null)
			{
				// Each sneaker object is shown only when boots were bought.
				sneakers[i].SetActive(GameStats.BoughtBoots);
			}
		}
	}

	private void OnEnable()
	{
		InAppHandler.ReviewInformationInAppEvent += SneakersReview;
	}

	private void OnDisable()
	{
		InAppHandler.ReviewInformationInAppEvent -= SneakersReview;
	}

}
