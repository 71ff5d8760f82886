/*
 * Variant of S_Video that drives a MoviePlayer instead of a MovieTexture. It loads the movie bytes
 * as a TextAsset, waits for the player's source, and times the end from the player's length.
 * InitVideo repeats the base sequence but also waits for the material texture and clamps its wrap
 * mode. UnloadAndDestroy unloads the player, and EndVideo returns without a texture to unload.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_Video_FFMPEG : S_Video {

    public MoviePlayer moviePlayerScript;

    public override IEnumerator LoadVideoFromResources(S_VideoManager.VideoType type)
    {
        // The path is Directory plus the enum name plus ".avi", for example
        // "VideoTextures/PC/FFMPEG/" + "INTRO.avi".
        TextAsset movieAsset = Resources.Load(S_VideoManager.instance().Directory + type.ToString() + ".avi", typeof(TextAsset)) as TextAsset;
        moviePlayerScript.Load(movieAsset, MP.LoadOptions.Default);
        Resources.UnloadAsset(movieAsset);


        while (moviePlayerScript.source == null)
        {
            yield return new WaitForEndOfFrame();
        }

        LoadSubtitles(type);
        // From here on, the volume tweens act on the AudioSource attached to this object.
        audioSource = audio;
    }

    protected override IEnumerator InitVideo()
    {
        StartCoroutine(LoadVideoFromResources(S_VideoManager.instance().GetCurrentVideoType()));

        transform.parent = S_GUICamera_MouseCraft.instance().GetTransform();
        transform.localPosition = new Vector3(0, 0, 40);
        audioSource.volume = 0;
        fadeSpriteScript.InitSpriteElement();
        videoSpriteScript = videoGameObject.GetComponent<S_GUI_SpriteElement_Simple>();
        videoSpriteScript.InitSpriteElement();

        while (!fadeSpriteScript.IsInititated() || !videoSpriteScript.IsInititated())
        {
            yield return new WaitForEndOfFrame();
        }

        if (subtitlesTextMeshScript)
        {
            subtitlesTextMeshScript.parentSprite = videoSpriteScript.sprite;
            subtitlesTextMeshScript.InitSpriteElement();
        }

        S_LevelLoader levelLoaderScript = S_LevelLoader.instance();

        while (levelLoaderScript.LoadingScene)
        {
            yield return new WaitForEndOfFrame();
        }

        //video needs some time to set up
        while(videoSpriteScript.renderer.material.mainTexture == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Clamp stops the texture from repeating at its edges.
        videoSpriteScript.renderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;

        levelLoaderScript.HideLoadingPanel();

        if (fadePanel.gameObject.activeSelf)
        {
            fadePanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_UNHIDE);
        }

        yield return new WaitForSeconds(0.5f);

        if (subtitlesScript)
        {
            subtitlesScript.StartWaitForSubs();
        }

        // Playback starts by setting the player's flag instead of calling Play on a texture.
        moviePlayerScript.play = true;
        HOTween.To(audioSource, 0.5f, new TweenParms().Prop("volume", S_Settings.Instance.GetMusicVolume()).Ease(EaseType.Linear));

        StartCoroutine(WaitForVideoEnd());
    }

    protected override IEnumerator WaitForVideoEnd()
    {
        // The length is read once, when the wait begins.
        yield return new WaitForSeconds(moviePlayerScript.lengthSeconds);
        StartCoroutine(EndVideo());
    }

    public override void UnloadAndDestroy()
    {
        // The player is unloaded before its object is destroyed.
        moviePlayerScript.Unload();
        Destroy(gameObject);
    }

    protected override IEnumerator EndVideo()
    {
        if (videoEnded)
        {
            yield break;
        }

        videoEnded = true;

        if (videoSkipped)
        {
            if (subtitlesScript)
            {
                subtitlesScript.StopSubtitles();
            }

            HOTween.To(audioSource, 1f, new TweenParms().Prop("volume", 0).Ease(EaseType.Linear));
            fadePanel.gameObject.SetActive(true);
            fadePanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_KEEP);

            yield return new WaitForSeconds(1.5f);
        }

        yield return new WaitForSeconds(0.25f);

        transform.parent = null;

        // No texture is passed, because nothing was loaded as a MovieTexture.
        S_VideoManager.instance().ReturnFromVideo();
    }
}
