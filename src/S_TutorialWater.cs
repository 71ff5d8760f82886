/*
 * Runs in two phases. It first waits for a mouse at x index 8 or more that is not on a reel, then
 * advances the path one step. It then waits for a mouse at 15 or more, pauses 2 seconds, and jumps
 * to the last path position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_TutorialWater : S_Tutorial {

    public override IEnumerator UpdateCoroutine()
    {
        List<S_Mouse> miceList = new List<S_Mouse>();
        miceList = S_Brick_Manager.instance().GetMouseList();

        bool oneOfMiceReachedPoint = false;

        while(!oneOfMiceReachedPoint)
        {
            foreach(S_Mouse mouse in miceList)
            {
                if(mouse.GetIndexPosition().x >= 8 )
                {
                    // A mouse past column 8 that is still in the ON_REEL state does not count.
                    if (mouse.GetCurrentState() != S_Mouse.MouseState.ON_REEL)
                    {
                        oneOfMiceReachedPoint = true;
                        break;
                    }
                } 
            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToNextPathPosition(0);

        // The flag is reused, so it must be cleared before the second phase.
        oneOfMiceReachedPoint = false;

        while (!oneOfMiceReachedPoint)
        {
            foreach (S_Mouse mouse in miceList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x >= 15)
                {
                    oneOfMiceReachedPoint = true;
                    break;
                }


            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        // The 2-second pause delays the final bubble after the mouse arrives.
        yield return StartCoroutine(WaitForTime(2f));
        screenScript.GoToLastPathPosition();
    }
}
