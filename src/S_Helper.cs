/*
 * Sets the layer of a transform's object and, depth first, of all its descendants.
 */
using UnityEngine;

public static class S_Helper
{
    public static void MoveToLayerRecursively(Transform root, int layerNumber)
    {
        root.gameObject.layer = layerNumber;

        foreach (Transform child in root)
        {
            MoveToLayerRecursively(child, layerNumber);
        }
    }
}
