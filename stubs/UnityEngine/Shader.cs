// Stand-in for the Unity engine (UnityEngine): Shader, known only by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public Shader() { }

		// Every name is found: one shader object per name.
		public static Shader Find(string name)
		{
			name = name ?? "";
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || !s) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}
}
