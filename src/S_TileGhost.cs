/*
 * Shows the cursor ghost over the editor board as a set of tile renderers. The ghost type decides
 * how many are visible: index 0 for NORMAL, indices 0 and 1 for CHEESE, and all of them for REEL.
 * Enabling or disabling input tints the tiles green or red.
 */
using UnityEngine;

public class S_TileGhost : S_Mono {
	public enum GhostType {
		REEL = 0,
		CHEESE = 1,
		NORMAL = 2
	}
	
	public Transform[] ghostTileTransforms;
	
	[HideInInspector]
	public bool inputEnabled;		// Sets if the cursor can move around the editor board
	
	private GhostType currentGhostType;
	
	// Use this for initialization
	void Start () {
		inputEnabled = true;
		SetGhostType(GhostType.NORMAL);
	}
	
	public void SetGhostType(GhostType ghostType) {
		currentGhostType = ghostType;
		
		switch(currentGhostType) {
		case GhostType.CHEESE: SetCheeseGhost(); break;
		case GhostType.REEL: SetReelGhost(); break;
		case GhostType.NORMAL: SetNormalGhost(); break;
		}
	}
	
	void SetNormalGhost() {
		ghostTileTransforms[0].renderer.enabled = true;
		for(int i = 1; i < ghostTileTransforms.Length; i++) {
			ghostTileTransforms[i].renderer.enabled = false;
		}
	}
	
	void SetCheeseGhost() {
		ghostTileTransforms[0].renderer.enabled = true;
		ghostTileTransforms[1].renderer.enabled = true;
		for(int i = 2; i < ghostTileTransforms.Length; i++) {
			ghostTileTransforms[i].renderer.enabled = false;
		}
	}
	
	void SetReelGhost() {
		for(int i = 0; i < ghostTileTransforms.Length; i++) {
			ghostTileTransforms[i].renderer.enabled = true;
		}
	}
	
	public void SetMaterialColor(Color newColor) {
		for(int i = 0; i < ghostTileTransforms.Length; i++) {
			// Alpha is forced to 0.4 on every tile, so the alpha of the passed colour is ignored.
			newColor.a = 0.4f;
			ghostTileTransforms[i].renderer.material.SetColor("_Color", newColor);
		}
	}
	
	public void EnableInput() {
		// The tint changes only on a real switch, so EnableInput before any DisableInput leaves
		// the colour untouched, because Start already set inputEnabled.
		if(!inputEnabled) {
			inputEnabled = true;
			SetMaterialColor(Color.green);
		}
	}
	
	public void DisableInput() {
		if(inputEnabled) {
			inputEnabled = false;
			SetMaterialColor(Color.red);
		}
	}
	
	public void Hide(bool hide) {
		for(int i = 0; i < ghostTileTransforms.Length; i++) {
			ghostTileTransforms[i].renderer.enabled = !hide;
		}
		
		if(!hide) {
			// The loop above enabled every tile, so reapplying the stored type turns off the tiles
			// it does not show.
			SetGhostType(currentGhostType);
		}
	}
}
