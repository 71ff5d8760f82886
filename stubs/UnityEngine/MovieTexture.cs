// Stand-in for the Unity engine (UnityEngine): MovieTexture, a video that shows nothing and plays for its duration of game time.
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class MovieTexture : Texture
	{
		float m_duration = 1f;
		float m_startTime, m_pausedAt;
		bool m_started, m_paused;

		public MovieTexture() { audioClip = new AudioClip { length = m_duration }; }

		public AudioClip audioClip { get; private set; }
		public bool loop { get; set; }
		public bool isReadyToPlay { get { return true; } }

		// Unity's duration is read-only; the host may set it.
		public float duration
		{
			get { return m_duration; }
			set { m_duration = value; audioClip.length = value; }
		}

		public bool isPlaying { get { return m_started && !m_paused && (loop || Elapsed < m_duration); } }

		float Elapsed { get { return m_paused ? m_pausedAt : Time.time - m_startTime; } }

		public void Play()
		{
			if (m_started && m_paused) { m_startTime = Time.time - m_pausedAt; m_paused = false; return; }
			if (isPlaying) return;
			m_started = true; m_paused = false; m_startTime = Time.time;
		}

		public void Pause() { if (isPlaying) { m_pausedAt = Elapsed; m_paused = true; } }
		public void Stop() { m_started = false; m_paused = false; }

		// The stand-in cannot decode video: a file whose text is a number gives the duration in seconds, any other file 1 s.
		internal static MovieTexture FromFile(string file)
		{
			MovieTexture m = new MovieTexture();
			float d;
			FileInfo info = new FileInfo(file);
			if (info.Length < 64 && float.TryParse(File.ReadAllText(file).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d > 0f)
				m.duration = d;
			m.audioClip.name = Path.GetFileNameWithoutExtension(file);
			return m;
		}
	}
}
