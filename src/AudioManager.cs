// The persistent sound player. Music is one looping AudioSource whose clip follows the MusicID "snapshot"
// applied; sounds are one-shots on a second AudioSource. Volumes start from the saved GameStats values, and
// the last sound played is kept in LastPlayed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	[Serializable]
	public class MusicTrack
	{
		public MusicID musicID;
		public AudioClip clip;
	}

	public static AudioManager Instance { get; private set; }

	[SerializeField] private AudioSource musicSource;
	[SerializeField] private AudioSource soundSource;

	[SerializeField] private List<MusicTrack> musicTracks = new List<MusicTrack>();

	[SerializeField] private AudioClip tap;
	[SerializeField] private AudioClip buy;
	[SerializeField] private AudioClip buyFail;
	[SerializeField] private AudioClip lvlUp;
	[SerializeField] private AudioClip counter;
	[SerializeField] private AudioClip drumAndRoll;

	/// <summary>The music snapshot last applied (callers also set it directly).</summary>
	public MusicID currentID = MusicID.None;

	/// <summary>The last sound played (null before any).</summary>
	public AudioClip LastPlayed { get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;

		Transform root = transform;
		while (root.parent != null)
			root = root.parent;
		DontDestroyOnLoad(root.gameObject);

		if (musicSource == null)
			musicSource = gameObject.AddComponent<AudioSource>();
		if (soundSource == null)
			soundSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;

		SetVolumeMusic(GameStats.GetMusicVolume());
		SetVolumeSound(GameStats.GetSoundVolume());
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void SetVolumeMusic(float value)
	{
		musicSource.volume = value;
	}

	public void SetVolumeSound(float value)
	{
		soundSource.volume = value;
	}

	/// <summary>Switches the music to the track of that id; an id without a track (None) stops it.</summary>
	public void ApplySnapShot(MusicID id)
	{
		currentID = id;
		AudioClip clip = null;
		for (int i = 0; i < musicTracks.Count; i++)
		{
			if (musicTracks[i] != null && musicTracks[i].musicID == id)
			{
				clip = musicTracks[i].clip;
				break;
			}
		}

		if (clip == null)
		{
			musicSource.Stop();
			return;
		}
		if (musicSource.clip != clip || !musicSource.isPlaying)
		{
			musicSource.clip = clip;
			musicSource.Play();
		}
	}

	public void Play(AudioClip clip)
	{
		if (clip == null)
			return;
		LastPlayed = clip;
		soundSource.PlayOneShot(clip);
	}

	/// <summary>One clip of the list at random; nothing for an empty list.</summary>
	public void PlayRandom(List<AudioClip> clips)
	{
		if (clips == null || clips.Count == 0)
			return;
		Play(clips[UnityEngine.Random.Range(0, clips.Count)]);
	}

	public void PlayTap()
	{
		Play(tap);
	}

	public void PlayBuy()
	{
		Play(buy);
	}

	public void PlayBuyFail()
	{
		Play(buyFail);
	}

	public void PlayLvlUp()
	{
		Play(lvlUp);
	}

	public void PlayCounter()
	{
		Play(counter);
	}

	public void PlayDrumAndRoll()
	{
		Play(drumAndRoll);
	}
}
