using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A brick dropped by the player is armed: after p_explodeSteps steps of p_stepTime it explodes,
/// destroying the tiles around it and killing the mice and rats in reach.
/// </summary>
public class S_ExplodingBrick : S_Brick {

	//Step of the countdown; below zero while not armed (bricks placed with the level, the editor)
	public int p_explodeStep = -1;
	//Time spent in the current step
	public float elapsedTime = 0f;

	[SerializeField]
	private int p_explodeSteps = 3;
	[SerializeField]
	private float p_stepTime = 1f;
	//Cells around each tile that the blast reaches
	[SerializeField]
	private int p_explodeRange = 1;

	public override void OnChange_AIR_ACTIVE() {
		base.OnChange_AIR_ACTIVE();

		if(!brickManagerScript.isEditor) {
			p_explodeStep = 0;
			elapsedTime = 0f;
		}
	}

	public bool GetIsArmed() {
		return p_explodeStep >= 0;
	}

	void Update() {
		if(!GetIsArmed() || p_pause) {
			return;
		}

		elapsedTime += Time.deltaTime;

		if(elapsedTime >= p_stepTime) {
			elapsedTime = 0f;
			p_explodeStep++;

			if(p_explodeStep >= p_explodeSteps) {
				Explode();
			}
		}
	}

	private void Explode() {
		p_explodeStep = -1;

		// Tiles of other bricks in reach go through their own destroy path; indestructible ones stay.
		List<S_BrickTile> tilesToDestroy = new List<S_BrickTile>();
		foreach(S_BrickTile tile in p_brickTileList) {
			Vector2 tileIndex = tile.GetArrayIndex();

			for(int x = -p_explodeRange; x <= p_explodeRange; x++) {
				for(int y = -p_explodeRange; y <= p_explodeRange; y++) {
					S_BrickTile neighbourTile = brickManagerScript.GetArrayIndex(tileIndex + new Vector2(x, y)) as S_BrickTile;
					if(neighbourTile != null && neighbourTile.GetBrick() != this && neighbourTile.GetBrick().p_type != BrickType.INDESTRUCTIBLE
					   && !tilesToDestroy.Contains(neighbourTile)) {
						tilesToDestroy.Add(neighbourTile);
					}
				}
			}
		}

		// Rats are mice too.
		foreach(S_Mouse mouse in FindObjectsOfType<S_Mouse>()) {
			if(IsInReach(mouse.GetIndexPosition())) {
				mouse.DieAndIncreaseStats(S_Mouse.MouseDeath.BY_EXPLODING_BRICK);
			}
		}

		foreach(S_BrickTile tile in tilesToDestroy) {
			tile.DestroyTile(S_BrickTile.TileDestroyType.EXPLODE);
		}

		DestroyBrick(S_BrickTile.TileDestroyType.EXPLODE);
	}

	private bool IsInReach(Vector2 index) {
		foreach(S_BrickTile tile in p_brickTileList) {
			Vector2 tileIndex = tile.GetArrayIndex();

			if(Mathf.Abs(index.x - tileIndex.x) <= p_explodeRange && Mathf.Abs(index.y - tileIndex.y) <= p_explodeRange) {
				return true;
			}
		}

		return false;
	}
}
