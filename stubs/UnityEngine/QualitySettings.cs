// Stand-in for the Unity engine (UnityEngine): QualitySettings, four levels (the last one custom) with vSync, AA and texture presets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] s_names = { "Low", "Medium", "High", "Custom" };
		// vSyncCount, antiAliasing, masterTextureLimit of each level.
		static readonly int[,] s_presets = { { 0, 0, 1 }, { 1, 0, 0 }, { 1, 4, 0 }, { 1, 2, 0 } };
		static int s_level;

		static QualitySettings() { Reset(); }

		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }

		public static int GetQualityLevel() { return s_level; }

		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
			vSyncCount = s_presets[s_level, 0];
			antiAliasing = s_presets[s_level, 1];
			masterTextureLimit = s_presets[s_level, 2];
		}

		internal static void Reset() { SetQualityLevel(2, true); }
	}
}
