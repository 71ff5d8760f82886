/*
 * Shows an end-of-level summary panel that slides in beside the cheese, counts up mice and anima
 * shards on a text label, then reveals a graded mark. Awake parks the panel far above the scene
 * and writes a zeroed label. SetLevelSummary stores the results and grades them, and BringIn moves
 * the panel into view and hands StartStatsCoroutine to the inherited GoToPosition. StatsCoroutine
 * reads the stored counts and the mark, so the summary should be set before it runs or the label
 * counts stay at zero. When noAnima is set, only the mice line is shown and counted.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_SummaryScreen : S_TutorialProjector
{
	public enum LevelMark
	{
		GOOD, GREAT, PERFECT
	}

	public LevelMark levelMark;
	public TextMesh p_statsLabel;
	public TextMesh p_levelMarkLabel;
	
	//Calculated stats
	int animaShardsCollected; //Number of collected shards
	int animaShardsInLevel; //Number total number of shards in level
	int miceMade; //Number of mice made in a level
	private Vector3 startPosition; //Start position of summary screen

	public bool noAnima;

	protected override void Awake ()
	{
		StartFloating();
		StartPropellerAnim();
		
		//Count summary stats
		animaShardsInLevel = S_Brick_Manager.instance().GetNumberOfAnimaAtStart();
		
		// Keeps the panel out of view at y = 100 until BringIn places it.
		thisTransform.position = new Vector3(0, 100, 0);
		if(!noAnima)
			p_statsLabel.text = "0/3\n0/" + animaShardsInLevel.ToString();
		else
			p_statsLabel.text = "0/3";
	}

	public void BringIn()
	{
		//Get position of camera and mouse
		Vector3 cheesePos = S_Cheese.instance().GetWorldPosition();
		// The cheese's viewport position runs from 0 to 1 across the screen, so 0.5 is the middle.
		Vector3 cheeseVPPosition = S_Brick_Manager.instance().GetBrickCamera().WorldToViewportPoint(cheesePos);

		Vector3 viewportCenterPoint = cheeseVPPosition;
		
		//make followPosition to the left, if cursor is to the right
		float targetRotation = 1f;
		// Only viewport x is replaced; y and z keep the cheese's values. Example: cheese at x 0.8
		// puts the panel at x 0.3, and targetRotation -1 makes it start 10 units further left and
		// turn -20 degrees.
		if(cheeseVPPosition.x > .5f)
		{
			viewportCenterPoint = new Vector3(0.3f, viewportCenterPoint.y, viewportCenterPoint.z);
			targetRotation = -1f;
		}
		//or to the right, if cursor is to the left
		else
		{
			viewportCenterPoint = new Vector3(0.7f, viewportCenterPoint.y, viewportCenterPoint.z);
			targetRotation = 1f;
		}

		Vector3 newPos = S_Brick_Manager.instance().GetBrickCamera().ViewportToWorldPoint(viewportCenterPoint);
		// Height and depth are fixed whatever the viewport y was.
		newPos.y = 0;
		newPos.z = 10;

		startPosition = newPos;
		startPosition.x += targetRotation * 10f;
		//Send projector
		thisTransform.position = startPosition;

		// StartStatsCoroutine is passed as the callback that begins the count-up.
		GoToPosition(newPos, targetRotation * 20f, 2f, EaseType.EaseInOutBack, StartStatsCoroutine);
	}

	public void SetLevelSummary(int _animaShardsCollected, int _miceMade)
	{
		animaShardsCollected = _animaShardsCollected;
		miceMade = _miceMade;

		SetLevelMark();
	}

	public void SetLevelMark()
	{
		// PERFECT needs every shard and three mice, GREAT needs three mice with any shard count,
		// and anything else is GOOD. In a level with no shards, three mice already gives PERFECT
		// because 0 equals 0.
		if(animaShardsCollected == animaShardsInLevel && miceMade == 3)
			levelMark = LevelMark.PERFECT;
		else if(miceMade == 3)
			levelMark = LevelMark.GREAT;
		else
			levelMark = LevelMark.GOOD;
	}

	protected override void ResetLocalRotation (float delayDuration, float yRotation, bool undo = false)
	{
		// Tweens only the Y rotation to the given angle over 0.5 s after the delay, under the id
		// "moveRotation".
		HOTween.To(thisTransform, .5f, (new TweenParms()).Delay(delayDuration).Prop("localRotation", Quaternion.Euler(0, yRotation, 0)).Id("moveRotation"));
	}

	void StartStatsCoroutine()
	{
		StartCoroutine(StatsCoroutine());
	}

	IEnumerator StatsCoroutine()
	{
		int animaOnLabel = 0;
		int miceOnLabel = 0;

		if(!noAnima)
		{
			// Spreads the shard count over about one second, so 4 shards tick every 0.25 s. Max
			// with 1 avoids dividing by zero when none were collected.
			float animaWaitTime = 1f/Mathf.Max(animaShardsCollected, 1);
			//Animate mice
			while(miceOnLabel != (miceMade))
			{
				// Each mouse adds one to the label every 0.3 s.
				yield return StartCoroutine(WaitForTime(.3f));
				miceOnLabel++;
				p_statsLabel.text = miceOnLabel.ToString() + "/3\n" + (animaOnLabel) + "/" + animaShardsInLevel.ToString();
			}
			if(animaShardsCollected == 0)
			{
				// With no shards to count, a fixed one second pause keeps the pacing before the
				// mark.
				yield return StartCoroutine(WaitForTime(1.0f));
			}
			else
			{
				while(animaOnLabel != (animaShardsCollected))
				{
					yield return StartCoroutine(WaitForTime(animaWaitTime));
					animaOnLabel++;
					p_statsLabel.text = miceOnLabel.ToString() + "/3\n" + (animaOnLabel) + "/" + animaShardsInLevel.ToString();
				}
			}
			p_statsLabel.text = miceOnLabel.ToString() + "/3\n" + (animaOnLabel) + "/" + animaShardsInLevel.ToString();
		}
		else
		{
			//Animate mice
			while(miceOnLabel != (miceMade))
			{
				yield return StartCoroutine(WaitForTime(.3f));
				miceOnLabel++;
				p_statsLabel.text = miceOnLabel.ToString() + "/3";
			}
			yield return StartCoroutine(WaitForTime(1.25f));
		}

		//Animate level mark
		S_Locals localsScript = S_Locals.instance;
		// The mark's enum index builds the keys "levelMark0" to "levelMark2", which give both the
		// localized word and a size factor for it.
		p_levelMarkLabel.text = localsScript.GetCurrentLanguageString("levelMark" + ((int)levelMark).ToString()) + "!";
		p_levelMarkLabel.characterSize *= localsScript.GetFontModificator("levelMark" + ((int)levelMark).ToString());

		yield return StartCoroutine(WaitForTime(0.5f));
		yield return StartCoroutine(ShowLevelMark());
	}


	IEnumerator ShowLevelMark()
	{
		// Moves framesParent 4 units left relative to where it is, and waits until the tween
		// completes.
		yield return StartCoroutine(HOTween.To(framesParent, .5f, (new TweenParms()).Prop("localPosition", new Vector3(-4, 0, 0), true).Ease(EaseType.EaseInOutSine)).WaitForCompletion());
	}
	
	private void DestroyObject()
	{
		Destroy(this.gameObject);
	}
}
