using UnityEngine;
using System.Collections;

public class S_MovingBrick : S_Brick {
	
	public int shape;
	
	[SerializeField]
	protected Transform p_plateTransform;
	[SerializeField]
	protected GameObject p_plateGameObject;
	
	private bool alreadyPlacedInLevel;
	
	public bool isMovable = true;
	
	// Use this for initialization
	void Start () {
		// Bricks with fewer than four tiles are never movable; EnableMovement applies the same
		// four-tile rule after each placement.
		if (p_brickTileList.Count < 4) {
			isMovable = false;
		}
	}
	
	protected override void OnBrickRotation() {
		//SET PLATE ROTATION TO IDENTITY
		p_plateTransform.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Adds the moving color to the tiles material
	/// </summary>
	public virtual void AddMovingColor() {
		// Non-movable bricks get no highlight, so the green tint signals that a click will pick
		// the brick up.
		if (!isMovable) return;
		
		foreach (S_BrickTile brickTile in p_brickTileList) {
			brickTile.AddSecondMaterial(new Color(0, 1, 0, 1));
		}
	}
	
	/// <summary>
	/// If the player clicks on the brick, pick it up and hide the tools section
	/// </summary>
	/// <returns>The brick clicked coroutine.</returns>
	public IEnumerator OnBrickClicked() {
		// Picking up is disabled in the editor and while movement is locked, for example during
		// the 0.3 second delay after placing.
		if (!brickManagerScript.isEditor && isMovable) {
			SetActivePause(false, false);
			
			//YIELD WAIT FOR FRAME END
			yield return StartCoroutine(WaitForFrameEnd());
			
			// The level state is saved before anything is changed, so the snapshot still holds the
			// brick in place.
			brickManagerScript.SaveCurrentLevelState();
			
			//DELETE SECOND MATERIAL FROM THE TILES/PLATE
			RemoveSecondMaterial();
			
			// Tiles leave the field dry and at full durability, so wear or liquid state does not
			// carry over into the next placement.
			foreach (S_BrickTile tile in p_brickTileArray) {
				tile.SetLiquidStatus(S_BrickTile.InLiquid.NONE);
				tile.SetTileDurability(S_GlobalVariables.instance().tileDurability);
			}

			//REMOVE BRICK FROM ACTIVE FIELD
			brickManagerScript.DeleteBrickFromArray(p_brickTileList);
			status = S_Brick.BrickStatus.AIR;
			
			//MOVE TO LAYER_0
			S_Helper.MoveToLayerRecursively(p_thisTransform, LayerMask.NameToLayer("Layer_0"));
			
			//REMOVE FROM ACTIVE BRICK ARRAY
			brickManagerScript.RemoveFromActiveBrickArray(this);

			//SPAWN GHOST
			InitGhost();

			//SET THIS GAMEOBJECT AKTIVE
			brickManagerScript.SetBrickInHand(this, gameObject);
			
			//HIDE TOOLS SECTION
			brickManagerScript.HideToolsPanel();

			//ROTATE TO DEFAULT, SO THE ROTATION CENTER GETS RIGHT
			InstantRotate(p_rotationIndex);
		}
	}

	public override void OnChange_AIR_ACTIVE() {
		base.OnChange_AIR_ACTIVE ();

		// A brick that is placed again did not come from a button.
		originButton = null;
	}
	
	public override void InsertIntoActiveField(BrickStatus newStatus = BrickStatus.JUST_CREATED, bool updateStats = false) {
		isMovable = false;
		// Movement stays locked for 0.3 seconds after placing, so the same click cannot pick the
		// brick straight back up.
		Invoke("EnableMovement", 0.3f);

		
		if (!S_Brick_Manager.instance().isEditor && updateStats) {
			S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_MOVING_BUILDED, 1);
		}
		
		// Only the first placement passes updateStats to the base class; later placements pass
		// false so they are not counted again.
		if (!alreadyPlacedInLevel) {
			alreadyPlacedInLevel = true;
			base.InsertIntoActiveField(newStatus, updateStats);
		} 
		else {
			base.InsertIntoActiveField(newStatus, false);
		}
	}

	/// <summary>
	/// This override only locks movement and starts no coroutine.
	/// </summary>
	public override void StartRepositionCoroutine() {
		//WE CANT REPOSITION AIR BRICKS
		isMovable = false;
	}

	private void EnableMovement() {
		if (p_brickTileList.Count == 4) {
			isMovable = true;
		}
	}

	public bool IsMovable {
		get { return isMovable; }
		// Setting the value to false also destroys the plate, and the plate does not come back if
		// the value is set to true later.
		set {
			isMovable = value;
			
			//DISSAPEAR PLATE
			if (!isMovable && p_plateGameObject != null)
				Destroy (p_plateGameObject);
		}
	}
	
	public bool AlreadyPlacedInLevel {
		get { return alreadyPlacedInLevel; }
		set { alreadyPlacedInLevel = value; }
	}
}
