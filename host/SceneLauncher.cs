// The launcher (build index 0): settings, localisation, GUI, input, cursor and audio singletons, and the launcher screen.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] s_sfx =
	{
		"ToggleOn", "ToggleOff", "BrickDestroy", "BrickIntoActiveArray", "BrickPutted", "BrickRotate", "BrickBounce", "BrickTake",
		"BrickReturn", "BrickReached", "RailMovement", "BluePrint", "NewFeature", "AnimaStoneCollect", "ReelSpin", "RatFight",
		"RatDestroy", "MouseDestroy", "MouseTouchesVoltageBrick", "MouseTouchesAcid", "MouseTouchesWater", "DestroyPointsIncrease",
		"CheeseButtonPushed", "CheeseAppear", "MiriZa",
	};

	static readonly string[] s_songs = { "CatCuriousity", "CheezyLove", "ChillyBlocks", "CrackingAndStacking", "Experimouse", "GoudaPath", "LabTest", "MouseBlocked" };

	// The launcher screen's rows: object name, S_Loader method suffix, value/title/left/right fields, title key.
	static readonly string[][] s_loaderRows =
	{
		new[] { "Language", "Languages", "languageNameTextMesh", "languageTitleTextMesh", "languageLeftButton", "languageRightButton", "loaderLanguage" },
		new[] { "Controls", "Controls", "controlsTypeTextMesh", null, "controlsLeftButton", "controlsRightButton", "loaderControls" },
		new[] { "Resolution", "Resolutions", "resolutionRatioTextMesh", "resolutionTitleTextMesh", "resolutionLeftButton", "resolutionRightButton", "loaderResolution" },
		new[] { "Screen", "Screen", "screenModeTextMesh", "screenTitleTextMesh", "screenLeftButton", "screenRightButton", "loaderScreen" },
		new[] { "Quality", "Quality", "qualityModeTextMesh", "qualityTitleTextMesh", "qualityLeftButton", "qualityRightButton", "loaderQuality" },
		new[] { "VSync", "VSync", "vSyncModeTextMesh", "vSyncTitleTextMesh", "vSyncLeftButton", "vSyncRightButton", "loaderVSync" },
		new[] { "AA", "AA", "antiAliasingModeTextMesh", "antiAliasingTitleTextMesh", "antiAliasingLeftButton", "antiAliasingRightButton", "loaderAA" },
		new[] { "Textures", "Textures", "textureResTextMesh", "textureResTitleTextMesh", "texturesLeftButton", "texturesRightButton", "loaderTextures" },
		new[] { "Effects", "Effects", "effectsTextMesh", "effectsTitleTextMesh", "effectsLeftButton", "effectsRightButton", "loaderEffects" },
	};

	const int CursorLayer = 31;

	static void BuildLauncher()
	{
		Camera cam = Kit.OrthoCamera("Camera", null, 300);
		cam.gameObject.tag = "MainCamera";
		S_Settings settings = KeptObjects(cam);
		// The launcher's own input object goes with its scene: the input type is chosen here.
		S_InputManager inputManager = InputObject("destroyOnSceneLoad", true, "currentMappingType", S_ButtonMapping.MappingType.LOADER);

		// The launcher screen.
		GameObject loaderGo = Kit.Obj("Loader");
		Kit.Add<AudioSource>(loaderGo);
		S_Loader loader = Kit.Add<S_Loader>(loaderGo, "settingsScript", settings);
		settings.loaderScript = loader;
		List<Transform> buttons = new List<Transform>();
		for (int r = 0; r < s_loaderRows.Length; r++)
		{
			string[] row = s_loaderRows[r];
			float y = 220 - r * 50;
			GameObject rowGo = Kit.Obj(row[0], loaderGo, 0, y);
			TextMesh title = Kit.Label("Title", rowGo, row[6], -300);
			TextMesh value = Kit.Label("Value", rowGo, "", 50);
			UIButton left = Kit.Button("Left", rowGo, loader, "GoLeft" + row[1], -100);
			UIButton right = Kit.Button("Right", rowGo, loader, "GoRight" + row[1], 200);
			Kit.Set(loader, row[2], value);
			if (row[3] != null) Kit.Set(loader, row[3], title);
			Kit.Set(loader, row[4], left.gameObject);
			Kit.Set(loader, row[5], right.gameObject);
			buttons.Add(left.transform);
			buttons.Add(right.transform);
		}
		if (loader is S_LoaderCasual)
			Kit.SetAll(loader, "vSyncControlsRoot", loaderGo.transform.Find("VSync").gameObject, "antiAliasingControlsRoot", loaderGo.transform.Find("AA").gameObject,
				"texturesControlsRoot", loaderGo.transform.Find("Textures").gameObject, "effectsControlsRoot", loaderGo.transform.Find("Effects").gameObject);
		UIButton launch = Kit.Button("Launch", loaderGo, loader, "Launch", 0, -250, "loaderLaunch");
		// The extras button shows the game's folder in the file browser.
		Kit.Button("Extras", loaderGo, settings, "ShowExtrasFolder", 250, -250, "loaderExtras");
		buttons.Add(launch.transform);
		inputManager.currentMapping = LoaderMapping(loaderGo, buttons.ToArray());
	}

	// The objects the game keeps across scenes (settings, localisation, GUI, cursor, input images, FPS counter, audio): in the
	// launcher, or in the logo scene of a build that has no launcher.
	static S_Settings KeptObjects(Camera cam)
	{
		// Settings first: S_InputManager and S_VideoManager read it in their Awake.
		S_Settings settings = Kit.Add<S_Settings>(Kit.Obj("Settings"), "menuGUIPrefab", MainMenuPrefab());

		GameObject[] tutorialManagers = new GameObject[LanguageKeys.Length];
		for (int i = 0; i < LanguageKeys.Length; i++) tutorialManagers[i] = TutorialManagerPrefab(LanguageKeys[i]);
		Kit.Add<S_Locals>(Kit.Obj("Locals"),
			"localsFile", Kit.Text("Data/locals.xml"),
			"languageKeys", LanguageKeys,
			"languageNames", new[] { "English", "Polski" },
			"languageEnums", new[] { SystemLanguage.English, SystemLanguage.Polish },
			"langaugeFontModificator", new[] { 1f, 1f },
			"langaugeTutorialScreenModificator", new[] { 1f, 1f },
			"overrideFontStyle", new[] { false, false },
			"tutorialManagers", tutorialManagers);

		Kit.Add<S_GUIManager>(Kit.Obj("GUIManager"), "guiCamera", cam);

		// The software cursor: a camera of its own (kept across scenes) that sees only the pointer sprite (on a layer
		// of its own, so the camera never takes the scene's mouse events) and its ray.
		Camera cursorCam = Kit.OrthoCamera("CursorCamera", null, 300, 10, 1 << CursorLayer);
		GameObject pointer = Kit.Obj("Pointer", cursorCam.gameObject, 0, 0, 1);
		pointer.layer = CursorLayer;
		MeshRenderer pointerRenderer = Kit.Add<MeshRenderer>(pointer);
		PackedSprite pointerSprite = Kit.Add<PackedSprite>(pointer, "width", 32f, "height", 32f);
		GameObject ray = Kit.Obj("Ray", pointer);
		Kit.Add<S_CursorManager>(cursorCam.gameObject, "cursorMovementSpeed", 1500f, "guiCamera", cam,
			"cursorTransform", pointer.transform, "rayTransform", ray.transform, "cursorRenderer", pointerRenderer, "cursorSprite", pointerSprite);

		Kit.Add(Kit.Obj("InputImages"), typeof(S_InputImagesManager));
		Kit.Add<S_FPSCounter>(Kit.Obj("FPSCounter"));

		GameObject audio = Kit.Obj("Audio");
		Kit.Add<AudioController>(audio, "AudioCategories", AudioCategories());
		Object.DontDestroyOnLoad(audio);
		return settings;
	}

	// The input object: the UI library's manager sits on it beside the input manager, which drives the kept cursor.
	static S_InputManager InputObject(params object[] fieldValues)
	{
		GameObject input = Kit.Obj("Input");
		UIManager ui = Kit.Add<UIManager>(input);
		S_InputManager inputManager = Kit.Add<S_InputManager>(input, "uiManagerScript", ui, "cursorManager", (S_CursorManager)Object.FindObjectOfType(typeof(S_CursorManager)));
		Kit.SetAll(inputManager, fieldValues);
		// A console's input manager leaves the select axis to its scene: its pad's.
		if (!Builds.HasLauncher) ui.actionAxis = inputManager.GetInputString() + "_Select";
		return inputManager;
	}

	// Keyboard/pad navigation on the launcher: a grid of left/right arrows per row, then Launch.
	static S_ButtonMapping LoaderMapping(GameObject go, Transform[] e)
	{
		int n = e.Length, rows = (n - 1) / 2;
		Transform[] first = new Transform[n * 4], second = new Transform[n * 4], third = new Transform[n * 4];
		for (int i = 0; i < n - 1; i++)
		{
			int row = i / 2, col = i % 2;
			Transform other = e[row * 2 + 1 - col];
			first[i * 4 + (col == 0 ? 1 : 0)] = other;                         // LEFT/RIGHT: the other arrow of the row
			first[i * 4 + 2] = row > 0 ? e[i - 2] : null;                     // UP: same arrow a row up
			first[i * 4 + 3] = row < rows - 1 ? e[i + 2] : e[n - 1];          // DOWN: same arrow a row down, or Launch
			second[i * 4 + 2] = row > 0 ? e[(row - 1) * 2 + 1 - col] : null;   // the other arrow of that row
			second[i * 4 + 3] = row < rows - 1 ? e[(row + 1) * 2 + 1 - col] : null;
			third[i * 4 + 2] = row > 1 ? e[i - 4] : null;                     // two rows away
			third[i * 4 + 3] = row < rows - 2 ? e[i + 4] : null;
		}
		first[(n - 1) * 4 + 2] = e[n - 2];
		second[(n - 1) * 4 + 2] = e[n - 3];
		return Kit.Mapping(go, S_ButtonMapping.MappingType.LOADER, e, null, first, second, third);
	}

	// Every sound and song the code plays by name; music loops. The logo's sound needs its real length.
	static AudioCategory[] AudioCategories()
	{
		List<AudioItem> sfx = new List<AudioItem>();
		foreach (string id in s_sfx) sfx.Add(Item(id, id == "MiriZa" ? 2.5f : 0.5f, false));
		List<AudioItem> music = new List<AudioItem>();
		foreach (string song in s_songs)
			foreach (string part in new[] { "Puzzle", "Arcade", "Success", "Fail" })
				music.Add(Item(song + part, part == "Success" || part == "Fail" ? 4f : 60f, part == "Puzzle" || part == "Arcade"));
		music.Add(Item("Swell", 2f, false));
		music.Add(Item("MainTheme", 120f, true));
		music.Add(Item("LabComplete", 4f, false));
		return new[]
		{
			new AudioCategory { Name = "SFX", Volume = 1f, AudioItems = sfx.ToArray() },
			new AudioCategory { Name = "Music", Volume = 1f, AudioItems = music.ToArray() },
		};
	}

	static AudioItem Item(string name, float length, bool loop)
	{
		return new AudioItem { Name = name, Loop = loop, subItems = new[] { new AudioSubItem { Clip = Kit.Clip(name, length) } } };
	}
}
