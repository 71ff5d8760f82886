/*
 * Implements a rat, a variant of S_Mouse that never heads for the cheese and kills any mouse it
 * touches. Start caches the singletons, fills tweenTimes, registers the rat with the brick manager
 * and calls Init. Init either restores an undo snapshot or places the rat, adds a minimap icon on
 * levels wider than 15 columns and reacts to water or acid at the spawn cell. StartTween performs
 * one animated step for the current state and moves the grid index, and OnTweenEnd picks the next
 * state. Death adds rat-kill stats by cause, then destroys the object and unregisters it.
 */
using System.Collections;
using UnityEngine;

public class S_Rat : S_Mouse {
	
	/// <summary>
	/// Spawned at the midpoint between the rat and a mouse it kills.
	/// </summary>
	public GameObject fightParticle;
	
	protected override void Start () {
		brickManager = S_Brick_Manager.instance();
		globalVariables = S_GlobalVariables.instance();
		miniMap = S_MiniMap.instance();
		cheeseScript = S_Cheese.instance();
		mouseDeathSoundId = "RatDestroy";

		// Initialize the fall time -- optimization
		tweenTimes = new float[animationClips.Length];
		// The loop stops one short so the last slot holds the fall time instead of the last clip's
		// length; animationClips must not be empty, or the write at index -1 throws.
		for(int i=0; i<(tweenTimes.Length-1); i++) {
			tweenTimes[i] = animationClips[i].length;
		}
		tweenTimes[tweenTimes.Length-1] = globalVariables.mouseFallTime;

		// Registered before Init, because Init can kill the rat at once when it spawns in acid.
		brickManager.AddToRatArray(this);

		Init();
	}

	public override void Init() {
		// The undo flag is one-shot: it is cleared after restoring, so the next Init places the
		// rat normally.
		if(initingFromUndo) {
			InitMouseFromUndoInfo();
			initingFromUndo = false;
			return;
		}

		brickManager.SetPositionWithIndex(p_IndexPosition, p_mouseTransform);
		ChangeState(MouseState.LAND_DOWN);

		if(brickManager.GetArrayWidth() > 15) {
			miniMap.AddRatIcon(gameObject);
			miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);
		}

		indexAtTweenBeginning = p_IndexPosition;
		directionAtTweenBeginning = p_direction;

