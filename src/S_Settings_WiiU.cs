using UnityEngine;
using System.Xml;
using System.IO;

/// <summary>
/// Console variant that stores data in persistentDataPath and skips both the start-up window size
/// and XML loading.
/// </summary>
public class S_Settings_WiiU : S_Settings 
{	
	protected override void Awake ()
	{
		inputType = S_InputManager.InputType.Xbox;
		
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();

		// With no launcher to do it, the tutorials and the pad's tips are set up here, as on Xbox.
		S_Locals.instance.InstantiateTutorialManager();
		S_Locals.instance.LoadTips(inputType);
	}

	protected override void SetDirectories()
	{
		// WiiU doesn't allow access to documents
		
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
	
	protected override void SetInitialResolution()
	{
	}

	protected override void LoadQualitySettingsFromXml(ref string quality, XmlDocument xmlDoc, ref XmlNode setting)
	{
	}

	/// <summary>
	/// Empty, so no settings file is read or created, and fields keep their inspector values.
	/// </summary>
	protected override void LoadSettingsFromXMLFile()
	{
	}
}
