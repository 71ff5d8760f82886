// Stand-in for the Unity engine (UnityEngine): Debug, logging to the console (warnings and errors prefixed).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
	}
}
