// In-level jobs through the host's scenes, frame loop and typed commands, on custom levels played from the custom
// levels menu (or premade ones from the map): bricks from the rail, brick kinds in play, release, hazards, destroy
// and move modes, undo and the pause menu, the new-feature presenter, a lost level and the low-effects scenes.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : HostRun
{
	static string Label(S_BrickButton b) { return Kit.Get<TextMesh>(b, "p_brickQuantityLabel").text; }

	// Picked from the rail with the mouse, the L turns with the right button, goes back to its button on a click outside the
	// field, and dropped over the floor it lands there standing up.
	[Fact]
	public void ABrickPickedFromTheRailWithTheMouseIsRotatedReturnedAndDropped()
	{
		Play("<puzzleBrick shape=\"3\" type=\"0\" quantity=\"2\"/>");
		Run("seconds 2");
		S_BrickButton button = M.brickButtons[0];
		Run(CursorAt(button.transform.position), "frames 2", "mouse 0", Cell(7, 6), "frames 2", "mouse 1");
		Assert.Equal(1, M.BrickInHandScript.p_rotationIndex);
		Run(Cell(7, 12), "frames 2", "mouse 0");
		Assert.False(M.IsBrickInHand());
		Assert.Equal("02", Label(button));
		Run(CursorAt(button.transform.position), "frames 2", "mouse 0", Cell(7, 6), "frames 2", "mouse 1", "frames 2", "mouse 0", "seconds 2");
		Assert.Equal("01", Label(button));
		foreach (Vector2 cell in new[] { new Vector2(7, 3), new Vector2(7, 4), new Vector2(7, 5), new Vector2(8, 3) })
			Assert.IsType<S_BrickTile>(M.GetArrayIndex(cell));
	}

	// Under a ledge four cells high the fall kills; a rubber brick dropped below turns it into a bounce.
	[Fact]
	public void ARubberBrickUnderALedgeBouncesTheMiceThroughToTheCheese()
	{
		Play("<puzzleBrick shape=\"0\" type=\"1\" quantity=\"1\"/>", ledge: 4);
		Run("press Keyboard_Select", "frames 5", Cell(6, 8), "frames 2", "mouse 0", "seconds 2", "press Keyboard_Release", "seconds 16");
		Assert.Contains("SummaryScreen(Clone)/Body/Frames/Stats: 3/3", Run("show"));
	}

	// The release button lets the mice go, the play button then doubles the speed, and the active pause holds them still.
	[Fact]
	public void TheMiceAreReleasedSpedUpAndHeldByTheActivePause()
	{
		Play("");
		Run("press Keyboard_Release", "seconds 2", "click LevelGUI/Tools/Play");
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal("Fast", Kit.Get<UIStateToggleBtn>(M, "p_playSpeedToggle").StateName);
		Run("press Keyboard_ActivePause");
		Vector3[] held = Object.FindObjectsOfType<S_Mouse>().Select(m => m.transform.position).ToArray();
		Run("seconds 2");
		Assert.Equal(held, Object.FindObjectsOfType<S_Mouse>().Select(m => m.transform.position).ToArray());
		Run("click LevelGUI/Tools/ActivePause", "seconds 8");
		Assert.True(M.GetLevelEnded());
		Assert.Equal(3, M.GetMouseCount());
	}

	// On their way the mice take the anima shard and the destroy token and swim across a pool.
	[Fact]
	public void TheMiceCollectAnimaAndADestroyTokenAndSwimAcrossWater()
	{
		Play("<star x=\"4\" y=\"3\"/><destroy x=\"5\" y=\"3\"/>" + Pool(7, 8, "water"), pit: "7,8");
		Assert.Contains("LevelGUI/Tools/DestroyTimes: 01", Run("press Keyboard_Release", "seconds 7", "show"));
		Assert.Contains("SummaryScreen(Clone)/Body/Frames/Stats: 3/3 / 1/1", Run("seconds 11", "show"));
	}

	// A shown anima shard idles on: its colour keeps cycling between gray and black.
	[Fact]
	public void AnIdleShardsColourStaysBetweenGrayAndBlack()
	{
		Play("<star x=\"9\" y=\"6\"/>");
		Run("seconds 7");
		Assert.InRange(Assert.Single(Object.FindObjectsOfType<S_Star>()).animaColor.r, 0f, 0.5f);
	}

	// The cat leaves each reaction as its clip ends: after the show it idles, a shard taken and a mouse fallen into the pit
	// each make it react for a while, then it idles again.
	[Fact]
	public void TheCatReactsToAShardAndADeathAndIdlesAgain()
	{
		Play("<star x=\"4\" y=\"3\"/>", pit: "6,7");
		Assert.Equal(S_Cat.CatState.IDLE, Kit.Get<S_Cat.CatState>(S_Cat.instance(), "p_currentCatState"));
		string states = "";
		Run("press Keyboard_Release");
		for (int i = 0; i < 900; i++)
		{
			Engine.Frame();
			string state = " " + Kit.Get(S_Cat.instance(), "p_currentCatState");
			if (!states.EndsWith(state)) states += state;
		}
		Assert.Equal(" IDLE ANIMA_COLLECTED IDLE MOUSE_DEATH IDLE MOUSE_DEATH IDLE LOOSE", states);
	}

	// Destroy mode takes the brick under the pointer and counts down; move mode (its count at 0) picks up a moving brick.
	[Fact]
	public void DestroyModeRemovesABrickAndMoveModeTakesUpAMovingOne()
	{
		Play("<brick x=\"7\" y=\"3\" shape=\"1\" type=\"0\" rotation=\"0\"/><brick x=\"10\" y=\"3\" shape=\"1\" type=\"5\" rotation=\"0\"/>", destroys: 1);
		Assert.Contains("DestroyTimes: 01", Run("show"));
		Run("click LevelGUI/Tools/Destroy", Cell(7.2f, 3), "frames 2", Cell(7, 3), "frames 2", "mouse 0", "seconds 1");
		Assert.Null(M.GetArrayIndex(7, 3));
		Assert.Contains("DestroyTimes: 00", Run("show"));
		Run("press Keyboard_ModeChange", "frames 2", "press Keyboard_Select", "frames 5");
		Assert.IsType<S_MovingBrick>(M.BrickInHandScript);
		Run(Cell(4, 8), "frames 2", "mouse 0", "seconds 2");
		Assert.IsType<S_MovingBrickTile>(M.GetArrayIndex(4, 3));
		Assert.Null(M.GetArrayIndex(10, 3));
	}

	// Two drops use up the button, a mouse takes the shard; two undos put the mice back on the reel, the shard back and one
	// button of two on the rail. The pause menu stops time, its options are the game's, its Quit leaves for the menu.
	[Fact]
	public void UndoRollsTheLevelBackAndThePauseMenuOffersOptionsAndQuit()
	{
		Play("<star x=\"4\" y=\"3\"/><puzzleBrick shape=\"1\" type=\"0\" quantity=\"2\"/>");
		Run("press Keyboard_Select", "frames 5", Cell(9, 8), "frames 2", "mouse 0", "press Keyboard_Release", "seconds 4");
		Run("press Keyboard_Select", "frames 5", Cell(11, 8), "frames 2", "mouse 0", "seconds 2");
		Assert.Equal(1, M.GetNumberOfCollectedAnima());
		Run("click LevelGUI/Tools/Undo", "frames 5", "click LevelGUI/Tools/Undo", "seconds 2");
		Assert.All(Object.FindObjectsOfType<S_Mouse>(), m => Assert.Equal(S_Mouse.MouseState.ON_REEL, m.GetCurrentState()));
		Assert.Equal(3, M.GetMouseCount());
		Assert.Equal(0, M.GetNumberOfCollectedAnima());
		Assert.Single(Object.FindObjectsOfType<S_Star>());
		Assert.False(M.IsActiveArrayContainingBricks());
		Assert.Equal("02", Kit.Get<TextMesh>(Assert.Single(M.brickButtons), "p_brickQuantityLabel").text);

		Assert.Contains("LevelGUI/PauseMenu/Resume: Resume", Run("press Keyboard_Escape", "frames 3", "show"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("LevelGUI/Options/Language: English", Run("click LevelGUI/PauseMenu/Options", "show"));
		Run("click LevelGUI/Options/Tutorials", "click LevelGUI/Options/Back", "click LevelGUI/PauseMenu/Quit", "seconds 4");
		Assert.True(S_Settings.Instance.tutorialsDisabled);
		Assert.Contains("<tutorialsDisabled>True", File.ReadAllText(S_Settings.Instance.filePath));
		Assert.Equal("menu", Application.loadedLevelName);
	}

	// The first level of the second lab presents the moving brick: picked up, its card shows and the stat rises; OK dismisses it.
	// With the mouse; then, the level repeated, with the keyboard: Select picks it up, an arrow hands the card to the keyboard
	// (the mouse moved last) and Select presses OK, to which the cursor was sent, in the GUI camera's view.
	[Fact]
	public void TheNewFeatureIsPickedUpShownAndDismissed()
	{
		PlayPremade(20, 1, 0);
		Assert.Equal("universalLevel2", Application.loadedLevelName);
		S_BrickPresenter presenter = M.p_newFeaturePresenter.GetComponent<S_BrickPresenter>();
		Assert.Contains("Moving brick", Run(CursorAt(presenter.transform.position), "frames 2", "mouse 0", "seconds 7", "show"));
		Assert.Equal(1, S_StatsManager.instance().GetStat(S_StatsManager.StatTypes.FEATURES_UNLOCKED));
		Assert.Equal(0.5f, M.GetBrickCamera().WorldToViewportPoint(presenter.transform.position).y, 3);
		Run(CursorAt(S_GUIManager.instance().guiCamera, presenter.okButtonTransform.position), "frames 2", "mouse 0", "seconds 2");
		Assert.True(presenter == null);
		Assert.Equal(S_ButtonMapping.MappingType.GAME, S_InputManager.instance().currentMappingType);

		Run("click LevelGUI/Tools/Repeat", "seconds 4");
		presenter = M.p_newFeaturePresenter.GetComponent<S_BrickPresenter>();
		Assert.Contains("Moving brick", Run("press Keyboard_Select", "seconds 7", "axis Keyboard_MenuMove_Horizontal 1", "frames 2", "axis Keyboard_MenuMove_Horizontal 0", "show"));
		Assert.True(new Rect(0, 0, 1, 1).Contains(S_GUIManager.instance().guiCamera.WorldToViewportPoint(presenter.okButtonTransform.position)));
		Run("press Keyboard_Select", "seconds 2");
		Assert.True(presenter == null);
		Assert.Equal(S_ButtonMapping.MappingType.GAME, S_InputManager.instance().currentMappingType);
	}

	// Released without a brick over the pit of level 2, every mouse falls to its death: the game-over panel, nothing saved.
	[Fact]
	public void WhenAllMiceDieTheGameOverPanelShowsAndNoResultIsSaved()
	{
		PlayPremade(1, 0, 1);
		Assert.Equal(1, S_LevelLoader.instance().GetLevelNumber());
		Assert.Contains("LevelGUI/GameOver/Quit: Quit level", Run("press Keyboard_Release", "seconds 16", "show"));
		Assert.Null(S_SaveManager.instance.GetLevelInfo(0, 1));
		Assert.DoesNotContain("levelNumber=\"1\"", File.ReadAllText(SavePath));
	}

	// With the launcher's effects off the level loads its _Low scene, whose active pause shows its plane.
	[Fact]
	public void WithoutEffectsTheLowSceneIsPlayed()
	{
		Run("click Loader/Effects/Left");
		Play("");
		Assert.Equal("universalLevel1_Low", Application.loadedLevelName);
		Assert.Null(Engine.Find("Level/PostProcess/ActivePausePlane"));
		Run("press Keyboard_ActivePause");
		Assert.NotNull(Engine.Find("Level/PostProcess/ActivePausePlane"));
	}
}
