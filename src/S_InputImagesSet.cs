using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a class that define inputs imaage set.
/// You can add your input image set to the <see cref="S_InputImagesManager"/>
/// component
/// </summary>
[System.Serializable]
public class S_InputImagesSet
{
    /// <summary>
    /// Public and serialized, so Unity keeps edits made in the Inspector.
    /// </summary>
    [SerializeField]
    public List<S_InputImage> inputImagesList ;
    [SerializeField]
    public string inputSetName = "Input Name";

    /// <summary>
    /// Defines all accessible input actions.
    /// Accessing variables are within <see cref="InputAction"/>
    /// </summary>
    public enum InputAction{
        RELEASE,
        SELECT,
        UNDO,
        CHANGE_MODE,
        ROTATE_LEFT,
        ROTATE_RIGHT,
        ACTIVE_PAUSE,
        ESCAPE,
        REPEAT,
        FOCUS_LE,
        DESTROY_LE,
        MOVE_CAMERA_LE,
        MAP_WORLD_LEFT,
        MAP_WORLD_RIGHT,
        MENU_BACK,
        MENU_MOVE_VERTICAL,
        MENU_MOVE_HORIZONTAL,
        MINIMAP_VERTICAL,
        MINIMAP_HORIZONTAL,
        BRICK_SELECT_VERTICAL,
        BRICK_SELECT_HORIZONTAL,
        BRICK_MOVE_VERTICAL,
        BRICK_MOVE_HORIZONTAL,
        MENU_MOVE,
        MINIMAP,
        BRICK_SELECT,
        BRICK_MOVE,
    };

    /// <summary>
    /// Parameterless constructor leaves inputImagesList null; only the named constructor fills it.
    /// </summary>
    public S_InputImagesSet(){}

    /// <summary>
    /// Initializes a new instance of <see cref="S_InputImagesSet"/> class.
    /// With the name param defining the set name. 
    /// Also sets all the input element to null
    /// </summary>
    /// <param name="_inputSetName">Input set name</param>
    public S_InputImagesSet(string _inputSetName)
    {
        inputSetName = _inputSetName;

        inputImagesList = new List<S_InputImage>();

        // Enum.GetValues yields one entry per action in declared order, so the list index equals
        // the action's enum value. Inserting or reordering actions shifts that mapping for sets
        // built before the change.
        foreach(InputAction action in System.Enum.GetValues(typeof(InputAction)))
        {
            // A null picture marks an action with no image assigned yet.
            inputImagesList.Add(new S_InputImage(action,null));
        }
    }
	
}
