/*
 * Fills a fixed set of icon and tooltip slots with one page of the achievement list, and pages
 * through it with up and down buttons. currentIndex is the page number. Every refresh goes through
 * ShowAchievements, whose return value decides whether the down button stays visible.
 */
using UnityEngine;

// shows the achievement list page by page with progress tooltips
public class S_AchievementView : MonoBehaviour
{
	public GameObject downButtonObject;
	public GameObject upButtonObject;
	
	float listPositionMultiplier;
	
	int currentIndex = 0;
	
	public Material completedMaterial;
	public Material notCompletedMaterial;
	
	public PackedSprite[] achievementIcons;
	
	public S_Tooltip[] achievementTooltips;
	
	void OnEnable()
	{
		currentIndex = 0;
		
		downButtonObject.SetActive(ShowAchievements());
		
		upButtonObject.SetActive(false);
	}
	 
	// returns false if there are no more achievements to show
	bool ShowAchievements()
	{
		S_AchievementManager achievementManager = S_AchievementManager.instance();
		
		// Without a level loader the slots are left as they were, and the page reports no more
		// entries.
		if (S_LevelLoader.instance() == null)
		{
			return false;
		}

		S_TooltipStatic tooltipStatic = S_LevelLoader.instance().tooltipStatic;
		S_Locals localsScript = S_Locals.instance;
		
		string progressString = string.Empty;
		
		// With 4 slots and 10 achievements, pages 0 and 1 return true. Page 2 shows entries 8 and
		// 9, hides the last two slots and returns false.
		bool moreToShow = (currentIndex + 1) * achievementIcons.Length < achievementManager.achievementList.Count;
	
		for (int i = 0;  i < achievementIcons.Length; i++)
		{
			int currentAchievementIndex = i + currentIndex * achievementIcons.Length;

			if (currentAchievementIndex < achievementManager.achievementList.Count)
			{
				achievementIcons[i].transform.parent.gameObject.SetActive(true);
				
				S_Achievement currentAchievement = achievementManager.achievementList[currentAchievementIndex];
				
				achievementIcons[i].PlayAnim(currentAchievement.achievementNameLocalsKey);
				
				// The tooltip text is the name, the progress suffix, a blank line and the
				// description.
				achievementTooltips[i].tooltipStatic = tooltipStatic;
					
				// set achievement progress to tooltip
				if (currentAchievement.Progress >= currentAchievement.quantityToComplete)
				{
					// Progress at or above quantityToComplete counts as completed.
					progressString = " : " + localsScript.GetCurrentLanguageString("achievementCompleted");
					achievementIcons[i].renderer.material = completedMaterial;
				}
				else
				{
					// An unfinished achievement shows counts such as " : 3 / 10" only when
					// showProgress is set.
					if (currentAchievement.showProgress)
						progressString = " : " + currentAchievement.Progress + " / " + currentAchievement.quantityToComplete;
					else
						progressString = string.Empty;
						
					achievementIcons[i].renderer.material = notCompletedMaterial;
				}
				
				string achievementName = localsScript.GetCurrentLanguageString(currentAchievement.achievementNameLocalsKey);
					
				achievementTooltips[i].SetTooltipText(achievementName + progressString + "\n\n" +
					localsScript.GetCurrentLanguageString(currentAchievement.achievementDescLocalsKey));
			}
			else
			{
				achievementIcons[i].transform.parent.gameObject.SetActive(false);
				
				moreToShow = false;
			}
		}
		
		return moreToShow;
	}
	
	void DownButtonClicked()
	{		
		// This is the same test that ShowAchievements uses for moreToShow, so the page only
		// advances when the next page has entries.
		if ((currentIndex + 1) * achievementIcons.Length < S_AchievementManager.instance().achievementList.Count)
		{
			currentIndex++;
			
			// return is false if there were no more achievements to shoq
			if (ShowAchievements())
				downButtonObject.SetActive(true);	
			else
				downButtonObject.SetActive(false);
		}
		
		upButtonObject.SetActive(true);
	}
	
	void UpButtonClicked()
	{		
		// No lower bound is checked here; the up button is deactivated whenever page 0 is shown.
		currentIndex--;
		
		ShowAchievements();
		
		if (currentIndex == 0)
			upButtonObject.SetActive(false);
		else
			upButtonObject.SetActive(true);
			
		// Going back always leaves a later page, so down is shown.
		downButtonObject.SetActive(true);
	}
}
