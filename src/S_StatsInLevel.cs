using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stats earned in the current level. They stay here (and in the undo snapshots) until the level
/// ends, when AddStatsToGlobal adds them to the player's totals. One per level scene.
/// </summary>
public class S_StatsInLevel : MonoBehaviour
{
	public Dictionary<S_StatsManager.StatTypes, int> statsDictionaryInLevel;

	private static S_StatsInLevel Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			ResetStats();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public static S_StatsInLevel instance()
	{
		return Instance;
	}

	public void IncreaseStat(S_StatsManager.StatTypes type, int value)
	{
		statsDictionaryInLevel[type] += value;
	}

	/// <summary>
	/// Adds this level's counts to the player's totals (saved, and passed to the achievements),
	/// then starts the counts again from 0 so they are not added twice.
	/// </summary>
	public void AddStatsToGlobal()
	{
		S_StatsManager statsManager = S_StatsManager.instance();
		List<S_StatsManager.StatTypes> types = new List<S_StatsManager.StatTypes>();
		List<int> totals = new List<int>();

		foreach (KeyValuePair<S_StatsManager.StatTypes, int> stat in statsDictionaryInLevel)
		{
			if (stat.Value != 0)
			{
				types.Add(stat.Key);
				totals.Add(statsManager.GetStat(stat.Key) + stat.Value);
			}
		}

		// Run by the stats manager, which outlives the level scene; one write to the save.
		if (types.Count > 0)
		{
			statsManager.StartCoroutine(statsManager.SetMultipleStats(types.ToArray(), totals.ToArray()));
		}

		ResetStats();
	}

	/// <summary>
	/// Every stat back to 0, e.g. when the level starts again.
	/// </summary>
	public void ResetStats()
	{
		statsDictionaryInLevel = new Dictionary<S_StatsManager.StatTypes, int>();

		foreach (S_StatsManager.StatTypes type in System.Enum.GetValues(typeof(S_StatsManager.StatTypes)))
		{
			statsDictionaryInLevel.Add(type, 0);
		}
	}
}
