// The rules, branches and error paths the in-level jobs rest on, by part, on custom levels played through the host's
// scenes and typed commands: the grid and the rail, falls, liquids and rats, the brick kinds, destroy and undo, the end.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayRuleTests : HostRun
{
	const string O = "<puzzleBrick shape=\"1\" type=\"{0}\" quantity=\"{1}\"/>";

	static string Brick(int x, int y, int type, int shape = 1) { return "<brick x=\"" + x + "\" y=\"" + y + "\" shape=\"" + shape + "\" type=\"" + type + "\" rotation=\"0\"/>"; }

	// The first brick of the rail dropped with its main tile on a cell.
	static void Drop(int x, int y = 8) { Run("press Keyboard_Select", "frames 5", Cell(x, y), "frames 2", "mouse 0", "seconds 1"); }

	static void Destroy(int x, int y) { Run("click LevelGUI/Tools/Destroy", Cell(x + 0.2f, y), "frames 2", Cell(x, y), "frames 2", "mouse 0", "seconds 1"); }

	// ---- The grid and the rail

	// An I brick over a placed one stays in hand; with its end past the field's right edge a click hands it back to its button.
	[Fact]
	public void ABrickStaysInHandOverAnOccupiedCellAndGoesBackFromOutsideTheField()
	{
		Play(Brick(7, 3, 0) + "<puzzleBrick shape=\"0\" type=\"0\" quantity=\"1\"/>");
		Run("press Keyboard_Select", "frames 5", Cell(7, 3), "frames 2", "mouse 0");
		Assert.True(M.IsBrickInHand());
		Run(Cell(14, 6), "frames 2", "mouse 0", "seconds 1");
		Assert.False(M.IsBrickInHand());
		Assert.Equal(1, M.brickButtons.Single().brickQuantity);
		Assert.Null(M.GetArrayIndex(13, 3));
	}

	// Of two stacked bricks the lower is destroyed: the upper falls into its place.
	[Fact]
	public void ABrickFallsWhenTheBrickUnderItIsDestroyed()
	{
		Play(Brick(7, 3, 0) + Brick(7, 5, 0), destroys: 1);
		Destroy(7, 3);
		Assert.Equal(new Vector2(7, 3), ((S_BrickTile)M.GetArrayIndex(7, 3)).GetBrick().GetMainTileIndex());
		Assert.Null(M.GetArrayIndex(7, 5));
	}

	// With seven buttons (two out of view on the left) a drag to the right along the rail brings one more into view.
	[Fact]
	public void ADragAlongALongRailScrollsItByOneButton()
	{
		Play(string.Concat(Enumerable.Range(0, 7).Select(s => "<puzzleBrick shape=\"" + s + "\" type=\"0\" quantity=\"1\"/>")));
		float before = M.brickButtons[0].transform.position.x;
		Run("seconds 2", CursorAt(new Vector3(-2.1f, 8, 0)), "frames 2", CursorAt(new Vector3(-2, 8, 0)), "frames 2");
		Engine.SetMouseButton(0, true);
		Engine.SetButton("Mouse_Select", true);
		Run("frames 2", CursorAt(new Vector3(4, 8, 0)), "frames 2");
		Engine.SetMouseButton(0, false);
		Engine.SetButton("Mouse_Select", false);
		Run("seconds 1");
		Assert.Equal(before + 4, M.brickButtons[0].transform.position.x, 3);
	}

	// ---- Falls, liquids and rats

	// From a ledge two cells high the mice jump down and walk on; from three cells high the fall kills them.
	[Fact]
	public void AFallAsHighAsTheKillHeightIsSurvivedAndOneCellMoreKills()
	{
		Play("", ledge: 2);
		Run("press Keyboard_Release", "seconds 12");
		Assert.Equal(3, M.GetMouseCount());
		Program.Start(null);
		Play("", ledge: 3);
		Run("press Keyboard_Release", "seconds 12");
		Assert.Equal(0, M.GetMouseCount());
		Assert.True(M.GetLevelEnded());
	}

	// One mouse in a pool walled at its far end swims back and forth and drowns after five seconds in the water.
	[Fact]
	public void AMouseDrownsAfterItsTimeInWater()
	{
		string pool = string.Concat(Enumerable.Range(5, 7).Select(x => "<waterElement x=\"" + x + "\" y=\"2\"/><solidElement x=\"" + x + "\" y=\"0\"/><solidElement x=\"" + x + "\" y=\"1\"/>"));
		Play(pool + "<solidElement x=\"12\" y=\"3\"/><solidElement x=\"12\" y=\"4\"/>", pit: "5,6,7,8,9,10,11", mice: 1);
		Run("press Keyboard_Release", "seconds 6");
		Assert.True(M.GetMouseList().Single().GetIsUnderWater());
		Run("seconds 2");
		Assert.Empty(M.GetMouseList());
	}

	// A voltage brick dropped into a pool electrocutes the mouse swimming there; destroyed at once (in the active pause), it
	// leaves the water safe for the others.
	[Fact]
	public void ElectricWaterKillsUntilTheVoltageBrickInItIsDestroyed()
	{
		Play(Pool(6, 7, "water") + string.Format(O, 4, 1), destroys: 1, pit: "6,7");
		Run("press Keyboard_Release");
		Until(() => M.GetMouseList().Any(m => m.GetIsUnderWater()));
		S_Mouse swimmer = M.GetMouseList().First(m => m.GetIsUnderWater());
		Run("press Keyboard_Select", "frames 5", Cell(6, 0), "frames 2", "mouse 0", "press Keyboard_ActivePause");
		Assert.Equal(S_Mouse.MouseState.ELECTROCUTE_FALL, swimmer.GetCurrentState());
		Destroy(6, 0);
		Run("press Keyboard_ActivePause", "seconds 14");
		Assert.True(swimmer == null);
		Assert.True(M.GetLevelEnded());
		Assert.Equal(2, M.GetMouseCount());
	}

	// A voltage brick lying across two pools that do not touch each other charges both.
	[Fact]
	public void AVoltageBrickAcrossTwoPoolsChargesBoth()
	{
		string walls = "<solidElement x=\"7\" y=\"0\"/><solidElement x=\"7\" y=\"1\"/><solidElement x=\"8\" y=\"0\"/><solidElement x=\"8\" y=\"1\"/>";
		Play(Pool(6, 6, "water") + Pool(9, 9, "water") + walls + Brick(7, 2, 4, 0), pit: "6,7,8,9");
		Assert.True(M.GetLiquidElement(new Vector2(6, 0)).GetIsElectric());
		Assert.True(M.GetLiquidElement(new Vector2(9, 0)).GetIsElectric());
	}

	// A brick dropped into an acid pool dissolves after the tiles' durability; the mouse that jumps in dies.
	[Fact]
	public void AcidKillsTheMouseThatEntersItAndDissolvesABrickInIt()
	{
		Play(Pool(6, 7, "acid") + string.Format(O, 0, 1), pit: "6,7", mice: 1);
		Drop(6);
		Run("seconds 1");
		Assert.NotNull(M.GetArrayIndex(6, 0));
		Run("press Keyboard_Release", "seconds 4");
		Assert.Null(M.GetArrayIndex(6, 0));
		Assert.Empty(M.GetMouseList());
	}

	// A voltage brick in its way electrocutes a mouse that touches its side.
	[Fact]
	public void AMouseWalkingIntoAVoltageBrickIsElectrocuted()
	{
		Play(Brick(7, 3, 4), mice: 1);
		Run("press Keyboard_Release", "seconds 3.5");
		Assert.Equal(S_Mouse.MouseState.ELECTROCUTE_TOUCH, M.GetMouseList().Single().GetCurrentState());
		Run("seconds 1");
		Assert.Empty(M.GetMouseList());
	}

	// A rat walking towards the mouse kills it where they meet, and lives on.
	[Fact]
	public void ARatKillsTheMouseItMeets()
	{
		Play("<rat x=\"9\" y=\"3\"/>", mice: 1);
		Run("press Keyboard_Release", "seconds 6");
		Assert.Empty(M.GetMouseList());
		Assert.Single(Object.FindObjectsOfType<S_Rat>());
	}

	// ---- Brick kinds

	// Each mouse crossing a crumbling bridge cracks its tiles once; it breaks after the third.
	[Fact]
	public void ACrumblingBridgeBreaksOnlyAfterTheThirdMouse()
	{
		string pitFloor = string.Concat(Enumerable.Range(6, 4).Select(x => "<solidElement x=\"" + x + "\" y=\"0\"/><solidElement x=\"" + x + "\" y=\"1\"/>"));
		Play(pitFloor + Brick(7, 2, 2, 0), pit: "6,7,8,9");
		Run("press Keyboard_Release");
		Until(() => M.GetMouseList().Any(m => m.GetIndexPosition().x == 11));
		Assert.Equal(1, ((S_CrumblingBrickTile)M.GetArrayIndex(9, 2)).currentTouchCount);
		Run("seconds 6");
		Assert.True(M.GetLevelEnded());
		Assert.Null(M.GetArrayIndex(9, 2));
	}

	// A dropped exploding brick goes off after three seconds: the mice on the reel beside it die, bricks in reach break but
	// an indestructible one; one placed with the level never goes off.
	[Fact]
	public void ADroppedExplodingBrickGoesOffAndSparesIndestructibleBricks()
	{
		Play(Brick(10, 3, 3) + Brick(3, 3, 6) + Brick(3, 5, 0) + "<puzzleBrick shape=\"0\" type=\"3\" quantity=\"1\"/>");
		Run("press Keyboard_Select", "frames 5", "press Keyboard_Rotate", "frames 2", Cell(2, 8), "frames 2", "mouse 0", "seconds 2");
		Assert.Equal(3, M.GetMouseCount());
		Run("seconds 5");
		Assert.Equal(0, M.GetMouseCount());
		Assert.Null(M.GetArrayIndex(2, 3));
		Assert.Null(M.GetArrayIndex(3, 5));
		Assert.NotNull(M.GetArrayIndex(4, 5));
		Assert.NotNull(M.GetArrayIndex(3, 3));
		Assert.NotNull(M.GetArrayIndex(10, 3));
	}

	// A moving brick cannot be taken up again at once; later it can, and an undo puts it back where it was.
	[Fact]
	public void AMovingBrickIsLockedJustAfterItsDropAndAnUndoPutsItBack()
	{
		Play(string.Format(O, 5, 1));
		Run("press Keyboard_Select", "frames 5", Cell(7, 3), "frames 2", "mouse 0", "frames 1", "mouse 0");
		Assert.False(M.IsBrickInHand());
		Run("seconds 1", "mouse 0", Cell(11, 3), "frames 2", "mouse 0", "seconds 1");
		Assert.Null(M.GetArrayIndex(7, 3));
		Assert.IsType<S_MovingBrickTile>(M.GetArrayIndex(11, 3));
		Run("press Keyboard_Undo", "frames 2");
		Assert.True(M.IsBrickInHand());
		Run("press Keyboard_Undo", "seconds 1");
		Assert.IsType<S_MovingBrickTile>(M.GetArrayIndex(7, 3));
		Assert.Null(M.GetArrayIndex(11, 3));
	}

	// ---- Destroy, undo, pause and the end

	// The one destroy used, the Destroy button does nothing; an undo brings the brick and the count back.
	[Fact]
	public void WithNoDestroysLeftDestroyModeStaysOffAndAnUndoGivesTheDestroyBack()
	{
		Play(Brick(7, 3, 0), destroys: 1);
		Destroy(7, 3);
		Run("click LevelGUI/Tools/Destroy");
		Assert.False(M.GetDestroyMode());
		Assert.Contains("LevelGUI/Tools/DestroyTimes: 01", Run("click LevelGUI/Tools/Undo", "frames 2", "show"));
		Assert.NotNull(M.GetArrayIndex(7, 3));
	}

	// The pause menu stops time; resuming gives back the fast-forward speed it found.
	[Fact]
	public void ThePauseMenuStopsTimeAndResumesAtTheFastForwardSpeed()
	{
		Play("");
		Run("press Keyboard_Release", "press Keyboard_Release", "press Keyboard_Escape", "frames 2");
		Assert.Equal(0f, Time.timeScale);
		Run("click LevelGUI/PauseMenu/Resume");
		Assert.Equal(2f, Time.timeScale);
	}

	// Two mice fall into the pit; a brick dropped into it then lets the third through, and the level is won.
	[Fact]
	public void TheLevelIsWonWithOneMouseOfThree()
	{
		Play(string.Format(O, 0, 1), pit: "6,7");
		Run("press Keyboard_Release");
		Until(() => M.GetMouseCount() == 1);
		Drop(6, 0);
		Assert.Contains("SummaryScreen(Clone)/Body/Frames/Stats: 1/3", Run("seconds 10", "show"));
	}

	// A brick dropped and undone counts for nothing; the one that stays, turned twice, reaches the save's stats when the level ends.
	[Fact]
	public void TheLevelsStatsReachTheSaveWhenItEndsLessWhatAnUndoTookBack()
	{
		Play(string.Format(O, 0, 2), pit: "6,7");
		Drop(10);
		Run("press Keyboard_Undo", "seconds 2", "press Keyboard_Select", "frames 5", "press Keyboard_Rotate", "press Keyboard_Rotate", Cell(7, 8), "frames 2", "mouse 0");
		Run("seconds 2", "press Keyboard_Release", "seconds 15");
		string save = File.ReadAllText(SavePath);
		Assert.Contains("<BRICKS_BUILDED count=\"1\" />", save);
		Assert.Contains("<BRICKS_ROTATED count=\"2\" />", save);
	}

	// A level wider than the view shows the minimap and its camera moves with the map buttons; a 15-wide one shows none.
	[Fact]
	public void OnlyAWideLevelShowsTheMiniMapAndScrolls()
	{
		Play("<star x=\"18\" y=\"3\"/>", width: 25);
		Assert.Equal(5, Engine.Find("LevelGUI/MiniMap").transform.childCount - 1);   // the highlight, then 3 mice, the shard and the cheese
		Run("axis Keyboard_MapMove_Horizontal 1", "seconds 2", "axis Keyboard_MapMove_Horizontal 0");
		Assert.Equal(M.GetCameraEndXPosition(), M.GetBrickCameraTransform().position.x, 3);
		Program.Start(null);
		Play("");
		Assert.Null(Engine.Find("LevelGUI/MiniMap"));
	}
}
