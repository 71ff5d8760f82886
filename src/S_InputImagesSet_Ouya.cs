/*
 * Named list of button images for one input type. The named constructor adds one entry per
 * InputAction value, in enum order, each with button id -1 and no texture. The parameterless
 * constructor leaves the list unassigned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_InputImagesSet_Ouya
{
    [SerializeField]
    public List<S_InputImage_Ouya> inputImagesList;

    [SerializeField]
    public string inputSetName = "Input Name";    

    public S_InputImagesSet_Ouya()
    {

    }

    public S_InputImagesSet_Ouya(string _inputSetName)
    {
        inputSetName = _inputSetName;
        inputImagesList = new List<S_InputImage_Ouya>();
        foreach (S_InputImagesSet.InputAction inputAction in System.Enum.GetValues(typeof(S_InputImagesSet.InputAction)))
        {
            inputImagesList.Add(new S_InputImage_Ouya(inputAction, -1));
        }
    }
}
