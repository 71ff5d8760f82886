using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_VoltageBrick : S_Brick {
	
	[SerializeField]
	protected Transform p_plateTransform;
	
	[SerializeField]
	protected GameObject p_touchParticle;
	
	//TEMP SAVE THE DELETD TILES FOR ELECTRICITY DELETING
	private List<S_BrickTile> p_deletedTiles;

	public GameObject GetTouchParticle() {
		return p_touchParticle;
	}

	public override void InsertIntoActiveField(BrickStatus newStatus = BrickStatus.JUST_CREATED, bool updateStats = false) {
		if (!S_Brick_Manager.instance().isEditor && updateStats) {
			S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_ELECTRIC_BUILDED, 1);
		}
		
		base.InsertIntoActiveField(newStatus, updateStats);
	}
	
	protected override void OnBrickRotation() {
		//SET PLATE ROTATION TO IDENTITY
		p_plateTransform.rotation = Quaternion.identity;
	}
	
	public override void StartRepositionCoroutine() {
		StartCoroutine(RepositionPlate());
	}
	
	public void StartTileDeletedCoroutine(S_VoltageBrickTile voltageBrickTile) {
		//CHECK FOR TEMP LIST OBJECT
		if (p_deletedTiles == null) {
			p_deletedTiles = new List<S_BrickTile> ();
		}
		
		p_deletedTiles.Add(voltageBrickTile);
		
		StartCoroutine(VoltageBrickTileDeleted());
	}
	
	/// <summary>
	/// Acid starts the acid update on the tile, water marks the tile as in water, and no liquid
	/// clears the status.
	/// </summary>
	public override void CheckIfTilesInLiquid () {
		Vector2 arrayIndex;
		
		//SAVE ALL MOUSES THATS CAN BE SHOCKED
		List<S_LiquidElement> isInWater = new List<S_LiquidElement>();
		
		foreach(S_BrickTile brickTile in p_brickTileList) {
			arrayIndex = brickTile.GetArrayIndex();
			
			S_LiquidElement liquid = brickManagerScript.GetLiquidElement(arrayIndex);
			
			
			//WE NEED TO SAVE A LIST OF VISUALS WATER
			if (liquid != null){
				if (liquid.elementType == S_ArrayElement.Type.ACID_ELEMENT) {
					StartCoroutine(brickTile.AcidUpdate());
				}
				else {
					brickTile.SetLiquidStatus(S_BrickTile.InLiquid.IN_WATER);
					
					isInWater.Add(liquid);
				}
			}
			else {
				brickTile.SetLiquidStatus(S_BrickTile.InLiquid.NONE);
			}
		}
		
		foreach (S_LiquidElement water in isInWater) {
			// SetIsElectric spreads the charge to the connected water, so each pool is charged.
			water.SetIsElectric(true);
		}
	}
	
	//IN EDIT MODE, WHEN A BRICK IS REMOVED, CHECK IF ANY LIQUID ELEMENT NEEDS TO BE DELTED
	public override void DeleteBrickFromArrayNoEffects() {
		//CHECK FOR ELECTRICITY IN WATER UPDATE
		brickManagerScript.VoltageBrickTilesInWaterDestroyed(p_brickTileList);
		
		base.DeleteBrickFromArrayNoEffects ();
	}
	
	public override void DestroyBrick(S_BrickTile.TileDestroyType howDestroyed) {
		//CHECK FOR ELECTRICITY IN WATER UPDATE
		brickManagerScript.VoltageBrickTilesInWaterDestroyed(p_brickTileList);
		
		base.DestroyBrick(howDestroyed);
	}
	
	#region COROUTINE
	//ONLY CALL WHEN THE PLATE IS REALLY DISSAPEARED!!!!!!!!
	//COROUTINE FOR SLIDING PLATE
	public IEnumerator RepositionPlate() {
		// Waits a fixed frame so the destroyed tiles have left the list before tile 0 is read.
		yield return StartCoroutine(WaitForFixedFrame());
		
		// The plate is moved under the first remaining tile, which then counts as linked for shock
		// visuals.
		p_plateTransform.parent = p_brickTileList[0].GetTransform();
		p_plateTransform.localPosition = Vector3.zero;
		
		//TO ENABLE VISUALIZING SHOCK WITH CLICK OR WATER
		(p_brickTileList[0] as S_VoltageBrickTile).SetLinkedToPlate(true);
	}
	
	//COROUTINE FOR VOLTAGEBRICK TILE DESTORYED CHECK
	public IEnumerator VoltageBrickTileDeleted() {
		// Waits until the end of the frame so the tile destruction has finished before the water
		// is re-checked.
		yield return StartCoroutine(WaitForFrameEnd());
		
		brickManagerScript.VoltageBrickTilesInWaterDestroyed(p_deletedTiles);
		p_deletedTiles.Clear();
	}
	#endregion
	
}
