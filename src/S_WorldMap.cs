using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One world of the map: spawns a cog for every level the player may play (the finished ones and
/// the next one) and locks or unlocks the world's map features from the save.
/// </summary>
public class S_WorldMap : MonoBehaviour
{
	public List<S_Cog> spawnedCogs = new List<S_Cog>();

	[SerializeField]
	private int p_worldNumber;
	[SerializeField]
	private GameObject p_cogPrefab;
	[SerializeField]
	private Vector3[] p_cogPositions;          //Local positions of the cogs

	private const int LEVELS_IN_WORLD = 20;

	private S_Cog[] p_cogs = new S_Cog[LEVELS_IN_WORLD];
	private S_MapFeature[] p_mapFeatures;

	void Start()
	{
		S_SaveManager saveManager = S_SaveManager.instance;

		// A world opens once every level of the world before it is finished.
		bool worldOpen = p_worldNumber == 0 || saveManager.GetFinishedLevelsInWorldNumber(p_worldNumber - 1, S_Brick_Manager.GameMode.Puzzle) == LEVELS_IN_WORLD;
		if (worldOpen)
		{
			List<int> finishedLevels = saveManager.GetUnlockedLevelsInWorld(p_worldNumber, S_Brick_Manager.GameMode.Puzzle);
			bool nextLevelSpawned = false;
			for (int level = 0; level < LEVELS_IN_WORLD; level++)
			{
				if (finishedLevels.Contains(level))
				{
					SpawnCog(level);
				}
				else if (!nextLevelSpawned)
				{
					SpawnCog(level);
					nextLevelSpawned = true;
				}
			}
			UpdateSpawnedCogs();
		}

		p_mapFeatures = GetComponentsInChildren<S_MapFeature>();
		foreach (S_MapFeature mapFeature in p_mapFeatures)
		{
			if (saveManager.IsLevelFinished(p_worldNumber, mapFeature.unlockAfterLevel, S_Brick_Manager.GameMode.Puzzle))
			{
				mapFeature.Unlock();
			}
			else
			{
				mapFeature.Lock();
			}
		}
	}

	/// <summary>
	/// Editor cheat: shows every level of the world. It is called every frame while the keys are
	/// held, so only the cogs not spawned yet are added.
	/// </summary>
	public void SpawnAllLevels()
	{
		bool cogAdded = false;
		for (int level = 0; level < LEVELS_IN_WORLD; level++)
		{
			if (p_cogs[level] == null)
			{
				SpawnCog(level);
				cogAdded = true;
			}
		}

		if (cogAdded)
		{
			UpdateSpawnedCogs();
			if (S_MapManager.instance().GetCurrentWorldIndex() == p_worldNumber)
			{
				S_MapManager.instance().PopulateMapButtonMapping(true);
			}
		}
	}

	private void SpawnCog(int level)
	{
		GameObject cogObject = Instantiate(p_cogPrefab) as GameObject;
		S_Cog cog = cogObject.GetComponent<S_Cog>();
		Transform cogTransform = cogObject.transform;
		cogTransform.parent = transform;

		cogTransform.localPosition = p_cogPositions[level];

		cog.Init(level, p_worldNumber);
		cog.cogType = GetCogType(S_SaveManager.instance.GetLevelInfo(p_worldNumber, level));
		cog.Show(true);
		p_cogs[level] = cog;
	}

	/// <summary>
	/// GOLD for every anima shard and all three mice, SILVER for three mice, BROWN for any other
	/// finish (as the summary's PERFECT, GREAT, GOOD); NEW for a level not finished yet.
	/// </summary>
	private S_Cog.CogType GetCogType(LevelInfo levelInfo)
	{
		if (levelInfo == null)
			return S_Cog.CogType.NEW;
		if (levelInfo.miceSurvived == 3 && levelInfo.animaCollected == levelInfo.maximumAmountOfAnima)
			return S_Cog.CogType.GOLD;
		if (levelInfo.miceSurvived == 3)
			return S_Cog.CogType.SILVER;
		return S_Cog.CogType.BROWN;
	}

	/// <summary>
	/// Refills the list in place and in level order; the map's button mapping shares this list.
	/// </summary>
	private void UpdateSpawnedCogs()
	{
		spawnedCogs.Clear();
		foreach (S_Cog cog in p_cogs)
		{
			if (cog != null)
			{
				spawnedCogs.Add(cog);
			}
		}
	}

	public void SetCogColliders(bool valueToSet)
	{
		foreach (S_Cog cog in spawnedCogs)
		{
			cog.EnableCollider(valueToSet);
		}
	}

	public void SetMapFeatureColliders(bool valueToSet)
	{
		foreach (S_MapFeature mapFeature in p_mapFeatures)
		{
			if (valueToSet)
				mapFeature.EnableCollider();
			else
				mapFeature.DisableCollider();
		}
	}
}
