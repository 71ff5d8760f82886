// Stand-in for the Unity engine (UnityEngine): SystemInfo, fixed figures of a mid-range machine.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 8192; } }
		public static int graphicsMemorySize { get { return 2048; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}
}
