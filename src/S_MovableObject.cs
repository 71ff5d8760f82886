using UnityEngine;

/// <summary>
/// Base for objects the editor can pick up, move, drop and delete on the board; subclasses supply
/// MoveToIndex and fill allIndexes.
/// </summary>
public class S_MovableObject : S_Mono {
	/*** Enums ***/
	public enum ObjectType {
		REEL = 0,
		CHEESE = 1,
	}

	/*** Private Fields ***/
	// Parameters
	[SerializeField] protected Transform p_thisTransform = null;		// Defines the transform of the MovableObject
	[SerializeField] protected Vector3 p_positionOffset = Vector3.zero;	// Specifies an offset in the possition of the MovableObject
	/// <summary>
	/// Extra cells to the right of the anchor index, so Move stops with the far edge still inside
	/// the board width.
	/// </summary>
	[SerializeField] protected int p_moveOffset = 0;					// Defines the distance between the MovableObject and the border of the Board when moving
	
	// State methods
	public ObjectType type = ObjectType.REEL;   // Type of the MovableObject
	public bool selected = false;				// Is the object selected to be place on editor
	
	// Editor
	private S_Brick_ManagerEditor editorScript = null; // Reference to the MovableObject editor singleton
	public Vector2 offset;
	
	/// <summary>
	/// Set through SetPickUpAtStartFlag before Start runs, so a freshly spawned object arrives
	/// already held by the cursor.
	/// </summary>
	private bool pickUpAtStart = false;
	
	/*** Protected Fields ***/
	// Indices of all blocks occupied by MovableObject
	protected Vector2[] allIndexes;
	
	// Index of the MovableObject on the main Board container
	protected Vector2 p_arrayIndex = new Vector2();
	
	/*** Client functions ***/
	// Use this for initialization
	public virtual void Start () {
		// Defines the object as not selected
		selected = false;
		
		// Gets editor singleton
		editorScript = S_Brick_ManagerEditor.instance();
		
		// Runs after editorScript is fetched, since a picked-up object follows the cursor through
		// that reference.
		if(pickUpAtStart) {
			PickUp(S_LevelEditor.instance());
		}
	}
	
	// Initialiazes the position of the object
	public void Init(Vector2 index) {
		p_arrayIndex = index;
		// Positions are derived from the index, so index and transform stay in step only when set
		// through Init.
		p_thisTransform.position = S_Brick_ManagerEditor.instance().CalculateBrickPosition(p_arrayIndex, p_thisTransform) - p_positionOffset;
	}
	
	// Moves the movableObject by the specified moveVector
	public void Move(Vector2 moveVector) {
		Vector2 desiredArrayIndex = p_arrayIndex + moveVector;
		
		// Width is tested against x plus p_moveOffset, so a wide object is refused a move that
		// would push its right side off the board; a rejected move leaves index and position
		// unchanged.
		if( desiredArrayIndex.x > -1 && desiredArrayIndex.y > -1 && desiredArrayIndex.y < S_Brick_ManagerEditor.instance().GetArrayHeight()
		   && (desiredArrayIndex.x + p_moveOffset) < S_Brick_ManagerEditor.instance().GetArrayWidth()) {
			Init(desiredArrayIndex);
		}
	}
	
	protected void Reset() {
		// Resets the index of the object if it is across the boundaries of the Board
		if(p_arrayIndex.x + p_moveOffset >= S_Brick_ManagerEditor.instance().GetArrayWidth()) {
			// Clamps so the rightmost occupied cell lands in the last column, e.g. width 10 and
			// offset 1 gives index 8.
			p_arrayIndex.x = S_Brick_ManagerEditor.instance().GetArrayWidth() - 1 - p_moveOffset;
		}
		
		// Resets the position of the object if it is across the boundaries of the Board
		p_thisTransform.position = S_Brick_ManagerEditor.instance().CalculateBrickPosition(p_arrayIndex, p_thisTransform) - p_positionOffset;
	}
	
