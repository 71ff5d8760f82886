// The rules, branches and error paths the menu-side jobs rest on, by part, through the booted program's own objects:
// save, settings, localisation, custom level files, achievements, main menu, videos and a level's music.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the program through the inherited helpers, drives it with typed commands or
/// direct calls on its singleton managers, and asserts on those managers or on the files they write
/// under the test's home.
/// </summary>
public class RuleTests : HostRun
{
	/// <summary>
	/// Two world-0 levels and a LEVELS_COMPLETED total of 2. Later tests build variants with string
	/// Replace on "&lt;/puzzle&gt;", levelNumber="1" or count="2", so those substrings must stay as
	/// written here.
	/// </summary>
	const string PlainSave = "<save><puzzle><level worldNumber=\"0\" levelNumber=\"0\" animaCollected=\"2\" miceNumber=\"3\" maximumAnima=\"3\" />"
		+ "<level worldNumber=\"0\" levelNumber=\"1\" animaCollected=\"0\" miceNumber=\"1\" maximumAnima=\"2\" /></puzzle>"
		+ "<stats><LEVELS_COMPLETED count=\"2\" /><ANIMA_SHARDS count=\"2\" /></stats><version versionNumber=\"4\" /></save>";

	// The same save, encrypted with the game's key.
	const string EncryptedSave = "<save>TK0bfOE2CrBYVeniOaLey5w+s2ik6s6oD2xpmWKhxpMbFhZ+snGK7C6AUJUNN9p94lPf2ursQxx5P0OYCjYTSD9fj2Os4xBhdXI7wZB/t658QvlWMbbD4zjOpjz6/EwZPg9R9pyDtBkcicdggk0nbXYC9a4WXz8pKLG74rfx+Y89Rg95604PA71Zca5CSaSeL6VyL6IsxnyVO+IA4uv8ssYj19CF+IoDOppwZfci7iXuYLX7FzSSsJlfacDJU8OEdbof4qeSeA7rdLGD96SUmH+2vvT7g3ZViwMuBf/w+75mjN0+yI1K0KRvzBI+U9To96eD2wrkQ2p1qKtPXfn/Jjon7iLiRDTD3UYZSW1o/JlgpGH7I+MpqeDhmj6rOuXOpteTitIdcFnvg6V46kH3UQ==</save>";

	// The program started again on an edited copy of the localisation table (in a game folder of the test's own), then the check.
	void StartWithTable(Func<string, string> edit, Action check)
	{
		// The table is read before the folder is swapped and written after it, so the edit starts
		// from the current game data and lands in the new folder.
		string table = File.ReadAllText(Kit.DataPath("Data/locals.xml"));
		string folder = Kit.GameFolder;
		Kit.GameFolder = Path.Combine(home, "game");
		// The finally restores the shared folder even when the check fails, so later tests read
		// the unedited data.
		try
		{
			// The swapped-in folder starts empty, so its Data directory must exist before the
			// table is written.
			Directory.CreateDirectory(Path.Combine(Kit.GameFolder, "Data"));
			File.WriteAllText(Kit.DataPath("Data/locals.xml"), edit(table));
			// A restart makes the program read the edited table instead of the one it already
			// loaded.
			Program.Start(null);
			check();
		}
		finally { Kit.GameFolder = folder; }
	}

	/// <summary>
	/// Returns the text after "Loader/&lt;row&gt;/Value: " up to the line's end. A row that is not
	/// shown gives an empty string, because a failed match has an empty group.
	/// </summary>
	static string Value(string shown, string row) { return Regex.Match(shown, "Loader/" + row + "/Value: (.*)").Groups[1].Value; }

	// ---- Save

