// Stand-in for the Unity engine (UnityEngine): TextAsset, a text or binary file asset.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		string m_text;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text ?? ""; m_bytes = Encoding.UTF8.GetBytes(m_text); }
		public TextAsset(byte[] bytes, string name) { m_bytes = bytes ?? new byte[0]; this.name = name; }

		// Decoded as UTF-8 unless a byte order mark says otherwise; the mark is not part of the text.
		public string text
		{
			get
			{
				if (m_text == null)
					using (StreamReader r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
						m_text = r.ReadToEnd();
				return m_text;
			}
		}

		public override string ToString() { return text; }
	}
}
