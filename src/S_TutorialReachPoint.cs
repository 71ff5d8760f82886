/*
 * Waits until any mouse's x index reaches xPositionToReach, checking once per frame, and then
 * sends the tutorial screen to its last path position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_TutorialReachPoint : S_Tutorial {

    /// <summary>
    /// The threshold is inclusive: with 12, a mouse at x index 12 ends the step.
    /// </summary>
    public int xPositionToReach;

    public override IEnumerator UpdateCoroutine()
    {
        List<S_Mouse> miceList = new List<S_Mouse>();
        // The manager's list replaces the empty one made above, and the positions in it are
        // re-read on every pass.
        miceList = S_Brick_Manager.instance().GetMouseList();

        bool oneOfMiceReachedPoint = false;

        while(!oneOfMiceReachedPoint)
        {
            foreach(S_Mouse mouse in miceList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x >= xPositionToReach)
                {
                    oneOfMiceReachedPoint = true;
                    break;
                }

                
            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToLastPathPosition();
    }
        

}
