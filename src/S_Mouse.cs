using System.Collections;
using UnityEngine;

/// <summary>
/// A mouse: it waits on the reel until released, jumps off and walks the grid cell by cell toward
/// the cheese. Each state runs one tween (StartTween), and OnTweenEnd picks the next state from the
/// cells around it and the reaction of the touched tiles.
/// </summary>
public class S_Mouse : S_Mono {

	// The values up to FALLING index animationClips and tweenTimes in this order; FALLING takes the
	// last slot (the fall time). ON_REEL and EMPTY have no clip.
	public enum MouseState {
		WALK, TURN, BEFORE_TURN, BEFORE_JUMP_DOWN, JUMP_DOWN, BEFORE_JUMP_UP, JUMP_UP, LAND_DOWN, LAND_UP,
		BOUNCE, BOUNCE_MINI, BOUNCE_UP, ELECTROCUTE_TOUCH, ELECTROCUTE_FALL, BEFORE_JUMP_OFF_REEL, JUMP_OFF_REEL,
		FALLING, ON_REEL, EMPTY
	}

	public enum MouseDeath {
		BY_ACID, BY_BRICK, BY_ELECTRIC_BRICK, BY_EXPLODING_BRICK, BY_HEIGHT, BY_WATER, BY_RAT
	}

	public Transform p_mouseTransform;
	[SerializeField] protected Transform p_labelsTransform;
	[SerializeField] protected Renderer p_mouseRenderer;
	[SerializeField] protected Material p_mouseVoltageMaterial;
	[SerializeField] protected Animation p_mouseAnimation;
	[SerializeField] protected AnimationClip[] animationClips;

	//Progress curves over the tween's normalized time (the Z curve is an offset)
	[SerializeField] protected AnimationCurve walkStartCurve;
	[SerializeField] protected AnimationCurve universalLinearCurve;
	[SerializeField] protected AnimationCurve universalEscapeZCurve;
	[SerializeField] protected AnimationCurve jumpDownXCurve;
	[SerializeField] protected AnimationCurve jumpDownYCurve;
	[SerializeField] protected AnimationCurve jumpUpXCurve;
	[SerializeField] protected AnimationCurve jumpUpYCurve;

	//Cells looked at ahead: forward, forward and up, forward and down (x points where the mouse walks)
	[SerializeField] protected Vector2[] p_escapeRoutes = { new Vector2(1, 0), new Vector2(1, 1), new Vector2(1, -1) };
	[SerializeField] protected Vector2 p_direction = new Vector2(1, 0);
	[SerializeField] protected string mouseDeathSoundId = "MouseDestroy";

	[SerializeField] private float p_timeToDrown = 5f;
	[SerializeField] private float p_firstJumpOffReelTime = 0.5f;
	[SerializeField] private float p_jumpOffReelInterval = 1.5f;

	protected S_Brick_Manager brickManager;
	protected S_GlobalVariables globalVariables;
	protected S_MiniMap miniMap;
	protected S_Cheese cheeseScript;
	protected S_GUI_SpriteElement p_mouseIcon;

	protected float[] tweenTimes;
	protected float tweenCompletition = 0f;
	protected Vector2 tweenMovement;
	protected Vector2 p_IndexPosition;
	protected Vector2 indexAtTweenBeginning;
	protected Vector2 directionAtTweenBeginning;
	protected MouseState currentState = MouseState.EMPTY;
	protected MouseState oldState = MouseState.EMPTY;
	protected int p_fallCount = 0;
	protected int p_moves = 0;
	protected bool isUnderWater = false;

	protected S_LevelState.MouseInfo lastState;
	protected bool initingFromUndo = false;

	private float p_timeUnderWater = 0f;
	private float p_timeToJumpOffReel;
	private bool p_released = false;
	private bool p_inCheese = false;
	private int p_cheesePositionIndex = -1;
	private bool p_dead = false;

	//Raised to stop the running tween, gravity check or water timer
	private int p_tweenId = 0;
	private int p_gravityId = 0;
	private int p_waterId = 0;

	protected virtual void Start() {
		brickManager = S_Brick_Manager.instance();
		globalVariables = S_GlobalVariables.instance();
		miniMap = S_MiniMap.instance();
		cheeseScript = S_Cheese.instance();

		tweenTimes = new float[animationClips.Length];
		for(int i=0; i<(tweenTimes.Length-1); i++) {
			tweenTimes[i] = animationClips[i].length;
		}
		tweenTimes[tweenTimes.Length-1] = globalVariables.mouseFallTime;

		brickManager.AddToMouseList(this);

		Init();
	}

