using UnityEngine;

public class S_PipeBrickTile : S_BrickTile {
	
	[SerializeField]
	private S_PipeBrick p_pipeBrickScript;
	[SerializeField]
	private S_ArrayElement.MouseTouch[] p_goThrough;
	[SerializeField]
	private Vector2[] p_indexToAddWhenMouseExitsThisTile;//THIS IS NECCESSARY SO THE MOUSE SOMETIMES GETS INSIDE THE PIPE
	[SerializeField]
	private S_PipeBrickTile p_BrickTileToExitWhenGoThrough;
	
	public override S_Mouse.MouseState	OnMouseTouch(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		if (CheckGoingThrough(touchType, mouseScript)) {
			//IN THIS CASE MOUSE SHOULD JUMP INTO WATER
			return S_Mouse.MouseState.LAND_DOWN;
		}
		
		
		return base.OnMouseTouch(touchType, mouseScript);
	}
	
	public override void OnMouseNear(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		//NO MOUSE NEAR BEHAVIOUR
	}
	
	/// <summary>
	/// Checks if the mouse goes thrpough the pipe
	/// If true, set the mouse position to the pipe exit tile
	/// </summary>
	/// <returns><c>true</c>, if going through, <c>false</c> otherwise.</returns>
	/// <param name="touchType">Touch type.</param>
	/// <param name="mouseScript">Mouse script.</param>
	private bool CheckGoingThrough(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		// p_goThrough holds one entry per rotation index, so an entry-side touch that matches
		// leads into the pipe.
		if (p_goThrough.Length > 0 && p_goThrough[p_Brick.p_rotationIndex] == touchType) {
			//SET MOUSES INDEX POSITION TO PIPE EXIT INFRONT OF THIS TILE
			Debug.Log ("GO THROUGH");
			// Without an exit tile the touch falls through to the normal base handling.
			if (p_BrickTileToExitWhenGoThrough != null) {
				// The mouse is placed at the exit tile's index plus that tile's offset for the
				// current rotation, for example exit (3,5) plus (1,0) gives (4,5).
				mouseScript.SetIndexPosition(p_BrickTileToExitWhenGoThrough.GetArrayIndex() + p_BrickTileToExitWhenGoThrough.GetMouseTranslationOnExit());
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Gets the mouse translation when it exits this tile
	/// </summary>
	/// <returns>The mouse translation on exit.</returns>
	public Vector2 GetMouseTranslationOnExit() {
		// An empty array means the mouse exits exactly on the tile's own index.
		if (p_indexToAddWhenMouseExitsThisTile.Length > 0) 
			return p_indexToAddWhenMouseExitsThisTile[p_Brick.p_rotationIndex];
		
		return Vector2.zero;
	}
}
