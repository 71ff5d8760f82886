/*
 * Drives an in-game settings menu where each option is a label with left and right buttons that
 * step through a range of values. SetSettings, which reads saved strings, or SetDefaultSettings
 * fills the selected values, and then Init builds every row in order, translating labels through
 * S_Locals and hiding the button at each end of a range. The vSync, anti-aliasing, texture and
 * effects rows share state with the quality row: changing any of them captures the current level's
 * values, switches QualitySettings to level 3 and writes the held values back. Launch applies
 * everything to QualitySettings and Screen, saves through settingsScript, hides the menu's
 * renderers and loads the scene named by settingsScript.logoSceneName. The static Instance holds
 * the first loader to run Awake.
 */
using UnityEngine;
using System.Collections;
using System;

// script that handles in-game loader menu.
public class S_Loader : MonoBehaviour
{
	public TextMesh languageNameTextMesh;		// handles actual signum of lnaguage key ie. pl. jp. etc.
	public TextMesh languageTitleTextMesh;		// main language label
	public GameObject languageLeftButton;		// handles interactability
	public GameObject languageRightButton;		// handles interactability
	/// <summary>
	/// Key from S_Locals.languageKeys that is applied and saved on launch; SetSettings or
	/// SetDefaultSettings must fill it before Init, because InitLanguageList calls Equals on it.
	/// </summary>
	public String selectedLanguageKey;
	
	/// <summary>
	/// Position of selectedLanguageKey in both S_Locals.languageKeys and languageNames, so those
	/// two arrays must line up entry for entry.
	/// </summary>
	protected int selectedLanguageIndex;
	
	public GameObject controlsLeftButton;		// handles interactability
	public GameObject controlsRightButton;		// handles interactability
	public TextMesh controlsTypeTextMesh;

	/// <summary>
	/// This and the other key fields hold localization keys rather than text, so SetLabels can
	/// re-translate the value labels after a language change.
	/// </summary>
	protected string controlsKey;
	protected InputTypeDisplayName selectedInputType;	// enum of control input


	public TextMesh resolutionRatioTextMesh;	// resolution aka 1920 by 1080
	public TextMesh resolutionTitleTextMesh;	// main resolution label
	public GameObject resolutionLeftButton;		// handles interactability
	public GameObject resolutionRightButton;	// handles interactability
	
	protected Resolution[] supportedResolutions;	// script reads what resolutions are supported by player's computer and user can pick anything below it.
	/// <summary>
	/// Width and height start at -100 from Awake; SetSettings reads a negative width as meaning no
	/// saved resolution matched.
	/// </summary>
	protected Resolution selectedResolution;		// the said resolution
	protected int resolutionIndex;					// index from supportedResolutions - primarly for handling which buttons should be on/off
	
	public TextMesh screenModeTextMesh;			// handles if fullscreen or windowd
	public TextMesh screenTitleTextMesh;		// main screen label
	public GameObject screenLeftButton;			// handles interactability
	public GameObject screenRightButton;		// handles interactability
	/// <summary>
	/// Fullscreen is the left end of the screen row and windowed the right end.
	/// </summary>
	public bool fullscreen;
	
	protected string screenModeKey;
	
	
	public TextMesh qualityModeTextMesh;		// quality settings. low, medium, high and custom
	public TextMesh qualityTitleTextMesh;		// main quality settings label
	public GameObject qualityLeftButton;		// handles interactability
	public GameObject qualityRightButton;		// handles interactability
	/// <summary>
	/// Index into QualitySettings.names; level 3 is treated as the custom level whose vSync,
	/// anti-aliasing and texture values come from this menu.
	/// </summary>
	public int qualitySetting;					// set qualit settings
	
	protected string qualityModeKey;
	
	
	public TextMesh vSyncModeTextMesh;			// vsync setting - 0, 1 or 2
	public TextMesh vSyncTitleTextMesh;			// main vsync label
	public GameObject vSyncLeftButton;			// handles interactability
	public GameObject vSyncRightButton;			// handles interactability
	/// <summary>
	/// Held apart from QualitySettings so it survives the switch to level 3 and can be written back
	/// after it.
	/// </summary>
	protected int vSyncCount;
	
