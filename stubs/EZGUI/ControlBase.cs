// Stand-in for the EZ GUI user-interface library (modified copy): the control bases that run input delegates and call the target method.
using UnityEngine;

// ControlBase derives from the sprite base here only so that the sprite and non-sprite controls share this code.
public class ControlBase : AutoSpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	[SerializeField]
	protected bool m_controlIsEnabled = true;

	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	// replaces every input delegate added before
	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	// The input delegates see the event first and may change it; then the control acts on it.
	public void OnInput(ref POINTER_INFO ptr)
	{
		if (!controlIsEnabled)
			return;
		ptr.targetObj = this;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		OnControlInput(ref ptr);
	}

	protected virtual void OnControlInput(ref POINTER_INFO ptr)
	{
	}

	// On the event whenToInvoke: the target method, then the value-changed delegates.
	protected void InvokeOn(POINTER_INFO.INPUT_EVENT evt)
	{
		if (evt != whenToInvoke)
			return;
		InvokeMethod();
		ValueChanged();
	}

	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}

	protected void ValueChanged()
	{
		if (changeDelegate != null)
			changeDelegate(this);
	}
}

public class AutoSpriteControlBase : ControlBase
{
	[SerializeField]
	protected string m_text = "";

	public virtual string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}

	public string text
	{
		get { return Text; }
		set { Text = value; }
	}
}
