/*
 * Bounce behaviour for a rubber brick tile: a mouse landing on its top gets a bounce state with a
 * matching animation and sound, while every other touch type uses the base tile.
 */
using UnityEngine;

public class S_RubberBrickTile : S_BrickTile {
	
	[SerializeField]
	private Animation p_animation;
	
	public override S_Mouse.MouseState OnMouseTouch(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		S_Mouse.MouseState currentMouseState = mouseScript.GetCurrentState();
		
		switch (touchType) {
		case S_ArrayElement.MouseTouch.TOUCH_UP:
			//PLAY BOUNCE ANIM ONLY IF MOUSE WAS JUMPING OR FALLING
			
			string animToPlay = p_Brick.GetRealRotationEnumIndex().ToString();
			S_Mouse.MouseState mS = mouseScript.GetCurrentState ();
			
			// Jumping onto the tile plays the mini animation: JUMP_DOWN yields BOUNCE_MINI,
			// JUMP_UP yields BOUNCE_UP.
			if (mS == S_Mouse.MouseState.JUMP_UP || mS == S_Mouse.MouseState.JUMP_DOWN) {
				animToPlay = "A_RubberBrickBounceMini" + animToPlay;
				
				if (mS == S_Mouse.MouseState.JUMP_DOWN) {
					currentMouseState = S_Mouse.MouseState.BOUNCE_MINI;
				}
				else {
					currentMouseState = S_Mouse.MouseState.BOUNCE_UP;
				}
				
				AudioController.Play("BrickBounce");
			}
			else if (mS == S_Mouse.MouseState.FALLING) {
				// A fall count above mouseKillHeight gives the full bounce animation and BOUNCE;
				// an equal or lower count gives the mini one.
				if (mouseScript.GetFallCount() > S_GlobalVariables.instance().mouseKillHeight) {
					animToPlay = "A_RubberBrickBounce" + animToPlay;
					
					currentMouseState = S_Mouse.MouseState.BOUNCE;
				}
				else {
					animToPlay = "A_RubberBrickBounceMini" + animToPlay;
					
					currentMouseState = S_Mouse.MouseState.BOUNCE_MINI;
				}
				
				AudioController.Play("BrickBounce");
			}
			else {
				// Any other mouse state on a top touch returns EMPTY with no animation or sound.
				return S_Mouse.MouseState.EMPTY;
			}
			
			//PLAY ANIM
			p_animation.Play(animToPlay);
			
			return currentMouseState;
		default:
			return base.OnMouseTouch (touchType, mouseScript);
		}
	}
	
	
	public Animation GetAnimation() {
		return p_animation;
	}
}
