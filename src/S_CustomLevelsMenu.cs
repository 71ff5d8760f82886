/*
 * Lists the custom levels stored as level_*.mcl files in the level editor folder in a scroll list,
 * filtered by mode, and lets the player play, edit, delete or share the centred level. Start reads
 * the file names once, builds the list for all modes and hooks up scroll and slider input. Every
 * rebuild, scroll step or slider step unsnaps all items, snaps the one at middleIndex and makes it
 * the current selection. Most actions first call DeleteCancelled, which closes the delete
 * confirmation panel and brings back the editor buttons and the back button. Deleting removes the
 * file and its item, rereads the folder and resets the list to its first item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class S_CustomLevelsMenu : S_Mono
{
	public enum LevelMode {ARCADE, PUZZLE, BOTH};
	
	public UIScrollList levelList;
	public GameObject levelObjectInListPrefab;
	/// <summary>
	/// Item last passed to LevelButtonPressed; play, edit, delete and share do nothing while it is
	/// null or destroyed.
	/// </summary>
	private S_LevelItem currentSelectedLevelItem;
	/// <summary>
	/// Name shown on the selected item, used both to find its file and to load the level.
	/// </summary>
	private string selectedLevelDisplayName;
	public UISlider listSlider;
	public GameObject backButton;
	
	public S_ButtonMapping deletePanelButtonMapping;
	public TextMesh bothTextMesh;
	public TextMesh arcadeTextMesh;
	public TextMesh puzzleTextMesh;
	public Color selectedModeColor;
	public Color idleModeColor;
	public S_GUI_SpriteElement indicator;
	
	public UIBistateInteractivePanel confirmLevelDeletePanel;
	public UIBistateInteractivePanel playToShareConfirmPanel;
	public UIBistateInteractivePanel levelEditorButtonsPanel;
	public UIBistateInteractivePanel internetDownPanel;
	
	private bool initialized = false; //used to init list of playable level first time player has seen the list
	/// <summary>
	/// Items in the current list, in list order, so an index into this list matches
	/// levelList.GetItem for the same index.
	/// </summary>
	private List<S_LevelItem> levelItems = new List<S_LevelItem>();
	/// <summary>
	/// Index of the centred, snapped item; every list rebuild sets it back to 0.
	/// </summary>
	private int middleIndex;
	private int lastMiddleIndex; //used to check for change in index
	/// <summary>
	/// Set by LoadCustomLevels, where names[i] is the display name of allLevelFiles[i]; every mode
	/// filter reuses both arrays until the next reload.
	/// </summary>
	private FileInfo[] allLevelFiles;
	private string[] names;
	
	/// <summary>
	/// Sets the indicator height for the mode and then applies it with SetPosition.
	/// </summary>
	private void MoveModeIndicator(LevelMode levelMode)
	{
		switch (levelMode)
		{
			case LevelMode.ARCADE:
				indicator.yPosition = -0.33f;
				break;
			case LevelMode.PUZZLE:
				indicator.yPosition = -0.03f;
				break;
			case LevelMode.BOTH:
				indicator.yPosition = 0.27f;
				break;
		}
		indicator.SetPosition();
	}
	
	/// <summary>
	/// Highlights the arcade label, dims the other two labels, moves the indicator and rebuilds the
	/// list with arcade levels only; the puzzle and both variants below differ only in which label
	/// and which list they use.
	/// </summary>
	private void ModeSelectedArcade()
	{
		DeleteCancelled();
		bothTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		puzzleTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		arcadeTextMesh.renderer.material.SetColor("_Color", selectedModeColor);
		MoveModeIndicator(LevelMode.ARCADE);
		ShowArcadeLevels();
	}
	
	private void ModeSelectedPuzzle()
	{
		DeleteCancelled();
		bothTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		puzzleTextMesh.renderer.material.SetColor("_Color", selectedModeColor);
		arcadeTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		MoveModeIndicator(LevelMode.PUZZLE);
		ShowPuzzleLevels();
	}
	
	private void ModeSelectedBoth()
	{
		DeleteCancelled();
		bothTextMesh.renderer.material.SetColor("_Color", selectedModeColor);
		puzzleTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		arcadeTextMesh.renderer.material.SetColor("_Color", idleModeColor);
		MoveModeIndicator(LevelMode.BOTH);
		ShowAllLevels();
	}
	
	void Start()
	{
		// Must run first, because the list built by ModeSelectedBoth reads allLevelFiles and
		// names.
		LoadCustomLevels();
		
		ModeSelectedBoth();

		levelList.AddInputDelegate(new EZInputDelegate(ValueChangedDelegate));
		listSlider.AddInputDelegate(new EZInputDelegate(ValueChangedDelegate));
		
		// middleIndex is 0 after the rebuild, so this jumps to the top at once and selects the
		// first item if the list has any.
		levelList.ScrollToItem(middleIndex, 0);
		ItemSelected();
	}
	
	public void ShowLevelList()
	{
		// The level loader gets the current items only on the first call; DeleteConfirmed hands
		// the list over again after a delete.
		if (!initialized)
		{
			initialized = true;
			S_LevelLoader.instance().InitListOfPlayableLevels(levelItems);
		}
	}
	
	private void ResetPreviewPicAndLevelName()
	{
	}
	
	private void SliderUp()
	{
		// Moves the selection up one item, and at index 0 only closes the delete panel.
		// lastMiddleIndex is updated as well, so a scroll input that lands on the same index is
		// ignored by ValueChangedDelegate.
		DeleteCancelled();
		if (middleIndex > 0)
		{
			middleIndex--;
			lastMiddleIndex = middleIndex;
			foreach (S_LevelItem levelItem in levelItems)
				levelItem.ItemUnsnapped();
			UIListItemContainer centerItem = levelList.GetItem(middleIndex) as UIListItemContainer;
			centerItem.GetComponent<S_LevelItem>().ItemSnapped();
			
			levelList.RepositionItems();
			levelList.ScrollToItem(middleIndex, 0.2f);
			
			ItemSelected();
		}
	}
	
	private void SliderDown()
	{
		DeleteCancelled();
		// Mirrors SliderUp and stops at the last item, Count-1, so an empty list never moves.
		if (middleIndex < levelItems.Count-1)
		{
			middleIndex++;
			lastMiddleIndex = middleIndex;
			foreach (S_LevelItem levelItem in levelItems)
				levelItem.ItemUnsnapped();
			UIListItemContainer centerItem = levelList.GetItem(middleIndex) as UIListItemContainer;
			centerItem.GetComponent<S_LevelItem>().ItemSnapped();
	
			levelList.RepositionItems();
			levelList.ScrollToItem(middleIndex, 0.2f);
			
			ItemSelected();
		}
	}
		
	void ValueChangedDelegate(ref POINTER_INFO ptr)
	{
		// Turns the scroll position, taken as a fraction of the list, into an item index. With 6
		// items, a position of 0.5 gives (int)3.0 = 3. A position of 1.0 gives 6, one past the
		// end: it is stored as the last index, but the range check below skips it.
		middleIndex = (int)(levelList.ScrollPosition * levelItems.Count);
		if (lastMiddleIndex != middleIndex)
		{
			lastMiddleIndex = middleIndex;
			if (middleIndex >= 0 && middleIndex < levelItems.Count)
			{
				foreach (S_LevelItem levelItem in levelItems)
					levelItem.ItemUnsnapped();
				UIListItemContainer centerItem = levelList.GetItem(middleIndex) as UIListItemContainer;
				centerItem.GetComponent<S_LevelItem>().ItemSnapped();
				levelList.RepositionItems();
				
				ItemSelected();
			}
		}
	}
	
	//when new list
	private void RealignList()
	{
		// Resets the selection to the first item after a rebuild. If the list is empty, nothing is
		// snapped or selected, and currentSelectedLevelItem keeps its earlier value.
		DeleteCancelled();
		middleIndex = 0;
		lastMiddleIndex = middleIndex;
		levelList.ScrollToItem(middleIndex, 0.2f);
		if (middleIndex >= 0 && middleIndex < levelItems.Count)
		{
			foreach (S_LevelItem levelItem in levelItems)
				levelItem.ItemUnsnapped();
			UIListItemContainer centerItem = levelList.GetItem(middleIndex) as UIListItemContainer;
			centerItem.GetComponent<S_LevelItem>().ItemSnapped();
			
			levelList.RepositionItems();
			
			ItemSelected();
		}
	}
	
	//selected both at scrolling or pressing up or down
	private void ItemSelected()
	{
		DeleteCancelled();
		// Callers keep middleIndex within the list; an empty list selects nothing.
		if (levelItems.Count > 0)
			LevelButtonPressed(levelItems[middleIndex]);
	}

	private void LoadCustomLevels()
	{
		// Rereads the folder every time it is called.
		DirectoryInfo dir = new DirectoryInfo(S_Settings.Instance.GetLevelEditorPath());
		allLevelFiles = dir.GetFiles("level_*.mcl");
		
		names = new string[allLevelFiles.Length];
		
		for (int i = 0; i < allLevelFiles.Length; i++)
			names[i] = GetDisplayNameFromFileName(allLevelFiles[i].Name);
		
		// The level loader gets its own copy of the names array, not the array this menu keeps.
		S_LevelLoader.instance().currentCustomLevelsNames = new string[names.Length];
		System.Array.Copy(names, S_LevelLoader.instance().currentCustomLevelsNames, names.Length);
	}
	
	private void ShowArcadeLevels()
	{
		XmlDocument levelXml = new XmlDocument();
		// With no resolver, the parser does not fetch external resources that the level text
		// refers to.
		levelXml.XmlResolver = null;
		
		string levelMode = string.Empty;
		
		levelList.ClearList(true);
		levelItems.Clear();
		
		for (int i = 0; i < allLevelFiles.Length; i++)
		{
			// The mode is read as the first attribute of the first level element, and only levels
			// whose mode is "arcade" get a list item.
			levelXml.LoadXml(S_MclFileCreator.GetXmlTextFromLevelName(names[i]));
		    levelMode = levelXml.GetElementsByTagName("level")[0].Attributes[0].Value;
			
			if (levelMode.Equals("arcade"))
			{
				GameObject levelObject = Instantiate(levelObjectInListPrefab) as GameObject;
	        	S_LevelItem levelItem = levelObject.GetComponent<S_LevelItem>();
				levelItem.Init(names[i], this);
				levelItems.Add(levelItem);
				
				levelList.AddItem(levelObject);
			}
		}
		// Selects item 0 and scrolls to the top of the new list.
		RealignList();
		levelList.ScrollListTo(0.0f);
	}
	
	private void ShowPuzzleLevels()
	{
		XmlDocument levelXml = new XmlDocument();
		levelXml.XmlResolver = null;
		
		string levelMode = string.Empty;
		
		levelList.ClearList(true);
		levelItems.Clear();
		
 		for (int i = 0; i < allLevelFiles.Length; i++)
		{
			levelXml.LoadXml(S_MclFileCreator.GetXmlTextFromLevelName(names[i]));
		    levelMode = levelXml.GetElementsByTagName("level")[0].Attributes[0].Value;
			
			// Same as the arcade filter, but keeps levels whose mode is "puzzle".
			if (levelMode.Equals("puzzle"))
			{
				GameObject levelObject = Instantiate(levelObjectInListPrefab) as GameObject;
	        	S_LevelItem levelItem = levelObject.GetComponent<S_LevelItem>();
				levelItem.Init(names[i], this);
				levelItems.Add(levelItem);
				
				levelList.AddItem(levelObject);
			}
		}
		RealignList();
		levelList.ScrollListTo(0.0f);
	}
	
	private void ShowAllLevels()
	{
		levelList.ClearList(true);
		levelItems.Clear();
		
		// Creates an item for every file without reading its XML, so levels of every mode appear.
		for (int i = 0; i < allLevelFiles.Length; i++)
		{
			GameObject levelObject = Instantiate(levelObjectInListPrefab) as GameObject;
	        S_LevelItem levelItem = levelObject.GetComponent<S_LevelItem>();
			levelItem.Init(names[i], this);
			levelItems.Add(levelItem);
			
			levelList.AddItem(levelObject);
		}
		RealignList();
		levelList.ScrollListTo(0.0f);
	}
	
	private string GetDisplayNameFromFileName(string fileName)
	{
		// Strips the 6-character "level_" prefix and the 4-character ".mcl" suffix, so
		// "level_Cave.mcl" becomes "Cave".
		fileName = fileName.Remove(0, 6);
		return fileName.Remove(fileName.Length-4, 4);
	}
	
	private string GetFileNameFromDisplayName(string displayName)
	{
		// Builds the file name only if an item in the current list shows that name; otherwise it
		// returns an empty string, which matches no file in GetLevelFile.
		foreach (S_LevelItem currentLevel in levelItems)
		{
			if (currentLevel.levelNameTextMeshUnsnapped.text.Equals(displayName))
				return ("level_" + displayName + ".mcl");
		}
		return string.Empty;
	}
	
	private S_LevelItem GetLevelItemFromDisplayName(string displayName)
	{
		// Returns the first current item that shows the name, or null.
		foreach (S_LevelItem currentLevel in levelItems)
		{
			if (currentLevel.levelNameTextMeshUnsnapped.text.Equals(displayName))
				return currentLevel;
		}
		return null;
	}
	
	public void LevelButtonPressed(S_LevelItem sender)
	{
		DeleteCancelled();
		currentSelectedLevelItem = sender;
		// The stored name ends up as the unsnapped text, which is the same text that the two
		// lookups above compare against.
		selectedLevelDisplayName = currentSelectedLevelItem.levelNameTextMeshSnapped.text;
		selectedLevelDisplayName = currentSelectedLevelItem.levelNameTextMeshUnsnapped.text;
	}
	
	private FileInfo GetLevelFile(string displayName)
	{
		// Searches the folder again instead of using allLevelFiles, so a file that is no longer on
		// disk gives null.
		DirectoryInfo dir = new DirectoryInfo(S_Settings.Instance.GetLevelEditorPath());
		FileInfo[] files = dir.GetFiles("level_*.mcl");
        for (int i = 0; i < files.Length; i++)
        {
			if (GetFileNameFromDisplayName(displayName).Equals(files[i].Name))
            	return files[i];
        }
		return null;
	}
	
	// Buttons
	#region Buttons
	
	private void CreateButtonPressed()
	{
		// Ignored while the level loader reports that a scene is loading.
		if (S_LevelLoader.instance().LoadingScene)
			return;
		DeleteCancelled();
		S_LevelLoader.instance().LoadEmptyLevelInEditor();
	}
	
	private void EditButtonPressed()
	{
		DeleteCancelled();
		
		// Unity's object test is false for null and for destroyed objects, such as an item removed
		// by DeleteConfirmed.
		if(!currentSelectedLevelItem)
			return;
		
		S_LevelLoader.instance().LoadCustomLevel(selectedLevelDisplayName, 0, S_LevelLoader.LoadType.EDIT);
	}
	
	private void DeleteButtonPressed()
	{
		if(!currentSelectedLevelItem)
			return;
		
		// The temporary transition delegate activates the delete panel's button mapping once the
		// panel has come in; the back button is hidden and the editor buttons are sent away.
		confirmLevelDeletePanel.AddTempTransitionDelegate(DeletePanelShowedDelegate);
		
		backButton.SetActive(false);
		
		confirmLevelDeletePanel.BringIn();
		
		levelEditorButtonsPanel.Dismiss();
	}
	
	private void CancelDeleteAndSetNormalMapping()
	{
		DeleteCancelled(true);
	}
	
	private void DeleteCancelled(bool setDelegate = false)
	{	
		// Runs at the start of most actions even when no delete is pending, and it dismisses,
		// brings in and reactivates whatever the state is. With setDelegate, the level editor menu
		// mapping comes back once the buttons panel transition runs.
		confirmLevelDeletePanel.Dismiss();
		
		levelEditorButtonsPanel.BringIn();
		
		backButton.SetActive(true);
		
		if (setDelegate)
		{
			levelEditorButtonsPanel.AddTempTransitionDelegate(DeletePanelDismissedDelegate);
		}
	}
	
	private void DeleteConfirmed()
	{
		if(!currentSelectedLevelItem)
			return;
		
		FileInfo levelFile = GetLevelFile(selectedLevelDisplayName);
		if (levelFile != null) //just to make sure the file exist
		{
			S_LevelItem currentLevel = GetLevelItemFromDisplayName(selectedLevelDisplayName);
			// The item leaves levelItems and the scroll list before its object is destroyed and
			// its file is deleted.
			levelItems.Remove(currentLevel);
			levelList.RemoveItem(currentLevel.gameObject.GetComponent<UIListItemContainer>(), true);
			Destroy(currentLevel.gameObject);
			levelFile.Delete();
		}
		// Rereading the folder removes the level from names and allLevelFiles before the list is
		// realigned to item 0 and the loader gets the new item list.
		LoadCustomLevels();
		RealignList();
		confirmLevelDeletePanel.Dismiss();
		S_LevelLoader.instance().InitListOfPlayableLevels(levelItems);
		// The menu mapping is restored here directly, not through DeletePanelDismissedDelegate.
		S_MainMenu.instance().levelEditorMenuUIMapping.SetThisButtonMapping();
		backButton.SetActive(true);
	}
	
	private void DeletePanelShowedDelegate(UIPanelBase panelBase, EZTransition trans)
	{
		deletePanelButtonMapping.SetThisButtonMapping();
	}
	
	private void DeletePanelDismissedDelegate(UIPanelBase panelBase, EZTransition trans)
	{
		S_MainMenu.instance().levelEditorMenuUIMapping.SetThisButtonMapping();
	}
	
	private void SubmitButtonPressed()
	{
		if(!currentSelectedLevelItem)
			return;
		
		// Empty if the name is not in the current list; that value is still passed to the link
		// manager.
		string levelFileName = GetFileNameFromDisplayName(selectedLevelDisplayName);

		S_OpenLink_Manager.instance.ShowCustomLevel(levelFileName);
	}
	
	private void InternetDownNotificationOkClicked()
	{
		internetDownPanel.Dismiss();
		levelEditorButtonsPanel.BringIn();
	}
	
	private void ShareCancelled()
	{
		levelEditorButtonsPanel.BringIn();
		playToShareConfirmPanel.Dismiss();
	}
	
	private void PlayButtonPressed()
	{
		if(!currentSelectedLevelItem)
			return;
		
		// Same loader call as EditButtonPressed, but with the play load type.
		S_LevelLoader.instance().LoadCustomLevel(selectedLevelDisplayName, 0, S_LevelLoader.LoadType.PLAY);
	}
	#endregion
}
