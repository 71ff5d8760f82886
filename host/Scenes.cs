// The scene registry: every scene by the name the code loads, in build order (launcher 0, logo 1, menu 2, then the rest).
//
// Agreed data layout (files under src/, copied to <output>/game/ by Host.csproj, read with Kit.Text):
// - src/Data/locals.xml: the localisation table (rows may be added in new <sheet>s; one cell per language: eng, pl).
// - src/Levels/world<W>_level<LL>.xml, W 1-4, LL 01-20: the 80 premade levels. The menu's S_LevelLoader.p_puzzleXmls
//   holds them at index (W-1)*20 + (LL-1) (a missing file leaves null at its place).
// - src/Resources/...: what Resources.Load asks for (Engine.ResourcesFolder is <output>/game/Resources).
using UnityEngine;

public static partial class Scenes
{
	public const string Launcher = "launcher";

	public static void RegisterAll()
	{
		Engine.RegisterScene(Launcher, BuildLauncher);
		Engine.RegisterScene("logo", BuildLogo);
		Engine.RegisterScene("menu", BuildMenu);
		// The other scenes (mapa, universalLevel1..4 and their _Low twins, levelEditor, levelEditor_Low,
		// videoPlayer_ffmpeg, videoPlayer, the build-specific names): each file registers its names.
		SceneMap.Register();
		SceneLevel.Register();
		SceneEditor.Register();
		SceneVideo.Register();
	}

	public static readonly string[] LanguageKeys = { "eng", "pl" };

	// One tutorial manager prefab per language (S_Locals.tutorialManagers).
	static GameObject TutorialManagerPrefab(string languageKey)
	{
		return Engine.Prefab("Tutorials_" + languageKey, go =>
		{
			System.Collections.Generic.List<S_TutorialSet> sets = new System.Collections.Generic.List<S_TutorialSet> { new S_TutorialSet(), new S_TutorialSet() };
			FillTutorials(sets);
			Kit.Add<S_TutorialManager>(go, "tutorialArraysList", sets);
		});
	}
}
