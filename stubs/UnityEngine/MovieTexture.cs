// Stand-in for the Unity engine (UnityEngine): MovieTexture, a video that shows nothing and plays for its duration of game time.
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class MovieTexture : Texture
	{
		float m_duration = 1f;
		float m_startTime;
		bool m_started;

		public MovieTexture() { audioClip = new AudioClip { length = m_duration }; }

		public AudioClip audioClip { get; private set; }
		public bool loop { get; set; }

		// Unity's duration is read-only; the host may set it.
		public float duration
		{
			get { return m_duration; }
			set { m_duration = value; audioClip.length = value; }
		}

		public bool isPlaying { get { return m_started && (loop || Time.time - m_startTime < m_duration); } }

		public void Play()
		{
			if (isPlaying) return;
			m_started = true; m_startTime = Time.time;
		}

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