	/// <summary>
	/// Puts the mouse on the reel, facing the cheese; it stays there until released.
	/// </summary>
	public virtual void Init() {
		if(initingFromUndo) {
			InitMouseFromUndoInfo();
			initingFromUndo = false;
			return;
		}

		p_IndexPosition = S_Reel.instance().GetArrayIndex();
		if(cheeseScript.GetArrayIndex().x < p_IndexPosition.x) {
			TurnAround();
		}

		brickManager.SetPositionWithIndex(p_IndexPosition, p_mouseTransform);
		AddMiniMapIcon();
		RotateMouseTransform();

		indexAtTweenBeginning = p_IndexPosition;
		directionAtTweenBeginning = p_direction;

		ChangeState(MouseState.ON_REEL);
	}

	public virtual void InitMouseFromUndoInfo() {
		p_IndexPosition = lastState.index;
		p_direction = lastState.direction;
		p_timeToJumpOffReel = lastState.timeUntilJumpFromReel;
		p_released = lastState.gameStarted;

		AddMiniMapIcon();
		RotateMouseTransform();

		// A mouse already in the machine only goes back to its place there.
		if(lastState.cheesePositionIndex >= 0) {
			p_inCheese = true;
			p_cheesePositionIndex = lastState.cheesePositionIndex;
			Transform cheeseTransform = cheeseScript.GetMouseTransform(p_cheesePositionIndex, false);
			p_mouseTransform.position = cheeseTransform.position;
			p_mouseTransform.parent = cheeseTransform;
			return;
		}

		brickManager.SetPositionWithIndex(p_IndexPosition, p_mouseTransform);

		isUnderWater = lastState.isUnderWater;
		if(isUnderWater) {
			MouseJumpedIntoWater(lastState.elapsedTimeUnderWater);
		}

		tweenCompletition = lastState.currentTweenTime;
		ChangeState(lastState.state);

		p_fallCount = lastState.fallCount;
	}

	public void SetUndoInfo(S_LevelState.MouseInfo info) {
		lastState = info;
		initingFromUndo = true;

		// The escape routes start facing right; they must face the restored direction.
		if(info.direction.x < 0) {
			MirrorEscapeRoutes();
		}
	}

	public void SetReelOrder(int order) {
		p_timeToJumpOffReel = p_firstJumpOffReelTime + order * p_jumpOffReelInterval;
	}

	public void ReleaseFromReel() {
		p_released = true;
	}

	#region State
	public void ChangeState(MouseState newState) {
		if(p_dead) {
			return;
		}

		oldState = currentState;
		currentState = newState;

		// A tween cut short leaves its progress behind; only an undo resumes part-way.
		if(!initingFromUndo) {
			tweenCompletition = 0f;
		}

		int clipIndex = (int)newState;
		if(clipIndex < animationClips.Length) {
			p_mouseAnimation.Play(animationClips[clipIndex].name);
		}

		p_tweenId++;
		StartCoroutine(RunTween(p_tweenId));
	}

	private IEnumerator RunTween(int tweenId) {
		yield return StartCoroutine(StartTween());

		// A newer state (or a death) replaced this tween, so its end is not reported.
		if(tweenId == p_tweenId && !p_dead) {
			OnTweenEnd();
		}
	}

