// Stand-in for the Unity engine (UnityEngine): LayerMask and the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_names = new string[32];
		int m_mask;

		/// <summary>
		/// Layer names are fixed here, while Unity reads them from project settings.
		/// </summary>
		static LayerMask()
		{
			s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water";
			s_names[8] = "GUI"; s_names[9] = "Layer_0"; s_names[10] = "Layer_1_Bricks";
		}

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (s_names[i] != null && s_names[i] == layerName) return i;
			return -1;
		}
	}
}
