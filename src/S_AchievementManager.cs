using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_AchievementManager : MonoBehaviour
{
	[SerializeField]
	public List<S_Achievement> achievementList;
	
	// whether S_AchievementPopUp.instance().ShowPopUp coroutine will be called on achievement progress update
	public bool showAchievementNotification = false;

	#region Singleton
	
	static S_AchievementManager Instance;
	void Awake()
    {
        // A second copy arriving with a newly loaded scene destroys itself so the first list and
        // its progress survive.
        if (Instance) 
		{
			Destroy(gameObject);
		}
        else
		{
			// achievements should be loaded during the lifetime of the app
			DontDestroyOnLoad(gameObject);
			
			Instance = this;
		}
    }

	public static S_AchievementManager instance()
	{
		return Instance;
	}

	#endregion
	
	public virtual void UpdateAchievementsOfType(S_StatsManager.StatTypes statIncreasedType, int currentStatQuantity)
	{
		// Progress is set to the stat's current total, not incremented, so currentStatQuantity
		// must be the running count for this stat type.
		foreach (S_Achievement currentAchievement in achievementList)
		{
			// check if this achievement is already completed or not
			if (currentAchievement.achievementType == statIncreasedType &&
				(currentAchievement.quantityToComplete - currentAchievement.Progress) > 0)
			{
				// update it's progress
				currentAchievement.Progress = currentStatQuantity;
				
				// The popup is only queued on the update that crosses the threshold; completed
				// achievements are skipped by the check above, so it fires once.
				if ((currentAchievement.quantityToComplete - currentAchievement.Progress) <= 0 && showAchievementNotification)
				{
					StartCoroutine(S_AchievementPopUp.instance().ShowPopUp(currentAchievement.achievementNameLocalsKey));
				}
			}
		}
	}
}
