/*
 * Shows the given text on a label and its background by enabling both renderers; Hide switches
 * them off unless p_alwaysVisible is set.
 */
using UnityEngine;

public class S_TooltipStatic : MonoBehaviour {
	
	[SerializeField]
	private bool p_alwaysVisible;
	[SerializeField]
	private Renderer p_tooltipRenderer;
	[SerializeField]
	private Renderer p_labelRenderer;
	[SerializeField]
	private TextMesh p_label;
	
	public void Show(string textToShow)
	{
		p_label.text = textToShow;
		p_labelRenderer.enabled = true;
		p_tooltipRenderer.enabled = true;
	}
	
	public void Hide()
	{
		if (!p_alwaysVisible)
		{
			p_labelRenderer.enabled = false;
			p_tooltipRenderer.enabled = false;
		}
	}
}