	protected virtual IEnumerator StartTween() {
		indexAtTweenBeginning = p_IndexPosition;
		directionAtTweenBeginning = p_direction;

		switch(currentState) {
			case MouseState.ON_REEL:
				StopCheckGravity();
				tweenMovement = Vector2.zero;
				yield return StartCoroutine(WaitOnReel());
				break;

			case MouseState.BEFORE_JUMP_OFF_REEL:
				tweenMovement = Vector2.zero;
				yield return StartCoroutine(UniversalTweenWait());
				break;

			case MouseState.JUMP_OFF_REEL:
				// The reel is three cells wide, so the mouse lands two cells from its middle.
				tweenMovement = p_direction * 2;
				p_IndexPosition += tweenMovement;
				p_moves++;
				SetMiniMapIcon();

				yield return StartCoroutine(CurveTween(universalLinearCurve, null, universalEscapeZCurve));
				break;

			case MouseState.WALK:
				StartCheckGravity();

				tweenMovement = p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				SetMiniMapIcon();

				if(isUnderWater) {
					MouseLiquidCheck();
				}

				if(oldState == MouseState.LAND_DOWN) {
					yield return StartCoroutine(CurveTween(universalLinearCurve, null, universalEscapeZCurve));
				}
				else {
					yield return StartCoroutine(CurveTween(walkStartCurve, null, universalEscapeZCurve));
				}
				break;

			case MouseState.ELECTROCUTE_FALL:
			case MouseState.ELECTROCUTE_TOUCH:
				StopCheckGravity();

				AudioController.Play("MouseTouchesVoltageBrick");
				tweenMovement = Vector2.zero;
				p_mouseRenderer.material = p_mouseVoltageMaterial;

				// Nothing else (gravity, water, reel) may interrupt the electrocution.
				StopAllCoroutines();

				yield return StartCoroutine(Electrocute());
				break;

			case MouseState.BEFORE_JUMP_DOWN:
				StopCheckGravity();

				tweenMovement = p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				SetMiniMapIcon();

				if(isUnderWater) {
					MouseLiquidCheck();
				}

				yield return StartCoroutine(CurveTween(jumpDownXCurve));
				break;

			case MouseState.JUMP_DOWN:
				p_fallCount++;
				tweenMovement = -Vector2.up;
				p_IndexPosition += tweenMovement;
				MouseLiquidCheck();

				yield return StartCoroutine(CurveTween(null, jumpDownYCurve));
				break;

			case MouseState.JUMP_UP:
				StopCheckGravity();
				tweenMovement = Vector2.up + p_direction;
				p_IndexPosition += tweenMovement;
				p_moves++;
				SetMiniMapIcon();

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

				if(!CheckIfDead()) {
					StartCheckGravity();
					yield return StartCoroutine(UniversalTweenWait());
				}
				break;

			case MouseState.BEFORE_TURN:
				if(p_IndexPosition.x == 0 || p_IndexPosition.x == brickManager.GetArrayWidth()-1) {
					brickManager.SpawnInvisibleWall(p_IndexPosition);
				}

				tweenMovement = Vector2.zero;
				StartCheckGravity();
				yield return StartCoroutine(UniversalTweenWait());
				break;

			case MouseState.TURN:
			case MouseState.BOUNCE_MINI:
			case MouseState.BOUNCE:
			case MouseState.BOUNCE_UP:
			case MouseState.LAND_UP:
			case MouseState.BEFORE_JUMP_UP:
				tweenMovement = Vector2.zero;
				StartCheckGravity();
				yield return StartCoroutine(UniversalTweenWait());
				break;
		}
	}

	protected virtual void OnTweenEnd() {
		switch(currentState) {
			case MouseState.ON_REEL:
				ChangeState(MouseState.BEFORE_JUMP_OFF_REEL);
				break;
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
				// With no floor any more it falls; otherwise whatever is ahead reacts to the side touch.
				S_ArrayElement turnElement = brickManager.GetArrayIndex(p_IndexPosition + p_direction);
				if(CheckIfFloorGone()) {
					UpdatePosition();
				}
				else if(turnElement) {
					ChangeState(turnElement.OnMouseTouch(S_ArrayElement.MouseTouch.TOUCH_SIDE, this));
				}
				else {
					ChangeState(MouseState.TURN);
				}
				break;
			case MouseState.TURN:
				TurnAround();
				RotateMouseTransform();
				UpdatePosition();
				break;
			default:
				UpdatePosition();
				break;
		}
	}

