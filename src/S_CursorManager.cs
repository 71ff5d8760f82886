/*
 * Draws a software cursor through its own camera and moves it from input deltas, screen positions
 * or UI element positions. Start matches the cursor camera's orthographic size to the GUI camera
 * and hides the system cursor. Movement is clamped to the screen edges, and the cursor is kept at
 * local depth 1. Setting CursorMoved to true updates the stored current and previous screen
 * positions for comparison. ChangeCursor plays the sprite animation named after the cursor type.
 */
using UnityEngine;

public class S_CursorManager : S_Mono
{
    public enum CursorType { NORMAL, ACTIVE, EDITOR_STATIC, EDITOR_ACID, EDITOR_WATER, EDITOR_MOVE, EDITOR_ANIMA, DESTROY_GAME_IDLE, DESTROY_GAME_READY, KILL_MICE, LOADING, MOVING_BRICK_IDLE, MOVING_BRICK_ACTIVE, EDITOR_RAT }

    private CursorType currentCursorType;
    static S_CursorManager Instance;
    public float cursorMovementSpeed;

    [SerializeField]
    private Camera guiCamera;
    [SerializeField]
    private Transform cursorTransform;
    [SerializeField]
    private Transform rayTransform;
    [SerializeField]
    private Renderer cursorRenderer;

	[SerializeField]
	private S_GUI_SpriteElement cursorParentSpriteScript;
	[SerializeField]
	private PackedSprite cursorSprite;

    private Camera cursorCamera;
    private bool cursorMoved;

    private Vector2 currentCursorScreenPos = Vector2.zero;
    private Vector2 lastCursorScreenPos = Vector2.zero;

    public bool dontDestroyOnLoad = true;

    private void Awake()
    {
		if (Instance == null)
		{
			Instance = this;
			
			if (dontDestroyOnLoad)
				DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);

        cursorCamera = gameObject.camera;
    }

	void Start()
	{
		cursorCamera.orthographicSize = guiCamera.orthographicSize;
		
		if (cursorParentSpriteScript != null)
			cursorParentSpriteScript.InitSpriteElement();
		
		Screen.showCursor = false;
	}

    public void MoveCursor(float xMovement, float yMovement)
    {
		// Dividing by Time.timeScale cancels the scaling already in deltaTime, so the cursor speed
		// stays the same when the game is slowed: at timeScale 0.5, deltaTime halves and the
		// division doubles it back.
		Vector3 cursorMovement = new Vector3 (xMovement, yMovement, 0) * Time.deltaTime * cursorMovementSpeed / Time.timeScale;
		cursorTransform.position += cursorMovement;
   
        // Clamps in screen space: on a 1280-wide screen, an x of 1300 becomes 1280 and -20 becomes
        // 0. y is clamped to the screen height the same way, then the point is mapped back to
        // world space.
        Vector3 tempScreenPos = cursorCamera.WorldToScreenPoint(cursorTransform.position);

        if(tempScreenPos.x > Screen.width) // out of screen right side
            tempScreenPos = new Vector3(Screen.width, tempScreenPos.y, tempScreenPos.z);
        else
            if (tempScreenPos.x < 0)
                tempScreenPos = new Vector3(0, tempScreenPos.y, tempScreenPos.z);

        if (tempScreenPos.y > Screen.height)
            tempScreenPos = new Vector3(tempScreenPos.x, Screen.height, tempScreenPos.z);
        else
            if (tempScreenPos.y < 0)
                tempScreenPos = new Vector3(tempScreenPos.x, 0, tempScreenPos.z);

        cursorTransform.position = cursorCamera.ScreenToWorldPoint(tempScreenPos);
		cursorTransform.localPosition = new Vector3 (cursorTransform.localPosition.x, cursorTransform.localPosition.y, 1);
    }

    public void MoveCursorToScreenPos(Vector2 newScreenPos)
    {
        cursorTransform.position = cursorCamera.ScreenToWorldPoint(new Vector3(newScreenPos.x, newScreenPos.y, 0));
		cursorTransform.localPosition = new Vector3 (cursorTransform.localPosition.x, cursorTransform.localPosition.y, 1);

        // Sets the field, not the CursorMoved property, so the stored current and last screen
        // positions are not refreshed here.
        cursorMoved = true;
    }

    public void GoToPosition(Vector3 uiElementWorldPosition, bool projectWorldPos = false)
    {
        Vector3 guiCamScreenPos;
        // Projects the element through the cursor camera and places the ray one unit in front of
        // that point, detached. The ray's viewport position in the map's main camera decides where
        // the cursor lands. Reattaching afterwards keeps the ray at that world position under the
        // moved cursor.
        if (projectWorldPos)
        {
            guiCamScreenPos = cursorCamera.WorldToScreenPoint(uiElementWorldPosition);

            rayTransform.position = cursorCamera.ScreenToWorldPoint(new Vector2(guiCamScreenPos.x, guiCamScreenPos.y)) + Vector3.forward;
            rayTransform.parent = null;
            Vector3 viewPortPoint = S_MapManager.instance().mainCamera.WorldToViewportPoint(rayTransform.position);
            cursorTransform.position = cursorCamera.ViewportToWorldPoint(viewPortPoint);
			Vector3 tempCursorPos = cursorTransform.localPosition;
			tempCursorPos.z = 1;
			cursorTransform.localPosition = tempCursorPos;
            rayTransform.parent = cursorTransform;
        }
        else
        {
			// Otherwise the ray goes back to the cursor's origin, and the cursor jumps to the
			// element's screen position one unit forward.
			rayTransform.localPosition = Vector3.zero;
            guiCamScreenPos = cursorCamera.WorldToScreenPoint(uiElementWorldPosition);
			cursorTransform.position = cursorCamera.ScreenToWorldPoint(new Vector2(guiCamScreenPos.x, guiCamScreenPos.y)) + Vector3.forward;
		}
    }

    public void ChangeCursor(CursorType newCursorType)
    {
        // Skipping an unchanged type avoids restarting the animation, which is looked up by the
        // enum name, such as KILL_MICE.
        if (currentCursorType == newCursorType)
            return;

        currentCursorType = newCursorType;
		cursorSprite.PlayAnim(currentCursorType.ToString());
    }

    public void UpdateCursorPos()
    {
        lastCursorScreenPos = currentCursorScreenPos;
        currentCursorScreenPos = GetCursorScreenPos();
    }

    public Vector3 GetCursorScreenPos()
    {
        // The z component is the depth from the camera; it is dropped where the result is stored
        // as a Vector2.
        return cursorCamera.WorldToScreenPoint(cursorTransform.position);
    }

    public static S_CursorManager instance()
    {
        return Instance;
    }

    public void HideCursor()
    {
        cursorRenderer.enabled = false;
    }

    public void ShowCursor()
    {
        cursorRenderer.enabled = true;
    }

    public bool CursorMoved
    {
        get { return cursorMoved; }
        set
        {
            cursorMoved = value;

            // Setting true also refreshes both screen positions; setting false only clears the
            // flag.
            if (cursorMoved)
                UpdateCursorPos();
        }
    }

    public Vector2 CurrentCursorScreenPos
    {
        get { return currentCursorScreenPos; }
    }

    public Vector2 LastCursorScreenPos
    {
        get { return lastCursorScreenPos; }
    }

	public Transform CursorTransform
	{
		get { return cursorTransform; }
		set { cursorTransform = value; }
	}

	public Camera CursorCamera
	{
		get { return cursorCamera; }
		set { cursorCamera = value; }
	}

	public void SetRayPosition(Vector3 newRayPosition)
	{
		rayTransform.position = newRayPosition;
	}
}
