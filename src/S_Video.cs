/*
 * Plays a full-screen MovieTexture video under the GUI camera. Awake registers with
 * S_VideoManager, reads its fade flag and starts InitVideo. InitVideo starts loading, which also
 * creates the subtitles, waits for the sprites and the level loader, fades in, then starts
 * subtitles, video and audio together. EndVideo is reached from the timed end or from SkipVideo,
 * runs its body once because of videoEnded, and hands control back to ReturnFromVideo.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_Video : MonoBehaviour {

    /// <summary>
    /// This array is indexed by the VideoType cast to int, and a null entry means that video has no
    /// subtitles.
    /// </summary>
    public GameObject[] subtitlesPrefabs; //order: pre-intro, intro, cutscene, new world, outro
    public UIPanel fadePanel;
    public S_ButtonMapping buttonMappingScript;
    public S_GUI_SpriteElement fadeSpriteScript;

    public GameObject videoGameObject;
    public S_GUI_SpriteElement_Simple videoSpriteScript;
    public AudioSource audioSource;

    protected S_Subtitles subtitlesScript;
    protected S_GUI_TextMeshElement subtitlesTextMeshScript;

    protected bool videoEnded;
    protected bool useFadeScreen;
    protected bool videoSkipped;

    private MovieTexture videoTexture;

    void Awake()
    {
        S_VideoManager.instance().SetCurrentVideo(this);

        useFadeScreen = S_VideoManager.instance().GetShowFadeScreen();
        buttonMappingScript.SetThisButtonMapping();

        if (!useFadeScreen)
        {
            fadePanel.gameObject.SetActive(false);
        }

        StartCoroutine(InitVideo());
    }

    public virtual IEnumerator LoadVideoFromResources(S_VideoManager.VideoType type)
    {
        // The path is Directory plus the enum name, for example "VideoTextures/PC/MovieTextures/"
        // + "INTRO".
        videoTexture = Resources.Load(S_VideoManager.instance().Directory + type.ToString(), typeof(MovieTexture)) as MovieTexture;

        while(videoTexture == null)
        {
            yield return new WaitForEndOfFrame();
        }

        videoGameObject.renderer.material.mainTexture = videoTexture;
        audioSource.clip = videoTexture.audioClip;
        // Subtitles are created only after the texture and audio clip are in place.
        LoadSubtitles(type);
    }

    protected void LoadSubtitles(S_VideoManager.VideoType type)
    {
        if (subtitlesPrefabs[(int)type] == null)
        {
            return;
        }

        GameObject subs = Instantiate(subtitlesPrefabs[(int)type]) as GameObject;
        subs.transform.parent = videoGameObject.transform;
        subs.transform.localPosition = Vector3.zero;

        subtitlesScript = subs.GetComponent<S_Subtitles>();
        subtitlesTextMeshScript = subs.GetComponent<S_GUI_TextMeshElement>();
    }
    
    protected virtual IEnumerator InitVideo()
    {
        // StartCoroutine runs the loader up to its first yield at once, so a synchronously loaded
        // texture already has its subtitles before the checks below.
        StartCoroutine(LoadVideoFromResources(S_VideoManager.instance().GetCurrentVideoType()));

        transform.parent = S_GUICamera_MouseCraft.instance().GetTransform();
        transform.localPosition = new Vector3(0, 0, 40);
        // Volume starts at 0 and is tweened to the music volume over 0.5 s once playback starts.
        audioSource.volume = 0;
        fadeSpriteScript.InitSpriteElement();
        videoSpriteScript = videoGameObject.GetComponent<S_GUI_SpriteElement_Simple>();
        videoSpriteScript.InitSpriteElement();

        while(!fadeSpriteScript.IsInititated() || !videoSpriteScript.IsInititated())
        {
            yield return new WaitForEndOfFrame();
        }

        if (subtitlesTextMeshScript)
        {
            // The subtitles are laid out relative to the video sprite.
            subtitlesTextMeshScript.parentSprite = videoSpriteScript.sprite;
            subtitlesTextMeshScript.InitSpriteElement();
        }

        S_LevelLoader levelLoaderScript = S_LevelLoader.instance();

        // The loading panel is hidden only after scene loading has finished.
        while(levelLoaderScript.LoadingScene)
        {
            yield return new WaitForEndOfFrame();
        }

        levelLoaderScript.HideLoadingPanel();

        if(fadePanel.gameObject.activeSelf)
        {
            fadePanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_UNHIDE);
        }

        yield return new WaitForSeconds(0.5f);

        if(subtitlesScript)
        {
            // Subtitles start on the same frame as the video, so their timings line up with it.
            subtitlesScript.StartWaitForSubs();
        }

        videoTexture.Play();
        audioSource.Play();

        // Tweens from 0 to the music volume over 0.5 s.
        HOTween.To(audioSource, 0.5f, new TweenParms().Prop("volume", S_Settings.Instance.GetMusicVolume()).Ease(EaseType.Linear));

        StartCoroutine(WaitForVideoEnd());
    }

    /// <summary>
    /// The videoSkipped guard makes repeated button presses do nothing.
    /// </summary>
    public void SkipVideo()
    {
        //this function is called by UIbutton

        if(videoSkipped)
        {
            return;
        }

        if (AudioController.IsPlaying("LabComplete"))
        {
            AudioController.Stop("LabComplete", .5f);
        }
        AudioController.Play("ToggleOff");


        videoSkipped = true;
        StartCoroutine(EndVideo());
    }

    protected virtual IEnumerator WaitForVideoEnd()
    {
        // The wait covers the full clip length in game time before ending.
        yield return new WaitForSeconds(videoTexture.duration);
        StartCoroutine(EndVideo());
    }

    public virtual void UnloadAndDestroy()
    {
        Destroy(gameObject);
    }

    protected virtual IEnumerator EndVideo()
    {
        if(videoEnded)
        {
            yield break;
        }

        // The flag is set before any yield, so a second caller exits at once.
        videoEnded = true;

        // A skip fades audio over 1 s and fades the screen out, taking 1.5 s plus the 0.25 s
        // below; a natural end waits only 0.25 s.
        if (videoSkipped)
        {
            if(subtitlesScript)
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

        // The texture is passed along so the manager can unload it.
        S_VideoManager.instance().ReturnFromVideo(videoTexture);
    }
}