	/// <summary>
	/// Picks the next state from where the mouse stands: falling, the reaction of the cell below,
	/// the cheese, then turning, jumping up, jumping down or walking on.
	/// </summary>
	protected void UpdatePosition() {
		bool inLiquid = brickManager.CheckIfLiquidElementOnIndex(p_IndexPosition);

		if(inLiquid) {
			// Liquid holds the mouse at its surface, so no fall goes on.
			p_fallCount = 0;
		}
		else if(brickManager.CheckIfIndexFree(p_IndexPosition - Vector2.up)) {
			ChangeState(MouseState.FALLING);
			return;
		}
		else {
			S_ArrayElement floorElement = brickManager.GetArrayIndex(p_IndexPosition - Vector2.up);
			if(floorElement) {
				MouseState touchState = floorElement.OnMouseTouch(S_ArrayElement.MouseTouch.TOUCH_UP, this);
				if(touchState != MouseState.EMPTY) {
					// Only a landing still needs the fall count (CheckIfDead); a bounce ends the fall.
					if(touchState != MouseState.LAND_DOWN) {
						p_fallCount = 0;
					}
					ChangeState(touchState);
					return;
				}
			}
			else if(p_fallCount > 0) {
				ChangeState(MouseState.LAND_DOWN);
				return;
			}
		}

		if(CheckIfMoveToCheese()) {
			StartCoroutine(MoveToCheese());
			return;
		}

		Vector2 ahead = p_IndexPosition + p_escapeRoutes[0];
		if(brickManager.CheckIfIndexOutOfBounds(ahead)) {
			ChangeState(MouseState.BEFORE_TURN);
		}
		else if(!brickManager.CheckIfIndexFree(ahead)) {
			if(brickManager.CheckIfIndexFree(p_IndexPosition + Vector2.up) && brickManager.CheckIfIndexFree(p_IndexPosition + p_escapeRoutes[1])) {
				ChangeState(MouseState.BEFORE_JUMP_UP);
			}
			else if(inLiquid) {
				ChangeState(MouseState.TURN);
			}
			else {
				ChangeState(MouseState.BEFORE_TURN);
			}
		}
		else if(inLiquid && brickManager.CheckIfLiquidElementOnIndex(ahead)) {
			ChangeState(MouseState.WALK);
		}
		else if(brickManager.CheckIfIndexFree(p_IndexPosition + p_escapeRoutes[2])) {
			ChangeState(MouseState.BEFORE_JUMP_DOWN);
		}
		else {
			ChangeState(MouseState.WALK);
		}
	}

	protected virtual bool CheckIfMoveToCheese() {
		// The machine's entry covers its two columns on the cheese's row.
		Vector2 cheeseIndex = cheeseScript.GetArrayIndex();
		return p_IndexPosition.y == cheeseIndex.y && (p_IndexPosition.x == cheeseIndex.x || p_IndexPosition.x == cheeseIndex.x + 1);
	}

	private IEnumerator MoveToCheese() {
		StopCheckGravity();

		p_cheesePositionIndex = cheeseScript.GetMousePositionIndex();
		Transform cheeseTransform = cheeseScript.GetMouseTransform(p_cheesePositionIndex, true);

		Vector3 startPosition = p_mouseTransform.position;
		float duration = GetTweenTime(MouseState.WALK);
		float time = 0f;
		do {
			yield return null;
			if(!IsPaused()) {
				time += Time.deltaTime;
			}
			p_mouseTransform.position = Vector3.Lerp(startPosition, cheeseTransform.position, duration > 0 ? Mathf.Clamp01(time / duration) : 1f);
		}
		while(time < duration);

		p_inCheese = true;
		cheeseScript.ParentAndPlayButtonAnimation(p_mouseTransform, p_cheesePositionIndex);
		brickManager.MouseReachedCheese(this);
	}

	protected bool CheckIfDead() {
		if(p_fallCount > globalVariables.mouseKillHeight) {
			DieAndIncreaseStats(MouseDeath.BY_HEIGHT);
			return true;
		}

		p_fallCount = 0;
		return false;
	}
	#endregion

	#region Tween
	/// <summary>
	/// Moves the mouse from where it stands to the cell of p_IndexPosition over the state's tween
	/// time; each curve gives the progress on its axis (a missing one is linear), the Z curve adds an
	/// offset. It starts at tweenCompletition, so an undo can resume part-way.
	/// </summary>
	protected IEnumerator CurveTween(AnimationCurve xCurve, AnimationCurve yCurve = null, AnimationCurve zCurve = null) {
		int tweenId = p_tweenId;
		float duration = GetTweenTime(currentState);
		float time = tweenCompletition * duration;
		Vector3 startPosition = p_mouseTransform.position;
		Vector3 endPosition = brickManager.CalculateBrickPosition(p_IndexPosition, p_mouseTransform);

		do {
			yield return null;
			if(tweenId != p_tweenId) {
				yield break;
			}
			if(!IsPaused()) {
				time += Time.deltaTime;
			}

			float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
			tweenCompletition = t;
			p_mouseTransform.position = new Vector3(
				startPosition.x + (endPosition.x - startPosition.x) * EvaluateCurve(xCurve, t),
				startPosition.y + (endPosition.y - startPosition.y) * EvaluateCurve(yCurve, t),
				Mathf.Lerp(startPosition.z, endPosition.z, t) + (zCurve != null ? zCurve.Evaluate(t) : 0f));
		}
		while(time < duration);

		p_mouseTransform.position = endPosition;
		tweenCompletition = 0f;
	}

