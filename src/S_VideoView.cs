using UnityEngine;

/// <summary>
/// Menu gallery: unlocks video buttons from save progress and routes them to PlayVideo0 to
/// PlayVideo3.
/// </summary>
public class S_VideoView : MonoBehaviour {

    public UIButton[] videoButtons;
    public S_Tooltip[] buttonsTooltips;
    public S_GUI_TextMeshElement[] videoLabelsScripts;
    /// <summary>
    /// Indexed like videoButtons; all parallel arrays must be at least as long as videoButtons.
    /// </summary>
    public int[] unlockVideosAfterLevelCompleted; //if a video is unlocked right off the bat, set it's correnponding int to -1, otherwise set the level to unlock (last hole level in world)
    public int[] unlockVideosAfterWorldCompleted; //if the video above is unlocked after completing a different world, put the world number here, otherwise don't care (but set it to -1 anyway, only if previous is also -1)

    private bool initialized;

    void OnEnable()
    {
        // Unlocking runs only on the first enable, so progress made later is not shown until the
        // view is created again.
        if(!initialized)
        {
            for (int i = 0; i < videoButtons.Length; i++)
            {
                // -1 means unlocked from the start; otherwise the given world and level must be
                // finished in Puzzle mode.
                if (unlockVideosAfterLevelCompleted[i] != -1)
                {
                    if (S_SaveManager.instance.IsLevelFinished(unlockVideosAfterWorldCompleted[i], unlockVideosAfterLevelCompleted[i], S_Brick_Manager.GameMode.Puzzle))
                    {
                        UnlockVideo(i);
                    }
                }
                else
                {
                    UnlockVideo(i);
                }
            }

            initialized = true;
        }
    }

    void UnlockVideo(int videoNumber)
    {
        // The button calls a method by name, so PlayVideo plus index must exist below for every
        // button.
        videoButtons[videoNumber].methodToInvoke = "PlayVideo" + videoNumber;
        buttonsTooltips[videoNumber].m_localsKey = "videoUnlockedDesc";
        videoLabelsScripts[videoNumber].localsKey = "video" + videoNumber;
        videoLabelsScripts[videoNumber].textMesh.text = S_Locals.instance.GetCurrentLanguageString("video" + videoNumber);
    }

    //and these are called by above's assigned methods depending on which video is chosen if videos are unlocked

    void PlayVideo0()
    {
        S_MainMenu.instance().GoToVideo(); //because transition isn't done anymore if leaving main menu for movies
        S_VideoManager.instance().PlayVideo(S_VideoManager.VideoType.PRE_INTRO, S_Settings.Instance.menuSceneName);
    }

    void PlayVideo1()
    {
        S_MainMenu.instance().GoToVideo();
        S_VideoManager.instance().PlayVideo(S_VideoManager.VideoType.INTRO, S_Settings.Instance.menuSceneName);
    }

    void PlayVideo2()
    {
        S_MainMenu.instance().GoToVideo();
        S_VideoManager.instance().PlayVideo(S_VideoManager.VideoType.CUTSCENE, S_Settings.Instance.menuSceneName);
    }

    /// <summary>
    /// Button 3 plays OUTRO; NEW_WORLD has no gallery button.
    /// </summary>
    void PlayVideo3()
    {
        S_MainMenu.instance().GoToVideo();
        S_VideoManager.instance().PlayVideo(S_VideoManager.VideoType.OUTRO, S_Settings.Instance.menuSceneName);
    }
}
