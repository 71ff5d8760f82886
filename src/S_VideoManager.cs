/*
 * A persistent singleton records which video to play and where to go afterwards, then loads a
 * video player scene. The S_Video in that scene reads the type and fade flag back and calls
 * ReturnFromVideo when it ends. It has three entry points: play additively in the same scene, play
 * then load a named scene, or play then load a level. ReturnFromVideo chooses the exit from
 * sceneToReturnTo and worldAndLevelToLoad. Subclasses choose the player scene and resource folder.
 */
using UnityEngine;

public class S_VideoManager : MonoBehaviour {

    /// <summary>
    /// The numeric values index S_Video.subtitlesPrefabs, and the names form the resource file
    /// names.
    /// </summary>
    public enum VideoType
    {
        PRE_INTRO, //0
        INTRO, //1
        CUTSCENE, //2
        NEW_WORLD, //3
        OUTRO //4
    }

    private float[] videoLength;
    private bool showFadeScreen;
    private VideoType currentVideoType;
    private static S_VideoManager Instance;
    private S_Video currentVideo;

    private bool isPlayingMovie;

    protected string videoSceneName;
    protected string directory = "VideoTextures/PC/FFMPEG";

    private string sceneToReturnTo = string.Empty;
    /// <summary>
    /// An x of -1 means there is no level to load afterwards.
    /// </summary>
    private Vector2 worldAndLevelToLoad = new Vector2(-1, -1);
    private bool destroyOnExit = true;

	void Awake ()
    {
        // A duplicate destroys itself; since Destroy is deferred, SetVideoSceneName still runs on
        // it.
        if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        SetVideoSceneName();
	}

    protected virtual void SetVideoSceneName()
    {
        // Both directories end in a slash because the file name is appended directly.
        if (S_Settings.Instance.useFFmpegVideos)
        {
            videoSceneName = "videoPlayer_ffmpeg";
            directory = "VideoTextures/PC/FFMPEG/";
        }

        else
        {
            videoSceneName = "videoPlayer";
            directory = "VideoTextures/PC/MovieTextures/";
        }
    }

    public void PlayVideoOnSameScene(VideoType videoType)
    {
        destroyOnExit = true;
        isPlayingMovie = true;
        sceneToReturnTo = string.Empty;

        // The scene loads additively. Together with the empty return scene and x = -1, this sends
        // ReturnFromVideo down its stay-in-place branch.
        Application.LoadLevelAdditiveAsync(videoSceneName);
        worldAndLevelToLoad = new Vector2(-1, -1);
        showFadeScreen = false;
        currentVideoType = videoType;
    }

    public void PlayVideo(VideoType videoType, string _sceneToReturnTo, bool fadeScreen = false, bool bringLoadingPanel = true, bool _destroyOnExit = true)
    {
        destroyOnExit = _destroyOnExit;
        isPlayingMovie = true;
        S_LevelLoader.instance().LoadScene(videoSceneName, S_Settings.Instance.menuSceneName, bringLoadingPanel);
        sceneToReturnTo = _sceneToReturnTo;
        worldAndLevelToLoad = new Vector2(-1, -1);
        showFadeScreen = fadeScreen;
        currentVideoType = videoType;
    }

    public void PlayVideoAndGoToLevel(VideoType videoType, Vector2 worldAndLevel, bool fadeScreen = false, bool bringLoadingPanel = true, bool _destroyOnExit = true)
    {
        destroyOnExit = _destroyOnExit;
        S_LevelLoader.instance().LoadScene(videoSceneName, S_Settings.Instance.menuSceneName, bringLoadingPanel);
        sceneToReturnTo = string.Empty;
        // The values are cast to int on return, so (2, 5) loads world 2 level 5 in PLAY mode.
        worldAndLevelToLoad = worldAndLevel;
        showFadeScreen = fadeScreen;
        currentVideoType = videoType;
    }

    public void ReturnFromVideo(MovieTexture videoToUnload = null)
    {
        if(S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Xbox)//set cursor visible if the player was choosing level after watching the entire video at the main menu
        {
            S_CursorManager.instance().ShowCursor();
        }

        // The exit is chosen as follows: an empty scene with x < 0 stays in place, an empty scene
        // with x >= 0 loads a premade level, and otherwise the named scene is loaded.
        if(sceneToReturnTo.Equals(string.Empty))
        {
            if (worldAndLevelToLoad.x < 0)
            {
                // This branch returns early and ignores destroyOnExit, so the video is always
                // destroyed and its texture unloaded.
                DestroyCurrentVideo(); //Before leaving we destroy the video controller too
                // A Depth clear flag stops the GUI camera from clearing colour, so the scene below
                // shows again.
                S_GUICamera_MouseCraft.instance().orthoCamera.clearFlags = CameraClearFlags.Depth;
                if (videoToUnload != null) Resources.UnloadAsset(videoToUnload);
                return;
            }
            else
            {
                S_LevelLoader.instance().LoadPremadeLevel((int)worldAndLevelToLoad.x, (int)worldAndLevelToLoad.y, S_LevelLoader.LoadType.PLAY);
            }
        }
        else
        {
            if (currentVideoType == VideoType.NEW_WORLD)//It should be handled in the Video player scripts but I guess it's faster to just do it like this
            {
                // NEW_WORLD passes false as the third argument, the one PlayVideo fills from
                // bringLoadingPanel.
                S_LevelLoader.instance().LoadScene(sceneToReturnTo, videoSceneName, false);
            }
            else
            {
                S_LevelLoader.instance().LoadScene(sceneToReturnTo, videoSceneName, true);
            }
        }


        if(destroyOnExit)
        {
            DestroyCurrentVideo();
        }

        // The texture is unloaded after the video object is dealt with; callers that pass nothing
        // skip this step.
        if (videoToUnload != null)
        {
            Resources.UnloadAsset(videoToUnload);
        }
    }

    public void DestroyCurrentVideo()
    {
        // The flag is cleared even when no video is registered.
        isPlayingMovie = false;

        // Unity's overloaded bool check also treats a destroyed component as absent.
        if (currentVideo)
        {
            if (currentVideo.gameObject)
            {
                currentVideo.UnloadAndDestroy();
            }
            
            currentVideo = null;
        }
    }

    public void SkipVideo()
    {
        // A video must already be registered by S_Video.Awake, or this throws
        // NullReferenceException.
        currentVideo.SkipVideo();
    }

    public static S_VideoManager instance()
    {
        return Instance;
    }

    /***************GETTERS**************/

    public string GetSceneToReturnTo()
    {
        return sceneToReturnTo;
    }

    public bool GetShowFadeScreen()
    {
        return showFadeScreen;
    }

    public VideoType GetCurrentVideoType()
    {
        return currentVideoType;
    }

    public string Directory
    {
        get { return directory; }
    }

    public bool GetIsPlayingMovie()
    {
        return isPlayingMovie;
    }

    public void SetIsPlayingMovie(bool _valueToSet)
    {
        isPlayingMovie = _valueToSet;
    }

    public void SetCurrentVideo(S_Video videoScript)
    {
        currentVideo = videoScript;
    }
}
