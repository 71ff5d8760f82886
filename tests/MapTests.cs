// The world map's labs and blueprints, the level music, the cursor with keyboard navigation, tooltips and the FPS counter,
// through the host's scenes and typed commands.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : HostRun
{
	// A save with these levels of lab 1 finished: (level, anima collected, mice, anima in the level) each.
	static void Save(params int[][] levels)
	{
		string xml = string.Concat(levels.Select(l => "<level worldNumber=\"0\" levelNumber=\"" + l[0] + "\" animaCollected=\"" + l[1]
			+ "\" miceNumber=\"" + l[2] + "\" maximumAnima=\"" + l[3] + "\" />"));
		File.WriteAllText(SavePath, "<save><puzzle>" + xml + "</puzzle><stats /><version versionNumber=\"4\" /></save>");
		ToMenu();
		Run("click " + Menu + "Main/Play", "seconds 3");
	}

	static S_MapManager Map { get { return S_MapManager.instance(); } }

	// Runs a quarter second at a time until what holds (30 seconds at most); whether it does.
	static bool Soon(System.Func<bool> what)
	{
		for (int i = 0; i < 120 && !what(); i++) Run("frames 15");
		return what();
	}

	static Camera Gui { get { return S_GUIManager.instance().guiCamera; } }

	static Vector2 OnScreen(string path) { return Gui.WorldToScreenPoint(Engine.Find(path).transform.position); }

	// Lab 1 finished but for level 2: the next lab stays shut and the cogs show their ranks. Level 2 won (the rail's square in
	// its pit) plays its song's puzzle part, the arcade part after the release and the success jingle; the map its Continue returns to
	// plays the new-lab video and opens at lab 2. Previous lab and the keyboard past the last cog move between the labs; the
	// menu plays its theme again.
	[Fact]
	public void WinningTheLastLevelOfALabPlaysTheNewLabVideoAndOpensTheNextLab()
	{
		Save(Enumerable.Range(0, 20).Where(l => l != 1).Select(l => new[] { l, l == 3 ? 0 : 1, l == 4 ? 1 : 3, 1 }).ToArray());
		Run("click MapGUI/NextWorld", "seconds 2");
		Assert.Equal(0, Map.currentWorldIndex);
		S_Cog[] cogs = Map.worldMaps[0].spawnedCogs.ToArray();
		Assert.Equal(new[] { S_Cog.CogType.GOLD, S_Cog.CogType.NEW, S_Cog.CogType.GOLD, S_Cog.CogType.SILVER, S_Cog.CogType.BROWN },
			cogs.Take(5).Select(c => c.cogType));

		Run(CursorAt(Map.mainCamera, SceneMap.CogPosition(1)), "frames 2", "mouse 0", "seconds 4");
		Assert.True(S_MusicController.instance().IsPlayingPuzzleMusic());
		Run("press Keyboard_Select", "frames 5", Cell(6, 8), "frames 2", "mouse 0", "seconds 2", "click Reel(Clone)", "seconds 2");
		Assert.True(S_MusicController.instance().IsPlayingArcadeMusic());
		Assert.True(Soon(() => Run("tree").Contains("Success [AudioSource")));
		Run("seconds 5", "click LevelGUI/Win/Continue");

		Assert.True(Soon(() => Application.loadedLevelName == "videoPlayer_ffmpeg"));
		Assert.Equal(S_VideoManager.VideoType.NEW_WORLD, S_VideoManager.instance().GetCurrentVideoType());
		Assert.True(Soon(() => Application.loadedLevelName == "mapa"));
		Run("seconds 1");
		Assert.Equal(1, Map.currentWorldIndex);
		Assert.Equal(S_Cog.CogType.NEW, Assert.Single(Map.worldMaps[1].spawnedCogs).cogType);

		Run("click MapGUI/PreviousWorld", "seconds 2");
		Assert.Equal(0, Map.currentWorldIndex);
		Run("axis Keyboard_MenuMove_Horizontal 1", "frames 1", "axis Keyboard_MenuMove_Horizontal 0", "seconds 2");
		Assert.Equal(1, Map.currentWorldIndex);
		Run("click MapGUI/Back", "seconds 4");
		Assert.True(AudioController.IsPlaying("MainTheme"));
	}

	// Lab 1's first feature opens after its 5th level, the second after its 10th: the card shows the first's localised title
	// and description, "Locked" for the second; a key or the Close button closes it.
	[Fact]
	public void AMapFeatureShowsItsBlueprintOnceItsLevelIsFinished()
	{
		Save(Enumerable.Range(0, 5).Select(l => new[] { l, 0, 3, 0 }).ToArray());
		string shown = Run("cursor 100 100", "frames 2", "click Map/World1/Feature1", "show");
		Assert.Contains("MapGUI/BluePrint/Title: Anima shard", shown);
		Assert.Contains("MapGUI/BluePrint/Description: Mice that walk through a shard collect it.", shown);
		Assert.DoesNotContain("BluePrint/Title", Run("key Space", "frames 2", "show"));
		Assert.Contains("MapGUI/BluePrint/Title: Locked", Run("click Map/World1/Feature2", "show"));
		Assert.DoesNotContain("BluePrint/Title", Run("click MapGUI/BluePrint/Close", "show"));
	}

	// A feature the pointer entered while the keyboard drove the map keeps its size when the mouse then leaves it.
	[Fact]
	public void AFeatureEnteredUnderTheKeyboardKeepsItsSizeWhenTheMouseLeaves()
	{
		Save(new[] { 0, 0, 3, 0 });
		Transform feature = Engine.Find("Map/World1/Feature1/Feature").transform;
		Vector3 scale = feature.localScale;
		Run("axis Keyboard_MenuMove_Horizontal 1", "frames 1", "axis Keyboard_MenuMove_Horizontal 0", "frames 2");
		Run(CursorAt(Map.mainCamera, Engine.Find("Map/World1/Feature1").transform.position), "frames 3", "cursor 960 540", "frames 3");
		Assert.Equal(scale, feature.localScale);
	}

	// The cursor follows the mouse; a tooltip shows while it rests on an open video and goes when it leaves. An arrow sends the
	// cursor to the next button of the main menu, where Select presses it; with tooltips off in the options none shows.
	[Fact]
	public void TheCursorFollowsTheMouseAndTheKeyboardAndTooltipsFollowTheOption()
	{
		Assert.Contains("GUI: 60.00 FPS", ToMenu());
		Run("click " + Menu + "Main/Videos", "frames 2");
		string toVideo = CursorAt(Gui, Engine.Find(Menu + "Videos/Video0").transform.position);
		string over = Run(toVideo, "frames 2", "show");
		Assert.Equal(OnScreen(Menu + "Videos/Video0"), (Vector2)S_CursorManager.instance().GetCursorScreenPos());
		Assert.Contains("TooltipManager/Panel/Label: Click to watch.", over);
		Assert.DoesNotContain("TooltipManager", Run("cursor 960 100", "frames 2", "show"));

		Run("click " + Menu + "Videos/Back", "frames 2", "axis Keyboard_MenuMove_Vertical -1", "frames 1", "axis Keyboard_MenuMove_Vertical 0", "frames 2");
		Assert.Equal(OnScreen(Menu + "Main/Options"), (Vector2)S_CursorManager.instance().GetCursorScreenPos());
		Assert.Contains(Menu + "Options/Title: Options", Run("press Keyboard_Select", "frames 2", "show"));
		Run("click " + Menu + "Options/Tooltips", "click " + Menu + "Options/Back", "click " + Menu + "Main/Videos", "frames 2");
		Assert.DoesNotContain("TooltipManager", Run(toVideo, "frames 2", "show"));
	}
}
