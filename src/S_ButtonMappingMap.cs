/*
 * Treats the world map's spawned cogs as one row for the cursor. LEFT and RIGHT step
 * currentCogIndex down or up within the list. UP and DOWN are reported as existing but return the
 * zero vector and leave the index alone. PopulateWithCogsFromWorldMap must run first so the cog
 * list is filled; it also puts the cursor on the last or the first cog.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_ButtonMappingMap : S_ButtonMapping
{
    public int currentCogIndex;
    private S_WorldMap currentWorldMap;

    private List<S_Cog> cogUiElements = new List<S_Cog>();

    public override void SetThisButtonMapping()
    {       
        // Always asks the input manager to go to the start position, whatever the input type.
        S_InputManager.instance().SetAndInitMapping(this, true);       
    }

    public void PopulateWithCogsFromWorldMap(S_WorldMap _currentWorldMap, bool goToLastCog = true)
    {
        currentWorldMap = _currentWorldMap;
        // The world map's list is shared, not copied, so cogs it adds later are seen here too.
        cogUiElements = currentWorldMap.spawnedCogs;
        if (currentWorldMap.spawnedCogs.Count > 0)
        {
            S_CursorManager.instance().GoToPosition(GetStartCogPosition(goToLastCog), false);
        }
    }

    private Vector3 GetStartCogPosition(bool goToLastCog)
    {
        if (goToLastCog)
        {
            currentCogIndex = cogUiElements.Count - 1;
            return cogUiElements[currentCogIndex].GetTransform().position;
        }
        else
        {
            currentCogIndex = 0;
            return cogUiElements[currentCogIndex].GetTransform().position;
        }
    }

    /// <summary>
    /// Always starts on the last cog and needs at least one cog in the list.
    /// </summary>
    public override Vector3 GetStartElementPosition()
    {
        currentCogIndex = cogUiElements.Count - 1;
        return cogUiElements[currentCogIndex].GetTransform().position;
    }

    public override NeighbourExists CheckIfNextUiElementExists(MappingMovement movement)
    {
        if (movement == MappingMovement.LEFT)
        {
            if (currentCogIndex > 0)
            {
                return NeighbourExists.YES;
            }
            else
            {
                return NeighbourExists.NO;
            }
        }
        else
        {
            if (movement == MappingMovement.RIGHT)
            {
                // With 5 cogs, RIGHT exists only while the index is below 4.
                if (currentCogIndex < (cogUiElements.Count - 1))
                {
                    return NeighbourExists.YES;
                }
                else
                {
                    return NeighbourExists.NO;
                }
            }
            else
            {
                return NeighbourExists.YES;
            }
        }
    }

    public override Vector3 GetNextUiElementPosition(MappingMovement movement, NeighbourExists ifExists)
    {
        if (movement == MappingMovement.LEFT)
        {
            currentCogIndex--;
            return cogUiElements[currentCogIndex].GetTransform().position;
        }
        else
        {
            if (movement == MappingMovement.RIGHT)
            {
                currentCogIndex++;
                return cogUiElements[currentCogIndex].GetTransform().position;
            }
        }

        // UP and DOWN end here with Vector3.zero, and the cog index is unchanged.
        return Vector3.zero;
    }
}
