// Stand-in for the Unity engine (UnityEngine): TextMesh (3D text, kept as data) and Font.
using System;

namespace UnityEngine
{
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public int fontSize { get; set; } = 13;
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		string m_text = "";

		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public int fontSize { get; set; }
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;

		// Rough local box of the text: a line is a tenth of the font size times characterSize high, a character half as wide;
		// placed around the pivot as the anchor says.
		internal void GetLocalBounds(out Vector3 center, out Vector3 size)
		{
			string[] lines = m_text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
			int fs = fontSize > 0 ? fontSize : font != null ? font.fontSize : 13;
			float lineHeight = characterSize * fs * 0.1f;
			float w = longest * lineHeight * 0.5f, h = lineHeight * (1f + (lines.Length - 1) * lineSpacing);
			int col = (int)anchor % 3, row = (int)anchor / 3;
			center = new Vector3(col == 0 ? w / 2f : col == 2 ? -w / 2f : 0f, row == 0 ? -h / 2f : row == 2 ? h / 2f : 0f, 0f);
			size = new Vector3(w, h, 0f);
		}
	}
}
