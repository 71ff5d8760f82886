/*
 * Tints a text label's material to follow pointer input on a sprite control. Start registers
 * InputDelegate with the control. InputDelegate steps a three-state machine (NORMAL, OVER, ACTIVE)
 * and applies the matching configured color. OnEnable resets the state to NORMAL.
 */
using UnityEngine;

public class S_ActiveControl : MonoBehaviour
{
	public Color fontColorNormal;
	public Color fontColorOver;
	public Color fontColorActive;
	public Color fontColorDisabled;

	public TextMesh textLabel;

	public Renderer fontRenderer;

	private enum ControlState
	{
		NORMAL,
		OVER,
		ACTIVE
	}

	public AutoSpriteControlBase p_control;
	private ControlState p_currentState;
	
	// Use this for initialization
	void Start ()
	{
		ChangeFontToNormal();
		p_control.AddInputDelegate(InputDelegate);
	}
	
	/// <summary>
	/// Only transitions out of the current state are handled. MOVE enters OVER and MOVE_OFF leaves
	/// it, while PRESS or DRAG make it ACTIVE. From ACTIVE, RELEASE or TAP return to OVER and
	/// RELEASE_OFF returns to NORMAL. Any other event leaves the state and color as they are.
	/// </summary>
	private void InputDelegate(ref POINTER_INFO ptr) 
	{
		if(p_currentState == ControlState.NORMAL)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
			{
				p_currentState = ControlState.OVER;	
	
				ChangeFontToOver();
			}
		}
		else if(p_currentState == ControlState.OVER)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
			{
				p_currentState = ControlState.NORMAL;	
				ChangeFontToNormal();
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
			{
				p_currentState = ControlState.ACTIVE;
				ChangeFontToActive();				
			}
		}
		else
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				p_currentState = ControlState.OVER;
				ChangeFontToOver();					
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
			{
				p_currentState = ControlState.NORMAL;	
				ChangeFontToNormal();	
			}
		}				
	}	
	
	public void ChangeFontToNormal()
	{
		Color color = fontColorNormal;
		// The alpha is copied from the material, so only the hue changes and any current
		// transparency is kept.
		color.a = fontRenderer.material.color.a;
		fontRenderer.material.color = color;
	}
	
	private void ChangeFontToOver()
	{
		
		Color color = fontColorOver;
		color.a = fontRenderer.material.color.a;
		fontRenderer.material.color = color;
	}
	
	private void ChangeFontToActive()
	{

		Color color = fontColorActive;
		color.a = fontRenderer.material.color.a;
		fontRenderer.material.color = color;
	}
	
	private void ChangeFontToDisabled()
	{
		Color color = fontColorDisabled;
		color.a = fontRenderer.material.color.a;
		fontRenderer.material.color = color;
	}
	
	void OnEnable()
	{
		p_currentState = ControlState.NORMAL;
		ChangeFontToNormal();
	}
}