	[Fact]
	public void ALevelResultReplacesTheSavedOneOnlyWithMoreMiceOrTheSameMiceAndMoreAnima()
	{
		ToMenu();
		S_SaveManager save = S_SaveManager.instance;
		Func<int, int, bool> add = (mice, anima) => save.AddLevelInfoToList(new LevelInfo { worldNumber = 1, levelNumber = 5, miceSurvived = mice, animaCollected = anima, maximumAmountOfAnima = 3 });
		// Trace of the rule: (2,1) is the first result and is stored; (1,3) has fewer mice and is
		// refused despite more anima; (2,1) again is only equal and is refused; (2,2) has the same
		// mice and more anima; (3,0) has more mice, so it wins even with less anima.
		Assert.True(add(2, 1));
		Assert.False(add(1, 3));
		Assert.False(add(2, 1));
		Assert.True(add(2, 2));
		Assert.True(add(3, 0));
		// What stays stored is the last accepted result, not the one with the most anima.
		Assert.Equal(new[] { 3, 0 }, new[] { save.GetLevelInfo(1, 5).miceSurvived, save.GetLevelInfo(1, 5).animaCollected });
	}

	// The 20th level of world 1 won (its rail brick laid over the charged water): the world is recorded once.
	[Fact]
	public void TheLastWinOfTheFirstWorldRecordsTheWorldOnce()
	{
		PlayPremade(19, 0, 19);
		// The rail brick is picked up, dropped at cell (6,8) and the mice released; 20 s lets the
		// level end and the world record be written.
		Run("press Keyboard_Select", "frames 5", Cell(6, 8), "frames 2", "mouse 0", "seconds 2", "press Keyboard_Release", "seconds 20");
		// Exactly one world-0 element must exist after the win.
		Assert.Single(Regex.Matches(File.ReadAllText(SavePath), "<world number=\"0\""));
	}

	// The scene's save manager is set to encrypt (its inspector flag) before it starts: a plain save still loads.
	[Theory]
	[InlineData(PlainSave)]
	[InlineData(EncryptedSave)]
	public void APlainSaveLoadsAndAnEncryptedOneDecrypts(string file)
	{
		// The file is written before launch so that the save manager reads it at start-up.
		File.WriteAllText(SavePath, file);
		Run("click Loader/Launch", "key Space");
		while (S_SaveManager.instance == null) Engine.Frame();
		S_SaveManager.instance.encryptedSave = true;
		Run("seconds 4");
		// Both files must yield the same level and stat values, whichever form was stored.
		Assert.Equal(1, S_SaveManager.instance.GetLevelInfo(0, 1).miceSurvived);
		Assert.Equal(2, S_StatsManager.instance().GetStat(S_StatsManager.StatTypes.LEVELS_COMPLETED));
	}

	// An old save's arcade element is dropped from the file; its levels and stats stay.
	[Fact]
	public void ASaveWithAnArcadeElementLosesOnlyThatElement()
	{
		// An empty arcade element is added right after the puzzle block.
		File.WriteAllText(SavePath, PlainSave.Replace("</puzzle>", "</puzzle><arcade />"));
		ToMenu();
		Assert.Equal(1, S_SaveManager.instance.GetLevelInfo(0, 1).miceSurvived);
		Assert.Equal(2, S_StatsManager.instance().GetStat(S_StatsManager.StatTypes.LEVELS_COMPLETED));
		// The file is read back after the menu loads, which shows that the manager rewrote it
		// without the arcade element.
		string saved = File.ReadAllText(SavePath);
		Assert.Contains("levelNumber=\"1\"", saved);
		Assert.Contains("<LEVELS_COMPLETED count=\"2\"", saved);
		Assert.DoesNotContain("arcade", saved);
	}

