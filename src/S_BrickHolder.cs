/*
 * Runs the rail of brick buttons: it builds them from a prefab table, slides them into place,
 * scrolls them, removes them and refills them. p_brickSpawned holds the button transforms in rail
 * order. bricksOnTheRight tracks the scroll state. When there are more than five buttons it is 5
 * at rest, rises by one per right scroll up to the button count, and falls back toward 5 on left
 * scrolls. Every slide tween carries the id "moveBrickButtons", so FastForwardTweens can finish
 * them all and AreBricksMoving can query them. The moving flag blocks scrolling and mouse input
 * while coroutines run. The Instant variants set positions directly and skip the waits. Awake
 * keeps a single instance that other scripts reach through instance().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_BrickHolder : S_Mono {
	/// <summary>
	/// Fixed slots used when five or fewer buttons exist; slot i holds p_brickSpawned[i].
	/// </summary>
	public Transform[] positions;
	[SerializeField] Transform p_thisTransform;

	public GameObject[] p_brickPrefabs;
	/// <summary>
	/// One scroll or realign step moves a button this far along local x.
	/// </summary>
	public float brickDistance = 4f;
	public List<Transform> p_brickSpawned;
	
	public Vector3 p_spawnPosition;
	public Vector3 p_startPosition;

	public GameObject hookDestroyPrefab;
	public AnimationCurve moveBricksCurve;
	
	static S_BrickHolder Instance;
	float p_moveTime = 0.33f;
	float p_waitTime = 0.15f;
	bool updatingRail = false;
	float p_timeToStartAnim;
	
	/// <summary>
	/// Starts true, so the rail ignores input until BringBricks or BringBricksInstantly clears it.
	/// </summary>
	public bool moving = true;
	public int bricksOnTheRight = 5;
	float p_totalMoveTime = 1.5f;
	float p_animTime = 0.25f;
	
	float p_distanceToScroll;
	
	#region Startup 

	void Awake () {
		if (Instance == null)
			Instance = this;
		else
			Destroy(this);

		// 1.5 - 0.25 = 1.25s: the arrival clip begins 0.25s before a full slide ends.
		p_timeToStartAnim = p_totalMoveTime - p_animTime;
	}

	// Use this for initialization
	void Start () {
		// The cursor must move this far between frames to scroll one step: a widthRatio of 1.5
		// needs 15 pixels.
		p_distanceToScroll = 10.0f * S_GUIManager.instance().widthRatio;
	}
	
	#endregion

	#region Spawning bricks

	public void AddBrickToSpawn (int shape, int type, int quantity, int spawnNumber) {
		// The prefab table holds seven shapes per type: type 2, shape 3 gives index 17.
		GameObject cloneBrick = Instantiate( p_brickPrefabs[ type * 7 + shape ] ) as GameObject;
		Transform cloneBrickTransform = cloneBrick.transform;
		cloneBrickTransform.parent = p_thisTransform;
		// Queued buttons wait beside the spawn point, spaced in spawn order, until BringBricks
		// moves them.
		cloneBrickTransform.localPosition = p_spawnPosition + new Vector3(spawnNumber * brickDistance, 0, 0);
		cloneBrickTransform.localRotation = Quaternion.Euler(new Vector3(-5, 0, 0));
		// SendMessage runs now, before the button's Start, so its first UpdateText already shows
		// this quantity.
		cloneBrickTransform.gameObject.SendMessage("SetBrickQuantity", quantity, SendMessageOptions.DontRequireReceiver);

		p_brickSpawned.Add(cloneBrickTransform);
	}

	public GameObject SpawnBrick (int shape, int type, int quantity) {
		GameObject cloneBrick = Instantiate( p_brickPrefabs[ shape + type * 7 ] ) as GameObject;
		Transform cloneBrickTransform = cloneBrick.transform;
		cloneBrickTransform.parent = p_thisTransform;
		cloneBrickTransform.localPosition = p_spawnPosition;
		cloneBrickTransform.localRotation = Quaternion.Euler(new Vector3(-5, 0, 0));
		cloneBrickTransform.gameObject.SendMessage("SetBrickQuantity", quantity, SendMessageOptions.DontRequireReceiver);
		

		p_brickSpawned.Add(cloneBrickTransform);
		
		// Counts the new button toward the right side, capped at 5.
		if (bricksOnTheRight < 5)
			bricksOnTheRight += 1;

		return cloneBrickTransform.gameObject;
	}

	/// <summary>
	/// Finishes every rail tween at once and stops running rail coroutines so an instant move does
	/// not fight a running one; the moving flag they would have cleared is cleared here.
	/// </summary>
	void FastForwardTweens() {
		HOTween.Complete("moveBrickButtons");
		this.StopAllCoroutines();
		moving = false;
	}

	/// <summary>
	/// With fewer than five buttons registered, it waits a frame and slides the new button to its
	/// slot. Otherwise it runs one animated left realign per step above rest plus one more, with
	/// the new button excluded. For example, bricksOnTheRight 7 gives three realigns of 0.33s each.
	/// The new button is sent to its target on the last pass and again afterward, and the counter
	/// returns to 5.
	/// </summary>
	public IEnumerator RefillBrick (int shape, S_Brick.BrickType type, int quantity) {
		Transform undoneBrick = SpawnBrick(shape, (int)type, quantity).transform;
		
		if (S_Brick_Manager.instance().brickButtons.Count < 5) {
			yield return null;
			BringBrick(undoneBrick);
		}
		else {
			int moveLeftTimes = bricksOnTheRight - 5;
			while (moveLeftTimes >= 0) {
				if (moveLeftTimes == 0)
					instance().BringBrick(undoneBrick);
				
				yield return StartCoroutine(RealignBricks(0, undoneBrick));
				moveLeftTimes--;
			}
			
			BringBrick(undoneBrick);
			bricksOnTheRight = 5;
		}
	}
	
	public void RefillBrickInstantly (int shape, S_Brick.BrickType type, int quantity) {
		FastForwardTweens();
		
		Transform undoneBrick = SpawnBrick(shape, (int)type, quantity).transform;
		
		S_Brick_Manager brickManager = S_Brick_Manager.instance();
		
		if (brickManager.brickButtons.Count < 5)
		{
			BringBrick(undoneBrick, true);
		}
		else {
			int moveLeftTimes = bricksOnTheRight - 5;
			while (moveLeftTimes >= 0) {
				if (moveLeftTimes == 0)
					BringBrick(undoneBrick, true);
				
				RealignBricksInstantly(0, undoneBrick);
				moveLeftTimes--;
			}
			
			BringBrick(undoneBrick, true);
			bricksOnTheRight = 5;
		}
		
		// Highlight fetches the manager itself, since the new button's Start has not run yet.
		if (brickManager.p_highlightedBrickBtn == null)
			undoneBrick.gameObject.GetComponent<S_BrickButton>().Highlight(true);
	}
	
	#endregion
	
	#region Bringing bricks from right
	
	/// <summary>
	/// Expects the button already in p_brickSpawned. With more than five it goes to
	/// p_startPosition; otherwise to the slot of the last index, so a count of 3 uses positions[2].
	/// </summary>
	public void BringBrick (Transform brickTransform, bool instant = false) {
		
		Vector3 moveTo = Vector3.zero;
		if(p_brickSpawned.Count > 5)
			moveTo = p_startPosition;
		else
			moveTo = positions[p_brickSpawned.Count - 1].localPosition;
		
		if (instant)
			BringBrickWithParamsInstantly(brickTransform, moveTo);
		else
			BringBrickWithParams(brickTransform, moveTo);
	}

	public void BringBrickWithParams (Transform brickTransform, Vector3 moveTo) {
		if (brickTransform == null)
			return;
		
		// Sending 1.5 makes AnimateScrew spin the screw without a side clip.
		brickTransform.gameObject.SendMessage("AnimateScrew", p_totalMoveTime);
		HOTween.To(brickTransform, p_totalMoveTime, new TweenParms()
			.Prop("localPosition", moveTo, false)
			.Ease(EaseType.EaseOutSine)
			.Id("moveBrickButtons"));
		
		brickTransform.gameObject.SendMessage("StartAnimCoroutine", p_timeToStartAnim);
	}
	
	/// <summary>
	/// Finishing all tweens first stops a running slide from overwriting this position; the 0 delay
	/// snaps the hook straight.
	/// </summary>
	public void BringBrickWithParamsInstantly (Transform brickTransform, Vector3 moveTo) {
		if (brickTransform == null)
			return;
		
		FastForwardTweens();
		brickTransform.localPosition = moveTo;
		brickTransform.gameObject.SendMessage("StartAnimCoroutine", 0f);
	}

	/// <summary>
	/// Slides start p_waitTime (0.15s) apart. With more than five, the last button lands on
	/// p_startPosition and each earlier one brickDistance further left: 7 buttons with a distance
	/// of 4 put i=0 at 24 left and i=6 at 0.
	/// </summary>
	public IEnumerator BringBricks () {
		yield return StartCoroutine(WaitForTime(p_waitTime));

		Vector3 moveTo;
		
		if(p_brickSpawned.Count > 5)
		{
			for (int i = 0; i < p_brickSpawned.Count; i++)
			{
				moveTo = p_startPosition - new Vector3(brickDistance * (Mathf.Max(0, p_brickSpawned.Count - 1) - i), 0, 0);
				
				BringBrickWithParams(p_brickSpawned[i], moveTo);

				yield return StartCoroutine(WaitForTime(p_waitTime));
			}

			bricksOnTheRight = 5;
		}
		else
		{
			for (int i = 0; i < p_brickSpawned.Count; i++)
			{
				moveTo = positions[i].localPosition;

				BringBrickWithParams(p_brickSpawned[i], moveTo);

				yield return StartCoroutine(WaitForTime(p_waitTime));
			}

			bricksOnTheRight = p_brickSpawned.Count;
		}

		// This is cleared once the last slide has started, not when it ends.
		moving = false;
		animation.Stop();
		
		MakeButtonsGlow();
		
		//Highlight first brick of loaded hof
		S_Brick_Manager brickManager = S_Brick_Manager.instance();
		if (brickManager.brickButtons.Count > 0)
		{
			// 7 registered buttons highlight index 2; 3 or fewer highlight index 0.
			int index = Mathf.Max(brickManager.brickButtons.Count - 5, 0); 
			brickManager.brickButtons[index].Highlight(true);
		}
	}
	
	public void BringBricksInstantly () {
		FastForwardTweens();
		
		Vector3 moveTo;
		
		if(p_brickSpawned.Count > 5)
		{
			for (int i = 0; i < p_brickSpawned.Count; i++)
			{
				moveTo = p_startPosition - new Vector3(brickDistance * (Mathf.Max(0, p_brickSpawned.Count - 1) - i), 0, 0);
				BringBrickWithParamsInstantly(p_brickSpawned[i], moveTo);
			}
			
			bricksOnTheRight = 5;
		}
		else
		{
			for (int i = 0; i < p_brickSpawned.Count; i++)
			{
				moveTo = positions[i].localPosition;
				BringBrickWithParamsInstantly(p_brickSpawned[i], moveTo);
			}
			
			bricksOnTheRight = p_brickSpawned.Count;
		}
		
		animation.Stop();
		MakeButtonsGlow();
		moving = false;
		
		//Highlight first brick of loaded hof
		S_Brick_Manager brickManager = S_Brick_Manager.instance();
		if (brickManager.brickButtons.Count > 0)
		{
			int index = Mathf.Max(brickManager.brickButtons.Count - 5, 0);
			brickManager.brickButtons[index].Highlight(true);
		}
	}
	
	void MakeButtonsGlow () {
		foreach (Transform p in p_brickSpawned) {
			p.SendMessage("BeginGlow", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void StopButtonsGlow () {
		// Glow tweens are killed by id before each button is told to stop.
		HOTween.Kill("buttonGlow");
		foreach (Transform p in p_brickSpawned) {
			p.SendMessage("StopGlow", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	#endregion
	
	#region Removing bricks from right
	
	public IEnumerator HideBricks () {
		if(p_brickSpawned.Count > 0)
		{
			moving = true;
			
			// The exit x mirrors the spawn x and goes 50 further left.
			Vector3 moveTo = new Vector3(-p_spawnPosition.x - 50, p_spawnPosition.y, p_spawnPosition.z);

			// All but the last button are started 0.15s apart without waiting for their slides.
			for (int i = 0; i < p_brickSpawned.Count - 1; i++)
			{
				p_brickSpawned[i].gameObject.SendMessage("AnimateScrewToHide", -1);
				HOTween.To(p_brickSpawned[i], 1.0f, new TweenParms()
					.Prop("localPosition", moveTo, false)
					.Ease(EaseType.EaseInSine)
					.Id("moveBrickButtons"));

				yield return StartCoroutine(WaitForTime(p_waitTime));
			}

			//Last one cannot start the coroutine late or the coroutine is not finished
			int lastIndex = p_brickSpawned.Count - 1;
			p_brickSpawned[lastIndex].gameObject.SendMessage("AnimateScrewToHide", -1);
			yield return StartCoroutine(HOTween.To(p_brickSpawned[lastIndex], 1.0f, new TweenParms()
				.Prop("localPosition", moveTo, false)
				.Ease(EaseType.EaseInSine)
				.Id("moveBrickButtons"))
				.WaitForCompletion());
		}
	}
	
	/// <summary>
	/// RemoveBrick lowers bricksOnTheRight first, which picks the case here. At 5 or more, buttons
	/// from deletedIndex on shift left into the gap. Below 5 with five or more buttons, the buttons
	/// before deletedIndex shift right and the counter goes up by one. For example, 8 buttons at
	/// rest, minus one, leave 7 with a counter of 4, so buttons 0..5 shift right and the counter
	/// returns to 5. With fewer than five, the gap closes leftward.
	/// </summary>
	public void RealignBricksInstantly(int deletedIndex, Transform brickToIgnore = null) {
		FastForwardTweens();
		
		if (bricksOnTheRight >= 5) {
			for (int i = deletedIndex; i < p_brickSpawned.Count; i++) {
				if (brickToIgnore != p_brickSpawned[i])
					MoveBrickTransformLeftInstantly(p_brickSpawned[i]);
			}
		}
		else {
			if (p_brickSpawned.Count >= 5) {
				for (int i = 0; i < deletedIndex; i++) {
					if (brickToIgnore != p_brickSpawned[i])
						MoveBrickTransformRightInstantly(p_brickSpawned[i]);
				}
				
				bricksOnTheRight += 1;
			}
			else {
				for (int i = deletedIndex; i < p_brickSpawned.Count; i++) {
					if (brickToIgnore != p_brickSpawned[i])
						MoveBrickTransformLeftInstantly(p_brickSpawned[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Same cases as RealignBricksInstantly, but tweened; moving stays set for the 0.33s step.
	/// </summary>
	public IEnumerator RealignBricks (int deletedIndex, Transform brickToIgnore = null) {
		moving = true;
		
		if(bricksOnTheRight >= 5)
		{
			for (int i = deletedIndex; i < p_brickSpawned.Count; i++) {				
				if (brickToIgnore != p_brickSpawned[i])
					MoveBrickTransformLeft(p_brickSpawned[i]);
			}
	
			yield return StartCoroutine(WaitForTime(p_moveTime));
		}
		else {
			if (p_brickSpawned.Count >= 5) {				
				for (int i = 0; i < deletedIndex; i++) {				
					if (brickToIgnore != p_brickSpawned[i])
						MoveBrickTransformRight(p_brickSpawned[i]);
				}

				yield return StartCoroutine(WaitForTime(p_moveTime));
				
				bricksOnTheRight += 1;
			}
			else {
				for (int i = deletedIndex; i < p_brickSpawned.Count; i++) {				
					if (brickToIgnore != p_brickSpawned[i])
						MoveBrickTransformLeft(p_brickSpawned[i]);
				}

				yield return StartCoroutine(WaitForTime(p_moveTime));
			}
		}
		
		moving = false;
	}
	
	/// <summary>
	/// True while any rail tween is unfinished, even after the moving flag is cleared.
	/// </summary>
	public bool AreBricksMoving() {
		List<IHOTweenComponent> tweens = HOTween.GetTweensById("moveBrickButtons", true);
		foreach (IHOTweenComponent t in tweens) {
			if (!t.isComplete)
				return true;
		}
		return false;
	}
	#endregion
	
	#region Mouse events
	
	void OnMouseDown () {
		// Dragging only starts when the rail can scroll (more than five buttons) and is idle;
		// DragBrickHolder clears the flag on button release.
		if(!moving 
		   && !S_Brick_Manager.instance().IsBrickInHand() 
		   && p_brickSpawned.Count > 5 
		   && !updatingRail
		   && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			updatingRail = true;
		}
	}
	
	void OnMouseOver() {
		if(!moving 
		   && !S_Brick_Manager.instance().IsBrickInHand() 
		   && p_brickSpawned.Count > 5 
		   && !updatingRail
		   && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
		}
	}
	
	void OnMouseExit() {
		if(!moving 
		   && !S_Brick_Manager.instance().IsBrickInHand() 
		   && p_brickSpawned.Count > 5 
		   && !updatingRail
		   && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		}
	}
	
	/// <summary>
	/// Scrolls one step per call when the cursor's x moved more than p_distanceToScroll since the
	/// last position. Dragging right calls MoveRight and dragging left calls MoveLeft. While moving
	/// is set, further steps are ignored.
	/// </summary>
	public void DragBrickHolder (S_CursorManager cursorManager, bool selectButtonUp) {
		if (!moving) {
			if (cursorManager.CurrentCursorScreenPos.x - cursorManager.LastCursorScreenPos.x > p_distanceToScroll) {
				StartCoroutine(MoveRight());
			}
			else if(cursorManager.LastCursorScreenPos.x - cursorManager.CurrentCursorScreenPos.x > p_distanceToScroll) {
				StartCoroutine(MoveLeft());
			}
		}
		
		if (selectButtonUp) {
			updatingRail = false;
		}
	}
	
	#endregion
	
	#region Moving events
	
	public IEnumerator MoveLeft () {
		// Only possible after a right scroll, since rest is 5.
		if (bricksOnTheRight > 5) {
			moving = true;
			bricksOnTheRight -= 1;
			foreach (Transform p in p_brickSpawned) {

				MoveBrickTransformLeft(p);
			}
			yield return StartCoroutine(WaitForTime(p_moveTime));
			moving = false;
		}
	}
	
	public IEnumerator MoveRight () {
		// 8 buttons allow at most three right steps from rest.
		if (bricksOnTheRight < p_brickSpawned.Count) {
			moving = true;
			bricksOnTheRight += 1;
			foreach (Transform p in p_brickSpawned) {
				MoveBrickTransformRight(p);
			}
			yield return StartCoroutine(WaitForTime(p_moveTime));
			
			moving = false;
		}
	}
	
	public void MoveBrickTransformLeft(Transform brickTransform)
	{
		// A positive time makes the button play its moveLeft clip.
		brickTransform.gameObject.SendMessage("AnimateScrew", p_moveTime);
		HOTween.To(brickTransform, p_moveTime, new TweenParms()
			.Prop("localPosition", new Vector3(-brickDistance, 0, 0), true)
			.Ease(moveBricksCurve)
			.Id("moveBrickButtons"));
	}
	
	public void MoveBrickTransformLeftInstantly (Transform brickTransform) {
		FastForwardTweens();
		brickTransform.SendMessage("StartAnimCoroutine", 0f, SendMessageOptions.DontRequireReceiver);
		brickTransform.localPosition += new Vector3(-brickDistance, 0, 0);
	}
	
	public void MoveBrickTransformRight(Transform brickTransform)
	{
		// A negative time makes the button play its moveRight clip; AnimateScrew takes the
		// absolute value as the duration.
		brickTransform.gameObject.SendMessage("AnimateScrew", -p_moveTime);
		HOTween.To(brickTransform, p_moveTime, new TweenParms()
			.Prop("localPosition", new Vector3(brickDistance, 0, 0), true)
			.Ease(moveBricksCurve)
			.Id("moveBrickButtons"));
	}
	
	public void MoveBrickTransformRightInstantly (Transform brickTransform) {
		FastForwardTweens();
		brickTransform.SendMessage("StartAnimCoroutine", 0f, SendMessageOptions.DontRequireReceiver);
		brickTransform.localPosition += new Vector3(brickDistance, 0, 0);
	}

	#endregion

	#region Accessors
	
	public bool UpdatingRail {
		get {
			return updatingRail;
		}
	}
	
	//Removes brick from screen
	public void RemoveBrick (GameObject brickToRemove, bool realign = true) {
		// If the object is not found, the index stays 0 and realigning starts from the first
		// button.
		int deletedIndex = 0;
		for (int i = 0; i < p_brickSpawned.Count; i++) {
			if(p_brickSpawned[i].gameObject == brickToRemove) {
				deletedIndex = i;
				break;
			}
		}

		p_brickSpawned.Remove(brickToRemove.transform);
		brickToRemove.SendMessage("DestroyObject");

		// Lowered before the realign, which chooses its case from this value.
		bricksOnTheRight -= 1;
		
		if (p_brickSpawned.Count > 0 && realign) {
			StartCoroutine(RealignBricks(deletedIndex));
		}
	}
	
	//Removes all bricks from the screen, mainly used when there was at least one load and one brick
	//was placed on screen or when it is needed to load a new hof, deleting the old one
	public void Clear () {
		// Stops pending slides and realigns first, so none touches a destroyed button; moving
		// stays true until the next BringBricks.
		this.StopAllCoroutines();
		
		//Remove all bricks from screen, as well as all references to them
		for(int i = p_brickSpawned.Count - 1; i > -1; i--)
			Destroy(p_brickSpawned[i].gameObject);
		
		p_brickSpawned.Clear();
		
		moving = true;
		bricksOnTheRight = 0;
		updatingRail = false;
	}
	
	public GameObject GetHookDestroyPrefab () {
		return hookDestroyPrefab;
	}
	
	public static S_BrickHolder instance () {
		return Instance;
	}
	
	#endregion
}