	protected IEnumerator UniversalTweenWait() {
		int tweenId = p_tweenId;
		float duration = GetTweenTime(currentState);
		float time = tweenCompletition * duration;

		do {
			yield return null;
			if(tweenId != p_tweenId) {
				yield break;
			}
			if(!IsPaused()) {
				time += Time.deltaTime;
			}
			tweenCompletition = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
		}
		while(time < duration);

		tweenCompletition = 0f;
	}

	private IEnumerator WaitOnReel() {
		int tweenId = p_tweenId;

		do {
			yield return null;
			if(tweenId != p_tweenId) {
				yield break;
			}
			if(p_released && !IsPaused()) {
				p_timeToJumpOffReel -= Time.deltaTime;
			}
		}
		while(!p_released || p_timeToJumpOffReel > 0);
	}

	/// <summary>
	/// Lasts the electrocution's tween time, then reports the tween's end itself, because the tween
	/// that started it may have been stopped with every other coroutine.
	/// </summary>
	protected IEnumerator Electrocute() {
		int tweenId = p_tweenId;
		float duration = GetTweenTime(currentState);
		float time = 0f;

		do {
			yield return null;
			if(!IsPaused()) {
				time += Time.deltaTime;
			}
		}
		while(time < duration);

		if(tweenId == p_tweenId && !p_dead) {
			p_tweenId++;
			OnTweenEnd();
		}
	}

	private float GetTweenTime(MouseState state) {
		if(state == MouseState.FALLING) {
			return tweenTimes[tweenTimes.Length-1];
		}
		if((int)state < tweenTimes.Length-1) {
			return tweenTimes[(int)state];
		}
		return 0f;
	}

	private float EvaluateCurve(AnimationCurve curve, float t) {
		if(curve == null) {
			return t;
		}
		return curve.Evaluate(t);
	}

	private bool IsPaused() {
		return p_pause || brickManager.isActivePause;
	}
	#endregion

	#region Gravity and liquids
	protected void StartCheckGravity() {
		p_gravityId++;
		StartCoroutine(CheckGravity(p_gravityId));
	}

	protected void StopCheckGravity() {
		p_gravityId++;
	}

	/// <summary>
	/// Every frame: a brick in the mouse's cell crushes it, and with no floor left it falls at once.
	/// </summary>
	private IEnumerator CheckGravity(int gravityId) {
		while(gravityId == p_gravityId) {
			yield return null;
			if(gravityId != p_gravityId || IsPaused()) {
				continue;
			}

			if(brickManager.GetArrayIndex(p_IndexPosition)) {
				DieAndIncreaseStats(MouseDeath.BY_BRICK);
				yield break;
			}
			if(CheckIfFloorGone()) {
				ChangeState(MouseState.FALLING);
				yield break;
			}
		}
	}

	private bool CheckIfFloorGone() {
		return !brickManager.CheckIfLiquidElementOnIndex(p_IndexPosition) && brickManager.CheckIfIndexFree(p_IndexPosition - Vector2.up);
	}

	/// <summary>
	/// On entering a liquid cell the liquid reacts when the tween gets there; leaving liquid ends
	/// the swim.
	/// </summary>
	protected void MouseLiquidCheck() {
		if(brickManager.CheckIfLiquidElementOnIndex(p_IndexPosition)) {
			if(!isUnderWater) {
				S_LiquidElement liquid = brickManager.GetLiquidElement(p_IndexPosition);
				liquid.StartCoroutine(liquid.OnLiquidTouch(GetTweenTime(currentState), this));
			}
		}
		else {
			isUnderWater = false;
			p_waterId++;
		}
	}

	public void MouseJumpedIntoWater(float timeElapsedUnderWater) {
		isUnderWater = true;
		p_timeUnderWater = timeElapsedUnderWater;

		p_waterId++;
		StartCoroutine(UnderWater(p_waterId));
	}

	/// <summary>
	/// Counts the time under water: the mouse drowns past p_timeToDrown, and electric water kills it.
	/// </summary>
	private IEnumerator UnderWater(int waterId) {
		while(waterId == p_waterId && isUnderWater) {
			yield return null;
			if(waterId != p_waterId || !isUnderWater || IsPaused()) {
				continue;
			}

			p_timeUnderWater += Time.deltaTime;

			S_LiquidElement liquid = brickManager.GetLiquidElement(p_IndexPosition);
			if(liquid && liquid.GetIsElectric()) {
				ChangeState(MouseState.ELECTROCUTE_FALL);
				yield break;
			}
			if(p_timeUnderWater >= p_timeToDrown) {
				DieAndIncreaseStats(MouseDeath.BY_WATER);
				yield break;
			}
		}
	}
	#endregion

