/*
 * Shows the active cursor while the pointer is over this object's collider, and the normal cursor
 * once it leaves.
 */
using UnityEngine;

public class S_CursorControl : MonoBehaviour {

	void OnMouseEnter () {
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
	}
	
	void OnMouseExit () {
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}
}
