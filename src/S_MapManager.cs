using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The world map scene: four worlds side by side, the camera moved to the current one. Picking a
/// cog loads its level (S_Cog), map features show a blueprint card, back returns to the menu.
/// </summary>
public class S_MapManager : MonoBehaviour
{
	public S_WorldMap[] worldMaps;
	public int currentWorldIndex;
	public Camera mainCamera;

	[SerializeField]
	private S_ButtonMappingMap p_mapButtonMapping;
	[SerializeField]
	private S_ButtonMapping p_bluePrintButtonMapping;

	[SerializeField]
	private GameObject p_bluePrintPanel;
	[SerializeField]
	private TextMesh p_bluePrintTitle;
	[SerializeField]
	private TextMesh p_bluePrintDescription;
	[SerializeField]
	private Transform p_bluePrintHolder;          //Parent of the blueprint model shown on the card

	[SerializeField]
	private float p_worldChangeTime = 1.0f;

	private Vector3 p_cameraOffset;              //Camera position relative to the world it shows
	private GameObject p_currentBluePrint;
	private bool p_bluePrintShown;
	private bool p_leavingMap;

	// Finished levels of the current world when the map was left for a level (-1: not left yet).
	// A world counts as just completed when it was not complete then and is now.
	private static int p_finishedLevelsOnLeaving = -1;