	#region Death
	public virtual void DieAndIncreaseStats(MouseDeath deathType, bool checkForGameOver = true, bool animateCat = true) {
		// Inside the machine the mouse is safe.
		if(p_inCheese) {
			return;
		}

		Die(checkForGameOver, animateCat);
	}

	protected void Die(bool checkForGameOver = true, bool animateCat = true) {
		if(p_dead) {
			return;
		}
		p_dead = true;

		StopAllCoroutines();
		AudioController.Play(mouseDeathSoundId);

		DestroyObject(checkForGameOver, animateCat);
	}

	public virtual void DestroyObject(bool checkForGameOver = true, bool animateCat = true) {
		// Also reached straight from the manager (undo), so the state machine stops here too.
		p_dead = true;
		StopAllCoroutines();

		if(p_labelsTransform) {
			Destroy(p_labelsTransform.gameObject);
		}

		if(gameObject == null) {
			return;
		}

		brickManager.RemoveFromMouseList(this);

		Holoville.HOTween.HOTween.Kill(p_mouseTransform);
		miniMap.DeleteMouseIcon(p_mouseIcon);
		Destroy(gameObject);

		if(animateCat) {
			S_Cat.instance().SetState(S_Cat.CatState.MOUSE_DEATH);
		}
		if(checkForGameOver) {
			brickManager.CheckGameOver();
		}
	}
	#endregion

	#region Turning and minimap
	private void TurnAround() {
		p_direction = -p_direction;
		MirrorEscapeRoutes();
	}

	private void MirrorEscapeRoutes() {
		for(int i=0; i<p_escapeRoutes.Length; i++) {
			p_escapeRoutes[i].x = -p_escapeRoutes[i].x;
		}
	}

	/// <summary>
	/// Facing left is a half turn about Y; the labels are unparented meanwhile so they are not
	/// mirrored.
	/// </summary>
	private void RotateMouseTransform() {
		p_labelsTransform.parent = null;
		p_mouseTransform.eulerAngles = p_direction.x < 0 ? new Vector3(0, 180, 0) : Vector3.zero;
		p_labelsTransform.parent = p_mouseTransform;

		miniMap.ChangeMouseIconDirection(p_mouseIcon, (int)p_direction.x);
	}

	/// <summary>
	/// The minimap makes an icon only on levels that use it (and hands it to SetIcon).
	/// </summary>
	private void AddMiniMapIcon() {
		miniMap.AddMouseIcon(gameObject);
		SetMiniMapIcon();
	}

	private void SetMiniMapIcon() {
		miniMap.SetIcon(p_IndexPosition.x, p_mouseIcon);
	}

	/// <summary>
	/// Receives the minimap icon made for this mouse.
	/// </summary>
	public void SetIcon(S_GUI_SpriteElement mouseIcon) {
		p_mouseIcon = mouseIcon;
	}
	#endregion

	#region Gets and sets
	public void SetIndexPosition(Vector2 index) {
		p_IndexPosition = index;
	}

	public Vector2 GetIndexPosition() {
		return p_IndexPosition;
	}

	public Vector2 GetIndexBeforeTween() {
		return indexAtTweenBeginning;
	}

	public Vector2 GetDirection() {
		return p_direction;
	}

	public Vector2 GetDirectionBeforeTween() {
		return directionAtTweenBeginning;
	}

	public MouseState GetCurrentState() {
		return currentState;
	}

	public int GetFallCount() {
		return p_fallCount;
	}

	public int GetMovesNumber() {
		return p_moves;
	}

	public float GetTweenCompletion() {
		return tweenCompletition;
	}

	public bool GetIsUnderWater() {
		return isUnderWater;
	}

	public float GetTimeElapsedUnderWater() {
		return p_timeUnderWater;
	}

	public float GetTimeToJumpOffReel() {
		return p_timeToJumpOffReel;
	}

	public S_Cheese GetCheeseScript() {
		return cheeseScript;
	}

	public int GetCheesePositionIndex() {
		return p_inCheese ? p_cheesePositionIndex : -1;
	}

	public bool IsInCheese() {
		return p_inCheese;
	}
	#endregion
}