	// Sets the MovableObject as selected
	public virtual bool PickUp(S_LevelEditor levelEditorScript) {
		// Picking up an already selected object does nothing and returns false.
		if(!selected) {
			// Select Object
			selected = true;
			
			// Sets cursor
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_MOVE);
			levelEditorScript.currentMovableObject = this;
			// The ghost footprint follows the object type; every type other than CHEESE gets the
			// REEL ghost.
			if(type == ObjectType.CHEESE) {
				levelEditorScript.tileGhostScript.SetGhostType(S_TileGhost.GhostType.CHEESE);
			}
			else {
				levelEditorScript.tileGhostScript.SetGhostType(S_TileGhost.GhostType.REEL);
			}
			return true;
		}
		return false;
	}
	
	// Sets the MovableObject as dropped
	public virtual bool Drop(S_LevelEditor levelEditorScript) {
		if(selected) {
			// Release object
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
			levelEditorScript.currentMovableObject = null;
			levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
			selected = false;
			levelEditorScript.tileGhostScript.SetGhostType(S_TileGhost.GhostType.NORMAL);
			return true;
		}
		return false;
	}
	
	public void FollowCursor(S_InputManager.InputType currentInputType, S_LevelEditor levelEditorScript, bool selectButtonDown, bool destroyButtonDown) {
		// Get world Point based on mouse position
		Vector3 aux = S_CursorManager.instance().GetCursorScreenPos();
		// Fixed depth from the camera for ScreenToWorldPoint; a z of zero would return the camera
		// position itself.
		aux.z = 16.0f;
		Vector3 mouseWorldPoint = editorScript.cameraLayer2.ScreenToWorldPoint(aux);

		// Check world point to array given index
		// Sets the given index
		Vector2 actualIndex = editorScript.CalculateIndex(mouseWorldPoint);

		// Verify if the index is changed to call move to index
		MoveToIndex(actualIndex);
		
		// If mouse press and movable object is selected
		if(selectButtonDown) {
			// Clicks over the GUI neither drop nor delete the held object.
			if(!levelEditorScript.IsCursorOnGUI()) {
				// If in editor state and you are outside the board, delete the object
				if(CheckIfOutOfBounds()) {
					// Dropping with any occupied cell off the board deletes the object instead of
					// placing it.
					Remove(levelEditorScript);
				}
				else if(levelEditorScript.CanInteract()) {
					Drop(levelEditorScript);
				}
			}
		}
		else if(destroyButtonDown) {
			Remove(levelEditorScript);
		}
	}
	
	public virtual void Remove(S_LevelEditor levelEditorScript) {
		levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
		levelEditorScript.tileGhostScript.SetGhostType(S_TileGhost.GhostType.NORMAL);
		levelEditorScript.currentMovableObject = null;
		selected = false;
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		
		// The index is moved off the board before destruction so no board lookup still finds this
		// object at its old cell.
		ResetIndex();
		// Destroy the object
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Empty in the base class; subclasses decide how the cursor index moves them.
	/// </summary>
	public virtual void MoveToIndex(Vector2 arrayIndex) {}
	
	public void SetPickUpAtStartFlag(bool pickUpAtStart) {
		this.pickUpAtStart = pickUpAtStart;
	}
	
	public virtual bool CheckIfOutOfBounds() {
		// allIndexes are offsets from p_arrayIndex; each occupied cell is checked.
		for(int i = 0; i < allIndexes.Length; i++) {
			if(editorScript.CheckIfIndexOutOfBounds(p_arrayIndex + allIndexes[i])) {
				return true;
			}
		}
		
		return false;
	}
	
	public Vector2[] GetAllIndexes() {
		return allIndexes;
	}
	
	public virtual void ResetIndex() {
		// A sentinel index that lies outside any board.
		p_arrayIndex = new Vector2(-666, -666);
	}
	
	public bool CheckIfInLiquid() {
		for(int i = 0; i < allIndexes.Length; i++) {
			if(S_Brick_ManagerEditor.instance().CheckIfLiquidElementOnIndex(p_arrayIndex + allIndexes[i])) {
				return true;
			}
		}
		
		return false;
	}
	
	public void DestroyMovableObject() {
		Destroy(this.gameObject);
	}
	
	public Vector2 GetArrayPosition() {
		return p_arrayIndex;
	}
}
