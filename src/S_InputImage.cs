/*
 * Pairs an input action with the texture that shows it, as a serializable entry held in input
 * image sets; the parameterless constructor leaves both fields at their defaults.
 */
using UnityEngine;

[System.Serializable]
public class S_InputImage
{
    [SerializeField]
    protected S_InputImagesSet.InputAction actionType;

    [SerializeField]
    protected Texture2D actionImage;

    public S_InputImage()
    {

    }

    public S_InputImage(S_InputImagesSet.InputAction _actionType, Texture2D _actionImage)
    {
        actionType = _actionType;
        actionImage = _actionImage;
    }

    public virtual Texture2D GetTexture()
    {
        return actionImage;
    }

    public S_InputImagesSet.InputAction GetActionType()
    {
        return actionType;
    }
}
