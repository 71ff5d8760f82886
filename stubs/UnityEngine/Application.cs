// Stand-in for the Unity engine (UnityEngine): Application (scene loads through Engine, paths under HOME, Quit, CaptureScreenshot).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }

		public static string loadedLevelName { get { return Engine.s_loadedLevelName; } }

		/// <summary>
		/// Both values are fixed in this stub, whereas Unity gives true inside the editor and
		/// reports the system's language.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		static string Home
		{
			get { return Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
		}

		/// <summary>
		/// Unlike in Unity, both paths sit under HOME, and each read creates the folder.
		/// </summary>
		public static string dataPath { get { return Dir(Path.Combine(Home, ".local", "share", "player", "Data")); } }
		public static string persistentDataPath { get { return Dir(Path.Combine(Home, ".config", "unity3d", "player")); } }
		static string Dir(string p) { Directory.CreateDirectory(p); return p; }

		public static void Quit() { Engine.Quit(); }
		public static void CancelQuit() { Engine.s_cancelQuit = true; }

		// Writes a blank PNG of the screen's size at once.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}
}
