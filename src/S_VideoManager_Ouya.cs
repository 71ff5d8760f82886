/*
 * Fixes the player scene and resource folder for this platform, ignoring the base FFmpeg setting.
 */
using UnityEngine;

public class S_VideoManager_Ouya : S_VideoManager {

    protected override void SetVideoSceneName()
    {
        videoSceneName = "videoPlayer_ouya";
        directory = "VideoTextures/Ouya/";
    }
}
