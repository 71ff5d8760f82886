using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the main menu prefab: one panel is shown at a time (the main panel or one sub-menu), each
/// with its own button mapping for keyboard/pad navigation. The buttons call the *Pressed methods.
/// </summary>
public class S_MainMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject p_mainPanel;
	[SerializeField]
	private GameObject p_optionsPanel;
	[SerializeField]
	private GameObject p_levelEditorMenuPanel;
	[SerializeField]
	private GameObject p_videosPanel;
	[SerializeField]
	private GameObject p_achievementsPanel;
	[SerializeField]
	private GameObject p_leaderboardsPanel;
	[SerializeField]
	private GameObject p_creditsPanel;

	public S_ButtonMapping mainMenuUIMapping;
	public S_ButtonMapping optionsUIMapping;
	public S_ButtonMapping levelEditorMenuUIMapping;
	public S_ButtonMapping videosUIMapping;
	public S_ButtonMapping achievementsUIMapping;
	public S_ButtonMapping leaderboardsUIMapping;
	public S_ButtonMapping creditsUIMapping;

	private GameObject p_currentPanel;

	private static S_MainMenu Instance;

	void Awake()
	{
		// A menu destroyed on leaving the menu scene reads as null here, so the next copy takes over.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs when the prefab is created and each time the GUI camera enables it again.
	/// </summary>
	void OnEnable()
	{
		ShowPanel(p_mainPanel, mainMenuUIMapping);
	}

	public static S_MainMenu instance()
	{
		return Instance;
	}

	#region Panels
	private void ShowPanel(GameObject panel, S_ButtonMapping mapping)
	{
		foreach (GameObject menuPanel in new GameObject[] {p_mainPanel, p_optionsPanel, p_levelEditorMenuPanel, p_videosPanel, p_achievementsPanel, p_leaderboardsPanel, p_creditsPanel})
		{
			if (menuPanel != panel)
			{
				menuPanel.SetActive(false);
			}
		}
		panel.SetActive(true);
		p_currentPanel = panel;

		if (mapping != null)
		{
			StartCoroutine(SetMappingCoroutine(panel, mapping));
		}
	}

	/// <summary>
	/// Waits a frame so the panel's elements have run their Start (positions, lists) before the
	/// cursor is placed on them.
	/// </summary>
	private IEnumerator SetMappingCoroutine(GameObject panel, S_ButtonMapping mapping)
	{
		yield return null;

		if (p_currentPanel != panel)
		{
			yield break;
		}

		mapping.SetThisButtonMapping();

		if (panel == p_mainPanel)
		{
			S_LevelLoader.instance().HideLoadingPanel();
		}
		else if (panel == p_levelEditorMenuPanel)
		{
			panel.GetComponentInChildren<S_CustomLevelsMenu>().ShowLevelList();
		}
	}

	/// <summary>
	/// Hides the whole menu; the GUI camera enables it again when the menu scene is loaded.
	/// </summary>
	private void HideMenu()
	{
		ShowPanel(p_mainPanel, null);
		S_GUICamera_MouseCraft.instance().menuGUIObject.SetActive(false);
	}
	#endregion

	#region Navigation
	/// <summary>
	/// Back from any sub-menu to the main panel; on the main panel it does nothing.
	/// </summary>
	public void GoBack()
	{
		if (p_currentPanel != p_mainPanel)
		{
			ShowPanel(p_mainPanel, mainMenuUIMapping);
		}
	}

	public void GoToMainMenuFromOptions()
	{
		ShowPanel(p_mainPanel, mainMenuUIMapping);
	}

	/// <summary>
	/// The video scene is drawn behind the GUI camera, so the menu is hidden while a video plays.
	/// </summary>
	public void GoToVideo()
	{
		HideMenu();
	}
	#endregion

	#region Buttons
	private void PlayPressed()
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		if (levelLoader.LoadingScene)
			return;

		levelLoader.LoadScene(levelLoader.GetMapSceneName(), S_Settings.Instance.menuSceneName);
		HideMenu();
	}

	private void OptionsPressed()
	{
		ShowPanel(p_optionsPanel, optionsUIMapping);
	}

	private void LevelEditorPressed()
	{
		ShowPanel(p_levelEditorMenuPanel, levelEditorMenuUIMapping);
	}

	private void VideosPressed()
	{
		ShowPanel(p_videosPanel, videosUIMapping);
	}

	private void AchievementsPressed()
	{
		ShowPanel(p_achievementsPanel, achievementsUIMapping);
	}

	/// <summary>
	/// The view resets to the first page around the player when enabled; that page is asked for here.
	/// </summary>
	private void LeaderboardsPressed()
	{
		ShowPanel(p_leaderboardsPanel, leaderboardsUIMapping);
		S_StatsManager.instance().GetLeaderboardEntries((int)S_Leaderboards_View.LeaderboardType.YOUR, 0, 9);
	}

	private void CreditsPressed()
	{
		ShowPanel(p_creditsPanel, creditsUIMapping);
	}

	private void QuitPressed()
	{
		Application.Quit();
	}
	#endregion
}