	protected string vSyncModeKey;
	
	
	public TextMesh antiAliasingModeTextMesh;	// anti-aliasing level - 0 (off) or 2, 4, 8 
	public TextMesh antiAliasingTitleTextMesh;	// main anti-aliasing label
	public GameObject antiAliasingLeftButton;	// handles interactability
	public GameObject antiAliasingRightButton;	// handles interactability
	/// <summary>
	/// Steps through 0, 2, 4 and 8 and forms the keys aa0 to aa8.
	/// </summary>
	protected int antiAliasing;
	
	protected string antiAliasingModeKey;
	
	
	public TextMesh textureResTextMesh;			// shortcut to texture quality - full, half or quarter
	public TextMesh textureResTitleTextMesh;	// main texture quality label
	public GameObject texturesLeftButton;		// handles interactability
	public GameObject texturesRightButton;		// handles interactability
	/// <summary>
	/// Mirrors QualitySettings.masterTextureLimit from 0 to 3; higher values drop more top mip
	/// levels, so 0 is full texture size.
	/// </summary>
	protected int texturesLevel;
	
	protected string texturesModeKey;
	
	
	public TextMesh effectsTextMesh;			// is user using pretty effects - shatter effects, vignette, etc. mostly post-processing
	public TextMesh effectsTitleTextMesh;		// main fx label
	public GameObject effectsLeftButton;		// handles interactability
	public GameObject effectsRightButton;		// handles interactability
	
	protected string effectsModeKey;
	
	/// <summary>
	/// Set to the first loader that runs Awake and returned by instance().
	/// </summary>
	protected static S_Loader Instance;

	[SerializeField]
	private S_Settings settingsScript;
	
	/// <summary>
	/// Set by Launch so the launch work runs at most once per loader.
	/// </summary>
	protected bool launching;
	
	/// <summary>
	/// The underlying values 0 and 1 build the keys controls0 and controls1, and the number of
	/// names bounds the controls row.
	/// </summary>
	protected enum InputTypeDisplayName
	{
		Mouse_Keyboard,
		Xbox
	}


