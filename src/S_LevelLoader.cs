/*
 * Kept-alive singleton that runs scene switches. Load* methods set which level XML, name and flags
 * apply, then LoadScene starts a coroutine that shows the loading panel and tip, waits, and loads
 * through the overridable LoadSceneFunction. After the load it records the current and previous
 * scene names and sets music, cursor and panel by the kind of scene loaded. The loadingScene flag
 * blocks new loads until that coroutine ends. Premade levels sit in one array at 20 per world, and
 * scene names come from overridable getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Holoville.HOTween;

public class S_LevelLoader : MonoBehaviour
{
  public UIBistateInteractivePanel loadingPanel;
  private EZTransition bringTransition;
  private EZTransition dismissTransition;
  /// <summary>
  /// Starts false so the first ShowLoadingPanel, called from Start, really runs its bring-in.
  /// </summary>
  private bool         isLoadingPanelVisible = false;

  public UIBistateInteractivePanel panelLogo;
  public UIBistateInteractivePanel panelTooltip;

  public TextMesh tipTextMesh;
  public S_TooltipStatic tooltipStatic;

  public ParticleSystem loadingParticles;
  /// <summary>
  /// These start true, so ShowLogo and ShowTooltip do nothing until the matching Hide has run.
  /// </summary>
  private bool          isLogoVisible    = true;
  private bool          isTooltipVisible = true;

  [SerializeField]
  private TextAsset[] p_puzzleXmls     = null;
  /// <summary>
  /// Both start at -1, so set them before GetLevelXML or SetXmlToLoad index the array.
  /// </summary>
  private int         p_levelToLoad    = -1;
  private int         p_worldToLoad    = -1;

  private static S_LevelLoader Instance;

  [HideInInspector]
  public string currentLevelToLoadXmlString;
  [HideInInspector]
  public string currentLevelName;
  [HideInInspector]
  public bool   creatingNewLevel;
  [HideInInspector]
  public string[] currentCustomLevelsNames;
  [HideInInspector]
  public bool   playingPremadeLevel;
  [HideInInspector]
  public bool   playingFromEditor;
  public List<string> playableCustomLevels;
  public List<int> playableLabNumbers;

  [HideInInspector]
  public string currentSceneName;
  [HideInInspector]
  public string lastSceneName;

  /// <summary>
  /// Set by LoadSceneCoroutine for its whole run; LoadScene drops requests while it is true.
  /// </summary>
  private bool loadingScene;

  public enum LoadType
  {
    PLAY,
    EDIT,
    PLAY_EDIT
  }

  // Unity methods [[
	void Awake()
  {
    // Later copies destroy their own GameObject, keeping the first as the shared instance.
    if (Instance == null)
    {
      Instance = this;
    }
    else
    {
      Destroy(gameObject);
    }
  }

	// Use this for initialization
	protected virtual void Start()
  {
    DontDestroyOnLoad(gameObject);

    bringTransition   = loadingPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
    dismissTransition = loadingPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
    {
      // Bring-in slides from the placed position to x = 0 with y and z kept, and dismiss runs the
      // reverse; a panel placed at (800, 0, 5) comes in to (0, 0, 5).
      var loadingTransform = loadingPanel.transform;
      bringTransition.animParams[0].vec = loadingPanel.transform.localPosition;
      bringTransition.animParams[0].vec2 = new Vector3(0, loadingTransform.localPosition.y, loadingTransform.localPosition.z);
      dismissTransition.animParams[0].vec  = new Vector3(0, loadingTransform.localPosition.y, loadingTransform.localPosition.z);
      dismissTransition.animParams[0].vec2 = loadingPanel.transform.localPosition;
    }
    
    bringTransition.AddTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(InstantiateMainMenu));
    
    ShowLoadingPanel();

    loadingParticles.transform.localScale = new Vector3(S_GUIManager.instance().widthRatio * 0.9f, S_GUIManager.instance().heightRatio * 0.9f, 0.0f);
  }
  // ]]

  // Control loading visuals [[
  private void InstantiateMainMenu(EZTransition transition)
  {
    // Runs when the bring-in ends: it loads the main menu, then asks the transition to drop this
    // callback.
    S_GUICamera_MouseCraft.instance().LoadMainMenu();
    bringTransition.RemoveTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(InstantiateMainMenu));
  }

  public void ShowTooltip()
  {
    if (!isTooltipVisible)
    {
      isTooltipVisible = true;
      panelTooltip.BringIn();
    }
  }

  public void HideTooltip()
  {
    if (isTooltipVisible)
    {
      isTooltipVisible = false;
      panelTooltip.Dismiss();
    }
  }

  public void ShowLogo()
  {
    if (!isLogoVisible)
    {
      isLogoVisible = true;
      panelLogo.BringIn();
    }
  }

  public void HideLogo()
  {
    if (isLogoVisible)
    {
      isLogoVisible = false;
      panelLogo.Dismiss();
    }
  }

  public void ShowLoadingPanel()
  {
    if (!isLoadingPanelVisible)
    {
      isLoadingPanelVisible = true;
      bringTransition.Start();
      loadingParticles.enableEmission = true;

      // Show loading screen alpha
      var finalColor = loadingPanel.renderer.material.color;
      finalColor.a   = 1;
      // The alpha fade uses the slide's own duration so both end together.
      HOTween.To(loadingPanel.renderer.material, bringTransition.animParams[0].duration, new TweenParms().Prop("color", finalColor));
    }
  }

  public void HideLoadingPanel()
  {
    if (isLoadingPanelVisible)
    {
      isLoadingPanelVisible = false;
      dismissTransition.Start();
      loadingParticles.enableEmission = false;

      // Hide loading screen alpha
      var finalColor = loadingPanel.renderer.material.color;
      finalColor.a   = 0;
      HOTween.To(loadingPanel.renderer.material, dismissTransition.animParams[0].duration, new TweenParms().Prop("color", finalColor));

      // Empty tip text
      tipTextMesh.text            = String.Empty;
      // Keeps only the first material on the tip's renderer.
      tipTextMesh.renderer.materials = new[] {tipTextMesh.renderer.materials[0]};
    }
  }

  public void SetLoadingPanelActive(bool valueToSet)
  {
    // Switches the panel object directly, without transitions and without touching the visibility
    // flag.
    loadingPanel.gameObject.SetActive(valueToSet);
  }
  // ]]

  // This is to be called from anywhere by a GUI Element
  public void LoadScene(string sceneName, string sceneLoadingFrom, bool bringLoadingPanel = true)
  {
    // StartCoroutine runs the coroutine up to its first yield at once, so loadingScene is already
    // true on return and a second call is dropped, not queued.
    if(loadingScene == false)
      StartCoroutine(LoadSceneCoroutine(sceneName, sceneLoadingFrom, bringLoadingPanel));
  }

  /// <summary>
  /// Clears the tip, lets an attached S_GUI_TextMeshElement fill in a localized one, and shows the
  /// renderer even when that component is missing.
  /// </summary>
  public void UpdateTooltipText()
  {
    // Empty tip text
    tipTextMesh.text               = String.Empty;
    tipTextMesh.renderer.materials = new[] {tipTextMesh.renderer.materials[0]};

    // Get tip from localization
    var localizeScript = tipTextMesh.gameObject.GetComponent<S_GUI_TextMeshElement>();
    if (localizeScript != null)
      localizeScript.LocalizeTip(S_Locals.instance, String.Empty);
    tipTextMesh.renderer.enabled = true;
  }

  // To be overriden to load each scene with a different technique
  protected virtual IEnumerator LoadSceneFunction(string sceneToLoad)
  {
    // Base timing is a 0.1 s pause, then a wait until the async load finishes; subclasses override
    // this.
    yield return new WaitForSeconds(0.1f);
    yield return Application.LoadLevelAsync(sceneToLoad);
  }

  // Base load scene coroutine
  private IEnumerator LoadSceneCoroutine(string sceneToLoad, string sceneLoadingFrom, bool bringLoadingPanel = true)
  {
    // Show loading screen and update tooltip text
    UpdateTooltipText();
    loadingScene     = true;
    if (bringLoadingPanel)
      ShowLoadingPanel();
    // WaitForSeconds uses scaled time, so a time scale left at 0 would stall the wait below.
    Time.timeScale   = 1.0f;

    // Wait for a while so that dismissTransition can start
    yield return new WaitForSeconds(1.0f);
    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.LOADING);

    S_GUICamera_MouseCraft.instance().OnSceneLoadStart(sceneToLoad);

    // Load scene and keep track of names
    yield return StartCoroutine(LoadSceneFunction(sceneToLoad));
    // Recorded only after the load, so currentSceneName still names the old scene while loading.
    lastSceneName    = sceneLoadingFrom;
    currentSceneName = sceneToLoad;

    // Leaving the level editor while on the checked input type hides the cursor.
    if (sceneLoadingFrom == GetLevelEditorSceneName() && (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Xbox))
    {
      S_CursorManager.instance().HideCursor();
    }

    S_GUICamera_MouseCraft.instance().OnSceneLoadEnd(currentSceneName);

    // After scene has been loaded
    if (sceneToLoad.StartsWith("mapa"))
    {
      // The prefix match also takes suffixed map names; the loading panel is hidden only here and
      // for the editor.
      HideLoadingPanel();
    }
    else if (sceneToLoad.StartsWith("levelEditor"))
    {
      AudioController.StopMusic();
      HideLoadingPanel();
    }
    else if (sceneToLoad.StartsWith("videoPlayer"))
    {
      // Music keeps playing only for NEW_WORLD videos.
      if (S_VideoManager.instance().GetCurrentVideoType() != S_VideoManager.VideoType.NEW_WORLD)
      {
        AudioController.StopMusic();
      }
      S_CursorManager.instance().HideCursor();
    }
    else if (sceneToLoad == S_Settings.Instance.menuSceneName)
    {
      S_GUICamera_MouseCraft.instance().LoadMainMenu();
      // MainTheme is restarted only if it is not already playing.
      if (!AudioController.IsPlaying("MainTheme"))
      {
        AudioController.StopMusic(0.5f);
        AudioController.PlayMusic("MainTheme");
      }
    }
    else
    {
      // Other scenes, such as universalLevel ones, stop the music; the loading panel is not hidden
      // here.
      AudioController.StopMusic();
    }

    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);

    // The tip is cleared and hidden before the guard is released.
    tipTextMesh.text = String.Empty;
    tipTextMesh.renderer.materials = new[] { tipTextMesh.renderer.materials[0] };
    tipTextMesh.renderer.enabled = false;
    loadingScene = false;
  }

  // To load a new level from custom list of playable levels
  public void LoadCustomLevel(string levelName, int labNumber, LoadType loadType)
  {
    playingPremadeLevel = false;
    S_GUICamera_MouseCraft.instance().DestroyMainMenuGUI();

    currentLevelToLoadXmlString = S_MclFileCreator.GetXmlTextFromLevelName(levelName);
    currentLevelName            = levelName;

    // If lab number not specified, get it from xml
    if (labNumber == 0)
    {
      // A labNumber of 0 is read from the root's second attribute, and unparsable text gives 1; an
      // attribute of "3" selects universalLevel3, or universalLevel3_Low with effects off.
      var temp      = new XmlDocument() {InnerXml = currentLevelToLoadXmlString};
      var xmlRoot   = temp.DocumentElement;
      if (!Int32.TryParse(xmlRoot.Attributes[1].Value, out labNumber))
        labNumber = 1;
    }

    var playSceneName   = GetUniversalLevelName(labNumber);
    var editSceneName   = GetLevelEditorSceneName();

    // PLAY_EDIT records the editor as the previous scene and sets playingFromEditor; the other two
    // record the menu.
    switch(loadType)
    {
      case LoadType.EDIT:
        playingFromEditor = false;
        LoadScene(editSceneName, S_Settings.Instance.menuSceneName);
        break;

      case LoadType.PLAY:
        playingFromEditor = false;
        LoadScene(playSceneName, S_Settings.Instance.menuSceneName);
        break;

      case LoadType.PLAY_EDIT:
        playingFromEditor = true;
        LoadScene(playSceneName, editSceneName);
        break;
    }

    ShowLogo();
    ShowTooltip();
  }

  // To load an empty level in level editor
  public void LoadEmptyLevelInEditor()
  {
    // The XML string is left as it is, and the name is cleared after LoadScene has started the
    // coroutine.
    playingPremadeLevel = false;
    creatingNewLevel    = true;
    LoadScene(GetLevelEditorSceneName(), S_Settings.Instance.menuSceneName);
    currentLevelName    = String.Empty;
    S_GUICamera_MouseCraft.instance().DestroyMainMenuGUI();
    ShowLogo();
    ShowTooltip();
  }

  // To load a new level from premade xmls and set level and world numbers
  public void LoadPremadeLevel(int worldIndex, int levelIndex, LoadType loadType)
  {
    p_levelToLoad = levelIndex;
    p_worldToLoad = worldIndex;
    playingPremadeLevel = true;
    S_GUICamera_MouseCraft.instance().DestroyMainMenuGUI();

    // For example, world 1, level 3 reads entry 23.
    currentLevelToLoadXmlString = p_puzzleXmls[(levelIndex + (worldIndex * 20))].text;
    currentLevelName            = p_puzzleXmls[(levelIndex + (worldIndex * 20))].name;

    // PLAY_EDIT has no case here: the fields and flags are set, but no scene is loaded.
    switch(loadType)
    {
      case LoadType.EDIT:
        playingFromEditor = false;
        LoadScene(GetLevelEditorSceneName(), S_Settings.Instance.menuSceneName);
        break;

      case LoadType.PLAY:
        playingFromEditor = false;
        // World is 0-based here, so world 0 opens universalLevel1; the map is recorded as the
        // previous scene.
        var playSceneName = GetUniversalLevelName(worldIndex + 1);
        LoadScene(playSceneName, GetMapSceneName());
        break;
    }

    ShowLogo();
    ShowTooltip();
  }

  // Get appropriate scene name
  public virtual string GetUniversalLevelName(int worldNumber)
  {
    // World 2 gives universalLevel2, or universalLevel2_Low with graphic effects off.
    var playSceneName   = "universalLevel" + worldNumber;
    if (!S_Settings.Instance.graphicEffects)
      playSceneName += "_Low";
    return playSceneName;
  }

  public virtual string GetMapSceneName()
  {
    // Its "mapa" prefix is what LoadSceneCoroutine matches to hide the loading panel.
    return "mapa";
  }

  public virtual string GetLevelEditorSceneName()
  {
    var editSceneName   = "levelEditor";
    if (!S_Settings.Instance.graphicEffects)
      editSceneName += "_Low";
    return editSceneName;
  }

  // Sets level number and if setXml is true, grabs appropriate xml from premadeXmls
  public bool SetLevelNumber(int levelToLoad, bool setXml = true)
  {
    // Returns false when setXml is false, though the number is still stored.
    p_levelToLoad = levelToLoad;
    if (setXml)
      return SetXmlToLoad();
    else
      return false;
  }

  private bool SetXmlToLoad()
  {
    // Only levels below 20 fit one world's block; others leave the XML unchanged and return false.
    // Level 5 in world 2 reads entry 45.
    if (p_levelToLoad < 20)
    {
      currentLevelToLoadXmlString = p_puzzleXmls[p_levelToLoad + (p_worldToLoad * 20)].text;
      return true;
    }

    return false;
  }

  // get level number set
  public int GetLevelNumber()
  {
    return p_levelToLoad;
  }

  public int GetWorldNumber()
  {
    return p_worldToLoad;
  }

  public void SetWorldNumber(int worldToLoad)
  {
    p_worldToLoad = worldToLoad;
  }

  public string LastSceneName
  {
    get { return lastSceneName; }
    set { lastSceneName = value; }
  }

  public string CurrentSceneName
  {
    get { return currentSceneName; }
    set { currentSceneName = value; }
  }

  public TextAsset GetLevelXML()
  {
    return p_puzzleXmls[(p_levelToLoad) + ((p_worldToLoad) * 20)];
  }

  public static S_LevelLoader instance()
  {
    return Instance;
  }

  public int GetLevelCount()
  {
    // Total across all worlds.
    return p_puzzleXmls.Length;
  }

  // Init a list of playable levels for usage by buttons
  public void InitListOfPlayableLevels(List<S_LevelItem> allCustomLevels)
  {
    // Replaced on each call, in the order of allCustomLevels.
    playableCustomLevels = new List<string>();

    foreach (var ci in allCustomLevels)
    {
      playableCustomLevels.Add(ci.GetLevelName());
    }
  }

  public bool LoadingScene
  {
    get { return loadingScene; }
    set { loadingScene = value; }
  }
}
