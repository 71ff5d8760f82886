/*
 * Mouse input for one tile of a moving brick, passed on to the shared S_MovingBrick. Hovering
 * highlights the brick green and shows the active cursor, leaving clears both, and a click starts
 * the brick's pick-up coroutine. Destroying the tile makes the brick unmovable.
 */
using UnityEngine;

public class S_MovingBrickTile : S_BrickTile {

	[SerializeField]
	private S_MovingBrick p_movingBrickScript;

	/// <summary>
	/// Pick-up needs a movable brick, mouse input, no destroy mode, no editor, no running game-over
	/// sequence, and the tile's brick not in AIR status, so a brick already in hand is not picked
	/// up again.
	/// </summary>
	void OnMouseDown () {
		//IF THE PLAYER CLICK ON THE BRICK, THAN PICK IT UP
		if (p_movingBrickScript.IsMovable && !S_Brick_Manager.instance().GetDestroyMode() && !S_Brick_Manager.instance().isEditor
		    && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse && p_Brick.GetStatus() != S_Brick.BrickStatus.AIR && !S_Brick_Manager.instance().GetGameOverCoroutineStarted()) {
			S_CursorManager.instance ().ChangeCursor (S_CursorManager.CursorType.ACTIVE);

			StartCoroutine(p_movingBrickScript.OnBrickClicked());
		}
	}

	void OnMouseOver () {
		// Under non-mouse input the highlight and active cursor are cleared on every frame the
		// pointer is over the tile.
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse) {
			CursorExit();
			
			return;
		}
		
		S_Brick_Manager brickManager = S_Brick_Manager.instance();
		
		//IF THE MOUSE IS OVER THE BRICK, CHANGE THE SHADER
		//CHECK IF THE CURSOR IS NOT IN DESTROY MODE TO DIFFERENTIATE BETWEEN TWO SHADER CHANGES
		if (!brickManager.GetDestroyMode() && !brickManager.isEditor && p_movingBrickScript.GetStatus() != S_Brick.BrickStatus.AIR
		    && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse) {
			if (p_movingBrickScript.IsMovable) {
				S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
				p_movingBrickScript.AddMovingColor();
			}
		}
		else if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Keyboard) {
			S_CursorManager.instance ().ChangeCursor (S_CursorManager.CursorType.NORMAL);
			
			if (!brickManager.GetDestroyMode()) {
				p_movingBrickScript.RemoveSecondMaterial();
			}
		}

		
	}

	void OnMouseExit () {
		if (!S_Brick_Manager.instance().GetDestroyMode() && !S_Brick_Manager.instance().isEditor && S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse) {
			CursorExit();
		}
	}

	private void CursorExit()
	{
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		p_movingBrickScript.RemoveSecondMaterial();
	}

	/// <summary>
	/// Setting IsMovable false also destroys the brick's plate; the cursor is reset so it does not
	/// stay active over a tile that is going away.
	/// </summary>
	public override void DestroyTileNoEffects() {
		//DISABLE MOVEMENT
		p_movingBrickScript.IsMovable = false;

		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);

		base.DestroyTileNoEffects();
	}
}
