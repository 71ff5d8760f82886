/*
 * Waits in two phases, each checked once per frame: first for any mouse at x1PositionToReach,
 * after which the path advances one step; then for any mouse at x2PositionToReach, after which the
 * screen jumps to the last path position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_TutorialWaterShock : S_Tutorial {

    /// <summary>
    /// Both thresholds are inclusive and tested in order. If x2 is not above x1, the mouse that
    /// ended phase one also ends phase two after a single frame.
    /// </summary>
    public int x1PositionToReach;
    public int x2PositionToReach;

    public override IEnumerator UpdateCoroutine()
    {
        List<S_Mouse> miceList = new List<S_Mouse>();
        miceList = S_Brick_Manager.instance().GetMouseList();

        bool oneOfMiceReachedPoint = false;

        while (!oneOfMiceReachedPoint)
        {
            foreach (S_Mouse mouse in miceList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x >= x1PositionToReach)
                {
                    oneOfMiceReachedPoint = true;
                    break;
                }


            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToNextPathPosition(0);

        // The flag is cleared so the second loop waits for its own condition.
        oneOfMiceReachedPoint = false;

        while (!oneOfMiceReachedPoint)
        {
            foreach (S_Mouse mouse in miceList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x >= x2PositionToReach)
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
