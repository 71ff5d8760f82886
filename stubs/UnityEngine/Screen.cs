// Stand-in for the Unity engine (UnityEngine): Screen (size, resolutions, cursor flags) and Resolution.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly int[,] s_modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		// The display modes, sorted from low to high.
		public static Resolution[] resolutions
		{
			get
			{
				List<Resolution> list = new List<Resolution>();
				for (int i = 0; i < s_modes.GetLength(0); i++)
					list.Add(new Resolution { width = s_modes[i, 0], height = s_modes[i, 1], refreshRate = 60 });
				return list.ToArray();
			}
		}

		/// <summary>
		/// The new size shows in width and height at once. In Unity the switch takes effect only
		/// when the current frame has finished.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }

		internal static void Reset() { width = 1280; height = 720; fullScreen = false; lockCursor = false; showCursor = true; }
	}
}
