// Stand-in for the FFmpeg movie-player plugin: a placeholder movie file is the text "length=<seconds>".
using System.Globalization;
using UnityEngine;

namespace MP
{
	public class LoadOptions
	{
		public static LoadOptions Default = new LoadOptions();
	}
}

public class MoviePlayer : MonoBehaviour
{
	const float defaultLength = 5f;

	// The loaded movie (its data, copied at Load); null when nothing is loaded.
	public object source;
	public bool play;
	public float lengthSeconds;

	Texture2D frame;

	// Movie data that names no length, or none at all, plays for a few seconds.
	public void Load(TextAsset data, MP.LoadOptions options)
	{
		string text = data != null ? data.text : null;
		if (data == null)
			Debug.LogWarning("MoviePlayer: no movie data");
		lengthSeconds = defaultLength;
		foreach (string line in (text ?? "").Split('\n')) {
			string[] pair = line.Split('=');
			float seconds;
			if (pair.Length == 2 && pair[0].Trim() == "length"
				&& float.TryParse(pair[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
				lengthSeconds = seconds;
		}
		source = text ?? "";
		// The frame texture goes on this object's renderer's material; it stays blank, as nothing is decoded.
		if (frame == null)
			frame = new Texture2D(16, 16);
		Renderer target = GetComponent<Renderer>();
		if (target != null)
			target.material.mainTexture = frame;
	}

	public void Unload()
	{
		play = false;
		source = null;
	}
}
