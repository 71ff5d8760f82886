// A premade level played through the host's scenes, frame loop and typed commands: menu, map, a cog, a brick
// from the rail, the mice released, the summary and the result in save.xml.
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : HostRun
{
	[Fact]
	public void ACogOnTheMapPlaysItsLevelToTheSummaryAndTheResultIsSaved()
	{
		// The first level is finished already, so Play leads to the map and the map shows the cogs of levels 1 and 2.
		string save = S_Settings.Instance.GetSaveGamePath();
		Directory.CreateDirectory(Path.GetDirectoryName(save));
		File.WriteAllText(save, "<save><puzzle><level worldNumber=\"0\" levelNumber=\"0\" animaCollected=\"1\" miceNumber=\"3\" maximumAnima=\"1\" />"
			+ "</puzzle><stats /><version versionNumber=\"4\" /></save>");
		Run("click Loader/Launch", "key Space", "seconds 4", "click GUICamera/MainMenu(Clone)/Main/Play", "seconds 3");
		Assert.Equal("mapa", Application.loadedLevelName);
		Assert.Contains("Label: 2", Run("show"));

		// Level 2: its cog is the second one of world 1.
		Camera mapCamera = Engine.Find("Map/MapCamera").GetComponent<Camera>();
		Run(CursorAt(mapCamera, SceneMap.CogPosition(1)), "frames 2", "mouse 0", "seconds 4");
		Assert.Equal("universalLevel1", Application.loadedLevelName);
		Assert.Equal(1, S_LevelLoader.instance().GetLevelNumber());

		// Its pit is at columns 6 and 7: the square brick from the rail (select picks the highlighted one), moved
		// above the pit with the mouse and dropped there with the mouse button.
		S_Brick_Manager manager = S_Brick_Manager.instance();
		Run("press Keyboard_Select", "frames 5");
		Assert.True(manager.IsBrickInHand());
		Run(CursorAt(manager.GetBrickCamera(), manager.CalculateBrickPosition(new Vector2(6, 8), null)), "frames 2", "mouse 0", "seconds 2");
		Assert.False(manager.IsBrickInHand());
		Assert.IsType<S_BrickTile>(manager.GetArrayIndex(6, 0));
		Assert.IsType<S_BrickTile>(manager.GetArrayIndex(7, 1));

		// A click on the reel puts the cheese out and the mice leave the reel; all three reach the cheese.
		Run("click Reel(Clone)", "seconds 15");
		Assert.True(manager.GetLevelEnded());
		Assert.Equal(3, manager.GetMouseList().Count);
		string shown = Run("seconds 3", "show");
		Assert.Contains("SummaryScreen(Clone)/Body/Frames/Stats: 3/3", shown);

		LevelInfo saved = S_SaveManager.instance.GetLevelInfo(0, 1);
		Assert.NotNull(saved);
		Assert.Equal(3, saved.miceSurvived);
		Assert.Contains("levelNumber=\"1\"", File.ReadAllText(save));

		// The summary's Continue leads back to the map, where the cog of level 3 has appeared.
		Run("seconds 3", "click LevelGUI/Win/Continue", "seconds 4");
		Assert.Equal("mapa", Application.loadedLevelName);
		Assert.Contains("Label: 3", Run("show"));
	}
}
