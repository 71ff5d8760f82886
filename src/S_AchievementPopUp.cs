/*
 * Shows a slide-in achievement notification with an icon animation and a localized name wrapped
 * onto two lines. Start waits for the background sprite to initialize and works out how far the
 * pop-up rises. The first ShowPopUp call creates the show and hide tweens, and later calls restart
 * them. Calls that arrive while a notification is visible are queued by key. OnHide runs when the
 * hide tween completes: it restores the label size and starts the next queued key. Until Start has
 * finished, ShowPopUp does nothing.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class S_AchievementPopUp : MonoBehaviour
{
	public S_GUI_SpriteElement popUpSpriteScript;
	public PackedSprite iconSprite;
	
	public TextMesh achievementNameLabel;
	
	public float yPosMod = 50;
	
	#region Singleton
	
	static S_AchievementPopUp Instance;
	
	void Awake()
	{
		if (Instance) 
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		
			Instance = this;
		}
       
       thisTransform = transform;
       
       notificationQueue = new List<string>();
       
       // sets right font size to achievement name text
       achievementNameLabel.characterSize *= S_Locals.instance.GetCurrentLanguageFontModificator();
	}

	public static S_AchievementPopUp instance()
	{
		return Instance;
	}

	#endregion
	
	bool isInitialized = false;
	
	float yTransition;
	
	Transform thisTransform;
	
	Tweener showTween;
	Tweener hideTween;
	
	Vector3 initialPosition;
			
	List<string> notificationQueue;
	
	bool showingNotification = false;
	
	float lastCharacterSize;
	
	IEnumerator Start()
	{
		while (!popUpSpriteScript.IsInititated())
		{
			yield return new WaitForEndOfFrame();
		}
		
		isInitialized = true;
		
		initialPosition = thisTransform.localPosition;
		
		// The rise distance is the sprite height plus yPosMod scaled by the GUI ratio; with the
		// default 50 and a ratio of 2, a 100-high sprite rises 200.
		yTransition = popUpSpriteScript.sprite.height + S_GUIManager.instance().ratio * yPosMod;
	}
	
	public void StartShowPopUpCoroutine(string achievementNameKey, float delay = 0)
	{
		StartCoroutine(ShowPopUp(achievementNameKey, delay));
	}
	
	public IEnumerator ShowPopUp(string achievementNameKey, float delay = 0)
	{
		if (isInitialized)
		{
			// separate label characters before showing popup
			string achievementLabelString = S_Locals.instance.GetCurrentLanguageString(achievementNameKey);
			// Names over 15 characters are wrapped: whole words fill the first line up to 15
			// characters, and the rest follow a newline. For "Master of the Cheese Lab", "Master
			// of the" is 13 characters and adding Cheese would make 20, so the result is "Master
			// of the\nCheese Lab". If the first word alone exceeds 15, the first line is empty.
			if (achievementLabelString.Length > 15)
			{
				// separate by space
				string[] tempStrings = achievementLabelString.Split(' ');
				// Counts the words taken onto the first line, so the second loop resumes at the
				// first word skipped.
				int i= 0;
				
				string tempAchievementLabel = string.Empty;
				foreach (string nameElement in tempStrings)
				{
					if (tempAchievementLabel.Length + nameElement.Length + (tempAchievementLabel.Length == 0 ? 0 : 1) <= 15)
					{
						i++;
						
						if (tempAchievementLabel.Length == 0)
							tempAchievementLabel += nameElement;
						else
							tempAchievementLabel = tempAchievementLabel + " " + nameElement;
					}
					else
						break;
				} 
				
				tempAchievementLabel = tempAchievementLabel + "\n";
				
				for (int j = i; j < tempStrings.Length; j++)
				{
					tempAchievementLabel += tempStrings[j];
					
					if (j < tempStrings.Length - 1)
						tempAchievementLabel += " ";
				}

				achievementLabelString = tempAchievementLabel;
			}
					
			// showTween is assigned before the first call's first yield, so a call made while any
			// notification shows takes this branch and is queued by its raw key, which is wrapped
			// only when it is shown.
			if(showTween != null) // notification was initiated, decide - stack to que or instantly show
			{
				// if no notification is currently shown
				if (!showingNotification)
				{
					achievementNameLabel.text = achievementLabelString;

					lastCharacterSize = achievementNameLabel.characterSize;
			       	achievementNameLabel.characterSize *= S_Locals.instance.GetFontModificator(achievementNameKey);

					showingNotification = true;
					
					// The delay is applied only on this path; the first notification ignores it.
					yield return new WaitForSeconds(delay);
					
					showTween.enabled = true;
					hideTween.enabled = true;
										
					iconSprite.PlayAnim(achievementNameKey);
						
						showTween.Restart();
					
						yield return new WaitForSeconds(2);
					
					hideTween.Restart();
				}
				else
					notificationQueue.Add(achievementNameKey);
			}
			else // first notification
			{	
				achievementNameLabel.text = achievementLabelString;

				lastCharacterSize = achievementNameLabel.characterSize;
			    achievementNameLabel.characterSize *= S_Locals.instance.GetFontModificator(achievementNameKey);

				showingNotification = true;
				
				iconSprite.PlayAnim(achievementNameKey);
				
				// Moves up by yTransition relative to the current position. autoKillOnComplete is
				// off so that both tweens survive completion and can be restarted for later
				// notifications.
				showTween = HOTween.To(thisTransform, 0.5f, new TweenParms().Prop("localPosition", Vector3.up * yTransition, true).Ease(EaseType.EaseOutBack));
				showTween.autoKillOnComplete = false;
				
				yield return new WaitForSeconds(2);
				
				// Returns to the position recorded in Start and calls OnHide on completion, which
				// drives the queue.
				hideTween = HOTween.To(thisTransform, 0.5f, new TweenParms().Prop("localPosition", initialPosition).Ease(EaseType.EaseInBack).
					OnComplete(OnHide));
				hideTween.autoKillOnComplete = false;
			}
		}
	}

	// resets the popup after hiding and shows the next queued notification
	void OnHide()
	{
		// Undoes the per-key font multiplier applied when showing, so sizes do not compound across
		// notifications.
		achievementNameLabel.characterSize = lastCharacterSize;
		
		showingNotification = false;	
		
		showTween.enabled = false;
		hideTween.enabled = false;
		
		thisTransform.localPosition = initialPosition;
		
		if (notificationQueue.Count > 0)
		{
			// ShowPopUp runs synchronously up to its first yield, so showingNotification is
			// already set before the key leaves the queue.
			StartCoroutine(ShowPopUp(notificationQueue[0], 0.3f));
			notificationQueue.RemoveAt(0);
		}
	}
}
