/*
 * Polls once per frame until the brick holder has at least 6 bricks on the right, or any mouse's x
 * index is above 15. It then moves the tutorial screen to its last path position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_TutorialRailDrag : S_Tutorial {

    public override IEnumerator UpdateCoroutine()
    {
        S_BrickHolder brickHolderScript = S_BrickHolder.instance();
        List<S_Mouse> mouseList = S_Brick_Manager.instance().GetMouseList();
        bool mouseReachedPos = false;

        while(brickHolderScript.bricksOnTheRight < 6 && !mouseReachedPos)
        {
            // The loop does not break on a hit, but one qualifying mouse is enough to end the wait
            // after this frame.
            foreach (S_Mouse mouse in mouseList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x > 15)
                {
                    mouseReachedPos = true;
                }
            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToLastPathPosition();
        yield return null;
    }
}
