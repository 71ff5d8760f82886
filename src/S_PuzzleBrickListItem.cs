/*
 * Drives one editor list entry for a puzzle brick. Init fills its type and shape sprites and its
 * quantity text, and SetOver and SetIdle switch its look. A main press opens a plus/minus menu
 * that forwards quantity changes to the level editor. While that menu is open, select and destroy
 * presses close it or dim the item, depending on which GUI collider was clicked.
 */
using UnityEngine;

public class S_PuzzleBrickListItem : S_EditorDropdownMenu {
	// Sprites
	public PackedSprite typeSprite;
	public PackedSprite shapeSprite;
	
	// PUZZLEBRICK_INFO
	public TextMesh quantityText;
	
	public GameObject plusMinusMenu;
	private int brickShape;
	
	public BoxCollider puzzleItemCollider;
	
	public void HideAll() {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The menu is hidden on every Init, and the stored shape is reused by SetOver and SetIdle.
	/// </summary>
	public void Init(PUZZLEBRICK_INFO puzzleBrickInfo) {
		gameObject.SetActive(true);
		HidePlusMinusMenu();
		
		brickShape = puzzleBrickInfo.shape;
		
		typeSprite.PlayAnim((int)puzzleBrickInfo.type);
		shapeSprite.PlayAnim(brickShape);
		RefreshLabel(puzzleBrickInfo);
	}
	
	public void RefreshLabel(PUZZLEBRICK_INFO puzzleBrickInfo) {
		quantityText.text = puzzleBrickInfo.quantity + string.Empty;
	}
	
	public void DisplayPlusMinusMenu() {
		plusMinusMenu.SetActive(true);
	}
	
	public void HidePlusMinusMenu() {
		plusMinusMenu.SetActive(false);
	}
	
	/// <summary>
	/// Hiding also stops every coroutine on this component. Showing puts the editor back in
	/// INTERACT status.
	/// </summary>
	void TogglePlusMinusMenu() {
		if(plusMinusMenu.activeSelf) {
			HidePlusMinusMenu();
			StopAllCoroutines();
		}
		else {
			DisplayPlusMinusMenu();
			
			levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
		}
	}
	
	public void PlusPressed() {
		levelEditorScript.CurrentPuzzleListItemPlus();
	}
	
	public void MinusPressed() {
		levelEditorScript.CurrentPuzzleListItemMinus();
	}
	
	public void MainPressed() {
		// Only acts while no brick is in hand. It registers this item as the target of the
		// editor's plus/minus calls.
		if(!S_Brick_Manager.instance().IsBrickInHand()) {
			levelEditorScript.SetCurrentListItemToChangeQuantity(this);
			TogglePlusMinusMenu();
		}
	}
	
	public void SetOver () {
		// Plays the shape animation at brickShape + 7 (shape 2 plays animation 9) and raises the
		// type sprite to full opacity. SetIdle reverses both, using half opacity.
		shapeSprite.PlayAnim(7 + brickShape);
		
		Color newColor = typeSprite.color;
		newColor.a = 1.0f;
		typeSprite.SetColor(newColor);
	}
	
	public void SetIdle () {
		shapeSprite.PlayAnim(brickShape);
		
		Color newColor = typeSprite.color;
		newColor.a = 0.5f;
		typeSprite.SetColor(newColor);
	}
	
	public override void SelectPressed () {
		if(!plusMinusMenu.activeSelf) {
			return;
		}
		
		Collider clickedCollider = S_LevelEditor.instance().GetGuiElementColliderFromClick();
		bool clickedInsideItem = clickedCollider == puzzleItemCollider;
		
		// A click on nothing, or on a collider whose grandparent is not a list item, closes the
		// menu. A click on another list item's part only dims this item, unless it hit this item's
		// collider or the menu's own buttons.
		if(!clickedCollider) {
			if(!clickedInsideItem) {
				SetIdle();
			}
			TogglePlusMinusMenu();
		}
		else if(clickedCollider.transform.parent.parent.gameObject.GetComponent<S_PuzzleBrickListItem>() == null) {
			if(!clickedInsideItem) {
				SetIdle();
			}
			TogglePlusMinusMenu();
		}
		else if(!clickedInsideItem && clickedCollider.transform.parent != plusMinusMenu.transform) {
			SetIdle();
		}
	}
	
	public override void DestroyLEPressed () {
		if(!plusMinusMenu.activeSelf) {
			return;
		}
		
		Collider clickedCollider = levelEditorScript.GetGuiElementColliderFromClick();
		
		bool clickedInsideItem = clickedCollider == puzzleItemCollider;
		// Any destroy press closes the open menu. The item keeps its highlight only if the click
		// hit its own collider.
		if(!clickedInsideItem) {
			SetIdle();
		}
		TogglePlusMinusMenu();
	}
}
