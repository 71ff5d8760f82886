/*
 * Keeps puzzle progress and stats in memory and mirrors them into an XML save file, which can be
 * encrypted. One instance survives scene loads. On Start it either loads the existing file into
 * xmlDoc and rebuilds levelInfoList and isWorldCompleted from it, or writes a fresh file from the
 * still-empty state. Later saves either patch xmlDoc in place (a level result, a completed world,
 * single stats) or rebuild it wholly from memory. Every write goes through SaveFile. LevelInfo
 * holds one level's best result and is read from level elements by attribute position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Helpers;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class S_SaveManager : S_Mono {

	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject, so every caller reaches
	/// the first instance.
	/// </summary>
	public static S_SaveManager instance;

	/// <summary>
	/// Entries hold each level's best result; AddLevelInfoToList keeps world/level pairs unique,
	/// but LoadExistingFile adds one entry for every level element it finds.
	/// </summary>
	public List<LevelInfo> levelInfoList;

	/// <summary>
	/// Completion flags indexed by world number, so only worlds 0 to 3 fit; a larger index throws
	/// IndexOutOfRangeException wherever it is used.
	/// </summary>
	protected bool[] isWorldCompleted = new bool[4];

	[HideInInspector]
	public string mainDirectory;
	[HideInInspector]
	public string gameDirectory;
	[HideInInspector]
	public string filePath;

	/// <summary>
	/// In-memory copy of the save content, plain XML after a successful load; patching methods edit
	/// it and then write it, so Start must have filled it before any of them run.
	/// </summary>
	protected XmlDocument xmlDoc;

	[HideInInspector]
	public bool saveLoaded;

	/// <summary>
	/// Chooses both how SaveFile writes and whether LoadFileOnStart decrypts a root that has at
	/// most one child.
	/// </summary>
	public bool encryptedSave;

	/// <summary>
	/// Cipher state built once in Awake; Encrypt and Decrypt reuse these objects and overwrite the
	/// two work arrays on every call.
	/// </summary>
	private byte[] keyArray;
	private byte[] encryptionHelperArray;
	private RijndaelManaged rDel;
	private ICryptoTransform encryptor;
	private ICryptoTransform decryptor;
	private byte[] resultArray;

	void Awake () {
		// A second manager removes itself, leaving the first instance and its state untouched.
		if (instance) Destroy(gameObject);
		else {
			instance = this;
			DontDestroyOnLoad(gameObject);

			//initialize array
			isWorldCompleted = null;
			isWorldCompleted = new bool[]{false, false, false, false};

			levelInfoList = new List<LevelInfo>();

			// Runs in Awake, so the cipher objects exist before Start's first load or write.
			InitEncryptionItems();
		}
	}

	protected virtual IEnumerator Start () {
		//If you need helpers directories
		mainDirectory = S_Settings.Instance.mainDirectory;
		gameDirectory = S_Settings.Instance.gameDirectory;
		
		filePath = S_Settings.Instance.GetSaveGamePath();
		
		// An existing file is loaded and progress rebuilt from it; without one, a fresh file is
		// written from the empty in-memory state.
		if (File.Exists(filePath))
			yield return StartCoroutine(LoadExistingFile(filePath));
		else
			yield return StartCoroutine(SaveGameToXml());

		// Set only after the file is loaded or created, and stats loading is started only after
		// xmlDoc holds the save.
		saveLoaded = true;

		StartCoroutine(S_StatsManager.instance().LoadStats());
	}

	protected virtual IEnumerator LoadExistingFile(string pathOfFileToLoad){
		xmlDoc = new XmlDocument();
		
		// Decryption has to finish before the element searches below, or they would see only
		// encrypted text.
		yield return StartCoroutine(LoadFileOnStart(pathOfFileToLoad) );
		ClearOldSaveFiles();

		
		//load levels from file
		XmlNodeList savedLevels = xmlDoc.GetElementsByTagName("level");
		// A duplicate world/level pair adds two entries, and GetLevelInfo later returns the first.
		foreach (XmlNode level in savedLevels)
		{
			LevelInfo nfo = new LevelInfo(level);
			levelInfoList.Add(nfo);
		}

		//load worlds status from file
		XmlNodeList worldsStatus = xmlDoc.GetElementsByTagName("world");
		for(int i = 0; i < worldsStatus.Count; i++)
		{
			// The first attribute is the world index, e.g. <world number="2"/> sets
			// isWorldCompleted[2]; a value outside 0-3 throws.
			isWorldCompleted[int.Parse(worldsStatus[i].Attributes[0].Value)] = true;
		}
	}

	protected virtual void ClearOldSaveFiles() {

		//delete Archive data
		XmlNodeList archiveGroups = xmlDoc.GetElementsByTagName("arcade");

		// The search result is a live list: removing node 0 shrinks Count, so the while loop ends
		// once all are gone. The file is rewritten only when something was removed.
		if(archiveGroups.Count == 0) return;
		while(archiveGroups.Count != 0) archiveGroups[0].ParentNode.RemoveChild(archiveGroups[0]);
		StartCoroutine(SaveFile());
	}
	
	/// <summary>
	/// Returns true only when the list changed. More mice wins and takes the new anima too; equal
	/// mice wins only with more anima. Example: stored 2 mice/5 anima, new 3/1 gives 3/1 (true);
	/// new 2/7 gives 2/7 (true); new 1/9 is dropped (false). maximumAmountOfAnima of a stored entry
	/// is never updated.
	/// </summary>
	public bool AddLevelInfoToList(LevelInfo levelInfo) {
		//if we already have this level - make sure data is same
		LevelInfo levelCompleted = GetLevelInfo(levelInfo.worldNumber, levelInfo.levelNumber);

		// The found entry is the same object held in levelInfoList, so the edits below change the
		// stored result directly.
		if(levelCompleted != null) {
			if(levelCompleted.miceSurvived < levelInfo.miceSurvived) {
				levelCompleted.miceSurvived = levelInfo.miceSurvived;
				levelCompleted.animaCollected = levelInfo.animaCollected;
				return true;
			}
			else if(levelCompleted.miceSurvived == levelInfo.miceSurvived) { //Mouse/cog received identical
				if(levelCompleted.animaCollected < levelInfo.animaCollected) { //Anima greater = save
					levelCompleted.animaCollected = levelInfo.animaCollected;
					return true;
				}
			}
			return false;
		}
		//otherwise
		levelInfoList.Add(levelInfo);
		return true;
	}

	/// <summary>
	/// Prepares xmlDoc for a full rebuild. With a file present it empties the loaded root, dropping
	/// its attributes too, and writes that empty root, which makes SaveFile log its empty-file
	/// error; xmlDoc must already be loaded. Otherwise it creates the directories and a new
	/// document with a bare save root.
	/// </summary>
	protected virtual IEnumerator SetXmlDoc() {

		if (File.Exists(filePath)) { //if file exists - delete all the elements inside <save>
			XmlElement elmRoot = xmlDoc.DocumentElement;
			elmRoot.RemoveAll();
			yield return StartCoroutine(SaveFile());
			yield break;
		}

		//ak plik nie istnieje i nie ma directory - stwórz utworz directory i plik
		if (!Directory.Exists(mainDirectory)) Directory.CreateDirectory(mainDirectory);
		if (!Directory.Exists(gameDirectory)) Directory.CreateDirectory(gameDirectory);

		xmlDoc = new XmlDocument();
		// This declaration lives only in memory; SaveFile writes a new document built without one.
		XmlDeclaration xDec = xmlDoc.CreateXmlDeclaration("1.0", null, null);
		xmlDoc.AppendChild(xDec);
		
		XmlElement xRoot = xmlDoc.CreateElement("save");
		//"<save></save>"
		xmlDoc.AppendChild(xRoot);

		yield return StartCoroutine(SaveFile());
	}

	/// <summary>
	/// Rewrites the whole file from memory. SetXmlDoc empties it first, then puzzle (levels, then
	/// completed worlds), stats from the stats manager and version 4 are appended in that order.
	/// Anything in the file that memory lacks is lost.
	/// </summary>
	public virtual IEnumerator SaveGameToXml(string otherFilePath = ""){
		yield return StartCoroutine(SetXmlDoc());

		XmlElement saveRoot = xmlDoc.DocumentElement;

		XmlElement version = xmlDoc.CreateElement("version");
		XmlAttribute versionNumber = xmlDoc.CreateAttribute("versionNumber");
		int versionNr = 4;
		versionNumber.Value = versionNr.ToString();
		version.SetAttributeNode(versionNumber);
		
		//create core element - puzzle or arcade
		XmlElement puzzle = xmlDoc.CreateElement("puzzle");
		
		//apend all puzzle levels
		foreach(LevelInfo levelInfo in levelInfoList) {
			
			//create puzzle element
			XmlElement levelElement = xmlDoc.CreateElement("level");
			
			XmlAttribute worldNumber = xmlDoc.CreateAttribute("worldNumber");
			worldNumber.Value = levelInfo.worldNumber.ToString();
			
			XmlAttribute levelNumber = xmlDoc.CreateAttribute("levelNumber");
			levelNumber.Value = levelInfo.levelNumber.ToString();
			
			XmlAttribute animaCollected = xmlDoc.CreateAttribute("animaCollected");
			animaCollected.Value = levelInfo.animaCollected.ToString();
			
			XmlAttribute miceNumber = xmlDoc.CreateAttribute("miceNumber");
			miceNumber.Value = levelInfo.miceSurvived.ToString();

			XmlAttribute maximumAnima = xmlDoc.CreateAttribute("maximumAnima");
			maximumAnima.Value = levelInfo.maximumAmountOfAnima.ToString();
			
			// The order matters: LevelInfo(XmlNode) and SavePuzzleLevelData read these by position
			// (0 world, 1 level, 2 anima, 3 mice, 4 maximum).
			levelElement.SetAttributeNode(worldNumber);
			levelElement.SetAttributeNode(levelNumber);
			levelElement.SetAttributeNode(animaCollected);
			levelElement.SetAttributeNode(miceNumber);
			levelElement.SetAttributeNode(maximumAnima);
			
			puzzle.AppendChild(levelElement);
		}

		//append worlds finished with true
		for(int i = 0; i < isWorldCompleted.Length; i++) {
			if(isWorldCompleted[i]) {
				XmlElement worldCompleted = xmlDoc.CreateElement("world");

				XmlAttribute worldNumberAttribute = xmlDoc.CreateAttribute("number");
				worldNumberAttribute.Value = i.ToString();

				worldCompleted.SetAttributeNode(worldNumberAttribute);

				puzzle.AppendChild(worldCompleted);
			}
		}

		saveRoot.AppendChild(puzzle);

		//	append stats
		XmlElement stats = xmlDoc.CreateElement("stats");
		S_StatsManager sm = S_StatsManager.instance();

		foreach(KeyValuePair<S_StatsManager.StatTypes, int> stat in sm.statsDictionary) {
			stats = UpdateStatsXmlElement(xmlDoc, stats, stat.Key, stat.Value);
		}
		saveRoot.AppendChild(stats);
		
		saveRoot.AppendChild(version);
		
		// Not awaited, but SaveFile writes before its first yield, so the file is saved by the
		// time this call returns.
		StartCoroutine(SaveFile());
	}

	/// <summary>
	/// Writes several stats with one file write, pairing arrays by index. A length mismatch is only
	/// logged, and a shorter value array then throws once i passes its end. With no file the full
	/// rebuild runs instead, taking stats from the stats manager rather than from these arguments.
	/// </summary>
	public IEnumerator SaveMultipleStats(S_StatsManager.StatTypes[] type, int[] currentStatCount) {
		if(type.Length != currentStatCount.Length) Debug.LogError("SaveMultipleStats: Array lengths do not match");

		if(!File.Exists(filePath)) yield return StartCoroutine(SaveGameToXml());
		else {
			if (!Directory.Exists(mainDirectory)) Directory.CreateDirectory(mainDirectory);
			if (!Directory.Exists(gameDirectory)) Directory.CreateDirectory(gameDirectory);

			XmlElement saveRoot = xmlDoc.DocumentElement;
			XmlElement stats = saveRoot["stats"];

			bool statsElementJustCreated = false;

			// A stats element created here has no children, so the removal step below is skipped
			// for it.
			if(stats == null) {
				stats = xmlDoc.CreateElement("stats");
				saveRoot.AppendChild(stats);
				statsElementJustCreated = true;
			}

			string typeString = string.Empty;

			//		stats remove old element and append new one
			for(int i = 0; i < type.Length; i++) {
				typeString = type[i].ToString();

				if(!statsElementJustCreated && stats != null) {
					XmlElement statToUpdateElement = stats[typeString];
					
					if(statToUpdateElement != null) {
						stats.RemoveChild(statToUpdateElement);
					}
				}

				stats = UpdateStatsXmlElement(xmlDoc, stats, type[i], currentStatCount[i]);
			}
			StartCoroutine(SaveFile());
		}
	}
	
	/// <summary>
	/// Single-stat form of SaveMultipleStats, with the same no-file fallback.
	/// </summary>
	public IEnumerator SaveStatToDisc(S_StatsManager.StatTypes type, int currentStatCount) {
		if(!File.Exists(filePath)) yield return StartCoroutine(SaveGameToXml());
		else {
			if (!Directory.Exists(mainDirectory)) Directory.CreateDirectory(mainDirectory);
			if (!Directory.Exists(gameDirectory)) Directory.CreateDirectory(gameDirectory);

			XmlElement saveRoot = xmlDoc.DocumentElement;
			XmlElement stats = saveRoot["stats"];

			if(stats == null) {
				stats = xmlDoc.CreateElement("stats");
				saveRoot.AppendChild(stats);
			}

			stats = UpdateStatsXmlElement(xmlDoc, stats, type, currentStatCount);

			StartCoroutine(SaveFile());
		}
	}

	/// <summary>
	/// Replaces one stat: the old element of that type is removed and a new one appended last, so
	/// the order of stats children changes with updates. Example: ANIMA_SHARDS with 12 becomes
	/// &lt;ANIMA_SHARDS count="12"/&gt;. Returns the element it was given.
	/// </summary>
	private XmlElement UpdateStatsXmlElement(XmlDocument xmlDoc, XmlElement stats, S_StatsManager.StatTypes type, int currentStatCount) {
		XmlElement statToUpdateElement = stats[type.ToString()];
		if(statToUpdateElement != null) {
			stats.RemoveChild(statToUpdateElement);
		}

		XmlElement statElement = xmlDoc.CreateElement(type.ToString());
		
		XmlAttribute statCountValueAttribute = xmlDoc.CreateAttribute("count");
		statCountValueAttribute.Value = currentStatCount.ToString();
		
		statElement.SetAttributeNode(statCountValueAttribute);

		stats.AppendChild(statElement);

		return stats;
	}

	/// <summary>
	/// Child element names must parse as StatTypes members, or Enum.Parse throws. Only keys already
	/// in the dictionary are set, and StatsLoaded is called even when no file exists.
	/// </summary>
	public IEnumerator LoadStatsFromDisc() {
		S_StatsManager sm = S_StatsManager.instance();

		if(File.Exists(filePath)) {
			XmlElement saveRoot = xmlDoc.DocumentElement;
			XmlElement statsStatus = saveRoot["stats"];

			if(statsStatus != null) {
				foreach(XmlNode stat in statsStatus.ChildNodes) {
					S_StatsManager.StatTypes statsType = (S_StatsManager.StatTypes) Enum.Parse(typeof(S_StatsManager.StatTypes), stat.Name);
					// Reads the first attribute, which UpdateStatsXmlElement writes as count.
					if(sm.statsDictionary.ContainsKey(statsType)) sm.statsDictionary[statsType] = int.Parse(stat.Attributes[0].Value);
				}
			}
		}

		sm.StatsLoaded();

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Only the XML loses its stats; the stats manager's dictionary is left as it is.
	/// </summary>
	public IEnumerator DeleteStatsFromDisc() {
		if(!File.Exists(filePath)) yield break;

		XmlElement saveRoot = xmlDoc.DocumentElement;
		XmlElement stats = saveRoot["stats"];

		saveRoot.RemoveChild(stats);

		StartCoroutine(SaveFile());
	}

	/// <summary>
	/// Keeps a finished level only if it beats the stored result. With a file present just its
	/// level element is patched; without one the full rebuild writes everything.
	/// </summary>
	public virtual IEnumerator SavePuzzleLevel (S_Brick_Manager managerScript) {
		LevelInfo levelToSaveInfo = new LevelInfo(managerScript);
		//checks if levelInfo is already saved
		if(AddLevelInfoToList(levelToSaveInfo) == false) yield break;

		if(File.Exists(filePath)) { //save file exists
			SavePuzzleLevelData(levelToSaveInfo, managerScript);
			yield break;
		}

		yield return StartCoroutine(SaveGameToXml());
	}

	/// <summary>
	/// Replaces the level's element inside puzzle, creating puzzle when missing, writes the file,
	/// then recomputes totals over levelInfoList, which already holds the new result.
	/// </summary>
	protected void SavePuzzleLevelData(LevelInfo levelToSaveInfo, S_Brick_Manager managerScript){
		XmlElement saveRoot = xmlDoc.DocumentElement;
		XmlElement puzzle = saveRoot["puzzle"];

		XmlElement level = xmlDoc.CreateElement("level");
		
		XmlAttribute worldNumber = xmlDoc.CreateAttribute("worldNumber");
		worldNumber.Value = levelToSaveInfo.worldNumber.ToString();
		
		XmlAttribute levelNumber = xmlDoc.CreateAttribute("levelNumber");
		levelNumber.Value = levelToSaveInfo.levelNumber.ToString();
		
		XmlAttribute animaCollected = xmlDoc.CreateAttribute("animaCollected");
		animaCollected.Value = levelToSaveInfo.animaCollected.ToString();
		
		XmlAttribute miceNumber = xmlDoc.CreateAttribute("miceNumber");
		miceNumber.Value = levelToSaveInfo.miceSurvived.ToString();

		XmlAttribute maximumAnima = xmlDoc.CreateAttribute("maximumAnima");
		maximumAnima.Value = levelToSaveInfo.maximumAmountOfAnima.ToString();
		
		level.SetAttributeNode(worldNumber);
		level.SetAttributeNode(levelNumber);
		level.SetAttributeNode(animaCollected);
		level.SetAttributeNode(miceNumber);
		level.SetAttributeNode(maximumAnima);

		if(puzzle == null) {
			//puzzle element
			puzzle = xmlDoc.CreateElement("puzzle");

			saveRoot.AppendChild(puzzle);
		} else {
			XmlNodeList lvlList = puzzle.ChildNodes;
			
			foreach (XmlNode lvl in lvlList) {
				//if it's "world" node - continue
				if(lvl.Name == "world") continue;

				int lvlWorldNumber = int.Parse(lvl.Attributes[0].Value);
				int lvlNumber = int.Parse(lvl.Attributes[1].Value);

				if(lvlWorldNumber == levelToSaveInfo.worldNumber && lvlNumber == levelToSaveInfo.levelNumber) {
					XmlNode thisNode = lvl.ParentNode;
					thisNode.RemoveChild(lvl);
					// Stops at the first match, so only one old element is removed and the changed
					// child list is not walked further.
					break;
				}
			}
		}
		// The new or replacing element goes last, after any world elements.
		puzzle.AppendChild(level);

		//savein' to disc
		StartCoroutine(SaveFile());

		//wriitin' stats
		int goldenCogs = 0, levelsCompleted = 0, animaCollectedTotal = 0;

		foreach (LevelInfo item in levelInfoList) {
			levelsCompleted ++;
			animaCollectedTotal += item.animaCollected;
			// Golden cog means all anima and exactly 3 mice. Example: entries (5 of 5 anima, 3
			// mice) and (2 of 4, 3 mice) give LEVELS_COMPLETED 2, ANIMA_SHARDS 7, GOLDEN_COGS 1.
			if(item.animaCollected == item.maximumAmountOfAnima && item.miceSurvived == 3) goldenCogs++;
		}

		S_StatsManager.StatTypes[] statArray = {S_StatsManager.StatTypes.LEVELS_COMPLETED, S_StatsManager.StatTypes.ANIMA_SHARDS, S_StatsManager.StatTypes.GOLDEN_COGS};
		int[] statValueArray = {levelsCompleted, animaCollectedTotal, goldenCogs};

		StartCoroutine(S_StatsManager.instance().SetMultipleStats(statArray, statValueArray));
	}

	/// <summary>
	/// Marks the world in memory (index 0-3), then adds a world element unless one already names
	/// it.
	/// </summary>
	public IEnumerator SaveWorldCompleted(int worldNumber)
	{
		isWorldCompleted[worldNumber] = true;

		XmlElement saveRoot = xmlDoc.DocumentElement;
		XmlElement puzzle = saveRoot["puzzle"];
		if(puzzle == null) puzzle = (XmlElement)saveRoot.AppendChild(xmlDoc.CreateElement("puzzle"));

		//write only these not written already
		XmlNodeList lvlList = puzzle.ChildNodes;
		
		foreach (XmlNode worldElement in lvlList) 
		{
			// Each child's first attribute is parsed; for level elements it is the world number,
			// so the name check decides the match.
			int lvlWorldNumber = int.Parse(worldElement.Attributes[0].Value);
			
			if(worldElement.Name == "world" && lvlWorldNumber == worldNumber) {
				yield break; //this world is saved already in xml =>
			}
		}
		//no entry records this world: save it!
		XmlElement worldCompleted = xmlDoc.CreateElement("world");

		XmlAttribute worldNumberAttribute = xmlDoc.CreateAttribute("number");
		worldNumberAttribute.Value = worldNumber.ToString();
		
		worldCompleted.SetAttributeNode(worldNumberAttribute);
		
		puzzle.AppendChild(worldCompleted);

		//savin'
		StartCoroutine(SaveFile());
	}

	/// <summary>
	/// Memory is reset first, so the list and flags are cleared even without a file; with a file
	/// only puzzle is removed and stats stay.
	/// </summary>
	public IEnumerator DeleteSavedLevelData() {
		levelInfoList.Clear();
		isWorldCompleted = new bool[4];
		if(!File.Exists(filePath)) yield break;
		
		XmlElement saveRoot = xmlDoc.DocumentElement;
		XmlElement puzzleLevels = saveRoot["puzzle"];
		
		saveRoot.RemoveChild(puzzleLevels);

		StartCoroutine(SaveFile());
	}

	//getters
	public bool GetIfWorldCompletedInfo(int worldNumber)
	{
		return isWorldCompleted[worldNumber];
	}

	/// <summary>
	/// Counts every entry, so the result equals levelInfoList.Count.
	/// </summary>
	int GetNumberOfLevelsOfType(S_Brick_Manager.GameMode gameMode) {
		int levelNumber = 0;

		for (int i = 0; i < levelInfoList.Count; i++) {
			++levelNumber;
		}

		return levelNumber;
	}

	/// <summary>
	/// New array, same LevelInfo objects: a change made through it alters the stored entry, as
	/// AddLevelInfoToList does.
	/// </summary>
	public LevelInfo[] GetLevelsOfType(S_Brick_Manager.GameMode gameMode) {
		int levelNumber = GetNumberOfLevelsOfType(gameMode);
		LevelInfo[] levelsInfo = new LevelInfo[levelNumber];

		int arrayIndex = 0;
		for (int i = 0; i < levelInfoList.Count; i++) {
			levelsInfo[arrayIndex] = levelInfoList[i];
			++arrayIndex;
		}

		return levelsInfo;
	}
	
	public List<int> GetUnlockedLevelsInWorld(int worldNumber, S_Brick_Manager.GameMode gameMode = S_Brick_Manager.GameMode.Puzzle)
	{
		LevelInfo[] levelsInfo = GetLevelsOfType(gameMode);

		List<int> worldLevelsNumberList = new List<int>();
		
		for (int i = 0; i < levelsInfo.Length; i++) {
			if(levelsInfo[i].worldNumber == worldNumber) worldLevelsNumberList.Add(levelsInfo[i].levelNumber);
		}
		//returns a copy
		return worldLevelsNumberList;
	}

	/// <summary>
	/// Duplicate entries for a level are each counted.
	/// </summary>
	public int GetFinishedLevelsInWorldNumber(int worldNumber, S_Brick_Manager.GameMode gameMode = S_Brick_Manager.GameMode.Puzzle) {
		LevelInfo[] levelsInfo = GetLevelsOfType(gameMode);
		
		int levelsInWorldNumber = 0;
		
		for (int i = 0; i < levelsInfo.Length; i++) {
			if(levelsInfo[i].worldNumber == worldNumber) levelsInWorldNumber ++;
		}

		return levelsInWorldNumber;
	}

	/// <summary>
	/// World 0 level 0 is reported finished whatever the save holds; any other level counts as
	/// finished once a saved entry for it exists.
	/// </summary>
	public bool IsLevelFinished(int worldNumber, int levelNumber, S_Brick_Manager.GameMode gameMode) {
		bool debugRandomUnlock = false;
		if(levelNumber == 0 && worldNumber == 0) debugRandomUnlock = true;
		
		if(debugRandomUnlock) return true;
		
		List<int> unlockedLevels = new List<int>(GetUnlockedLevelsInWorld(worldNumber, gameMode));

		return unlockedLevels.Contains(levelNumber);
	}
		
	/// <summary>
	/// Linear search returning the first match, or null when the level has no saved result.
	/// </summary>
	public LevelInfo GetLevelInfo(int worldNumber, int levelNumber) {
		LevelInfo[] levels = GetLevelsOfType(S_Brick_Manager.GameMode.Puzzle);
		
		LevelInfo levelInfoFound = null;

		foreach(LevelInfo level in levels) {
			if(level.levelNumber == levelNumber && level.worldNumber == worldNumber) {
				levelInfoFound = level;
				break;
			}
		}

		return levelInfoFound;
	}

	public int GetAnimaCollected() {
		LevelInfo[] levels = GetLevelsOfType(S_Brick_Manager.GameMode.Puzzle);

		int animaCollected = 0;
		foreach(LevelInfo level in levels) {
			animaCollected += level.animaCollected;
		}

		return animaCollected;
	}

	#region Encryption Crap

	/// <summary>
	/// Rijndael in ECB mode with PKCS7 padding and the default 128-bit block, so no IV is set. The
	/// key comes from a fixed string, so a file written in one run decrypts in another.
	/// </summary>
	private void InitEncryptionItems() {
		//init values to decrypt crypt
		keyArray = Encoding.UTF8.GetBytes("12345678901234567890123456789012");

		//create params of ecncryption
		rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding =  PaddingMode.PKCS7;

		//create crypt and decrypt
		encryptor = rDel.CreateEncryptor();
		decryptor = rDel.CreateDecryptor();
	}
	
	/// <summary>
	/// Pads the UTF-8 bytes to a 16-byte multiple and Base64-encodes them so they fit as XML text;
	/// e.g. 20 bytes pad to 32 and encode to 44 characters.
	/// </summary>
	protected string Encrypt (string stringToEncrypt) {
		//encrypt
		encryptionHelperArray = Encoding.UTF8.GetBytes(stringToEncrypt);
		resultArray = encryptor.TransformFinalBlock(encryptionHelperArray, 0, encryptionHelperArray.Length);
		
		//convert to new string (for realz XD)
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}

	/// <summary>
	/// Inverse of Encrypt; input that is not Base64 makes Convert.FromBase64String throw
	/// FormatException.
	/// </summary>
	protected string Decrypt (string stringToDecrypt) {

		//decrypt		
		encryptionHelperArray = Convert.FromBase64String(stringToDecrypt);
		resultArray = decryptor.TransformFinalBlock(encryptionHelperArray, 0, encryptionHelperArray.Length);

		//convert
		return Encoding.UTF8.GetString(resultArray);
	}

	#endregion

	/// <summary>
	/// Copies xmlDoc's root content into a new document that has only a save root and no
	/// declaration, then overwrites filePath. Encrypted mode stores the inner XML as one Base64
	/// text node; otherwise the elements are copied as they are. An empty root only logs an error,
	/// and the file is still written.
	/// </summary>
	protected virtual IEnumerator SaveFile() {
		XmlDocument newXmlDoc = new XmlDocument();
		
		XmlElement newRoot = newXmlDoc.CreateElement("save");
		newXmlDoc.AppendChild(newRoot);

		if(xmlDoc.DocumentElement.InnerXml == string.Empty || xmlDoc.DocumentElement.InnerXml.Length == 0) {
			Debug.LogError("Save File is empty! SaveManager - Save File Function");
		}

		if(encryptedSave) {
			//encrypting inner save
			newXmlDoc.DocumentElement.InnerText = Encrypt(xmlDoc.DocumentElement.InnerXml);
		}
		else {
			newXmlDoc.DocumentElement.InnerXml = xmlDoc.DocumentElement.InnerXml;
		}
		newXmlDoc.Save(filePath);

		yield return null;
	}

	/// <summary>
	/// Formats are told apart only by child count. More than one child means a plain save, kept as
	/// loaded; zero or one child goes to the decrypt branch, which replaces the root's text with
	/// the decrypted elements.
	/// </summary>
	protected virtual IEnumerator LoadFileOnStart (string fileToLoadPath) {
		xmlDoc.Load(fileToLoadPath);

		XmlElement elmRoot = xmlDoc.DocumentElement;

		if(elmRoot.ChildNodes.Count > 1) {
			//its not an encrypted save, just normal load
			Debug.Log("Stary Save, normalny load");
			yield break;
		}

		if(encryptedSave) {
			//decrypt this puppy
			elmRoot.InnerXml = Decrypt(elmRoot.InnerText);
		}
		else {
			Debug.LogError("SMTH is wrong! SaveManager LoadFileOnStart function");
		}
		yield return null;
	}
}

/// <summary>
/// The XmlNode constructor reads attributes by position, so it depends on the write order used by
/// SaveGameToXml and SavePuzzleLevelData.
/// </summary>
public class LevelInfo {
	public int worldNumber;
	public int levelNumber;
	public int animaCollected;
	public int maximumAmountOfAnima;

	public int miceSurvived;

	//default constructor
	public LevelInfo() {
		levelNumber = 666;
		worldNumber = 666;
		animaCollected = 666;
		miceSurvived = 666;
		maximumAmountOfAnima = 666;
	}
	
	//fill whole class with data from manager Script
	public LevelInfo(S_Brick_Manager managerScript) {
		worldNumber = managerScript.GetWorldNumber();
		levelNumber = managerScript.GetLevelNumber();
		animaCollected = managerScript.GetNumberOfCollectedAnima();
		// The number of mice still listed by the manager when the level is saved.
		miceSurvived = managerScript.GetMouseList().Count;
		maximumAmountOfAnima = managerScript.GetNumberOfAnimaAtStart();
	}
	//fill whole class with data from save
	public LevelInfo(XmlNode levelXmlNode) {
		// Non-numeric values make int.Parse throw FormatException.
		worldNumber = int.Parse(levelXmlNode.Attributes[0].Value);
		levelNumber = int.Parse(levelXmlNode.Attributes[1].Value);
		animaCollected = int.Parse(levelXmlNode.Attributes[2].Value);
		miceSurvived = int.Parse(levelXmlNode.Attributes[3].Value);
		maximumAmountOfAnima = int.Parse(levelXmlNode.Attributes[4].Value);
	}
}