	/// <summary>
	/// The world element's number is an index: number 2 marks only the third world as completed.
	/// </summary>
	[Fact]
	public void ASavedWorldIsCompletedByItsNumber()
	{
		File.WriteAllText(SavePath, PlainSave.Replace("</puzzle>", "<world number=\"2\" /></puzzle>"));
		ToMenu();
		// Worlds 0 to 3 are queried through the manager's method used as a delegate.
		Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(S_SaveManager.instance.GetIfWorldCompletedInfo));
	}

	// Deleted level data leaves memory too: a world then recorded is written once, and a full save writes no deleted level back.
	[Fact]
	public void AfterTheLevelDataIsDeletedAWorldIsRecordedOnceAndNoLevelComesBack()
	{
		File.WriteAllText(SavePath, PlainSave.Replace("</puzzle>", "<world number=\"0\" /></puzzle>"));
		ToMenu();
		S_SaveManager save = S_SaveManager.instance;
		// The three coroutines start in this order within one frame. The two identical world
		// records test de-duplication after the delete.
		save.StartCoroutine(save.DeleteSavedLevelData());
		save.StartCoroutine(save.SaveWorldCompleted(1));
		save.StartCoroutine(save.SaveWorldCompleted(1));
		Run("frames 2");
		Assert.Single(Regex.Matches(File.ReadAllText(SavePath), "<world number=\"1\""));
		save.StartCoroutine(save.SaveGameToXml());
		Run("frames 3");
		string saved = File.ReadAllText(SavePath);
		Assert.DoesNotContain("<level", saved);
		// The full save holds no level and only world 1; the world 0 loaded from the file went
		// with the delete.
		Assert.Equal(new[] { "1" }, Regex.Matches(saved, "<world number=\"(.)\"").Select(m => m.Groups[1].Value));
	}

	// ---- Settings

	[Fact]
	public void UnknownSettingsFallBackToTheDefaults()
	{
		// Every value is unusable: an unknown language, an unknown input type, an out-of-range
		// quality, a non-boolean screen mode and a resolution that the screen does not list.
		File.WriteAllText(S_Settings.Instance.filePath, "<settings><languageKey>xx</languageKey><inputType>joystick</inputType><quality>9</quality>"
			+ "<screenMode>maybe</screenMode><resolution width=\"123\" height=\"45\" /></settings>");
		Program.Start(null);
		// Launch writes the settings file that the assertions read.
		Run("click Loader/Launch", "frames 2");
		Resolution highest = Screen.resolutions.Last();
		XmlAttributeCollection size = SettingsFile().GetElementsByTagName("resolution")[0].Attributes;
		// The defaults are English, mouse, quality 1 and full screen; an unknown resolution falls
		// back to the highest one that Screen.resolutions lists.
		Assert.Equal(new[] { "eng", "mouse", "1", "True", highest.width + "x" + highest.height },
			new[] { Setting("languageKey"), Setting("inputType"), Setting("quality"), Setting("screenMode"), size["width"].Value + "x" + size["height"].Value });
	}

	[Fact]
	public void CustomQualityWritesItsOwnElementsAndReadsThemBack()
	{
		// Changing any one of these rows switches the quality to Custom, which is stored as 3.
		string chosen = Run("click Loader/VSync/Left", "click Loader/AA/Right", "click Loader/Effects/Left", "show");
		Run("click Loader/Launch", "frames 2");
		Assert.Equal(new[] { "3", "0", "2", "False" }, new[] { Setting("quality"), Setting("vSync"), Setting("antiAliasing"), Setting("effects") });
		// After a restart the launcher must show the values it saved for every row.
		Program.Start(null);
		string read = Run("show");
		foreach (string row in new[] { "Quality", "VSync", "AA", "Effects" })
			Assert.Equal(Value(chosen, row), Value(read, row));
	}

	[Fact]
	public void TheEffectsArrowsSwitchToCustomWithTheShownValues()
	{
		// The values are captured before the Effects arrow is used, so the later rows can be
		// compared against them.
		string shown = Run("show");
		Run("click Loader/Effects/Left", "click Loader/Launch", "frames 2");
		Program.Start(null);
		string read = Run("show");
		Assert.Equal("Custom", Value(read, "Quality"));
		foreach (string row in new[] { "VSync", "AA", "Textures" })
			Assert.Equal(Value(shown, row), Value(read, row));
	}

	// Custom reached with the quality arrows shows the last preset's values: those are the ones applied and saved.
	[Fact]
	public void CustomReachedWithTheQualityArrowsKeepsTheShownValues()
	{
		// The default quality is 1, and two right clicks reach 3, Custom, which still shows the
		// preset's values.
		string shown = Run("click Loader/Quality/Right", "click Loader/Quality/Right", "show");
		Run("click Loader/Launch", "frames 2");
		Program.Start(null);
		string read = Run("show");
		foreach (string row in new[] { "Quality", "VSync", "AA", "Textures" })
			Assert.Equal(Value(shown, row), Value(read, row));
	}

	// ---- Localisation

	[Fact]
	public void AMissingKeyShowsTheErrorMarkAndBlankTipsAreNeverShown()
	{
		// A key absent from the table yields this fixed marker rather than null.
		Assert.Equal("I am error!", S_Locals.instance.GetCurrentLanguageString("noSuchKey"));
		// Blanks the English text of tips 2 to 5 to a single space. Twenty draws must each give
		// the one tip left with text.
		StartWithTable(table => Regex.Replace(table, "(\"tip[2-5]\"><col lang=\"eng\">)[^<]*", "$1 "), () =>
		{
			Run("click Loader/Launch");
			for (int i = 0; i < 20; i++)
				Assert.Equal("Rotate a brick before you drop it.", S_Locals.instance.GetLocalTip("eng"));
		});
	}

	// A table with a cell for a language not configured yet loads the configured ones.
	[Fact]
	public void ACellPastTheConfiguredLanguagesIsSkipped()
	{
		// An extra cell is added after the Polish column; the launcher showing its button proves
		// the table still loaded.
		StartWithTable(table => table.Replace("Język</col>", "Język</col><col lang=\"de\">Sprache</col>"),
			() => Assert.Contains("Loader/Launch: Launch", Run("show")));
	}

	// ---- Custom level files

	[Fact]
	public void ALevelFileIsItsXmlLengthThenTheXmlAsUtf16ThenThePng()
	{
		ToMenu();
		string xml = "<level mode=\"puzzle\" labnumber=\"2\"><width value=\"15\"/></level>";
		// Level name "round" is written as level_round.mcl in the editor folder.
		S_MclFileCreator.SaveLevelData(xml, new Texture2D(4, 3), "round");
		byte[] file = File.ReadAllBytes(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_round.mcl"));
		// The length counts bytes, not characters: UTF-16 stores each char in 2 bytes, so the PNG
		// starts at offset 8 + 2 × the xml length.
		int n = xml.Length * 2;
		Assert.Equal(n, BinaryPrimitives.ReadInt64BigEndian(file));
		// Encoding.Unicode is UTF-16 little-endian, while the length prefix before it is
		// big-endian.
		Assert.Equal(Encoding.Unicode.GetBytes(xml), file.Skip(8).Take(n));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, file.Skip(8 + n).Take(4));
		Assert.Equal(xml, S_MclFileCreator.GetXmlTextFromLevelName("round"));
		Assert.Equal(4, S_MclFileCreator.GetImageFromLevelName("round").width);
		// Saving a level raises the designed-levels stat from 0 to 1.
		Assert.Equal(1, S_StatsManager.instance().GetStat(S_StatsManager.StatTypes.LEVELS_DESIGNED));
	}

	[Fact]
	public void AnOddLengthXmlBlockIsAnError()
	{
		// The 8-byte header declares 3 bytes of XML and three bytes follow; an odd count cannot be
		// UTF-16.
		File.WriteAllBytes(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_odd.mcl"), new byte[] { 0, 0, 0, 0, 0, 0, 0, 3, 60, 0, 108 });
		Assert.Throws<ArgumentException>(() => S_MclFileCreator.GetXmlTextFromLevelName("odd"));
	}

	// ---- Achievements

	[Fact]
	public void AchievementsPopUpOnceAndNotForTotalsLoadedFromTheSave()
	{
		// Both count="2" attributes become 20, so the completed-levels and shard totals load as
		// 20.
		File.WriteAllText(SavePath, PlainSave.Replace("count=\"2\"", "count=\"20\""));
		ToMenu();
		Assert.DoesNotContain("AchievementPopUp/Name:", Run("seconds 1", "show"));
		// Raising the total past the loaded value must still not pop up an achievement.
		S_StatsManager.instance().SetStat(S_StatsManager.StatTypes.LEVELS_COMPLETED, 21, false, true);
		Assert.DoesNotContain("AchievementPopUp/Name:", Run("seconds 1", "show"));
	}

	// ---- Menus

	[Fact]
	public void CancellingTheFirstLeaderboardPageLeavesTheView()
	{
		ToMenu();
		Assert.Contains("Leaderboards/Loading/Text: Loading...", Run("click " + Menu + "Main/Leaderboards", "frames 3", "show"));
		// Cancel on the loading page goes straight back to the main menu.
		Assert.Contains(Menu + "Main/Play: Play", Run("click " + Menu + "Leaderboards/Loading/Cancel", "show"));
	}

	[Fact]
	public void TheFirstCogPlaysTheIntroUntilTheFirstLevelIsFinishedThenItsLevel()
	{
		PlayPremade(0, 0, 0);
		// With a fresh save the first cog loads the video scene rather than the level.
		Assert.Equal("videoPlayer_ffmpeg", Application.loadedLevelName);
		Program.Start(null);
		PlayPremade(1, 0, 0);
		Assert.Equal("universalLevel1", Application.loadedLevelName);
	}

	[Fact]
	public void VideosUnlockWithTheLevelsFinishedInTheSave()
	{
		// Level 1 becomes level 19, so the save holds levels 0 and 19 of world 0.
		File.WriteAllText(SavePath, PlainSave.Replace("levelNumber=\"1\"", "levelNumber=\"19\""));
		string shown = ToMenu() + Run("click " + Menu + "Main/Videos", "frames 2", "show");
		Assert.Contains("Videos/Video2: Anima", shown);
		Assert.Contains("Videos/Video3: Locked", shown);
	}

	// Polish chosen: the prologue from the gallery shows its lines in turn; played again, a skip hides its line and no other comes.
	[Fact]
	public void AVideoShowsItsSubtitlesInTurnInTheChosenLanguageUntilASkip()
	{
		// One right click on the language row selects Polish.
		Run("click Loader/Language/Right");
		ToMenu();
		Run("click " + Menu + "Main/Videos", "frames 2", "click " + Menu + "Videos/Video0");
		string lines = "";
		for (int i = 0; i < 400; i++)
		{
			string line = Regex.Match(Run("frames 1", "show"), @"Subtitles\(Clone\): (.*)").Groups[1].Value;
			// Each new non-empty line is appended once; the EndsWith check only skips repeats of
			// the line just added.
			if (line != "" && !lines.EndsWith(line + "\n")) lines += line + "\n";
		}
		Assert.Equal("Dawno temu na wzgórzu stało laboratorium.\nJego maszyny dzień i noc robiły ser.\nPotem zgasły światła.\n", lines);
		// Replayed, the first line shows 1.75 s in.
		Assert.Contains("Subtitles(Clone): Dawno", Run("click " + Menu + "Main/Videos", "frames 2", "click " + Menu + "Videos/Video0", "seconds 1.75", "show"));
		// The subtitle must be gone right after the skip and still gone a second later.
		Assert.DoesNotContain("Subtitles(Clone)", Run("click GUICamera/VideoPlayer/Skip", "frames 1", "show") + Run("seconds 1", "show"));
	}

	// ---- Music

	// An arcade level plays its arcade track from the start: released mice take it over, and won, it stops for the success tune.
	[Fact]
	public void AnArcadeLevelsTrackStopsForTheSuccessTune()
	{
		// A 15-wide arcade level: rows 0 to 2 solid, the reel at (1,3) and the cheese at (12,3) on
		// the floor.
		StringBuilder xml = new StringBuilder("<level mode=\"arcade\" labnumber=\"1\"><width value=\"15\"/><reel x=\"1\" y=\"3\"/><cheese x=\"12\" y=\"3\"/><mice number=\"3\"/>");
		for (int x = 0; x < 15; x++)
			for (int y = 0; y < 3; y++) xml.Append("<solidElement x=\"" + x + "\" y=\"" + y + "\"/>");
		WriteLevelFile("t", xml + "<destroyTimes value=\"0\"/></level>");
		ToMenu();
		// The editor's Play button plays the level file written above.
		Run("click " + Menu + "Main/Editor", "frames 2", "click " + Menu + "Editor/Buttons/Play", "seconds 4", "press Keyboard_Release");
		// The success tune is detected by an audio object whose name ends in "Success".
		Func<bool> success = () => UnityEngine.Object.FindObjectsOfType<AudioObject>().Any(a => a.name.EndsWith("Success"));
		Until(success, 30);
		Assert.True(success());
		// Once the success tune plays, the arcade track must have stopped.
		Assert.False(S_MusicController.instance().IsPlayingArcadeMusic());
	}
}
