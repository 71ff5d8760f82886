using UnityEngine;

/// <summary>
/// Tooltip of one object: shown while the pointer is over the object's collider, through its
/// S_TooltipStatic when it has one, otherwise through S_TooltipManager beside the object.
/// </summary>
public class S_Tooltip : MonoBehaviour
{
	public enum TooltipAlignment
	{
		MIDDLE,
		LEFT,
		RIGHT,
		TOP,
		BOTTOM,
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT
	}

	public string m_localsKey;					//When set, the text is this key in the current language
	public Vector2 margin;						//Offset from the object's edge, in base GUI pixels
	public TooltipAlignment alignment;
	public Camera renderingCamera;				//The camera that draws the object, when not the main camera
	public SpriteRoot parentSprite;			//Set for objects that sit in GUI space
	public S_TooltipStatic tooltipStatic;		//When set, the text is shown there instead

	private string p_tooltipText = string.Empty;
	private bool p_showing = false;

	/// <summary>
	/// Text set with SetTooltipText wins; without it the text is m_localsKey in the current
	/// language.
	/// </summary>
	public string GetTooltipText()
	{
		if (string.IsNullOrEmpty(p_tooltipText) && !string.IsNullOrEmpty(m_localsKey))
		{
			return S_Locals.instance.GetCurrentLanguageString(m_localsKey);
		}

		return p_tooltipText;
	}

	/// <summary>
	/// An empty text goes back to m_localsKey, so after a language change the key is read again.
	/// </summary>
	public void SetTooltipText(string text)
	{
		p_tooltipText = text;

		if (p_showing)
		{
			ShowTooltip();
		}
	}

	/// <summary>
	/// The margin scaled per axis like the GUI sizes.
	/// </summary>
	public Vector2 GetScaledMargin()
	{
		S_GUIManager guiManager = S_GUIManager.instance();

		return new Vector2(margin.x * guiManager.widthRatio, margin.y * guiManager.heightRatio);
	}

	void OnMouseEnter()
	{
		ShowTooltip();
	}

	void OnMouseExit()
	{
		HideTooltip();
	}

	void OnDisable()
	{
		if (p_showing)
		{
			HideTooltip();
		}
	}

	private void ShowTooltip()
	{
		if (string.IsNullOrEmpty(GetTooltipText()))
		{
			return;
		}

		p_showing = true;

		if (tooltipStatic)
		{
			tooltipStatic.Show(GetTooltipText());
			return;
		}

		// A GUI element gets the text only, beside its collider; anything else gets the text with
		// its background beside the object's bounds.
		S_GUI_Element guiElement = GetComponent<S_GUI_Element>();

		if (guiElement)
		{
			S_TooltipManager.instance().ShowTooltipTextOnGUIElement(guiElement, this);
		}
		else
		{
			S_TooltipManager.instance().ShowTooltip(this);
		}
	}

	private void HideTooltip()
	{
		p_showing = false;

		if (tooltipStatic)
		{
			tooltipStatic.Hide();
		}
		else if (S_TooltipManager.instance())
		{
			S_TooltipManager.instance().HideTooltip();
		}
	}
}