		// check if it's in water
		if(brickManager.CheckIfLiquidElementOnIndexOfType(p_IndexPosition, S_ArrayElement.Type.WATER_ELEMENT)) {
			// Passes zero elapsed time underwater, so a fresh rat starts its water timer from the
			// beginning.
			MouseJumpedIntoWater(0);
		}
		else if(brickManager.CheckIfLiquidElementOnIndexOfType(p_IndexPosition, S_ArrayElement.Type.ACID_ELEMENT)) {
			// Both false flags have no effect here, because the override always calls Die(false,
			// false).
			DieAndIncreaseStats(MouseDeath.BY_ACID, false, false);
		}
	}

	public override void InitMouseFromUndoInfo() {
		isUnderWater = lastState.isUnderWater;

	    // The saved elapsed time is passed on, so the underwater timer resumes instead of
	    // restarting.
	    if(isUnderWater == true) {
			MouseJumpedIntoWater(lastState.elapsedTimeUnderWater);
		}

		p_IndexPosition = lastState.index;
		p_direction = lastState.direction;

		brickManager.SetPositionWithIndex(p_IndexPosition, p_mouseTransform);
		
		// Set before ChangeState, so the saved tween progress is in place when the restored state
		// starts.
		tweenCompletition = lastState.currentTweenTime;
		ChangeState(lastState.state);
		
		p_fallCount = lastState.fallCount;

		if(brickManager.GetArrayWidth() > 15) {
			miniMap.AddRatIcon(gameObject);
			miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);
		}
		
		RotateRatTransform();
	}

	private void RotateRatTransform() {
		// When the rat faces left, the labels are detached during the 180° turn so they are not
		// mirrored, then reattached.
		if(p_direction.x < 0) {
			p_labelsTransform.parent = null;
			p_mouseTransform.eulerAngles = new Vector3(0, 180, 0);
			p_labelsTransform.parent = p_mouseTransform;
		}
		else {
			p_mouseTransform.eulerAngles = Vector3.zero;
		}

		// The sign of the z scale follows direction.x: with a z scale of 2, facing left gives -2
		// and facing right gives 2.
		p_mouseTransform.localScale = new Vector3(p_mouseTransform.localScale.x, p_mouseTransform.localScale.y, p_direction.x * Mathf.Abs(p_mouseTransform.localScale.z));
		miniMap.ChangeMouseIconDirection(p_mouseIcon, (int)p_direction.x);
	}

	#region Death
	public override void DieAndIncreaseStats(MouseDeath deathType, bool checkForGameOver = true, bool animateCat = true) {
		S_StatsInLevel statsInLevel = S_StatsInLevel.instance();
		statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED, 1);
		// Every death counts toward RATS_KILLED; causes without a case here, such as BY_RAT, count
		// only toward that total.
		switch(deathType) {
			case MouseDeath.BY_ACID:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_ACID, 1);
				break;
			case MouseDeath.BY_BRICK:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_BRICK, 1);
				break;
			case MouseDeath.BY_ELECTRIC_BRICK:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_ELECTRIC, 1);
				break;
			case MouseDeath.BY_EXPLODING_BRICK:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_TNT, 1);
				break;
			case MouseDeath.BY_HEIGHT:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_HEIGHT, 1);
				break;
			case MouseDeath.BY_WATER:
				statsInLevel.IncreaseStat(S_StatsManager.StatTypes.RATS_KILLED_WATER, 1);
				break;
		}
		
		Die(false, false);
	}
	
	public override void DestroyObject(bool checkForGameOver=true, bool animateCat=true) {
		if(p_labelsTransform) {
			Destroy(p_labelsTransform.gameObject);
		}

		if(gameObject == null) {
			return;
		}

		brickManager.RemoveFromRatArray(this);

		// Tweens on the transform are killed before the object is destroyed, so none of them runs
		// on a destroyed transform.
		Holoville.HOTween.HOTween.Kill(p_mouseTransform);
		miniMap.DeleteMouseIcon(p_mouseIcon);
		Destroy(gameObject);
	}
	#endregion
	
	#region Tween	
	protected override IEnumerator StartTween() {		
		// Moving states advance p_IndexPosition before the curve plays, so the logical cell leads
		// the visible position during a step.
		indexAtTweenBeginning = p_IndexPosition;
		directionAtTweenBeginning = p_direction;

		switch(currentState) {
			case MouseState.WALK:
				StartCheckGravity();

				tweenMovement = p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);
				
				// Coming from LAND_DOWN, the step uses the linear curve instead of the walk-start
				// curve.
				if(oldState == MouseState.LAND_DOWN) {
					yield return StartCoroutine(CurveTween(universalLinearCurve, null, universalEscapeZCurve));
				}
				else {
					yield return StartCoroutine(CurveTween(walkStartCurve, null, universalEscapeZCurve));
				}
				
				break;
				
			case MouseState.TURN:
				StartCheckGravity();
				
				// The labels stay detached through the turn and are reattached in OnTweenEnd after
				// the direction flips.
				p_labelsTransform.parent = null;
				tweenMovement = Vector2.zero;
				yield return StartCoroutine(UniversalTweenWait());
				break;
			case MouseState.ELECTROCUTE_FALL:
			case MouseState.ELECTROCUTE_TOUCH:
				StopCheckGravity();

				AudioController.Play("MouseTouchesVoltageBrick");
				tweenMovement = Vector2.zero;
				p_mouseRenderer.material = p_mouseVoltageMaterial;
				
				// Other coroutines on this behaviour are stopped before electrocution starts;
				// OnTweenEnd later kills the rat by electric brick.
				StopAllCoroutines();
				
				yield return StartCoroutine(Electrocute());
				break;
				
			case MouseState.BEFORE_JUMP_DOWN:
				StopCheckGravity();
				
				tweenMovement = p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				
				miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);
				yield return StartCoroutine(CurveTween(jumpDownXCurve));

				break;
				
			case MouseState.JUMP_DOWN:
				// The fall count grows by one for each cell dropped, both here and in FALLING.
				p_fallCount++;
				tweenMovement = -Vector2.up;
				p_IndexPosition += tweenMovement;
				MouseLiquidCheck();

				yield return StartCoroutine(CurveTween(null, jumpDownYCurve));

				break;
				
			case MouseState.JUMP_UP:
				StopCheckGravity();
				// A diagonal step: from (3,2) facing (1,0), the rat moves to (4,3). The liquid
				// check runs only if the rat is already underwater.
				tweenMovement = Vector2.up + p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);

				if(isUnderWater) {
					MouseLiquidCheck();
				}

				yield return StartCoroutine(CurveTween(jumpUpXCurve, jumpUpYCurve));
				break;
				
			case MouseState.FALLING:
				StopCheckGravity();
				p_fallCount++;
				tweenMovement = -Vector2.up;
				p_IndexPosition += tweenMovement;
				MouseLiquidCheck();

				yield return StartCoroutine(CurveTween(null, universalLinearCurve));
			
				break;
				
			case MouseState.LAND_DOWN:
				tweenMovement = Vector2.zero;

				// A dead rat skips the wait, so its landing step ends at once.
				if(!CheckIfDead()) {
					StartCheckGravity();
					yield return StartCoroutine(UniversalTweenWait());
				}

				break;
				
			case MouseState.BOUNCE_MINI:
			case MouseState.BOUNCE:
			case MouseState.BOUNCE_UP:
				tweenMovement = Vector2.zero;
				
				StartCheckGravity();
				
				yield return StartCoroutine(UniversalTweenWait());		
				break;
				
			case MouseState.LAND_UP:
			case MouseState.BEFORE_JUMP_UP:
				tweenMovement = Vector2.zero;
				
				StartCheckGravity();
				
				yield return StartCoroutine(UniversalTweenWait());
				break;
				
			case MouseState.BEFORE_TURN:
				//also spawn invisible wall if need be
				if(p_IndexPosition.x == 0 || p_IndexPosition.x == brickManager.GetArrayWidth()-1) {
					brickManager.SpawnInvisibleWall(p_IndexPosition);
				}
				RotateRatTransform();
				
				tweenMovement = Vector2.zero;
				StartCheckGravity();
				yield return StartCoroutine(UniversalTweenWait());
				break;
		}
	}

	protected override void OnTweenEnd() {
		switch(currentState) {
			case MouseState.ELECTROCUTE_FALL:
			case MouseState.ELECTROCUTE_TOUCH:
				DieAndIncreaseStats(MouseDeath.BY_ELECTRIC_BRICK);
				break;
			case MouseState.BEFORE_JUMP_DOWN:
				ChangeState(MouseState.JUMP_DOWN);
				break;
			case MouseState.BEFORE_JUMP_UP:
				ChangeState(MouseState.JUMP_UP);
				break;
			case MouseState.BEFORE_JUMP_OFF_REEL:
				ChangeState(MouseState.JUMP_OFF_REEL);
				break;
			case MouseState.BEFORE_TURN:
				// Looks at the cell ahead. If the cell below is free, UpdatePosition runs;
				// otherwise the element ahead decides the state through its side-touch reaction,
				// and an empty cell ahead causes a plain TURN.
				S_ArrayElement turnElement = brickManager.GetArrayIndex(p_IndexPosition+p_direction);
				if(turnElement) {
					if(brickManager.CheckIfIndexFree(p_IndexPosition-Vector2.up)) {
						UpdatePosition();
					}
					else {
						ChangeState(turnElement.OnMouseTouch(S_ArrayElement.MouseTouch.TOUCH_SIDE, this));
					}
				}
				else if(brickManager.CheckIfIndexFree(p_IndexPosition-Vector2.up)) {
					UpdatePosition();
				}
				else {
					ChangeState(MouseState.TURN);
				}
				break;
			case MouseState.TURN:
				// Reverses the direction and mirrors the escape-route offsets, so (1,1) becomes
				// (-1,1).
				p_direction = -p_direction;
				for(int i=0; i<p_escapeRoutes.Length; i++) {
					p_escapeRoutes[i].x = -p_escapeRoutes[i].x;
				}
				RotateRatTransform();

				p_labelsTransform.parent = p_mouseTransform;
				UpdatePosition();

				break;
			default:
				UpdatePosition();
				break;
		}
	}

	protected override bool CheckIfMoveToCheese() {
		return false;
	}
	#endregion
	
	#region Collisions
	public void OnTriggerEnter(Collider other) {
		// For a rat at (0,0,5) and a mouse at (2,0,5), diff is (1,0,0) and the particle appears at
		// (1,0,4), one unit lower in z.
		if(other.tag.Equals("mouse")) {
			S_Mouse otherMouse = other.gameObject.GetComponent<S_Mouse>();
			// we calculate the middle of the mouses
			Vector3 diff = (otherMouse.p_mouseTransform.position - p_mouseTransform.position) / 2;
			Vector3 fightPosition = p_mouseTransform.position + diff;
			fightPosition.z = p_mouseTransform.position.z - 1;
			
			Instantiate(fightParticle, fightPosition, Quaternion.identity);

			otherMouse.DieAndIncreaseStats(MouseDeath.BY_RAT);

			AudioController.Play("RatFight");
		}	
	}
	#endregion
}
