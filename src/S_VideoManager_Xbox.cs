/*
 * Fixes the player scene and resource folder for this platform, ignoring the base FFmpeg setting.
 */
using UnityEngine;

public class S_VideoManager_Xbox : S_VideoManager {

    protected override void SetVideoSceneName()
    {
        videoSceneName = "videoPlayer_xbox";
        directory = "VideoTextures/Ouya/";
    }
}
