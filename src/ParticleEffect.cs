/*
 * Starts and stops a group of particle systems and animators together, with an optional mark
 * object shown while they play. Play and SecondPlay differ only in scale, full or 0.4. isPlaying
 * judges the whole group from its first particle system, or else from its first animator's "Play"
 * flag. UpdateMarkScale grows the mark with camera distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleEffect : MonoBehaviour {
	//this script is active additional survival of particles and animations after call disable animators

	public List<ParticleSystem> particleState;
	/// <summary>
	/// Animators are driven only through a bool parameter named "Play", which their controllers are
	/// expected to define.
	/// </summary>
	public List<Animator> animatorState;
	public Transform mark;

	public void Play()
	{
		transform.localScale = Vector3.one;
		for (int j = 0; j < particleState.Count; j++)
		{
			if (particleState != null) 
			{
				particleState [j].Play ();
			}
		}

		for (int j = 0; j < animatorState.Count; j++)
		{
			if (animatorState != null) 
			{
				animatorState [j].SetBool ("Play", true);
			}
		}

		if (mark != null) 
		{
			mark.gameObject.SetActive (true);
		}
	}

	public void SecondPlay()
	{
		transform.localScale = Vector3.one * 0.4f;
		for (int j = 0; j < particleState.Count; j++)
		{
			if (particleState != null) 
			{
				particleState [j].Play ();
			}
		}

		for (int j = 0; j < animatorState.Count; j++)
		{
			if (animatorState != null) 
			{
				animatorState [j].SetBool ("Play", true);
			}
		}	

		if (mark != null) 
		{
			mark.gameObject.SetActive (true);
		}
	}

	public bool isPlaying()
	{
		//check the particle system or animator is playing
		if (particleState.Count > 0 && particleState[0])
		{
			// Only the first particle system is checked, so the others are taken to run in step
			// with it.
			return particleState [0].isPlaying;
		}
		else
		if (animatorState.Count > 0 && animatorState [0] != null)
		{
			return animatorState [0].GetBool ("Play");
		}
		return false;
	}	

	public void Stop()
	{
		for (int j = 0; j < particleState.Count;j++)
		{
			if (particleState[j] != null)
			{
				particleState[j].Stop();
			}
		}
			
		for (int j = 0; j < animatorState.Count;j++)
		{
			if (animatorState != null) 
			{
				animatorState [j].SetBool ("Play", false);
			}
		}
			
		if (mark != null) 
		{
			mark.gameObject.SetActive (false);
		}
	}

	public void UpdateMarkScale()
	{
		if (mark != null) 
		{
			// Distance to Camera.main divided by 10, clamped to 1..5. For example, 30 units gives
			// scale 3, under 10 units stays at 1, and beyond 50 it caps at 5.
			mark.localScale = Vector3.one*Mathf.Clamp(Vector3.Distance (transform.position, Camera.main.gameObject.transform.position) / 10, 1f, 5f);
		}
	}
}
