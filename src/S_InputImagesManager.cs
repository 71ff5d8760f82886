/*
 * Input image manager that looks up textures by set name and action. GetInputImageMaterial takes
 * the first set whose name equals the input type, then the first image in it with the action. It
 * returns a new copy of basicMaterial with that texture, and when no image matches, the fallback
 * entry gives a null texture.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_InputImagesManager : S_BaseInputImageManager
{
    [SerializeField]
    [HideInInspector]
    public List<S_InputImagesSet> sets;

    public void AddNewInputImagesSet(string inputName)
    {
        sets.Add(new S_InputImagesSet(inputName));
    }

    public override Material GetInputImageMaterial(string inputType, S_InputImagesSet.InputAction actionType)
    {
        S_InputImagesSet tempSet = new S_InputImagesSet("temp");

        foreach (S_InputImagesSet oneSet in sets)
        {
            if (inputType == oneSet.inputSetName)
            {
                tempSet = oneSet;
                break;
            }

        }

        S_InputImage tempInput = new S_InputImage(S_InputImagesSet.InputAction.RELEASE, null);
        foreach (S_InputImage oneInput in tempSet.inputImagesList)
        {
            if (actionType == oneInput.GetActionType())
            {
                tempInput = oneInput;
                break;
            }
        }

        // Every call creates a new material, which the text mesh appends to its renderer.
        return new Material(basicMaterial) { mainTexture = tempInput.GetTexture() };
    }
}
