/*
 * Loads every language's string table from one XML text asset at startup, then serves strings,
 * tips, font scale values and fonts for the current language. The first instance, kept across
 * scene loads, builds p_languages in Awake. LoadTips builds p_tips from it, and the getters read
 * both through currentLanguage, one index shared by the parallel per-language arrays.
 * ChangeLanguage runs the switch in order: it removes the tutorial manager and tips, moves the
 * index, calls every registered text mesh and tooltip, and then, a frame later, recreates both for
 * the new language.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System;

using UnityEngine;

[Serializable]
public class S_Locals : S_Mono
{

	/// <summary>
	/// The kind of text, which picks a default font and material; it is also the second match field
	/// in FontStyleOverride.
	/// </summary>
	public enum TextType
	{
		MENU,
		TUTORIAL,
		STICKER,
		STICKER_RED,
		ACHIEVEMENT
	}

	/// <summary>
	/// Set by the first Awake to run; later copies destroy themselves, so static callers reach the
	/// instance that loaded the XML.
	/// </summary>
	public static S_Locals instance;

	/// <summary>
	/// Filled through AddTextMeshElementToList, which skips duplicates, so each element is called
	/// once per language change.
	/// </summary>
	private List<S_GUI_TextMeshElement> listOfLocalizedTextMeshes;

	public TextAsset localsFile;
	
	/// <summary>
	/// The index into languageKeys and into every array read at the same position; no method here
	/// checks its range.
	/// </summary>
	public int currentLanguage;
	
	public string[] languageKeys;
	
	public string[] languageNames;
	
	/// <summary>
	/// Entry i maps to languageKeys[i] in GetDefaultLanguage, so this must not be longer than
	/// languageKeys.
	/// </summary>
	public SystemLanguage[] languageEnums;
	
	//Primary language == english == 1.0f font size modifier
	public float[] langaugeFontModificator;
	public float[] langaugeTutorialScreenModificator;

	public bool[] overrideFontStyle;

	public GameObject[] tutorialManagers;
	
	/// <summary>
	/// Maps a language key to a table of string key to text, with one entry for each languageKeys
	/// element, even if the XML has no column for it.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> p_languages;
	
	/// <summary>
	/// Null means not built; LoadTips depends on this to decide whether to rebuild.
	/// </summary>
	public Dictionary<string, List<string>> p_tips;

	[SerializeField]
	[HideInInspector]
	public List<FontModificator> fontAdjustments;

	[SerializeField]
	[HideInInspector]
	public List<FontStyleOverride> fontStyleOverrides;

	public Font defaultMenuFont;
	
	public Material defaultMenuFontMaterial;

	public Font defaultTutorialFont;

	public Material defaultTutorialFontMaterial;

	public Font defaultStickersFont;

	public Material defaultStickersFontMaterial;

	public Font defaultStickersRedFont;

	public Material defaultStickersRedFontMaterial;

	private GameObject tutorialManager;

	private void Awake()
	{
		// DontDestroyOnLoad runs before the duplicate check, but a duplicate is destroyed at once,
		// so only the first instance persists and reads the XML.
		DontDestroyOnLoad(gameObject);
	
		if (instance)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;

			listOfLocalizedTextMeshes = new List<S_GUI_TextMeshElement>();

			LoadLanguagesFromXml();
		}
	}

	public void SortFontAdjustments()
	{
		fontAdjustments.Sort(SortFontAdjustmentsMethod);
	}

	/// <summary>
	/// Orders by languageCode, then by key within a language, e.g. (eng, title) before (eng,
	/// tutorial) before (ger, title).
	/// </summary>
	private int SortFontAdjustmentsMethod(FontModificator fm1, FontModificator fm2)
	{
		int compare = fm1.languageCode.CompareTo(fm2.languageCode);

		if (compare == 0)
		{
			compare = fm1.key.CompareTo(fm2.key);
		}

		return compare;
	}
	
	public void AddTextMeshElementToList(S_GUI_TextMeshElement textMeshElementScript)
	{
		if (!listOfLocalizedTextMeshes.Contains(textMeshElementScript))
		{
			listOfLocalizedTextMeshes.Add(textMeshElementScript);
		}
	}

	public void RemoveTextMeshElementFromList(S_GUI_TextMeshElement textMeshElementScript)
	{
		if (listOfLocalizedTextMeshes.Contains(textMeshElementScript))
		{
			listOfLocalizedTextMeshes.Remove(textMeshElementScript);
		}
	}

	/// <summary>
	/// An iterator, so none of it runs until it is started as a coroutine. Tips are cleared before
	/// the index moves and rebuilt after it. The new tutorial manager is created only after
	/// WaitForEndOfFrame, once text meshes and tooltips have been called.
	/// </summary>
	public IEnumerator ChangeLanguage(int newLanguageIndex, List<GameObject> listOfGameObjectsWithTooltipsToUpdate)
	{
		//We have to destroy tutorial managers so that they will not hinder the translation in LoadLanguagesFromXML.
		DestroyTutorialManager();

		ClearTips();

		SetLanguageByIndex(newLanguageIndex);

		// Runs after SetLanguageByIndex, so these calls see the new currentLanguage.
		foreach (S_GUI_TextMeshElement textMeshScript in listOfLocalizedTextMeshes)
		{
			textMeshScript.SetLocalizedTextAndResizeWithLanguage(string.Empty, false);
		}

		foreach (GameObject go in listOfGameObjectsWithTooltipsToUpdate)
		{
			S_Tooltip tooltipScript = go.GetComponent<S_Tooltip>();

			if (tooltipScript != null)
			{
				tooltipScript.SetTooltipText(string.Empty);
			}
		}

		//First we wait one frame for everything to udpate,
		yield return new WaitForEndOfFrame();

		//and then we INSTANTIATE tutorial manager again.
		InstantiateTutorialManager();

		LoadTips(S_InputManager.instance().CurrentInputType);
	}

	public void InstantiateTutorialManager()
	{
		// Takes the prefab at currentLanguage, so the index must be set first; the handle is kept
		// so DestroyTutorialManager can remove it.
		tutorialManager = Instantiate(tutorialManagers[currentLanguage]) as GameObject;
	}

	public void DestroyTutorialManager()
	{
		Destroy(tutorialManager);
	}

	/// <summary>
	/// Returns the key at the first languageEnums index equal to the system language, e.g. a match
	/// at index 2 gives languageKeys[2]; with no match it gives "eng".
	/// </summary>
	public string GetDefaultLanguage()
	{
		for (int i = 0; i < languageEnums.Length; ++i)
		{
			if (Application.systemLanguage == languageEnums[i])
			{
				Debug.Log("LOGGING: " + languageEnums[i].ToString());

				return languageKeys[i];
			}
		}

		return "eng";
	}

	public void LoadTips(S_InputManager.InputType selectedInput)
	{

		// Once built, tips stay until ClearTips, so a later call with another input type changes
		// nothing.
		if (p_tips != null)
		{
			return;
		}

		p_tips = new Dictionary<string, List<string>>();
		
		foreach(string currLang in languageKeys)
		{
			Dictionary<string, string> localsForLanguage = p_languages[currLang];
			List<string> tipsForLanguage = new List<string>();
			
			string key = "tip";
			string inputType = string.Empty;
			int num = 1;

			// Gamepad tips use keys with a "_pad" suffix, e.g. tip1_pad; any other input type
			// reads tip1, tip2 and so on.
			if (selectedInput == S_InputManager.InputType.Xbox)
			{
				inputType = "_pad";
			}

			// Stops at the first missing number: with tip1, tip2 and tip4 present, only two tips
			// load.
			while(localsForLanguage.ContainsKey(key + num + inputType))
			{
				tipsForLanguage.Add(localsForLanguage[key + num + inputType]);
				++num;
			}

			// Stores a copy, so clearing the temporary list next leaves the stored tips intact.
			p_tips.Add(currLang, new List<string>(tipsForLanguage));
			tipsForLanguage.Clear();
		}
	}

	private void ClearTips()
	{
		p_tips.Clear();
		// Setting null is what lets the next LoadTips rebuild.
		p_tips = null;
	}

	private void LoadLanguagesFromXml()
	{
		p_languages = new Dictionary<string, Dictionary<string, string>>();
		
		// Shares the dictionaries in p_languages by column index, so XML cells fill by position.
		Dictionary<string, string>[] tempLanguagesArray = new Dictionary<string, string>[languageKeys.Length];
		for (int i = 0; i < languageKeys.Length; ++i)
		{
			tempLanguagesArray[i] = new Dictionary<string, string>();
			p_languages.Add(languageKeys[i], tempLanguagesArray[i]);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(localsFile.text);

		// Each row is one string: its first attribute is the string key, and its children are the
		// translations in column order.
		XmlNodeList allNodes = xmlDoc.SelectNodes(@"Sheets/sheet/row");

		string currentKey = string.Empty;
		
		foreach(XmlNode node in allNodes)
		{
			// XmlNode.Attributes is null for non-element nodes, so these are logged and skipped.
			if (node.Attributes != null)
			{
				currentKey = node.Attributes[0].Value;
			}
			else
			{
				Debug.Log("Smth is wrong with locals XML, row: " + node.InnerText);
				continue;
			}
		
			// Columns match languages by position, and columns beyond languageKeys are ignored;
			// e.g. with languageKeys[0] = eng, a row keyed play whose first child carries eng
			// stores that child's text in p_languages[eng][play].
			for (int i = 0; i < node.ChildNodes.Count && i < languageKeys.Length; ++i)
			{
				XmlNode currentNode = node.ChildNodes[i];

				if (currentNode.Attributes != null)
				{
					//First we check if the language code in the XML matches with our list of language codes 
					//because situation may occur when we are marking next length of the table.
					if (currentNode.Attributes[0].Value == languageKeys[i])
					{
						// Dictionary.Add throws on a repeated key, so each row key must be unique
						// in the sheet.
						tempLanguagesArray[i].Add(currentKey, currentNode.InnerText);
					}
					else
					{
						Debug.Log("Smth is wrong with locals order, currentNode: " + currentNode.InnerText);
						continue;
					}
				}
			}
		}
	}
	
	private void ShowHashTable(Hashtable hash)
	{
		foreach (string key in hash.Keys)
		{
			print(string.Format("{0}: {1}", key, hash[key]));
		}
	}

	private void ShowLanguagesTable()
	{
		foreach(string language in p_languages.Keys)
		{
			print(language.ToUpper());
			Dictionary<string, string> tableForCurrentLanguage = p_languages[language];
			
			foreach(string key in tableForCurrentLanguage.Keys)
			{
				print(string.Format("{0}: {1}", key, tableForCurrentLanguage[key]));
			}
		}
	}

	public string GetLocalString(string languageKey, string stringKey)
	{
		Dictionary<string, string> tableForLanguage = null;

		if (!p_languages.ContainsKey(languageKey))
		{
			Debug.Log("No language with key: " + languageKey + ". Returning empty string");

			return "I am error!";
		}

		tableForLanguage = p_languages[languageKey];

		if (!tableForLanguage.ContainsKey(stringKey))
		{
			Debug.Log("No string with key: " + stringKey + ". Returning empty string");

			return "I am error!";
		}

		return tableForLanguage[stringKey];
	}

	//We use this method when defining whether we should use English (primary language) instead of current language in some places (e.g. logo when on loadscreen)
	public bool IsStringAvailableInCurrentLanguage(string stringKey)
	{
		return IsStringAvailable(languageKeys[currentLanguage], stringKey);
	}

	/// <summary>
	/// Unlike GetLocalString, reports absence as false; TryGetValue leaves the table null for an
	/// unknown language.
	/// </summary>
	public bool IsStringAvailable(string languageKey, string stringKey)
	{
		Dictionary<string, string> tableForLanguage = null;
		p_languages.TryGetValue(languageKey, out tableForLanguage);

		if (tableForLanguage == null)
		{
			Debug.Log("Locals error - tried to access language of key: " + languageKey);

			return false;
		}

		if (!tableForLanguage.ContainsKey(stringKey))
		{
			Debug.Log("Locals error - tried to access string of key: " + stringKey);

			return false;
		}

		return true;
	}


	public string GetLocalTip(string languageKey)
	{
		// Blank entries are removed from the cached list itself, so they stay gone until tips
		// rebuild. The int Random.Range excludes its upper bound, so at least one non-blank tip
		// must remain.
		List<string> tipsForTheLanguage = p_tips[languageKey];

		// Remove tips which equals to string ' ' or string.Empty.

		for (int i = tipsForTheLanguage.Count - 1; i > -1; --i)
		{
			if (tipsForTheLanguage[i] == string.Empty || tipsForTheLanguage[i] == " ")
			{
				tipsForTheLanguage.Remove(tipsForTheLanguage[i]);
			}
		}

		return tipsForTheLanguage[UnityEngine.Random.Range(0, tipsForTheLanguage.Count)];
	}

	public void SetLanguageByIndex(int languageIndex)
	{
		currentLanguage = languageIndex;
	}

	public void SetLanguageByKey(string languageKey)
	{
		// With no matching key, currentLanguage stays unchanged.
		for (int i = 0; i < languageKeys.Length; ++i)
		{
			if (languageKey == languageKeys[i])
			{
				SetLanguageByIndex(i);
			}
		}
	}

	public string GetCurrentLanguageName()
	{
		return languageNames[currentLanguage];
	}

	public string GetCurrentLanguageString(string key)
	{
		return GetLocalString(languageKeys[currentLanguage], key);
	}

	public string GetCurrentLanguageTip()
	{
		return GetLocalTip(languageKeys[currentLanguage]);
	}

	public string GetCurrentLanguageKey()
	{
		return languageKeys[currentLanguage];
	}

	public string GetLanguageCode(int languageIndex)
	{
		return languageKeys[languageIndex];
	}

	public string GetKeyByIndex(int index)
	{
		return languageKeys[index];
	}

	public int GetIndexByKey(string key)
	{
		for (int i = 0; i < languageKeys.Length; ++i)
		{
			if (languageKeys[i] == key)
			{
				return i;
			}
		}

		// Returns 0 both for an unknown key and for the first language.
		return 0;
	}
	
	public int GetCurrentLanguageIndex()
	{
		return currentLanguage;
	}
	
	public int GetNumberOfLanguages()
	{
		return languageKeys.Length;
	}
	
	public bool IsThereLanguageOfKey(string keyToCheck)
	{
		foreach(string key in languageKeys)
		{
			if (key == keyToCheck)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns 1.0 for an unknown code, while GetCurrentLanguageFontModificator indexes directly
	/// with no fallback.
	/// </summary>
	public float GetLanguageFontModificator(string languageCode)
	{
		for (int i = 0; i < languageKeys.Length; ++i)
		{
			if (languageKeys[i] == languageCode)
			{
				return langaugeFontModificator[i];
			}
		}

		return 1.0f;
	}

	public float GetCurrentLanguageFontModificator()
	{
		return langaugeFontModificator[currentLanguage];
	}

	public float GetFontModificator(string key)
	{
		foreach (FontModificator currFontModificator in fontAdjustments)
		{
			// Compares joined strings: key title with current language eng gives "titleeng",
			// checked against each entry's key plus languageCode; the first match wins, or else
			// 1.0.
			if ((key + GetCurrentLanguageKey()).Equals(currFontModificator.key + currFontModificator.languageCode))
			{
				return currFontModificator.modificator;
			}
		}

		return 1.0f;
	}

	public FontStyleOverride GetFontStyleOverride(TextType textType)
	{
		// Returns the first entry for the current language and type; with none, it logs and
		// returns a fresh override with spacing 1 and a null font and material.
		foreach (FontStyleOverride fontStyleOverride in fontStyleOverrides)
		{
			if (fontStyleOverride.languageKey == languageKeys[currentLanguage] && fontStyleOverride.textTypeToOverride == textType)
			{
				return fontStyleOverride;
			}
		}

		Debug.LogError("No FontStyleOverride found.");

		return new FontStyleOverride(string.Empty, TextType.MENU, 1, null, null);
	}

	public bool HasCurrentLanguageDifferentFontStyle()
	{
		return overrideFontStyle[currentLanguage];
	}

	public Font GetDefaultFont(TextType textType)
	{
		// TUTORIAL and ACHIEVEMENT share the tutorial font; MENU falls to the default branch.
		switch (textType)
		{
			case TextType.TUTORIAL:
			case TextType.ACHIEVEMENT:

				return defaultTutorialFont;

			case TextType.STICKER:

				return defaultStickersFont;

			case TextType.STICKER_RED:

				return defaultStickersRedFont;

			default:

				return defaultMenuFont;
		}
	}

	public Material GetDefaultMaterial(TextType textType)
	{
		// Uses the same mapping as GetDefaultFont, so each type's font and material stay paired.
		switch (textType)
		{
			case TextType.TUTORIAL:
			case TextType.ACHIEVEMENT:

				return defaultTutorialFontMaterial;
			
			case TextType.STICKER:

				return defaultStickersFontMaterial;

			case TextType.STICKER_RED:

				return defaultStickersRedFontMaterial;

			default:

				return defaultMenuFontMaterial;
		}
	}
}
