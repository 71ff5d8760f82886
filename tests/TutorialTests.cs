// The start tutorial of world 1 level 1, played as a new player meets it: its bubbles follow the player's steps
// (the cheese, the reel, the square brick into the hollow at columns 8 and 9) to the won level.
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : HostRun
{
	// Runs frames until the screen shows text (at most 20 s) and returns what it shows.
	static string WaitFor(string text)
	{
		for (int i = 0; i < 1200 && !Commands.Show().Contains(text); i++) Commands.Run("frames 1");
		string shown = Commands.Show();
		Assert.Contains(text, shown);
		return shown;
	}

	static string Bubble(int i) { return "TutorialStart(Clone)/Projector/Body/Bubbles/Bubble" + i + ": "; }

	[Fact]
	public void TheStartTutorialFollowsThePlayerToTheWonFirstLevel()
	{
		// A new player: the first cog on the map shows the intro, then the first level with its start tutorial; the tools wait.
		PlayPremade(0, 0, 0);
		Run("click GUICamera/VideoPlayer/Skip", "seconds 3");
		Assert.Equal("universalLevel1", Application.loadedLevelName);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<S_TutorialStart>());
		Assert.Contains("Frame0: Welcome to the lab!", Run("show"));
		Assert.Null(Engine.Find("LevelGUI/Tools"));

		// The machine, the cheese shown coming out (the tools come back), then the play button: the reel.
		WaitFor(Bubble(1) + "The mice want the cheese");
		Assert.Contains("LevelGUI/Tools/Undo", WaitFor(Bubble(2) + "When the cheese comes out"));
		WaitFor(Bubble(3) + "Click the reel");
		Run(CursorAt(Engine.Find("Reel(Clone)").transform.position), "frames 2", "mouse 0");
		Assert.Contains(Bubble(4) + "Off they go!", Run("frames 2", "show"));

		// The mice pace before the high step; 8 s later the square brick comes: take it once on its place, then drop it
		// over the hollow when no mouse is in the way.
		WaitFor(Bubble(5) + "Click the square brick");
		S_Brick_Manager manager = S_Brick_Manager.instance();
		Run("seconds 2");
		Run(CursorAt(Engine.Find("Level/MainCamera/BrickCamera/Rail/RailButton_NORMAL_1(Clone)").transform.position), "mouse 0");
		Assert.True(manager.IsBrickInHand());
		Assert.Contains(Bubble(6) + "Move it over the hollow", Run("frames 2", "show"));
		Run(CursorAt(manager.CalculateBrickPosition(new Vector2(8, 8), null)), "frames 2");
		for (int i = 0; i < 1200 && manager.GetMouseList().Any(m => m.GetIndexPosition().x > 5); i++) Run("frames 1");
		Run("mouse 0", "seconds 1");
		Assert.IsType<S_BrickTile>(manager.GetArrayIndex(8, 2));
		Assert.IsType<S_BrickTile>(manager.GetArrayIndex(9, 3));

		// Placed right: the projector flies away with no bubble; the mice climb the stair to the cheese.
		string shown = Run("seconds 2", "show");
		Assert.DoesNotContain("Bubbles/", shown);
		Assert.True(UnityEngine.Object.FindObjectsOfType<S_TutorialStart>().Single().GetComponentInChildren<S_TutorialProjector>().transform.position.x > 20);
		Run("seconds 15");
		Assert.True(manager.GetLevelEnded());
		Assert.Equal(3, manager.GetMouseList().Count(m => m.IsInCheese()));
		Assert.Contains("SummaryScreen(Clone)/Body/Frames/Stats: 3/3", Run("seconds 3", "show"));
	}
}
