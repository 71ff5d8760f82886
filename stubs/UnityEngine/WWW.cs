// Stand-in for the Unity engine (UnityEngine): WWW; "file://" URLs are read at once, any other URL fails with "no network".
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		byte[] m_bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				// "file:///C:/x" names a drive path; "file:///home/x" an absolute one.
				if (path.Length > 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
				try { m_bytes = File.ReadAllBytes(path); }
				catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
			}
			else error = "no network";
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(m_bytes); }

		public void Dispose() { }
	}
}
