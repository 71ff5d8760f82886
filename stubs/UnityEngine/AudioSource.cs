// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; silent.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { }

		// Read-only in Unity; the host sets it.
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { }

		// Silence: the samples are all zero.
		public void GetOutputData(float[] samples, int channel) { if (samples != null) Array.Clear(samples, 0, samples.Length); }
	}
}
