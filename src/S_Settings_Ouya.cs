using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Console variant: it keeps data in persistentDataPath, skips the start-up window size, forces the
/// Xbox input type, and sets fullscreen resolution by aspect ratio.
/// </summary>
public class S_Settings_Ouya : S_Settings 
{
	protected override void Awake ()
	{
		// Must be set before base.Awake, because LoadLanguageSettings later loads tips for this
		// input type.
		inputType = S_InputManager.InputType.Xbox;
		
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start ();

		// Runs after base.Start has loaded or created the settings file, and overrides any
		// resolution from it.
		ApplySettings();
	}
	
	protected override void SetDirectories()
	{
		// OUYA doesn't allow access to documents
		
		// MAIN DIRECTORY
		mainDirectory = Application.persistentDataPath;
		
		// GAME DIRECTORY
		gameDirectory = mainDirectory;
		
		// CUSTOM LEVELS
		levelEditorDirectory = Path.Combine(mainDirectory, "CustomLevels");

		// SCREENSHOT
		screenshotsDirectory = Application.persistentDataPath; 

		// SETTINGS FILE
		filePath = Path.Combine(mainDirectory, "settings.xml");

		// SAVE FILE
		saveFilePath = Path.Combine(mainDirectory, "save.xml");
	}
	
	public override string GetScreenshotPathForWrite(string screenshotFileName)
	{
		// Screenshots are written by bare file name, while reads still go through
		// persistentDataPath.
		return screenshotFileName;
	}

	protected override void SetInitialResolution()
	{
	}

	private void ApplySettings()
	{
		// effects
		graphicEffects = true;
		
		// resolution
		switch(S_GUIManager.instance().gameRatio)
		{
			// Width is fixed at 1280 and the height follows the ratio: 800 for 16:10, 960 for 4:3,
			// 720 for 16:9 or any other value.
			case S_GUIManager.aspectRatio.ratio_16_10:
			Screen.SetResolution(1280, 800, true);
			break;
			
			case S_GUIManager.aspectRatio.ratio_4_3:
			Screen.SetResolution(1280, 960, true);
			break;
			
			case S_GUIManager.aspectRatio.ratio_16_9:
			default:
			Screen.SetResolution(1280, 720, true);
			break;
		}
			
		StartCoroutine(HideCursor());
	}
	
	private IEnumerator HideCursor()
	{
		// Only waits one frame and does nothing else.
		yield return null;
	}
	
	protected override void LoadLanguageSettings(string languageKey)
	{
		S_Locals.instance.SetLanguageByKey(languageKey);
		S_Locals.instance.InstantiateTutorialManager();
		
		S_Locals.instance.LoadTips(inputType);
	}
	
	/// <summary>
	/// Empty, so quality stays empty on load and no custom quality values are applied.
	/// </summary>
	protected override void LoadQualitySettingsFromXml(ref string quality, XmlDocument xmlDoc, ref XmlNode setting)
	{
	}
	
	protected override void LoadSettingsFromXMLFile()
	{
		// Check if our XML file exists on this machine
		if (System.IO.File.Exists(filePath))
		{
			Debug.Log("LOGGING: FILE EXISTS");
			// Load the existing file if it does exist
			LoadExistingFile(filePath);
		}
		else
		{
			Debug.Log("LOGGING: NO FILE");
			int width = Screen.currentResolution.width;
			int height = Screen.currentResolution.height;
			
			// Use default language if not set in settings file
			string languageKey = S_Locals.instance.GetDefaultLanguage();
			
			// Save it to the default path
			SaveSettingsToXMLFile(
				languageKey,
				"0", 
				"true",
				width.ToString(),
				height.ToString(),
				"xbox");
			
			// Needed because the no-file path never goes through LoadExistingFile, which is what
			// normally calls this.
			LoadLanguageSettings(languageKey);
		}
	}
}
