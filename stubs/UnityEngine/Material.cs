// Stand-in for the Unity engine (UnityEngine): Material, a shader and its named colors and textures (kept, never drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

		public Material() { shader = Shader.Find("Diffuse"); }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
		}

		// Shader source text: the shader is named by its 'Shader "Name"' header, or by the whole text.
		public Material(string contents)
		{
			string n = contents ?? "";
			int q = n.IndexOf('"');
			// Only the text between the first two quote marks names the shader, which is then
			// looked up with Shader.Find. Unity compiles the shader source instead.
			if (n.TrimStart().StartsWith("Shader") && q >= 0 && n.IndexOf('"', q + 1) > q) n = n.Substring(q + 1, n.IndexOf('"', q + 1) - q - 1);
			shader = Shader.Find(n);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		// A color never set reads white.
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
	}
}
