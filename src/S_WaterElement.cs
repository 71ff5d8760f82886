/*
 * Water cell of the liquid grid that soaks or electrocutes a mouse at its surface, joins the
 * manager's combined water mesh outside the editor, and spreads an electric state through
 * neighbouring liquid cells, showing sparks only on surface cells.
 */
using UnityEngine;
using System.Collections;

public class S_WaterElement : S_LiquidElement {
	
	[SerializeField]
	private GameObject p_electricParticlePrefab;
	private GameObject p_electricParticleObject;
	
	public bool p_isElectric = false;
	
	public override IEnumerator OnLiquidTouch(float timeToWait, S_Mouse mouseScript) {
		yield return StartCoroutine(WaitForTime(timeToWait));
		
		// After the delay only the topmost water cell reacts; a cell with liquid directly above it
		// ignores the touch.
		if (mouseScript != null && !brickManager.CheckIfLiquidElementOnIndex(arrayIndex + Vector2.up)) {
			if (!p_isElectric) {
				//MOUSE TOUCHES WATER
				mouseScript.MouseJumpedIntoWater(0);
				
				InstantiateSplashEffect();
			}
			else {
				//MOUSE IS ELECTROCUTED
				mouseScript.ChangeState(S_Mouse.MouseState.ELECTROCUTE_FALL);
			}
		}
	}
	
	public override void SetMesh(bool hideRenderer = true) {
		base.SetMesh(hideRenderer);

		// Editor mode skips the combined water mesh entirely.
		if (!brickManager.isEditor) {
			// On a repeat call the old instance is removed before the new one is added, so the
			// combined water mesh holds each cell once.
			if (liquidMeshAdded) {
				RemoveFromCombinedWaterMesh();
			}

			liquidMeshAdded = true;

			p_combinedLiquidMeshInstance = brickManager.AddWaterMesh(p_liquidMesh.sharedMesh, p_liquidTransform);

			p_liquidRenderer.enabled = !hideRenderer;
		}
	}
	
	/// <summary>
	/// The flag is cleared with the removal so a later SetMesh or RemoveFromArray does not remove
	/// the instance twice.
	/// </summary>
	private void RemoveFromCombinedWaterMesh() {
		brickManager.RemoveWaterMesh(p_combinedLiquidMeshInstance);
		liquidMeshAdded = false;
	}
	
	public override void InstantiateSplashEffect() {
		Instantiate(p_liquidParticle, p_thisTransform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
		
		AudioController.Play ("MouseTouchesWater");
	}
	
	/// <summary>
	/// Clears only this cell, without spreading to neighbours, and destroys its spark object.
	/// </summary>
	public override void ResetIsElectric () {
		p_isElectric = false;
		VisualizeElectricty();
	}
	
	//SET ISEKECTRIC TO LIQUID ELEMENTS ON SIDE
	public override void SetIsElectric(bool valueToSet) {
		// Returning when the state already matches ends the flood fill; otherwise two neighbours
		// would call each other forever. Example: charging A sets A true, A charges B, B calls A
		// back, A sees true and stops.
		if (p_isElectric == valueToSet) return;
		
		p_isElectric = valueToSet;
		
		//RIGHT
		Vector2 rightIndex = arrayIndex + Vector2.right;
		Vector2 leftIndex = arrayIndex - Vector2.right;
		Vector2 upIndex = arrayIndex + Vector2.up;
		Vector2 downIndex = arrayIndex - Vector2.up;
		
		if (brickManager.CheckIfLiquidElementOnIndex(rightIndex)) {
			//SET ISELECTRIC TO THIS LIQUID ELEMENT
			brickManager.GetLiquidElement(rightIndex).SetIsElectric(valueToSet);
		}
		
		if (brickManager.CheckIfLiquidElementOnIndex(leftIndex)) {
			//SET ISELECTRIC TO THIS LIQUID ELEMENT
			brickManager.GetLiquidElement(leftIndex).SetIsElectric(valueToSet);
		}
		
		// Only a cell with no liquid above shows sparks; a cell under more water passes the value
		// upward instead.
		if (brickManager.CheckIfLiquidElementOnIndex(upIndex)) {
			//SET ISELECTRIC TO THIS LIQUID ELEMENT
			brickManager.GetLiquidElement(upIndex).SetIsElectric(valueToSet);
		}
		else {
			VisualizeElectricty();
		}
		
		if (brickManager.CheckIfLiquidElementOnIndex(downIndex)) {
			//SET ISELECTRIC TO THIS LIQUID ELEMENT
			brickManager.GetLiquidElement(downIndex).SetIsElectric(valueToSet);
			
		}
	}
	
	public override bool GetIsElectric() {
		return p_isElectric;
	}
	
	private void VisualizeElectricty() {
		if (p_isElectric) {
			// At most one spark object exists, parented to the cell half a unit above it.
			if (p_electricParticleObject == null) {
				p_electricParticleObject = Instantiate(p_electricParticlePrefab, p_thisTransform.position + Vector3.up * 0.5f, Quaternion.identity) as GameObject;
				p_electricParticleObject.transform.parent = p_thisTransform;
			}
		}
		else {
			Destroy(p_electricParticleObject);
		}
	}

	public override void RemoveFromArray() {
		if (liquidMeshAdded)
		{
			RemoveFromCombinedWaterMesh();
		}

		base.RemoveFromArray();
	}
	
	/// <summary>
	/// Clearing the electric state first destroys the spark object before the cell leaves the
	/// array.
	/// </summary>
	public override void DestroyObject() {
		ResetIsElectric();
		RemoveFromArray();
	}
	
}
