/*
 * Lets the level editor place a reel. The reel takes six cells, and each move records its index as
 * currentReelPosition in the editor brick manager. The editor's reel toggle goes Off after a
 * successful drop or a removal and On after a successful pick-up.
 */
using UnityEngine;

public class S_ReelEditor : S_MovableObject {
    public override void Start() {
        base.Start();
        
        // The offsets cover the reel's own cell and its left and right neighbours, plus the same
        // three cells in the row above.
        allIndexes = new Vector2[6];

        allIndexes[0] = Vector2.zero;
        allIndexes[1] = Vector2.right;
        allIndexes[2] = -Vector2.right;
        allIndexes[3] = Vector2.up;
        allIndexes[4] = Vector2.up + Vector2.right;
        allIndexes[5] = Vector2.up - Vector2.right;
    }
        
    public override void MoveToIndex(Vector2 arrayIndex) {
        Init(arrayIndex);
        S_Brick_ManagerEditor.instance().currentReelPosition = arrayIndex;
    }
    
    public override void ResetIndex() {
        base.ResetIndex();
        S_Brick_ManagerEditor.instance().currentReelPosition = p_arrayIndex;
    }

    public override bool Drop(S_LevelEditor levelEditorScript) {
        if(base.Drop(levelEditorScript)) {
            levelEditorScript.reelButton.SetToggleState("Off");
            return true;
        }
        
        return false;
    }

    public override void Remove(S_LevelEditor levelEditorScript) {
        base.Remove(levelEditorScript);
        levelEditorScript.reelButton.SetToggleState("Off");
    }
	
	public override bool PickUp(S_LevelEditor levelEditorScript) {
		if(base.PickUp(levelEditorScript)) {
			levelEditorScript.reelButton.SetToggleState("On");
			return true;
		}
		
		return false;
	}
}