	private static S_MapManager Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		p_cameraOffset = mainCamera.transform.position - worldMaps[0].transform.position;
		p_bluePrintPanel.SetActive(false);
	}

	IEnumerator Start()
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		// The loader names the scene the map came from only once its load has ended.
		while (levelLoader.LoadingScene)
			yield return null;

		int lastWorld = levelLoader.GetWorldNumber();
		bool backFromNewWorldVideo = levelLoader.LastSceneName.StartsWith("videoPlayer")
			&& S_VideoManager.instance().GetCurrentVideoType() == S_VideoManager.VideoType.NEW_WORLD;

		// The map starts at the world of the last played level, or at the one it just opened.
		currentWorldIndex = 0;
		if (lastWorld >= 0 && lastWorld < worldMaps.Length)
		{
			currentWorldIndex = lastWorld;
			if (backFromNewWorldVideo && lastWorld + 1 < worldMaps.Length)
			{
				currentWorldIndex = lastWorld + 1;
			}
		}
		mainCamera.transform.position = worldMaps[currentWorldIndex].transform.position + p_cameraOffset;

		// The worlds spawn their cogs in their Start.
		yield return null;

		PopulateMapButtonMapping(true);
		p_mapButtonMapping.SetThisButtonMapping();

		// Completing a world plays the new world video (the outro after the last world) once; the map
		// is loaded again after it.
		if (lastWorld >= 0 && lastWorld < worldMaps.Length && p_finishedLevelsOnLeaving < 20
			&& S_SaveManager.instance.GetFinishedLevelsInWorldNumber(lastWorld, S_Brick_Manager.GameMode.Puzzle) == 20)
		{
			LeaveMap();
			p_finishedLevelsOnLeaving = 20;
			if (!AudioController.IsPlaying("LabComplete"))
			{
				AudioController.PlayMusic("LabComplete");
			}
			S_VideoManager.VideoType videoType = lastWorld == worldMaps.Length - 1 ? S_VideoManager.VideoType.OUTRO : S_VideoManager.VideoType.NEW_WORLD;
			S_VideoManager.instance().PlayVideo(videoType, levelLoader.GetMapSceneName());
			yield break;
		}

		if (backFromNewWorldVideo && worldMaps[currentWorldIndex].spawnedCogs.Count > 0)
		{
			// The first cog of the new world grows in; it turns the feature colliders back on.
			SetMapFeatureColliders(false);
			S_Cog newCog = worldMaps[currentWorldIndex].spawnedCogs[0];
			newCog.StartCoroutine(newCog.AnimateCogNewInNewWorld());
		}
	}

	public static S_MapManager instance()
	{
		return Instance;
	}

	public int GetCurrentWorldIndex()
	{
		return currentWorldIndex;
	}

	public void PopulateMapButtonMapping(bool goToLastCog)
	{
		p_mapButtonMapping.PopulateWithCogsFromWorldMap(worldMaps[currentWorldIndex], goToLastCog);
	}

	#region Worlds
	/// <summary>
	/// checkIfWorldOpen: go only when every level of the current world is finished.
	/// goToLastCog: the cursor lands on the new world's last cog instead of its first.
	/// </summary>
	public void NextWorld(bool checkIfWorldOpen, bool goToLastCog)
	{
		if (p_leavingMap || p_bluePrintShown || currentWorldIndex >= worldMaps.Length - 1)
			return;

		if (checkIfWorldOpen && S_SaveManager.instance.GetFinishedLevelsInWorldNumber(currentWorldIndex, S_Brick_Manager.GameMode.Puzzle) < 20)
			return;

		ChangeWorld(currentWorldIndex + 1, goToLastCog);
	}

	public void PreviousWorld()
	{
		if (p_leavingMap || p_bluePrintShown || currentWorldIndex <= 0)
			return;

		ChangeWorld(currentWorldIndex - 1, true);
	}

	/// <summary>
	/// Button target of the map's "next world" arrow.
	/// </summary>
	private void NextWorldPressed()
	{
		NextWorld(true, true);
	}

	private void ChangeWorld(int newWorldIndex, bool goToLastCog)
	{
		currentWorldIndex = newWorldIndex;
		HOTween.Kill(mainCamera.transform);
		HOTween.To(mainCamera.transform, p_worldChangeTime, new TweenParms().Prop("position", worldMaps[currentWorldIndex].transform.position + p_cameraOffset).Ease(EaseType.EaseInOutQuad));
		PopulateMapButtonMapping(goToLastCog);
	}
	#endregion

	#region Leaving
	/// <summary>
	/// Called by the pressed cog before it loads its level (or the intro video): the map takes no
	/// more input.
	/// </summary>
	public void GoToLevel()
	{
		LeaveMap();
		p_finishedLevelsOnLeaving = S_SaveManager.instance.GetFinishedLevelsInWorldNumber(currentWorldIndex, S_Brick_Manager.GameMode.Puzzle);
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}

	public void ReturnToMainMenu()
	{
		if (p_leavingMap || p_bluePrintShown)
			return;

		LeaveMap();
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		levelLoader.LoadScene(S_Settings.Instance.menuSceneName, levelLoader.GetMapSceneName());
	}

	private void LeaveMap()
	{
		p_leavingMap = true;
		SetMapFeatureColliders(false);
		worldMaps[currentWorldIndex].SetCogColliders(false);
	}
	#endregion

	#region BluePrint
	public void StartShowBluePrint(string titleKey, string descKey, GameObject bluePrintPrefab)
	{
		if (p_leavingMap || p_bluePrintShown)
			return;

		StartCoroutine(ShowBluePrintCoroutine(titleKey, descKey, bluePrintPrefab));
	}

	private IEnumerator ShowBluePrintCoroutine(string titleKey, string descKey, GameObject bluePrintPrefab)
	{
		p_bluePrintShown = true;
		SetMapFeatureColliders(false);
		worldMaps[currentWorldIndex].SetCogColliders(false);

		p_bluePrintTitle.text = S_Locals.instance.GetCurrentLanguageString(titleKey);
		p_bluePrintDescription.text = S_Locals.instance.GetCurrentLanguageString(descKey);
		if (bluePrintPrefab != null)
		{
			p_currentBluePrint = Instantiate(bluePrintPrefab) as GameObject;
			p_currentBluePrint.transform.parent = p_bluePrintHolder;
			p_currentBluePrint.transform.localPosition = Vector3.zero;
		}
		p_bluePrintPanel.SetActive(true);
		p_bluePrintButtonMapping.SetThisButtonMapping();

		// The click that opened the card must not close it.
		yield return null;

		while (p_bluePrintShown)
		{
			if (Input.anyKeyDown)
			{
				HideBluePrint();
			}
			yield return null;
		}

		// One frame later, so the key that closed the card does not also act on the map.
		yield return null;
		p_mapButtonMapping.SetThisButtonMapping();
	}

	/// <summary>
	/// Also the target of the card's close button.
	/// </summary>
	private void HideBluePrint()
	{
		if (!p_bluePrintShown)
			return;

		p_bluePrintShown = false;
		p_bluePrintPanel.SetActive(false);
		if (p_currentBluePrint)
		{
			Destroy(p_currentBluePrint);
		}

		worldMaps[currentWorldIndex].SetCogColliders(true);
		EnableMapFeatureColliders();
	}

	public void EnableMapFeatureColliders()
	{
		SetMapFeatureColliders(true);
	}

	private void SetMapFeatureColliders(bool valueToSet)
	{
		foreach (S_WorldMap worldMap in worldMaps)
		{
			worldMap.SetMapFeatureColliders(valueToSet);
		}
	}
	#endregion
}
