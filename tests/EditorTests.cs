// The level editor job through the host's scenes, frame loop and typed commands: a level built in the editor is
// saved as a .mcl file, the custom levels menu lists it, and Play loads it into the level scene.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EditorTests : HostRun
{
	// The pointer onto cell (x, y) of the editor's grid (from a nearby point, so that it counts as moved), then a select.
	static void PlaceAt(int x, int y)
	{
		S_Brick_ManagerEditor editor = S_Brick_ManagerEditor.instance();
		Vector3 p = editor.cameraLayer2.WorldToScreenPoint(editor.CalculateBrickPosition(new Vector2(x, y), null));
		int px = Mathf.RoundToInt(p.x), py = Mathf.RoundToInt(p.y);
		Run("cursor " + (px + 3) + " " + (py + 5), "frames 1", "cursor " + px + " " + py, "frames 1", "press Mouse_Select");
	}

	// From the launcher into the editor by a button of the custom levels menu (Create or Edit).
	static void OpenEditor(string button)
	{
		Run("click Loader/Launch", "key Space", "seconds 4", "click " + Menu + "Main/Editor", "frames 2", "click " + Menu + "Editor/Buttons/" + button, "seconds 4");
	}

	const string Empty = "<level mode=\"puzzle\" labnumber=\"1\"><width value=\"16\"/><mice number=\"3\"/><destroyTimes value=\"0\"/>";

	[Fact]
	public void ALevelBuiltInTheEditorIsSavedListedAndPlayed()
	{
		OpenEditor("Create");
		Assert.Equal("levelEditor", Application.loadedLevelName);

		// A floor under the cheese, the cheese on it, the reel, then the name typed over "new level" in the save window.
		Run("click EditorGUI/Tools/Static");
		for (int x = 10; x < 15; x++) PlaceAt(x, 0);
		Run("click EditorGUI/Tools/Static", "click EditorGUI/Tools/Cheese");
		PlaceAt(12, 1);
		Run("click EditorGUI/Tools/Reel");
		PlaceAt(2, 1);
		Run("click EditorGUI/Top/Save", "seconds 1", @"type \b\b\b\b\b\b\b\b\bMyLevel\n", "seconds 3");

		string file = Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_MyLevel.mcl");
		Assert.StartsWith(home, file);
		Assert.True(File.Exists(file));
		string xml = S_MclFileCreator.GetXmlTextFromLevelName("MyLevel");
		Assert.Contains("<level mode=\"puzzle\" labnumber=\"1\">", xml);
		Assert.Contains("<cheese x=\"12\" y=\"1\"/>", xml);
		Assert.Contains("<reel x=\"2\" y=\"1\"/>", xml);
		for (int x = 10; x < 15; x++) Assert.Contains("<solidElement x=\"" + x + "\" y=\"0\"/>", xml);
		Assert.Contains("<brickType value=\"0\"/>", xml);

		// Back to the menu: the custom levels menu lists it, and Play loads it into its lab's level scene.
		Run("click EditorGUI/Top/Quit", "seconds 1", "click EditorGUI/Windows/Quit/Ok", "seconds 4", "click " + Menu + "Main/Editor", "frames 2");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Contains(Menu + "Editor/List/LevelItem(Clone)/NameBig: MyLevel", Commands.Show());
		Run("click " + Menu + "Editor/Buttons/Play", "seconds 4");
		Assert.Equal("universalLevel1", Application.loadedLevelName);
		Assert.Equal("MyLevel", S_LevelLoader.instance().currentLevelName);
		Assert.Equal(xml, S_LevelLoader.instance().currentLevelToLoadXmlString);
		Assert.Equal(new Vector2(12, 1), S_Cheese.instance().GetArrayIndex());
		Assert.Equal(new Vector2(2, 1), S_Reel.instance().GetArrayIndex());
	}

	// Submit shows the file the editor saved in the file browser, its path as the save joined it (backslashes and all).
	[Theory]
	[InlineData(null)]
	[InlineData("steam")]
	public void SubmitShowsTheSavedLevelsFile(string build)
	{
		string output = Host(build, "click Loader/Launch", "key Space", "seconds 4", "click " + Menu + "Main/Editor", "frames 2", "click " + Menu + "Editor/Buttons/Create",
			"seconds 4", "click EditorGUI/Top/Save", "seconds 1", @"type \b\b\b\b\b\b\b\b\bMyLevel\n", "seconds 3", "click EditorGUI/Top/Quit", "seconds 1",
			"click EditorGUI/Windows/Quit/Ok", "seconds 4", "click " + Menu + "Main/Editor", "frames 2", "click " + Menu + "Editor/Buttons/Share");
		string file = Regex.Match(output, @"\[file browser\] explorer.exe /select,(.*)\n").Groups[1].Value;
		Assert.EndsWith("level_MyLevel.mcl", file);
		Assert.True(File.Exists(file));
	}

	// A shape button opens its type menu right after another shape's; with no cheese placed, a click on the reel picks it up.
	[Fact]
	public void ShapeMenusAndTheReelAnswerTheFirstPress()
	{
		OpenEditor("Create");
		Run("click EditorGUI/Bricks/BrickB", "frames 2", "click EditorGUI/Bricks/BrickA", "frames 2");
		Assert.Contains("EditorGUI/Bricks/BrickA/TypeMenu/Normal", Commands.Show());

		Run("click EditorGUI/Tools/Reel");
		PlaceAt(2, 1);
		PlaceAt(2, 1);
		PlaceAt(6, 1);
		Assert.Equal(new Vector2(6, 1), S_Brick_ManagerEditor.instance().reelEditorScript.GetArrayPosition());
	}

	// Narrowing the level drops a brick that reaches past the new width.
	[Fact]
	public void NarrowingTheLevelDropsTheBrickPastIt()
	{
		WriteLevelFile("w", Empty + "<brick x=\"13\" y=\"0\" shape=\"0\" type=\"0\" rotation=\"0\"/></level>");
		OpenEditor("Edit");
		Run("click EditorGUI/Size/Minus");
		Assert.False(S_Brick_ManagerEditor.instance().IsActiveArrayContainingBricks());
	}

	// With "new level" to "new level1000" all taken, Create does not hang.
	[Fact]
	public void CreateWithEveryNewNameTakenDoesNotHang()
	{
		WriteLevelFile("new level", Empty + "</level>");
		for (int i = 1; i <= 1000; i++) WriteLevelFile("new level" + i, Empty + "</level>");
		Assert.True(Task.Run(() => OpenEditor("Create")).Wait(TimeSpan.FromSeconds(60)));
	}

	// In the editor the map axes zoom into a level wider than the screen and pan it; the focus button, pressed with the
	// axes at rest, brings the view back to the middle.
	[Fact]
	public void TheEditorsFocusButtonCentresTheViewWithTheAxisAtRest()
	{
		OpenEditor("Create");
		for (int i = 0; i < 5; i++) Run("click EditorGUI/Size/Plus");
		Transform view = S_Brick_ManagerEditor.instance().cameraLayer2.transform;
		Run("axis Keyboard_MapMove_Vertical 1", "seconds 1", "axis Keyboard_MapMove_Vertical 0", "axis Keyboard_MapMove_Horizontal 1", "seconds 1",
			"axis Keyboard_MapMove_Horizontal 0", "frames 2");
		Assert.True(view.position.x > 1);
		Run("press Keyboard_FocusLE", "seconds 1");
		Assert.Equal(0, view.position.x, 3);
	}
}
