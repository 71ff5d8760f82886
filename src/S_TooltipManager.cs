/*
 * Keeps a single persistent tooltip whose background sprite is sized to its text and placed next
 * to a target object or GUI element. Both show methods set the text, resize the background with
 * its corner and edge pieces, and take an anchor point on the target's bounds plus an offset from
 * the tooltip's alignment. They then convert that anchor to GUI-camera screen pixels and finally
 * to -1..1 coordinates for the sprite. Visibility is switched by enabling the background and label
 * renderers, and a settings flag can block showing.
 */
using UnityEngine;

public class S_TooltipManager : S_Mono
{
	public UIBistateInteractivePanel tooltipPanel;
	public Renderer tooltipRenderer;
	public Renderer tooltipLabelRenderer;
	public S_GUI_SpriteElement tooltipSprite;
	public S_GUI_TextMeshElement tooltipTextMesh;

	public S_GUI_SpriteElement[] tooltipCorners;
	public S_GUI_SpriteElement[] tooltipEdges;
	
	/// <summary>
	/// Set by the first Awake and returned by instance().
	/// </summary>
	private static S_TooltipManager Instance;
	
	// Methods
	void Awake()
	{
		// The object survives scene loads; a later copy finds Instance already set and destroys
		// itself, so only the first stays.
		DontDestroyOnLoad(gameObject);

		if (Instance)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			HideTooltip();
		}
	}
	
	public void UpdateTooltipSize(float marigin)
	{
		// The background takes the label's rendered world size plus the margin on each axis, so a
		// 3 by 1 label with margin 40 gives 43 by 41.
		Vector3 labelBounds = tooltipLabelRenderer.bounds.size;
		tooltipSprite.sprite.width = labelBounds.x + marigin;
		tooltipSprite.sprite.height = labelBounds.y + marigin;
		// Corners and edges are placed after the new size is set so they follow it; the background
		// sprite is refreshed last.
		UpdateCorners();
		UpdateEdges();
		tooltipSprite.sprite.UpdateCamera();
	}
	
	public void UpdateEdges()
	{
		foreach (S_GUI_SpriteElement edge in tooltipEdges)
		{
			edge.SetPosition();
			// An edge rotated about z is treated as vertical and stretched to the background
			// height, while an unrotated edge takes its width. The int cast truncates, so an angle
			// below one degree counts as unrotated.
			if ((int)edge.transform.localEulerAngles.z != 0)
			{
				edge.sprite.width = tooltipSprite.sprite.height;
			}
			else
			{
				edge.sprite.width = tooltipSprite.sprite.width;
			
			}
			edge.sprite.UpdateCamera();
		}
	}
	
	public void UpdateCorners()
	{
		foreach (S_GUI_SpriteElement corner in tooltipCorners)
		{
			corner.SetPosition();
		}
	}	
	
	public static S_TooltipManager instance()
	{
		return (Instance);
	}
	
	public void ShowTooltip(S_Tooltip tooltip)
	{
		tooltipTextMesh.textMesh.text = tooltip.GetTooltipText();
		UpdateTooltipSize(0f);
		
		Vector2 offsetVector = Vector2.zero;
		// Starts from the collider's bounds, and the renderer's bounds are used instead whenever a
		// renderer exists.
		Bounds objectBounds = tooltip.collider.bounds;

		if (tooltip.renderer)
		{
			objectBounds = tooltip.renderer.bounds;
		}
		else
		{
			objectBounds = tooltip.collider.bounds;
		}
		
		Vector3 targetPosition = Vector3.zero;
		
		// Alignment picks an anchor on the bounds and a screen offset of half the background's
		// size. Example: RIGHT with width 200 and margin (10, 0) anchors at the right middle of
		// the bounds and shifts by (110, 0), so the background's centre sits half its width plus
		// the margin to the right. The corner cases anchor at mid-height and shift up or down by
		// half the height.
		switch (tooltip.alignment)
		{
		case S_Tooltip.TooltipAlignment.RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM_RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP_RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM_LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP_LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP:
			offsetVector.x = 0 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.max.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM:
			offsetVector.x = 0  + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.min.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.MIDDLE:
			offsetVector.x = 0 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.center.y, objectBounds.center.z);
			break;
		}	
		
		Vector3 viewPortPos = Vector3.zero;
		Vector2 screenPos = Vector3.zero;
		// A rendering camera other than the GUI camera goes through its viewport into GUI screen
		// space. A tooltip with a parent sprite is already in GUI-camera world space. Anything
		// else goes through the main camera's viewport.
		if (tooltip.renderingCamera && !tooltip.renderingCamera.Equals(S_GUIManager.instance().guiCamera))
		{
			viewPortPos = tooltip.renderingCamera.WorldToViewportPoint(targetPosition);
			screenPos = S_GUIManager.instance().guiCamera.ViewportToScreenPoint(viewPortPos);
		}
		else if (tooltip.parentSprite)
		{
			screenPos = S_GUIManager.instance().guiCamera.WorldToScreenPoint(targetPosition);
		}
		else
		{
			viewPortPos = Camera.main.WorldToViewportPoint(targetPosition);
			screenPos = S_GUIManager.instance().guiCamera.ViewportToScreenPoint(viewPortPos);
		}
		
		// Pixels become -1..1 with 0 at the screen centre: on a 1024 by 768 screen, (768, 384)
		// becomes (0.5, 0).
		offsetVector = offsetVector + new Vector2 (screenPos.x, screenPos.y);
		float tempX = offsetVector.x/Screen.width*2 - 1;
		float tempY = offsetVector.y/Screen.height*2 - 1;
		
		tooltipSprite.ResetPosition(tempX, tempY);
		ShowTooltip();
	}
	
	public void ShowTooltipTextOnGUIElement(S_GUI_Element guiElement, S_Tooltip tooltip)
	{
		tooltipTextMesh.textMesh.text = tooltip.GetTooltipText();
		// Pads the text by 40 and places it against the GUI element's collider bounds rather than
		// the tooltip's own.
		UpdateTooltipSize(40f);

		Vector2 offsetVector = Vector2.zero;
		Bounds objectBounds = guiElement.collider.bounds;
		
		Vector3 targetPosition = Vector3.zero;
		
		switch (tooltip.alignment)
		{
		case S_Tooltip.TooltipAlignment.RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM_RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP_RIGHT:
			offsetVector.x = tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.max.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM_LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP_LEFT:
			offsetVector.x = -tooltipSprite.sprite.width/2 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.min.x, objectBounds.center.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.TOP:
			offsetVector.x = 0 + tooltip.GetScaledMargin().x;
			offsetVector.y = tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.max.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.BOTTOM:
			offsetVector.x = 0  + tooltip.GetScaledMargin().x;
			offsetVector.y = -tooltipSprite.sprite.height/2 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.min.y, objectBounds.center.z);
			break;
		case S_Tooltip.TooltipAlignment.MIDDLE:
			offsetVector.x = 0 + tooltip.GetScaledMargin().x;
			offsetVector.y = 0 + tooltip.GetScaledMargin().y;
			targetPosition = new Vector3(objectBounds.center.x, objectBounds.center.y, objectBounds.center.z);
			break;
		}	
		
		Vector3 viewPortPos = Vector3.zero;
		Vector2 screenPos = Vector3.zero;
		if (tooltip.renderingCamera && !tooltip.renderingCamera.Equals(S_GUIManager.instance().guiCamera))
		{
			viewPortPos = tooltip.renderingCamera.WorldToViewportPoint(targetPosition);
			screenPos = S_GUIManager.instance().guiCamera.ViewportToScreenPoint(viewPortPos);
		}
		else if (tooltip.parentSprite)
		{
			screenPos = S_GUIManager.instance().guiCamera.WorldToScreenPoint(targetPosition);
		}
		else
		{
			viewPortPos = Camera.main.WorldToViewportPoint(targetPosition);
			screenPos = S_GUIManager.instance().guiCamera.ViewportToScreenPoint(viewPortPos);
		}
		
		offsetVector = offsetVector + new Vector2 (screenPos.x, screenPos.y);
		float tempX = offsetVector.x/Screen.width*2 - 1;
		float tempY = offsetVector.y/Screen.height*2 - 1;
		
		tooltipSprite.ResetPosition(tempX, tempY);
		// Shows the label only and leaves the background hidden.
		ShowTooltip(false);
	}
	
	public void ShowTooltipInLabel(TextMesh labelToShowIn, S_Tooltip tooltip)
	{
		// Only sets the text; showing and hiding the label is left to the caller.
		labelToShowIn.text = tooltip.GetTooltipText();
	}
	
	public void HideTooltip()
	{
		// The null checks let Awake hide the tooltip even when these renderers are not assigned.
		if (tooltipRenderer)
		{
			tooltipRenderer.enabled = false;
		}

		if (tooltipLabelRenderer)
		{
			tooltipLabelRenderer.enabled = false;
		}
	}
	
	public void ShowTooltip(bool showBackground = true)
	{
		// When tooltips are disabled, nothing is enabled, but a tooltip that is already visible is
		// not hidden here.
		if (S_Settings.Instance.GetTooltipsDisabled())
		{
			return;
		}
		tooltipLabelRenderer.enabled = true;
		
		if (showBackground)
		{
			tooltipRenderer.enabled = true;
		}
	}
}
