using UnityEngine;
using System;

/// <summary>
/// One achievement of S_AchievementManager's list: completed when its stat's total reaches
/// quantityToComplete.
/// </summary>
[Serializable]
public class S_Achievement
{
	public string achievementNameLocalsKey;		//Also the name of its icon's animation
	public string achievementDescLocalsKey;
	public S_StatsManager.StatTypes achievementType;
	public int quantityToComplete = 1;
	public bool showProgress = true;			//Whether the tooltip shows "progress / quantity"

	// The stat's current total, set by S_AchievementManager; not saved, it comes from the stats.
	public int Progress { get; set; }
}
