/*
 * Runs the scripted opening tutorial. Start hides the tools panel, then UpdateCoroutine steps
 * screenScript through its path with timed waits. The player can skip ahead by getting the cheese
 * out early, which sets goAfterClickStep and bypasses the later timed bubbles. After the bricks
 * arrive, WaitForGoodBrickPlacement repeats until the first placed brick covers columns 8 and 9.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_TutorialStart : S_Tutorial {

    private bool goAfterClickStep = false;

    protected override IEnumerator Start()
    {
        //tutorial is shown only for Puzzle Mode
        S_Brick_Manager.instance().HideToolsPanel();

        yield return StartCoroutine(base.Start());
    }

    /// <summary>
    /// Waits up to the given time and ends early once the cheese is out; only in that case does it
    /// shift the path by pathModifier. For example, (4, 2) with the cheese out after 1.5 s moves
    /// the path by 2 and sets the flag.
    /// </summary>
    private IEnumerator WaitForNextStep(float time, int pathModifier)
    {
        float waitTime = 0;
        S_Cheese cheeseScript = S_Cheese.instance();

        while(waitTime < time && !cheeseScript.p_cheeseOut)
        {
            yield return StartCoroutine(WaitForFrameEnd());
            waitTime += Time.deltaTime;
        }

        // Checking after the loop tells the timeout apart from the early cheese-out exit.
        if(cheeseScript.p_cheeseOut)
        {
            //if player used mouse to bring cheese faster
            goAfterClickStep = true;
            screenScript.ChangePathPosition(pathModifier);
           
        }
    }

    public override IEnumerator UpdateCoroutine()
    {
        S_Brick_Manager brickManagerScript = S_Brick_Manager.instance();
        screenScript.SetAnimating(false);

        yield return StartCoroutine(WaitForTime(2.5f));
        //cheese drops
        screenScript.SetNextFrame();
        //mice work
        yield return StartCoroutine(WaitForTime(2f));
        //show textBubble
        screenScript.SetWaitTime(1);
        screenScript.GoToNextPathPosition(0);

        yield return StartCoroutine(WaitForNextStep(4,2));

        // On timeout, the path advances one step by hand and the cheeseOut animation plays
        // instead.
        if (!goAfterClickStep)
        {
            screenScript.GoToNextPathPosition(0);
            S_Cheese.instance().GetAnimation().Play("cheeseOut");
        }

        brickManagerScript.RevealToolsPanel();
        brickManagerScript.RevealMiniMapPanel();

        if (!goAfterClickStep)
        {
            //textBubble with cheese button
            yield return StartCoroutine(WaitForNextStep(4, 1));

            if (!goAfterClickStep)
            {
                S_Cheese.instance().HideCheese();
                // Path entry 3 is pointed at the play button before the screen advances to it.
                screenScript.SetPathPosition(3, GetPlayButtonPosition());
                //textBubble with play button
                screenScript.GoToNextPathPosition(0);
            }

            // Whichever branch ran, the mice step waits until the cheese is really out.
            while(!S_Cheese.instance().p_cheeseOut)
            {
                yield return StartCoroutine(WaitForFrameEnd());
            }
            
        }

        //Mice go to the rail
        screenScript.GoToNextPathPosition(0);
        yield return StartCoroutine(WaitForTime(8));
        // Bricks must finish arriving before the placement check starts.
        yield return StartCoroutine(S_BrickHolder.instance().BringBricks());

        // This is started rather than yielded, so UpdateCoroutine ends while the placement check
        // runs on its own.
        StartCoroutine(WaitForGoodBrickPlacement(brickManagerScript));
    }

    IEnumerator WaitForGoodBrickPlacement(S_Brick_Manager brickManagerScript)
    {

        screenScript.GoToNextPathPosition(0);
        screenScript.SetWaitTime(1.5f);

        while(!brickManagerScript.IsBrickInHand())
        {
            yield return StartCoroutine(WaitForFrameEnd());
        }

        // The brick is captured here so its tiles can still be checked after it leaves the hand.
        S_Brick actualBrick = brickManagerScript.BrickInHandScript;
        screenScript.GoToNextPathPosition(0);

        //wait until player puts a brick in the good position
        while(!brickManagerScript.IsActiveArrayContainingBricks())
        {
            yield return StartCoroutine(WaitForFrameEnd());
        }

        yield return StartCoroutine(WaitForTime(.5f));

        bool index1 = false, index2 = false;

        // Both columns must be covered: tiles at x 8 and 9 pass, while tiles at 9 and 10 go to the
        // undo branch.
        foreach(S_BrickTile tile in actualBrick.p_brickTileArray)
        {
            if (tile.GetArrayIndex().x == 8)
            {
                index1 = true;
            }

            else if(tile.GetArrayIndex().x == 9)
            {
                index2 = true;
            }
        }

        if(index1 && index2)
        {
            screenScript.GoToLastPathPosition();
        }

        else
        {
            screenScript.GoToPosition(GetUndoButtonPosition(), -22.5f, 1, EaseType.EaseInOutBack, screenScript.SlowDownPropeller);

            // Waits while the level state count stays at 1; any other count ends the wait.
            while(brickManagerScript.GetLevelStateCount() == 1)
            {
                yield return StartCoroutine(WaitForFrameEnd());
            }

            // Moves the path back two steps, matching the two GoToNextPathPosition calls that
            // begin the retry.
            screenScript.ChangePathPosition(-2);

            //Wait next step if user undid first placement
            yield return StartCoroutine(WaitForFrameEnd());

            // Each failed placement starts another pass of this same check.
            StartCoroutine(WaitForGoodBrickPlacement(brickManagerScript));
        }
    }
}
