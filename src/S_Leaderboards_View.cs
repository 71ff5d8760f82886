/*
 * Shows one page of leaderboard rows at a time for three boards: left and right cycle through the
 * boards, and up and down move between pages. Each navigation hides the rows by moving them to
 * layer 0, shows the loading panel, sets downloading and asks the stats manager for ranks
 * startRank to endRank. The rows are filled when SetLeaderboardViewCoroutine is called with the
 * entries; SetLeaderboardView then shows the rows again, sets the arrows and clears downloading. A
 * second copy of the view removes its own component in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// One leaderboard row, holding a rank, a display name and a score.
/// </summary>
public struct LeaderboardStruct
{
	public int entryRank;
	public string entryName;
	public int entryScore;
	
	public LeaderboardStruct(int _entryRank, string _entryName, int _entryScore)
	{
		entryRank = _entryRank;
		entryName = _entryName;
		entryScore = _entryScore;
	}
}

public class S_Leaderboards_View : MonoBehaviour
{
	public enum LeaderboardType {YOUR, GLOBAL, FRIENDS};
	/// <summary>
	/// Localization keys indexed by the enum value, so their order must match YOUR, GLOBAL,
	/// FRIENDS.
	/// </summary>
	private string[] leaderboardTypeName = new string[] {"leaderboardsAround", "leaderboardsGlobal", "leaderboardsFriends"};
	
	private static S_Leaderboards_View instance;
	
	/// <summary>
	/// Row text meshes. Both arrays are indexed together and need at least as many elements as
	/// there are entries on a page.
	/// </summary>
	public TextMesh[] leaderBoardEntryDesc;
	public TextMesh[] leaderBoardEntryScore;
	
	public GameObject entriesPanel;
	public GameObject loadingPanel;
	public PackedSprite loader;
	public TextMesh leaderboardTypeLabel;
	public GameObject upArrowObject;
	public GameObject downArrowObject;
	
	private LeaderboardType leaderboardType;
	private int startRank;
	private int endRank;
	private int rankOfLastEntry; //used to hide lower arrow when rank equals max rank in board
	/// <summary>
	/// Page step: 9 on the YOUR and FRIENDS boards, 10 on GLOBAL.
	/// </summary>
	private int changeRange;
	
	/// <summary>
	/// Set once the first page is shown; until then, exiting goes back to the main menu.
	/// </summary>
	private bool initialized;
	
	/// <summary>
	/// True from a request until the page is shown or the view is exited; navigation does nothing
	/// while it is set.
	/// </summary>
	private bool downloading;
	
	public static S_Leaderboards_View Instance { get { return instance; } }
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// Removes only this component from the second object, so the first instance stays.
			Destroy(this);
		}
	}
	
	void OnEnable()
	{
		// Each enable starts on the YOUR board with ranks 0 to 9 and the rows hidden, and it sends
		// no request itself.
		S_Helper.MoveToLayerRecursively(entriesPanel.transform, 0);
		
		leaderboardType = LeaderboardType.YOUR;
		loader.PlayAnim(0);
		
		startRank = 0;
		endRank = 9;
		changeRange = 9;
	}
	
	public void SetLeaderboardViewCoroutine(LeaderboardStruct[] entries)
	{
		// Runs as a coroutine so that the view can wait for the end of the frame between clearing
		// the rows and filling them.
		StartCoroutine(SetLeaderboardView(entries));
	}
		
	public void ExitLeaderboardView()
	{
		// Without a shown page, it returns to the previous menu. Otherwise it drops the pending
		// flag and shows the last page again with both arrows active.
		if (!initialized) //if first time, return to menu
		{
			downloading = false;
			S_MainMenu.instance().GoBack();
		}
		else
		{
			downloading = false;
			
			S_Helper.MoveToLayerRecursively(entriesPanel.transform, LayerMask.NameToLayer("GUI"));
			
			downArrowObject.SetActive(true);
			upArrowObject.SetActive(true);
		}
	}
	
	//Right arrow pressed
	void GoRight()
	{
		if (downloading)
			return;
		
		// Cycles YOUR, GLOBAL, FRIENDS and then back to YOUR.
		if (leaderboardType == LeaderboardType.FRIENDS)
			leaderboardType = LeaderboardType.YOUR;
		else
		{
			int incrementValue = (int)leaderboardType;
			incrementValue++;
			leaderboardType = (LeaderboardType)incrementValue;
		}
		
		// GLOBAL pages start at rank 1 with a step of 10, so the first page is ranks 1 to 10; the
		// other boards start at 0 with a step of 9, so their first page is 0 to 9.
		if (leaderboardType != LeaderboardType.GLOBAL)
		{
			startRank = 0;
			changeRange = 9;
		}
		else
		{
			startRank = 1;
			changeRange = 10;
		}
		S_Helper.MoveToLayerRecursively(entriesPanel.transform, 0);
		loadingPanel.SetActive(true);
		endRank = changeRange;
		
		downloading = true;
		S_StatsManager.instance().GetLeaderboardEntries((int)leaderboardType, startRank, endRank);
		
		leaderboardTypeLabel.text = S_Locals.instance.GetCurrentLanguageString(leaderboardTypeName[(int)leaderboardType]);
	}
	
	//Left arrow pressed
	void GoLeft()
	{
		if (downloading)
			return;
		
		// Cycles the other way, with YOUR wrapping to FRIENDS.
		if ((int)leaderboardType == 0)
			leaderboardType = LeaderboardType.FRIENDS;
		else
		{
			int incrementValue=(int)leaderboardType;
			incrementValue--;
			leaderboardType=(LeaderboardType)(incrementValue);
		}
		
		if (leaderboardType != LeaderboardType.GLOBAL)
		{
			startRank = 0;
			changeRange = 9;
		}
		else
		{
			startRank = 1;
			changeRange = 10;
		}
		
		S_Helper.MoveToLayerRecursively(entriesPanel.transform, 0);
		loadingPanel.SetActive(true);
		endRank = changeRange;
		
		downloading = true;
		S_StatsManager.instance().GetLeaderboardEntries((int)leaderboardType, startRank, endRank);
		
		leaderboardTypeLabel.text = S_Locals.instance.GetCurrentLanguageString(leaderboardTypeName[(int)leaderboardType]);
	}
	
	//Up arrow pressed
	void GoUp()
	{
		if (downloading)
			return;
		
		//Hide children to keep from deactivating and simulates panel disabling
		S_Helper.MoveToLayerRecursively(entriesPanel.transform, 0);
		loadingPanel.SetActive(true);
							
		// Shifts both ends back by one step; on GLOBAL, ranks 11 to 20 become 1 to 10.
		startRank -= changeRange;
		endRank -= changeRange;
		
		downloading = true;
		S_StatsManager.instance().GetLeaderboardEntries((int)leaderboardType, startRank, endRank);
	}
	
	//Down arrow pressed
	void GoDown()
	{
		if (downloading)
			return;
		
		//Hide children to keep from deactivating and simulates panel disabling
		S_Helper.MoveToLayerRecursively(entriesPanel.transform, 0);
		loadingPanel.SetActive(true);
							
		// On GLOBAL, ranks 1 to 10 become 11 to 20; on the other boards, 0 to 9 becomes 9 to 18.
		startRank += changeRange;
		endRank += changeRange;
		
		downloading = true;
		S_StatsManager.instance().GetLeaderboardEntries((int)leaderboardType, startRank, endRank);
	}
	
	private IEnumerator SetLeaderboardView(LeaderboardStruct[] entries)
	{
		// An empty result leaves the rows hidden and the loading panel shown, and only clears
		// downloading.
		if (entries.Length > 0)
		{
			for (int i = 0; i < leaderBoardEntryDesc.Length; i++)
			{
				leaderBoardEntryDesc[i].text = string.Empty;
				leaderBoardEntryScore[i].text = string.Empty;
			}
			// Rows are cleared and refilled only after the end of the frame, so slots past the
			// last entry stay empty on a short page.
			yield return new WaitForEndOfFrame();
			for (int i = 0; i < entries.Length; i++)
			{
				leaderBoardEntryDesc[i].text = entries[i].entryRank.ToString() + ". " + entries[i].entryName;
				leaderBoardEntryScore[i].text = entries[i].entryScore.ToString();
			}
			
			// The up arrow is hidden only when the page starts at rank 1.
			if (entries[0].entryRank == 1)
				upArrowObject.SetActive(false);
			else
				upArrowObject.SetActive(true);
			
			// Check to see if we are on the friends board and if it is on page 0 and if the entries is less then 10
			// In that case we want to disable the up and down arrow.
			if(leaderboardType == LeaderboardType.FRIENDS && startRank == 0 && entries.Length < 10)
			{
				upArrowObject.SetActive(false);
				downArrowObject.SetActive(false);
			}
			
			// The down arrow needs a full page of 10 whose last rank differs from the last rank of
			// the previous page; for example, a request that again ends at rank 20 hides it.
			if (entries.Length == 10 && entries[entries.Length-1].entryRank != rankOfLastEntry)
				downArrowObject.SetActive(true);
			else
				downArrowObject.SetActive(false);
			
			rankOfLastEntry = entries[entries.Length-1].entryRank;
			
			leaderboardTypeLabel.text = S_Locals.instance.GetCurrentLanguageString(leaderboardTypeName[(int)leaderboardType]);
			
			//Show children to simulate panel enable
			S_Helper.MoveToLayerRecursively(entriesPanel.transform, LayerMask.NameToLayer("GUI"));
			
			loadingPanel.SetActive(false);
			if (!initialized)
			{
				S_MainMenu.instance().leaderboardsUIMapping.GoToStartPosition();
				initialized = true;
			}
		}
		downloading = false;
	}
}
