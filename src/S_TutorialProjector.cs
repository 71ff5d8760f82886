using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// The floating screen of a tutorial: it hovers with a spinning propeller, flies from one path
/// position to the next, and shows its frames (children of framesParent, side by side
/// p_frameWidth apart) one at a time.
/// </summary>
public class S_TutorialProjector : S_Mono
{
	public Transform framesParent;
	public Vector3[] pathPositions;								//World positions; the projector starts at the first

	[SerializeField] protected Transform p_floatingTransform;	//The body that bobs up and down
	[SerializeField] protected Transform p_propellerTransform;
	[SerializeField] protected float p_frameWidth = 4f;
	[SerializeField] protected float p_frameTime = 2f;			//Seconds each frame shows while animating
	[SerializeField] protected float p_moveDuration = 1.5f;		//Seconds of a move between path positions
	[SerializeField] protected bool p_animating = true;			//Whether the frames advance by themselves
	[SerializeField] protected GameObject[] p_pathBubbles;		//Text bubble of each path position (shown while there), then one for a move off the path

	private Transform p_thisTransform;
	private int p_pathIndex = 0;
	private int p_frameIndex = 0;
	private float p_waitTime = 0f;								//Seconds before each move starts
	private Vector3 p_framesStartPosition;
	private Tweener p_propellerTween;
	private const float p_propellerFastScale = 3f;				//Propeller speed while flying

	protected Transform thisTransform
	{
		get
		{
			if (p_thisTransform == null)
			{
				p_thisTransform = transform;
			}
			return p_thisTransform;
		}
	}

	protected virtual void Awake()
	{
		StartFloating();
		StartPropellerAnim();

		p_framesStartPosition = framesParent.localPosition;

		if (pathPositions.Length > 0)
		{
			thisTransform.position = pathPositions[0];
		}
		ShowBubble(0);

		StartCoroutine(AnimateFrames());
	}

	private IEnumerator AnimateFrames()
	{
		while (true)
		{
			yield return StartCoroutine(WaitForTime(p_frameTime));

			if (p_animating)
			{
				SetNextFrame();
			}
		}
	}

	public void SetAnimating(bool animating)
	{
		p_animating = animating;
	}

	/// <summary>
	/// Slides the frames to show the next one; after the last comes the first again.
	/// </summary>
	public void SetNextFrame()
	{
		p_frameIndex++;
		if (p_frameIndex >= framesParent.childCount)
		{
			p_frameIndex = 0;
		}

		HOTween.To(framesParent, .5f, new TweenParms().Prop("localPosition", p_framesStartPosition + Vector3.left * p_frameWidth * p_frameIndex).Ease(EaseType.EaseInOutSine));
	}

	public void SetWaitTime(float waitTime)
	{
		p_waitTime = waitTime;
	}

	public void SetPathPosition(int pathIndex, Vector3 position)
	{
		if (pathIndex >= 0 && pathIndex < pathPositions.Length)
		{
			pathPositions[pathIndex] = position;
		}
	}

	/// <summary>
	/// Moves the path index by change without moving the projector.
	/// </summary>
	public void ChangePathPosition(int change)
	{
		p_pathIndex = Mathf.Min(p_pathIndex + change, pathPositions.Length - 1);
		p_pathIndex = Mathf.Max(p_pathIndex, 0);
	}

	/// <summary>
	/// Flies to the next path position, pathModifier positions further on.
	/// </summary>
	public void GoToNextPathPosition(int pathModifier)
	{
		ChangePathPosition(1 + pathModifier);
		GoToPathPosition();
	}

	public void GoToLastPathPosition()
	{
		ChangePathPosition(pathPositions.Length);
		GoToPathPosition();
	}

	private void GoToPathPosition()
	{
		if (pathPositions.Length == 0)
		{
			return;
		}

		Move(pathPositions[p_pathIndex], 0f, p_moveDuration, EaseType.EaseInOutBack, SlowDownPropeller);
		ShowBubble(p_pathIndex);
	}

	/// <summary>
	/// Only the bubble at index stays up (none, past the bubbles given).
	/// </summary>
	private void ShowBubble(int index)
	{
		for (int i = 0; i < p_pathBubbles.Length; i++)
		{
			p_pathBubbles[i].SetActive(i == index);
		}
	}

	/// <summary>
	/// Flies off the path to position (showing the off-path bubble) in duration seconds after the
	/// wait time, the propeller spinning fast, turning to yRotation on the way; onComplete is
	/// called on arrival.
	/// </summary>
	public void GoToPosition(Vector3 position, float yRotation, float duration, EaseType easeType, TweenDelegate.TweenCallback onComplete)
	{
		Move(position, yRotation, duration, easeType, onComplete);
		ShowBubble(pathPositions.Length);
	}

	private void Move(Vector3 position, float yRotation, float duration, EaseType easeType, TweenDelegate.TweenCallback onComplete)
	{
		// A move still running is replaced by this one.
		HOTween.Kill(thisTransform);

		if (p_propellerTween != null)
		{
			p_propellerTween.timeScale = p_propellerFastScale;
		}

		HOTween.To(thisTransform, duration, new TweenParms().Prop("position", position).Delay(p_waitTime).Ease(easeType).OnComplete(onComplete));

		ResetLocalRotation(p_waitTime + duration / 2f, yRotation);
	}

	/// <summary>
	/// Turns to yRotation about the vertical axis after delayDuration.
	/// </summary>
	protected virtual void ResetLocalRotation(float delayDuration, float yRotation, bool undo = false)
	{
		HOTween.To(thisTransform, .5f, new TweenParms().Delay(delayDuration).Prop("localRotation", Quaternion.Euler(0, yRotation, 0)));
	}

	/// <summary>
	/// The propeller goes back to its hovering speed.
	/// </summary>
	public void SlowDownPropeller()
	{
		if (p_propellerTween != null)
		{
			HOTween.To(p_propellerTween, 1f, new TweenParms().Prop("timeScale", 1f).Ease(EaseType.EaseOutSine));
		}
	}

	protected void StartFloating()
	{
		HOTween.To(p_floatingTransform, 2f, new TweenParms().Prop("localPosition", Vector3.up * 0.2f, true).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutSine));
	}

	protected void StartPropellerAnim()
	{
		p_propellerTween = HOTween.To(p_propellerTransform, .5f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 180, 0)).Loops(-1, LoopType.Incremental).Ease(EaseType.Linear));
	}
}
