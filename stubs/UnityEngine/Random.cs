// Stand-in for the Unity engine (UnityEngine): Random (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random(Environment.TickCount);

		// A float in [0, 1], both ends included.
		public static float value { get { return s_rng.Next(0, 0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min < max) return s_rng.Next(min, max);
			if (min > max) return min - s_rng.Next(0, min - max);
			return min;
		}
	}
}
