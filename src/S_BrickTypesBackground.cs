using UnityEngine;

public class S_BrickTypesBackground : S_EditorDropdownMenu
{
	private bool firstClick = true;	//this flag is used to prevent a bug that occured when clicking on bricktype background and this script triggered the hidecontextTypeMenu function
									//The reason is that the script turned on after the click is registered when hold down an the gui element, therefore calling this when the same object is clicked as in hold down an gui element.
									//Know bug: if this button are deactivated on first frame after enable a bug can occur.

	protected override void OnEnable()
	{
		firstClick = true;
	}

	/// <summary>
	/// A click outside any GUI element, or on a different one, idles and hides the context menu. A
	/// click on the menu itself hides it only from the second click on.
	/// </summary>
	public override void SelectPressed()
	{
		if (!this.enabled)
			return;

		Collider guiElementCollider = levelEditorScript.GetGuiElementColliderFromClick();
		if (guiElementCollider == null)
		{
			// DontRequireReceiver keeps a menu without SetIdle from raising an error.
			levelEditorScript.GetContextTypeMenuParent().SendMessage("SetIdle", SendMessageOptions.DontRequireReceiver);
			levelEditorScript.HideContextTypeMenu();
		}
		else
		{
			Transform contextMenu = levelEditorScript.GetContextTypeMenuParent();
			if (contextMenu != null)
			{
				if (contextMenu.collider == guiElementCollider)
				{
					if (firstClick)
						firstClick = false;
					else
						levelEditorScript.HideContextTypeMenu();
				}
				else
				{
					levelEditorScript.GetContextTypeMenuParent().SendMessage("SetIdle", SendMessageOptions.DontRequireReceiver);
					levelEditorScript.HideContextTypeMenu();
				}
			}
			else
			{
				levelEditorScript.HideContextTypeMenu();
			}
		}
	}

	/// <summary>
	/// The menu is always hidden. SetIdle is skipped when the click hit the menu's own collider, or
	/// hit a GUI element while no menu parent exists.
	/// </summary>
	public override void DestroyLEPressed()
	{
		if (!this.enabled)
			return;

		Collider guiElementCollider = levelEditorScript.GetGuiElementColliderFromClick();
		Transform contextMenu = levelEditorScript.GetContextTypeMenuParent();

		if (guiElementCollider)
		{
			if (contextMenu)
			{
				if (contextMenu.collider != guiElementCollider)
					levelEditorScript.GetContextTypeMenuParent().SendMessage("SetIdle", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
			levelEditorScript.GetContextTypeMenuParent().SendMessage("SetIdle", SendMessageOptions.DontRequireReceiver);

		levelEditorScript.HideContextTypeMenu();
	}
}
