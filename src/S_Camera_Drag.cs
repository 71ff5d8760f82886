/*
 * Scrolls a camera sideways when the cursor sits in a band near the left or right screen edge, or
 * when on-screen buttons ask for it. It can also place or ease the camera to a fraction of the
 * span between the brick manager's camera start and end X positions. Init takes the brick manager,
 * computes the edge bands and speeds, and starts PositionUpdate, which checks the cursor once per
 * frame and feeds a squared step into TranslateCamera. TranslateCamera lets the brick manager
 * adjust each step, moves the camera and reports the resulting fraction to the minimap. StopUpdate
 * and StartUpdate end and restart that per-frame loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_Camera_Drag : S_Mono {

	/// <summary>
	/// Set while an edge scroll or button move is translating the camera, and cleared when the
	/// cursor is outside the edge bands.
	/// </summary>
	public bool moving		  = false;
	/// <summary>
	/// While true, PositionUpdate skips its cursor checks; this class only ever sets it to true.
	/// </summary>
	public bool movingWithButtons = false;
	
	private static S_Camera_Drag	Instance;
	
	[SerializeField]
	private BoxCollider				p_draggingCollider;
	[SerializeField]
	private Transform				p_cameraToDrag;
	/// <summary>
	/// Signed X step for one frame: negative moves left, positive moves right.
	/// </summary>
	private float 					dragTranslation;
	[SerializeField]
	private float					p_startDraggingSpeed = 1.0f;
	private float 					p_draggingSpeed   = 1.0f;
	private float 					p_buttonsDraggingSpeed = 1.3f;
	/// <summary>
	/// SmoothDamp velocity used while easing dragTranslation to zero; reset to 1 after each ease.
	/// </summary>
	private float 					dragDumpVelocity = 1.0f;
	[SerializeField]
	private float					dragDumpSmoothTime = 0.3f;

	private S_Brick_Manager			p_brickManagerScript;

	//Dragging
	private float					p_distanceBetweenEnds;
	/// <summary>
	/// Screen X limits of the edge bands: a cursor left of the first or right of the second scrolls
	/// the camera.
	/// </summary>
	private float					p_dragXPosition_1;
	private float					p_dragXPosition_2;
	private float					screenHalf;
	[SerializeField]
	private float 					p_dragPositionPercent = 0.9f;
	
	private Vector2					cursorScreenPos;
	/// <summary>
	/// The cursor must be above this Y to edge-scroll, unless a brick is held.
	/// </summary>
	private float					updateFromScreenY;
	
	private bool					updating = false;
	/// <summary>
	/// True only while the tween in MoveCameraSmoothTo runs.
	/// </summary>
	private bool					p_movingSmooth = false;
	
	private S_CursorManager			cursorManager;

	/// <summary>
	/// The first instance becomes the shared one, and any later duplicate destroys its whole
	/// GameObject.
	/// </summary>
	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}else {
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	private void Start () {
		// PositionUpdate reads the cursor through this, so Start must have run before Init starts
		// the loop.
		cursorManager = S_CursorManager.instance();
	}
	
	public void Init(S_Brick_Manager brickManager) {
		// Re-initialising stops the earlier PositionUpdate loop, and every other coroutine on this
		// object, before a new loop starts.
		if(p_brickManagerScript != null)
			StopAllCoroutines();
		
		p_brickManagerScript = brickManager;
		// Needs p_brickManagerScript to be set first, because it reads the camera start and end
		// positions.
		CalculateDragXPositions();
		p_draggingSpeed = p_startDraggingSpeed*S_GUIManager.instance().widthRatio;
		p_buttonsDraggingSpeed = p_draggingSpeed * 1.3f;
		StartCoroutine(PositionUpdate());
	}

	public override void OnChangeResolution() {
	}

	private void CalculateDragXPositions() {
		// Example: at 1000 px width with 0.9, screenHalf is 500 and t is 450, so the bands lie
		// below x 50 and above x 950. The start-to-end distance is cached for TranslateCamera.
		updateFromScreenY = Screen.height/3.0f;
		screenHalf = Screen.width/2f;
		
		float t = screenHalf*p_dragPositionPercent;
		p_dragXPosition_1  		= screenHalf - t;
		p_dragXPosition_2  		= screenHalf + t;
		p_distanceBetweenEnds 	= p_brickManagerScript.GetCameraEndXPosition() - p_brickManagerScript.GetCameraStartXPosition();
	}

	//Update for mouse or fingers to see the drag area.
	protected IEnumerator PositionUpdate() {
		
		updating = true;
		Vector3		cursorScreenPos = cursorManager.GetCursorScreenPos();
		while(updating) {

			if(!movingWithButtons) {
				
				cursorScreenPos = cursorManager.GetCursorScreenPos();
				// Edge scrolling counts only above the lowest third of the screen, unless a brick
				// is in hand.
				if(cursorScreenPos.y >  updateFromScreenY || p_brickManagerScript.IsBrickInHand()) {
					if(cursorScreenPos.x < p_dragXPosition_1 || cursorScreenPos.x > p_dragXPosition_2) {
						moving = true;
						if(cursorScreenPos.x < screenHalf) {
							// How far the cursor is into the band, over the band width, times
							// speed, then squared and negated. At x 25 with the limit at 50 and
							// speed 1, (50-25)/50 is 0.5, giving -0.25.
							dragTranslation = ((p_dragXPosition_1 - cursorScreenPos.x) / p_dragXPosition_1) * p_draggingSpeed;
							dragTranslation *= -dragTranslation;
						}
						else {
							// Mirror of the left band; because the bands are symmetric, its width
							// equals p_dragXPosition_1. At x 975 with the limit at 950, 0.5
							// squares to 0.25.
							dragTranslation = (Mathf.Abs(p_dragXPosition_2 - cursorScreenPos.x) / p_dragXPosition_1) * p_draggingSpeed;
							dragTranslation *= dragTranslation;
						}
						TranslateCamera();
					}else {
						moving = false;
					}
				}else {
					moving = false;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Both ratios come to 1, so each call moves one step of the squared button speed, negative for
	/// the left half. A button speed of 1.3 gives about 1.69 either way.
	/// </summary>
	public void MoveCameraWithButtons(bool isLeftScreenHalf) {
		if(isLeftScreenHalf) {
			dragTranslation = (p_dragXPosition_1 / p_dragXPosition_1) * p_buttonsDraggingSpeed;
			dragTranslation *= -dragTranslation;
		}
		else {
			dragTranslation = (Mathf.Abs(p_dragXPosition_2 - Screen.width) / p_dragXPosition_1) * p_buttonsDraggingSpeed;
			dragTranslation *= dragTranslation;
		}
		movingWithButtons = true;
		moving = true;
		TranslateCamera();
	}

	/// <summary>
	/// Counts distance from the start X in either direction; returns false before a brick manager
	/// is set.
	/// </summary>
	public bool HasCameraMoved(float howMuchMoved) {
		if(p_brickManagerScript) {
			float cameraStartXPos = p_brickManagerScript.GetCameraStartXPosition();
			if(Mathf.Abs(p_cameraToDrag.position.x - cameraStartXPos) > howMuchMoved) {
				return true;
			}
			return false;
		}
		return false;
	}

	public void MoveCameraTo(float percent) {
		if(p_brickManagerScript) {
			float cameraStartXPos = p_brickManagerScript.GetCameraStartXPosition();
			// Linear placement that does not clamp percent. Example: start 0, end 20 and percent
			// 0.25 give X 5.
			float cameraNewXPos = cameraStartXPos + ((p_brickManagerScript.GetCameraEndXPosition() - cameraStartXPos)*percent);
			p_cameraToDrag.position = new Vector3(cameraNewXPos, p_cameraToDrag.position.y, p_cameraToDrag.position.z);
		}
	}
	
	public IEnumerator MoveCameraSmoothTo(float percent, EaseType easeType, bool waitForTransition = false) {
		if(p_brickManagerScript) {
			float cameraStartXPos = p_brickManagerScript.GetCameraStartXPosition();
			float cameraNewXPos = cameraStartXPos + ((p_brickManagerScript.GetCameraEndXPosition() - cameraStartXPos)*percent);
			float moveDistance	= 0f;
			if(cameraNewXPos > p_cameraToDrag.position.x) {
				moveDistance = cameraNewXPos - p_cameraToDrag.position.x;
			}else {
				moveDistance = p_cameraToDrag.position.x - cameraNewXPos;
			}
			
			// Duration grows by 0.25 s per unit of distance with a 0.5 s floor: 10 units take 2.5
			// s, 1 unit takes 0.5 s.
			float moveTime 		= Mathf.Max(0.25f * moveDistance, 0.5f);
			p_movingSmooth = true;
			// Y and Z are captured now, and the coroutine resumes only after the tween completes.
			yield return StartCoroutine(HOTween.To(p_cameraToDrag, moveTime, new TweenParms().Prop("position", new Vector3(cameraNewXPos, p_cameraToDrag.position.y,  p_cameraToDrag.position.z)).Ease(easeType)).WaitForCompletion());
			p_movingSmooth = false;
		}
	}
	
	private void TranslateCamera() {
		// Steps larger than 0.01 go through the brick manager, which may return a changed value;
		// smaller steps are zeroed.
		if(Mathf.Abs(dragTranslation) > 0.01f) {
			dragTranslation = p_brickManagerScript.CheckDragTranslation(dragTranslation);
		}else {
			StopDragDump();
		}
		
		p_cameraToDrag.Translate(dragTranslation, 0f, 0f);
		// How far the camera is past the start X, as a clamped fraction of the span, drives the
		// minimap highlight: 5 units into a 20-unit span gives 0.25.
		float distanceTo = -(p_brickManagerScript.GetCameraStartXPosition() - p_cameraToDrag.position.x);
		float percent = Mathf.Clamp01(distanceTo / p_distanceBetweenEnds);
		if(S_MiniMap.instance()) {
			S_MiniMap.instance().SetHighlightPositionFromCameraDrag(percent);
		}
	}
	
	/// <summary>
	/// Eases a leftward step toward zero with SmoothDamp at a max speed of 0.5, translating each
	/// frame until the step is no longer negative.
	/// </summary>
	private IEnumerator DragDump_Minus() {
		while(dragTranslation < 0f) {
			dragTranslation = Mathf.SmoothDamp(dragTranslation, 0f, ref dragDumpVelocity, dragDumpSmoothTime, 0.5f, Time.deltaTime);
			TranslateCamera();
			yield return StartCoroutine(WaitForFrame());
		}
		dragTranslation 	= 0;
		dragDumpVelocity 	= 1.0f;
	}
	
	/// <summary>
	/// Same as DragDump_Minus for rightward steps, looping while the step stays positive.
	/// </summary>
	private IEnumerator DragDump_Plus() {
		while(dragTranslation > 0f) {
			dragTranslation = Mathf.SmoothDamp(dragTranslation, 0f, ref dragDumpVelocity, dragDumpSmoothTime, 0.5f, Time.deltaTime);
			TranslateCamera();
			yield return StartCoroutine(WaitForFrame());
		}
		dragTranslation 	= 0;
		dragDumpVelocity 	= 1.0f;
	}
	
	private void StopDragDump() {
		dragTranslation 	= 0;
		dragDumpVelocity 	= 1.0f;
	}

	//Set camera position based on an array index.
	public void SnapCameraToIndex(Vector2 arrayIndex) {
		// Falls back to a width of 15 and snaps only for wider arrays: index x 10 in a width of 30
		// gives 0.333.
		int l_arrayWidth = 15;
		if(p_brickManagerScript) {
			l_arrayWidth = p_brickManagerScript.GetArrayWidth();
		}
		if(l_arrayWidth > 15) {
			Screen.lockCursor = true;
			float	l_percent = arrayIndex.x/l_arrayWidth;
			MoveCameraTo(l_percent);
			Screen.lockCursor = false;
		}
	}
	
	/// <summary>
	/// Clears updating so PositionUpdate ends, and also stops every other coroutine on this object,
	/// including a running MoveCameraSmoothTo, whose flag is cleared here.
	/// </summary>
	public void StopUpdate() {
		updating = false;
		StopAllCoroutines();
		p_movingSmooth = false;
	}
	
	public void StartUpdate() {
		// Each call starts its own loop, so call StopUpdate first to keep only one running.
		StartCoroutine(PositionUpdate());
	}
	
	public static S_Camera_Drag instance() {
		return Instance;
	}
	
	public BoxCollider GetCollider() {return p_draggingCollider;}
	public bool IsMovingSmooth() {return p_movingSmooth;}
}