	void Awake()
	{ // initialize resolutions for later. and after
		// A later loader removes only its own component, and the rest of Awake still runs for it.
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this);
		}

		// Outside the editor the list comes from Screen.resolutions; in the editor a fixed list of
		// five sizes ending with 1920 x 1080 is used, and SetDefaultSettings picks that last
		// entry.
		if(!Application.isEditor)
		{
			supportedResolutions = Screen.resolutions;
		}
		else
		{
			supportedResolutions = new Resolution[5];
			
			supportedResolutions[0].width = 800;
			supportedResolutions[0].height = 600;
			
			supportedResolutions[1].width = 1024;
			supportedResolutions[1].height = 768;

			supportedResolutions[2].width = 1280;
			supportedResolutions[2].height = 720;
			
			supportedResolutions[3].width = 1600;
			supportedResolutions[3].height = 1200;
			
			supportedResolutions[4].width = 1920;
			supportedResolutions[4].height = 1080;
		}
		
		// Negative sentinel that no real resolution matches, so SetSettings can tell whether a
		// saved size was found.
		selectedResolution.width = -100;
		selectedResolution.height = -100;
	}
	

	protected virtual void Start()
	{	// because this script might not have square access with main settings and sound pool
		// Expects an AudioSource on the same object and settingsScript assigned in the inspector.
		GetComponent<AudioSource>().volume = settingsScript.GetSfxVolume();
	}
	

	/// <summary>
	/// Applies every choice and saves it, then leaves the screen. The quality level is set before
	/// the resolution; at the custom level the shown vSync, AA and texture values are applied to
	/// it and read back from QualitySettings when saving.
	/// </summary>
	private void LaunchCoroutine()
	{
		// Reapplies the selected key, which the language row has already been previewing through
		// the same call while stepping.
		S_Locals.instance.SetLanguageByKey(selectedLanguageKey);
		S_Locals.instance.InstantiateTutorialManager();
		
		// Passing true applies expensive changes such as anti-aliasing at once; for level 3 the
		// held vSync, anti-aliasing and texture values then replace the level's own.
		QualitySettings.SetQualityLevel(qualitySetting, true);
		if(qualitySetting == 3)
		{
			QualitySettings.vSyncCount = vSyncCount;
			QualitySettings.antiAliasing = antiAliasing;
			QualitySettings.masterTextureLimit = texturesLevel;
		}
		// Applies size and mode to the window now; the same values are then stored on S_Settings.
		Screen.SetResolution(selectedResolution.width, selectedResolution.height, fullscreen);
		
		S_Settings.Instance.SetResolution(new Vector2(selectedResolution.width, selectedResolution.height));
		S_Settings.Instance.SetFullScreen(fullscreen);
		
		// The strings mouse and xbox written here are the only input values SetSettings accepts
		// when the saved file is read back.
		string stringInput = string.Empty;
		if(selectedInputType == InputTypeDisplayName.Mouse_Keyboard)
		{
			settingsScript.inputType = S_InputManager.InputType.Keyboard;

			stringInput = "mouse";
		}
		else
		{
			settingsScript.inputType = S_InputManager.InputType.Xbox;

			stringInput = "xbox";
		}

			// Runs after inputType is set so the tips are loaded for the chosen input.
			S_Locals.instance.LoadTips(settingsScript.inputType);

		// The custom save reads anti-aliasing, vSync and texture limit back from QualitySettings,
		// which hold the values applied above.
		if(qualitySetting == 3)
		{
			settingsScript.SaveCustomSettingsToXMLFile(	selectedLanguageKey,
														qualitySetting.ToString(),
														fullscreen.ToString(),
														selectedResolution.width.ToString(), selectedResolution.height.ToString(),
														QualitySettings.antiAliasing.ToString(),
														QualitySettings.vSyncCount.ToString(),
														QualitySettings.masterTextureLimit.ToString(),
														stringInput);
		}
		else
		{
			settingsScript.SaveSettingsToXMLFile(	selectedLanguageKey,
													qualitySetting.ToString(),
													fullscreen.ToString(),
													selectedResolution.width.ToString(), selectedResolution.height.ToString(),
													stringInput);
		}

		// Hides every renderer under this menu before the next scene loads.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(var ren in renderers)
		{
			ren.enabled = false;
		}

		Application.LoadLevel(settingsScript.logoSceneName);
	}
	
	private void Launch()
	{
		// Repeat calls after the first do nothing, because launching is not cleared anywhere here.
		if(!launching)
		{
			launching = true;
			LaunchCoroutine();
		}
	}
	
	private IEnumerator CheckIfInternetAvailable()
	{	// it checks for connection by checking one specific site. if no via tether or cell phone, returns error
		// Starts a request to a fixed public URL, and the coroutine yields until it finishes.
		WWW pingWWW = new WWW("https://www.google.com/");
		
		yield return pingWWW;
		
		// An empty error string means the request succeeded; any error, such as no network, stores
		// false.
		if(string.IsNullOrEmpty(pingWWW.error))
		{
			S_Settings.Instance.internetConnectionAvailable = true;
		}
		else
		{
			S_Settings.Instance.internetConnectionAvailable = false;
		}
	}

	/// <summary>
	/// Order matters: the language goes first so every later row translates its label in that
	/// language, and quality runs before the explicit vSync, AA and texture calls, which with true
	/// then reload those three from QualitySettings whatever the level.
	/// </summary>
	public void Init()
	{
		InitLanguageList();
		InitControlsList();
		InitResolutionList();
		InitScreenModeList();
		InitQualityList();
		InitVSync(true);
		InitAA(true);
		InitTextures(true);
		InitEffectsList();
	}
	
	public void SetLabels(bool setValueLabels)
	{ // also updates texts
		S_Locals localsScript = S_Locals.instance;
		
		// Re-translates every S_GUI_TextMeshElement found in the loaded scene, not only those
		// under this menu.
		S_GUI_TextMeshElement[] textMeshScripts = FindObjectsOfType<S_GUI_TextMeshElement>();
		foreach(var sc in textMeshScripts)
		{
			sc.SetLocalizedText(localsScript, string.Empty, false);
		}
		
		// Value labels are rebuilt from their stored keys; the resolution and language name texts
		// are left alone because they are not looked up through these keys.
		if(setValueLabels)
		{
			controlsTypeTextMesh.text = localsScript.GetCurrentLanguageString(controlsKey);
			
			screenModeTextMesh.text = localsScript.GetCurrentLanguageString(screenModeKey);
			qualityModeTextMesh.text = localsScript.GetCurrentLanguageString(qualityModeKey);
			antiAliasingModeTextMesh.text = localsScript.GetCurrentLanguageString(antiAliasingModeKey);
			textureResTextMesh.text = localsScript.GetCurrentLanguageString(texturesModeKey);
			
			effectsTextMesh.text = localsScript.GetCurrentLanguageString(effectsModeKey);
			
			vSyncModeTextMesh.text = localsScript.GetCurrentLanguageString(vSyncModeKey);
		}
	}
	
	/// <summary>
	/// Finds selectedResolution in the list; if it is not there, resolutionIndex keeps its earlier
	/// value while the label still shows the selected size.
	/// </summary>
	private void InitResolutionList()
	{
		for(int i = 0 ; i < supportedResolutions.Length ; ++i)
		{
			if(supportedResolutions[i].width == selectedResolution.width && supportedResolutions[i].height == selectedResolution.height)
			{
				resolutionIndex = i;
				break;
			}
		}
		
		resolutionRatioTextMesh.text = selectedResolution.width.ToString() + " x " + selectedResolution.height.ToString();
		
		SetResolutionButtons();
	}

	/// <summary>
	/// Bounds are kept only by SetResolutionButtons hiding this button at the last entry; the new
	/// entry replaces the selection directly.
	/// </summary>
	private void GoRightResolutions()
	{
		++resolutionIndex;
		
		selectedResolution = supportedResolutions[resolutionIndex];
		
		resolutionRatioTextMesh.text = selectedResolution.width.ToString() + " x " + selectedResolution.height.ToString();
		
		SetResolutionButtons();
	}
	
	/// <summary>
	/// Mirror of GoRightResolutions one entry down; the left button is hidden at index 0.
	/// </summary>
	private void GoLeftResolutions()
	{
		--resolutionIndex;
		
		selectedResolution = supportedResolutions[resolutionIndex];
		
		resolutionRatioTextMesh.text = selectedResolution.width.ToString() + " x " + selectedResolution.height.ToString();
		
		SetResolutionButtons();
	}
	
	/// <summary>
	/// With a single resolution both buttons end up hidden, because index 0 is also the last index.
	/// </summary>
	private void SetResolutionButtons()
	{
		if(resolutionIndex == supportedResolutions.Length - 1)
		{
			resolutionRightButton.SetActive(false);
		}
		else
		{
			resolutionRightButton.SetActive(true);
		}

		if(resolutionIndex == 0)
		{
			resolutionLeftButton.SetActive(false);
		}
		else
		{
			resolutionLeftButton.SetActive(true);
		}
	}

	/// <summary>
	/// Looks up the index of the selected key; on no match the index keeps its earlier value, which
	/// is 0 for a fresh loader.
	/// </summary>
	private void InitLanguageList()
	{
		S_Locals localsScript = S_Locals.instance;
		
		for(int i = 0 ; i < localsScript.languageKeys.Length ; ++i)
		{
			if(selectedLanguageKey.Equals(localsScript.languageKeys[i]))
			{
				selectedLanguageIndex = i;
				break;
			}
		}
		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];

		SetLanguageButtons(localsScript);		

		// Switches S_Locals to the key so the labels below and every later Init step come out in
		// this language.
		localsScript.SetLanguageByKey(selectedLanguageKey);
	
		// false because the value keys are only filled by the Init steps after this one.
		SetLabels(false);

		// Reapplies the font style for the current language to the language name after its text
		// has changed.
		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}

	/// <summary>
	/// Steps one language up; SetLabels(true) is needed here because every value label already has
	/// a key and must be re-translated. Bounds rely on SetLanguageButtons hiding the right button
	/// at the last key.
	/// </summary>
	protected virtual void GoRightLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		++selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		SetLanguageButtons(localsScript);
		
		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
	
	/// <summary>
	/// Mirror of GoRightLanguages one index down; the left button is hidden at index 0.
	/// </summary>
	protected virtual void GoLeftLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		--selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
 		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		SetLanguageButtons(localsScript);

		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
	
	/// <summary>
	/// Checked against the length of languageKeys, so languageNames must be at least as long.
	/// </summary>
	protected void SetLanguageButtons(S_Locals localsScript)
	{
		if(selectedLanguageIndex == localsScript.languageKeys.Length - 1)
		{
			languageRightButton.SetActive(false);
		}
		else
		{
			languageRightButton.SetActive(true);
		}
		
		if(selectedLanguageIndex == 0)
		{
			languageLeftButton.SetActive(false);
		}
		else
		{
			languageLeftButton.SetActive(true);
		}
	}

	/// <summary>
	/// The key is controls followed by the enum's number, for example Xbox, which is 1, gives
	/// controls1.
	/// </summary>
	protected virtual void InitControlsList()
	{
		controlsKey = "controls" + (int)selectedInputType;
		controlsTypeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(controlsKey);
		
		SetControlsButtons();
	}
	
	/// <summary>
	/// Steps the enum by its number; the right button is hidden at the last name, so the cast stays
	/// within Mouse_Keyboard and Xbox.
	/// </summary>
	private void GoRightControls()
	{
		int inputID = (int)selectedInputType;
		++inputID;
		selectedInputType = (InputTypeDisplayName)inputID;
		
		controlsKey = "controls" + inputID.ToString();
		
		controlsTypeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(controlsKey);
		
		SetControlsButtons();
	}
	
	private void GoLeftControls()
	{
		int inputID = (int)selectedInputType;
		--inputID;
		selectedInputType = (InputTypeDisplayName)inputID;
		
		controlsKey = "controls" + inputID.ToString();
		
		controlsTypeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(controlsKey);
		
		SetControlsButtons();
	}
	
	protected virtual void SetControlsButtons()
	{
		int inputID = (int)selectedInputType;
		
		// With two names the last index is 1, so Xbox hides the right button and Mouse_Keyboard
		// hides the left one.
		if(inputID == Enum.GetNames(typeof(InputTypeDisplayName)).Length - 1)
		{
			controlsRightButton.SetActive(false);
		}
		else
		{
			controlsRightButton.SetActive(true);
		}
		
		if(inputID == 0)
		{
			controlsLeftButton.SetActive(false);
		}
		else
		{
			controlsLeftButton.SetActive(true);
		}
	}

	private void InitScreenModeList()
	{	// enough to figure out if it is fullscreen of constained space. and buttons only
		if(fullscreen)
		{
			screenModeKey = "loaderFullscreen";
			screenModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(screenModeKey);
			
			screenLeftButton.SetActive(false);
			screenRightButton.SetActive(true);
		}
		else
		{
			screenModeKey = "loaderWindowed";
			screenModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(screenModeKey);
			
			screenLeftButton.SetActive(true);
			screenRightButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Left always means fullscreen and right windowed, so each press sets the value directly
	/// rather than stepping it.
	/// </summary>
	private void GoLeftScreen()
	{
		fullscreen = true;
		
		screenModeKey = "loaderFullscreen";
		screenModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(screenModeKey);
		
		screenLeftButton.SetActive(false);
		screenRightButton.SetActive(true);
	}
	

	private void GoRightScreen()
	{
		fullscreen = false;
		
		screenModeKey = "loaderWindowed";
		screenModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(screenModeKey);
		
		screenLeftButton.SetActive(true);
		screenRightButton.SetActive(false);
	}

	/// <summary>
	/// Setting up the quality row is the same work as a quality step, so it delegates.
	/// </summary>
	private void InitQualityList()
	{
		SetQualityButtons();
	}
	
	/// <summary>
	/// Builds the label key from the level, for example level 2 gives loaderQuality2, and sets the
	/// button ends from 0 and the last entry of QualitySettings.names.
	/// </summary>
	protected virtual void SetQualityButtons()
	{
		qualityModeKey = "loaderQuality" + qualitySetting;
		qualityModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(qualityModeKey);
		
		// Level 0 switches effects off and middle levels switch them on; the top level leaves
		// graphicEffects as it was.
		if(qualitySetting == 0)
		{
			qualityLeftButton.SetActive(false);
			qualityRightButton.SetActive(true);

			settingsScript.graphicEffects = false;
		}
		else if(qualitySetting + 1 == QualitySettings.names.Length)
		{
			qualityLeftButton.SetActive(true);
			qualityRightButton.SetActive(false);
		}
		else
		{
			qualityLeftButton.SetActive(true);
			qualityRightButton.SetActive(true);

			settingsScript.graphicEffects = true;
		}
		
		// Applies the level at once so the vSync, AA and texture reads below see its values.
		QualitySettings.SetQualityLevel(qualitySetting, true);
		
		bool setValuesFromQualitySetting = true;

		// Above level 2 the menu's own held values are kept instead of the level's, so moving to
		// the custom level keeps the user's choices.
		if(qualitySetting > 2)
		{
			setValuesFromQualitySetting = false;
		}
		
		InitVSync(setValuesFromQualitySetting);
		InitAA(setValuesFromQualitySetting);
		InitTextures(setValuesFromQualitySetting);
		// Called last so the effects row reflects graphicEffects as changed above.
		InitEffectsList();
	}
	
	/// <summary>
	/// No bounds check here; the left button is hidden at 0 and the right one at the last level.
	/// </summary>
	protected virtual void GoLeftQuality()
	{
		--qualitySetting;
		
		SetQualityButtons();
	}

	protected virtual void GoRightQuality()
	{
		++qualitySetting;

		SetQualityButtons();
	}

	/// <summary>
	/// true copies the current level's value; false keeps the held value and only refreshes the
	/// label.
	/// </summary>
	private void InitVSync(bool setFromQualitySetting)
	{
		if(setFromQualitySetting)
		{
			vSyncCount = QualitySettings.vSyncCount;
		}
		
		SetVSyncButtons();
	}
	
	private void SetVSyncButtons()
	{
		// Keys vSync0 to vSync2; 0 hides the left button and 2 the right one.
		vSyncModeKey = "vSync" + vSyncCount;
		vSyncModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(vSyncModeKey);
		
		if(vSyncCount == 0)
		{
			vSyncLeftButton.SetActive(false);
			vSyncRightButton.SetActive(true);
		}
		else if(vSyncCount == 2)
		{
			vSyncLeftButton.SetActive(true);
			vSyncRightButton.SetActive(false);
		}
		else
		{
			vSyncLeftButton.SetActive(true);
			vSyncRightButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Changing vSync moves the menu to custom level 3; anti-aliasing and texture limit are
	/// captured from the current level first, because SetQualityLevel(3) loads level 3's own
	/// values, and all three are written back after the step.
	/// </summary>
	private void GoLeftVSync()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			antiAliasing = QualitySettings.antiAliasing;
			texturesLevel = QualitySettings.masterTextureLimit;
			
			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			// Refreshes the quality label and buttons; at level 3 the held values are kept and
			// only their labels redrawn.
			SetQualityButtons();
		}
		
		--vSyncCount;
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;
		
		SetVSyncButtons();
	}
	
	/// <summary>
	/// Example: at level 1 with AA 2, texture limit 0 and vSync 1, pressing right captures 2 and 0,
	/// switches to level 3, sets vSync to 2, writes all three to QualitySettings and hides the
	/// right button.
	/// </summary>
	private void GoRightVSync()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			antiAliasing = QualitySettings.antiAliasing;
			texturesLevel = QualitySettings.masterTextureLimit;

			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		++vSyncCount;
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		SetVSyncButtons();
	}

	private void InitAA(bool setFromQualitySetting)
	{
		if(setFromQualitySetting)
		{
			antiAliasing = QualitySettings.antiAliasing;
		}
		
		SetAAButtons();
	}
	
	/// <summary>
	/// Key aa0, aa2, aa4 or aa8; 0 and 8 are the ends of the row.
	/// </summary>
	private void SetAAButtons()
	{
		antiAliasingModeKey = "aa" + antiAliasing;
		antiAliasingModeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(antiAliasingModeKey);
		
		if(antiAliasing == 0)
		{
			antiAliasingLeftButton.SetActive(false);
			antiAliasingRightButton.SetActive(true);
		}
		else if(antiAliasing == 8)
		{
			antiAliasingLeftButton.SetActive(true);
			antiAliasingRightButton.SetActive(false);
		}
		else
		{
			antiAliasingLeftButton.SetActive(true);
			antiAliasingRightButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Halving steps 8 to 4 to 2, and 2 halves to 1, which is mapped to 0 so off is reached; like
	/// the vSync row it first captures the other two values and moves to level 3.
	/// </summary>
	private void GoLeftAA()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;	
			texturesLevel = QualitySettings.masterTextureLimit;
			
			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		antiAliasing /= 2;
		if(antiAliasing == 1)
		{
			antiAliasing = 0;
		}
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		SetAAButtons();
	}
	
	/// <summary>
	/// Doubling 0 would stay 0, so off jumps straight to 2, and from there 4 and 8.
	/// </summary>
	private void GoRightAA()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;
			texturesLevel = QualitySettings.masterTextureLimit;
			
			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		if(antiAliasing == 0)
		{
			antiAliasing = 2;
		}
		else
		{
			antiAliasing *= 2;
		}
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		SetAAButtons();
	}

	private void InitTextures(bool setFromQualitySetting)
	{
		if(setFromQualitySetting)
		{
			texturesLevel = QualitySettings.masterTextureLimit;
		}
		
		SetTextureButtons();
	}
	
	/// <summary>
	/// Level 3 gives the smallest textures and hides the left button; 0 is full size and hides the
	/// right one, so left lowers texture quality.
	/// </summary>
	private void SetTextureButtons()
	{
		texturesModeKey = "textures" + texturesLevel;
		textureResTextMesh.text = S_Locals.instance.GetCurrentLanguageString(texturesModeKey);
		
		if(texturesLevel == 3)
		{
			texturesLeftButton.SetActive(false);
			texturesRightButton.SetActive(true);
		}
		else if(texturesLevel == 0)
		{
			texturesLeftButton.SetActive(true);
			texturesRightButton.SetActive(false);
		}
		else
		{
			texturesLeftButton.SetActive(true);
			texturesRightButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Left raises the limit by one, dropping one more mip level, after the same capture and move
	/// to level 3 as the other custom rows.
	/// </summary>
	private void GoLeftTextures()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;
			antiAliasing = QualitySettings.antiAliasing;
			
			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		++texturesLevel;
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		SetTextureButtons();
	}
	
	/// <summary>
	/// Right lowers the limit by one, toward full texture size.
	/// </summary>
	private void GoRightTextures()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;
			antiAliasing = QualitySettings.antiAliasing;
			
			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		--texturesLevel;
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;
		
		SetTextureButtons();
	}

	/// <summary>
	/// Reads graphicEffects, which SetQualityButtons or the effects buttons set; off is the left
	/// end.
	/// </summary>
	private void InitEffectsList()
	{
		if(!settingsScript.graphicEffects)
		{
			effectsModeKey = "loaderEffectsOff";
			effectsTextMesh.text = S_Locals.instance.GetCurrentLanguageString(effectsModeKey);
			
			effectsLeftButton.SetActive(false);
			effectsRightButton.SetActive(true);
		}
		else
		{
			effectsModeKey = "loaderEffectsOn";
			effectsTextMesh.text = S_Locals.instance.GetCurrentLanguageString(effectsModeKey);
			
			effectsLeftButton.SetActive(true);
			effectsRightButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Effects are not a QualitySettings value, yet toggling them still moves the menu to level 3
	/// and writes back all three held values.
	/// </summary>
	private void GoLeftEffects()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;
			antiAliasing = QualitySettings.antiAliasing;
			texturesLevel = QualitySettings.masterTextureLimit;

			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		settingsScript.graphicEffects = false;
		
		effectsTextMesh.text = S_Locals.instance.GetCurrentLanguageString("loaderEffectsOff");
		
		effectsLeftButton.SetActive(false);
		effectsRightButton.SetActive(true);
	}
	
	private void GoRightEffects()
	{
		if(QualitySettings.GetQualityLevel() != 3)
		{
			vSyncCount = QualitySettings.vSyncCount;
			antiAliasing = QualitySettings.antiAliasing;
			texturesLevel = QualitySettings.masterTextureLimit;

			qualitySetting = 3;
			QualitySettings.SetQualityLevel(qualitySetting, true);
			
			SetQualityButtons();
		}
		
		QualitySettings.vSyncCount = vSyncCount;

		QualitySettings.antiAliasing = antiAliasing;
		QualitySettings.masterTextureLimit = texturesLevel;

		settingsScript.graphicEffects = true;
		effectsTextMesh.text = S_Locals.instance.GetCurrentLanguageString("loaderEffectsOn");
		
		effectsLeftButton.SetActive(true);
		effectsRightButton.SetActive(false);
	}

	public void SetSettings(	string languageKey, string quality, string screenMode,
								string resolutionWidth, string resolutionHeight, 
								string inputType)
	{	// starts from s_settings and has here to make settings from it visual and interactible
		// Each invalid field resets only itself through SetDefaultSettings with a single flag and
		// init false; valid fields are kept as parsed.
		if(S_Locals.instance.IsThereLanguageOfKey(languageKey))
		{
			selectedLanguageKey = languageKey;
		}
		else
		{
			SetDefaultSettings(	false,
								true, false, false, false, false);
		}
		
		int qualitySettingInt;
		if(!Int32.TryParse(quality, out qualitySettingInt))
		{
			SetDefaultSettings(	false,
								false, true, false, false, false);
		}
		else
		{
			// The range is 0 to one less than the number of quality levels; for example with four
			// levels, 4 or -1 falls back to the default.
			if(qualitySettingInt < 0 || qualitySettingInt > QualitySettings.names.Length - 1)
			{
				SetDefaultSettings(	false,
									false, true, false, false, false);
			}
			else
			{
				qualitySetting = qualitySettingInt;
			}
		}
		
		int resolutionWidthInt;
		int resolutionHeightInt;
		if(!Int32.TryParse(resolutionWidth, out resolutionWidthInt) || !Int32.TryParse(resolutionHeight, out resolutionHeightInt))
		{
			SetDefaultSettings(	false,
								false, false, true, false, false);
		}
		else
		{
			// No break, so a later matching entry wins; an unmatched size leaves the -100 sentinel
			// from Awake in place.
			foreach(var r in supportedResolutions)
			{
				if(r.width == resolutionWidthInt && r.height == resolutionHeightInt)
				{
					selectedResolution = r;
				}
			}
			
			// A negative width means nothing matched, so the last supported resolution is used
			// instead.
			if(selectedResolution.width < 0)
			{
				SetDefaultSettings(	false,
									false, false, true, false, false);
			}
		}
		
		
		// TryParse accepts True or False in any letter case; on failure it writes false, and the
		// default then sets fullscreen back to true.
		if(!Boolean.TryParse(screenMode, out fullscreen))
		{
			SetDefaultSettings(	false,
								false, false, false, true, false);
		}
		
		// Only the exact strings mouse and xbox, as written on launch, are accepted.
		if(!inputType.Equals("mouse") && !inputType.Equals("xbox"))
		{
			SetDefaultSettings(	false,
								false, false, false, false, true);
		}
		else
		{
			if(inputType.Equals("mouse"))
			{
				selectedInputType = InputTypeDisplayName.Mouse_Keyboard;
			}
			else
			{
				selectedInputType = InputTypeDisplayName.Xbox;
			}
		}
		
		// Every field is now set, so the rows can be built.
		Init();
	}

	/// <summary>
	/// Each flag resets one field, and with init true the rows are rebuilt afterwards. Defaults are
	/// the S_Locals default language, quality 0 when CheckForLowQuality returns true and otherwise
	/// 1, the last supported resolution, fullscreen, and mouse and keyboard.
	/// </summary>
	public void SetDefaultSettings(	bool init,
									bool setDefaultLanguage = true, bool setDefaultQuality = true,
									bool setDefaultResolution = true, bool setDefaultScreenMode = true, bool setDefaultInput = true)
	{
		if(setDefaultLanguage)
		{
			selectedLanguageKey = S_Locals.instance.GetDefaultLanguage();
		}
		
		if(setDefaultQuality)
		{
			if(settingsScript.CheckForLowQuality())
			{
				qualitySetting = 0;
			}
			else
			{
				qualitySetting = 1;
			}
		}
		
		if(setDefaultResolution)
		{
			selectedResolution = supportedResolutions[supportedResolutions.Length - 1];
		}
		
		if(setDefaultScreenMode)
		{
			fullscreen = true;
		}

		if(setDefaultInput)
		{
			selectedInputType = InputTypeDisplayName.Mouse_Keyboard;
		}

		if(init)
		{
			Init();
		}
	}
	
	/// <summary>
	/// Returns the last entry as width and height; an empty list throws IndexOutOfRangeException.
	/// </summary>
	public Vector2 GetHighestSupportedResolution()
	{
		return new Vector2(	supportedResolutions[supportedResolutions.Length - 1].width, supportedResolutions[supportedResolutions.Length - 1].height);
	}

	/// <summary>
	/// Returns the loader stored by the first Awake, or null before any has run.
	/// </summary>
	public static S_Loader instance()
	{
		return Instance;
	}
}
