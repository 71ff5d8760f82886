/*
 * Input image that may hold a button id instead of a texture. GetTexture returns the stored image
 * when one is set. Otherwise it asks the static lookup by button id and stores the result in
 * actionImage. Because that lookup returns null, every later call asks again.
 */
using UnityEngine;

[System.Serializable]
public class S_InputImage_Ouya : S_InputImage
{
    [HideInInspector]
    [SerializeField]
    private int buttonId;

    public S_InputImage_Ouya()
    {

    }

    public S_InputImage_Ouya(S_InputImagesSet.InputAction _actionType, int _buttonId)
    {
        actionType = _actionType;
        buttonId = _buttonId;
    }

    public S_InputImage_Ouya(S_InputImagesSet.InputAction _actionType, Texture2D _actionImage)
    {
        actionType = _actionType;
        actionImage = _actionImage;
    }

    public override Texture2D GetTexture()
    {
        if (actionImage != null)
        {
            return actionImage;
        }
        else
        {
            actionImage = GetTexture(buttonId);
            return actionImage;
        }
    }

    public int GetButtonId()
    {
        return buttonId;
    }

    static Texture2D GetTexture(int value)
    {
        return null;
    }
}
