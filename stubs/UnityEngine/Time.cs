// Stand-in for the Unity engine (UnityEngine): Time (advanced by Engine.Frame with a fixed step; deltaTime and WaitForSeconds are scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time; // summed in double so that n fixed steps reach n * step
		internal static float s_deltaTime;
		internal static float s_timeScale = 1f, s_fixedDeltaTime = 0.02f;
		internal static int s_frameCount;

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { if (value < 0f) Debug.LogError("Time.timeScale can't be negative."); else s_timeScale = value; }
		}

		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }

		internal static void Reset()
		{
			s_time = 0.0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
			s_frameCount = 0;
		}
	}
}
