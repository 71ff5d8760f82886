/*
 * Waits, checking each frame, until the brick in hand reports a non-zero rotation index, then
 * jumps the tutorial screen to its last path position.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_TutorialRotate : S_Tutorial {

    /// <summary>
    /// This field is never reset, so a second run on the same component finishes at once.
    /// </summary>
    private bool rightClickPushed;

    public override IEnumerator UpdateCoroutine()
    {
        S_Brick_Manager brickManagerScript = S_Brick_Manager.instance();

        while(!rightClickPushed)
        {
            // Frames with no brick in hand are skipped.
            if(brickManagerScript.BrickInHandScript != null)
            {
                if(brickManagerScript.BrickInHandScript.GetRealRotationEnumIndex() != 0)
                {
                    rightClickPushed = true;
                }
            }
            yield return StartCoroutine(WaitForFrameEnd());
        }

        screenScript.GoToLastPathPosition();
    }

}
