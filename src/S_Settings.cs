using UnityEngine;
using System.Xml;
using System.IO;
using System.ComponentModel; // to open finder
using System.Diagnostics; //to open finder
using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// Singleton settings holder that survives scene loads. Platform subclasses override the folder
/// layout, start-up resolution and XML loading, while the file format is defined here.
/// </summary>
public class S_Settings : MonoBehaviour
{
	// DO NOT MODIFY THESE! These are just unique apps instance so we modify everything in one place
	public string logoSceneName = "logo";
	public string menuSceneName = "menu";
	
	/// <summary>
	///	Stores a references to the default path where we store our settings
	/// </summary>
	[HideInInspector]
	public string filePath = string.Empty;
	
	/// <summary>
	/// UNUSED -  Returns wether the game is currently in fullscreen mode or not
	/// </summary>
	private bool p_fullScreen;

	/// <summary>
	/// UNUSED - The current resolution we are running the game in
	/// </summary>
	private Vector2 p_resolution;

	/// <summary>
	/// Will store our loader script that we are using for our loading screen
	/// </summary>
	public S_Loader loaderScript;
	
	/// <summary>
	/// Stores our generic menu.
	/// </summary>
	public GameObject menuGUIPrefab;
	
	/// <summary>
	/// The save file path.
	/// </summary>
	[HideInInspector]
	public string saveFileName = "save.xml";

	
	/// <summary>
	/// SAVE FILE PATHS:
	/// Windows - C:\Users\<yourPCUserName>\My Documents\MiriZa\MouseCraft\save.xml
	/// </summary>
	[HideInInspector]
	public string mainDirectory;
	
	[HideInInspector]
	public string gameDirectory;
	
	[HideInInspector]
	public string levelEditorDirectory;
	
	[HideInInspector]
	public string screenshotsDirectory;
	
	[HideInInspector]
	public string saveFilePath;
	
	/// <summary>
	/// Stores all the instance values of S_Settings
	/// </summary>
	public static S_Settings Instance;
	
	/// <summary>
	/// True if the player has an internet connection, false otherwise.
	/// </summary>
	[HideInInspector]
	public bool internetConnectionAvailable;
	
	public bool tooltipsDisabled;
	
	[HideInInspector]
	public bool tutorialsDisabled;
	
	/// <summary>
	/// The input type.
	/// </summary>
	public S_InputManager.InputType inputType;
	
	/// <summary>
	/// The values are 0 to 1, with floats in between.
	/// </summary>
	public float sfxVolume = 0.6f;

	public float musicVolume = 0.6f;
	
	[HideInInspector]
	public bool graphicEffects = true;
	
	public bool useFFmpegVideos = true;
	
    #region UNITY_EVENTS
	/// <summary>
	/// Awake method that is called before Start. It is used to determine the directories
	/// and to create the custom levels and screenshots folders if they are missing
	/// </summary>
	protected virtual void Awake()
	{
		// A second copy destroys its GameObject and stops here, leaving the screen and folders as
		// the first set them.
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			Instance = this;
			internetConnectionAvailable = false;
		}
		
		// Runs before SetDirectories, so an override here cannot depend on the directory fields.
		SetInitialResolution();
	
		// Paths must be set before the directory checks below and before Start reads filePath.
		SetDirectories();

		// CreateDirectory also creates missing parent folders, so the main and game folders exist
		// after this step.
		if(!System.IO.Directory.Exists(levelEditorDirectory))
		{
			System.IO.Directory.CreateDirectory(levelEditorDirectory);
		}
		
		if(!System.IO.Directory.Exists(screenshotsDirectory))
		{
			System.IO.Directory.CreateDirectory(screenshotsDirectory);
		}
		
