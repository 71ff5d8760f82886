// The typed commands: one command a line drives the frame loop and the input, and prints what it did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands
{
	// The virtual buttons that the engine's input settings bind to each mouse button.
	static readonly string[][] s_mouseButtons =
	{
		new[] { "Mouse_Select" },
		new[] { "Mouse_Rotate", "Mouse_DestroyLE" },
		new[] { "Mouse_Rotate2", "Mouse_MoveCameraLE" },
	};

	public static readonly string Help = "commands: frames N | seconds S | press NAME | key CODE | axis NAME VALUE | cursor X Y | mouse B | click PATH | type TEXT | show | tree | quit";

	// Set by "quit".
	public static bool QuitRequested;

	// Runs one command line and returns what it did (empty for a blank line or a # comment).
	public static string Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return "";
		int sp = line.IndexOf(' ');
		string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
		string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		string[] a = rest.Length > 0 ? rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
		try
		{
			switch (cmd)
			{
				case "frames": return Frames(int.Parse(a[0]));
				case "seconds": return Frames((int)Math.Ceiling(F(a[0]) / Engine.FrameTime - 1e-4));
				case "press": return Press(rest);
				case "key": return Key(rest);
				case "axis": Engine.SetAxis(a[0], F(a[1])); return "axis " + a[0] + " held at " + F(a[1]).ToString(CultureInfo.InvariantCulture);
				case "cursor": Engine.SetMousePosition(new Vector3(F(a[0]), F(a[1]), 0)); return "cursor at " + a[0] + " " + a[1];
				case "mouse": return Mouse(int.Parse(a[0]));
				case "click": return Click(rest);
				case "type": Engine.TypeText(rest.Replace("\\n", "\n").Replace("\\b", "\b")); Step(1); return "typed \"" + rest + "\"";
				case "show": return Show();
				case "tree": return Tree();
				case "quit": QuitRequested = true; return "quit";
				default: return "unknown command: " + line + "\n" + Help;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException)
		{
			return "bad command: " + line + " (" + e.Message + ")\n" + Help;
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Step(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
	}

	static string Where() { return "t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s, scene " + Application.loadedLevelName; }

	static string Frames(int n)
	{
		Step(n);
		return "ran " + n + " frames (" + Where() + ")";
	}

	// Down for one frame, then up for one frame.
	static string Press(string name)
	{
		Engine.SetButton(name, true);
		Step(1);
		Engine.SetButton(name, false);
		Step(1);
		return "pressed " + name + " (" + Where() + ")";
	}

	static string Key(string code)
	{
		KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), code, true);
		Engine.SetKey(k, true);
		Step(1);
		Engine.SetKey(k, false);
		Step(1);
		return "pressed key " + k + " (" + Where() + ")";
	}

	static string Mouse(int b)
	{
		string[] names = b < s_mouseButtons.Length ? s_mouseButtons[b] : new string[0];
		Engine.SetMouseButton(b, true);
		foreach (string n in names) Engine.SetButton(n, true);
		Step(3); // a click lasts a few frames, so a collider under it also gets OnMouseDrag
		Engine.SetMouseButton(b, false);
		foreach (string n in names) Engine.SetButton(n, false);
		Step(1);
		return "mouse " + b + " pressed and released at " + Input.mousePosition.x + " " + Input.mousePosition.y + " (" + Where() + ")";
	}

	// A UI control gets its press and tap; a collider gets OnMouseDown, OnMouseUpAsButton and OnMouseUp. Then two frames
	// run: the target method (invoked by name) runs in the first, what it showed starts in the second.
	static string Click(string path)
	{
		GameObject go = Engine.Find(path);
		if (go == null) return "no active object at " + path;
		ControlBase control = go.GetComponent<ControlBase>();
		string what;
		if (control != null)
		{
			if (!control.controlIsEnabled) return path + " is disabled";
			bool done = UIManager.instance.Click(go);
			what = done ? control.GetType().Name + (control.scriptWithMethodToInvoke != null && control.methodToInvoke != "" ? " -> " + control.scriptWithMethodToInvoke.GetType().Name + "." + control.methodToInvoke : "")
				: control.GetType().Name + " (input blocked)";
		}
		else if (go.GetComponent<Collider>() != null)
		{
			go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			what = "collider";
		}
		else return path + " is neither a UI control nor a collider";
		Step(2);
		return "clicked " + path + " (" + what + "; " + Where() + ")";
	}

	// The texts on screen: active TextMeshes with a shown renderer, UI texts, and the IMGUI labels of the last frame.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder("texts on screen (" + Where() + "):");
		foreach (GameObject root in Engine.Roots()) ShowTexts(root, sb);
		foreach (string t in Engine.GuiTexts) sb.Append("\n  GUI: " + Flat(t));
		return sb.ToString();
	}

	static void ShowTexts(GameObject go, StringBuilder sb)
	{
		if (!go.activeSelf) return;
		TextMesh tm = go.GetComponent<TextMesh>();
		Renderer r = go.GetComponent<Renderer>();
		if (tm != null && tm.text.Length > 0 && (r == null || r.enabled)) sb.Append("\n  " + Engine.PathOf(go) + ": " + Flat(tm.text));
		SpriteText st = go.GetComponent<SpriteText>();
		if (st != null && !st.IsHidden() && !string.IsNullOrEmpty(st.Text)) sb.Append("\n  " + Engine.PathOf(go) + ": " + Flat(st.Text));
		AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
		if (c != null && !string.IsNullOrEmpty(c.Text)) sb.Append("\n  " + Engine.PathOf(go) + ": " + Flat(c.Text));
		foreach (Transform child in go.transform) ShowTexts(child.gameObject, sb);
	}

	static string Flat(string s) { return (s ?? "").Replace("\r", "").Replace("\n", " / "); }

	// The active objects of the loaded scenes (and the kept ones), with their components.
	public static string Tree()
	{
		StringBuilder sb = new StringBuilder("objects (" + Where() + "):");
		foreach (GameObject root in Engine.Roots()) TreeOf(root, 1, sb);
		return sb.ToString();
	}

	static void TreeOf(GameObject go, int depth, StringBuilder sb)
	{
		if (!go.activeSelf) return;
		List<string> comps = new List<string>();
		foreach (Component c in go.GetComponents<Component>())
			if (!(c is Transform)) comps.Add(c.GetType().Name);
		sb.Append("\n" + new string(' ', depth * 2) + go.name + (comps.Count > 0 ? " [" + string.Join(", ", comps) + "]" : ""));
		foreach (Transform child in go.transform) TreeOf(child.gameObject, depth + 1, sb);
	}
}
