/*
 * Play scene names get a fixed suffix and ignore the graphics setting.
 */
using UnityEngine;

public class S_LevelLoader_Ouya : S_LevelLoader
{
  public override string GetUniversalLevelName(int worldNumber)
  {
    return "universalLevel" + worldNumber + "_Ouya";
  }
}
