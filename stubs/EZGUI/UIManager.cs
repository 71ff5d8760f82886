// Stand-in for the EZ GUI user-interface library (modified copy): the UI manager that hands pointer input and typed text to controls.
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public int mask = -1;
	public float rayDepth = Mathf.Infinity;
}

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;

	public string actionAxis;
	public bool blockInput;
	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];

	protected S_InputEx inputEx;
	protected IUIObject focusObj;
	protected IUIObject overObj;
	protected IUIObject pressedObj;
	protected bool dragged;
	protected Vector3 lastPos;

	// made (and kept across scene loads) on first use if no scene placed one
	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("UIManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<UIManager>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	public void SetInputEx(S_InputEx input)
	{
		inputEx = input;
	}

	// typed text goes to it; a text field that becomes it hears of its focus
	public IUIObject FocusObject
	{
		get { return Alive(focusObj) ? focusObj : null; }
		set
		{
			if (value == FocusObject)
				return;
			focusObj = value;
			UITextField textField = value as UITextField;
			if (textField != null)
				textField.GotFocus();
		}
	}

	public void AddCamera(Camera cam, int mask, float depth, int index)
	{
		EZCameraSettings[] cams = new EZCameraSettings[uiCameras.Length + 1];
		index = System.Math.Clamp(index, 0, uiCameras.Length);
		for (int i = 0, j = 0; i < cams.Length; i++)
		{
			if (i == index)
				cams[i] = new EZCameraSettings { camera = cam, mask = mask, rayDepth = depth };
			else
				cams[i] = uiCameras[j++];
		}
		uiCameras = cams;
	}

	// Host: the pointer presses and taps the control on target. False if there is none (or input is blocked).
	public bool Click(GameObject target)
	{
		IUIObject control = ControlOn(target);
		if (blockInput || control == null || !target.activeInHierarchy)
			return false;
		Send(control, POINTER_INFO.INPUT_EVENT.PRESS, new RaycastHit());
		Send(control, POINTER_INFO.INPUT_EVENT.TAP, new RaycastHit());
		return true;
	}

	// Text typed into the focused field ('\n' commits, '\b' deletes); each frame Input.inputString goes here.
	public void TypeText(string text)
	{
		IKeyFocusable field = FocusObject as IKeyFocusable;
		if (blockInput || field == null)
			return;
		field.TypeText(text);
	}

	static IUIObject ControlOn(GameObject go)
	{
		if (go == null)
			return null;
		IUIObject control = go.GetComponent<ControlBase>();
		return Alive(control) ? control : null;
	}

	static bool Alive(IUIObject o)
	{
		return (o as Object) != null;
	}

	static void Send(IUIObject control, POINTER_INFO.INPUT_EVENT evt, RaycastHit hit)
	{
		if (!Alive(control))
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = control;
		ptr.hitInfo = hit;
		control.OnInput(ref ptr);
	}

	// Typed text; then the select button (actionAxis) at the pointer: mouse position, or the software cursor for keyboard and pad.
	void Update()
	{
		if (Input.inputString.Length > 0)
			TypeText(Input.inputString);
		if (inputEx == null || blockInput || string.IsNullOrEmpty(actionAxis))
			return;
		Vector3 pos = Input.mousePosition;
		S_CursorManager cursor = S_CursorManager.instance();
		if (!actionAxis.StartsWith("Mouse") && cursor != null && cursor.CursorCamera != null && cursor.CursorTransform != null)
			pos = cursor.GetCursorScreenPos();

		RaycastHit hit;
		IUIObject over = HitTest(pos, out hit);
		if (over != overObj)
		{
			Send(overObj, POINTER_INFO.INPUT_EVENT.MOVE_OFF, new RaycastHit());
			overObj = over;
			Send(over, POINTER_INFO.INPUT_EVENT.MOVE, hit);
		}
		if (inputEx.GetButtonDown(actionAxis))
		{
			pressedObj = over;
			dragged = false;
			Send(over, POINTER_INFO.INPUT_EVENT.PRESS, hit);
		}
		else if (pressedObj != null && pos != lastPos && inputEx.GetButton(actionAxis))
		{
			dragged = true;
			Send(pressedObj, POINTER_INFO.INPUT_EVENT.DRAG, over == pressedObj ? hit : new RaycastHit());
		}
		if (pressedObj != null && inputEx.GetButtonUp(actionAxis))
		{
			POINTER_INFO.INPUT_EVENT evt = over != pressedObj ? POINTER_INFO.INPUT_EVENT.RELEASE_OFF : dragged ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.TAP;
			Send(pressedObj, evt, hit);
			pressedObj = null;
		}
		lastPos = pos;
	}

	// the control under the screen point, through the live UI cameras (every camera, highest depth first, if none)
	IUIObject HitTest(Vector3 screenPos, out RaycastHit hit)
	{
		EZCameraSettings[] cams = System.Array.FindAll(uiCameras, cs => cs != null && cs.camera);
		if (cams.Length == 0)
		{
			Camera[] all = Camera.allCameras;
			System.Array.Sort(all, (a, b) => b.depth.CompareTo(a.depth));
			cams = System.Array.ConvertAll(all, c => new EZCameraSettings { camera = c });
		}
		foreach (EZCameraSettings cs in cams)
		{
			if (Physics.Raycast(cs.camera.ScreenPointToRay(screenPos), out hit, cs.rayDepth, cs.mask))
			{
				IUIObject control = ControlOn(hit.collider.gameObject);
				if (control != null)
					return control;
			}
		}
		hit = new RaycastHit();
		return null;
	}
}
