using UnityEngine;

public class S_LevelLoader_WiiU : S_LevelLoader
{
  /// <summary>
  /// This always uses the "_WiiU" scene regardless of graphic settings.
  /// </summary>
  public override string GetUniversalLevelName(int worldNumber)
  {
    var playSceneName = "universalLevel" + worldNumber + "_WiiU";
    return playSceneName;
  }

  /// <summary>
  /// This still starts with "mapa", so the base class hides the panel after loading.
  /// </summary>
  public override string GetMapSceneName()
  {
    return "mapa_wiiu";
  }
}
