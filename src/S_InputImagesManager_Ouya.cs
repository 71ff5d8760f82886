/*
 * Image manager over S_InputImagesSet_Ouya sets. It takes the first set whose name equals the
 * input type and the first entry in it with the action, then returns a copy of basicMaterial
 * textured by that entry. If no set matches, a fresh set is used whose entries all carry button id
 * -1 and no texture.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_InputImagesManager_Ouya : S_BaseInputImageManager
{
    [HideInInspector]
    [SerializeField]
    public List<S_InputImagesSet_Ouya> sets;

    public void AddNewInputImagesSet(string inputName)
    {
        sets.Add(new S_InputImagesSet_Ouya(inputName));
    }

    public override Material GetInputImageMaterial(string inputType, S_InputImagesSet.InputAction actionType)
    {
        S_InputImagesSet_Ouya tempSet = new S_InputImagesSet_Ouya("temp");

        foreach (S_InputImagesSet_Ouya oneSet in sets)
        {
            if (inputType == oneSet.inputSetName)
            {
                tempSet = oneSet;
                break;
            }

        }

        // Used only if no entry has the action; its texture comes from the button id lookup.
        S_InputImage tempInput = new S_InputImage_Ouya(S_InputImagesSet.InputAction.RELEASE, -1);
        foreach (S_InputImage_Ouya oneInput in tempSet.inputImagesList)
        {
            if (actionType == oneInput.GetActionType())
            {
                tempInput = oneInput;
                break;
            }
        }

        return new Material(basicMaterial) { mainTexture = tempInput.GetTexture() };
    }
}
