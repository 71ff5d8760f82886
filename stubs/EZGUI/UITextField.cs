// Stand-in for the EZ GUI user-interface library (modified copy): the text field that takes typed text and commits it.
using UnityEngine;

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate void FocusDelegate(UITextField field);

	protected EZKeyboardCommitDelegate commitDelegate;
	protected FocusDelegate focusDelegate;

	void Start()
	{
		// the caret child that the field keeps for itself
		if (GetComponentInChildren<AutoSprite>() == null)
		{
			GameObject caret = new GameObject("Caret");
			caret.transform.parent = transform;
			caret.transform.localPosition = Vector3.zero;
			caret.AddComponent<AutoSprite>();
		}
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	public void AddCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate += del;
	}

	public void SetFocusDelegate(FocusDelegate del)
	{
		focusDelegate = del;
	}

	// called by UIManager when the field becomes its FocusObject
	public void GotFocus()
	{
		if (focusDelegate != null)
			focusDelegate(this);
	}

	// Enter (\n or \r) commits, backspace (\b) deletes the last character
	public void TypeText(string typed)
	{
		foreach (char c in typed)
		{
			string s = Text ?? "";
			if (c == '\n' || c == '\r')
				Commit();
			else if (c == '\b')
				Text = s.Length > 0 ? s.Substring(0, s.Length - 1) : s;
			else
				Text = s + c;
		}
	}

	public void Commit()
	{
		if (commitDelegate != null)
			commitDelegate(this);
		InvokeMethod();
	}

	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			UIManager.instance.FocusObject = this;
	}
}
