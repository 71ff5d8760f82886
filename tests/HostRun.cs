// The base of every test class: a run of the host program in-process with HOME in a temporary folder, and the typed-command
// helpers more than one test file uses.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using UnityEngine;

// The launcher is up after the constructor; Dispose resets the engine and deletes the folder.
public abstract class HostRun : IDisposable
{
	protected const string Menu = "GUICamera/MainMenu(Clone)/";
	protected readonly string home;

	protected HostRun()
	{
		home = Path.Combine(Path.GetTempPath(), GetType().Name.ToLowerInvariant() + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Program.Start(null);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(home, true);
	}

	// The typed commands one after another: what each printed, a line after each.
	protected static string Run(params string[] lines)
	{
		return string.Concat(lines.Select(line => Commands.Run(line) + "\n"));
	}

	// The host program itself in a process of its own (build null: the base one), reading the commands from a file: what it printed.
	protected string Host(string build, params string[] lines)
	{
		string file = Path.Combine(home, "commands.txt");
		File.WriteAllLines(file, lines);
		ProcessStartInfo start = new ProcessStartInfo(Environment.ProcessPath) { RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		if (build != null) start.ArgumentList.Add(build);
		start.ArgumentList.Add(file);
		using (Process p = Process.Start(start))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	// Frames until done, at most some seconds.
	protected static void Until(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds / Engine.FrameTime && !done(); i++) Engine.Frame();
	}

	protected static string ToMenu() { return Run("click Loader/Launch", "key Space", "seconds 4", "show"); }

	protected static string SavePath { get { return S_Settings.Instance.GetSaveGamePath(); } }

	protected static XmlDocument SettingsFile()
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(S_Settings.Instance.filePath);
		return doc;
	}

	protected static string Setting(string name) { return SettingsFile().GetElementsByTagName(name)[0].InnerText; }

	// The typed command that puts the pointer over a world point seen by a camera (by default the level's brick camera).
	protected static string CursorAt(Camera cam, Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		return "cursor " + Mathf.RoundToInt(s.x) + " " + Mathf.RoundToInt(s.y);
	}

	protected static string CursorAt(Vector3 world) { return CursorAt(M.GetBrickCamera(), world); }

	// ---- In a level

	protected static S_Brick_Manager M { get { return S_Brick_Manager.instance(); } }

	// The typed command that puts the pointer on a cell of the field.
	protected static string Cell(float x, float y) { return CursorAt(M.CalculateBrickPosition(new Vector2(x, y), null)); }

	// A custom level file: 8-byte big-endian length, the XML as UTF-16, no preview.
	protected static void WriteLevelFile(string name, string xml)
	{
		byte[] text = Encoding.Unicode.GetBytes(xml);
		byte[] header = BitConverter.GetBytes((long)text.Length).Reverse().ToArray();
		File.WriteAllBytes(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + name + ".mcl"), header.Concat(text).ToArray());
	}

	// A custom level played from the custom levels menu.
	// A lab width x 10 cells: a floor three cells deep but for the pit columns, the cheese at (width - 3, 3), the reel at (1, 3 + ledge)
	// on a ledge over columns 0 to 4; more elements (<star x= y=/>, <brick x= y= shape= type= rotation=/>,
	// <puzzleBrick shape= type= quantity=/> ...) in extra.
	protected static void Play(string extra, int destroys = 0, string pit = "", int ledge = 0, int mice = 3, int width = 15)
	{
		StringBuilder xml = new StringBuilder("<level mode=\"puzzle\" labnumber=\"1\"><width value=\"" + width + "\"/><reel x=\"1\" y=\"" + (3 + ledge) + "\"/>");
		xml.Append("<cheese x=\"" + (width - 3) + "\" y=\"3\"/><mice number=\"" + mice + "\"/><destroyTimes value=\"" + destroys + "\"/>" + extra);
		for (int x = 0; x < width; x++)
			for (int y = 0; y < (x < 5 ? 3 + ledge : 3); y++)
				if (!pit.Split(',').Contains(x.ToString())) xml.Append("<solidElement x=\"" + x + "\" y=\"" + y + "\"/>");
		WriteLevelFile("t", xml + "</level>");
		ToMenu();
		Run("click " + Menu + "Main/Editor", "frames 2", "click " + Menu + "Editor/Buttons/Play", "seconds 4");
	}

	// A premade level from the map, with these levels of world 1 finished in the save (all 20: world 1 complete).
	protected static void PlayPremade(int finished, int world, int level)
	{
		StringBuilder save = new StringBuilder("<save><puzzle>");
		for (int l = 0; l < finished; l++) save.Append("<level worldNumber=\"0\" levelNumber=\"" + l + "\" animaCollected=\"0\" miceNumber=\"3\" maximumAnima=\"0\" />");
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		File.WriteAllText(SavePath, save + (finished == 20 ? "<world number=\"0\" />" : "") + "</puzzle><stats /><version versionNumber=\"4\" /></save>");
		ToMenu();
		Run("click " + Menu + "Main/Play", "seconds 3", world > 0 ? "click MapGUI/NextWorld" : "", "seconds 2");
		Camera mapCamera = Engine.Find("Map/MapCamera").GetComponent<Camera>();
		Run(CursorAt(mapCamera, new Vector3(world * SceneMap.WorldSpacing, 0, 0) + SceneMap.CogPosition(level)), "frames 2", "mouse 0", "seconds 4");
	}

	// Liquid three cells deep in columns x0 to x1 (kind "water" or "acid").
	protected static string Pool(int x0, int x1, string kind)
	{
		StringBuilder xml = new StringBuilder();
		for (int x = x0; x <= x1; x++)
			for (int y = 0; y < 3; y++) xml.Append("<" + kind + "Element x=\"" + x + "\" y=\"" + y + "\"/>");
		return xml.ToString();
	}
}
