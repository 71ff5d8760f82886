/*
 * Describes how a cursor moves between the UI elements of one screen. Each element owns a block of
 * four neighbour slots in each of three neighbour arrays, ordered by MappingMovement.
 * CheckIfNextUiElementExists reports the first tier that holds an active target.
 * GetNextUiElementPosition then reads that tier, moves currentUiElementIndex to the matched
 * element and returns the cursor position. Slider elements route the cursor to their knob and hand
 * the slider to the input manager as an input override.
 */
using UnityEngine;

[System.Serializable]
public class S_ButtonMapping : MonoBehaviour 
{
    public enum MappingType
    {
        MAIN_MENU,
        MAP,
        OPTIONS_MENU,
        GAME,
        GAME_PAUSE,
        GAME_PAUSE_OPTIONS,
        VIDEO_PLAYBACK,
        LOADER,
        REWARDS,
        VIDEOS,
        ACHIEVEMENTS,
        STATS,
        CREDITS,
        LEADERBOARDS,
        LEVEL_EDITOR,
        LEVEL_EDITOR_MENU,
        BRICK_PRESENTER,
        BLUE_PRINT,
        GAMEOVER_EDITOR_PANEL,
        GAMEOVER_PANEL,
        WIN_PANEL,
        DEMO_SCREEN,
        LE_WINDOW_INFO,
        LE_WINDOW_QUIT,
        LE_WINDOW_QUITSAVE,
        LE_WINDOW_SAVE,
        LE_WINDOW_CLEAR,
        LE_WINDOW_OVERWRITE,
        LE_WINDOW_UNIVERSAL,
        LEVEL_EDITOR_MENU_DELETE,
        
    }

    /// <summary>
    /// The numeric values 0 to 3 are the offset inside each element's block of four neighbour
    /// slots.
    /// </summary>
    public enum MappingMovement
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    /// <summary>
    /// Names the neighbour array that holds a usable target: YES is the primary array, and
    /// SECONDARY and THIRDLY are the fallbacks.
    /// </summary>
    public enum NeighbourExists
    {
        NO,
        YES,
        SECONDARY,
        THIRDLY
    }

    public MappingType thisMapping;
    public Transform[] uiElements;
    /// <summary>
    /// Parallel to uiElements; true means the cursor sits on the element's slider knob rather than
    /// on its own transform.
    /// </summary>
    public bool[] isSlider;
    /// <summary>
    /// Indexes uiElements and isSlider, and times four gives the start of the element's block in
    /// the neighbour arrays.
    /// </summary>
    [HideInInspector]
    public int currentUiElementIndex;

    /// <summary>
    /// Flat array with four slots per element; for element 2 moving UP the slot is 2*4+2 = 10, so
    /// the length must be at least uiElements.Length*4.
    /// </summary>
    public Transform[] uiElementsNeighbours;
    public Transform[] secondaryUIElementsNeighbours;
    /// <summary>
    /// Unlike the other two arrays, this one may be null or shorter, and a missing slot counts as
    /// no neighbour.
    /// </summary>
    public Transform[] thirdlyUIElementsNeighbours;

    public bool goToStartPositionOnStart = true;

