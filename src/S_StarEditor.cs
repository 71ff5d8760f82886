/*
 * Clicking this star removes it via the board editor manager, only in destroy mode.
 */
using UnityEngine;

public class S_StarEditor : S_Mono {
	public Vector2 arrayIndex;

	private void OnMouseDown()
	{
		if(S_LevelEditor.instance().GetCurrentEditorStatus() == S_LevelEditor.EditorStatus.DESTROY_MODE) {
			S_Brick_ManagerEditor.instance().RemoveStar(this);
		}
	}
	
	private void SetArrayIndex(Vector2 index)
	{
		arrayIndex = index;
	}
}
