// Stand-in for the Unity engine (UnityEngine): QualitySettings, four levels (the last one custom) with vSync, AA and texture presets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] s_names = { "Low", "Medium", "High", "Custom" };
		// vSyncCount, antiAliasing, masterTextureLimit of each level.
		static readonly int[,] s_defaults = { { 0, 0, 1 }, { 1, 0, 0 }, { 1, 4, 0 }, { 1, 2, 0 } };
		// As in the engine, a change made at run time is kept by the current level until the next start.
		static int[,] s_presets;
		static int s_level;

		static QualitySettings() { Reset(); }

		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static int vSyncCount { get { return s_presets[s_level, 0]; } set { s_presets[s_level, 0] = value; } }
		public static int antiAliasing { get { return s_presets[s_level, 1]; } set { s_presets[s_level, 1] = value; } }
		public static int masterTextureLimit { get { return s_presets[s_level, 2]; } set { s_presets[s_level, 2] = value; } }

		public static int GetQualityLevel() { return s_level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
		}

		internal static void Reset()
		{
			s_presets = (int[,])s_defaults.Clone();
			SetQualityLevel(2, true);
		}
	}
}
