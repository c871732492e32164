// Stand-in for Unity's audio: UnityEngine.AudioClip, AudioSource, AudioListener and UnityEngine.Audio's
// AudioMixer, AudioMixerSnapshot, AudioMixerGroup (engine not rebuilt): only what the game calls. There is no
// sound card: the values are kept and a source "plays" for its clip's length in simulated unscaled time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip (no sound data) lasts 1 second unless its data says otherwise.</summary>
		[SerializeField] private float m_Length = 1f;

		public float length
		{
			get { return m_Length; }
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;
		[SerializeField] private AudioMixerGroup m_Output;

		private bool m_Playing;
		private float m_StartTime;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		/// <summary>Kept between 0 and 1.</summary>
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

		/// <summary>True from Play until Stop, or until the clip's length (over pitch) has passed when not looping.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Clip == null)
					return false;
				if (m_Loop)
					return true;
				float p = Mathf.Abs(m_Pitch) > 0f ? Mathf.Abs(m_Pitch) : 1f;
				return Time.unscaledTime - m_StartTime < m_Clip.length / p;
			}
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		/// <summary>A one-shot has no voice to keep; it does not change clip or isPlaying.</summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
		private readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

		/// <summary>The snapshot last transitioned to (null before any).</summary>
		public AudioMixerSnapshot currentSnapshot { get; internal set; }

		/// <summary>Sets an exposed parameter; always succeeds (every name is taken as exposed).</summary>
		public bool SetFloat(string name, float value)
		{
			m_Params[name] = value;
			return true;
		}

		/// <summary>False (value 0) for a parameter never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			return m_Params.TryGetValue(name, out value);
		}

		/// <summary>The snapshot of that name, made on first ask.</summary>
		public AudioMixerSnapshot FindSnapshot(string name)
		{
			foreach (AudioMixerSnapshot s in m_Snapshots)
				if (s.name == name)
					return s;
			AudioMixerSnapshot snap = new AudioMixerSnapshot();
			snap.name = name;
			snap.audioMixer = this;
			m_Snapshots.Add(snap);
			return snap;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; internal set; }

		/// <summary>Makes this the mixer's current snapshot at once (no fade is simulated).</summary>
		public void TransitionTo(float timeToReach)
		{
			if (audioMixer != null)
				audioMixer.currentSnapshot = this;
		}
	}

	public class AudioMixerGroup : Object
	{
	}
}
