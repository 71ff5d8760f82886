// Stand-in for the Unity engine (UnityEngine): Texture, the base of textures (size, filter and wrap modes).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;

		public Texture() { }

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}
}