		// Overwrites any value set in the inspector, so videos are always on after Awake.
		useFFmpegVideos = true;
	}
	
	protected virtual void SetInitialResolution()
	{
		Screen.SetResolution(700,600,false);
	}

	/// <summary>
	/// The default layout sits under the user's Documents folder. The settings file and the save
	/// file share the game folder, and screenshots go into the custom levels folder.
	/// </summary>
	protected virtual void SetDirectories()
	{
		// MAIN DIRECTORY
		mainDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\MiriZa\\";
		
		// GAME DIRECTORY
		gameDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\MiriZa\\MouseCraft\\";
		
		// CUSTOM LEVELS
		levelEditorDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\MiriZa\\MouseCraft\\Custom Levels\\";
	
		// SCREENSHOT
		screenshotsDirectory = levelEditorDirectory;
		
		// SETTINGS FILE
		filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\MiriZa\\MouseCraft\\settings.xml";
		
		// SAVE FILE
		saveFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\MiriZa\\MouseCraft\\" + saveFileName;
	}

    protected virtual void Start()
    {
		// Wipes all PlayerPrefs on every start. Settings are expected to persist only through the
		// XML file.
		PlayerPrefs.DeleteAll();
		// Called in Start rather than Awake, so a duplicate destroyed in Awake is never marked.
		DontDestroyOnLoad(this.gameObject);
		
		/// Check if our XML file exists on this machine
		LoadSettingsFromXMLFile();
    }
    #endregion

    /// <summary>
    /// Method that loads the settings from a given xml file.
    /// </summary>
    protected virtual void LoadSettingsFromXMLFile()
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
			
			graphicEffects = true;
			
			// Defaults must be applied to the loader before its language, quality and fullscreen
			// values are read for the new file.
			loaderScript.SetDefaultSettings(true, true, true, true, true, true);

			// Save it to the default path
			SaveSettingsToXMLFile(
				loaderScript.selectedLanguageKey,
				loaderScript.qualitySetting.ToString(), 
				loaderScript.fullscreen.ToString(),
				tempHighestResolution.x.ToString(),
				tempHighestResolution.y.ToString(),
				"mouse");
		}
	}
	
	/// <summary>
	/// Returns true if our system is on low specs
	/// </summary>
	/// <returns><c>true</c>, if for low quality was checked, <c>false</c> otherwise.</returns>
	public bool CheckForLowQuality()
	{
		// Low memory
		if (SystemInfo.systemMemorySize < 1000)
		{
			// The thresholds are in megabytes, as reported by SystemInfo. Any single check failing
			// marks the machine as low spec.
			return true;
		}
		// Low GPU
		if (SystemInfo.graphicsMemorySize < 500)
		{
			return true;
		}
		// Shader level
		if( SystemInfo.graphicsShaderLevel < 3 )
		{
			return true;
		}
		// Core count
		if(SystemInfo.processorCount < 2)
		{
			return true;		
		}

		return false;
	}
	
	
	/// <summary>
	/// Loads the existing file.
	/// </summary>
	/// <param name='pathOfFileToLoad'>
	/// Path of file to load.
	/// </param>
	protected void LoadExistingFile(string pathOfFileToLoad)
	{
		// ivars
		string tempLanguageKey = string.Empty;
		string tempQuality = string.Empty;
		string tempScreenMode = string.Empty;
		string tempResolutionWidth = string.Empty;
		string tempResolutionHeight = string.Empty;
		string tempInputType = string.Empty;

		// get values from Xml fil
		XmlDocument tempXmlDocument = new XmlDocument();
		// A null resolver stops the document from fetching external DTDs or entities while
		// loading.
		tempXmlDocument.XmlResolver = null;
		tempXmlDocument.Load(pathOfFileToLoad);
		
		// Indexing [0] on an empty node list returns null rather than throwing, so a missing tag
		// is handled by the null checks.
		XmlNode tempXmlSetting = tempXmlDocument.GetElementsByTagName("languageKey")[0];
		XmlAttributeCollection resolutionList;
		
		// check is language setting not null
		if (tempXmlSetting != null)
		{
			tempLanguageKey = tempXmlSetting.InnerText;
			tempXmlSetting = null;
		}
		else
		{
			// Use default language if not set in settings file
			tempLanguageKey = S_Locals.instance.GetDefaultLanguage();
		}
		// Language is applied right away, before the other values are read, and uses the default
		// key when the tag is absent.
		LoadLanguageSettings(tempLanguageKey);
		
		// input type
		tempXmlSetting = tempXmlDocument.GetElementsByTagName("inputType")[0];
		if(tempXmlSetting != null)
		{
			tempInputType = tempXmlSetting.InnerText;
		}
		
		// This hook may leave tempQuality empty. Subclasses that skip it pass an empty quality to
		// the loader.
		LoadQualitySettingsFromXml(ref tempQuality, tempXmlDocument, ref tempXmlSetting);
		
		tempXmlSetting = tempXmlDocument.GetElementsByTagName("screenMode")[0];
		if (tempXmlSetting != null)
		{
			tempScreenMode = tempXmlSetting.InnerText;
		}
		tempXmlSetting = null;
			
		tempXmlSetting = tempXmlDocument.GetElementsByTagName("resolution")[0];
		if (tempXmlSetting != null)
		{	
			resolutionList = tempXmlSetting.Attributes;
			// The attributes are read by position, not by name: the first is the width and the
			// second the height, matching the order they are written in SaveSettingsToXMLFile.
			tempResolutionWidth = resolutionList[0].Value;
			tempResolutionHeight = resolutionList[1].Value;
		}
		tempXmlSetting = null;
			
		tempXmlSetting = tempXmlDocument.GetElementsByTagName("tooltipsDisabled")[0];

		if (tempXmlSetting != null)
		{
			// bool.Parse throws on text other than True or False, ignoring case. A hand-edited
			// value aborts the whole load.
			tooltipsDisabled = bool.Parse(tempXmlSetting.InnerText);
		}
		tempXmlSetting = null;

		tempXmlSetting = tempXmlDocument.GetElementsByTagName("tutorialsDisabled")[0];

		if (tempXmlSetting != null)
		{
			tutorialsDisabled = bool.Parse(tempXmlSetting.InnerText);
		}
		tempXmlSetting = null;

		tempXmlSetting = tempXmlDocument.GetElementsByTagName("sfxVolume")[0];
		if (tempXmlSetting != null)
		{
			// float.Parse uses the current culture, and the value was written with ToString in the
			// current culture. A file moved between cultures with different decimal separators may
			// misread or throw.
			sfxVolume = float.Parse(tempXmlSetting.InnerText);
		}
		tempXmlSetting = null;

		tempXmlSetting = tempXmlDocument.GetElementsByTagName("musicVolume")[0];
		if (tempXmlSetting != null)
		{
			musicVolume = float.Parse(tempXmlSetting.InnerText);
		}
		tempXmlSetting = null;

		// Set current settings back on loader script
		if (loaderScript != null) 
			loaderScript.SetSettings(
				tempLanguageKey, 
				tempQuality, 
				tempScreenMode, 
				tempResolutionWidth, 
				tempResolutionHeight, 
				tempInputType
				);
	}
	
	protected virtual void LoadLanguageSettings(string languageKey)
	{
		
	}
	
	/// <summary>
	/// The effects and hardware values are read only when quality is "3". Any other level leaves
	/// QualitySettings untouched.
	/// </summary>
	protected virtual void LoadQualitySettingsFromXml(ref string quality, XmlDocument xmlDoc, ref XmlNode setting)
	{
		setting = xmlDoc.GetElementsByTagName("quality")[0];
		if (setting != null)
		{
			quality = setting.InnerText;
			
			// '3' is custom index in the loader
			if(quality.Equals("3"))
			{
				// set to custom level
				QualitySettings.SetQualityLevel(3,false);
				setting = null;
				
				// get effects on or off
				setting = xmlDoc.GetElementsByTagName("effects")[0];
				// These sub-tags are dereferenced without a null check, so quality "3" expects the
				// file written by SaveCustomSettingsToXMLFile.
				if(!bool.TryParse(setting.InnerText, out graphicEffects))
				{
					graphicEffects = true;
				}
				setting = null;

				// get texture resolution
				int tempValue = 0;
				setting = xmlDoc.GetElementsByTagName("textureRes")[0];
				if(!int.TryParse(setting.InnerText, out tempValue))
				{
					// Text that does not parse falls back to full-resolution textures (limit 0),
					// vsync on every frame (1) and 2x anti-aliasing.
					QualitySettings.masterTextureLimit = 0;
				}
				else
				{
					QualitySettings.masterTextureLimit = tempValue;
				}
				setting = null;

				// get vsync count
				setting = xmlDoc.GetElementsByTagName("vSync")[0];

				if(!int.TryParse(setting.InnerText, out tempValue))
				{
					QualitySettings.vSyncCount = 1;
				}
				else
				{
					QualitySettings.vSyncCount = tempValue;
				}
				setting = null;

				// get anti aliasing
				setting = xmlDoc.GetElementsByTagName("antiAliasing")[0];
				if(!int.TryParse(setting.InnerText, out tempValue))
				{
					QualitySettings.antiAliasing = 2;
				}
				else
				{
					QualitySettings.antiAliasing = tempValue;
				}
				setting = null;

			}
		}
		setting = null;
	}
	
	protected virtual void ApplySettings
	(
		string languageKey, 
		string quality, 
		string screenMode, 
		string resolutionWidth,
		string resolutionHeight,
		string inputTypeString
	)
	{
		
	}
	
	/// <summary>
	/// Saves the language to XM file.
	/// </summary>
	/// <param name='languageKey'>
	/// Language key.
	/// </param>
	public void SaveLanguageToXMLFile(string languageKey)
	{
		// Check if our XML file exists on this machine
		if (System.IO.File.Exists(filePath))
		{
			//Create an xml document in memory.
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			
			//Load our document in memory from our file path.
			xmlDocument.Load(filePath);
			
			//Get the root element of our XML file
			XmlElement xmlRootElement = xmlDocument.DocumentElement;
			
			// Only an existing languageKey element is updated. A file without one is left
			// unchanged and only logged.
			XmlNode languageSettings = xmlRootElement.GetElementsByTagName("languageKey")[0];
			if (languageSettings != null)
			{
				languageSettings.InnerText = languageKey;					
				
				xmlDocument.Save(filePath);
			}
			else
			{
				Debug.Log("LanguageElement is null");
			}
		}
		else
		{
			Debug.LogWarning("NO SAVE FILE - NOT SAVING LANGUAGE!");
			return;
		}
	}
	
	/// <summary>
	/// Saves the params to XM file.
	/// </summary>
	/// <param name='languageKey'>
	/// Language key.
	/// </param>
	/// <param name='quality'>
	/// Quality.
	/// </param>
	/// <param name='screenMode'>
	/// Screen mode.
	/// </param>
	/// <param name='resolutionWidth'>
	/// Resolution width.
	/// </param>
	/// <param name='resolutionHeight'>
	/// Resolution height.
	/// </param>
	/// <param name='inputTypeString'>
	/// Input type string.
	/// </param>
	public void SaveSettingsToXMLFile
	(
		string languageKey,
		string quality,
		string screenMode,
		string resolutionWidth,
		string resolutionHeight,
		string inputTypeString
	)
	{
		// The file is rebuilt rather than merged. Elements written only by the other save method
		// or the toggle setters, such as effects and textureRes, are dropped.
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		
		// Check if our XML file already exists on this machine
		if (System.IO.File.Exists(filePath))
		{
			//Load our document in memory from our file path.
			xmlDocument.Load(filePath);
			
			//Get the root element of our XML file
			XmlElement xmlRootElement = xmlDocument.DocumentElement;
			
			// RemoveAll also removes attributes on the root. The emptied root is saved before the
			// fresh load below.
			xmlRootElement.RemoveAll();
			xmlDocument.Save(filePath);
		}
		else
		{
			if(!System.IO.Directory.Exists(mainDirectory))
			{
				System.IO.Directory.CreateDirectory(mainDirectory);
			}
			
			if(!System.IO.Directory.Exists(gameDirectory))
			{
				System.IO.Directory.CreateDirectory(gameDirectory);
			}
			
			if(!System.IO.Directory.Exists(levelEditorDirectory))
			{
				System.IO.Directory.CreateDirectory(levelEditorDirectory);
			}
			
			if(!System.IO.Directory.Exists(screenshotsDirectory))
			{
				System.IO.Directory.CreateDirectory(screenshotsDirectory);
			}
			
			//create declaration
			XmlDeclaration xmldecl;
			// A new file gets a bare declaration and an empty settings root, then both branches
			// reload the file from disk.
			xmldecl = xmlDocument.CreateXmlDeclaration("1.0", null, null);
			xmlDocument.AppendChild(xmldecl);
			
			//create root element "settings" using CreateElement
			XmlElement root;
			root = xmlDocument.CreateElement("settings");
			xmlDocument.AppendChild(root);
			
			//save the output to a file
			xmlDocument.Save(filePath);
		}
		
		xmlDocument.Load(filePath);
		XmlElement rootXmlElement = xmlDocument.DocumentElement;

		XmlElement currentGlobalElement = xmlDocument.CreateElement("languageKey");
		currentGlobalElement.InnerText = languageKey;
				
		XmlElement currentQualityGlobalElement = xmlDocument.CreateElement("quality");
		currentQualityGlobalElement.InnerText = quality;
		
		XmlElement currenScreenModeGlobalElement = xmlDocument.CreateElement("screenMode");
		currenScreenModeGlobalElement.InnerText = screenMode;

		XmlElement tempTooltipsDisabled = xmlDocument.CreateElement("tooltipsDisabled");
		tempTooltipsDisabled.InnerText = tooltipsDisabled.ToString();

		XmlElement currentTutorialsDisabled = xmlDocument.CreateElement("tutorialsDisabled");
		currentTutorialsDisabled.InnerText = tutorialsDisabled.ToString();

		XmlElement sfxVolumeGlobalElement = xmlDocument.CreateElement("sfxVolume");
		sfxVolumeGlobalElement.InnerText = sfxVolume.ToString();

		XmlElement musicVolumeGlobalElement = xmlDocument.CreateElement("musicVolume");
		musicVolumeGlobalElement.InnerText = musicVolume.ToString();

		XmlElement widthHeightElement = xmlDocument.CreateElement("resolution");		
		//set attributes for current resolution
		XmlAttribute resolutionWidthAttribute = xmlDocument.CreateAttribute("width");
		resolutionWidthAttribute.Value = resolutionWidth; 
					
		XmlAttribute resolutionHeightAttribute = xmlDocument.CreateAttribute("height");
		resolutionHeightAttribute.Value = resolutionHeight; 
					
		widthHeightElement.SetAttributeNode(resolutionWidthAttribute);
		widthHeightElement.SetAttributeNode(resolutionHeightAttribute);
		
		XmlElement xmlInputType = xmlDocument.CreateElement("inputType");
		xmlInputType.InnerText = inputTypeString;

		// The order of elements does not matter on load, since each one is looked up by tag name.
		rootXmlElement.AppendChild(currentGlobalElement);
		
		rootXmlElement.AppendChild(xmlInputType);
		rootXmlElement.AppendChild(currentQualityGlobalElement);
		rootXmlElement.AppendChild(currenScreenModeGlobalElement);
		rootXmlElement.AppendChild(widthHeightElement);

		rootXmlElement.AppendChild(tempTooltipsDisabled);
		rootXmlElement.AppendChild(currentTutorialsDisabled);

		rootXmlElement.AppendChild(sfxVolumeGlobalElement);
		rootXmlElement.AppendChild(musicVolumeGlobalElement);

		xmlDocument.Save(filePath);
	}
	
	/// <summary>
	/// Saves the Custom settings to xml file.
	/// </summary>
	/// <param name='languageKey'>
	/// Language key.
	/// </param>
	/// <param name='quality'>
	/// Quality.
	/// </param>
	/// <param name='screenMode'>
	/// Screen mode.
	/// </param>
	/// <param name='resolutionWidth'>
	/// Resolution width.
	/// </param>
	/// <param name='resolutionHeight'>
	/// Resolution height.
	/// </param>
	/// <param name='antialiasing'>
	/// Antialiasing.
	/// </param>
	/// <param name='vsync'>
	/// Vsync.
	/// </param>
	/// <param name='textureRes'>
	/// Texture res.
	/// </param>
	/// <param name='inputTypeString'>
	/// Input type string.
	/// </param>
	public void SaveCustomSettingsToXMLFile
	(
		string languageKey,
		string quality,
		string screenMode,
		string resolutionWidth,
		string resolutionHeight,
		string antialiasing,
		string vsync,
		string textureRes,
		string inputTypeString
	)
	{
		// The same rebuild as SaveSettingsToXMLFile, but it also writes the custom quality fields
		// read when quality is "3".
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		
		// Check if our XML file already exists on this machine
		if (System.IO.File.Exists(filePath))
		{
			//Load our document in memory from our file path.
			xmlDocument.Load(filePath);
			
			//Get the root element of our XML file
			XmlElement xmlRootElement = xmlDocument.DocumentElement;
			
			xmlRootElement.RemoveAll();
			xmlDocument.Save(filePath);
		}
		else
		{
			if(!System.IO.Directory.Exists(mainDirectory))
			{
				System.IO.Directory.CreateDirectory(mainDirectory);
			}
			
			if(!System.IO.Directory.Exists(gameDirectory))
			{
				System.IO.Directory.CreateDirectory(gameDirectory);
			}
			
			if(!System.IO.Directory.Exists(levelEditorDirectory))
			{
				System.IO.Directory.CreateDirectory(levelEditorDirectory);
			}
			
			if(!System.IO.Directory.Exists(screenshotsDirectory))
			{
				System.IO.Directory.CreateDirectory(screenshotsDirectory);
			}
			
			//create declaration
			XmlDeclaration xmldecl;
			xmldecl = xmlDocument.CreateXmlDeclaration("1.0", null, null);
			xmlDocument.AppendChild(xmldecl);
			
			//create root element "settings" using CreateElement
			XmlElement root;
			root = xmlDocument.CreateElement("settings");
			xmlDocument.AppendChild(root);
			
			//save the output to a file
			xmlDocument.Save(filePath);
		}
		
		xmlDocument.Load(filePath);
		XmlElement rootXmlElement = xmlDocument.DocumentElement;
		
		/// Create the current language element
		XmlElement currentGlobalElement = xmlDocument.CreateElement("languageKey");
		currentGlobalElement.InnerText = languageKey;
		
		XmlElement currenScreenModeGlobalElement = xmlDocument.CreateElement("screenMode");
		currenScreenModeGlobalElement.InnerText = screenMode;

		XmlElement tempTooltipsDisabled = xmlDocument.CreateElement("tooltipsDisabled");
		tempTooltipsDisabled.InnerText = tooltipsDisabled.ToString();

		XmlElement currentTutorialsDisabled = xmlDocument.CreateElement("tutorialsDisabled");
		currentTutorialsDisabled.InnerText = tutorialsDisabled.ToString();
		
		XmlElement sfxVolumeGlobalElement = xmlDocument.CreateElement("sfxVolume");
		sfxVolumeGlobalElement.InnerText = sfxVolume.ToString();
		
		XmlElement musicVolumeGlobalElement = xmlDocument.CreateElement("musicVolume");
		musicVolumeGlobalElement.InnerText = musicVolume.ToString();

		XmlElement widthHeightElement = xmlDocument.CreateElement("resolution");
		//set attributes for current resolution
		XmlAttribute resolutionWidthAttribute = xmlDocument.CreateAttribute("width");
		resolutionWidthAttribute.Value = resolutionWidth; 
		
		XmlAttribute resolutionHeightAttribute = xmlDocument.CreateAttribute("height");
		resolutionHeightAttribute.Value = resolutionHeight; 
		
		widthHeightElement.SetAttributeNode(resolutionWidthAttribute);
		widthHeightElement.SetAttributeNode(resolutionHeightAttribute);
		
		/// Create the detail state element
		XmlElement currentQualityGlobalElement = xmlDocument.CreateElement("quality");
		currentQualityGlobalElement.InnerText = quality;
		
		XmlElement antiAliasingGlobalElement = xmlDocument.CreateElement("antiAliasing");
		antiAliasingGlobalElement.InnerText = antialiasing;
		
		XmlElement vSyncElement = xmlDocument.CreateElement("vSync");
		vSyncElement.InnerText = vsync;

		XmlElement textureResolutionElement = xmlDocument.CreateElement("textureRes");
		textureResolutionElement.InnerText = textureRes;
		
		// Effects come from the current graphicEffects field, not from a parameter.
		XmlElement effectsElement = xmlDocument.CreateElement("effects");
		effectsElement.InnerText = graphicEffects.ToString();

		XmlElement xmlInputType = xmlDocument.CreateElement("inputType");
		xmlInputType.InnerText = inputTypeString;
		
		rootXmlElement.AppendChild(currentGlobalElement);
		
		rootXmlElement.AppendChild(xmlInputType);
		rootXmlElement.AppendChild(currenScreenModeGlobalElement);
		rootXmlElement.AppendChild(widthHeightElement);
		
		rootXmlElement.AppendChild(tempTooltipsDisabled);
		rootXmlElement.AppendChild(currentTutorialsDisabled);
		
		rootXmlElement.AppendChild(sfxVolumeGlobalElement);
		rootXmlElement.AppendChild(musicVolumeGlobalElement);
		
		rootXmlElement.AppendChild(currentQualityGlobalElement);
		rootXmlElement.AppendChild(antiAliasingGlobalElement);
		rootXmlElement.AppendChild(vSyncElement);
		rootXmlElement.AppendChild(textureResolutionElement);
		rootXmlElement.AppendChild(effectsElement);
		
		xmlDocument.Save(filePath);
	}
	
	/// <summary>
	/// Flips the flag in memory even when no settings file exists. In that case the change is not
	/// persisted.
	/// </summary>
	public bool ChangeTooltipsDisabled()
	{
		tooltipsDisabled = !tooltipsDisabled;
		
		if (System.IO.File.Exists(filePath))
		{
			//This DoN has all the settings in it
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;

			xmlDocument.Load(filePath);

			// The tag is updated in place, or appended under the root if it is missing.
			XmlNode node = xmlDocument.GetElementsByTagName("tooltipsDisabled")[0];
			
			if(node != null)
			{
				node.InnerText = tooltipsDisabled.ToString();	
			}
			else
			{
				//Get the root element of our XML file
				XmlElement xmlRootElement = xmlDocument.DocumentElement;
				
				/// create the node and set the text to tooltipsDisabled
				XmlElement settingsElement = xmlDocument.CreateElement("tooltipsDisabled");
				settingsElement.InnerText = tooltipsDisabled.ToString();
				
				xmlRootElement.AppendChild(settingsElement);
			}

			xmlDocument.Save(filePath);
		}
		
		return tooltipsDisabled;
	}
	
	/// <summary>
	/// Same pattern as the tooltips toggle, applied to the tutorials flag.
	/// </summary>
	public bool ChangeTutorialsDisabled()
	{
		tutorialsDisabled = !tutorialsDisabled;
		
		if (System.IO.File.Exists(filePath))
		{
			//This DoN has all the settings in it
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			
			xmlDocument.Load(filePath);
			
			XmlNode node = xmlDocument.GetElementsByTagName("tutorialsDisabled")[0];
			
			if(node != null)
			{
				node.InnerText = tutorialsDisabled.ToString();	
			}
			else
			{
				//Get the root element of our XML file
				XmlElement xmlRootElement = xmlDocument.DocumentElement;

				/// create the node and set the text to tutorialsDisabled
				XmlElement settingsElement = xmlDocument.CreateElement("tutorialsDisabled");
				settingsElement.InnerText = tutorialsDisabled.ToString();

				xmlRootElement.AppendChild(settingsElement);
			}
			
			xmlDocument.Save(filePath);
		}
		
		return tutorialsDisabled;
	}
	
	/// <summary>
	/// Sets the sfx volume.
	/// </summary>
	/// <param name='_sfxVolume'>
	/// Sfx volume.
	/// </param>
	public void SetSfxVolume( float _sfxVolume )
	{
		// Stored without clamping, even though the field is documented as ranging from 0 to 1.
		sfxVolume = _sfxVolume;
		
		if (System.IO.File.Exists(filePath))
		{
			//This DoN has all the settings in it
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			
			xmlDocument.Load(filePath);
			
			XmlNode node = xmlDocument.GetElementsByTagName("sfxVolume")[0];
			
			if(node != null)
			{
				node.InnerText = sfxVolume.ToString();	
			}
			else
			{
				//Get the root element of our XML file
				XmlElement xmlRootElement = xmlDocument.DocumentElement;

				/// create the node and set the text to sfxVolume
				XmlElement settingsElement = xmlDocument.CreateElement("sfxVolume");
				settingsElement.InnerText = sfxVolume.ToString();

				xmlRootElement.AppendChild(settingsElement);
			}
			
			xmlDocument.Save(filePath);
		}
	}
	
	/// <summary>
	/// Sets the music volume.
	/// </summary>
	/// <param name='_musicVolume'>
	/// _music volume.
	/// </param>
	public void SetMusicVolume( float _musicVolume )
	{
		// Stored without clamping. The file is only updated when it already exists.
		musicVolume = _musicVolume;
		
		if (System.IO.File.Exists(filePath))
		{
			//This DoN has all the settings in it
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			
			xmlDocument.Load(filePath);
			
			XmlNode node = xmlDocument.GetElementsByTagName("musicVolume")[0];
			
			if(node != null)
			{
				node.InnerText = musicVolume.ToString();	
			}
			else
			{
				//Get the root element of our XML file
				XmlElement xmlRootElement = xmlDocument.DocumentElement;

				/// create the node and set the text to musicVolume
				XmlElement settingsElement = xmlDocument.CreateElement("musicVolume");
				settingsElement.InnerText = musicVolume.ToString();

				xmlRootElement.AppendChild(settingsElement);
			}
			
			xmlDocument.Save(filePath);
		}
	}
	
	/// <summary>
	/// Deletes our player prefs.
	/// </summary>
	private void OnApplicationQuit()
	{
		// Also cleared at start-up, so PlayerPrefs never carry data from one session to the next.
		PlayerPrefs.DeleteAll();
	}
	
	public string GetLevelEditorPath()
	{
		return levelEditorDirectory;
	}
	
	/// <summary>
	/// Gets where we save/write screenshots.
	/// </summary>
	/// <returns>
	/// The screenshot path for write.
	/// </returns>
	public virtual string GetScreenshotPathForWrite(string screenshotFileName)
	{
		// Overridable so a platform can return a bare file name, which the Ouya override does.
		return Path.Combine(screenshotsDirectory, screenshotFileName);
	}

	/// <summary>
	/// Gets where the game loads screenshots from.
	/// </summary>
	/// <returns>
	/// The screenshot path for read.
	/// </returns>
	public string GetScreenshotPathForRead(string screenshotFileName)
	{
		return Path.Combine(screenshotsDirectory, screenshotFileName);
	}
	
	public string GetSaveGamePath()
	{
		return saveFilePath;
	}
	
	public void ShowExtrasFolder()
	{
		// Logs at error level, so the path shows in release logs.
		Debug.LogError(Application.dataPath);
		OpenInWinFileBrowser( Application.dataPath );
	}
	
	public void ShowCustomLevelsFolder(string filename)
	{	
		string path = string.Empty;
		
		// An empty file name leaves the path empty, so explorer opens with no folder selected.
		if(!filename.Equals(string.Empty))
		{
			path = Path.Combine(levelEditorDirectory, filename);
		}
		
		OpenInWinFileBrowser(path);
	}

	/// <summary>
	/// To select a single file .. pass the path and filename in the path.
	/// Passing a directory opens it with no files selected.
	/// </summary>
	/// @param path
	/// The path to show
	public void OpenInMacFileBrowser(string path)
	{
		bool openInsidesOfFolder = false;
		
		// Need to figure out if path is referencing a directory. 
		// If it is, set bool to true so we open the insides
		path = path.Replace("\\", "/");
		if (System.IO.Directory.Exists(path))
		{
			openInsidesOfFolder = true;
		}

		// Fix paths with double quotes
		if (!path.StartsWith("\""))
		{
			path = "\"" + path;
		}
		if (!path.EndsWith("\""))
		{
			path = path + "\"";
		}

		// The -R flag reveals a file in Finder. A directory is opened directly.
		string arguments = (openInsidesOfFolder ? "" : "-R ") + path;
		// A failure to launch open is swallowed, so the call does nothing on a system without it.
		try {
			System.Diagnostics.Process.Start("open", arguments);
		} catch (Win32Exception e) {
			e.HelpLink = ""; // do anything
		}
	}
	
	public void OpenInWinFileBrowser(string path)
	{
		// Windows only. With /select, explorer highlights the given item inside its parent folder.
		Process.Start("explorer.exe", "/select," + path );
	}

	/// <summary>
	/// UNUSED
	/// </summary>
	/// <returns>
	/// UNUSED
	/// </returns>
	public bool GetFullScreen()
	{
		return p_fullScreen;
	}

	/// <summary>
	/// UNUSED
	/// </summary>
	/// <param name='fullScreen'>
	/// UNUSED
	/// </param>
	public void SetFullScreen(bool fullScreen)
	{
		p_fullScreen = fullScreen;
	}

	/// <summary>
	/// UNUSED
	/// </summary>
	public void SetResolution(Vector2 resolution)
	{
		p_resolution = resolution;
	}

	/// <summary>
	/// UNUSED
	/// </summary>
	/// <returns>
	/// UNUSED
	/// </returns>
	public Vector2 GetResolution()
	{
		return p_resolution;
	}
	
	/// <summary>
	/// Gets the tooltips disabled.
	/// </summary>
	/// <returns>
	/// The tooltips disabled.
	/// </returns>
	public bool GetTooltipsDisabled()
	{
		return tooltipsDisabled;
	}
	
	/// <summary>
	/// Gets the tutorials disabled.
	/// </summary>
	/// <returns>
	/// The tutorials disabled.
	/// </returns>
	public bool GetTutorialsDisabled()
	{
		return tutorialsDisabled;
	}

	/// <summary>
	/// Gets the sfx volume.
	/// </summary>
	/// <returns>
	/// The sfx volume.
	/// </returns>
	public float GetSfxVolume()
	{
		return sfxVolume;
	}
	
	/// <summary>
	/// Gets the music volume.
	/// </summary>
	/// <returns>
	/// The music volume.
	/// </returns>
	public float GetMusicVolume()
	{
		return musicVolume;
	}
	
	/// <summary>
	/// Gets the graphic effects.
	/// </summary>
	/// <returns>
	/// The graphic effects.
	/// </returns>
	public bool GetGraphicEffects()
	{
		return graphicEffects;
	}
}
