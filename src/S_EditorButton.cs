using UnityEngine;

public class S_EditorButton : S_Mono
{
		/*
		 * Not so generic editor button class.
		 * Can be used on 3 different kinds of buttons.
		 * leftBarToggleButton: is for when the button triggers showing or hiding the left bar.
		 * toggleButton: is used for the game mode/code mode buttons to toggle between modes.
		 * brickButtonEditor: is a S_EditorButton but it is a piece you can click that takes you directly to building mode.
		 * Otherwise, icon is required for graphic updating.
		 * idleSpriteColor and overSpriteColor are used for storing default button colors.
		 */
		public PackedSprite icon; 
		public UIStateToggleBtn leftBarToggleButton;
		public UIButton brickButtonEditor;
		public S_PuzzleBrickListItem listItem;
		public UIStateToggleBtn toggleButton;
		public PackedSprite toggleArcadePuzzleOverlay;
		public Color idleSpriteColor;
		public Color overSpriteColor;
	
		
		private AutoSpriteControlBase controlBase;
		private bool isCursorOver = false;
		
	
		// Use this for initialization
		private void Start () 
		{
				if(leftBarToggleButton) 
				{
						leftBarToggleButton.AddValueChangedDelegate(LeftBarValueChangedDelegate);
				}
				if(toggleArcadePuzzleOverlay)	{
						// This relies on toggleButton being set whenever the overlay is set.
						toggleButton.AddValueChangedDelegate(GameModeToggledDelegate);
				}
				SetIdle();
				// Without an AutoSpriteControlBase on this object, no hover handling is hooked up
				// and the button stays idle.
				controlBase = gameObject.GetComponent<AutoSpriteControlBase>();
				if(controlBase != null) 
				{
						controlBase.SetInputDelegate(InputDelegate);
				}
			
		}
		
		private void InputDelegate(ref POINTER_INFO ptr)
		{
				
			
    		// Any pointer event other than MOVE counts as the cursor leaving, so a press or
    		// release also returns the button to idle.
    		if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
			{
				// The flag limits SetOver to the first MOVE; later moves while over the button do
				// nothing.
				if(!isCursorOver) 
				{
						isCursorOver = true;
						SetOver();
				} 
			}  
			else 
			{
					OnCursorExit();
			}
		
		}
		
		private void OnCursorExit()
		{
				if(isCursorOver)
				{
		      		isCursorOver = false;
					if(listItem)
					{
						// A list item keeps its over look while its plus/minus menu is open.
						if(!listItem.plusMinusMenu.activeInHierarchy)
						{
							SetIdle();
						}
					}
					else if(brickButtonEditor)
					{
						// A disabled brick button keeps its current look on exit.
						if(brickButtonEditor.controlIsEnabled == true)
						{
							SetIdle();
						}
					}
					else 
					{
						SetIdle();
					}
				}	
		}
		
		private void SetIdle() 
		{
				if(listItem)
				{
					listItem.SetIdle();
				}
				else if(leftBarToggleButton) 
				{		
						// While the left bar toggle is "On" the icon colour is left unchanged, so
						// the shown state wins over hover.
						if(leftBarToggleButton.StateName.Equals("On")) 
						{
            			}
						else 
						{
							icon.SetColor(idleSpriteColor);
						}
				}
				else if(toggleButton)
				{
					if(toggleArcadePuzzleOverlay)
					{
						toggleArcadePuzzleOverlay.Hide(true);
					}
					else
					{
						toggleButton.SetColor(idleSpriteColor);
					}
				} 
				else if(icon)
				{
					icon.SetColor(idleSpriteColor);
				}
		}
		
		private void SetOver() 
		{
				if(listItem)
				{
					listItem.SetOver();
				}
				else if(leftBarToggleButton)
				{
						if(leftBarToggleButton.StateName.Equals("On")) 
						{
                		}
						else 
						{
							icon.SetColor(overSpriteColor);
						}
				}
				else if(toggleButton)
				{
					if(toggleArcadePuzzleOverlay)
					{
						toggleArcadePuzzleOverlay.Hide(false);
						// The overlay animation is chosen by the toggle's current state name, so
						// both must use the same names.
						toggleArcadePuzzleOverlay.PlayAnim(toggleButton.StateName);
					}
					else
					{	
						toggleButton.SetColor(overSpriteColor);
					}
				}
				else if(icon)
				{
					icon.SetColor(overSpriteColor);
				}
		}
		
		private void SetOverAbsolute()
		{
			icon.SetColor(overSpriteColor);
		}
	
		private void SetIdleAbsolute()
		{
			icon.SetColor(idleSpriteColor);
		}

		private void GameModeToggledDelegate(IUIObject obj)
		{
				toggleArcadePuzzleOverlay.PlayAnim(toggleButton.StateName);
		}
		
		private void LeftBarValueChangedDelegate(IUIObject theObject)
		{
				UIStateToggleBtn leftBarButton = theObject as UIStateToggleBtn;
		
				// When the bar closes, the button stays highlighted only if the click that closed
				// it landed on this button's own collider.
				if(leftBarButton.StateName.Equals("Off")) 
				{
						Collider clickedCollider = S_LevelEditor.instance().GetGuiElementColliderFromClick();
						if(clickedCollider) 
						{
								if(clickedCollider != collider) 
								{
									SetIdle();
								} 
						} 
						else 
						{
								SetIdle();
						}
				
				}
		}
	
	
	
}
