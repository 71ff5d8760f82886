using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the named input axes and buttons from Input. A name asked for as a button that Input
/// never reported as a button is tracked as an axis, so an axis (a trigger or a pad direction)
/// pressed past the dead zone gives the same one-frame down and up edges as a button.
/// </summary>
public class S_InputEx
{
	//PRIVATE VARIABLES//
	private const float					p_axisDeadZone = 0.9f;	//Same threshold as the input manager's buttonDeadZone
	private Dictionary<string, bool>	p_trackedAxesPressed = new Dictionary<string, bool>();	//This frame
	private Dictionary<string, bool>	p_trackedAxesWasPressed = new Dictionary<string, bool>();	//Last frame
	private List<string>				p_trackedAxesNames = new List<string>();
	private HashSet<string>				p_buttonNames = new HashSet<string>();	//Names Input reported as buttons

	public float GetAxis(string axisName)
	{
		return Input.GetAxis(axisName);
	}

	public float GetAxisRaw(string axisName)
	{
		return Input.GetAxisRaw(axisName);
	}

	public bool GetButton(string buttonName)
	{
		if(IsButton(buttonName))
		{
			return Input.GetButton(buttonName);
		}
		
		return p_trackedAxesPressed[buttonName];
	}

	public bool GetButtonDown(string buttonName)
	{
		if(IsButton(buttonName))
		{
			return Input.GetButtonDown(buttonName);
		}
		
		return p_trackedAxesPressed[buttonName] && !p_trackedAxesWasPressed[buttonName];
	}

	public bool GetButtonUp(string buttonName)
	{
		if(IsButton(buttonName))
		{
			return Input.GetButtonUp(buttonName);
		}
		
		return !p_trackedAxesPressed[buttonName] && p_trackedAxesWasPressed[buttonName];
	}

	/// <summary>
	/// Resets the input; a tracked axis still held counts as held before, so it gives no new down
	/// edge until it is released and pressed again.
	/// </summary>
	public void ResetInputAxes()
	{
		Input.ResetInputAxes();
		
		foreach(string axisName in p_trackedAxesNames)
		{
			p_trackedAxesWasPressed[axisName] = p_trackedAxesPressed[axisName];
		}
	}

	/// <summary>
	/// Called once per frame, before the input loops read: the tracked axes move their value to
	/// last frame's and read the new one.
	/// </summary>
	public void UpdateTrackedAxesValues()
	{
		foreach(string axisName in p_trackedAxesNames)
		{
			p_trackedAxesWasPressed[axisName] = p_trackedAxesPressed[axisName];
			p_trackedAxesPressed[axisName] = IsAxisPressed(axisName);
		}
	}

	/// <summary>
	/// A name is a button once Input reported it held, pressed or released as a button; until
	/// then it is tracked as an axis.
	/// </summary>
	private bool IsButton(string buttonName)
	{
		if(!p_buttonNames.Contains(buttonName))
		{
			if(Input.GetButton(buttonName) || Input.GetButtonDown(buttonName) || Input.GetButtonUp(buttonName))
			{
				p_buttonNames.Add(buttonName);
			}
			else
			{
				TrackAxis(buttonName);
				
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Starts tracking a name the first time it is asked for, as already in its current state so
	/// the first read gives no edge.
	/// </summary>
	private void TrackAxis(string axisName)
	{
		if(!p_trackedAxesPressed.ContainsKey(axisName))
		{
			bool pressed = IsAxisPressed(axisName);
			
			p_trackedAxesPressed.Add(axisName, pressed);
			p_trackedAxesWasPressed.Add(axisName, pressed);
			p_trackedAxesNames.Add(axisName);
		}
	}

	private bool IsAxisPressed(string axisName)
	{
		return Mathf.Abs(Input.GetAxisRaw(axisName)) > p_axisDeadZone;
	}
}
