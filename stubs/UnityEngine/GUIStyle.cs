// Stand-in for the Unity engine (UnityEngine): GUIStyle, GUIStyleState, GUISkin and the text enums (FontStyle, TextAnchor).
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }

		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; font = other.font;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}

		public string name = "";
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public Font font;
		public GUIStyleState normal;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label", normal = new GUIStyleState { textColor = Color.white } };
	}
}
