using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's statistics over all play: kept in statsDictionary, saved through S_SaveManager,
/// fed to the achievements, and the leaderboard score is submitted to the leaderboard service.
/// The first copy survives scene loads; later copies destroy themselves.
/// </summary>
public class S_StatsManager : MonoBehaviour
{
	// Saved by name (the element names in the save's stats), so names must not change.
	public enum StatTypes
	{
		LEVELS_COMPLETED,
		LEVELS_DESIGNED,
		ANIMA_SHARDS,
		GOLDEN_COGS,
		FEATURES_UNLOCKED,
		BRICKS_BUILDED,
		BRICKS_ROTATED,
		BRICKS_CRUMBLING_BUILDED,
		BRICKS_ELECTRIC_BUILDED,
		BRICKS_JELLY_BUILDED,
		BRICKS_MOVING_BUILDED,
		RATS_KILLED,
		RATS_KILLED_ACID,
		RATS_KILLED_BRICK,
		RATS_KILLED_ELECTRIC,
		RATS_KILLED_HEIGHT,
		RATS_KILLED_TNT,
		RATS_KILLED_WATER
	}

	public Dictionary<StatTypes, int> statsDictionary;

	//The stat whose total is the player's score on the leaderboard
	[SerializeField] private StatTypes p_leaderboardStat = StatTypes.ANIMA_SHARDS;
	
	private bool p_statsLoaded = false;

	private static S_StatsManager Instance;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			// Every stat starts at 0, so a fresh save writes all of them and loading only
			// overwrites the ones found on disc.
			statsDictionary = new Dictionary<StatTypes, int>();
			foreach (StatTypes type in System.Enum.GetValues(typeof(StatTypes)))
			{
				statsDictionary.Add(type, 0);
			}
		}
	}

	public static S_StatsManager instance()
	{
		return Instance;
	}

	/// <summary>
	/// Run by S_SaveManager once the save is loaded; S_SaveManager fills statsDictionary and
	/// calls StatsLoaded.
	/// </summary>
	public IEnumerator LoadStats()
	{
		yield return StartCoroutine(S_SaveManager.instance.LoadStatsFromDisc());
	}

	/// <summary>
	/// The loaded totals become the achievements' progress, without pop-ups for achievements
	/// completed in earlier sessions.
	/// </summary>
	public void StatsLoaded()
	{
		p_statsLoaded = true;

		S_AchievementManager achievementManager = S_AchievementManager.instance();
		bool showNotification = achievementManager.showAchievementNotification;
		achievementManager.showAchievementNotification = false;

		foreach (KeyValuePair<StatTypes, int> stat in statsDictionary)
		{
			achievementManager.UpdateAchievementsOfType(stat.Key, stat.Value);
		}

		achievementManager.showAchievementNotification = showNotification;

		// A score from earlier sessions reaches the board even before the next level is won.
		if (statsDictionary[p_leaderboardStat] > 0)
		{
			SubmitLeaderboardScore(p_leaderboardStat, statsDictionary[p_leaderboardStat]);
		}
	}

	public int GetStat(StatTypes type)
	{
		return statsDictionary[type];
	}

	/// <summary>
	/// Sets a stat's total; saveToDisc writes it to the save, updateAchievements passes the new
	/// total to the achievements of that stat.
	/// </summary>
	public void SetStat(StatTypes type, int value, bool saveToDisc, bool updateAchievements)
	{
		statsDictionary[type] = value;

		if (saveToDisc)
		{
			S_SaveManager.instance.StartCoroutine(S_SaveManager.instance.SaveStatToDisc(type, value));
		}

		if (updateAchievements)
		{
			UpdateAchievements(type, value);
		}

		SubmitLeaderboardScore(type, value);
	}

	/// <summary>
	/// Sets several stat totals at once (types[i] to values[i]) and saves them in one write.
	/// </summary>
	public IEnumerator SetMultipleStats(StatTypes[] types, int[] values)
	{
		for (int i = 0; i < types.Length; i++)
		{
			statsDictionary[types[i]] = values[i];

			UpdateAchievements(types[i], values[i]);
			SubmitLeaderboardScore(types[i], values[i]);
		}

		yield return S_SaveManager.instance.StartCoroutine(S_SaveManager.instance.SaveMultipleStats(types, values));
	}

	/// <summary>
	/// Asks the leaderboard service for a page of the given board (an S_Leaderboards_View
	/// LeaderboardType) and hands the entries to the leaderboard view when they arrive.
	/// </summary>
	public void GetLeaderboardEntries(int type, int start, int end)
	{
		StartCoroutine(DownloadLeaderboardEntries(type, start, end));
	}

	private IEnumerator DownloadLeaderboardEntries(int type, int start, int end)
	{
		LeaderboardService.RequestType request = LeaderboardService.RequestType.AroundUser;

		switch ((S_Leaderboards_View.LeaderboardType)type)
		{
		case S_Leaderboards_View.LeaderboardType.GLOBAL:
			request = LeaderboardService.RequestType.Global;
			break;
		case S_Leaderboards_View.LeaderboardType.FRIENDS:
			request = LeaderboardService.RequestType.Friends;
			break;
		}

		LeaderboardService.Entry[] downloaded = LeaderboardService.DownloadEntries(p_leaderboardStat.ToString(), request, start, end);

		// The answer comes back on a later frame, as from a server.
		yield return null;

		LeaderboardStruct[] entries = new LeaderboardStruct[downloaded.Length];
		for (int i = 0; i < downloaded.Length; i++)
		{
			entries[i] = new LeaderboardStruct(downloaded[i].rank, downloaded[i].name, downloaded[i].score);
		}

		if (S_Leaderboards_View.Instance)
		{
			S_Leaderboards_View.Instance.SetLeaderboardViewCoroutine(entries);
		}
	}

	private void UpdateAchievements(StatTypes type, int value)
	{
		S_AchievementManager.instance().UpdateAchievementsOfType(type, value);
	}

	private void SubmitLeaderboardScore(StatTypes type, int value)
	{
		// Nothing is submitted before the saved totals are loaded, so a partial total never
		// reaches the board.
		if (p_statsLoaded && type == p_leaderboardStat)
		{
			LeaderboardService.UploadScore(p_leaderboardStat.ToString(), value);
		}
	}
}
