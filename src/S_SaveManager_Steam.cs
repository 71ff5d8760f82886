/*
 * Save manager variant with the same startup as the base. Its full rewrite stamps version 3 and
 * writes no stats element. Its load leaves arcade elements in place because ClearOldSaveFiles does
 * nothing here.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

public class S_SaveManager_Steam : S_SaveManager {

	/// <summary>
	/// Same steps as the base Start: load or create the file, set saveLoaded, then start stats
	/// loading.
	/// </summary>
	protected override IEnumerator Start () {
		//If you need helpers directories
		mainDirectory = S_Settings.Instance.mainDirectory;
		gameDirectory = S_Settings.Instance.gameDirectory;
		
		filePath = S_Settings.Instance.GetSaveGamePath();
		
		if (File.Exists(filePath)) 
			yield return StartCoroutine(LoadExistingFile(filePath));
		else
			yield return StartCoroutine(SaveGameToXml());
		
		saveLoaded = true;

		StartCoroutine(S_StatsManager.instance().LoadStats());
	}

	/// <summary>
	/// Full rebuild without stats. SetXmlDoc empties the root first, so stats written earlier by
	/// SaveStatToDisc or SaveMultipleStats are gone from the file until one of them writes again.
	/// </summary>
	public override System.Collections.IEnumerator SaveGameToXml(string otherFilePath = ""){
		yield return StartCoroutine(SetXmlDoc());
		
		XmlElement saveRoot = xmlDoc.DocumentElement;
		
		XmlElement version = xmlDoc.CreateElement("version");
		XmlAttribute versionNumber = xmlDoc.CreateAttribute("versionNumber");
		// The version stamp differs from the base rebuild, which writes 4.
		int versionNr = 3;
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
			
			// Same attribute order as the base, since LevelInfo reads attributes by position.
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
		
		saveRoot.AppendChild(version);
		
		StartCoroutine(SaveFile());
	}

	/// <summary>
	/// Nothing is removed, so arcade elements stay in xmlDoc and in the file, and loading triggers
	/// no extra write.
	/// </summary>
	protected override void ClearOldSaveFiles() {

	}
}
