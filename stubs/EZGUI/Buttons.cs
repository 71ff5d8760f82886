// Stand-in for the EZ GUI user-interface library (modified copy): buttons, 3D buttons, radio buttons and state toggle buttons.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		SetStateFor(ptr.evt);
		InvokeOn(ptr.evt);
	}

	// held while pressed or dragged, over when the pointer comes on, normal otherwise
	public void SetStateFor(POINTER_INFO.INPUT_EVENT evt)
	{
		if (evt == POINTER_INFO.INPUT_EVENT.PRESS || evt == POINTER_INFO.INPUT_EVENT.DRAG)
			controlState = CONTROL_STATE.ACTIVE;
		else if (evt == POINTER_INFO.INPUT_EVENT.MOVE)
			controlState = CONTROL_STATE.OVER;
		else
			controlState = CONTROL_STATE.NORMAL;
	}
}

public class UIButton3D : ControlBase
{
	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		InvokeOn(ptr.evt);
	}
}

public class UIRadioBtn : AutoSpriteControlBase
{
	// radio buttons with the same group number under the same parent deselect each other
	public int radioGroup;
	[SerializeField]
	protected bool m_value;

	// setting it from code invokes nothing
	public bool Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			if (!value || transform.parent == null)
				return;
			foreach (Transform sibling in transform.parent)
			{
				UIRadioBtn other = sibling.GetComponent<UIRadioBtn>();
				if (other != null && other != this && other.radioGroup == radioGroup)
					other.m_value = false;
			}
		}
	}

	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke)
			Value = true;
		InvokeOn(ptr.evt);
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };
	public int defaultState;
	// -1 until a state is set: defaultState holds until then
	protected int curStateIndex = -1;

	public int StateNum
	{
		get { return curStateIndex >= 0 ? curStateIndex : System.Math.Clamp(defaultState, 0, System.Math.Max(states.Length - 1, 0)); }
	}

	public string StateName
	{
		get { return states.Length > 0 ? states[StateNum] : ""; }
	}

	// setting the state from code invokes nothing
	public void SetToggleState(int index)
	{
		if (index >= 0 && index < states.Length)
			curStateIndex = index;
	}

	public void SetToggleState(string stateName)
	{
		SetToggleState(System.Array.IndexOf(states, stateName));
	}

	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && states.Length > 0)
			curStateIndex = (StateNum + 1) % states.Length;
		InvokeOn(ptr.evt);
	}
}
