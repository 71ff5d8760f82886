using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tile of a crumbling brick: every new step of a mouse on top cracks it further, and after the
/// last one it crumbles once timeToCrumble has run out.
/// </summary>
public class S_CrumblingBrickTile : S_BrickTile {

	public int currentTouchCount = 0;
	//Seconds left before crumbling, counted once the last touch is reached
	public float timeToCrumble = 0.5f;
	public List<CrumbleStep> crumbleSteps = new List<CrumbleStep>();

	[SerializeField]
	private int p_touchesToCrumble = 3;

	private int p_shownTouchCount = 0;

	public override S_Mouse.MouseState OnMouseTouch(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		if(touchType == S_ArrayElement.MouseTouch.TOUCH_UP && currentTouchCount < p_touchesToCrumble) {
			// A mouse standing still touches again and again; only a step not seen yet counts.
			bool newStep = true;
			foreach(CrumbleStep step in crumbleSteps) {
				if(!step.ifDifferent(mouseScript)) {
					newStep = false;
				}
			}

			if(newStep) {
				crumbleSteps.Add(new CrumbleStep(mouseScript));
				currentTouchCount++;
			}
		}

		return base.OnMouseTouch(touchType, mouseScript);
	}

	void Update() {
		if(p_pause) {
			return;
		}

		// The counts may also come back from an undo, so the look follows them here.
		if(p_shownTouchCount != currentTouchCount) {
			ShowCrumbleStep();
		}

		if(currentTouchCount >= p_touchesToCrumble) {
			timeToCrumble -= Time.deltaTime;

			if(timeToCrumble <= 0) {
				enabled = false;
				DestroyTile(TileDestroyType.CRUMBLED);
			}
		}
	}

	private void ShowCrumbleStep() {
		p_shownTouchCount = currentTouchCount;
		if(currentTouchCount == 0) {
			return;
		}

		// The brick has three materials and effects, one per crack.
		int crackIndex = Mathf.Min(currentTouchCount, 3) - 1;
		S_CrumblingBrick crumblingBrick = p_Brick as S_CrumblingBrick;

		GetTileRenderer().material = crumblingBrick.GetCrumblingBrickMaterial(crackIndex);
		crumblingBrick.InstantiateCrumbleEffects(crackIndex, p_thisTransform.position);
	}
}
