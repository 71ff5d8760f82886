using UnityEngine;

/// <summary>
/// Uses the roaming AppData folder instead of Documents.
/// </summary>
public class S_Settings_Casual : S_Settings
{	
	/// <summary>
	/// Concatenating paths with separators at both ends yields doubled backslashes, which Windows
	/// accepts.
	/// </summary>
	protected override void SetDirectories()
	{
		// MAIN DIRECTORY
		mainDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\MiriZa\\";
	
		// GAME DIRECTORY
		gameDirectory = mainDirectory + "\\MouseCraft\\";
	
		// CUSTOM LEVELS
		levelEditorDirectory = gameDirectory + "\\Custom Levels\\";
	
		// SCREENSHOT
		screenshotsDirectory = levelEditorDirectory; 
		
		// SETTINGS FILE
		filePath = gameDirectory + "settings.xml";
		
		// SAVE FILE
		saveFilePath = gameDirectory + saveFileName;
	}
}
