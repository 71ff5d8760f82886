/*
 * When the editor is in destroy mode, a mouse press on this object's collider asks the brick
 * manager to remove it.
 */
using UnityEngine;

public class S_DestroyEditor : S_Mono {
	
	public Vector2 arrayIndex;
	
	void OnMouseDown ()
	{
		if (S_LevelEditor.instance().GetCurrentEditorStatus() == S_LevelEditor.EditorStatus.DESTROY_MODE)
			S_Brick_ManagerEditor.instance().RemoveDestroy(this);
	}
	
	private void SetArrayIndex(Vector2 index)
	{
		arrayIndex = index;
	}
}
