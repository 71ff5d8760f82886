// Stand-in for the EZ GUI user-interface library (modified copy): pointer events, input delegates and control interfaces.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
	// collider is null when the event did not come from a ray hit (UIManager.Click)
	public RaycastHit hitInfo;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	void OnInput(ref POINTER_INFO ptr);
}

public interface IKeyFocusable
{
	void TypeText(string typed);
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}
