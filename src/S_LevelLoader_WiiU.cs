/*
 * Uses suffixed play and map scene names; the map keeps the "mapa" prefix the base checks.
 */
using UnityEngine;

public class S_LevelLoader_WiiU : S_LevelLoader
{
  public override string GetUniversalLevelName(int worldNumber)
  {
    return "universalLevel" + worldNumber + "_WiiU";
  }

  public override string GetMapSceneName()
  {
    return "mapa_wiiu";
  }
}
