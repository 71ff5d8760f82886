using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Stores user data in a "User Data" folder next to the game's data folder, rather than in
/// Documents.
/// </summary>
public class S_Settings_Steam : S_Settings 
{
	protected override void SetDirectories()
	{
		// MAIN DIRECTORY
		mainDirectory = Application.dataPath;
		mainDirectory = System.IO.Directory.GetParent(mainDirectory).FullName;
		// Normalizes to Windows separators before Path.Combine is used below.
		mainDirectory = mainDirectory.Replace('/', '\\');
		
		// GAME DIRECTORY
		gameDirectory = Path.Combine(mainDirectory, "User Data");
		
		// CUSTOM LEVELS
		levelEditorDirectory = Path.Combine(gameDirectory, "Custom Levels");
		
		// SCREENSHOT
		screenshotsDirectory = Path.Combine(gameDirectory, "Screenshots"); 
		
		// SETTINGS FILE
		filePath = Path.Combine(gameDirectory, "settings.xml");
	
		// SAVE FILE
		saveFilePath = Path.Combine(gameDirectory, saveFileName);
	}
	
	protected override void LoadSettingsFromXMLFile()
	{
		// Check if our XML file exists on this machine
		if (System.IO.File.Exists(filePath))
		{
			// Load the existing file if it does exist
			LoadExistingFile(filePath);
		}
		else
		{
			// Get the highest supported resolution for the current monitor
			Vector2 tempHighestResolution = loaderScript.GetHighestSupportedResolution();

			// graphic effects
			graphicEffects = true;
			
			// Unlike the base class, fullscreen is always written as "true" for a new file.
			loaderScript.SetDefaultSettings(true, true, true, true, true, true);

			// Save it to the default path
			SaveSettingsToXMLFile(
				loaderScript.selectedLanguageKey,
				loaderScript.qualitySetting.ToString(), 
				"true",
				tempHighestResolution.x.ToString(),
				tempHighestResolution.y.ToString(),	
				"mouse");
		}
	}
	
	/// <summary>
	/// Waits until saves have loaded, then moves custom levels out of "User Data" under the given
	/// folder and into the current custom levels folder.
	/// </summary>
	IEnumerator WaitForSaveLoad(string directoryToDelete)
	{
		while(!S_SaveManager.instance.saveLoaded)
		{
			yield return new WaitForEndOfFrame(); 
		}
		
		directoryToDelete = Path.Combine(directoryToDelete, "User Data"); 
		
		string customLevelsDir = Path.Combine(directoryToDelete, "Custom Levels");
		string[] customLevels = Directory.GetFiles(customLevelsDir);
		
		string[] separators = new string[]{"/", "\\"};
		foreach(string fileName in customLevels)
		{
			// Splitting on both separators gives the bare file name, which is the last part.
			string[] seperatedParts = fileName.Split(separators, System.StringSplitOptions.None);
			File.Move(fileName, Path.Combine(levelEditorDirectory, seperatedParts[seperatedParts.Length-1])); 
		} 
		
		// Directory.Delete without recursion throws if anything other than the moved files
		// remains.
		Directory.Delete(customLevelsDir);
		Directory.Delete(directoryToDelete);
	}
}