    /// <summary>
    /// With touch input the cursor is never sent to the start element, whatever
    /// goToStartPositionOnStart says.
    /// </summary>
    public virtual void SetThisButtonMapping()
    {
        if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.TOUCH)
        {
            S_InputManager.instance().SetAndInitMapping(this, goToStartPositionOnStart);
        }
        else
        {
            S_InputManager.instance().SetAndInitMapping(this, false);
        }
    }

    public void GoToStartPosition()
    {
        S_CursorManager.instance().GoToPosition(GetStartElementPosition(), false);
        PositionChangedCallback();
    }

    public void ResetThisButtonMapping()
    {
        // Only the index is reset; the cursor is not moved until GoToStartPosition or
        // SetThisButtonMapping runs.
        currentUiElementIndex = 0;
    }

    public virtual Vector3 GetStartElementPosition()
    {
        // Only slot 0 is tested, but the returned position is that of the current index, which is
        // 0 after ResetThisButtonMapping; the far point at y 5000 is used when slot 0 is empty.
        if (uiElements[0] != null)
        {
            return GetCurrentUiElementPosition();
        }
        else
        {
            return new Vector3(0, 5000, 0);
        }
    }

    public virtual NeighbourExists CheckIfNextUiElementExists(MappingMovement movement)
    {
        // A neighbour counts only if it is assigned and its own game object is active, so an
        // inactive target falls through to the next tier.
        Transform temp = uiElementsNeighbours[currentUiElementIndex * 4 + (int)movement];
        if (temp != null && temp.gameObject.activeSelf)
        {
            return NeighbourExists.YES;
        }
        else
        {
            temp = secondaryUIElementsNeighbours[currentUiElementIndex * 4 + (int)movement];
            if (temp != null && temp.gameObject.activeSelf)
            {
                return NeighbourExists.SECONDARY;
            }
            else
            {
                int thirdlyIndex = currentUiElementIndex * 4 + (int)movement;
                // The third tier is bounds-checked because this array may be null or shorter than
                // the others.
                temp = thirdlyUIElementsNeighbours != null && thirdlyIndex < thirdlyUIElementsNeighbours.Length ? thirdlyUIElementsNeighbours[thirdlyIndex] : null;
                if (temp != null && temp.gameObject.activeSelf)
                {
                    return NeighbourExists.THIRDLY;
                }
            }
        }

        return NeighbourExists.NO;
    }

    /// <summary>
    /// Expects the tier reported by CheckIfNextUiElementExists; any value other than YES or
    /// SECONDARY reads the third array.
    /// </summary>
    public virtual Vector3 GetNextUiElementPosition(MappingMovement movement, NeighbourExists ifExists)
    {
        int index = currentUiElementIndex * 4 + (int)movement;
        Transform tempNgh;
        if (ifExists == NeighbourExists.YES)
        {
            tempNgh = uiElementsNeighbours[index];
        }
        else
        {
            if (ifExists == NeighbourExists.SECONDARY)
            {
                tempNgh = secondaryUIElementsNeighbours[index];
            }
            else
            {
                tempNgh = thirdlyUIElementsNeighbours[index];
            }
        }

        // The index moves to the element equal to the neighbour and stays unchanged if the
        // neighbour is not in uiElements; with duplicates, the last match wins because the loop
        // does not stop early.
        for (int i = 0; i < uiElements.Length; i++)
        {
            if (uiElements[i] != null)
            {
                if (uiElements[i].Equals(tempNgh))
                {
                    currentUiElementIndex = i;
                }
            }
        }

        Transform tempNghTransform;
        // isSlider is read at the new index. A slider becomes the input override so directional
        // input can drive it, and any other element clears the override.
        if (isSlider[currentUiElementIndex])
        {
            UISlider tempSlider = tempNgh.GetComponent<UISlider>();
            tempNghTransform = tempSlider.GetKnob().transform;
            S_InputManager.instance().InputOverridingSlider = tempSlider;
        }
        else
        {
            S_InputManager.instance().InputOverridingSlider = null;
            tempNghTransform = tempNgh;
        }


        return tempNghTransform.position;        
    }   

    public Vector3 GetCurrentUiElementPosition()
    {
        if (isSlider[currentUiElementIndex])
        {
            UISlider mySlider = uiElements[currentUiElementIndex].GetComponent<UISlider>();
            return mySlider.GetKnob().transform.position;
        }
        else
        {
            return uiElements[currentUiElementIndex].position;
        }
    }    


    /// <summary>
    /// Empty hook that subclasses override; GoToStartPosition calls it after the cursor moves.
    /// </summary>
    public virtual void PositionChangedCallback()
    {

    }

}
