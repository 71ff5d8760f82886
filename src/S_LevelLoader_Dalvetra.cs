/*
 * Loader variant that switches between two logo renderers each frame by language key and holds
 * every scene load for about 4 seconds. A parallel timer sets goToScene, which LoadSceneFunction
 * polls once per frame before starting the async load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_LevelLoader_Dalvetra : S_LevelLoader
{
  private S_Locals localsScript;

  public Renderer normalLogo;
  public Renderer russianLogo;
  
  protected override void Start ()
  {
    base.Start();
    localsScript = S_Locals.instance;
  }

  void Update ()
  {
    if (localsScript.GetCurrentLanguageKey() == "rus")
    {
      normalLogo.enabled = false;
      russianLogo.enabled = true;
    }
    else
    {
      russianLogo.enabled = false;
      normalLogo.enabled = true;
    }
  }

  private float sceneLoadTime_elapsed = 0.0f;
  private float sceneLoadTime_end     = 4.0f;
  private bool  goToScene             = false;

  protected override IEnumerator LoadSceneFunction(string sceneToLoad)
  {
    StartCoroutine(Wait());

    yield return new WaitForSeconds(0.1f);
    while(!goToScene)
    {
      yield return new WaitForEndOfFrame();
    }
    yield return Application.LoadLevelAsync(sceneToLoad);
    // Cleared after the load so the next load waits for a fresh timer run.
    goToScene = false;
  }
  
  private IEnumerator Wait()
  {
    while (sceneLoadTime_elapsed < sceneLoadTime_end)
    {
      yield return new WaitForEndOfFrame();
      sceneLoadTime_elapsed += Time.deltaTime;
    }
    goToScene = true;
    sceneLoadTime_elapsed = 0.0f;
  }
}
