// The start: builds the scenes, loads the launcher and runs frames driven by typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	// Arguments: [build] [commands-file]; commands come from standard input when no file is given.
	public static int Main(string[] args)
	{
		string build = null, file = null;
		foreach (string a in args)
		{
			if (Builds.IsBuild(a.ToLowerInvariant())) build = a.ToLowerInvariant();
			else file = Path.GetFullPath(a); // before Start moves the working folder
		}
		Start(build);
		Console.WriteLine("started" + (build != null ? " (" + build + " build)" : "") + ": scene " + Application.loadedLevelName + "; " + Commands.Help);
		TextReader input = file != null ? new StreamReader(file) : Console.In;
		string line;
		while (!Commands.QuitRequested && !Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (file != null && line.Trim().Length > 0) Console.WriteLine("> " + line);
			string result = Commands.Run(line);
			if (result.Length > 0) Console.WriteLine(result);
		}
		if (Engine.QuitRequested) Console.WriteLine("the game quit");
		return 0;
	}

	// Puts the engine back to its start, registers the scenes for the build (null: the base classes),
	// loads the launcher (a console build: the logo) and runs its first frames.
	public static void Start(string build)
	{
		Engine.Reset();
		Commands.QuitRequested = false;
		Builds.Current = build;
		Engine.ResourcesFolder = Kit.DataPath("Resources");
		// The user's documents and application data folders, where the game keeps its files, exist; the player
		// runs in its own folder (beside its data folder).
		foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.ApplicationData })
			if (Environment.GetFolderPath(folder) == "")
				Directory.CreateDirectory(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify));
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
		PutFileBrowserOnPath();
		Scenes.RegisterAll();
		Engine.LoadFirstScene(Builds.HasLauncher ? Scenes.Launcher : "logo");
		Engine.Frame();
		Engine.Frame();
	}

	// The desktop file browser that the game opens is a stand-in program (stubs/FileBrowser, copied beside the host).
	static void PutFileBrowserOnPath()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "FileBrowser");
		if (!Directory.Exists(dir)) return;
		if (!OperatingSystem.IsWindows())
			foreach (string f in Directory.GetFiles(dir))
				File.SetUnixFileMode(f, File.GetUnixFileMode(f) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
		string path = Environment.GetEnvironmentVariable("PATH") ?? "";
		if (!path.StartsWith(dir + Path.PathSeparator)) Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
	}
}
