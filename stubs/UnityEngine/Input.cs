// Stand-in for the Unity engine (UnityEngine): Input, fed by the host through Engine.Set*; down/up edges last exactly one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// what the host holds now
		internal static readonly HashSet<string> s_hostButtons = new HashSet<string>();
		internal static readonly Dictionary<string, float> s_hostAxes = new Dictionary<string, float>();
		internal static readonly HashSet<KeyCode> s_hostKeys = new HashSet<KeyCode>();
		internal static readonly bool[] s_hostMouse = new bool[7];
		internal static Vector3 s_hostMousePosition;
		internal static string s_hostTyped = "";

		// this frame and the one before
		static HashSet<string> s_buttons = new HashSet<string>(), s_prevButtons = new HashSet<string>();
		static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();
		static bool[] s_mouse = new bool[7], s_prevMouse = new bool[7];
		static Vector3 s_mousePosition, s_mouseDelta;
		static string s_inputString = "";
		static bool s_reset;
		static HashSet<string> s_heldAtReset;
		static HashSet<KeyCode> s_keysAtReset;
		static bool[] s_mouseAtReset;

		internal static void NewFrame()
		{
			s_prevButtons = s_reset ? s_heldAtReset : s_buttons;
			s_prevKeys = s_reset ? s_keysAtReset : s_keys;
			s_prevMouse = s_reset ? s_mouseAtReset : s_mouse;
			s_reset = false;
			s_buttons = new HashSet<string>(s_hostButtons);
			s_keys = new HashSet<KeyCode>(s_hostKeys);
			s_mouse = (bool[])s_hostMouse.Clone();
			s_axes = new Dictionary<string, float>(s_hostAxes);
			s_mouseDelta = s_hostMousePosition - s_mousePosition;
			s_mousePosition = s_hostMousePosition;
			s_inputString = s_hostTyped;
			s_hostTyped = "";
		}

		internal static void Reset()
		{
			s_hostButtons.Clear(); s_hostAxes.Clear(); s_hostKeys.Clear();
			for (int i = 0; i < 7; i++) s_hostMouse[i] = false;
			s_hostMousePosition = Vector3.zero; s_hostTyped = "";
			s_buttons = new HashSet<string>(); s_prevButtons = new HashSet<string>();
			s_keys = new HashSet<KeyCode>(); s_prevKeys = new HashSet<KeyCode>();
			s_mouse = new bool[7]; s_prevMouse = new bool[7];
			s_axes = new Dictionary<string, float>();
			s_mousePosition = s_mouseDelta = Vector3.zero;
			s_inputString = "";
			s_reset = false;
		}

		/// <summary>
		/// A button name the host never set reads as not held in this stub; Unity throws for a
		/// button that is not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_buttons.Contains(buttonName) && !s_prevButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !s_buttons.Contains(buttonName) && s_prevButtons.Contains(buttonName); }

		/// <summary>
		/// An axis the host did not set gives 1 if a button of that name is held, or else 0, and
		/// none of these values is smoothed. Unity instead throws for an axis that is not set up in
		/// the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (s_axes.TryGetValue(axisName, out float v)) return v;
			if (s_buttons.Contains(axisName)) return 1f;
			if (s_reset) return 0f;
			if (axisName == "Mouse X") return s_mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return s_mouseDelta.y * 0.1f;
			return 0f;
		}

		/// <summary>
		/// This gives the same value as GetAxis in this stub; in Unity, only GetAxis applies the
		/// Input Manager's smoothing.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetKey(KeyCode key) { return IsMouse(key) ? s_mouse[key - KeyCode.Mouse0] : s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return IsMouse(key) ? GetMouseButtonDown(key - KeyCode.Mouse0) : s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		static bool IsMouse(KeyCode key) { return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6; }

		public static bool GetMouseButton(int button) { return s_mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_mouse[button] && !s_prevMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_mouse[button] && s_prevMouse[button]; }

		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static string inputString { get { return s_inputString; } }

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in s_keys) if (!s_prevKeys.Contains(k)) return true;
				foreach (string b in s_buttons) if (!s_prevButtons.Contains(b)) return true;
				for (int i = 0; i < s_mouse.Length; i++) if (s_mouse[i] && !s_prevMouse[i]) return true;
				return false;
			}
		}

		// Everything reads as released for the rest of this frame; what is still held gives no new down edge.
		public static void ResetInputAxes()
		{
			s_reset = true;
			s_heldAtReset = new HashSet<string>(s_hostButtons);
			s_keysAtReset = new HashSet<KeyCode>(s_hostKeys);
			s_mouseAtReset = (bool[])s_hostMouse.Clone();
			s_buttons = new HashSet<string>(); s_prevButtons = new HashSet<string>();
			s_keys = new HashSet<KeyCode>(); s_prevKeys = new HashSet<KeyCode>();
			s_mouse = new bool[7]; s_prevMouse = new bool[7];
			s_axes = new Dictionary<string, float>();
		}
	}
}
