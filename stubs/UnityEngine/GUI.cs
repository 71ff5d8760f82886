// Stand-in for the Unity engine (UnityEngine): IMGUI (GUI, GUILayout); draws nothing, records label and button texts in Engine.GuiTexts.
namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin s_skin;

		public static GUISkin skin { get { return s_skin ?? (s_skin = new GUISkin()); } set { s_skin = value; } }

		public static void Label(Rect position, string text, GUIStyle style) { Engine.GuiTexts.Add(text); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { Engine.GuiTexts.Add(text); return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
