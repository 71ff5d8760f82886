/*
 * Settings for Xbox, which set the Xbox input type, keep every file path under
 * Application.persistentDataPath and leave the resolution, quality levels and settings file
 * untouched. Because the XML loading override is empty, base.Start reads no settings file.
 * ApplySettings then turns graphic effects on and sets up tutorials and tips for that input type.
 */
using UnityEngine;
using System.Xml;

public class S_Settings_Xbox : S_Settings 
{
	protected override void Awake ()
	{
		// Set here so LoadTips in ApplySettings receives the Xbox input type.
		inputType = S_InputManager.InputType.Xbox;
		
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		ApplySettings();
	}
	
	protected override void SetDirectories()
	{
		// XBox doesn't allow access to documents
		
		// MAIN DIRECTORY
		mainDirectory = Application.persistentDataPath;
		
		// GAME DIRECTORY
		gameDirectory = mainDirectory;
		
		// CUSTOM LEVELS
		levelEditorDirectory = System.IO.Path.Combine(mainDirectory, "CustomLevels");
		
		// SCREENSHOT
		screenshotsDirectory = Application.persistentDataPath; 
		
		// SETTINGS FILE
		filePath = System.IO.Path.Combine(mainDirectory, "settings.xml");
		
		// SAVE FILE
		saveFilePath = System.IO.Path.Combine(mainDirectory, "save.xml");
	}
	
	/// <summary>
	/// Empty, so the screen resolution is never forced to 700 by 600.
	/// </summary>
	protected override void SetInitialResolution()
	{
	}

	private void ApplySettings()
	{
		// effects
		graphicEffects = true;
		
		S_Locals.instance.InstantiateTutorialManager();
		
		S_Locals.instance.LoadTips(inputType);
	}
	
	protected override void LoadQualitySettingsFromXml(ref string quality, XmlDocument xmlDoc, ref XmlNode setting)
	{
	}

	/// <summary>
	/// Empty, so no settings file is read or created and the volumes and toggles keep their field
	/// defaults.
	/// </summary>
	protected override void LoadSettingsFromXMLFile()
	{
	}
}
