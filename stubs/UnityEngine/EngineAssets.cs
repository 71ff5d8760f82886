// Stand-in for the Unity engine (UnityEngine): the host-facing part of Engine for resources, IMGUI texts and settings.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Folder that Resources.Load reads from (set by the host).
		public static string ResourcesFolder;

		// Texts drawn by GUI.Label / GUILayout.Label / GUILayout.Button this frame (cleared by the frame loop before OnGUI).
		public static List<string> GuiTexts = new List<string>();

		// Puts Screen, QualitySettings, PlayerPrefs, the Resources cache and GuiTexts back to their start state.
		public static void ResetSettings()
		{
			Screen.Reset();
			QualitySettings.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ClearCache();
			GuiTexts.Clear();
		}
	}
}
