/*
 * Waits until any mouse's x index reaches 11 or more, checking once per frame, and then sends the
 * tutorial screen to its last path position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_TutorialVoltage : S_Tutorial {

    public override IEnumerator UpdateCoroutine()
    {
        S_Brick_Manager brickManagerScript = S_Brick_Manager.instance();

        List<S_Mouse> miceList = new List<S_Mouse>();
        miceList = brickManagerScript.GetMouseList();

        bool oneOfMiceReachedPoint = false;

        while(!oneOfMiceReachedPoint)
        {
            foreach(S_Mouse mouse in miceList)
            {
                //if mouse comes to the open rail, animation proceeds to next step
                if (mouse.GetIndexPosition().x >= 11)
                {
                    oneOfMiceReachedPoint = true;
                    // Breaking stops the scan at the first hit.
                    break;
                }

                
            }
            // The yield still runs after a hit, so the path change comes one frame later.
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToLastPathPosition();
    }
}
