/*
 * Same pattern, with its own suffixes for play scenes and the map scene.
 */
using UnityEngine;

public class S_LevelLoader_Xbox : S_LevelLoader
{
  public override string GetUniversalLevelName(int worldNumber)
  {
    return "universalLevel" + worldNumber + "_Xbox";
  }
  public override string GetMapSceneName()
  {
    return "mapa_xbox";
  }
}
