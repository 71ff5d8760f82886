// Start-up jobs through the host's scenes, frame loop and typed commands: launcher settings, logo to menu, options, the
// launcher's controls choice, the console builds' start and pad.
using UnityEngine;
using Xunit;

public class StartTests : HostRun
{
	[Fact]
	public void LauncherChoicesAreSavedAndLaunchReachesTheLogo()
	{
		string output = Run("click Loader/Language/Right", "click Loader/Quality/Right", "click Loader/Screen/Right", "show");
		Assert.Contains("Loader/Quality/Value: Wysoka", output);
		Run("click Loader/Launch", "frames 2");
		Assert.Equal("logo", Application.loadedLevelName);
		Assert.StartsWith(home, S_Settings.Instance.filePath);
		Assert.Equal("pl", Setting("languageKey"));
		Assert.Equal("2", Setting("quality"));
		Assert.Equal("False", Setting("screenMode"));
		Assert.Equal("mouse", Setting("inputType"));
	}

	// The keyboard moves from Language's left arrow to its right one and selects it.
	[Fact]
	public void TheKeyboardDrivesTheLauncher()
	{
		Run("axis Keyboard_MenuMove_Horizontal 1", "frames 2", "axis Keyboard_MenuMove_Horizontal 0", "frames 30", "press Keyboard_Select", "frames 3");
		Assert.Contains("Loader/Language/Value: Polski", Run("show"));
	}

	[Fact]
	public void LogoLeadsToTheMenuAndTheMainMenuIsBuilt()
	{
		Run("click Loader/Launch", "seconds 3");
		Assert.Equal("logo", Application.loadedLevelName);
		string shown = Run("seconds 5", "show");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Contains(Menu + "Main/Play: Play", shown);
		Assert.Contains(Menu + "Main/Options: Options", shown);
		Assert.Contains(Menu + "Main/Quit: Quit", shown);
	}

	[Fact]
	public void OptionsVolumeAndLanguageChangesAreSaved()
	{
		Run("click Loader/Launch", "key Space", "seconds 4", "click " + Menu + "Main/Options", "frames 2");
		// The music slider spans 400 pixels around screen point (1060, 690): its middle is 0.5.
		Run("cursor 1060 690", "frames 2", "mouse 0");
		Assert.Equal(0.5f, float.Parse(Setting("musicVolume")), 3);
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"), 3);
		string shown = Run("click " + Menu + "Options/LanguageRight", "frames 2", "show");
		Assert.Equal("pl", Setting("languageKey"));
		Assert.Contains(Menu + "Options/MusicTitle: Muzyka", shown);
	}

	// The pad's axis moves down from Play and its select presses Options.
	static string PadToOptions(string pad)
	{
		return Run("axis " + pad + "_MenuMove_Vertical -1", "frames 2", "axis " + pad + "_MenuMove_Vertical 0", "frames 30", "press " + pad + "_Select", "frames 3", "show");
	}

	[Fact]
	public void GamepadChosenInTheLauncherDrivesTheMainMenu()
	{
		Run("click Loader/Controls/Right", "click Loader/Launch", "key Space", "seconds 4");
		Assert.Contains(Menu + "Options/Back: Back", PadToOptions("XboxWindows"));
	}

	[Fact]
	public void WiiUStartsOnTheLogoAndPlays()
	{
		Program.Start("wiiu");
		Assert.Equal("logo", Application.loadedLevelName);
		Run("seconds 8", "click " + Menu + "Main/Play", "seconds 4");
		Assert.NotEqual("menu", Application.loadedLevelName);
	}

	[Fact]
	public void WiiUPadSelectOpensOptions()
	{
		Program.Start("wiiu");
		Run("seconds 8");
		Assert.Contains(Menu + "Options/Back: Back", PadToOptions("WiiU"));
	}
}
