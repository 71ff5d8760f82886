// Stand-in for the EZ GUI user-interface library (modified copy): panels that show and hide through their transitions.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack, SHOW_UNHIDE, HIDE_KEEP }
}

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	// one per SHOW_MODE, in its order
	public EZTransition[] transitions = NewTransitions();

	protected TransitionCompleteDelegate tempDelegates;
	protected EZTransition current;
	protected bool showingSet;
	protected bool showing;

	static EZTransition[] NewTransitions()
	{
		string[] names = System.Enum.GetNames(typeof(UIPanelManager.SHOW_MODE));
		EZTransition[] ts = new EZTransition[names.Length];
		for (int i = 0; i < ts.Length; i++)
			ts[i] = new EZTransition(names[i]);
		return ts;
	}

	// before any transition ran: whether its GameObject is active
	public bool IsShowing
	{
		get { return showingSet ? showing : gameObject.activeSelf; }
	}

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (transitions == null || transitions.Length <= (int)mode)
			transitions = NewTransitions();
		EZTransition t = transitions[(int)mode];
		if (t == null)
			t = transitions[(int)mode] = new EZTransition(mode.ToString());
		t.owner = this;
		t.mode = mode;
		return t;
	}

	public EZTransition StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		EZTransition t = GetTransition(mode);
		t.Start();
		return t;
	}

	public void BringIn()
	{
		StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void Dismiss()
	{
		StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	// d(panel, transition) runs once, when the next transition of this panel (or the running one) completes
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		tempDelegates += del;
	}

	static bool Shows(UIPanelManager.SHOW_MODE mode)
	{
		return mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack || mode == UIPanelManager.SHOW_MODE.SHOW_UNHIDE;
	}

	internal void TransitionStarting(EZTransition t)
	{
		if (current != null && current != t && current.IsRunning())
			current.End();
		current = t;
		showingSet = true;
		showing = Shows(t.mode);
		if (showing)
			gameObject.SetActive(true);
	}

	// the dismiss modes deactivate the panel; HIDE_KEEP keeps it active
	internal void TransitionEnded(EZTransition t)
	{
		if (t.mode == UIPanelManager.SHOW_MODE.DismissForward || t.mode == UIPanelManager.SHOW_MODE.DismissBack)
			gameObject.SetActive(false);
	}

	internal void FireTempDelegates(EZTransition t)
	{
		TransitionCompleteDelegate del = tempDelegates;
		tempDelegates = null;
		if (del != null)
			del(this, t);
	}
}

public class UIPanel : UIPanelBase
{
}

public class UIBistateInteractivePanel : UIPanelBase
{
}
