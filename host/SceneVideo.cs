// The video player scenes: videoPlayer_ffmpeg (S_Video_FFMPEG, its movie player on the picture object) and
// videoPlayer (S_Video with a MovieTexture); the console builds' videoPlayer_ouya and videoPlayer_xbox use the
// movie player too. Each has the picture, the fade panel, the skip button, the VIDEO_PLAYBACK mapping and the subtitles.
using System;
using UnityEngine;

public static class SceneVideo
{
	public static void Register()
	{
		Engine.RegisterScene("videoPlayer_ffmpeg", BuildMoviePlayer);
		Engine.RegisterScene("videoPlayer", BuildMovieTexture);
		Engine.RegisterScene("videoPlayer_ouya", BuildMoviePlayer);
		Engine.RegisterScene("videoPlayer_xbox", BuildMoviePlayer);
	}

	static void BuildMoviePlayer() { Build(typeof(S_Video_FFMPEG)); }

	static void BuildMovieTexture() { Build(typeof(S_Video)); }

	static void Build(Type videoClass)
	{
		GameObject root = Kit.Obj("VideoPlayer", (GameObject)null);
		AudioSource audio = Kit.Add<AudioSource>(root);

		// The picture: the frames go into its renderer's material.
		GameObject picture = Kit.Obj("Video", root);
		Kit.Add<MeshRenderer>(picture);
		S_GUI_SpriteElement_Simple pictureElement = Kit.Add<S_GUI_SpriteElement_Simple>(picture, "elementTransform", picture.transform,
			"sprite", Kit.Add<SimpleSprite>(picture), "scaleType", S_GUI_Element.GUIScaleType.NOT_SCALE, "dontSetPosition", true);

		// The black panel that fades the picture in and out (shown only when the video asks for a fade, and on a skip).
		UIPanel fade = Kit.Panel<UIPanel>("Fade", root, 0.5f, true);
		fade.transform.localPosition = new Vector3(0, 0, -1);
		Kit.Add<MeshRenderer>(fade.gameObject);
		S_GUI_SpriteElement fadeElement = Kit.SpriteElement(fade.gameObject, Kit.Add<PackedSprite>(fade.gameObject, "width", 2880f, "height", 1800f));

		S_Video video = (S_Video)Kit.Add(root, videoClass, "subtitlesPrefabs", Subtitles(), "fadePanel", fade, "fadeSpriteScript", fadeElement,
			"videoGameObject", picture, "videoSpriteScript", pictureElement, "audioSource", audio);
		if (video is S_Video_FFMPEG)
			Kit.Set(video, "moviePlayerScript", Kit.Add<MoviePlayer>(picture));

		UIButton skip = Kit.Button("Skip", root, video, "SkipVideo", 700, -450, "videoSkip");
		Kit.Set(video, "buttonMappingScript", Kit.ListMapping(Kit.Obj("Mapping", root), S_ButtonMapping.MappingType.VIDEO_PLAYBACK, new Component[] { skip }));
	}

	// The subtitles prefab of each video (S_VideoManager.VideoType order): three lines, keys "subtitles" + type number + "_" + line,
	// within the placeholder video's three seconds. The text stays hidden until S_Subtitles shows a line.
	static readonly GameObject[] s_subtitles = new GameObject[5];

	static GameObject[] Subtitles()
	{
		for (int i = 0; i < s_subtitles.Length; i++)
			if (s_subtitles[i] == null)
			{
				string key = "subtitles" + i + "_";
				s_subtitles[i] = Engine.Prefab("Subtitles", go =>
				{
					TextMesh text = Kit.AddText(go, null);
					text.renderer.enabled = false;
					Kit.Add<S_Subtitles>(go, "localizationKeys", new[] { key + 0, key + 1, key + 2 }, "timeToStart", new[] { 0f, 1f, 2f },
						"timeToEnd", new[] { 0.9f, 1.9f, 2.9f }, "textMeshComponent", text, "textMeshGuiScript", go.GetComponent<S_GUI_TextMeshElement>());
				});
			}
		return s_subtitles;
	}
}
