// Menu-side jobs through the host's scenes and typed commands: achievements, leaderboards, videos, credits, custom
// levels, the loading tip, the extras folder, quit, and each build's start.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : HostRun
{
	// The pointer rests on the object at path; then the texts on screen.
	static string Hover(string path)
	{
		Vector3 p = S_GUICamera_MouseCraft.instance().orthoCamera.WorldToScreenPoint(Engine.Find(path).transform.position);
		return Run(string.Format(CultureInfo.InvariantCulture, "cursor {0} {1}", p.x, p.y), "frames 2", "show");
	}

	// A custom level file with this mode and lab, no preview.
	static void WriteLevel(string name, string mode, string lab = "1")
	{
		WriteLevelFile(name, "<level mode=\"" + mode + "\" labnumber=\"" + lab + "\"><width value=\"15\"/><mice number=\"3\"/><destroyTimes value=\"0\"/></level>");
	}

	[Fact]
	public void AWonLevelPopsItsAchievementUpAndTheViewListsItCompleted()
	{
		// Level 2 won as in the level job (the square brick into the pit at columns 6 and 7): the first level the stats count.
		PlayPremade(1, 0, 1);
		Run("press Keyboard_Select", "frames 5", Cell(6, 8), "frames 2", "mouse 0", "seconds 2", "click Reel(Clone)", "seconds 15");
		Assert.Contains("AchievementPopUp/Name: First steps", Run("show"));
		Run("seconds 3", "click LevelGUI/Win/Continue", "seconds 4", "click MapGUI/Back", "seconds 4", "click " + Menu + "Main/Achievements", "frames 2");
		Assert.Contains("LevelLoader/Tooltip/Label: First steps : completed", Hover(Menu + "Achievements/Slot0"));
	}

	// Two achievements completed at once (the 20th level also counts as the first) pop up one after the other.
	[Fact]
	public void AchievementsCompletedTogetherPopUpInTurn()
	{
		ToMenu();
		S_StatsManager.instance().SetStat(S_StatsManager.StatTypes.ANIMA_SHARDS, 50, false, true);
		Run("seconds 3");
		S_StatsManager.instance().SetStat(S_StatsManager.StatTypes.LEVELS_COMPLETED, 20, false, true);
		Assert.Contains("AchievementPopUp/Name: First steps", Run("frames 2", "show"));
		Assert.Contains("AchievementPopUp/Name: Lab assistant", Run("seconds 3", "show"));
	}

	// Paged to the last page (no Down there) and reopened, the view pages down again.
	[Fact]
	public void TheAchievementsViewReopensWithItsDownButton()
	{
		ToMenu();
		Run("click " + Menu + "Main/Achievements", "frames 2");
		for (int i = 0; i < 3; i++) Run("click " + Menu + "Achievements/Down");
		Assert.DoesNotContain("Achievements/Down:", Run("show"));
		Assert.Contains(Menu + "Achievements/Down: Down", Run("click " + Menu + "Achievements/Back", "frames 2", "click " + Menu + "Main/Achievements", "frames 2", "show"));
	}

	[Fact]
	public void LeaderboardsPageThroughTheBoardsOfEachType()
	{
		File.WriteAllLines(SavePath.Replace("save.xml", "leaderboards.txt"), Enumerable.Range(1, 11).Select(i => "ANIMA_SHARDS\tp" + i + "\t" + (100 + i)));
		ToMenu();
		S_StatsManager.instance().SetStat(S_StatsManager.StatTypes.ANIMA_SHARDS, 7, true, true);
		string me = LeaderboardService.UserName;
		string around = Run("click " + Menu + "Main/Leaderboards", "frames 3", "show");
		Assert.Contains("Type: Around you", around);
		Assert.Contains("Entries/Row0: 12. " + me, around);
		string global = Run("click " + Menu + "Leaderboards/Right", "frames 3", "show");
		Assert.Contains("Type: Global", global);
		Assert.Contains("Entries/Row0: 1. p11", global);
		Assert.Contains("Leaderboards/Down: Down", global);
		string second = Run("click " + Menu + "Leaderboards/Down", "frames 3", "show");
		Assert.Contains("Entries/Row1: 12. " + me, second);
		Assert.DoesNotContain("Row2:", second);
		Assert.DoesNotContain("Leaderboards/Down:", second);
		Assert.Contains("Type: Friends", Run("click " + Menu + "Leaderboards/Right", "frames 3", "show"));
		Assert.Contains(Menu + "Main/Leaderboards: Leaderboards", Run("click " + Menu + "Leaderboards/Back", "show"));
	}

	[Fact]
	public void AVideoButtonPlaysTheVideoSceneAndReturnsToTheMenu()
	{
		ToMenu();
		Run("click " + Menu + "Main/Videos", "frames 2", "click " + Menu + "Videos/Video1", "seconds 2");
		Assert.Equal("videoPlayer_ffmpeg", Application.loadedLevelName);
		string shown = Run("click GUICamera/VideoPlayer/Skip", "seconds 4", "show");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Contains(Menu + "Main/Videos: Videos", shown);
	}

	[Fact]
	public void CreditsPageForwardAndBack()
	{
		ToMenu();
		string first = Run("click " + Menu + "Main/Credits", "frames 2", "show");
		Assert.Contains("TeamLabel(Clone): Design", first);
		string second = Run("click " + Menu + "Credits/Next", "show");
		Assert.Contains("TeamLabel(Clone): Production", second);
		Assert.DoesNotContain("Credits/Next:", second);
		Assert.Contains("TeamLabel(Clone): Design", Run("click " + Menu + "Credits/Previous", "show"));
	}

	[Fact]
	public void CustomLevelsAreFilteredDeletedAfterConfirmingAndSubmittedToTheFileBrowser()
	{
		WriteLevel("Alpha", "puzzle");
		WriteLevel("Beta", "arcade");
		string output = Host(null, "click Loader/Launch", "key Space", "seconds 4", "click " + Menu + "Main/Editor", "frames 2",
			"click " + Menu + "Editor/Arcade", "show", "click " + Menu + "Editor/Puzzle", "show", "click " + Menu + "Editor/Buttons/Share",
			"click " + Menu + "Editor/Buttons/Delete", "seconds 1", "click " + Menu + "Editor/DeleteConfirm/Yes", "seconds 1", "show");
		string[] shows = output.Split("texts on screen");
		Assert.Contains(": Beta", shows[1]);
		Assert.DoesNotContain(": Alpha", shows[1]);
		Assert.Contains(": Alpha", shows[2]);
		Assert.DoesNotContain(": Beta", shows[2]);
		Assert.Matches(@"\[file browser\] explorer.exe /select,.*level_Alpha\.mcl", output);
		Assert.DoesNotContain(": Alpha", shows[3]);
		Assert.Equal(new[] { "level_Beta.mcl" }, Directory.GetFiles(S_Settings.Instance.GetLevelEditorPath()).Select(Path.GetFileName));
	}

	// A mouse click on the SFX slider (400 pixels around screen point (1060, 790)) sets the volume; the panel still takes the
	// mouse, whose next click, on Back at (960, 240), returns to the main menu.
	[Fact]
	public void AfterAMouseClickOnAVolumeSliderTheMouseStillClicksBack()
	{
		ToMenu();
		string shown = Run("click " + Menu + "Main/Options", "frames 2", "cursor 1060 790", "frames 2", "mouse 0", "cursor 960 240", "frames 2", "mouse 0", "frames 2", "show");
		Assert.Equal(0.5f, float.Parse(Setting("sfxVolume")), 3);
		Assert.Contains(Menu + "Main/Play: Play", shown);
	}

	// Polish with a larger font, its own menu font with wider lines, and an input image in a label: switched to and back
	// in the options, the label's size, line spacing and image materials follow the language each time.
	[Fact]
	public void ALanguagesFontSettingsHoldAcrossLanguageSwitches()
	{
		S_Locals locals = S_Locals.instance;
		locals.langaugeFontModificator = new[] { 1f, 1.25f };
		locals.overrideFontStyle = new[] { false, true };
		locals.fontStyleOverrides.Add(new FontStyleOverride("pl", S_Locals.TextType.MENU, 1.5f, new Font("Polish"), new Material("Polish")));
		foreach (string language in locals.languageKeys) locals.p_languages[language]["optionsLanguage"] += " #Q#Keyboard|SELECT!Q!";
		ToMenu();
		Run("click " + Menu + "Main/Options", "frames 2");
		TextMesh label = Engine.Find(Menu + "Options/LanguageTitle").GetComponent<TextMesh>();
		float size = label.characterSize;
		Run("click " + Menu + "Options/LanguageRight", "frames 3", "click " + Menu + "Options/LanguageLeft", "frames 3", "click " + Menu + "Options/LanguageRight", "frames 3");
		Assert.Equal(size * 1.25f, label.characterSize, 4);
		Assert.Equal(1.5f, label.lineSpacing, 4);
		Assert.Equal(2, label.renderer.materials.Length);
		Run("click " + Menu + "Options/LanguageLeft", "frames 3");
		Assert.Equal(size, label.characterSize, 4);
		Assert.Equal(1f, label.lineSpacing, 4);
	}

	[Fact]
	public void TheLoadingScreenShowsATip()
	{
		ToMenu();
		Match tip = Regex.Match(Run("click " + Menu + "Main/Play", "frames 10", "show"), "LevelLoader/Loading/Tip/Text: (.+)");
		Assert.Contains(tip.Groups[1].Value, Enumerable.Range(1, 5).Select(i => S_Locals.instance.GetCurrentLanguageString("tip" + i)));
	}

	[Fact]
	public void ExtrasShowsTheGameFolderInTheFileBrowser()
	{
		Assert.Contains("[file browser] explorer.exe /select," + Application.dataPath + "\n", Host(null, "click Loader/Extras"));
	}

	[Fact]
	public void QuitFromTheMainMenuEndsTheGame()
	{
		ToMenu();
		Run("click " + Menu + "Main/Quit");
		Assert.True(Engine.QuitRequested);
	}

	// The console builds' input managers throw by design; the program goes on to the menu all the same.
	[Theory]
	[InlineData("steam")]
	[InlineData("casual")]
	[InlineData("mac")]
	[InlineData("dalvetra")]
	[InlineData("ouya")]
	[InlineData("wiiu")]
	[InlineData("xbox")]
	public void EachBuildStartsAndReachesTheMainMenu(string build)
	{
		Program.Start(build);
		Assert.Contains(Menu + "Main/Play: Play", ToMenu());
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
