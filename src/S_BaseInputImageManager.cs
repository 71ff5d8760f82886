/*
 * Keeps one scene-wide input image manager: the first instance to wake is kept and any later one
 * destroys its game object. The base lookup returns a placeholder material, and subclasses supply
 * real image materials.
 */
using UnityEngine;

public class S_BaseInputImageManager : MonoBehaviour 
{
    protected static S_BaseInputImageManager Instance;
    public Material basicMaterial;

	void Awake () 
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public static S_BaseInputImageManager instance()
    {
        return Instance;
    }

    public virtual Material GetInputImageMaterial(string inputType, S_InputImagesSet.InputAction actionType)
    {
        return new Material("NULL");
    }

    public string GetInputImageCode(int materialIndex, string characterSize, string yPos, string height)
    {
        // For index 2, size 60, y 0 and height 1 this yields <quad material=2 size=60 x=0 y=0
        // width=1 height=1 />.
        return "<quad material=" + materialIndex.ToString() + " size=" + characterSize + " x=0 y=" + yPos + " width=1 height=" + height + " />";
    }
}
