// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; silent, but a clip plays for its length (game time).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { }

		// Read-only in Unity; the host sets it.
		public float length { get; set; } = 1f;
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 2;
		public int samples { get { return (int)(length * frequency); } }
	}

	public class AudioSource : Behaviour
	{
		bool m_playing, m_paused;
		float m_startTime, m_pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Elapsed { get { return m_paused ? m_pausedAt : (Time.time - m_startTime) * Math.Abs(pitch); } }

		public bool isPlaying { get { return m_playing && !m_paused && clip && (loop || Elapsed < clip.length); } }

		public float time
		{
			get { return m_playing && clip ? (loop && clip.length > 0f ? Elapsed % clip.length : Math.Min(Elapsed, clip.length)) : 0f; }
			set { if (m_paused) m_pausedAt = value; else m_startTime = Time.time - value / Math.Max(Math.Abs(pitch), 1e-6f); }
		}

		public void Play() { m_playing = true; m_paused = false; m_startTime = Time.time; }
		public void Stop() { m_playing = false; m_paused = false; }
		public void Pause() { if (isPlaying) { m_pausedAt = Elapsed; m_paused = true; } }
		public void UnPause() { if (m_paused) { m_paused = false; m_startTime = Time.time - m_pausedAt / Math.Max(Math.Abs(pitch), 1e-6f); } }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		// Silence: the samples are all zero.
		public void GetOutputData(float[] samples, int channel) { if (samples != null) Array.Clear(samples, 0, samples.Length); }
	}
}
