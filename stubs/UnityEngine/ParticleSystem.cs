// Stand-in for the Unity engine (UnityEngine): ParticleSystem, no particles, but playing and alive for the times Unity would be (game time).
namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		bool m_playing, m_everPlayed;
		float m_playTime, m_stopTime;

		public bool enableEmission { get; set; } = true;
		public float startLifetime { get; set; } = 5f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;

		// A non-looping system stops emitting after duration; its last particles live startLifetime more.
		float EndOfLife { get { return loop ? float.PositiveInfinity : m_playTime + duration + startLifetime; } }

		public bool isPlaying { get { return m_playing && Time.time < EndOfLife; } }

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			if (m_playing) return Time.time < EndOfLife;
			return m_everPlayed && Time.time < m_stopTime + startLifetime;
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (!isPlaying) { m_playing = true; m_everPlayed = true; m_playTime = Time.time; }
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			if (m_playing) { m_stopTime = isPlaying ? Time.time : EndOfLife - startLifetime; m_playing = false; }
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}

		ParticleSystem[] Children()
		{
			ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>();
			int n = 0;
			foreach (ParticleSystem p in all) if (p != this) all[n++] = p;
			System.Array.Resize(ref all, n);
			return all;
		}
	}
}
